namespace IXVIZO.Forms
{
    partial class TicketsForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.CloseButton = new System.Windows.Forms.Button();
            this.TicketsListView = new System.Windows.Forms.ListView();
            this.columnHeader1 = (System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader());
            this.ClientNameHeader = (System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader());
            this.DescriptionHeader = (System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader());
            this.columnHeader10 = (System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader());
            this.columnHeader9 = (System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader());
            this.columnHeader3 = (System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader());
            this.columnHeader6 = (System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader());
            this.columnHeader4 = (System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader());
            this.columnHeader2 = (System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader());
            this.columnHeader5 = (System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader());
            this.columnHeader7 = (System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader());
            this.columnHeader8 = (System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader());
            this.columnHeader11 = (System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader());
            this.TicketListContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.editTicketToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ColorCodeGroupBox = new System.Windows.Forms.GroupBox();
            this.ITCheckBox = new System.Windows.Forms.CheckBox();
            this.AccManCheckBox = new System.Windows.Forms.CheckBox();
            this.integrationCheckbox = new System.Windows.Forms.CheckBox();
            this.InstallationCheckBox = new System.Windows.Forms.CheckBox();
            this.BugCheckBox = new System.Windows.Forms.CheckBox();
            this.ClosedCheckBox = new System.Windows.Forms.CheckBox();
            this.EnhancementCheckBox = new System.Windows.Forms.CheckBox();
            this.InProgressCheckBox = new System.Windows.Forms.CheckBox();
            this.ReAssignedCheckBox = new System.Windows.Forms.CheckBox();
            this.OpenCheckBox = new System.Windows.Forms.CheckBox();
            this.WaitingforClientCheckBox = new System.Windows.Forms.CheckBox();
            this.TicketsGroupBox = new System.Windows.Forms.GroupBox();
            this.BGLabel = new System.Windows.Forms.Label();
            this.ITLabel = new System.Windows.Forms.Label();
            this.AMLabel = new System.Windows.Forms.Label();
            this.ISLabel = new System.Windows.Forms.Label();
            this.IGLabel = new System.Windows.Forms.Label();
            this.ENLabel = new System.Windows.Forms.Label();
            this.CLLabel = new System.Windows.Forms.Label();
            this.IPLabel = new System.Windows.Forms.Label();
            this.OPLabel = new System.Windows.Forms.Label();
            this.RALabel = new System.Windows.Forms.Label();
            this.WCLabel = new System.Windows.Forms.Label();
            this.ClearButton = new System.Windows.Forms.Button();
            this.SearchLabel = new System.Windows.Forms.Label();
            this.SearchTextBox = new System.Windows.Forms.TextBox();
            this.buttonSearch = new System.Windows.Forms.Button();
            this.groupBoxSearch = new System.Windows.Forms.GroupBox();
            this.ClosedRadioBtn = new System.Windows.Forms.RadioButton();
            this.KeyLabel = new System.Windows.Forms.Label();
            this.AmendedRadioBtn = new System.Windows.Forms.RadioButton();
            this.KeyTextBox = new System.Windows.Forms.TextBox();
            this.labelUserName = new System.Windows.Forms.Label();
            this.comboBoxUsername = new System.Windows.Forms.ComboBox();
            this.CreatedRadioBtn = new System.Windows.Forms.RadioButton();
            this.TDateEndDateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.TDateStartDateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.StartDateLabel = new System.Windows.Forms.Label();
            this.IncludeCreatedByCheckBox = new System.Windows.Forms.CheckBox();
            this.EndDate = new System.Windows.Forms.Label();
            this.ListCountLabel = new System.Windows.Forms.Label();
            this.productSelectionControl = new IXVIZO.Components.ProductSelectionControl();
            this.TicketListContextMenuStrip.SuspendLayout();
            this.ColorCodeGroupBox.SuspendLayout();
            this.TicketsGroupBox.SuspendLayout();
            this.groupBoxSearch.SuspendLayout();
            this.SuspendLayout();
            // 
            // CloseButton
            // 
            this.CloseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.CloseButton.ForeColor = System.Drawing.Color.Black;
            this.CloseButton.Location = new System.Drawing.Point(896, 557);
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Size = new System.Drawing.Size(80, 25);
            this.CloseButton.TabIndex = 21;
            this.CloseButton.Text = "Close";
            this.CloseButton.UseVisualStyleBackColor = true;
            this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
            // 
            // TicketsListView
            // 
            this.TicketsListView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.TicketsListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.ClientNameHeader,
            this.DescriptionHeader,
            this.columnHeader10,
            this.columnHeader9,
            this.columnHeader3,
            this.columnHeader6,
            this.columnHeader4,
            this.columnHeader2,
            this.columnHeader5,
            this.columnHeader7,
            this.columnHeader8,
            this.columnHeader11});
            this.TicketsListView.ContextMenuStrip = this.TicketListContextMenuStrip;
            this.TicketsListView.FullRowSelect = true;
            this.TicketsListView.GridLines = true;
            this.TicketsListView.HideSelection = false;
            this.TicketsListView.Location = new System.Drawing.Point(12, 12);
            this.TicketsListView.MultiSelect = false;
            this.TicketsListView.Name = "TicketsListView";
            this.TicketsListView.ShowItemToolTips = true;
            this.TicketsListView.Size = new System.Drawing.Size(964, 277);
            this.TicketsListView.TabIndex = 23;
            this.TicketsListView.UseCompatibleStateImageBehavior = false;
            this.TicketsListView.View = System.Windows.Forms.View.Details;
            this.TicketsListView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.TicketsListView_ColumnClick);
            this.TicketsListView.DoubleClick += new System.EventHandler(this.TicketsListView_DoubleClick);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Ticket #";
            this.columnHeader1.Width = 70;
            // 
            // ClientNameHeader
            // 
            this.ClientNameHeader.Text = "Client Name";
            this.ClientNameHeader.Width = 135;
            // 
            // DescriptionHeader
            // 
            this.DescriptionHeader.Text = "Description";
            this.DescriptionHeader.Width = 200;
            // 
            // columnHeader10
            // 
            this.columnHeader10.Text = "Contact";
            this.columnHeader10.Width = 90;
            // 
            // columnHeader9
            // 
            this.columnHeader9.Text = "Contact Number";
            this.columnHeader9.Width = 120;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "Status";
            this.columnHeader3.Width = 90;
            // 
            // columnHeader6
            // 
            this.columnHeader6.Text = "Priority";
            this.columnHeader6.Width = 50;
            // 
            // columnHeader4
            // 
            this.columnHeader4.Text = "Assigned To";
            this.columnHeader4.Width = 110;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Amended";
            this.columnHeader2.Width = 80;
            // 
            // columnHeader5
            // 
            this.columnHeader5.Text = "Reminder";
            this.columnHeader5.Width = 80;
            // 
            // columnHeader7
            // 
            this.columnHeader7.Text = "Created By";
            this.columnHeader7.Width = 110;
            // 
            // columnHeader8
            // 
            this.columnHeader8.Text = "Created";
            this.columnHeader8.Width = 80;
            // 
            // columnHeader11
            // 
            this.columnHeader11.Text = "Closed";
            this.columnHeader11.Width = 80;
            // 
            // TicketListContextMenuStrip
            // 
            this.TicketListContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.editTicketToolStripMenuItem});
            this.TicketListContextMenuStrip.Name = "ClientListContextMenuStrip";
            this.TicketListContextMenuStrip.ShowImageMargin = false;
            this.TicketListContextMenuStrip.Size = new System.Drawing.Size(104, 26);
            this.TicketListContextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.TicketListContextMenuStrip_Opening);
            this.TicketListContextMenuStrip.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.TicketListContextMenuStrip_ItemClicked);
            // 
            // editTicketToolStripMenuItem
            // 
            this.editTicketToolStripMenuItem.Name = "editTicketToolStripMenuItem";
            this.editTicketToolStripMenuItem.Size = new System.Drawing.Size(103, 22);
            this.editTicketToolStripMenuItem.Tag = "edit ticket";
            this.editTicketToolStripMenuItem.Text = "Edit Ticket";
            // 
            // ColorCodeGroupBox
            // 
            this.ColorCodeGroupBox.Controls.Add(this.ITCheckBox);
            this.ColorCodeGroupBox.Controls.Add(this.AccManCheckBox);
            this.ColorCodeGroupBox.Controls.Add(this.integrationCheckbox);
            this.ColorCodeGroupBox.Controls.Add(this.InstallationCheckBox);
            this.ColorCodeGroupBox.Controls.Add(this.BugCheckBox);
            this.ColorCodeGroupBox.Controls.Add(this.ClosedCheckBox);
            this.ColorCodeGroupBox.Controls.Add(this.EnhancementCheckBox);
            this.ColorCodeGroupBox.Controls.Add(this.InProgressCheckBox);
            this.ColorCodeGroupBox.Controls.Add(this.ReAssignedCheckBox);
            this.ColorCodeGroupBox.Controls.Add(this.OpenCheckBox);
            this.ColorCodeGroupBox.Controls.Add(this.WaitingforClientCheckBox);
            this.ColorCodeGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ColorCodeGroupBox.ForeColor = System.Drawing.Color.White;
            this.ColorCodeGroupBox.Location = new System.Drawing.Point(335, 10);
            this.ColorCodeGroupBox.Name = "ColorCodeGroupBox";
            this.ColorCodeGroupBox.Size = new System.Drawing.Size(335, 93);
            this.ColorCodeGroupBox.TabIndex = 25;
            this.ColorCodeGroupBox.TabStop = false;
            this.ColorCodeGroupBox.Text = "Color Codes";
            // 
            // ITCheckBox
            // 
            this.ITCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ITCheckBox.AutoSize = true;
            this.ITCheckBox.BackColor = System.Drawing.Color.RosyBrown;
            this.ITCheckBox.Checked = true;
            this.ITCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ITCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ITCheckBox.ForeColor = System.Drawing.Color.Black;
            this.ITCheckBox.Location = new System.Drawing.Point(230, 65);
            this.ITCheckBox.Name = "ITCheckBox";
            this.ITCheckBox.Size = new System.Drawing.Size(90, 17);
            this.ITCheckBox.TabIndex = 38;
            this.ITCheckBox.Text = "Waiting for IT";
            this.ITCheckBox.UseVisualStyleBackColor = false;
            // 
            // AccManCheckBox
            // 
            this.AccManCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.AccManCheckBox.AutoSize = true;
            this.AccManCheckBox.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(51)))), ((int)(((byte)(255)))));
            this.AccManCheckBox.Checked = true;
            this.AccManCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.AccManCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.AccManCheckBox.ForeColor = System.Drawing.Color.Black;
            this.AccManCheckBox.Location = new System.Drawing.Point(93, 65);
            this.AccManCheckBox.Name = "AccManCheckBox";
            this.AccManCheckBox.Size = new System.Drawing.Size(131, 17);
            this.AccManCheckBox.TabIndex = 37;
            this.AccManCheckBox.Text = "Account Management";
            this.AccManCheckBox.UseVisualStyleBackColor = false;
            // 
            // integrationCheckbox
            // 
            this.integrationCheckbox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.integrationCheckbox.AutoSize = true;
            this.integrationCheckbox.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(100)))), ((int)(((byte)(162)))));
            this.integrationCheckbox.Checked = true;
            this.integrationCheckbox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.integrationCheckbox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.integrationCheckbox.ForeColor = System.Drawing.Color.White;
            this.integrationCheckbox.Location = new System.Drawing.Point(6, 65);
            this.integrationCheckbox.Name = "integrationCheckbox";
            this.integrationCheckbox.Size = new System.Drawing.Size(81, 17);
            this.integrationCheckbox.TabIndex = 36;
            this.integrationCheckbox.Text = "Integrations";
            this.integrationCheckbox.UseVisualStyleBackColor = false;
            // 
            // InstallationCheckBox
            // 
            this.InstallationCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.InstallationCheckBox.AutoSize = true;
            this.InstallationCheckBox.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(150)))), ((int)(((byte)(70)))));
            this.InstallationCheckBox.Checked = true;
            this.InstallationCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.InstallationCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.InstallationCheckBox.ForeColor = System.Drawing.Color.Black;
            this.InstallationCheckBox.Location = new System.Drawing.Point(159, 42);
            this.InstallationCheckBox.Name = "InstallationCheckBox";
            this.InstallationCheckBox.Size = new System.Drawing.Size(76, 17);
            this.InstallationCheckBox.TabIndex = 35;
            this.InstallationCheckBox.Text = "Installation";
            this.InstallationCheckBox.UseVisualStyleBackColor = false;
            // 
            // BugCheckBox
            // 
            this.BugCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.BugCheckBox.AutoSize = true;
            this.BugCheckBox.BackColor = System.Drawing.Color.DarkSlateGray;
            this.BugCheckBox.Checked = true;
            this.BugCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.BugCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.BugCheckBox.ForeColor = System.Drawing.Color.White;
            this.BugCheckBox.Location = new System.Drawing.Point(276, 18);
            this.BugCheckBox.Name = "BugCheckBox";
            this.BugCheckBox.Size = new System.Drawing.Size(45, 17);
            this.BugCheckBox.TabIndex = 34;
            this.BugCheckBox.Text = "Bug";
            this.BugCheckBox.UseVisualStyleBackColor = false;
            // 
            // ClosedCheckBox
            // 
            this.ClosedCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ClosedCheckBox.AutoSize = true;
            this.ClosedCheckBox.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(150)))), ((int)(((byte)(214)))), ((int)(((byte)(66)))));
            this.ClosedCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ClosedCheckBox.ForeColor = System.Drawing.Color.Black;
            this.ClosedCheckBox.Location = new System.Drawing.Point(6, 42);
            this.ClosedCheckBox.Name = "ClosedCheckBox";
            this.ClosedCheckBox.Size = new System.Drawing.Size(58, 17);
            this.ClosedCheckBox.TabIndex = 31;
            this.ClosedCheckBox.Text = "Closed";
            this.ClosedCheckBox.UseVisualStyleBackColor = false;
            // 
            // EnhancementCheckBox
            // 
            this.EnhancementCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.EnhancementCheckBox.AutoSize = true;
            this.EnhancementCheckBox.BackColor = System.Drawing.Color.CornflowerBlue;
            this.EnhancementCheckBox.Checked = true;
            this.EnhancementCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.EnhancementCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.EnhancementCheckBox.ForeColor = System.Drawing.Color.White;
            this.EnhancementCheckBox.Location = new System.Drawing.Point(65, 18);
            this.EnhancementCheckBox.Name = "EnhancementCheckBox";
            this.EnhancementCheckBox.Size = new System.Drawing.Size(92, 17);
            this.EnhancementCheckBox.TabIndex = 33;
            this.EnhancementCheckBox.Text = "Enhancement";
            this.EnhancementCheckBox.UseVisualStyleBackColor = false;
            // 
            // InProgressCheckBox
            // 
            this.InProgressCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.InProgressCheckBox.AutoSize = true;
            this.InProgressCheckBox.BackColor = System.Drawing.Color.LightSeaGreen;
            this.InProgressCheckBox.Checked = true;
            this.InProgressCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.InProgressCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.InProgressCheckBox.ForeColor = System.Drawing.Color.Black;
            this.InProgressCheckBox.Location = new System.Drawing.Point(242, 42);
            this.InProgressCheckBox.Name = "InProgressCheckBox";
            this.InProgressCheckBox.Size = new System.Drawing.Size(79, 17);
            this.InProgressCheckBox.TabIndex = 30;
            this.InProgressCheckBox.Text = "In Progress";
            this.InProgressCheckBox.UseVisualStyleBackColor = false;
            // 
            // ReAssignedCheckBox
            // 
            this.ReAssignedCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ReAssignedCheckBox.AutoSize = true;
            this.ReAssignedCheckBox.BackColor = System.Drawing.Color.DeepSkyBlue;
            this.ReAssignedCheckBox.Checked = true;
            this.ReAssignedCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ReAssignedCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ReAssignedCheckBox.ForeColor = System.Drawing.Color.Black;
            this.ReAssignedCheckBox.Location = new System.Drawing.Point(67, 42);
            this.ReAssignedCheckBox.Name = "ReAssignedCheckBox";
            this.ReAssignedCheckBox.Size = new System.Drawing.Size(86, 17);
            this.ReAssignedCheckBox.TabIndex = 32;
            this.ReAssignedCheckBox.Text = "Re-Assigned";
            this.ReAssignedCheckBox.UseVisualStyleBackColor = false;
            // 
            // OpenCheckBox
            // 
            this.OpenCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.OpenCheckBox.AutoSize = true;
            this.OpenCheckBox.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(233)))), ((int)(((byte)(22)))), ((int)(((byte)(29)))));
            this.OpenCheckBox.Checked = true;
            this.OpenCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.OpenCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.OpenCheckBox.ForeColor = System.Drawing.Color.White;
            this.OpenCheckBox.Location = new System.Drawing.Point(6, 19);
            this.OpenCheckBox.Name = "OpenCheckBox";
            this.OpenCheckBox.Size = new System.Drawing.Size(52, 17);
            this.OpenCheckBox.TabIndex = 28;
            this.OpenCheckBox.Text = "Open";
            this.OpenCheckBox.UseVisualStyleBackColor = false;
            // 
            // WaitingforClientCheckBox
            // 
            this.WaitingforClientCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.WaitingforClientCheckBox.AutoSize = true;
            this.WaitingforClientCheckBox.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.WaitingforClientCheckBox.Checked = true;
            this.WaitingforClientCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.WaitingforClientCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.WaitingforClientCheckBox.ForeColor = System.Drawing.Color.Black;
            this.WaitingforClientCheckBox.Location = new System.Drawing.Point(159, 19);
            this.WaitingforClientCheckBox.Name = "WaitingforClientCheckBox";
            this.WaitingforClientCheckBox.Size = new System.Drawing.Size(106, 17);
            this.WaitingforClientCheckBox.TabIndex = 29;
            this.WaitingforClientCheckBox.Text = "Waiting for Client";
            this.WaitingforClientCheckBox.UseVisualStyleBackColor = false;
            // 
            // TicketsGroupBox
            // 
            this.TicketsGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.TicketsGroupBox.BackColor = System.Drawing.Color.Transparent;
            this.TicketsGroupBox.Controls.Add(this.BGLabel);
            this.TicketsGroupBox.Controls.Add(this.ITLabel);
            this.TicketsGroupBox.Controls.Add(this.AMLabel);
            this.TicketsGroupBox.Controls.Add(this.ISLabel);
            this.TicketsGroupBox.Controls.Add(this.IGLabel);
            this.TicketsGroupBox.Controls.Add(this.ENLabel);
            this.TicketsGroupBox.Controls.Add(this.CLLabel);
            this.TicketsGroupBox.Controls.Add(this.IPLabel);
            this.TicketsGroupBox.Controls.Add(this.OPLabel);
            this.TicketsGroupBox.Controls.Add(this.RALabel);
            this.TicketsGroupBox.Controls.Add(this.WCLabel);
            this.TicketsGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.TicketsGroupBox.ForeColor = System.Drawing.Color.White;
            this.TicketsGroupBox.Location = new System.Drawing.Point(695, 295);
            this.TicketsGroupBox.Name = "TicketsGroupBox";
            this.TicketsGroupBox.Size = new System.Drawing.Size(211, 130);
            this.TicketsGroupBox.TabIndex = 32;
            this.TicketsGroupBox.TabStop = false;
            this.TicketsGroupBox.Text = "My Tickets";
            // 
            // BGLabel
            // 
            this.BGLabel.AutoSize = true;
            this.BGLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.BGLabel.Location = new System.Drawing.Point(6, 81);
            this.BGLabel.Name = "BGLabel";
            this.BGLabel.Size = new System.Drawing.Size(49, 13);
            this.BGLabel.TabIndex = 16;
            this.BGLabel.Text = "Bug - {0}";
            // 
            // ITLabel
            // 
            this.ITLabel.AutoSize = true;
            this.ITLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ITLabel.Location = new System.Drawing.Point(96, 68);
            this.ITLabel.Name = "ITLabel";
            this.ITLabel.Size = new System.Drawing.Size(94, 13);
            this.ITLabel.TabIndex = 15;
            this.ITLabel.Text = "Waiting for IT - {0}";
            // 
            // AMLabel
            // 
            this.AMLabel.AutoSize = true;
            this.AMLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.AMLabel.Location = new System.Drawing.Point(6, 68);
            this.AMLabel.Name = "AMLabel";
            this.AMLabel.Size = new System.Drawing.Size(88, 13);
            this.AMLabel.TabIndex = 14;
            this.AMLabel.Text = "AccManage - {0}";
            // 
            // ISLabel
            // 
            this.ISLabel.AutoSize = true;
            this.ISLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ISLabel.Location = new System.Drawing.Point(96, 55);
            this.ISLabel.Name = "ISLabel";
            this.ISLabel.Size = new System.Drawing.Size(80, 13);
            this.ISLabel.TabIndex = 13;
            this.ISLabel.Text = "Installation - {0}";
            // 
            // IGLabel
            // 
            this.IGLabel.AutoSize = true;
            this.IGLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.IGLabel.Location = new System.Drawing.Point(6, 55);
            this.IGLabel.Name = "IGLabel";
            this.IGLabel.Size = new System.Drawing.Size(80, 13);
            this.IGLabel.TabIndex = 12;
            this.IGLabel.Text = "Integration - {0}";
            // 
            // ENLabel
            // 
            this.ENLabel.AutoSize = true;
            this.ENLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ENLabel.Location = new System.Drawing.Point(96, 29);
            this.ENLabel.Name = "ENLabel";
            this.ENLabel.Size = new System.Drawing.Size(96, 13);
            this.ENLabel.TabIndex = 11;
            this.ENLabel.Text = "Enhancement - {0}";
            // 
            // CLLabel
            // 
            this.CLLabel.AutoSize = true;
            this.CLLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CLLabel.Location = new System.Drawing.Point(6, 29);
            this.CLLabel.Name = "CLLabel";
            this.CLLabel.Size = new System.Drawing.Size(62, 13);
            this.CLLabel.TabIndex = 9;
            this.CLLabel.Text = "Closed - {0}";
            // 
            // IPLabel
            // 
            this.IPLabel.AutoSize = true;
            this.IPLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.IPLabel.Location = new System.Drawing.Point(6, 42);
            this.IPLabel.Name = "IPLabel";
            this.IPLabel.Size = new System.Drawing.Size(83, 13);
            this.IPLabel.TabIndex = 7;
            this.IPLabel.Text = "In Progress - {0}";
            // 
            // OPLabel
            // 
            this.OPLabel.AutoSize = true;
            this.OPLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.OPLabel.Location = new System.Drawing.Point(6, 16);
            this.OPLabel.Name = "OPLabel";
            this.OPLabel.Size = new System.Drawing.Size(56, 13);
            this.OPLabel.TabIndex = 6;
            this.OPLabel.Text = "Open - {0}";
            // 
            // RALabel
            // 
            this.RALabel.AutoSize = true;
            this.RALabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.RALabel.Location = new System.Drawing.Point(96, 16);
            this.RALabel.Name = "RALabel";
            this.RALabel.Size = new System.Drawing.Size(90, 13);
            this.RALabel.TabIndex = 8;
            this.RALabel.Text = "Re-Assigned - {0}";
            // 
            // WCLabel
            // 
            this.WCLabel.AutoSize = true;
            this.WCLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.WCLabel.Location = new System.Drawing.Point(95, 42);
            this.WCLabel.Name = "WCLabel";
            this.WCLabel.Size = new System.Drawing.Size(110, 13);
            this.WCLabel.TabIndex = 10;
            this.WCLabel.Text = "Waiting for Client - {0}";
            // 
            // ClearButton
            // 
            this.ClearButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ClearButton.ForeColor = System.Drawing.Color.Black;
            this.ClearButton.Location = new System.Drawing.Point(108, 99);
            this.ClearButton.Name = "ClearButton";
            this.ClearButton.Size = new System.Drawing.Size(80, 25);
            this.ClearButton.TabIndex = 38;
            this.ClearButton.Text = "Reset";
            this.ClearButton.UseVisualStyleBackColor = true;
            this.ClearButton.Click += new System.EventHandler(this.ClearButton_Click);
            // 
            // SearchLabel
            // 
            this.SearchLabel.AutoSize = true;
            this.SearchLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.SearchLabel.Location = new System.Drawing.Point(28, 19);
            this.SearchLabel.Name = "SearchLabel";
            this.SearchLabel.Size = new System.Drawing.Size(53, 13);
            this.SearchLabel.TabIndex = 37;
            this.SearchLabel.Text = "Ticket # :";
            // 
            // SearchTextBox
            // 
            this.SearchTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.SearchTextBox.Location = new System.Drawing.Point(84, 16);
            this.SearchTextBox.Name = "SearchTextBox";
            this.SearchTextBox.Size = new System.Drawing.Size(104, 20);
            this.SearchTextBox.TabIndex = 0;
            // 
            // buttonSearch
            // 
            this.buttonSearch.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonSearch.ForeColor = System.Drawing.Color.Black;
            this.buttonSearch.Location = new System.Drawing.Point(22, 99);
            this.buttonSearch.Name = "buttonSearch";
            this.buttonSearch.Size = new System.Drawing.Size(80, 25);
            this.buttonSearch.TabIndex = 39;
            this.buttonSearch.Text = "Search";
            this.buttonSearch.UseVisualStyleBackColor = true;
            this.buttonSearch.Click += new System.EventHandler(this.buttonSearch_Click);
            // 
            // groupBoxSearch
            // 
            this.groupBoxSearch.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.groupBoxSearch.BackColor = System.Drawing.Color.Transparent;
            this.groupBoxSearch.Controls.Add(this.ClosedRadioBtn);
            this.groupBoxSearch.Controls.Add(this.KeyLabel);
            this.groupBoxSearch.Controls.Add(this.AmendedRadioBtn);
            this.groupBoxSearch.Controls.Add(this.KeyTextBox);
            this.groupBoxSearch.Controls.Add(this.labelUserName);
            this.groupBoxSearch.Controls.Add(this.comboBoxUsername);
            this.groupBoxSearch.Controls.Add(this.CreatedRadioBtn);
            this.groupBoxSearch.Controls.Add(this.buttonSearch);
            this.groupBoxSearch.Controls.Add(this.TDateEndDateTimePicker);
            this.groupBoxSearch.Controls.Add(this.ClearButton);
            this.groupBoxSearch.Controls.Add(this.TDateStartDateTimePicker);
            this.groupBoxSearch.Controls.Add(this.SearchTextBox);
            this.groupBoxSearch.Controls.Add(this.SearchLabel);
            this.groupBoxSearch.Controls.Add(this.StartDateLabel);
            this.groupBoxSearch.Controls.Add(this.ColorCodeGroupBox);
            this.groupBoxSearch.Controls.Add(this.IncludeCreatedByCheckBox);
            this.groupBoxSearch.Controls.Add(this.EndDate);
            this.groupBoxSearch.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBoxSearch.ForeColor = System.Drawing.Color.White;
            this.groupBoxSearch.Location = new System.Drawing.Point(12, 295);
            this.groupBoxSearch.Name = "groupBoxSearch";
            this.groupBoxSearch.Size = new System.Drawing.Size(677, 130);
            this.groupBoxSearch.TabIndex = 40;
            this.groupBoxSearch.TabStop = false;
            this.groupBoxSearch.Text = "Search";
            // 
            // ClosedRadioBtn
            // 
            this.ClosedRadioBtn.AutoSize = true;
            this.ClosedRadioBtn.Location = new System.Drawing.Point(203, 50);
            this.ClosedRadioBtn.Name = "ClosedRadioBtn";
            this.ClosedRadioBtn.Size = new System.Drawing.Size(94, 17);
            this.ClosedRadioBtn.TabIndex = 59;
            this.ClosedRadioBtn.TabStop = true;
            this.ClosedRadioBtn.Text = "Date Closed";
            this.ClosedRadioBtn.UseVisualStyleBackColor = true;
            // 
            // KeyLabel
            // 
            this.KeyLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.KeyLabel.AutoSize = true;
            this.KeyLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.KeyLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.KeyLabel.Location = new System.Drawing.Point(21, 72);
            this.KeyLabel.Name = "KeyLabel";
            this.KeyLabel.Size = new System.Drawing.Size(60, 13);
            this.KeyLabel.TabIndex = 58;
            this.KeyLabel.Text = "Key Word :";
            // 
            // AmendedRadioBtn
            // 
            this.AmendedRadioBtn.AutoSize = true;
            this.AmendedRadioBtn.Location = new System.Drawing.Point(203, 31);
            this.AmendedRadioBtn.Name = "AmendedRadioBtn";
            this.AmendedRadioBtn.Size = new System.Drawing.Size(108, 17);
            this.AmendedRadioBtn.TabIndex = 58;
            this.AmendedRadioBtn.TabStop = true;
            this.AmendedRadioBtn.Text = "Date Amended";
            this.AmendedRadioBtn.UseVisualStyleBackColor = true;
            // 
            // KeyTextBox
            // 
            this.KeyTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.KeyTextBox.Location = new System.Drawing.Point(84, 69);
            this.KeyTextBox.Name = "KeyTextBox";
            this.KeyTextBox.Size = new System.Drawing.Size(104, 20);
            this.KeyTextBox.TabIndex = 57;
            // 
            // labelUserName
            // 
            this.labelUserName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelUserName.AutoSize = true;
            this.labelUserName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelUserName.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelUserName.Location = new System.Drawing.Point(9, 45);
            this.labelUserName.Name = "labelUserName";
            this.labelUserName.Size = new System.Drawing.Size(72, 13);
            this.labelUserName.TabIndex = 42;
            this.labelUserName.Text = "Assigned To :";
            // 
            // comboBoxUsername
            // 
            this.comboBoxUsername.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.comboBoxUsername.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxUsername.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.comboBoxUsername.FormattingEnabled = true;
            this.comboBoxUsername.Location = new System.Drawing.Point(84, 42);
            this.comboBoxUsername.Name = "comboBoxUsername";
            this.comboBoxUsername.Size = new System.Drawing.Size(104, 21);
            this.comboBoxUsername.Sorted = true;
            this.comboBoxUsername.TabIndex = 41;
            this.comboBoxUsername.SelectedIndexChanged += new System.EventHandler(this.comboBoxUsername_SelectedIndexChanged);
            // 
            // CreatedRadioBtn
            // 
            this.CreatedRadioBtn.AutoSize = true;
            this.CreatedRadioBtn.Location = new System.Drawing.Point(203, 12);
            this.CreatedRadioBtn.Name = "CreatedRadioBtn";
            this.CreatedRadioBtn.Size = new System.Drawing.Size(100, 17);
            this.CreatedRadioBtn.TabIndex = 57;
            this.CreatedRadioBtn.TabStop = true;
            this.CreatedRadioBtn.Text = "Date Created";
            this.CreatedRadioBtn.UseVisualStyleBackColor = true;
            // 
            // TDateEndDateTimePicker
            // 
            this.TDateEndDateTimePicker.Checked = false;
            this.TDateEndDateTimePicker.CustomFormat = "dd/MM/yy";
            this.TDateEndDateTimePicker.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.TDateEndDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.TDateEndDateTimePicker.Location = new System.Drawing.Point(234, 99);
            this.TDateEndDateTimePicker.Name = "TDateEndDateTimePicker";
            this.TDateEndDateTimePicker.ShowCheckBox = true;
            this.TDateEndDateTimePicker.Size = new System.Drawing.Size(86, 20);
            this.TDateEndDateTimePicker.TabIndex = 52;
            // 
            // TDateStartDateTimePicker
            // 
            this.TDateStartDateTimePicker.Checked = false;
            this.TDateStartDateTimePicker.CustomFormat = "dd/MM/yy";
            this.TDateStartDateTimePicker.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.TDateStartDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.TDateStartDateTimePicker.Location = new System.Drawing.Point(234, 73);
            this.TDateStartDateTimePicker.Name = "TDateStartDateTimePicker";
            this.TDateStartDateTimePicker.ShowCheckBox = true;
            this.TDateStartDateTimePicker.Size = new System.Drawing.Size(86, 20);
            this.TDateStartDateTimePicker.TabIndex = 53;
            // 
            // StartDateLabel
            // 
            this.StartDateLabel.AutoSize = true;
            this.StartDateLabel.Enabled = false;
            this.StartDateLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.StartDateLabel.Location = new System.Drawing.Point(200, 78);
            this.StartDateLabel.Name = "StartDateLabel";
            this.StartDateLabel.Size = new System.Drawing.Size(32, 13);
            this.StartDateLabel.TabIndex = 54;
            this.StartDateLabel.Text = "Start:";
            // 
            // IncludeCreatedByCheckBox
            // 
            this.IncludeCreatedByCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.IncludeCreatedByCheckBox.Location = new System.Drawing.Point(341, 103);
            this.IncludeCreatedByCheckBox.Name = "IncludeCreatedByCheckBox";
            this.IncludeCreatedByCheckBox.Size = new System.Drawing.Size(209, 21);
            this.IncludeCreatedByCheckBox.TabIndex = 43;
            this.IncludeCreatedByCheckBox.Text = "Include all created by ";
            this.IncludeCreatedByCheckBox.UseVisualStyleBackColor = true;
            // 
            // EndDate
            // 
            this.EndDate.AutoSize = true;
            this.EndDate.Enabled = false;
            this.EndDate.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.EndDate.Location = new System.Drawing.Point(203, 104);
            this.EndDate.Name = "EndDate";
            this.EndDate.Size = new System.Drawing.Size(29, 13);
            this.EndDate.TabIndex = 55;
            this.EndDate.Text = "End:";
            // 
            // ListCountLabel
            // 
            this.ListCountLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ListCountLabel.AutoSize = true;
            this.ListCountLabel.BackColor = System.Drawing.Color.Transparent;
            this.ListCountLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ListCountLabel.Location = new System.Drawing.Point(922, 305);
            this.ListCountLabel.Name = "ListCountLabel";
            this.ListCountLabel.Size = new System.Drawing.Size(54, 13);
            this.ListCountLabel.TabIndex = 12;
            this.ListCountLabel.Text = "Total - {0}";
            // 
            // productSelectionControl
            // 
            this.productSelectionControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.productSelectionControl.BackColor = System.Drawing.Color.Transparent;
            this.productSelectionControl.ForeColor = System.Drawing.Color.Black;
            this.productSelectionControl.Location = new System.Drawing.Point(12, 431);
            this.productSelectionControl.Name = "productSelectionControl";
            this.productSelectionControl.Size = new System.Drawing.Size(964, 120);
            this.productSelectionControl.TabIndex = 43;
            // 
            // TicketsForm
            // 
            this.AcceptButton = this.buttonSearch;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(988, 584);
            this.Controls.Add(this.productSelectionControl);
            this.Controls.Add(this.TicketsGroupBox);
            this.Controls.Add(this.ListCountLabel);
            this.Controls.Add(this.TicketsListView);
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.groupBoxSearch);
            this.ForeColor = System.Drawing.Color.White;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "TicketsForm";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Tickets";
            this.Load += new System.EventHandler(this.TicketsForm_Load);
            this.TicketListContextMenuStrip.ResumeLayout(false);
            this.ColorCodeGroupBox.ResumeLayout(false);
            this.ColorCodeGroupBox.PerformLayout();
            this.TicketsGroupBox.ResumeLayout(false);
            this.TicketsGroupBox.PerformLayout();
            this.groupBoxSearch.ResumeLayout(false);
            this.groupBoxSearch.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button CloseButton;
        private System.Windows.Forms.ListView TicketsListView;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader4;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.ColumnHeader ClientNameHeader;
        private System.Windows.Forms.ColumnHeader DescriptionHeader;
        private System.Windows.Forms.ContextMenuStrip TicketListContextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem editTicketToolStripMenuItem;
        private System.Windows.Forms.GroupBox ColorCodeGroupBox;
        private System.Windows.Forms.CheckBox InProgressCheckBox;
        private System.Windows.Forms.CheckBox OpenCheckBox;
        private System.Windows.Forms.CheckBox WaitingforClientCheckBox;
        private System.Windows.Forms.CheckBox ClosedCheckBox;
        private System.Windows.Forms.CheckBox ReAssignedCheckBox;
        private System.Windows.Forms.CheckBox EnhancementCheckBox;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ColumnHeader columnHeader5;
        private System.Windows.Forms.ColumnHeader columnHeader6;
        private System.Windows.Forms.GroupBox TicketsGroupBox;
        private System.Windows.Forms.Label ENLabel;
        private System.Windows.Forms.Label WCLabel;
        private System.Windows.Forms.Label CLLabel;
        private System.Windows.Forms.Label IPLabel;
        private System.Windows.Forms.Label OPLabel;
        private System.Windows.Forms.Label RALabel;
        private System.Windows.Forms.Button ClearButton;
        private System.Windows.Forms.Label SearchLabel;
        private System.Windows.Forms.TextBox SearchTextBox;
        private System.Windows.Forms.ColumnHeader columnHeader7;
        private System.Windows.Forms.ColumnHeader columnHeader8;
        private System.Windows.Forms.Button buttonSearch;
        private System.Windows.Forms.GroupBox groupBoxSearch;
        private System.Windows.Forms.Label labelUserName;
        private System.Windows.Forms.ComboBox comboBoxUsername;
        private System.Windows.Forms.CheckBox BugCheckBox;
        private System.Windows.Forms.CheckBox IncludeCreatedByCheckBox;
        private System.Windows.Forms.CheckBox InstallationCheckBox;
        private System.Windows.Forms.Label EndDate;
        private System.Windows.Forms.Label StartDateLabel;
        private System.Windows.Forms.DateTimePicker TDateStartDateTimePicker;
        private System.Windows.Forms.DateTimePicker TDateEndDateTimePicker;
        private System.Windows.Forms.Label ListCountLabel;
        private System.Windows.Forms.Label KeyLabel;
        private System.Windows.Forms.TextBox KeyTextBox;
        private System.Windows.Forms.CheckBox integrationCheckbox;
        private System.Windows.Forms.ColumnHeader columnHeader10;
        private System.Windows.Forms.ColumnHeader columnHeader9;
        private Components.ProductSelectionControl productSelectionControl;
        private System.Windows.Forms.RadioButton ClosedRadioBtn;
        private System.Windows.Forms.RadioButton AmendedRadioBtn;
        private System.Windows.Forms.RadioButton CreatedRadioBtn;
        private System.Windows.Forms.ColumnHeader columnHeader11;
        private System.Windows.Forms.CheckBox ITCheckBox;
        private System.Windows.Forms.CheckBox AccManCheckBox;
        private System.Windows.Forms.Label BGLabel;
        private System.Windows.Forms.Label ITLabel;
        private System.Windows.Forms.Label AMLabel;
        private System.Windows.Forms.Label ISLabel;
        private System.Windows.Forms.Label IGLabel;
    }
}
