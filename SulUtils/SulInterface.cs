/*
 * Shows, newest first, the transactions the telephone and POS interfaces posted between two chosen
 * days, with the folio, room and guest of the reservation each was charged to. The filters feed
 * LoadList's single query, and its rows become list rows with a source, description and amount.
 */
using System;
using System.Data;
using System.Windows.Forms;
using JalvaVel;

namespace SulUtils
{
    /// <summary>
    /// Interfaces: what the telephone and POS interfaces posted between two days, newest first: the
    /// transactions saved under the venue's interface user (call charges and the like) and the POS sales
    /// posted to a reservation, with the folio, room and guest each was charged to.
    /// </summary>
    public class SulInterface : SulListForm
    {
        private DateTimePicker FromPicker;
        private DateTimePicker ToPicker;
        private ComboBox SourceComboBox;

        public SulInterface()
            : base("Interfaces", 0, "Date|120", "Source|80", "Folio|60", "Room|80", "Guest|160", "Description|200", "Amount|80")
        {
            FromPicker = AddDateFilter("From", DateTime.Today.AddDays(-7));
            ToPicker = AddDateFilter("to", DateTime.Today);
            SourceComboBox = AddFilter("Source", new ComboBox(), 100);
            SourceComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            SourceComboBox.Items.AddRange(new object[] { "All", "Telephone", "POS" });
            // The selected index is passed as @Source, so the order All, Telephone, POS must stay:
            // 0 admits both kinds, 1 only telephone and 2 only POS.
            SourceComboBox.SelectedIndex = 0;
            AddRefreshButton();
        }

        protected override void LoadList()
        {
            // Cancelled transactions are left out. @To is the day after the second date and is
            // exclusive, so choosing 1 to 7 March takes everything before 8 March. A telephone row
            // has no POS tab and was saved by the interface user; a POS row has a tab and a
            // reservation.
            DataTable dt = Query("SELECT T.TransactionID,T.DateEffective,T.PosTabID,T.ReservationID,T.ProductID,T.Comments,T.Amount,R.ProductID AS RoomID,C.FirstName,C.LastName"
                                 + " FROM SdTransactions T LEFT JOIN SdReservations R ON R.ReservationID=T.ReservationID LEFT JOIN " + SdlCache.ContactTableName + " C ON C.ContactID=R.ContactID"
                                 + " WHERE T.Cancel_TransactionID IS NULL AND T.DateEffective>=@From AND T.DateEffective<@To"
                                 + " AND ((@Source<>2 AND T.PosTabID IS NULL AND T.UserID=@InterfaceUserID) OR (@Source<>1 AND T.PosTabID IS NOT NULL AND T.ReservationID IS NOT NULL))"
                                 + " ORDER BY T.DateEffective DESC,T.TransactionID DESC",
                                 "@From", FromPicker.Value.Date, "@To", ToPicker.Value.Date.AddDays(1), "@Source", SourceComboBox.SelectedIndex,
                                 "@InterfaceUserID", SdlCache.Interfaces.InterfaceUserID);
            foreach (DataRow dr in dt.Rows)
            {
                // Blank comments fall back to the product's name as the description, and a row
                // without a POS tab is labelled Telephone.
                string text = SdlDB.SQLGetString(dr["Comments"]).Trim();
                AddRow(SdlDB.SQLGetId(dr["TransactionID"]), dr["DateEffective"], dr["PosTabID"] is DBNull ? "Telephone" : "POS", dr["ReservationID"],
                       SdlCache.GetProductName(SdlDB.SQLGetId(dr["RoomID"])), Name(dr), text.Length > 0 ? text : SdlCache.GetProductName(SdlDB.SQLGetId(dr["ProductID"])),
                       SdlDB.SQLGetDecimal(dr["Amount"]));
            }
        }
    }
}
