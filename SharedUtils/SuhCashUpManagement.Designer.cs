namespace SharedUtils
{
    partial class SuhCashUpManagement
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.FromDateLabel = new System.Windows.Forms.Label();
            this.ToDateLabel = new System.Windows.Forms.Label();
            this.FromDateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.ToDateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.CashUpListView = new System.Windows.Forms.ListView();
            this.DateHeader = new System.Windows.Forms.ColumnHeader();
            this.NoOfEmplayees = new System.Windows.Forms.ColumnHeader();
            this.AccomCheckBox = new System.Windows.Forms.CheckBox();
            this.POSCheckBox = new System.Windows.Forms.CheckBox();
            this.ConfCheckBox = new System.Windows.Forms.CheckBox();
            this.UsersComboBox = new System.Windows.Forms.ComboBox();
            this.UsersLabel = new System.Windows.Forms.Label();
            this.GenerateButton = new System.Windows.Forms.Button();
            this.CloseButton = new System.Windows.Forms.Button();
            this.UsersListView = new System.Windows.Forms.ListView();
            this.UserHeader = new System.Windows.Forms.ColumnHeader();
            this.NumberID = new System.Windows.Forms.ColumnHeader();
            this.Time = new System.Windows.Forms.ColumnHeader();
            this.SalesHeader = new System.Windows.Forms.ColumnHeader();
            this.RoomPostingHeader = new System.Windows.Forms.ColumnHeader();
            this.ExpensesHeader = new System.Windows.Forms.ColumnHeader();
            this.TotalSalesHeader = new System.Windows.Forms.ColumnHeader();
            this.CashHeader = new System.Windows.Forms.ColumnHeader();
            this.CreditCardHeader = new System.Windows.Forms.ColumnHeader();
            this.TransferHeader = new System.Windows.Forms.ColumnHeader();
            this.OtherTotalPayment = new System.Windows.Forms.ColumnHeader();
            this.PayoutPayments = new System.Windows.Forms.ColumnHeader();
            this.Gratuities = new System.Windows.Forms.ColumnHeader();
            this.BalanceHeader = new System.Windows.Forms.ColumnHeader();
            this.EmployeeComissions = new System.Windows.Forms.ColumnHeader();
            this.HomePanel = new System.Windows.Forms.Panel();
            this.ShowAllCheckBox = new System.Windows.Forms.CheckBox();
            this.UsersPanel = new System.Windows.Forms.Panel();
            this.Consolidated = new System.Windows.Forms.Button();
            this.generateReport = new System.Windows.Forms.Button();
            this.UsersOpenButton = new System.Windows.Forms.Button();
            this.UsersBackButton = new System.Windows.Forms.Button();
            this.UsersCloseButton = new System.Windows.Forms.Button();
            this.DetailedListView = new System.Windows.Forms.ListView();
            this.ProductHeader = new System.Windows.Forms.ColumnHeader();
            this.DescriptionHeader = new System.Windows.Forms.ColumnHeader();
            this.AmountHeader = new System.Windows.Forms.ColumnHeader();
            this.DetailedPanel = new System.Windows.Forms.Panel();
            this.DetailedBackButton = new System.Windows.Forms.Button();
            this.DetailedCloseButton = new System.Windows.Forms.Button();
            this.HomePanel.SuspendLayout();
            this.UsersPanel.SuspendLayout();
            this.DetailedPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // FromDateLabel
            // 
            this.FromDateLabel.AutoSize = true;
            this.FromDateLabel.Location = new System.Drawing.Point(3, 7);
            this.FromDateLabel.Name = "FromDateLabel";
            this.FromDateLabel.Size = new System.Drawing.Size(62, 13);
            this.FromDateLabel.TabIndex = 1;
            this.FromDateLabel.Text = "From Date :";
            // 
            // ToDateLabel
            // 
            this.ToDateLabel.AutoSize = true;
            this.ToDateLabel.Location = new System.Drawing.Point(13, 34);
            this.ToDateLabel.Name = "ToDateLabel";
            this.ToDateLabel.Size = new System.Drawing.Size(52, 13);
            this.ToDateLabel.TabIndex = 2;
            this.ToDateLabel.Text = "To Date :";
            // 
            // FromDateTimePicker
            // 
            this.FromDateTimePicker.Location = new System.Drawing.Point(72, 5);
            this.FromDateTimePicker.Name = "FromDateTimePicker";
            this.FromDateTimePicker.Size = new System.Drawing.Size(150, 20);
            this.FromDateTimePicker.TabIndex = 0;
            this.FromDateTimePicker.ValueChanged += new System.EventHandler(this.FromDateTimePicker_ValueChanged);
            // 
            // ToDateTimePicker
            // 
            this.ToDateTimePicker.Location = new System.Drawing.Point(72, 31);
            this.ToDateTimePicker.Name = "ToDateTimePicker";
            this.ToDateTimePicker.Size = new System.Drawing.Size(150, 20);
            this.ToDateTimePicker.TabIndex = 1;
            this.ToDateTimePicker.ValueChanged += new System.EventHandler(this.FromDateTimePicker_ValueChanged);
            // 
            // CashUpListView
            // 
            this.CashUpListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.DateHeader,
            this.NoOfEmplayees});
            this.CashUpListView.FullRowSelect = true;
            this.CashUpListView.GridLines = true;
            this.CashUpListView.Location = new System.Drawing.Point(2, 155);
            this.CashUpListView.MultiSelect = false;
            this.CashUpListView.Name = "CashUpListView";
            this.CashUpListView.Size = new System.Drawing.Size(220, 207);
            this.CashUpListView.TabIndex = 6;
            this.CashUpListView.UseCompatibleStateImageBehavior = false;
            this.CashUpListView.View = System.Windows.Forms.View.Details;
            this.CashUpListView.SelectedIndexChanged += new System.EventHandler(this.CashUpListView_SelectedIndexChanged);
            this.CashUpListView.DoubleClick += new System.EventHandler(this.CashUpListView_DoubleClick);
            // 
            // DateHeader
            // 
            this.DateHeader.Text = "Date";
            this.DateHeader.Width = 113;
            // 
            // NoOfEmplayees
            // 
            this.NoOfEmplayees.Text = "# Employees";
            this.NoOfEmplayees.Width = 92;
            // 
            // AccomCheckBox
            // 
            this.AccomCheckBox.AutoSize = true;
            this.AccomCheckBox.Checked = true;
            this.AccomCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.AccomCheckBox.Location = new System.Drawing.Point(7, 86);
            this.AccomCheckBox.Name = "AccomCheckBox";
            this.AccomCheckBox.Size = new System.Drawing.Size(102, 17);
            this.AccomCheckBox.TabIndex = 3;
            this.AccomCheckBox.Text = "Accommodation";
            this.AccomCheckBox.UseVisualStyleBackColor = true;
            this.AccomCheckBox.CheckedChanged += new System.EventHandler(this.AccomCheckBox_CheckedChanged);
            // 
            // POSCheckBox
            // 
            this.POSCheckBox.AutoSize = true;
            this.POSCheckBox.Checked = true;
            this.POSCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.POSCheckBox.Location = new System.Drawing.Point(7, 109);
            this.POSCheckBox.Name = "POSCheckBox";
            this.POSCheckBox.Size = new System.Drawing.Size(48, 17);
            this.POSCheckBox.TabIndex = 4;
            this.POSCheckBox.Text = "POS";
            this.POSCheckBox.UseVisualStyleBackColor = true;
            this.POSCheckBox.CheckedChanged += new System.EventHandler(this.AccomCheckBox_CheckedChanged);
            // 
            // ConfCheckBox
            // 
            this.ConfCheckBox.AutoSize = true;
            this.ConfCheckBox.Checked = true;
            this.ConfCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ConfCheckBox.Location = new System.Drawing.Point(7, 132);
            this.ConfCheckBox.Name = "ConfCheckBox";
            this.ConfCheckBox.Size = new System.Drawing.Size(81, 17);
            this.ConfCheckBox.TabIndex = 5;
            this.ConfCheckBox.Text = "Conference";
            this.ConfCheckBox.UseVisualStyleBackColor = true;
            this.ConfCheckBox.CheckedChanged += new System.EventHandler(this.AccomCheckBox_CheckedChanged);
            // 
            // UsersComboBox
            // 
            this.UsersComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.UsersComboBox.FormattingEnabled = true;
            this.UsersComboBox.Location = new System.Drawing.Point(72, 57);
            this.UsersComboBox.Name = "UsersComboBox";
            this.UsersComboBox.Size = new System.Drawing.Size(150, 21);
            this.UsersComboBox.TabIndex = 2;
            this.UsersComboBox.SelectedIndexChanged += new System.EventHandler(this.UsersComboBox_SelectedIndexChanged);
            // 
            // UsersLabel
            // 
            this.UsersLabel.AutoSize = true;
            this.UsersLabel.Location = new System.Drawing.Point(4, 60);
            this.UsersLabel.Name = "UsersLabel";
            this.UsersLabel.Size = new System.Drawing.Size(61, 13);
            this.UsersLabel.TabIndex = 10;
            this.UsersLabel.Text = "Username :";
            // 
            // GenerateButton
            // 
            this.GenerateButton.Enabled = false;
            this.GenerateButton.Location = new System.Drawing.Point(0, 368);
            this.GenerateButton.Name = "GenerateButton";
            this.GenerateButton.Size = new System.Drawing.Size(80, 25);
            this.GenerateButton.TabIndex = 7;
            this.GenerateButton.Text = "Open";
            this.GenerateButton.UseVisualStyleBackColor = true;
            this.GenerateButton.Click += new System.EventHandler(this.GenerateButton_Click);
            // 
            // CloseButton
            // 
            this.CloseButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CloseButton.Location = new System.Drawing.Point(142, 368);
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Size = new System.Drawing.Size(80, 25);
            this.CloseButton.TabIndex = 8;
            this.CloseButton.Text = "Close";
            this.CloseButton.UseVisualStyleBackColor = true;
            this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
            // 
            // UsersListView
            // 
            this.UsersListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.UserHeader,
            this.NumberID,
            this.Time,
            this.SalesHeader,
            this.RoomPostingHeader,
            this.ExpensesHeader,
            this.TotalSalesHeader,
            this.CashHeader,
            this.CreditCardHeader,
            this.TransferHeader,
            this.OtherTotalPayment,
            this.PayoutPayments,
            this.Gratuities,
            this.BalanceHeader,
            this.EmployeeComissions});
            this.UsersListView.FullRowSelect = true;
            this.UsersListView.GridLines = true;
            this.UsersListView.Location = new System.Drawing.Point(3, 9);
            this.UsersListView.MultiSelect = false;
            this.UsersListView.Name = "UsersListView";
            this.UsersListView.Size = new System.Drawing.Size(851, 197);
            this.UsersListView.TabIndex = 11;
            this.UsersListView.UseCompatibleStateImageBehavior = false;
            this.UsersListView.View = System.Windows.Forms.View.Details;
            this.UsersListView.ColumnWidthChanging += new System.Windows.Forms.ColumnWidthChangingEventHandler(this.UsersListView_ColumnWidthChanging);
            this.UsersListView.SelectedIndexChanged += new System.EventHandler(this.UsersListView_SelectedIndexChanged);
            this.UsersListView.DoubleClick += new System.EventHandler(this.UsersOpenButton_Click);
            // 
            // UserHeader
            // 
            this.UserHeader.Text = "User";
            this.UserHeader.Width = 100;
            // 
            // NumberID
            // 
            this.NumberID.Text = "Nr:";
            // 
            // Time
            // 
            this.Time.Text = "Time:";
            // 
            // SalesHeader
            // 
            this.SalesHeader.Text = "Sales";
            this.SalesHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.SalesHeader.Width = 70;
            // 
            // RoomPostingHeader
            // 
            this.RoomPostingHeader.Text = "Posting";
            this.RoomPostingHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.RoomPostingHeader.Width = 78;
            // 
            // ExpensesHeader
            // 
            this.ExpensesHeader.Text = "Expenses";
            this.ExpensesHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // TotalSalesHeader
            // 
            this.TotalSalesHeader.Text = "Revenue";
            this.TotalSalesHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.TotalSalesHeader.Width = 70;
            // 
            // CashHeader
            // 
            this.CashHeader.Text = "Cash";
            this.CashHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // CreditCardHeader
            // 
            this.CreditCardHeader.Text = "Credit Card";
            this.CreditCardHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.CreditCardHeader.Width = 70;
            // 
            // TransferHeader
            // 
            this.TransferHeader.Text = "Transfer";
            this.TransferHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // OtherTotalPayment
            // 
            this.OtherTotalPayment.Text = "Other Total Payment";
            this.OtherTotalPayment.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.OtherTotalPayment.Width = 110;
            // 
            // PayoutPayments
            // 
            this.PayoutPayments.Text = "Payout";
            this.PayoutPayments.Width = 105;
            // 
            // Gratuities
            // 
            this.Gratuities.Text = "Grauities";
            this.Gratuities.Width = 70;
            // 
            // BalanceHeader
            // 
            this.BalanceHeader.Text = "Balance";
            this.BalanceHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.BalanceHeader.Width = 70;
            // 
            // EmployeeComissions
            // 
            this.EmployeeComissions.Text = "Employee Comissions";
            this.EmployeeComissions.Width = 115;
            // 
            // HomePanel
            // 
            this.HomePanel.Controls.Add(this.ShowAllCheckBox);
            this.HomePanel.Controls.Add(this.FromDateLabel);
            this.HomePanel.Controls.Add(this.ToDateLabel);
            this.HomePanel.Controls.Add(this.FromDateTimePicker);
            this.HomePanel.Controls.Add(this.CloseButton);
            this.HomePanel.Controls.Add(this.ToDateTimePicker);
            this.HomePanel.Controls.Add(this.GenerateButton);
            this.HomePanel.Controls.Add(this.CashUpListView);
            this.HomePanel.Controls.Add(this.UsersLabel);
            this.HomePanel.Controls.Add(this.AccomCheckBox);
            this.HomePanel.Controls.Add(this.UsersComboBox);
            this.HomePanel.Controls.Add(this.POSCheckBox);
            this.HomePanel.Controls.Add(this.ConfCheckBox);
            this.HomePanel.Location = new System.Drawing.Point(8, 2);
            this.HomePanel.Name = "HomePanel";
            this.HomePanel.Size = new System.Drawing.Size(229, 399);
            this.HomePanel.TabIndex = 12;
            // 
            // ShowAllCheckBox
            // 
            this.ShowAllCheckBox.AutoSize = true;
            this.ShowAllCheckBox.Location = new System.Drawing.Point(155, 86);
            this.ShowAllCheckBox.Name = "ShowAllCheckBox";
            this.ShowAllCheckBox.Size = new System.Drawing.Size(67, 17);
            this.ShowAllCheckBox.TabIndex = 11;
            this.ShowAllCheckBox.Text = "Show All";
            this.ShowAllCheckBox.UseVisualStyleBackColor = true;
            this.ShowAllCheckBox.CheckedChanged += new System.EventHandler(this.ShowAllCheckBox_CheckedChanged);
            // 
            // UsersPanel
            // 
            this.UsersPanel.Controls.Add(this.Consolidated);
            this.UsersPanel.Controls.Add(this.generateReport);
            this.UsersPanel.Controls.Add(this.UsersOpenButton);
            this.UsersPanel.Controls.Add(this.UsersBackButton);
            this.UsersPanel.Controls.Add(this.UsersCloseButton);
            this.UsersPanel.Controls.Add(this.UsersListView);
            this.UsersPanel.Location = new System.Drawing.Point(243, 2);
            this.UsersPanel.Name = "UsersPanel";
            this.UsersPanel.Size = new System.Drawing.Size(857, 239);
            this.UsersPanel.TabIndex = 13;
            this.UsersPanel.Visible = false;
            // 
            // Consolidated
            // 
            this.Consolidated.Location = new System.Drawing.Point(225, 211);
            this.Consolidated.Name = "Consolidated";
            this.Consolidated.Size = new System.Drawing.Size(173, 25);
            this.Consolidated.TabIndex = 16;
            this.Consolidated.Text = "Summary Report";
            this.Consolidated.UseVisualStyleBackColor = true;
            this.Consolidated.Click += new System.EventHandler(this.Consolidated_Click);
            // 
            // generateReport
            // 
            this.generateReport.Location = new System.Drawing.Point(89, 211);
            this.generateReport.Name = "generateReport";
            this.generateReport.Size = new System.Drawing.Size(130, 25);
            this.generateReport.TabIndex = 15;
            this.generateReport.Text = "Generate Report";
            this.generateReport.UseVisualStyleBackColor = true;
            this.generateReport.Click += new System.EventHandler(this.generateReport_Click);
            // 
            // UsersOpenButton
            // 
            this.UsersOpenButton.Enabled = false;
            this.UsersOpenButton.Location = new System.Drawing.Point(3, 211);
            this.UsersOpenButton.Name = "UsersOpenButton";
            this.UsersOpenButton.Size = new System.Drawing.Size(80, 25);
            this.UsersOpenButton.TabIndex = 14;
            this.UsersOpenButton.Text = "Open";
            this.UsersOpenButton.UseVisualStyleBackColor = true;
            this.UsersOpenButton.Click += new System.EventHandler(this.UsersOpenButton_Click);
            // 
            // UsersBackButton
            // 
            this.UsersBackButton.Location = new System.Drawing.Point(688, 211);
            this.UsersBackButton.Name = "UsersBackButton";
            this.UsersBackButton.Size = new System.Drawing.Size(80, 25);
            this.UsersBackButton.TabIndex = 13;
            this.UsersBackButton.Text = "Back";
            this.UsersBackButton.UseVisualStyleBackColor = true;
            this.UsersBackButton.Click += new System.EventHandler(this.UsersBackButton_Click);
            // 
            // UsersCloseButton
            // 
            this.UsersCloseButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.UsersCloseButton.Location = new System.Drawing.Point(774, 211);
            this.UsersCloseButton.Name = "UsersCloseButton";
            this.UsersCloseButton.Size = new System.Drawing.Size(80, 25);
            this.UsersCloseButton.TabIndex = 12;
            this.UsersCloseButton.Text = "Close";
            this.UsersCloseButton.UseVisualStyleBackColor = true;
            this.UsersCloseButton.Click += new System.EventHandler(this.CloseButton_Click);
            // 
            // DetailedListView
            // 
            this.DetailedListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.ProductHeader,
            this.DescriptionHeader,
            this.AmountHeader});
            this.DetailedListView.FullRowSelect = true;
            this.DetailedListView.GridLines = true;
            this.DetailedListView.Location = new System.Drawing.Point(3, 3);
            this.DetailedListView.MultiSelect = false;
            this.DetailedListView.Name = "DetailedListView";
            this.DetailedListView.Size = new System.Drawing.Size(645, 206);
            this.DetailedListView.TabIndex = 14;
            this.DetailedListView.UseCompatibleStateImageBehavior = false;
            this.DetailedListView.View = System.Windows.Forms.View.Details;
            // 
            // ProductHeader
            // 
            this.ProductHeader.Text = "Product";
            this.ProductHeader.Width = 200;
            // 
            // DescriptionHeader
            // 
            this.DescriptionHeader.Text = "Description";
            this.DescriptionHeader.Width = 270;
            // 
            // AmountHeader
            // 
            this.AmountHeader.Text = "Amount";
            this.AmountHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.AmountHeader.Width = 150;
            // 
            // DetailedPanel
            // 
            this.DetailedPanel.Controls.Add(this.DetailedBackButton);
            this.DetailedPanel.Controls.Add(this.DetailedListView);
            this.DetailedPanel.Controls.Add(this.DetailedCloseButton);
            this.DetailedPanel.Location = new System.Drawing.Point(243, 245);
            this.DetailedPanel.Name = "DetailedPanel";
            this.DetailedPanel.Size = new System.Drawing.Size(652, 243);
            this.DetailedPanel.TabIndex = 14;
            this.DetailedPanel.Visible = false;
            // 
            // DetailedBackButton
            // 
            this.DetailedBackButton.Location = new System.Drawing.Point(482, 215);
            this.DetailedBackButton.Name = "DetailedBackButton";
            this.DetailedBackButton.Size = new System.Drawing.Size(80, 25);
            this.DetailedBackButton.TabIndex = 13;
            this.DetailedBackButton.Text = "Back";
            this.DetailedBackButton.UseVisualStyleBackColor = true;
            this.DetailedBackButton.Click += new System.EventHandler(this.DetailedBackButton_Click);
            // 
            // DetailedCloseButton
            // 
            this.DetailedCloseButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.DetailedCloseButton.Location = new System.Drawing.Point(568, 215);
            this.DetailedCloseButton.Name = "DetailedCloseButton";
            this.DetailedCloseButton.Size = new System.Drawing.Size(80, 25);
            this.DetailedCloseButton.TabIndex = 12;
            this.DetailedCloseButton.Text = "Close";
            this.DetailedCloseButton.UseVisualStyleBackColor = true;
            this.DetailedCloseButton.Click += new System.EventHandler(this.CloseButton_Click);
            // 
            // SuhCashUpManagement
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1405, 788);
            this.Controls.Add(this.DetailedPanel);
            this.Controls.Add(this.UsersPanel);
            this.Controls.Add(this.HomePanel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SuhCashUpManagement";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Cash-Up Management";
            this.HomePanel.ResumeLayout(false);
            this.HomePanel.PerformLayout();
            this.UsersPanel.ResumeLayout(false);
            this.DetailedPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
