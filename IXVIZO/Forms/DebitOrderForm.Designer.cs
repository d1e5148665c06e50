namespace IXVIZO.Forms
{
    partial class DebitOrderForm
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

        private void InitializeComponent()
        {
            this.labelAmount = new System.Windows.Forms.Label();
            this.textBoxDOAmount = new System.Windows.Forms.TextBox();
            this.labelAccHolder = new System.Windows.Forms.Label();
            this.textBoxDOAccHolder = new System.Windows.Forms.TextBox();
            this.labelBank = new System.Windows.Forms.Label();
            this.textBoxBank = new System.Windows.Forms.TextBox();
            this.labelBranchName = new System.Windows.Forms.Label();
            this.textBoxDOBranchName = new System.Windows.Forms.TextBox();
            this.labelBranchCode = new System.Windows.Forms.Label();
            this.textBoxDOBranchCode = new System.Windows.Forms.TextBox();
            this.labelAccountNo = new System.Windows.Forms.Label();
            this.textBoxDOAccNo = new System.Windows.Forms.TextBox();
            this.labelAccType = new System.Windows.Forms.Label();
            this.checkBoxCurrentAcc = new System.Windows.Forms.CheckBox();
            this.checkBoxSavings = new System.Windows.Forms.CheckBox();
            this.checkBoxTransmissions = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.comboBoxMonths = new System.Windows.Forms.ComboBox();
            this.buttonSaveClose = new System.Windows.Forms.Button();
            this.buttonClose = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labelAmount
            // 
            this.labelAmount.AutoSize = true;
            this.labelAmount.BackColor = System.Drawing.Color.Transparent;
            this.labelAmount.Location = new System.Drawing.Point(117, 18);
            this.labelAmount.Name = "labelAmount";
            this.labelAmount.Size = new System.Drawing.Size(49, 13);
            this.labelAmount.TabIndex = 0;
            this.labelAmount.Text = "Amount: ";
            // 
            // textBoxDOAmount
            // 
            this.textBoxDOAmount.Location = new System.Drawing.Point(172, 15);
            this.textBoxDOAmount.Name = "textBoxDOAmount";
            this.textBoxDOAmount.ReadOnly = true;
            this.textBoxDOAmount.Size = new System.Drawing.Size(100, 20);
            this.textBoxDOAmount.TabIndex = 1;
            // 
            // labelAccHolder
            // 
            this.labelAccHolder.AutoSize = true;
            this.labelAccHolder.BackColor = System.Drawing.Color.Transparent;
            this.labelAccHolder.Location = new System.Drawing.Point(48, 52);
            this.labelAccHolder.Name = "labelAccHolder";
            this.labelAccHolder.Size = new System.Drawing.Size(118, 13);
            this.labelAccHolder.TabIndex = 2;
            this.labelAccHolder.Text = "Account Holder Name: ";
            // 
            // textBoxDOAccHolder
            // 
            this.textBoxDOAccHolder.Location = new System.Drawing.Point(172, 49);
            this.textBoxDOAccHolder.Name = "textBoxDOAccHolder";
            this.textBoxDOAccHolder.Size = new System.Drawing.Size(100, 20);
            this.textBoxDOAccHolder.TabIndex = 3;
            // 
            // labelBank
            // 
            this.labelBank.AutoSize = true;
            this.labelBank.BackColor = System.Drawing.Color.Transparent;
            this.labelBank.Location = new System.Drawing.Point(97, 80);
            this.labelBank.Name = "labelBank";
            this.labelBank.Size = new System.Drawing.Size(69, 13);
            this.labelBank.TabIndex = 4;
            this.labelBank.Text = "Bank Name: ";
            // 
            // textBoxBank
            // 
            this.textBoxBank.Location = new System.Drawing.Point(172, 77);
            this.textBoxBank.Name = "textBoxBank";
            this.textBoxBank.Size = new System.Drawing.Size(100, 20);
            this.textBoxBank.TabIndex = 5;
            // 
            // labelBranchName
            // 
            this.labelBranchName.AutoSize = true;
            this.labelBranchName.BackColor = System.Drawing.Color.Transparent;
            this.labelBranchName.Location = new System.Drawing.Point(91, 110);
            this.labelBranchName.Name = "labelBranchName";
            this.labelBranchName.Size = new System.Drawing.Size(75, 13);
            this.labelBranchName.TabIndex = 6;
            this.labelBranchName.Text = "Branch Name:";
            // 
            // textBoxDOBranchName
            // 
            this.textBoxDOBranchName.Location = new System.Drawing.Point(172, 107);
            this.textBoxDOBranchName.Name = "textBoxDOBranchName";
            this.textBoxDOBranchName.Size = new System.Drawing.Size(100, 20);
            this.textBoxDOBranchName.TabIndex = 7;
            // 
            // labelBranchCode
            // 
            this.labelBranchCode.AutoSize = true;
            this.labelBranchCode.BackColor = System.Drawing.Color.Transparent;
            this.labelBranchCode.Location = new System.Drawing.Point(91, 138);
            this.labelBranchCode.Name = "labelBranchCode";
            this.labelBranchCode.Size = new System.Drawing.Size(75, 13);
            this.labelBranchCode.TabIndex = 8;
            this.labelBranchCode.Text = "Branch Code: ";
            // 
            // textBoxDOBranchCode
            // 
            this.textBoxDOBranchCode.Location = new System.Drawing.Point(172, 135);
            this.textBoxDOBranchCode.Name = "textBoxDOBranchCode";
            this.textBoxDOBranchCode.Size = new System.Drawing.Size(100, 20);
            this.textBoxDOBranchCode.TabIndex = 9;
            // 
            // labelAccountNo
            // 
            this.labelAccountNo.AutoSize = true;
            this.labelAccountNo.BackColor = System.Drawing.Color.Transparent;
            this.labelAccountNo.Location = new System.Drawing.Point(73, 169);
            this.labelAccountNo.Name = "labelAccountNo";
            this.labelAccountNo.Size = new System.Drawing.Size(93, 13);
            this.labelAccountNo.TabIndex = 10;
            this.labelAccountNo.Text = "Account Number: ";
            // 
            // textBoxDOAccNo
            // 
            this.textBoxDOAccNo.Location = new System.Drawing.Point(172, 166);
            this.textBoxDOAccNo.Name = "textBoxDOAccNo";
            this.textBoxDOAccNo.Size = new System.Drawing.Size(100, 20);
            this.textBoxDOAccNo.TabIndex = 11;
            // 
            // labelAccType
            // 
            this.labelAccType.AutoSize = true;
            this.labelAccType.BackColor = System.Drawing.Color.Transparent;
            this.labelAccType.Location = new System.Drawing.Point(83, 201);
            this.labelAccType.Name = "labelAccType";
            this.labelAccType.Size = new System.Drawing.Size(83, 13);
            this.labelAccType.TabIndex = 12;
            this.labelAccType.Text = "Account Type:  ";
            // 
            // checkBoxCurrentAcc
            // 
            this.checkBoxCurrentAcc.AutoSize = true;
            this.checkBoxCurrentAcc.BackColor = System.Drawing.Color.Transparent;
            this.checkBoxCurrentAcc.Location = new System.Drawing.Point(172, 201);
            this.checkBoxCurrentAcc.Name = "checkBoxCurrentAcc";
            this.checkBoxCurrentAcc.Size = new System.Drawing.Size(103, 17);
            this.checkBoxCurrentAcc.TabIndex = 13;
            this.checkBoxCurrentAcc.Text = "Current Account";
            this.checkBoxCurrentAcc.UseVisualStyleBackColor = false;
            // 
            // checkBoxSavings
            // 
            this.checkBoxSavings.AutoSize = true;
            this.checkBoxSavings.BackColor = System.Drawing.Color.Transparent;
            this.checkBoxSavings.Location = new System.Drawing.Point(172, 225);
            this.checkBoxSavings.Name = "checkBoxSavings";
            this.checkBoxSavings.Size = new System.Drawing.Size(64, 17);
            this.checkBoxSavings.TabIndex = 14;
            this.checkBoxSavings.Text = "Savings";
            this.checkBoxSavings.UseVisualStyleBackColor = false;
            // 
            // checkBoxTransmissions
            // 
            this.checkBoxTransmissions.AutoSize = true;
            this.checkBoxTransmissions.BackColor = System.Drawing.Color.Transparent;
            this.checkBoxTransmissions.Location = new System.Drawing.Point(172, 249);
            this.checkBoxTransmissions.Name = "checkBoxTransmissions";
            this.checkBoxTransmissions.Size = new System.Drawing.Size(92, 17);
            this.checkBoxTransmissions.TabIndex = 15;
            this.checkBoxTransmissions.Text = "Transmissions";
            this.checkBoxTransmissions.UseVisualStyleBackColor = false;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Location = new System.Drawing.Point(64, 283);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(102, 13);
            this.label1.TabIndex = 16;
            this.label1.Text = "Month of Activation:";
            // 
            // comboBoxMonths
            // 
            this.comboBoxMonths.FormattingEnabled = true;
            this.comboBoxMonths.Items.AddRange(new object[] {
            "January",
            "February",
            "March\t",
            "April\t",
            "May\t",
            "June\t",
            "July\t",
            "August\t",
            "September\t",
            "October\t",
            "November\t",
            "December"});
            this.comboBoxMonths.Location = new System.Drawing.Point(172, 280);
            this.comboBoxMonths.Name = "comboBoxMonths";
            this.comboBoxMonths.Size = new System.Drawing.Size(104, 21);
            this.comboBoxMonths.TabIndex = 17;
            // 
            // buttonSaveClose
            // 
            this.buttonSaveClose.ForeColor = System.Drawing.Color.Black;
            this.buttonSaveClose.Location = new System.Drawing.Point(115, 307);
            this.buttonSaveClose.Name = "buttonSaveClose";
            this.buttonSaveClose.Size = new System.Drawing.Size(80, 23);
            this.buttonSaveClose.TabIndex = 18;
            this.buttonSaveClose.Text = "Save && Close";
            this.buttonSaveClose.UseVisualStyleBackColor = true;
            this.buttonSaveClose.Click += new System.EventHandler(this.buttonSaveClose_Click_1);
            // 
            // buttonClose
            // 
            this.buttonClose.ForeColor = System.Drawing.Color.Black;
            this.buttonClose.Location = new System.Drawing.Point(201, 307);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(75, 23);
            this.buttonClose.TabIndex = 19;
            this.buttonClose.Text = "Close";
            this.buttonClose.UseVisualStyleBackColor = true;
            this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
            // 
            // DebitOrderForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 340);
            this.Controls.Add(this.buttonClose);
            this.Controls.Add(this.buttonSaveClose);
            this.Controls.Add(this.comboBoxMonths);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.checkBoxTransmissions);
            this.Controls.Add(this.checkBoxSavings);
            this.Controls.Add(this.checkBoxCurrentAcc);
            this.Controls.Add(this.labelAccType);
            this.Controls.Add(this.textBoxDOAccNo);
            this.Controls.Add(this.labelAccountNo);
            this.Controls.Add(this.textBoxDOBranchCode);
            this.Controls.Add(this.labelBranchCode);
            this.Controls.Add(this.textBoxDOBranchName);
            this.Controls.Add(this.labelBranchName);
            this.Controls.Add(this.textBoxBank);
            this.Controls.Add(this.labelBank);
            this.Controls.Add(this.textBoxDOAccHolder);
            this.Controls.Add(this.labelAccHolder);
            this.Controls.Add(this.textBoxDOAmount);
            this.Controls.Add(this.labelAmount);
            this.ForeColor = System.Drawing.Color.White;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "DebitOrderForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Debit Order";
            this.Load += new System.EventHandler(this.DebitOrderForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Label labelAmount;
        private System.Windows.Forms.TextBox textBoxDOAmount;
        private System.Windows.Forms.Label labelAccHolder;
        private System.Windows.Forms.TextBox textBoxDOAccHolder;
        private System.Windows.Forms.Label labelBank;
        private System.Windows.Forms.TextBox textBoxBank;
        private System.Windows.Forms.Label labelBranchName;
        private System.Windows.Forms.TextBox textBoxDOBranchName;
        private System.Windows.Forms.Label labelBranchCode;
        private System.Windows.Forms.TextBox textBoxDOBranchCode;
        private System.Windows.Forms.Label labelAccountNo;
        private System.Windows.Forms.TextBox textBoxDOAccNo;
        private System.Windows.Forms.Label labelAccType;
        private System.Windows.Forms.CheckBox checkBoxCurrentAcc;
        private System.Windows.Forms.CheckBox checkBoxSavings;
        private System.Windows.Forms.CheckBox checkBoxTransmissions;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox comboBoxMonths;
        private System.Windows.Forms.Button buttonSaveClose;
        private System.Windows.Forms.Button buttonClose;
    }
}
