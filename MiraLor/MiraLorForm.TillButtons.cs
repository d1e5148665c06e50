/*
 * Holds the till-screen button and timer handlers of the point-of-sale form, mostly working on the
 * open table (tab) chosen by mSelectedPosTabID. They cover discounts and price changes, cash and
 * card payments taken from the tab list, dockets, renaming tables, scrolling the category,
 * sub-category and product panels, and charging products from scanned barcodes, including scale
 * barcodes that carry a price. Actions that need a permission the user lacks fall back to
 * getSupervisor(), and successful actions are logged with addActivity. The cash drawer and paper
 * cut send raw byte commands to the terminal's printer through the spooler handle functions, with
 * the bytes read from a text file beside the executable when one exists. Timers refresh the clock,
 * check the receipt printer by pinging its network port, and pop up notes for the active user.
 */
using Elegant.Ui;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Enums;
using JalvaVel.LordaliaWCF.Structs;
using SharedUtils;
using DorraVan;
using SulUtils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Timers;
using System.Windows.Forms;
using Printer = System.Drawing.Printing.PrinterSettings;
using System.Management;
namespace MiraLor
{
    public partial class MiraLorForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Offers Discount, Change Price and, for an unprinted recipe item, Exclusions; the
        /// selection form returns ButtonTag 1, 2 or 3, and zero or less means the user cancelled.
        /// </summary>
        private void buttonDiscount_Click(object sender, EventArgs e)
        {
            if (checkTerminal() == false)
                return;

            // Becomes true only when a supervisor was used to get past a missing permission; it
            // decides whose name goes into the activity log and whether the supervisor ID is
            // passed to editTran.
            bool proceed = false;
            bool allowSupervisorOverride = true;
            // Set while the discount runs and put back to DateTime.MinValue at the end of the
            // handler.
            mProductCharged = DateTime.Now;
            bool isRecipe = false;
            BrameviaTransaction recipe = null;
            SuhSelectionForm frm;
            if (TransactionsListView.CheckedItems.Count > 0)
            {
                //Determine if supervisor override is needed when changing the price
                if (TransactionsListView.CheckedItems.Cast<ListViewItem>().All(a => a.Tag != null))
                {
                    // Checked only when every checked row has a tag. The flag is true if at least
                    // one checked transaction has a positive ID, is not invoiced and has no paid
                    // gratuity. With nothing checked it keeps its default of true.
                    allowSupervisorOverride = TransactionsListView.CheckedItems.Cast<ListViewItem>().Any(T => ((int)T.Tag) > 0 && !SdlDB.DBServer.IsInvoiced(((int)T.Tag)) && !isGratuityPaid(((int)T.Tag)));

                    if (TransactionsListView.CheckedItems.Count == 1)
                    {
                        // The exclusions option is looked up only when exactly one row is checked
                        // and that row's product is a recipe.
                        int selectedTransactionID = (int)TransactionsListView.CheckedItems[0].Tag;
                        BrameviaProduct prod = JalvaVel.SdlCache.GetProduct(SdlDB.DBServer.GetProductIDFromTransaction(selectedTransactionID));
                        if(prod != null && prod.ProductID > 0 && prod.IsRecipe)
                        {
                            recipe = SdlDB.DBServer.LoadTransaction(TransactionTypes.RestaurantTransaction);
                            SdlDB.DBServer.LoadTransaction1(ref recipe, selectedTransactionID);
                            // Exclusions are only offered while the recipe transaction has not yet
                            // been printed to the POS.
                            isRecipe = !recipe.IsPOSPrinted;
                        }
                    }
                }
            }

            frm = new SuhSelectionForm("Discount", "Change Price", (isRecipe ? "Exclusions" : ""), allowSupervisorOverride);
            frm.ShowDialog(this);

            if (frm.ButtonTag <= 0) return;

            if (frm.ButtonTag == 1)
            {
                // Permission 1008 or a POS admin is needed for a discount; otherwise a supervisor
                // must sign in, and a failed sign-in cancels.
                if (!isPosAdmin() && !SdlCache.ActiveUserMayExecute(1008))
                {
                    if (!getSupervisor())
                        return;
                    else
                        proceed = true;
                }

                string comments = string.Empty;
                // When the venue requires a reason, an empty reason cancels the whole discount.
                if (SdlCache.ActiveVenuePromptReason)
                {
                    SuhPOSComments suh = new SuhPOSComments(SuhPOSComments.POSType.DiscountReason);
                    suh.ShowDialog(this);
                    if (string.IsNullOrEmpty(suh.POSComments))
                        return;

                    comments = suh.POSComments;
                }
                SuhAmountTendered tendered = new SuhAmountTendered("Discount", SuhAmountTendered.FormType.AmountAndPercentage);
                tendered.ShowDialog(this);
                // At least one of amount or percentage must be positive, otherwise nothing is
                // charged.
                if (tendered.Amount <= 0 && tendered.Percentage <= 0) return;
                BrameviaTransaction tran = SdlDB.DBServer.LoadTransaction(TransactionTypes.POSTransaction);
                tran.Comments = !string.IsNullOrEmpty(comments) ? comments : SdlCache.GetExpenseTypeDescription((int)ExpenseTypesIDs.POSDiscounts);
                tran.ExpenseTypeID = (int)ExpenseTypesIDs.POSDiscounts;

                // A fixed amount wins over a percentage. The result is forced negative and rounded
                // to cents away from zero, so an entered amount of 12.345 becomes -12.345 and then
                // -12.35.
                tran.Amount = tendered.Amount * -1;
                if (tendered.Amount > 0) tran.Amount = tendered.Amount;
                else tran.Amount = getPercentageBalance(tendered.Percentage);
                if (tran.Amount > 0)
                    tran.Amount *= -1;
                tran.Amount = Math.Round(tran.Amount, 2, MidpointRounding.AwayFromZero);

                tran.PosTabID = mSelectedPosTabID;
                tran.DateEffective = DateTime.Now;
                // Tax is only set for a non-zero amount and a taxable expense type. Only the first
                // matching expense type is looked at, and only the first tax rate, if active,
                // fills the Tax1 fields. The tax is worked out on the negative amount.
                if (tran.Amount != 0)
                {
                    if (JalvaVel.SdlCache.ExpenseTypes != null)
                    {
                        List<SdlExpenseType> lst = (from SdlExpenseType a in JalvaVel.SdlCache.ExpenseTypes where a.ExpenseTypeID == tran.ExpenseTypeID select a).ToList();
                        foreach (SdlExpenseType expenseType in lst)
                        {
                            List<TaxInfo> lstRates = JalvaVel.SdlCache.GetExpenseTaxInfos(tran.ExpenseTypeID);
                            if (expenseType.IsTaxable)
                            {
                                if (lstRates != null)
                                {
                                    for (int i = 0; i < lstRates.Count; i++)
                                    {
                                        if (!lstRates[i].mIsActive)
                                            continue;
                                        switch (i)
                                        {
                                            case 0:
                                                tran.Tax1ID = lstRates[i].mTaxID;
                                                tran.Tax1 = JalvaVel.SdlCache.CalculateTax(tran.Amount, lstRates[i].mTaxID);
                                                tran.Tax1Perc = lstRates[i].mPercentage;
                                                break;
                                        }
                                    }
                                }
                            }
                            break;
                        }
                    }
                }
                tran.POSTerminalID = JalvaVel.SdlCache.ActiveTerminal.TerminalNo;
                int chargeUserID = setChargedByUserID(ref tran, false);
                // The activity names the supervisor when one authorised the discount, otherwise
                // the user returned by setChargedByUserID.
                if (JalvaVel.SdlDB.DBServer.SaveNewTransaction(ref tran, -1, -1, -1, tran.PaymentTypeID, true, chargeUserID))
                {
                    if (mSuperVisorUserID > 0 & proceed)
                    {
                        SdlUser user = SdlCache.GetUserFromUserID(mSuperVisorUserID);
                        addActivity("Discount added. Supervisor Override by " + user.Firstname + " " + user.Lastname, mSelectedPosTabID);
                    }
                    else
                    {
                        SdlUser user = SdlCache.GetUserFromUserID(chargeUserID);
                        addActivity("Discount added by " + user.Firstname + " " + user.Lastname, mSelectedPosTabID);
                    }
                }
                // These refreshes run whether or not the save succeeded.
                SdlDB.DBServer.UpdateNonProductPOSPrinted(mSelectedPosTabID);
                chargePosRateRules(true, false);
                loadTransactions(false);
            }
            else if (frm.ButtonTag == 2)
            {
                // Change Price needs permission 1010 or a POS admin, else a supervisor.
                if (!isPosAdmin() && !SdlCache.ActiveUserMayExecute(1010))
                {
                    if (!getSupervisor())
                        return;
                    else
                        proceed = true;
                }
                // Without a supervisor sign-in the stored supervisor ID is cleared, so editTran
                // receives -1.
                if (!proceed)
                    mSuperVisorUserID = -1;
                editTran(false, 0, 0, (proceed && mSuperVisorUserID > 0 ? mSuperVisorUserID : -1));
            }
            else if (frm.ButtonTag == 3)
            {
                // recipe is only loaded when a single recipe item was checked, so without one the
                // Exclusions choice does nothing.
                if (recipe == null)
                    return;

                if (recipe.TransactionID > 0 && recipe.IsPOSPrinted == false && isRecipe == true)
                {
                    RecipeExclusions re = new RecipeExclusions(recipe);
                    re.ShowDialog();
                    loadTransactions(false);
                }
            }
            mProductCharged = DateTime.MinValue;
        }

