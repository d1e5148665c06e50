namespace IXVIZO.Forms {

	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;

	partial class ClientForm {

		private void InitializeComponent() {
			this.components = new Container();
			var resources = new ComponentResourceManager(typeof(ClientForm));
			this.contactTypesBindingSource = new BindingSource(this.components);
			this.messageDueTimer = new Timer(this.components);
			this.tabPageGeneral = new TabPage();
			this.splitClientButton = new Button();
			this.CancelledDateTimePicker = new DateTimePicker();
			this.UpdateBtn = new Button();
			this.onlineRecievedCheckBox = new CheckBox();
			this.consentCheckBox = new CheckBox();
			this.WcfUrlTextBox = new TextBox();
			this.CancelReasontextBox1 = new TextBox();
			this.RemarksRichTextbox = new RichTextBox();
			this.FrequencytextBox = new TextBox();
			this.CreatedUserTextBox = new TextBox();
			this.label10 = new Label();
			this.RequestPanel = new Panel();
			this.LastBKLabel = new Label();
			this.RequestButton = new Button();
			this.label9 = new Label();
			this.label8 = new Label();
			this.activitylogButton = new Button();
			this.expandButton = new Button();
			this.remarksUserLabel = new Label();
			this.historyRemarksButton = new Button();
			this.newRemarksButton = new Button();
			this.remarksSaveButton = new Button();
			this.labelTimeDate = new Label();
			this.DisallowUpgradeCheckBox = new CheckBox();
			this.label6 = new Label();
			this.CompanyGroupComboBox = new ComboBox();
			this.label5 = new Label();
			this.groupBoxContacts = new GroupBox();
			this.eventButton = new Button();
			this.ContactsDataGridView = new DataGridView();
			this.EmailContactButton = new Button();
			this.label2 = new Label();
			this.ProductsListView = new ListView();
			this.Code = new ColumnHeader();
			this.Description = new ColumnHeader();
			this.CurrencytextBox = new TextBox();
			this.label1 = new Label();
			this.groupBoxProducts = new GroupBox();
			this.DemoDateTimePicker = new DateTimePicker();
			this.DEMOcheckBox = new CheckBox();
			this.checkBoxIsDebug = new CheckBox();
			this.buttonRemoveVenue = new Button();
			this.buttonUploadLite = new Button();
			this.PaymentListView = new ListView();
			this.PaymentCode = new ColumnHeader();
			this.PaymentDesc = new ColumnHeader();
			this.EffectiveDate = new ColumnHeader();
			this.Frequency = new ColumnHeader();
			this.Amount = new ColumnHeader();
			this.AppAllowedCount = new ColumnHeader();
			this.AppActualCount = new ColumnHeader();
			this.TotalTextBox = new TextBox();
			this.textBoxSerial = new TextBox();
			this.textBoxPastelAccNumber = new TextBox();
			this.textBoxVCSTerminalID = new TextBox();
			this.textBoxTaxNumber = new TextBox();
			this.MessageTextBox = new TextBox();
			this.ClientNameTextBox = new TextBox();
			this.LonoTextBox = new TextBox();
			this.VersionTextBox = new TextBox();
			this.AllTicketsTextBox = new TextBox();
			this.OpenTicketsTextBox = new TextBox();
			this.RoomsTextBox = new TextBox();
			this.WebsiteTextBox = new TextBox();
			this.TotalLabel = new Label();
			this.buttonDebitOrder = new Button();
			this.buttonBanking = new Button();
			this.buttonSaveAcc = new Button();
			this.buttonSave = new Button();
			this.buttonCopySerial = new Button();
			this.labelSerial = new Label();
			this.labelIndustry = new Label();
			this.comboBoxIndustry = new ComboBox();
			this.labelPastelAccNumber = new Label();
			this.labelVCSTerminalID = new Label();
			this.labelTaxNumber = new Label();
			this.labelClientName = new Label();
			this.groupBoxAgent = new GroupBox();
			this.agentstatusdateBox = new TextBox();
			this.label7 = new Label();
			this.notesButton = new Button();
			this.agentstatusBox = new TextBox();
			this.agentstatusLabel = new Label();
			this.EmailButton = new Button();
			this.EmailLabel = new Label();
			this.SuppPersonEmailTextBox = new TextBox();
			this.SuppAreaNameComboBox = new ComboBox();
			this.labelAgentArea = new Label();
			this.SuppPersonNameComboBox = new ComboBox();
			this.labelAgentName = new Label();
			this.labelAgentTel = new Label();
			this.SuppPersonTelTextBox = new TextBox();
			this.notesBox = new RichTextBox();
			this.groupBoxPhysicalAddress = new GroupBox();
			this.PhysicalAddress = new Components.SulAddress();
			this.groupBoxPostalAddress = new GroupBox();
			this.PostalAddress = new Components.SulAddress();
			this.SMSDateTimePicker = new DateTimePicker();
			this.labelDateJoined = new Label();
			this.SMSReportButton = new Button();
			this.CloseButton = new Button();
			this.JoinedDateTimePicker = new DateTimePicker();
			this.DatabasesButton = new Button();
			this.LOButton = new Button();
			this.AllTicketsButton = new Button();
			this.OKCloseButton = new Button();
			this.labelLONum = new Label();
			this.SerialButton = new Button();
			this.labelAllTickets = new Label();
			this.labelVersion = new Label();
			this.labelOpenTickets = new Label();
			this.labelRooms = new Label();
			this.NewTicketButton = new Button();
			this.labelRemarks = new Label();
			this.labelStatus = new Label();
			this.labelMessage = new Label();
			this.VenueStatusComboBox = new ComboBox();
			this.UpdatedGroupBox = new GroupBox();
			this.UpdatedUserTextBox = new TextBox();
			this.label4 = new Label();
			this.label3 = new Label();
			this.ContactUpDatedTextBox = new TextBox();
			this.LastBackLabel = new Label();
			this.messagesButton = new Button();
			this.newleadsButton = new Button();
			this.leadsButton = new Button();
			this.WebsiteButton = new Button();
			this.tabControlClient = new TabControl();
			((System.ComponentModel.ISupportInitialize)(this.contactTypesBindingSource)).BeginInit();
			this.tabPageGeneral.SuspendLayout();
			this.groupBoxContacts.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.ContactsDataGridView)).BeginInit();
			this.groupBoxProducts.SuspendLayout();
			this.groupBoxAgent.SuspendLayout();
			this.groupBoxPhysicalAddress.SuspendLayout();
			this.groupBoxPostalAddress.SuspendLayout();
			this.UpdatedGroupBox.SuspendLayout();
			this.tabControlClient.SuspendLayout();
			this.SuspendLayout();
			//
			// contactTypesBindingSource
			//
			this.contactTypesBindingSource.DataSource = typeof(LanteLio.DBCommands.ContactTypes);
			//
			// messageDueTimer
			//
			this.messageDueTimer.Enabled = true;
			this.messageDueTimer.Interval = 1000;
			this.messageDueTimer.Tick += new System.EventHandler(this.messageDueTimer_Tick);
			//
			// tabPageGeneral
			//
			this.tabPageGeneral.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("tabPageGeneral.BackgroundImage")));
			this.tabPageGeneral.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.tabPageGeneral.Controls.Add(this.splitClientButton);
			this.tabPageGeneral.Controls.Add(this.CancelledDateTimePicker);
			this.tabPageGeneral.Controls.Add(this.UpdateBtn);
			this.tabPageGeneral.Controls.Add(this.onlineRecievedCheckBox);
			this.tabPageGeneral.Controls.Add(this.consentCheckBox);
			this.tabPageGeneral.Controls.Add(this.WcfUrlTextBox);
			this.tabPageGeneral.Controls.Add(this.CancelReasontextBox1);
			this.tabPageGeneral.Controls.Add(this.RemarksRichTextbox);
			this.tabPageGeneral.Controls.Add(this.FrequencytextBox);
			this.tabPageGeneral.Controls.Add(this.CreatedUserTextBox);
			this.tabPageGeneral.Controls.Add(this.label10);
			this.tabPageGeneral.Controls.Add(this.RequestPanel);
			this.tabPageGeneral.Controls.Add(this.LastBKLabel);
			this.tabPageGeneral.Controls.Add(this.RequestButton);
			this.tabPageGeneral.Controls.Add(this.label9);
			this.tabPageGeneral.Controls.Add(this.label8);
			this.tabPageGeneral.Controls.Add(this.activitylogButton);
			this.tabPageGeneral.Controls.Add(this.expandButton);
			this.tabPageGeneral.Controls.Add(this.remarksUserLabel);
			this.tabPageGeneral.Controls.Add(this.historyRemarksButton);
			this.tabPageGeneral.Controls.Add(this.newRemarksButton);
			this.tabPageGeneral.Controls.Add(this.remarksSaveButton);
			this.tabPageGeneral.Controls.Add(this.labelTimeDate);
			this.tabPageGeneral.Controls.Add(this.DisallowUpgradeCheckBox);
			this.tabPageGeneral.Controls.Add(this.label6);
			this.tabPageGeneral.Controls.Add(this.CompanyGroupComboBox);
			this.tabPageGeneral.Controls.Add(this.label5);
			this.tabPageGeneral.Controls.Add(this.groupBoxContacts);
			this.tabPageGeneral.Controls.Add(this.label2);
			this.tabPageGeneral.Controls.Add(this.ProductsListView);
			this.tabPageGeneral.Controls.Add(this.CurrencytextBox);
			this.tabPageGeneral.Controls.Add(this.label1);
			this.tabPageGeneral.Controls.Add(this.groupBoxProducts);
			this.tabPageGeneral.Controls.Add(this.PaymentListView);
			this.tabPageGeneral.Controls.Add(this.TotalTextBox);
			this.tabPageGeneral.Controls.Add(this.textBoxSerial);
			this.tabPageGeneral.Controls.Add(this.textBoxPastelAccNumber);
			this.tabPageGeneral.Controls.Add(this.textBoxVCSTerminalID);
			this.tabPageGeneral.Controls.Add(this.textBoxTaxNumber);
			this.tabPageGeneral.Controls.Add(this.MessageTextBox);
			this.tabPageGeneral.Controls.Add(this.ClientNameTextBox);
			this.tabPageGeneral.Controls.Add(this.LonoTextBox);
			this.tabPageGeneral.Controls.Add(this.VersionTextBox);
			this.tabPageGeneral.Controls.Add(this.AllTicketsTextBox);
			this.tabPageGeneral.Controls.Add(this.OpenTicketsTextBox);
			this.tabPageGeneral.Controls.Add(this.RoomsTextBox);
			this.tabPageGeneral.Controls.Add(this.WebsiteTextBox);
			this.tabPageGeneral.Controls.Add(this.TotalLabel);
			this.tabPageGeneral.Controls.Add(this.buttonDebitOrder);
			this.tabPageGeneral.Controls.Add(this.buttonBanking);
			this.tabPageGeneral.Controls.Add(this.buttonSaveAcc);
			this.tabPageGeneral.Controls.Add(this.buttonSave);
			this.tabPageGeneral.Controls.Add(this.buttonCopySerial);
			this.tabPageGeneral.Controls.Add(this.labelSerial);
			this.tabPageGeneral.Controls.Add(this.labelIndustry);
			this.tabPageGeneral.Controls.Add(this.comboBoxIndustry);
			this.tabPageGeneral.Controls.Add(this.labelPastelAccNumber);
			this.tabPageGeneral.Controls.Add(this.labelVCSTerminalID);
			this.tabPageGeneral.Controls.Add(this.labelTaxNumber);
			this.tabPageGeneral.Controls.Add(this.labelClientName);
			this.tabPageGeneral.Controls.Add(this.groupBoxAgent);
			this.tabPageGeneral.Controls.Add(this.groupBoxPhysicalAddress);
			this.tabPageGeneral.Controls.Add(this.groupBoxPostalAddress);
			this.tabPageGeneral.Controls.Add(this.SMSDateTimePicker);
			this.tabPageGeneral.Controls.Add(this.labelDateJoined);
			this.tabPageGeneral.Controls.Add(this.SMSReportButton);
			this.tabPageGeneral.Controls.Add(this.CloseButton);
			this.tabPageGeneral.Controls.Add(this.JoinedDateTimePicker);
			this.tabPageGeneral.Controls.Add(this.DatabasesButton);
			this.tabPageGeneral.Controls.Add(this.LOButton);
			this.tabPageGeneral.Controls.Add(this.AllTicketsButton);
			this.tabPageGeneral.Controls.Add(this.OKCloseButton);
			this.tabPageGeneral.Controls.Add(this.labelLONum);
			this.tabPageGeneral.Controls.Add(this.SerialButton);
			this.tabPageGeneral.Controls.Add(this.labelAllTickets);
			this.tabPageGeneral.Controls.Add(this.labelVersion);
			this.tabPageGeneral.Controls.Add(this.labelOpenTickets);
			this.tabPageGeneral.Controls.Add(this.labelRooms);
			this.tabPageGeneral.Controls.Add(this.NewTicketButton);
			this.tabPageGeneral.Controls.Add(this.labelRemarks);
			this.tabPageGeneral.Controls.Add(this.labelStatus);
			this.tabPageGeneral.Controls.Add(this.labelMessage);
			this.tabPageGeneral.Controls.Add(this.VenueStatusComboBox);
			this.tabPageGeneral.Controls.Add(this.UpdatedGroupBox);
			this.tabPageGeneral.Controls.Add(this.LastBackLabel);
			this.tabPageGeneral.Controls.Add(this.messagesButton);
			this.tabPageGeneral.Controls.Add(this.newleadsButton);
			this.tabPageGeneral.Controls.Add(this.leadsButton);
			this.tabPageGeneral.Controls.Add(this.WebsiteButton);
			this.tabPageGeneral.ForeColor = System.Drawing.Color.White;
			this.tabPageGeneral.Location = new System.Drawing.Point(4, 22);
			this.tabPageGeneral.Name = "tabPageGeneral";
			this.tabPageGeneral.Padding = new System.Windows.Forms.Padding(3);
			this.tabPageGeneral.Size = new System.Drawing.Size(1027, 696);
			this.tabPageGeneral.TabIndex = 0;
			this.tabPageGeneral.Text = "General";
			this.tabPageGeneral.UseVisualStyleBackColor = true;
			//
			// splitClientButton
			//
			this.splitClientButton.ForeColor = System.Drawing.Color.Black;
			this.splitClientButton.Location = new System.Drawing.Point(176, 29);
			this.splitClientButton.Name = "splitClientButton";
			this.splitClientButton.Size = new System.Drawing.Size(61, 24);
			this.splitClientButton.TabIndex = 206;
			this.splitClientButton.Text = "Split";
			this.splitClientButton.UseVisualStyleBackColor = true;
			this.splitClientButton.Click += new System.EventHandler(this.splitClientButton_Click);
			//
			// CancelledDateTimePicker
			//
			this.CancelledDateTimePicker.Anchor =  (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.CancelledDateTimePicker.Enabled = false;
			this.CancelledDateTimePicker.Location = new System.Drawing.Point(882, 5);
			this.CancelledDateTimePicker.Name = "CancelledDateTimePicker";
			this.CancelledDateTimePicker.Size = new System.Drawing.Size(135, 20);
			this.CancelledDateTimePicker.TabIndex = 205;
			this.CancelledDateTimePicker.MouseCaptureChanged += new System.EventHandler(CancelledDateTimePicker_MouseCaptureChanged);
			//
			// UpdateBtn
			//
			this.UpdateBtn.Anchor =  (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.UpdateBtn.ForeColor = System.Drawing.Color.Black;
			this.UpdateBtn.Location = new System.Drawing.Point(817, 188);
			this.UpdateBtn.Name = "UpdateBtn";
			this.UpdateBtn.Size = new System.Drawing.Size(74, 21);
			this.UpdateBtn.TabIndex = 204;
			this.UpdateBtn.Text = "Update";
			this.UpdateBtn.UseVisualStyleBackColor = true;
			this.UpdateBtn.Click += new System.EventHandler(UpdateBtn_Click);
			//
			// onlineRecievedCheckBox
			//
			this.onlineRecievedCheckBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.onlineRecievedCheckBox.AutoSize = true;
			this.onlineRecievedCheckBox.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.onlineRecievedCheckBox.Enabled = false;
			this.onlineRecievedCheckBox.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.onlineRecievedCheckBox.Location = new System.Drawing.Point(527, 676);
			this.onlineRecievedCheckBox.Name = "onlineRecievedCheckBox";
			this.onlineRecievedCheckBox.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
			this.onlineRecievedCheckBox.Size = new System.Drawing.Size(183, 17);
			this.onlineRecievedCheckBox.TabIndex = 203;
			this.onlineRecievedCheckBox.Text = "Online bookings T & C’s received";
			this.onlineRecievedCheckBox.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.onlineRecievedCheckBox.UseMnemonic = false;
			this.onlineRecievedCheckBox.UseVisualStyleBackColor = true;
			this.onlineRecievedCheckBox.Click += new System.EventHandler(this.onlineRecievedCheckBox_Click);
			//
			// consentCheckBox
			//
			this.consentCheckBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.consentCheckBox.AutoSize = true;
			this.consentCheckBox.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.consentCheckBox.Enabled = false;
			this.consentCheckBox.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.consentCheckBox.Location = new System.Drawing.Point(361, 676);
			this.consentCheckBox.Name = "consentCheckBox";
			this.consentCheckBox.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
			this.consentCheckBox.Size = new System.Drawing.Size(160, 17);
			this.consentCheckBox.TabIndex = 202;
			this.consentCheckBox.Text = "Client consent form received";
			this.consentCheckBox.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.consentCheckBox.UseVisualStyleBackColor = true;
			this.consentCheckBox.Click += new System.EventHandler(this.consentCheckBox_Click);
			//
			// WcfUrlTextBox
			//
			this.WcfUrlTextBox.BackColor = System.Drawing.Color.DodgerBlue;
			this.WcfUrlTextBox.ForeColor = System.Drawing.Color.White;
			this.WcfUrlTextBox.Location = new System.Drawing.Point(469, 189);
			this.WcfUrlTextBox.Name = "WcfUrlTextBox";
			this.WcfUrlTextBox.Size = new System.Drawing.Size(337, 20);
			this.WcfUrlTextBox.TabIndex = 201;
			//
			// CancelReasontextBox1
			//
			this.CancelReasontextBox1.Anchor =  (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.CancelReasontextBox1.Location = new System.Drawing.Point(790, 57);
			this.CancelReasontextBox1.Name = "CancelReasontextBox1";
			this.CancelReasontextBox1.ReadOnly = true;
			this.CancelReasontextBox1.Size = new System.Drawing.Size(226, 20);
			this.CancelReasontextBox1.TabIndex = 196;
			//
			// RemarksRichTextbox
			//
			this.RemarksRichTextbox.Location = new System.Drawing.Point(71, 102);
			this.RemarksRichTextbox.Name = "RemarksRichTextbox";
			this.RemarksRichTextbox.Size = new System.Drawing.Size(328, 75);
			this.RemarksRichTextbox.TabIndex = 5;
			this.RemarksRichTextbox.Text = "";
			//
			// FrequencytextBox
			//
			this.FrequencytextBox.Location = new System.Drawing.Point(861, 642);
			this.FrequencytextBox.Name = "FrequencytextBox";
			this.FrequencytextBox.ReadOnly = true;
			this.FrequencytextBox.Size = new System.Drawing.Size(120, 20);
			this.FrequencytextBox.TabIndex = 179;
			//
			// CreatedUserTextBox
			//
			this.CreatedUserTextBox.Anchor =  (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.CreatedUserTextBox.Location = new System.Drawing.Point(790, 31);
			this.CreatedUserTextBox.Name = "CreatedUserTextBox";
			this.CreatedUserTextBox.ReadOnly = true;
			this.CreatedUserTextBox.Size = new System.Drawing.Size(226, 20);
			this.CreatedUserTextBox.TabIndex = 167;
			//
			// label10
			//
			this.label10.AutoSize = true;
			this.label10.Location = new System.Drawing.Point(404, 192);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(65, 13);
			this.label10.TabIndex = 200;
			this.label10.Text = "Cloud URL :";
			//
			// RequestPanel
			//
			this.RequestPanel.Location = new System.Drawing.Point(265, 676);
			this.RequestPanel.Name = "RequestPanel";
			this.RequestPanel.Size = new System.Drawing.Size(80, 21);
			this.RequestPanel.TabIndex = 183;
			//
			// LastBKLabel
			//
			this.LastBKLabel.Location = new System.Drawing.Point(173, 676);
			this.LastBKLabel.Name = "LastBKLabel";
			this.LastBKLabel.Size = new System.Drawing.Size(98, 17);
			this.LastBKLabel.TabIndex = 181;
			this.LastBKLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.LastBKLabel.MouseHover += new System.EventHandler(this.LastBKLabel_MouseHover);
			//
			// RequestButton
			//
			this.RequestButton.ForeColor = System.Drawing.Color.Black;
			this.RequestButton.Location = new System.Drawing.Point(265, 651);
			this.RequestButton.Name = "RequestButton";
			this.RequestButton.Size = new System.Drawing.Size(83, 25);
			this.RequestButton.TabIndex = 0;
			this.RequestButton.Text = "Request DB";
			this.RequestButton.UseVisualStyleBackColor = true;
			this.RequestButton.Click += new System.EventHandler(this.RequestButton_Click);
			this.RequestButton.MouseLeave += new System.EventHandler(this.RequestButton_MouseLeave);
			//
			// label9
			//
			this.label9.AutoSize = true;
			this.label9.Location = new System.Drawing.Point(693, 60);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(86, 13);
			this.label9.TabIndex = 197;
			this.label9.Text = "Cancel Reason :";
			//
			// label8
			//
			this.label8.Anchor = (System.Windows.Forms.AnchorStyles.Top  | System.Windows.Forms.AnchorStyles.Right);
			this.label8.AutoSize = true;
			this.label8.Location = new System.Drawing.Point(823, 9);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(60, 13);
			this.label8.TabIndex = 195;
			this.label8.Text = "Cancelled :";
			//
			// activitylogButton
			//
			this.activitylogButton.ForeColor = System.Drawing.Color.Black;
			this.activitylogButton.Location = new System.Drawing.Point(669, 638);
			this.activitylogButton.Name = "activitylogButton";
			this.activitylogButton.Size = new System.Drawing.Size(80, 25);
			this.activitylogButton.TabIndex = 193;
			this.activitylogButton.Text = "Activity Log";
			this.activitylogButton.UseVisualStyleBackColor = true;
			this.activitylogButton.Click += new System.EventHandler(this.activitylogButton_Click);
			//
			// expandButton
			//
			this.expandButton.BackColor = Color.Transparent;
			this.expandButton.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("expandButton.BackgroundImage")));
			this.expandButton.BackgroundImageLayout = ImageLayout.Stretch;
			this.expandButton.Cursor = Cursors.Hand;
			this.expandButton.FlatStyle = FlatStyle.Flat;
			this.expandButton.ForeColor = System.Drawing.Color.Transparent;
			this.expandButton.Location = new System.Drawing.Point(45, 163);
			this.expandButton.Name = "expandButton";
			this.expandButton.Size = new System.Drawing.Size(18, 18);
			this.expandButton.TabIndex = 189;
			this.expandButton.UseVisualStyleBackColor = false;
			this.expandButton.Click += new System.EventHandler(this.expandButton_Click);
			//
			// remarksUserLabel
			//
			this.remarksUserLabel.AutoSize = true;
			this.remarksUserLabel.Location = new System.Drawing.Point(68, 83);
			this.remarksUserLabel.Name = "remarksUserLabel";
			this.remarksUserLabel.Size = new System.Drawing.Size(29, 13);
			this.remarksUserLabel.TabIndex = 188;
			this.remarksUserLabel.Text = "User";
			//
			// historyRemarksButton
			//
			this.historyRemarksButton.ForeColor = System.Drawing.Color.Black;
			this.historyRemarksButton.Location = new System.Drawing.Point(277, 183);
			this.historyRemarksButton.Name = "historyRemarksButton";
			this.historyRemarksButton.Size = new System.Drawing.Size(85, 25);
			this.historyRemarksButton.TabIndex = 187;
			this.historyRemarksButton.Text = "History ";
			this.historyRemarksButton.UseVisualStyleBackColor = true;
			this.historyRemarksButton.Click += new System.EventHandler(this.historyRemarksButton_Click);
			//
			// newRemarksButton
			//
			this.newRemarksButton.ForeColor = System.Drawing.Color.Black;
			this.newRemarksButton.Location = new System.Drawing.Point(186, 183);
			this.newRemarksButton.Name = "newRemarksButton";
			this.newRemarksButton.Size = new System.Drawing.Size(85, 25);
			this.newRemarksButton.TabIndex = 186;
			this.newRemarksButton.Text = "New";
			this.newRemarksButton.UseVisualStyleBackColor = true;
			this.newRemarksButton.Click += new System.EventHandler(this.newRemarksButton_Click);
			//
			// remarksSaveButton
			//
			this.remarksSaveButton.Anchor = (System.Windows.Forms.AnchorStyles.Top);
			this.remarksSaveButton.ForeColor = System.Drawing.Color.Black;
			this.remarksSaveButton.Location = new System.Drawing.Point(97, 183);
			this.remarksSaveButton.Name = "remarksSaveButton";
			this.remarksSaveButton.Size = new System.Drawing.Size(85, 25);
			this.remarksSaveButton.TabIndex = 185;
			this.remarksSaveButton.Text = "Save";
			this.remarksSaveButton.UseVisualStyleBackColor = true;
			this.remarksSaveButton.Click += new System.EventHandler(this.remarksSaveButton_Click);
			//
			// labelTimeDate
			//
			this.labelTimeDate.AutoSize = true;
			this.labelTimeDate.Location = new System.Drawing.Point(109, 83);
			this.labelTimeDate.Name = "labelTimeDate";
			this.labelTimeDate.Size = new System.Drawing.Size(53, 13);
			this.labelTimeDate.TabIndex = 184;
			this.labelTimeDate.Text = "DateTime";
			//
			// DisallowUpgradeCheckBox
			//
			this.DisallowUpgradeCheckBox.Anchor =  (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.DisallowUpgradeCheckBox.AutoSize = true;
			this.DisallowUpgradeCheckBox.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.DisallowUpgradeCheckBox.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.DisallowUpgradeCheckBox.Location = new System.Drawing.Point(905, 188);
			this.DisallowUpgradeCheckBox.Name = "DisallowUpgradeCheckBox";
			this.DisallowUpgradeCheckBox.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
			this.DisallowUpgradeCheckBox.Size = new System.Drawing.Size(109, 17);
			this.DisallowUpgradeCheckBox.TabIndex = 180;
			this.DisallowUpgradeCheckBox.Text = "Disallow Upgrade";
			this.DisallowUpgradeCheckBox.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.DisallowUpgradeCheckBox.UseVisualStyleBackColor = true;
			//
			// label6
			//
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(764, 645);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(98, 13);
			this.label6.TabIndex = 178;
			this.label6.Text = "Invoice frequency :";
			//
			// CompanyGroupComboBox
			//
			this.CompanyGroupComboBox.FormattingEnabled = true;
			this.CompanyGroupComboBox.Location = new System.Drawing.Point(283, 30);
			this.CompanyGroupComboBox.Name = "CompanyGroupComboBox";
			this.CompanyGroupComboBox.Size = new System.Drawing.Size(137, 21);
			this.CompanyGroupComboBox.TabIndex = 177;
			//
			// label5
			//
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(243, 33);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(36, 13);
			this.label5.TabIndex = 176;
			this.label5.Text = "Group";
			//
			// groupBoxContacts
			//
			this.groupBoxContacts.Anchor =  (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.groupBoxContacts.Controls.Add(this.eventButton);
			this.groupBoxContacts.Controls.Add(this.ContactsDataGridView);
			this.groupBoxContacts.Controls.Add(this.EmailContactButton);
			this.groupBoxContacts.Font =
				new Font(
					"Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.groupBoxContacts.ForeColor = System.Drawing.Color.White;
			this.groupBoxContacts.Location = new System.Drawing.Point(4, 206);
			this.groupBoxContacts.Name = "groupBoxContacts";
			this.groupBoxContacts.Size = new System.Drawing.Size(1015, 108);
			this.groupBoxContacts.TabIndex = 16;
			this.groupBoxContacts.TabStop = false;
			this.groupBoxContacts.Text = "Contacts";
			//
			// eventButton
			//
			this.eventButton.Anchor = (System.Windows.Forms.AnchorStyles.Top  | System.Windows.Forms.AnchorStyles.Right);
			this.eventButton.ForeColor = System.Drawing.Color.Black;
			this.eventButton.Location = new System.Drawing.Point(956, 59);
			this.eventButton.Name = "eventButton";
			this.eventButton.Size = new System.Drawing.Size(55, 38);
			this.eventButton.TabIndex = 172;
			this.eventButton.Text = "Add Event";
			this.eventButton.UseVisualStyleBackColor = true;
			this.eventButton.Click += new System.EventHandler(this.eventButton_Click);
			//
			// ContactsDataGridView
			//
			this.ContactsDataGridView.Anchor =  (System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.ContactsDataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.ContactsDataGridView.Location = new System.Drawing.Point(3, 19);
			this.ContactsDataGridView.Name = "ContactsDataGridView";
			this.ContactsDataGridView.Size = new System.Drawing.Size(951, 83);
			this.ContactsDataGridView.TabIndex = 141;
			//
			// EmailContactButton
			//
			this.EmailContactButton.Anchor = (System.Windows.Forms.AnchorStyles.Top  | System.Windows.Forms.AnchorStyles.Right);
			this.EmailContactButton.ForeColor = System.Drawing.Color.Black;
			this.EmailContactButton.Location = new System.Drawing.Point(956, 28);
			this.EmailContactButton.Name = "EmailContactButton";
			this.EmailContactButton.Size = new System.Drawing.Size(55, 25);
			this.EmailContactButton.TabIndex = 171;
			this.EmailContactButton.Text = "Email";
			this.EmailContactButton.UseVisualStyleBackColor = true;
			this.EmailContactButton.Click += new System.EventHandler(this.EmailContactButton_Click);
			//
			// label2
			//
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(693, 34);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(65, 13);
			this.label2.TabIndex = 168;
			this.label2.Text = "Created By :";
			//
			// ProductsListView
			//
			this.ProductsListView.CheckBoxes = true;
			this.ProductsListView.Columns.AddRange(new ColumnHeader[] { this.Code, this.Description });
			this.ProductsListView.GridLines = true;
			this.ProductsListView.HeaderStyle = ColumnHeaderStyle.Nonclickable;
			this.ProductsListView.HideSelection = false;
			this.ProductsListView.Location = new System.Drawing.Point(7, 380);
			this.ProductsListView.Name = "ProductsListView";
			this.ProductsListView.Size = new System.Drawing.Size(335, 260);
			this.ProductsListView.TabIndex = 160;
			this.ProductsListView.UseCompatibleStateImageBehavior = false;
			this.ProductsListView.View = View.Details;
			this.ProductsListView.ItemCheck += new ItemCheckEventHandler(this.ProductsListView_ItemCheck);
			//
			// Code
			//
			this.Code.Text = "Code";
			this.Code.Width = 85;
			//
			// Description
			//
			this.Description.Text = "Description";
			this.Description.Width = 300;
			//
			// CurrencytextBox
			//
			this.CurrencytextBox.Font =
				new Font(
					"Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.CurrencytextBox.ForeColor = System.Drawing.SystemColors.ControlText;
			this.CurrencytextBox.Location = new System.Drawing.Point(726, 614);
			this.CurrencytextBox.MaxLength = 5;
			this.CurrencytextBox.Name = "CurrencytextBox";
			this.CurrencytextBox.Size = new System.Drawing.Size(32, 20);
			this.CurrencytextBox.TabIndex = 165;
			//
			// label1
			//
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(670, 618);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(52, 13);
			this.label1.TabIndex = 166;
			this.label1.Text = "Currency:";
			//
			// groupBoxProducts
			//
			this.groupBoxProducts.Controls.Add(this.DemoDateTimePicker);
			this.groupBoxProducts.Controls.Add(this.DEMOcheckBox);
			this.groupBoxProducts.Controls.Add(this.checkBoxIsDebug);
			this.groupBoxProducts.Controls.Add(this.buttonRemoveVenue);
			this.groupBoxProducts.Controls.Add(this.buttonUploadLite);
			this.groupBoxProducts.Font =
				new Font(
					"Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.groupBoxProducts.ForeColor = System.Drawing.Color.White;
			this.groupBoxProducts.Location = new System.Drawing.Point(2, 314);
			this.groupBoxProducts.Name = "groupBoxProducts";
			this.groupBoxProducts.Size = new System.Drawing.Size(346, 334);
			this.groupBoxProducts.TabIndex = 136;
			this.groupBoxProducts.TabStop = false;
			this.groupBoxProducts.Tag = "19";
			this.groupBoxProducts.Text = "Products";
			//
			// DemoDateTimePicker
			//
			this.DemoDateTimePicker.CustomFormat = "dd/MM/yyyy";
			this.DemoDateTimePicker.Enabled = false;
			this.DemoDateTimePicker.Format = DateTimePickerFormat.Custom;
			this.DemoDateTimePicker.Location = new System.Drawing.Point(16, 27);
			this.DemoDateTimePicker.Name = "DemoDateTimePicker";
			this.DemoDateTimePicker.Size = new System.Drawing.Size(96, 20);
			this.DemoDateTimePicker.TabIndex = 170;
			//
			// DEMOcheckBox
			//
			this.DEMOcheckBox.Enabled = false;
			this.DEMOcheckBox.Font =
				new Font(
					"Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.DEMOcheckBox.Location = new System.Drawing.Point(133, 36);
			this.DEMOcheckBox.Name = "DEMOcheckBox";
			this.DEMOcheckBox.Size = new System.Drawing.Size(54, 20);
			this.DEMOcheckBox.TabIndex = 168;
			this.DEMOcheckBox.Text = "Demo";
			this.DEMOcheckBox.UseVisualStyleBackColor = true;
			this.DEMOcheckBox.CheckedChanged += new System.EventHandler(this.DEMOcheckBox_CheckedChanged);
			//
			// checkBoxIsDebug
			//
			this.checkBoxIsDebug.AutoSize = true;
			this.checkBoxIsDebug.Font =
				new Font(
					"Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.checkBoxIsDebug.Location = new System.Drawing.Point(133, 16);
			this.checkBoxIsDebug.Name = "checkBoxIsDebug";
			this.checkBoxIsDebug.Size = new System.Drawing.Size(58, 17);
			this.checkBoxIsDebug.TabIndex = 167;
			this.checkBoxIsDebug.Text = "Debug";
			this.checkBoxIsDebug.UseVisualStyleBackColor = true;
			this.checkBoxIsDebug.CheckedChanged += new System.EventHandler(this.checkBoxIsDebug_CheckedChanged);
			//
			// buttonRemoveVenue
			//
			this.buttonRemoveVenue.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.buttonRemoveVenue.Font =
				new Font(
					"Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.buttonRemoveVenue.ForeColor = System.Drawing.Color.Black;
			this.buttonRemoveVenue.ImeMode = ImeMode.NoControl;
			this.buttonRemoveVenue.Location = new System.Drawing.Point(215, 38);
			this.buttonRemoveVenue.Name = "buttonRemoveVenue";
			this.buttonRemoveVenue.Size = new System.Drawing.Size(125, 25);
			this.buttonRemoveVenue.TabIndex = 138;
			this.buttonRemoveVenue.Text = "Remove from Internet";
			this.buttonRemoveVenue.UseVisualStyleBackColor = true;
			this.buttonRemoveVenue.Click += new System.EventHandler(this.buttonRemoveVenue_Click_1);
			//
			// buttonUploadLite
			//
			this.buttonUploadLite.Font =
				new Font(
					"Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.buttonUploadLite.ForeColor = System.Drawing.Color.Black;
			this.buttonUploadLite.Location = new System.Drawing.Point(215, 11);
			this.buttonUploadLite.Name = "buttonUploadLite";
			this.buttonUploadLite.Size = new System.Drawing.Size(80, 25);
			this.buttonUploadLite.TabIndex = 57;
			this.buttonUploadLite.Text = "Upload Lite";
			this.buttonUploadLite.UseVisualStyleBackColor = true;
			this.buttonUploadLite.Click += new System.EventHandler(this.buttonUploadLite_Click);
			//
			// PaymentListView
			//
			this.PaymentListView.Columns.AddRange(new ColumnHeader[] { this.PaymentCode, this.PaymentDesc, this.EffectiveDate, this.Frequency, this.Amount, this.AppAllowedCount, this.AppActualCount });
			this.PaymentListView.FullRowSelect = true;
			this.PaymentListView.GridLines = true;
			this.PaymentListView.HeaderStyle = ColumnHeaderStyle.Nonclickable;
			this.PaymentListView.HideSelection = false;
			this.PaymentListView.Location = new System.Drawing.Point(669, 437);
			this.PaymentListView.MultiSelect = false;
			this.PaymentListView.Name = "PaymentListView";
			this.PaymentListView.Size = new System.Drawing.Size(310, 172);
			this.PaymentListView.TabIndex = 161;
			this.PaymentListView.UseCompatibleStateImageBehavior = false;
			this.PaymentListView.View = View.Details;
			this.PaymentListView.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.PaymentListView_MouseDoubleClick);
			//
			// PaymentCode
			//
			this.PaymentCode.Text = "Code";
			this.PaymentCode.Width = 45;
			//
			// PaymentDesc
			//
			this.PaymentDesc.Text = "Description";
			//
			// EffectiveDate
			//
			this.EffectiveDate.Text = "EffectiveDate";
			this.EffectiveDate.Width = 80;
			//
			// Frequency
			//
			this.Frequency.Text = "Freq";
			this.Frequency.Width = 55;
			//
			// Amount
			//
			this.Amount.Text = "Amount";
			//
			// AppAllowedCount
			//
			this.AppAllowedCount.Text = "Allowed App Count";
			//
			// AppActualCount
			//
			this.AppActualCount.Text = "Actual App Count";
			//
			// TotalTextBox
			//
			this.TotalTextBox.Location = new System.Drawing.Point(824, 614);
			this.TotalTextBox.Name = "TotalTextBox";
			this.TotalTextBox.ReadOnly = true;
			this.TotalTextBox.Size = new System.Drawing.Size(66, 20);
			this.TotalTextBox.TabIndex = 162;
			this.TotalTextBox.TextAlign = HorizontalAlignment.Right;
			//
			// textBoxSerial
			//
			this.textBoxSerial.BackColor = System.Drawing.Color.White;
			this.textBoxSerial.BorderStyle = BorderStyle.FixedSingle;
			this.textBoxSerial.Enabled = false;
			this.textBoxSerial.Location = new System.Drawing.Point(71, 57);
			this.textBoxSerial.Name = "textBoxSerial";
			this.textBoxSerial.Size = new System.Drawing.Size(301, 20);
			this.textBoxSerial.TabIndex = 154;
			//
			// textBoxPastelAccNumber
			//
			this.textBoxPastelAccNumber.Enabled = false;
			this.textBoxPastelAccNumber.Location = new System.Drawing.Point(534, 626);
			this.textBoxPastelAccNumber.Name = "textBoxPastelAccNumber";
			this.textBoxPastelAccNumber.Size = new System.Drawing.Size(120, 20);
			this.textBoxPastelAccNumber.TabIndex = 143;
			//
			// textBoxVCSTerminalID
			//
			this.textBoxVCSTerminalID.Enabled = false;
			this.textBoxVCSTerminalID.Location = new System.Drawing.Point(534, 605);
			this.textBoxVCSTerminalID.Name = "textBoxVCSTerminalID";
			this.textBoxVCSTerminalID.Size = new System.Drawing.Size(120, 20);
			this.textBoxVCSTerminalID.TabIndex = 141;
			//
			// textBoxTaxNumber
			//
			this.textBoxTaxNumber.Enabled = false;
			this.textBoxTaxNumber.Location = new System.Drawing.Point(534, 584);
			this.textBoxTaxNumber.Name = "textBoxTaxNumber";
			this.textBoxTaxNumber.Size = new System.Drawing.Size(120, 20);
			this.textBoxTaxNumber.TabIndex = 139;
			//
			// MessageTextBox
			//
			this.MessageTextBox.Anchor =  (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.MessageTextBox.Enabled = false;
			this.MessageTextBox.Location = new System.Drawing.Point(473, 161);
			this.MessageTextBox.Name = "MessageTextBox";
			this.MessageTextBox.Size = new System.Drawing.Size(337, 20);
			this.MessageTextBox.TabIndex = 18;
			//
			// ClientNameTextBox
			//
			this.ClientNameTextBox.BackColor = System.Drawing.Color.DodgerBlue;
			this.ClientNameTextBox.ForeColor = System.Drawing.Color.White;
			this.ClientNameTextBox.Location = new System.Drawing.Point(71, 5);
			this.ClientNameTextBox.Name = "ClientNameTextBox";
			this.ClientNameTextBox.Size = new System.Drawing.Size(243, 20);
			this.ClientNameTextBox.TabIndex = 1;
			//
			// LonoTextBox
			//
			this.LonoTextBox.Location = new System.Drawing.Point(71, 31);
			this.LonoTextBox.Name = "LonoTextBox";
			this.LonoTextBox.Size = new System.Drawing.Size(60, 20);
			this.LonoTextBox.TabIndex = 3;
			//
			// VersionTextBox
			//
			this.VersionTextBox.Location = new System.Drawing.Point(895, 163);
			this.VersionTextBox.Name = "VersionTextBox";
			this.VersionTextBox.ReadOnly = true;
			this.VersionTextBox.Size = new System.Drawing.Size(119, 20);
			this.VersionTextBox.TabIndex = 8;
			//
			// AllTicketsTextBox
			//
			this.AllTicketsTextBox.Anchor =  (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.AllTicketsTextBox.Location = new System.Drawing.Point(973, 138);
			this.AllTicketsTextBox.Name = "AllTicketsTextBox";
			this.AllTicketsTextBox.ReadOnly = true;
			this.AllTicketsTextBox.Size = new System.Drawing.Size(40, 20);
			this.AllTicketsTextBox.TabIndex = 15;
			this.AllTicketsTextBox.Text = "0";
			this.AllTicketsTextBox.TextAlign = HorizontalAlignment.Right;
			//
			// OpenTicketsTextBox
			//
			this.OpenTicketsTextBox.Anchor =  (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.OpenTicketsTextBox.Location = new System.Drawing.Point(973, 113);
			this.OpenTicketsTextBox.Name = "OpenTicketsTextBox";
			this.OpenTicketsTextBox.ReadOnly = true;
			this.OpenTicketsTextBox.Size = new System.Drawing.Size(40, 20);
			this.OpenTicketsTextBox.TabIndex = 14;
			this.OpenTicketsTextBox.Text = "0";
			this.OpenTicketsTextBox.TextAlign = HorizontalAlignment.Right;
			//
			// RoomsTextBox
			//
			this.RoomsTextBox.Anchor =  (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);

			this.RoomsTextBox.Location = new System.Drawing.Point(865, 113);
			this.RoomsTextBox.Name = "RoomsTextBox";
			this.RoomsTextBox.ReadOnly = true;
			this.RoomsTextBox.Size = new System.Drawing.Size(29, 20);
			this.RoomsTextBox.TabIndex = 13;
			this.RoomsTextBox.Text = "0";
			this.RoomsTextBox.TextAlign = HorizontalAlignment.Right;
			//
			// WebsiteTextBox
			//
			this.WebsiteTextBox.Anchor =  (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.WebsiteTextBox.Location = new System.Drawing.Point(789, 83);
			this.WebsiteTextBox.Name = "WebsiteTextBox";
			this.WebsiteTextBox.ReadOnly = true;
			this.WebsiteTextBox.Size = new System.Drawing.Size(227, 20);
			this.WebsiteTextBox.TabIndex = 12;
			//
			// TotalLabel
			//
			this.TotalLabel.AutoSize = true;
			this.TotalLabel.Font = new Font(
				"Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.TotalLabel.Location = new System.Drawing.Point(764, 615);
			this.TotalLabel.Name = "TotalLabel";
			this.TotalLabel.Size = new System.Drawing.Size(52, 16);
			this.TotalLabel.TabIndex = 163;
			this.TotalLabel.Text = "Total :";
			//
			// buttonDebitOrder
			//
			this.buttonDebitOrder.Anchor = (System.Windows.Forms.AnchorStyles.Top  | System.Windows.Forms.AnchorStyles.Left  | System.Windows.Forms.AnchorStyles.Right);
			this.buttonDebitOrder.ForeColor = System.Drawing.Color.Black;
			this.buttonDebitOrder.Location = new System.Drawing.Point(687, 109);
			this.buttonDebitOrder.Name = "buttonDebitOrder";
			this.buttonDebitOrder.Size = new System.Drawing.Size(123, 21);
			this.buttonDebitOrder.TabIndex = 159;
			this.buttonDebitOrder.Text = "Debit Order";
			this.buttonDebitOrder.UseVisualStyleBackColor = true;
			this.buttonDebitOrder.Click += new System.EventHandler(this.buttonDebitOrder_Click);
			//
			// buttonBanking
			//
			this.buttonBanking.Anchor = (System.Windows.Forms.AnchorStyles.Top  | System.Windows.Forms.AnchorStyles.Left  | System.Windows.Forms.AnchorStyles.Right);
			this.buttonBanking.ForeColor = System.Drawing.Color.Black;
			this.buttonBanking.Location = new System.Drawing.Point(688, 136);
			this.buttonBanking.Name = "buttonBanking";
			this.buttonBanking.Size = new System.Drawing.Size(123, 21);
			this.buttonBanking.TabIndex = 158;
			this.buttonBanking.Text = "eCommerce";
			this.buttonBanking.UseVisualStyleBackColor = true;
			this.buttonBanking.Click += new System.EventHandler(this.buttonBanking_Click);
			//
			// buttonSaveAcc
			//
			this.buttonSaveAcc.ForeColor = System.Drawing.Color.Black;
			this.buttonSaveAcc.Location = new System.Drawing.Point(903, 611);
			this.buttonSaveAcc.Name = "buttonSaveAcc";
			this.buttonSaveAcc.Size = new System.Drawing.Size(77, 25);
			this.buttonSaveAcc.TabIndex = 157;
			this.buttonSaveAcc.Text = "Accounting";
			this.buttonSaveAcc.UseVisualStyleBackColor = false;
			this.buttonSaveAcc.Click += new System.EventHandler(this.buttonSaveAcc_Click);
			//
			// buttonSave
			//
			this.buttonSave.ForeColor = System.Drawing.Color.Black;
			this.buttonSave.Location = new System.Drawing.Point(757, 668);
			this.buttonSave.Name = "buttonSave";
			this.buttonSave.Size = new System.Drawing.Size(80, 25);
			this.buttonSave.TabIndex = 156;
			this.buttonSave.Text = "Save";
			this.buttonSave.UseVisualStyleBackColor = true;
			this.buttonSave.Click += new System.EventHandler(this.buttonSave_Click);
			//
			// buttonCopySerial
			//
			this.buttonCopySerial.ForeColor = System.Drawing.Color.Black;
			this.buttonCopySerial.Location = new System.Drawing.Point(378, 55);
			this.buttonCopySerial.Name = "buttonCopySerial";
			this.buttonCopySerial.Size = new System.Drawing.Size(42, 23);
			this.buttonCopySerial.TabIndex = 155;
			this.buttonCopySerial.Text = "Copy";
			this.buttonCopySerial.UseVisualStyleBackColor = true;
			this.buttonCopySerial.MouseUp += new System.Windows.Forms.MouseEventHandler(this.buttonCopySerial_MouseUp);
			//
			// labelSerial
			//
			this.labelSerial.AutoSize = true;
			this.labelSerial.Location = new System.Drawing.Point(1, 58);
			this.labelSerial.Name = "labelSerial";
			this.labelSerial.Size = new System.Drawing.Size(56, 13);
			this.labelSerial.TabIndex = 153;
			this.labelSerial.Text = "Serial No :";
			//
			// labelIndustry
			//
			this.labelIndustry.Anchor = (System.Windows.Forms.AnchorStyles.Top);
			this.labelIndustry.AutoSize = true;
			this.labelIndustry.Font =
				new Font(
					"Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelIndustry.Location = new System.Drawing.Point(418, 112);
			this.labelIndustry.Name = "labelIndustry";
			this.labelIndustry.Size = new System.Drawing.Size(50, 13);
			this.labelIndustry.TabIndex = 151;
			this.labelIndustry.Text = "Industry :";
			//
			// comboBoxIndustry
			//
			this.comboBoxIndustry.Anchor =  (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.comboBoxIndustry.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboBoxIndustry.Font =
				new Font(
					"Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.comboBoxIndustry.FormattingEnabled = true;
			this.comboBoxIndustry.Items.AddRange(
				new object[] {
					"0530 Oil & Gas Producers", "0570 Oil Equipment, Services & Distribution", "0580 Alternative Energy",
					"1350 Chemicals", "1730 Forestry & Paper", "1750 Industrial Metals & Mining", "1770 Mining",
					"2350 Construction & Materials", "2710 Aerospace & Defense", "2720 General Industrials",
					"2730 Electronic & Electrical Equipment", "2750 Industrial Engineering", "2770 Industrial Transportation",
					"2790 Support Services", "3350 Automobiles & Parts", "3530 Beverages", "3570 Food Producers",
					"3720 Household Goods & Home Construction", "3740 Leisure Goods", "3760 Personal Goods", "3780 Tobacco",
					"4530 Health Care Equipment & Services", "4570 Pharmaceuticals & Biotechnology", "5330 Food & Drug Retailers",
					"5370 General Retailers", "5550 Media", "5750 Travel & Leisure", "6530 Fixed Line Telecommunications",
					"6570 Mobile Telecommunications", "7530 Electricity", "7570 Gas, Water & Multiutilities", "8350 Banks",
					"8530 Nonlife Insurance", "8570 Life Insurance", "8630 Real Estate Investment & Services",
					"8670 Real Estate Investment Trusts", "8770 Financial Services", "8980 Equity Investment Instruments",
					"8990 Nonequity Investment Instruments", "9530 Software & Computer Services", "9570 Technology Hardware & Equipment"
				});
			this.comboBoxIndustry.Location = new System.Drawing.Point(469, 109);
			this.comboBoxIndustry.Name = "comboBoxIndustry";
			this.comboBoxIndustry.Size = new System.Drawing.Size(216, 21);
			this.comboBoxIndustry.TabIndex = 152;
			//
			// labelPastelAccNumber
			//
			this.labelPastelAccNumber.AutoSize = true;
			this.labelPastelAccNumber.Location = new System.Drawing.Point(460, 634);
			this.labelPastelAccNumber.Name = "labelPastelAccNumber";
			this.labelPastelAccNumber.Size = new System.Drawing.Size(68, 13);
			this.labelPastelAccNumber.TabIndex = 144;
			this.labelPastelAccNumber.Text = "Pastel Acc #";
			//
			// labelVCSTerminalID
			//
			this.labelVCSTerminalID.AutoSize = true;
			this.labelVCSTerminalID.Location = new System.Drawing.Point(470, 608);
			this.labelVCSTerminalID.Name = "labelVCSTerminalID";
			this.labelVCSTerminalID.Size = new System.Drawing.Size(58, 13);
			this.labelVCSTerminalID.TabIndex = 142;
			this.labelVCSTerminalID.Text = "VCS Ref #";
			//
			// labelTaxNumber
			//
			this.labelTaxNumber.AutoSize = true;
			this.labelTaxNumber.Location = new System.Drawing.Point(493, 587);
			this.labelTaxNumber.Name = "labelTaxNumber";
			this.labelTaxNumber.Size = new System.Drawing.Size(35, 13);
			this.labelTaxNumber.TabIndex = 140;
			this.labelTaxNumber.Text = "Tax #";
			//
			// labelClientName
			//
			this.labelClientName.AutoSize = true;
			this.labelClientName.Location = new System.Drawing.Point(1, 8);
			this.labelClientName.Name = "labelClientName";
			this.labelClientName.Size = new System.Drawing.Size(70, 13);
			this.labelClientName.TabIndex = 1;
			this.labelClientName.Text = "Client Name :";
			//
			// groupBoxAgent
			//
			this.groupBoxAgent.Controls.Add(this.agentstatusdateBox);
			this.groupBoxAgent.Controls.Add(this.label7);
			this.groupBoxAgent.Controls.Add(this.notesButton);
			this.groupBoxAgent.Controls.Add(this.agentstatusBox);
			this.groupBoxAgent.Controls.Add(this.agentstatusLabel);
			this.groupBoxAgent.Controls.Add(this.EmailButton);
			this.groupBoxAgent.Controls.Add(this.EmailLabel);
			this.groupBoxAgent.Controls.Add(this.SuppPersonEmailTextBox);
			this.groupBoxAgent.Controls.Add(this.SuppAreaNameComboBox);
			this.groupBoxAgent.Controls.Add(this.labelAgentArea);
			this.groupBoxAgent.Controls.Add(this.SuppPersonNameComboBox);
			this.groupBoxAgent.Controls.Add(this.labelAgentName);
			this.groupBoxAgent.Controls.Add(this.labelAgentTel);
			this.groupBoxAgent.Controls.Add(this.SuppPersonTelTextBox);
			this.groupBoxAgent.Controls.Add(this.notesBox);
			this.groupBoxAgent.Font =
				new Font(
					"Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.groupBoxAgent.ForeColor = System.Drawing.Color.White;
			this.groupBoxAgent.Location = new System.Drawing.Point(669, 314);
			this.groupBoxAgent.Name = "groupBoxAgent";
			this.groupBoxAgent.Size = new System.Drawing.Size(312, 117);
			this.groupBoxAgent.TabIndex = 52;
			this.groupBoxAgent.TabStop = false;
			this.groupBoxAgent.Tag = "20";
			this.groupBoxAgent.Text = "Responsible Agent";
			//
			// agentstatusdateBox
			//
			this.agentstatusdateBox.Font =
				new Font(
					"Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.agentstatusdateBox.Location = new System.Drawing.Point(224, 68);
			this.agentstatusdateBox.Name = "agentstatusdateBox";
			this.agentstatusdateBox.ReadOnly = true;
			this.agentstatusdateBox.Size = new System.Drawing.Size(82, 20);
			this.agentstatusdateBox.TabIndex = 191;
			this.agentstatusdateBox.Tag = "3";
			this.agentstatusdateBox.TextAlign = HorizontalAlignment.Center;
			//
			// label7
			//
			this.label7.AutoSize = true;
			this.label7.Font =
				new Font(
					"Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label7.Location = new System.Drawing.Point(227, 52);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(74, 13);
			this.label7.TabIndex = 190;
			this.label7.Text = "Last Updated:";
			//
			// notesButton
			//
			this.notesButton.Font =
				new Font(
					"Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.notesButton.ForeColor = System.Drawing.Color.Black;
			this.notesButton.Location = new System.Drawing.Point(239, 92);
			this.notesButton.Name = "notesButton";
			this.notesButton.Size = new System.Drawing.Size(51, 19);
			this.notesButton.TabIndex = 76;
			this.notesButton.Text = "Notes";
			this.notesButton.UseVisualStyleBackColor = true;
			this.notesButton.Click += new System.EventHandler(this.notesButton_Click);
			//
			// agentstatusBox
			//
			this.agentstatusBox.Font =
				new Font(
					"Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.agentstatusBox.Location = new System.Drawing.Point(224, 28);
			this.agentstatusBox.Name = "agentstatusBox";
			this.agentstatusBox.ReadOnly = true;
			this.agentstatusBox.Size = new System.Drawing.Size(82, 20);
			this.agentstatusBox.TabIndex = 75;
			this.agentstatusBox.Tag = "3";
			this.agentstatusBox.TextAlign = HorizontalAlignment.Center;
			//
			// agentstatusLabel
			//
			this.agentstatusLabel.AutoSize = true;
			this.agentstatusLabel.Font =
				new Font(
					"Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.agentstatusLabel.Location = new System.Drawing.Point(231, 13);
			this.agentstatusLabel.Name = "agentstatusLabel";
			this.agentstatusLabel.Size = new System.Drawing.Size(68, 13);
			this.agentstatusLabel.TabIndex = 74;
			this.agentstatusLabel.Text = "Agent Status";
			//
			// EmailButton
			//
			this.EmailButton.Font =
				new Font(
					"Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.EmailButton.ForeColor = System.Drawing.Color.Black;
			this.EmailButton.Location = new System.Drawing.Point(174, 83);
			this.EmailButton.Name = "EmailButton";
			this.EmailButton.Size = new System.Drawing.Size(41, 25);
			this.EmailButton.TabIndex = 73;
			this.EmailButton.Text = "Email";
			this.EmailButton.UseVisualStyleBackColor = true;
			this.EmailButton.Click += new System.EventHandler(this.EmailButton_Click);
			//
			// EmailLabel
			//
			this.EmailLabel.AutoSize = true;
			this.EmailLabel.BackColor = System.Drawing.Color.Transparent;
			this.EmailLabel.Font =
				new Font(
					"Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.EmailLabel.Location = new System.Drawing.Point(7, 88);
			this.EmailLabel.Name = "EmailLabel";
			this.EmailLabel.Size = new System.Drawing.Size(38, 13);
			this.EmailLabel.TabIndex = 72;
			this.EmailLabel.Text = "Email :";
			//
			// SuppPersonEmailTextBox
			//
			this.SuppPersonEmailTextBox.Font =
				new Font(
					"Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.SuppPersonEmailTextBox.Location = new System.Drawing.Point(46, 85);
			this.SuppPersonEmailTextBox.Name = "SuppPersonEmailTextBox";
			this.SuppPersonEmailTextBox.ReadOnly = true;
			this.SuppPersonEmailTextBox.Size = new System.Drawing.Size(124, 20);
			this.SuppPersonEmailTextBox.TabIndex = 71;
			this.SuppPersonEmailTextBox.Tag = "3";
			//
			// SuppAreaNameComboBox
			//
			this.SuppAreaNameComboBox.BackColor = System.Drawing.Color.LightBlue;
			this.SuppAreaNameComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			this.SuppAreaNameComboBox.Font =
				new Font(
					"Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.SuppAreaNameComboBox.FormattingEnabled = true;
			this.SuppAreaNameComboBox.Location = new System.Drawing.Point(46, 15);
			this.SuppAreaNameComboBox.Name = "SuppAreaNameComboBox";
			this.SuppAreaNameComboBox.Size = new System.Drawing.Size(168, 21);
			this.SuppAreaNameComboBox.TabIndex = 52;
			this.SuppAreaNameComboBox.Tag = "1";
			this.SuppAreaNameComboBox.SelectedIndexChanged += new System.EventHandler(this.SuppAreaNameComboBox_SelectedIndexChanged);
			this.SuppAreaNameComboBox.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.SuppAreaNameComboBox_MouseWheel);
			//
			// labelAgentArea
			//
			this.labelAgentArea.AutoSize = true;
			this.labelAgentArea.BackColor = System.Drawing.Color.Transparent;
			this.labelAgentArea.Font =
				new Font(
					"Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelAgentArea.Location = new System.Drawing.Point(6, 18);
			this.labelAgentArea.Name = "labelAgentArea";
			this.labelAgentArea.Size = new System.Drawing.Size(35, 13);
			this.labelAgentArea.TabIndex = 70;
			this.labelAgentArea.Text = "Area :";
			//
			// SuppPersonNameComboBox
			//
			this.SuppPersonNameComboBox.BackColor = System.Drawing.Color.LightBlue;
			this.SuppPersonNameComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			this.SuppPersonNameComboBox.Font =
				new Font(
					"Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.SuppPersonNameComboBox.FormattingEnabled = true;
			this.SuppPersonNameComboBox.Location = new System.Drawing.Point(46, 38);
			this.SuppPersonNameComboBox.Name = "SuppPersonNameComboBox";
			this.SuppPersonNameComboBox.Size = new System.Drawing.Size(168, 21);
			this.SuppPersonNameComboBox.TabIndex = 53;
			this.SuppPersonNameComboBox.Tag = "2";
			this.SuppPersonNameComboBox.DropDownClosed += new System.EventHandler(this.SuppPersonNameComboBox_DropDownClosed);
			this.SuppPersonNameComboBox.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.SuppPersonNameComboBox_MouseWheel);
			//
			// labelAgentName
			//
			this.labelAgentName.AutoSize = true;
			this.labelAgentName.BackColor = System.Drawing.Color.Transparent;
			this.labelAgentName.Font =
				new Font(
					"Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelAgentName.Location = new System.Drawing.Point(6, 38);
			this.labelAgentName.Name = "labelAgentName";
			this.labelAgentName.Size = new System.Drawing.Size(41, 13);
			this.labelAgentName.TabIndex = 65;
			this.labelAgentName.Text = "Name :";
			//
			// labelAgentTel
			//
			this.labelAgentTel.AutoSize = true;
			this.labelAgentTel.BackColor = System.Drawing.Color.Transparent;
			this.labelAgentTel.Font =
				new Font(
					"Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelAgentTel.Location = new System.Drawing.Point(9, 63);
			this.labelAgentTel.Name = "labelAgentTel";
			this.labelAgentTel.Size = new System.Drawing.Size(28, 13);
			this.labelAgentTel.TabIndex = 68;
			this.labelAgentTel.Text = "Tel :";
			//
			// SuppPersonTelTextBox
			//
			this.SuppPersonTelTextBox.Font =
				new Font(
					"Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.SuppPersonTelTextBox.Location = new System.Drawing.Point(46, 63);
			this.SuppPersonTelTextBox.Name = "SuppPersonTelTextBox";
			this.SuppPersonTelTextBox.ReadOnly = true;
			this.SuppPersonTelTextBox.Size = new System.Drawing.Size(168, 20);
			this.SuppPersonTelTextBox.TabIndex = 54;
			this.SuppPersonTelTextBox.Tag = "3";
			//
			// notesBox
			//
			this.notesBox.Font =
				new Font(
					"Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.notesBox.Location = new System.Drawing.Point(4, 15);
			this.notesBox.Name = "notesBox";
			this.notesBox.ReadOnly = true;
			this.notesBox.ScrollBars = RichTextBoxScrollBars.Vertical;
			this.notesBox.Size = new System.Drawing.Size(214, 96);
			this.notesBox.TabIndex = 189;
			this.notesBox.Text = "";
			this.notesBox.Visible = false;
			this.notesBox.MouseLeave += new System.EventHandler(this.notesBox_MouseLeave);
			//
			// groupBoxPhysicalAddress
			//
			this.groupBoxPhysicalAddress.Controls.Add(this.PhysicalAddress);
			this.groupBoxPhysicalAddress.Font =
				new Font(
					"Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.groupBoxPhysicalAddress.ForeColor = System.Drawing.Color.White;
			this.groupBoxPhysicalAddress.Location = new System.Drawing.Point(363, 314);
			this.groupBoxPhysicalAddress.Name = "groupBoxPhysicalAddress";
			this.groupBoxPhysicalAddress.Size = new System.Drawing.Size(294, 129);
			this.groupBoxPhysicalAddress.TabIndex = 22;
			this.groupBoxPhysicalAddress.TabStop = false;
			this.groupBoxPhysicalAddress.Text = "Physical Address";
			//
			// PhysicalAddress
			//
			this.PhysicalAddress.Anchor =  (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.PhysicalAddress.Font =
				new Font(
					"Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.PhysicalAddress.Location = new System.Drawing.Point(6, 19);
			this.PhysicalAddress.MaximumSize = new System.Drawing.Size(283, 122);
			this.PhysicalAddress.MinimumSize = new System.Drawing.Size(283, 100);
			this.PhysicalAddress.Name = "PhysicalAddress";
			this.PhysicalAddress.Size = new System.Drawing.Size(283, 100);
			this.PhysicalAddress.TabIndex = 2;
			//
			// groupBoxPostalAddress
			//
			this.groupBoxPostalAddress.Controls.Add(this.PostalAddress);
			this.groupBoxPostalAddress.Font =
				new Font(
					"Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.groupBoxPostalAddress.ForeColor = System.Drawing.Color.White;
			this.groupBoxPostalAddress.Location = new System.Drawing.Point(363, 449);
			this.groupBoxPostalAddress.Name = "groupBoxPostalAddress";
			this.groupBoxPostalAddress.Size = new System.Drawing.Size(294, 129);
			this.groupBoxPostalAddress.TabIndex = 23;
			this.groupBoxPostalAddress.TabStop = false;
			this.groupBoxPostalAddress.Text = "Invoice Address";
			this.groupBoxPostalAddress.UseCompatibleTextRendering = true;
			//
			// PostalAddress
			//
			this.PostalAddress.Anchor =  (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.PostalAddress.Font =
				new Font(
					"Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.PostalAddress.Location = new System.Drawing.Point(6, 13);
			this.PostalAddress.MaximumSize = new System.Drawing.Size(283, 122);
			this.PostalAddress.MinimumSize = new System.Drawing.Size(283, 100);
			this.PostalAddress.Name = "PostalAddress";
			this.PostalAddress.Size = new System.Drawing.Size(283, 100);
			this.PostalAddress.TabIndex = 2;
			//
			// SMSDateTimePicker
			//
			this.SMSDateTimePicker.Checked = false;
			this.SMSDateTimePicker.CustomFormat = " MMMM yyyy";
			this.SMSDateTimePicker.Format = DateTimePickerFormat.Custom;
			this.SMSDateTimePicker.Location = new System.Drawing.Point(448, 650);
			this.SMSDateTimePicker.Name = "SMSDateTimePicker";
			this.SMSDateTimePicker.Size = new System.Drawing.Size(120, 20);
			this.SMSDateTimePicker.TabIndex = 27;
			//
			// labelDateJoined
			//
			this.labelDateJoined.Anchor = (System.Windows.Forms.AnchorStyles.Top  | System.Windows.Forms.AnchorStyles.Right);

			this.labelDateJoined.AutoSize = true;
			this.labelDateJoined.Location = new System.Drawing.Point(644, 9);
			this.labelDateJoined.Name = "labelDateJoined";
			this.labelDateJoined.Size = new System.Drawing.Size(44, 13);
			this.labelDateJoined.TabIndex = 12;
			this.labelDateJoined.Text = "Joined :";
			//
			// SMSReportButton
			//
			this.SMSReportButton.ForeColor = System.Drawing.Color.Black;
			this.SMSReportButton.Location = new System.Drawing.Point(572, 650);
			this.SMSReportButton.Name = "SMSReportButton";
			this.SMSReportButton.Size = new System.Drawing.Size(80, 20);
			this.SMSReportButton.TabIndex = 28;
			this.SMSReportButton.Text = "SMS Report";
			this.SMSReportButton.UseVisualStyleBackColor = true;
			this.SMSReportButton.Click += new System.EventHandler(this.SMSReportButton_Click);
			//
			// CloseButton
			//
			this.CloseButton.AccessibleRole = System.Windows.Forms.AccessibleRole.PageTab;
			this.CloseButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.CloseButton.ForeColor = System.Drawing.Color.Black;
			this.CloseButton.Location = new System.Drawing.Point(929, 668);
			this.CloseButton.Name = "CloseButton";
			this.CloseButton.Size = new System.Drawing.Size(80, 25);
			this.CloseButton.TabIndex = 30;
			this.CloseButton.Text = "Close";
			this.CloseButton.UseVisualStyleBackColor = true;
			this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
			//
			// JoinedDateTimePicker
			//
			this.JoinedDateTimePicker.Anchor = (System.Windows.Forms.AnchorStyles.Top  | System.Windows.Forms.AnchorStyles.Right);
			this.JoinedDateTimePicker.Enabled = false;
			this.JoinedDateTimePicker.Location = new System.Drawing.Point(688, 6);
			this.JoinedDateTimePicker.Name = "JoinedDateTimePicker";
			this.JoinedDateTimePicker.Size = new System.Drawing.Size(135, 20);
			this.JoinedDateTimePicker.TabIndex = 9;
			//
			// DatabasesButton
			//
			this.DatabasesButton.ForeColor = System.Drawing.Color.Black;
			this.DatabasesButton.Location = new System.Drawing.Point(179, 651);
			this.DatabasesButton.Name = "DatabasesButton";
			this.DatabasesButton.Size = new System.Drawing.Size(80, 25);
			this.DatabasesButton.TabIndex = 26;
			this.DatabasesButton.Text = "Databases";
			this.DatabasesButton.UseVisualStyleBackColor = true;
			this.DatabasesButton.Click += new System.EventHandler(this.DatabasesButton_Click);
			//
			// LOButton
			//
			this.LOButton.ForeColor = System.Drawing.Color.Black;
			this.LOButton.Location = new System.Drawing.Point(137, 29);
			this.LOButton.Name = "LOButton";
			this.LOButton.Size = new System.Drawing.Size(36, 24);
			this.LOButton.TabIndex = 4;
			this.LOButton.Text = "LO";
			this.LOButton.UseVisualStyleBackColor = true;
			this.LOButton.Click += new System.EventHandler(this.LOButton_Click);
			//
			// AllTicketsButton
			//
			this.AllTicketsButton.ForeColor = System.Drawing.Color.Black;
			this.AllTicketsButton.Location = new System.Drawing.Point(93, 651);
			this.AllTicketsButton.Name = "AllTicketsButton";
			this.AllTicketsButton.Size = new System.Drawing.Size(80, 25);
			this.AllTicketsButton.TabIndex = 25;
			this.AllTicketsButton.Text = "Tickets";
			this.AllTicketsButton.UseVisualStyleBackColor = true;
			this.AllTicketsButton.Click += new System.EventHandler(this.AllTicketsButton_Click);
			//
			// OKCloseButton
			//
			this.OKCloseButton.ForeColor = System.Drawing.Color.Black;
			this.OKCloseButton.ImeMode = ImeMode.NoControl;
			this.OKCloseButton.Location = new System.Drawing.Point(843, 668);
			this.OKCloseButton.Name = "OKCloseButton";
			this.OKCloseButton.Size = new System.Drawing.Size(80, 25);
			this.OKCloseButton.TabIndex = 29;
			this.OKCloseButton.Text = "Save && Close";
			this.OKCloseButton.Click += new System.EventHandler(this.OKCloseButton_Click);
			//
			// labelLONum
			//
			this.labelLONum.AutoSize = true;
			this.labelLONum.Location = new System.Drawing.Point(1, 34);
			this.labelLONum.Name = "labelLONum";
			this.labelLONum.Size = new System.Drawing.Size(47, 13);
			this.labelLONum.TabIndex = 35;
			this.labelLONum.Text = "LOnum :";
			//
			// SerialButton
			//
			this.SerialButton.ForeColor = System.Drawing.Color.Black;
			this.SerialButton.Location = new System.Drawing.Point(320, 3);
			this.SerialButton.Name = "SerialButton";
			this.SerialButton.Size = new System.Drawing.Size(100, 22);
			this.SerialButton.TabIndex = 2;
			this.SerialButton.Text = "Generate Serial";
			this.SerialButton.UseVisualStyleBackColor = true;
			this.SerialButton.Click += new System.EventHandler(this.SerialButton_Click);
			//
			// labelAllTickets
			//
			this.labelAllTickets.Anchor = (System.Windows.Forms.AnchorStyles.Top  | System.Windows.Forms.AnchorStyles.Right);
			this.labelAllTickets.AutoSize = true;
			this.labelAllTickets.Location = new System.Drawing.Point(911, 141);
			this.labelAllTickets.Name = "labelAllTickets";
			this.labelAllTickets.Size = new System.Drawing.Size(62, 13);
			this.labelAllTickets.TabIndex = 76;
			this.labelAllTickets.Text = "All Tickets :";
			//
			// labelVersion
			//
			this.labelVersion.AutoSize = true;
			this.labelVersion.Location = new System.Drawing.Point(846, 166);
			this.labelVersion.Name = "labelVersion";
			this.labelVersion.Size = new System.Drawing.Size(48, 13);
			this.labelVersion.TabIndex = 37;
			this.labelVersion.Text = "Version :";
			//
			// labelOpenTickets
			//
			this.labelOpenTickets.Anchor = (System.Windows.Forms.AnchorStyles.Top  | System.Windows.Forms.AnchorStyles.Right);
			this.labelOpenTickets.AutoSize = true;
			this.labelOpenTickets.Location = new System.Drawing.Point(898, 116);
			this.labelOpenTickets.Name = "labelOpenTickets";
			this.labelOpenTickets.Size = new System.Drawing.Size(74, 13);
			this.labelOpenTickets.TabIndex = 75;
			this.labelOpenTickets.Text = "Open Tickets:";
			//
			// labelRooms
			//
			this.labelRooms.Anchor =  (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.labelRooms.AutoSize = true;
			this.labelRooms.Location = new System.Drawing.Point(816, 116);
			this.labelRooms.Name = "labelRooms";
			this.labelRooms.Size = new System.Drawing.Size(46, 13);
			this.labelRooms.TabIndex = 39;
			this.labelRooms.Text = "Rooms :";
			//
			// NewTicketButton
			//
			this.NewTicketButton.ForeColor = System.Drawing.Color.Black;
			this.NewTicketButton.Location = new System.Drawing.Point(7, 651);
			this.NewTicketButton.Name = "NewTicketButton";
			this.NewTicketButton.Size = new System.Drawing.Size(80, 25);
			this.NewTicketButton.TabIndex = 24;
			this.NewTicketButton.Text = "New Ticket";
			this.NewTicketButton.UseVisualStyleBackColor = true;
			this.NewTicketButton.Click += new System.EventHandler(this.NewTicketButton_Click);
			//
			// labelRemarks
			//
			this.labelRemarks.AutoSize = true;
			this.labelRemarks.Location = new System.Drawing.Point(8, 127);
			this.labelRemarks.Name = "labelRemarks";
			this.labelRemarks.Size = new System.Drawing.Size(55, 13);
			this.labelRemarks.TabIndex = 53;
			this.labelRemarks.Text = "Remarks :";
			//
			// labelStatus
			//
			this.labelStatus.Anchor = (System.Windows.Forms.AnchorStyles.Top);
			this.labelStatus.AutoSize = true;
			this.labelStatus.Location = new System.Drawing.Point(425, 139);
			this.labelStatus.Name = "labelStatus";
			this.labelStatus.Size = new System.Drawing.Size(43, 13);
			this.labelStatus.TabIndex = 54;
			this.labelStatus.Text = "Status :";
			//
			// labelMessage
			//
			this.labelMessage.AutoSize = true;
			this.labelMessage.Location = new System.Drawing.Point(413, 166);
			this.labelMessage.Name = "labelMessage";
			this.labelMessage.Size = new System.Drawing.Size(56, 13);
			this.labelMessage.TabIndex = 56;
			this.labelMessage.Text = "Message :";
			//
			// VenueStatusComboBox
			//
			this.VenueStatusComboBox.Anchor =  ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right));
			this.VenueStatusComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			this.VenueStatusComboBox.FormattingEnabled = true;
			this.VenueStatusComboBox.Location = new System.Drawing.Point(469, 136);
			this.VenueStatusComboBox.Name = "VenueStatusComboBox";
			this.VenueStatusComboBox.Size = new System.Drawing.Size(217, 21);
			this.VenueStatusComboBox.TabIndex = 17;
			this.VenueStatusComboBox.SelectedIndexChanged += new System.EventHandler(this.VenueStatusComboBox_SelectedIndexChanged);
			//
			// UpdatedGroupBox
			//
			this.UpdatedGroupBox.Anchor = (System.Windows.Forms.AnchorStyles.Top  | System.Windows.Forms.AnchorStyles.Right);
			this.UpdatedGroupBox.Controls.Add(this.UpdatedUserTextBox);
			this.UpdatedGroupBox.Controls.Add(this.label4);
			this.UpdatedGroupBox.Controls.Add(this.label3);
			this.UpdatedGroupBox.Controls.Add(this.ContactUpDatedTextBox);
			this.UpdatedGroupBox.Location = new System.Drawing.Point(430, 0);
			this.UpdatedGroupBox.Name = "UpdatedGroupBox";
			this.UpdatedGroupBox.Size = new System.Drawing.Size(213, 77);
			this.UpdatedGroupBox.TabIndex = 175;
			this.UpdatedGroupBox.TabStop = false;
			//
			// UpdatedUserTextBox
			//
			this.UpdatedUserTextBox.Anchor =  (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.UpdatedUserTextBox.Location = new System.Drawing.Point(91, 45);
			this.UpdatedUserTextBox.Name = "UpdatedUserTextBox";
			this.UpdatedUserTextBox.ReadOnly = true;
			this.UpdatedUserTextBox.Size = new System.Drawing.Size(116, 20);
			this.UpdatedUserTextBox.TabIndex = 173;
			//
			// label4
			//
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(20, 48);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(65, 13);
			this.label4.TabIndex = 174;
			this.label4.Text = "Updated by:";
			//
			// label3
			//
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(11, 18);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(74, 13);
			this.label3.TabIndex = 172;
			this.label3.Text = "Last Updated:";
			//
			// ContactUpDatedTextBox
			//
			this.ContactUpDatedTextBox.Anchor = (System.Windows.Forms.AnchorStyles.Top  | System.Windows.Forms.AnchorStyles.Left  | System.Windows.Forms.AnchorStyles.Right);
			this.ContactUpDatedTextBox.Location = new System.Drawing.Point(91, 15);
			this.ContactUpDatedTextBox.Name = "ContactUpDatedTextBox";
			this.ContactUpDatedTextBox.ReadOnly = true;
			this.ContactUpDatedTextBox.Size = new System.Drawing.Size(116, 20);
			this.ContactUpDatedTextBox.TabIndex = 171;
			//
			// LastBackLabel
			//
			this.LastBackLabel.Anchor = (System.Windows.Forms.AnchorStyles.Bottom  | System.Windows.Forms.AnchorStyles.Left);
			this.LastBackLabel.Location = new System.Drawing.Point(90, 649);
			this.LastBackLabel.Name = "LastBackLabel";
			this.LastBackLabel.Size = new System.Drawing.Size(98, 13);
			this.LastBackLabel.TabIndex = 182;
			this.LastBackLabel.Text = "Last Backup :";
			this.LastBackLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.LastBackLabel.MouseHover += new System.EventHandler(this.LastBKLabel_MouseHover);
			//
			// messagesButton
			//
			this.messagesButton.BackColor = System.Drawing.Color.Transparent;
			this.messagesButton.ForeColor = System.Drawing.Color.Black;
			this.messagesButton.Location = new System.Drawing.Point(363, 638);
			this.messagesButton.Name = "messagesButton";
			this.messagesButton.Size = new System.Drawing.Size(80, 25);
			this.messagesButton.TabIndex = 191;
			this.messagesButton.Text = "Actions";
			this.messagesButton.UseVisualStyleBackColor = false;
			this.messagesButton.Click += new System.EventHandler(this.messagesButton_Click);
			//
			// newleadsButton
			//
			this.newleadsButton.ForeColor = System.Drawing.Color.Black;
			this.newleadsButton.Location = new System.Drawing.Point(363, 611);
			this.newleadsButton.Name = "newleadsButton";
			this.newleadsButton.Size = new System.Drawing.Size(80, 25);
			this.newleadsButton.TabIndex = 192;
			this.newleadsButton.Text = "New Leads";
			this.newleadsButton.UseVisualStyleBackColor = true;
			this.newleadsButton.Click += new System.EventHandler(this.newleadsButton_Click);
			//
			// leadsButton
			//
			this.leadsButton.ForeColor = System.Drawing.Color.Black;
			this.leadsButton.Location = new System.Drawing.Point(363, 584);
			this.leadsButton.Name = "leadsButton";
			this.leadsButton.Size = new System.Drawing.Size(80, 25);
			this.leadsButton.TabIndex = 190;
			this.leadsButton.Text = "Leads";
			this.leadsButton.UseVisualStyleBackColor = true;
			this.leadsButton.Click += new System.EventHandler(this.LeadButton_Click);
			//
			// WebsiteButton
			//
			this.WebsiteButton.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.WebsiteButton.ForeColor = System.Drawing.Color.Black;
			this.WebsiteButton.Location = new System.Drawing.Point(700, 83);
			this.WebsiteButton.Name = "WebsiteButton";
			this.WebsiteButton.Size = new System.Drawing.Size(77, 20);
			this.WebsiteButton.TabIndex = 11;
			this.WebsiteButton.Text = "Website";
			this.WebsiteButton.UseVisualStyleBackColor = true;
			this.WebsiteButton.Click += new System.EventHandler(this.WebsiteButton_Click);
			//
			// tabControlClient
			//
			this.tabControlClient.Anchor =  (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.tabControlClient.Controls.Add(this.tabPageGeneral);
			this.tabControlClient.Location = new System.Drawing.Point(6, 12);
			this.tabControlClient.Name = "tabControlClient";
			this.tabControlClient.SelectedIndex = 0;
			this.tabControlClient.Size = new System.Drawing.Size(1035, 722);
			this.tabControlClient.TabIndex = 137;
			//
			// ClientForm
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.CancelButton = this.CloseButton;
			this.ClientSize = new System.Drawing.Size(1047, 736);
			this.Controls.Add(this.tabControlClient);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimumSize = new System.Drawing.Size(1056, 726);
			this.Name = "ClientForm";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "New Client";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ClientForm_FormClosing_1);
			this.Load += new System.EventHandler(this.ClientForm_Load);
			((System.ComponentModel.ISupportInitialize)(this.contactTypesBindingSource)).EndInit();
			this.tabPageGeneral.ResumeLayout(false);
			this.tabPageGeneral.PerformLayout();
			this.groupBoxContacts.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.ContactsDataGridView)).EndInit();
			this.groupBoxProducts.ResumeLayout(false);
			this.groupBoxProducts.PerformLayout();
			this.groupBoxAgent.ResumeLayout(false);
			this.groupBoxAgent.PerformLayout();
			this.groupBoxPhysicalAddress.ResumeLayout(false);
			this.groupBoxPostalAddress.ResumeLayout(false);
			this.UpdatedGroupBox.ResumeLayout(false);
			this.UpdatedGroupBox.PerformLayout();
			this.tabControlClient.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
