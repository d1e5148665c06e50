/*
 * Shows support tickets in a colour-coded list that can be filtered, plus per-status counts for
 * the active user. The constructor and the Load handler set the form up, and packAllUsers fills
 * the assignee combo, applies any one-shot preset from MainForm flags, then calls loadTickets.
 * loadTickets turns the search controls and getStatusFilter into a WHERE clause and passes it to
 * LANBERIX.LoadTickets. It deserializes the returned bytes into Ticket objects, adds one row per
 * ticket and refreshes the counts through calcTickets. Each row keeps its ticket ID in Tag, which
 * getTicketID reads so a double-click or the context menu can open a TicketForm. A positive
 * mClientID limits all of this to one client.
 */
using System;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using IXVIZO.Classes;
using static IXVIZO.Classes.Base;
using LanteLio;

namespace IXVIZO.Forms
{
    public partial class TicketsForm : Back
    {
        /// <summary>
        /// Combo box entry that pairs a user ID with the shown name. UserID -1 marks "&lt;All
        /// Users&gt;", which loadTickets treats as no assignee filter.
        /// </summary>
        private struct User
        {
            public int UserID;
            public string Username;

            /// <summary>
            /// Returning Username is what the combo box displays, and it is also what
            /// comboBoxUsername.Text is compared against when the selection changes.
            /// </summary>
            public override string ToString()
            {
                return Username;
            }
        }

        /// <summary>
        /// Client the list is limited to. Zero or less means all clients, and the constructor,
        /// packAllUsers, loadTickets and openTicket all branch on it.
        /// </summary>
        private int mClientID = -1;
        /// <summary>
        /// Set in TicketsForm_Load from the active user's type. While true, loadTickets keeps only
        /// tickets whose client is in one of the active user's support areas.
        /// </summary>
        private bool mIsAgent = true;

        /// <summary>
        /// No tickets are loaded here; the first load happens in packAllUsers, which the Load
        /// handler calls.
        /// </summary>
        public TicketsForm(int clientID)
        {
            InitializeComponent();

            DoubleBuffered = true;

            mClientID = clientID;
            // The list is still empty at this point, so the label reads "Total - 0" until
            // loadTickets runs.
            ListCountLabel.Text = "Total - " + TicketsListView.Items.Count.ToString();

            // With one client the client column adds nothing, so its width goes to Description
            // (200 + 135 = 335 with the designer widths) and the column is hidden at zero width.
            if (mClientID > 0)
            {
                DescriptionHeader.Width += ClientNameHeader.Width;
                ClientNameHeader.Width = 0;

                Text = LANBERIX.GetClientName(mClientID) + " - " + Text;
            }
            else
            {
                // Counts are fetched here only for the all-clients view; loadTickets calls
                // calcTickets again after every load in either case.
                calcTickets();
            }

            // Adds the active user's name to the designer text "Include all created by ".
            IncludeCreatedByCheckBox.Text += LanteLio.Users.getUser(DBCommands.ActiveUserID).Username;

            // Prepares the product filter that loadTickets later reads through SelectedProducts.
            productSelectionControl.initialise(null, true);
        }

