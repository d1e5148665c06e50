/*
 * Drives the point-of-sale tab screen: which buttons are usable, and how tabs are opened, created,
 * closed and deleted. Each action works on mSelectedPosTabID, which setSelectedTable takes from
 * the single selected list item, and reloads the tab record through DBServer.LoadPosTab1 rather
 * than trusting cached state. Opening a tab runs the terminal check, the credit-note check and the
 * hold check before showing the transaction panel. Closing a tab checks for a zero balance and
 * processed transactions, then closes through the remote reservation system when it is active or
 * locally otherwise, and builds an invoice only when the close succeeds. Most actions end with
 * loadTabs so the list reflects the database.
 */
using JalvaVel;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Enums;
using JalvaVel.LordaliaWCF.Structs;
using DorraVan;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using static JalvaVel.SdlDB;

namespace MiraLor
{
    public partial class MiraLorForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Sets enabled state, text and tags of the screen's buttons from the current mode and
        /// selection. In the deleted-tables view every editing button is disabled, and only
        /// reinstate and repost depend on the selected tab. Otherwise the new-sale buttons are
        /// always on, and per-tab buttons need exactly one selected item; the selected tab is then
        /// loaded once and reused for the account, take-out, delivery and in-house adjustments
        /// below.
        /// </summary>
        private void doButtonsEnable()
        {
            if (mShowDeletedTables)
            {
                buttonCharge.Enabled = textBoxBarCode.Enabled = buttonDeleteTable.Enabled = buttonChangeCovers.Enabled
                    = buttonChangeStaff.Enabled = buttonCloseTable.Enabled = buttonCloseAccount.Enabled = buttonCloseRoom.Enabled
                    = buttonCheque.Enabled = buttonCreditCard.Enabled = buttonCash.Enabled = buttonDiscount.Enabled
                    = ProcessLogOffButton.Enabled = buttonSendOrder.Enabled = buttonAddTip.Enabled = buttonSplitTable.Enabled
                        = buttonCashsale.Enabled = buttonTakeOut.Enabled = buttonDelivery.Enabled = buttonNewInHouseTables.Enabled
                            = buttonNewTable.Enabled = buttonRenameTable.Enabled = buttonCashHome.Enabled = buttonCreditCardHome.Enabled
                                = buttonDocketHome.Enabled = false;

                // Both need a real tab ID (> 0) before the permission helpers are asked, so with
                // nothing selected they stay off.
                ReInstateButton.Enabled = mSelectedPosTabID > 0 && mayReInstateTable(mSelectedPosTabID);
                RepostButton.Visible = RepostButton.Enabled = mSelectedPosTabID > 0 && mayRePostTable(mSelectedPosTabID);
            }
            else
            {
                buttonNewTable.Enabled = buttonNewInHouseTables.Enabled = buttonDelivery.Enabled = buttonTakeOut.Enabled
                    = buttonCashsale.Enabled = buttonCharge.Enabled = textBoxBarCode.Enabled = true;

                buttonDocketHome.Enabled = buttonCashHome.Enabled = buttonCreditCardHome.Enabled = buttonRenameTable.Enabled
                    = buttonAddTip.Enabled = buttonSendOrder.Enabled = ProcessLogOffButton.Enabled = buttonDiscount.Enabled
                        = buttonCash.Enabled = buttonCreditCard.Enabled = buttonCheque.Enabled = buttonCloseRoom.Enabled
                            = buttonCloseTable.Enabled = buttonChangeStaff.Enabled = buttonChangeCovers.Enabled = buttonDeleteTable.Enabled
                                = TabsListView.SelectedItems.Count == 1;

                // Left empty when no tab is selected; the later checks all test mSelectedPosTabID
                // > 0 before reading its Rooms or type.
                BrameviaPosTab lPosTab = new BrameviaPosTab();

                if (mSelectedPosTabID > 0)
                {
                    DBServer.LoadPosTab1(ref lPosTab, mSelectedPosTabID);

                    // A tab linked to one or more rooms cannot be closed to an account; with no
                    // tab selected the button instead offers to view accounts.
                    buttonCloseAccount.Enabled = lPosTab.Rooms.Count <= 0;
                    buttonCloseAccount.Text = "Close to Account";
                }
                else
                {
                    buttonCloseAccount.Text = "View Accounts";
                }

                if (EmployeeAccount.AllowEmployeeAccount(null))
                {
                    EmployeeAccount.ChangeButtonText(buttonTakeOut, "Take Out", TabsListView.SelectedItems.Count == 1
                        && mSelectedPosTabID > 0 && lPosTab.Rooms.Count <= 0);

                    // Tabs on a staff account with no rooms cannot be closed as a table or to a
                    // room.
                    if (mSelectedPosTabID > 0 && lPosTab.Rooms.Count <= 0 && EmployeeAccount.IsStaffAcc(lPosTab.AccountID))
                    {
                        buttonCloseTable.Enabled = false;
                        buttonCloseRoom.Enabled = false;
                    }
                }

                if (buttonDelivery.Visible)
                {
                    // Index 0 is the default text, 1 is used for a selected delivery tab and 2 for
                    // a selected take-out tab.
                    buttonDelivery.Text = mDeliveryBtnText[0];
                    if (TabsListView.SelectedItems.Count == 1 && mSelectedPosTabID > 0)
                    {
                        if (lPosTab.TableTypeID == (int)PosTableType.Delivery)
                            buttonDelivery.Text = mDeliveryBtnText[1];

                        if (lPosTab.TableTypeID == (int)PosTableType.TakeOut)
                        {
                            buttonDelivery.Text = mDeliveryBtnText[2];
                        }
                    }

                }

                // For a single selected tab with rooms, the in-house button switches to showing
                // reservation products and carries the first room's reservation in its Tag;
                // otherwise the Tag is cleared so the button's other use sees null.
                if (TabsListView.SelectedItems.Count == 1 && mSelectedPosTabID > 0 && lPosTab.Rooms.Count > 0)
                {
                    buttonNewInHouseTables.Text = "Display Reservation Products";

                    buttonNewInHouseTables.Tag = new ReservationDetails
                    {
                        AccountID = lPosTab.AccountID,
                        ContactID = lPosTab.ContactID,
                        ReservationID = lPosTab.Rooms.FirstOrDefault(),
                        RoomName = getTableRoomName(lPosTab.Rooms.FirstOrDefault())
                    };
                }
                else
                {
                    buttonNewInHouseTables.Text = "In-House Tables";
                    buttonNewInHouseTables.Tag = null;
                }
            }

            doButtonDocketTextEnabled();

            // Administrators always get these; other users need the matching access right, and the
            // cash drawer also needs the terminal to have one.
            buttonCashUp.Enabled = isPosAdmin() || (SdlCache.ActiveUserMayExecute(AccessLevel.SupportCashUp));
            buttonClosed.Enabled = SdlCache.ActiveUserMayExecute(1009) || isPosAdmin();
            buttonSettings.Enabled = isPosAdmin();
            buttonCashDrawer.Enabled = (isPosAdmin() || (SdlCache.ActiveUserMayExecute((int)ShSecurity.Medium.POSCashDrawer)))
                && SdlCache.ActiveTerminal.CashDrawerExist;
        }

