using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;

namespace BelraBex
{
    /// <summary>A named pack volume (ml) of stock products.</summary>
    public class ProductVolume
    {
        public string Name;
        public double AmountInML;
    }

    /// <summary>A named pack weight (mg) of stock products.</summary>
    public class ProductWeight
    {
        public string Name;
        public double AmountInMG;
    }

    /// <summary>
    /// The server's cache of venue data for the newer classes: the active venue, users, products,
    /// product types, taxes, levies, terminals and the invoice layout. Each list is read from the
    /// database (SqlClient) the first time it is asked for and kept until Reset. Loading products
    /// and product types also fills the older caches (BrameviaProducts, BrameviaProductTypes) when
    /// they are empty, so both generations see the same lists.
    /// </summary>
    public partial class GarletorCache
    {
        private static SdlVenueInfo mActiveVenue;
        private static List<SdlUser> mUsers;
        private static List<BrameviaProduct> mProductList;
        private static List<BrameviaProductType> mProductTypeList;
        private static List<BrameviaTaxes.TaxInfo> mTaxList;
        private static List<BrameviaTerminal> mTerminals;
        private static List<BrameviaRateName> mRateNames;
        private static BrameviaInvoiceLayout mInvoiceLayout;
        public static List<ProductVolume> ProductVolumes = new List<ProductVolume>();
        public static List<ProductWeight> ProductWeights = new List<ProductWeight>();

        /// <summary>
        /// Price excluding tax, tax, profit and gross profit percentage of a selling price.
        /// </summary>
        public struct CalculationType
        {
            public decimal mPriceIncl;
            public decimal mPriceExcl;
            public decimal mTax;
            public decimal mCostPrice;
            public decimal mProfit;
            public decimal mGpPercentage;
        }

        /// <summary>Empties every list, so the next use reads the database again.</summary>
        public static void Reset()
        {
            mUsers = null;
            mProductList = null;
            mProductTypeList = null;
            mTaxList = null;
            mTerminals = null;
            mRateNames = null;
            mInvoiceLayout = null;
        }

        /// <summary>The venue the server works for; the older venue cache's active venue until set.</summary>
        public static SdlVenueInfo ActiveVenue
        {
            get { return mActiveVenue ?? GarletorVenues.ActiveVenue; }
            set { mActiveVenue = value; }
        }

        #region Users

        public static List<SdlUser> Users
        {
            get
            {
                if (mUsers == null) mUsers = SdlUser.LoadAll();
                return mUsers;
            }
        }

        public static string GetUserFirstLastName(int pUserID)
        {
            SdlUser user = Users.FirstOrDefault(u => u.UserID == pUserID);
            return user == null ? "" : (user.Firstname + " " + user.Lastname).Trim();
        }

        /// <summary>The user's name, or "Unknown" for a user the cache does not hold.</summary>
        public static string UserDisplayName(int pUserID)
        {
            string name = GetUserFirstLastName(pUserID);
            return name.Length > 0 ? name : "Unknown";
        }

        #endregion

        #region Products

        public static List<BrameviaProduct> Products
        {
            get
            {
                if (mProductList == null)
                {
                    mProductList = BrameviaProducts.LoadAll();
                    if (BrameviaProducts.mProducts == null) BrameviaProducts.mProducts = mProductList.ToArray();
                }
                return mProductList;
            }
        }

        public static List<BrameviaProductType> ProductTypes
        {
            get
            {
                if (mProductTypeList == null)
                {
                    mProductTypeList = loadProductTypes();
                    if (BrameviaProductTypes.mProductTypes == null) BrameviaProductTypes.mProductTypes = mProductTypeList.ToArray();
                }
                return mProductTypeList;
            }
        }

        public static BrameviaProduct GetProduct(int pProductID)
        {
            return pProductID > 0 ? Products.FirstOrDefault(p => p.ProductID == pProductID) : null;
        }

        /// <summary>The ID of the product with this name; -1 when there is none.</summary>
        public static int GetProductID(string pName)
        {
            BrameviaProduct product = Products.FirstOrDefault(p => string.Equals(p.Name, pName, StringComparison.OrdinalIgnoreCase));
            return product == null ? -1 : product.ProductID;
        }

        public static BrameviaProductType GetProductType(int pProductTypeID)
        {
            return ProductTypes.FirstOrDefault(t => t.ProductTypeID == pProductTypeID);
        }

        public static bool IsAccommodation(int pProductID)
        {
            BrameviaProduct product = GetProduct(pProductID);
            BrameviaProductType type = product == null ? null : GetProductType(product.ProductTypeID);
            return type != null && type.IsAccommodation;
        }

        public static bool IsConference(int pProductID)
        {
            BrameviaProduct product = GetProduct(pProductID);
            BrameviaProductType type = product == null ? null : GetProductType(product.ProductTypeID);
            return type != null && type.IsConference;
        }