        /// <summary>
        /// Rebuilds the assignee combo inside BeginUpdate/EndUpdate, then applies at most one
        /// preset and reloads the list. Called from Load and from Reset.
        /// </summary>
        private void packAllUsers()
        {
            User entry = new User();
            comboBoxUsername.BeginUpdate();
            comboBoxUsername.Items.Clear();
            entry.UserID = -1;
            entry.Username = "<All Users>";
            // The presets below select index 0 when they mean this "<All Users>" entry.
            comboBoxUsername.Items.Add(entry);

            foreach (LanteLio.User user in LanteLio.Users.mUsers)
            {
                entry = new User();
                entry.UserID = user.UserID;
                entry.Username = user.getDisplayName();

                comboBoxUsername.Items.Add(entry);

                // Preselects the active user, so by default the list shows the tickets assigned to
                // them.
                if (user.UserID == LanteLio.DBCommands.ActiveUserID)
                    comboBoxUsername.SelectedItem = entry;
            }

            comboBoxUsername.EndUpdate();

            // MainForm.AllTickets and MainForm.MyTickets are cleared here once used, so a later
            // Reset on this form does not apply them again.
            if (MainForm.AllTickets)
            {
                comboBoxUsername.SelectedIndex = 0;
                MainForm.AllTickets = false;
                // All-tickets preset: every status box is cleared except Open and Integrations,
                // which keep their current state.
                InProgressCheckBox.Checked = WaitingforClientCheckBox.Checked = EnhancementCheckBox.Checked =
                InstallationCheckBox.Checked = ReAssignedCheckBox.Checked = AccManCheckBox.Checked = ITCheckBox.Checked = BugCheckBox.Checked = ClosedCheckBox.Checked = false;
            }
            else if (MainForm.MyTickets)
            {
                // My-tickets preset: the flag is only consumed, and the active user chosen above
                // stays selected.
                MainForm.MyTickets = false;
            }
            else if (mClientID > 0)
            {
                // Client-limited view: tickets of every assignee, with closed tickets left out.
                comboBoxUsername.SelectedIndex = 0;
                ClosedCheckBox.Checked = false;
            }

            Cursor = Cursors.WaitCursor;
            loadTickets();
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Builds the SQL filter one condition at a time, loads the matching tickets and rebuilds
        /// the list rows.
        /// </summary>
        private void loadTickets()
        {
            // Disabled for the whole load and enabled again at the end.
            buttonSearch.Enabled = false;

            // Used when nothing is selected in the combo; UserID -1 acts like "<All Users>".
            User user = new User();
            user.UserID = -1;
            user.Username = "Unspecified";
            if (comboBoxUsername.SelectedItem != null)
                user = (User)comboBoxUsername.SelectedItem;

            string sql = "";

            // This first condition always opens the clause with WHERE, so every later condition
            // can start with AND.
            if (mClientID <= 0)
                sql += " WHERE Tickets.ClientID IS NOT NULL";
            else
                sql += " WHERE Tickets.ClientID=" + mClientID.ToString();

            // The "<All Users>" ID only requires that an assignee is set. The created-by option is
            // read only when a specific user is chosen, and it then also requires the active user
            // as creator.
            if (user.UserID <= 0)
                sql += " AND Tickets.Responsible_UserID IS NOT NULL";
            else
            {
                sql += " AND Tickets.Responsible_UserID=" + user.UserID.ToString();

                if (IncludeCreatedByCheckBox.Checked)
                    sql += " AND CreatedUserID=" + DBCommands.ActiveUserID.ToString();
            }

            if (mIsAgent)
            {

                // The subquery takes the support area of the ticket's client and checks it against
                // the areas SxUserAreas lists for the active user.
                sql += " AND ((SELECT C.SupportAreaID FROM Clients C WHERE C.ClientID = Tickets.ClientID) IN " +
                    "(SELECT U.SupportAreaID FROM SxUserAreas U WHERE U.UserID = " + DBCommands.ActiveUserID.ToString() + "))";
            }

            // Text that does not parse as an int, such as "12a", makes Convert.ToInt32 throw. The
            // throw is caught, so no ticket-number condition is added and the search goes on.
            if (SearchTextBox.Text != null && SearchTextBox.Text.Trim().Length > 0)
            {
                try
                {
                    sql += " AND Tickets.TicketID=" + Convert.ToInt32(SearchTextBox.Text.Trim()).ToString();
                }
                catch { }
            }

            // These stay at today and are only used when at least one picker is checked.
            DateTime startDate = DateTime.Today;
            DateTime endDate = DateTime.Today;

            if (TDateStartDateTimePicker.Checked || TDateEndDateTimePicker.Checked)
            {
                // Only the start is checked, so the upper bound becomes ten years after the end
                // picker's current value. For a start of 01/03/24 this in effect leaves the range
                // open-ended.
                if (!TDateEndDateTimePicker.Checked)
                {
                    endDate = TDateEndDateTimePicker.Value.Date.AddYears(10);
                    startDate = TDateStartDateTimePicker.Value.Date;
                }
                else if (!TDateStartDateTimePicker.Checked)
                {
                    // Only the end is checked, so the start goes back ten years. The end moves one
                    // day ahead so that tickets dated on the end day still pass the <= test.
                    startDate = TDateStartDateTimePicker.Value.Date.AddYears(-10);
                    endDate = TDateEndDateTimePicker.Value.Date.AddDays(1);
                }
                else
                {
                    // Both are checked: the end also moves one day ahead, and any time of day is
                    // dropped by the yyyy-MM-dd format below.
                    startDate = TDateStartDateTimePicker.Value.Date;
                    endDate = TDateEndDateTimePicker.Value.AddDays(1);
                }
            }

            if (KeyTextBox.Text != "")
            {
                // Single quotes are doubled so the keyword stays inside the SQL string literal. It
                // matches text in either Description or Solution.
                string keyWord = KeyTextBox.Text.Replace("'", "''");
                sql += " AND ((Tickets.Description LIKE '%" + keyWord + "%') OR (Tickets.Solution LIKE '%" + keyWord + "%'))";
            }
            if (mClientID > 0)
                sql += " AND Tickets.ClientID=" + mClientID.ToString();

            if (TDateStartDateTimePicker.Checked || TDateEndDateTimePicker.Checked)
            {
                // The checked radio button picks the date column the range applies to; if none is
                // checked, no date condition is added.
                string dateStartVar = startDate.ToString("yyyy-MM-dd");
                string dateEndVar = endDate.ToString("yyyy-MM-dd");
               
                if (CreatedRadioBtn.Checked)
                    sql += " AND Tickets.DateCreated>=' " + dateStartVar + "' AND Tickets.DateCreated<= '" + dateEndVar + "'";

                else if (AmendedRadioBtn.Checked)
                    sql += " AND Tickets.DateAmended>=' " + dateStartVar + "' AND Tickets.DateAmended<= '" + dateEndVar + "'";

                else if (ClosedRadioBtn.Checked)
                    sql += " AND Tickets.DateClosed>=' " + dateStartVar + "' AND Tickets.DateClosed<= '" + dateEndVar + "'";

            }

            // Appended after the other conditions because it starts with its own " AND (".
            string statusFilter = getStatusFilter();
            if (statusFilter.Length <= 0)
                return;
            else
                sql += statusFilter;

            // Each selected product adds two LIKE patterns, and all of them are ORed inside one
            // parenthesised group, so a ticket passes if any pattern matches. With products A and
            // B: (HandledProducts LIKE '%A,%' OR ... LIKE '%,A,%' OR ... LIKE '%B,%' OR ... LIKE
            // '%,B,%').
            if (productSelectionControl.SelectedProducts != null && productSelectionControl.SelectedProducts.Count > 0)
            {
                sql += " AND Tickets.HandledProducts IS NOT NULL AND (" +
                    "Tickets.HandledProducts LIKE '%" + productSelectionControl.SelectedProducts[0] + ",%' OR " +
                    "Tickets.HandledProducts LIKE '%," + productSelectionControl.SelectedProducts[0] + ",%'";
                if (productSelectionControl.SelectedProducts.Count > 1)
                {
                    for (int i = 1; i < productSelectionControl.SelectedProducts.Count; i++)
                    {
                        sql += " OR " +
                        "Tickets.HandledProducts LIKE '%" + productSelectionControl.SelectedProducts[i] + ",%' OR " +
                        "Tickets.HandledProducts LIKE '%," + productSelectionControl.SelectedProducts[i] + ",%'";
                    }
                }

                sql += ")";
            }

            // Stops the list repainting once per added row while it is rebuilt.
            TicketsListView.BeginUpdate();
            TicketsListView.Items.Clear();

            // One bold font, shared by every row whose reminder is due.
            Font boldFont = new Font(TicketsListView.Font.FontFamily, TicketsListView.Font.Size, FontStyle.Bold);
            Ticket[] tickets = null;

            byte[] res;
            // If the call fails, tickets stays null: the list stays empty, but the counts and the
            // total are still refreshed below.
            if (LANBERIX.LoadTickets(sql, out res))
            {
                MemoryStream ms = new MemoryStream(res);
                BinaryFormatter formatter = new BinaryFormatter();
                tickets = (Ticket[])formatter.Deserialize(ms);
                ms.Close();
            }

            if (tickets != null)
            {
                for (int i = 0; i < tickets.Length; i++)
                {
                    // Sub-items must be added in the designer's column order: Ticket #, Client
                    // Name, Description, Contact, Contact Number, Status, Priority, Assigned To,
                    // Amended, Reminder, Created By, Created, Closed.
                    ListViewItem item = new ListViewItem(tickets[i].TicketID.ToString());
                    item.SubItems.Add(LANBERIX.GetClientName(tickets[i].ClientID));
                    item.SubItems.Add(tickets[i].Description);
                    // ContactID -1 means the contact name is stored on the ticket itself; any
                    // other ID is looked up as a client contact.
                    if (tickets[i].ContactID == -1)
                        item.SubItems.Add(tickets[i].ContactsName);
                    else
                        item.SubItems.Add(LANBERIX.GetClientContactName(tickets[i].ContactID));
                    item.SubItems.Add(tickets[i].ContactsNumber);

                    item.SubItems.Add(LanteLio.TicketStatuses.getStatus(tickets[i].TicketStatusID).Name);
                    string priority = LanteLio.TicketPriorities.getPriority(tickets[i].TicketPriorityID).Name;
                    // Priority names longer than four characters are cut to four for the 50-pixel
                    // column, so "Medium" becomes "Medi".
                    item.SubItems.Add(priority.Length <= 4 ? priority : priority.Substring(0, 4));
                    // Left blank when the responsible user is not found.
                    item.SubItems.Add(LanteLio.Users.getUser(tickets[i].ResponsibleUserID) != null ? LanteLio.Users.getUser(tickets[i].ResponsibleUserID).getDisplayName() : "");
                    // DateSaved fills the Amended column.
                    item.SubItems.Add(tickets[i].DateSaved.ToString("yyyy-MM-dd"));
                    if (tickets[i].HasReminderDate)
                        item.SubItems.Add(tickets[i].ReminderDate.ToString("yyyy-MM-dd"));
                    else
                        item.SubItems.Add("");
                    item.SubItems.Add(LanteLio.Users.getUser(tickets[i].CreatedUserID) != null ? LanteLio.Users.getUser(tickets[i].CreatedUserID).getDisplayName() : "");
                    item.SubItems.Add(tickets[i].DateCreated.ToString("yyyy-MM-dd"));

                    // A closed date is shown only for closed tickets dated after 1 January 2000;
                    // otherwise the cell is blank.
                    if (tickets[i].TicketStatusID == (int)TicketStatus.Closed && tickets[i].DateClosed > new DateTime(2000, 1, 1))
                        item.SubItems.Add(tickets[i].DateClosed.ToString("yyyy-MM-dd"));
                    else
                        item.SubItems.Add("");

                    // These colours match the back colours of the status check boxes in the Color
                    // Codes group, so the boxes also serve as the legend. A status not listed here
                    // keeps the default colours.
                    switch (tickets[i].TicketStatusID)
                    {
                        case (int)TicketStatus.Closed: item.BackColor = Color.FromArgb(150, 214, 66);   //Closed		
                            break;
                        case (int)TicketStatus.Enhancement: item.BackColor = Color.CornflowerBlue;           //Enhancement			
                            item.ForeColor = Color.White;
                            break;
                        case (int)TicketStatus.In_Progress: item.BackColor = Color.LightSeaGreen;            //In Progress		
                            break;
                        case (int)TicketStatus.Open: item.BackColor = Color.FromArgb(233, 22, 29);    //Open	
                            item.ForeColor = Color.White;
                            break;
                        case (int)TicketStatus.Re_Assigned: item.BackColor = Color.DeepSkyBlue;              //ReAssigned		
                            break;
                        case (int)TicketStatus.Waiting_For_Client: item.BackColor = Color.FromArgb(128, 255, 255);  //Waiting for Clients
                            break;
                        case (int)TicketStatus.Bug: item.BackColor = Color.DarkSlateGray;            //Bug	
                            item.ForeColor = Color.White;
                            break;
                        case (int)TicketStatus.Installation: item.BackColor = Color.FromArgb(247, 150, 70);   //Installation
                            break;
                        case (int)TicketStatus.Integration: item.BackColor = Color.FromArgb(128, 100, 162);  //Integration
                            item.ForeColor = Color.White;
                            break;
                        case (int)TicketStatus.Accountancy_Management: item.BackColor = Color.FromArgb(255, 51, 255);   //Account Management
                            item.ForeColor = Color.Black;
                            break;
                        case (int)TicketStatus.Waiting_For_IT: item.BackColor = Color.RosyBrown;   // Waiting for IT
                            item.ForeColor = Color.Black;
                            break;
                    }

                    // A reminder due today or earlier on a ticket that is not closed makes the row
                    // bold.
                    if (tickets[i].HasReminderDate && tickets[i].TicketStatusID != (int)TicketStatus.Closed)
                    {
                        if (tickets[i].ReminderDate.Date <= DateTime.Today)
                            item.Font = boldFont;
                    }

                    // The ID is stored as a boxed int, which getTicketID unboxes.
                    item.Tag = tickets[i].TicketID;
                    TicketsListView.Items.Add(item);
                }
            }
            TicketsListView.EndUpdate();

            // Refreshes the per-status counts after every load.
            calcTickets();

            buttonSearch.Enabled = true;
            // Ready for the next ticket number to be typed straight over the old one.
            SearchTextBox.Focus();
            SearchTextBox.SelectAll();
            ListCountLabel.Text = "Total - " + TicketsListView.Items.Count.ToString();
        }

        private void CloseButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void openTicket(int ticketID)
        {
            // Opened modeless and owned by this form, with the same client scope.
            TicketForm form = new TicketForm(ticketID, mClientID);
            form.Show(this);
        }

        /// <summary>
        /// Returns -1 when nothing is selected; MultiSelect is off, so at most one row is selected.
        /// </summary>
        private int getTicketID()
        {
            if (TicketsListView.SelectedItems.Count <= 0)
                return -1;

            return (int)TicketsListView.SelectedItems[0].Tag;
        }

        private void TicketsListView_DoubleClick(object sender, EventArgs e)
        {
            if (getTicketID() > 0)
                openTicket(getTicketID());
        }

        /// <summary>
        /// Cancelling here keeps the menu closed without a selection, so Edit Ticket always has a
        /// ticket to open.
        /// </summary>
        private void TicketListContextMenuStrip_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (getTicketID() <= 0)
                e.Cancel = true;
        }

