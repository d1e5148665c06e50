/*
 * Handles the POS form's button clicks for table work: splitting and combining tables, switching
 * to the closed-table view, changing covers or staff, closing a table to a room reservation or an
 * account, cash-up, terminal settings, payments and leaving a table. Most handlers follow one
 * sequence. They check mSelectedPosTabID and reload the tab through DBServer.LoadPosTab1. If the
 * tab is already closed they refresh the list and stop. Pending transactions from
 * getTransactions(true) must be sent with sendOrders before going on. Then a dialog runs, the tab
 * is saved, addActivity logs the change and loadTabs refreshes the view. Closing goes through
 * mRemoteRes when it is active, and the one-shot flag mAlreadyClosed is cleared instead of posting
 * a transfer.
 */
using Elegant.Ui;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Enums;
using JalvaVel.LordaliaWCF.Structs;
using SharedUtils;
using SulUtils;
using DorraVan;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.ServiceModel;
using System.Windows.Forms;
using static JalvaVel.SdlDB;

namespace MiraLor
{
    public partial class MiraLorForm : Form
    {
        /// <summary>
        /// Lets the user pick Split or Combine, but only after any unprocessed lines are sent;
        /// answering No to that prompt ends the handler. Split needs PosSplitTable rights or a
        /// supervisor login. Combine needs PosCombineTable rights or a supervisor login.
        /// </summary>
        private void buttonSplitTable_Click(object sender, EventArgs e)
        {
            // A null or empty result means nothing is pending; anything else must be sent before
            // the table can change shape.
            var trans = getTransactions(true);
            if (trans != null && trans.Count > 0)
            {
                var alert = new PosMessageBox(
                    "There are un-processed transactions. \nYou must process them to continue. \nWould you like to do it now?",
                    "Semper", "Yes", "No",
                    HorizontalAlignment.Left);
                alert.ShowDialog();
                if (alert.DialogResult == DialogResult.Yes)
                {
                    sendOrders(trans, false, false);
                    // Reloaded after sending so the transaction list shows the processed state
                    // before the split or combine dialogs read it.
                    loadTransactions(false);
                }
                else return;
            }
            var sform = new SuhSelectionForm(@"Split Table",
                                            @"Combine Table",
                                             "",
                                            isCombineCheque: true, checkedItem: null);
            sform.ShowDialog(this);
            // A tag of zero or below means the chooser was closed without a choice, so nothing
            // happens.
            if (sform.ButtonTag <= 0) return;
            else if (sform.ButtonTag == 1) //Split
            {
                // The supervisor prompt is only shown when the active user lacks the right; a
                // failed supervisor login returns.
                if (!SdlCache.ActiveUserMayExecute(AccessLevel.PosSplitTable))
                    if (!getSupervisor()) return;
                var addTab = new SuhAddTab(false, true);
                addTab.ShowDialog(this);
                // An empty name is how the add-tab dialog reports a cancel.
                if (string.IsNullOrEmpty(addTab.TabName))
                    return;
                // The full transaction list of the tab is used here, and only lines with a
                // positive ProductID go to the split dialog. An empty tab does nothing and shows
                // no message.
                var tabTrans = getTransactions(false);
                if (tabTrans.Count > 0)
                {

                    var curTab = new BrameviaPosTab();
                    // The current tab is reloaded so its name can be shown in the split dialog and
                    // its ID logged.
                    DBServer.LoadPosTab1(ref curTab, mSelectedPosTabID);
                    var spleft = new SuhSplitTable(tabTrans.Where(a => a.ProductID > 0),
                                                   curTab.Name,
                                                   addTab.TabName,
                                                   addTab.Covers, addTab.Rooms, mSuperVisorUserID);
                    spleft.ShowDialog(this);
                    if(!spleft.Saved)
                        return;
                    // After a saved split, back(false) leaves the table without asking to close
                    // it, and the list is reloaded on the same tab.
                    addActivity("Split Table", curTab.PosTabID);
                    back(false);
                    loadTabs(mSelectedPosTabID);
                }
            }
            else if (sform.ButtonTag == 2) //Combine
            {
                if (!SdlCache.ActiveUserMayExecute(AccessLevel.PosCombineTable))
                    if (!getSupervisor())
                        return;
                var pick = new SuhSellingOptions(mSelectedPosTabID, SuhSellingOptions.FormType.Tables);
                pick.ShowDialog(this);
                // An empty selection means the picker was cancelled; only the first selected ID is
                // used below.
                if (pick.SelectedIDs.Count <= 0)
                    return;

                var curTab = new BrameviaPosTab();
                // The target tab is loaded first so the activity text can name it, e.g. a tab "Bar
                // 3" with ID 57 is logged as "Combined Table with - Table : Bar 3 (57)".
                DBServer.LoadPosTab1(ref curTab, pick.SelectedIDs[0]);
                var tabName = "";
                tabName = curTab.Name + " (" + curTab.PosTabID.ToString() + ")";
                // The current tab is merged into the picked one. When the call returns false,
                // nothing is logged and the view is not refreshed.
                if (DBServer.CombinePOSTables(mSelectedPosTabID, pick.SelectedIDs[0], SdlCache.ActiveUserID))
                {
                    addActivity("Combined Table with - Table : " + tabName, curTab.PosTabID);

                    // The list reopens on the target tab, because the current tab is the one
                    // merged into it.
                    loadTabs(pick.SelectedIDs[0], useActiveZoom: true);
                }
            }
        }