        /// <summary>
        /// Runs the close sequence, stopping at the first failure: a selected tab, PlateControl
        /// permission, not already closed, a zero database balance, and all transactions processed.
        /// A tab already closed elsewhere just refreshes the list.
        /// </summary>
        private void buttonCloseTable_Click(object sender, EventArgs e)
        {
            if (!(mSelectedPosTabID > 0)) return;

            if (!PlateControl.MayCloseTable(mSelectedPosTabID, true)) return;

            BrameviaPosTab lPosTab = new BrameviaPosTab();

            DBServer.LoadPosTab1(ref lPosTab, mSelectedPosTabID);

            if (lPosTab.Closed)
            {
                loadTabs();
                return;
            }

            // The balance is read from the database, not from the on-screen list, so a stale
            // display cannot let a tab with money owing through.
            if (!SdlCache.IsZero(GetTabBalanceFromDatabase(this.mSelectedPosTabID)))
            {
                ErrorAlertBox ErrorBox = new ErrorAlertBox("Table balance must be zero !",
                "Semper", "OK", ErrorAlertBox.Type.Information, HorizontalAlignment.Left);
                ErrorBox.ShowDialog();
                return;
            }

            if (!allTransProcessed(lPosTab)) return;

            // With an active remote reservation system the close is delegated to it; this path
            // does not set mAlreadyClosed or log a "Closed" activity, unlike the local path.
            if (mRemoteRes != null && mRemoteRes.IsActive())
            {
                if (mRemoteRes.CloseTable(lPosTab))
                    createInvoice(lPosTab, true);

                loadTabs();

            }
            else
            {
                // The invoice is created only after a successful close, so a failed close leaves
                // no invoice behind.
                if (CloseTable(ref lPosTab, true, false))
                {
                    mAlreadyClosed = true;
                    createInvoice(lPosTab, true);

                    addActivity("Closed", lPosTab.PosTabID);
                }

                loadTabs();
            }
        }

