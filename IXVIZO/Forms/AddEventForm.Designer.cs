namespace IXVIZO.Forms
{
    partial class AddEventForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddEventForm));
            this.venueNameLabel = new System.Windows.Forms.Label();
            this.subjectLabel = new System.Windows.Forms.Label();
            this.startdateLabel = new System.Windows.Forms.Label();
            this.enddateLabel = new System.Windows.Forms.Label();
            this.startDate = new System.Windows.Forms.DateTimePicker();
            this.endDate = new System.Windows.Forms.DateTimePicker();
            this.extraRecipLabel = new System.Windows.Forms.Label();
            this.reciptentTextbox = new System.Windows.Forms.TextBox();
            this.reciptentLabel = new System.Windows.Forms.Label();
            this.messageTextBox = new System.Windows.Forms.TextBox();
            this.messageLabel = new System.Windows.Forms.Label();
            this.saveButton = new System.Windows.Forms.Button();
            this.closeButton = new System.Windows.Forms.Button();
            this.subjectTextbox = new System.Windows.Forms.TextBox();
            this.startTime = new System.Windows.Forms.DateTimePicker();
            this.endTime = new System.Windows.Forms.DateTimePicker();
            this.extraRecipTextbox = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // venueNameLabel
            // 
            this.venueNameLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.venueNameLabel.ForeColor = System.Drawing.Color.Black;
            this.venueNameLabel.Location = new System.Drawing.Point(14, 9);
            this.venueNameLabel.Name = "venueNameLabel";
            this.venueNameLabel.Size = new System.Drawing.Size(253, 23);
            this.venueNameLabel.TabIndex = 0;
            this.venueNameLabel.Text = "Venue Name";
            this.venueNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // subjectLabel
            // 
            this.subjectLabel.AutoSize = true;
            this.subjectLabel.BackColor = System.Drawing.Color.Transparent;
            this.subjectLabel.ForeColor = System.Drawing.Color.White;
            this.subjectLabel.Location = new System.Drawing.Point(18, 42);
            this.subjectLabel.Name = "subjectLabel";
            this.subjectLabel.Size = new System.Drawing.Size(46, 13);
            this.subjectLabel.TabIndex = 1;
            this.subjectLabel.Text = "Subject:";
            // 
            // startdateLabel
            // 
            this.startdateLabel.AutoSize = true;
            this.startdateLabel.BackColor = System.Drawing.Color.Transparent;
            this.startdateLabel.ForeColor = System.Drawing.Color.White;
            this.startdateLabel.Location = new System.Drawing.Point(32, 82);
            this.startdateLabel.Name = "startdateLabel";
            this.startdateLabel.Size = new System.Drawing.Size(32, 13);
            this.startdateLabel.TabIndex = 2;
            this.startdateLabel.Text = "Start:";
            // 
            // enddateLabel
            // 
            this.enddateLabel.AutoSize = true;
            this.enddateLabel.BackColor = System.Drawing.Color.Transparent;
            this.enddateLabel.ForeColor = System.Drawing.Color.White;
            this.enddateLabel.Location = new System.Drawing.Point(35, 119);
            this.enddateLabel.Name = "enddateLabel";
            this.enddateLabel.Size = new System.Drawing.Size(29, 13);
            this.enddateLabel.TabIndex = 3;
            this.enddateLabel.Text = "End:";
            // 
            // startDate
            // 
            this.startDate.Location = new System.Drawing.Point(70, 76);
            this.startDate.Name = "startDate";
            this.startDate.Size = new System.Drawing.Size(113, 20);
            this.startDate.TabIndex = 5;
            this.startDate.ValueChanged += new System.EventHandler(this.startdDateTime_ValueChanged);
            // 
            // endDate
            // 
            this.endDate.Location = new System.Drawing.Point(70, 113);
            this.endDate.Name = "endDate";
            this.endDate.Size = new System.Drawing.Size(113, 20);
            this.endDate.TabIndex = 6;
            this.endDate.ValueChanged += new System.EventHandler(this.endDateTime_ValueChanged);
            // 
            // extraRecipLabel
            // 
            this.extraRecipLabel.BackColor = System.Drawing.Color.Transparent;
            this.extraRecipLabel.ForeColor = System.Drawing.Color.White;
            this.extraRecipLabel.Location = new System.Drawing.Point(4, 186);
            this.extraRecipLabel.Name = "extraRecipLabel";
            this.extraRecipLabel.Size = new System.Drawing.Size(60, 31);
            this.extraRecipLabel.TabIndex = 7;
            this.extraRecipLabel.Text = "Extra Recipient:";
            this.extraRecipLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // reciptentTextbox
            // 
            this.reciptentTextbox.Location = new System.Drawing.Point(70, 154);
            this.reciptentTextbox.Name = "reciptentTextbox";
            this.reciptentTextbox.Size = new System.Drawing.Size(194, 20);
            this.reciptentTextbox.TabIndex = 10;
            // 
            // reciptentLabel
            // 
            this.reciptentLabel.BackColor = System.Drawing.Color.Transparent;
            this.reciptentLabel.ForeColor = System.Drawing.Color.White;
            this.reciptentLabel.Location = new System.Drawing.Point(8, 150);
            this.reciptentLabel.Name = "reciptentLabel";
            this.reciptentLabel.Size = new System.Drawing.Size(56, 29);
            this.reciptentLabel.TabIndex = 9;
            this.reciptentLabel.Text = "Recipient Email:";
            this.reciptentLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // messageTextBox
            // 
            this.messageTextBox.Location = new System.Drawing.Point(70, 239);
            this.messageTextBox.Multiline = true;
            this.messageTextBox.Name = "messageTextBox";
            this.messageTextBox.Size = new System.Drawing.Size(194, 109);
            this.messageTextBox.TabIndex = 12;
            // 
            // messageLabel
            // 
            this.messageLabel.AutoSize = true;
            this.messageLabel.BackColor = System.Drawing.Color.Transparent;
            this.messageLabel.ForeColor = System.Drawing.Color.White;
            this.messageLabel.Location = new System.Drawing.Point(11, 239);
            this.messageLabel.Name = "messageLabel";
            this.messageLabel.Size = new System.Drawing.Size(53, 13);
            this.messageLabel.TabIndex = 11;
            this.messageLabel.Text = "Message:";
            // 
            // saveButton
            // 
            this.saveButton.ForeColor = System.Drawing.Color.Black;
            this.saveButton.Location = new System.Drawing.Point(70, 354);
            this.saveButton.Name = "saveButton";
            this.saveButton.Size = new System.Drawing.Size(75, 23);
            this.saveButton.TabIndex = 13;
            this.saveButton.Text = "Save";
            this.saveButton.UseVisualStyleBackColor = true;
            this.saveButton.Click += new System.EventHandler(this.saveButton_Click);
            // 
            // closeButton
            // 
            this.closeButton.ForeColor = System.Drawing.Color.Black;
            this.closeButton.Location = new System.Drawing.Point(189, 354);
            this.closeButton.Name = "closeButton";
            this.closeButton.Size = new System.Drawing.Size(75, 23);
            this.closeButton.TabIndex = 14;
            this.closeButton.Text = "Close";
            this.closeButton.UseVisualStyleBackColor = true;
            this.closeButton.Click += new System.EventHandler(this.closeButton_Click);
            // 
            // subjectTextbox
            // 
            this.subjectTextbox.Location = new System.Drawing.Point(70, 39);
            this.subjectTextbox.Name = "subjectTextbox";
            this.subjectTextbox.Size = new System.Drawing.Size(194, 20);
            this.subjectTextbox.TabIndex = 15;
            // 
            // startTime
            // 
            this.startTime.Format = System.Windows.Forms.DateTimePickerFormat.Time;
            this.startTime.Location = new System.Drawing.Point(189, 76);
            this.startTime.Name = "startTime";
            this.startTime.ShowUpDown = true;
            this.startTime.Size = new System.Drawing.Size(75, 20);
            this.startTime.TabIndex = 16;
            this.startTime.ValueChanged += new System.EventHandler(this.startTime_ValueChanged);
            // 
            // endTime
            // 
            this.endTime.Format = System.Windows.Forms.DateTimePickerFormat.Time;
            this.endTime.Location = new System.Drawing.Point(189, 113);
            this.endTime.Name = "endTime";
            this.endTime.ShowUpDown = true;
            this.endTime.Size = new System.Drawing.Size(75, 20);
            this.endTime.TabIndex = 17;
            // 
            // extraRecipTextbox
            // 
            this.extraRecipTextbox.Location = new System.Drawing.Point(70, 197);
            this.extraRecipTextbox.Name = "extraRecipTextbox";
            this.extraRecipTextbox.Size = new System.Drawing.Size(194, 20);
            this.extraRecipTextbox.TabIndex = 8;
            // 
            // AddEventForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 389);
            this.Controls.Add(this.endTime);
            this.Controls.Add(this.startTime);
            this.Controls.Add(this.subjectTextbox);
            this.Controls.Add(this.closeButton);
            this.Controls.Add(this.saveButton);
            this.Controls.Add(this.messageTextBox);
            this.Controls.Add(this.messageLabel);
            this.Controls.Add(this.reciptentTextbox);
            this.Controls.Add(this.reciptentLabel);
            this.Controls.Add(this.extraRecipTextbox);
            this.Controls.Add(this.extraRecipLabel);
            this.Controls.Add(this.endDate);
            this.Controls.Add(this.startDate);
            this.Controls.Add(this.enddateLabel);
            this.Controls.Add(this.startdateLabel);
            this.Controls.Add(this.subjectLabel);
            this.Controls.Add(this.venueNameLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AddEventForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Add Event";
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label venueNameLabel;
        private System.Windows.Forms.Label subjectLabel;
        private System.Windows.Forms.Label startdateLabel;
        private System.Windows.Forms.Label enddateLabel;
        private System.Windows.Forms.DateTimePicker startDate;
        private System.Windows.Forms.DateTimePicker endDate;
        private System.Windows.Forms.Label extraRecipLabel;
        private System.Windows.Forms.TextBox reciptentTextbox;
        private System.Windows.Forms.Label reciptentLabel;
        private System.Windows.Forms.TextBox messageTextBox;
        private System.Windows.Forms.Label messageLabel;
        private System.Windows.Forms.Button saveButton;
        private System.Windows.Forms.Button closeButton;
        private System.Windows.Forms.TextBox subjectTextbox;
        private System.Windows.Forms.DateTimePicker startTime;
        private System.Windows.Forms.DateTimePicker endTime;
        private System.Windows.Forms.TextBox extraRecipTextbox;
    }
}
