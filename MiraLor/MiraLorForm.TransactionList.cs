/*
 * Builds the transaction list of the selected POS tab and handles the payment, tip, void, repeat
 * and quantity or price edit actions that act on it. The get and add methods build rows and hand
 * them to packListViewTrans, which fills the list and starts a background balance refresh. Rows
 * built here carry a Tag: a positive value is a TransactionID, -1 an allocation row and -2 a
 * comment or separator row. The button-enabling and balance methods read these tags and the row
 * colours set here. Actions that change data end with loadTransactions, so the list is rebuilt
 * from the database.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Structs;
using JalvaVel.LordaliaWCF.Enums;
using System.Linq;
using System.Threading;
using SharedUtils;
using System.Drawing;
namespace MiraLor {
  public partial class MiraLorForm : Form {
    #region Methods
    #region 666 Write Methods
    /// <summary>
    /// Appends one allocation row per data row, reading columns 0 to 5 as reservation ID, guest ID,
    /// two amounts, reservation name and table name. The label is the reservation name when a
    /// reservation ID is set, else the guest name looked up on the server, else the table name.
    /// Both amounts are negated for display, so an allocated 120.00 shows as -120.00 and offsets
    /// the tab in getTabBalanceFromListview.
    /// </summary>
    private
    void getTransactionsOnReservation(ref List<ListViewItem> pItems, DataTable pDataTable) {
      foreach (DataRow aRow in pDataTable.Rows) {
        int aResId = SdlDB.SQLGetId(aRow[0]);
        int aGuestId = SdlDB.SQLGetId(aRow[1]);
        //don't show deleted tables that had creadit notes created for it.
        if (this.mShowDeletedTables && SdlDB.SQLGetString(aRow[5]).EndsWith("(CN)")) {
          continue;
        }
        string aTableName;
        if (aResId > 0) {
          aTableName = SdlDB.SQLGetString(aRow[4]);
        } else if (aGuestId > 0) {
          aTableName = SdlDB.DBServer.GetGuestName(SdlDB.SQLGetId(aRow[1]));
        } else
          aTableName = SdlDB.SQLGetString(aRow[5]);
        // The image index is the current row count. Tag -1 marks an allocation row, which
        // enableTranButtonsNew treats as not repeatable because its tag is not positive.
        ListViewItem aItem = new ListViewItem("Allocated To : " + aTableName, pItems.Count);
        aItem.Tag = -1;
        aItem.SubItems.Add("1");
        aItem.SubItems.Add((SdlDB.SQLGetDecimal(aRow[2]) * -1).ToString("0.00"));
        aItem.SubItems.Add((SdlDB.SQLGetDecimal(aRow[3]) * -1).ToString("0.00"));
        pItems.Add(aItem);
        aItem.EnsureVisible();
      }
    }
    /// <summary>
    /// Uses the same row layout as getTransactionsOnReservation, but for accounts. Column 4 holds
    /// an external account ID that marks a remote account, column 0 holds the local account name,
    /// and columns 1 and 2 hold the amounts, which are negated for display. Local accounts whose
    /// name ends in "(CN)" are skipped.
    /// </summary>
    void getTransactionsOnAccount(ref List<ListViewItem> pItems, DataTable pDataTable) {
      var aPosRemoteResAccounts = new List<POSRemoteResAccount>();
      foreach (DataRow aRow in pDataTable.Rows) {
        ListViewItem aItem = new ListViewItem();
        string aExternalAccountID = SdlDB.SQLGetString(aRow[4]);
        bool aIsRemoteAccount = !string.IsNullOrEmpty(aExternalAccountID);
        if (aIsRemoteAccount) {
          aItem = new ListViewItem("Allocated To Remote Account", pItems.Count);
          // Remote account names are resolved only when the remote system is of type Semper and
          // active. The list is fetched from the server while a wait dialog shows, and a null
          // result becomes an empty list.
          if (this.mRemoteRes.SystemType == RemoteResTypeEnum.Semper && this.mRemoteRes.IsActive()) {
            if (!(aPosRemoteResAccounts.Count > 0)) {
              mSplash = new SulWaitDiag("Loading remote accounts...", SdlCache.GetAppName(ShAppTypes.POS, false));
              aPosRemoteResAccounts = SdlDB.DBServer.GetPosRemoteAccounts() ?? new List<POSRemoteResAccount>();
              mSplash.kill();
            }
            if (aPosRemoteResAccounts != null && aPosRemoteResAccounts.Count > 0) {
              // A match whose account number is not blank replaces the generic label with that
              // account's name; otherwise the row keeps the label "Allocated To Remote Account".
              POSRemoteResAccount aAccount = aPosRemoteResAccounts.FirstOrDefault(A => A.AccountNumber == aExternalAccountID);
              if (!string.IsNullOrEmpty((aAccount.AccountNumber ?? string.Empty).Trim()))
                aItem = new ListViewItem("Allocated To : " + aAccount.AccountName, pItems.Count);
            }
          }
        } else {
          if (SdlDB.SQLGetString(aRow[0]).EndsWith("(CN)")) {
            continue;
          }
          aItem = new ListViewItem("Allocated To : " + SdlDB.SQLGetString(aRow[0]), pItems.Count);
        }
        aItem.Tag = -1;
        aItem.SubItems.Add("1");
        aItem.SubItems.Add((SdlDB.SQLGetDecimal(aRow[1]) * -1).ToString("0.00"));
        aItem.SubItems.Add((SdlDB.SQLGetDecimal(aRow[2]) * -1).ToString("0.00"));
        pItems.Add(aItem);
        aItem.EnsureVisible();
      }
    }
    /// <summary>
    /// Adds the built rows in one batch between BeginUpdate and EndUpdate so the list repaints
    /// once, optionally clearing it first. The total column is 126 wide for up to 13 rows and 110
    /// wide beyond that.
    /// </summary>
    private
    void packListViewTrans(List<ListViewItem> pItems, bool pClearList) {
      this.TransactionsListView.BeginUpdate();
      if (pClearList) this.TransactionsListView.Items.Clear();
      ListViewItem[] aList = pItems.ToArray();
      this.TransactionsListView.Items.AddRange(aList);
      this.TransactionsListView.EndUpdate();
      //adjust the total column width to the number of items
      if (this.TransactionsListView.Items.Count <= 13 && !(TotalHeader.Width == 126))
        TotalHeader.Width = 126;
      else if (this.TransactionsListView.Items.Count > 13 && !(TotalHeader.Width == 110))
        TotalHeader.Width = 110;

      
      // The balance label is refreshed on every pack from the database, not from the rows just
      // added.
      setTableBalanceText();
    }
    /// <summary>
    /// Builds the row for one transaction, plus one row per line of its POS comment and an optional
    /// separator row, then appends them without clearing the list.
    /// </summary>
    private
    void addTransactionToList(BrameviaTransaction pTrans) {
      //If its levy from incl. product, don't show the levy
      if (pTrans.LevyID > 0)
        return;
      List<ListViewItem> aItems = new List<ListViewItem>();
      string aSellingOptions = string.Empty;
      bool aIsPlateControlled = false;
      // The query looks up the product's selling options and whether its category is plate
      // controlled. If several rows come back the loop keeps the last one; with none, both keep
      // their defaults of empty and false.
      string sql = " SELECT " +
        " (SELECT SellingOptions FROM SdlProducts P (NOLOCK) WHERE P.ProductID=T.ProductID)  AS SellingOptions " +
        ",(SELECT PT.PlateControl FROM SdlProductTypes PT (NOLOCK) WHERE PT.ProductTypeID=T.CategoryID) AS PlateControlled " +
        "FROM SdTransactions T (NOLOCK) " +
        "WHERE T.PosTabID=" + pTrans.PosTabID.ToString() + " AND T.Cancel_TransactionID IS NULL AND T.TransactionID=" + pTrans.TransactionID.ToString() + " " +
        "ORDER BY DateCreated";
      DataTable aTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sql));
      foreach (DataRow aRow in aTable.Rows) {
        aSellingOptions = SdlDB.SQLGetString(aRow[0]);
        aIsPlateControlled = SdlDB.SQLGetBoolean(aRow[1]);
      }
      // Column order, which other methods read by index: 0 comments, 1 quantity, 2 unit price, 3
      // amount, 4 time created, 5 selling options, 6 reservation ID, 7 rate rule ID, 8 process
      // message, 9 category ID, 10 payment type ID. Reservation and rate rule IDs of zero or less
      // show as blank.
      ListViewItem aItem = new ListViewItem(pTrans.Comments);
      aItem.SubItems.Add(pTrans.Quantity.ToString());
      aItem.SubItems.Add(pTrans.UnitPrice.ToString("0.00"));
      aItem.SubItems.Add(pTrans.Amount.ToString("0.00"));
      aItem.SubItems.Add(pTrans.DateCreated.ToString("hh:mm:ss tt"));
      aItem.SubItems.Add(aSellingOptions.ToString());
      int aResID = pTrans.ReservationID;
      aItem.SubItems.Add(aResID > 0 ? aResID.ToString() : "");
      int aPosRateRuleID = pTrans.POSRateRuleID;
      aItem.SubItems.Add(aPosRateRuleID > 0 ? aPosRateRuleID.ToString() : "");
      aItem.SubItems.Add(pTrans.ProcessMessage);
      aItem.SubItems.Add(pTrans.CategoryID.ToString());
      int aPaymentTypeId = pTrans.PaymentTypeID;
      aItem.SubItems.Add(aPaymentTypeId.ToString());
      aItem.Tag = pTrans.TransactionID;
      // Beige marks a transaction that is not yet POS printed. enableTranButtonsNew reads it to
      // allow quantity changes and, together with red, to block processing.
      if (!pTrans.IsPOSPrinted) {
        aItem.BackColor = Color.Beige;
      }
      // Red marks a plate-controlled item that is not a modifier and has not been plated; the
      // single & evaluates both sides. In deleted-tables view a row with a payment type turns gray
      // instead, overriding red.
      if ((pTrans.Modifier_TransactionID <= 0 & aIsPlateControlled)) {
        if (!pTrans.HasBeenPlated)
          aItem.ForeColor = Color.Red;
      }
      if (aPaymentTypeId > 0 && this.mShowDeletedTables)
        aItem.ForeColor = Color.Gray;
      aItems.Add(aItem);
      // Each line of the POS comment becomes its own row tagged -2, so it is left out of the
      // listview balance and cannot be repeated.
      if (!(pTrans.POSComment == "")) {
        string[] aComments = pTrans.POSComment.Split('\n');
        foreach (string aComment in aComments) {
          aItem = new ListViewItem(aComment);
          aItem.Tag = -2;
          aItems.Add(aItem);
        }
      }
      // The separator is added when the number of rows built so far for this transaction appears
      // in mSeparatorIndexes.
      if (SdlCache.ActiveTerminal.ShowSeparator && this.mSeparatorIndexes.Contains(aItems.Count)) {
        aItem = new ListViewItem(this.mSeparatorText);
        aItem.Tag = -2;
        aItems.Add(aItem);
      }
      packListViewTrans(aItems, false);
    }
    /// <summary>
    /// Reads the OnlineOrderID of the selected tab and returns 0 when no row is found. Any failure
    /// is wrapped in a new exception.
    /// </summary>
    private
    int getOnlineOrderID() {
      int aID = 0;
      try {
        string sql = "SELECT OnlineOrderID FROM SdPosTabs (NOLOCK) WHERE PosTabID=" + this.mSelectedPosTabID.ToString();
        DataTable aTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sql));
        foreach (DataRow aRow in aTable.Rows) {
          aID = SdlDB.SQLGetId(aRow[0]);
        }
      } catch (Exception ex) {
        throw new Exception("Could not get postab OnlineOrderID", ex);
      }
      return aID;
    }
    /// <summary>
    /// Loads the non-cancelled transactions of a tab as tranTag values: TranID from TransactionID,
    /// ResID from Room_ProductID and AlreadyLinkResID from ReservationID. A tab ID of zero or less
    /// returns an empty list. ExludePrePaid adds a filter so only rows with IsPrePaid false are
    /// returned.
    /// </summary>
    private
    List<tranTag> getTranIDs(int pTag, bool ExludePrePaid) {
      List<tranTag> aTags = new List<tranTag>();
      try {
        if (pTag > 0) {
          string sql = "SELECT TransactionID,Room_ProductID,ReservationID FROM SdTransactions (NOLOCK) WHERE PosTabID=" + pTag.ToString() + " AND Cancel_TransactionID IS NULL";
          if (ExludePrePaid) sql += " AND IsPrePaid=" + SdlDB.SQLBoolean(false);
          DataTable aTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sql));
          foreach (DataRow aRow in aTable.Rows) {
            tranTag aTag;
            aTag.TranID = SdlDB.SQLGetId(aRow[0]);
            aTag.ResID = SdlDB.SQLGetId(aRow[1]);
            aTag.AlreadyLinkResID = SdlDB.SQLGetId(aRow[2]);
            aTags.Add(aTag);
          }
        }
      } catch (Exception ex) {
        throw new Exception("Could not load the transactions", ex);
      }
      return aTags;
    }
    /// <summary>
    /// Returns the given percentage of the tab balance. The balance comes from the database when
    /// product levies are active and from the list rows otherwise; 15 percent of a 200.00 balance
    /// gives 30.00.
    /// </summary>
    private
    decimal getPercentageBalance(decimal pPercentage) {
      decimal aTotalBalance = 0;
      if (IsProductLevyActivated()) {
        aTotalBalance = GetTabBalanceFromDatabase(this.mSelectedPosTabID);
      } else
        aTotalBalance = getTabBalanceFromListview();
      return aTotalBalance * pPercentage / 100;
    }
    /// <summary>
    /// Shortcut for a payment that is not started from the home screen.
    /// </summary>
    private
    void addPayment(int pPaymentTypeID) {
      addPayment(pPaymentTypeID, false);
    }
    /// <summary>
    /// Requires a valid terminal and either admin rights, the TableAllowPayment right or supervisor
    /// approval. The payment dialog receives the tab's database balance.
    /// </summary>
    private
    void addPayment(int pPaymentTypeID, bool pFromHomeScreen) {
      if (!checkTerminal()) return;
      if ((!isPosAdmin()) && (!SdlCache.ActiveUserMayExecute((int)ShSecurity.High.TableAllowPayment))) {
        if (!getSupervisor()) return;
      }
      decimal aBalance = 0;
      if (pFromHomeScreen) {
        aBalance = GetTabBalanceFromDatabase(this.mSelectedPosTabID);
      } else {
        aBalance = GetTabBalanceFromDatabase(this.mSelectedPosTabID);
      }
      SuhPaymentTendered aForm = new SuhPaymentTendered(this.mSelectedPosTabID, pPaymentTypeID, aBalance);
      aForm.ShowDialog(this);
      // After a cash payment, the tab's non-product lines are marked POS printed on the server.
      // The cash drawer flag passed on is true when the terminal does not open the drawer on all
      // payments or the user lacks the POSCashDrawer right.
      if (aForm.MadePayment) {
        if (pPaymentTypeID == (int)PaymentTypeEnum.Cash)
          SdlDB.DBServer.UpdateNonProductPOSPrinted(this.mSelectedPosTabID);
        if ((SdlCache.ActiveTerminal.CashDrawerExist))
          openCashDrawer((!SdlCache.ActiveTerminal.OpenCashDrawerAllPayments) || (!SdlCache.ActiveUserMayExecute((int)ShSecurity.Medium.POSCashDrawer)));
      }
      // setQuickClose runs first and sets mIsQuickClose as a side effect, even for home-screen
      // payments. Quick close sends the tab's orders and clears the flag. The list is reloaded in
      // every case, whether a payment was made or not.
      if ((setQuickClose() && (!pFromHomeScreen))) {
        sendOrders(getTransactions(true), false, true, false);
        this.mIsQuickClose = false;
      }
      loadTransactions(false);
    }
    /// <summary>
    /// Quick close applies only when the terminal enables it and the table name, compared in upper
    /// case, contains "SALE".
    /// </summary>
    private
    bool setQuickClose() {
      this.mIsQuickClose = (SdlCache.ActiveTerminal.TableQuickClose && getTableName(false, false).ToUpper().Contains("SALE"));
      return this.mIsQuickClose;
    }
    /// <summary>
    /// Counter of balance refreshes. Each setTableBalanceText call takes the next number, so only
    /// the newest request updates the label.
    /// </summary>
    private int mBalanceRequestNo = 0;
    private
    void setTableBalanceText() {
      int aPosTabID = this.mSelectedPosTabID;
      // The tab ID and request number are captured before the thread starts, so a later change of
      // the selected tab does not change this query. The label write is marshalled to the UI
      // thread with Invoke and is skipped if a newer request has started, so queries finishing out
      // of order still leave the latest balance showing. A failed lookup leaves the label as it
      // was.
      int aRequestNo = Interlocked.Increment(ref this.mBalanceRequestNo);
      Thread splitToThread = new Thread(()=> {
        try {
          decimal balance = GetTabBalanceFromDatabase(aPosTabID);
          BalanceAmountLabel.Invoke(new MethodInvoker(() => { if (aRequestNo == this.mBalanceRequestNo) BalanceAmountLabel.Text = balance.ToString("0.00"); }));
        } catch (Exception) {
        }
      });
      splitToThread.Start();        
    }
    /// <summary>
    /// Sums Amount over the tab's non-cancelled transactions that are linked to neither a
    /// reservation nor an account. By contrast, getTabBalanceFromListview sums the shown amounts of
    /// every row not tagged -2. A tab ID of zero or less returns 0, and failures are wrapped in a
    /// new exception.
    /// </summary>
    public
    static decimal GetTabBalanceFromDatabase(int pTag) {
      decimal aBalance = 0;
      try {
        if (pTag > 0) {
          string sql = "SELECT SUM(Amount) FROM SdTransactions (NOLOCK) WHERE PosTabID=" + pTag.ToString() + " AND Cancel_TransactionID IS NULL AND SdTransactions.ReservationID IS NULL AND SdTransactions.AccountID IS NULL";
          DataTable aTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sql));
          foreach (DataRow aRow in aTable.Rows) {
            aBalance = SdlDB.SQLGetDecimal(aRow[0]);
          }
        }
      } catch (Exception ex) {
        throw new Exception("Could not load the transactions", ex);
      }
      return aBalance;
    }
    private
    decimal getTabBalanceFromListview() {
      decimal aBalance = 0;
      for (int i = 0;
      i < this.TransactionsListView.Items.Count; i++) {
        // Rows tagged -2 have no amount column, so they are skipped. Every other row's column 3
        // text must parse as a decimal.
        if (!((int)(this.TransactionsListView.Items[i].Tag) == -2))
          aBalance += Convert.ToDecimal(TransactionsListView.Items[i].SubItems[3].Text);
      }
      return aBalance;
    }
    /// <summary>
    /// Adds a gratuity credit to the selected tab, using the fixed amount when one is given and
    /// otherwise a percentage of the tab balance. Nothing is saved if both the amount and the
    /// percentage are zero or less.
    /// </summary>
    private
    void buttonAddTip_Click(System.Object sender, System.EventArgs e) {
      if (!checkTerminal()) return;
      SuhAmountTendered aForm = new SuhAmountTendered("Add Gratuity", SuhAmountTendered.FormType.AmountAndPercentage, 0, false);
      aForm.ShowDialog(this);
      if ((aForm.Amount <= 0) && (aForm.Percentage <= 0))
        return;
      BrameviaTransaction aTran = new BrameviaTransaction();
      SdlDB.DBServer.InitialiseTransaction(ref aTran, TransactionTypes.Credit);
      aTran.Comments = SdlCache.GetExpenseTypeDescription((int)ExpenseTypeEnum.Tip);
      aTran.ExpenseTypeID = (int)ExpenseTypeEnum.Tip;
      if (aForm.Amount > 0)
        aTran.Amount = aForm.Amount;
      else
        aTran.Amount = getPercentageBalance(aForm.Percentage);
      // Rounded to cents away from zero, so 12.345 becomes 12.35 and -12.345 becomes -12.35.
      aTran.Amount = Math.Round(aTran.Amount, 2, MidpointRounding.AwayFromZero);
      aTran.PosTabID = this.mSelectedPosTabID;
      aTran.DateEffective = DateTime.Now;
      List<TaxInfo> aTaxInfo = SdlCache.GetExpenseTaxInfos((int)ExpenseTypeEnum.Tip);
      bool IsLongStay = false;
      // Only the first tax info in the list is applied, and only if it is active. Its tax,
      // percentage, long-stay flag and label are filled in from CalculateTax.
      if (aTaxInfo != null) {
        for (int i = 0; i < aTaxInfo.Count; i++) {
          switch (i) {
          case 0: {
              if (aTaxInfo[i].mIsActive) {
                aTran.Tax1ID = aTaxInfo[i].mTaxID;
                string aTaxLabel = aTran.TaxLabel;
                aTran.Tax1 = SdlCache.CalculateTax(ref IsLongStay, aTran.Amount, aTaxInfo[i].mTaxID, aTran.ProductID, DateTime.Now.Date, aTran.RateNameID, ref aTaxLabel, aTran.Quantity, -1, false);
                aTran.Tax1Perc = aTaxInfo[i].mPercentage;
                aTran.IsLongStay = IsLongStay;
                aTran.TaxLabel = aTaxLabel;
              }
              break;
            }
          }
        }
      }
      // The tip goes to the user picked on the form, else the account picked, else the user ID
      // returned by setChargedByUserID. The unused field stays -1, and the save call receives
      // whichever one is set.
      int aTransUserID = setChargedByUserID(ref aTran, false);
      aTran.IsPOSPrinted = true; //so that it will not go to shift summary
      aTran.Tip_UserID = -1; //Initialise here, as we don't set tip credit on the server.
      aTran.Tip_AccountID = -1;
      if (aForm.TipUserID > 0)
        aTran.Tip_UserID = aForm.TipUserID;
      else if (aForm.TipAccountID > 0) {
        aTran.Tip_AccountID = aForm.TipAccountID;
      } else
        aTran.Tip_UserID = aTransUserID;
      aTran.POSTerminalID = SdlCache.ActiveTerminal.TerminalNo;

      SdlDB.DBServer.SaveNewTransaction(ref aTran, -1, -1, -1, -1, true, (aTran.Tip_UserID != -1 ? aTran.Tip_UserID : aTran.Tip_AccountID));
      loadTransactions(false);
    }
    /// <summary>
    /// Nothing changes while transactions are loading. In deleted-tables view only the void button
    /// can be enabled, and repeat and change-quantity are turned off; otherwise
    /// enableTranButtonsNew decides.
    /// </summary>
    private
    void enableTranButtons() {
      if (mLoadingTransactions) //Loading transactions - exit
        return;
      if (this.mShowDeletedTables) {
        this.buttonVoid.Enabled = false;
        //AEON
        if (SdlCache.Interfaces.ESDDeviceID == (int)PosESDDevices.Aeon || SdlCache.Interfaces.ESDDeviceID == (int)PosESDDevices.Aeon_Aclas) {
          this.buttonVoid.Enabled = (((TransactionsListView.CheckedItems.Count > 0) && (!mCreditNoteCreated)));
         } else if (this.TransactionsListView.CheckedItems.Count == 1) {
          ListViewItem aCheckedItem = this.TransactionsListView.CheckedItems[0];
          int aTranID = (int)aCheckedItem.Tag;
          if (aTranID > 0) {
            BrameviaTransaction pTran =
            SdlDB.DBServer.LoadTransaction(TransactionTypes.Debit);
            SdlDB.DBServer.LoadTransaction1(ref pTran, aTranID);
            // A transaction with an export ID, a month-end ID or a sales recon ID cannot be
            // voided. Closed tables need admin, POSVoidTran or Table rights; other transactions
            // use IsPostAdminOrHasVoidRights.
            if (!(pTran.Pastel_ExportID <= 0 && pTran.MonthEndID <= 0) || pTran.SalesReconID > 0) {
              this.buttonVoid.Enabled = false;
            } else if (((this.isPosAdmin() || SdlCache.ActiveUserMayExecute((int)ShSecurity.Medium.POSVoidTran) || SdlCache.ActiveUserMayExecute((int)ShSecurity.Low.Table)) && pTran.PaymentTypeID > 0)) {
              //Tables are added as tran, thus having payment ID of 0. If tran has payment ID, it was closed table
              this.buttonVoid.Enabled = true;
            } else if (pTran.PaymentTypeID <= 0 && IsPostAdminOrHasVoidRights()) {
              this.buttonVoid.Enabled = true;
            } else {
              this.buttonVoid.Enabled = false;
            }
          }
        } else {
          this.buttonVoid.Enabled = false;
        }
        buttonRepeat.Enabled = buttonChangeQty.Enabled = false;
      }
      else
        enableTranButtonsNew();
    }
    /// <summary>
    /// Each flag starts true and is cleared by any checked row that fails its test, so after the
    /// loop it holds only if all checked rows pass. With nothing checked the flags stay true, and
    /// the count checks below keep void, repeat and change-quantity off. aSeparator ends true only
    /// when every checked row is a separator, and aDisableProcessNormal is set by any row that is
    /// both beige and red.
    /// </summary>
    private
    void enableTranButtonsNew() {
      //ENABLE ALL - EXCEPT IF PROCESSED.
      bool aDoChange = true;
      //RESERVATION
      bool aRes = true;
      //SEPARATOR
      bool aSeparator = true;
      bool aRepeatVoid = true;
      //PLATE CONTROL
      bool aPlateControlDone = true;
      bool aDisableProcessNormal = false;
      if (this.TransactionsListView.CheckedItems != null && this.TransactionsListView.CheckedItems.Count > 0) {
        foreach (ListViewItem aCheckedItem in this.TransactionsListView.CheckedItems) {
          if (aSeparator && aCheckedItem.SubItems[this.columnHeader1.Index].Text != mSeparatorText) {
            aSeparator = false;
          }
          // Any checked row with a reservation ID blocks void and the single-row quantity change.
          if (aRes && aCheckedItem.SubItems.Count >= this.hdrReservationID.Index) {
            if (!string.IsNullOrEmpty(aCheckedItem.SubItems[this.hdrReservationID.Index].Text))
              aRes = false;
          }
          // Repeat is blocked by any row whose tag is zero or less, or while every row seen so far
          // is a separator; the single | evaluates both sides.
          if (aRepeatVoid && ((int)(aCheckedItem.Tag) <= 0 | aSeparator)) {
            aRepeatVoid = false;
          }
          // Change is blocked by a transaction for which isPOSDouble returns true, or by a value
          // of 4 in column 7, the rate rule ID column filled by addTransactionToList.
          if (aDoChange && ((int)(aCheckedItem.Tag) > 0 && isPOSDouble((int)(aCheckedItem.Tag)))) {
            aDoChange = false;
          }
          if (aDoChange && aCheckedItem.SubItems != null && aCheckedItem.SubItems.Count > 7 && aCheckedItem.SubItems[7] != null
            && !string.IsNullOrEmpty(aCheckedItem.SubItems[7].Text) && Convert.ToInt32(aCheckedItem.SubItems[7].Text) == 4) {
            aDoChange = false;
          }
          if (aPlateControlDone && (aCheckedItem.ForeColor != Color.Red)) {
            aPlateControlDone = false;
          }
          if(!aDisableProcessNormal) {
            aDisableProcessNormal = (aCheckedItem.BackColor == Color.Beige && aCheckedItem.ForeColor == Color.Red);
          }
        }
        // When exactly one transaction without selling options is checked, change also needs the
        // row to be beige, free of a reservation ID and not a separator. Rows with selling options
        // keep the result of the loop.
        if (aDoChange && this.TransactionsListView.CheckedItems.Count == 1) {
          ListViewItem aCheckedItem = this.TransactionsListView.CheckedItems[0];
          if ((int)(aCheckedItem.Tag) > 0) {
            if (string.IsNullOrEmpty(aCheckedItem.SubItems[this.hdrSellingOptions.Index].Text))
              aDoChange = (aCheckedItem.BackColor == Color.Beige & aRes) && !aSeparator;
          }
        }
      }

      // In addition to the loop above, the change button is enabled only when every checked row
      // is beige (not yet POS printed); with nothing checked All() is true, so line 407 still
      // needs the count check.
      aDoChange = aDoChange && TransactionsListView.CheckedItems.Cast<ListViewItem>().All(I => I.BackColor == Color.Beige);
      this.buttonSplitTable.Enabled = (this.TransactionsListView.Items.Count > 0);
      this.buttonVoid.Enabled = ((this.TransactionsListView.CheckedItems.Count >= 1 & aRes) && !aSeparator);
      this.buttonRepeat.Enabled = (this.TransactionsListView.CheckedItems.Count > 0 & aRepeatVoid);
      this.buttonChangeQty.Enabled = (this.TransactionsListView.CheckedItems.Count > 0 & aDoChange);
      // With plate control on, the process buttons are turned off when nothing is checked or a
      // checked row is both unprinted and unplated. Otherwise ChangeProcessButtons receives
      // whether every checked row is red.
      if (SdlCache.ActiveTerminal.EnablePlateControl
          && !this.mShowDeletedTables) {
        if (this.TransactionsListView.CheckedItems.Count <= 0
          || aDisableProcessNormal) {
          PlateControl.ChangeProcessButtons(this.buttonSendOrder, this.ProcessLogOffButton, false);
        } else {
          PlateControl.ChangeProcessButtons(this.buttonSendOrder, this.ProcessLogOffButton, aPlateControlDone);
        }
      }
    }

    /// <summary>
    /// Non-admins may edit only with the EditAndSplit right on a tab they own; otherwise a
    /// supervisor must approve. mProductCharged starts at the current time, and editTran overwrites
    /// it with each edited transaction's creation time.
    /// </summary>
    private
    void buttonChangeQty_Click(System.Object sender, System.EventArgs e) {
      bool aIsSupervisor = false;
      mProductCharged = DateTime.Now;
      if (this.TransactionsListView.CheckedItems.Count > 0) {
        if ((!isPosAdmin())) {
          if (!(SdlCache.ActiveUserMayExecute((int)ShSecurity.High.EditAndSplit) && getPosTabUserID() == SdlCache.ActiveUserID)) {
            if (!getSupervisor()) return;
            aIsSupervisor = true;
          }
        }
        // Without supervisor approval the stored supervisor ID is cleared, so an earlier approval
        // is not passed to editTran's server calls. The override ID is passed only when a
        // supervisor actually approved.
        if (!aIsSupervisor)
          this.mSuperVisorUserID = -1;
        editTran(true, 0m, 0, (aIsSupervisor && this.mSuperVisorUserID > 0 ? this.mSuperVisorUserID : -1));
      }
      mProductCharged = DateTime.MinValue;
    }
    /// <summary>
    /// Shows the supervisor dialog, keeps the form and the approving user ID in fields, and returns
    /// whether access was granted.
    /// </summary>
    private
    bool getSupervisor() {
      this.mSuperVisorPass = new SuhSuperVisorForm();
      this.mSuperVisorPass.ShowDialog(this);
      this.mSuperVisorUserID = this.mSuperVisorPass.AllowUserID;
      return this.mSuperVisorPass.Allow;
    }
    /// <summary>
    /// Changes the quantity (pIsQty) or the price of the transaction given by pTranID, or of the
    /// checked rows when pTranID is 0. A pNewVal of 0 asks for the value in a dialog; otherwise
    /// pNewVal is the new value. For quantity the new value is carried in aNewVal, and for price it
    /// is carried in aNewQty.
    /// </summary>
    private
    void editTran(bool pIsQty, decimal pNewVal = 0, int pTranID = 0, int pOverideUserID = -1) {
      if (pTranID == 0) {
        if(this.TransactionsListView.CheckedItems.Count <= 0) {
          return;
        }
      }

      string aComment = "";
      decimal aNewQty = 0;
      decimal aNewVal = 0;
      if (pIsQty) {
        if (pNewVal == 0) {
          SuhAmountTendered aForm = new SuhAmountTendered("Change Qty", SuhAmountTendered.FormType.Qty, 0, false);
          aForm.ShowDialog(this);
          aNewQty = aForm.Amount;
          aNewVal = aForm.Percentage;
        } else {
          aNewQty = 0;
          aNewVal = pNewVal;
        }
      } else {
        if (pNewVal == 0) {
          SuhAmountTendered aForm = new SuhAmountTendered("Override Price", SuhAmountTendered.FormType.Amount, 0, false);
          aForm.ShowDialog(this);
          aNewQty = aForm.Amount;
          aNewVal = aForm.Percentage;
        } else {
          aNewQty = pNewVal;
          aNewVal = 0;
        }
        aComment = "Price Override";
      }
      if (aNewQty < 0 && aNewVal <= 0)
        return;
      List<int> aTransIDs = new List<int>();
      this.mChargedCategoryIDs = new List<int>();
      if (pTranID > 0)
        aTransIDs.Add(pTranID);
      else
        aTransIDs = getSelectedTrans();
      if (aTransIDs.Count > 0) {
        bool aSaveAction = false;
        int aSelectedTabIndex = 0;
        bool aRepopulateStockOption = true;
        if (this.TransactionsListView.FocusedItem != null)
          aSelectedTabIndex = this.TransactionsListView.FocusedItem.Index;
        foreach (int aTranID in aTransIDs) {
          // Dialog-driven edits of checked rows skip transactions for which isPOSDouble returns
          // true.
          if (pIsQty && pNewVal <= 0 && pTranID <= 0) {
            if (isPOSDouble(aTranID)) {
              continue;
            }
          }
          BrameviaTransaction pTran = new BrameviaTransaction();
          SdlDB.DBServer.LoadTransaction1(ref pTran, aTranID);
          this.mProductCharged = pTran.DateCreated;
          // Categories of the edited transactions are collected in mChargedCategoryIDs without
          // duplicates; the list is reset on each call.
          if (pTran.CategoryID > 0 && !this.mChargedCategoryIDs.Contains(pTran.CategoryID))
            this.mChargedCategoryIDs.Add(pTran.CategoryID);
          int aQty = pTran.Quantity;
          // The unit price includes levies when AmountInclLevies is positive: 30.00 over a
          // quantity of 3 gives 10.00. Its sign records whether the line is a credit, and the new
          // price is given that same sign, so overriding a -10.00 credit with 25 stores -25.00.
          decimal unitPrice = pTran.AmountInclLevies <= 0 ? pTran.UnitPrice : pTran.AmountInclLevies / (decimal)pTran.Quantity;
          bool isCredit = unitPrice < 0;
          if (!pIsQty)
            unitPrice = aNewQty;
          // A non-zero aNewVal becomes the new quantity, truncated by the cast to short. Amount
          // and tax are then recomputed from quantity times unit price.
          if (aNewVal != 0)
            pTran.Quantity = (short)aNewVal;
          if (isCredit && unitPrice > 0)
            unitPrice *= -1;
          if (!isCredit && unitPrice < 0)
            unitPrice *= -1;
          pTran.UnitPrice = unitPrice;
          pTran.Amount = pTran.Quantity * pTran.UnitPrice;
          pTran.Tax1 = SdlCache.CalculateTax(pTran.Amount, pTran.Tax1ID);
          if (pIsQty)
            aComment = "Qty changed";
          // Unprinted lines are only edited on the server, with no stock adjustment.
          if (!pTran.IsPOSPrinted) {
            if (this.IsProductLevyActivated()) {
              int aTransUserID = setChargedByUserID(ref pTran, true);
              SdlDB.DBServer.SupervisorEditTransaction3(ref pTran, aComment, SdlCache.ActiveUserID, false, mSuperVisorUserID);
            } else {
              int aTransUserID = setChargedByUserID(ref pTran, true);
              SdlDB.DBServer.SupervisorEditTransaction3(ref pTran, aComment, SdlCache.ActiveUserID, false, mSuperVisorUserID);
            }
          } else {
            aSaveAction = true;
            bool aEdited = false;
            int aTransUserID = setChargedByUserID(ref pTran, true);

            aEdited = SdlDB.DBServer.SupervisorEditTransaction3(ref pTran, aComment, SdlCache.ActiveUserID, false, mSuperVisorUserID);
            if (aEdited) {
              if (pTran.IsPOSPrinted) {
                // qtySubtracted is the old quantity minus the new one, so 5 reduced to 3 gives 2.
                // The restock question is asked only when this is positive. Its answer stays in
                // aRepopulateStockOption for later transactions in the loop and for
                // chargePosRateRules, and a No books the quantity as stock loss.
                int qtySubtracted = aQty - pTran.Quantity;
                if (pIsQty && pTran.ProductID > 0) {
                  if (qtySubtracted > 0) {
                    PosMessageBox aMessage = new PosMessageBox("Re-enter processed items into stock ?", "Semper", "Yes", "No", HorizontalAlignment.Left);
                    aMessage.ShowDialog();
                    aRepopulateStockOption = (aMessage.DialogResult == DialogResult.Yes);
                  }
                  if (aRepopulateStockOption)
                    SdlDB.DBServer.UpdateStockOnHand(pTran.ProductID, pTran.StorageAreaID, qtySubtracted, false, SdlCache.ActiveUserID, 0, "");
                  else if (qtySubtracted > 0)
                    SdlDB.DBServer.SaveStockLoss(pTran.TransactionID, pTran.ProductID, pTran.StorageAreaID, pTran.SalesDepartmentID, pTran.PosTabID, (short)qtySubtracted, aComment);
                }
              }
            }
          }
          // With a supervisor override, the activity entry names the product and the supervisor.
          // The tab ID is logged as -1 when it is not positive.
          if (pOverideUserID > 0) {
            SdlUser aUser = SdlCache.GetUserFromUserID(this.mSuperVisorUserID);
            addActivity(aComment + " on product " + SdlCache.GetProductName(pTran.ProductID) + ". Supervisor Override by " + aUser.Firstname + " " + aUser.Lastname, pTran.PosTabID > 0 ? pTran.PosTabID : -1);
          } else
            addActivity(aComment, pTran.PosTabID > 0 ? pTran.PosTabID : -1);
        }
        // After the loop, rate rules are recharged and the list is reloaded. For checked-row
        // edits, the row that had focus is scrolled back into view if it still exists.
        if (pTranID == 0) {
          chargePosRateRules(true, (pIsQty & aRepopulateStockOption));
          loadTransactions(aSaveAction);
          if (this.TransactionsListView.Items.Count > aSelectedTabIndex)
            this.TransactionsListView.EnsureVisible(aSelectedTabIndex);
        } else {
          chargePosRateRules(true, (pIsQty & aRepopulateStockOption));
          loadTransactions(aSaveAction);
        }
      }
    }
    #endregion
    #endregion
  }
}
