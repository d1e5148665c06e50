namespace SharedUtils
{
    partial class SuhOpeningBalance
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

        #region Wizard Generated Code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblDesc = new System.Windows.Forms.Label();
            this.btnClose = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            this.txtValue = new System.Windows.Forms.TextBox();
            this.textDepositLedgerOpening = new System.Windows.Forms.TextBox();
            this.labelDepositLedgerOpening = new System.Windows.Forms.Label();
            this.textInHouseLedgerOpening = new System.Windows.Forms.TextBox();
            this.labelInHouseLedgerOpening = new System.Windows.Forms.Label();
            this.textDebtorsLedgerOpening = new System.Windows.Forms.TextBox();
            this.labelDebtorsLedgerOpening = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblDesc
            // 
            this.lblDesc.AutoSize = true;
            this.lblDesc.Location = new System.Drawing.Point(12, 15);
            this.lblDesc.Name = "lblDesc";
            this.lblDesc.Size = new System.Drawing.Size(92, 13);
            this.lblDesc.TabIndex = 0;
            this.lblDesc.Text = "Opening Balance:";
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnClose.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnClose.Location = new System.Drawing.Point(252, 124);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(80, 25);
            this.btnClose.TabIndex = 3;
            this.btnClose.Text = "Close";
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // btnSave
            // 
            this.btnSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSave.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnSave.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnSave.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnSave.Location = new System.Drawing.Point(152, 124);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(94, 25);
            this.btnSave.TabIndex = 2;
            this.btnSave.Text = "Save & Close";
            this.btnSave.UseMnemonic = false;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // txtValue
            // 
            this.txtValue.Location = new System.Drawing.Point(193, 12);
            this.txtValue.Name = "txtValue";
            this.txtValue.Size = new System.Drawing.Size(140, 20);
            this.txtValue.TabIndex = 4;
            this.txtValue.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // textDepositLedgerOpening
            // 
            this.textDepositLedgerOpening.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.textDepositLedgerOpening.Location = new System.Drawing.Point(193, 64);
            this.textDepositLedgerOpening.Name = "textDepositLedgerOpening";
            this.textDepositLedgerOpening.ReadOnly = true;
            this.textDepositLedgerOpening.Size = new System.Drawing.Size(140, 20);
            this.textDepositLedgerOpening.TabIndex = 6;
            this.textDepositLedgerOpening.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // labelDepositLedgerOpening
            // 
            this.labelDepositLedgerOpening.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelDepositLedgerOpening.AutoSize = true;
            this.labelDepositLedgerOpening.Location = new System.Drawing.Point(12, 67);
            this.labelDepositLedgerOpening.Name = "labelDepositLedgerOpening";
            this.labelDepositLedgerOpening.Size = new System.Drawing.Size(167, 13);
            this.labelDepositLedgerOpening.TabIndex = 5;
            this.labelDepositLedgerOpening.Text = "Deposit Ledger Opening Balance:";
            // 
            // textInHouseLedgerOpening
            // 
            this.textInHouseLedgerOpening.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.textInHouseLedgerOpening.Location = new System.Drawing.Point(193, 90);
            this.textInHouseLedgerOpening.Name = "textInHouseLedgerOpening";
            this.textInHouseLedgerOpening.ReadOnly = true;
            this.textInHouseLedgerOpening.Size = new System.Drawing.Size(140, 20);
            this.textInHouseLedgerOpening.TabIndex = 8;
            this.textInHouseLedgerOpening.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // labelInHouseLedgerOpening
            // 
            this.labelInHouseLedgerOpening.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelInHouseLedgerOpening.AutoSize = true;
            this.labelInHouseLedgerOpening.Location = new System.Drawing.Point(12, 93);
            this.labelInHouseLedgerOpening.Name = "labelInHouseLedgerOpening";
            this.labelInHouseLedgerOpening.Size = new System.Drawing.Size(174, 13);
            this.labelInHouseLedgerOpening.TabIndex = 7;
            this.labelInHouseLedgerOpening.Text = "In-House Ledger Opening Balance:";
            // 
            // textDebtorsLedgerOpening
            // 
            this.textDebtorsLedgerOpening.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.textDebtorsLedgerOpening.Location = new System.Drawing.Point(193, 38);
            this.textDebtorsLedgerOpening.Name = "textDebtorsLedgerOpening";
            this.textDebtorsLedgerOpening.Size = new System.Drawing.Size(140, 20);
            this.textDebtorsLedgerOpening.TabIndex = 10;
            this.textDebtorsLedgerOpening.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // labelDebtorsLedgerOpening
            // 
            this.labelDebtorsLedgerOpening.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelDebtorsLedgerOpening.AutoSize = true;
            this.labelDebtorsLedgerOpening.Location = new System.Drawing.Point(12, 41);
            this.labelDebtorsLedgerOpening.Name = "labelDebtorsLedgerOpening";
            this.labelDebtorsLedgerOpening.Size = new System.Drawing.Size(168, 13);
            this.labelDebtorsLedgerOpening.TabIndex = 9;
            this.labelDebtorsLedgerOpening.Text = "Debtors Ledger Opening Balance:";
            // 
            // SuhOpeningBalance
            // 
            this.AcceptButton = this.btnSave;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(344, 161);
            this.ControlBox = false;
            this.Controls.Add(this.textDebtorsLedgerOpening);
            this.Controls.Add(this.labelDebtorsLedgerOpening);
            this.Controls.Add(this.textInHouseLedgerOpening);
            this.Controls.Add(this.labelInHouseLedgerOpening);
            this.Controls.Add(this.textDepositLedgerOpening);
            this.Controls.Add(this.labelDepositLedgerOpening);
            this.Controls.Add(this.txtValue);
            this.Controls.Add(this.lblDesc);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnClose);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(350, 190);
            this.MinimizeBox = false;
            this.Name = "SuhOpeningBalance";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Opening Balance";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblDesc;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.TextBox txtValue;
        private System.Windows.Forms.TextBox textDepositLedgerOpening;
        private System.Windows.Forms.Label labelDepositLedgerOpening;
        private System.Windows.Forms.TextBox textInHouseLedgerOpening;
        private System.Windows.Forms.Label labelInHouseLedgerOpening;
        private System.Windows.Forms.TextBox textDebtorsLedgerOpening;
        private System.Windows.Forms.Label labelDebtorsLedgerOpening;

    }
}