        /// <summary>
        /// An open tab, or any tab while deleted tables are being shown, is opened; a closed tab
        /// just refreshes the tab list instead.
        /// </summary>
        private void TabsListView_DoubleClick(object sender, EventArgs e)
        {
            if (getPosTabClosed(false) == false || mShowDeletedTables)
                openTable();
            else
                loadTabs();
        }

        /// <summary>
        /// Clears the sub-category and product buttons, then pages the category panel down. The
        /// step is 80 on a 4:3 layout and 160 otherwise. When the current value plus one step would
        /// reach the maximum, the panel wraps back to the top.
        /// </summary>
        private void buttonMoreCategories_Click(object sender, EventArgs e)
        {
            resetColors(ButtonTypes.Category, null);
            clearButtons(ButtonTypes.SubCategory);
            clearButtons(ButtonTypes.Product);
            if (panelCategories.VerticalScroll.Value + (SdlCache.ActiveTerminal.Layout == ScreenRatio._4To3 ? 80 : 160) < panelCategories.VerticalScroll.Maximum)
            {
                int increment = SdlCache.ActiveTerminal.Layout == ScreenRatio._4To3 ? 80 : 160;
                panelCategories.VerticalScroll.Value += increment;
                panelCategories.VerticalScroll.Value += increment;
            }
            else
            {
                panelCategories.VerticalScroll.Value = panelCategories.VerticalScroll.Minimum;
                panelCategories.VerticalScroll.Value = panelCategories.VerticalScroll.Minimum;
            }
        }