        /// <summary>
        /// Switches the tab list between open tabs and closed tabs using mShowDeletedTables.
        /// Entering the closed view hides the new-action and close buttons and shows the search
        /// box. Leaving it reverses those steps and reloads categories and button states.
        /// </summary>
        private void buttonClosed_Click(object sender, EventArgs e)
        {
            // The label is reset first so it is correct on return to the open view. The closed
            // branch may replace it for the two ESD device types.
            buttonVoid.Text = "Void / Change";
            if (mShowDeletedTables)
            {
                buttonClosed.Text = @"Closed Tables";
                mShowDeletedTables = false;
                SearchGroupBox.Visible = mShowDeletedTables;
                loadTabs();
                doButtonsEnable();
                loadCategories();
                disableListOfButtons(mCloseButtons,true);
                disableListOfButtons(mNewActionButtons, true);
            }
            else
            {
                disableListOfButtons(mNewActionButtons, false);
                TabsListView.BringToFront();
                buttonClosed.Text = @"Open Tables";
                // "Credit Note" replaces the void label only when the terminal's ESD device is
                // SmartCash or ThermalPrinter.
                if (SdlCache.Interfaces.ESDDeviceID == (int)PosESDDevices.SmartCash || SdlCache.Interfaces.ESDDeviceID == (int)PosESDDevices.ThermalPrinter)
                    buttonVoid.Text = "Credit Note";
                mShowDeletedTables = true;
                loadTabs();
                SearchGroupBox.Visible = true;
                disableListOfButtons(mCloseButtons, false);
            }
            // Reinstate is shown only in the closed view; Repost is hidden in both views.
            ReInstateButton.Visible = mShowDeletedTables;
            RepostButton.Visible = false;
        }

        /// <summary>
        /// Despite the name, this sets Visible on each button to pVisible, so true shows them. A
        /// null or empty list is a no-op. The in-house-tables and close-room buttons are skipped
        /// when the terminal excludes the reservation system, and the delivery button is skipped
        /// when it does not. Those skipped buttons keep whatever visibility they already had.
        /// </summary>
        private void disableListOfButtons(List<PosButton> pButtonsList, bool pVisible)
        {
            if (pButtonsList == null || !(pButtonsList.Count > 0))
                return;
            foreach (var button in pButtonsList)
            {
                if(SdlCache.ActiveTerminal.ExcludeResSystem && (button.Equals(buttonNewInHouseTables) || button.Equals(buttonCloseRoom)))
                    continue;
                if (!SdlCache.ActiveTerminal.ExcludeResSystem && button.Equals(buttonDelivery))
                    continue;
                button.Visible = pVisible;
            }
        }

