/*
 * A dialog that shows one tip transaction and the payout rows linked to it, and lets the user
 * either keep the tip as venue income or pay it out to staff. The constructor stores the
 * transaction id, fills the payout-type list from cached expense types and calls loadTips, which
 * queries the database and rebuilds the list view. Both action handlers write to SdTransactions,
 * log an activity and then call loadTips again. Once loadTips sees the tip marked paid, it
 * disables the actions. mTransID is the state shared by every query here.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using JalvaVel;
using JalvaVel.LordaliaWCF;

namespace SuAccounting
{
    //******************************************************************************************************************
    //******************************************************************************************************************
    public class SuhTipTrans : FormTemplate
    {
        private ListView DetailsListView;
        private ColumnHeader columnHeaderCreatedBy;
        private ColumnHeader columnHeaderComments;
        private ColumnHeader columnHeaderAmount;
        private ComboBox TipPaymentTypeComboBox;
        private Button buttonRetainTip;
        private Button buttonPayStaff;
        private Button buttonClose;
        private ColumnHeader columnHeaderStaffMember;
        /// <summary>
        /// Id of the tip transaction shown; it stays -1 until the constructor sets it, and it is
        /// concatenated into each SQL statement.
        /// </summary>
        int mTransID = -1;
        private System.ComponentModel.IContainer components = null;
        //==================================================================================================================
        public SuhTipTrans(int pTransID)
        {
            InitializeComponent();

            // Must be set before loadTips runs, because the query filters on it.
            mTransID = pTransID;

            TipPaymentTypeComboBox.Items.Clear();
            SdlExpenseType type = SdlDB.DBServer.LoadExpenseType();
            foreach (SdlExpenseType expenseType in SdlCache.ExpenseTypes)
            {
                // Only expense types with these three ids are offered. The combo holds names
                // rather than ids, so buttonPayStaff_Click maps the chosen name back to an id.
                if (expenseType.ExpenseTypeID == 19 ||
                    expenseType.ExpenseTypeID == 17 ||
                    expenseType.ExpenseTypeID == 18)
                    TipPaymentTypeComboBox.Items.Add(expenseType.Name);
            }
            // Nothing is preselected, so the user has to choose; buttonPayStaff_Click refuses to
            // continue while the index is below zero.
            TipPaymentTypeComboBox.SelectedIndex = -1;

            loadTips();
        }
        //===================================================================================================================
        private void loadTips()
        {
            // tipamt, paid and tippaid are overwritten on each row, so after the loop they hold
            // the values of the last row returned.
            decimal tipamt = 0;
            bool paid = false;
            int tippaid = -1;

            try
            {
                // Returns the tip row itself plus any rows whose TipPaid_TransactionID points at
                // it, leaving out cancelled rows. The loop reads columns by position 0 to 6, so
                // the select order must not change.
                string sqlString = "SELECT SdTransactions.UserID," +
                                                        "SdTransactions.Tip_UserID," +
                                                        "SdTransactions.Comments," +
                                                        "SdTransactions.Amount," +
                                                        "TransactionID," +
                                                        "TipPaid," +
                                                        "TipPaid_TransactionID " +
                                                        "FROM SdTransactions " +
                                                        "WHERE (SdTransactions.TransactionID = " + mTransID + " OR SdTransactions.TipPaid_TransactionID = " + mTransID
                                                        + ") AND SdTransactions.Cancel_TransactionID IS NULL";

                // Clear lets loadTips run again after each action without duplicating rows;
                // BeginUpdate defers redrawing until EndUpdate.
                DetailsListView.BeginUpdate();
                DetailsListView.Items.Clear();
                ListViewItem itm;

                DataTable SdTransactions = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sqlString));
                foreach (DataRow SdTransactionsRow in SdTransactions.Rows)
                {
                    itm = new ListViewItem(SdlCache.GetUserFirstLastName(SdlDB.SQLGetId(SdTransactionsRow[0]))); // creator
                    itm.SubItems.Add(SdlCache.GetUserFirstLastName(SdlDB.SQLGetId(SdTransactionsRow[1]))); // staff member
                    itm.SubItems.Add(SdlDB.SQLGetString(SdTransactionsRow[2])); // comments
                    tipamt = SdlDB.SQLGetDecimal(SdTransactionsRow[3]);
                    itm.SubItems.Add(tipamt.ToString("0.00")); // amount
                    // The Tag carries the transaction id; the synthetic retention row below uses
                    // -1 instead.
                    itm.Tag = SdlDB.SQLGetId(SdTransactionsRow[4]);

                    // A NULL or DBNull TipPaid column counts as unpaid; only a value that converts
                    // to true marks the tip as paid.
                    paid = (SdTransactionsRow[5] != null) && (SdTransactionsRow[5] != DBNull.Value) && Convert.ToBoolean(SdTransactionsRow[5]);
                    tippaid = SdlDB.SQLGetId(SdTransactionsRow[6]);

                    DetailsListView.Items.Add(itm);
                }

                // if tip is no longer available, then lock buttons and declare it retained
                if (paid)
                {
                    // A paid tip can no longer be paid or retained, so the payout type and both
                    // action buttons are locked.
                    TipPaymentTypeComboBox.Enabled = false;
                    buttonPayStaff.Enabled = false;
                    buttonRetainTip.Enabled = false;

                    // add fake indentry for tip retention
                    if (false == tippaid > 0)
                    {
                        // Paid with no positive payout id means the retain path was used, because
                        // buttonRetainTip_Click sets only TipPaid. An extra display-only row is
                        // added to show the income.
                        itm = new ListViewItem("");
                        itm.SubItems.Add("");
                        itm.SubItems.Add("Tip retained by venue as income.");
                        // The last amount read is negated for display; for example, a 12.50 tip
                        // shows as -12.50.
                        itm.SubItems.Add((tipamt * -1).ToString("0.00"));
                        itm.Tag = -1;
                        DetailsListView.Items.Add(itm);
                    }
                }

                DetailsListView.EndUpdate();
            }
            catch (Exception e)
            {
                // Any query or UI failure is rethrown with the original exception kept as the
                // inner exception.
                throw new Exception("Could not load tip transactions", e);
            }
        }
        //===================================================================================================================
        private void buttonRetainTip_Click(object sender, EventArgs e)
        {
            try
            {
                // Retaining sets only TipPaid and leaves TipPaid_TransactionID unchanged. loadTips
                // relies on exactly that to tell a retained tip from a paid one.
                string sqlString = "UPDATE SdTransactions SET TipPaid=" + SdlDB.SQLBoolean(true) + " WHERE SdTransactions.TransactionID = " + mTransID;
                SdlDB.DBServer.SetDataSet1(sqlString);
                // The activity is logged against the tip transaction, with the acting user's
                // display name in the text.
                SdlDB.DBServer.AddActivity("User retained gratuity from: " + SdlCache.DisplayName(SdlCache.ActiveUser.UserID), 
                    JalvaVel.LordaliaWCF.Enums.ActivityCategory.TRANSACTION, mTransID, SdlCache.ActiveUserID);
            }
            catch (Exception exc)
            {
                throw new Exception("Could not load tip transactions", exc);
            }
            // Reloading shows the retention row and disables the actions.
            loadTips();
        }
        //===================================================================================================================
        private void buttonPayStaff_Click(object sender, EventArgs e)
        {
            int exptypeid = -1;
            // Without a chosen payout type there is no expense type id, so nothing is saved.
            if (TipPaymentTypeComboBox.SelectedIndex < 0)
            {
                MessageBox.Show(this, SdlResources.getValue("strErrPayMeth"), "Semper",
                    MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return;
            }

            string exptypename = "";
            // Names are matched to find the id; the first match wins. If no name matches,
            // exptypeid stays -1 and exptypename stays empty.
            foreach (SdlExpenseType expenseType in SdlCache.ExpenseTypes)
            {
                if (expenseType.Name == TipPaymentTypeComboBox.SelectedItem.ToString())
                {
                    exptypeid = expenseType.ExpenseTypeID;
                    exptypename = expenseType.Name;
                    break;
                }
            }

            // load the tip transaction
            BrameviaTransaction tran = SdlDB.DBServer.LoadTransaction(JalvaVel.LordaliaWCF.Enums.TransactionTypes.Credit);
            // Fills tran with the stored tip's amount, tax and staff member, which the payout
            // copies below.
            SdlDB.DBServer.LoadTransaction1(ref tran, mTransID);

            // create new tran based on amount
            BrameviaTransaction newtran = SdlDB.DBServer.LoadTransaction(JalvaVel.LordaliaWCF.Enums.TransactionTypes.Charge);
            // Marks the payout as a tip row and links it back to the tip, so loadTips picks it up
            // through its OR clause.
            newtran.TipPaid = true;
            newtran.TipPaid_TransactionID = mTransID;
            newtran.Comments = exptypename;
            newtran.ExpenseTypeID = exptypeid;
            newtran.UserID = SdlCache.ActiveUser.UserID;
            newtran.AccountID = -1;
            newtran.ReservationID = -1;
            newtran.DateEffective = DateTime.Now;

            // transaction has to be made negative as we are deducting from bookings sales information
            newtran.Amount = tran.Amount * -1;
            // Tax is negated together with the amount. For example, a 20.00 tip with 2.00 tax
            // yields a payout of -20.00 with -2.00 tax, while the tax id and percentage are copied
            // unchanged.
            newtran.Tax1 = tran.Tax1 * -1;
            newtran.Tax1ID = tran.Tax1ID;
            newtran.Tax1Perc = tran.Tax1Perc;
            // Carrying the staff member over makes the payout row show the same name in the list.
            newtran.Tip_UserID = tran.Tip_UserID;

            // this is sent to accounting so the tip seems to be paid as expense immediately
            newtran.IsCashSale = true;
            
            // If the save returns false, the method stops: the tip row is not updated and the form
            // is not refreshed.
            if (!SdlDB.DBServer.SaveNewTransaction(ref newtran, -1, -1, -1, -1, true, SdlCache.ActiveUserID)) return;

            try
            {
                // update tip transaction to indicate it has been paid
                string sqlString = "UPDATE SdTransactions SET TipPaid = " + SdlDB.SQLBoolean(true) + ",TipPaid_TransactionID = " + newtran.TransactionID +
                    " WHERE SdTransactions.TransactionID = " + mTransID;
                // Stores the payout's TransactionID, read from newtran after the save, on the tip
                // row. With a positive id there, loadTips does not add the retention row.
                SdlDB.DBServer.SetDataSet1(sqlString);
                SdlDB.DBServer.AddActivity("User paid gratuity to: " + SdlCache.DisplayName(SdlCache.ActiveUser.UserID),
                    JalvaVel.LordaliaWCF.Enums.ActivityCategory.TRANSACTION, mTransID, SdlCache.ActiveUserID);
            }
            catch (Exception exc)
            {
                throw new Exception("Could not load tip transactions", exc);
            }
            // Reloading shows the new payout row and locks the controls.
            loadTips();
        }
        //==================================================================================================================
        private void buttonClose_Click(object sender, EventArgs e)
        {
            // buttonClose also has DialogResult set to Cancel, so a modal caller sees Cancel.
            this.Close();
        }
        //==================================================================================================================
        private void SuhTipTrans_Load(object sender, EventArgs e)
        {

        }
        //==================================================================================================================
        #region Windows Form Designer generated code

        // Clean up any resources being used.
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // components is only disposed when it was created; the base form then disposes the
                // controls.
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

/// <summary>
/// Builds the layout: a details-view list with four columns and, along the bottom edge, the payout
/// combo, two action buttons and Close; the Load handler is wired but empty.
/// </summary>
private void InitializeComponent()
{
    this.DetailsListView = new System.Windows.Forms.ListView();
    this.columnHeaderCreatedBy = new System.Windows.Forms.ColumnHeader();
    this.columnHeaderStaffMember = new System.Windows.Forms.ColumnHeader();
    this.columnHeaderComments = new System.Windows.Forms.ColumnHeader();
    this.columnHeaderAmount = new System.Windows.Forms.ColumnHeader();
    this.TipPaymentTypeComboBox = new System.Windows.Forms.ComboBox();
    this.buttonRetainTip = new System.Windows.Forms.Button();
    this.buttonPayStaff = new System.Windows.Forms.Button();
    this.buttonClose = new System.Windows.Forms.Button();
    this.SuspendLayout();
    // 
    // DetailsListView
    // 
    this.DetailsListView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
    this.DetailsListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderCreatedBy,
            this.columnHeaderStaffMember,
            this.columnHeaderComments,
            this.columnHeaderAmount});
    this.DetailsListView.FullRowSelect = true;
    this.DetailsListView.GridLines = true;
    this.DetailsListView.Location = new System.Drawing.Point(12, 12);
    this.DetailsListView.Name = "DetailsListView";
    this.DetailsListView.Size = new System.Drawing.Size(535, 133);
    this.DetailsListView.TabIndex = 0;
    this.DetailsListView.UseCompatibleStateImageBehavior = false;
    this.DetailsListView.View = System.Windows.Forms.View.Details;
    // 
    // columnHeaderCreatedBy
    // 
    this.columnHeaderCreatedBy.Text = "Created By";
    this.columnHeaderCreatedBy.Width = 120;
    // 
    // columnHeaderStaffMember
    // 
    this.columnHeaderStaffMember.Text = "Staff Member";
    this.columnHeaderStaffMember.Width = 120;
    // 
    // columnHeaderComments
    // 
    this.columnHeaderComments.Text = "Comments";
    this.columnHeaderComments.Width = 180;
    // 
    // columnHeaderAmount
    // 
    this.columnHeaderAmount.Text = "Amount";
    this.columnHeaderAmount.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
    this.columnHeaderAmount.Width = 100;
    // 
    // TipPaymentTypeComboBox
    // 
    this.TipPaymentTypeComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
    this.TipPaymentTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
    this.TipPaymentTypeComboBox.Location = new System.Drawing.Point(12, 151);
    this.TipPaymentTypeComboBox.Name = "TipPaymentTypeComboBox";
    this.TipPaymentTypeComboBox.Size = new System.Drawing.Size(180, 21);
    this.TipPaymentTypeComboBox.TabIndex = 1;
    // 
    // buttonRetainTip
    // 
    this.buttonRetainTip.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
    this.buttonRetainTip.Location = new System.Drawing.Point(318, 148);
    this.buttonRetainTip.Name = "buttonRetainTip";
    this.buttonRetainTip.Size = new System.Drawing.Size(88, 25);
    this.buttonRetainTip.TabIndex = 3;
    this.buttonRetainTip.Text = "Retain Gratuity";
    this.buttonRetainTip.UseVisualStyleBackColor = true;
    this.buttonRetainTip.Click += new System.EventHandler(this.buttonRetainTip_Click);
    // 
    // buttonPayStaff
    // 
    this.buttonPayStaff.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
    this.buttonPayStaff.Location = new System.Drawing.Point(198, 148);
    this.buttonPayStaff.Name = "buttonPayStaff";
    this.buttonPayStaff.Size = new System.Drawing.Size(114, 25);
    this.buttonPayStaff.TabIndex = 2;
    this.buttonPayStaff.Text = "Pay Gratuity to Staff";
    this.buttonPayStaff.UseVisualStyleBackColor = true;
    this.buttonPayStaff.Click += new System.EventHandler(this.buttonPayStaff_Click);
    // 
    // buttonClose
    // 
    this.buttonClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
    this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
    this.buttonClose.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
    this.buttonClose.Location = new System.Drawing.Point(467, 148);
    this.buttonClose.Name = "buttonClose";
    this.buttonClose.Size = new System.Drawing.Size(80, 25);
    this.buttonClose.TabIndex = 4;
    this.buttonClose.Text = "Close";
    this.buttonClose.UseVisualStyleBackColor = true;
    this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
    // 
    // SuhTipTrans
    // 
    this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
    this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
    this.ClientSize = new System.Drawing.Size(559, 184);
    this.Controls.Add(this.buttonClose);
    this.Controls.Add(this.TipPaymentTypeComboBox);
    this.Controls.Add(this.buttonRetainTip);
    this.Controls.Add(this.buttonPayStaff);
    this.Controls.Add(this.DetailsListView);
    this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
    this.MaximizeBox = false;
    this.MinimizeBox = false;
    this.MinimumSize = new System.Drawing.Size(510, 175);
    this.Name = "SuhTipTrans";
    this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
    this.Text = "Gratuity Transactions";
    this.Load += new System.EventHandler(this.SuhTipTrans_Load);
    this.ResumeLayout(false);

}
        #endregion
    }
}
