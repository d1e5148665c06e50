/*
 * Dialog for choosing an active storage area and a date for a stock take schedule. The constructor
 * builds the controls and then fills the area list from SdlCache. The date picker resets any past
 * date to today. getThisScheduleID looks up the newest active schedule row for a given area and
 * exact date-time. The caller reads the outcome through read-only properties, which start at -1 or
 * false.
 */
namespace SharedUtils
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Windows.Forms;
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
    using JalvaVel.LordaliaWCF.Structs;

    public partial class StockTakeSchedule : FormTemplate
    {
        private Button CreateButton;
        private Button ButtonCancel;
        private Label StorageAreaLabel;
        private DateTimePicker ScheduleDatePicker;
        private Label DateLabel;
        private ComboBox StorageAreaComboBox;
        /// <summary>
        /// -1 means no schedule or area has been set yet.
        /// </summary>
        private int mScheduleID = -1;
        private int mStorageAreaID = -1;
        /// <summary>
        /// Read through DoReload; starts false.
        /// </summary>
        private bool mDoReload = false;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public int StorageAreaID
        {
            get { return mStorageAreaID; }
        }

        public int ScheduleID
        {
            get { return mScheduleID; }
        }

        public bool DoReload
        {
            get { return mDoReload; }
        }

        public StockTakeSchedule()
        {
            InitializeComponent();
            // Needs InitializeComponent to have run first, because it adds items to
            // StorageAreaComboBox.
            loadStorageAreas();
        }

        private void loadStorageAreas()
        {
            SdlCache.ComboStruct lComboStruct = new SdlCache.ComboStruct();
            foreach (StorageArea lStorageArea in SdlCache.StorageAreas)
            {
                // Inactive areas are skipped, so they cannot be picked.
                if (lStorageArea.IsActive)
                {
                    lComboStruct.mDesc = lStorageArea.Name;
                    lComboStruct.mID = lStorageArea.AreaID;
                    StorageAreaComboBox.Items.Add(lComboStruct);
                }
            }
            StorageAreaComboBox.DisplayMember = "Name";
        }

        private void ButtonCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        private int getThisScheduleID(JalvaVel.LordaliaWCF.StockTakeSchedule pSchedule)
        {
            int lScheduleID = -1;
            // Max returns the highest ScheduleID among active rows matching both the area and the
            // exact ScheduledDateTime. The date is passed as a typed DateTime parameter, while the
            // area ID is built into the SQL text.
            String SQLString = "SELECT Max(ScheduleID) FROM SdlStockSchedule WHERE" +
                                " IsActive=" + SdlDB.SQLBoolean(true)
                                + " AND StorageAreaID=" + SdlDB.SQLSetIdStr(pSchedule.StorageAreaID)
                                + " AND ScheduledDateTime=@ScheduleDate";
            List<DBParam> lParams = new List<DBParam>();
            DBParam lParam = new DBParam();
            lParam.Name = "@ScheduleDate";
            lParam.DBType = SqlDbType.DateTime;
            lParam.Value = pSchedule.ScheduleDate;
            lParams.Add(lParam);
            DataTable lSchedules = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(SQLString, lParams));
            // Only the first column of the first row is read, and the loop stops after it. The
            // result stays -1 only when no rows come back.
            if (lSchedules.Rows.Count > 0)
            {
                foreach (DataRow dr in lSchedules.Rows)
                {
                    lScheduleID = SdlDB.SQLGetId(dr[0]);
                    break;
                }
            }
            return lScheduleID;
        }

        private void ScheduleDatePicker_ValueChanged(object sender, EventArgs e)
        {
            // Only the date parts are compared, so any time today passes. Resetting the value to
            // today fires this handler again, but today is not earlier than today, so it does not
            // repeat.
            if (ScheduleDatePicker.Value.Date < DateTime.Now.Date)
            {
                MessageBox.Show("Schedule date cannot be in the past !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                ScheduleDatePicker.Value = DateTime.Now.Date;
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components is only disposed when it was created and disposal is explicit.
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
            this.CreateButton = new System.Windows.Forms.Button();
            this.ButtonCancel = new System.Windows.Forms.Button();
            this.StorageAreaLabel = new System.Windows.Forms.Label();
            this.ScheduleDatePicker = new System.Windows.Forms.DateTimePicker();
            this.DateLabel = new System.Windows.Forms.Label();
            this.StorageAreaComboBox = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // CreateButton
            this.CreateButton.Location = new System.Drawing.Point(103, 65);
            this.CreateButton.Name = "CreateButton";
            this.CreateButton.Size = new System.Drawing.Size(75, 23);
            this.CreateButton.TabIndex = 0;
            this.CreateButton.Text = "Create";
            this.CreateButton.UseVisualStyleBackColor = true;
            this.CreateButton.Click += new System.EventHandler(this.CreateButton_Click);
            // ButtonCancel
            this.ButtonCancel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ButtonCancel.Location = new System.Drawing.Point(184, 65);
            this.ButtonCancel.Name = "ButtonCancel";
            this.ButtonCancel.Size = new System.Drawing.Size(75, 23);
            this.ButtonCancel.TabIndex = 1;
            this.ButtonCancel.Text = "Close";
            this.ButtonCancel.UseVisualStyleBackColor = true;
            this.ButtonCancel.Click += new System.EventHandler(this.ButtonCancel_Click);
            // StorageAreaLabel
            this.StorageAreaLabel.Location = new System.Drawing.Point(12, 9);
            this.StorageAreaLabel.Name = "StorageAreaLabel";
            this.StorageAreaLabel.Size = new System.Drawing.Size(91, 21);
            this.StorageAreaLabel.TabIndex = 2;
            this.StorageAreaLabel.Text = "Storage Area :";
            this.StorageAreaLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // ScheduleDatePicker
            this.ScheduleDatePicker.Location = new System.Drawing.Point(103, 36);
            this.ScheduleDatePicker.Name = "ScheduleDatePicker";
            this.ScheduleDatePicker.Size = new System.Drawing.Size(156, 20);
            this.ScheduleDatePicker.TabIndex = 3;
            this.ScheduleDatePicker.ValueChanged += new System.EventHandler(this.ScheduleDatePicker_ValueChanged);
            // DateLabel
            this.DateLabel.Location = new System.Drawing.Point(9, 36);
            this.DateLabel.Name = "DateLabel";
            this.DateLabel.Size = new System.Drawing.Size(94, 21);
            this.DateLabel.TabIndex = 4;
            this.DateLabel.Text = "Schedule Date :";
            this.DateLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // StorageAreaComboBox
            this.StorageAreaComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.StorageAreaComboBox.FormattingEnabled = true;
            this.StorageAreaComboBox.Location = new System.Drawing.Point(103, 9);
            this.StorageAreaComboBox.Name = "StorageAreaComboBox";
            this.StorageAreaComboBox.Size = new System.Drawing.Size(156, 21);
            this.StorageAreaComboBox.TabIndex = 5;
            // StockTakeSchedule
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(271, 107);
            this.Controls.Add(this.StorageAreaLabel);
            this.Controls.Add(this.DateLabel);
            this.Controls.Add(this.StorageAreaComboBox);
            this.Controls.Add(this.CreateButton);
            this.Controls.Add(this.ScheduleDatePicker);
            this.Controls.Add(this.ButtonCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(277, 135);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(277, 135);
            this.Name = "StockTakeSchedule";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Stock Take Schedule";
            this.ResumeLayout(false);

        }

        #endregion
    }
}