        private void TicketListContextMenuStrip_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // The item is recognised by the Tag "edit ticket" set in the designer.
            if (e.ClickedItem.Tag.ToString() == "edit ticket")
                openTicket(getTicketID());
        }

        /// <summary>
        /// The sorter is created on the first header click and reused after that. Column 0 (Ticket
        /// #) is compared as numbers and every other column as text, so "10" does not sort before
        /// "9" there.
        /// </summary>
        private void TicketsListView_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            if (TicketsListView.ListViewItemSorter == null)
                TicketsListView.ListViewItemSorter = new IXVIZO.Classes.ListViewSorterClass(e.Column);
            ((IXVIZO.Classes.ListViewSorterClass)TicketsListView.ListViewItemSorter).pSortColumn = e.Column;
            if (e.Column == 0)
                ((IXVIZO.Classes.ListViewSorterClass)TicketsListView.ListViewItemSorter).pIsNumeric = true;
            else
                ((IXVIZO.Classes.ListViewSorterClass)TicketsListView.ListViewItemSorter).pIsNumeric = false;
            TicketsListView.Sort();
        }

        /// <summary>
        /// Returns " AND (TicketStatusID=x OR TicketStatusID=y ...)" for the checked boxes. If none
        /// is checked, Open is checked on screen first, so the result always has at least one term.
        /// </summary>
        private string getStatusFilter()
        {
            int chkCount = 0;
            string filter = "";

            if (OpenCheckBox.Checked) chkCount++;
            if (InProgressCheckBox.Checked) chkCount++;
            if (WaitingforClientCheckBox.Checked) chkCount++;
            if (ClosedCheckBox.Checked) chkCount++;
            if (EnhancementCheckBox.Checked) chkCount++;
            if (ReAssignedCheckBox.Checked) chkCount++;
            if (BugCheckBox.Checked) chkCount++;
            if (InstallationCheckBox.Checked) chkCount++;
            if (integrationCheckbox.Checked) chkCount++;
            if (AccManCheckBox.Checked) chkCount++;
            if (ITCheckBox.Checked) chkCount++;

            if (chkCount <= 0)
                OpenCheckBox.Checked = true;

            filter += " AND (";

            // Tracks whether a term has been written yet, so " OR " is placed only between terms.
            // With only In Progress and Bug checked the result is " AND
            // (TicketStatusID=<In_Progress> OR TicketStatusID=<Bug>)".
            bool added = false;

            if (OpenCheckBox.Checked)
            {
                added = true;
                filter += "TicketStatusID=" + ((int)TicketStatus.Open).ToString();
            }

            if (InProgressCheckBox.Checked)
            {
                if (added)
                    filter += " OR ";
                added = true;
                filter += "TicketStatusID=" + ((int)TicketStatus.In_Progress).ToString();
            }

            if (WaitingforClientCheckBox.Checked)
            {
                if (added)
                    filter += " OR ";
                added = true;
                filter += "TicketStatusID=" + ((int)TicketStatus.Waiting_For_Client).ToString();
            }

            if (ClosedCheckBox.Checked)
            {
                if (added)
                    filter += " OR ";
                added = true;
                filter += "TicketStatusID=" + ((int)TicketStatus.Closed).ToString();
            }

            if (EnhancementCheckBox.Checked)
            {
                if (added)
                    filter += " OR ";
                added = true;
                filter += "TicketStatusID=" + ((int)TicketStatus.Enhancement).ToString();
            }

            if (ReAssignedCheckBox.Checked)
            {
                if (added)
                    filter += " OR ";
                added = true;
                filter += "TicketStatusID=" + ((int)TicketStatus.Re_Assigned).ToString();
            }

            if (BugCheckBox.Checked)
            {
                if (added)
                    filter += " OR ";
                added = true;
                filter += "TicketStatusID=" + ((int)TicketStatus.Bug).ToString();
            }

            if (InstallationCheckBox.Checked)
            {
                if (added)
                    filter += " OR ";
                added = true;
                filter += "TicketStatusID=" + ((int)TicketStatus.Installation).ToString();
            }

            if (integrationCheckbox.Checked)
            {
                if (added)
                    filter += " OR ";

                added = true;
                filter += "TicketStatusID=" + ((int)TicketStatus.Integration).ToString();
            }

            if (AccManCheckBox.Checked)
            {
                if (added)
                    filter += " OR ";

                added = true;
                filter += "TicketStatusID=" + ((int)TicketStatus.Accountancy_Management).ToString();
            }

            if (ITCheckBox.Checked)
            {
                if (added)
                    filter += " OR ";

                added = true;
                filter += "TicketStatusID=" + ((int)TicketStatus.Waiting_For_IT).ToString();
            }

            filter += ")";
            return filter;
        }

        /// <summary>
        /// Fetches the count label texts for the active user and writes them into the "My Tickets"
        /// labels.
        /// </summary>
        void calcTickets()
        {
            // If CalcTickets fails, the labels get the values of this freshly constructed
            // instance.
            DBCommands.TicketStatusDescriptions statusDescription = new DBCommands.TicketStatusDescriptions();

            byte[] res;
            if (LANBERIX.CalcTickets(DBCommands.ActiveUserID, out res))
            {
                MemoryStream ms = new MemoryStream(res);
                BinaryFormatter formatter = new BinaryFormatter();
                statusDescription = (DBCommands.TicketStatusDescriptions)formatter.Deserialize(ms);
                ms.Close();
            }

            RALabel.Text = statusDescription.ReAssigned;
            ENLabel.Text = statusDescription.FutureEnhancement;
            CLLabel.Text = statusDescription.Closed;
            IPLabel.Text = statusDescription.InProgress;
            WCLabel.Text = statusDescription.WaitingClient;
            BGLabel.Text = statusDescription.Bug;
            IGLabel.Text = statusDescription.Integration;
            ISLabel.Text = statusDescription.Installation;
            AMLabel.Text = statusDescription.AccManage;
            ITLabel.Text = statusDescription.IT;
        }

        /// <summary>
        /// Restores the default filter: every status except Closed, both dates unchecked, and empty
        /// text boxes. packAllUsers then selects the active user again and reloads.
        /// </summary>
        private void ClearButton_Click(object sender, EventArgs e)
        {
            ITCheckBox.Checked = BugCheckBox.Checked = AccManCheckBox.Checked = integrationCheckbox.Checked = InstallationCheckBox.Checked = ReAssignedCheckBox.Checked =
            EnhancementCheckBox.Checked = InProgressCheckBox.Checked = WaitingforClientCheckBox.Checked = OpenCheckBox.Checked = true;
            ClosedCheckBox.Checked = false;

            // Both pickers are set to now and unchecked, so they add no date condition.
            TDateStartDateTimePicker.Value = TDateEndDateTimePicker.Value = DateTime.Now;
            TDateEndDateTimePicker.Checked = TDateStartDateTimePicker.Checked = false;

            SearchTextBox.Text = "";
            KeyTextBox.Text = "";

            packAllUsers();

            SearchTextBox.Focus();
            SearchTextBox.SelectAll();
        }

        private void TicketsForm_Load(object sender, EventArgs e)
        {
            // Must run before packAllUsers, whose load applies the support-area filter only while
            // mIsAgent is true; user type 1 turns it on.
            mIsAgent = LanteLio.User.getUserType(DBCommands.ActiveUserID) == 1;

            packAllUsers();

            SearchTextBox.Focus();
            SearchTextBox.SelectAll();
        }

        /// <summary>
        /// Also triggered by Enter, since buttonSearch is the form's AcceptButton.
        /// </summary>
        private void buttonSearch_Click(object sender, EventArgs e)
        {
            Cursor = Cursors.WaitCursor;
            loadTickets();
            Cursor = Cursors.Default;
        }

        private void comboBoxUsername_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The created-by option is enabled only when the selected name equals the active
            // user's first and last name, joined by a space.
            if (comboBoxUsername.Text != LanteLio.Users.getUser(DBCommands.ActiveUserID).FirstName + " " + LanteLio.Users.getUser(DBCommands.ActiveUserID).LastName)
            {
                IncludeCreatedByCheckBox.Enabled = false;
            }
            else
            {
                IncludeCreatedByCheckBox.Enabled = true;
            }
        }
    }
}
