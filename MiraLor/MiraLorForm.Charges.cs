/*
 * Records POS charges for the selected tab and rebuilds that tab's transaction list on the form.
 * chargeProduct is the entry point for a sale: it calls addSellingOption, which shows a
 * selling-options dialog for each option group of the product. That call returns the comment text
 * and fills two lists: modifier products and discount expense transactions. chargeProduct then
 * saves the main transaction, charges each modifier by calling itself, and saves the discounts
 * linked to the main one. loadTransactions reads three result sets from getTransFromDB and turns
 * them into list rows, folding levy amounts in through addLevyAmountToTotal.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.ServiceModel;
using System.Windows.Forms;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Structs;
using TransactionTypes = JalvaVel.LordaliaWCF.Enums.TransactionTypes;
using RemoteResTypeEnum = JalvaVel.LordaliaWCF.Enums.RemoteResTypeEnum;

#endregion

namespace MiraLor
{
    public partial class MiraLorForm : Form
    {
        #region Methods

        /// <summary>
        /// Decides whether a modifier rule applies to the given product at the current charge time.
        /// It applies when the rule is for that product, its WeekDays list holds "1" for today, and
        /// the charge time falls inside the ValueFrom–ValueTo window if both are set. An empty
        /// WeekDays, a list without exactly seven entries, or any exception gives false.
        /// </summary>
        private bool modifierRuleValid(SdlModifierRules pModifierRule, int pProductID)
        {
            var mayAdd = false;

            DateTime ptmFrom;
            DateTime ptmTo;
            try
            {
                {
                    if (pModifierRule.ProductID != pProductID)
                        return false;

                    // mProductCharged set to DateTime.MinValue means no charge time has been
                    // recorded, so the current time is used instead.
                    var tmpProductCharged = (mProductCharged == DateTime.MinValue ? DateTime.Now : mProductCharged);
                    if (!string.IsNullOrEmpty(pModifierRule.WeekDays))
                    {
                        int asInt = (int) tmpProductCharged.DayOfWeek;
                        if (asInt >= 0)
                        {
                            string[] strDays = pModifierRule.WeekDays.Split(',');
                            // WeekDays is indexed by DayOfWeek, where Sunday is 0. For example,
                            // "0,1,1,1,1,1,0" matches Monday to Friday, and a charge on Saturday
                            // reads index 6, which is "0", so the rule is rejected.
                            if (strDays != null && strDays.Length == 7 && strDays[asInt].Trim() == "1")
                            {
                                // When either bound of the time window is missing, the rule holds
                                // all day on the chosen weekdays.
                                if (!string.IsNullOrEmpty(pModifierRule.ValueFrom) &&
                                    !string.IsNullOrEmpty(pModifierRule.ValueTo))
                                {
                                    ptmFrom = DateTime.MinValue;
                                    ptmTo = DateTime.MinValue;

                                    // Only the hour and minute of each bound are compared, and
                                    // both ends count as inside. For example, with a window of
                                    // 10:00–14:30, a charge at 14:30 matches and a charge at 14:31
                                    // does not. If either bound fails to parse, mayAdd stays
                                    // false.
                                    if (DateTime.TryParse(pModifierRule.ValueFrom, out ptmFrom) &&
                                        DateTime.TryParse(pModifierRule.ValueTo, out ptmTo))
                                        if ((tmpProductCharged.Hour > ptmFrom.Hour ||
                                             (tmpProductCharged.Hour == ptmFrom.Hour &&
                                              tmpProductCharged.Minute >= ptmFrom.Minute)) &&
                                            (tmpProductCharged.Hour < ptmTo.Hour ||
                                             (tmpProductCharged.Hour == ptmTo.Hour &&
                                              tmpProductCharged.Minute <= ptmTo.Minute)))
                                            mayAdd = true;
                                }
                                else
                                    mayAdd = true;
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // An error is logged rather than thrown, so the rule is treated as not applying.
                SdlDB.WriteLog(exc, SdlDB.LogType.Error);
            }

            return mayAdd;
        }

        /// <summary>
        /// Saves one POS charge on the selected tab, then saves whatever that charge produced.
        /// Modifier products are charged through recursive calls that carry the new TransactionID
        /// as pModifierTranID. Discount expense transactions are saved afterwards and linked to the
        /// same ID. If the tab is closed, nothing is saved and the form goes back instead.
        /// </summary>
        private void chargeProduct(int pProductID, int pQty, decimal pPrice, int pStorageAreaID,
            int pRoomProductID, int pModifierProdID, int pModifierTranID, int pCategoryID, 
            int pModifierID = -1, string pBarCode = "", bool pAskChargeAsDouble = false,
            int pPOSRateRuleID = -1, int pPOSRateRuleLinkID = -1, int pSubCategoryID = -1)
        {
            //Is Account/Room closed

            if (getPosTabClosed(true))
                back();
            else
            {
                // This list is filled by addSellingOption through ref. Each entry later becomes
                // its own recursive chargeProduct call.
                List<ModifierDetails> lModifiers = new List<ModifierDetails>();

                var prod = SdlCache.GetProduct(pProductID);

                BrameviaTransaction newTran =
                    SdlDB.DBServer.LoadTransaction(TransactionTypes.ProductCharge);

                var doubled = false;
                if (pAskChargeAsDouble)
                {
                    // If the user cancels the double prompt, the method returns before anything is
                    // saved or any selling-option dialog is shown.
                    if (!askChargeDouble(prod, ref doubled))
                        return;
                }

                // Modifier charges arrive with a category of -1, so the product's type is used as
                // the category.
                if (pCategoryID <= 0 && prod != null) pCategoryID = prod.ProductTypeID;


                newTran.POSComment = "";
                List<BrameviaTransaction> expTrans = null;
                //Recipe
                if (prod != null && prod.IsRecipe)
                {
                    // For a recipe, the dialogs for the recipe product come first. Each component
                    // returned for today then gets its own dialogs, unless the user chose to skip
                    // all of them. Every call appends to the same comment, modifier list and
                    // expense list.
                    List<int> recipeProducts = SdlDB.DBServer.GetRecipeProducts(pProductID,
                        DateTime.Now);
                    if (recipeProducts != null)
                    {
                        newTran.POSComment += addSellingOption(
                            prod, pStorageAreaID, prod.IsRecipe, pRoomProductID, ref lModifiers,
                            pPrice > 0, ref expTrans);
                        if (!mSkipAllModifiers)
                        {
                            foreach (int pid in recipeProducts)
                                newTran.POSComment += addSellingOption(
                                    pid, pStorageAreaID, prod.IsRecipe, pRoomProductID,
                                    ref lModifiers, pPrice > 0, ref expTrans);
                        }
                    }
                }
                else
                {
                    newTran.POSComment += addSellingOption(
                        prod, pStorageAreaID, prod != null && prod.IsRecipe, pRoomProductID, ref lModifiers,
                        pPrice > 0, ref expTrans);
                }

                // The comment is left trimmed, which drops the trailing newline that
                // buildModifierStr adds.
                if (newTran.POSComment.Trim().Length > 0)
                {
                    newTran.POSComment = (newTran.POSComment.Trim()).Substring(0,
                        newTran.POSComment.Trim().Length);
                }

                // The skip-all choice lasts for one charge only. It is reset here so that
                // recursive modifier charges and later sales show their dialogs again.
                mSkipAllModifiers = false;


                // A quantity of zero or less is charged as 1.
                newTran.Quantity = (short) (pQty <= 0
                    ? 1
                    : pQty);

                if (doubled) //Double
                {
                    // When the rate rule ID is 2 and the quantity is above 1, the quantity is
                    // halved with integer division before being doubled. For example, 3 becomes 1
                    // and then 2, and 4 becomes 2 and then 4. Without that rule, 3 becomes 6. The
                    // price is doubled in every case.
                    if (pPOSRateRuleID == 2 && pQty > 1)
                        newTran.Quantity = (short)(newTran.Quantity / 2);
                    newTran.Quantity = (short)(newTran.Quantity * 2);

                    newTran.IsPOSDouble = true;
                    pPrice *= 2;
                }

                if (pPrice != 0)
                {
                    // A nonzero price goes through the staff-account adjustment before it is
                    // stored as Amount.
                    pPrice = EmployeeAccount.GetStaffAmount(prod, pPrice, newTran.Quantity,
                        mSelectedPosTabID, newTran.StorageAreaID);
                }
                else if (lModifiers != null && lModifiers.Count > 0)
                {
                    // When the charge has no price of its own but the product has a rate price,
                    // the priced modifiers are made free. For example, a modifier priced 5 is
                    // changed to 0 before its recursive charge.
                    decimal prodPrice = getProductPrice(getRateType(pProductID), pProductID);
                    if (prodPrice != 0)
                    {
                        for (int i = 0; i < lModifiers.Count; i++)
                            if (lModifiers[i].Price > 0)
                            {
                                ModifierDetails lModifierDetails = lModifiers[i];
                                lModifierDetails.Price = 0;
                                lModifiers[i] = lModifierDetails;
                            }
                    }
                }

                newTran.Amount = pPrice;
                newTran.ProductID = pProductID;
                newTran.CategoryID = pCategoryID;

                if (pSubCategoryID > 0)
                {
                    newTran.SubCategoryID = pSubCategoryID;
                }

                newTran.Barcode = pBarCode;
                newTran.POSRateRuleID = pPOSRateRuleID;
                newTran.POSRateRuleLinkID = pPOSRateRuleLinkID;

                // For a rate-rule charge, the most recent non-cancelled unit price of the same
                // product on this tab without a rate rule is kept as PromotionalValue. If there is
                // no such row, PromotionalValue is left unchanged.
                if (newTran.POSRateRuleID > 0)
                {
                    String sqlText =
                        "SELECT TOP 1 UnitPrice FROM SdTransactions (NOLOCK) WHERE PosTabID=" +
                        mSelectedPosTabID +
                        " AND Cancel_TransactionID IS NULL AND ProductID=" + pProductID +
                        " AND POSRateRuleID IS NULL ORDER BY DateCreated DESC";

                    DataTable dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sqlText));
                    if (dt.Rows != null)
                    {
                        if (dt.Rows.Count > 0)
                        {
                            newTran.PromotionalValue = Convert.ToDecimal(dt.Rows[0][0]);
                        }
                    }
                }

                // For a modifier charge, the comment is the selling option's text, or the product
                // description if the option is not found. It gets a "*" prefix and no quantity,
                // for example "*Extra cheese\n".
                if (pModifierProdID > 0)
                {
                    SellingOptions comment =
                        SdlCache.SellingOptions.FirstOrDefault(a => a.CommentID == pModifierID);

                    newTran.Comments = buildModifierStr(0,
                        comment != null ? comment.Comment : (prod != null ? prod.Description : ""),
                        SdlCache.GetProductName(pModifierProdID), true);
                }
                else newTran.Comments = prod != null ? prod.Description : "";

                newTran.Modifier_TransactionID = pModifierTranID;

                var isLongStay = false;
                // Only the first entry in the returned tax list is used, and only when it is
                // active. CalculateTax fills in the long-stay flag and the tax label through ref,
                // and both are copied back onto the transaction.
                List<TaxInfo> lTAxInfos = SdlDB.DBServer.GetTaxInfos(pCategoryID, -1);
                if (lTAxInfos != null)
                {
                    for (int i = 0; i < lTAxInfos.Count; i++)
                    {
                        switch (i)
                        {
                            case 0:
                                if (lTAxInfos[i].mIsActive)
                                {
                                    newTran.Tax1ID = lTAxInfos[i].mTaxID;
                                    string tmpLabel = newTran.TaxLabel;
                                    newTran.Tax1 = SdlCache.CalculateTax(ref isLongStay, newTran.Amount,
                                        lTAxInfos[i].mTaxID,
                                        newTran.ProductID, DateTime.Now.Date, newTran.RateNameID,
                                        ref tmpLabel, newTran.Quantity);
                                    newTran.Tax1Perc = lTAxInfos[i].mPercentage;
                                    newTran.IsLongStay = isLongStay;
                                    newTran.TaxLabel = tmpLabel;
                                }
                                break;
                        }
                    }
                }

                newTran.PosTabID = mSelectedPosTabID;
                newTran.DateEffective = DateTime.Now;
                newTran.IsPOSPrinted = false;

                // The terminal's RateNameID is stored as PackageID when it is a package, and as
                // RateNameID otherwise, never as both.
                if (SdlDB.DBServer.IsPackage(SdlCache.ActiveTerminal.RateNameID))
                    newTran.PackageID = SdlCache.ActiveTerminal.RateNameID;
                else newTran.RateNameID = SdlCache.ActiveTerminal.RateNameID;
                newTran.POSTerminalID = SdlCache.ActiveTerminal.TerminalNo;
                newTran.StorageAreaID = pStorageAreaID;
                newTran.StockUpdated = false;
                newTran.StockExcluded = true;
                newTran.Room_ProductID = pRoomProductID;

                // The same override user ID is passed to every save in this charge, including the
                // expense saves below.
                int overwriteUserID = setChargedByUserID(ref newTran);

                // If the save fails, nothing after it runs. No modifier is charged and no discount
                // is saved.
                if (SdlDB.DBServer.SaveNewTransaction(ref newTran, chargeTransactionID: -1,
                    chargePlatedTransactionID: -1, pProductID: pProductID, pOrderFieldID: -1, pIsPOSTran: true,
                    pOverwriteUserID: overwriteUserID))
                {
                    // mChargedAsDouble shows whether this charge was doubled. The recursive
                    // modifier calls below reset it to false, because they never pass the double
                    // flag.
                    addTransactionToList(newTran);
                    mChargedAsDouble = doubled;
                    if (lModifiers.Count > 0)
                    {
                        // Each modifier is saved with Modifier_TransactionID set to the new ID.
                        // Because the recursion runs addSellingOption for the modifier product, it
                        // can open more dialogs.
                        foreach (ModifierDetails md in lModifiers)
                            chargeProduct(md.ProductID, md.Quantity, md.Price,
                                md.StorageAreaID, md.RoomProductID, md.ModifierProductID,
                                newTran.TransactionID, -1,
                                md.ModifierID);
                    }
                    // The discount expenses built by addSellingOption are saved only now, because
                    // they need the main transaction's ID as ModifierExpenseTranID.
                    if (expTrans != null && expTrans.Count > 0)
                    {
                        for (int i = 0; i < expTrans.Count; i++)
                        {
                            BrameviaTransaction lExpTRans = expTrans[i];
                            lExpTRans.ModifierExpenseTranID = newTran.TransactionID;
                            SdlDB.DBServer.SaveNewTransaction(ref lExpTRans, chargeTransactionID: -1,
                                chargePlatedTransactionID: -1, pProductID: -1, pOrderFieldID: -1, pIsPOSTran: true,
                                pOverwriteUserID: overwriteUserID);
                            addTransactionToList(lExpTRans);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds one comment line. It starts with "*" when the modifier has a product and "**"
        /// otherwise, and adds "N X " when the quantity is positive. For example, (2, "No ice", …)
        /// gives "**2 X No ice\n".
        /// </summary>
        private string buildModifierStr(decimal pQty, string pModifierText, string pProductName,
            bool pModifierHasProductID = false)
        {
            return (pModifierHasProductID ? "*" : "**") + (pQty > 0 ? pQty.ToString() + " X " : "") +
                   pModifierText + "\n";
        }

        /// <summary>
        /// Overload that resolves the product from the cache before running the dialog flow below.
        /// </summary>
        private string addSellingOption(int pProductID, int pStorageAreaID, bool pIsRecipe, int pRoomProductID,
            ref List<ModifierDetails> pMDlist, bool pMayAddDiscount, ref List<BrameviaTransaction> pTrans)
        {
            return addSellingOption(SdlCache.GetProduct(pProductID), pStorageAreaID, pIsRecipe, pRoomProductID, ref pMDlist,
                pMayAddDiscount, ref pTrans);
        }

        /// <summary>
        /// Shows the selling-option dialogs for one product and collects the results. Options
        /// without a product are returned as comment text. Options with a product are added to
        /// pMDlist. Discount transactions are added to pTrans. When the product has no active
        /// selling options, nothing is shown and "" is returned.
        /// </summary>
        private string addSellingOption(BrameviaProduct prod, int pStorageAreaID, bool pIsRecipe, int pRoomProductID,
            ref List<ModifierDetails> pMDlist, bool pMayAddDiscount, ref List<BrameviaTransaction> pTrans)
        {
            // pTrans is created before the early returns, so the caller always gets back a
            // non-null list to check.
            if (pTrans == null)
                pTrans = new List<BrameviaTransaction>();

            if (prod == null)
                return "";
            else if (prod.SellingOptions == null)
                return "";
            else if (!(prod.SellingOptions.Count > 0))
                return "";

            if (pMDlist == null)
                pMDlist = new List<ModifierDetails>();

            // The dialogs are shown only if at least one of the product's option IDs matches an
            // active cached option.
            var exists = false;
            foreach (int commentID in prod.SellingOptions)
            {
                foreach (SellingOptions so in SdlCache.SellingOptions)
                {
                    if (!so.IsActive)
                        continue;

                    if (commentID == so.CommentID)
                    {
                        exists = true;
                        break;
                    }
                }
                if (exists)
                    break;
            }

            string lCommentStr = "";
            List<int> lGroupsChecked = new List<int>();
            if (exists)
            {
                // These are the rules that pass modifierRuleValid for this product at the charge
                // time. Each dialog receives them, and they later drive the free-modifier and
                // discount steps.
                List<SdlModifierRules> modifierRules = SdlCache.ModifierRules == null
                    ? new List<SdlModifierRules>()
                    : SdlCache.ModifierRules.Where(R => modifierRuleValid(R, prod.ProductID))
                        .ToList();

                List<SdlModifierRules> buyQty = null;
                List<int> pPrevSelectedComments = new List<int>();

                foreach (var so in SdlCache.SellingOptions)
                {
                    if (!prod.SellingOptions.Contains(so.CommentID))
                        continue;

                    // Only one dialog is shown per GroupID. It is triggered by the first cached
                    // option of that group that belongs to the product, so two options in one
                    // group still produce one dialog.
                    if (lGroupsChecked.Contains(so.GroupID))
                        continue;
                    lGroupsChecked.Add(so.GroupID);

                    // Selections carry over between the group dialogs through PrevSelected. After
                    // each dialog, the list is replaced with the dialog's own copy.
                    SuhSellingOptions lSOf =
                        new SuhSellingOptions(prod.ProductID, SuhSellingOptions.FormType.SellingOptions, so.GroupID, -1,
                            pPrevSelectedComments);

                    lSOf.ModifierRules = modifierRules;
                    lSOf.ShowDialog(this);
                    pPrevSelectedComments = lSOf.PrevSelected;

                    // Skip-all stops the remaining groups for this product. It also sets
                    // mSkipAllModifiers, which makes chargeProduct skip the dialogs for the rest
                    // of the recipe components.
                    if (lSOf.SkipAll)
                    {
                        mSkipAllModifiers = true;
                        break;
                    }

                    if (lSOf.SkipProduct)
                    {
                        break;
                    }

                    if (pPrevSelectedComments == null)
                        pPrevSelectedComments = new List<int>();

                    // Each selected ID is matched to its active cached option. An option with a
                    // product becomes a ModifierDetails entry and is recorded as selected. An
                    // option without a product is appended to the comment text.
                    foreach (int commentID in lSOf.SelectedIDs)
                    {
                        foreach (SellingOptions sSO in SdlCache.SellingOptions)
                        {
                            if (!sSO.IsActive)
                                continue;

                            if (commentID == sSO.CommentID)
                            {
                                if (sSO.ProductID > 0)
                                {
                                    pPrevSelectedComments.Add(sSO.CommentID);
                                    var lMD = new ModifierDetails
                                    {
                                        ProductID = sSO.ProductID,
                                        Quantity = (int) sSO.Quantity,
                                        Price = sSO.Price,
                                        StorageAreaID = pStorageAreaID,
                                        RoomProductID = pRoomProductID,
                                        ModifierProductID = prod.ProductID,
                                        ModifierID = sSO.CommentID
                                    };

                                    pMDlist.Add(lMD);
                                }
                                else
                                {
                                    lCommentStr += buildModifierStr(sSO.Quantity, sSO.Comment, prod.Name);
                                }
                                break;
                            }
                        }
                    }
                }

                // Drops every modifier whose ModifierID is not in the final selected list,
                // stepping i back after each removal so that no entry is skipped. pMDlist can
                // already hold entries from earlier calls in the same charge, and those are
                // filtered against this list as well.
                if ((pMDlist != null && pMDlist.Count > 0) && (pPrevSelectedComments != null && pPrevSelectedComments.Count > 0))
                {
                    for (int i = 0; i < pMDlist.Count; i++)
                    {
                        var found = false;
                        for (int j = 0; j < pPrevSelectedComments.Count; j++)
                        {
                            if (pPrevSelectedComments[j] == pMDlist[i].ModifierID)
                            {
                                found = true;
                                break;
                            }
                        }

                        if (!found)
                        {
                            ModifierDetails mdD = pMDlist[i];
                            pMDlist.Remove(mdD);
                            i--;
                        }
                    }
                }

                if (modifierRules != null && modifierRules.Count > 0)
                    buyQty = modifierRules.Where(R => R.ProductID == prod.ProductID && R.ModifierRuleID == 1)
                        .ToList();

                if (buyQty != null && buyQty.Count > 0)
                {
                    if (pMDlist != null && pMDlist.Count > 0)
                    {
                        // For rule ID 1, the first ReplaceValueX priced modifiers become free. For
                        // example, with X=2 and prices [3,0,4,5], the result is [0,0,0,5]. When X
                        // is 0 or less, the loop stops after the first entry, clearing that entry
                        // only if it has a price.
                        for (int i = Convert.ToInt32(buyQty[0].ReplaceValueX), count = 0, j = 0;
                            j < pMDlist.Count;
                            j++)
                        {
                            if (pMDlist[j].Price > 0)
                            {
                                ModifierDetails mdd = pMDlist[j];
                                mdd.Price = 0;
                                count++;
                                pMDlist[j] = mdd;
                            }
                            if (count >= i)
                                break;
                        }
                    }
                }

                // Discounts are added only when the charge has a price and at least one modifier
                // was chosen. A rule with ID 4 or 5 qualifies when the number of modifiers is
                // greater than its ReplaceValueX. For example, with 3 modifiers, a rule with X=2
                // qualifies and a rule with X=3 does not.
                if (pMayAddDiscount &&
                    modifierRules != null && modifierRules.Count > 0 &&
                    pMDlist != null && pMDlist.Count > 0)
                {
                    int modifierCount = pMDlist.Count;
                    buyQty = modifierRules.Where(R => (R.ModifierRuleID == 4 || R.ModifierRuleID == 5)
                                                        && modifierCount > Convert.ToInt32(R.ReplaceValueX)).ToList();

                    if (buyQty != null && buyQty.Count > 0)
                    {
                        // When more than one rule qualifies, the user picks from them in
                        // SelectRateRuleForm, and the form's ModifierRules replaces the list.
                        if (buyQty.Count > 1)
                        {
                            SelectRateRuleForm rrForm = new SelectRateRuleForm(buyQty);
                            rrForm.ShowDialog();
                            buyQty = rrForm.ModifierRules;
                        }

                        if (buyQty != null && buyQty.Count > 0)
                        {
                            for (int i = 0; i < buyQty.Count; i++)
                            {
                                BrameviaTransaction discountTran =
                                    SdlDB.DBServer.LoadTransaction(TransactionTypes.OtherExpense);
                                discountTran.ExpenseTypeID = (int)ExpenseTypesIDs.POSDiscounts;
                                discountTran.DateEffective = DateTime.Now;
                                discountTran.Comments = "Discount on modifiers";
                                discountTran.ModifierRuleID = buyQty[i].ModifierRuleID;
                                discountTran.PosTabID = mSelectedPosTabID;
                                discountTran.POSTerminalID = SdlCache.ActiveTerminal.TerminalNo;
                                discountTran.IsPOSPrinted = true;
                                discountTran.Quantity = 1;

                                // For rule ID 4, the discount is a fixed negative ReplaceValueY.
                                // Otherwise, it is that percentage of the product's rate price.
                                // For example, a price of 80 with Y=10 gives -8.
                                if (buyQty[i].ModifierRuleID == 4)
                                    discountTran.Amount = -1 * (Convert.ToDecimal(buyQty[i].ReplaceValueY));
                                else
                                {
                                    decimal productPrice = getProductPrice(
                                        getRateType(prod.ProductID), prod.ProductID);
                                    discountTran.Amount = -1 * productPrice *
                                                    Convert.ToDecimal(buyQty[i].ReplaceValueY) / 100;
                                }
                                discountTran.Tax1 = 0m;
                                discountTran.Tax1Perc = 0;
                                int overwriteUserID = setChargedByUserID(ref discountTran);
                                // The discount is only queued at this point. chargeProduct saves
                                // it after the main charge succeeds.
                                pTrans.Add(discountTran);
                            }
                        }
                    }
                }
            }

            return lCommentStr;
        }

        /// <summary>
        /// When the selected tab changes, the selection is stored first, then the buttons are set,
        /// and then the close-table check runs, which can disable close buttons that
        /// doSButtonsEnable just set.
        /// </summary>
        private void TabsListView_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            setSelectedTable();
            doButtonsEnable();
            mayCloseTable();
        }

        /// <summary>
        /// Returns whether the selected tab may be closed. It is false when no tab is selected.
        /// With remote reservations active, the tab may close only if it has no external
        /// reservation. Otherwise, it may close only if it has no non-cancelled transaction linked
        /// to a reservation. This method disables buttons but never enables them.
        /// </summary>
        private bool mayCloseTable()
        {
            var mayClose = false;
            if (!(mSelectedPosTabID > 0))
                return mayClose;

            if (mRemoteRes.IsActive())
            {
                mayClose = SdlDB.DBServer.CountRows("SdPosTabs",
                    "WHERE PosTabID=" + SdlDB.SQLSetIdStr(mSelectedPosTabID) +
                    " AND ExternalReservationID IS NOT NULL") <= 0;

                // A NightsBridge tab that has an external reservation also loses its Close Account
                // button.
                if (!mayClose && mRemoteRes.SystemType == RemoteResTypeEnum.NightsBridge)
                {
                    buttonCloseAccount.Enabled = false;
                }
            }
            else
                mayClose = SdlDB.DBServer.CountRows("SdTransactions",
                    "WHERE PosTabID=" + SdlDB.SQLSetIdStr(mSelectedPosTabID) +
                    " AND ReservationID IS NOT NULL AND Cancel_TransactionID IS NULL") <= 0;
            if (!mayClose)
            {
                buttonCloseTable.Enabled = false;
            }

            return mayClose;
        }

        /// <summary>
        /// Sends three batched queries and returns them as one DataSet. Table 0 holds the tab's
        /// non-cancelled transactions in creation order. Table 1 holds untransferred totals grouped
        /// by reservation and account. Table 2 holds untransferred account totals for a tab without
        /// reservations, limited to tabs with no CNOrigPosTabID.
        /// </summary>
        private DataSet getTransFromDB()
        {
            var sql =
                " SELECT Comments " +
                " ,(SELECT ProductID FROM SdReservations (NOLOCK) WHERE ReservationId = Room_ProductID) AS ProductID " +
                " ,Quantity " +
                " ,UnitPrice " +
                " ,Amount " +
                " ,TransactionID " +
                " ,IsPOSPrinted " +
                " ,POSComment " +
                " ,DateCreated " +
                " ,(SELECT SellingOptions FROM SdlProducts P (NOLOCK) WHERE P.ProductID=SdTransactions.ProductID) " +
                " AS SellingOptions " +
                " ,ReservationID " +
                " ,LevyID " +
                " ,CategoryID " +
                " ,HasBeenPlated " +
                " ,Modifier_TransactionID " +
                " ,(SELECT PT.PlateControl FROM SdlProductTypes PT (NOLOCK) WHERE PT.ProductTypeID=SdTransactions.CategoryID) " +
                " AS PlateControlled " +
                " ,PosRateRuleID " +
                " ,ProcessMessage " +
                " ,PaymentTypeID " +
                " FROM SdTransactions (NOLOCK)" +
                " WHERE PosTabID=" + mSelectedPosTabID.ToString() + " AND Cancel_TransactionID IS NULL" +
                " ORDER BY DateCreated";

            // When deleted tables are shown, the reservation totals also count the tab's external
            // reservation and account, and they add the tab name.
            if (mShowDeletedTables)
            {
                sql = sql +
                      " SELECT AccountID" +
                      " ,ReservationID" +
                      " ,SUM(UnitPrice)" +
                      " ,SUM(Amount)" +
                      " ,(CASE WHEN SdTransactions.AccountID IS NOT NULL OR (((SELECT SdPosTabs.ExternalAccountID FROM SdPosTabs (NOLOCK) WHERE SdPosTabs.PosTabID=" +
                      mSelectedPosTabID.ToString() + ") IS NOT NULL))" +
                      " THEN (SELECT A.Name FROM " + SdlCache.GetSharedTableName("SdAccounts") +
                      " A (NOLOCK) WHERE A.AccountID=SdTransactions.AccountID OR " +
                      "((SELECT SdPosTabs.ExternalAccountID FROM SdPosTabs (NOLOCK) WHERE SdPosTabs.PosTabID=" +
                      mSelectedPosTabID.ToString() + ") IS NOT NULL)) END) AS AccountName " +
                      " ,(SELECT Name FROM SdPosTabs (NOLOCK) WHERE SdPosTabs.PosTabID=" + mSelectedPosTabID.ToString() +
                      ") " +
                      " AS PosTabName" +
                      " FROM SdTransactions (NOLOCK)" +
                      " WHERE (ReservationID IS NOT NULL OR ((SELECT SdPosTabs.ExternalReservationID FROM SdPosTabs (NOLOCK) WHERE SdPosTabs.PosTabID=" +
                      mSelectedPosTabID.ToString() + ") IS NOT NULL)) AND PosTabID=" + mSelectedPosTabID.ToString() +
                      " AND IsTransferred=" +
                      SdlDB.SQLBoolean(false) + " AND Cancel_TransactionID IS NULL" +
                      " GROUP BY ReservationID,AccountID";
            }
            else
            {
                sql = sql +
                      " SELECT AccountID" +
                      " ,ReservationID" +
                      " ,SUM(UnitPrice)" +
                      " ,SUM(Amount)" +
                      " ,(CASE WHEN SdTransactions.AccountID IS NOT NULL" +
                      " THEN (SELECT A.Name FROM " + SdlCache.GetSharedTableName("SdAccounts") +
                      " A (NOLOCK) WHERE A.AccountID=SdTransactions.AccountID) END) AS AccountName" +
                      " FROM SdTransactions (NOLOCK)" +
                      " WHERE ReservationID IS NOT NULL AND PosTabID=" + mSelectedPosTabID.ToString() +
                      " AND IsTransferred=" + SdlDB.SQLBoolean(false) + " AND Cancel_TransactionID IS NULL" +
                      " GROUP BY ReservationID,AccountID";
            }

            sql = sql +
                  " SELECT (SELECT A.Name FROM " + SdlCache.GetSharedTableName("SdAccounts") +
                  " A (NOLOCK) WHERE A.AccountID=SdTransactions.AccountID)" +
                  " ,SUM(UnitPrice)" +
                  " ,SUM(Amount)" +
                  " ,(SELECT Name FROM SdPosTabs (NOLOCK) WHERE SdPosTabs.PosTabID=" + mSelectedPosTabID.ToString() +
                  ") " +
                  " AS PosTabName" +
                  " ,(SELECT SdPosTabs.ExternalAccountID FROM SdPosTabs (NOLOCK) WHERE SdPosTabs.PosTabID=" +
                  mSelectedPosTabID.ToString() + ")" +
                  " FROM SdTransactions (NOLOCK)" +
                  " WHERE (ReservationID IS NULL AND ((SELECT SdPosTabs.ExternalReservationID FROM SdPosTabs (NOLOCK) WHERE SdPosTabs.PosTabID=" +
                  mSelectedPosTabID.ToString() + ") IS NULL)) AND (AccountID IS NOT NULL OR ((SELECT SdPosTabs.ExternalAccountID FROM SdPosTabs (NOLOCK) WHERE SdPosTabs.PosTabID=" +
                  mSelectedPosTabID.ToString() + ") IS NOT NULL))" +
                  " AND PosTabID=" + mSelectedPosTabID.ToString() +
                  " AND IsTransferred=" + SdlDB.SQLBoolean(false) + " AND Cancel_TransactionID IS NULL" +
                  " AND ((SELECT SdPosTabs.CNOrigPosTabID FROM SdPosTabs (NOLOCK) WHERE SdPosTabs.PosTabID=" +
                  mSelectedPosTabID.ToString() + ") IS NULL)" +
                  " GROUP BY AccountID";

            DataSet theDs = SdlDB.DBServer.GetDataSet1(sql);

            // A null result becomes an empty DataSet, so the caller never gets null.
            if (theDs == null)
                theDs = new DataSet();
            return theDs;
        }

        /// <summary>
        /// Rebuilds the transaction list for the selected tab. mLoadingTransactions is true while
        /// the list is rebuilt. The finally block clears the flag and refreshes the buttons even
        /// when loading fails.
        /// </summary>
        private void loadTransactions(bool pRecalcSeparatorIndexes = false)
        {
            if (!SdlDB.Active)
                return;

            mLoadingTransactions = true;

            try
            {
                try
                {
                    // Before the list is rebuilt, it records where the separator rows sit among
                    // the unchecked items. A separator at index 0 or 1 is ignored, and so is a
                    // separator that directly follows another separator. mSeparatorIndexes keeps
                    // its previous value unless this recalculation runs.
                    if (pRecalcSeparatorIndexes && SdlCache.ActiveTerminal.ShowSeparator)
                    {
                        var lItms = new List<ListViewItem>();
                        mSeparatorIndexes = new List<int>();
                        for (int i = 0; (i < TransactionsListView.Items.Count); i++)
                        {
                            if (TransactionsListView.Items[i].Checked || (TransactionsListView.Items[i].Text == mSeparatorText && i <= 1))
                                continue;
                            lItms.Add(TransactionsListView.Items[i]);
                        }

                        var lPreviousTxt = "";
                        for (int i = 0; i < lItms.Count; i++)
                        {
                            if (lItms[i].Text == mSeparatorText && lPreviousTxt != mSeparatorText)
                                mSeparatorIndexes.Add(i);
                            lPreviousTxt = lItms[i].Text;
                        }
                    }

                    var tList = new List<ListViewItem>();
                    if (mSelectedPosTabID > 0)
                    {
                        int pOnlineOrderID = getOnlineOrderID();

                        ListViewItem lItem;
                        DataTable dt;
                        var hideCancelButtonBack = false;
                        DataSet theDs = getTransFromDB();

                        if (validateDataSet(theDs))
                        {
                            dt = theDs.Tables[0];
                            foreach (DataRow row in dt.Rows)
                            {
                                // Column 11 is LevyID. Levy rows are not shown separately, because
                                // their amount is folded into the source row through
                                // addLevyAmountToTotal.
                                if (SdlDB.SQLGetId(row[11]) > 0) continue;
                                        
                                lItem = new ListViewItem(SdlDB.SQLGetString(row[0]));
                                lItem.SubItems.Add(Convert.ToInt16(row[2]).ToString());

                                decimal lAmount = addLevyAmountToTotal(SdlDB.SQLGetId(row[5]),
                                    SdlDB.SQLGetDecimal(row[4]));

                                // The unit price shown is the total including levies divided by
                                // the quantity. For example, an amount of 20 plus a levy of 2 with
                                // quantity 2 shows 11.00.
                                decimal lUnitPrice = Convert.ToInt16(row[2]) > 1
                                    ? lAmount/Convert.ToInt16(row[2])
                                    : lAmount;
                                lItem.SubItems.Add(lUnitPrice.ToString("0.00"));
                                lItem.SubItems.Add(lAmount.ToString("0.00"));
                                // The sub-items after the time come from these columns in order:
                                // 9, 10, 16, 17, 12 and 18. This places column 12 at sub-item 9,
                                // which the docket-text check below reads.
                                lItem.SubItems.Add(SdlDB.SQLGetDateTime(row[8]).ToString("hh:mm:ss tt"));
                                lItem.SubItems.Add(SdlDB.SQLGetString(row[9]));
                                int lSellingOptions = SdlDB.SQLGetId(row[10]);
                                lItem.SubItems.Add(lSellingOptions > 0 ? lSellingOptions.ToString() : "");
                                int lModPID = SdlDB.SQLGetId(row[16]);
                                lItem.SubItems.Add(lModPID > 0 ? lModPID.ToString() : "");
                                lItem.SubItems.Add(SdlDB.SQLGetString(row[17]));
                                lItem.SubItems.Add(SdlDB.SQLGetString(row[12]));
                                int lCancelID = SdlDB.SQLGetId(row[18]);
                                lItem.SubItems.Add(lCancelID.ToString());
                                lItem.Tag = SdlDB.SQLGetId(row[5]);

                                // An unprinted row is shown in beige. It also disables Back,
                                // unless deleted tables are shown or the tab has an online order.
                                if (!(SdlDB.SQLGetBoolean(row[6])))
                                {
                                    lItem.BackColor = Color.Beige;
                                    if(!hideCancelButtonBack && !mShowDeletedTables)
                                        if(pOnlineOrderID<=0)
                                            hideCancelButtonBack = true;
                                }

                                // A top-level row in a plate-controlled category that has not been
                                // plated is shown in red.
                                if (SdlDB.SQLGetId(row[14]) <= 0 && SdlDB.SQLGetBoolean(row[15]))
                                {
                                    if (!SdlDB.SQLGetBoolean(row[13]))
                                        lItem.ForeColor = Color.Red;

                                }


                                if (lCancelID > 0 && mShowDeletedTables)
                                    lItem.ForeColor = Color.Gray;

                                tList.Add(lItem);
                                // Each line of POSComment becomes its own row, tagged -2 instead
                                // of with a transaction ID.
                                if (SdlDB.SQLGetString(row[7]) != "")
                                {
                                    string[] lMsgs = SdlDB.SQLGetString(row[7]).Split('\n');

                                    foreach (string s in lMsgs)
                                    {
                                        lItem = new ListViewItem(s);
                                        lItem.Tag = -2;
                                        tList.Add(lItem);
                                    }
                                }

                                // A separator row is inserted when the list length reaches a
                                // recorded separator position, which restores the separator to
                                // where it stood before the rebuild.
                                if (SdlCache.ActiveTerminal.ShowSeparator &&
                                    mSeparatorIndexes.Contains(tList.Count))
                                {
                                    lItem = new ListViewItem(mSeparatorText);
                                    lItem.Tag = -2;
                                    tList.Add(lItem);
                                }
                            }
                        }

                        if (hideCancelButtonBack)
                            buttonBack.Enabled = false;
                        else if (!buttonBack.Enabled)
                            buttonBack.Enabled = true;

                        // The docket button reads "Add Message" when any printed, non-comment row
                        // has a positive value in sub-item 9. Otherwise it reads "Print Docket".
                        if ((tList.Where(
                            T =>
                                !(String.IsNullOrEmpty((T.SubItems[0].Text))) &&
                                T.SubItems[0].Text.StartsWith("*") == false &&
                                T.SubItems.Count > 9 &&
                                !(String.IsNullOrEmpty(T.SubItems[9].Text)) &&
                                Convert.ToInt32(T.SubItems[9].Text) > 0 && T.BackColor != Color.Beige)).ToList().Count >
                            0)
                            buttonDocket.Text = "Add Message";
                        else buttonDocket.Text = "Print Docket";

                        if (validateDataSet(theDs))
                        {
                            // The reservation and account totals are appended after the
                            // transaction rows, but only when those result tables are present.
                            if (theDs.Tables.Count > 1) getTransactionsOnReservation(ref tList, theDs.Tables[1]);
                            if (theDs.Tables.Count > 2) getTransactionsOnAccount(ref tList, theDs.Tables[2]);
                        }
                    }

                    // The list is packed even when no tab is selected. In that case tList is
                    // empty.
                    packListViewTrans(tList, true);


                }
                catch (Exception exc)
                {
                    // Any error during loading is rethrown wrapped in a general message. The
                    // finally block still runs.
                    throw new Exception("Could not load the transactions", exc);
                }
            }
            finally
            {
                mLoadingTransactions = false;
                enableTranButtons();
                doButtonDocketTextEnabled();
            }
        }

        /// <summary>
        /// Returns pAmount plus the amounts of all transactions whose LevySource_TransactionID is
        /// pTranID. For example, 20 with levies of 1.5 and 0.5 gives 22. An ID of 0 or less returns
        /// pAmount unchanged.
        /// </summary>
        private static decimal addLevyAmountToTotal(int pTranID, decimal pAmount)
        {
            if (!(pTranID > 0))
                return pAmount;

            try
            {
                var lTrans = new BrameviaTransaction();
                SdlDB.DBServer.InitialiseTransaction(ref lTrans,TransactionTypes.ProductCharge);
                List<BrameviaTransaction> trans =
                    SdlDB.DBServer.LoadTransactions(lTrans,
                        " WHERE LevySource_TransactionID=" + pTranID.ToString());
                if (trans != null && trans.Count > 0)
                {
                    foreach (BrameviaTransaction t in trans)
                    {
                        pAmount += t.Amount;
                    }
                }
            }
            catch (Exception exc)
            {
                // Errors are rethrown with context, so they reach the wrapper in loadTransactions.
                throw new Exception("Could not add POS levy amount to total", exc);
            }

            return pAmount;
        }
        #endregion
    }
}