        /// <summary>
        /// Same paging as the category panel with a fixed step of 160, clearing the sub-category
        /// buttons first.
        /// </summary>
        private void buttonMoreSubCategories_Click(object sender, EventArgs e)
        {
            resetColors(ButtonTypes.SubCategory, null);
            clearSubCategoryButtons();
            if (panelSubCategories.VerticalScroll.Value + 160 < panelSubCategories.VerticalScroll.Maximum)
            {
                panelSubCategories.VerticalScroll.Value += 160;
                panelSubCategories.VerticalScroll.Value += 160;
            }
            else
            {
                panelSubCategories.VerticalScroll.Value = panelSubCategories.VerticalScroll.Minimum;
                panelSubCategories.VerticalScroll.Value = panelSubCategories.VerticalScroll.Minimum;
            }
        }

        /// <summary>
        /// Pages the product panel by 240 on a 4:3 layout or 400 otherwise, wrapping to the top
        /// near the end. For example, with a value of 300, a 4:3 step and a maximum of 500, 540 is
        /// not below 500, so the panel goes back to its minimum.
        /// </summary>
        private void buttonMoreProducts_Click(object sender, EventArgs e)
        {
            int movement = SdlCache.ActiveTerminal.Layout == ScreenRatio._4To3 ? 240 : 400;
            if (panelProducts.VerticalScroll.Value + movement < panelProducts.VerticalScroll.Maximum)
            {
                panelProducts.VerticalScroll.Value += movement;
                panelProducts.VerticalScroll.Value += movement;
            }
            else
            {
                panelProducts.VerticalScroll.Value = panelProducts.VerticalScroll.Minimum;
                panelProducts.VerticalScroll.Value = panelProducts.VerticalScroll.Minimum;
            }

        }