        /// <summary>
        /// Sets the cover count of the selected tab. The tab is reloaded from the database so a tab
        /// closed on another terminal is caught; in that case only the list is refreshed.
        /// </summary>
        private void buttonChangeCovers_Click(object sender, EventArgs e)
        {
            if (!(mSelectedPosTabID > 0))
                return;
            var tab = new BrameviaPosTab();
            DBServer.LoadPosTab1(ref tab, mSelectedPosTabID);
            if (tab.Closed)
            {
                loadTabs();
                return;
            }
            var amountForm = new SuhAmountTendered(@"Change Covers", SuhAmountTendered.FormType.Covers);
            amountForm.ShowDialog(this);
            // The dialog is treated as cancelled when neither value is positive.
            if (amountForm.Amount <= 0 && amountForm.Percentage <= 0) return;
            tab.Covers = (short)amountForm.Percentage;
            DBServer.SavePosTab(ref tab);
            addActivity("Change Covers", tab.PosTabID);
            loadTabs(mSelectedPosTabID);
        }

        /// <summary>
        /// Reassigns the selected tab to another staff member, optionally renaming the table as
        /// well. Only a POS admin, or someone after a supervisor login, may do this.
        /// </summary>
        private void buttonChangeStaff_Click(object sender, EventArgs e)
        {
            if (!(mSelectedPosTabID > 0))
                return;
            var tab = new BrameviaPosTab();
            DBServer.LoadPosTab1(ref tab, mSelectedPosTabID);
            if (tab.Closed)
            {
                loadTabs();
                return;
            }
            if (!isPosAdmin())
            {
                if (!getSupervisor())
                    return;
            }
            // The tab's current UserID is passed to the user chooser, and only the first selected
            // ID is applied.
            var sellingUserList = new SuhSellingOptions(-1, SuhSellingOptions.FormType.Users, -1, tab.UserID);
            sellingUserList.ShowDialog(this);

            if (sellingUserList.SelectedIDs.Count <= 0) return;
            // The activity text starts with the staff change. A clause is appended only when the
            // table name actually changes.
            var changeStaff = $"Changed Staff ";
            var alert = new PosMessageBox("Do you wish to change the table?", "Semper", "Yes", "No", HorizontalAlignment.Left);
            alert.ShowDialog();
            if (alert.DialogResult == DialogResult.Yes)
            {
                var doTable = true;
                // With predefined tables, a tag of -1 skips renaming and sets
                // selectScreenCancelled, but the staff change still goes ahead. A tag of 2 picks a
                // predefined name. Any other tag falls through to the free-text add-tab dialog.
                if (SdlCache.ActiveTerminal.UsePredefinedTables)
                {
                    var sform = new SuhSelectionForm("Sit Down", "Pre-Defined", "", true, null);
                    sform.ShowDialog(this);
                    // Reset after every selection dialog so only a cancel in this run leaves it
                    // true.
                    selectScreenCancelled = false;

                    if (sform.ButtonTag == -1)
                    {
                        doTable = false;
                        selectScreenCancelled = true;
                    }
                    else if (sform.ButtonTag == 2)//Pre-defined
                    {
                        doTable = false;
                        var predefined = new SuhPredefinedTables();
                        predefined.ShowDialog(this);

                        if (predefined.tableNames.Count > 0)
                        {
                            // The message is built before tab.Name is overwritten, so it holds the
                            // old name.
                            changeStaff+= $"and changed table from '{tab.Name}' to '{predefined.tableNames.First()}'";
                            tab.Name = predefined.tableNames.First();
                        }
                    }
                }

                // doTable is still true when predefined tables are off or "Sit Down" was chosen.
                if (doTable)
                {
                    var addTab = new SuhAddTab(false, true, tab.Name, tab.Covers);
                    addTab.ShowDialog(this);
                    // An empty name means the rename was cancelled, so name and covers stay as
                    // they were.
                    if (!string.IsNullOrEmpty(addTab.TabName))
                    {
                        changeStaff+= $"and changed table from '{tab.Name}' to '{addTab.TabName}'";
                        tab.Name = addTab.TabName;
                        tab.Covers = addTab.Covers;
                    }
                }
            }
            // The new user is applied whether the rename prompt was answered Yes or No.
            tab.UserID = sellingUserList.SelectedIDs[0];
            DBServer.SavePosTab(ref tab);
            addActivity(changeStaff, tab.PosTabID);
            // After the tab is saved, every non-cancelled transaction of the tab
            // (Cancel_TransactionID IS NULL) gets the new UserID too, so its lines follow the new
            // staff member.
            var query = "UPDATE SdTransactions SET UserID=" + SQLSetIdParm(tab.UserID) + " WHERE PosTabID=" +
                        SQLSetIdParm(mSelectedPosTabID) + " AND Cancel_TransactionID IS NULL";
            SdlDB.GetDataSetTable(DBServer.GetDataSet1(query));
            loadTabs();
        }

