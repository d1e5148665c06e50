/*
 * Runs a set of point-of-sale screen actions on the main form: opening in-house room tabs,
 * delivery and take-out tabs, log-off, re-instating a closed table, separators in the order list,
 * product search and charging, terminal button layout, and payouts. The barcode text box restarts
 * mSearchTimer on every keystroke, and the timer's tick searches the cached categories and
 * products through the terminal's category/storage-area list, filling a grouped list view. The
 * selection, check and quantity handlers edit that list through the shared mSelectedSearchItem,
 * and the Add button charges each checked row. Most actions work on the tab in mSelectedPosTabID,
 * reload it from the database before acting, and call loadTabs afterwards to refresh the tab list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlTypes;
using System.Drawing;
using System.IO.Ports;
using System.Linq;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.ServiceModel;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Elegant.Ui;
using Microsoft.SqlServer.Server;
using Microsoft.Win32;
using JalvaVel;
using static JalvaVel.SdlDB;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Enums;
using JalvaVel.LordaliaWCF.Structs;
using SulUtils;



namespace MiraLor
{
    public partial class MiraLorForm : Form
    {
        private void buttonNewInHouseTables_Click(object sender, EventArgs e)
        {
            // Any exception thrown by the steps below is wrapped in a new exception with the
            // message "Could not load bookings" and rethrown, so callers find the real cause in
            // InnerException.
            try
            {

                if (!checkTerminal())
                    return;

                // When cashSaleExist(-1) reports true, the handler stops before any tab is
                // created.
                if (cashSaleExist(-1))
                    return;

                // With the remote reservation link active, rooms come from mRemoteRes.InHouseBtn,
                // which is passed the button's Tag. Each room becomes a Room-type tab named "room
                // - guest" (for example "12 - Guest"), with an empty product list, -1 for contact
                // and account, and the room object as the last argument.
                if (mRemoteRes.IsActive())
                {
                    var rooms = mRemoteRes.InHouseBtn(buttonNewInHouseTables.Tag);
                    if (rooms != null)
                    {
                        foreach (var room in rooms)
                        {
                            var pTab = createTable(room.RoomName + " - " + room.GuestName, 0, room.ReservationID, new List<ReservationProductDetails>(), -1, -1, PosTableType.Room, room);
                        }
                    }
                    // The handler refreshes the tab list and returns, so the local booking paths
                    // below never run while the remote link is active.
                    loadTabs();
                    return;
                }

                // A non-null Tag is cast to ReservationDetails. It opens the
                // products-on-reservation dialog in place of creating tabs.
                if (buttonNewInHouseTables.Tag != null)
                {
                    var reservation = (ReservationDetails) buttonNewInHouseTables.Tag;
                    SuhProductsOnReservation sPOR = new SuhProductsOnReservation(reservation);
                    sPOR.ShowDialog();

                    return;
                }

                // Otherwise the room picker is shown. Each selected room becomes a Room tab that
                // carries that room's unprocessed products, contact ID and account ID.
                var selectrooms = new SuhAddTab(true, true);
                selectrooms.ShowDialog(this);
                foreach (var room in selectrooms.Rooms)
                {
                    int pTabId = createTable(room.RoomName + " - " + room.GuestName, 0, room.ReservationID, room.UnProcessedProductsDetail, room.ContactID, room.AccountID, PosTableType.Room);
                }
                loadTabs();
            }
            catch (Exception ex)
            {
                throw new Exception("Could not load bookings", ex);
            }
        }

        /// <summary>
        /// A selected Delivery tab opens its DeliveryForm and reloads the tabs only when a delivery
        /// was created. A selected TakeOut tab opens TakeOutForm. With no tab selected, or a tab of
        /// any other type, the handler falls through to start a new delivery sale.
        /// </summary>
        private void buttonDelivery_Click(object sender, EventArgs e)
        {
            var table = new BrameviaPosTab();
            if (mSelectedPosTabID > 0)
            {
                DBServer.LoadPosTab1(ref table, mSelectedPosTabID);

                if (table.TableTypeID == (int)PosTableType.Delivery)
                {
                    var del = new DeliveryForm(table.PosTabID, true);
                    del.ShowDialog();
                    if (del.DeliveryCreated)
                        loadTabs();
                    return;
                }

                if (table.TableTypeID == (int)PosTableType.TakeOut)
                {
                    var takeOutForm = new TakeOutForm(table);
                    takeOutForm.ShowDialog();
                    return;
                }
            }

            newSale(PosTableType.Delivery);
        }

        private void ProcessLogOffButton_Click(object sender, EventArgs e)
        {
            // If getPosTabClosed(true) reports the tab closed, the user goes straight back to the
            // login screen without sending orders.
            if ((getPosTabClosed(true)))
            {
                back(false);
                showLogin(false);
                return;
            }

            // While the button shows the plate log-off text, PlateControl.Plate receives the order
            // list items, the tab and the terminal. A true result logs off at once.
            if (ProcessLogOffButton.Text == PlateControl.PlateLogOffText)
            {
                if (PlateControl.Plate(TransactionsListView.Items, mSelectedPosTabID, mPosTerm))
                {
                    back(false);
                    showLogin(false);
                    return;
                }
            }
            // Otherwise the tab's transactions are sent. The last flag is true unless the table
            // name contains "SALE" in any letter case, so a tab named "Cash Sale 3" passes false.
            var trans = getTransactions(true);
            sendOrders(trans, false, true, !getTableName(false).ToUpper().Contains("SALE"));
            // The login screen is shown only when selectScreenCancelled is not set.
            if (!selectScreenCancelled)
                showLogin(false);
        }

        private void ReInstateButton_Click(object sender, EventArgs e)
        {
            // Re-instating needs a selected tab, mayReInstateTable must allow it, and the user
            // must be a POS admin or pass the supervisor check. The user must also confirm with
            // Yes.
            if (mSelectedPosTabID <= 0)
            {
                return;
            }
            if (!(mayReInstateTable(mSelectedPosTabID)))
            {
                return;
            }
            if (!(isPosAdmin()))
            {
                if (!(getSupervisor()))
                {
                    return;
                }
            }
            PosMessageBox msgBox = new PosMessageBox("Re-instate selected table ?", "Semper", "Yes", "No", HorizontalAlignment.Left);
            msgBox.ShowDialog();
            if (msgBox.DialogResult != DialogResult.Yes)
            {
                return;
            }
            BrameviaPosTab pTab = new BrameviaPosTab();
            DBServer.LoadPosTab1(ref pTab, mSelectedPosTabID);
            // The handler refuses when the active user already has an open tab with the same
            // trimmed name. Single quotes are doubled for the SQL literal, so "Bar's" is sent as
            // 'Bar''s'.
            if (DBServer.CountRows("SdPosTabs", "WHERE Closed=" + SdlDB.SQLBoolean(false) + " AND UserID=" + SdlCache.ActiveUser.UserID + " AND Name='" + pTab.Name.Trim().Replace("'", "''") + "'") > 0)
            {
                ErrorAlertBox alertMsg = new ErrorAlertBox("Tab/Table already exists !", "Semper", "OK", ErrorAlertBox.Type.Information, HorizontalAlignment.Left);
                alertMsg.ShowDialog();
                return;
            }
            // With the remote link active, one remote system type is refused outright. For the
            // other listed type the batch is reversed first, and a failed reversal aborts before
            // anything is saved.
            if (mRemoteRes.IsActive())
            {
                //no nights bridge support
                if (mRemoteRes.SystemType == RemoteResTypeEnum.NightsBridge)
                {
                    var alertMsg = new ErrorAlertBox("NightsBridge tables may not be re-instated.", "Semper", "OK", ErrorAlertBox.Type.Information, HorizontalAlignment.Left);
                    alertMsg.ShowDialog();
                    return;
                }

                if (mRemoteRes.SystemType == RemoteResTypeEnum.Semper)
                {
                    if (!mRemoteRes.ReverseBatch(ref pTab))
                        return;
                }
            }

            // This query finds at most one non-cancelled invoice. The invoice must be linked,
            // through non-cancelled invoice-transaction rows, to uncancelled transactions of this
            // tab.
            string sql = "SELECT TOP 1 I.InvoiceID FROM SdInvoices I WHERE I.IsCancelled=" + SdlDB.SQLBoolean(false) +
                         " AND I.InvoiceID IN (SELECT X.InvoiceID FROM SxInvoiceTransaction X WHERE X.IsCancelled=" +
                         SdlDB.SQLBoolean(false) + " AND X.TransactionID IN (SELECT T.Transactionid FROM SdTransactions T WHERE Cancel_TransactionID IS NULL AND T.PosTabID=" +
                         SdlDB.SQLSetIdParm(mSelectedPosTabID) + "))";
            DataTable dt = SdlDB.GetDataSetTable(DBServer.GetDataSet1(sql));
            bool reopened = false;
            // Only whether this result has any rows is used. Any transaction on the tab that
            // carries a reservation ID blocks re-opening an invoiced tab.
            DataTable resIds = SdlDB.GetDataSetTable(DBServer.GetDataSet1("SELECT ReservationID FROM SdTransactions (NOLOCK) WHERE PosTabID = " + mSelectedPosTabID.ToString() + " AND ReservationID IS NOT NULL"));
            foreach (DataRow row in dt.Rows)
            {
                var invoiceId = SdlDB.SQLGetId(row[0]);
                // When the tab was invoiced and carries reservation transactions, the user is told
                // to cancel the invoice and the tab stays closed. The re-instate stops here and
                // nothing is saved.
                if (invoiceId > 0 && resIds.Rows.Count > 0)
                {
                    var alertMsg = new ErrorAlertBox("This table has been invoiced on invoice #" + invoiceId + ".Please cancel the invoice first !", "Semper", "OK", ErrorAlertBox.Type.Information, HorizontalAlignment.Left);
                    alertMsg.ShowDialog();
                    return;
                }
                else
                {
                    if (invoiceId > 0) //This is to reopen a table that was closed from an invoice
                    {
                        // The invoice is loaded and voided with the re-instate reason, and the
                        // tab's closed flag, closing user and closing date are cleared here.
                        BrameviaInvoice dbInv = DBServer.LoadInvoice();
                        DBServer.LoadInvoice1(ref dbInv, invoiceId);
                        DBServer.VoidInvoice(dbInv, invoiceId, "POS table re-instated", SdlCache.ActiveUserID);
                        reopened = true;
                        pTab.Closed = false;
                        pTab.Closed_UserID = -1;
                        pTab.Closed_Date = SqlDateTime.MinValue.Value;
                    }
                }
            }
            // With no invoice found, or an ID of zero or less, the tab is reopened in the same
            // way. The SQL minimum date stands in the close date column.
            if (!reopened)
            {
                pTab.Closed = false;
                pTab.Closed_UserID = -1;
                pTab.Closed_Date = SqlDateTime.MinValue.Value;
            }
            // Everything after this point runs only if the reopened tab saves. That covers
            // refreshing the list, logging the activity and detaching the tab's linked
            // transactions.
            if (DBServer.SavePosTab(ref pTab))
            {
                loadTabs();
                addActivity("Table " + pTab.Name + " re-instated", pTab.PosTabID);
                BrameviaTransaction pTran = DBServer.LoadTransaction(TransactionTypes.Product);
                // This loads the tab's uncancelled transactions that are linked to a reservation,
                // a confirmed reservation or an account.
                List<BrameviaTransaction> trans = DBServer.LoadTransactions(pTran, "WHERE PosTabID=" + pTab.PosTabID + " AND Cancel_TransactionID IS NULL AND (ReservationID IS NOT NULL OR Conf_ReservationID IS NOT NULL OR AccountID IS NOT NULL)");
                if (!(trans == null || trans.Count <= 0))
                {
                    foreach (BrameviaTransaction tran in trans)
                    {
                        // A transaction is left untouched if it is already invoiced, reconciled,
                        // in a month end or exported. These are checked on the object's fields,
                        // through IsInvoiced, and again for the export ID in the database.
                        if (tran.InvoiceID > 0 || tran.SalesReconID > 0 || tran.MonthEndID > 0 || tran.Pastel_ExportID > 0)
                        {
                            continue;
                        }
                        if (DBServer.IsInvoiced(tran.TransactionID))
                        {
                            continue;
                        }
                        if (DBServer.CountRows("SdTransactions", "WHERE Pastel_ExportID IS NOT NULL AND TransactionID = " + tran.TransactionID) > 0)
                        {
                            continue;
                        }
                        // Each remaining transaction loses its account, contact and reservation
                        // links (set to -1), becomes a cash sale, and is saved through
                        // EditTransaction with the re-instate reason.
                        tran.AccountID = tran.ContactID = tran.ConfResID = tran.ReservationID = -1;
                        tran.IsCashSale = true;

                        pTran = (tran);
                        DBServer.EditTransaction(ref pTran, "POS table re-instated", SdlCache.ActiveUserID);
                    }
                }
            }
        }

        private void SeparatorButton_Click(object sender, EventArgs e)
        {
            // An empty order list has nothing to separate.
            if (!(TransactionsListView.Items.Count > 0))
                return;

            // With nothing checked and a separator as the last row, pressing the button removes
            // that separator. This makes the button toggle a trailing separator.
            if (!(TransactionsListView.CheckedItems.Count > 0))
            {
                if (TransactionsListView.Items[(TransactionsListView.Items.Count - 1)].Text == mSeparatorText)
                {
                    mSeparatorIndexes.Remove(TransactionsListView.Items.Count - 1);
                    TransactionsListView.Items[(TransactionsListView.Items.Count - 1)].Remove();
                    return;
                }
            }

            bool itemExists = true;
            // Checked items are walked backwards because removing an item shrinks CheckedItems.
            // The row's index is looked up before Remove, so mSeparatorIndexes drops the right
            // position.
            for(int idx = TransactionsListView.CheckedItems.Count - 1; idx >= 0; idx--)
            {
                if (TransactionsListView.CheckedItems[idx].Text == mSeparatorText)
                {
                    mSeparatorIndexes.Remove(TransactionsListView.Items.IndexOf(TransactionsListView.CheckedItems[idx]));
                    TransactionsListView.CheckedItems[idx].Remove();
                    itemExists = false;
                }
            }

            // If any checked separator was removed, the press counts as a removal and no separator
            // is added.
            if (!itemExists)
                return;

            if (TransactionsListView.Items[(TransactionsListView.Items.Count - 1)].Text == mSeparatorText)
            {
                mSeparatorIndexes.Remove(TransactionsListView.Items.Count - 1);
                TransactionsListView.Items[(TransactionsListView.Items.Count - 1)].Remove();
                return;
            }

            // A new separator row is appended with Tag -2 and its index recorded. For example,
            // with 3 rows already in the list the separator lands at index 3.
            var newItem = new ListViewItem(mSeparatorText);
            newItem.Tag = -2;
            TransactionsListView.Items.Add(newItem);
            mSeparatorIndexes.Add(TransactionsListView.Items.Count - 1);
        }

        private void textBoxBarCode_TextChanged(object sender, EventArgs e)
        {
            // Restarting the timer on every change means the search runs only after a pause in
            // typing. A trimmed text of zero or one character hides the panel and clears the
            // results.
            mSearchTimer.Stop();
            mSearchTimer.Start();

            if (textBoxBarCode.Text.Trim().Length <= 1)
            {
                SearchPanel.Visible = false;
                searchedProductsListView.Items.Clear();
            }
        }

        private void textBoxBarCode_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter cancels any pending search and charges the typed barcode directly, without
            // going through the search panel.
            if (e.KeyChar == (char)Keys.Return)
            {
                mSearchTimer.Stop();
                SearchPanel.Visible = false;

                chargeBarCode();
            }
        }

        private void SearchTimer_Tick1(object sender, EventArgs e)
        {
            // The timer is stopped first so it fires once per pause. The search runs only for more
            // than one trimmed character.
            mSearchTimer.Stop();
            if (textBoxBarCode.Text.Trim().Length > 1)
                doIntelligentProductSearch(textBoxBarCode.Text.Trim());
        }

        private void doIntelligentProductSearch(string pSearchData)
        {
            //Check the category filter to see if
            //this update is necessary
            if (mPosTerm.CategoryStoragePrinterList == null || mPosTerm.CategoryStoragePrinterList.Count <= 0
                || SdlCache.ProductTypes == null || SdlCache.ProductTypes.Count <= 0) return;

            //check whether the search text corresponds to the scale price
            //if that is the case there is no need to search for the scale item
            if (mActiveVenue.ScaleEANCode > 0 && pSearchData.Length >= 2 
                && pSearchData.StartsWith(mActiveVenue.ScaleEANCode.ToString())) return;

            // The search text is upper-cased, and names, descriptions and barcodes are upper-cased
            // below, so matching ignores case.
            pSearchData = pSearchData.ToUpper();

            searchedProductsListView.BeginUpdate();
            searchedProductsListView.Items.Clear();
            searchedProductsListView.Groups.Clear();

            // Each terminal entry is matched to active Stock categories by CategoryID. Products in
            // that category count only if they are active, not NeverSold, and their name,
            // description or barcode contains the text.
            foreach(var printer in mPosTerm.CategoryStoragePrinterList)
            {
                foreach(var category in SdlCache.ProductTypes)
                {
                    if (!category.IsActive || printer.CategoryID != category.ProductTypeID ||
                        category.ProductTypeType != ProductTypeTypes.Stock) continue;

                    var products = SdlCache.Products;
                    foreach(var p in products)
                    {
                        if (p.ProductTypeID != category.ProductTypeID || !p.IsActive || p.NeverSold) continue;
                        if (!(p.Name.ToUpper().Contains(pSearchData) || p.Description.ToUpper().Contains(pSearchData) 
                            || p.BarCode.ToUpper().Contains(pSearchData)))
                            continue;

                        // The stock quantity comes from mayShow for the entry's storage area. If
                        // the entry has none, the first cached storage area is used, or -1 when
                        // none are cached.
                        decimal quantity = 0;
                        if (printer.StorageAreaID > 0)
                            mayShow(p, printer.StorageAreaID, true, out quantity);
                        else mayShow(p, SdlCache.StorageAreas.Count > 0 ? SdlCache.StorageAreas[0].AreaID : -1, true, out quantity);

                        // When the terminal disables sales, stock items at zero or below are
                        // hidden. Otherwise they are listed in red further down.
                        if (quantity <= 0 && SdlCache.ActiveTerminal.DisableSales && p.IsStockItem)
                            continue;

                        searchedProductsListView.Groups.Add(new ListViewGroup(category.ProductTypeID.ToString(), category.Name));

                        // "Product", "Description", "Unit", "Rate", "Qty"
                        var vRate = "0.00";
                        // The rate column takes the first monthly rate value for this product.
                        // Rate type 1 reads the adult per-person array, any other type reads the
                        // unit array, both indexed by day of month minus one. On the 15th, for
                        // example, index 14 is read, and "pp" is appended for type 1.
                        if (mMonthRate != null)
                        {
                            if (mMonthRate.mRateVals != null)
                            {
                                foreach (var val in mMonthRate.mRateVals)
                                {
                                    if (val.mProductID == p.ProductID)
                                    {
                                        if (val.mRateType == 1) vRate = val.mAdultpp[DateTime.Now.Day - 1].ToString("0.00") + " pp"; 
                                        else vRate = val.mUnit[DateTime.Now.Day - 1].ToString("0.00");
                                        break;
                                    }
                                }
                            }
                        }

                        // The columns are name, description, unit, rate, quantity and barcode. The
                        // quantity at index 4 starts at "0" and is what the other handlers read
                        // and write.
                        var lvItem = new ListViewItem(new[] { p.Name, p.Description, SdlCache.GetProductMeasurementTypeString(p), vRate, "0", p.BarCode });
                        lvItem.Tag = p.ProductID;
                        // The group is keyed by the category ID string, and its Tag holds the
                        // entry's storage area ID. Later the quantity and Add handlers read the
                        // area from the Tag and the category from the group's Name.
                        lvItem.Group = searchedProductsListView.Groups[category.ProductTypeID.ToString()];
                        lvItem.Group.Tag = printer.StorageAreaID;
                        lvItem.Checked = false;
                        if (quantity <= 0 && !SdlCache.ActiveTerminal.DisableSales) lvItem.ForeColor = Color.Red;

                        searchedProductsListView.Items.Add(lvItem);
                    }
                }
            }

            searchedProductsListView.EndUpdate();
            // Add stays disabled until a row is checked.
            SearchPanelAddBtn.Enabled = false;
            if (!SearchPanel.Visible)
            {
                SearchPanel.BringToFront();
                SearchPanel.Show();
            }
        }

        private void SearchPanelCancelBtn_Click(object sender, EventArgs e)
        {
            // Clearing the text fires TextChanged, which also clears the results because the
            // length drops to zero. Resetting mSelectedSearchItem stops the quantity buttons from
            // acting on a row that is gone.
            textBoxBarCode.Text = string.Empty;
            SearchPanel.Visible = false;
            mSelectedSearchItem = default(SelectedSearchItem);
        }

        private void searchedProductsListView_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            searchedProductsListView.BeginUpdate();

            // Every row is repainted white. The focused row is checked, highlighted, and recorded
            // as the selected product, with its ID taken from the Tag as a string and its quantity
            // read from column 4.
            for (int idx = 0; idx < searchedProductsListView.Items.Count; idx++)
            {
                searchedProductsListView.Items[idx].BackColor = Color.White;
                if (searchedProductsListView.Items[idx].Focused)
                {
                    searchedProductsListView.Items[idx].Checked = true;
                    searchedProductsListView.Items[idx].BackColor = Color.LightBlue;
                    mSelectedSearchItem.ProductID = searchedProductsListView.Items[idx].Tag.ToString();
                    mSelectedSearchItem.Qty = Convert.ToInt32(searchedProductsListView.Items[idx].SubItems[4].Text);
                }
            }

            searchedProductsListView.EndUpdate();
        }

        private void searchedProductsListView_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            // Add is enabled while any row is checked. Checking a row sets its quantity to 1, and
            // unchecking resets it to 0.
            SearchPanelAddBtn.Enabled = (searchedProductsListView.CheckedItems.Count > 0);

            searchedProductsListView.BeginUpdate();
            e.Item.SubItems[4].Text = e.Item.Checked ? "1" : "0";
            searchedProductsListView.EndUpdate();
        }

        private void SearchQtyLessBtn_Click(object sender, EventArgs e)
        {
            changeSelectedSearchItemQty(false);
        }

        private void SearchQtyMoreBtn_Click(object sender, EventArgs e)
        {
            changeSelectedSearchItemQty(true);
        }

        private void changeSelectedSearchItemQty(bool pAdd)
        {
            searchedProductsListView.BeginUpdate();

            for (int idx = 0; idx < searchedProductsListView.Items.Count; idx++)
            {
                // The matching row is found by comparing Tag strings, and the change applies only
                // if that row is checked. The loop breaks after the first match.
                if (searchedProductsListView.Items[idx].Tag.ToString() == mSelectedSearchItem.ProductID)
                {
                    if (searchedProductsListView.Items[idx].Checked)
                    {
                        if (pAdd) mSelectedSearchItem.Qty++;
                        else mSelectedSearchItem.Qty--;

                        // The quantity never drops below 1. For example, 1 minus one gives 0,
                        // which is raised back to 1.
                        if (!(mSelectedSearchItem.Qty > 0)) mSelectedSearchItem.Qty = 1;

                        // Stock is re-read for the group's storage area, or for the first cached
                        // area. When the terminal shows stock, the row turns red if the stock is
                        // below the requested quantity and black otherwise.
                        decimal quantity = 0;
                        var sProd = SdlCache.GetProduct((int)searchedProductsListView.Items[idx].Tag);
                        var areaID = (int) searchedProductsListView.Items[idx].Group.Tag;

                        if (areaID > 0)
                            mayShow(sProd, areaID, SdlCache.ActiveTerminal.ShowStock, out quantity);
                        else mayShow(sProd, SdlCache.StorageAreas.Count > 0 ? SdlCache.StorageAreas[0].AreaID : -1, SdlCache.ActiveTerminal.ShowStock, out quantity);

                        if (SdlCache.ActiveTerminal.ShowStock)
                            searchedProductsListView.Items[idx].ForeColor = ((quantity < (decimal)mSelectedSearchItem.Qty ? Color.Red : Color.Black));

                        searchedProductsListView.Items[idx].SubItems[4].Text =
                            mSelectedSearchItem.Qty.ToString();
                        break;
                    }
                }
            }

            searchedProductsListView.EndUpdate();
        }

        private void SearchPanelAddBtn_Click(object sender, EventArgs e)
        {
            for (int idx = 0; idx < searchedProductsListView.Items.Count; idx++)
            {
                if(searchedProductsListView.Items[idx].Checked)
                {
                    // mProductCharged holds the current time while charging and is reset to
                    // DateTime.MinValue on every exit path.
                    mProductCharged = DateTime.Now;
                    int roomID;
                    // The tab is reloaded for each checked row. One room is used directly, and
                    // several rooms prompt for a choice. Picking none aborts the whole loop, but
                    // rows already charged stay charged.
                    var sTab = new BrameviaPosTab();
                    DBServer.LoadPosTab1(ref sTab, mSelectedPosTabID);
                    roomID = -1;
                    if(sTab.Rooms.Count == 1)
                    {
                        roomID = sTab.Rooms[0];
                    }
                    else if(sTab.Rooms.Count > 1)
                    {
                        SuhSellingOptions suh = new SuhSellingOptions(sTab.PosTabID, SuhSellingOptions.FormType.Rooms);
                        suh.ShowDialog(this);
                        if(!(suh.SelectedIDs.Count > 0))
                        {
                            mProductCharged = DateTime.MinValue;
                            return; 
                        }
                        roomID = suh.SelectedIDs[0];
                    }

                    // A row whose group has no storage-area Tag stops the loop.
                    if (searchedProductsListView.Items[idx].Group.Tag == null)
                    {
                        mProductCharged = DateTime.MinValue;
                        return;
                    }
                    
                    var product = SdlCache.GetProduct((int) searchedProductsListView.Items[idx].Tag);
                    // Scale products take the weighing path, and the quantity column is ignored
                    // for them.
                    if (IsScaleProduct(product))
                        chargeScaleProduct(product);
                    else
                    {
                        // The group's Name is the category ID, because groups are created with
                        // that key.
                        var catid = Convert.ToInt32(searchedProductsListView.Items[idx].Group.Name);
                        var areaid = (int?)searchedProductsListView.Items[idx].Group.Tag;

                        //No area specified..choose the first store..if available
                        if (!((int)areaid > 0))
                        {
                            chargeProduct(Convert.ToInt32(searchedProductsListView.Items[idx].Tag),
                                (SdlCache.StorageAreas.Count > 0 ? SdlCache.StorageAreas[0].AreaID : -1), 
                                roomID, Convert.ToInt32(searchedProductsListView.Items[idx].SubItems[4].Text), 
                                -1, -1, catid, canBeChargedAsDouble((int)searchedProductsListView.Items[idx].Tag),
                                -1);
                        }
                        else
                        {
                            chargeProduct(Convert.ToInt32(searchedProductsListView.Items[idx].Tag),
                                (int)areaid, roomID, Convert.ToInt32(searchedProductsListView.Items[idx].SubItems[4].Text), 
                                -1, -1, catid, canBeChargedAsDouble((int)searchedProductsListView.Items[idx].Tag),
                                -1);
                        }
                        
                    }
                }
            }

            mProductCharged = DateTime.MinValue;
            // Clicking Cancel clears the search text, hides the panel and resets the selected
            // item.
            SearchPanelCancelBtn.PerformClick();
        }

        private bool IsProductLevyActivated()
        {
            // Returns true when any levy is active and is not limited to accommodation.
            return SdlCache.Levies.Any(L => L.mIsActive && !L.mAccomOnly);
        }
        
        //Scales
        private bool IsScaleProduct(BrameviaProduct pProduct)
        {
            // A product counts as a scale product only when its scale ID is at least the default
            // scale product ID, the terminal names a scale port, and the system lists that serial
            // port.
            return (pProduct.ScaleProductID >= SdlCache.DefaultScaleProductID
                    && !string.IsNullOrEmpty(SdlCache.ActiveTerminal.ScalePort)
                    && SerialPort.GetPortNames().Any(x => x == SdlCache.ActiveTerminal.ScalePort));
        }

        private void chargeScaleProduct(BrameviaProduct pProduct)
        {
            // The weighing dialog gets a new SerialPort on the terminal's scale port. The using
            // block disposes that port once the dialog closes.
            var amountTendered = new SuhAmountTendered("Weigh Scale",
                SuhAmountTendered.FormType.ScaleAmount, pProduct.ScaleProductPrice, false) {mSerialPort = new SerialPort(SdlCache.ActiveTerminal.ScalePort)};

            decimal scaleData = 0.00m;
            using (var s = amountTendered.mSerialPort)
            {
                amountTendered.startListening();
                amountTendered.ShowDialog();
                scaleData = amountTendered.Amount;
            }

            // A positive weight becomes a barcode. The weight is formatted to three decimals, the
            // dot is removed, and the result is left-padded with zeros to 7 digits: 1.25 becomes
            // "1.250", then "1250", then "0001250". The venue scale prefix and the product's scale
            // ID go in front.
            if (scaleData > 0)
            {
                var strNetWeight = scaleData.ToString("0.000");
                strNetWeight = strNetWeight.Replace(".", string.Empty);
                while (strNetWeight.Length < 7)
                    strNetWeight = "0" + strNetWeight;
                var barCode = mActiveVenue.ScaleEANCode.ToString() + pProduct.ScaleProductID.ToString() + strNetWeight;
                chargeProduct(pProduct, scaleData, barCode);
            }
        }

        private void doTerminalSettings()
        {
            // The cheque button's Tag defaults to -1. It takes the payment type matching the
            // terminal's replacement ID, and that type's name, when one exists.
            buttonCheque.Tag = -1;

            if (SdlCache.Payments != null && SdlCache.Payments.Count > 0 && SdlCache.ActiveTerminal.ChequeRaplacementID > 0)
            {
                foreach (var p in SdlCache.Payments)
                {
                    if (p.PaymentTypeID == SdlCache.ActiveTerminal.ChequeRaplacementID)
                    {
                        buttonCheque.Tag = p.PaymentTypeID;
                        buttonCheque.Text = p.Name;
                        break;
                    }
                }
            }

            if ((int)buttonCheque.Tag == -1)
                buttonCheque.Text = "Cheque Payment";

            // Room buttons are shown only when the reservation system is included, and the
            // delivery button only when it is excluded.
            buttonNewInHouseTables.Visible = buttonCloseRoom.Visible = !SdlCache.ActiveTerminal.ExcludeResSystem;
            buttonDelivery.Visible = SdlCache.ActiveTerminal.ExcludeResSystem;

            if (mShowDeletedTables)
            {
                buttonNewInHouseTables.SendToBack();
                buttonCloseRoom.SendToBack();
            }
            if (SdlCache.ActiveTerminal.ExcludeResSystem)
            {
                buttonCloseTable.Width = 288;
            }
            else
            {
                buttonDelivery.SendToBack();
            }

            //Adjust the top buttons
            if (SdlCache.ActiveTerminal.PosTheme == 2) //Shortcuts layout
            {
                if (mPosSelectableTypes > 2)
                {
                    buttonCashHome.Size = new Size(289, buttonCashHome.Size.Height);
                    buttonCashHome.Text = "Payment";
                    buttonCreditCardHome.Visible = false;
                }
            }
            else //Default layout
            {
                if (mPosSelectableTypes > 2)
                {
                    buttonCashHome.Size = new Size(285, buttonCashHome.Size.Height);
                    buttonCashHome.Text = "Payment";
                    buttonCreditCardHome.Visible = false;
                }
            }

            // The listeners start only when the venue merchant ID and terminal site ID are
            // positive and the venue token and key are non-empty GUIDs.
            if (mActiveVenue.DaldefenMerchantID > 0 && SdlCache.ActiveTerminal.DaldefenSiteID > 0 
                && !SdlCache.GuidIsNullOrEmpty(mActiveVenue.DaldefenToken) && !SdlCache.GuidIsNullOrEmpty(mActiveVenue.DaldefenKey))
                DBServer.StartDaldefenListeners(SdlCache.ActiveTerminal.DaldefenSiteID);
        }

        private void PayoutButton_Click(object sender, EventArgs e)
        {
            // Users with neither payout right get nothing from this button.
            if (!SuhPayOut.MayMakePayOut && !SuhPayOut.MayReversePayOut)
                return;

            if (mSelectedPosTabID > 0)
            {
                // Tabs with a zero or positive balance are refused. A negative balance goes to
                // doAutoCreatePayoutForTable, which returns true for any negative balance, so a
                // selected tab never reaches the selector below.
                decimal tabBal = GetTabBalanceFromDatabase(mSelectedPosTabID);
                if (tabBal >= 0)
                {
                    ErrorAlertBox noMoreBalance = new ErrorAlertBox("Payouts may not be made on tables with a positive balance.", "Semper", "OK", ErrorAlertBox.Type.Information, HorizontalAlignment.Left);
                    noMoreBalance.ShowDialog();
                    return;
                }

                if (doAutoCreatePayoutForTable(tabBal))
                    return;
            }

            var exFunctions = new List<int>();
            // The Make Payout option is left out when the user may only reverse payouts.
            if(!SuhPayOut.MayMakePayOut) exFunctions.Add((int)POS_Functions.MakePayout);

            var selector = new SuhSelectionForm("Make Payout", "Display Payouts", string.Empty, true, exFunctions);
            selector.ShowDialog(this);
            switch (selector.ButtonTag)
            {
                case (int)POS_Functions.MakePayout:
                    SuhPayOut suh = new SuhPayOut(SuhPayOut.FormType.MakePayOut);
                    suh.ShowDialog();
                    // The cash drawer opens only when the payout form asks for it.
                    if (suh.OpenDrawer) openCashDrawer(true);
                    break;
                case (int)POS_Functions.DisplayPayouts:
                    SuhPayOut tempSuh = new SuhPayOut(SuhPayOut.FormType.DisplayPayOuts);
                    tempSuh.ShowDialog();
                    break;
            }
        }

        private bool doAutoCreatePayoutForTable(decimal pBalance)
        {
            bool returnResult = false;

            if (mSelectedPosTabID > 0)
            {
                decimal l_amouttocharge = pBalance;

                // A negative balance becomes the payout amount: -35.50 becomes 35.50, shown with
                // the currency symbol. The method reports true as soon as the prompt is shown,
                // even if the user cancels.
                if (l_amouttocharge < 0)
                {
                    l_amouttocharge = Math.Abs(l_amouttocharge);

                    string sMesg = "A payout amount of " + SdlCache.ActiveVenueCurrencySymbol + l_amouttocharge.ToString("0.00") + " will be added to this table";
                    PosMessageBox amtExceededMesg = new PosMessageBox(sMesg, "Semper", "Continue", "Cancel", HorizontalAlignment.Left);
                    amtExceededMesg.ShowDialog();
                    returnResult = true;
                    if (amtExceededMesg.DialogResult == DialogResult.Yes)
                    {
                        BrameviaTransaction tran = new BrameviaTransaction();
                        // A saved payout opens the drawer and reloads the tab. If the tab is still
                        // open and allTransProcessed allows it, the user is offered to close it. A
                        // successful close creates the invoice and logs the activity.
                        if (SuhPayOut.SavePayout(mSelectedPosTabID, l_amouttocharge, "System - Zero table balance", ref tran))
                        {
                            openCashDrawer(true);
                            var pTab = new BrameviaPosTab();
                            DBServer.LoadPosTab1(ref pTab, mSelectedPosTabID);
                            if (!pTab.Closed && allTransProcessed(pTab))
                            {
                                //manual closing
                                sMesg = "The balance is now zero for this table. Must it be closed ?";
                                amtExceededMesg = new PosMessageBox(sMesg, "Semper", "Yes", "No", HorizontalAlignment.Left);
                                amtExceededMesg.ShowDialog();
                                if (amtExceededMesg.DialogResult == DialogResult.Yes)
                                {
                                    if (CloseTable(ref pTab))
                                    {
                                        createInvoice(pTab);
                                        addActivity("Closed", pTab.PosTabID);
                                    }
                                }
                            }
                            // The tab list is refreshed after every saved payout, whether or not
                            // the table was closed.
                            loadTabs();
                        }
                    }
                }
            }

            return returnResult;
        }

        private int getPosTabUserID()
        {
            // Returns the owner of the selected tab from SdPosTabs. It falls back to the active
            // user when no tab is selected, no row is found, or the stored ID is zero or less.
            var userID = -1;
            if(mSelectedPosTabID > 0)
            {
                var dtUserID = SdlDB.GetDataSetTable(DBServer.GetDataSet1("SELECT UserID FROM SdPosTabs (NOLOCK) WHERE PosTabID=" + mSelectedPosTabID.ToString()));
                if(dtUserID.Rows.Count > 0)
                    userID = SdlDB.SQLGetId(dtUserID.Rows[0].ItemArray[0]);
            }
            return userID > 0 ? userID : SdlCache.ActiveUserID;
        }

        //There may be transactions done by the table collector on another terminal on a table. 
        //These transactions should not suddenly appear on our terminal as they have not been 
        //processed on our terminal. Hence the need for to check.
        private int setChargedByUserID(ref BrameviaTransaction refTran, bool pIsCancelling=false)
        {
            // Forwards to SetChargedByUserID with the current tab ID, passing the cancelling flag
            // through unchanged.
            return SetChargedByUserID(ref refTran, mSelectedPosTabID, pIsCancelling);
        }
    }
}
