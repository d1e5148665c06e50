namespace SharedUtils
{
    partial class StockTake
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
            this.ScheduleListView = new System.Windows.Forms.ListView();
            this.hdrStorageArea = new System.Windows.Forms.ColumnHeader();
            this.hdrDateTime = new System.Windows.Forms.ColumnHeader();
            this.hdrListDateTime = new System.Windows.Forms.ColumnHeader();
            this.hdrStockListUser = new System.Windows.Forms.ColumnHeader();
            this.hdrTakenDateTime = new System.Windows.Forms.ColumnHeader();
            this.hdrStockTakeUser = new System.Windows.Forms.ColumnHeader();
            this.CloseButton = new System.Windows.Forms.Button();
            this.NewButton = new System.Windows.Forms.Button();
            this.ConductButton = new System.Windows.Forms.Button();
            this.VarianceButton = new System.Windows.Forms.Button();
            this.DeleteButton = new System.Windows.Forms.Button();
            this.ShowDeletedCheckBox = new System.Windows.Forms.CheckBox();
            this.RecordButton = new System.Windows.Forms.Button();
            this.ImportStockTakeButton = new System.Windows.Forms.Button();
            this.OpenFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.RegenerateButton = new System.Windows.Forms.Button();
            this.QuickStockTakeBtn = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // ScheduleListView
            // 
            this.ScheduleListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.hdrStorageArea,
            this.hdrDateTime,
            this.hdrListDateTime,
            this.hdrStockListUser,
            this.hdrTakenDateTime,
            this.hdrStockTakeUser});
            this.ScheduleListView.FullRowSelect = true;
            this.ScheduleListView.GridLines = true;
            this.ScheduleListView.HideSelection = false;
            this.ScheduleListView.Location = new System.Drawing.Point(12, 12);
            this.ScheduleListView.MultiSelect = false;
            this.ScheduleListView.Name = "ScheduleListView";
            this.ScheduleListView.Size = new System.Drawing.Size(844, 419);
            this.ScheduleListView.TabIndex = 0;
            this.ScheduleListView.UseCompatibleStateImageBehavior = false;
            this.ScheduleListView.View = System.Windows.Forms.View.Details;
            this.ScheduleListView.SelectedIndexChanged += new System.EventHandler(this.ScheduleListView_SelectedIndexChanged);
            // 
            // hdrStorageArea
            // 
            this.hdrStorageArea.Text = "Storage Area";
            this.hdrStorageArea.Width = 150;
            // 
            // hdrDateTime
            // 
            this.hdrDateTime.Text = "Scheduled Date";
            this.hdrDateTime.Width = 90;
            // 
            // hdrListDateTime
            // 
            this.hdrListDateTime.Text = "Stock List Created Date";
            this.hdrListDateTime.Width = 150;
            // 
            // hdrStockListUser
            // 
            this.hdrStockListUser.Text = "Stock List Employee";
            this.hdrStockListUser.Width = 150;
            // 
            // hdrTakenDateTime
            // 
            this.hdrTakenDateTime.Text = "Stock Take Date";
            this.hdrTakenDateTime.Width = 150;
            // 
            // hdrStockTakeUser
            // 
            this.hdrStockTakeUser.Text = "Stock Take Employee";
            this.hdrStockTakeUser.Width = 150;
            // 
            // CloseButton
            // 
            this.CloseButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CloseButton.Location = new System.Drawing.Point(768, 457);
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Size = new System.Drawing.Size(89, 25);
            this.CloseButton.TabIndex = 9;
            this.CloseButton.Text = "Close";
            this.CloseButton.UseVisualStyleBackColor = true;
            this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
            // 
            // NewButton
            // 
            this.NewButton.Location = new System.Drawing.Point(12, 437);
            this.NewButton.Name = "NewButton";
            this.NewButton.Size = new System.Drawing.Size(115, 25);
            this.NewButton.TabIndex = 1;
            this.NewButton.Text = "New Schedule";
            this.NewButton.UseVisualStyleBackColor = true;
            this.NewButton.Click += new System.EventHandler(this.NewButton_Click);
            // 
            // ConductButton
            // 
            this.ConductButton.Enabled = false;
            this.ConductButton.Location = new System.Drawing.Point(254, 437);
            this.ConductButton.Name = "ConductButton";
            this.ConductButton.Size = new System.Drawing.Size(125, 25);
            this.ConductButton.TabIndex = 4;
            this.ConductButton.Text = "Create Stock Item List";
            this.ConductButton.UseVisualStyleBackColor = true;
            this.ConductButton.Click += new System.EventHandler(this.ConductButton_Click);
            // 
            // VarianceButton
            // 
            this.VarianceButton.Enabled = false;
            this.VarianceButton.Location = new System.Drawing.Point(385, 466);
            this.VarianceButton.Name = "VarianceButton";
            this.VarianceButton.Size = new System.Drawing.Size(115, 25);
            this.VarianceButton.TabIndex = 8;
            this.VarianceButton.Text = "Stock Variance";
            this.VarianceButton.UseVisualStyleBackColor = true;
            this.VarianceButton.Click += new System.EventHandler(this.VarianceButton_Click);
            // 
            // DeleteButton
            // 
            this.DeleteButton.Enabled = false;
            this.DeleteButton.Location = new System.Drawing.Point(133, 437);
            this.DeleteButton.Name = "DeleteButton";
            this.DeleteButton.Size = new System.Drawing.Size(115, 25);
            this.DeleteButton.TabIndex = 3;
            this.DeleteButton.Text = "Delete Schedule";
            this.DeleteButton.UseVisualStyleBackColor = true;
            this.DeleteButton.Click += new System.EventHandler(this.DeleteButton_Click);
            // 
            // ShowDeletedCheckBox
            // 
            this.ShowDeletedCheckBox.AutoSize = true;
            this.ShowDeletedCheckBox.Location = new System.Drawing.Point(768, 437);
            this.ShowDeletedCheckBox.Name = "ShowDeletedCheckBox";
            this.ShowDeletedCheckBox.Size = new System.Drawing.Size(93, 17);
            this.ShowDeletedCheckBox.TabIndex = 7;
            this.ShowDeletedCheckBox.Text = "Show Deleted";
            this.ShowDeletedCheckBox.UseVisualStyleBackColor = true;
            this.ShowDeletedCheckBox.CheckedChanged += new System.EventHandler(this.ShowDeletedCheckBox_CheckedChanged);
            // 
            // RecordButton
            // 
            this.RecordButton.Enabled = false;
            this.RecordButton.Location = new System.Drawing.Point(254, 466);
            this.RecordButton.Name = "RecordButton";
            this.RecordButton.Size = new System.Drawing.Size(125, 25);
            this.RecordButton.TabIndex = 7;
            this.RecordButton.Text = "Record Stock Take";
            this.RecordButton.UseVisualStyleBackColor = true;
            this.RecordButton.Click += new System.EventHandler(this.RecordButton_Click);
            // 
            // ImportStockTakeButton
            // 
            this.ImportStockTakeButton.Enabled = false;
            this.ImportStockTakeButton.Location = new System.Drawing.Point(133, 467);
            this.ImportStockTakeButton.Name = "ImportStockTakeButton";
            this.ImportStockTakeButton.Size = new System.Drawing.Size(115, 24);
            this.ImportStockTakeButton.TabIndex = 6;
            this.ImportStockTakeButton.Text = "Import Stock Take";
            this.ImportStockTakeButton.UseVisualStyleBackColor = true;
            this.ImportStockTakeButton.Click += new System.EventHandler(this.ImportStockTakeButton_Click);
            // 
            // OpenFileDialog
            // 
            this.OpenFileDialog.FileOk += new System.ComponentModel.CancelEventHandler(this.OpenFileDialog_FileOk);
            // 
            // RegenerateButton
            // 
            this.RegenerateButton.Enabled = false;
            this.RegenerateButton.Location = new System.Drawing.Point(385, 437);
            this.RegenerateButton.Name = "RegenerateButton";
            this.RegenerateButton.Size = new System.Drawing.Size(115, 25);
            this.RegenerateButton.TabIndex = 5;
            this.RegenerateButton.Text = "Regenerate";
            this.RegenerateButton.UseVisualStyleBackColor = true;
            this.RegenerateButton.Click += new System.EventHandler(this.RegenerateButton_Click);
            // 
            // QuickStockTakeBtn
            // 
            this.QuickStockTakeBtn.Location = new System.Drawing.Point(12, 466);
            this.QuickStockTakeBtn.Name = "QuickStockTakeBtn";
            this.QuickStockTakeBtn.Size = new System.Drawing.Size(115, 25);
            this.QuickStockTakeBtn.TabIndex = 2;
            this.QuickStockTakeBtn.Text = "Quick Stock Take";
            this.QuickStockTakeBtn.UseVisualStyleBackColor = true;
            this.QuickStockTakeBtn.Click += new System.EventHandler(this.QuickStockTakeBtn_Click);
            // 
            // StockTake
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(871, 495);
            this.Controls.Add(this.QuickStockTakeBtn);
            this.Controls.Add(this.RegenerateButton);
            this.Controls.Add(this.ImportStockTakeButton);
            this.Controls.Add(this.RecordButton);
            this.Controls.Add(this.ShowDeletedCheckBox);
            this.Controls.Add(this.DeleteButton);
            this.Controls.Add(this.VarianceButton);
            this.Controls.Add(this.ConductButton);
            this.Controls.Add(this.NewButton);
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.ScheduleListView);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(877, 524);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(877, 524);
            this.Name = "StockTake";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Stock Take";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.ListView ScheduleListView;
        private System.Windows.Forms.ColumnHeader hdrStorageArea;
        private System.Windows.Forms.ColumnHeader hdrDateTime;
        private System.Windows.Forms.ColumnHeader hdrListDateTime;
        private System.Windows.Forms.ColumnHeader hdrTakenDateTime;
        private System.Windows.Forms.ColumnHeader hdrStockTakeUser;
        private System.Windows.Forms.Button CloseButton;
        private System.Windows.Forms.Button NewButton;
        private System.Windows.Forms.Button ConductButton;
        private System.Windows.Forms.Button VarianceButton;
        private System.Windows.Forms.ColumnHeader hdrStockListUser;
        private System.Windows.Forms.Button DeleteButton;
        private System.Windows.Forms.CheckBox ShowDeletedCheckBox;
        private System.Windows.Forms.Button RecordButton;
        private System.Windows.Forms.Button ImportStockTakeButton;
        private System.Windows.Forms.OpenFileDialog OpenFileDialog;
        private System.Windows.Forms.Button RegenerateButton;
        private System.Windows.Forms.Button QuickStockTakeBtn;
    }
}
