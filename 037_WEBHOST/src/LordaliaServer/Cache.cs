/*
 * Each LoadAll method runs one SELECT through the partial class's list, table or loadTerminals
 * helpers and returns the rows as contract types, most ordered by Name. Aliases in the SQL give
 * columns the names of the contract's members, including the m-prefixed members of AccountsStruct,
 * LevyInfo and TaxInfo. The lookup region hands out blank new items with ID -1 and saves edited
 * ones through save, given a table, a key column and name/value pairs. The key it returns is
 * written back into the ref argument.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Structs;

namespace LordaliaServer
{
    /// <summary>
    /// The venue's lists that SdlCache loads at start (and the back-office screens after a change): each read from
    /// its table, the columns named as the contract's members.
    /// </summary>
    public partial class LordaliaServer
    {
        /// <summary>
        /// Loads nothing itself; it only clears GarletorCache through Reset.
        /// </summary>
        public void LoadCache()
        {
            BelraBex.GarletorCache.Reset();
        }

        public List<BrameviaProduct> LoadAllProducts()
        {
            // The aliases add contract names for columns whose names differ (SmallUnitProductID as
            // SmallUnitsProductID, StockItem as IsStockItem); the * still returns the original
            // columns as well.
            return list<BrameviaProduct>("SELECT *,SmallUnitProductID AS SmallUnitsProductID,StockItem AS IsStockItem,MeasurementTypeId AS MeasurementTypeID FROM SdlProducts ORDER BY Name");
        }

        public List<BrameviaProductType> LoadAllProductTypes1()
        {
            // Product types need extra work after loading, so they are built in two steps rather
            // than from the query alone.
            List<BrameviaProductType> types = list<BrameviaProductType>("SELECT * FROM SdlProductTypes ORDER BY Name");
            foreach (BrameviaProductType t in types)
            {
                // Both flags come from ProductTypeType, so at most one of them is true for a type.
                t.IsAccommodation = t.ProductTypeType == JalvaVel.LordaliaWCF.Enums.ProductTypeTypes.Accomodation;
                t.IsConference = t.ProductTypeType == JalvaVel.LordaliaWCF.Enums.ProductTypeTypes.Conference;
                // One extra query per type: SxCategoryStorageArea is filtered on CategoryID using
                // the type's ProductTypeID, and a type with no rows gets an empty list.
                t.StorageAreas = table("SELECT StorageAreaID FROM SxCategoryStorageArea WHERE CategoryID=@p0", t.ProductTypeID).Rows.Cast<System.Data.DataRow>().Select(r => Convert.ToInt32(r[0])).ToList();
            }
            return types;
        }

        public List<SubCategory> LoadAllSubCategories()
        {
            // SubCategoryID is returned a second time as CategoryID.
            return list<SubCategory>("SELECT *,SubCategoryID AS CategoryID FROM SdlSubCategories ORDER BY Name");
        }

        public List<AccountsStruct> LoadAllAccounts()
        {
            // ISNULL(IsActive,1) makes an account with no IsActive value count as active; levies
            // and taxes use the same rule.
            return list<AccountsStruct>("SELECT AccountID AS mAccountID,AccountTypeID AS mAccountTypeID,ISNULL(IsActive,1) AS mIsActive,Name AS mName,ExcludeGratuities AS mExcludeGratuities FROM SdAccounts ORDER BY Name");
        }

        public List<SdlContactText1> LoadAllContactText1s()
        {
            return list<SdlContactText1>("SELECT * FROM GarletorContactText1s ORDER BY Name");
        }

        public List<SdlContactText2> LoadAllContactText2s()
        {
            return list<SdlContactText2>("SELECT * FROM GarletorContactText2s ORDER BY Name");
        }

        public List<BrameviaRateName> LoadAllRateNames()
        {
            // Taken from BelraBex's BrameviaRateNames rather than a query, each copied into the
            // contract's BrameviaRateName.
            return BelraBex.BrameviaRateNames.LoadAll().Select(r => copy<BrameviaRateName>(r)).ToList();
        }

        public List<SdlUser> LoadAllUsers()
        {
            // The shared user query, ordered by surname and then first name.
            return list<SdlUser>(cUserSelect + " ORDER BY Lastname,Firstname");
        }

        public List<BrameviaTerminal> LoadAllTerminals()
        {
            // Uses loadTerminals instead of list, adds TermName and TermNo aliases, and orders by
            // terminal number rather than name.
            return loadTerminals("SELECT *,TerminalName AS TermName,TerminalNo AS TermNo FROM SdPosTerminals ORDER BY TerminalNo");
        }

        public List<SdlCountry> LoadAllCountries()
        {
            // Only the ID (from CountryID) and the name are selected.
            return list<SdlCountry>("SELECT CountryID AS ID,Name FROM SlCountries ORDER BY Name");
        }

        public List<SdlExpenseType> LoadAllExpenseTypes()
        {
            return list<SdlExpenseType>("SELECT * FROM SdlExpenseTypes ORDER BY Name");
        }

        public List<SdlMarketCategory> LoadAllMarketCategories()
        {
            return list<SdlMarketCategory>("SELECT * FROM SdlMarketCategories ORDER BY Name");
        }

        public List<SdlReservationTextThree> LoadAllReservationText3s()
        {
            return list<SdlReservationTextThree>("SELECT * FROM SdlReservationText3s ORDER BY Name");
        }

        public List<SdlReferal> LoadAllReferals()
        {
            return list<SdlReferal>("SELECT * FROM SdlReferals ORDER BY Name");
        }

        public List<SdlPOSRateRules> LoadAllPosRateRules()
        {
            // Rule tables are ordered by their IDs, not by name.
            return list<SdlPOSRateRules>("SELECT * FROM SdlPOSRateRules ORDER BY POSRateRuleID");
        }

        public List<SdlModifierRules> LoadAllModifierRules()
        {
            return list<SdlModifierRules>("SELECT * FROM SdlModifierRules ORDER BY ModifierRuleID");
        }

        public List<SellingOptions> LoadAllSellingOptions()
        {
            // Ordered by group first, so options of one group come together.
            return list<SellingOptions>("SELECT * FROM SdlSellingOptions ORDER BY GroupID,CommentID");
        }

        public List<SdlPaymentType> LoadAllPaymentTypes()
        {
            return list<SdlPaymentType>("SELECT * FROM SdlPaymentTypes ORDER BY Name");
        }

        public List<LevyInfo> LoadAllLevies()
        {
            return list<LevyInfo>("SELECT LevyID AS mLevyID,Name AS mName,AccomOnly AS mAccomOnly,ISNULL(IsActive,1) AS mIsActive FROM SdlLevies ORDER BY Name");
        }

        public List<BrameviaCurrency> LoadAllCurrencies()
        {
            return list<BrameviaCurrency>("SELECT * FROM SdlCurrencies ORDER BY Name");
        }

        public List<ProductVolume> LoadAllProductVolumes()
        {
            // Ordered by size, smallest first; weights below do the same with AmountInMG.
            return list<ProductVolume>("SELECT * FROM SdlProductVolumes ORDER BY AmountInML");
        }

        public List<ProductWeight> LoadAllProductWeights()
        {
            return list<ProductWeight>("SELECT * FROM SdlProductWeights ORDER BY AmountInMG");
        }

        public List<TaxInfo> LoadAllTaxes()
        {
            return list<TaxInfo>(cTaxSelect + " ORDER BY Name");
        }

        public List<SdlReservationStatus> LoadAllReservationStatuses()
        {
            return list<SdlReservationStatus>("SELECT * FROM SdlReservationStatuses ORDER BY ReservationStatusID");
        }

        public List<SdlAccountType> LoadAllAccountTypes()
        {
            return list<SdlAccountType>("SELECT * FROM SdlAccountTypes ORDER BY Name");
        }

        /// <summary>
        /// The one column list for every tax query; callers append a WHERE and an ORDER BY.
        /// </summary>
        private const string cTaxSelect = "SELECT TaxID AS mTaxID,Percentage AS mPercentage,ISNULL(IsActive,1) AS mIsActive,Name AS mName,RuleActive AS mRuleActive,RuleDays AS mRuleDays,RulePercentage AS mRulePercentage FROM SdlTaxes";

        public List<TaxInfo> GetTaxInfos(int pCategoryID, int pReservationID)
        {
            // Taxes linked to the product type through SxProductTypeTax; only pCategoryID reaches
            // the query, as @p0.
            return list<TaxInfo>(cTaxSelect + " WHERE TaxID IN (SELECT TaxID FROM SxProductTypeTax WHERE ProductTypeID=@p0) ORDER BY TaxID", pCategoryID);
        }

        public List<TaxInfo> GetLevyTaxInfos(int pLevyID)
        {
            // The same select, limited to taxes linked to the levy through SxLevyTax.
            return list<TaxInfo>(cTaxSelect + " WHERE TaxID IN (SELECT TaxID FROM SxLevyTax WHERE LevyID=@p0) ORDER BY TaxID", pLevyID);
        }

        public void ReloadAccount()
        {
        }

        public void ReloadMarketCategories()
        {
        }

        public void ReloadReferals()
        {
        }

        public void ReloadReservationText3s()
        {
        }

        #region Lookup elements

        public SdlContactText1 LoadContactText1()
        {
            // A blank item: ID -1, active, empty name; SaveContactText1 passes that ID to save as
            // the current key.
            return new SdlContactText1 { ContactText1ID = -1, IsActive = true, Name = "" };
        }

        public SdlContactText2 LoadContactText2()
        {
            return new SdlContactText2 { ContactText2ID = -1, IsActive = true, Name = "" };
        }

        public void SaveContactText1(ref SdlContactText1 pContactText)
        {
            // save gets the table, key column and current key, then alternating column names and
            // values; its result becomes ContactText1ID, so through the ref the caller sees the
            // assigned key.
            pContactText.ContactText1ID = save("GarletorContactText1s", "ContactText1ID", pContactText.ContactText1ID, "Name", pContactText.Name, "IsActive", pContactText.IsActive);
        }

        public void SaveContactText2(ref SdlContactText2 pContactText)
        {
            pContactText.ContactText2ID = save("GarletorContactText2s", "ContactText2ID", pContactText.ContactText2ID, "Name", pContactText.Name, "IsActive", pContactText.IsActive);
        }

        public SdlMarketCategory LoadMarketCategory()
        {
            return new SdlMarketCategory { MarketCategoryID = -1, IsActive = true, Name = "" };
        }

        public void SaveMarketCategory(ref SdlMarketCategory pMarketCategory)
        {
            // Same pattern as SaveContactText1, on SdlMarketCategories; referrals and reservation
            // texts below follow it too.
            pMarketCategory.MarketCategoryID = save("SdlMarketCategories", "MarketCategoryID", pMarketCategory.MarketCategoryID, "Name", pMarketCategory.Name, "IsActive", pMarketCategory.IsActive);
        }

        public SdlReferal LoadReferal()
        {
            return new SdlReferal { ReferalID = -1, IsActive = true, Name = "" };
        }

        public void SaveReferal(ref SdlReferal pReferal)
        {
            pReferal.ReferalID = save("SdlReferals", "ReferalID", pReferal.ReferalID, "Name", pReferal.Name, "IsActive", pReferal.IsActive);
        }

        public SdlReservationTextThree LoadReservationText3()
        {
            return new SdlReservationTextThree { ReservationText3ID = -1, IsActive = true, Name = "" };
        }

        public void SaveReservationText3(ref SdlReservationTextThree pText)
        {
            pText.ReservationText3ID = save("SdlReservationText3s", "ReservationText3ID", pText.ReservationText3ID, "Name", pText.Name, "IsActive", pText.IsActive);
        }

        public SdlExpenseType LoadExpenseType()
        {
            // Unlike the other blank items, no IsActive is set here.
            return new SdlExpenseType { ExpenseTypeID = -1, Name = "" };
        }

        #endregion
    }
}