        /// <summary>
        /// Reports whether a reservation has unprocessed products that the POS could sell and that
        /// are not accommodation. A line counts only if it belongs to a reservation, is not yet
        /// POS-printed and is not blocked. Its product must also be in SdlCache, active, not
        /// NeverSold, and either a small product or not limited to smaller units. Any exception is
        /// logged and treated as false.
        /// </summary>
        private bool CheckIfReservationProductsExist(int reservationID)
        {
            try
            {
                var resProducts = DBServer.GetReservationsUnProcessedProducts(reservationID);
                // A null or empty list is passed through unchanged, so the Where is never run on
                // null and the result below is false.
                resProducts = SdlCache.ListIsNullOrEmpty(resProducts) ? resProducts
                    : resProducts.Where(rr => rr.ReservationID > 0 && !rr.IsPOSPrinted && !rr.BlockPOS && SdlCache.Products.Any(a => a.ProductID == rr.ProductID 
                    && a.IsActive && !a.NeverSold && (a.IsSmallProduct || (!a.IsSmallProduct && !a.OnlySoldSmallerUnits)))).ToList();

                // A list holding only accommodation products still yields false, e.g. a lone
                // room-night line.
                return !SdlCache.ListIsNullOrEmpty(resProducts) && resProducts.Any(resProd => SdlCache.IsNonAccommodation(resProd.ProductID));
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, SdlDB.LogType.Error);
                return false;
            }
        }

        /// <summary>
        /// Closes the selected tab to a room reservation. The steps run in order: access right,
        /// selected tab, PlateControl check, sending pending lines, then the already-closed check.
        /// When the remote reservation link is active, it takes over the whole close. A docket is
        /// printed if it returns print details, and the view is refreshed whether or not the close
        /// succeeded.
        /// </summary>
        private void buttonCloseRoom_Click(object sender, EventArgs e)
        {
            if (!SdlCache.ActiveUserMayExecute(AccessLevel.PosEditReservationTab, this)) return;
            if (!(mSelectedPosTabID > 0))
                return;
            if(!PlateControl.MayCloseTable(mSelectedPosTabID)) return;

            var tab = new BrameviaPosTab();
            DBServer.LoadPosTab1(ref tab, mSelectedPosTabID);
            if(!allTransProcessed(tab)) return;
            if (tab.Closed)
            {
                loadTabs();
                return;
            }
            if (mRemoteRes.IsActive())
            {
                PrintDetails printDetails = null;
                if (mRemoteRes.CloseToReservation(tab, out printDetails))
                {
                    if (printDetails != null) printDocket(null, printDetails);
                }
                loadTabs();
                doButtonsEnable();
                return;
            }
            else
            {
                if (tab.Rooms.Count > 0)
                {
                    // Without the remote link, a tab whose first room belongs to a tentative
                    // reservation cannot be closed here.
                    if (isResTentative(tab.Rooms[0])) return;
                }
            }
            // A tab with several rooms is posted directly without any dialog.
            if (tab.Rooms.Count > 1)
            {
                postTransDirectly(mSelectedPosTabID);
            }
            else
            {
                // A tab with no room needs a reservation chosen in the post form and a Yes to a
                // confirmation that shows its name, room and folio.
                if (!(tab.Rooms.Count > 0))
                {
                    var diaRes = System.Windows.Forms.DialogResult.None;
                    var form = new SuhPostForm(closingRoom: true);
                    form.ShowDialog(this);
                    if (form.mCloseButtonPressed)
                    {
                        return;
                    }
                    var text = "";
                    text = "Post to reservation ?";
                    text += "\nName : " + form.ReserTag.Name;
                    text += "\nRoom : " + form.ReserTag.Room;
                    text += "\nFolio : " + form.ReserTag.ResID.ToString();
                    var alert = new PosMessageBox(text, "Semper", "Yes", "No", HorizontalAlignment.Left);
                    alert.ShowDialog();
                    diaRes = alert.DialogResult;
                    if (diaRes == DialogResult.No) return;
                    // If the reservation has pending sellable non-accommodation products, the swap
                    // dialog is shown first. If mAlreadyClosed is set after that, it is cleared
                    // and no transfer is added.
                    var resContainsProd = CheckIfReservationProductsExist(form.ReserTag.ResID);
                    if (resContainsProd)
                        showSwopReservationProducts(tab, form.ReserTag.ResID);
                    if (mAlreadyClosed)
                        mAlreadyClosed = false;
                    else
                        addTransferTran(mSelectedPosTabID, form.ReserTag, true);
                }
                else
                {
                    // The single linked room's number and guest name come from a tab name of the
                    // form "room - name". For example "12 - Smith" gives "12" and "Smith", while
                    // "12 - Smith-Jones" gives resName "Smith" because only the second piece is
                    // used. A name without '-' leaves both empty.
                    var split = tab.Name.Split('-');
                    var roomNo = "";
                    var resName = "";
                    if (split.Length > 1)
                    {
                        roomNo = split[0].Trim();
                        resName = split[1].Trim();
                        if (!string.IsNullOrEmpty(roomNo))
                        {
                            // When a product matches the room code, its description is added, e.g.
                            // "12 - Deluxe Suite".
                            var product = SdlCache.GetProduct(SdlCache.GetProductID(roomNo));
                            if (product != null) roomNo = roomNo + " - " + product.Description;
                        }
                    }
                    // This branch is only reached with exactly one room, so ResID is always the
                    // first room.
                    var forTab = new SuhPostForm.ReserTagInfo {
                        AccountID = tab.AccountID,
                        ContactID = tab.ContactID,
                        Name = resName,
                        ResID = tab.Rooms.Count > 0 ? tab.Rooms[0] : -1,
                        Room = roomNo
                    };

                    var resContainsProd = CheckIfReservationProductsExist(forTab.ResID);
                    if (resContainsProd)
                        showSwopReservationProducts(tab, forTab.ResID);
                    if (mAlreadyClosed)
                        mAlreadyClosed = false;
                    else
                        addTransferTran(mSelectedPosTabID, forTab, false);
                }
            }

        }

