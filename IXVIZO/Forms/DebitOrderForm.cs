/*
 * Edits a client's debit order details. On load it copies the fields of mClient into the controls.
 * Save & Close validates the numeric fields and writes every control back into mClient, then
 * serializes the whole client with BinaryFormatter and hands the bytes to LANBERIX.SaveClient.
 * mClient must be assigned before the form is shown, because both Load and save dereference it.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Windows.Forms.Design;
using System.Runtime.Serialization.Formatters.Binary;
using static IXVIZO.Classes.Base;
using IXVIZO.Classes;
using JalvaVel;


namespace IXVIZO.Forms
{
    public partial class DebitOrderForm : Back
    {
        /// <summary>
        /// The same object is edited in place: save writes the control values into it before the
        /// send is attempted, so a failed send still leaves it changed.
        /// </summary>
        public LanteLio.Client mClient { get; set; }
        /// <summary>
        /// Becomes true only after a successful send and is never reset to false here, so after the
        /// dialog closes the caller can check whether any save went through.
        /// </summary>
        public bool Saved { get; set; }

        public DebitOrderForm()
        {
            InitializeComponent();
            this.DoubleBuffered = true;

        }

        bool save()
        {
            // An empty amount is stored as 0; any other text must parse as a decimal in the
            // current culture, or nothing is sent.
            decimal doAmount = 0.00M;
            // An empty branch code is stored as -1. For example "" gives -1, while "12a" shows the
            // warning and returns false before mClient is touched.
            int doBranchCode = -1;
            if ((textBoxDOAmount.Text != "" && !decimal.TryParse(textBoxDOAmount.Text, out doAmount))
                || (textBoxDOBranchCode.Text != "" && !int.TryParse(textBoxDOBranchCode.Text, out doBranchCode)))
            {
                MessageBox.Show(this, "The debit order amount or branch code is not a valid number !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            mClient.DebitOrderAmount = doAmount;
            mClient.DebitOrderAccHolder = textBoxDOAccHolder.Text;
            mClient.DebitOrderBankName = textBoxBank.Text;
            mClient.DebitOrderBranchName = textBoxDOBranchName.Text;
            mClient.DebitOrderBranchCode = doBranchCode;
            mClient.DebitOrderAccNo = textBoxDOAccNo.Text;
            mClient.IsCurrentAcc = checkBoxCurrentAcc.Checked;
            mClient.IsSavingsAcc = checkBoxSavings.Checked;
            mClient.IsTransAcc = checkBoxTransmissions.Checked;
            mClient.DebitOrderActiveMonth = comboBoxMonths.Text;

            MemoryStream ms = new MemoryStream();
            BinaryFormatter bf = new BinaryFormatter();

            bf.Serialize(ms, mClient);
            // ToArray still returns the written bytes after a MemoryStream is closed, so calling
            // Close first is harmless.
            ms.Close();
            byte[] bytes = ms.ToArray();

            bool success = false;
            success = LANBERIX.SaveClient(bytes);
            // The title is refreshed whether or not the save succeeded, but only for a positive
            // ClientID.
            if (mClient.ClientID > 0)
            {
                this.Text = (mClient.ClientID).ToString() + " - " + mClient.Name;
            }
            if (success)
            {
                Saved = true;
                MessageBox.Show(this, "The client's Debit Order details were saved successfully !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return success;
            }
            else
            {
                MessageBox.Show(this, "The client's Debit Order details could not be saved !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }
        }

        private void DebitOrderForm_Load(object sender, EventArgs e)
        {
            // The amount is shown in the current culture's format and re-parsed the same way on
            // save. A stored branch code of -1 reappears here as the text "-1".
            textBoxDOAmount.Text = Convert.ToString(mClient.DebitOrderAmount);
            textBoxDOAccHolder.Text = mClient.DebitOrderAccHolder;
            textBoxBank.Text = mClient.DebitOrderBankName;
            textBoxDOBranchName.Text = mClient.DebitOrderBranchName;
            textBoxDOBranchCode.Text = Convert.ToString(mClient.DebitOrderBranchCode);
            textBoxDOAccNo.Text = Convert.ToString(mClient.DebitOrderAccNo);
            checkBoxCurrentAcc.Checked = mClient.IsCurrentAcc;
            checkBoxSavings.Checked = mClient.IsSavingsAcc;
            checkBoxTransmissions.Checked = mClient.IsTransAcc;
            comboBoxMonths.Text = mClient.DebitOrderActiveMonth;
            SulValidateText.initialise(textBoxDOAccNo, 15, "0-9", true);
            
        }

        /// <summary>
        /// When save returns false the form stays open so the user can correct the input.
        /// </summary>
        private void buttonSaveClose_Click_1(object sender, EventArgs e)
        {
            if (save())
                Close();
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
