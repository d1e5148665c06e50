using System;
using System.Drawing;
using System.Windows.Forms;

namespace SuReports
{
    partial class ReservationExportReport
    {

        // Form overrides dispose to clean up the component list.
        [System.Diagnostics.DebuggerNonUserCode()]
		protected override void Dispose(bool disposing)
		{
            if (disposing && components != null)
            {
                components.Dispose();
            }
			base.Dispose(disposing);
		}

        //NOTE: The following procedure is required by the Windows Form Designer
        //It can be modified using the Windows Form Designer.  
        //Do not modify it using the code editor.
        [System.Diagnostics.DebuggerStepThrough()]
		private void InitializeComponent()
		{
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.reportNamelabel = new System.Windows.Forms.Label();
            this.EndDateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.EndLabel = new System.Windows.Forms.Label();
            this.StartLabel = new System.Windows.Forms.Label();
            this.StartDateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.groupBoxReportDate = new System.Windows.Forms.GroupBox();
            this.radioButtonArrAndStayOver = new System.Windows.Forms.RadioButton();
            this.radioButtonCaptureDate = new System.Windows.Forms.RadioButton();
            this.radioButtonDeparture = new System.Windows.Forms.RadioButton();
            this.radioButtonArrival = new System.Windows.Forms.RadioButton();
            this.GenerateButton = new System.Windows.Forms.Button();
            this.CloseButton = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.groupBoxReportDate.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.reportNamelabel);
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(226, 66);
            this.groupBox1.TabIndex = 10;
            this.groupBox1.TabStop = false;
            // 
            // reportNamelabel
            // 
            this.reportNamelabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.reportNamelabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point,
        ((byte)(0)));
            this.reportNamelabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.reportNamelabel.Location = new System.Drawing.Point(12, 16);
            this.reportNamelabel.Name = "reportNamelabel";
            this.reportNamelabel.Size = new System.Drawing.Size(200, 43);
            this.reportNamelabel.TabIndex = 6;
            this.reportNamelabel.Text = "Reservation Export";
            this.reportNamelabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // EndDateTimePicker
            // 
            this.EndDateTimePicker.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.EndDateTimePicker.Checked = false;
            this.EndDateTimePicker.CustomFormat = "dd MMMM yyyy";
            this.EndDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.EndDateTimePicker.Location = new System.Drawing.Point(82, 113);
            this.EndDateTimePicker.Name = "EndDateTimePicker";
            this.EndDateTimePicker.Size = new System.Drawing.Size(153, 20);
            this.EndDateTimePicker.TabIndex = 9;
            this.EndDateTimePicker.ValueChanged += new System.EventHandler(this.EndDateTimePicker_ValueChanged);
            // 
            // EndLabel
            // 
            this.EndLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.EndLabel.Location = new System.Drawing.Point(12, 113);
            this.EndLabel.Name = "EndLabel";
            this.EndLabel.Size = new System.Drawing.Size(64, 20);
            this.EndLabel.TabIndex = 8;
            this.EndLabel.Text = "End Date :";
            this.EndLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // StartLabel
            // 
            this.StartLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.StartLabel.Location = new System.Drawing.Point(9, 87);
            this.StartLabel.Name = "StartLabel";
            this.StartLabel.Size = new System.Drawing.Size(67, 20);
            this.StartLabel.TabIndex = 6;
            this.StartLabel.Text = "Start Date :";
            this.StartLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // StartDateTimePicker
            // 
            this.StartDateTimePicker.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.StartDateTimePicker.Checked = false;
            this.StartDateTimePicker.CustomFormat = "dd MMMM yyyy";
            this.StartDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.StartDateTimePicker.Location = new System.Drawing.Point(82, 87);
            this.StartDateTimePicker.Name = "StartDateTimePicker";
            this.StartDateTimePicker.Size = new System.Drawing.Size(153, 20);
            this.StartDateTimePicker.TabIndex = 7;
            this.StartDateTimePicker.ValueChanged += new System.EventHandler(this.StartDateTimePicker_ValueChanged);
            // 
            // groupBoxReportDate
            // 
            this.groupBoxReportDate.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxReportDate.Controls.Add(this.radioButtonArrAndStayOver);
            this.groupBoxReportDate.Controls.Add(this.radioButtonCaptureDate);
            this.groupBoxReportDate.Controls.Add(this.radioButtonDeparture);
            this.groupBoxReportDate.Controls.Add(this.radioButtonArrival);
            this.groupBoxReportDate.Location = new System.Drawing.Point(9, 142);
            this.groupBoxReportDate.Name = "groupBoxReportDate";
            this.groupBoxReportDate.Size = new System.Drawing.Size(226, 98);
            this.groupBoxReportDate.TabIndex = 11;
            this.groupBoxReportDate.TabStop = false;
            this.groupBoxReportDate.Text = "Select Reservations By";
            // 
            // radioButtonArrAndStayOver
            // 
            this.radioButtonArrAndStayOver.AutoSize = true;
            this.radioButtonArrAndStayOver.Location = new System.Drawing.Point(6, 35);
            this.radioButtonArrAndStayOver.Name = "radioButtonArrAndStayOver";
            this.radioButtonArrAndStayOver.Size = new System.Drawing.Size(130, 17);
            this.radioButtonArrAndStayOver.TabIndex = 4;
            this.radioButtonArrAndStayOver.Text = "Arrival and Stay Overs";
            this.radioButtonArrAndStayOver.UseVisualStyleBackColor = true;
            // 
            // radioButtonCaptureDate
            // 
            this.radioButtonCaptureDate.AutoSize = true;
            this.radioButtonCaptureDate.Location = new System.Drawing.Point(6, 72);
            this.radioButtonCaptureDate.Name = "radioButtonCaptureDate";
            this.radioButtonCaptureDate.Size = new System.Drawing.Size(112, 17);
            this.radioButtonCaptureDate.TabIndex = 3;
            this.radioButtonCaptureDate.Text = "Capture Date Only";
            this.radioButtonCaptureDate.UseVisualStyleBackColor = true;
            // 
            // radioButtonDeparture
            // 
            this.radioButtonDeparture.AutoSize = true;
            this.radioButtonDeparture.Location = new System.Drawing.Point(6, 54);
            this.radioButtonDeparture.Name = "radioButtonDeparture";
            this.radioButtonDeparture.Size = new System.Drawing.Size(122, 17);
            this.radioButtonDeparture.TabIndex = 2;
            this.radioButtonDeparture.Text = "Departure Date Only";
            this.radioButtonDeparture.UseVisualStyleBackColor = true;
            // 
            // radioButtonArrival
            // 
            this.radioButtonArrival.AutoSize = true;
            this.radioButtonArrival.Checked = true;
            this.radioButtonArrival.Location = new System.Drawing.Point(6, 17);
            this.radioButtonArrival.Name = "radioButtonArrival";
            this.radioButtonArrival.Size = new System.Drawing.Size(104, 17);
            this.radioButtonArrival.TabIndex = 1;
            this.radioButtonArrival.TabStop = true;
            this.radioButtonArrival.Text = "Arrival Date Only";
            this.radioButtonArrival.UseVisualStyleBackColor = true;
            // 
            // GenerateButton
            // 
            this.GenerateButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.GenerateButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.GenerateButton.Location = new System.Drawing.Point(68, 246);
            this.GenerateButton.Name = "GenerateButton";
            this.GenerateButton.Size = new System.Drawing.Size(80, 23);
            this.GenerateButton.TabIndex = 33;
            this.GenerateButton.Text = "Generate";
            this.GenerateButton.Click += new System.EventHandler(this.GenerateButton_Click);
            // 
            // CloseButton
            // 
            this.CloseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.CloseButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CloseButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point,
        ((byte)(0)));
            this.CloseButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.CloseButton.Location = new System.Drawing.Point(155, 246);
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Size = new System.Drawing.Size(80, 23);
            this.CloseButton.TabIndex = 34;
            this.CloseButton.Text = "Close";
            this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
            // 
            // ReservationExportReport
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.CancelButton = this.CloseButton;
            this.ClientSize = new System.Drawing.Size(250, 278);
            this.Controls.Add(this.GenerateButton);
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.groupBoxReportDate);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.EndDateTimePicker);
            this.Controls.Add(this.EndLabel);
            this.Controls.Add(this.StartLabel);
            this.Controls.Add(this.StartDateTimePicker);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(256, 307);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(256, 307);
            this.Name = "ReservationExportReport";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Reservation Export Report";
            this.groupBox1.ResumeLayout(false);
            this.groupBoxReportDate.ResumeLayout(false);
            this.groupBoxReportDate.PerformLayout();
            this.ResumeLayout(false);

		}

        private System.ComponentModel.IContainer components;
        private GroupBox groupBox1;
        private Label reportNamelabel;
        private DateTimePicker EndDateTimePicker;
        private Label EndLabel;
        private Label StartLabel;
        private DateTimePicker StartDateTimePicker;
        private GroupBox groupBoxReportDate;
        private RadioButton radioButtonArrAndStayOver;
        private RadioButton radioButtonCaptureDate;
        private RadioButton radioButtonDeparture;
        private RadioButton radioButtonArrival;
        private Button GenerateButton;
        private Button CloseButton;
    }

}
