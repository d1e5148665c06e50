/*
 * Applies POS rate rules to the selected table, posts a table's transactions to a reservation or a
 * debtor account, and provides lookups the POS form uses for transactions, terminals and table
 * names. chargePosRateRules asks the server for the rules that are valid now. It charges the rules
 * with POSRateRuleID 2 and 4 locally through chargeProduct or voids them through voidSpecial, and
 * sends any other rules to the server in one ChargePosRateRules call. addTransferTran and
 * postTransDirectly move the tab's transactions and then close the table through CloseTable. Both
 * reload the tab first and stop when a reservation is tentative. Most steps read or set form state
 * such as mSelectedPosTabID, mResID, mAutoPost and mChargedAsDouble.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Structs;
using Structs = JalvaVel.LordaliaWCF.Structs;
using SharedUtils;
using SulUtils;

#endregion

namespace MiraLor
{
    public partial class MiraLorForm
    {
        /// <summary>
        /// Runs only when the cache holds rate rules. With pAutoCharge false the user picks which
        /// valid rules to apply; with it true every valid rule is applied and summarised in a
        /// message. pUpdateStock is passed on to voidSpecial only.
        /// </summary>
        private void chargePosRateRules(bool pAutoCharge = false, bool pUpdateStock = false) {

            if (SdlCache.PosRateRules != null && SdlCache.PosRateRules.Count > 0)
            {
                // The request carries the categories and subcategories charged so far, the active
                // terminal and user, and mProductCharged as the effective date, so the server can
                // decide which rules currently apply.
                PosRateRulesStruct pRateRulesStruct = new PosRateRulesStruct();
                pRateRulesStruct.PosRateRules     = SdlCache.PosRateRules;
                pRateRulesStruct.PosTabID         = mSelectedPosTabID;
                pRateRulesStruct.CategoryIDs      = mChargedCategoryIDs;
                pRateRulesStruct.SubCategoryIDs   = mChargedSubCategoryIDs;
                pRateRulesStruct.POSTerminalID    = SdlCache.ActiveTerminal.TerminalNo;
                pRateRulesStruct.ActiveUserID     = SdlCache.ActiveUserID;
                pRateRulesStruct.DateEffective    = mProductCharged;

                mPOSRateRules = JalvaVel.SdlDB.DBServer.GetValidPosRateRules(pRateRulesStruct);

                // Rules of the Rate kind are removed before anything else, so they are never
                // offered to the user, charged locally or sent back to the server.
                if (mPOSRateRules != null && mPOSRateRules.Count > 0) mPOSRateRules.RemoveAll(new Predicate<SdlPOSRateRules>(R => R.POSRateRuleID == (int)POSRateRuleList.Rate));
                if (mPOSRateRules != null && mPOSRateRules.Count > 0) {
                    string pText = String.Empty;
                    int ruleCount = mPOSRateRules.Count;
                    if (!pAutoCharge) {
                        // The dialog's POSRateRules replaces the whole list, so rules the user
                        // leaves out are not charged. An empty or null result ends the run at the
                        // next check.
                        SelectRateRuleForm selectF = new SelectRateRuleForm(mPOSRateRules);
                        selectF.ShowDialog(this);
                        mPOSRateRules = selectF.POSRateRules;
                    }

                    if (mPOSRateRules != null && mPOSRateRules.Count > 0) {
                        JalvaVel.LordaliaWCF.BrameviaPosTab posTab = new JalvaVel.LordaliaWCF.BrameviaPosTab();
                        JalvaVel.SdlDB.DBServer.LoadPosTab1(ref posTab, mSelectedPosTabID);

                        // The room or reservation to charge comes from mResID when it is positive.
                        // Otherwise it is the tab's only room, or the user chooses when the tab
                        // has several rooms. A tab with no rooms keeps the non-positive mResID.
                        int roomAllocation = mResID;
                        int accountID = posTab.AccountID;

                        if (!(mResID > 0)) {
                            if (posTab.Rooms.Count == 1) {
                                roomAllocation = posTab.Rooms[0];
                            }
                            else if (posTab.Rooms.Count > 1) {
                                SuhSellingOptions roomSelectF = new SuhSellingOptions(posTab.PosTabID, SuhSellingOptions.FormType.Rooms, -1, -1, null);
                                roomSelectF.ShowDialog(this);
                                // Cancelling the room choice ends the method here, which also
                                // skips clearing mChargedCategoryIDs at the end.
                                if (!(roomSelectF.SelectedIDs.Count > 0)) return;
                                roomAllocation = roomSelectF.SelectedIDs[0];
                            }
                        }

                        // Entries for the active terminal; the first one's category-to-storage
                        // mapping picks the storage area for rules with POSRateRuleID 4.
                        List<JalvaVel.LordaliaWCF.BrameviaTerminal> resTerm = SdlCache.Terminals.Where(T => T.TermNo == SdlCache.ActiveTerminal.TerminalNo).ToList();

                        // Rules with POSRateRuleID 2 charge a product per block of charged
                        // products. They are taken out of mPOSRateRules so that the server call at
                        // the end does not charge them again.
                        List<SdlPOSRateRules> dummyRateRules = mPOSRateRules.Where(R => R.POSRateRuleID == 2).ToList();
                        if (dummyRateRules != null && dummyRateRules.Count > 0) {
                            mPOSRateRules.RemoveAll(new Predicate<SdlPOSRateRules>(R => R.POSRateRuleID == 2));
                            for (int i = 0; i < dummyRateRules.Count; i++) {
                                PosRulesTabDetails RateRulesTabDetails = JalvaVel.SdlDB.DBServer.GetPosRulesTabDetails(dummyRateRules[i], mSelectedPosTabID, mProductCharged);
                                // A negative free-product count is treated as zero so the
                                // subtraction below cannot raise the number to charge.
                                if (RateRulesTabDetails.CountFreeProducts < 0) RateRulesTabDetails.CountFreeProducts = 0;

                                int dummiesToCharge = Convert.ToInt32(dummyRateRules[i].ReplaceValue2);
                                int wChargedProdToEvaluate = Convert.ToInt32(dummyRateRules[i].ReplaceValue1);
                                // Integer division counts complete blocks. For example,
                                // ReplaceValue1 = 4, ReplaceValue2 = 1 and 9 charged products give
                                // 1 * (9 / 4) = 2 products due. With 1 already on the tab, 1 more
                                // is charged.
                                int iDummiesShouldBeCharged = dummiesToCharge * (RateRulesTabDetails.CountChargedProducts / wChargedProdToEvaluate);

                                // When the tab already holds as many or more of these products
                                // than are due, the rule goes to voidSpecial with the due count
                                // instead of being charged.
                                if ((iDummiesShouldBeCharged - RateRulesTabDetails.CountFreeProducts) > 0) {
                                    pText += "\n\n" + dummyRateRules[i].Description;

                                    int wCountToCharge = iDummiesShouldBeCharged - RateRulesTabDetails.CountFreeProducts;
                                    JalvaVel.LordaliaWCF.BrameviaProductType pType = JalvaVel.SdlCache.GetProductType(dummyRateRules[i].ProductTypeID);
                                    if (pType != null) {
                                        // The storage area is the product type's first area, else
                                        // the first area in the cache, else -1. A rule whose
                                        // product type is not in the cache is skipped.
                                        int storageArea = (pType.StorageAreas.Count > 0) ? pType.StorageAreas[0] :
                                                          (JalvaVel.SdlCache.StorageAreas.Count > 0) ? JalvaVel.SdlCache.StorageAreas[0].AreaID : -1;

                                        if (productHasModifiersLinked(dummyRateRules[i].ProductID)) {
                                            // When modifiers are linked, units are charged one
                                            // call at a time. A double is allowed only when the
                                            // rule charges more than one per block and at least
                                            // two units remain. For example, with 0 free and 3
                                            // due, j = 0 charges a double and jumps to 2, then j =
                                            // 2 charges a single.
                                            for (int j = RateRulesTabDetails.CountFreeProducts; j < iDummiesShouldBeCharged; j++) {
                                                // The flag is cleared before each call, so after the
                                                // call it shows only whether that call charged a
                                                // double.
                                                mChargedAsDouble = false;
                                                chargeProduct(dummyRateRules[i].ProductID, 1, 0, storageArea, roomAllocation, -1, -1, dummyRateRules[i].ProductTypeID, -1, "", ((dummiesToCharge > 1 && (iDummiesShouldBeCharged - j) > 1) && canBeChargedAsDouble(dummyRateRules[i].ProductID)), 2, dummyRateRules[i].ActiveRuleID);
                                                if (mChargedAsDouble) j++;
                                            }
                                        }
                                        else {
                                            // Without modifiers, the whole outstanding quantity is
                                            // passed in one call. The loop repeats only while
                                            // chargeProduct reports a double.
                                            int qtyToCharge = (iDummiesShouldBeCharged - RateRulesTabDetails.CountFreeProducts);

                                            while (qtyToCharge > 0) {
                                                mChargedAsDouble = false;
                                                chargeProduct(dummyRateRules[i].ProductID, qtyToCharge, 0, storageArea, roomAllocation, -1, -1, dummyRateRules[i].ProductTypeID, -1, "", ((dummiesToCharge > 1 && qtyToCharge > 1) && canBeChargedAsDouble(dummyRateRules[i].ProductID)), 2, dummyRateRules[i].ActiveRuleID);

                                                if(mChargedAsDouble)
                                                {
                                                    // After a double, the even part of the quantity is
                                                    // taken as charged and the odd remainder stays. For
                                                    // example, 5 gives 5 / 2 = 2, doubled to 4, leaving
                                                    // 1 for the next pass. With 1 left no double is
                                                    // allowed, so the loop then ends.
                                                    int qtyPosDoublesCharged = (qtyToCharge / 2);
                                                    qtyPosDoublesCharged *= 2;
                                                    qtyToCharge -= qtyPosDoublesCharged;
                                                }
                                                else
                                                {
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                                else {
                                    voidSpecial(dummyRateRules[i], RateRulesTabDetails, iDummiesShouldBeCharged, pUpdateStock);
                                }
                            }
                        }

                        // Rules with POSRateRuleID 4 are handled the same way: removed from the
                        // server list, then charged or voided here.
                        dummyRateRules = mPOSRateRules.Where(R => R.POSRateRuleID == 4).ToList();

                        if (dummyRateRules != null && dummyRateRules.Count > 0) {
                            mPOSRateRules.RemoveAll(new Predicate<SdlPOSRateRules>(R => R.POSRateRuleID == 4));
                            for (int i = 0; i < dummyRateRules.Count; i++) {
                                PosRulesTabDetails RateRulesTabDetails = JalvaVel.SdlDB.DBServer.GetPosRulesTabDetails(dummyRateRules[i], mSelectedPosTabID, mProductCharged);
                                int wStorageArea = -1;

                                // Such a rule applies at most once. It is due when the tab amount
                                // reaches ReplaceValue3 and charged only if no matching discount
                                // is already on the tab. For example, an amount of 500 against a
                                // threshold of 400 with no discount applied charges one product.
                                int appliesAmnt = ((RateRulesTabDetails.Amount >= dummyRateRules[i].ReplaceValue3) ? 1 : 0);

                                if (appliesAmnt > RateRulesTabDetails.DiscountsApplied.Count) {
                                    pText += "\n\n" + dummyRateRules[i].Description;
                                    if (resTerm != null && resTerm.Count > 0) {
                                        // The terminal mapping is searched by comparing the
                                        // category ID with the rule's ProductTypeID.
                                        List<JalvaVel.LordaliaWCF.Structs.CategoryStoragePrinter> filteredRrules = resTerm[0].CategoryStoragePrinterList.Where(C => C.CategoryID == dummyRateRules[i].ProductTypeID).ToList();
                                        if (filteredRrules != null && filteredRrules.Count > 0) {
                                            wStorageArea = filteredRrules[0].StorageAreaID;
                                        }
                                    }
                                    // Without a terminal mapping, the storage area falls back to
                                    // the product type's first area, then to the first cached
                                    // area. A product type missing from the cache skips this rule.
                                    if (wStorageArea <= 0) {
                                        JalvaVel.LordaliaWCF.BrameviaProductType pType = JalvaVel.SdlCache.GetProductType(dummyRateRules[i].ProductTypeID);
                                        if (pType == null) continue;
                                        wStorageArea = (pType.StorageAreas.Count > 0) ? pType.StorageAreas[0] :
                                                        (JalvaVel.SdlCache.StorageAreas.Count > 0) ? JalvaVel.SdlCache.StorageAreas[0].AreaID : -1;
                                    }

                                    for (int j = RateRulesTabDetails.DiscountsApplied.Count; j < appliesAmnt; j++) chargeProduct(dummyRateRules[i].ProductID, 1, 0, wStorageArea, roomAllocation, -1, -1, dummyRateRules[i].ProductTypeID, -1, "", canBeChargedAsDouble(dummyRateRules[i].ProductID), 4, dummyRateRules[i].ActiveRuleID);
                                }
                                else {
                                    // When the amount is below the threshold or the discount
                                    // already exists, voidSpecial receives the due count, which
                                    // here is 0 or 1.
                                    voidSpecial(dummyRateRules[i], RateRulesTabDetails, appliesAmnt, pUpdateStock);
                                }
                            }
                        }

                        // The summary is shown only in auto-charge mode. It lists the locally
                        // charged rules with POSRateRuleID 2 and 4, plus every rule still waiting
                        // for the server.
                        if (pAutoCharge) {
                            if (mPOSRateRules != null && mPOSRateRules.Count > 0) {
                                for (int i = 0; i < mPOSRateRules.Count; i++) pText += "\n\n" + mPOSRateRules[i].Description;
                            }
                            if (!string.IsNullOrEmpty(pText)) {
                                PosMessageBox aMessageBox = new PosMessageBox("The following rules will be applied to the table" + pText, "Pos Rate Rules", "OK", "", HorizontalAlignment.Center);
                                aMessageBox.ShowDialog(this);
                            }
                        }

                        // Only the rules still in the list reach the server, after the removals
                        // for POSRateRuleID 2 and 4.
                        if (mPOSRateRules != null && mPOSRateRules.Count > 0) {
                            PosRateRulesStruct pPosRateRules = new PosRateRulesStruct();
                            pPosRateRules.ReservationID     = roomAllocation;
                            pPosRateRules.AccountID         = accountID;
                            pPosRateRules.PosTabID          = mSelectedPosTabID;
                            pPosRateRules.POSTerminalID     = SdlCache.ActiveTerminal.TerminalNo;
                            pPosRateRules.ActiveUserID      = SdlCache.ActiveUserID;
                            // The charge counts as a cash sale only when neither a
                            // room/reservation nor an account is known, both being zero or
                            // negative.
                            pPosRateRules.IsCashSale        = ((roomAllocation <= 0) && (accountID <= 0));
                            pPosRateRules.DateEffective     = mProductCharged;
                            pPosRateRules.PosRateRules      = mPOSRateRules;

                            JalvaVel.SdlDB.DBServer.ChargePosRateRules(pPosRateRules);
                        }
                    }
                }
            }

            // Cleared so the next run starts without the categories collected for this one.
            mChargedCategoryIDs    = null;
        }

        /// <summary>
        /// True only when the set has a first table holding at least one row. Each level is checked
        /// in turn, so null at any level gives false.
        /// </summary>
        private bool validateDataSet(DataSet dataSet) {
            if (dataSet != null) {
                if (dataSet.Tables != null) {
                    if (dataSet.Tables.Count > 0) {
                        if (dataSet.Tables[0] != null) {
                            if (dataSet.Tables[0].Rows != null) {
                                if (dataSet.Tables[0].Rows.Count > 0) {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Reads the IsPOSDouble flag of one transaction. If no row is found the result is false.
        /// </summary>
        private bool isPOSDouble(int pTranID) {
            bool result = false;

            string sqlStatement = @"SELECT IsPOSDouble FROM SdTransactions (NOLOCK) WHERE TransactionID=" + pTranID.ToString();
            DataTable resultTable = SdlDB.GetDataSetTable(JalvaVel.SdlDB.DBServer.GetDataSet1(sqlStatement));
            if (resultTable.Rows.Count > 0) result = SdlDB.SQLGetBoolean(resultTable.Rows[0].ItemArray[0]);

            return result;
        }

        /// <summary>
        /// Changes a transaction's payment type and logs the old and new descriptions. The
        /// transaction's Comments field holds the payment type description, so the old value is
        /// read from it before it is overwritten.
        /// </summary>
        private void editTranPayment(int pTransactionID, int pPaymentTypeID) {
            JalvaVel.LordaliaWCF.BrameviaTransaction tran = new JalvaVel.LordaliaWCF.BrameviaTransaction();
            JalvaVel.SdlDB.DBServer.LoadTransaction1(ref tran, pTransactionID);
            string oldPayType = tran.Comments;
            tran.Comments = SdlCache.GetPaymentTypeDescription(pPaymentTypeID); ;
            string activity = "User changed payment type from " + oldPayType + " to " + tran.Comments;
            tran.PaymentTypeID = pPaymentTypeID;
            // The update call sends the payment type ID together with the transaction ID and
            // original reservation ID. The list is then reloaded to show the change.
            SdlDB.DBServer.UpdateID(JalvaVel.LordaliaWCF.BrameviaTransaction.UpdateType.PaymentTypeID, tran.TransactionID, tran.PaymentTypeID, tran.OriginalReservationID);
            addActivity(activity, tran.PosTabID > 0 ? tran.PosTabID : -1);
            loadTransactions(false);
        }

        /// <summary>
        /// Builds a debtor invoice for the tab. The buyer details and a comment of tab name and
        /// opening terminal name are copied from the tab. The tab's transactions are attached, and
        /// the invoice is then saved under the active user.
        /// </summary>
        public void createDebtorInvoice(int PosTabID, int accountID) {
            JalvaVel.LordaliaWCF.BrameviaInvoice invoice = SdlDB.DBServer.LoadInvoice();
            JalvaVel.LordaliaWCF.BrameviaPosTab posTab = new JalvaVel.LordaliaWCF.BrameviaPosTab();
            SdlDB.DBServer.LoadPosTab1(ref posTab, PosTabID);

            string _terminalName = getPosTerminalName(posTab.OpenTerminalID);
            invoice.Comments = invoice.Comments = "Sale : " + posTab.Name + " - " + _terminalName;
            invoice.AccountID = accountID;
            invoice.BuyerAddress = posTab.BuyerAddress;
            invoice.BuyerLPONumber = posTab.BuyerLPONumber;
            invoice.BuyerRegName = posTab.BuyerRegName;
            invoice.BuyerTaxAccName = posTab.BuyerTaxAccName;
            invoice.BuyerTPIN = posTab.BuyerTPIN;

            List<int> transIDs = new List<int>();
            List<tranTag> pTrans = getTranIDs(posTab.PosTabID, true);

            string Proc_Warnings = null;
            foreach (tranTag dataRow in pTrans) {
                // Only positive transaction IDs from getTranIDs are attached, and
                // AddInvoiceTransactions is called only when at least one exists.
                if (dataRow.TranID > 0) transIDs.Add(dataRow.TranID);
            }
            if (transIDs.Count > 0) SdlDB.DBServer.AddInvoiceTransactions(ref invoice, transIDs);
            if (useLocalESDDevice()){

                // The invoice is marked as ESD-printed whenever a local ESD device is in use.
                invoice.ESDPrinted = true;
        }
            SdlDB.DBServer.SaveInvoice(ref invoice, out Proc_Warnings, JalvaVel.SdlCache.ActiveUserID);
        }



        /// <summary>
        /// Returns an empty string for a null or empty terminal number. If several rows match, the
        /// last one with a non-empty name wins.
        /// </summary>
        private string getPosTerminalName(string pPOSTerminalID) {
            if (string.IsNullOrEmpty(pPOSTerminalID)) return "";

            const string SQL_STRING = @"SELECT TerminalName FROM SdPosTerminals WHERE TerminalNo=";

            string terminalName = "";
            try {
                string sqlStatement = SQL_STRING + SdlDB.SQLString(pPOSTerminalID, true);
                DataTable resultTable = SdlDB.GetDataSetTable(JalvaVel.SdlDB.DBServer.GetDataSet1(sqlStatement));


                foreach (DataRow dataRow in resultTable.Rows) {
                    if (!string.IsNullOrEmpty(SdlDB.SQLGetString(dataRow[0]))) {
                        terminalName = SdlDB.SQLGetString(dataRow[0]);
                    }
                }

            }
            catch (Exception e1) {
                // Any failure is raised again as a new exception with the same message and the
                // original as inner exception.
                throw new Exception(e1.Message, e1);
            }

            return terminalName;
        }

        /// <summary>
        /// Opens the product swop screen for a saved tab. Afterwards it sets whether the following
        /// close should post automatically.
        /// </summary>
        public void showSwopReservationProducts(JalvaVel.LordaliaWCF.BrameviaPosTab pPosTab, int pResID = -1) {
            if (pPosTab != null && pPosTab.PosTabID > 0) {
                ReservationDetails reservationDetails=new ReservationDetails {
                    AccountID = pPosTab.AccountID,
                    ContactID = pPosTab.ContactID,
                    ReservationID = (pResID>0?pResID:pPosTab.Rooms.FirstOrDefault()),
                    RoomName = getTableRoomName(pPosTab.Rooms.FirstOrDefault())
                };

                List<JalvaVel.LordaliaWCF.BrameviaTransaction> pTrx = getTransactions(false);


                var productSwopScreen = new ProductSwopScreen(reservationDetails,pTrx);
                productSwopScreen.ShowDialog();


                // Auto-posting is switched on only when the tab has transactions, a reservation is
                // known and the swop screen reports it was not closed. Every other outcome turns
                // it off and suppresses the close popup.
                if (!SdlCache.ListIsNullOrEmpty(pTrx) && reservationDetails.ReservationID > 0 && productSwopScreen.IsClosed == false)
                {
                    // sets automatice posting after the product swop completeion
                    mAutoPost = true;
                }
                else
                {
                    mAutoPost = false;
                    mDontShowClosePopup = true;
                }
            }
        }

        /// <summary>
        /// Moves the tab's transactions to a reservation, a conference or a debtor account, then
        /// closes the table. A non-positive tab ID, or a tag with neither reservation nor account,
        /// does nothing.
        /// </summary>
        private void addTransferTran(int pPosTabID, SuhPostForm.ReserTagInfo pReserTag, bool isCloseToReservation = false) {
            if (pPosTabID <= 0) return;
            if (pReserTag.ResID <= 0 && pReserTag.AccountID <= 0) return;
            // If the tab is already closed, the form goes back instead of transferring.
            if (getPosTabClosed(false)) back(false);
            else {
                string transferMsg;
                if (pReserTag.ResID > 0)
                {
                    if (pReserTag.IsConference)
                    {
                        transferMsg = "Post to conference ?";
                        transferMsg += "\nName : " + pReserTag.Name;
                        transferMsg += "\nFolio : " + pReserTag.ResID;
                    }
                    else
                    {
                        transferMsg = "Post to reservation ?";
                        transferMsg += "\nName : " + pReserTag.Name;
                        transferMsg += "\nRoom : " + pReserTag.Room;
                        transferMsg += "\nFolio : " + pReserTag.ResID;
                    }
                }
                else {
                    transferMsg = "Post to account ?";
                    transferMsg += "\nName : " + pReserTag.Name.Trim();
                    transferMsg += "\nNumber : " + JalvaVel.SdlDB.DBServer.GetAccountNumber(pReserTag.AccountID).Trim();
                }

                // The user is asked to confirm only on a normal post without auto-posting. When
                // closing to a reservation, the confirmation is skipped but a tentative
                // reservation stops the post. An auto-post that is not a close to reservation
                // skips both.
                if ((!isCloseToReservation) && !mAutoPost)
                {
                    PosMessageBox aMessageBox = new PosMessageBox(transferMsg, "Tillora", "Yes", "No");
                    aMessageBox.ShowDialog();
                    if (aMessageBox.DialogResult != DialogResult.Yes) return;
                }
                else if(isCloseToReservation && pReserTag.ResID > 0) { 
                    if(isResTentative(pReserTag.ResID))
                    {
                        return;
                    }
                }

                JalvaVel.LordaliaWCF.BrameviaPosTab posTab = new JalvaVel.LordaliaWCF.BrameviaPosTab();
                // The tab is reloaded and checked again, so nothing is transferred from a tab that
                // is closed by now. In that case the tab list is refreshed and mAlreadyClosed is
                // set.
                JalvaVel.SdlDB.DBServer.LoadPosTab1(ref posTab, pPosTabID);
                if (posTab.Closed)
                {
                    ErrorAlertBox pMsg = new ErrorAlertBox("Table has already been closed", "Tillora", "OK", ErrorAlertBox.Type.Information);
                    pMsg.ShowDialog();
                    mAlreadyClosed = true;
                    this.loadTabs();
                }
                else
                {
                    List<tranTag> pTrans = getTranIDs(pPosTabID, true);
                    List<int> transIDs = new List<int>();

                    foreach (tranTag dataRow in pTrans)
                    {
                        if (dataRow.TranID > 0)
                        {
                            // When posting to a reservation, transactions already linked to one
                            // are left out. Account posts take every positive transaction.
                            if (pReserTag.ResID > 0 && dataRow.AlreadyLinkResID > 0)
                            {
                                continue;
                            }
                            transIDs.Add(dataRow.TranID);
                        }
                    }

                    string Loc = string.Empty;
                    if (pReserTag.ResID > 0)
                    {
                        Loc = pReserTag.IsConference ? "Conf" : "Acc";
                    }
                    else
                    {
                        // For account posts the location is Conf only when the user may post
                        // debtors to conference but not to reservations. Otherwise it is Acc.
                        Loc = (JalvaVel.SdlDB.DBServer.MayExecuteApp((int)SdlGlobal.uRights.CM_C_PostDebtorsToConferece) && !JalvaVel.SdlDB.DBServer.MayExecuteApp((int)SdlGlobal.uRights.CM_C_PostDebtorsToReservation))? "Conf" : "Acc" ;
                    }

                    if (transIDs.Count > 0)
                    {
                        if (pReserTag.ResID > 0)
                        {
                            // A reservation post goes to the account when the tag has one, and
                            // otherwise to the contact. The unused one of the two is passed as -1.
                            if (pReserTag.AccountID > 0) SdlDB.DBServer.TransferPOSTransactions(transIDs, -1, pReserTag.AccountID, pReserTag.ResID, JalvaVel.SdlCache.ActiveUserID, false, Loc);
                            else SdlDB.DBServer.TransferPOSTransactions(transIDs, pReserTag.ContactID, -1, pReserTag.ResID, JalvaVel.SdlCache.ActiveUserID, false, Loc);
                        }
                        else
                        {
                            SdlDB.DBServer.TransferPOSToAccount(transIDs, pReserTag.AccountID, JalvaVel.SdlCache.ActiveUserID, false, Loc);
                        }
                    }

                    PosMessageBox pMessageBox = new PosMessageBox("Print slip?", "Tillora", "Yes", "No");
                    pMessageBox.ShowDialog();
                    if (pMessageBox.DialogResult == DialogResult.Yes)
                    {
                        printDocket(null, new PrintDetails() { RoomName = pReserTag.Room, AccName = pReserTag.Name, ReservationID = pReserTag.ResID });
                    }

                    // The table is closed even when there were no transactions to move. The
                    // activity log and the screen are updated only when CloseTable reports
                    // success.
                    if (CloseTable(ref posTab, false, false))
                    {
                        if (pReserTag.ResID > 0) addActivity("Closed to reservation : folio# " + pReserTag.ResID.ToString(), posTab.PosTabID);
                        else addActivity("Closed to account : " + pReserTag.Name.Trim(), posTab.PosTabID);
                        loadTabs();
                        doButtonsEnable();
                    }
                }
            }
        }

        /// <summary>
        /// Returns false without a query for a non-positive ID. When the reservation is tentative
        /// it also shows the alert itself, so callers only need to stop.
        /// </summary>
        private bool isResTentative(int pResID) {
            if (pResID <= 0) return false;

            bool result = false;

            string sqlStatement = @"SELECT IsTentative FROM SdReservations (NOLOCK) WHERE ReservationID=" + pResID.ToString();
            DataTable resultTable = SdlDB.GetDataSetTable(JalvaVel.SdlDB.DBServer.GetDataSet1(sqlStatement));
            if (resultTable.Rows.Count > 0) result = SdlDB.SQLGetBoolean(resultTable.Rows[0].ItemArray[0]);

            if (result)
            {
                ErrorAlertBox aMessage = new ErrorAlertBox("Reservation is Tentative.\n\nYou are not allowed to post to a Tentative Reservation.", "Tillora", "OK", ErrorAlertBox.Type.Information);
                aMessage.ShowDialog();
            }

            return result;
        }

        /// <summary>
        /// Posts each transaction to the reservation it is allocated to and closes the table.
        /// Nothing happens unless the user answers Yes.
        /// </summary>
        private void postTransDirectly(int pPosTabID) {
            if (pPosTabID <= 0) return;

            PosMessageBox pMessage = new PosMessageBox("Post transactions to pre-defined reservations ?", "Tillora", "Yes", "No");
            pMessage.ShowDialog();
            // Only a Yes answer lets the post go ahead.
            if (pMessage.DialogResult != DialogResult.Yes) return;

            // If some transactions lack a reservation, the user picks one room and it is passed to
            // allocateTransToRoom. Without a positive reservation the post is abandoned.
            if (!allTransAllocated()) {
                SuhPostForm postForm = new SuhPostForm(true);
                postForm.ShowDialog(this);
                if (!(postForm.ReserTag.ResID > 0)) {
                    ErrorAlertBox pMsg = new ErrorAlertBox("No room selected.", "Tillora", "OK", ErrorAlertBox.Type.Information);
                    pMsg.ShowDialog();
                    return;
                }

                allocateTransToRoom(postForm.ReserTag.ResID);
            }

            JalvaVel.LordaliaWCF.BrameviaPosTab pPosTab = new JalvaVel.LordaliaWCF.BrameviaPosTab();
            SdlDB.DBServer.LoadPosTab1(ref pPosTab, pPosTabID);
            // Any tentative reservation among the tab's rooms stops the whole post before a single
            // transaction moves.
            foreach (int resID in pPosTab.Rooms) {
                if (resID > 0) {
                    if (isResTentative(resID)) return;
                }
            }

            List<tranTag> pTrans = getTranIDs(pPosTabID, true);
            foreach (tranTag dataRow in pTrans) {
                if (dataRow.TranID > 0) {
                    if (dataRow.ResID > 0) {
                        // Transactions already linked to a reservation are skipped, so running the
                        // post again does not transfer them twice.
                        if (dataRow.AlreadyLinkResID <= 0) SdlDB.DBServer.TransferToReservation(dataRow.TranID, dataRow.ResID, JalvaVel.SdlCache.ActiveUserID);
                    }
                    else {
                        // A transaction with no reservation stops the loop. Transfers made before
                        // it stay in place and the table is not closed.
                        ErrorAlertBox pMsg = new ErrorAlertBox("Could not find reservation", "Tillora", "OK", ErrorAlertBox.Type.Information);
                        pMsg.ShowDialog();
                        return;
                    }
                }
            }
            // The freshly loaded tab is closed only if it is still open. The activity is written
            // only when the close succeeds.
            if (!pPosTab.Closed) {
                if (CloseTable(ref pPosTab, false, false)) {
                    addActivity("Closed to multiple reservations", pPosTab.PosTabID);
                    loadTabs();
                }
            }
        }

        /// <summary>
        /// Builds text such as "Table : 12   Covers : 4". It is read from the database when no tab
        /// is passed, and from the passed tab otherwise. Either way mSelectedPosTabID must be
        /// positive or the result is empty. Errors are logged and the text built so far is
        /// returned.
        /// </summary>
        private string getTableName(bool pIncludeHeader, bool pIncludeCovers = false, JalvaVel.LordaliaWCF.BrameviaPosTab pPosTab = null) {
            string result = "";
            try {
                if (mSelectedPosTabID > 0) {
                    if (pPosTab == null) {
                        string sqlStatement = @"SELECT Name, Covers FROM SdPosTabs (NOLOCK) WHERE PosTabID = " + mSelectedPosTabID.ToString();
                        DataTable resultTable = SdlDB.GetDataSetTable(JalvaVel.SdlDB.DBServer.GetDataSet1(sqlStatement));
                        if (resultTable.Rows.Count > 0) {
                            if (pIncludeHeader) result += "Table : ";
                            result += SdlDB.SQLGetString(resultTable.Rows[0].ItemArray[0]);
                            if (pIncludeCovers) result += "   Covers : " + SdlDB.SQLGetString(resultTable.Rows[0].ItemArray[1]);
                        }
                    }
                    else {
                        if (pIncludeHeader) result += "Table : ";
                        result += pPosTab.Name;
                        if (pIncludeCovers) result += "   Covers : " + pPosTab.Covers.ToString();
                    }
                }
            }
            catch (Exception e) {
                SdlDB.WriteLog(e, JalvaVel.SdlDB.LogType.Pos);
            }

            return result;
        }

        private void addActivity(string pText, int pPosTabID = -1) {
            // Every entry is prefixed with the current table name and header, so the log shows
            // which table it concerns.
            JalvaVel.SdlDB.DBServer.AddActivity(getTableName(true) + " - " + pText, JalvaVel.LordaliaWCF.Enums.ActivityCategory.Pos, pPosTabID, JalvaVel.SdlCache.ActiveUserID);
        }

        private List<int> getSelectedTrans() {
            List<int> result = new List<int>();

            if (TransactionsListView.CheckedItems.Count > 0) {
                foreach (ListViewItem item in TransactionsListView.CheckedItems) {
                    // Each checked item's Tag holds its transaction ID. Only positive IDs are
                    // returned.
                    int tag = (int) item.Tag;
                    if (tag > 0) {
                        result.Add(tag);
                    }
                }
            }

            return result;
        }

        private void TransactionsListView_ItemChecked(object sender, ItemCheckedEventArgs e) {
            // While deleted tables are shown, an item cannot stay checked if the value in its
            // eleventh sub-item is positive. Every check change then refreshes the transaction
            // buttons.
            if (e.Item.Checked && mShowDeletedTables) {
                if (e.Item.SubItems != null && e.Item.SubItems.Count > 10 && e.Item.SubItems[9] != null && !string.IsNullOrEmpty(e.Item.SubItems[10].Text) && Convert.ToInt32(e.Item.SubItems[10].Text) > 0) e.Item.Checked = false;
            }

            enableTranButtons();
        }


        private List<JalvaVel.LordaliaWCF.BrameviaTransaction> getTransactions(bool pOnlyUnProcessed) {
            // Limits the load to the selected tab and leaves out cancelled transactions. With
            // pOnlyUnProcessed it also leaves out those already POS-printed.
            string filter = "WHERE PosTabID=" + mSelectedPosTabID + " AND Cancel_TransactionID IS NULL";
            if (pOnlyUnProcessed) filter += " AND IsPOSPrinted=" + SdlDB.SQLBoolean(false);
            JalvaVel.LordaliaWCF.BrameviaTransaction transaction = JalvaVel.SdlDB.DBServer.LoadTransaction(JalvaVel.LordaliaWCF.Enums.TransactionTypes.Generic);
            List<JalvaVel.LordaliaWCF.BrameviaTransaction> result = JalvaVel.SdlDB.DBServer.LoadTransactions(transaction, filter);
            return result;
        }

        private void buttonSendOrder_Click(object sender, EventArgs e)
        {

            // A closed tab returns to the previous view. When the button shows the plate text, the
            // items are plated and the list is reloaded if that succeeds. Otherwise the unprinted
            // transactions are sent as orders.
            if (getPosTabClosed(true))
            {
                back(false);
            }
            else if (buttonSendOrder.Text == PlateControl.PlateNowText)
            {
                if (PlateControl.Plate(TransactionsListView.Items, mSelectedPosTabID, mPosTerm)) loadTransactions(false);
            }
            else sendOrders(getTransactions(true), false, true, true);
        }

        /// <summary>
        /// True only when every transaction to print has a printer. Lines whose comment starts with
        /// "*" are skipped, and levy lines without a category pass. Any other line needs a terminal
        /// mapping for its category with a printer that is neither empty nor "&lt; None &gt;". An
        /// empty list gives true.
        /// </summary>
        protected bool checkIfPrinterExist(List<JalvaVel.LordaliaWCF.BrameviaTransaction> pTrans) {
            if (pTrans == null) return false;
            if (JalvaVel.SdlCache.ProductTypes == null) return false;
            if (mPosTerm.CategoryStoragePrinterList.Count <= 0) return false;

            bool Printer_exists = false;
            foreach (JalvaVel.LordaliaWCF.BrameviaTransaction dataRow in pTrans) {
                if (dataRow.Comments.StartsWith("*")) continue;

                Printer_exists = false;
                foreach (Structs.CategoryStoragePrinter catRow in mPosTerm.CategoryStoragePrinterList) {

                    // This test depends only on the transaction, so a levy line without a category
                    // passes on the first mapping it meets.
                    if(dataRow.LevyID > 0 && !(dataRow.CategoryID > 0)) {
                        Printer_exists = true;
                        break;
                    }

                    if (dataRow.CategoryID == catRow.CategoryID) {
                        Printer_exists = true;
                        if (string.IsNullOrEmpty(catRow.Printer)) return false;
                        if (catRow.Printer == "< None >") return false;
                        break;
                    }
                }
                if (Printer_exists == false) return false;
            }

            return true;
        }

        /// <summary>
        /// Returns four line breaks, used as padding text.
        /// </summary>
        private string addBlankText() {
            string result = "";
            for (int i = 0; i < 4; i++) result += "\n";
            return result;
        }
    }
}
