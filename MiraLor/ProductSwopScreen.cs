/*
 * Lets a user replace one reservation charge that has no invoice yet with one or more POS
 * transactions for the same stay. The constructor fills the reservation grid from
 * SuhAddTab.GetUnProcessedProducts and the POS grid from the passed transactions after filtering
 * them through SdlCache. Checkbox clicks and price entry feed calculateBalance, which shows the
 * ticked totals and colours the balance red when it is negative; mayProcess later reads that
 * colour. ProcessBtn_Click loads the ticked charge, rewrites each ticked POS transaction onto the
 * reservation with recalculated tax through EditTransaction3, and cancels the charge once every
 * edit succeeded. The mIsProcessing flag is shared by the handlers to keep that sequence from
 * being re-entered.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Structs;

namespace MiraLor
{
    /// <summary>
    /// Form that swaps one charged reservation product for one or more POS products. The screen is
    /// only usable when both grids end up with at least one row; otherwise Load closes it.
    /// </summary>
    public class ProductSwopScreen: FormTemplate
    {
        /// <summary>
        /// Starts false and is reset to false on each exit path of ProcessBtn_Click. Only the POS
        /// grid's click and cell-enter handlers check it; the reservation grid's click handler does
        /// not.
        /// </summary>
        private bool mIsProcessing;
        /// <summary>
        /// Set to true only when the user confirms the Close button's prompt. Closing after a full
        /// swap or from Load leaves it false, so IsClosed separates a confirmed Close-button exit
        /// from those closes.
        /// </summary>
        private bool mIsClosed;
        /// <summary>
        /// Each row's Tag holds the product ID and the hidden hdrTransactionID column the POS
        /// transaction ID. Several rows may be ticked, and the Unit and Amount columns are not
        /// read-only.
        /// </summary>
        private DataGridView PosProductsDataGridView;
        /// <summary>
        /// Lists unprocessed reservation products. Its hidden hdrResTransactionID column names the
        /// charge that a swap replaces.
        /// </summary>
        private DataGridView ResProductsDataGridView;
        private Label label1;
        private Label label2;
        private Button ProcessBtn;
        private Label label3;
        private Label lblPosTotal;
        private Label label5;
        private Label lblBalance;
        private Label lblResTotal;
        private Label label6;
        private Button closeBtn;
        private DataGridViewCheckBoxColumn hdrResCbx;
        private DataGridViewTextBoxColumn hdrResProduct;
        private DataGridViewTextBoxColumn hdrResQty;
        private DataGridViewTextBoxColumn hdrResUnit;
        private DataGridViewTextBoxColumn hdrResAmount;
        private DataGridViewTextBoxColumn hdrResRoom;
        private DataGridViewTextBoxColumn hdrResEffective;
        private DataGridViewTextBoxColumn hdrResTransactionID;
        private DataGridViewCheckBoxColumn hdrCbx;
        private DataGridViewTextBoxColumn hdrProduct;
        private DataGridViewTextBoxColumn hdrQty;
        private DataGridViewTextBoxColumn hdrUnit;
        private DataGridViewTextBoxColumn hdrAmount;
        private DataGridViewTextBoxColumn hdrTransactionID;

        /// <summary>
        /// Exposes mIsClosed; within this form only closeBtn_Click ever sets it, and only to true.
        /// </summary>
        public Boolean IsClosed { get { return mIsClosed; } set { mIsClosed = value; } }

        // required designer variable
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// pResDetails is read before any check, so it must not be null. pPosProductTransactions
        /// may be null or empty, which leaves both grids unfilled.
        /// </summary>
        public ProductSwopScreen(ReservationDetails pResDetails, List<BrameviaTransaction> pPosProductTransactions)
        {
            // InitializeComponent must run first because the load methods below write to the grids
            // and labels it creates.
            InitializeComponent();
            // Hides the title-bar control box, including its close button.
            ControlBox = false;

            // The grids stay empty when there is no valid reservation or no POS transactions, and
            // Load then closes the form.
            if (pResDetails.ReservationID <= 0)
                return;

            if (pPosProductTransactions == null)
                return;

            if (pPosProductTransactions.Count <= 0)
                return;

            mIsProcessing = false;
            loadReservationProducts(pResDetails);
            loadPOSProducts(pPosProductTransactions);

            // TopMost is set only on the path where the grids were loaded; an early return leaves
            // the form at its default z-order.
            TopMost = true;
            BringToFront();
        }
        /// <summary>
        /// Runs before the form is first shown, after the constructor has either filled or skipped
        /// both grids.
        /// </summary>
        private void ProductSwopScreen_Load(object sender, EventArgs e)
        {
            // Either grid being empty leaves nothing to swap, so the form closes before it is
            // shown.
            if ((ResProductsDataGridView.RowCount <= 0) || (PosProductsDataGridView.RowCount <= 0))
                Close();
        }
        /// <summary>
        /// Rebuilds the reservation grid from the unprocessed products returned for the
        /// reservation, account and contact, and writes their summed TotalPrice to lblResTotal.
        /// </summary>
        private void loadReservationProducts(ReservationDetails pResDetails)
        {
            // The grid is cleared before the ID check, so an invalid reservation leaves it empty
            // rather than showing older rows.
            ResProductsDataGridView.Rows.Clear();
            if (pResDetails.ReservationID <= 0)
                return;

            List<ReservationProductDetails> rProducts = SuhAddTab.GetUnProcessedProducts(pResDetails.ReservationID, pResDetails.AccountID, pResDetails.ContactID);
            // With no products, lblResTotal keeps its designer text instead of receiving a
            // computed zero total.
            if (rProducts.Count <= 0)
                return;

            Decimal mTotal = 0;
            foreach (ReservationProductDetails T in rProducts)
            {
                // Rows.Add appends one empty row. RowCount - 1 addresses that row because
                // AllowUserToAddRows is false, so there is no trailing new-row placeholder.
                ResProductsDataGridView.Rows.Add();
                // The row Tag holds the ProductID, and the hidden column holds the TransactionID
                // used when processing.
                ResProductsDataGridView.Rows[ResProductsDataGridView.RowCount - 1].Tag = T.ProductID;
                ResProductsDataGridView.Rows[ResProductsDataGridView.RowCount - 1].Cells["hdrResProduct"].Value = T.ProductName;
                ResProductsDataGridView.Rows[ResProductsDataGridView.RowCount - 1].Cells["hdrResQty"].Value = T.Quantity;
                // Prices are stored as two-decimal strings; calculateBalance and ProcessBtn_Click
                // turn them back into numbers with Convert.ToDecimal.
                ResProductsDataGridView.Rows[ResProductsDataGridView.RowCount - 1].Cells["hdrResUnit"].Value = T.UnitPrice.ToString("0.00");
                ResProductsDataGridView.Rows[ResProductsDataGridView.RowCount - 1].Cells["hdrResAmount"].Value = T.TotalPrice.ToString("0.00");
                ResProductsDataGridView.Rows[ResProductsDataGridView.RowCount - 1].Cells["hdrResRoom"].Value = T.RoomName;
                ResProductsDataGridView.Rows[ResProductsDataGridView.RowCount - 1].Cells["hdrResEffective"].Value = T.EffectiveDate;
                ResProductsDataGridView.Rows[ResProductsDataGridView.RowCount - 1].Cells["hdrResTransactionID"].Value = T.TransactionID;
                // The total sums the unrounded TotalPrice values, not the two-decimal strings
                // shown in the cells.
                mTotal += T.TotalPrice;
            }

            // Rows are sorted by product name after loading. The label shows the total of all
            // unprocessed products until a selection changes it.
            ResProductsDataGridView.Sort(ResProductsDataGridView.Columns["hdrResProduct"], System.ComponentModel.ListSortDirection.Ascending);
            lblResTotal.Text = toCurrency(mTotal);
        }
        /// <summary>
        /// Fills the POS grid with the transactions that pass the ID, cache, active, never-sold and
        /// consumed checks, and writes their summed Amount to lblPosTotal.
        /// </summary>
        private void loadPOSProducts(List<BrameviaTransaction> pPosTrans)
        {
            if (pPosTrans == null)
                return;

            if (pPosTrans.Count <= 0)
                return;

            // Only transactions with a ProductID of 1000 or more are listed. Once lower IDs are
            // filtered out, an empty list leaves the POS grid as it was.
            pPosTrans = pPosTrans.Where(a => a.ProductID >= 1000).ToList();
            if (pPosTrans.Count <= 0)
                return;

            // The grid is cleared only after the ID filter leaves rows, just before the new rows
            // are added.
            PosProductsDataGridView.Rows.Clear();

            Decimal mTotal = 0;
            foreach (BrameviaTransaction T in pPosTrans)
            {
                // Each product is looked up in SdlCache, and the row shows the cached product's
                // name, not a name from the transaction.
                BrameviaProduct mProd = SdlCache.GetProduct(T.ProductID);
                // Inactive products, never-sold products and products missing from the cache are
                // not offered for swapping.
                if ((mProd == null) || (!mProd.IsActive) || (mProd.NeverSold))
                    continue;

                // Transactions already marked consumed have been moved before and are skipped.
                if (T.ConsumedIndicator)
                    continue;

                PosProductsDataGridView.Rows.Add();
                PosProductsDataGridView.Rows[PosProductsDataGridView.RowCount - 1].Tag = mProd.ProductID;
                PosProductsDataGridView.Rows[PosProductsDataGridView.RowCount - 1].Cells["hdrProduct"].Value = mProd.Name;
                // Quantity is stored as it comes. PosProductsDataGridView_CellEnter later reads it
                // back with ToString and Int32.TryParse.
                PosProductsDataGridView.Rows[PosProductsDataGridView.RowCount - 1].Cells["hdrQty"].Value = T.Quantity;
                PosProductsDataGridView.Rows[PosProductsDataGridView.RowCount - 1].Cells["hdrUnit"].Value = T.UnitPrice.ToString("0.00");
                PosProductsDataGridView.Rows[PosProductsDataGridView.RowCount - 1].Cells["hdrAmount"].Value = T.Amount.ToString("0.00");
                PosProductsDataGridView.Rows[PosProductsDataGridView.RowCount - 1].Cells["hdrTransactionID"].Value = T.TransactionID;
                // Only listed rows add to the total. For example, three transactions of 20.00
                // where one is consumed give 40.00.
                mTotal += T.Amount;
            }

            // Sorting reorders rows after the fill. ProcessBtn_Click finds rows by transaction ID,
            // not by position, so the order does not affect processing.
            PosProductsDataGridView.Sort(PosProductsDataGridView.Columns["hdrProduct"], System.ComponentModel.ListSortDirection.Ascending);
            lblPosTotal.Text = toCurrency(mTotal);
        }
        /// <summary>
        /// Recalculates the balance when a POS checkbox is clicked. Any number of POS rows may be
        /// ticked at once.
        /// </summary>
        private void PosProductsDataGridView_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // Checkbox clicks are ignored while a swap is in progress, so the totals are not
            // recalculated mid-process.
            if (mIsProcessing)
                return;

            // Clicks on the column header arrive with RowIndex -1.
            if (e.RowIndex < 0)
                return;

            if (e.ColumnIndex != PosProductsDataGridView.Columns["hdrCbx"].Index)
                return;

            // calculateBalance reads EditedFormattedValue, so the tick just made is counted before
            // it is committed.
            calculateBalance();
        }
        /// <summary>
        /// Keeps at most one reservation row ticked and refreshes the balance after each checkbox
        /// click.
        /// </summary>
        private void ResProductsDataGridView_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0)
                return;

            if (e.ColumnIndex != ResProductsDataGridView.Columns["hdrResCbx"].Index)
                return;

            // EditedFormattedValue is read because the checkbox value is not committed until the
            // cell leaves edit mode. Ticking one reservation row clears all the others, so at most
            // one row stays selected.
            Boolean mValue = Convert.ToBoolean(ResProductsDataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].EditedFormattedValue);
            // Unticking a row skips the loop, so it is possible for no reservation row to be
            // ticked.
            if (mValue)
            {
                foreach (DataGridViewRow row in ResProductsDataGridView.Rows)
                {
                    row.Cells["hdrResCbx"].Value = (row.Index == e.RowIndex);
                }
            }
            // Runs for both a tick and an untick, so the labels always follow the current
            // selection.
            calculateBalance();
        }
        /// <summary>
        /// Sums the Amount cells of the ticked rows in each grid, shows both sums, and sets the
        /// balance label's text and colour from their difference.
        /// </summary>
        private void calculateBalance()
        {
            Decimal mBalance = 0;
            Decimal mPosTotal = 0;
            Decimal mResTotal = 0;

            foreach (DataGridViewRow row in PosProductsDataGridView.Rows)
            {
                // Only ticked rows count, so with nothing ticked both totals and the balance show
                // zero. For example, POS rows of 30.00 and 50.00 ticked give mPosTotal 80.00.
                if (Convert.ToBoolean(row.Cells["hdrCbx"].EditedFormattedValue))
                    mPosTotal += Convert.ToDecimal(row.Cells["hdrAmount"].Value);
            }
            foreach (DataGridViewRow row in ResProductsDataGridView.Rows)
            {
                if (Convert.ToBoolean(row.Cells["hdrResCbx"].EditedFormattedValue))
                    mResTotal += Convert.ToDecimal(row.Cells["hdrResAmount"].Value);
            }
            // From here on the labels show only the ticked rows, replacing the full totals shown
            // at load.
            lblPosTotal.Text = toCurrency(mPosTotal);
            lblResTotal.Text = toCurrency(mResTotal);

            // For example, a POS total of 80.00 against a reservation total of 100.00 gives
            // -20.00, which is shown in red.
            mBalance = mPosTotal - mResTotal;
            lblBalance.Text = toCurrency(mBalance);
            // Only a strictly negative balance turns red. A balance of exactly 0.00 stays black,
            // so mayProcess does not show its shortfall prompt.
            lblBalance.ForeColor = (mBalance < 0 ? Color.Red : Color.Black);
        }
        /// <summary>
        /// Collects the ticked POS rows and the ticked reservation charge, checks the charge for an
        /// invoice and for package totals, moves each POS transaction onto the reservation, then
        /// cancels the charge if every edit succeeded.
        /// </summary>
        private void ProcessBtn_Click(object sender, EventArgs e)
        {
            if (mIsProcessing)
                return;

            // mayProcess shows its own messages and confirmation prompts before the flag is set.
            if (!mayProcess())
                return;
            // This flag blocks a second Process click and the grid handlers while the swap runs.
            // Every early return below must reset it to false.
            mIsProcessing = true;

            // Get the Selected POS Products
            List<ReservationProductDetails> mPosProds = new List<ReservationProductDetails>();
            foreach (DataGridViewRow row in PosProductsDataGridView.Rows)
            {
                // Reads the committed checkbox Value, whereas calculateBalance reads
                // EditedFormattedValue.
                if (!Convert.ToBoolean(row.Cells["hdrCbx"].Value))
                    continue;

                // Only the ID, quantity and prices are taken from the grid. The rest of each POS
                // transaction is reloaded from the database later by its TransactionID.
                ReservationProductDetails mPosProd = new ReservationProductDetails() 
                { TransactionID = Convert.ToInt32(row.Cells["hdrTransactionID"].Value), Quantity = Convert.ToInt32(row.Cells["hdrQty"].Value),
                  UnitPrice = Convert.ToDecimal(row.Cells["hdrUnit"].Value), TotalPrice = Convert.ToDecimal(row.Cells["hdrAmount"].Value) };
                mPosProds.Add(mPosProd);
            }
            // Nothing has been written to the database at this point, so returning leaves all data
            // unchanged.
            if (mPosProds.Count <= 0)
            {
                mIsProcessing = false;
                return;
            }

            // Get the Selected Reservation Product + Reservation Details
            BrameviaTransaction mResTrans = new BrameviaTransaction();
            // -1 means no ticked row was found. It stays -1 when none is ticked and is then
            // rejected below.
            int mResTransId = -1;
            foreach (DataGridViewRow row in ResProductsDataGridView.Rows)
            {
                if (!Convert.ToBoolean(row.Cells["hdrResCbx"].Value))
                    continue;

                // Only the first ticked reservation row is used. An ID of zero or less is rejected
                // below.
                mResTransId = Convert.ToInt32(row.Cells["hdrResTransactionID"].Value);
                break;
            }
            if (mResTransId <= 0)
            {
                mIsProcessing = false;
                return;
            }

            // Get the Room Charge Transaction Information
            JalvaVel.SdlDB.DBServer.LoadTransaction1(ref mResTrans, mResTransId);
            // A charge that already has an invoice cannot be swapped. Processing stops without a
            // message.
            if (mResTrans.InvoiceID > 0)
            {
                mIsProcessing = false;
                return;
            }

            // Determine if the Product is Part of a Package in Reservation
            Boolean mIsAdjusted = false;
            // For package products the replacement total must equal the original charge. A single
            // POS product is forced to match, while several products must be matched by hand
            // before processing continues.
            if (mResTrans.PackageID > 0)
            {
                // Compares against the charge's stored Amount, not the rounded text in the
                // hdrResAmount cell.
                Decimal mOrgTotal = mResTrans.Amount;
                Decimal mRepTotal = mPosProds.Sum(T => T.TotalPrice);
                // This is an exact decimal comparison, so even 0.01 difference counts as a
                // mismatch.
                if (mRepTotal != mOrgTotal)
                {
                    // For example, one POS product at 80.00 against a package charge of 100.00 is
                    // repriced to 100.00 after the notice. Two products of 40.00 and 50.00 stop
                    // processing instead.
                    if (mPosProds.Count == 1)
                    {
                        mIsAdjusted = true;
                        ErrorAlertBox mMsg = new ErrorAlertBox("The reservation product is part of a package and thus the replacement product must have the same total as the original reservation product.\nThe system will auto adjust the POS product price.", "Semper", "OK", ErrorAlertBox.Type.Information, HorizontalAlignment.Left);
                        mMsg.ShowDialog();
                    }
                    else if (mPosProds.Count > 1)
                    {
                        ErrorAlertBox mMsg = new ErrorAlertBox("The reservation product is part of a package.\nTotal of the POS products must be equal to the Reservation product.\nPlease adjust the POS products.", "Semper", "OK", ErrorAlertBox.Type.Information, HorizontalAlignment.Left);
                        mMsg.ShowDialog();
                        mIsProcessing = false;
                        return;
                    }
                    else
                    {
                        mIsProcessing = false;
                        return;
                    }
                }
            }

            // A single transaction object is reused, and each LoadTransaction1 call refills it by
            // ref for the next selected row.
            BrameviaTransaction mPosTrans = new BrameviaTransaction();
            // Cleared when any edit fails. A single failure keeps the charge from being cancelled,
            // but edits saved earlier in the loop are not undone.
            Boolean mAllEdited = true;
            foreach (ReservationProductDetails T in mPosProds)
            {
                JalvaVel.SdlDB.DBServer.LoadTransaction1(ref mPosTrans, T.TransactionID);
                // Marking the transaction consumed is what makes loadPOSProducts skip it if the
                // screen is opened again.
                mPosTrans.ConsumedIndicator = true;
                // The POS transaction takes the reservation's package, reservation, account,
                // contact and effective date so it posts to the same stay.
                mPosTrans.PackageID = mResTrans.PackageID;
                mPosTrans.ReservationID = mResTrans.ReservationID;
                mPosTrans.ConfResID = mResTrans.ConfResID;
                // A conference reservation ID on the charge always gives the terminal "Conf",
                // whatever the user's permissions.
                if (mResTrans.ConfResID > 0)
                    mPosTrans.TerminalID = "Conf";
                else
                {
                    // When the charge has no conference reservation, the terminal is "Conf" unless
                    // the user may run either of the two apps, in which case it is "Acc".
                    if ((!JalvaVel.SdlDB.DBServer.MayExecuteApp(128)) && (!JalvaVel.SdlDB.DBServer.MayExecuteApp(2)))
                        mPosTrans.TerminalID = "Conf";
                    else
                        mPosTrans.TerminalID = "Acc";
                }
                mPosTrans.AccountID = mResTrans.AccountID;
                mPosTrans.ContactID = mResTrans.ContactID;
                mPosTrans.DateEffective = mResTrans.DateEffective;
                // IsCashSale is cleared on every moved transaction, however it was loaded.
                mPosTrans.IsCashSale = false;
                // mIsAdjusted is only true with a single POS product, so the whole charge amount
                // goes to that one transaction.
                if (mIsAdjusted)
                {
                    // With an adjusted price, the amount is copied as is and is not rebuilt from
                    // the grid.
                    mPosTrans.Amount = mResTrans.Amount;
                    // When the price is adjusted, the reservation amount is spread over the POS
                    // quantity. For example, 90.00 over a quantity of 3 gives a unit price of
                    // 30.00. A quantity of zero or less is treated as 1 so the division cannot
                    // fail.
                    mPosTrans.UnitPrice = mResTrans.Amount / (mPosTrans.Quantity > 0 ? mPosTrans.Quantity : 1);
                }
                else
                {
                    // The amount is taken from the grid's Amount cell, as shown and checked,
                    // rather than rebuilt from the rounded unit price.
                    mPosTrans.Amount = T.TotalPrice;
                    // The unit price is the value parsed from the grid's Unit cell.
                    mPosTrans.UnitPrice = T.UnitPrice;
                }

                // Recalculate Taxes
                Boolean mIsLongStay = false;
                                
                // The product's type stands in when the transaction has no category of its own.
                List<TaxInfo> mTaxInfos = null;
                int mCategoryID = (mPosTrans.CategoryID > 0 ? mPosTrans.CategoryID : SdlCache.GetProductTypeID(mPosTrans.ProductID));
                // Uses the ReservationID just copied from the charge, so this lookup must come
                // after that assignment.
                mTaxInfos = JalvaVel.SdlDB.DBServer.GetTaxInfos(mCategoryID, mPosTrans.ReservationID);                

                if (mTaxInfos != null)
                {
                    for (int cnt = 0; cnt < mTaxInfos.Count; cnt++)
                    {
                        // Only the first tax entry is applied. If that entry is inactive, no tax
                        // is recalculated and the transaction keeps the Tax1 values it was loaded
                        // with.
                        if (cnt != 0) continue;
                        if (!mTaxInfos[cnt].mIsActive) continue;

                        // The out argument overwrites mTaxLbl, so the call never uses this
                        // starting value.
                        String mTaxLbl = mPosTrans.TaxLabel;
                        mPosTrans.Tax1ID = mTaxInfos[cnt].mTaxID;
                        // Tax is worked out on the final Amount, so the price branch above must
                        // run before this step.
                        mPosTrans.Tax1 = SdlCache.CalculateTax(ref mIsLongStay, mPosTrans.Amount, mTaxInfos[cnt].mTaxID,
                            mPosTrans.ProductID, mPosTrans.DateEffective, mPosTrans.RateNameID, out mTaxLbl, mPosTrans.Quantity, -1);
                        mPosTrans.Tax1Perc = mTaxInfos[cnt].mPercentage;
                        mPosTrans.IsLongStay = mIsLongStay;
                        mPosTrans.TaxLabel = mTaxLbl;
                    }
                }

                // A POS row is removed from the grid only when its edit succeeds. Rows whose edit
                // failed stay listed.
                if (JalvaVel.SdlDB.DBServer.EditTransaction3(ref mPosTrans, "Swopped for Pre-Charged Reservation Product", JalvaVel.SdlCache.ActiveUserID, false))
                {
                    // The break is needed because the row collection must not be enumerated
                    // further after Rows.Remove changes it.
                    foreach (DataGridViewRow row in PosProductsDataGridView.Rows)
                    {
                        if (Convert.ToInt32(row.Cells["hdrTransactionID"].Value) == T.TransactionID)
                        {
                            PosProductsDataGridView.Rows.Remove(row);
                            break;
                        }
                    }
                }
                else
                    mAllEdited = false;
            }
            // On any failure the reservation charge stays active and listed, and the rows that
            // failed stay in the POS grid.
            if (!mAllEdited)
            {
                mIsProcessing = false;
                return;
            }
            // Remove the Item from Reservation Products
            foreach (DataGridViewRow row in ResProductsDataGridView.Rows)
            {
                // Matches the grid's hidden ID against the TransactionID of the loaded charge.
                if (Convert.ToInt32(row.Cells["hdrResTransactionID"].Value) == mResTrans.TransactionID)
                {
                    ResProductsDataGridView.Rows.Remove(row);
                    break;
                }
            }
            // Cancel the Room Charge Transaction
            JalvaVel.SdlDB.DBServer.CancelTransaction(mResTrans, "Replaced Product in POS", JalvaVel.SdlCache.ActiveUserID);

            // The screen closes itself only when both grids have been emptied.
            if ((ResProductsDataGridView.RowCount <= 0) && (PosProductsDataGridView.RowCount <= 0))
                Close();

            // Also reached after a full swap that leaves rows in either grid. The remaining rows
            // stay available for another swap.
            mIsProcessing = false;
        }
        /// <summary>
        /// Returns true only when both grids have rows, each grid has at least one ticked row, and
        /// the user accepts the prompts. Each failed check shows a message and returns false.
        /// </summary>
        private Boolean mayProcess()
        {
            if (PosProductsDataGridView.Rows.Count <= 0)
            {
                MessageBox.Show("No POS Products Available !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            // These counts read the committed Value, so a tick still in edit mode may not be
            // counted yet.
            Int32 mRowCnt = PosProductsDataGridView.Rows.Cast<DataGridViewRow>().Count(R => Convert.ToBoolean(R.Cells["hdrCbx"].Value));
            if (mRowCnt <= 0)
            {
                MessageBox.Show("Please Select POS Products first !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            
            if (ResProductsDataGridView.Rows.Count <= 0)
            {
                MessageBox.Show("No Reservation Products Available !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            mRowCnt = ResProductsDataGridView.Rows.Cast<DataGridViewRow>().Count(R => Convert.ToBoolean(R.Cells["hdrResCbx"].Value));
            if (mRowCnt <= 0)
            {
                MessageBox.Show("Please Select Reservation Products first !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            // The label colour acts as the negative-balance flag. It is red only when
            // calculateBalance found the POS total below the reservation total.
            if (lblBalance.ForeColor == Color.Red)
            {
                // Only a No answer aborts, so any other dialog result lets processing go on.
                PosMessageBox mMsg = new PosMessageBox("The Total for the POS Product(s) is less than that of the Reservation Product.\nWould you like to continue anyway ?",
                                                       "Semper", "Yes", "No", HorizontalAlignment.Left);
                mMsg.ShowDialog();
                if (mMsg.DialogResult == DialogResult.No)
                {
                    return false;
                }
            }

            // This confirmation is always asked, whether or not the balance is negative.
            PosMessageBox mPosMsg = new PosMessageBox("PLEASE NOTE :\nThis will replace the original product in the reservation system with the POS product(s) selected !\nContinue ?",
                                                      "Semper", "Yes", "No", HorizontalAlignment.Left);
            mPosMsg.ShowDialog();
            if (mPosMsg.DialogResult == DialogResult.No)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// The venue currency symbol is prefixed to a two-decimal format. For example, 12.5 is
        /// shown as the symbol followed by 12.50.
        /// </summary>
        public String toCurrency(Decimal decimalValue) { return decimalValue.ToString(SdlCache.ActiveVenueCurrencySymbol + "0.00"); }

        /// <summary>
        /// Asks for confirmation. On Yes it sets mIsClosed before closing, so IsClosed reads true
        /// afterwards; on any other answer the form stays open.
        /// </summary>
        private void closeBtn_Click(object sender, EventArgs e)
        {
            PosMessageBox mMsg = new PosMessageBox("Close Table without swopping Products ?", "Semper", "Yes", "No", HorizontalAlignment.Left);
            mMsg.ShowDialog();

            if (mMsg.DialogResult == DialogResult.Yes)
                mIsClosed = true;
            else
                return;

            Close();
        }

        /// <summary>
        /// Handles data errors raised by the POS grid while a cell is being edited.
        /// </summary>
        private void PosProductsDataGridView_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // Cell input that cannot be parsed is replaced with 0.00 instead of raising the grid's
            // error dialog.
            PosProductsDataGridView.EditingControl.Text = "0.00";            
        }

        /// <summary>
        /// Entering a Unit or Amount cell opens a numeric entry dialog instead of in-cell typing.
        /// The other price cell is then filled from the quantity and the balance is refreshed.
        /// </summary>
        private void PosProductsDataGridView_CellEnter(object sender, DataGridViewCellEventArgs e)
        {
            if (mIsProcessing)
                return;

            if (e.RowIndex < 0)
                return;

            // Other columns, including the checkbox, keep the grid's normal behaviour.
            if ((e.ColumnIndex != PosProductsDataGridView.Columns["hdrUnit"].Index) &&
                (e.ColumnIndex != PosProductsDataGridView.Columns["hdrAmount"].Index))
                return;

            Int32 mQty = 0;
            // The quantity must parse and be positive. This also keeps the division at the
            // hdrAmount case from hitting zero.
            if (!Int32.TryParse(PosProductsDataGridView.Rows[e.RowIndex].Cells["hdrQty"].Value.ToString(), out mQty))
                return;
            if (mQty <= 0)
                return;

            SuhAmountTendered mNum = new SuhAmountTendered("Enter your amount", SuhAmountTendered.FormType.Amount, 0, false);
            // The dialog is shown modally, with this form as its owner.
            mNum.ShowDialog(this);
            // An entered amount of zero or less cancels the edit and leaves the cell unchanged.
            if (mNum.Amount <= 0)
                return;

            DataGridViewCell T = null; 
            Decimal mAmount = 0;
            Decimal mUnit = 0;
            try
            {
                T = PosProductsDataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex];
                if (T == null)
                    return;

                // The entered value is stored as a decimal, while the derived cell gets a
                // two-decimal string. Both are turned back into numbers with Convert.ToDecimal.
                T.Value = mNum.Amount;
                switch (T.OwningColumn.Name)
                {
                    case "hdrAmount":
                        // Entering the amount derives the unit price, and entering the unit price
                        // derives the amount. For example, 100.00 over 3 gives a unit price of
                        // 33.33 on display, while the unrounded value is used for the amount.
                        mUnit = (mNum.Amount / mQty);
                        PosProductsDataGridView.Rows[e.RowIndex].Cells["hdrUnit"].Value = mUnit.ToString("0.00");
                        break;
                    case "hdrUnit":
                        // For example, a unit price of 12.50 and a quantity of 4 set the amount to
                        // 50.00.
                        mAmount = (mNum.Amount * mQty);
                        PosProductsDataGridView.Rows[e.RowIndex].Cells["hdrAmount"].Value = mAmount.ToString("0.00");
                        break;
                    default:
                        return;
                }
                // The balance is refreshed only after both cells were written, so ticked rows
                // count the new price.
                calculateBalance();
            }
            catch
            {                
                // Any failure while writing the cells resets both price cells of the row to zero.
                PosProductsDataGridView.Rows[e.RowIndex].Cells["hdrUnit"].Value = 0;
                PosProductsDataGridView.Rows[e.RowIndex].Cells["hdrAmount"].Value = 0;
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes container-held components only on an explicit dispose, then lets the base
            // form release its own resources.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            this.PosProductsDataGridView = new System.Windows.Forms.DataGridView();
            this.hdrCbx = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.hdrProduct = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.hdrQty = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.hdrUnit = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.hdrAmount = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.hdrTransactionID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ResProductsDataGridView = new System.Windows.Forms.DataGridView();
            this.hdrResCbx = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.hdrResProduct = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.hdrResQty = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.hdrResUnit = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.hdrResAmount = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.hdrResRoom = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.hdrResEffective = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.hdrResTransactionID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.ProcessBtn = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.lblPosTotal = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.lblBalance = new System.Windows.Forms.Label();
            this.lblResTotal = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.closeBtn = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.PosProductsDataGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ResProductsDataGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // PosProductsDataGridView
            // 
            this.PosProductsDataGridView.AllowUserToAddRows = false;
            this.PosProductsDataGridView.AllowUserToDeleteRows = false;
            this.PosProductsDataGridView.BackgroundColor = System.Drawing.SystemColors.ControlLight;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.PosProductsDataGridView.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.PosProductsDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.PosProductsDataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.hdrCbx,
            this.hdrProduct,
            this.hdrQty,
            this.hdrUnit,
            this.hdrAmount,
            this.hdrTransactionID});
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.PosProductsDataGridView.DefaultCellStyle = dataGridViewCellStyle2;
            this.PosProductsDataGridView.Location = new System.Drawing.Point(12, 34);
            this.PosProductsDataGridView.MultiSelect = false;
            this.PosProductsDataGridView.Name = "PosProductsDataGridView";
            this.PosProductsDataGridView.Size = new System.Drawing.Size(728, 206);
            this.PosProductsDataGridView.TabIndex = 1;
            this.PosProductsDataGridView.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.PosProductsDataGridView_CellContentClick);
            this.PosProductsDataGridView.CellEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.PosProductsDataGridView_CellEnter);
            this.PosProductsDataGridView.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.PosProductsDataGridView_DataError);
            // 
            // hdrCbx
            // 
            this.hdrCbx.HeaderText = "";
            this.hdrCbx.Name = "hdrCbx";
            this.hdrCbx.Width = 30;
            // 
            // hdrProduct
            // 
            this.hdrProduct.HeaderText = "Product";
            this.hdrProduct.Name = "hdrProduct";
            this.hdrProduct.ReadOnly = true;
            this.hdrProduct.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.hdrProduct.Width = 120;
            // 
            // hdrQty
            // 
            this.hdrQty.HeaderText = "Qty";
            this.hdrQty.Name = "hdrQty";
            this.hdrQty.ReadOnly = true;
            this.hdrQty.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // hdrUnit
            // 
            this.hdrUnit.HeaderText = "Unit";
            this.hdrUnit.Name = "hdrUnit";
            this.hdrUnit.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // hdrAmount
            // 
            this.hdrAmount.HeaderText = "Amount";
            this.hdrAmount.Name = "hdrAmount";
            this.hdrAmount.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // hdrTransactionID
            // 
            this.hdrTransactionID.HeaderText = "hdrTransactionID";
            this.hdrTransactionID.Name = "hdrTransactionID";
            this.hdrTransactionID.ReadOnly = true;
            this.hdrTransactionID.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.hdrTransactionID.Visible = false;
            // 
            // ResProductsDataGridView
            // 
            this.ResProductsDataGridView.AllowUserToAddRows = false;
            this.ResProductsDataGridView.AllowUserToDeleteRows = false;
            this.ResProductsDataGridView.BackgroundColor = System.Drawing.SystemColors.ControlLight;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.ResProductsDataGridView.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.ResProductsDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.ResProductsDataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.hdrResCbx,
            this.hdrResProduct,
            this.hdrResQty,
            this.hdrResUnit,
            this.hdrResAmount,
            this.hdrResRoom,
            this.hdrResEffective,
            this.hdrResTransactionID});
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle4.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle4.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle4.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle4.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle4.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.ResProductsDataGridView.DefaultCellStyle = dataGridViewCellStyle4;
            this.ResProductsDataGridView.Location = new System.Drawing.Point(12, 288);
            this.ResProductsDataGridView.Name = "ResProductsDataGridView";
            this.ResProductsDataGridView.Size = new System.Drawing.Size(728, 206);
            this.ResProductsDataGridView.TabIndex = 2;
            this.ResProductsDataGridView.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.ResProductsDataGridView_CellContentClick);
            // 
            // hdrResCbx
            // 
            this.hdrResCbx.HeaderText = "";
            this.hdrResCbx.Name = "hdrResCbx";
            this.hdrResCbx.Width = 30;
            // 
            // hdrResProduct
            // 
            this.hdrResProduct.HeaderText = "Product";
            this.hdrResProduct.Name = "hdrResProduct";
            this.hdrResProduct.ReadOnly = true;
            this.hdrResProduct.Width = 120;
            // 
            // hdrResQty
            // 
            this.hdrResQty.HeaderText = "Qty";
            this.hdrResQty.Name = "hdrResQty";
            this.hdrResQty.ReadOnly = true;
            // 
            // hdrResUnit
            // 
            this.hdrResUnit.HeaderText = "Unit";
            this.hdrResUnit.Name = "hdrResUnit";
            this.hdrResUnit.ReadOnly = true;
            // 
            // hdrResAmount
            // 
            this.hdrResAmount.HeaderText = "Amount";
            this.hdrResAmount.Name = "hdrResAmount";
            this.hdrResAmount.ReadOnly = true;
            // 
            // hdrResRoom
            // 
            this.hdrResRoom.HeaderText = "Room";
            this.hdrResRoom.Name = "hdrResRoom";
            this.hdrResRoom.ReadOnly = true;
            // 
            // hdrResEffective
            // 
            this.hdrResEffective.HeaderText = "Effective";
            this.hdrResEffective.Name = "hdrResEffective";
            this.hdrResEffective.ReadOnly = true;
            // 
            // hdrResTransactionID
            // 
            this.hdrResTransactionID.HeaderText = "hdrResTransactionID";
            this.hdrResTransactionID.Name = "hdrResTransactionID";
            this.hdrResTransactionID.ReadOnly = true;
            this.hdrResTransactionID.Visible = false;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(12, 11);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(145, 20);
            this.label1.TabIndex = 3;
            this.label1.Text = "Purchased via POS";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(12, 265);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(205, 20);
            this.label2.TabIndex = 4;
            this.label2.Text = "Purchased via Reservations";
            // 
            // ProcessBtn
            // 
            this.ProcessBtn.BackColor = System.Drawing.Color.SteelBlue;
            this.ProcessBtn.FlatAppearance.BorderSize = 0;
            this.ProcessBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.ProcessBtn.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ProcessBtn.ForeColor = System.Drawing.Color.White;
            this.ProcessBtn.Location = new System.Drawing.Point(12, 533);
            this.ProcessBtn.Name = "ProcessBtn";
            this.ProcessBtn.Size = new System.Drawing.Size(92, 35);
            this.ProcessBtn.TabIndex = 5;
            this.ProcessBtn.Text = "Process";
            this.ProcessBtn.UseVisualStyleBackColor = false;
            this.ProcessBtn.Click += new System.EventHandler(this.ProcessBtn_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.Location = new System.Drawing.Point(562, 243);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(83, 20);
            this.label3.TabIndex = 6;
            this.label3.Text = "Pos Total :";
            // 
            // lblPosTotal
            // 
            this.lblPosTotal.AutoSize = true;
            this.lblPosTotal.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblPosTotal.Location = new System.Drawing.Point(651, 243);
            this.lblPosTotal.Name = "lblPosTotal";
            this.lblPosTotal.Size = new System.Drawing.Size(56, 20);
            this.lblPosTotal.TabIndex = 7;
            this.lblPosTotal.Text = "R 0.00";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label5.Location = new System.Drawing.Point(12, 497);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(89, 20);
            this.label5.TabIndex = 8;
            this.label5.Text = "Balance : ";
            // 
            // lblBalance
            // 
            this.lblBalance.AutoSize = true;
            this.lblBalance.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblBalance.Location = new System.Drawing.Point(101, 497);
            this.lblBalance.Name = "lblBalance";
            this.lblBalance.Size = new System.Drawing.Size(62, 20);
            this.lblBalance.TabIndex = 9;
            this.lblBalance.Text = "R 0.00";
            // 
            // lblResTotal
            // 
            this.lblResTotal.AutoSize = true;
            this.lblResTotal.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblResTotal.Location = new System.Drawing.Point(651, 497);
            this.lblResTotal.Name = "lblResTotal";
            this.lblResTotal.Size = new System.Drawing.Size(56, 20);
            this.lblResTotal.TabIndex = 11;
            this.lblResTotal.Text = "R 0.00";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label6.Location = new System.Drawing.Point(562, 497);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(85, 20);
            this.label6.TabIndex = 10;
            this.label6.Text = "Res Total :";
            // 
            // closeBtn
            // 
            this.closeBtn.BackColor = System.Drawing.Color.SteelBlue;
            this.closeBtn.FlatAppearance.BorderSize = 0;
            this.closeBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.closeBtn.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.closeBtn.ForeColor = System.Drawing.Color.White;
            this.closeBtn.Location = new System.Drawing.Point(648, 533);
            this.closeBtn.Name = "closeBtn";
            this.closeBtn.Size = new System.Drawing.Size(92, 35);
            this.closeBtn.TabIndex = 12;
            this.closeBtn.Text = "Close";
            this.closeBtn.UseVisualStyleBackColor = false;
            this.closeBtn.Click += new System.EventHandler(this.closeBtn_Click);
            // 
            // ProductSwopScreen
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.ClientSize = new System.Drawing.Size(754, 580);
            this.Controls.Add(this.closeBtn);
            this.Controls.Add(this.lblResTotal);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.lblBalance);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.lblPosTotal);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.ProcessBtn);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.ResProductsDataGridView);
            this.Controls.Add(this.PosProductsDataGridView);
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(762, 611);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(762, 611);
            this.Name = "ProductSwopScreen";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Replace the reservation product with one or more POS products";
            this.Load += new System.EventHandler(this.ProductSwopScreen_Load);
            ((System.ComponentModel.ISupportInitialize)(this.PosProductsDataGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ResProductsDataGridView)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