        /// <summary>
        /// Returns true when nothing is pending. Otherwise it asks to process the pending lines and
        /// returns true only if the user answers Yes and sending was not cancelled. Callers stop
        /// their close on false.
        /// </summary>
        private bool allTransProcessed(BrameviaPosTab pPosTab)
        {
            var trans = getTransactions(true);
            if (trans == null || !(trans.Count > 0))
                return true;

            var alert = new PosMessageBox("There are unprocessed items on table " + pPosTab.Name + "\nthat need to be processed before continuing !\n\nProcess them now ?", "Semper", "Yes", "No", HorizontalAlignment.Left);
            alert.ShowDialog();
            if (alert.DialogResult == DialogResult.Yes)
            {
                // Cleared before sending so that a true value afterwards comes from this
                // sendOrders run and counts as a cancel.
                selectScreenCancelled = false;
                sendOrders(trans, false, false);
                if (!selectScreenCancelled)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Same test as allTransProcessed but without a prompt: true only when
        /// getTransactions(true) is null or empty.
        /// </summary>
        private bool AllTransProcessedBeforeDocketPrint(BrameviaPosTab pPosTab)
        {
            var trans = getTransactions(true);
            if (trans == null || !(trans.Count > 0))
                return true;
            return false;
        }

        /// <summary>
        /// True when the selected tab has no non-cancelled transaction without a Room_ProductID,
        /// e.g. a count of 0 gives true. With no tab selected it returns false.
        /// </summary>
        private bool allTransAllocated()
        {
            if (!(mSelectedPosTabID > 0)) return false;
            var where = "WHERE PosTabID=" + mSelectedPosTabID + " AND Cancel_TransactionID IS NULL AND Room_ProductID IS NULL";
            return DBServer.CountRows("SdTransactions", where) > 0 ? false : true;
        }

        /// <summary>
        /// Sets Room_ProductID to pResID on every non-cancelled, unallocated transaction of the
        /// selected tab. It refuses a non-positive or tentative reservation and a missing tab. Each
        /// edit is recorded with the reason "Allocated to room" without refreshing the dataset. It
        /// returns true even when there was nothing to allocate.
        /// </summary>
        private bool allocateTransToRoom(int pResID)
        {
            if (pResID <= 0 || isResTentative(pResID)) return false;
            if (!(mSelectedPosTabID > 0)) return false;
            var where = "WHERE PosTabID=" + mSelectedPosTabID + " AND Cancel_TransactionID IS NULL AND Room_ProductID IS NULL";
            // A POS-type transaction is loaded as the template that LoadTransactions fills using
            // the where clause.
            BrameviaTransaction validTran = DBServer.LoadTransaction(TransactionTypes.pos);
            var trans = DBServer.LoadTransactions(validTran, where);
            foreach (var tran in trans)
            {
                validTran = tran;
                validTran.Room_ProductID = pResID;
                DBServer.EditTransaction3(ref validTran, "Allocated to room", SdlCache.ActiveUserID, updateDataset: false);
            }
            return true;
        }

        /// <summary>
        /// Closes the selected tab to an account. With no tab selected it only browses accounts:
        /// the remote viewer when that system is reachable, otherwise the post form with its post
        /// button disabled.
        /// </summary>
        private void buttonCloseAccount_Click(object sender, EventArgs e)
        {
            if(!SdlCache.ActiveUserMayExecute(AccessLevel.PosCloseTab, this)) return;
            if (!(mSelectedPosTabID > 0))
            {
                if (mRemoteRes.SystemType == RemoteResTypeEnum.Semper && mRemoteRes.IsActive() && mRemoteRes.CanAccessServer())
                {
                    mRemoteRes.ViewAccounts();
                }
                else
                {
                    var form = new SuhPostForm(false, -1, 0);
                    form.DisablePostButton();
                    form.ShowDialog(this);
                }
            }
            else
            {
                if(!PlateControl.MayCloseTable(mSelectedPosTabID)) return;
                var tab = new BrameviaPosTab();
                DBServer.LoadPosTab1(ref tab, mSelectedPosTabID);
                if (tab.Closed)
                {
                    loadTabs();
                    return;
                }
                if(!allTransProcessed(tab)) return;
                // With a reachable remote link of the primary type, CloseToAccount runs the whole
                // close and this handler returns. For the other remote type, tabs tied to an
                // external reservation are refused and must close to the reservation.
                if (mRemoteRes.IsActive() && mRemoteRes.CanAccessServer())
                {
                    if (mRemoteRes.SystemType == RemoteResTypeEnum.Semper)
                    {
                        PrintDetails printDetails = null;
                        var accInfo = new SuhPostForm.ReserTagInfo();
                        if (mRemoteRes.CloseToAccount(tab, out printDetails, ref accInfo))
                        {
                            // accInfo is filled through ref. A transfer and optional debtor
                            // invoice are made only when an account with a positive ID came back.
                            if (accInfo.AccountID > 0)
                            {
                                if (mAlreadyClosed)
                                    mAlreadyClosed = false;
                                else
                                {
                                    addTransferTran(mSelectedPosTabID, accInfo);
                                    if (mActiveVenue.AutoInvPostedDebtorsFromPOS)
                                        createDebtorInvoice(tab.PosTabID, accInfo.AccountID);
                                }

                            }
                            if (printDetails != null) printDocket(null, printDetails);
                        }
                        loadTabs();
                        doButtonsEnable();

                        return;
                    }
                    if (mRemoteRes.SystemType == RemoteResTypeEnum.NightsBridge)
                    {
                        if (tab.ExternalReservationID > 0)
                        {
                            var alert = new ErrorAlertBox("NightsBridge tables may only be closed to the reservation.", "Semper", "OK", type: ErrorAlertBox.Type.Information, alignment: HorizontalAlignment.Left);
                            alert.ShowDialog();
                            return;
                        }
                    }
                }
                // A staff account posts to the tab's own account without a dialog, after the
                // employee-account permission check.
                if (EmployeeAccount.IsStaffAcc(tab.AccountID))
                {
                    if (!EmployeeAccount.AllowEmployeeAccount(this))
                        return;
                    var accInfo = new SuhPostForm.ReserTagInfo { AccountID = tab.AccountID, Name = SdlCache.GetAccountName(tab.AccountID), ContactID = -1, ResID = -1, Room = "" };
                    // The credit limit is tested against the balance read from the database. When
                    // it is exceeded, only the warning is shown and mAlreadyClosed is left
                    // unchanged.
                    var exceeded = DBServer.CreditLimitExceeded(tab.AccountID, GetTabBalanceFromDatabase(tab.PosTabID));
                    if (exceeded) MessageBox.Show("Credit limit exceeded. You can not post to this account.", @"Semper",MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
                    else if (mAlreadyClosed)
                        mAlreadyClosed = false;
                    else
                    {
                        addTransferTran(mSelectedPosTabID, accInfo);
                        if (mActiveVenue.AutoInvPostedDebtorsFromPOS && tab.AccountID > 0)
                            createDebtorInvoice(tab.PosTabID, tab.AccountID);
                    }
                }
                else
                {
                    // Any other tab opens the post form preloaded with the database balance. The
                    // chosen target comes back in form.ReserTag.
                    var form = new SuhPostForm(false, -1, GetTabBalanceFromDatabase(tab.PosTabID));
                    form.ShowDialog(this);
                    if (mAlreadyClosed)
                        mAlreadyClosed = false; else
                    {
                        addTransferTran(mSelectedPosTabID, form.ReserTag);
                        // A debtor invoice is created only when the venue enables it and the
                        // chosen account ID is positive.
                        if (mActiveVenue.AutoInvPostedDebtorsFromPOS && (form.ReserTag.AccountID > 0))
                            createDebtorInvoice(tab.PosTabID, form.ReserTag.AccountID);
                    }
                }
            }
        }

        private void buttonCashUp_Click(object sender, EventArgs e)
        {
            var userid = -1;
            // Users with neither manager nor cash-up support rights see only their own cash-up;
            // everyone else passes -1.
            if (!SdlCache.ActiveUserMayExecute(AccessLevel.SupportManagerFunctions) && !SdlCache.ActiveUserMayExecute(AccessLevel.SupportCashUp))
                userid = SdlCache.ActiveUserID;
            var cashup = new SuhCashUp(userid, mPosTerm);
            cashup.ShowDialog(this);
            // Local cash-up printing uses the totals the dialog exposes after it closes.
            if (SdlCache.ActiveTerminal.PrintLocalCashup)
                printPosCashupToLocalPrinter(cashup.PosLocalCahsups);
        }

        private void buttonSettings_Click(object sender, EventArgs e)
        {
            var oldRate = SdlCache.ActiveTerminal.RateNameID;
            var oldTerm = SdlCache.ActiveTerminal.POSTerminalID;
            var oldLayout = SdlCache.ActiveTerminal.Layout;
            var settings = new SuhTerminalSettingsForm();
            settings.ShowDialog(this);
            // The default rate is copied from the terminal after the dialog, so a rate changed
            // there applies to later sales. The steps after it rebuild the terminal-dependent UI.
            SdlCache.ActiveTerminalDefaultRateID = SdlCache.ActiveTerminal.RateNameID;
            doTerminalSettings();
            buttonCashDrawer.Enabled = SdlCache.ActiveTerminal.CashDrawerExist;
            setTerminalInfo();
            loadLayout();
            setButtonColours();
            loadCategories();
            getRateNameID(true);
        }

        #region Payments
        private void buttonCash_Click(object sender, EventArgs e)
        {
            addPayment((int)Tran_Type.Cash);
        }

        private void buttonCheque_Click(object sender, EventArgs e)
        {
            // A positive integer in the cheque button's Tag replaces the cheque type. The cast
            // requires Tag to hold a boxed int.
            addPayment((int)buttonCheque.Tag > 0 ? (int)buttonCheque.Tag : (int)Tran_Type.Cheque);
        }

        private void buttonCreditCard_Click(object sender, EventArgs e)
        {
            addPayment((int)Tran_Type.CreditCard);
        }

        #endregion Payments

        private void buttonBack_Click(object sender, EventArgs e)
        {
            back();
        }

        /// <summary>
        /// Leaves the open table and returns to the tab list. Outside the closed view it offers to
        /// send pending lines and stores separator changes. It may also close the tab. Finally it
        /// always hides the transaction panel, releases this user's hold on the tab and reloads the
        /// list.
        /// </summary>
        private void back(bool askClose = true)
        {
            if (!mShowDeletedTables)
            {
                var trans = getTransactions(true);

                var hasUnSent = trans != null && trans.Count > 0;

                if (hasUnSent)
                {
                    var alert = new PosMessageBox("Process unprocessed transactions ?", "Semper", "Yes", "No",
                        HorizontalAlignment.Left);
                    alert.ShowDialog();
                    if (alert.DialogResult == DialogResult.Yes)
                    {
                        sendOrders(trans, false, false);
                        // hasUnSent is cleared only after Yes; a No keeps it true, which blocks
                        // the automatic close below.
                        hasUnSent = false;
                    }
                }
                var tab = new BrameviaPosTab();
                DBServer.LoadPosTab1(ref tab, mSelectedPosTabID);
                var saveTab = true;
                // Separator indexes are copied only when either side has any.
                if (tab.SeparatorIndexes.Count > 0 || mSeparatorIndexes.Count > 0)
                    if (tab.SeparatorIndexes != mSeparatorIndexes)
                        tab.SeparatorIndexes = mSeparatorIndexes;

                // A close is offered only when nothing is left unsent, the list has lines, the
                // database balance is zero and mayCloseTable allows it.
                if (!hasUnSent && TransactionsListView.Items.Count > 0
                    && SdlCache.IsZero(GetTabBalanceFromDatabase(mSelectedPosTabID))
                    && mayCloseTable())
                {
                    var closeTable = true;
                    // A PlateControl refusal turns off both the close and the question.
                    if(!PlateControl.MayCloseTable(mSelectedPosTabID, false)) closeTable = askClose = false;
                    // With askClose false, as after a split, a zero-balance tab is closed without
                    // asking.
                    if (askClose)
                    {
                        var alert = new PosMessageBox("Close this table ?", "Semper", "Yes", "No", HorizontalAlignment.Left);
                        alert.ShowDialog();
                        closeTable = alert.DialogResult == DialogResult.Yes;
                    }
                    if (closeTable)
                    {
                        if (!tab.Closed)
                        {
                            if (mRemoteRes.IsActive())
                            {
                                if (mRemoteRes.CloseTable(tab))
                                {
                                    // A successful close has already saved the tab, so the later
                                    // save is skipped and the invoice and activity follow.
                                    saveTab = false;
                                    createInvoice(tab, askClose);
                                    addActivity("Closed", tab.PosTabID);
                                }
                            }
                            else
                            {
                                if (CloseTable(ref tab))
                                {
                                    saveTab = false;
                                    createInvoice(tab, askClose);
                                    addActivity("Closed", tab.PosTabID);
                                }
                            }
                        }
                    }
                }
                // An open tab is saved here so separator changes persist; a closed tab is not
                // saved again.
                if (saveTab && !tab.Closed)
                    DBServer.SavePosTab(ref tab);
                // Subcategory and product buttons are cleared when the terminal shows stock or has
                // sales disabled.
                if (SdlCache.ActiveTerminal.ShowStock || SdlCache.ActiveTerminal.DisableSales)
                {
                    clearButtons(ButtonTypes.SubCategory);
                    clearButtons(ButtonTypes.Product);
                }
            }
            panelPosTab.Visible = true;
            panelTabTrans.Visible = false;
            GC.Collect();
            updatePosTabHeldByUserID(mSelectedPosTabID, false);
            loadTabs();
        }

        /// <summary>
        /// Marks a tab closed and saves it. It records the closing user and time, sets IsDeleted
        /// from the argument and clears the hold. The ESD check can be skipped. When it fails, an
        /// error is shown and the tab is left untouched.
        /// </summary>
        public static bool CloseTable(ref BrameviaPosTab posTab, bool pCheckESDConnected = true, bool isDeleted = false)
        {
            if (pCheckESDConnected && !DBServer.ISESDConnected())
            {
                MessageBox.Show(
                    "ESD Device not connected !",
                    "",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                return false;
            }

            posTab.Closed_UserID = SdlCache.ActiveUserID;
            posTab.Closed_Date = DateTime.Now;
            posTab.Closed = true;
            posTab.IsDeleted = isDeleted;
            posTab.HeldByUserID = -1;
            // The closing fields are set on the caller's object before saving, so they stay set
            // even when the save returns false.
            if (DBServer.SavePosTab(ref posTab))
            {
                // After a successful save, every non-cancelled transaction of the tab is stamped
                // with the closing user as Originator_UserID.
                DBServer.SetDataSet1(@"UPDATE SdTransactions SET Originator_UserID=" + SdlCache.ActiveUserID +
                                    @" WHERE PosTabID=" + posTab.PosTabID + " AND Cancel_TransactionID IS NULL");
                return true;
            }
            return false;
        }
    }
}