        /// <summary>
        /// The activity is only logged when openCashDrawer reports success.
        /// </summary>
        private void buttonCashDrawer_Click(object sender, EventArgs e)
        {
            if (openCashDrawer())
                addActivity("User opened the cash drawer.", -1);
        }
        /// <summary>
        /// Opens the drawer in two ways, one after the other: first through the USB drawer
        /// functions, then by sending a raw command to the receipt printer. It returns false when
        /// the terminal has no drawer, when pCheckUserMayOpen is set and the user lacks the
        /// cash-drawer permission, or when the command file's first line is empty.
        /// </summary>
        private bool openCashDrawer(bool pCheckUserMayOpen = true)
        {
            if (SdlCache.ActiveTerminal.CashDrawerExist == false) return false;
            if (pCheckUserMayOpen)
                if (SdlCache.ActiveUserMayExecute((int)ShSecurity.Medium.POSCashDrawer) == false) return false;
            try
            {
                // Errors from the USB drawer are swallowed so the printer path still runs, and
                // CloseUSB runs in every case.
                try
                {
                    if (OpenUSB() == 0)
                    {
                        DrawerOpen(7);
                    }
                }
                catch
                { }
            }
            finally
            {
                CloseUSB();
            }

            IntPtr pPrinter = new System.IntPtr(0);
            try
            {
                // The command is a comma-separated list of decimal byte values. The first line of
                // postill.txt in the startup folder replaces the built-in default.
                string poscmd = "27, 112, 48, 25, 250";//default

                if (File.Exists(Path.Combine(Application.StartupPath, "postill.txt")))
                {
                    using (StreamReader sr = new StreamReader(Path.Combine(Application.StartupPath, "postill.txt")))
                    {
                        poscmd = sr.ReadLine();
                        if (poscmd == null || poscmd.Trim() == "")
                            return false;
                    }
                }

                String[] byteCodeList = poscmd.Split(',');
                byte[] byteList = new byte[byteCodeList.Length];
                for (int i = 0; i < byteCodeList.Length; i++)
                {
                    // byte.Parse throws on a value outside 0 to 255 or on text that is not a
                    // number; the outer catch then closes the printer handle and the method still
                    // returns true.
                    byteList[i] = byte.Parse(byteCodeList[i]);

                }

                if (byteList == null || byteList.Length == 0)
                    return false;


                // The unmanaged buffer is sized from the count of comma-separated fields, which
                // always equals byteList.Length, so Marshal.Copy never overruns it.
                IntPtr pBytes = new System.IntPtr(0);
                // Allocate some unmanaged memory for those bytes.
                pBytes = Marshal.AllocCoTaskMem((byteCodeList).Length);
                // Copy the bytes.
                Marshal.Copy(byteList, 0, pBytes, (byteCodeList).Length);
                Int32 dwWritten = 0;
                DOCINFO di = new DOCINFO();
                di.pDocName = "";
                // The RAW data type makes the spooler pass the bytes to the printer without driver
                // formatting.
                di.pDataType = "RAW";
                string printerName = "";
                if (mPosTerm.Printer != null)
                    printerName = mPosTerm.Printer.Normalize();
                // Uses the terminal's configured printer, or the system default printer when none
                // is set.
                OpenPrinter(printerName == "" ? getDefaultPrinter().Normalize() : printerName, ref pPrinter, 0);
                // The spooler calls must run in this order: open, start document, start page,
                // write, then end page, end document and close.
                StartDocPrinter(pPrinter, 1, ref di);
                StartPagePrinter(pPrinter);
                WritePrinter(pPrinter, pBytes, byteList.Length, out dwWritten);
                EndPagePrinter(pPrinter);
                EndDocPrinter(pPrinter);
                ClosePrinter(pPrinter);
                Marshal.FreeCoTaskMem(pBytes);
            }
            catch
            {
                ClosePrinter(pPrinter);
            }
            // Reaching this point returns true even if the printer path threw, so the caller still
            // logs the drawer as opened.
            return true;
        }

