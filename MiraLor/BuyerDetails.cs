/*
 * Edits the buyer fields of a point-of-sale tab in a fixed dialog and writes them back through the
 * database server. The constructor copies the tab's fields into the controls and reshapes the form
 * depending on whether the configured ESD device is the thermal printer. OK checks the input,
 * copies trimmed values back onto PosTab and saves, closing only when the save succeeds. On the
 * thermal printer a B2B buyer's TPIN is checked with the tax-payer service, either by Validate or
 * by OK itself. On other devices the combo only controls whether an LPO number is entered.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Text;
using System.Windows.Forms;

namespace MiraLor
{
    /// <summary>
    /// Everything the dialog shows or saves depends on one test, ESDDeviceID against
    /// ThermalPrinter, repeated in the constructor, the combo handler and OK, so a change to one
    /// mode has to be carried into each of them.
    /// </summary>
    public class BuyerDetails : JalvaVel.FormTemplate
    {
        private System.Windows.Forms.TextBox textBoxLPONumber;
        private System.Windows.Forms.TextBox textBoxTPIN;
        private System.Windows.Forms.TextBox textBoxRegName;
        private System.Windows.Forms.TextBox textBoxTaxAccName;
        private System.Windows.Forms.TextBox textBoxAddress;
        private System.Windows.Forms.ComboBox comboBoxIsPrivilaged;
        private Elegant.Ui.Panel panel1;
        private System.Windows.Forms.Button buttonClose;
        private System.Windows.Forms.Button buttonOK;
        private Elegant.Ui.Label labelAddress;
        private Elegant.Ui.Label labelTaxAccName;
        private Elegant.Ui.Label labelRegName;
        private Elegant.Ui.Label labelTPIN;
        private Elegant.Ui.Label labelLPONumber;
        private Elegant.Ui.Label labelIsPrivilaged;
        private System.Windows.Forms.Button buttonValidate;
        /// <summary>
        /// Public so the edited tab outlives the dialog; SavePosTab receives it by ref, so after a
        /// successful OK this reference holds whatever the save returned.
        /// </summary>
        public JalvaVel.LordaliaWCF.BrameviaPosTab PosTab = null;

        /// <summary>
        /// Starts as (false, empty), so the first B2B OK always calls the tax-payer service; only
        /// buttonValidate sets it, and editing the TPIN afterwards is caught by the text comparison
        /// in OK rather than by resetting this.
        /// </summary>
        KeyValuePair<bool, string> mValidated = new KeyValuePair<bool,string>(false, "");

        private System.ComponentModel.IContainer components = null;

        public BuyerDetails(JalvaVel.LordaliaWCF.BrameviaPosTab pPosTab)
        {
            InitializeComponent();

            // For a closed tab on other devices, the buyer-type and LPO rows are hidden and the
            // form shrinks to the same 201-pixel height.
            if(pPosTab.Closed)
            {
                if(JalvaVel.SdlCache.Interfaces.ESDDeviceID != (int)PosESDDevices.ThermalPrinter)
                {
                    labelIsPrivilaged.Visible = comboBoxIsPrivilaged.Visible = textBoxLPONumber.Visible = labelLPONumber.Visible = false;
                    Size = new Size(Width, 201);
                    panel1.Size = panel1.MinimumSize;
                }
            }

            PosTab = pPosTab;

            // The LPO box is turned back on only by comboBoxIsPrivilaged_SelectedIndexChanged,
            // which runs when the SelectedIndex assignments below change the index; this line must
            // stay before them or a stored LPO number (index 1) would end up disabled.
            labelLPONumber.Enabled = textBoxLPONumber.Enabled = false;

            // Device 4 alone uses the TPIN service, so the Validate button and buyer-type list
            // exist only there.
            buttonValidate.Visible = JalvaVel.SdlCache.Interfaces.ESDDeviceID == (int)PosESDDevices.ThermalPrinter;
            if (JalvaVel.SdlCache.Interfaces.ESDDeviceID == (int)PosESDDevices.ThermalPrinter)
            {
                labelLPONumber.Visible = textBoxLPONumber.Visible = labelTaxAccName.Visible = textBoxTaxAccName.Visible = false;
                Size = new Size(Width, 201);
                panel1.Size = panel1.MinimumSize;

                // TPIN takes the registered-name slot and the name moves into the hidden
                // tax-account slot, so TPIN sits above the name it fills.
                labelTPIN.Location = labelRegName.Location;
                textBoxTPIN.Location = textBoxRegName.Location;
                labelRegName.Location = labelTaxAccName.Location;
                textBoxRegName.Location = textBoxTaxAccName.Location;

                labelIsPrivilaged.Text = "Buyer Type";
                labelIsPrivilaged.Width = 60;
                comboBoxIsPrivilaged.Items.Clear();
                comboBoxIsPrivilaged.Items.AddRange(new string[] { "B2B", "B2C", "B2Foreigner" });
                // BuyerType is used directly as the list index, so it must be 0, 1 or 2 to match
                // the three entries added above.
                comboBoxIsPrivilaged.SelectedIndex = PosTab.BuyerType;
            }
            else
            {
                // This branch keeps the two combo items loaded from resources, so only indexes 0
                // and 1 occur; for example, a stored LPO number selects 1 and unlocks the box,
                // while an empty one selects 0.
                textBoxLPONumber.Text = PosTab.BuyerLPONumber;
                // Without device 4 the combo only records whether an LPO number exists: 0 when
                // none is stored, 1 otherwise.
                comboBoxIsPrivilaged.SelectedIndex = string.IsNullOrEmpty(textBoxLPONumber.Text) ? 0 : 1;
                textBoxTaxAccName.Text = PosTab.BuyerTaxAccName;
            }

            // Loaded in both modes; a TPIN shown here from an earlier save still leaves mValidated
            // false, so a B2B OK repeats the service lookup for it.
            textBoxAddress.Text = PosTab.BuyerAddress;
            textBoxRegName.Text = PosTab.BuyerRegName;
            textBoxTPIN.Text = PosTab.BuyerTPIN;
        }

        /// <summary>
        /// On other devices an LPO number can be typed only while index 1 is selected; device 4
        /// keeps the LPO field disabled.
        /// </summary>
        private void comboBoxIsPrivilaged_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (JalvaVel.SdlCache.Interfaces.ESDDeviceID != (int)PosESDDevices.ThermalPrinter)
                textBoxLPONumber.Enabled = labelLPONumber.Enabled = comboBoxIsPrivilaged.SelectedIndex == 1;
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            if (JalvaVel.SdlCache.Interfaces.ESDDeviceID == (int)PosESDDevices.ThermalPrinter)
            {
                // SelectedIndex is -1 when nothing is chosen, for example when the tab's BuyerType
                // was -1 at load.
                if(comboBoxIsPrivilaged.SelectedIndex < 0)
                {
                    MessageBox.Show("Select Buyer Type.", "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    comboBoxIsPrivilaged.Focus();
                    return;
                }

                // Only index 0 (B2B) requires a TPIN and a successful lookup; B2C and B2Foreigner
                // save without one.
                if(comboBoxIsPrivilaged.SelectedIndex == 0)
                {
                    if(string.IsNullOrEmpty(textBoxTPIN.Text))
                    {
                        MessageBox.Show("TPIN must be specified when Buyer Type is B2B or B2G.", "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        textBoxLPONumber.Focus();
                        return;
                    }

                    // The server lookup is skipped only when Validate already succeeded for this
                    // exact TPIN; the stored TPIN is untrimmed while this compares against the
                    // trimmed text, so surrounding spaces force a second lookup.
                    if(!mValidated.Key || mValidated.Value != textBoxTPIN.Text.Trim())
                    {
                        var contact = JalvaVel.SdlDB.DBServer.ValidateTaxPayer(textBoxTPIN.Text.Trim());
                        // An empty registered name in the reply is the only failure signal checked
                        // here; the dialog stays open and nothing is saved.
                        if(string.IsNullOrEmpty(contact.BuyerRegName))
                        {
                            MessageBox.Show("Could not validate TPIN.", "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            textBoxLPONumber.Focus();
                            return;
                        }

                        // The service's name and address overwrite whatever the operator typed, so
                        // the saved details match the tax authority's record.
                        textBoxRegName.Text = contact.BuyerRegName;
                        textBoxAddress.Text = contact.BuyerAddress;
                    }
                }
            }
            else
            {

                // Index 1 means the buyer has an LPO, so the number is mandatory; index 0 needs
                // nothing more.
                if (comboBoxIsPrivilaged.SelectedIndex == 1 && string.IsNullOrEmpty(textBoxLPONumber.Text))
                {
                    MessageBox.Show("Insert LPO Number.", "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    textBoxLPONumber.Focus();
                    return;
                }
            }

            // The registered name is required on every device, after any lookup has had the chance
            // to fill it.
            if (string.IsNullOrEmpty(textBoxRegName.Text))
            {
                MessageBox.Show("Enter registered name.", "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                textBoxRegName.Focus();
            }
            else
            {
                // Every value is trimmed before it reaches the tab, and fields are written one by
                // one, so if the save below fails the tab object already holds the new values.
                PosTab.BuyerAddress = textBoxAddress.Text.Trim();

                // In the else branch, the LPO is stored only for index 1; with index 0 any text
                // left in the box, such as a loaded number after switching from 1 to 0, is saved
                // as empty.
                if (JalvaVel.SdlCache.Interfaces.ESDDeviceID == (int)PosESDDevices.ThermalPrinter)
                {
                    // Device 4 never keeps an LPO number; buyer type is stored in its place.
                    PosTab.BuyerLPONumber = string.Empty;
                    PosTab.BuyerType = comboBoxIsPrivilaged.SelectedIndex;
                }
                else
                    PosTab.BuyerLPONumber = comboBoxIsPrivilaged.SelectedIndex == 0 ? string.Empty : textBoxLPONumber.Text.Trim();
                PosTab.BuyerRegName = textBoxRegName.Text.Trim();
                PosTab.BuyerTaxAccName = textBoxTaxAccName.Text.Trim();
                PosTab.BuyerTPIN = textBoxTPIN.Text.Trim();

                // SavePosTab takes PosTab by ref and may replace it; the dialog closes only when
                // the save succeeds.
                if (!JalvaVel.SdlDB.DBServer.SavePosTab(ref PosTab))
                {
                    MessageBox.Show("Error saving buyer details", "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                    Close();
            }
        }

        /// <summary>
        /// Closes without saving; PosTab keeps its fields unless an earlier OK had already written
        /// them and then failed to save.
        /// </summary>
        private void buttonClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Reachable only on the thermal printer because the constructor hides the button
        /// elsewhere; it uses the same lookup and empty-name failure test as OK, so the two must
        /// change together.
        /// </summary>
        private void buttonValidate_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(textBoxTPIN.Text))
            {
                MessageBox.Show("TPIN must be specified.", "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                textBoxLPONumber.Focus();
                return;
            }

            var contact = JalvaVel.SdlDB.DBServer.ValidateTaxPayer(textBoxTPIN.Text.Trim());
            if (string.IsNullOrEmpty(contact.BuyerRegName))
            {
                MessageBox.Show("Could not validate TPIN.", "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                textBoxLPONumber.Focus();
                return;
            }

            textBoxRegName.Text = contact.BuyerRegName;
            textBoxAddress.Text = contact.BuyerAddress;
            // The service's buyer type replaces the operator's choice, which sets whether OK
            // repeats the lookup.
            comboBoxIsPrivilaged.SelectedIndex = contact.BuyerType;

            // Remembers which TPIN passed so OK can skip a second service call while the text is
            // unchanged.
            mValidated = new KeyValuePair<bool, string>(true, textBoxTPIN.Text);

        }

        /// <summary>
        /// components starts as null and InitializeComponent never assigns it, so the base Dispose
        /// call does all the work here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// Positions, sizes, texts and the two initial combo items come from the form's resources
        /// through ApplyResources. The constructor later moves, hides and refills some of these
        /// controls, so it must run after this method. Layout is suspended while the controls are
        /// added and resumed at the end.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MiraLor.BuyerDetails));
            this.textBoxLPONumber = new System.Windows.Forms.TextBox();
            this.textBoxTPIN = new System.Windows.Forms.TextBox();
            this.textBoxRegName = new System.Windows.Forms.TextBox();
            this.textBoxTaxAccName = new System.Windows.Forms.TextBox();
            this.textBoxAddress = new System.Windows.Forms.TextBox();
            this.comboBoxIsPrivilaged = new System.Windows.Forms.ComboBox();
            this.panel1 = new Elegant.Ui.Panel();
            this.buttonValidate = new System.Windows.Forms.Button();
            this.labelAddress = new Elegant.Ui.Label();
            this.labelTaxAccName = new Elegant.Ui.Label();
            this.labelRegName = new Elegant.Ui.Label();
            this.labelTPIN = new Elegant.Ui.Label();
            this.labelLPONumber = new Elegant.Ui.Label();
            this.labelIsPrivilaged = new Elegant.Ui.Label();
            this.buttonClose = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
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
            // comboBoxIsPrivilaged
            // 
            this.comboBoxIsPrivilaged.FormattingEnabled = true;
            this.comboBoxIsPrivilaged.Items.AddRange(new object[] {
            resources.GetString("comboBoxIsPrivilaged.Items"),
            resources.GetString("comboBoxIsPrivilaged.Items1")});
            resources.ApplyResources(this.comboBoxIsPrivilaged, "comboBoxIsPrivilaged");
            this.comboBoxIsPrivilaged.Name = "comboBoxIsPrivilaged";
            this.comboBoxIsPrivilaged.SelectedIndexChanged += new System.EventHandler(this.comboBoxIsPrivilaged_SelectedIndexChanged);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.buttonValidate);
            this.panel1.Controls.Add(this.labelAddress);
            this.panel1.Controls.Add(this.labelTaxAccName);
            this.panel1.Controls.Add(this.labelRegName);
            this.panel1.Controls.Add(this.labelTPIN);
            this.panel1.Controls.Add(this.labelLPONumber);
            this.panel1.Controls.Add(this.labelIsPrivilaged);
            this.panel1.Controls.Add(this.buttonClose);
            this.panel1.Controls.Add(this.buttonOK);
            this.panel1.Controls.Add(this.comboBoxIsPrivilaged);
            this.panel1.Controls.Add(this.textBoxTPIN);
            this.panel1.Controls.Add(this.textBoxLPONumber);
            this.panel1.Controls.Add(this.textBoxAddress);
            this.panel1.Controls.Add(this.textBoxRegName);
            this.panel1.Controls.Add(this.textBoxTaxAccName);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // buttonValidate
            // 
            resources.ApplyResources(this.buttonValidate, "buttonValidate");
            this.buttonValidate.BackColor = System.Drawing.Color.SteelBlue;
            this.buttonValidate.FlatAppearance.BorderColor = System.Drawing.SystemColors.ActiveCaption;
            this.buttonValidate.FlatAppearance.BorderSize = 0;
            this.buttonValidate.ForeColor = System.Drawing.Color.White;
            this.buttonValidate.Name = "buttonValidate";
            this.buttonValidate.UseVisualStyleBackColor = false;
            this.buttonValidate.Click += new System.EventHandler(this.buttonValidate_Click);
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
            // labelIsPrivilaged
            // 
            resources.ApplyResources(this.labelIsPrivilaged, "labelIsPrivilaged");
            this.labelIsPrivilaged.Name = "labelIsPrivilaged";
            this.labelIsPrivilaged.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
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
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ControlBox = false;
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BuyerDetails";
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}
