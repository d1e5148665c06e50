/*
 * Searches active contacts by parts of the first and last name and returns the chosen one to the
 * caller through CustID and MakeRes. LoadList wraps each trimmed box in % for LIKE, so an empty
 * box matches every name. It also selects the row whose ID equals CustID, which is how a guest
 * just added with New guest shows as selected after the refresh.
 */
using System;
using System.Data;
using System.Windows.Forms;
using JalvaVel;
using JalvaVel.LordaliaWCF;

namespace SulUtils
{
    /// <summary>
    /// Finds a guest among the contacts by first and last name (either in part). Make reservation closes with
    /// the chosen contact in CustID and MakeRes set; New guest adds a contact of the names typed and chooses it.
    /// </summary>
    public class SuhSearchContactForm : SulListForm
    {
        /// <summary>
        /// Read by the caller after the form closes; MakeRes stays false and CustID -1 when nothing
        /// was chosen.
        /// </summary>
        public bool MakeRes = false;
        public int CustID = -1;

        private TextBox FirstNameTextBox;
        private TextBox LastNameTextBox;

        public SuhSearchContactForm(string pFirstName, string pLastName)
            : base("Find a guest", 0, "Name|200", "E-mail|180", "Cell|110", "ID number|110")
        {
            FirstNameTextBox = AddFilter("First name", new TextBox(), 130);
            LastNameTextBox = AddFilter("Last name", new TextBox(), 130);
            FirstNameTextBox.Text = pFirstName ?? "";
            LastNameTextBox.Text = pLastName ?? "";
            AcceptButton = AddRefreshButton("Search");
            AddButton("Make reservation", new EventHandler(MakeResButton_Click));
            AddButton("New guest", new EventHandler(NewButton_Click));
        }

        protected override void LoadList()
        {
            // At most 200 rows are returned. ISNULL lets a contact with a missing name still match
            // an empty box, and any % or _ typed in a box acts as a LIKE wildcard.
            DataTable dt = Query("SELECT TOP 200 ContactID,FirstName,LastName,Email,Cell,IdentityNumber FROM " + SdlCache.ContactTableName
                                 + " WHERE (IsActive IS NULL OR IsActive=1) AND ISNULL(FirstName,'') LIKE @FirstName AND ISNULL(LastName,'') LIKE @LastName ORDER BY LastName,FirstName",
                                 "@FirstName", "%" + FirstNameTextBox.Text.Trim() + "%", "@LastName", "%" + LastNameTextBox.Text.Trim() + "%");
            foreach (DataRow dr in dt.Rows)
            {
                ListViewItem item = AddRow(SdlDB.SQLGetId(dr["ContactID"]), Name(dr), dr["Email"], dr["Cell"], dr["IdentityNumber"]);
                item.Selected = (int)item.Tag == CustID;
            }
        }

        /// <summary>
        /// Opening a row picks it just as the Make reservation button does.
        /// </summary>
        protected override void OpenItem(int pID)
        {
            MakeResButton_Click(this, EventArgs.Empty);
        }

        private void MakeResButton_Click(object sender, EventArgs e)
        {
            // Without a selected row the form stays open and nothing changes.
            if (SelectedID <= 0) return;
            CustID = SelectedID;
            MakeRes = true;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void NewButton_Click(object sender, EventArgs e)
        {
            if (FirstNameTextBox.Text.Trim().Length == 0 || LastNameTextBox.Text.Trim().Length == 0)
            {
                Message.Text = "Type the new guest's first and last name.";
                return;
            }
            SdlContact contact = SdlDB.DBServer.LoadContact();
            SdlDB.DBServer.InitNewContact(ref contact);
            contact.Firstname = FirstNameTextBox.Text.Trim();
            contact.Lastname = LastNameTextBox.Text.Trim();
            // A failed save leaves CustID unchanged. On success the new guest is selected, but the
            // form stays open until Make reservation is pressed.
            if (!SdlDB.DBServer.SaveContact(ref contact, SdlCache.ActiveUserID)) return;
            CustID = contact.ContactID;
            RefreshList();
        }
    }
}
