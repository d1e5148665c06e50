/*
 * A dialog that asks for a reason before a point-of-sale tab is turned into a credit note, showing
 * the tab's name, invoice number, total and buyer details. The constructor sets which fields are
 * editable or visible, then populateFields copies values from PosTab into the text boxes. The
 * buyer-details button can replace PosTab and refill the boxes. OK checks the reason, marks PosTab
 * as a credit note copy and saves it through SavePosTab, restoring the old values if the save
 * fails. The caller reads the public DialogResult, Reason and PosTab fields once the dialog has
 * closed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using JalvaVel.LordaliaWCF;

namespace MiraLor
{
    public class CreditNoteDetails : JalvaVel.FormTemplate
    {
        private TextBox textBoxLPONumber;
        private TextBox textBoxTPIN;
        private TextBox textBoxRegName;
        private TextBox textBoxTaxAccName;
        private TextBox textBoxAddress;
        private Elegant.Ui.Panel panel1;
        private Button buttonClose;
        private Button buttonOK;
        private TextBox textBoxReason;
        private TextBox textBoxTotal;
        private TextBox textBoxInvoiceNo;
        private TextBox textBoxTableName;
        private Button buttonBuyerDetails;
        private Elegant.Ui.Label labelAddress;
        private Elegant.Ui.Label labelTaxAccName;
        private Elegant.Ui.Label labelRegName;
        private Elegant.Ui.Label labelTPIN;
        private Elegant.Ui.Label labelLPONumber;
        private Elegant.Ui.Label labelTableName;
        private Elegant.Ui.Label labelInvoiceNo;
        private Elegant.Ui.Label labelTotal;
        private Elegant.Ui.Label labelEnterReason;
        /// <summary>
        /// The tab being credited. Both the buyer dialog and SavePosTab can replace this reference,
        /// so callers should read it after the dialog closes rather than keep their own copy.
        /// </summary>
        public BrameviaPosTab PosTab = null;
        /// <summary>
        /// Starts as Cancel, so closing by any path other than a successful save leaves it Cancel.
        /// </summary>
        public DialogResult DialogResult = System.Windows.Forms.DialogResult.Cancel;
        /// <summary>
        /// Set from the reason box only on OK; it stays empty if the dialog is cancelled.
        /// </summary>
        public string Reason = string.Empty;

        private decimal mAmount = 0;
        private int mInvoiceID = -1;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// pPosTab must not be null, since its Closed and BuyerRegName values are read here.
        /// InitializeComponent must run before any control is touched.
        /// </summary>
        public CreditNoteDetails(BrameviaPosTab pPosTab, decimal pAmount, int pInvoiceID)
            : base()
        {
            InitializeComponent();
            PosTab = pPosTab;

            // The reference fields can be edited only while the tab is still open; on a closed tab
            // they are read-only.
            textBoxLPONumber.Enabled = textBoxAddress.Enabled = textBoxInvoiceNo.Enabled = textBoxRegName.Enabled =
                textBoxTableName.Enabled = textBoxTaxAccName.Enabled = textBoxTotal.Enabled = textBoxTPIN.Enabled = !PosTab.Closed;

            buttonBuyerDetails.Visible = false;
            // With no registered buyer name, the buyer fields are hidden and the dialog is shrunk.
            // The buyer-details button is shown so the details can be entered.
            if (string.IsNullOrEmpty(pPosTab.BuyerRegName))
            {
                buttonBuyerDetails.Visible = true;
                textBoxLPONumber.Visible = textBoxAddress.Visible = textBoxRegName.Visible = textBoxTaxAccName.Visible = textBoxTPIN.Visible =
                   labelLPONumber.Visible = labelAddress.Visible = labelRegName.Visible = labelTaxAccName.Visible = labelTPIN.Visible = false;
                // Size, MaximumSize and MinimumSize are set to the same value, so the smaller
                // dialog cannot be resized.
                this.Size = this.MaximumSize = this.MinimumSize = new System.Drawing.Size(337, 256);

                // Each button moves up 75 pixels to fill the space left by the hidden buyer rows
                // in the smaller form.
                buttonOK.Location = new Point(buttonOK.Location.X, buttonOK.Location.Y - 75);
                buttonClose.Location = new Point(buttonClose.Location.X, buttonClose.Location.Y - 75);
                buttonBuyerDetails.Location = new Point(buttonBuyerDetails.Location.X, buttonBuyerDetails.Location.Y - 75);
            }

            mAmount = pAmount;
            mInvoiceID = pInvoiceID;

            // This runs last because populateFields reads mAmount and mInvoiceID, which are set
            // just above.
            populateFields();
        }

        /// <summary>
        /// Overwrites each display box from PosTab and the stored amount and ID. textBoxReason is
        /// not touched, so a reason already typed survives a refresh after the buyer dialog.
        /// </summary>
        private void populateFields() {
            textBoxTableName.Text = PosTab.Name;
            // An invoice ID of zero or less, including the default -1, means there is no invoice,
            // so the box stays blank.
            textBoxInvoiceNo.Text = mInvoiceID > 0 ? mInvoiceID.ToString() : "";
            // For example, an amount of 12.5 is shown as "12.50".
            textBoxTotal.Text = mAmount.ToString("0.00");

            textBoxLPONumber.Text = PosTab.BuyerLPONumber;
            textBoxAddress.Text = PosTab.BuyerAddress;
            textBoxRegName.Text = PosTab.BuyerRegName;
            textBoxTaxAccName.Text = PosTab.BuyerTaxAccName;
            textBoxTPIN.Text = PosTab.BuyerTPIN;
        }

        /// <summary>
        /// IsNullOrEmpty lets a reason made only of spaces through. With an empty reason the dialog
        /// stays open and focus returns to the reason box.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(textBoxReason.Text))
            {
                MessageBox.Show("Enter Reason.", "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                textBoxReason.Focus();
            }
            else
            {
                // Keep the original tab's ID before clearing it, so the credit note can still
                // point back to the bill it reverses.
                var vPrevCNOrigPosTabID = PosTab.CNOrigPosTabID;
                var vPrevPosTabID = PosTab.PosTabID;
                string vPrevName = PosTab.Name;
                PosTab.CNOrigPosTabID = PosTab.PosTabID;
                // An ID of -1 makes SavePosTab write a new record rather than overwrite the
                // original bill.
                PosTab.PosTabID = -1;
                // For example, a tab named "Table 4" is saved as "Table 4 (CN)".
                PosTab.Name = PosTab.Name + " (CN)";

                Reason = textBoxReason.Text;
                // DialogResult is set to OK before the save runs and is put back to Cancel when the
                // save fails, so the caller does not go on to the credit note.
                DialogResult = System.Windows.Forms.DialogResult.OK;

                // SavePosTab takes PosTab by ref, so after this call the field may hold a
                // different object that carries the stored ID.
                if (!JalvaVel.SdlDB.DBServer.SavePosTab(ref PosTab))
                {
                    // The three tab values and DialogResult are restored so the caller sees the
                    // tab as it was and a Cancel result.
                    PosTab.CNOrigPosTabID = vPrevCNOrigPosTabID;
                    PosTab.PosTabID = vPrevPosTabID;
                    PosTab.Name = vPrevName;
                    DialogResult = System.Windows.Forms.DialogResult.Cancel;
                    MessageBox.Show("Error saving buyer details", "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                    this.Close(); 
            }
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            // Closing here leaves DialogResult at Cancel and Reason unchanged.
            this.Close();
        }

        private void buttonBuyerDetails_Click(object sender, EventArgs e)
        {
            BuyerDetails vBuyerDetails = new BuyerDetails(PosTab);
            // ShowDialog blocks until the buyer dialog closes. PosTab is taken from it whatever
            // that dialog's result was.
            vBuyerDetails.ShowDialog();

            // The buyer dialog may give back a changed tab, so take its PosTab and redraw the
            // fields from it.
            PosTab = vBuyerDetails.PosTab;

            populateFields();
            
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Only the designer's components container is disposed here. The controls are released
            // by base.Dispose.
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CreditNoteDetails));
            this.textBoxLPONumber = new System.Windows.Forms.TextBox();
            this.textBoxTPIN = new System.Windows.Forms.TextBox();
            this.textBoxRegName = new System.Windows.Forms.TextBox();
            this.textBoxTaxAccName = new System.Windows.Forms.TextBox();
            this.textBoxAddress = new System.Windows.Forms.TextBox();
            this.panel1 = new Elegant.Ui.Panel();
            this.labelTableName = new Elegant.Ui.Label();
            this.labelInvoiceNo = new Elegant.Ui.Label();
            this.labelTotal = new Elegant.Ui.Label();
            this.labelEnterReason = new Elegant.Ui.Label();
            this.labelAddress = new Elegant.Ui.Label();
            this.labelTaxAccName = new Elegant.Ui.Label();
            this.labelRegName = new Elegant.Ui.Label();
            this.labelTPIN = new Elegant.Ui.Label();
            this.labelLPONumber = new Elegant.Ui.Label();
            this.textBoxReason = new System.Windows.Forms.TextBox();
            this.textBoxTotal = new System.Windows.Forms.TextBox();
            this.textBoxInvoiceNo = new System.Windows.Forms.TextBox();
            this.textBoxTableName = new System.Windows.Forms.TextBox();
            this.buttonClose = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonBuyerDetails = new System.Windows.Forms.Button();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // textBoxLPONumber
            // 
            resources.ApplyResources(this.textBoxLPONumber, "textBoxLPONumber");
            this.textBoxLPONumber.Name = "textBoxLPONumber";
            // 
            // textBoxTPIN
            // 
            resources.ApplyResources(this.textBoxTPIN, "textBoxTPIN");
            this.textBoxTPIN.Name = "textBoxTPIN";
            // 
            // textBoxRegName
            // 
            resources.ApplyResources(this.textBoxRegName, "textBoxRegName");
            this.textBoxRegName.Name = "textBoxRegName";
            // 
            // textBoxTaxAccName
            // 
            resources.ApplyResources(this.textBoxTaxAccName, "textBoxTaxAccName");
            this.textBoxTaxAccName.Name = "textBoxTaxAccName";
            // 
            // textBoxAddress
            // 
            resources.ApplyResources(this.textBoxAddress, "textBoxAddress");
            this.textBoxAddress.Name = "textBoxAddress";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.labelTableName);
            this.panel1.Controls.Add(this.labelInvoiceNo);
            this.panel1.Controls.Add(this.labelTotal);
            this.panel1.Controls.Add(this.labelEnterReason);
            this.panel1.Controls.Add(this.labelAddress);
            this.panel1.Controls.Add(this.labelTaxAccName);
            this.panel1.Controls.Add(this.labelRegName);
            this.panel1.Controls.Add(this.labelTPIN);
            this.panel1.Controls.Add(this.labelLPONumber);
            this.panel1.Controls.Add(this.textBoxReason);
            this.panel1.Controls.Add(this.textBoxTotal);
            this.panel1.Controls.Add(this.textBoxInvoiceNo);
            this.panel1.Controls.Add(this.textBoxTableName);
            this.panel1.Controls.Add(this.buttonClose);
            this.panel1.Controls.Add(this.buttonOK);
            this.panel1.Controls.Add(this.textBoxTPIN);
            this.panel1.Controls.Add(this.textBoxLPONumber);
            this.panel1.Controls.Add(this.textBoxAddress);
            this.panel1.Controls.Add(this.textBoxRegName);
            this.panel1.Controls.Add(this.textBoxTaxAccName);
            this.panel1.Controls.Add(this.buttonBuyerDetails);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // labelTableName
            // 
            resources.ApplyResources(this.labelTableName, "labelTableName");
            this.labelTableName.Name = "labelTableName";
            this.labelTableName.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelInvoiceNo
            // 
            resources.ApplyResources(this.labelInvoiceNo, "labelInvoiceNo");
            this.labelInvoiceNo.Name = "labelInvoiceNo";
            this.labelInvoiceNo.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelTotal
            // 
            resources.ApplyResources(this.labelTotal, "labelTotal");
            this.labelTotal.Name = "labelTotal";
            this.labelTotal.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelEnterReason
            // 
            resources.ApplyResources(this.labelEnterReason, "labelEnterReason");
            this.labelEnterReason.Name = "labelEnterReason";
            this.labelEnterReason.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelAddress
            // 
            resources.ApplyResources(this.labelAddress, "labelAddress");
            this.labelAddress.Name = "labelAddress";
            this.labelAddress.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelTaxAccName
            // 
            resources.ApplyResources(this.labelTaxAccName, "labelTaxAccName");
            this.labelTaxAccName.Name = "labelTaxAccName";
            this.labelTaxAccName.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelRegName
            // 
            resources.ApplyResources(this.labelRegName, "labelRegName");
            this.labelRegName.Name = "labelRegName";
            this.labelRegName.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelTPIN
            // 
            resources.ApplyResources(this.labelTPIN, "labelTPIN");
            this.labelTPIN.Name = "labelTPIN";
            this.labelTPIN.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelLPONumber
            // 
            resources.ApplyResources(this.labelLPONumber, "labelLPONumber");
            this.labelLPONumber.Name = "labelLPONumber";
            this.labelLPONumber.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // textBoxReason
            // 
            resources.ApplyResources(this.textBoxReason, "textBoxReason");
            this.textBoxReason.Name = "textBoxReason";
            // 
            // textBoxTotal
            // 
            resources.ApplyResources(this.textBoxTotal, "textBoxTotal");
            this.textBoxTotal.Name = "textBoxTotal";
            // 
            // textBoxInvoiceNo
            // 
            resources.ApplyResources(this.textBoxInvoiceNo, "textBoxInvoiceNo");
            this.textBoxInvoiceNo.Name = "textBoxInvoiceNo";
            // 
            // textBoxTableName
            // 
            resources.ApplyResources(this.textBoxTableName, "textBoxTableName");
            this.textBoxTableName.Name = "textBoxTableName";
            // 
            // buttonClose
            // 
            resources.ApplyResources(this.buttonClose, "buttonClose");
            this.buttonClose.BackColor = System.Drawing.Color.SteelBlue;
            this.buttonClose.FlatAppearance.BorderColor = System.Drawing.SystemColors.ActiveCaption;
            this.buttonClose.FlatAppearance.BorderSize = 0;
            this.buttonClose.ForeColor = System.Drawing.Color.White;
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.UseVisualStyleBackColor = false;
            this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.BackColor = System.Drawing.Color.SteelBlue;
            this.buttonOK.FlatAppearance.BorderColor = System.Drawing.SystemColors.ActiveCaption;
            this.buttonOK.FlatAppearance.BorderSize = 0;
            this.buttonOK.ForeColor = System.Drawing.Color.White;
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.UseVisualStyleBackColor = false;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonBuyerDetails
            // 
            resources.ApplyResources(this.buttonBuyerDetails, "buttonBuyerDetails");
            this.buttonBuyerDetails.BackColor = System.Drawing.Color.SteelBlue;
            this.buttonBuyerDetails.FlatAppearance.BorderColor = System.Drawing.SystemColors.ActiveCaption;
            this.buttonBuyerDetails.FlatAppearance.BorderSize = 0;
            this.buttonBuyerDetails.ForeColor = System.Drawing.Color.White;
            this.buttonBuyerDetails.Name = "buttonBuyerDetails";
            this.buttonBuyerDetails.UseVisualStyleBackColor = false;
            this.buttonBuyerDetails.Click += new System.EventHandler(this.buttonBuyerDetails_Click);
            // 
            // CreditNoteDetails
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ControlBox = false;
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CreditNoteDetails";
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
