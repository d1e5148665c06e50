/*
 * Records cash payouts and manages open ones from one form with two panels, chosen by FormType in
 * the constructor. The constructor sizes the form, hides the unused panel, clears mInitializing
 * and then loads either the reason list or the payout list. In make mode, keypad presses arrive
 * through a static event that is subscribed in OnLoad and removed in OnFormClosed. buttonOK_Click
 * then checks rights and the reason, SavePayout writes a payment type 20 transaction, and
 * printSlip asks the server for a slip. In display mode, the date pickers drive loadPayouts, and
 * the TransactionID in each checked row's Tag feeds reverse and reprint.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Enums;
using JalvaVel.LordaliaWCF.Structs;
using JalvaVel;
using System.Drawing;

namespace MiraLor
{
    /// <summary>
    /// Till form with two modes chosen at construction: MakePayOut records a new cash payout, and
    /// DisplayPayOuts lists open payouts for reversal or reprint.
    /// </summary>
    public class SuhPayOut : JalvaVel.FormTemplate
    {
        #region Constructor

        /// <summary>
        /// DisplayPayOuts is listed first, so it is the enum's default value. The constructor's
        /// default branches treat any other value as MakePayOut.
        /// </summary>
        public enum FormType { DisplayPayOuts, MakePayOut }

        /// <summary>
        /// True while the constructor sets up controls. Setting the date pickers fires
        /// ValueChanged, and the loaders return early while this is set, so no query runs before
        /// setup finishes.
        /// </summary>
        bool mInitializing;
        /// <summary>
        /// The mode chosen at construction. A MakePayOut form listens to the keypad while it is
        /// shown.
        /// </summary>
        FormType mFormType;
        /// <summary>
        /// The reason item that was checked last. It is used to keep at most one reason checked at
        /// a time.
        /// </summary>
        ListViewItem mLastReasonItem;

        /// <summary>
        /// Holds the make-payout controls: the amount box, the keypad, the typed reason box, the
        /// reason list and the OK and Close buttons.
        /// </summary>
        private Elegant.Ui.Panel PayoutPanel;
        private System.Windows.Forms.ListView ReasonListView;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.TextBox textBoxAmount;
        private System.Windows.Forms.Button buttonClose;
        private System.Windows.Forms.Button buttonOK;
        private Elegant.Ui.Label labelAmount;
        /// <summary>
        /// The keypad control inside PayoutPanel. Its presses reach Keypad_Used through the static
        /// callerButtonClicked event, not through this field.
        /// </summary>
        private SharedUtils.SulKeyboard sulKeyboardNumpad;
        /// <summary>
        /// Holds the payout list, the two date pickers and the reverse, reprint and close buttons.
        /// </summary>
        private Elegant.Ui.Panel DisplayProductsPanel;
        private System.Windows.Forms.ListView PayOutListView;
        private System.Windows.Forms.ColumnHeader hdrEmployee;
        private System.Windows.Forms.Button closeBtn;
        private System.Windows.Forms.Button ReverseBtn;
        private System.Windows.Forms.ColumnHeader hdrDateTime;
        private System.Windows.Forms.ColumnHeader hdrAmount;
        private System.Windows.Forms.ColumnHeader hdrReason;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.DateTimePicker endDateTime;
        private System.Windows.Forms.DateTimePicker startDateTime;
        private Elegant.Ui.Label ReasonLabel;
        private System.Windows.Forms.TextBox customReasonTxb;
        private System.Windows.Forms.Button RePrintBtn;
        private System.Windows.Forms.ColumnHeader hdrTableName;

        /// <summary>
        /// InitializeComponent never assigns this, so it stays null and Dispose only passes through
        /// to the base.
        /// </summary>
        private System.ComponentModel.IContainer components = null;


        /// <summary>
        /// Both panels exist in the form. The mode decides which one is shown, how big the form is,
        /// and which list is loaded once setup is done.
        /// </summary>
        public SuhPayOut(FormType pFormType)
        {
            // Set first, so that any handler raised during setup, such as a picker's ValueChanged,
            // returns before it queries the database.
            mInitializing = true;
            mFormType = pFormType;
            InitializeComponent();
            // Starts false. Only buttonOK_Click sets it, and only after a save succeeds.
            OpenDrawer = false;

            switch (pFormType)
            {
                case FormType.DisplayPayOuts:
                    // The designer places this panel at 538,71 inside a 1162 by 758 client area.
                    // Docking it to Fill and shrinking the form brings it into view.
                    Size = new System.Drawing.Size(510, 460);
                    DisplayProductsPanel.Dock = DockStyle.Fill;
                    DisplayProductsPanel.Location = new Point(0, 0);
                    PayoutPanel.Visible = false;
                    // These assignments fire the pickers' ValueChanged handlers. mInitializing
                    // makes those handlers skip the query.
                    startDateTime.Value = DateTime.Today.Date.AddDays(-30);
                    endDateTime.Value = DateTime.Today.Date;
                    // Both buttons start disabled. PayOutListView_ItemChecked enables them once a
                    // row is checked.
                    ReverseBtn.Enabled = RePrintBtn.Enabled = false;
                    textBoxAmount.BackColor = System.Drawing.SystemColors.ActiveCaption;
                    RePrintBtn.ForeColor = Color.White;
                    ReverseBtn.ForeColor = Color.White;
                    break;
                case FormType.MakePayOut:
                default:
                    // Limits the amount box to the given character set, with a length taken from
                    // the size of the SdTransactions Amount column.
                    JalvaVel.SulValidateText.initialise(
                        textBoxAmount,
                        SdlCache.UIColumnLength("SdTransactions", "Amount"),
                        "0-9,.", true);
                    // The typed reason gets a wider character set and a length limit from the
                    // PayoutReason column, which is the column SavePayout writes the reason to.
                    JalvaVel.SulValidateText.initialise(
                        customReasonTxb,
                        SdlCache.UIColumnLength("SdTransactions", "PayoutReason"),
                         "a-z," + "A-Z," + "0-9," + "\",/,\\,+,-,±,½,¼,°,=,_,(,),{,},[,],<,>,*,&,%,$,£,€,¥,#,@,!," +
                         ":,;,’,',`,´,“,”,.," + " ," + "," + ",?,|,ß,ê,é,ë,è,ê,É,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û," +
                         "ù,ü,Ö,Ü", true);
                    // The make form is sized around the 426 by 613 PayoutPanel, which the designer
                    // already docks to Fill.
                    Size = new System.Drawing.Size(430, 640);
                    textBoxAmount.BackColor = System.Drawing.Color.SteelBlue;
                    textBoxAmount.ForeColor = System.Drawing.Color.White;
                    DisplayProductsPanel.Visible = false;
                    break;
            }

            // Locks the form at the size chosen for the mode, so the user cannot resize it.
            MaximumSize = MinimumSize = Size;
            // The flag is cleared before loading, because both loaders return early while it is
            // still set.
            this.mInitializing = false;


            // Only the list for the chosen mode is loaded. The hidden panel's list stays empty.
            switch (pFormType)
            {
                case FormType.DisplayPayOuts:
                    loadPayouts();
                    break;
                case FormType.MakePayOut:
                default:
                    loadReasons();
                    break;
            }
            // TopMost keeps this form above other windows while it is open.
            BringToFront();
            this.TopMost = true;
        }





        #endregion

        #region Properties

        /// <summary>
        /// Becomes true only after a payout has been saved. The caller can read it after the form
        /// closes to decide whether to open the drawer.
        /// </summary>
        public bool OpenDrawer { get; set; }

        #endregion

        #region Methods
        /// <summary>
        /// The server always builds the slip. A file is sent to the default printer here only when
        /// the terminal is set to print locally.
        /// </summary>
        private void printSlip(BrameviaTransaction tran)
        {
            // The terminal record is loaded from the server here and passed, with the active
            // user's full name, to the server-side print call.
            BrameviaTerminal lTerminal = SdlDB.DBServer.LoadTerminal(SdlCache.ActiveTerminal.POSTerminalID);
            string lUserName = SdlCache.ActiveUser.Firstname + " " + SdlCache.ActiveUser.Lastname;

            string lPrintFilename;

            // The file name comes back through lPrintFilename. It is used below only when
            // PrintLocal is true.
            SdlDB.DBServer.PosPrintPayOut(out lPrintFilename, tran, lTerminal, lUserName, SdlCache.ActiveTerminal.PrintLocal);
            if (SdlCache.ActiveTerminal.PrintLocal)
            {
                MiraLorForm.PrintToDefaultPrinter(lPrintFilename);
            }
        }

        /// <summary>
        /// Fills the reason list with active reasons. Each item's Tag holds the reason id, and the
        /// item text is what gets saved as the payout reason.
        /// </summary>
        private void loadReasons()
        {
            // No query is tried without an active database connection, and the list is left
            // untouched.
            if (!SdlDB.Active)
                return;
            if (mInitializing)
                return;
            try
            {
                // The query leaves out inactive reasons. SdlDB.SQLBoolean renders the true value
                // for the database in use.
                string lQry = "SELECT PayoutID, Reason FROM SdlPayoutReasons WHERE IsActive=" + SdlDB.SQLBoolean(true);
                DataTable lTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(lQry));
                // The list is cleared before the null and empty checks, so a null or empty result
                // leaves no old reasons showing.
                ReasonListView.Items.Clear();

                if (lTable == null)
                    return;

                if (lTable.Rows.Count <= 0)
                    return;

                ListViewItem li;

                // BeginUpdate and EndUpdate batch the inserts into a single repaint.
                ReasonListView.BeginUpdate();

                foreach (DataRow lRow in lTable.Rows)
                {
                    // Column 1 is Reason and column 0 is PayoutID, matching the order in the
                    // SELECT.
                    li = new ListViewItem(SdlDB.SQLGetString(lRow[1]));
                    li.Tag = SdlDB.SQLGetId(lRow[0]);
                    ReasonListView.Items.Add(li);
                }

                ReasonListView.EndUpdate();
            }
            catch (Exception lException)
            {
                // Any failure, including one from the server call, is rethrown with a message and
                // the original as the inner exception, so it reaches the constructor's caller.
                throw new Exception("Could not load the Payout Reasons", lException);
            }
        }

        /// <summary>
        /// Makes the checkbox list act as a single choice: checking a new reason unchecks the
        /// previous one. That uncheck raises ItemChecked again, and the nested call then records
        /// the newly checked item.
        /// </summary>
        private void ReasonListView_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            // The three checks pass only when there is an earlier item, it is still checked, and
            // it is not the item that raised this event. Only a different reason that is still
            // checked gets cleared.
            if (mLastReasonItem != null)
                if (mLastReasonItem.Checked)
                    if (mLastReasonItem != ReasonListView.Items[e.Item.Index])
                        mLastReasonItem.Checked = false;

            // This runs after the nested uncheck has stored the old item, so the outer call then
            // overwrites the field with the item that raised this event.
            mLastReasonItem = ReasonListView.Items[e.Item.Index];

            // OK is re-evaluated on every check and every uncheck.
            enableOK();
        }

        private void textBoxAmount_TextChanged(object sender, EventArgs e)
        {
            // This runs for typed input and for each keypad press, because Keypad_Used writes to
            // textBoxAmount.Text.
            enableOK();
        }

        private void enableOK()
        {
            // During setup the OK button keeps its designer state.
            if (mInitializing)
                return;


            // When this condition is false, buttonOK keeps whatever state it already had.
            if (!(ReasonListView == null && ReasonListView.Items.Count <= 0) || ReasonListView.CheckedItems.Count == 1)
            {
                decimal lAmount;
                lAmount = new Decimal(0);
                // A text that does not parse leaves lAmount at zero, which disables OK. For
                // example, "0.00" disables it and "0.53" enables it.
                Decimal.TryParse(textBoxAmount.Text, out lAmount);
                buttonOK.Enabled = (lAmount > new Decimal(0));
            }
        }


        /// <summary>
        /// Digits are shifted in from the right, as on a till. For example, "0.00" plus "5" gives
        /// 0.005, times 10 is "0.05"; then "0.05" plus "3" gives 0.053, times 10 is "0.53". This
        /// relies on decimal.ToString keeping the two decimal places from the "0.00" format.
        /// </summary>
        void Keypad_Used(string pNumber)
        {
            // "Reset" is a command from the keypad, not a digit. It clears the amount.
            if (pNumber == "Reset")
                textBoxAmount.Text = "0.00";
            else
            {
                Decimal currentAmount = new Decimal(0);
                // A text that does not parse, such as an empty box, counts as zero, so the next
                // digit starts a fresh amount.
                Decimal.TryParse(textBoxAmount.Text, out currentAmount);
                string currentText = currentAmount.ToString();
                Decimal enteredAmount = new Decimal(0);
                string enteredText = currentText + pNumber;
                Decimal.TryParse(enteredText, out enteredAmount);
                // The "0.00" format fixes two decimals, and the next press depends on that. This
                // call and both TryParse calls use the current culture.
                textBoxAmount.Text = (enteredAmount * (new Decimal(10))).ToString("0.00");
            }
        }
        #endregion

        #region Events

        private void buttonClose_Click(object sender, EventArgs e)
        {
            // Closing here saves nothing, so OpenDrawer stays false for the caller.
            Close();
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // A typed reason takes precedence over a reason checked in the list.
            string lCustomReason = customReasonTxb.Text.Trim();

            // The form stays open if the user lacks payout rights, or if there is neither a typed
            // reason nor exactly one checked reason. The reason prompt is shown only in the second
            // case.
            if (!MayMakePayOut || (string.IsNullOrEmpty(lCustomReason) && (!(ReasonListView != null && ReasonListView.Items.Count > 0) || ReasonListView.CheckedItems.Count != 1)))
            {
                if (string.IsNullOrEmpty(lCustomReason) && (!(ReasonListView != null && ReasonListView.Items.Count > 0) || ReasonListView.CheckedItems.Count != 1))
                {
                    ErrorAlertBox lErrorDlg = new ErrorAlertBox("Please enter a reason for the payout", "Payout Reason", "OK", ErrorAlertBox.Type.Information,
                        HorizontalAlignment.Left);
                    lErrorDlg.ShowDialog();
                }
                // OK is disabled in both failure cases. It is enabled again only when enableOK or
                // the reason box handler runs.
                buttonOK.Enabled = false;
            }
            else
            {
                decimal lAmount = new Decimal(0);
                string lSelectedReason = string.Empty;
                // The amount is parsed again from the box. An unparsed amount becomes zero, and
                // SavePayout then rejects it and writes nothing.
                Decimal.TryParse(textBoxAmount.Text, out lAmount);
                if (!string.IsNullOrEmpty(lCustomReason))
                    lSelectedReason = lCustomReason;
                else
                    lSelectedReason = ReasonListView.CheckedItems[0].Text;
                // A new transaction is passed by ref, so SavePayout fills it and printSlip can
                // print from the saved values.
                BrameviaTransaction lTran = new BrameviaTransaction();
                if (SavePayout(-1, lAmount, lSelectedReason, ref lTran))
                {
                    // The drawer flag and the slip come only after a successful save. If the save
                    // fails, the form stays open with the same input.
                    OpenDrawer = true;
                    printSlip(lTran);
                    Close();
                }
            }
        }


        /// <summary>
        /// Saves a cash payout using payment type 20. It returns false and writes nothing when the
        /// amount is zero or less, or the reason is null or empty. A pPosTabID of zero or less
        /// means no tab is linked. pTran is filled in and saved in place, so the caller can print
        /// from it.
        /// </summary>
        public static bool SavePayout(int pPosTabID, decimal pAmount, string pReason, ref BrameviaTransaction pTran)
        {
            bool lResult = false;

            if ((pAmount > new decimal(0)) && (!string.IsNullOrEmpty(pReason)))
            {

                // The server initialises pTran as a normal transaction first. The assignments
                // below then replace any values it set for those fields.
                SdlDB.DBServer.InitialiseTransaction(ref pTran, TransactionTypes.Normal);
                pTran.PaymentTypeID = 20;
                // Comments gets the cached description of payment type 20.
                pTran.Comments = SdlCache.GetPaymentTypeDescription(pTran.PaymentTypeID);
                pTran.PayoutReason = pReason.Trim();
                pTran.POSTerminalID = SdlCache.ActiveTerminal.TerminalNo;
                pTran.DateEffective = DateTime.Now;
                // IsPOSPrinted is set true before the save, ahead of any printSlip call.
                pTran.IsPOSPrinted = true;
                // The amount is always stored as a positive value.
                pTran.Amount = Math.Abs(pAmount);

                // buttonOK_Click passes -1, so PosTabID keeps its initialised value. Other callers
                // can link a tab by passing a positive id.
                if (pPosTabID > 0)
                    pTran.PosTabID = pPosTabID;

                // The three -1 values and true are passed to the server as they stand, along with
                // the active user's id. pTran goes by ref, so the save can update it.
                if (SdlDB.DBServer.SaveNewTransaction(ref pTran, -1, -1, -1, pTran.PaymentTypeID, true, SdlCache.ActiveUserID))
                {
                    lResult = true;
                }
                else
                {
                    // On failure this dialog is shown and the method returns false, so
                    // buttonOK_Click keeps the form open.
                    ErrorAlertBox lErrorDlg = new ErrorAlertBox("Could not save Payout transaction !", "Tillpoint", "OK", ErrorAlertBox.Type.Information,
                        HorizontalAlignment.Left);
                    lErrorDlg.ShowDialog();
                }
            }

            return lResult;
        }

        #endregion

        /// <summary>
        /// Typing a reason disables the reason list, because a typed reason takes precedence.
        /// Clearing the text enables the list again.
        /// </summary>
        private void customReasonTxb_TextChanged(object sender, EventArgs e)
        {
            // The list is enabled only while the trimmed reason text is empty.
            ReasonListView.Enabled = customReasonTxb.Text.Trim().Length <= 0;
            // Here OK follows the reason box alone. The amount is checked again in SavePayout,
            // which rejects zero or less.
            buttonOK.Enabled = customReasonTxb.Text.Trim().Length > 0;
        }

        #region Payouts

        /// <summary>
        /// Super users, or users with right 1000 or 1014, may make payouts.
        /// </summary>
        public static bool MayMakePayOut
        {
            // This reads SdlCache.ActiveUser each time it is called, so it reflects whoever is
            // active at that moment.
            get { return (SdlCache.ActiveUser.IsSuperUser || SdlCache.ActiveUserMayExecute(AccessLevel.SupportManagerFunctions) || SdlCache.ActiveUserMayExecute(1014)); }
        }

        /// <summary>
        /// Super users, or users with right 1000 or 1015, may reverse payouts.
        /// </summary>
        public static bool MayReversePayOut
        {
            // Read by ReverseBtn_Click and by PayOutListView_ItemChecked, so a user without this
            // right can never enable Reverse.
            get { return (SdlCache.ActiveUser.IsSuperUser || SdlCache.ActiveUserMayExecute(AccessLevel.SupportManagerFunctions) || SdlCache.ActiveUserMayExecute(1015)); }
        }

        /// <summary>
        /// Lists payouts with payment type 20 that are not cancelled and not yet tied to an
        /// invoice, cash-up, month end, sales recon, day end or export. A reversed payout therefore
        /// disappears on the next reload.
        /// </summary>
        private void loadPayouts()
        {
            if (!SdlDB.Active)
                return;
            if (mInitializing)
                return;
            // The sub-select fetches the linked tab's name. It yields NULL when PosTabID is null
            // or has no match, which appears as a blank Table Name. Payment type 20 matches the
            // type SavePayout uses.
            string lQry = "SELECT TransactionID, UserID, DateCreated, Amount, PayoutReason, (SELECT TOP 1 Name FROM SdPosTabs WHERE PosTabID=SdTransactions.PosTabID) " +
               " FROM SdTransactions " +
                                 " WHERE (PaymentTypeID=" + 20.ToString() + ") AND Cancel_TransactionID IS NULL AND InvoiceID IS NULL" +
                                 " AND CashUpNumber IS NULL AND MonthEndID IS NULL AND SalesReconID IS NULL AND InDayEnd IS NULL AND Pastel_ExportID IS NULL AND (DateCreated >= @startDate AND DateCreated <= @endDate)";
            // The two dates are passed as typed DateTime parameters rather than being joined into
            // the SQL text.
            List<DBParam> lParams = new List<DBParam>();
            DBParam lParam;
            lParam = new DBParam() { DBType = SqlDbType.DateTime, Name = "@startDate", Value = startDateTime.Value.Date };
            lParams.Add(lParam);
            // One day is added so the whole end day is included. For example, picking the 1st to
            // the 3rd queries from the 1st 00:00 up to the 4th 00:00.
            lParam = new DBParam() { DBType = SqlDbType.DateTime, Name = "@endDate", Value = endDateTime.Value.Date.AddDays(1) };
            lParams.Add(lParam);


            // The list is cleared before the query, so a null or empty result shows an empty list.
            PayOutListView.Items.Clear();
            DataTable lDataTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(lQry, lParams));

            if (lDataTable == null)
                return;

            if (lDataTable.Rows.Count <= 0)
                return;

            PayOutListView.BeginUpdate();

            int lPayoutID;
            int lEmployeeID;
            DateTime lCreatedAt;
            decimal lAmount;

            ListViewItem lListItem;



            foreach (DataRow lRow in lDataTable.Rows)
            {
                lPayoutID = SdlDB.SQLGetId(lRow[0]);
                lEmployeeID = SdlDB.SQLGetId(lRow[1]);
                lCreatedAt = SdlDB.SQLGetDateTime(lRow[2]);
                lAmount = SdlDB.SQLGetDecimal(lRow[3]);
                string lReason = SdlDB.SQLGetString(lRow[4]);
                string lTableName = SdlDB.SQLGetString(lRow[5]);

                // The first column is the user's name, looked up in the cache by UserID. The
                // subitems then follow the column order Date Time, Amount, Table Name, Reason.
                lListItem = new ListViewItem(SdlCache.GetUserFirstLastName(lEmployeeID));
                // The Tag holds the TransactionID. Reverse and reprint read it back from here.
                lListItem.Tag = lPayoutID;
                // DateTime.ToString uses the current culture's date and time format.
                lListItem.SubItems.Add(lCreatedAt.ToString());
                lListItem.SubItems.Add(lAmount.ToString("0.00"));
                lListItem.SubItems.Add(lTableName);
                lListItem.SubItems.Add(lReason);
                PayOutListView.Items.Add(lListItem);
            }

            PayOutListView.EndUpdate();
        }

        #endregion

        private void startDateTime_ValueChanged(object sender, EventArgs e)
        {


            // Keeps the end date at least one day after the start. Changing endDateTime raises its
            // own ValueChanged, which also reloads the list.
            if (startDateTime.Value.Date >= endDateTime.Value.Date)
            {
                endDateTime.Value = startDateTime.Value.Date.AddDays(1);
            }
            // If the end date was moved above, the list loads twice: once from the end picker's
            // handler and once here.
            loadPayouts();

        }

        private void endDateTime_ValueChanged(object sender, EventArgs e)
        {
            // Choosing an end date on or before the start date moves it to one day after the
            // start. For example, a start and end both on the 5th become an end on the 6th.
            if (endDateTime.Value.Date <= startDateTime.Value.Date)
            {
                endDateTime.Value = startDateTime.Value.Date.AddDays(1);
            }
            loadPayouts();
        }

        /// <summary>
        /// Cancels each checked payout on the server, logs an activity for it, and then reloads the
        /// list. Reversed payouts drop out of the list because of the query's Cancel_TransactionID
        /// filter.
        /// </summary>
        private void ReverseBtn_Click(object sender, EventArgs e)
        {
            // Without reversal rights, or with nothing checked, the button is disabled and no
            // confirmation is asked.
            if (!MayReversePayOut || PayOutListView == null || PayOutListView.Items.Count <= 0 || PayOutListView.CheckedItems.Count <= 0)
            {
                ReverseBtn.Enabled = false;
                return;
            }
            DialogResult results = MessageBox.Show("Please confirm that you would like to reverse all the checked transactions?", "Tillpoint", MessageBoxButtons.YesNo);
            if (results == DialogResult.No)
                return;
            int lPayoutID = -1;
            foreach (ListViewItem lItem in PayOutListView.CheckedItems)
            {
                if (lItem.Tag == null)
                    return;
                // The Tag holds the boxed int that loadPayouts stored.
                lPayoutID = (int)lItem.Tag;
                if (lPayoutID > 0)
                {
                    BrameviaTransaction lTran = new BrameviaTransaction();
                    // Each payout is loaded from the server by id before it is cancelled, which
                    // means one load, one cancel and one activity call per checked row.
                    SdlDB.DBServer.LoadTransaction1(ref lTran, lPayoutID);
                    SdlDB.DBServer.CancelTransaction(lTran, "User Reversed Payout from POS", SdlCache.ActiveUserID);
                    // The activity entry uses the TransactionID of the record that was just
                    // loaded.
                    SdlDB.DBServer.AddActivity("User Reversed Payout Payment in POS", ActivityCategory.TransactionCancelled, lTran.TransactionID, SdlCache.ActiveUserID);
                }

            }

            // The list reloads once, after all checked rows have been handled.
            loadPayouts();
        }



        private void closeBtn_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void PayOutListView_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            // Reprinting needs only a checked row, while reversing also requires reversal rights.
            ReverseBtn.Enabled = MayReversePayOut && PayOutListView.CheckedItems.Count > 0;
            RePrintBtn.Enabled = PayOutListView.CheckedItems.Count > 0;
        }

        /// <summary>
        /// Reloads each checked payout from the server and prints its slip again. Rows without a
        /// Tag are skipped.
        /// </summary>
        private void rePrintBtn_Click(object sender, EventArgs e)
        {
            if (PayOutListView == null || PayOutListView.Items.Count <= 0 || PayOutListView.CheckedItems.Count <= 0)
            {
                RePrintBtn.Enabled = false;
                return;
            }
            DialogResult results = MessageBox.Show("Please confirm that you would like to reprint the slips for all the checked transactions?", "Tillpoint", MessageBoxButtons.YesNo);
            if (results == DialogResult.No)
                return;
            int lPayoutID = -1;
            foreach (ListViewItem lItem in PayOutListView.CheckedItems)
            {
                if (lItem.Tag == null)
                    continue;
                lPayoutID = (int)lItem.Tag;
                if (lPayoutID > 0)
                {
                    BrameviaTransaction lTran = new BrameviaTransaction();
                    SdlDB.DBServer.LoadTransaction1(ref lTran, lPayoutID);
                    // printSlip loads the terminal and calls the server for each row, so each
                    // checked payout gets its own slip.
                    printSlip(lTran);
                }

            }


        }

        protected override void OnLoad(EventArgs e)
        {
            // The subscription is to a static event, so keypad presses reach this form through
            // Keypad_Used until it closes.
            if (mFormType != FormType.DisplayPayOuts)
                SharedUtils.SulKeyboard.callerButtonClicked += new SharedUtils.SulKeyboard.ButtonClicked(Keypad_Used);
            base.OnLoad(e);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // A new delegate for the same method and instance matches the one added in OnLoad, so
            // this removes that subscription.
            SharedUtils.SulKeyboard.callerButtonClicked -= new SharedUtils.SulKeyboard.ButtonClicked(Keypad_Used);
            base.OnFormClosed(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds both panels at their designer sizes. The constructor then hides one panel,
        /// resizes the form and adjusts some colors.
        /// </summary>
        private void InitializeComponent()
        {
            this.PayoutPanel = new Elegant.Ui.Panel();
            this.ReasonLabel = new Elegant.Ui.Label();
            this.customReasonTxb = new System.Windows.Forms.TextBox();
            this.ReasonListView = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.textBoxAmount = new System.Windows.Forms.TextBox();
            this.buttonClose = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.labelAmount = new Elegant.Ui.Label();
            this.sulKeyboardNumpad = new SharedUtils.SulKeyboard();
            this.DisplayProductsPanel = new Elegant.Ui.Panel();
            this.RePrintBtn = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.endDateTime = new System.Windows.Forms.DateTimePicker();
            this.startDateTime = new System.Windows.Forms.DateTimePicker();
            this.ReverseBtn = new System.Windows.Forms.Button();
            this.PayOutListView = new System.Windows.Forms.ListView();
            this.hdrEmployee = new System.Windows.Forms.ColumnHeader();
            this.hdrDateTime = new System.Windows.Forms.ColumnHeader();
            this.hdrAmount = new System.Windows.Forms.ColumnHeader();
            this.hdrTableName = new System.Windows.Forms.ColumnHeader();
            this.hdrReason = new System.Windows.Forms.ColumnHeader();
            this.closeBtn = new System.Windows.Forms.Button();
            this.PayoutPanel.SuspendLayout();
            this.DisplayProductsPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // PayoutPanel
            // 
            this.PayoutPanel.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.PayoutPanel.Controls.Add(this.ReasonLabel);
            this.PayoutPanel.Controls.Add(this.customReasonTxb);
            this.PayoutPanel.Controls.Add(this.ReasonListView);
            this.PayoutPanel.Controls.Add(this.textBoxAmount);
            this.PayoutPanel.Controls.Add(this.buttonClose);
            this.PayoutPanel.Controls.Add(this.buttonOK);
            this.PayoutPanel.Controls.Add(this.labelAmount);
            this.PayoutPanel.Controls.Add(this.sulKeyboardNumpad);
            this.PayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.PayoutPanel.MaximumSize = new System.Drawing.Size(426, 613);
            this.PayoutPanel.MinimumSize = new System.Drawing.Size(426, 613);
            this.PayoutPanel.Name = "PayoutPanel";
            this.PayoutPanel.Size = new System.Drawing.Size(426, 613);
            this.PayoutPanel.TabIndex = 65;
            // 
            // ReasonLabel
            // 
            this.ReasonLabel.ForeColor = System.Drawing.Color.Transparent;
            this.ReasonLabel.Location = new System.Drawing.Point(12, 342);
            this.ReasonLabel.Name = "ReasonLabel";
            this.ReasonLabel.Size = new System.Drawing.Size(50, 24);
            this.ReasonLabel.TabIndex = 68;
            this.ReasonLabel.Text = "Reason :";
            // 
            // customReasonTxb
            // 
            this.customReasonTxb.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.customReasonTxb.Location = new System.Drawing.Point(65, 342);
            this.customReasonTxb.Multiline = true;
            this.customReasonTxb.Name = "customReasonTxb";
            this.customReasonTxb.Size = new System.Drawing.Size(345, 59);
            this.customReasonTxb.TabIndex = 67;
            this.customReasonTxb.TextChanged += new System.EventHandler(this.customReasonTxb_TextChanged);
            // 
            // ReasonListView
            // 
            this.ReasonListView.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ReasonListView.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.ReasonListView.CheckBoxes = true;
            this.ReasonListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
            this.ReasonListView.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ReasonListView.FullRowSelect = true;
            this.ReasonListView.GridLines = true;
            this.ReasonListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.ReasonListView.HideSelection = false;
            this.ReasonListView.Location = new System.Drawing.Point(12, 407);
            this.ReasonListView.MultiSelect = false;
            this.ReasonListView.Name = "ReasonListView";
            this.ReasonListView.Size = new System.Drawing.Size(398, 124);
            this.ReasonListView.TabIndex = 65;
            this.ReasonListView.UseCompatibleStateImageBehavior = false;
            this.ReasonListView.View = System.Windows.Forms.View.Details;
            this.ReasonListView.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.ReasonListView_ItemChecked);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Reason";
            this.columnHeader1.Width = 392;
            // 
            // textBoxAmount
            // 
            this.textBoxAmount.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.textBoxAmount.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBoxAmount.Location = new System.Drawing.Point(191, 18);
            this.textBoxAmount.Name = "textBoxAmount";
            this.textBoxAmount.Size = new System.Drawing.Size(131, 26);
            this.textBoxAmount.TabIndex = 0;
            this.textBoxAmount.Text = "0.00";
            this.textBoxAmount.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.textBoxAmount.TextChanged += new System.EventHandler(this.textBoxAmount_TextChanged);
            // 
            // buttonClose
            // 
            this.buttonClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonClose.BackColor = System.Drawing.Color.SteelBlue;
            this.buttonClose.FlatAppearance.BorderSize = 0;
            this.buttonClose.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonClose.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.buttonClose.ForeColor = System.Drawing.Color.White;
            this.buttonClose.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.buttonClose.Location = new System.Drawing.Point(328, 537);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(70, 56);
            this.buttonClose.TabIndex = 4;
            this.buttonClose.Text = "Close";
            this.buttonClose.UseVisualStyleBackColor = false;
            this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOK.BackColor = System.Drawing.Color.SteelBlue;
            this.buttonOK.FlatAppearance.BorderSize = 0;
            this.buttonOK.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonOK.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.buttonOK.ForeColor = System.Drawing.Color.White;
            this.buttonOK.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.buttonOK.Location = new System.Drawing.Point(177, 537);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(145, 56);
            this.buttonOK.TabIndex = 3;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = false;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // labelAmount
            // 
            this.labelAmount.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.labelAmount.Location = new System.Drawing.Point(101, 21);
            this.labelAmount.Name = "labelAmount";
            this.labelAmount.Size = new System.Drawing.Size(76, 20);
            this.labelAmount.TabIndex = 0;
            this.labelAmount.Text = "Amount :";
            this.labelAmount.TextAlignment = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // sulKeyboardNumpad
            // 
            this.sulKeyboardNumpad.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.sulKeyboardNumpad.ForeColor = System.Drawing.Color.White;
            this.sulKeyboardNumpad.Location = new System.Drawing.Point(101, 63);
            this.sulKeyboardNumpad.MaximumSize = new System.Drawing.Size(221, 270);
            this.sulKeyboardNumpad.MinimumSize = new System.Drawing.Size(221, 270);
            this.sulKeyboardNumpad.Name = "sulKeyboardNumpad";
            this.sulKeyboardNumpad.Size = new System.Drawing.Size(221, 270);
            this.sulKeyboardNumpad.TabIndex = 14;
            this.sulKeyboardNumpad.TabStop = false;
            // 
            // DisplayProductsPanel
            // 
            this.DisplayProductsPanel.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.DisplayProductsPanel.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.DisplayProductsPanel.Controls.Add(this.RePrintBtn);
            this.DisplayProductsPanel.Controls.Add(this.label2);
            this.DisplayProductsPanel.Controls.Add(this.label1);
            this.DisplayProductsPanel.Controls.Add(this.endDateTime);
            this.DisplayProductsPanel.Controls.Add(this.startDateTime);
            this.DisplayProductsPanel.Controls.Add(this.ReverseBtn);
            this.DisplayProductsPanel.Controls.Add(this.PayOutListView);
            this.DisplayProductsPanel.Controls.Add(this.closeBtn);
            this.DisplayProductsPanel.Location = new System.Drawing.Point(538, 71);
            this.DisplayProductsPanel.MaximumSize = new System.Drawing.Size(500, 432);
            this.DisplayProductsPanel.MinimumSize = new System.Drawing.Size(500, 432);
            this.DisplayProductsPanel.Name = "DisplayProductsPanel";
            this.DisplayProductsPanel.Size = new System.Drawing.Size(500, 432);
            this.DisplayProductsPanel.TabIndex = 66;
            // 
            // RePrintBtn
            // 
            this.RePrintBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.RePrintBtn.BackColor = System.Drawing.Color.SteelBlue;
            this.RePrintBtn.FlatAppearance.BorderSize = 0;
            this.RePrintBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.RePrintBtn.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.RePrintBtn.ForeColor = System.Drawing.Color.White;
            this.RePrintBtn.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.RePrintBtn.Location = new System.Drawing.Point(114, 362);
            this.RePrintBtn.Name = "RePrintBtn";
            this.RePrintBtn.Size = new System.Drawing.Size(92, 50);
            this.RePrintBtn.TabIndex = 71;
            this.RePrintBtn.Text = "Print Slip";
            this.RePrintBtn.UseVisualStyleBackColor = false;
            this.RePrintBtn.Click += new System.EventHandler(this.rePrintBtn_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(239, 398);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(35, 20);
            this.label2.TabIndex = 70;
            this.label2.Text = "To :";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(220, 367);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(54, 20);
            this.label1.TabIndex = 69;
            this.label1.Text = "From :";
            // 
            // endDateTime
            // 
            this.endDateTime.CalendarMonthBackground = System.Drawing.SystemColors.ActiveCaption;
            this.endDateTime.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.endDateTime.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.endDateTime.Location = new System.Drawing.Point(280, 393);
            this.endDateTime.Name = "endDateTime";
            this.endDateTime.Size = new System.Drawing.Size(109, 26);
            this.endDateTime.TabIndex = 68;
            this.endDateTime.ValueChanged += new System.EventHandler(this.endDateTime_ValueChanged);
            // 
            // startDateTime
            // 
            this.startDateTime.CalendarMonthBackground = System.Drawing.SystemColors.ActiveCaption;
            this.startDateTime.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.startDateTime.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.startDateTime.Location = new System.Drawing.Point(280, 362);
            this.startDateTime.Name = "startDateTime";
            this.startDateTime.Size = new System.Drawing.Size(109, 26);
            this.startDateTime.TabIndex = 67;
            this.startDateTime.ValueChanged += new System.EventHandler(this.startDateTime_ValueChanged);
            // 
            // ReverseBtn
            // 
            this.ReverseBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.ReverseBtn.BackColor = System.Drawing.Color.SteelBlue;
            this.ReverseBtn.FlatAppearance.BorderSize = 0;
            this.ReverseBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.ReverseBtn.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.ReverseBtn.ForeColor = System.Drawing.Color.White;
            this.ReverseBtn.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.ReverseBtn.Location = new System.Drawing.Point(16, 362);
            this.ReverseBtn.Name = "ReverseBtn";
            this.ReverseBtn.Size = new System.Drawing.Size(92, 50);
            this.ReverseBtn.TabIndex = 66;
            this.ReverseBtn.Text = "Reverse";
            this.ReverseBtn.UseVisualStyleBackColor = false;
            this.ReverseBtn.Click += new System.EventHandler(this.ReverseBtn_Click);
            // 
            // PayOutListView
            // 
            this.PayOutListView.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.PayOutListView.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.PayOutListView.CheckBoxes = true;
            this.PayOutListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.hdrEmployee,
            this.hdrDateTime,
            this.hdrAmount,
            this.hdrTableName,
            this.hdrReason});
            this.PayOutListView.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.PayOutListView.FullRowSelect = true;
            this.PayOutListView.GridLines = true;
            this.PayOutListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.PayOutListView.HideSelection = false;
            this.PayOutListView.Location = new System.Drawing.Point(16, 18);
            this.PayOutListView.MultiSelect = false;
            this.PayOutListView.Name = "PayOutListView";
            this.PayOutListView.Size = new System.Drawing.Size(471, 338);
            this.PayOutListView.TabIndex = 65;
            this.PayOutListView.UseCompatibleStateImageBehavior = false;
            this.PayOutListView.View = System.Windows.Forms.View.Details;
            this.PayOutListView.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.PayOutListView_ItemChecked);
            // 
            // hdrEmployee
            // 
            this.hdrEmployee.Text = "Employee";
            this.hdrEmployee.Width = 100;
            // 
            // hdrDateTime
            // 
            this.hdrDateTime.Text = "Date Time";
            this.hdrDateTime.Width = 100;
            // 
            // hdrAmount
            // 
            this.hdrAmount.Text = "Amount";
            // 
            // hdrTableName
            // 
            this.hdrTableName.Text = "Table Name";
            this.hdrTableName.Width = 100;
            // 
            // hdrReason
            // 
            this.hdrReason.Text = "Reason";
            this.hdrReason.Width = 206;
            // 
            // closeBtn
            // 
            this.closeBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.closeBtn.BackColor = System.Drawing.Color.SteelBlue;
            this.closeBtn.FlatAppearance.BorderSize = 0;
            this.closeBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.closeBtn.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.closeBtn.ForeColor = System.Drawing.Color.White;
            this.closeBtn.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.closeBtn.Location = new System.Drawing.Point(395, 362);
            this.closeBtn.Name = "closeBtn";
            this.closeBtn.Size = new System.Drawing.Size(92, 50);
            this.closeBtn.TabIndex = 4;
            this.closeBtn.Text = "Close";
            this.closeBtn.UseVisualStyleBackColor = false;
            this.closeBtn.Click += new System.EventHandler(this.closeBtn_Click);
            // 
            // SuhPayOut
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(1162, 758);
            this.Controls.Add(this.DisplayProductsPanel);
            this.Controls.Add(this.PayoutPanel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SuhPayOut";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Payout";
            this.PayoutPanel.ResumeLayout(false);
            this.PayoutPanel.PerformLayout();
            this.DisplayProductsPanel.ResumeLayout(false);
            this.DisplayProductsPanel.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}