        /// <summary>True for a product type that is neither accommodation nor conference.</summary>
        public static bool IsTypeNonAccommodation(int pProductTypeID)
        {
            BrameviaProductType type = GetProductType(pProductTypeID);
            return type != null && !type.IsAccommodation && !type.IsConference;
        }

        public static string GetProductTypeNameFromProductTypeID(int pProductTypeID)
        {
            BrameviaProductType type = GetProductType(pProductTypeID);
            return type == null ? "" : type.Name;
        }

        public static string GetProductTypeNameFromProductID(int pProductID)
        {
            BrameviaProduct product = GetProduct(pProductID);
            return product == null ? "" : GetProductTypeNameFromProductTypeID(product.ProductTypeID);
        }

        public static string GetSubCategoryName(int pSubCategoryID)
        {
            return lookupName("SELECT Name FROM SdlSubCategories WHERE SubCategoryID=@ID", pSubCategoryID);
        }

        /// <summary>The title's name ("Mr", "Dr"); "" when there is none.</summary>
        public static string GetTitle(int pTitleID)
        {
            return lookupName("SELECT Name FROM GarletorTitles WHERE TitleID=@ID", pTitleID);
        }

        public static string GetStorageAreaName(int pStorageAreaID)
        {
            return lookupName("SELECT Name FROM GarletorStorageAreas WHERE AreaID=@ID", pStorageAreaID);
        }

        private static string lookupName(string pSql, int pID)
        {
            if (pID <= 0) return "";
            using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
            {
                db.CreateCommand(pSql);
                db.AddParameter("@ID", DbType.Int32, pID, ParameterDirection.Input);
                object name = db.ExecuteScalar();
                return name == null || name == DBNull.Value ? "" : name.ToString();
            }
        }

        /// <summary>The contents of one unit: its sales quantity, or a litre (1000 ml) or kilogram (1000000 mg).</summary>
        private static decimal unitContent(BrameviaProduct pProduct)
        {
            if (pProduct.SalesQuantity > 0) return pProduct.SalesQuantity;
            if (pProduct.MeasurementTypeID == (int)Enums.MeasurementTypes.Milliletre) return 1000;
            if (pProduct.MeasurementTypeID == (int)Enums.MeasurementTypes.Gram) return 1000000;
            return 1;
        }

        /// <summary>"Units", or the product's pack volume or weight by name ("750 ml", "2 gram").</summary>
        public static string GetProductMeasurementString(BrameviaProduct pProduct)
        {
            if (pProduct == null) return "";
            decimal qty = pProduct.SalesQuantity;
            if (pProduct.MeasurementTypeID == (int)Enums.MeasurementTypes.Milliletre)
            {
                ProductVolume v = ProductVolumes.FirstOrDefault(x => (decimal)x.AmountInML == qty);
                return v != null ? v.Name : qty.ToString("0.##") + " ml";
            }
            if (pProduct.MeasurementTypeID == (int)Enums.MeasurementTypes.Gram)
            {
                ProductWeight w = ProductWeights.FirstOrDefault(x => (decimal)x.AmountInMG == qty);
                return w != null ? w.Name : (qty / 1000).ToString("0.##") + " gram";
            }
            return "Units";
        }

        public static string GetProductMeasurementString(int pProductID)
        {
            return GetProductMeasurementString(GetProduct(pProductID));
        }

        /// <summary>
        /// Splits a stock quantity into whole units (left in pQuantity) and the rest in units of the
        /// product's smaller unit (pSmallerUnitProduct) when it has one.
        /// </summary>
        public static void doStockProductFractionUnits(BrameviaProduct pProduct, ref decimal pQuantity, ref decimal pFraction, ref BrameviaProduct pSmallerUnitProduct)
        {
            pFraction = 0;
            pSmallerUnitProduct = pProduct == null || pProduct.SmallUnitsProductID <= 0 ? null : GetProduct(pProduct.SmallUnitsProductID);
            if (pSmallerUnitProduct == null) return;
            decimal whole = decimal.Truncate(pQuantity);
            pFraction = (pQuantity - whole) * unitContent(pProduct) / unitContent(pSmallerUnitProduct);
            pQuantity = whole;
        }

        private static List<BrameviaProductType> loadProductTypes()
        {
            List<BrameviaProductType> types = new List<BrameviaProductType>();
            using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
            {
                db.CreateCommand("SELECT ProductTypeID,VenueID,IsActive,Name,Description,ProductTypeType,Is24Hours FROM SdlProductTypes ORDER BY Name");
                using (DbDataReader dr = db.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        types.Add(new BrameviaProductType
                        {
                            ProductTypeID = db.SQLGetId(dr, 0),
                            VenueID = db.SQLGetId(dr, 1),
                            IsActive = dr.IsDBNull(2) || db.SQLGetBoolean(dr, 2),
                            Name = db.SQLGetString(dr, 3),
                            Description = db.SQLGetString(dr, 4),
                            ProductTypeType = (BrameviaProductType.ProductTypeTypes)Math.Max(0, db.SQLGetId(dr, 5)),
                            Is24Hours = db.SQLGetBoolean(dr, 6)
                        });
                    }
                }
            }
            return types;
        }

