using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using JalvaVel;

namespace SulUtils
{
    /// <summary>
    /// Deposit tracking (right 604): the expected reservations whose deposit is not paid in full, by the day
    /// it is due, with what was paid and what is still owed; those overdue show in red. A double-click opens
    /// the reservation, where the payment is taken.
    /// </summary>
    public class SuhAccountTrack : SulListForm
    {
        public delegate void doubleClickFunc(int reservationID);
        public static event doubleClickFunc callerClickFunc;

        public SuhAccountTrack()
            : base("Deposit tracking", 604, ResColumns("Due|90", "Deposit|80", "Paid|80", "Outstanding|90"))
        {
            AddRefreshButton();
        }

        protected override void LoadList()
        {
            // Payments are kept as negative amounts.
            DataTable dt = Query(ResSelect(",R.DepositAmount,R.ResDepositDate,(SELECT -SUM(T.Amount) FROM SdTransactions T WHERE T.ReservationID=R.ReservationID"
                                           + " AND T.PaymentTypeID IS NOT NULL AND T.Cancel_TransactionID IS NULL) AS Paid")
                                 + "WHERE R.VenueID=@VenueID AND R.IsActive=1 AND R.ReservationStatusID IN (0,1) AND R.DepositAmount>0 ORDER BY R.ResDepositDate,R.DateArrival",
                                 "@VenueID", SdlCache.ActiveVenueID);
            foreach (DataRow dr in dt.Rows)
            {
                decimal deposit = SdlDB.SQLGetDecimal(dr["DepositAmount"]), paid = SdlDB.SQLGetDecimal(dr["Paid"]);
                if (paid >= deposit) continue;
                DateTime due = SdlDB.SQLGetDateTime(dr["ResDepositDate"]);
                ListViewItem item = AddResRow(dr, due, deposit, paid, deposit - paid);
                if (due.Year > 1753 && due.Date < DateTime.Today) item.ForeColor = Color.Firebrick;
            }
        }

        protected override void OpenItem(int pID)
        {
            if (callerClickFunc != null) callerClickFunc(pID);
        }
    }
}
