/*
 * Lists the venue's active reservations in statuses 3 and 4 that still have transactions outside
 * any live invoice, with their count and total, and turns those transactions into invoices. One
 * SQL fragment defines un-invoiced for both the list query and the invoicing query, so the two
 * always agree. A double-click on a reservation is passed to the host through a static event.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using JalvaVel;
using JalvaVel.LordaliaWCF;

namespace SulUtils
{
    /// <summary>
    /// Un-invoiced reservations (right 309): the guests who have left (checked out or active out) with
    /// transactions on no invoice, and their total. Invoice puts those transactions of the selected
    /// reservations on invoices, one for the guest and one for each account billed. A double-click opens the
    /// reservation.
    /// </summary>
    public class SuhUninvoiced : SulListForm
    {
        public delegate void doubleClickFunc(int reservationID);
        public static event doubleClickFunc callerClickFunc;

        /// <summary>
        /// Joins a transaction to the reservation R of the outer query and leaves out cancelled
        /// transactions. A transaction counts as invoiced only while some invoice link to it is not
        /// cancelled, so a cancelled invoice frees its transactions again.
        /// </summary>
        private const string cUninvoiced = "T.ReservationID=R.ReservationID AND T.Cancel_TransactionID IS NULL AND NOT EXISTS"
                                           + " (SELECT X.TransactionID FROM SxInvoiceTransaction X WHERE X.TransactionID=T.TransactionID AND (X.IsCancelled IS NULL OR X.IsCancelled=0))";

        public SuhUninvoiced()
            : base("Un-invoiced reservations", 309, ResColumns("Status|90", "Items|50", "Amount|90"))
        {
            AddRefreshButton();
            List.MultiSelect = true;
            AddButton("Invoice", new EventHandler(InvoiceButton_Click));
        }

        protected override void LoadList()
        {
            DataTable dt = Query(ResSelect(",(SELECT COUNT(*) FROM SdTransactions T WHERE " + cUninvoiced + ") AS Items,(SELECT SUM(T.Amount) FROM SdTransactions T WHERE "
                                           + cUninvoiced + ") AS Amount") + "WHERE R.VenueID=@VenueID AND R.IsActive=1 AND R.ReservationStatusID IN (3,4) ORDER BY R.DateDepart,R.ReservationID",
                                 "@VenueID", SdlCache.ActiveVenueID);
            // Rows whose un-invoiced count is zero are skipped, which is how fully invoiced
            // reservations drop off after Invoice refreshes the list.
            foreach (DataRow dr in dt.Rows)
                if (SdlDB.SQLGetZeroId(dr["Items"]) > 0)
                    AddResRow(dr, StatusName(SdlDB.SQLGetZeroId(dr["ReservationStatusID"])), dr["Items"], SdlDB.SQLGetDecimal(dr["Amount"]));
        }

        protected override void OpenItem(int pID)
        {
            if (callerClickFunc != null) callerClickFunc(pID);
        }

        private void InvoiceButton_Click(object sender, EventArgs e)
        {
            Message.Text = "";
            foreach (int id in SelectedIDs)
            {
                // Reuses the fragment with an explicit SdReservations R in the FROM so that its R
                // references resolve.
                DataTable dt = Query("SELECT T.TransactionID,T.AccountID FROM SdTransactions T,SdReservations R WHERE R.ReservationID=@ReservationID AND " + cUninvoiced,
                                     "@ReservationID", id);
                // Makes one invoice per distinct AccountID: a reservation with two guest charges
                // and one charge to account 12 gets a guest invoice of two transactions and an
                // account invoice of one.
                foreach (IGrouping<int, DataRow> billTo in dt.Rows.Cast<DataRow>().GroupBy(r => SdlDB.SQLGetId(r["AccountID"])))
                {
                    BrameviaInvoice inv = SdlDB.DBServer.LoadInvoice();
                    inv.ReservationID = id;
                    // A positive key bills that account; otherwise the invoice goes to the
                    // reservation's contact with AccountID -1.
                    inv.AccountID = billTo.Key > 0 ? billTo.Key : -1;
                    inv.ContactID = billTo.Key > 0 ? -1 : SdlDB.DBServer.GetContactID(id);
                    inv.VenueID = SdlCache.ActiveVenueID;
                    inv.Comments = "Folio: " + id + " - " + (billTo.Key > 0 ? SdlCache.GetAccountName(billTo.Key) : SdlDB.DBServer.GetGuestName(id));
                    inv.Transactions = new List<BrameviaTransaction>();
                    foreach (DataRow dr in billTo)
                    {
                        BrameviaTransaction tran = new BrameviaTransaction();
                        // A transaction that fails to load is left off the invoice without a
                        // message.
                        if (SdlDB.DBServer.LoadTransaction1(ref tran, SdlDB.SQLGetId(dr["TransactionID"]))) inv.Transactions.Add(tran);
                    }
                    string error;
                    // A failed save is added to the message, and the loop goes on with the next
                    // group and reservation.
                    if (!SdlDB.DBServer.SaveInvoice(ref inv, out error, SdlCache.ActiveUserID))
                        Message.Text += "Folio " + id + " could not be invoiced: " + error + " ";
                }
            }
            RefreshList();
        }
    }
}
