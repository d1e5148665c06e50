/*
 * Shows a reconciliation's opening balance and lets the user edit it. The constructor picks one of
 * two layouts from pIsMonthEnd, limits what each input box accepts, then loads the balances for
 * pReconID through GetAccountingReconBalances and fills the boxes. In the full layout it also
 * shows debtors, deposit and in-house ledger opening balances; only the debtors box can be edited.
 * Save parses the main and debtors boxes into the public fields value and DebtorLedgerOpening, so
 * they hold the result once the dialog has closed.
 */
using System;
using System.Windows.Forms;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Structs;

namespace SharedUtils
{
    public partial class SuhOpeningBalance : FormTemplate
    {
        /// <summary>
        /// Set only when Save parses txtValue; otherwise it keeps 0.
        /// </summary>
        public decimal value;
        /// <summary>
        /// In month-end mode the debtors box is hidden and its text is never set, so parsing fails
        /// and this stays 0.
        /// </summary>
        public decimal DebtorLedgerOpening;

        /// <summary>
        /// pReconID selects the balances to load; pIsMonthEnd true gives the compact layout with a
        /// single input box.
        /// </summary>
        public SuhOpeningBalance(int pReconID, bool pIsMonthEnd)
        {
            // Both results start at 0 so that closing without a valid Save leaves a known value.
            this.value = 0.0m;
            this.DebtorLedgerOpening = 0.0m;
            InitializeComponent();
            if (pIsMonthEnd)
            {
                // Compact layout: the form shrinks to 210x79, the buttons move up under the one
                // box, and all ledger labels and boxes are hidden.
                txtValue.Location = new System.Drawing.Point(110, 12);
                txtValue.Size = new System.Drawing.Size(90, 20);
                this.ClientSize = new System.Drawing.Size(210, 79);
                lblDesc.Location = new System.Drawing.Point(12, 15);
                btnClose.Location = new System.Drawing.Point(120, 42);
                btnSave.Location = new System.Drawing.Point(34, 42);
                txtValue.Location = new System.Drawing.Point(110, 12);
                labelDebtorsLedgerOpening.Visible = false;
                labelDepositLedgerOpening.Visible = false;
                labelInHouseLedgerOpening.Visible = false;
                textDebtorsLedgerOpening.Visible = false;
                textDepositLedgerOpening.Visible = false;
                textInHouseLedgerOpening.Visible = false;
                // Input is limited to digits, comma and period, with the maximum length taken from
                // the OpeningBalance column of SdlMonthEnds.
                SulValidateText.initialise(this.txtValue, SdlCache.UIColumnLength("SdlMonthEnds", "OpeningBalance"), "0-9,.", true);
            }
            else
            {
                this.ClientSize = new System.Drawing.Size(345, 150);
                txtValue.Location = new System.Drawing.Point(192, 12);
                txtValue.Text = "0.00";
                textDebtorsLedgerOpening.Location = new System.Drawing.Point(192, 38);
                textDepositLedgerOpening.Location = new System.Drawing.Point(192, 64);
                textInHouseLedgerOpening.Location = new System.Drawing.Point(192, 90);
                lblDesc.Location = new System.Drawing.Point(10, 15);
                labelDebtorsLedgerOpening.Location = new System.Drawing.Point(10, 41);
                labelDepositLedgerOpening.Location = new System.Drawing.Point(10, 67);
                labelInHouseLedgerOpening.Location = new System.Drawing.Point(10, 93);
                btnSave.Location = new System.Drawing.Point(166, 119);
                btnClose.Location = new System.Drawing.Point(252, 119);
                // Each box's maximum length comes from its SdSalesRecon column, while the same
                // digit, comma and period character set applies to all.
                SulValidateText.initialise(this.txtValue, SdlCache.UIColumnLength("SdSalesRecon", "OpeningBalance"), "0-9,.", true);
                SulValidateText.initialise(this.textDepositLedgerOpening, SdlCache.UIColumnLength("SdSalesRecon", "DepositLedger_Closing"), "0-9,.", true);
                SulValidateText.initialise(this.textInHouseLedgerOpening, SdlCache.UIColumnLength("SdSalesRecon", "InHouseLedger_Closing"), "0-9,.", true);
                SulValidateText.initialise(this.textDebtorsLedgerOpening, SdlCache.UIColumnLength("SdSalesRecon", "DebtorLedger_Opening"), "0-9,.", true);
            }

            // The struct is passed by ref and read back afterwards, so the call fills in
            // OpeningBalance and the ledger opening values.
            var vReconStruct = new AccountingReconStruct { ReconID = pReconID, IsMonthEnd = pIsMonthEnd };
            SdlDB.DBServer.GetAccountingReconBalances(ref vReconStruct);
            this.txtValue.Text = vReconStruct.OpeningBalance.ToString("0.00");
            if (!pIsMonthEnd)
            {
                // The debtors box always starts at "0.00" instead of a loaded value; it is the
                // only ledger box that is both editable and read back on Save.
                this.textDebtorsLedgerOpening.Text = "0.00";
                this.textInHouseLedgerOpening.Text = vReconStruct.InHouseLedgerOpening.ToString("0.00");
                this.textDepositLedgerOpening.Text = vReconStruct.DepositLedgerOpening.ToString("0.00");
            }
        }

        /// <summary>
        /// Each field is updated only if its text parses, so empty or invalid text (for example
        /// "abc") keeps the earlier value.
        /// </summary>
        private void btnSave_Click(object sender, System.EventArgs e)
        {
            decimal result;
            if (decimal.TryParse(txtValue.Text, out result))
            {
                this.value = result;
            }
            if (decimal.TryParse(this.textDebtorsLedgerOpening.Text, out result))
            {
                this.DebtorLedgerOpening = result;
            }
            // The button's DialogResult is OK, so the dialog reports success when it closes.
            this.Close();
        }

        /// <summary>
        /// DialogResult is Cancel, and the public fields are left as they were.
        /// </summary>
        private void btnClose_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }

    }
}
