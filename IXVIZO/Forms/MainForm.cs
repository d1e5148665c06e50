/*
 * Runs the main window: a label with the global message, a client list narrowed by an optional
 * name search, and the active user's tickets that are not closed. Each list is refilled by asking
 * LANBERIX for a byte array and deserializing it into an array of Client or Ticket records. Every
 * list item keeps its record's ID in Tag, so a double-click can open that record. Toolbar buttons
 * and double-clicks go through open, which shows the screen modally and then reloads the whole
 * window so edits made there show up at once.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using IXVIZO.Classes;
using LanteLio;

namespace IXVIZO.Forms
{
    /// <summary>
    /// The CRM's main window: the global message, the clients (with a name search) and the logged-in user's
    /// open tickets, and the way to the other screens. AllTickets and MyTickets tell the ticket list which
    /// tickets to show when it opens.
    /// </summary>
    public class MainForm : Back
    {
        /// <summary>
        /// Set to true by the toolbar just before a TicketsForm opens with -1, telling that list
        /// which tickets to show.
        /// </summary>
        public static bool AllTickets;
        public static bool MyTickets;

        private Label GlobalMessageLabel;
        private ToolStrip MainToolStrip;
        private TextBox SearchTextBox;
        private Button SearchButton;
        private ListView ClientsListView, TicketsListView;

        public MainForm()
        {
            InitializeComponent();
            // Double buffering keeps the lists and label from flickering while they are refilled.
            DoubleBuffered = true;
            // If getUser returns null, the title is the bare prefix with no user name.
            User lUser = Users.getUser(DBCommands.ActiveUserID);
            Text = "IXVIZO" + (lUser != null ? " - " + lUser.getDisplayName() : "");
            // Must follow InitializeComponent, since loading writes into the label and list views
            // it creates.
            loadAll();
        }

        private void loadAll()
        {
            GlobalMessageLabel.Text = LANBERIX.GetGlobalMessage();
            loadClients();
            loadTickets();
        }

        private void loadClients()
        {
            // The base condition is always there so the name filter can be added with AND. Blank
            // or all-space text lists every client; a search of " ab'c " becomes " AND Name LIKE
            // '%ab''c%'", with the quote doubled.
            string lWhere = " WHERE ClientID IS NOT NULL";
            if (SearchTextBox.Text.Trim().Length > 0) lWhere += " AND Name LIKE '%" + SearchTextBox.Text.Trim().Replace("'", "''") + "%'";

            // Redraw is held off while items are added; EndUpdate sits outside the if, so it also
            // runs when the search fails and the list stays empty.
            ClientsListView.BeginUpdate();
            ClientsListView.Items.Clear();
            byte[] lData;
            if (LANBERIX.SearchClients(lWhere, out lData)) {
                foreach (LanteLio.Client lClient in (LanteLio.Client[])deserialize(lData)) {
                    ListViewItem lItem = new ListViewItem(lClient.Name);
                    // Names come from lookups by ID; a missing area, status or agent gives an
                    // empty cell so later columns stay aligned.
                    SupportArea lArea = SupportAreas.getSupportArea(lClient.SupportAreaID);
                    VenueStatus lStatus = VenueStatuses.getStatus(lClient.VenueStatusID);
                    User lAgent = Users.getUser(lClient.ResponsibleUserID);
                    lItem.SubItems.Add(lArea != null ? lArea.Name : "");
                    lItem.SubItems.Add(lStatus != null ? lStatus.Name : "");
                    lItem.SubItems.Add(lAgent != null ? lAgent.getDisplayName() : "");
                    // ClientsListView_DoubleClick casts this Tag back to int, so it must stay a
                    // boxed int.
                    lItem.Tag = lClient.ClientID;
                    ClientsListView.Items.Add(lItem);
                }
            }
            ClientsListView.EndUpdate();
        }

        private void loadTickets()
        {
            TicketsListView.BeginUpdate();
            TicketsListView.Items.Clear();
            byte[] lData;
            // Only tickets whose responsible user is the active user and whose status is not
            // Closed; sub-items follow the column order Ticket, Client, Description, Status,
            // Created.
            if (LANBERIX.LoadTickets(" WHERE Tickets.Responsible_UserID=" + DBCommands.ActiveUserID + " AND TicketStatusID<>" + (int)TicketStatus.Closed, out lData)) {
                foreach (Ticket lTicket in (Ticket[])deserialize(lData)) {
                    ListViewItem lItem = new ListViewItem(lTicket.TicketID.ToString());
                    // One GetClientName call per ticket row.
                    lItem.SubItems.Add(LANBERIX.GetClientName(lTicket.ClientID));
                    lItem.SubItems.Add(lTicket.Description);
                    TicketStatuses.Status lStatus = TicketStatuses.getStatus(lTicket.TicketStatusID);
                    lItem.SubItems.Add(lStatus != null ? lStatus.Name : "");
                    lItem.SubItems.Add(lTicket.DateCreated.ToString("yyyy-MM-dd"));
                    lItem.Tag = lTicket.TicketID;
                    TicketsListView.Items.Add(lItem);
                }
            }
            TicketsListView.EndUpdate();
        }

        private void open(Form pForm)
        {
            // A form whose DialogResult is already Abort before it is shown is skipped; loadAll
            // runs either way.
            if (pForm.DialogResult != DialogResult.Abort) pForm.ShowDialog(this);
            loadAll();
        }

        private void MainToolStrip_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // Each Tag is the button text in lower case, so "Global Message" arrives as "global
            // message"; these case labels must match that exactly. Refresh calls LoadCaches before
            // loadAll so the lookups in loadClients and loadTickets see its result.
            switch ((string)e.ClickedItem.Tag) {
                case "new client": open(new ClientForm(-1)); break;
                case "my tickets": MyTickets = true; open(new TicketsForm(-1)); break;
                case "all tickets": AllTickets = true; open(new TicketsForm(-1)); break;
                case "actions": open(new MessagesForm(-1)); break;
                case "marketing": open(new MarketingForm()); break;
                case "areas": open(new SupportAreasForm()); break;
                case "products": open(new NewProduct()); break;
                case "global message": open(new GlobalMessageForm()); break;
                case "refresh": LoadCaches(); loadAll(); break;
            }
        }

        private void SearchButton_Click(object sender, EventArgs e)
        {
            loadClients();
        }

        private void ClientsListView_DoubleClick(object sender, EventArgs e)
        {
            // MultiSelect is off, so at most one item is selected.
            if (ClientsListView.SelectedItems.Count > 0) open(new ClientForm((int)ClientsListView.SelectedItems[0].Tag));
        }

        private void TicketsListView_DoubleClick(object sender, EventArgs e)
        {
            // The ticket is loaded by its ID, so no client ID is passed.
            if (TicketsListView.SelectedItems.Count > 0) open(new TicketForm((int)TicketsListView.SelectedItems[0].Tag, -1));
        }

        /// <summary>
        /// Builds a details-view list with single, full-row selection and one column 100 pixels
        /// wide per name given.
        /// </summary>
        private static ListView listView(string pName, Point pLocation, Size pSize, params string[] pColumns)
        {
            ListView lList = new ListView { Name = pName, Location = pLocation, Size = pSize, View = View.Details, FullRowSelect = true, GridLines = true, HideSelection = false, MultiSelect = false };
            foreach (string lColumn in pColumns) lList.Columns.Add(lColumn, 100);
            return lList;
        }

        private void InitializeComponent()
        {
            MainToolStrip = new ToolStrip();
            foreach (string lItem in new[] { "New Client", "My Tickets", "All Tickets", "Actions", "Marketing", "Areas", "Products", "Global Message", "Refresh" }) {
                MainToolStrip.Items.Add(new ToolStripButton(lItem) { Tag = lItem.ToLowerInvariant() });
            }
            MainToolStrip.ItemClicked += MainToolStrip_ItemClicked;
            GlobalMessageLabel = new Label { Location = new Point(8, 30), Size = new Size(984, 36), ForeColor = Color.Yellow, BackColor = Color.Transparent, Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right };
            SearchTextBox = new TextBox { Location = new Point(8, 72), Size = new Size(300, 20) };
            SearchButton = new Button { Text = "Search", Location = new Point(314, 70), Size = new Size(80, 24), ForeColor = Color.Black, UseVisualStyleBackColor = true };
            SearchButton.Click += SearchButton_Click;
            ClientsListView = listView("ClientsListView", new Point(8, 100), new Size(480, 560), "Client", "Area", "Status", "Agent");
            ClientsListView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            ClientsListView.DoubleClick += ClientsListView_DoubleClick;
            TicketsListView = listView("TicketsListView", new Point(496, 100), new Size(496, 560), "Ticket", "Client", "Description", "Status", "Created");
            TicketsListView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            TicketsListView.DoubleClick += TicketsListView_DoubleClick;

            SuspendLayout();
            Controls.Add(new Label { Text = "My open tickets", Location = new Point(496, 75), AutoSize = true, BackColor = Color.Transparent });
            Controls.AddRange(new Control[] { GlobalMessageLabel, SearchTextBox, SearchButton, ClientsListView, TicketsListView, MainToolStrip });
            AcceptButton = SearchButton;
            ClientSize = new Size(1000, 670);
            Name = "MainForm";
            StartPosition = FormStartPosition.CenterScreen;
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
