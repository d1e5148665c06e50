/*
 * Shows one client in an editing form and writes it back to the LANBERIX service as a whole. The
 * client arrives as a serialized LanteLio.Client; mClient is the copy the controls edit, and
 * mStoredClient is a deep copy of what the service last held. showClient pushes mClient into the
 * controls and getClient pulls the controls back. save runs getClient, checks the required fields,
 * sends the client, then reloads it and resets both copies. On closing, the form compares the two
 * copies and offers to save, and actions that need a client ID save a new client first.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using IXVIZO.Classes;
using IXVIZO.Components;
using LanteLio;

namespace IXVIZO.Forms
{
	/// <summary>
	/// A client of the support CRM: details, contacts, products, responsible agent, remarks, tickets and
	/// actions. The client is loaded from and saved to the LANBERIX service as a whole.
	/// </summary>
	public partial class ClientForm
	{
		// The contact an Outlook event is made for (read by AddEventForm).
		public static string eventEmail = "";
		/// <summary>
		/// Both fields are static, so they hold the last contact chosen in any client form;
		/// eventButton_Click sets them just before AddEventForm opens.
		/// </summary>
		public static string eventFirstName = "";

		private IContainer components;
		private BindingSource contactTypesBindingSource;
		private System.Windows.Forms.Timer messageDueTimer;
		private TabPage tabPageGeneral;
		private Button splitClientButton, UpdateBtn, RequestButton, activitylogButton, expandButton, historyRemarksButton, newRemarksButton, remarksSaveButton, eventButton, EmailContactButton, buttonRemoveVenue, buttonUploadLite, buttonDebitOrder, buttonBanking, buttonSaveAcc, buttonSave, buttonCopySerial, notesButton, EmailButton, SMSReportButton, CloseButton, DatabasesButton, LOButton, AllTicketsButton, OKCloseButton, SerialButton, NewTicketButton, messagesButton, newleadsButton, leadsButton, WebsiteButton;
		private DateTimePicker CancelledDateTimePicker, DemoDateTimePicker, SMSDateTimePicker, JoinedDateTimePicker;
		private CheckBox onlineRecievedCheckBox, consentCheckBox, DisallowUpgradeCheckBox, DEMOcheckBox, checkBoxIsDebug;
		private TextBox WcfUrlTextBox, CancelReasontextBox1, FrequencytextBox, CreatedUserTextBox, CurrencytextBox, TotalTextBox, textBoxSerial, textBoxPastelAccNumber, textBoxVCSTerminalID, textBoxTaxNumber, MessageTextBox, ClientNameTextBox, LonoTextBox, VersionTextBox, AllTicketsTextBox, OpenTicketsTextBox, RoomsTextBox, WebsiteTextBox, agentstatusdateBox, agentstatusBox, SuppPersonEmailTextBox, SuppPersonTelTextBox, UpdatedUserTextBox, ContactUpDatedTextBox;
		private RichTextBox RemarksRichTextbox, notesBox;
		private Label label10, LastBKLabel, label9, label8, remarksUserLabel, labelTimeDate, label6, label5, label2, label1, TotalLabel, labelSerial, labelIndustry, labelPastelAccNumber, labelVCSTerminalID, labelTaxNumber, labelClientName, label7, agentstatusLabel, EmailLabel, labelAgentArea, labelAgentName, labelAgentTel, labelDateJoined, labelLONum, labelAllTickets, labelVersion, labelOpenTickets, labelRooms, labelRemarks, labelStatus, labelMessage, label4, label3, LastBackLabel;
		private Panel RequestPanel;
		private ComboBox CompanyGroupComboBox, comboBoxIndustry, SuppAreaNameComboBox, SuppPersonNameComboBox, VenueStatusComboBox;
		private GroupBox groupBoxContacts, groupBoxProducts, groupBoxAgent, groupBoxPhysicalAddress, groupBoxPostalAddress, UpdatedGroupBox;
		private DataGridView ContactsDataGridView;
		private ListView ProductsListView, PaymentListView;
		private ColumnHeader Code, Description, PaymentCode, PaymentDesc, EffectiveDate, Frequency, Amount, AppAllowedCount, AppActualCount;
		private SulAddress PhysicalAddress, PostalAddress;
		private TabControl tabControlClient;

		// The client as edited, and as last loaded or saved (CheckChangedFields compares the two).
		private LanteLio.Client mClient;
		private LanteLio.Client mStoredClient;
		/// <summary>
		/// While true, VenueStatusComboBox_SelectedIndexChanged returns at once and ignores
		/// selection changes.
		/// </summary>
		private bool mIgnoreEvents;
		/// <summary>
		/// Set by setMessageState and read on each timer tick to decide whether the actions button
		/// blinks.
		/// </summary>
		private bool mMessageDue;

		public ClientForm(int pClientID)
		{
			InitializeComponent();
			// Double buffering paints the form through an off-screen buffer, which avoids flicker
			// on redraw.
			DoubleBuffered = true;
			// The page takes the form's dark colour, so that its labels (white text) read under Mono too.
			tabPageGeneral.UseVisualStyleBackColor = false;
			tabPageGeneral.BackColor = BackColor;

			// A positive ID loads an existing client; zero or a negative ID starts a new one.
			if (pClientID > 0) {
				byte[] lClientData;
				if (LANBERIX.LoadClient(pClientID, out lClientData)) {
					mClient = (LanteLio.Client)deserialize(lClientData);
				}
				// mClient is still null when the load failed. The form then closes with Abort, and
				// FormClosing sees Abort or the null client and skips its save prompt.
				if (mClient == null) {
					MessageBox.Show(this, "Client could not be loaded !", "Client Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					this.DialogResult = DialogResult.Abort;
					this.Close();
					return;
				}
			} else {
				// A new client starts with the active user as creator and responsible agent. It
				// gets the first cached venue status when that cache is not empty.
				mClient = new LanteLio.Client();
				mClient.CreatedUser = DBCommands.ActiveUserID;
				mClient.ResponsibleUserID = DBCommands.ActiveUserID;
				if (VenueStatuses.mVenueStatuses.Length > 0) mClient.VenueStatusID = VenueStatuses.mVenueStatuses[0].VenueStatusID;
			}
			// A deep copy, so edits to mClient never reach the stored state that the close check
			// compares against.
			mStoredClient = copy(mClient);

			createContactsGridColumns();
			showClient();
		}

		/// <summary>
		/// The designer's components container is disposed only on explicit disposal.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// A serialize and deserialize round trip, so the result shares no objects, such as
		/// contacts, remarks or products, with pClient.
		/// </summary>
		private static LanteLio.Client copy(LanteLio.Client pClient)
		{
			return (LanteLio.Client)deserialize(serialize(pClient));
		}

		/// <summary>
		/// The column order must match the values showContacts adds per row: the hidden ContactID,
		/// Invoices, the six text columns, then Position. Position holds the contact type ID as
		/// text.
		/// </summary>
		private void createContactsGridColumns()
		{
			contactTypesBindingSource.DataSource = DBCommands.ContactTypes.mContactTypes;
			ContactsDataGridView.Columns.Add("ContactID", "ContactID");
			ContactsDataGridView.Columns["ContactID"].Visible = false;
			ContactsDataGridView.Columns.Add(new DataGridViewCheckBoxColumn { Name = "Invoices", HeaderText = "Invoices", Width = 50 });
			foreach (string lName in new[] { "Firstname", "Lastname", "Telephone", "Cellphone", "Fax", "Email" }) {
				ContactsDataGridView.Columns.Add(lName, lName);
			}
			ContactsDataGridView.Columns.Add(new DataGridViewComboBoxColumn { Name = "Position", HeaderText = "Position", DataSource = contactTypesBindingSource, ValueMember = "ContactTypeID", DisplayMember = "Name" });
			// Mono's combo cell keeps the name picked, not its ValueMember, reads it with the converter of the value the
			// cell holds and shows the id as it is: the cell is given the position's id as text and shows its name, also
			// when it is left, since the pick that makes the new row a row reads empty while the value changes.
			DataGridViewCellEventHandler lPositionToID = (s, e) => {
				// Header cells, whose row index is -1, are ignored.
				DataGridViewCell lCell = e.RowIndex < 0 ? null : ContactsDataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex];
				// Only a Position cell holding a string that matches a contact type's Name is
				// changed. For a type named Manager with ID 3, the value Manager becomes 3, and
				// CellFormatting shows Manager again.
				DBCommands.ContactTypes lType = lCell != null && lCell.OwningColumn.Name == "Position" && lCell.Value is string ? Array.Find(DBCommands.ContactTypes.mContactTypes, t => t.Name == (string)lCell.Value) : null;
				if (lType != null) lCell.Value = lType.ContactTypeID.ToString();
			};
			ContactsDataGridView.CellValueChanged += lPositionToID;
			ContactsDataGridView.CellLeave += lPositionToID;
			ContactsDataGridView.CellFormatting += (s, e) => {
				// Maps the stored ID text to the type's Name for display only, while the cell
				// value keeps the ID. FormattingApplied stops the grid from formatting the value
				// again.
				DBCommands.ContactTypes lType = ContactsDataGridView.Columns[e.ColumnIndex].Name == "Position" && e.Value != null ? Array.Find(DBCommands.ContactTypes.mContactTypes, t => t.ContactTypeID.ToString() == e.Value.ToString()) : null;
				if (lType != null) {
					e.Value = lType.Name;
					e.FormattingApplied = true;
				}
			};
			// Mono's combo cell opens its list where the shared list last stood: it is set to the cell's position, or to none
			// once the shared list is back at its start (a combo follows the shared list when it moves).
			ContactsDataGridView.EditingControlShowing += (s, e) => {
				int lTypeID;
				// A cell holding a numeric ID preselects that type in the editing combo. An empty
				// or non-numeric cell clears the selection and resets the binding source position
				// to -1.
				if (e.Control is ComboBox && int.TryParse(Convert.ToString(ContactsDataGridView.CurrentCell.Value), out lTypeID)) ((ComboBox)e.Control).SelectedValue = lTypeID;
				else if (e.Control is ComboBox) ((ComboBox)e.Control).SelectedIndex = contactTypesBindingSource.Position = -1;
			};
		}

		/// <summary>
		/// Shows mClient in the controls.
		/// </summary>
		private void showClient()
		{
			// For client 42 named Seaview the title reads "42 - Seaview".
			this.Text = mClient.ClientID > 0 ? mClient.ClientID.ToString() + " - " + mClient.Name : "New Client";
			ClientNameTextBox.Text = mClient.Name;
			WebsiteTextBox.Text = mClient.Website;
			MessageTextBox.Text = mClient.Message;
			VersionTextBox.Text = mClient.Version;
			RoomsTextBox.Text = mClient.Rooms.ToString();
			textBoxTaxNumber.Text = mClient.TaxNumber;
			textBoxPastelAccNumber.Text = mClient.PastelAccountNumber;
			textBoxVCSTerminalID.Text = mClient.VCSTerminalID;
			comboBoxIndustry.SelectedItem = mClient.Industry;
			CurrencytextBox.Text = mClient.CurrencySymbol;
			FrequencytextBox.Text = mClient.Frequency;
			WcfUrlTextBox.Text = mClient.WCFURL;
			CancelReasontextBox1.Text = mClient.CancelReason;
			User lCreated = Users.getUser(mClient.CreatedUser);
			CreatedUserTextBox.Text = lCreated != null ? lCreated.getDisplayName() : "";
			User lSaved = Users.getUser(mClient.SavedUserID);
			UpdatedUserTextBox.Text = lSaved != null ? lSaved.getDisplayName() : "";
			// A new client has no save date, so the box stays empty.
			ContactUpDatedTextBox.Text = mClient.ClientID > 0 ? mClient.DateSaved.ToString("yyyy-MM-dd HH:mm") : "";
			JoinedDateTimePicker.Value = mClient.Joined;
			// Setting a DateTimePicker below its minimum throws. An unset cancel date, DateTime's
			// default in year 1, therefore leaves the picker as it was.
			if (mClient.DateCancelled > DateTimePicker.MinimumDateTime) CancelledDateTimePicker.Value = mClient.DateCancelled;
			DEMOcheckBox.Checked = mClient.DEMO;
			DemoDateTimePicker.Value = mClient.DemoExpireDate;
			checkBoxIsDebug.Checked = mClient.IsDebug;
			DisallowUpgradeCheckBox.Checked = mClient.DisallowUpgrade;
			consentCheckBox.Checked = mClient.Consent;
			onlineRecievedCheckBox.Checked = mClient.OnlineTermsRecieved;
			// Country IDs become names here; getClient turns the names back into IDs with
			// SdlCountries.GetCountryID.
			PhysicalAddress.initialise(address(mClient.PhysicalCountryID, mClient.PhysicalProvince, mClient.PhysicalCity, mClient.PhysicalAddress));
			PostalAddress.initialise(address(mClient.PostalCountryID, mClient.PostalProvince, mClient.PostalCity, mClient.PostalAddress));
			showRemark();
			showContacts();
			showProducts();
			showTicketCounts();

			loadStatuses();
			loadCompanyGroup();
			loadAreas();
			loadUsers(mClient.SupportAreaID);
		}

		private static SulAddress.AddressStruct address(int pCountryID, string pProvince, string pCity, string pAddress)
		{
			SulAddress.AddressStruct lAddress;
			// An ID not found in the countries cache gives an empty country name.
			SdlCountry lCountry = Array.Find(SdlCountries.mCountries, c => c.ID == pCountryID);
			lAddress.Country = lCountry != null ? lCountry.Name : "";
			lAddress.Province = pProvince;
			lAddress.City = pCity;
			lAddress.Address = pAddress;
			return lAddress;
		}

		/// <summary>
		/// The current (active) remark with who wrote it and when.
		/// </summary>
		private void showRemark()
		{
			// LastOrDefault picks the latest active entry in list order and skips null entries.
			// With no active remark, the box and both labels are emptied.
			LanteLio.Remarks lRemark = mClient.Remarks.LastOrDefault(r => r != null && r.IsActive);
			RemarksRichTextbox.Text = lRemark != null ? lRemark.Remark : "";
			User lUser = lRemark != null ? Users.getUser(lRemark.UserID) : null;
			remarksUserLabel.Text = lUser != null ? lUser.getDisplayName() : "";
			labelTimeDate.Text = lRemark != null ? lRemark.RemarksDateTime.ToString("yyyy-MM-dd HH:mm") : "";
		}

		private void showContacts()
		{
			// Clearing first means a second call after a reload does not duplicate rows, and a
			// null Contacts leaves the grid empty.
			ContactsDataGridView.Rows.Clear();
			if (mClient.Contacts == null) return;
			foreach (LanteLio.Client.Contact lContact in mClient.Contacts) {
				// Values are positional and must follow the column order set in
				// createContactsGridColumns. The type ID goes in as text, which CellFormatting
				// turns into the type's name.
				ContactsDataGridView.Rows.Add(lContact.ContactID, lContact.Invoices, lContact.FirstName, lContact.LastName, lContact.Tel, lContact.Cell, lContact.Fax, lContact.Email, lContact.ContactTypeID.ToString());
			}
		}

		private void showProducts()
		{
			// BeginUpdate holds repainting until EndUpdate, so the list redraws once after all
			// items are added.
			ProductsListView.BeginUpdate();
			ProductsListView.Items.Clear();
			// Lists every cached product, not only the client's. A product is checked when its
			// code is in mClient.Products, and the code is also kept in Tag for
			// ProductsListView_ItemCheck.
			foreach (LanteLio.Product lProduct in Products.mProducts) {
				ListViewItem lItem = new ListViewItem(lProduct.ProductCode);
				lItem.SubItems.Add(lProduct.Description);
				lItem.Tag = lProduct.ProductCode;
				lItem.Checked = mClient.Products.Contains(lProduct.ProductCode);
				ProductsListView.Items.Add(lItem);
			}
			ProductsListView.EndUpdate();
		}

		private void showTicketCounts()
		{
			// A new client has no tickets, so the boxes keep their text and no service call is
			// made.
			if (mClient.ClientID <= 0) return;
			AllTicketsTextBox.Text = LANBERIX.CountRows("Tickets", " WHERE ClientID=" + mClient.ClientID).ToString();
			// For client 42 the condition is " WHERE ClientID=42 AND TicketStatusID<>" followed by
			// the closed status number. A failed call shows 0.
			OpenTicketsTextBox.Text = LANBERIX.CountRows("Tickets", " WHERE ClientID=" + mClient.ClientID + " AND TicketStatusID<>" + (int)TicketStatus.Closed).ToString();
		}

		/// <summary>
		/// Colours the actions button when an action of this client is due.
		/// </summary>
		private void setMessageState()
		{
			// A new client is never due and the service is not asked; a failed call also counts as
			// not due.
			mMessageDue = mClient.ClientID > 0 && LANBERIX.VenueMessagesDue(mClient.ClientID);
			messagesButton.BackColor = mMessageDue ? Color.Red : Color.Transparent;
		}

		/// <summary>
		/// Reads the controls back into mClient.
		/// </summary>
		private void getClient()
		{
			// The name is trimmed, so a name made only of spaces becomes empty and save rejects
			// it.
			mClient.Name = ClientNameTextBox.Text.Trim();
			mClient.Industry = comboBoxIndustry.Text;
			mClient.CompanyGroup = CompanyGroupComboBox.Text;
			mClient.CurrencySymbol = CurrencytextBox.Text;
			mClient.WCFURL = WcfUrlTextBox.Text;
			mClient.DEMO = DEMOcheckBox.Checked;
			// Only the date part is kept, which drops the picker's time of day.
			mClient.DemoExpireDate = DemoDateTimePicker.Value.Date;
			mClient.IsDebug = checkBoxIsDebug.Checked;
			mClient.DisallowUpgrade = DisallowUpgradeCheckBox.Checked;
			mClient.Consent = consentCheckBox.Checked;
			mClient.OnlineTermsRecieved = onlineRecievedCheckBox.Checked;
			SulAddress.AddressStruct lPhysical = PhysicalAddress.Address;
			// Countries come back from the address controls as names and are turned into IDs here.
			mClient.PhysicalCountryID = SdlCountries.GetCountryID(lPhysical.Country);
			mClient.PhysicalProvince = lPhysical.Province;
			mClient.PhysicalCity = lPhysical.City;
			mClient.PhysicalAddress = lPhysical.Address;
			SulAddress.AddressStruct lPostal = PostalAddress.Address;
			mClient.PostalCountryID = SdlCountries.GetCountryID(lPostal.Country);
			mClient.PostalProvince = lPostal.Province;
			mClient.PostalCity = lPostal.City;
			mClient.PostalAddress = lPostal.Address;
			// Each combo overwrites its ID only when an item is selected; with none, the earlier
			// ID stays in mClient.
			if (SuppAreaNameComboBox.SelectedItem != null) mClient.SupportAreaID = ((ComboStruct)SuppAreaNameComboBox.SelectedItem).mID;
			if (SuppPersonNameComboBox.SelectedItem != null) mClient.ResponsibleUserID = ((ComboStruct)SuppPersonNameComboBox.SelectedItem).mID;
			if (VenueStatusComboBox.SelectedItem != null) mClient.VenueStatusID = ((ComboStruct)VenueStatusComboBox.SelectedItem).mID;
			getContacts();
		}

		/// <summary>
		/// Checks the required fields and the contacts, then saves the client to the service.
		/// </summary>
		private bool save()
		{
			// The controls are read first so that the checks below and the save see what is on
			// screen.
			getClient();

			if (mClient.Name.Length <= 0) {
				MessageBox.Show(this, "You must specify the Client Name !", "Client Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				ClientNameTextBox.Focus();
				return false;
			}
			if (SuppAreaNameComboBox.SelectedItem == null) {
				MessageBox.Show(this, "You must specify the Area !", "Client Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				SuppAreaNameComboBox.Focus();
				return false;
			}
			if (SuppPersonNameComboBox.SelectedItem == null) {
				MessageBox.Show(this, "You must specify the Responsible Agent !", "Client Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				SuppPersonNameComboBox.Focus();
				return false;
			}
			if (!checkContacts()) {
				return false;
			}

			// Stamped before serialising, so the saved record and the reloaded copy carry the
			// saver and the time. A failed save still leaves these stamps in mClient.
			mClient.SavedUserID = DBCommands.ActiveUserID;
			mClient.DateSaved = DateTime.Now;
			if (!LANBERIX.SaveClient(serialize(mClient))) {
				MessageBox.Show(this, "The client could not be saved !", "Client Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return false;
			}

			// The service gives a new client its ID and its contacts theirs: take the client back as stored.
			int lClientID = mClient.ClientID > 0 ? mClient.ClientID : LANBERIX.GetClientID(mClient.Name);
			byte[] lClientData;
			if (LANBERIX.LoadClient(lClientID, out lClientData)) {
				mClient = (LanteLio.Client)deserialize(lClientData);
			}
			// Resets the stored copy so that later comparisons start from what was just saved.
			mStoredClient = copy(mClient);
			// Refreshes every control, including new contact IDs and the title with the client ID.
			showClient();
			MessageBox.Show(this, "The client was saved successfully !", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			return true;
		}

		private void ClientForm_Load(object sender, EventArgs e)
		{
			ClientNameTextBox.Focus();
		}

		private void ClientForm_FormClosing_1(object sender, FormClosingEventArgs e)
		{
			// A form that failed to load, and so closed with Abort or with no client, closes
			// without a prompt.
			if (this.DialogResult == DialogResult.Abort || mClient == null) return;

			getClient();
			// An unchanged client closes without asking.
			if (!CheckChangedFields()) return;

			// Yes saves, and keeps the form open if saving fails; No closes without saving; Cancel
			// keeps the form open.
			switch (MessageBox.Show(this, "Do you want to save the changes made to " + mClient.Name + " ?", "Lordalia", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question)) {
				case DialogResult.Yes:
					e.Cancel = !save();
					break;
				case DialogResult.Cancel:
					e.Cancel = true;
					break;
			}
		}

		private void buttonSave_Click(object sender, EventArgs e)
		{
			save();
		}

		private void OKCloseButton_Click(object sender, EventArgs e)
		{
			// Close runs only after a successful save, so a failed save leaves the form open after
			// its message.
			if (save()) {
				Close();
			}
		}

		private void CloseButton_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void UpdateBtn_Click(object sender, EventArgs e)
		{
			mClient.WCFURL = WcfUrlTextBox.Text.Trim();
			save();
		}

		private void RequestButton_Click(object sender, EventArgs e)
		{
			// Asks the vendor to fetch the client's database with its next backup.
			mClient.RequestBackup = true;
			// The flag is set before saving so that it reaches the service, and the panel turns
			// orange only if the save succeeded.
			if (save()) RequestPanel.BackColor = Color.Orange;
		}

		private void RequestButton_MouseLeave(object sender, EventArgs e)
		{
			// The panel colour follows the flag, so it stays orange while a backup request is
			// stored on the client.
			RequestPanel.BackColor = mClient.RequestBackup ? Color.Orange : Color.Transparent;
		}

		private void NewTicketButton_Click(object sender, EventArgs e)
		{
			// A ticket belongs to a stored client.
			if (mClient.ClientID <= 0 && !save()) return;
			// If saving a new client failed, the method has already returned and no ticket form
			// opens.
			new TicketForm(-1, mClient.ClientID).ShowDialog(this);
			// The counts are fetched again after the dialog closes, so a ticket made there shows
			// at once.
			showTicketCounts();
		}

		private void AllTicketsButton_Click(object sender, EventArgs e)
		{
			// Only a stored client has tickets to list, and the list opens without blocking this
			// form.
			if (mClient.ClientID <= 0) return;
			new TicketsForm(mClient.ClientID).Show(this);
		}

		private void messagesButton_Click(object sender, EventArgs e)
		{
			// As with tickets, a new client is saved before its actions open, and the due state is
			// asked again once the dialog closes.
			if (mClient.ClientID <= 0 && !save()) return;
			new MessagesForm(mClient.ClientID).ShowDialog(this);
			setMessageState();
		}

		/// <summary>
		/// While an action is due, each tick swaps red and transparent; otherwise the colour
		/// setMessageState set stays.
		/// </summary>
		private void messageDueTimer_Tick(object sender, EventArgs e)
		{
			// A due action makes the actions button blink.
			if (mMessageDue) messagesButton.BackColor = messagesButton.BackColor == Color.Red ? Color.Transparent : Color.Red;
		}

		private void newRemarksButton_Click(object sender, EventArgs e)
		{
			// Only the box and the labels change here; mClient gets the remark when
			// remarksSaveButton_Click runs.
			RemarksRichTextbox.Clear();
			User lUser = Users.getUser(DBCommands.ActiveUserID);
			remarksUserLabel.Text = lUser != null ? lUser.getDisplayName() : "";
			labelTimeDate.Text = DateTime.Now.ToString("yyyy-MM-dd HH:mm");
			RemarksRichTextbox.Focus();
		}

		/// <summary>
		/// The text becomes the client's current remark; the earlier one goes to the history.
		/// </summary>
		private void remarksSaveButton_Click(object sender, EventArgs e)
		{
			string lText = RemarksRichTextbox.Text.Trim();
			LanteLio.Remarks lCurrent = mClient.Remarks.LastOrDefault(r => r != null && r.IsActive);
			// Empty text, or text equal to the current remark, changes nothing.
			if (lText.Length <= 0 || (lCurrent != null && lCurrent.Remark == lText)) return;

			// Every earlier remark is made inactive, so the new entry is the only active one and
			// showRemark finds it.
			foreach (LanteLio.Remarks lRemark in mClient.Remarks) lRemark.IsActive = false;
			mClient.Remarks.Add(new LanteLio.Remarks { UserID = DBCommands.ActiveUserID, RemarksDateTime = DateTime.Now, Remark = lText, IsActive = true });
			// The client's Remark field mirrors the new text alongside the list entry.
			mClient.Remark = lText;
			// Saves at once; if the save fails, the remark stays in mClient until the next save.
			save();
		}

		private void historyRemarksButton_Click(object sender, EventArgs e)
		{
			// Only a stored client has a remark history.
			if (mClient.ClientID <= 0) return;
			new RemarksHistoryForm(mClient.ClientID).ShowDialog(this);
			// Remarks deleted there are gone from the stored client too.
			byte[] lClientData;
			if (LANBERIX.LoadClient(mClient.ClientID, out lClientData)) {
				// Only the remarks are taken from the reloaded client, so other unsaved edits in
				// the form are kept.
				mClient.Remarks = ((LanteLio.Client)deserialize(lClientData)).Remarks;
				// The stored copy gets its own copy of the list, so the edited and stored copies
				// agree on remarks without sharing remark objects.
				mStoredClient.Remarks = copy(mClient).Remarks;
			}
		}

		private void expandButton_Click(object sender, EventArgs e)
		{
			// Lets the remarks box grow over the contacts and back.
			RemarksRichTextbox.Height = RemarksRichTextbox.Height < 150 ? RemarksRichTextbox.Height * 3 : RemarksRichTextbox.Height / 3;
			// BringToFront lets the taller box cover the controls beneath it.
			RemarksRichTextbox.BringToFront();
		}

		private bool selectedContact(out LanteLio.Client.Contact pContact)
		{
			// The grid is read first, so the current row index is used as an index into the
			// freshly read mClient.Contacts.
			getContacts();
			// pContact is always assigned, as an out parameter requires, even when no contact is
			// chosen.
			pContact = new LanteLio.Client.Contact();
			int lRow = ContactsDataGridView.CurrentCell != null ? ContactsDataGridView.CurrentCell.RowIndex : -1;
			// No current cell, or a row at or beyond the end of the contacts array, counts as no
			// selection.
			if (mClient.Contacts == null || lRow < 0 || lRow >= mClient.Contacts.Length) {
				MessageBox.Show(this, "Please select a contact !", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Information);
				return false;
			}
			pContact = mClient.Contacts[lRow];
			return true;
		}

		private void eventButton_Click(object sender, EventArgs e)
		{
			LanteLio.Client.Contact lContact;
			// Events are made only for a stored client with a chosen contact.
			if (mClient.ClientID <= 0 || !selectedContact(out lContact)) return;
			eventEmail = lContact.Email;
			eventFirstName = lContact.FirstName;
			new AddEventForm(mClient.ClientID).ShowDialog(this);
		}

		private void EmailContactButton_Click(object sender, EventArgs e)
		{
			LanteLio.Client.Contact lContact;
			// Nothing is sent for a contact without an e-mail address.
			if (selectedContact(out lContact) && lContact.Email.Length > 0) {
				new MapiEmail().sendClient("", "", new[] { lContact.Email }, null, null, null);
			}
		}

		private void EmailButton_Click(object sender, EventArgs e)
		{
			// Nothing is sent while the agent's e-mail box is empty.
			if (SuppPersonEmailTextBox.Text.Length > 0) {
				new MapiEmail().sendClient(mClient.Name, "", new[] { SuppPersonEmailTextBox.Text }, null, null, null);
			}
		}

		private void WebsiteButton_Click(object sender, EventArgs e)
		{
			if (mClient.Website.Length <= 0) return;
			try {
				Process.Start(mClient.Website.StartsWith("http") ? mClient.Website : "http://" + mClient.Website);
			} catch (Exception ex) {
				// A failure to start the address is shown as a message, and the form stays open.
				MessageBox.Show(this, ex.Message, "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
		}

		private void notesButton_Click(object sender, EventArgs e)
		{
			// Each click toggles the notes box, and the box hides again when the mouse leaves it.
			notesBox.Visible = !notesBox.Visible;
			notesBox.BringToFront();
		}

		private void notesBox_MouseLeave(object sender, EventArgs e)
		{
			notesBox.Visible = false;
		}

		private void SuppAreaNameComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (SuppAreaNameComboBox.SelectedItem != null) {
				// Changing the area refills the agent list for that area.
				loadUsers(((ComboStruct)SuppAreaNameComboBox.SelectedItem).mID);
			}
		}

		private void SuppPersonNameComboBox_DropDownClosed(object sender, EventArgs e)
		{
			// Shows the chosen agent's details.
			if (SuppPersonNameComboBox.SelectedItem != null && SuppAreaNameComboBox.SelectedItem != null) {
				// The agent is stored in mClient before the agent list is filled again for the
				// selected area.
				mClient.ResponsibleUserID = ((ComboStruct)SuppPersonNameComboBox.SelectedItem).mID;
				loadUsers(((ComboStruct)SuppAreaNameComboBox.SelectedItem).mID);
			}
		}

		// The wheel does not change the area or the agent by accident.
		private void SuppAreaNameComboBox_MouseWheel(object sender, MouseEventArgs e)
		{
			((HandledMouseEventArgs)e).Handled = true;
		}

		/// <summary>
		/// Wheel events carry HandledMouseEventArgs, and setting Handled stops the combo from
		/// changing its item.
		/// </summary>
		private void SuppPersonNameComboBox_MouseWheel(object sender, MouseEventArgs e)
		{
			((HandledMouseEventArgs)e).Handled = true;
		}

		/// <summary>
		/// Cancelling a client asks for the reason, which is kept with the date.
		/// </summary>
		private void VenueStatusComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Ignored while mIgnoreEvents is set or nothing is selected.
			if (mIgnoreEvents || VenueStatusComboBox.SelectedItem == null) return;

			int lStatusID = ((ComboStruct)VenueStatusComboBox.SelectedItem).mID;
			// The reason is asked only on a change to Cancelled; picking Cancelled for a client
			// that is already cancelled asks nothing.
			if (lStatusID == (int)VenueStatus.VenueStatusTypes.Cancelled && mClient.VenueStatusID != lStatusID) {
				Reason lReason = new Reason();
				lReason.ShowDialog(this);
				if (lReason.Cancel) {
					// A cancelled dialog reloads the statuses and leaves VenueStatusID unchanged.
					loadStatuses();
					return;
				}
				mClient.CancelReason = CancelReasontextBox1.Text = lReason.ReasonString;
				// The reason and the current time are written both to mClient and to their
				// controls.
				mClient.DateCancelled = CancelledDateTimePicker.Value = DateTime.Now;
			}
			mClient.VenueStatusID = lStatusID;
		}

		private void DEMOcheckBox_CheckedChanged(object sender, EventArgs e)
		{
			// The expiry date can be edited only while the demo box is both checked and enabled.
			DemoDateTimePicker.Enabled = DEMOcheckBox.Checked && DEMOcheckBox.Enabled;
		}

		private void checkBoxIsDebug_CheckedChanged(object sender, EventArgs e)
		{
			// These box handlers write straight into mClient; getClient writes the same values
			// again before a save.
			mClient.IsDebug = checkBoxIsDebug.Checked;
		}

		private void onlineRecievedCheckBox_Click(object sender, EventArgs e)
		{
			mClient.OnlineTermsRecieved = onlineRecievedCheckBox.Checked;
		}

		private void consentCheckBox_Click(object sender, EventArgs e)
		{
			mClient.Consent = consentCheckBox.Checked;
		}

		private void ProductsListView_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			// Tag holds the product code that showProducts set.
			string lCode = (string)ProductsListView.Items[e.Index].Tag;
			// ItemCheck fires before the change, so NewValue is the state being set. Removing the
			// code first and adding it back only when checked keeps this handler from adding the
			// code twice.
			mClient.Products.Remove(lCode);
			if (e.NewValue == CheckState.Checked) mClient.Products.Add(lCode);
		}

		private void buttonDebitOrder_Click(object sender, EventArgs e)
		{
			// A new client is saved first, so the debit order belongs to a stored client.
			if (mClient.ClientID <= 0 && !save()) return;
			DebitOrderForm lForm = new DebitOrderForm();
			// The form gets mClient itself, not a copy, so its changes land directly in this
			// form's client.
			lForm.mClient = mClient;
			lForm.ShowDialog(this);
			// When that form saved, the stored copy is refreshed so its changes do not count as
			// unsaved here.
			if (lForm.Saved) mStoredClient = copy(mClient);
		}

		/// <summary>
		/// Asks the service for the client's licence serial. The licence rule stays in force: the service
		/// issues a serial only for a licensed client.
		/// </summary>
		private void SerialButton_Click(object sender, EventArgs e)
		{
			string lSerial;
			// Only a stored client is asked. A failed call or an empty serial clears the box and
			// shows the message.
			if (mClient.ClientID > 0 && LANBERIX.GetSerial(mClient.ClientID, out lSerial) && lSerial.Length > 0) {
				textBoxSerial.Text = lSerial;
			} else {
				textBoxSerial.Text = "";
				MessageBox.Show(this, "No serial could be generated for this client !", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
		}

		private void buttonCopySerial_MouseUp(object sender, MouseEventArgs e)
		{
			// Clipboard.SetText rejects an empty string, so nothing is copied while the box is
			// empty.
			if (textBoxSerial.Text.Length > 0) Clipboard.SetText(textBoxSerial.Text);
		}

		// The buttons below open the vendor's other screens (client split, leads, activity log, databases and
		// backups, LO, SMS report, accounting, eCommerce, Lite upload, removal from the internet, payment
		// lines). None of them is in the suite, so they do nothing here.
		private void splitClientButton_Click(object sender, EventArgs e) { }
		private void newleadsButton_Click(object sender, EventArgs e) { }
		private void LeadButton_Click(object sender, EventArgs e) { }
		private void activitylogButton_Click(object sender, EventArgs e) { }
		private void DatabasesButton_Click(object sender, EventArgs e) { }
		private void LastBKLabel_MouseHover(object sender, EventArgs e) { }
		private void LOButton_Click(object sender, EventArgs e) { }
		private void SMSReportButton_Click(object sender, EventArgs e) { }
		private void buttonSaveAcc_Click(object sender, EventArgs e) { }
		private void buttonBanking_Click(object sender, EventArgs e) { }
		private void buttonUploadLite_Click(object sender, EventArgs e) { }
		private void buttonRemoveVenue_Click_1(object sender, EventArgs e) { }
		private void PaymentListView_MouseDoubleClick(object sender, MouseEventArgs e) { }
		private void CancelledDateTimePicker_MouseCaptureChanged(object sender, EventArgs e) { }
	}
}