        /// <summary>
        /// Builds and saves an invoice from the tab's buyer details and its transactions, then
        /// sends it to the fiscal device and prints or saves it. If saving fails nothing further
        /// happens. Transaction IDs come from getTranIDs, and only positive IDs are attached.
        /// </summary>
        private void createInvoice(BrameviaPosTab pPosTab, bool askPrint = true)
        {
            BrameviaInvoice lInvoice = DBServer.LoadInvoice();

            lInvoice.Comments = "Sale : " + getTableName(false, false, null);

            lInvoice.BuyerAddress = pPosTab.BuyerAddress;
            lInvoice.BuyerLPONumber = pPosTab.BuyerLPONumber;
            lInvoice.BuyerRegName = pPosTab.BuyerRegName;
            lInvoice.BuyerTaxAccName = pPosTab.BuyerTaxAccName;
            lInvoice.BuyerTPIN = pPosTab.BuyerTPIN;
            lInvoice.BuyerType = pPosTab.BuyerType;

            List<int> lTransIDs = new List<int>();
            List<tranTag> lTranTags = getTranIDs(pPosTab.PosTabID, true);

            string lTimeStampErrStr = null;

            foreach (tranTag lTTag in lTranTags)
            {
                if (lTTag.TranID > 0)
                    lTransIDs.Add(lTTag.TranID);
            }

            if (lTransIDs.Count > 0)
                DBServer.AddInvoiceTransactions(ref lInvoice, lTransIDs);

            // The printed flag is set before saving, because the device signing below starts only
            // after the save.
            if (useLocalESDDevice())
            {
                lInvoice.ESDPrinted = true;
            }

            if (!DBServer.SaveInvoice(ref lInvoice, out lTimeStampErrStr, SdlCache.ActiveUserID)) return;

            if (useLocalESDDevice())
            {
                // Signing runs on a low-priority background thread so the screen does not wait on
                // the device; nothing waits for it or checks its result.
                Thread CashThread = new Thread(new ThreadStart(delegate
                {
                    Thread.CurrentThread.IsBackground = true;
                    Thread.CurrentThread.Priority = ThreadPriority.BelowNormal;

                    DateCSFP700ESDInterface.SignInvoice(lInvoice, SdlCache.ActiveTerminal.ESDPortName);
                }));

                CashThread.Start();
            }

            // When setQuickClose returns false the user is asked whether to print; printing
            // happens on quick close or when askPrint is set and Yes was chosen. Otherwise the
            // invoice is saved as a PDF.
            if (!setQuickClose())
            {
                PosMessageBox lMsgBox = new PosMessageBox("Print Invoice ?", "Semper", "Yes", "No", HorizontalAlignment.Left);
                lMsgBox.ShowDialog();

                if (mIsQuickClose || (askPrint && lMsgBox.DialogResult == DialogResult.Yes))
                {
                    printDocket(lInvoice, null);
                }
                else
                {
                    List<BrameviaTransaction> SdTransactions;

                    if (lInvoice != null) SdTransactions = lInvoice.Transactions;
                    else SdTransactions = getTransactions(false);

                    if (SdTransactions == null) return;

                    if (mShowDeletedTables && pPosTab.Closed && lInvoice == null)
                    {
                        if (SdTransactions.All(T => T.InvoiceID > 0))
                        {
                            lInvoice = new BrameviaInvoice();
                            lInvoice.InvoiceID = SdTransactions.FirstOrDefault().InvoiceID;
                        }
                    }

                    // The first room's value is passed unless the terminal excludes the
                    // reservation system, in which case -1 is used.
                    int ResTerminalID = -1;

                    if (!SdlCache.ActiveTerminal.ExcludeResSystem)
                        ResTerminalID = pPosTab.Rooms.FirstOrDefault();
                    else ResTerminalID = -1;

                    string lTenderTypeName = "";

                    string lRoomName = "";
                    if (pPosTab.Rooms.Count > 0)
                        lRoomName = getTableRoomName(ResTerminalID);

                    lTenderTypeName = getTableName(true, true, pPosTab);

                    // The invoice ID is passed only when the invoice has at least one transaction;
                    // otherwise -1 is used.
                    SulWordCasualInvoiceClass.SaveCasualInvoicePDF(ResTerminalID,
                        lInvoice != null && lInvoice.Transactions != null && lInvoice.Transactions.Count > 0
                            ? lInvoice.InvoiceID : -1, SdTransactions, pPosTab.PosTabID, lTenderTypeName, false, SdlCache.ActiveTerminal.FooterInvoice, lRoomName);
                }
            }
            else
            {
                // When setQuickClose returns true the invoice is printed without asking.
                printDocket(lInvoice, null);
            }
        }

