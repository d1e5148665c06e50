/*
 * Searches the contacts table with one term against four fields, optionally only those with an
 * active reservation overlapping the chosen days. search runs once from the constructor with an
 * empty term and again on Find, replacing the grid's table each time. Excel exports whatever table
 * the grid holds, and E-mail sends one message to the addresses of the selected rows.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using BrivaRa;
using JalvaVel;

namespace SulUtils
{
    /// <summary>
    /// Marketing: finds the venue's contacts by name, e-mail or number, optionally only those who stayed in a period,
    /// and reaches them: the list goes to Excel as a mailing list, or a message is e-mailed to those with an address.
    /// </summary>
    public class SuhContactsSearch : FormTemplate
    {
        private TextBox SearchTextBox, SubjectTextBox, MessageTextBox;
        private CheckBox StayedCheckBox;
        private DateTimePicker FromPicker, ToPicker;
        private DataGridView ContactsGrid;
        private Label MessageLabel;

        public SuhContactsSearch()
        {
            InitializeComponent();
            search();
        }

        private void InitializeComponent()
        {
            ScreenData.Window(this, "Marketing: contacts", 700, 560);
            ScreenData.Label(this, "Find", 12, 12, 40);
            SearchTextBox = ScreenData.Add(this, new TextBox(), 55, 12, 200);
            StayedCheckBox = ScreenData.Add(this, new CheckBox(), 270, 12, 110);
            StayedCheckBox.Text = "Stayed from";
            FromPicker = ScreenData.Add(this, new DateTimePicker(), 382, 12, 110);
            ToPicker = ScreenData.Add(this, new DateTimePicker(), 500, 12, 110);
            FromPicker.Format = ToPicker.Format = DateTimePickerFormat.Short;
            FromPicker.Value = DateTime.Today.AddYears(-1);
            ToPicker.Value = DateTime.Today;
            ScreenData.Button(this, "Find", 618, 10, (s, e) => search(), 70);
            ContactsGrid = ScreenData.Grid(this, 12, 45, 676, 300);
            ContactsGrid.MultiSelect = true;
            ScreenData.Button(this, "Excel", 598, 352, (s, e) => ScreenData.Excel("Mailing list", (DataTable)ContactsGrid.DataSource));
            ScreenData.Label(this, "Subject", 12, 390, 60);
            SubjectTextBox = ScreenData.Add(this, new TextBox(), 75, 390, 613);
            MessageTextBox = ScreenData.Add(this, new TextBox { Multiline = true, ScrollBars = ScrollBars.Vertical, Height = 90 }, 75, 420, 613);
            MessageLabel = ScreenData.Label(this, "", 12, 522, 480);
            ScreenData.Button(this, "E-mail", 598, 520, EmailButton_Click);
            foreach (Control c in Controls) if (c.Top >= 352) c.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
        }

        private void search()
        {
            // Overlap test: the stay arrives before the day after To and leaves after From, so
            // stays that only partly fall in the period still count.
            string stayed = StayedCheckBox.Checked ? " AND EXISTS (SELECT 1 FROM SdReservations R WHERE R.ContactID=C.ContactID AND R.IsActive=1 AND R.DateArrival<@To AND R.DateDepart>@From)" : "";
            DataTable table = ScreenData.Table("SELECT C.ContactID, C.FirstName AS [First name], C.LastName AS [Last name], C.Email AS [E-mail], C.Cell AS Mobile, " +
                "(SELECT MAX(R.DateArrival) FROM SdReservations R WHERE R.ContactID=C.ContactID AND R.IsActive=1) AS [Last stay] FROM SdContacts C " +
                "WHERE ISNULL(C.IsActive,1)=1 AND (C.FirstName LIKE @Find OR C.LastName LIKE @Find OR C.Email LIKE @Find OR C.Cell LIKE @Find)" + stayed + " ORDER BY C.LastName, C.FirstName",
                "@Find", "%" + SearchTextBox.Text.Trim() + "%", "@From", FromPicker.Value.Date, "@To", ToPicker.Value.Date.AddDays(1));
            ContactsGrid.DataSource = table;
            // An address counts only if it contains "@", the same test E-mail uses to choose
            // recipients.
            MessageLabel.Text = table.Rows.Count + " contacts, " + table.Rows.Cast<DataRow>().Count(r => SdlDB.SQLGetString(r["E-mail"]).Contains("@")) + " with an e-mail address.";
        }

        private void EmailButton_Click(object sender, EventArgs e)
        {
            // Only selected rows are used; addresses without "@" are dropped and duplicates
            // removed, so two contacts sharing an address get one copy.
            string[] to = ContactsGrid.SelectedRows.Cast<DataGridViewRow>().Select(r => SdlDB.SQLGetString(((DataRowView)r.DataBoundItem)["E-mail"]))
                .Where(a => a.Contains("@")).Distinct().ToArray();
            if (to.Length == 0 || SubjectTextBox.Text.Trim() == "" || MessageTextBox.Text.Trim() == "")
            {
                MessageLabel.Text = "Select the contacts (with an e-mail address) and write the subject and message.";
                return;
            }
            // The EmailManager address is passed only when it contains "@"; a null value becomes
            // "" and is filtered out, leaving an empty array.
            bool sent = new SdlMapiEmail().sendDirect(SubjectTextBox.Text.Trim(), MessageTextBox.Text.Trim(), new[] { SdlCache.Interfaces.EmailManager ?? "" }.Where(a => a.Contains("@")).ToArray(), null, to, null);
            MessageLabel.Text = sent ? "Sent to " + to.Length + " contacts." : "The message was not sent.";
        }
    }
}