        /// <summary>
        /// Writes a paper-cut command to a printer handle the caller has already opened and started
        /// a document and page on. It does not open, end or close anything itself. The default
        /// bytes can be replaced by the first line of poscut.txt. An empty line or any error makes
        /// it do nothing.
        /// </summary>
        private static void cutPaper(IntPtr pPrinter)
        {
            try
            {
                string poscmd = "27,64,29,86,1";//default

                if (File.Exists(Path.Combine(Application.StartupPath, "poscut.txt")))
                {
                    using (StreamReader sr = new StreamReader(Path.Combine(Application.StartupPath, "poscut.txt")))
                    {
                        poscmd = sr.ReadLine();
                        if (poscmd == null || poscmd.Trim() == "")
                            return;
                    }
                }

                String[] byteCodeList = poscmd.Split(',');
                byte[] byteList = new byte[byteCodeList.Length];
                for (int i = 0; i < byteCodeList.Length; i++)
                {
                    byteList[i] = byte.Parse(byteCodeList[i]);

                }

                if (byteList == null || byteList.Length == 0)
                    return;

                IntPtr pBytes = new System.IntPtr(0);
                // Allocate some unmanaged memory for those bytes.
                pBytes = Marshal.AllocCoTaskMem((byteCodeList).Length);
                // Copy the bytes.
                Marshal.Copy(byteList, 0, pBytes, (byteCodeList).Length);
                Int32 dwWritten = 0;

                // The number of bytes written is not checked.
                WritePrinter(pPrinter, pBytes, byteList.Length, out dwWritten);
                Marshal.FreeCoTaskMem(pBytes);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Column 1 sorts as integers, columns 2 and 4 as dates, and every other column as text.
        /// </summary>
        private void TabsListView_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            SulListViewSorterClass.dataType dt = SulListViewSorterClass.dataType.eString;
            if (e.Column == 1)
                dt = SulListViewSorterClass.dataType.eInt;
            else if (e.Column == 2 || e.Column == 4)
                dt = SulListViewSorterClass.dataType.eDate;
            SulListViewSorterClass.SortListView(sender, e.Column, dt);
        }

        private void buttonRenameTable_Click(object sender, EventArgs e)
        {
            // Tabs that are rooms cannot be renamed, and an empty name from the dialog cancels.
            if (mSelectedPosTabID <= 0) return;
            BrameviaPosTab tab = new BrameviaPosTab();
            SdlDB.DBServer.LoadPosTab1(ref tab, mSelectedPosTabID);
            if (tab.TableTypeID == (int)PosTableType.Room) return;
            SuhAmountTendered frm = new SuhAmountTendered("Change Table Name", SuhAmountTendered.FormType.TableName);
            frm.ShowDialog(this);
            if (string.IsNullOrEmpty(frm.TableName))
                return;

            // Counts open tabs that already use the trimmed name, with apostrophes doubled for the
            // SQL literal. When the terminal allows duplicate tables, only the current user's open
            // tabs are counted, so other users may hold the same name.
            if (SdlDB.DBServer.CountRows("SdPosTabs", "WHERE Closed=" + SdlDB.SQLBoolean(false) + " AND Name='" + frm.TableName.Trim().Replace("'", "''") + "'" + (SdlCache.ActiveTerminal.PermitDuplicateTables == true ? " AND UserID=" + SdlCache.ActiveUser.UserID.ToString() : "")) > 0)
            {
                ErrorAlertBox informationMsg = new ErrorAlertBox("Same table name/number already open. Select a different name or number or close the open table with this id !", "Semper", "OK", ErrorAlertBox.Type.Information, HorizontalAlignment.Left);
                informationMsg.ShowDialog();
            }
            else
            {
                tab.Name = frm.TableName;
                SdlDB.DBServer.SavePosTab(ref tab);
                addActivity("Changed Table Name", tab.PosTabID);
                loadTabs(mSelectedPosTabID, false);
            }
        }

        private void Timer1_Tick(object sender, EventArgs e)
        {
            // Shows the date day first with a 12-hour clock and AM/PM.
            labelDateTime.Text = DateTime.Now.ToString("dd/MM/yyyy hh:mm tt");
        }

        /// <summary>
        /// Takes a payment for the selected tab from the tab list. Permission 1023 or a supervisor
        /// is required. With more than two selectable payment types the user picks one, otherwise
        /// payment type 1 is used. Payment is only added while the tab is open, and the tab list is
        /// refreshed in every case.
        /// </summary>
        private void buttonCashHome_Click(object sender, EventArgs e)
        {
            if (TabsListView.SelectedItems.Count <= 0) return;

            if (!isPosAdmin() && !SdlCache.ActiveUserMayExecute(1023))
            {
                if (!getSupervisor())
                    return;
            }

            if (getPosTabClosed(false) == false)
            {
                if (mPosSelectableTypes > 2)
                {
                    SuhPaymentTypes suh = new SuhPaymentTypes();
                    suh.ShowDialog(this);
                    if (suh.PaymentTypeId > 0)
                        addPayment(suh.PaymentTypeId);
                }
                else
                    addPayment(1);
                OptToCloseTableFromHomePayment();
            }

            loadTabs();
        }

        /// <summary>
        /// Same flow as the cash button, but always adds payment type 2.
        /// </summary>
        private void buttonCreditCardHome_Click(object sender, EventArgs e)
        {
            if (TabsListView.SelectedItems.Count <= 0) return;

            if (!isPosAdmin() && !SdlCache.ActiveUserMayExecute(1023))
            {
                if (!getSupervisor())
                    return;
            }

            if (getPosTabClosed(false) == false)
            {
                addPayment(2);
                OptToCloseTableFromHomePayment();
            }

            loadTabs();
        }

        /// <summary>
        /// After a home-screen payment, closes the tab only when the plate control allows it, the
        /// balance in the database is zero, the tab is not already closed and all its transactions
        /// are processed. With quick close off the user is asked first.
        /// </summary>
        private void OptToCloseTableFromHomePayment()
        {
            if (!PlateControl.MayCloseTable(mSelectedPosTabID))
                return;

            if (SdlCache.IsZero(GetTabBalanceFromDatabase(mSelectedPosTabID)))
            {
                if (getPosTabClosed(false))
                    return;
                BrameviaPosTab tab = new BrameviaPosTab();
                SdlDB.DBServer.LoadPosTab1(ref tab, mSelectedPosTabID);

                if (allTransProcessed(tab) == false) return;

                if (setQuickClose() == false)
                {
                    var PosMsg = new PosMessageBox("Close this table ?", "Semper", "Yes", "No", HorizontalAlignment.Left);
                    PosMsg.ShowDialog();
                    if (PosMsg.DialogResult == DialogResult.Yes)
                    {
                        // When mRemoteRes is active the close goes through it, otherwise the local
                        // CloseTable is used. The invoice and the "Closed" activity only follow a
                        // successful close.
                        if (mRemoteRes.IsActive())
                        {
                            if (mRemoteRes.CloseTable(tab))
                            {
                                createInvoice(tab, true);
                                addActivity("Closed", tab.PosTabID);
                            }
                        }
                        else
                        {
                            if (CloseTable(ref tab, true, false))
                            {
                                createInvoice(tab, true);
                                addActivity("Closed", tab.PosTabID);
                            }
                        }
                    }
                    // Reset after the prompt path whatever the user answered.
                    mIsQuickClose = false;
                }
                else
                {
                    if (mRemoteRes.IsActive())
                    {
                        if (mRemoteRes.CloseTable(tab))
                        {
                            createInvoice(tab, true);
                            addActivity("Closed", tab.PosTabID);
                        }
                    }
                    else
                    {
                        if (CloseTable(ref tab, true, false))
                        {
                            createInvoice(tab, true);
                            addActivity("Closed", tab.PosTabID);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Prints a docket for the selected tab unless items still need processing, in which case
        /// the user can open the table instead.
        /// </summary>
        private void buttonDocketHome_Click(object sender, EventArgs e)
        {
            if (mSelectedPosTabID <= 0) return;

            BrameviaPosTab tab = new BrameviaPosTab();
            SdlDB.DBServer.LoadPosTab1(ref tab, mSelectedPosTabID);

            if (AllTransProcessedBeforeDocketPrint(tab) == false)
            {
                var PosMsg = new PosMessageBox("Docket cannot be printed due to unprocessed item(s) on table " + tab.Name + " that first need to be processed. \n\nWould you like to open the table?", "Semper", "Yes", "No", HorizontalAlignment.Left);
                PosMsg.ShowDialog();

                if (PosMsg.DialogResult == DialogResult.Yes)
                    openTable();
            }
            else
            {
                string roomName = "";
                int resId = -1;
                // Only the first room's reservation is used. With no rooms, resId stays -1 and the
                // room name stays empty.
                if (tab.Rooms.Count > 0)
                {
                    resId = tab.Rooms.FirstOrDefault();
                    roomName = getTableRoomName(resId);
                }

                printDocket(null, new PrintDetails { RoomName = roomName, ReservationID = resId });
            }
        }

        /// <summary>
        /// Returns the reserved product's name and description joined by " - ", with NULLs read as
        /// empty text. For example, name "12" with no description gives "12 - ". It returns an
        /// empty string when no row is found or the query throws.
        /// </summary>
        private string getTableRoomName(int pResId)
        {
            try
            {
                string sql = " SELECT (ISNULL(P.Name,'') + ' - ' + ISNULL(P.Description,'')) " +
                             " FROM SdlProducts P WITH (NOLOCK)                              " +
                             " WHERE P.ProductId = (SELECT R.ProductId                       " +
                             "                      FROM SdReservations R WITH (NOLOCK)      " +
                             "                      WHERE R.ReservationId=" + pResId.ToString() + ")";

                DataTable dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sql));
                return dt.Rows.Count > 0 ? SdlDB.SQLGetString(dt.Rows[0].ItemArray[0]) : "";
            }
            catch (Exception)
            { return ""; }
        }
        /// <summary>
        /// Checks that the terminal's network printer answers a ping. The timer switches itself off
        /// when no printer is configured, no matching printer is found, the port does not look like
        /// an IPv4 address, or any error occurs.
        /// </summary>
        private void PrinterTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(mPosTerm.Printer))
                {
                    PrinterTimer.Enabled = false;
                    return;
                }

                // Backslashes and apostrophes are escaped for the WQL string. LIKE returns partial
                // matches, so the loop below picks the port of the exact name only.
                ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_Printer WHERE Name LIKE '%" + mPosTerm.Printer.Replace("\\", "\\\\").Replace("'", "\\'") + "%'");

                ManagementObjectCollection prints = searcher.Get();
                if (prints.Count > 0)
                {
                    string printername;
                    string port = "";
                    foreach (ManagementObject printer in prints)
                    {
                        printername = printer["Name"].ToString();
                        if (printername == mPosTerm.Printer)
                        {
                            port = printer["PortName"].ToString();
                            break;
                        }
                    }

                    // A port needs at least three dots to be treated as an IP address. Anything
                    // after the first underscore is dropped, so a port "a.b.c.d_1" becomes
                    // "a.b.c.d".
                    if (string.IsNullOrEmpty(port) || port.Count(C => C == '.') < 3)
                    {
                        PrinterTimer.Enabled = false;
                        return;
                    }
                    if (port.Contains("_")) port = port.Remove(port.IndexOf("_"));
                    IPAddress IP = IPAddress.Parse(port);
                    Ping p = new Ping();
                    PingReply reply = p.Send(IP);

                    if (reply.Status != IPStatus.Success)
                    {
                        // mCheckForPrinter lets a failure raise the alert only once; it is armed
                        // again only after a successful ping. The timer is off while the modal
                        // alert is shown, so no ticks run during it.
                        if (mCheckForPrinter == true)
                        {
                            mCheckForPrinter = PrinterTimer.Enabled = false;
                            ErrorAlertBox informationMsg = new ErrorAlertBox("The printer for terminal " + mPosTerm.TermName + " is not active.\nPlease check your printer connection (" + reply.Status.ToString() + ").", "Semper", "OK", ErrorAlertBox.Type.Alert, HorizontalAlignment.Left);
                            informationMsg.ShowDialog();
                            PrinterTimer.Enabled = true;
                        }
                    }
                    else
                        if (mCheckForPrinter == false) mCheckForPrinter = true;
                }
                else
                    PrinterTimer.Enabled = false;
            }
            catch
            {
                PrinterTimer.Enabled = false;
            }
        }

        private void DateSearchButton_Click(object sender, EventArgs e)
        {
            loadTabs(-1, false);
        }

        /// <summary>
        /// Each picker moves the other so the start date never ends up after the end date.
        /// </summary>
        private void StartDateTimePicker_ValueChanged(object sender, EventArgs e)
        {
            if (StartDateTimePicker.Value > EndDateTimePicker.Value) EndDateTimePicker.Value = StartDateTimePicker.Value;
        }

        private void EndDateTimePicker_ValueChanged(object sender, EventArgs e)
        {
            if (EndDateTimePicker.Value < StartDateTimePicker.Value) StartDateTimePicker.Value = EndDateTimePicker.Value;
        }

        /// <summary>
        /// Resets both dates to now and the created-on filter before reloading the tabs.
        /// </summary>
        private void ClearSearchButton_Click(object sender, EventArgs e)
        {
            StartDateTimePicker.Value = EndDateTimePicker.Value = DateTime.Now;
            CreatedOnRadioButton.Checked = true;
            loadTabs();
        }

        /// <summary>
        /// The timer is stopped while notes load and the notes form opens, then restarted. When the
        /// active user has notes, a non-modal notes form is brought to the front and kept on top.
        /// </summary>
        private void NoteTimer_Tick(object sender, EventArgs e)
        {
            NoteTimer.Stop();

            List<SdlNote> lstNotes = SdlDB.DBServer.LoadAllNotes(SdlCache.ActiveUser.UserID, false, true, NoteEntity.POS, SdlCache.ActiveUser.UserID);
            if (lstNotes != null && lstNotes.Count > 0)
            {
                SulNotesForm frm = new SulNotesForm(SdlCache.ActiveUserID, NoteEntity.POS, false);
                frm.Show();
                this.SendToBack();
                frm.BringToFront();
                frm.TopMost = true;
                frm.Focus();
            }
            NoteTimer.Enabled = true;
            NoteTimer.Start();
        }

        private void buttonNotes_Click(object sender, EventArgs e)
        {
            SulNotesForm frm = new SulNotesForm(SdlCache.ActiveUserID, NoteEntity.POS, false);
            frm.ShowDialog(this);
        }

        /// <summary>
        /// Looks up the scanned barcode and charges the product to the selected tab.
        /// mProductCharged is set for the duration and put back to MinValue on every exit through
        /// finally. Errors are logged rather than shown.
        /// </summary>
        private void chargeBarCode()
        {
            if (string.IsNullOrEmpty(textBoxBarCode.Text)) return;

            try
            {
                mProductCharged = DateTime.Now;
                BrameviaProduct product = SdlCache.GetProductFromBarCode(textBoxBarCode.Text, mActiveVenue.ScaleEANCode);
                decimal price = 0;
                if (mActiveVenue.ScaleEANCode > 0)
                {
                    // A scale barcode starts with the venue's scale code and carries a price from
                    // the seventh character up to, but not including, the last one, in cents. For
                    // a 13-character code whose characters 7 to 12 are "001250", the price is 1250
                    // / 100 = 12.50.
                    if (textBoxBarCode.Text.Length > 6 && textBoxBarCode.Text.StartsWith(mActiveVenue.ScaleEANCode.ToString()))
                    {
                        string val = textBoxBarCode.Text.Substring(6, textBoxBarCode.Text.Length - 7);
                        price = (Convert.ToDecimal(textBoxBarCode.Text.Substring(6, textBoxBarCode.Text.Length - 7)) / (decimal)100);
                    }
                }
                string barcode = textBoxBarCode.Text;
                // The box is cleared before the lookup result is checked, so the next scan starts
                // empty even when the product is not found.
                textBoxBarCode.Text = "";

                if (product == null || product.ProductID <= 0)
                {
                    ErrorAlertBox informationMsg = new ErrorAlertBox("Product could not be found!", "Semper", "OK", ErrorAlertBox.Type.Alert, HorizontalAlignment.Left);
                    informationMsg.ShowDialog();
                    mProductCharged = DateTime.MinValue;
                    return;
                }

                chargeProduct(product, price, barcode);
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, SdlDB.LogType.POS);
            }
            finally
            {
                mProductCharged = DateTime.MinValue;
            }
        }

