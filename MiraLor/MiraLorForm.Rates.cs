/*
 * Resolves which rate applies on the POS terminal, prices and charges products under that rate,
 * and applies or withdraws rule-based specials on the selected tab. getRateNameID picks the active
 * rate from time-based rate rules, loads that rate's month table into mMonthRate and keeps a
 * one-minute timer running. getRateType and getProductPrice read that table, using the day in
 * mProductCharged for prices. chargeProduct combines them: it asks for guest counts or buy-and-get
 * quantities, gets priced lines from the server, charges them, then re-runs the POS rate rules and
 * reloads the transaction list. posRateRuleValid checks day, time and tab totals and voids
 * specials that no longer qualify; the stock helpers filter product buttons and colour them.
 */
using JalvaVel;
using SharedUtils;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Enums;
using JalvaVel.LordaliaWCF.Structs;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Elegant.Ui;
using System.Linq;
using System.Drawing;
using System.Management;

namespace MiraLor
{
    public partial class MiraLorForm : Form
    {
        #region Private Variables
        /// <summary>
        /// Retrieves a product's rate value depending on the current active rate defined by the <see cref="mMonthRate"/> within the current instance of <see cref="MiraLorForm"/> and the current
        /// day set by the <see cref="mProductCharged"/>.
        /// </summary>
        /// <param name="pRateType">The type of rate retrieved or determined by the active rate.</param>
        /// <param name="pProductID">The ID of the product for which the current rate amount must be determined.</param>
        /// <returns></returns>
        private decimal getProductPrice(RateTypeConsts pRateType, int pProductID)
        {
            // Adds the value of every entry whose product ID matches, so duplicate entries for one
            // product are summed. Returns 0 when mMonthRate or its list is null or when the
            // product has no entry.
            decimal lRateValue = 0;
            if (mMonthRate != null)
            {
                if (mMonthRate.mRateVals != null)
                {
                    foreach (BrameviaMonthRates.kRateVals lRate in mMonthRate.mRateVals)
                    {
                        if (lRate.mProductID == pProductID)
                        {
                            if (pRateType == RateTypeConsts.perPerson)
                            {
                                // Day arrays are indexed from 0, so the 15th of mProductCharged
                                // reads index 14. Per person, only the first positive price in the
                                // order adult, child 1, child 2, child 3 is taken: adult 0 and
                                // child 1 of 50 gives 50.
                                if (lRate.mAdultpp[mProductCharged.Day - 1] > 0)
                                    lRateValue += lRate.mAdultpp[mProductCharged.Day - 1];
                                else if (lRate.mChild1pp[mProductCharged.Day - 1] > 0)
                                    lRateValue += lRate.mChild1pp[mProductCharged.Day - 1];
                                else if (lRate.mChild2pp[mProductCharged.Day - 1] > 0)
                                    lRateValue += lRate.mChild2pp[mProductCharged.Day - 1];
                                else if (lRate.mChild3pp[mProductCharged.Day - 1] > 0)
                                    lRateValue += lRate.mChild3pp[mProductCharged.Day - 1];
                            }
                            else
                            {
                                // Any rate type other than perPerson reads the unit price for that
                                // day, even when it is zero.
                                lRateValue += lRate.mUnit[mProductCharged.Day - 1];
                            }
                        }
                    }
                }
            }
            return lRateValue;
        }