        #endregion

        #region Taxes and amounts

        public static List<BrameviaTaxes.TaxInfo> Taxes
        {
            get
            {
                if (mTaxList == null) mTaxList = BrameviaTaxes.LoadAll();
                return mTaxList;
            }
        }

        /// <summary>The tax with this ID; an empty, inactive tax when there is none.</summary>
        public static BrameviaTaxes.TaxInfo GetTaxInfo(int pTaxID)
        {
            return Taxes.FirstOrDefault(t => t.mTaxID == pTaxID);
        }

        /// <summary>The taxes linked to a product type (SxProductTypeTax), in link order.</summary>
        public static List<BrameviaTaxes.TaxInfo> GetTaxInfos(int pProductTypeID)
        {
            List<int> ids = BrameviaTaxes.GetTaxIDs("SELECT TaxID FROM SxProductTypeTax WHERE ProductTypeID=@ID ORDER BY LinkID", pProductTypeID);
            return ids.Select(GetTaxInfo).Where(t => t.mTaxID > 0).ToList();
        }

        /// <summary>The venue's default tax: the first active tax of the venue.</summary>
        public static int GetDefaultTaxID()
        {
            BrameviaTaxes.TaxInfo tax = Taxes.FirstOrDefault(t => t.mIsActive && (ActiveVenue == null || t.mVenueID <= 0 || t.mVenueID == ActiveVenue.VenueID));
            return tax.mTaxID > 0 ? tax.mTaxID : -1;
        }

        /// <summary>The tax held in a tax-inclusive amount: 115 at 15% holds 15.</summary>
        public static decimal CalculateTax(decimal pAmount, int pTaxID)
        {
            BrameviaTaxes.TaxInfo tax = GetTaxInfo(pTaxID);
            return tax.mTaxID <= 0 || pAmount == 0 ? 0 : pAmount * (decimal)tax.mPercentage / (100 + (decimal)tax.mPercentage);
        }

        public static CalculationType CalculateAmountsFromPriceIncl(decimal pPriceIncl, decimal pCostPrice, decimal pTaxPercent, bool pIsTaxable)
        {
            CalculationType calc = new CalculationType();
            calc.mPriceIncl = pPriceIncl;
            calc.mCostPrice = pCostPrice;
            calc.mTax = pIsTaxable && pPriceIncl != 0 ? pPriceIncl * pTaxPercent / (100 + pTaxPercent) : 0;
            calc.mPriceExcl = pPriceIncl - calc.mTax;
            calc.mProfit = calc.mPriceExcl - pCostPrice;
            calc.mGpPercentage = calc.mPriceExcl == 0 ? 0 : calc.mProfit / calc.mPriceExcl * 100;
            return calc;
        }

        /// <summary>True for an expense type that refunds (SdlExpenseTypes.ShowRefund).</summary>
        public static bool IsRefund(int pExpenseTypeID)
        {
            if (pExpenseTypeID <= 0) return false;
            using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
            {
                db.CreateCommand("SELECT ShowRefund FROM SdlExpenseTypes WHERE ExpenseTypeID=@ID");
                db.AddParameter("@ID", DbType.Int32, pExpenseTypeID, ParameterDirection.Input);
                object refund = db.ExecuteScalar();
                return refund != null && refund != DBNull.Value && Convert.ToBoolean(refund);
            }
        }

        /// <summary>The expense types that are payments (6, 17, 18 and 19), as an SQL list.</summary>
        public static string GetExpensePayments()
        {
            return "(6,17,18,19)";
        }

        #endregion

        #region Venue data

        public static List<BrameviaTerminal> Terminals
        {
            get
            {
                if (mTerminals == null) mTerminals = BrameviaTerminals.LoadAll();
                return mTerminals;
            }
        }

        public static List<BrameviaRateName> RateNames
        {
            get
            {
                if (mRateNames == null) mRateNames = BrameviaRateNames.LoadAll();
                return mRateNames;
            }
        }

        public static BrameviaInvoiceLayout InvoiceLayout
        {
            get
            {
                if (mInvoiceLayout == null) mInvoiceLayout = new BrameviaInvoiceLayout();
                return mInvoiceLayout;
            }
        }

        /// <summary>
        /// The name of a table shared by venues: in the venue's contact database when it keeps its
        /// contacts apart ([db].dbo.Table), else the table itself.
        /// </summary>
        public static string GetSharedTableName(string pTableName)
        {
            string db = ActiveVenue == null ? "" : (ActiveVenue.ContactDatabaseName ?? "").Trim();
            return db.Length == 0 ? pTableName : "[" + db + "].dbo." + pTableName;
        }

        public static bool GuidIsNullOrEmpty(Guid? pGuid)
        {
            return pGuid == null || pGuid.Value == Guid.Empty;
        }

        #endregion
    }
}