        /// <summary>
        /// Charges a product found by barcode. When sales are disabled, a stock item with no stock
        /// is refused. A tab with one room uses it, several rooms make the user pick, and no room
        /// gives -1.
        /// </summary>
        private void chargeProduct(BrameviaProduct pProduct, decimal price, string barcode)
        {
            try
            {
                // For scale items the quantity is the price divided by the unit price, rounded by
                // Convert.ToInt32 to the nearest even number at halves; for example 12.50 / 2.50
                // gives 5. A zero unit price throws, and the error is logged by the catch.
                int pQty = price > 0 ? Convert.ToInt32(price / pProduct.ScaleProductPrice) : 0;

                if (SdlCache.ActiveTerminal.DisableSales)
                {
                    decimal qtyBalance = 0;
                    BrameviaProductType prodType = SdlCache.GetProductType(pProduct.ProductTypeID);
                    int storageAreaID = -1;
                    if (mPosTerm.CategoryStoragePrinterList != null && mPosTerm.CategoryStoragePrinterList.Count > 0)
                    {
                        // The storage area comes from the first category-printer mapping for the
                        // product's type. Without one, the first global storage area is used, or
                        // -1 when there is none.
                        foreach (CategoryStoragePrinter cp in (mPosTerm.CategoryStoragePrinterList.Where(tc => tc.CategoryID == prodType.ProductTypeID))) //maybe multiple categories
                        {
                            storageAreaID = cp.StorageAreaID;
                            break;
                        }
                    }

                    if (storageAreaID > 0)
                    {
                        mayShow(pProduct, storageAreaID, true, out qtyBalance);
                    }
                    else
                    {
                        mayShow(pProduct, SdlCache.StorageAreas.Count > 0 ? SdlCache.StorageAreas[0].AreaID : -1, true, out qtyBalance);
                    }

                    // Products that are not stock items can still be sold with no stock on hand.
                    if (qtyBalance <= 0 && pProduct.IsStockItem)
                    {
                        ErrorAlertBox informationMsg = new ErrorAlertBox("Out of Stock!\n\nTerminal Settings do not allow you to charge a product with no stock on hand.", "Semper - Out of Stock", "OK", ErrorAlertBox.Type.Information, HorizontalAlignment.Left);
                        informationMsg.ShowDialog();
                        return;
                    }
                }

                BrameviaPosTab tab = new BrameviaPosTab();
                SdlDB.DBServer.LoadPosTab1(ref tab, mSelectedPosTabID);
                int roomID = -1;
                if (tab.Rooms.Count == 1)
                {
                    roomID = tab.Rooms[0];
                }
                else if (tab.Rooms.Count > 1)
                {
                    SuhSellingOptions pActionframm = new SuhSellingOptions(tab.PosTabID, SuhSellingOptions.FormType.Rooms);
                    pActionframm.ShowDialog(this);
                    // Cancelling the room choice cancels the charge.
                    if (pActionframm.SelectedIDs.Count <= 0)
                        return;
                    roomID = pActionframm.SelectedIDs[0];
                }

                BrameviaProductType prodCat = SdlCache.GetProductType(SdlCache.GetProductTypeID(pProduct.ProductID));
                if (prodCat == null) return;
                // Scale products are charged with the quantity and price taken from the barcode,
                // and then rate rules run for the product's category. Other products are charged
                // one unit in the category's first storage area, falling back to the first global
                // area.
                if (mActiveVenue.ScaleEANCode > 0 && pProduct.ScaleProductID >= SdlCache.DefaultScaleProductID)
                {
                    int scaleArea = prodCat.StorageAreas.Count > 0 ? prodCat.StorageAreas[0] : (SdlCache.StorageAreas.Count > 0 ? SdlCache.StorageAreas[0].AreaID : -1);
                    chargeProduct(pProduct.ProductID, pQty, price, scaleArea, roomID, -1, -1, prodCat.ProductTypeID, pBarCode: barcode);
                    mChargedCategoryIDs = new List<int>();
                    if (prodCat.ProductTypeID > 0)
                        mChargedCategoryIDs.Add(prodCat.ProductTypeID);
                    chargePosRateRules(true, false);
                    loadTransactions(false);
                    // Scrolls so the newly charged line is visible.
                    if (TransactionsListView.Items.Count > 0)
                        TransactionsListView.Items[TransactionsListView.Items.Count - 1].EnsureVisible();
                }
                else
                {
                    if (prodCat.StorageAreas.Count > 0)
                        chargeProduct(pProduct.ProductID, prodCat.StorageAreas[0], roomID, 1, -1, -1, prodCat.ProductTypeID);
                    else
                        chargeProduct(pProduct.ProductID, (SdlCache.StorageAreas.Count > 0 ? SdlCache.StorageAreas[0].AreaID : -1), roomID, 1, -1, -1, prodCat.ProductTypeID);
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, SdlDB.LogType.POS);
            }
        }
        private void buttonCharge_Click(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Keeps focus in the barcode box so scanner input always lands there.
        /// </summary>
        private void textBoxBarCode_Leave(object sender, EventArgs e)
        {
            textBoxBarCode.Focus();
        }

        private void textBoxBarCode_Click(object sender, EventArgs e)
        {
            // Each click toggles the on-screen keyboard, hiding it if it is running and showing it
            // if not.
            if (SulKeyboard.OnScreenKeyboardRunning == true) SulKeyboard.HideWindowsKeyboard(); else SulKeyboard.ShowWindowsKeyboard();
        }
    }
}