        #endregion
        #region Stock Related CallBacks
        private void resetButton(PosButton pButton)
        {
            // The tag must hold a ButtonInfo; only stock items are checked, and only when the
            // active terminal shows stock.
            ButtonInfo lButtonInfo = (ButtonInfo)pButton.Tag;
            if (!lButtonInfo.IsStockItem)
                return;
            if (!SdlCache.ActiveTerminal.ShowStock)
                return;
            decimal lStockUnits = getStockUnits(lButtonInfo.ProductID, lButtonInfo.StorageAreaID);
            // Zero or negative stock turns the button white on red; colours are not restored here
            // when stock is positive.
            if (lStockUnits <= 0)
            {
                pButton.ForeColor = Color.White;
                pButton.BackColor = Color.Red;
            }
        }
        /// <summary>
        /// Checks run in order and the first match decides. Recipes are accepted before the master
        /// and stock checks, so their pAvail stays 0.
        /// </summary>
        private static bool mayShow(BrameviaProduct pProduct, int pStorageAreaID, bool pDoStockCheck, out decimal pAvail)
        {
            pAvail = 0;
            if (pProduct.IsPortioned)
                return false;
            if (pProduct.NeverSold && !pProduct.SoldViaScale)
                return false;
            if (pProduct.OnlySoldSmallerUnits)
                return false;
            if (pProduct.IsSmallProduct && pProduct.MasterProductID <= 0)
                return false;
            if (pProduct.IsRecipe)
                return true;
            // A product with a master is shown only when it is that master's small-units product
            // or its portioned product.
            if (pProduct.MasterProductID > 0)
            {
                BrameviaProduct lMasterProduct = SdlCache.GetProduct(pProduct.MasterProductID);
                if (lMasterProduct.SmallUnitsProductID != pProduct.ProductID && lMasterProduct.PortionedProductID != pProduct.ProductID)
                    return false;
            }
            // Availability is read only when asked, and only for stock items or small products
            // with a master; otherwise pAvail stays 0 while the product is still shown.
            if (pDoStockCheck)
            {
                if (pProduct.IsStockItem)
                    pAvail = getStockUnits(pProduct, pStorageAreaID);
                else if (pProduct.IsSmallProduct && pProduct.MasterProductID > 0)
                    pAvail = getStockUnits(pProduct, pStorageAreaID);
            }
            return true;
        }
        /// <summary>
        /// Looks the product up in SdlCache and defers to the overload below for the balance and
        /// unit conversion.
        /// </summary>
        private static decimal getStockUnits(int pProductID, int pStorageAreaID)
        {
            BrameviaProduct product = SdlCache.GetProduct(pProductID);
            return getStockUnits(product, pStorageAreaID);
        }
        private static decimal getStockUnits(BrameviaProduct pProduct, int pStorageAreaID)
        {
            decimal result = 0;
            // Small products read the smaller-unit balance; all others read the product balance in
            // the storage area.
            if (pProduct.IsSmallProduct)
                result = SdlDB.DBServer.GetCurrentBalanceInStorageAreaForSmaillerUnit(pProduct.ProductID, pStorageAreaID);
            else
                result = SdlDB.DBServer.GetProductBalanceInStorageArea(pProduct.ProductID, pStorageAreaID);
            if (pProduct.IsBulkProduct)
            {
                // Bulk products are scaled down by 1000 for measurement type 1 and by 1000000 for
                // type 2: a balance of 2500 with type 1 gives 2.5. Other measurement types are
                // left as they are.
                if (pProduct.MeasurementTypeID == 1)
                    result = result / 1000;
                else if (pProduct.MeasurementTypeID == 2)
                    result = result / 1000000;
            }
            else
            {
                // Non-bulk products that are not small products are turned into sales units: a
                // balance of 20 with SalesQuantity 6 gives 3.33. A SalesQuantity of zero leaves
                // the balance as it is.
                if (pProduct.SalesQuantity > 0 && !pProduct.IsSmallProduct)
                    result = result / pProduct.SalesQuantity;
            }
            // Rounds down to whole units, so 2.5 becomes 2 and -0.5 becomes -1.
            return Math.Floor(result);
        }
        #endregion
        #region Misc
        /// <summary>
        /// Collects the product buttons now in panelProducts, skipping controls that are not
        /// PosButton, buttons without a tag and tags whose SubCategoryID is above zero.
        /// </summary>
        private List<ButtonInfo> getCurrentProducts()
        {
            List<ButtonInfo> lProducts = new List<ButtonInfo>();
            foreach (Control lControl in this.panelProducts.Controls)
            {
                if (lControl.GetType() == typeof(PosButton))
                {
                    if (lControl.Tag != null)
                    {
                        ButtonInfo lProduct = (ButtonInfo)lControl.Tag;
                        if (lProduct.SubCategoryID <= 0)
                        {
                            // The button's text and colours are copied into the ButtonInfo, so the
                            // result reflects what is on screen, including the red out-of-stock
                            // marking.
                            lProduct.Name = lControl.Text;
                            lProduct.ForeColor = lControl.ForeColor;
                            lProduct.BackColor = lControl.BackColor;
                            // Contains uses ButtonInfo's equality, so entries equal to one already
                            // collected are dropped.
                            if (!lProducts.Contains(lProduct))
                                lProducts.Add(lProduct);
                        }
                    }
                }
            }
            return lProducts;
        }
        /// <summary>
        /// Restores the default colours on every tagged category or subcategory button except the
        /// one with the same Name as pButton. A null pButton resets all of them, and any other
        /// button type changes nothing.
        /// </summary>
        private void resetColors(ButtonTypes pButtonType, PosButton pButton)
        {
            Control.ControlCollection lControls = null;
            if (pButtonType == ButtonTypes.Category)
                lControls = this.panelCategories.Controls;
            else if (pButtonType == ButtonTypes.SubCategory)
                lControls = this.panelSubCategories.Controls;
            if (lControls != null)
            {
                foreach (Control lControl in lControls)
                {
                    if (lControl.GetType() == typeof(PosButton))
                    {
                        if (lControl.Tag != null)
                        {
                            if (pButton != null)
                                if (lControl.Name == pButton.Name)
                                    continue;
                            if (pButtonType == ButtonTypes.Category)
                            {
                                lControl.BackColor = this._BackColorCategory;
                                lControl.ForeColor = this._ForeColorCategory;
                            }
                            else if (pButtonType == ButtonTypes.SubCategory)
                            {
                                lControl.BackColor = this._BackColorSubCategory;
                                lControl.ForeColor = this._ForeColorSubCategory;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads mMonthRate.mRateVals without a null check on mMonthRate, so the table must already
        /// be loaded, as getRateNameID does. A null or empty list gives NonAccommodation.
        /// </summary>
        RateTypeConsts getRateType(int productID)
        {
            RateTypeConsts rateType = RateTypeConsts.NonAccommodation;
            if (this.mMonthRate.mRateVals != null)
            {
                if (this.mMonthRate.mRateVals.Count > 0)
                {
                    // Accommodation products match by product type and take the rate type of the
                    // first entry with the same product type ID; with no match the result stays
                    // NonAccommodation.
                    bool isAccom = !SdlCache.IsNonAccommodation(productID);
                    for (int i = 0; i < mMonthRate.mRateVals.Count; i++)
                    {
                        if (isAccom)
                        {
                            if (mMonthRate.mRateVals[i].mProductTypeID > 0)
                            {
                                if (mMonthRate.mRateVals[i].mProductTypeID == SdlCache.GetProductTypeID(productID))
                                {
                                    rateType = (RateTypeConsts)mMonthRate.mRateVals[i].mRateType;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // For other products the result becomes perDay as soon as any entry is
                            // checked, and is replaced by the rate type of the first entry with
                            // the same product ID.
                            rateType = RateTypeConsts.perDay;
                            if (mMonthRate.mRateVals[i].mProductID > 0)
                            {
                                if (mMonthRate.mRateVals[i].mProductID == productID)
                                {
                                    rateType = (RateTypeConsts)mMonthRate.mRateVals[i].mRateType;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            return rateType;
        }
        private bool productHasModifiersLinked(int pProductID)
        {
            // True when any of the product's selling option IDs equals the CommentID of an active
            // selling option. Zero or negative IDs and products not found in the cache give false.
            if (pProductID <= 0) return false;
            BrameviaProduct product = SdlCache.GetProduct(pProductID);
            if (product == null) return false;
            bool productSellingOptionsContainsAnySubcategoriesSellingOptions = false;
            foreach (int subCategoryLinkedSellingOption in product.SellingOptions)
            {
                foreach (var productSellingOption in SdlCache.SellingOptions)
                {
                    if (!productSellingOption.IsActive)
                        continue;
                    if (subCategoryLinkedSellingOption == productSellingOption.CommentID)
                    {
                        productSellingOptionsContainsAnySubcategoriesSellingOptions = true;
                        // The inner break ends the scan of selling options and the check below
                        // ends the outer loop, so the first match decides the result.
                        break;
                    }
                }
                if (productSellingOptionsContainsAnySubcategoriesSellingOptions)
                    break;
            }
            return productSellingOptionsContainsAnySubcategoriesSellingOptions;
        }
        /// <summary>
        /// Shows an information box when the rate name with pRateNameID does not list the product.
        /// It returns nothing, and chargeProduct goes on charging after the box is closed.
        /// </summary>
        private void isProductOnRate(int pProductID, int pRateNameID)
        {
            if (SdlCache.RateNames != null)
            {
                foreach (BrameviaRateName lRateName in SdlCache.RateNames)
                {
                    if (lRateName.RateNameID == pRateNameID)
                    {
                        if (!lRateName.ProductIDs.Contains(pProductID))
                        {
                            string lProductName = SdlCache.ActiveTerminal.ShowProductsCode ? SdlCache.GetProductName(pProductID) : SdlCache.GetProductDescription(pProductID);
                            ErrorAlertBox lMsg = new ErrorAlertBox(string.Format("{0} is not on the rate \"{1}\"\nand will be repeated with a rate of Zero", lProductName, lRateName.Name), "Semper", "OK", ErrorAlertBox.Type.Information, HorizontalAlignment.Left);
                            lMsg.ShowDialog();
                            // Returns after the first message, so the user is told only once even
                            // if several rate names share the ID.
                            return;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Prices a product under the current rate and charges it through the longer chargeProduct
        /// overload, then re-runs the POS rate rules and refreshes the transaction list. A
        /// pRepeatAmount above zero is used as the amount as given: per-person products skip the
        /// guest prompt, and other products are checked against the rate first.
        /// </summary>
        private void chargeProduct(int pProductID, int pStorageAreaID, int pRoomProductID, int pQty, decimal pRepeatAmount, int pModifierTranID, int pCategoryID, bool pAskChargeAsDouble = false, int pSubCategoryID = -1)
        {
            decimal lAmount = 0;
            // getRateNameID(false) refreshes the rate without the popup; when it returns -1 or 0,
            // the terminal's own rate name is used.
            int lRateNameID = getRateNameID(false);
            if (lRateNameID <= 0) lRateNameID = SdlCache.ActiveTerminal.RateNameID;
            BrameviaTransactionGenerate lTGen = SdlDB.DBServer.LoadTransactionGenerate(SdlCache.ActiveTerminal.TerminalNo);
            RateTypeConsts lRateType = getRateType(pProductID);
            BrameviaProduct lProduct = SdlCache.GetProduct(pProductID);
            // Products with linked modifiers are charged one unit per line, so that each unit can
            // carry its own modifiers.
            bool mProductHasModifiersLinked = productHasModifiersLinked(pProductID);
            if (lRateType == RateTypeConsts.perPerson)
            {
                if (pRepeatAmount <= 0)
                {
                    // Asks for adults and three child counts; GetPerPersonPrice then fills
                    // lTGen.mChargeTransactions with priced lines for those counts.
                    SuhAskPaxQty lPaxQty = new SuhAskPaxQty();
                    lPaxQty.ShowDialog(this);
                    SdlDB.DBServer.GetPerPersonPrice(ref lTGen, lRateNameID, pProductID, DateTime.Now, (int)lPaxQty.Adults, (int)lPaxQty.Child1, (int)lPaxQty.Child2, (int)lPaxQty.Child3);

                    if (lTGen.mChargeTransactions != null && lTGen.mChargeTransactions.Count > 0)
                    {
                        foreach (BrameviaTransaction lTrans in lTGen.mChargeTransactions)
                        {
                            // Each priced line is charged for the first group with a positive
                            // count, in the order adults, child 1, child 2, child 3. With Adults 3
                            // and Amount 100 this gives one line of 3 at 300, or three lines of 1
                            // at 100 when modifiers are linked.
                            if (lTrans.Adults > 0)
                            {
                                if (mProductHasModifiersLinked)
                                {
                                    for (int i = 0; i < lTrans.Adults; i++)
                                        chargeProduct(pProductID, 1, lTrans.Amount, pStorageAreaID, pRoomProductID, -1, lTrans.Modifier_TransactionID, pCategoryID, -1, "", pAskChargeAsDouble, pSubCategoryID: pSubCategoryID);
                                }
                                else
                                    chargeProduct(pProductID, lTrans.Adults, lTrans.Amount * lTrans.Adults, pStorageAreaID, pRoomProductID, -1, lTrans.Modifier_TransactionID, pCategoryID, -1, "", pAskChargeAsDouble, pSubCategoryID: pSubCategoryID);
                            }
                            else if (lTrans.Child1 > 0)
                            {
                                if (mProductHasModifiersLinked)
                                {
                                    for (int i = 0; i < lTrans.Child1; i++)
                                        chargeProduct(pProductID, 1, lTrans.Amount, pStorageAreaID, pRoomProductID, -1, lTrans.Modifier_TransactionID, pCategoryID, -1, "", pAskChargeAsDouble, pSubCategoryID: pSubCategoryID);
                                }
                                else
                                    chargeProduct(pProductID, lTrans.Child1, lTrans.Amount * lTrans.Child1, pStorageAreaID, pRoomProductID, -1, lTrans.Modifier_TransactionID, pCategoryID, -1, "", pAskChargeAsDouble, pSubCategoryID: pSubCategoryID);
                            }
                            else if (lTrans.Child2 > 0)
                            {
                                if (mProductHasModifiersLinked)
                                {
                                    for (int i = 0; i < lTrans.Child2; i++)
                                        chargeProduct(pProductID, 1, lTrans.Amount, pStorageAreaID, pRoomProductID, -1, lTrans.Modifier_TransactionID, pCategoryID, -1, "", pAskChargeAsDouble, pSubCategoryID: pSubCategoryID);
                                }
                                else
                                    chargeProduct(pProductID, lTrans.Child2, lTrans.Amount * lTrans.Child2, pStorageAreaID, pRoomProductID, -1, lTrans.Modifier_TransactionID, pCategoryID, -1, "", pAskChargeAsDouble, pSubCategoryID: pSubCategoryID);
                            }
                            else if (lTrans.Child3 > 0)
                            {
                                if (mProductHasModifiersLinked)
                                {
                                    for (int i = 0; i < lTrans.Child3; i++)
                                        chargeProduct(pProductID, 1, lTrans.Amount, pStorageAreaID, pRoomProductID, -1, lTrans.Modifier_TransactionID, pCategoryID, -1, "", pAskChargeAsDouble, pSubCategoryID: pSubCategoryID);
                                }
                                else
                                    chargeProduct(pProductID, lTrans.Child3, lTrans.Amount * lTrans.Child3, pStorageAreaID, pRoomProductID, -1, lTrans.Modifier_TransactionID, pCategoryID, -1, "", pAskChargeAsDouble, pSubCategoryID: pSubCategoryID);
                            }
                        }
                    }
                }
                else
                    chargeProduct(pProductID, pQty, pRepeatAmount, pStorageAreaID, pRoomProductID, -1, pModifierTranID, pCategoryID, -1, "", pAskChargeAsDouble, pSubCategoryID: pSubCategoryID);
            }
            else
            {
                // For a repeat, the user is warned if the product is not on the rate; the charge
                // still goes ahead.
                if (pRepeatAmount > 0)
                    isProductOnRate(pProductID, lRateNameID);
                //---- Check Pos Rules for Buy and Get on qty ------
                List<SdlPOSRateRules> mRules = SdlCache.PosRateRules.Where(R => R.ProductID == pProductID && R.POSRateRuleID == 2 && posRateRuleValid(R)).ToList();
                int m_Quantity = pQty;
                // Buy-and-get rules are valid rules with rule ID 2 for this product. When any
                // exist, the first one's values are shown and the user picks the quantity,
                // starting from pQty. Filtering through posRateRuleValid can itself void specials
                // on the tab.
                if (mRules != null && mRules.Count > 0)
                {
                    SuhAmountTendered lNuf = new SuhAmountTendered("Buy " + mRules[0].ReplaceValue1 + ", and get " + mRules[0].ReplaceValue2 + " free (Select Qty)", SuhAmountTendered.FormType.Qty);
                    lNuf.Percentage = m_Quantity;
                    lNuf.ShowDialog(this);
                    m_Quantity = Convert.ToInt32(lNuf.Percentage);
                }
                int lTransID = -1;
                // The price is requested for pQty, not for the quantity chosen above. The amounts
                // of all returned lines are summed, and the modifier transaction ID of the last
                // line is kept.
                SdlDB.DBServer.GetPerUnitPrice(ref lTGen, lRateNameID, pProductID, DateTime.Now, false, -1, -1, pRepeatAmount, (short)pQty);
                if (lTGen.mChargeTransactions != null && lTGen.mChargeTransactions.Count > 0)
                {
                    for (int i = 0; i < lTGen.mChargeTransactions.Count; i++)
                    {
                        lAmount += lTGen.mChargeTransactions[i].Amount;
                        lTransID = lTGen.mChargeTransactions[i].Modifier_TransactionID;
                    }
                }
                // A larger chosen quantity is charged as one line when the product has no selling
                // options, or else as that many single lines at lAmount each.
                if (m_Quantity > pQty)
                {
                    if (lProduct.SellingOptions == null || lProduct.SellingOptions.Count <= 0)
                    {
                        // Non-repeat amounts are multiplied by the chosen quantity: a unit price
                        // of 20 with 3 chosen gives 60. Repeat amounts are passed on unchanged.
                        if (m_Quantity > 1 && pRepeatAmount <= 0)
                            lAmount = lAmount * m_Quantity;

                        chargeProduct(pProductID, m_Quantity, lAmount, pStorageAreaID, pRoomProductID, -1, lTransID, pCategoryID, -1, "", pAskChargeAsDouble, pSubCategoryID: pSubCategoryID);
                    }
                    else
                    {
                        for (int i = 0; i < m_Quantity; i++)
                            chargeProduct(pProductID, 1, lAmount, pStorageAreaID, pRoomProductID, -1, lTransID, pCategoryID, -1, "", pAskChargeAsDouble, pSubCategoryID: pSubCategoryID);
                    }
                }
                else
                {
                    // Non-repeat amounts are multiplied by pQty, so 2 units at 20 give a line of
                    // 40; a single unit or a repeat keeps the amount as it is.
                    if (pQty > 1 && pRepeatAmount <= 0)
                        lAmount = lAmount * pQty;
                    chargeProduct(pProductID, pQty, lAmount, pStorageAreaID, pRoomProductID, -1, lTransID, pCategoryID, -1, "", pAskChargeAsDouble, pSubCategoryID: pSubCategoryID);
                }
            }
            // The charged category and subcategory lists are replaced, not appended, so they hold
            // just this product's category and subcategory when chargePosRateRules runs.
            mChargedCategoryIDs = new List<int>();
            mChargedCategoryIDs.Add(pCategoryID);

            mChargedSubCategoryIDs = new List<int>();
            mChargedSubCategoryIDs.Add(SdlCache.GetSubCategoryID(SdlCache.GetProduct(pProductID).SubCategoryID));

            chargePosRateRules(false, false);
            loadTransactions(false);
            // Scrolls the list so that the newest transaction is visible.
            if (this.TransactionsListView.Items.Count > 0)
                this.TransactionsListView.Items[TransactionsListView.Items.Count - 1].EnsureVisible();
        }
        /// <summary>
        /// Works out which rate name applies now, switches the terminal to it and makes sure
        /// mMonthRate holds that rate's table for the current month. Exceptions are logged, not
        /// thrown, and -1 is returned when one happens before the rate is resolved.
        /// </summary>
        private int getRateNameID(bool pShowAppliedRate = true)
        {
            // The terminal's configured rate is saved once as the default, so that it can be
            // restored when no rate rule applies.
            if (SdlCache.ActiveTerminalDefaultRateID <= 0)
                SdlCache.ActiveTerminalDefaultRateID = SdlCache.ActiveTerminal.RateNameID;
            int lRateNameID = -1;
            try
            {
                // The timer is stopped while the rate is worked out and started again near the
                // end.
                if (mRateTimer != null)
                    mRateTimer.Stop();
                if (SdlCache.PosRateRules != null && SdlCache.PosRateRules.Count > 0)
                {
                    // Only the first valid Rate rule is used when several are valid at the same
                    // time.
                    List<SdlPOSRateRules> mRules = SdlCache.PosRateRules.Where(R => R.POSRateRuleID == (int)POSRateRuleList.Rate && posRateRuleValid(R)).ToList();
                    if (mRules != null && mRules.Count > 0)
                    {
                        if (mMonthRate != null && mMonthRate.mRateVals != null && mMonthRate.mRateVals.Count > 0)
                        {
                            // When the loaded table belongs to a rate other than the rule's, the
                            // notified flags are reset so each user sees the new rate once.
                            if (mMonthRate.mRateVals[0].mRateNameID != mRules[0].RateID)
                                SdlCache.ResetRateNotified();
                        }
                        if (pShowAppliedRate)
                        {
                            // The popup appears once per user until the flags are reset; ValueTo
                            // is shown as the end time when it is set.
                            if (!SdlCache.GetUserRateNotified(SdlCache.ActiveUserID))
                            {
                                ErrorAlertBox lMsg = new ErrorAlertBox(string.Format("{0} applies now{1}",
                                    SdlCache.GetRateName(mRules[0].RateID),
                                    !string.IsNullOrEmpty(mRules[0].ValueTo) ? " till " + mRules[0].ValueTo : ""
                                    ), "Semper", "OK", ErrorAlertBox.Type.Information, HorizontalAlignment.Left);
                                lMsg.ShowDialog();
                                SdlCache.SetUserRateNotified(SdlCache.ActiveUserID, true);
                            }
                        }
                        // The terminal value is changed and assigned back to
                        // SdlCache.ActiveTerminal, and then the terminal display is refreshed.
                        if (SdlCache.ActiveTerminal.RateNameID != mRules[0].RateID)
                        {
                            SdlCache.POSTerminal lTerm = SdlCache.ActiveTerminal;
                            lTerm.RateNameID = mRules[0].RateID;
                            SdlCache.ActiveTerminal = lTerm;
                            setTerminalInfo();
                        }
                    }
                    else
                    {
                        if (mMonthRate != null && mMonthRate.mRateVals != null && mMonthRate.mRateVals.Count > 0)
                        {
                            // With no valid Rate rule, a table loaded for a rate other than the
                            // stored default puts the terminal back to the settings from
                            // GetPOSTerminalInfo.
                            if (mMonthRate.mRateVals[0].mRateNameID != SdlCache.ActiveTerminalDefaultRateID)
                            {
                                SdlCache.ActiveTerminal = SdlCache.GetPOSTerminalInfo();
                                setTerminalInfo();
                                SdlCache.ResetRateNotified();
                            }
                        }
                    }
                }
                // The timer is created only once; it ticks every 60000 ms and calls Timer_Tick.
                if (mRateTimer == null)//timer for rate rules
                {
                    mRateTimer = new Timer();
                    mRateTimer.Interval = 60000; //1 minuut
                    mRateTimer.Tick += new EventHandler(Timer_Tick);   // Everytime timer ticks, timer_Tick will be called
                    mRateTimer.Enabled = true;                     // Enable timer
                }
                // Falls back to the venue default rate when the terminal has none.
                lRateNameID = SdlCache.ActiveTerminal.RateNameID > 0 ? SdlCache.ActiveTerminal.RateNameID : SdlCache.ActiveVenueDefaultRateNameID;
                // The month table is reloaded only when it is missing, empty or for another rate.
                // It is loaded for today's month and year, and the category buttons are rebuilt to
                // match.
                if (mMonthRate == null || mMonthRate.mRateVals == null || mMonthRate.mRateVals.Count <= 0 || mMonthRate.mRateVals[0].mRateNameID != lRateNameID)
                {
                    if (mMonthRate == null)
                        this.mMonthRate = SdlDB.DBServer.LoadMonthRate();
                    SdlDB.DBServer.LoadMonthRates(ref mMonthRate, lRateNameID, DateTime.Now.Month, DateTime.Now.Year);
                    loadCategories();
                }
                mRateTimer.Start();
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, SdlDB.LogType.MiraLor);
            }
            return lRateNameID;
        }
        private decimal getPosTabBalance(List<DBParam> pParms, bool pInclPayments = false)
        {
            DataSet lDS = SdlDB.DBServer.GetDataSet2("SELECT SUM(Amount) FROM SdTransactions (NOLOCK) " +
                 "WHERE PosTabID = " + this.mSelectedPosTabID.ToString() + (pInclPayments ? "" : " AND PaymentTypeID IS NULL") + " AND Cancel_TransactionID IS NULL " +
                 "AND DateEffective >= @StartDate AND DateEffective <= @EndDate", pParms);
            if (lDS == null || lDS.Tables == null || lDS.Tables.Count <= 0 || lDS.Tables[0].Rows == null || lDS.Tables[0].Rows.Count <= 0)
                return 0;
            else
                return SdlDB.SQLGetDecimal(lDS.Tables[0].Rows[0][0]);
        }
        /// <summary>
        /// Decides whether a POS rate rule applies to the selected tab now. It has side effects:
        /// for rule IDs 3 to 7 it may void an existing special through voidSpecial(int) when that
        /// special no longer qualifies. Exceptions are logged, and the value reached so far is
        /// returned.
        /// </summary>
        private bool posRateRuleValid(SdlPOSRateRules pPOSRateRule, List<int> pExludedRules = null)
        {
            bool lValid = false;
            try
            {
                // Rules whose ID is in pExludedRules are never valid.
                if (pExludedRules != null && pExludedRules.Count > 0)
                {
                    if (pExludedRules.Contains(pPOSRateRule.POSRateRuleID))
                        return lValid;
                }
                // A rule with a terminal number applies only on that terminal, with both numbers
                // compared after trimming.
                if (!string.IsNullOrEmpty(pPOSRateRule.TerminalNo))
                {
                    if (pPOSRateRule.TerminalNo.Trim() != SdlCache.ActiveTerminal.TerminalNo.Trim())
                        return lValid;
                }
                // The check uses mProductCharged, or the current time when mProductCharged is
                // unset (DateTime.MinValue).
                DateTime lDateToCheck = mProductCharged == DateTime.MinValue ? DateTime.Now : mProductCharged;
                DateTime lFromTime = DateTime.Today.Date;
                DateTime lToTime = DateTime.Today.Date;
                // Empty WeekDays leaves the rule invalid. Otherwise it must have seven
                // comma-separated values indexed from Sunday, and a day is allowed when its value
                // is 1: "0,1,1,1,1,1,0" allows Monday to Friday.
                if (!string.IsNullOrEmpty(pPOSRateRule.WeekDays))
                {
                    int lDayOfWeek = (int)lDateToCheck.DayOfWeek;//0 for sunday
                    if (lDayOfWeek >= 0)
                    {
                        string[] lWeekDays = pPOSRateRule.WeekDays.Split(',');
                        if (lWeekDays != null && lWeekDays.Length == 7)
                        {
                            if (lWeekDays[lDayOfWeek].Trim() == "1")
                            {
                                // Without both a from and a to value, the whole allowed day
                                // counts.
                                if (!string.IsNullOrEmpty(pPOSRateRule.ValueFrom) && !string.IsNullOrEmpty(pPOSRateRule.ValueTo))
                                {
                                    if (DateTime.TryParse(pPOSRateRule.ValueFrom, out lFromTime) && DateTime.TryParse(pPOSRateRule.ValueTo, out lToTime))
                                    {
                                        // Only hours and minutes are compared, both ends
                                        // inclusive: from 17:00 to 19:30 accepts 19:30 but not
                                        // 19:31. A time matches only when it lies between from and
                                        // to on the same day, so a window such as 22:00 to 02:00
                                        // matches no time.
                                        if ((lDateToCheck.Hour > lFromTime.Hour || (lDateToCheck.Hour == lFromTime.Hour && lDateToCheck.Minute >= lFromTime.Minute)) &&
                                            (lDateToCheck.Hour < lToTime.Hour || (lDateToCheck.Hour == lToTime.Hour && lDateToCheck.Minute <= lToTime.Minute)))
                                            lValid = true;
                                    }
                                }
                                else
                                    lValid = true;
                            }
                        }
                    }
                }
                // Rate rules stop here; the other rule IDs need further checks against the tab.
                if (lValid && pPOSRateRule.POSRateRuleID != (int)POSRateRuleList.Rate)
                {
                    if (pPOSRateRule.POSRateRuleID == 2)
                    {
                        // Rule ID 2 needs both a product and a product type; rule IDs 5, 6 and 7
                        // need a product type.
                        if (pPOSRateRule.ProductID <= 0 || pPOSRateRule.ProductTypeID <= 0)
                            return false;
                    }
                    if (pPOSRateRule.POSRateRuleID == 5 || pPOSRateRule.POSRateRuleID == 6 || pPOSRateRule.POSRateRuleID == 7)//7 for series of 6
                    {
                        if (pPOSRateRule.ProductTypeID <= 0)
                            return false;
                    }
                    // Reads the tab's charged product count, amount and any existing special
                    // transaction for this rule on mProductCharged.
                    PosRulesTabDetails lDetails = SdlDB.DBServer.GetPosRulesTabDetails(pPOSRateRule, this.mSelectedPosTabID, mProductCharged);
                    if (pPOSRateRule.POSRateRuleID == 3 || pPOSRateRule.POSRateRuleID == 5 || pPOSRateRule.POSRateRuleID == 6 || pPOSRateRule.POSRateRuleID == 7)
                    {
                        if (pPOSRateRule.POSRateRuleID == 5 || pPOSRateRule.POSRateRuleID == 6 || pPOSRateRule.POSRateRuleID == 7)
                        {
                            if (pPOSRateRule.POSRateRuleID == 7)//also allow charging of 7th(in series of 6)
                            {
                                // Rule 7: an existing special is voided when no matching products
                                // are charged, and the rule is invalid either way. Without one, at
                                // least one charged product is needed.
                                if (lDetails.TransactionID > 0)
                                {
                                    if (lDetails.CountChargedProducts < 1)
                                        voidSpecial(lDetails.TransactionID);
                                    return false;
                                }
                                else
                                {
                                    if (lDetails.CountChargedProducts < 1)
                                        return false;
                                }
                            }
                            else
                            {
                                // Rules 5 and 6: fewer charged products than ReplaceValue1 voids
                                // any existing special and fails. Reaching the count is valid only
                                // while no special exists. With ReplaceValue1 of 6 and 4 products
                                // charged, the rule fails and any special is voided.
                                if (lDetails.CountChargedProducts < Convert.ToInt32(pPOSRateRule.ReplaceValue1))
                                {
                                    if (lDetails.TransactionID > 0)
                                        voidSpecial(lDetails.TransactionID);
                                    return false;
                                }
                                else //if closed it is not applicable
                                {
                                    if (lDetails.TransactionID > 0)
                                        return false;
                                }
                            }
                        }
                        else if (pPOSRateRule.POSRateRuleID == 3)
                        {
                            // Rules 3 and 4 below compare the tab amount with ReplaceValue3. An
                            // existing special is voided when the amount has dropped below it, and
                            // the rule is invalid either way. Otherwise the amount must reach it:
                            // 150 against 100 is valid.
                            if (lDetails.TransactionID > 0)
                            {
                                if (lDetails.Amount < pPOSRateRule.ReplaceValue3)
                                    voidSpecial(lDetails.TransactionID);
                                return false;
                            }
                            else
                            {
                                if (lDetails.Amount < pPOSRateRule.ReplaceValue3)
                                    return false;
                            }
                        }
                        
                    }
                    if (pPOSRateRule.POSRateRuleID == 4)
                    {
                        if (lDetails.TransactionID > 0)
                        {
                            if (lDetails.Amount < pPOSRateRule.ReplaceValue3)
                                voidSpecial(lDetails.TransactionID);
                            return false;
                        }
                        else
                        {
                            if (lDetails.Amount < pPOSRateRule.ReplaceValue3)
                                return false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, SdlDB.LogType.MiraLor);
            }
            return lValid;
        }
        /// <summary>
        /// Cancels zero-amount, uncancelled transactions for this rule's product on the selected
        /// tab, newest first, together with their modifiers and modifier expenses. The supervisor
        /// is recorded as the canceller when one is set.
        /// </summary>
        private void voidSpecial(SdlPOSRateRules pPosRateRule, PosRulesTabDetails details, int pQty, bool pUpdateStock)
        {
            BrameviaTransaction lTrans = new BrameviaTransaction();
            string lWhereStatement = " WHERE PosTabID = " + this.mSelectedPosTabID.ToString() +
                " AND Amount = 0.00 AND Cancel_TransactionID IS NULL AND ProductID =" +
                pPosRateRule.ProductID.ToString() +
                " AND POSRateRuleID = " + pPosRateRule.POSRateRuleID.ToString() + " ORDER BY DateCreated DESC";

            List<BrameviaTransaction> lTransactions = SdlDB.DBServer.LoadTransactions(lTrans, lWhereStatement);
            BrameviaProduct product = null;
            // The product is loaded only to tell recipes from plain products when stock is
            // updated.
            if (pUpdateStock)
                product = SdlCache.GetProduct(pPosRateRule.ProductID);
            if (lTransactions != null && lTransactions.Count > 0)
            {
                for (int i = 0; i < lTransactions.Count; i++)
                {
                    if (SdlDB.DBServer.CancelTransaction(lTransactions[i], "Special no longer applies", mSuperVisorUserID > 0 ? mSuperVisorUserID : SdlCache.ActiveUserID))
                    {
                        List<BrameviaTransaction> lModifierTransactions = new List<BrameviaTransaction>();
                        voidModifierTransactions(lTransactions[i].TransactionID, "Special no longer applies", ref lModifierTransactions);
                        SdlDB.DBServer.CancelModifierExpenseTransaction(lTransactions[i].TransactionID, "Special no longer applies", SdlCache.ActiveUserID);
                        // With pUpdateStock the quantity goes through the recipe or stock-on-hand
                        // update with the false flag; without it, a stock loss is saved instead.
                        if (pUpdateStock)
                        {
                            if (product != null && product.IsRecipe)
                                UpdateRecipeStockOnHand(lTransactions[i].StorageAreaID, lTransactions[i].Quantity, product.ProductID, false, lTransactions[i].TransactionID);
                            else
                                SdlDB.DBServer.UpdateStockOnHand(lTransactions[i].ProductID, lTransactions[i].StorageAreaID, (decimal)lTransactions[i].Quantity, false, SdlCache.ActiveUserID, lTransactions[i].CostPrice);
                        }
                        else
                            SdlDB.DBServer.SaveStockLoss(lTransactions[i].TransactionID, lTransactions[i].ProductID, lTransactions[i].StorageAreaID, lTransactions[i].SalesDepartmentID, lTransactions[i].PosTabID, lTransactions[i].Quantity, "Special no longer applies");
                    }
                    // Stops once the number of transactions handled reaches DiscountsApplied.Count
                    // - pQty, failed cancellations included: 5 discounts with pQty 2 stop after 3.
                    // When that difference is 1 or less, only the newest one is handled.
                    if (i + 1 >= details.DiscountsApplied.Count - pQty)
                        break;
                }
            }
        }
        /// <summary>
        /// Cancels the charge with ID transID, then every uncancelled transaction on the selected
        /// tab that refers to it as its modifier, then as its modifier expense. Returns false when
        /// loading or any cancel fails and stops there, keeping the cancellations already made;
        /// otherwise returns true.
        /// </summary>
        private bool voidSpecial(int transID)
        {
            BrameviaTransaction lTrans = SdlDB.DBServer.LoadTransaction(TransactionTypes.ChargeTran);
            if (SdlDB.DBServer.LoadTransaction(ref lTrans, transID) == true)
            {
                if (SdlDB.DBServer.CancelTransaction(lTrans, "Special no longer applies", SdlCache.ActiveUserID))
                {
                    //Cancel Modifiers
                    lTrans = SdlDB.DBServer.LoadTransaction(TransactionTypes.ChargeTran);
                    // A fresh charge transaction template is loaded before each query, and the
                    // same is done before the modifier expense query below.
                    string lWhereStatement = " WHERE PosTabID = " + this.mSelectedPosTabID.ToString() +
                        " AND Cancel_TransactionID IS NULL AND Modifier_TransactionID = " + transID.ToString();
                    List<BrameviaTransaction> lTransactions = SdlDB.DBServer.LoadTransactions(lTrans, lWhereStatement);
                    if (lTransactions != null && lTransactions.Count > 0)
                    {
                        for (int i = 0; i < lTransactions.Count; i++)
                            if (!SdlDB.DBServer.CancelTransaction(lTransactions[i], "Special no longer applies", SdlCache.ActiveUserID))
                                return false;
                    }

                    //Cancel Modifier Expenses
                    lTrans = SdlDB.DBServer.LoadTransaction(TransactionTypes.ChargeTran);
                    lWhereStatement = " WHERE PosTabID = " + this.mSelectedPosTabID.ToString() +
                        " AND Cancel_TransactionID IS NULL AND ModifierExpenseTranID = " + transID.ToString();
                    lTransactions = SdlDB.DBServer.LoadTransactions(lTrans, lWhereStatement);
                    if (lTransactions != null && lTransactions.Count > 0)
                    {
                        for (int i = 0; i < lTransactions.Count; i++)
                            if (!SdlDB.DBServer.CancelTransaction(lTransactions[i], "Special no longer applies", SdlCache.ActiveUserID))
                                return false;
                    }
                }
                else
                    return false;
            }
            else
                return false;
            return true;
        }
        #endregion
    }
}
