/*
 * Builds one SQL query from whichever filters are filled and lists the matching invoices newest
 * first. The invoice filters exist only when pSales is false, so every use of them is guarded by
 * mSales. mFolios maps each listed invoice to its ReservationID and is refilled on every load;
 * OpenItem reads it to pass the reservation to the static event's handler.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using JalvaVel;

namespace SulUtils
{
    /// <summary>
    /// Invoices (right 809): finds the invoices produced by number, folio, the guest's names and the day they
    /// were issued; with pSales, the casual sales (invoices with no reservation or account) issued between two
    /// days. It shows each one's amount charged (payments not counted) and whether it was cancelled; a
    /// double-click opens its reservation.
    /// </summary>
    public class SuhInvoiceSearch : SulListForm
    {
        public delegate void doubleClickFunc(int reservationID);
        public static event doubleClickFunc openReserSkinFunction;

        private bool mSales;
        private TextBox InvoiceTextBox;
        private TextBox FolioTextBox;
        private TextBox FirstNameTextBox;
        private TextBox LastNameTextBox;
        private CheckBox DateCheckBox;
        private DateTimePicker FromPicker;
        private DateTimePicker ToPicker;
        private Dictionary<int, int> mFolios = new Dictionary<int, int>();

        public SuhInvoiceSearch(bool pSales)
            : base(pSales ? "Casual sales" : "Invoices", 809, "Invoice|70", "Issued|90", "Folio|60", "Name|200", "Amount|90", "Cancelled|70")
        {
            mSales = pSales;
            if (!pSales)
            {
                // Taller filter bar so the flow break after the last name puts the date filters on
                // a second row.
                Filters.Height = 64;
                InvoiceTextBox = AddFilter("Invoice", new TextBox(), 70);
                FolioTextBox = AddFilter("Folio", new TextBox(), 70);
                FirstNameTextBox = AddFilter("First name", new TextBox(), 120);
                LastNameTextBox = AddFilter("Last name", new TextBox(), 120);
                DateCheckBox = AddFilter("", new CheckBox(), 110);
                DateCheckBox.Text = "Issued from";
                DateCheckBox.Checked = true;
                Filters.SetFlowBreak(LastNameTextBox, true);
            }
            FromPicker = AddDateFilter(pSales ? "Issued from" : "", DateTime.Today.AddDays(-30));
            ToPicker = AddDateFilter("to", DateTime.Today);
            AddRefreshButton("Search");
        }

        protected override void LoadList()
        {
            string sql = "SELECT I.InvoiceID,I.IssueDate,I.ReservationID,I.IsCancelled,I.Cancel_UserID,C.FirstName,C.LastName,A.Name,"
                         + "(SELECT SUM(X.Amount) FROM SxInvoiceTransaction X WHERE X.InvoiceID=I.InvoiceID AND ISNULL(X.IsPayment,0)=0) AS Amount FROM SdInvoices I LEFT JOIN "
                         + SdlCache.ContactTableName + " C ON C.ContactID=I.ContactID LEFT JOIN SdAccounts A ON A.AccountID=I.AccountID WHERE I.VenueID=@VenueID";
            // number returns -1 for blank or non-numeric text, which leaves that filter off;
            // casual sales use neither.
            int invoiceID = mSales ? -1 : number(InvoiceTextBox), folio = mSales ? -1 : number(FolioTextBox);
            if (mSales) sql += " AND I.AccountID IS NULL AND I.ReservationID IS NULL";
            // An invoice number overrides every other filter, dates included.
            if (invoiceID > 0) sql += " AND I.InvoiceID=@InvoiceID";
            else
            {
                // The Folio box is matched against the invoice's ReservationID.
                if (folio > 0) sql += " AND I.ReservationID=@ReservationID";
                if (!mSales && FirstNameTextBox.Text.Trim().Length > 0) sql += " AND C.FirstName LIKE @FirstName";
                if (!mSales && LastNameTextBox.Text.Trim().Length > 0) sql += " AND C.LastName LIKE @LastName";
                // Casual sales are always limited to the dates; invoices only when the box is
                // ticked. The day after To with "<" includes the whole last day.
                if (mSales || DateCheckBox.Checked) sql += " AND I.IssueDate>=@From AND I.IssueDate<@To";
            }
            // Every parameter is passed on each call, whichever clauses were appended, so the SQL
            // and parameter list never need to agree clause by clause.
            DataTable dt = Query(sql + " ORDER BY I.InvoiceID DESC", "@VenueID", SdlCache.ActiveVenueID, "@InvoiceID", invoiceID, "@ReservationID", folio,
                                 "@FirstName", mSales ? "" : "%" + FirstNameTextBox.Text.Trim() + "%", "@LastName", mSales ? "" : "%" + LastNameTextBox.Text.Trim() + "%",
                                 "@From", FromPicker.Value.Date, "@To", ToPicker.Value.Date.AddDays(1));
            mFolios.Clear();
            foreach (DataRow dr in dt.Rows)
            {
                int id = SdlDB.SQLGetId(dr["InvoiceID"]);
                mFolios[id] = SdlDB.SQLGetId(dr["ReservationID"]);
                string name = SdlDB.SQLGetString(dr["Name"]);
                // The account name is shown when present, otherwise the name from Name(dr). An
                // invoice counts as cancelled when its flag is set or a cancelling user is
                // recorded.
                AddRow(id, id, dr["IssueDate"], mFolios[id] > 0 ? (object)mFolios[id] : "", name.Length > 0 ? name : Name(dr), SdlDB.SQLGetDecimal(dr["Amount"]),
                       SdlDB.SQLGetBoolean(dr["IsCancelled"]) || SdlDB.SQLGetId(dr["Cancel_UserID"]) > 0 ? "Yes" : "");
            }
        }

        private static int number(TextBox pBox)
        {
            int value;
            // "12" gives 12; "", "abc" or "12a" give -1.
            return int.TryParse(pBox.Text.Trim(), out value) ? value : -1;
        }

        protected override void OpenItem(int pID)
        {
            // Only invoices tied to a reservation open anything, so casual sales never do; pID
            // always comes from a row added in LoadList, so the key is present.
            if (mFolios[pID] > 0 && openReserSkinFunction != null) openReserSkinFunction(mFolios[pID]);
        }
    }
}
