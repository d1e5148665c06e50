/*
 * Builds a client search from the checked areas, products, status boxes and the two exclusion
 * boxes, shows the matching clients with their first contact's email, and then either emails or
 * exports the checked rows. The constructor fills the area and product lists from the shared
 * SupportAreas and Products collections. Search turns the checks into a WHERE string through
 * getWhereStr, passes it to LANBERIX.SearchClients and deserializes the returned bytes into
 * loadedClients. Send and Export walk EmailListView's checked rows, using the email in sub-item 2
 * as the link back to a client. Export, and Send when all contacts are wanted, rerun the search
 * from the current checks, so changing them after Search changes which clients those steps see.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using LanteLio;
using System.Net.Mail;
using System.Runtime.Serialization.Formatters.Binary;
using IXVIZO.Classes;
using static IXVIZO.Classes.Base;

namespace IXVIZO.Forms
{
	/// <summary>
	/// Summary description for MarketingForm.
	/// </summary>
	public class MarketingForm : Back
	{
        #region Declaration
        /// <summary>
        /// Holds the last deserialized search result; loadEmails, SendButton_Click and
        /// ExportExcelButton_Click each overwrite it with a fresh search.
        /// </summary>
        private Client [] loadedClients;
        private IContainer components;
        private GroupBox groupBox2;
        private CheckBox ActiveCheckBox;
        private CheckBox CancelledCheckBox;
        private CheckBox NoSupportCheckBox;
        private CheckBox SwitchoffCheckBox;
		private TextBox SubjectTextBox;
        private RichTextBox EmailBodyRichTextBox;
        private Label label1;
        private Label label2;
        private Button SendButton;
        private Button AttachButton;
        private TextBox AttachTextBox;
        private Button CloseButton;
        private Button SearchButton;
        private ListView EmailListView;
        private ColumnHeader NameHeader;
        private ColumnHeader EmailHeader;
        private Button SelectAllButton;
        private Button UnSelectAllButton;
        private OpenFileDialog AttachmentOpenFileDialog;
        private Label label3;
        private ListView AreaListView;
        private ListView ProductListView;
        private Button ExportExcelButton;
        private GroupBox groupBox1;
        /// <summary>
        /// Both exclusion boxes start checked in the designer, so by default getWhereStr adds the
        /// DEMO and IsLite false conditions.
        /// </summary>
        private CheckBox checkBoxIsLite;
        private CheckBox checkBoxExclude;
        private ColumnHeader AreaHeader;
        #endregion Declaration

        #region Over-ride Method
        /// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The designer container is released only on an explicit Dispose, while base.Dispose
			// runs on both paths.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
        }

        #endregion Over-ride Method


		#region Constructor
		public MarketingForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Paints the form through an off-screen buffer.
			DoubleBuffered=true;

			// The lists are filled after InitializeComponent because they need AreaListView and
			// ProductListView to exist; if SupportAreas.mSupportAreas or Products.mProducts is
			// null, the matching list stays empty.
			loadAreas();
			loadProducts();
        }

        #endregion Constructor
        #region LoadingVariables
        /// <summary>
        /// Fills AreaListView with one checkable row per support area, the row's Tag holding
        /// SupportAreaID for getWhereStr; non-administrators with a non-empty area list see only
        /// their own areas unless one of those is 81004.
        /// </summary>
        private void loadAreas()
        {
            // BeginUpdate suppresses repainting until the matching EndUpdate at the end, which
            // runs even when no areas are loaded.
            AreaListView.BeginUpdate();
            AreaListView.Items.Clear();

            if (SupportAreas.mSupportAreas != null)
            {
                // check user areas
                ArrayList userAreas = Users.getUser(DBCommands.ActiveUserID).UserAreas;
                // Filtering applies only to a non-administrator with at least one assigned area; a
                // user whose UserAreas is null or empty sees every area.
                bool filterAreas = !LANBERIX.IsAdministrator(DBCommands.ActiveUserID) && userAreas != null && userAreas.Count > 0;

                // remove need for filter if admin
                if (userAreas != null)
                foreach (User.UserAreasStruct userArea in userAreas)
                {
                    if (userArea.SupportAreaID == 81004 ) //Sen Admin
                    {
                        // Having this area ID in the user's list shows every area, the same as
                        // being an administrator.
                        filterAreas = false;
                        break;
                    }
                }

                foreach (SupportArea area in SupportAreas.mSupportAreas)
                {
                    if ( filterAreas )
                    {
                        // An area is added once for every matching entry in the user's list, so a
                        // duplicated SupportAreaID in UserAreas produces a duplicated row.
                        foreach( User.UserAreasStruct userArea in userAreas )
                        {
                            if (userArea.SupportAreaID == area.SupportAreaID )
                            {
                                ListViewItem item = new ListViewItem( area.Name );
                                item.Tag = area.SupportAreaID;
                                AreaListView.Items.Add(item);
                            }
                        }
                     }
                    else 
                    {
                        ListViewItem item = new ListViewItem( area.Name );
                        item.Tag = area.SupportAreaID;
                        AreaListView.Items.Add(item);
                    }
                }
            }
            AreaListView.EndUpdate();
        }

        /// <summary>
        /// Lists every product code; getWhereStr checks the row text for POS variants and uses the
        /// Tag as the code matched with LIKE against the Products column.
        /// </summary>
        private void loadProducts()
        {
            ProductListView.BeginUpdate();
            ProductListView.Items.Clear();

            if (Products.mProducts != null)
            {
                foreach (Product product in Products.mProducts)
                {
                    ListViewItem item = new ListViewItem(product.ProductCode);
                    item.Tag = product.ProductCode;
                    ProductListView.Items.Add(item);
                }
            }
            ProductListView.EndUpdate();
        }

        #endregion LoadingVariables
        #region ButtonEvents
        /// <summary>
        /// An empty area selection is replaced by checking the top visible area, so the search
        /// always carries an area condition; this needs at least one area row to exist.
        /// </summary>
        private void SearchButton_Click(object sender, EventArgs e)
        {
            this.Cursor = System.Windows.Forms.Cursors.WaitCursor;

            if (AreaListView.CheckedItems.Count <= 0)
            {
                AreaListView.TopItem.Checked = true;
            }
            loadEmails();

            this.Cursor = System.Windows.Forms.Cursors.Default;
        }

        /// <summary>
        /// Runs the search for the current filter and rebuilds EmailListView. Each row's sub-items
        /// are 0 client name, 1 area name, 2 first contact's email (empty when the client has no
        /// contacts), 3 status name and 4 area name again, and the Tag holds ClientID. Only three
        /// columns are defined, so sub-items 3 and 4 are not shown, but sub-item 2 is what Send and
        /// Export read.
        /// </summary>
        public void loadEmails()
        {
            // Disable search button until this is finished
            SearchButton.Enabled = false;
            ListViewItem lvi;
            int venueStatusID = -1;

            byte[] clientsData = null;
            EmailListView.BeginUpdate();
            EmailListView.Items.Clear();

            if (LANBERIX.SearchClients(getWhereStr(), out clientsData))
            {
                // SearchClients hands back the clients as a BinaryFormatter stream of a Client
                // array; the cast throws if the stream holds any other type.
                MemoryStream ms = new MemoryStream(clientsData);
                BinaryFormatter formatter = new BinaryFormatter();

                loadedClients = (Client[])formatter.Deserialize(ms);
                ms.Close();

                // When SearchClients returns false the list simply stays cleared.
                if (loadedClients != null)
                {
                    foreach (Client c in loadedClients)
                    {
                        lvi = new ListViewItem(c.Name);
                        lvi.SubItems.Add(SupportAreas.getSupportArea(c.SupportAreaID).Name);
                        lvi.SubItems.Add((c.Contacts.Length == 0) ? "" : c.Contacts[0].Email.ToString());

                        VenueStatus status = VenueStatuses.getStatus(c.VenueStatusID);
                        SupportArea area = SupportAreas.getSupportArea(c.SupportAreaID);
                        Users.getUser(c.ResponsibleUserID);

                        lvi.SubItems.Add((status != null) ? status.Name : "");

                        venueStatusID = c.VenueStatusID;

                        lvi.SubItems.Add((area != null) ? area.Name : "");
                        lvi.Tag = c.ClientID;
                        // Rows are tinted by status: light green for Active, orange for Switchoff,
                        // yellow for NoSupport and light red for Cancelled, while other statuses
                        // keep the default colour.
                        switch (venueStatusID)
                        {
                            case (int)VenueStatus.VenueStatusTypes.Active:
                                lvi.BackColor = System.Drawing.Color.FromArgb(128, 255, 128);
                                break;
                            case (int)VenueStatus.VenueStatusTypes.Switchoff:
                                lvi.BackColor = System.Drawing.Color.FromArgb(255, 192, 128);
                                break;
                            case (int)VenueStatus.VenueStatusTypes.NoSupport:
                                lvi.BackColor = System.Drawing.Color.FromArgb(255, 255, 128);
                                break;
                            case (int)VenueStatus.VenueStatusTypes.Cancelled:
                                lvi.BackColor = System.Drawing.Color.FromArgb(255, 128, 128);
                                break;
                            default:
                                break;
                        }

                        EmailListView.Items.Add(lvi);
                    }
                }
            }
            EmailListView.EndUpdate();

            // Enable  search button
            SearchButton.Enabled = true;
        }


        /// <summary>
        /// Builds the WHERE clause from all filter controls, joining conditions with AND. Example:
        /// areas tagged 3 and 5 checked, Excl. Demo checked, Excl. Lite unchecked, products POS and
        /// ABC checked and only Active ticked give " WHERE ClientID IS NOT NULL AND
        /// (SupportAreaID=3 OR SupportAreaID=5) AND DEMO=f AND (p OR Products LIKE '%ABC%') AND
        /// (VenueStatusID=a)". Here f is SQLSetBoolean(false), p comes from getCorrectPOS("POS")
        /// and a is the Active value.
        /// </summary>
        private string getWhereStr()
        {
            string cWhere="";

            // The always-true first condition lets every later piece start with " AND ".
            string cWhereStr = " WHERE ClientID IS NOT NULL";
            if (AreaListView.CheckedItems.Count > 0)
            {
                bool first = true;

                cWhereStr += " AND (";
                foreach (ListViewItem item in AreaListView.CheckedItems)
                {
                    if (first)
                    {
                        // Area IDs come from the row Tags set in loadAreas and are inserted as
                        // they stand.
                        cWhere += "SupportAreaID=" + item.Tag;
                        first = false;
                    }
                    else
                    {
                        cWhere += " OR SupportAreaID=" + item.Tag;
                    }
                }
                cWhereStr += cWhere + ")";
            }

            //chcek if NOT exclude (then exclude)
            if (checkBoxExclude.Checked) 
            { 
                // Both boxes exclude flagged clients by requiring false; unchecking a box drops
                // its condition rather than selecting the flagged clients.
                cWhereStr += " AND DEMO="+DBCommands.SQLSetBoolean(false);
            }
            if (checkBoxIsLite.Checked)
            {
                cWhereStr += " AND IsLite=" + DBCommands.SQLSetBoolean(false);
            }

            if (ProductListView.CheckedItems.Count > 0)
            {
                bool first = true;

                cWhereStr += " AND (";
                string productFilter="";
                foreach (ListViewItem item in ProductListView.CheckedItems)
                {
                    if (first)
                    {
                        // Exactly "POS", or any code containing "POSI", is routed to getCorrectPOS
                        // instead of a plain LIKE on the tag.
                        if (item.Text == "POS" || item.Text.Contains("POSI"))
                        {
                            productFilter += getCorrectPOS(item.Text);
                            first = false;
                        }
                        else
                        {
                            // Single quotes in the code are doubled so the literal stays intact,
                            // so O'K becomes O''K.
                            productFilter += "Products LIKE '%" + Convert.ToString(item.Tag).Replace("'", "''") + "%'";
                            first = false;
                        }
                    }
                    else
                    {
                        if (item.Text == "POS" || item.Text.Contains("POSI"))
                        {
                            productFilter += "OR " + getCorrectPOS(item.Text);
                        }
                        else
                        {
                            productFilter += " OR Products LIKE '%" + Convert.ToString(item.Tag).Replace("'", "''") + "%'";
                        }
                    }
                }
                cWhereStr += productFilter + ")";
            }

            // The status part is always added, since getStatusFilter forces Active on when no
            // status is ticked.
            cWhereStr += getStatusFilter();
            return cWhereStr;
        }

        /// <summary>
        /// Maps a product text to its condition: "POS" tests a boolean POS column, and POSI_P,
        /// POSI_G and POSI_O each match their own code in Products. Any other text that reaches
        /// here, such as POSI_X, falls back to matching POS anywhere in Products.
        /// </summary>
        private string getCorrectPOS(string product)
        { 
            string pos;
            switch (product)
			{
                case "POS":
                    pos = "LordaliaPOS =" + DBCommands.SQLSetBoolean(true);
                    break;
                case "POSI_P":
                    pos = "Products LIKE '%POSI_P%'";
                    break;
                case "POSI_G":
                    pos = "Products LIKE '%POSI_G%'";
                    break;
                case "POSI_O":
                    pos = "Products LIKE '%POSI_O%'";
                    break;
                default:
                    pos = "Products LIKE '%POS%'";
                    break;
            }
            return pos;
        }

        /// <summary>
        /// Returns " AND (...)" with one VenueStatusID test per ticked box, joined by OR. " OR " is
        /// written before a term only when an earlier box in the order Active, NoSupport,
        /// Switchoff, Cancelled is ticked. With NoSupport and Cancelled ticked, the result is " AND
        /// (VenueStatusID=n OR VenueStatusID=c)".
        /// </summary>
        private string getStatusFilter()
        {
            int iChkBoxCnt = 0;
            string cStatusFilter = "";
            if (ActiveCheckBox.Checked) { iChkBoxCnt++; }
            if (NoSupportCheckBox.Checked) { iChkBoxCnt++; }
            if (SwitchoffCheckBox.Checked) { iChkBoxCnt++; }
            if( CancelledCheckBox.Checked ) {iChkBoxCnt++; }

            // check if none are checked
            if (iChkBoxCnt <= 0)
            {
                // With nothing ticked, the Active box is also checked on screen, so the user sees
                // the filter that was used and the parentheses are never empty.
                ActiveCheckBox.Checked = true;
            }

            // add to where
            cStatusFilter += " AND (";
            if (ActiveCheckBox.Checked)
            { cStatusFilter += "VenueStatusID=" + (int)VenueStatus.VenueStatusTypes.Active; }
            if( NoSupportCheckBox.Checked )
            {
                if (ActiveCheckBox.Checked)
                    cStatusFilter += " OR ";
                cStatusFilter += "VenueStatusID=" + (int)VenueStatus.VenueStatusTypes.NoSupport;
            }
            if (SwitchoffCheckBox.Checked)
            {
                if (ActiveCheckBox.Checked || NoSupportCheckBox.Checked )
                    cStatusFilter += " OR ";
                cStatusFilter += "VenueStatusID=" + (int)VenueStatus.VenueStatusTypes.Switchoff;
            }
            if( CancelledCheckBox.Checked ) 
            {
                if (ActiveCheckBox.Checked || NoSupportCheckBox.Checked || SwitchoffCheckBox.Checked ) cStatusFilter += " OR ";
                cStatusFilter += "VenueStatusID=" + (int)VenueStatus.VenueStatusTypes.Cancelled; 
            }
            cStatusFilter += ")";

            return cStatusFilter;
        }

        /// <summary>
        /// Toggles every email row, using the first row's state as the current state, and flips the
        /// caption between Select all and Deselect all; an empty list does nothing.
        /// </summary>
        private void SelectAllButton_Click(object sender, EventArgs e)
        {
            if (EmailListView.Items.Count > 0)
            {
                if (EmailListView.Items[0].Checked)
                {
                    foreach (ListViewItem lvi in EmailListView.Items)
                    {
                        lvi.Checked = false;
                    }
                    SelectAllButton.Text = "Select all";
                }
                else
                {
                    foreach (ListViewItem lvi in EmailListView.Items)
                    {
                        lvi.Checked = true;
                    }
                    SelectAllButton.Text = "Deselect all";
                }
            }
        }

        /// <summary>
        /// Same toggle for the area list, driven by the first area row.
        /// </summary>
        private void UnSelectAllButton_Click(object sender, EventArgs e)
        {
            if( AreaListView.Items[0].Checked )
            {
                foreach( ListViewItem lvi in  AreaListView.Items)
                {
                    lvi.Checked = false;
                }
                UnSelectAllButton.Text = "Select all";
            }
            else
            {
                foreach( ListViewItem lvi in  AreaListView.Items)
                {
                    lvi.Checked = true;
                }
                UnSelectAllButton.Text = "Deselect all";
            }
        }

        /// <summary>
        /// Asks first whether to mail every contact. No sends one message per checked row to the
        /// email in sub-item 2 and stops at the first invalid address. Yes reruns the search for
        /// each checked row and mails every non-blank contact of the client whose first contact has
        /// that row's email.
        /// </summary>
        private void SendButton_Click(object sender, EventArgs e)
        {
            DialogResult ans = MessageBox.Show(this, "Do you want to display all contacts email addresses ?", "Lordalia", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);

            if (EmailListView.Items.Count > 0)
            {
                if(ans!=DialogResult.Yes)
                {
                    foreach (ListViewItem item in EmailListView.CheckedItems)
                    {
                        bool EmailCorrect = true;
                        try
                        {
                            // An address counts as valid only if MailAddress parses it and gives
                            // back exactly the same text, so input with a display name or
                            // surrounding text is rejected.
                            MailAddress address = new MailAddress(item.SubItems[2].Text);
                            EmailCorrect = address.Address == item.SubItems[2].Text;
                        }
                        catch
                        {
                            EmailCorrect = false;
                        }
                        try
                        {
                            if (EmailCorrect == false)
                            {
                                MessageBox.Show("Invalid email address for " + item.Text + ". Please rectify before continuing.");
                                // Returning here ends the whole loop, so later rows get no message
                                // while earlier rows have already been sent.
                                return;
                            }

                            string[] recEmail ={ item.SubItems[2].Text };
                            string[] Attachmentfile ={ "" };

                            // A blank attachment box means no attachment array at all; otherwise
                            // the single element is the path from AttachTextBox.
                            if (AttachTextBox.Text.Trim().Length <= 0)
                            { 
                                Attachmentfile = null;
                            }
                            else
                            {
                                Attachmentfile.SetValue(AttachTextBox.Text, 0);
                            }

                            string BodyEmailText = EmailBodyRichTextBox.Text;

                            // Each recipient gets a separate message through MapiEmail.sendClient;
                            // a failure is reported and the loop carries on with the next row.
                            MapiEmail mapiEmail = new MapiEmail();
                            mapiEmail.sendClient(SubjectTextBox.Text, BodyEmailText, recEmail, null, null, Attachmentfile);
                        }
                        catch (Exception)
                        {
                            MessageBox.Show("Could not send email to" + item.Text);
                        }
                    }
                }
                else
                {
                    foreach (ListViewItem item in EmailListView.Items)
                    {
                        // Rows whose email is empty or a single dot are skipped.
                        if (item.Checked == true && item.SubItems[2].Text != "" && item.SubItems[2].Text != ".")
                        {
                            byte[] clientsData = null;
                            string lastEmail = "";

                            if (LANBERIX.SearchClients(getWhereStr(), out clientsData))
                            {
                                MemoryStream ms = new MemoryStream(clientsData);
                                BinaryFormatter formatter = new BinaryFormatter();

                                loadedClients = (Client[])formatter.Deserialize(ms);
                                ms.Close();

                                if (loadedClients != null)
                                {
                                    foreach (Client c in loadedClients)
                                    {
                                        for (int i = 0; i < c.Contacts.Length; i++)
                                        {
                                            // The client is matched by its first contact's email,
                                            // then each contact with a non-blank address different
                                            // from the one just sent is mailed. lastEmail
                                            // suppresses only consecutive repeats, so contacts a,
                                            // a, b send to a and b, but a, b, a send to a, b and
                                            // a.
                                            if (item.SubItems[2].Text == c.Contacts[0].Email.ToString() && c.Contacts[i].Email.ToString() != lastEmail && c.Contacts[i].Email.ToString() != "" && c.Contacts[i].Email.ToString() != ".")
                                            {
                                                lastEmail = c.Contacts[i].Email.ToString();

                                                try
                                                {
                                                    string[] recEmail ={ c.Contacts[i].Email.ToString() };
                                                    string[] Attachmentfile ={ "" };

                                                    if (AttachTextBox.Text.Trim().Length <= 0)
                                                    {
                                                        Attachmentfile = null;
                                                    }
                                                    else
                                                    {
                                                        Attachmentfile.SetValue(AttachTextBox.Text, 0);
                                                    }

                                                    string BodyEmailText = EmailBodyRichTextBox.Text;

                                                    MapiEmail mapiEmail = new MapiEmail();
                                                    mapiEmail.sendClient(SubjectTextBox.Text, BodyEmailText, recEmail, null, null, Attachmentfile);
                                                }
                                                catch (Exception)
                                                {
                                                    MessageBox.Show("Could not send email to" + c.Contacts[i].Email.ToString());
                                                }
                                            }
                                        }   
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // Reached only when the email list has no rows, after the question has already
                // been answered.
                MessageBox.Show("Please check all clients that you would like to email", "Lordalia");
            }
        }

        /// <summary>
        /// Copies the dialog's FileName into AttachTextBox, which Send reads as the attachment
        /// path.
        /// </summary>
        private void AttachButton_Click(object sender, EventArgs e)
        {
            AttachmentOpenFileDialog.ShowDialog(this);

            if (AttachmentOpenFileDialog.CheckFileExists)
            {
                AttachTextBox.Text = AttachmentOpenFileDialog.FileName;
            }
        }

        private void CloseButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Writes checked rows to a sheet with the columns Client Name, Area, Name &amp; Surname
        /// and Emails. No exports only the first contact of each matching client, and Yes exports
        /// every contact as in SendButton_Click. Both choices rerun the search for each checked
        /// row.
        /// </summary>
        private void ExportExcelButton_Click(object sender, EventArgs e)
        {
            if (EmailListView.CheckedItems.Count < 1)
            {
                MessageBox.Show("There are no contacts selected !"); 
                return;
            }

            DialogResult ans = MessageBox.Show(this, "Do you want to export all contacts email addresses ?", "Lordalia", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);

            int rownum = 1;
            ExcelExport export = null;

            if (EmailListView.Items.Count > 0)
            {
                this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                export = new ExcelExport("Venues Emails");

                // setHeader returns the row where the column titles go, and rownum advances after
                // each written row so the data starts just below them.
                rownum = export.setHeader();

                export.setColWidth(1, 30);
                export.setColWidth(2, 20);
                export.setColWidth(3, 25);
                export.setColWidth(4, 35);

                export.setCellValue(rownum, 1, "Client Name");   //1
                export.setCellValue(rownum, 2, "Area");			//2
                export.setCellValue(rownum, 3, "Name & Surname");			//3
                export.setCellValue(rownum, 4, "Emails");		//4
                // The post-increment bolds the title row and then moves rownum to the first data
                // row.
                export.setRowFontBold(rownum++);

                if (ans != DialogResult.Yes)
                {
                    foreach (ListViewItem item in EmailListView.Items)
                    {
                        if (item.Checked == true && item.SubItems[2].Text != "" && item.SubItems[2].Text != ".")
                        {
                            byte[] clientsData = null;
                            string lastEmail = "";

                            if (LANBERIX.SearchClients(getWhereStr(), out clientsData))
                            {
                                MemoryStream ms = new MemoryStream(clientsData);
                                BinaryFormatter formatter = new BinaryFormatter();

                                loadedClients = (Client[])formatter.Deserialize(ms);
                                ms.Close();

                                if (loadedClients != null)
                                {
                                    foreach (Client c in loadedClients)
                                    {
                                        // Requires at least one contact and skips an email equal
                                        // to the last one written, so two consecutive clients that
                                        // share a first-contact email give one row.
                                        if (c.Contacts.Length > 0 && item.SubItems[2].Text == c.Contacts[0].Email.ToString() && c.Contacts[0].Email.ToString() != lastEmail && c.Contacts[0].Email.ToString() != "" && c.Contacts[0].Email.ToString() != ".")
                                        {
                                            lastEmail = c.Contacts[0].Email.ToString();

                                            export.setCellValue(rownum, 1, c.Name);
                                            export.setCellValue(rownum, 2, SupportAreas.getSupportArea(c.SupportAreaID).Name);
                                            export.setCellValue(rownum, 3, c.Contacts[0].FirstName.ToString()+" "+ c.Contacts[0].LastName.ToString());
                                            export.setCellValue(rownum++, 4, c.Contacts[0].Email.ToString());
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    foreach (ListViewItem item in EmailListView.Items)
                    {
                        if (item.Checked == true && item.SubItems[2].Text != "" && item.SubItems[2].Text != ".")
                        {
                            byte[] clientsData = null;
                            string lastEmail = "";

                            if (LANBERIX.SearchClients(getWhereStr(), out clientsData))
                            {
                                MemoryStream ms = new MemoryStream(clientsData);
                                BinaryFormatter formatter = new BinaryFormatter();
                                loadedClients = (Client[])formatter.Deserialize(ms);
                                ms.Close();

                                if (loadedClients != null)
                                {
                                    foreach (Client c in loadedClients)
                                    {
                                        // Uses the same matching as SendButton_Click: the client
                                        // is found by its first contact's email, then every
                                        // contact except an immediate repeat or a blank or dot
                                        // address gets a row.
                                        for (int i = 0; i < c.Contacts.Length; i++)
                                        {
                                            if (item.SubItems[2].Text == c.Contacts[0].Email.ToString() && c.Contacts[i].Email.ToString() != lastEmail && c.Contacts[i].Email.ToString() != "" && c.Contacts[i].Email.ToString() != ".")
                                            {
                                                lastEmail = c.Contacts[i].Email.ToString();

                                                export.setCellValue(rownum, 1, c.Name);
                                                export.setCellValue(rownum, 2, SupportAreas.getSupportArea(c.SupportAreaID).Name);
                                                export.setCellValue(rownum, 3, c.Contacts[i].FirstName.ToString() + " " + c.Contacts[i].LastName.ToString());
                                                export.setCellValue(rownum++, 4, c.Contacts[i].Email.ToString());
                                            }
                                        }

                                    }
                                }
                            }
                        }
                    }
                }

                // The sheet is shown only after every row is written, and the wait cursor is
                // restored afterwards.
                export.setPageOrientation(true);
                export.showExcel();
                this.Cursor = System.Windows.Forms.Cursors.Default;
            }
        }

        #endregion ButtonEvents

        #region List View Events
        /// <summary>
        /// The sorter is created on the first column click and reused; each click retargets it to
        /// the clicked column with text comparison.
        /// </summary>
        private void EmailListView_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
        {
            if (EmailListView.ListViewItemSorter == null)
            {
                EmailListView.ListViewItemSorter = new ListViewSorterClass(e.Column);
            }

            ((ListViewSorterClass)this.EmailListView.ListViewItemSorter).pSortColumn = e.Column;
            ((ListViewSorterClass)this.EmailListView.ListViewItemSorter).pIsNumeric = false;
            this.EmailListView.Sort();
        }

        /// <summary>
        /// Opens the client named in column 0 of the first selected row, looked up by name through
        /// LANBERIX.GetClientID rather than by the ClientID in the row Tag. The form is shown
        /// modeless unless its DialogResult is already Abort after construction.
        /// </summary>
        private void EmailListView_DoubleClick(object sender, EventArgs e)
        {
            ListViewItem lvi = EmailListView.SelectedItems[0];
            ClientForm clientForm = new ClientForm( LANBERIX.GetClientID( lvi.SubItems[ 0 ].Text ) );
            if( clientForm.DialogResult != DialogResult.Abort )
            {
                clientForm.Show( this );
            }
        }
        #endregion List View Events

        #region Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.checkBoxIsLite = new System.Windows.Forms.CheckBox();
            this.CancelledCheckBox = new System.Windows.Forms.CheckBox();
            this.checkBoxExclude = new System.Windows.Forms.CheckBox();
            this.NoSupportCheckBox = new System.Windows.Forms.CheckBox();
            this.SwitchoffCheckBox = new System.Windows.Forms.CheckBox();
            this.ActiveCheckBox = new System.Windows.Forms.CheckBox();
            this.SubjectTextBox = new System.Windows.Forms.TextBox();
            this.EmailBodyRichTextBox = new System.Windows.Forms.RichTextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.SendButton = new System.Windows.Forms.Button();
            this.AttachButton = new System.Windows.Forms.Button();
            this.AttachTextBox = new System.Windows.Forms.TextBox();
            this.CloseButton = new System.Windows.Forms.Button();
            this.SearchButton = new System.Windows.Forms.Button();
            this.EmailListView = new System.Windows.Forms.ListView();
            this.NameHeader = new System.Windows.Forms.ColumnHeader();
            this.AreaHeader = new System.Windows.Forms.ColumnHeader();
            this.EmailHeader = new System.Windows.Forms.ColumnHeader();
            this.SelectAllButton = new System.Windows.Forms.Button();
            this.UnSelectAllButton = new System.Windows.Forms.Button();
            this.AttachmentOpenFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.label3 = new System.Windows.Forms.Label();
            this.AreaListView = new System.Windows.Forms.ListView();
            this.ProductListView = new System.Windows.Forms.ListView();
            this.ExportExcelButton = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            ColumnHeader columnHeader1 = new ColumnHeader();
            ColumnHeader columnHeader2 = new ColumnHeader();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // columnHeader1
            // 
            columnHeader1.Text = "Areas";
            columnHeader1.Width = 156;
            // 
            // columnHeader2
            // 
            columnHeader2.Text = "Products";
            columnHeader2.Width = 165;
            // 
            // groupBox2
            // 
            this.groupBox2.BackColor = System.Drawing.Color.Transparent;
            this.groupBox2.Controls.Add(this.checkBoxIsLite);
            this.groupBox2.Controls.Add(this.CancelledCheckBox);
            this.groupBox2.Controls.Add(this.checkBoxExclude);
            this.groupBox2.Controls.Add(this.NoSupportCheckBox);
            this.groupBox2.Controls.Add(this.SwitchoffCheckBox);
            this.groupBox2.Controls.Add(this.ActiveCheckBox);
            this.groupBox2.Location = new System.Drawing.Point(405, 15);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(96, 183);
            this.groupBox2.TabIndex = 45477;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Select Status";
            // 
            // checkBoxIsLite
            // 
            this.checkBoxIsLite.AutoSize = true;
            this.checkBoxIsLite.Checked = true;
            this.checkBoxIsLite.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxIsLite.Location = new System.Drawing.Point(6, 160);
            this.checkBoxIsLite.Name = "checkBoxIsLite";
            this.checkBoxIsLite.Size = new System.Drawing.Size(69, 17);
            this.checkBoxIsLite.TabIndex = 45479;
            this.checkBoxIsLite.Text = "Excl. Lite";
            this.checkBoxIsLite.UseVisualStyleBackColor = true;
            // 
            // CancelledCheckBox
            // 
            this.CancelledCheckBox.AutoSize = true;
            this.CancelledCheckBox.BackColor = System.Drawing.Color.Crimson;
            this.CancelledCheckBox.ForeColor = System.Drawing.Color.Black;
            this.CancelledCheckBox.Location = new System.Drawing.Point(6, 65);
            this.CancelledCheckBox.Name = "CancelledCheckBox";
            this.CancelledCheckBox.Size = new System.Drawing.Size(73, 17);
            this.CancelledCheckBox.TabIndex = 6;
            this.CancelledCheckBox.Text = "Cancelled";
            this.CancelledCheckBox.UseVisualStyleBackColor = false;
            // 
            // checkBoxExclude
            // 
            this.checkBoxExclude.AutoSize = true;
            this.checkBoxExclude.Checked = true;
            this.checkBoxExclude.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxExclude.Location = new System.Drawing.Point(6, 137);
            this.checkBoxExclude.Name = "checkBoxExclude";
            this.checkBoxExclude.Size = new System.Drawing.Size(80, 17);
            this.checkBoxExclude.TabIndex = 45478;
            this.checkBoxExclude.Text = "Excl. Demo";
            this.checkBoxExclude.UseVisualStyleBackColor = true;
            // 
            // NoSupportCheckBox
            // 
            this.NoSupportCheckBox.AutoSize = true;
            this.NoSupportCheckBox.BackColor = System.Drawing.Color.Yellow;
            this.NoSupportCheckBox.ForeColor = System.Drawing.Color.Black;
            this.NoSupportCheckBox.Location = new System.Drawing.Point(6, 88);
            this.NoSupportCheckBox.Name = "NoSupportCheckBox";
            this.NoSupportCheckBox.Size = new System.Drawing.Size(80, 17);
            this.NoSupportCheckBox.TabIndex = 7;
            this.NoSupportCheckBox.Text = "No Support";
            this.NoSupportCheckBox.UseVisualStyleBackColor = false;
            // 
            // SwitchoffCheckBox
            // 
            this.SwitchoffCheckBox.AutoSize = true;
            this.SwitchoffCheckBox.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(150)))), ((int)(((byte)(70)))));
            this.SwitchoffCheckBox.ForeColor = System.Drawing.Color.Black;
            this.SwitchoffCheckBox.Location = new System.Drawing.Point(6, 42);
            this.SwitchoffCheckBox.Name = "SwitchoffCheckBox";
            this.SwitchoffCheckBox.Size = new System.Drawing.Size(73, 17);
            this.SwitchoffCheckBox.TabIndex = 5;
            this.SwitchoffCheckBox.Text = "Switch off";
            this.SwitchoffCheckBox.UseVisualStyleBackColor = false;
            // 
            // ActiveCheckBox
            // 
            this.ActiveCheckBox.AutoSize = true;
            this.ActiveCheckBox.BackColor = System.Drawing.Color.Lime;
            this.ActiveCheckBox.Checked = true;
            this.ActiveCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ActiveCheckBox.ForeColor = System.Drawing.Color.Black;
            this.ActiveCheckBox.Location = new System.Drawing.Point(6, 19);
            this.ActiveCheckBox.Name = "ActiveCheckBox";
            this.ActiveCheckBox.Size = new System.Drawing.Size(56, 17);
            this.ActiveCheckBox.TabIndex = 4;
            this.ActiveCheckBox.Text = "Active";
            this.ActiveCheckBox.UseVisualStyleBackColor = false;
            // 
            // SubjectTextBox
            // 
            this.SubjectTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point,((byte)(0)));
            this.SubjectTextBox.Location = new System.Drawing.Point(77, 19);
            this.SubjectTextBox.Name = "SubjectTextBox";
            this.SubjectTextBox.Size = new System.Drawing.Size(291, 20);
            this.SubjectTextBox.TabIndex = 9;
            // 
            // EmailBodyRichTextBox
            // 
            this.EmailBodyRichTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point,((byte)(0)));
            this.EmailBodyRichTextBox.Location = new System.Drawing.Point(77, 73);
            this.EmailBodyRichTextBox.Name = "EmailBodyRichTextBox";
            this.EmailBodyRichTextBox.Size = new System.Drawing.Size(377, 85);
            this.EmailBodyRichTextBox.TabIndex = 12;
            this.EmailBodyRichTextBox.Text = "";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point,((byte)(0)));
            this.label1.Location = new System.Drawing.Point(22, 22);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(49, 13);
            this.label1.TabIndex = 546;
            this.label1.Text = "Subject :";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point,((byte)(0)));
            this.label2.Location = new System.Drawing.Point(15, 73);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(56, 13);
            this.label2.TabIndex = 6;
            this.label2.Tag = "54645645";
            this.label2.Text = "Message :";
            // 
            // SendButton
            // 
            this.SendButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.SendButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point,((byte)(0)));
            this.SendButton.ForeColor = System.Drawing.Color.Black;
            this.SendButton.Location = new System.Drawing.Point(374, 164);
            this.SendButton.Name = "SendButton";
            this.SendButton.Size = new System.Drawing.Size(80, 25);
            this.SendButton.TabIndex = 13;
            this.SendButton.Text = "Send E-mails";
            this.SendButton.UseVisualStyleBackColor = true;
            this.SendButton.Click += new System.EventHandler(this.SendButton_Click);
            // 
            // AttachButton
            // 
            this.AttachButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point,((byte)(0)));
            this.AttachButton.ForeColor = System.Drawing.Color.Black;
            this.AttachButton.Location = new System.Drawing.Point(374, 42);
            this.AttachButton.Name = "AttachButton";
            this.AttachButton.Size = new System.Drawing.Size(80, 25);
            this.AttachButton.TabIndex = 11;
            this.AttachButton.Text = "Browse";
            this.AttachButton.UseVisualStyleBackColor = true;
            this.AttachButton.Click += new System.EventHandler(this.AttachButton_Click);
            // 
            // AttachTextBox
            // 
            this.AttachTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point,((byte)(0)));
            this.AttachTextBox.Location = new System.Drawing.Point(77, 45);
            this.AttachTextBox.Multiline = true;
            this.AttachTextBox.Name = "AttachTextBox";
            this.AttachTextBox.Size = new System.Drawing.Size(291, 20);
            this.AttachTextBox.TabIndex = 10;
            // 
            // CloseButton
            // 
            this.CloseButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.CloseButton.ForeColor = System.Drawing.Color.Black;
            this.CloseButton.Location = new System.Drawing.Point(705, 466);
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Size = new System.Drawing.Size(88, 25);
            this.CloseButton.TabIndex = 17;
            this.CloseButton.Text = "Close";
            this.CloseButton.UseVisualStyleBackColor = true;
            this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
            // 
            // SearchButton
            // 
            this.SearchButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.SearchButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point,((byte)(0)));
            this.SearchButton.ForeColor = System.Drawing.Color.Black;
            this.SearchButton.Location = new System.Drawing.Point(404, 261);
            this.SearchButton.Name = "SearchButton";
            this.SearchButton.Size = new System.Drawing.Size(80, 25);
            this.SearchButton.TabIndex = 8;
            this.SearchButton.Text = "Search";
            this.SearchButton.UseVisualStyleBackColor = true;
            this.SearchButton.Click += new System.EventHandler(this.SearchButton_Click);
            // 
            // EmailListView
            // 
            this.EmailListView.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.EmailListView.CheckBoxes = true;
            this.EmailListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.NameHeader,
            this.AreaHeader,
            this.EmailHeader});
            this.EmailListView.FullRowSelect = true;
            this.EmailListView.GridLines = true;
            this.EmailListView.Location = new System.Drawing.Point(508, 8);
            this.EmailListView.Name = "EmailListView";
            this.EmailListView.Size = new System.Drawing.Size(285, 382);
            this.EmailListView.TabIndex = 14;
            this.EmailListView.UseCompatibleStateImageBehavior = false;
            this.EmailListView.View = System.Windows.Forms.View.Details;
            this.EmailListView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.EmailListView_ColumnClick);
            this.EmailListView.DoubleClick += new System.EventHandler(this.EmailListView_DoubleClick);
            // 
            // NameHeader
            // 
            this.NameHeader.Text = "Name";
            this.NameHeader.Width = 123;
            // 
            // AreaHeader
            // 
            this.AreaHeader.Text = "Area";
            this.AreaHeader.Width = 153;
            // 
            // EmailHeader
            // 
            this.EmailHeader.Text = "Emails";
            this.EmailHeader.Width = 164;
            // 
            // SelectAllButton
            // 
            this.SelectAllButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.SelectAllButton.ForeColor = System.Drawing.Color.Black;
            this.SelectAllButton.Location = new System.Drawing.Point(611, 396);
            this.SelectAllButton.Name = "SelectAllButton";
            this.SelectAllButton.Size = new System.Drawing.Size(88, 25);
            this.SelectAllButton.TabIndex = 15;
            this.SelectAllButton.Text = "Select All";
            this.SelectAllButton.UseVisualStyleBackColor = true;
            this.SelectAllButton.Click += new System.EventHandler(this.SelectAllButton_Click);
            // 
            // UnSelectAllButton
            // 
            this.UnSelectAllButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.UnSelectAllButton.ForeColor = System.Drawing.Color.Black;
            this.UnSelectAllButton.Location = new System.Drawing.Point(123, 261);
            this.UnSelectAllButton.Name = "UnSelectAllButton";
            this.UnSelectAllButton.Size = new System.Drawing.Size(80, 25);
            this.UnSelectAllButton.TabIndex = 2;
            this.UnSelectAllButton.Text = "Select All";
            this.UnSelectAllButton.UseVisualStyleBackColor = true;
            this.UnSelectAllButton.Click += new System.EventHandler(this.UnSelectAllButton_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point,((byte)(0)));
            this.label3.Location = new System.Drawing.Point(4, 48);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(67, 13);
            this.label3.TabIndex = 4564568;
            this.label3.Text = "Attachment :";
            // 
            // AreaListView
            // 
            this.AreaListView.CheckBoxes = true;
            this.AreaListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            columnHeader1});
            this.AreaListView.GridLines = true;
            this.AreaListView.Location = new System.Drawing.Point(18, 15);
            this.AreaListView.Name = "AreaListView";
            this.AreaListView.Size = new System.Drawing.Size(185, 243);
            this.AreaListView.TabIndex = 1;
            this.AreaListView.UseCompatibleStateImageBehavior = false;
            this.AreaListView.View = System.Windows.Forms.View.Details;
            // 
            // ProductListView
            // 
            this.ProductListView.CheckBoxes = true;
            this.ProductListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            columnHeader2});
            this.ProductListView.GridLines = true;
            this.ProductListView.Location = new System.Drawing.Point(209, 15);
            this.ProductListView.Name = "ProductListView";
            this.ProductListView.ShowItemToolTips = true;
            this.ProductListView.Size = new System.Drawing.Size(190, 271);
            this.ProductListView.TabIndex = 3;
            this.ProductListView.UseCompatibleStateImageBehavior = false;
            this.ProductListView.View = System.Windows.Forms.View.Details;
            // 
            // ExportExcelButton
            // 
            this.ExportExcelButton.ForeColor = System.Drawing.Color.Black;
            this.ExportExcelButton.Location = new System.Drawing.Point(705, 396);
            this.ExportExcelButton.Name = "ExportExcelButton";
            this.ExportExcelButton.Size = new System.Drawing.Size(88, 25);
            this.ExportExcelButton.TabIndex = 16;
            this.ExportExcelButton.Text = "Export to Excel";
            this.ExportExcelButton.UseVisualStyleBackColor = true;
            this.ExportExcelButton.Click += new System.EventHandler(this.ExportExcelButton_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.BackColor = System.Drawing.Color.Transparent;
            this.groupBox1.Controls.Add(this.SubjectTextBox);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.AttachTextBox);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.EmailBodyRichTextBox);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.AttachButton);
            this.groupBox1.Controls.Add(this.SendButton);
            this.groupBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox1.Location = new System.Drawing.Point(18, 292);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(466, 199);
            this.groupBox1.TabIndex = 21;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Email";
            // 
            // MarketingForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(805, 498);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.ExportExcelButton);
            this.Controls.Add(this.ProductListView);
            this.Controls.Add(this.AreaListView);
            this.Controls.Add(this.UnSelectAllButton);
            this.Controls.Add(this.SelectAllButton);
            this.Controls.Add(this.EmailListView);
            this.Controls.Add(this.SearchButton);
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.groupBox2);
            this.ForeColor = System.Drawing.Color.White;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(821, 537);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(821, 537);
            this.Name = "MarketingForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Marketing";
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
		}

		#endregion Designer generated code
	}
}