        /// <summary>
        /// True only when ESD is active in the interfaces and this terminal's fiscal device is the
        /// networked CSFP700 type; either condition alone gives false.
        /// </summary>
        private bool useLocalESDDevice()
        {
            if (SdlCache.Interfaces.ESDActive)
            {
                if (SdlCache.ActiveTerminal.FiscalDeviceID == (int)FiscalPrinterType.CSFP700ESDNetwork)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Check if terminal Number is empty
        /// </summary>
        private bool checkTerminal()
        {
            // The tab list is reloaded before the alert is shown, so callers that stop on false
            // find the list already refreshed.
            if (string.IsNullOrEmpty(SdlCache.ActiveTerminal.TerminalNo))
            {
                ErrorAlertBox ErrorBox = new ErrorAlertBox("Setup this terminal first !",
                 "Semper", "OK", ErrorAlertBox.Type.Information, HorizontalAlignment.Left);
                loadTabs();
                ErrorBox.ShowDialog();
                return false;
            }
            else return true;
        }

        /// <summary>
        /// Resets the selection to -1 unless exactly one item is selected and it carries a Tag,
        /// which is read as the tab ID. The transaction list is cleared in both cases, so it never
        /// shows lines from an earlier tab.
        /// </summary>
        private void setSelectedTable()
        {
            mSelectedPosTabID = -1;

            if (TabsListView.SelectedItems.Count == 1)
                if (TabsListView.SelectedItems[0].Tag != null)
                    mSelectedPosTabID = (int)TabsListView.SelectedItems[0].Tag;

            TransactionsListView.Items.Clear();
        }




        /// <summary>
        /// Opens the selected tab for editing and returns true only if every step passed. The order
        /// matters: button state is refreshed first, then the tab is loaded, credit-note status
        /// recorded and the hold checked; a refused hold returns false before the label,
        /// transactions or panels change.
        /// </summary>
        private bool openTable()
        {
            bool lOpen = false;

            if (!(mSelectedPosTabID > 0)) return lOpen;

            if (!checkTerminal()) return lOpen;

            if (cashSaleExist(mSelectedPosTabID)) return lOpen;

            doButtonsEnable();

            BrameviaPosTab lPosTab = new BrameviaPosTab();

            DBServer.LoadPosTab1(ref lPosTab, mSelectedPosTabID);
            // mCreditNoteCreated is set before the hold check, so it is updated even if the user
            // then declines to take the table.
            mCreditNoteCreated = checkCreditNoteCreated(lPosTab);

            if (!checkHeldByUserID(lPosTab))
            {
                return lOpen;
            }

            labelOpenTable.Text = getTableName(true, true, lPosTab);

            mSeparatorIndexes = lPosTab.SeparatorIndexes;

            // Separator indexes are copied from the tab before transactions load, as the list
            // layout depends on them.
            loadTransactions(false);

            addActivity("Opened", lPosTab.PosTabID);

            // Deleted tabs are read-only, so the category, sub-category and product buttons are
            // cleared instead of loaded.
            if (mShowDeletedTables)
            {
                clearButtons(ButtonTypes.Category);
                clearButtons(ButtonTypes.SubCategory);
                clearButtons(ButtonTypes.Product);
            }
            else loadCategories();

            panelTabTrans.Visible = true;
            panelPosTab.Visible = false;

            textBoxBarCode.Focus();
            // Forced on after doButtonsEnable, so send and log-off work even when the list
            // selection no longer counts as exactly one.
            buttonSendOrder.Enabled = ProcessLogOffButton.Enabled = true;

            lOpen = true;
            return lOpen;
        }

        /// <summary>
        /// True when the tab is itself a credit note (it points to an original tab) or when any
        /// other tab names it as its original; unsaved tabs (ID &lt;= 0) give false.
        /// </summary>
        private bool checkCreditNoteCreated(BrameviaPosTab posTab)
        {
            if (posTab.PosTabID <= 0) return false;
            else if (posTab.CNOrigPosTabID > 0) return true;
            else return DBServer.CountRows("SdPosTabs", "WHERE CNOrigPosTabID=" + posTab.PosTabID) > 0;
        }

        /// <summary>
        /// Check if Locked by user
        /// </summary>
        private bool checkHeldByUserID(BrameviaPosTab pPosTab)
        {
            // lResult is what the caller sees and lUpdate decides whether this user takes the
            // hold; both go false only when the user declines.
            bool lResult = true;
            bool lUpdate = true;

            // Unsaved tabs have no hold to check or take.
            if (pPosTab.PosTabID <= 0) return true;

            // Prompts when another user holds the tab, or when this user holds it but it was
            // opened on a different terminal. Example: held by user 5, active user 5, open
            // terminal "T2 " against active "T1": after trimming the terminals differ, so the
            // prompt shows.
            if (pPosTab.HeldByUserID > 0
             && (pPosTab.HeldByUserID != SdlCache.ActiveUserID
                 || (pPosTab.HeldByUserID == SdlCache.ActiveUserID
                 && !string.IsNullOrEmpty(pPosTab.OpenTerminalID) && pPosTab.OpenTerminalID.Trim() != SdlCache.ActiveTerminal.TerminalNo.Trim())))
            {
                string lMsg = "This table is currently active and held by \"" + SdlCache.DisplayName(pPosTab.HeldByUserID)
                    + "\".\n\nDo you wish unlock this table?\n\nThis will allow another person to work on the same table."
                    + "\n\nTake Note this is not advised unless you know the other person is not currently active on the table.";

                PosMessageBox lMsgBox = new PosMessageBox(lMsg, "POS Table in use",
                   "Yes", "No", HorizontalAlignment.Left);
                lMsgBox.ShowDialog();

                // Declining reloads the list and leaves the existing hold untouched; accepting, or
                // no prompt at all, falls through to take the hold.
                if (lMsgBox.DialogResult == DialogResult.No)
                {
                    loadTabs();
                    lResult = lUpdate = false;
                }
            }

            if (lUpdate) updatePosTabHeldByUserID(pPosTab.PosTabID, true);

            return lResult;
        }

        /// <summary>
        /// Writes the hold on a low-priority background thread with the active user's ID; the
        /// caller continues at once and never sees whether the write succeeded. Non-positive IDs
        /// are ignored.
        /// </summary>
        private void updatePosTabHeldByUserID(int pPosTabID, bool pTakeHold)
        {
            if (!(pPosTabID > 0)) return;
            Thread lUpdateHeldByUserThread = new Thread(new ThreadStart(delegate
            {
                SdlDB.DBServer.UpdatePosTabHeldByUserID(pPosTabID, pTakeHold, SdlCache.ActiveUserID);
            }));

            lUpdateHeldByUserThread.IsBackground = true;
            lUpdateHeldByUserThread.Priority = ThreadPriority.BelowNormal;

            lUpdateHeldByUserThread.Start();
        }

        /// <summary>
        /// Wraps a single reservation and its selected products in one RoomTag with blank names and
        /// creates the table with no duplicate warning, returning the new tab ID or -1.
        /// </summary>
        private int createTable(string pName, int pCovers, int pResID, List<JalvaVel.LordaliaWCF.Structs.ReservationProductDetails> pProdSelectedList,
            int pContactID, int pAccountID, PosTableType pTableType, RoomTag pRemoteResRoomTag = new RoomTag())
        {
            List<RoomTag> lRooms = new List<RoomTag>();
            RoomTag lPosRoom = new RoomTag();
            lPosRoom.GroupName = "";
            lPosRoom.GuestName = "";
            lPosRoom.RoomName = "";
            lPosRoom.ReservationID = pResID;
            lPosRoom.UnProcessedProductsDetail = pProdSelectedList;

            lRooms.Add(lPosRoom);
            return createTable(pName, pCovers, lRooms, false, pContactID, pAccountID, pTableType, pRemoteResRoomTag);
        }

        /// <summary>
        /// Creates and saves a new tab and returns its ID, or -1 for an empty name or a duplicate.
        /// A duplicate is an open tab of the active user with the same trimmed name; an alert is
        /// shown only when showWarning is set.
        /// </summary>
        private int createTable(string pName, int pCovers, List<RoomTag> pRooms, bool showWarning
            , int pContactID, int pAccountID, PosTableType pTableType, RoomTag pRemoteResRoomTag = new RoomTag())
        {
            if (string.IsNullOrEmpty(pName)) return -1;

            if (DBServer.CountRows("SdPosTabs", "WHERE Closed=" + SdlDB.SQLBoolean(false)
                + " AND UserID=" + SdlCache.ActiveUser.UserID
                + " AND Name='" + pName.Trim().Replace("'", "''") + "'") > 0
                )
            {
                if (showWarning)
                {
                    ErrorAlertBox ErrorBox = new ErrorAlertBox("Tab/Table already exists !",
                        "Semper", "OK", ErrorAlertBox.Type.Information, HorizontalAlignment.Left);
                    ErrorBox.ShowDialog();
                }

                return -1;
            }

            BrameviaPosTab lPosTab = new BrameviaPosTab();

            DBServer.InitialisePosTab(ref lPosTab);

            lPosTab.OpenTerminalID = SdlCache.ActiveTerminal.TerminalNo.Trim();
            lPosTab.Name = pName;
            lPosTab.Covers = pCovers;
            lPosTab.UserID = SdlCache.ActiveUserID;
            lPosTab.ContactID = pContactID;
            lPosTab.AccountID = pAccountID;
            lPosTab.TableTypeID = (int)pTableType;
            lPosTab.Rooms = new List<int>();
            lPosTab.ExternalReservationID = -1;

            // With an active remote reservation system only the first room's reservation becomes
            // the external reservation and Rooms stays empty; the remote contact and account are
            // copied only when either is positive. Otherwise every RoomTag's reservation ID is
            // added to Rooms.
            if (mRemoteRes != null && mRemoteRes.IsActive())
            {
                if (pRooms != null && pRooms.Count > 0)
                {
                    lPosTab.ExternalReservationID = pRooms.First().ReservationID;
                    if (pRemoteResRoomTag.ContactID > 0 || pRemoteResRoomTag.AccountID > 0)
                    {
                        lPosTab.ExternalResContactID = pRemoteResRoomTag.ContactID;
                        lPosTab.ExternalResAccountID = pRemoteResRoomTag.AccountID;
                    }
                }
            }
            else
            {
                if (pRooms != null)
                {
                    foreach (RoomTag rm in pRooms)
                    {
                        lPosTab.Rooms.Add(rm.ReservationID);
                    }
                }
            }

            // Take-outs on terminals that require contact details prompt for a name; an empty
            // answer leaves the contact details unset and the tab is still created.
            if (pTableType == PosTableType.TakeOut)
            {
                if (SdlCache.ActiveTerminal.TakeoutsRequireContactDetails)
                {
                    SuhAmountTendered SuhAmount = new SuhAmountTendered("Enter Takeout Name", SuhAmountTendered.FormType.TableName, 0, false);
                    SuhAmount.ShowDialog(this);

                    if (!string.IsNullOrEmpty(SuhAmount.TableName))
                    {
                        lPosTab.TakeOutContactDetails = SuhAmount.TableName;
                    }
                }
            }

            // The activity is logged only when the save reports success; the returned ID is
            // whatever PosTabID holds afterwards, which callers test for > 0.
            if (DBServer.SavePosTab(ref lPosTab))
                DBServer.AddActivity("Table : " + lPosTab.Name + " - Created", ActivityCategory.POS, lPosTab.PosTabID, SdlCache.ActiveUserID);

            return lPosTab.PosTabID;
        }

        private void buttonCashsale_Click(object sender, EventArgs e)
        {
            newSale(PosTableType.CashSale);
        }

        /// <summary>
        /// Only a cash sale creates its table here; a delivery is handed to createDelivery, which
        /// loads the list itself, so NewTableID stays -1 and the final reload is skipped for it.
        /// </summary>
        private void newSale(PosTableType pPosTableType)
        {
            if (!checkTerminal()) return;

            if (cashSaleExist(-1)) return;

            int NewTableID = -1;

            if (pPosTableType == PosTableType.CashSale) NewTableID = createTable("Sale", 0, null, true, -1, -1, pPosTableType, new RoomTag());

            else if (pPosTableType == PosTableType.Delivery)
                createDelivery();

            if (NewTableID > 0) loadTabs(NewTableID, true);
        }

        /// <summary>
        /// Creates a delivery tab, then lets the user fill in delivery details. If the form reports
        /// a delivery, the tab is opened and any re-order lines are charged again; if not, the
        /// empty tab is closed with the same arguments used for deleting a table.
        /// </summary>
        private void createDelivery()
        {
            int NewTableID = createTable("Delivery", 0, null, true, -1, -1, PosTableType.Delivery, new RoomTag());

            if (NewTableID <= 0) return;

            DeliveryForm aDeliveryForm = new DeliveryForm(NewTableID, false);
            aDeliveryForm.ShowDialog();

            if (aDeliveryForm.DeliveryCreated)
            {
                mSelectedPosTabID = NewTableID;

                // chargeProduct is called only after openTable succeeds, so the charges go onto
                // the newly opened tab.
                if (!openTable()) return;

                if (aDeliveryForm.ReOrderTransactions != null && aDeliveryForm.ReOrderTransactions.Count > 0)
                {
                    List<int> lPreviousTranIDs = new List<int>();

                    foreach (var brameviaTrans in aDeliveryForm.ReOrderTransactions)
                    {
                        // Comment lines starting with "*" and modifier lines are skipped, so only
                        // main product lines are re-charged, and Modifier_TransactionID is always
                        // zero or less when passed on.
                        if (brameviaTrans.Comments.StartsWith("*")) continue;
                        else if (brameviaTrans.Modifier_TransactionID > 0) continue;

                        // Each transaction ID is charged once even if it appears more than once;
                        // the quantity is cast to int, so 2.5 becomes 2.
                        if (!lPreviousTranIDs.Contains(brameviaTrans.TransactionID))
                        {
                            chargeProduct(brameviaTrans.ProductID, brameviaTrans.StorageAreaID, brameviaTrans.Room_ProductID,
                            (int)brameviaTrans.Quantity, -1, brameviaTrans.Modifier_TransactionID, brameviaTrans.CategoryID, false,
                            brameviaTrans.SubCategoryID);

                            lPreviousTranIDs.Add(brameviaTrans.TransactionID);
                        }
                    }
                }

                if (NewTableID > 0) loadTabs(NewTableID, true);
            }
            else
            {
                BrameviaPosTab lBrameviaPosTab = new BrameviaPosTab();
                DBServer.LoadPosTab1(ref lBrameviaPosTab, NewTableID);
                CloseTable(ref lBrameviaPosTab, false, true);
            }
        }

        /// <summary>
        /// With no Tag the button creates a take-out table. A Tag that converts to true makes it
        /// assign an employee to the selected tab instead, and only when employee accounts are
        /// allowed.
        /// </summary>
        private void buttonTakeOut_Click(object sender, EventArgs e)
        {
            if (!checkTerminal()) return;

            if (cashSaleExist(-1)) return;

            if (buttonTakeOut.Tag == null)
            {
                int NewTableID = createTable("Take Out", 0, null, true, -1, -1, PosTableType.TakeOut, new RoomTag());
                loadTabs(NewTableID, true);
            }
            else
            {
                if (Convert.ToBoolean(buttonTakeOut.Tag))
                {
                    if (mSelectedPosTabID > 0 && EmployeeAccount.AllowEmployeeAccount(null))
                    {
                        EmployeeAccount.SelectEmployee(mSelectedPosTabID);
                        loadTabs();
                    }
                }
            }
        }

        /// <summary>
        /// On terminals using predefined tables the user first picks a mode: -1 cancels and sets
        /// selectScreenCancelled, 2 creates one table per chosen predefined name, and any other
        /// value falls through to the normal add-tab dialog.
        /// </summary>
        private void buttonNewTable_Click(object sender, EventArgs e)
        {
            if (SdlCache.ActiveTerminal.UsePredefinedTables)
            {
                SuhSelectionForm selected = new SuhSelectionForm("Sit Down", "Pre-Defined", "Полиця", true, null);
                selected.ShowDialog(this);

                selectScreenCancelled = false;

                if (selected.ButtonTag == -1)
                {
                    selectScreenCancelled = true;
                    return;
                }
                else if (selected.ButtonTag == 2)
                {
                    SuhPredefinedTables pretables = new SuhPredefinedTables();
                    pretables.ShowDialog(this);
                    List<string> tableNames = pretables.tableNames;

                    foreach (string name in tableNames)
                    {
                        // Each predefined table gets 2 covers and no warning, so names that
                        // already exist as this user's open tabs are skipped silently.
                        createTable(name, 2, new List<RoomTag>(), false, -1, -1, PosTableType.Sitting);
                    }

                    loadTabs();
                    return;
                }
            }

            if (!checkTerminal()) return;

            if (cashSaleExist(-1)) return;

            SuhAddTab tabsForm = new SuhAddTab(false, true, "", 0);
            tabsForm.ShowDialog(this);

            // A cancelled or empty dialog name makes createTable return -1, which is passed to
            // loadTabs.
            int NewTableID = createTable(tabsForm.TabName, tabsForm.Covers, tabsForm.Rooms, true, -1, -1, PosTableType.Sitting);

            loadTabs(NewTableID, true);
        }

        private bool cashSaleExist(int pTag)
        {
            return (false);
        }

        /// <summary>
        /// Deletes the selected open tab once the user confirms; a tab already closed elsewhere
        /// only refreshes the list. Any transaction without a cancelling transaction blocks
        /// deletion until it is voided.
        /// </summary>
        private void buttonDeleteTable_Click(object sender, EventArgs e)
        {
            if (!(mSelectedPosTabID > 0)) return;

            BrameviaPosTab lPosTab = new BrameviaPosTab();

            DBServer.LoadPosTab1(ref lPosTab, mSelectedPosTabID);

            if (lPosTab.Closed)
            {
                loadTabs();
            }
            else
            {
                if (DBServer.CountRows("SdTransactions", " WHERE PosTabID=" + mSelectedPosTabID
                    + " AND Cancel_TransactionID IS NULL") > 0)
                {
                    ErrorAlertBox ErrorBox = new ErrorAlertBox("First void all active transactions !",
                         "Semper",
                        "OK",
                        ErrorAlertBox.Type.Error, HorizontalAlignment.Left);
                    ErrorBox.ShowDialog();
                }
                else
                {
                    PosMessageBox lMsgBox = new PosMessageBox("Delete selected table ?",
                      "Semper", "Yes",
                    "No", HorizontalAlignment.Left);

                    if (lMsgBox.ShowDialog() == DialogResult.Yes)
                    {
                        // Deletion is a close with the same arguments createDelivery uses for an
                        // abandoned delivery; the list is refreshed and the activity logged only
                        // if that close succeeds.
                        if (CloseTable(ref lPosTab, false, true))
                        {
                            loadTabs();
                            addActivity("Table : " + lPosTab.Name + " - Deleted Table", lPosTab.PosTabID);
                        }
                    }
                }
            }
        }
    }



}
