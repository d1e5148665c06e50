/*
 * Answers questions about SdlCache's lists (products and their types, taxes, currencies, payment
 * and expense types, storage areas and other look-ups) by searching them with LINQ, and builds tax
 * and price calculations and text and list helpers on the answers. Most look-ups accept a list
 * that is still null or an ID that is not in it, and answer "", -1, false, null or a new empty
 * object instead of throwing. Product questions chain: a product ID gives its type ID through
 * GetProductTypeID, and that type's flags decide accommodation, conference and POS blocking. All
 * tax methods share taxIn, which takes the tax out of a tax-inclusive amount, and the CalculateTax
 * overloads funnel into one that decides long stays. A few methods leave the cache: the Create
 * methods save through SdlDB.DBServer and add to the lists only after saving, CalculateTax may
 * load a reservation, GetContact loads a contact, and UIColumnLength queries column metadata once
 * per column.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;

using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Enums;
using JalvaVel.LordaliaWCF.Structs;

namespace JalvaVel
{
    /// <summary>
    /// SdlCache's look-ups in its lists and the calculations built on them.
    /// </summary>
    public partial class SdlCache
    {
        #region Products and product types

        public static BrameviaProduct GetProduct(int pProductID)
        {
            // When several products share an ID, the first in list order wins; a list not yet
            // loaded gives null.
            return Products == null ? null : Products.FirstOrDefault(p => p.ProductID == pProductID);
        }

        public static string GetProductName(int pProductID)
        {
            BrameviaProduct p = GetProduct(pProductID);
            return p == null ? "" : p.Name;
        }

        public static string GetProductDescription(int pProductID)
        {
            BrameviaProduct p = GetProduct(pProductID);
            return p == null ? "" : p.Description;
        }

        /// <summary>
        /// The name is matched trimmed on both sides and ignoring case, so " cola " finds "Cola";
        /// -1 means no list, no name or no match.
        /// </summary>
        public static int GetProductID(string pName)
        {
            if (Products == null || pName == null) return -1;
            BrameviaProduct p = Products.FirstOrDefault(x => string.Equals((x.Name ?? "").Trim(), pName.Trim(), StringComparison.OrdinalIgnoreCase));
            return p == null ? -1 : p.ProductID;
        }

        /// <summary>
        /// An unknown product gives -1, which the type look-ups then treat as an unknown type.
        /// </summary>
        public static int GetProductTypeID(int pProductID)
        {
            BrameviaProduct p = GetProduct(pProductID);
            return p == null ? -1 : p.ProductTypeID;
        }

        public static BrameviaProductType GetProductType(int pProductTypeID)
        {
            return ProductTypes == null ? null : ProductTypes.FirstOrDefault(t => t.ProductTypeID == pProductTypeID);
        }

        public static string GetProductTypesName(int pProductTypeID)
        {
            BrameviaProductType t = GetProductType(pProductTypeID);
            return t == null ? "" : t.Name;
        }

        public static string GetProductTypeNameFromProductTypeID(int pProductTypeID)
        {
            return GetProductTypesName(pProductTypeID);
        }

        public static string GetProductTypeNameFromProductID(int pProductID)
        {
            return GetProductTypesName(GetProductTypeID(pProductID));
        }

        public static string GetProductTypeDescription(int pProductTypeID)
        {
            BrameviaProductType t = GetProductType(pProductTypeID);
            return t == null ? "" : t.Description;
        }

        /// <summary>
        /// An unknown type is never POS-blocked.
        /// </summary>
        public static bool GetProductTypePOSBlocked(int pProductTypeID)
        {
            BrameviaProductType t = GetProductType(pProductTypeID);
            return t != null && t.BlockPOS;
        }

        public static bool IsTypeAccommodation(int pProductTypeID)
        {
            BrameviaProductType t = GetProductType(pProductTypeID);
            return t != null && t.IsAccommodation;
        }

        public static bool IsTypeConference(int pProductTypeID)
        {
            BrameviaProductType t = GetProductType(pProductTypeID);
            return t != null && t.IsConference;
        }

        /// <summary>
        /// Products other than rooms and conference venues (which are rated by their type).
        /// </summary>
        public static bool IsTypeNonAccommodation(int pProductTypeID)
        {
            // A type that is unknown is neither accommodation nor conference, so it counts as
            // non-accommodation here, and so does an unknown product through IsNonAccommodation.
            return !IsTypeAccommodation(pProductTypeID) && !IsTypeConference(pProductTypeID);
        }

        public static bool IsAccommodation(int pProductID)
        {
            return IsTypeAccommodation(GetProductTypeID(pProductID));
        }

        public static bool IsConference(int pProductID)
        {
            return IsTypeConference(GetProductTypeID(pProductID));
        }

        public static bool IsNonAccommodation(int pProductID)
        {
            return IsTypeNonAccommodation(GetProductTypeID(pProductID));
        }

        public static bool AccommodationExists()
        {
            // Inactive products are ignored, so a venue whose rooms are all inactive has no
            // accommodation.
            return Products != null && Products.Any(p => p.IsActive && IsAccommodation(p.ProductID));
        }

        /// <summary>
        /// The product types booked in a group, one line per type with its number of bookings ("2x Double").
        /// </summary>
        public static string GetGroupProductTypes(List<BrameviaReservation> pReservations)
        {
            if (pReservations == null) return "";
            // Reservations are grouped by type name in order of first appearance: two Double
            // bookings and one Single give "2x Double\n1x Single"; products with no known type
            // group under an empty name, as "1x ".
            return string.Join("\n", pReservations.GroupBy(r => GetProductTypeNameFromProductID(r.ProductID))
                                                  .Select(g => g.Count() + "x " + g.Key));
        }

        /// <summary>
        /// The product of a bar code; a scale bar code (starting with the venue's scale code) holds the
        /// product's scale ID in its first six digits, after the scale code.
        /// </summary>
        public static BrameviaProduct GetProductFromBarCode(string pBarCode, int pScaleEANCode)
        {
            // The scale branch needs a positive scale code and more than six characters; otherwise
            // only the exact bar code match below is tried.
            if (Products == null || string.IsNullOrEmpty(pBarCode)) return null;
            string code = pBarCode.Trim();
            string scale = pScaleEANCode.ToString();
            int scaleID;
            // The ID is read from the characters after the scale code up to the sixth character:
            // scale code 2 and bar code "2012345678901" read "01234", giving 1234.
            if (pScaleEANCode > 0 && code.Length > 6 && code.StartsWith(scale) &&
                int.TryParse(code.Substring(scale.Length, 6 - scale.Length), out scaleID))
            {
                // A scale match counts only when the ID is at least DefaultScaleProductID; when it
                // fails the code falls through to the plain bar code match.
                BrameviaProduct weighed = Products.FirstOrDefault(p => p.ScaleProductID == scaleID && scaleID >= DefaultScaleProductID);
                if (weighed != null) return weighed;
            }
            // Stored bar codes are compared trimmed but otherwise exactly, so case and inner
            // spaces matter.
            return Products.FirstOrDefault(p => !string.IsNullOrEmpty(p.BarCode) && p.BarCode.Trim() == code);
        }

        public static int CreateProductTypeID(string pName)
        {
            // An existing type with the same trimmed name, ignoring case, is reused, so calling
            // this twice with "Wine" and "wine " gives one type.
            BrameviaProductType type = ProductTypes.FirstOrDefault(t => string.Equals((t.Name ?? "").Trim(), (pName ?? "").Trim(), StringComparison.OrdinalIgnoreCase));
            if (type != null) return type.ProductTypeID;
            type = new BrameviaProductType();
            type.Name = pName.Trim();
            type.VenueID = ActiveVenueID;
            type.IsActive = true;
            // The new type is added to ProductTypes only after SaveProductType succeeds, and its
            // ID is read from the type handed back by ref; a failed save gives -1 and leaves the
            // list unchanged.
            if (!SdlDB.DBServer.SaveProductType(ref type)) return -1;
            ProductTypes.Add(type);
            return type.ProductTypeID;
        }

        public static int CreateProductID(string pName, string pDescription, int pProductTypeID)
        {
            // Names are unique only within a product type: the same name under another type makes
            // a new product.
            BrameviaProduct product = Products.FirstOrDefault(p => p.ProductTypeID == pProductTypeID &&
                                      string.Equals((p.Name ?? "").Trim(), (pName ?? "").Trim(), StringComparison.OrdinalIgnoreCase));
            if (product != null) return product.ProductID;
            product = new BrameviaProduct();
            product.Name = pName.Trim();
            product.Description = pDescription;
            product.ProductTypeID = pProductTypeID;
            product.IsActive = true;
            // Success is judged by the ID the saved product comes back with, not by a return
            // value; an ID of 0 or less gives -1 and the product is not cached.
            SdlDB.DBServer.SaveProduct(ref product);
            if (product.ProductID <= 0) return -1;
            Products.Add(product);
            return product.ProductID;
        }

        #endregion

        #region Stock units

        public static MeasurementTypes GetProductMeasurementType(int pProductID)
        {
            BrameviaProduct p = GetProduct(pProductID);
            // An unknown product gives the MeasurementTypes value 0.
            return (MeasurementTypes)(p == null ? 0 : p.MeasurementTypeID);
        }

        /// <summary>
        /// The contents of one unit of the product in its smallest measure (ml or mg), which
        /// SalesQuantity holds; a litre or kilogram when it is not set.
        /// </summary>
        private static decimal unitContent(BrameviaProduct pProduct)
        {
            // SalesQuantity wins whenever it is positive; the fallbacks are 1000 ml for volume and
            // 1000000 mg for weight, and 1 for counted units, so divisions by this never see zero.
            if (pProduct.SalesQuantity > 0) return pProduct.SalesQuantity;
            if (pProduct.MeasurementTypeID == (int)MeasurementTypes.Volume) return 1000;
            if (pProduct.MeasurementTypeID == (int)MeasurementTypes.Weight) return 1000000;
            return 1;
        }

        /// <summary>
        /// The measure of one unit of the product: "Units", or its volume or weight by name.
        /// </summary>
        public static string GetProductMeasurementString(BrameviaProduct pProduct)
        {
            if (pProduct == null) return "";
            decimal qty = pProduct.SalesQuantity;
            if (pProduct.MeasurementTypeID == (int)MeasurementTypes.Volume)
            {
                // Small products and a missing volume list skip the named look-up; names must
                // match the ml amount exactly.
                ProductVolume v = pProduct.IsSmallProduct || ProductVolumes == null ? null : ProductVolumes.FirstOrDefault(x => x.AmountInML == qty);
                // Unlike unitContent this uses SalesQuantity as it is, so an unset 0 shows as "0
                // ml".
                return v != null ? v.Name : qty.ToString("0.##") + " ml";
            }
            if (pProduct.MeasurementTypeID == (int)MeasurementTypes.Weight)
            {
                ProductWeight w = pProduct.IsSmallProduct || ProductWeights == null ? null : ProductWeights.FirstOrDefault(x => x.AmountInMG == qty);
                // The amount is held in mg and shown in grams: 500000 gives "500 gram".
                return w != null ? w.Name : (qty / 1000).ToString("0.##") + " gram";
            }
            return "Units";
        }

        public static string GetProductMeasurementTypeString(BrameviaProduct pProduct)
        {
            return GetProductMeasurementString(pProduct);
        }

        /// <summary>
        /// Splits a stock quantity of pProduct into whole units (left in pQuantity) and the rest, given in
        /// units of the product's smaller unit (pSmallerUnitProduct) when it has one. Without a smaller
        /// unit the quantity stays as it is.
        /// </summary>
        public static void doStockProductFractionUnits(BrameviaProduct pProduct, ref decimal pQuantity, ref decimal pFraction, ref BrameviaProduct pSmallerUnitProduct)
        {
            // The fraction is reset first, so it is 0 whenever there is no smaller unit.
            pFraction = 0;
            pSmallerUnitProduct = pProduct == null || pProduct.SmallUnitsProductID <= 0 ? null : GetProduct(pProduct.SmallUnitsProductID);
            if (pSmallerUnitProduct == null) return;
            // Truncate cuts toward zero, so -2.5 leaves -2 and a rest of -0.5 for the fraction.
            decimal whole = decimal.Truncate(pQuantity);
            decimal rest = pQuantity - whole;
            pQuantity = whole;
            // The rest is turned into the smallest measure of the product, then into smaller
            // units: 3.4 bottles of 750 ml with a 25 ml smaller unit leave 3 bottles and 0.4 × 750
            // / 25 = 12 smaller units.
            pFraction = rest * unitContent(pProduct) / unitContent(pSmallerUnitProduct);
        }

        /// <summary>
        /// The number in a stock list cell ("12.5", "3 x 750 ml"); 0 for an empty or unreadable cell.
        /// </summary>
        public static decimal GetStockCellAmount(string pCellText)
        {
            if (string.IsNullOrEmpty(pCellText)) return 0;
            string text = pCellText.Trim();
            // Only the text before the first space is read, so "3 x 750 ml" gives 3.
            int x = text.IndexOf(' ');
            if (x > 0) text = text.Substring(0, x);
            decimal amount;
            // The current culture is tried first and the invariant culture only when that fails.
            if (decimal.TryParse(text, NumberStyles.Number, CultureInfo.CurrentCulture, out amount) ||
                decimal.TryParse(text, NumberStyles.Number, CultureInfo.InvariantCulture, out amount))
                return amount;
            return 0;
        }

        #endregion

        #region Taxes, currencies and amounts

        public static TaxInfo GetTaxInfo(int pTaxID)
        {
            return Taxes == null ? null : Taxes.FirstOrDefault(t => t.mTaxID == pTaxID);
        }

        public static int GetDefaultTaxID()
        {
            // Read straight from venue, with no null check of its own.
            return venue.DefaultTaxID;
        }

        public static string GetDefaultTaxName()
        {
            TaxInfo tax = GetTaxInfo(GetDefaultTaxID());
            return tax == null ? "" : tax.mName;
        }

        /// <summary>
        /// The taxes on an expense type: the venue's default tax when it is taxable, else none.
        /// </summary>
        public static List<TaxInfo> GetExpenseTaxInfos(int pExpenseTypeID)
        {
            SdlExpenseType expense = ExpenseTypes == null ? null : ExpenseTypes.FirstOrDefault(e => e.ExpenseTypeID == pExpenseTypeID);
            List<TaxInfo> taxes = new List<TaxInfo>();
            // The list is never null: an unknown or untaxable expense type gives an empty list,
            // and a taxable one gets at most the venue's default tax.
            if (expense == null || !expense.IsTaxable) return taxes;
            if (GetTaxInfo(GetDefaultTaxID()) != null)
                taxes.Add(GetTaxInfo(GetDefaultTaxID()));
            return taxes;
        }

        /// <summary>
        /// The tax held in a tax-inclusive amount: 115 at 15% holds 15.
        /// </summary>
        public static decimal CalculateTax(decimal pAmount, int pTaxID)
        {
            TaxInfo tax = GetTaxInfo(pTaxID);
            // The percentage is converted to decimal so the whole calculation stays in decimal
            // arithmetic.
            return tax == null ? 0 : taxIn(pAmount, (decimal)tax.mPercentage);
        }

        private static decimal taxIn(decimal pAmount, decimal pPercent)
        {
            // The tax share of a gross amount is P / (100 + P): 115 at 15% gives 115 × 15 / 115 =
            // 15; zero short-circuits to 0.
            return pAmount == 0 ? 0 : pAmount * pPercent / (100 + pPercent);
        }

        /// <summary>
        /// The tax in pAmount for a charge of pProductID: an accommodation stay of more nights than the
        /// tax's rule days (the charge's quantity of nights, or the reservation's) is a long stay, taxed
        /// at the rule's percentage when the rule is active.
        /// </summary>
        public static decimal CalculateTax(ref bool pIsLongStay, decimal pAmount, int pTaxID, int pProductID, DateTime pDateEffective, int pRateNameID,
                                           ref string pTaxLabel, decimal pQuantity, int pReservationID = -1, bool pLongStay = false)
        {
            // The long-stay flag is cleared before anything else, so an unknown tax leaves it
            // false, returns 0 and leaves pTaxLabel as the caller passed it.
            TaxInfo tax = GetTaxInfo(pTaxID);
            pIsLongStay = false;
            if (tax == null) return 0;
            pTaxLabel = tax.mName;
            // Fractions of a night are dropped, so a quantity of 2.9 counts as 2 nights.
            int nights = (int)pQuantity;
            if (pReservationID > 0)
            {
                BrameviaReservation res = SdlDB.DBServer.LoadReservation1(pReservationID);
                // A reservation that loads replaces the quantity with its own nights, counted on
                // dates only: arrival on the 1st and departure on the 20th give 19.
                if (res != null) nights = (res.DateDeparture.Date - res.DateArrival.Date).Days;
            }
            // All of rule active, accommodation product and either the forced flag or nights above
            // the rule's days are needed: with rule days 14, 19 nights qualify and 14 do not.
            pIsLongStay = tax.mRuleActive && IsAccommodation(pProductID) && (pLongStay || nights > tax.mRuleDays);
            return taxIn(pAmount, (decimal)(pIsLongStay ? tax.mRulePercentage : tax.mPercentage));
        }

        public static decimal CalculateTax(ref bool pIsLongStay, decimal pAmount, int pTaxID, int pProductID, DateTime pDateEffective, int pRateNameID,
                                           out string pTaxLabel, decimal pQuantity, int pReservationID)
        {
            // The out label must be assigned before it can be passed on by ref.
            pTaxLabel = "";
            return CalculateTax(ref pIsLongStay, pAmount, pTaxID, pProductID, pDateEffective, pRateNameID, ref pTaxLabel, pQuantity, pReservationID);
        }

        public static decimal CalculateTax(out bool pIsLongStay, decimal pAmount, int pTaxID, int pProductID, DateTime pDateEffective, int pRateNameID, bool pLongStay)
        {
            pIsLongStay = false;
            string label = "";
            // A quantity of 1 and no reservation mean a long stay comes only from pLongStay,
            // unless the rule's days are below 1.
            return CalculateTax(ref pIsLongStay, pAmount, pTaxID, pProductID, pDateEffective, pRateNameID, ref label, 1, -1, pLongStay);
        }

        /// <summary>
        /// Price excluding tax, tax, profit and gross profit percentage of a selling price including tax.
        /// </summary>
        public static CalculationType CalculateAmountsFromPriceIncl(decimal pPriceIncl, decimal pCostPrice, decimal pTaxPercent, bool pIsTaxable)
        {
            CalculationType calc = new CalculationType();
            calc.mPriceIncl = pPriceIncl;
            calc.mCostPrice = pCostPrice;
            // Untaxable items keep the whole price as price excluding tax.
            calc.mTax = pIsTaxable ? taxIn(pPriceIncl, pTaxPercent) : 0;
            calc.mPriceExcl = pPriceIncl - calc.mTax;
            calc.mProfit = calc.mPriceExcl - pCostPrice;
            // Gross profit is a percentage of the price excluding tax: 115 including 15% tax with
            // cost 60 gives tax 15, price excl 100, profit 40 and 40%; a zero price excl gives 0
            // rather than dividing by zero.
            calc.mGpPercentage = calc.mPriceExcl == 0 ? 0 : calc.mProfit / calc.mPriceExcl * 100;
            return calc;
        }

        public static string GetCurrencyString(decimal pAmount)
        {
            // The symbol is put before a custom format with group separators and two decimals, so
            // with symbol "$" 1234.5 shows as "$1,234.50" under a culture using commas for groups.
            return pAmount.ToString(ActiveVenueCurrencySymbol + "##,###0.00");
        }

        public static string GetCurrencySymbol(int pCurrencyID)
        {
            BrameviaCurrency c = Currencies == null ? null : Currencies.FirstOrDefault(x => x.CurrencyID == pCurrencyID);
            // A missing currency or one with a blank symbol falls back to the venue's own symbol.
            return c == null || string.IsNullOrEmpty(c.Symbol) ? ActiveVenueCurrencySymbol : c.Symbol;
        }

        public static BrameviaCurrency GetAltCurrency()
        {
            BrameviaCurrency c = Currencies == null ? null : Currencies.FirstOrDefault(x => x.Name == ActiveVenueAltCurrencyName);
            // Matched by name against the venue's alternative currency name; never null, a new
            // empty currency stands for no match.
            return c ?? new BrameviaCurrency();
        }

        public static bool IsZero(decimal pAmount)
        {
            // Rounding to cents means 0.004 is zero; Math.Round on decimals rounds halves to even,
            // so 0.005 is zero too while 0.006 is not.
            return Math.Round(pAmount, 2) == 0;
        }

        /// <summary>
        /// The expense types paid out at the till, as an SQL list "(1,2)".
        /// </summary>
        public static string GetExpensePayments()
        {
            // Every expense type that is not a credit is included.
            List<int> ids = ExpenseTypes == null ? new List<int>() : ExpenseTypes.Where(e => !e.IsCredit).Select(e => e.ExpenseTypeID).ToList();
            // An empty selection becomes "(-1)" so an SQL IN clause built from the result still
            // parses.
            return "(" + (ids.Count == 0 ? "-1" : string.Join(",", ids)) + ")";
        }

        #endregion

        #region Names of the other lists

        public static string Search(int pID, List<SdlLookupElement> pList)
        {
            // A null list and a missing ID both give an empty name.
            SdlLookupElement elm = pList == null ? null : pList.FirstOrDefault(e => e.ID == pID);
            return elm == null ? "" : elm.name;
        }

        public static string GetAccountName(int pAccountID)
        {
            if (Accounts == null) return "";
            // AccountsStruct is compared field by field in a plain loop; the first account with
            // the ID wins.
            foreach (AccountsStruct a in Accounts)
                if (a.mAccountID == pAccountID) return a.mName;
            return "";
        }

        public static string GetRateName(int pRateNameID)
        {
            BrameviaRateName r = RateNames == null ? null : RateNames.FirstOrDefault(x => x.RateNameID == pRateNameID);
            return r == null ? "" : r.Name;
        }

        public static string GetLevyName(int pLevyID)
        {
            // The trailing ?? turns a missing levy into "" as well as a missing list.
            return Levies == null ? "" : Levies.Where(l => l.mLevyID == pLevyID).Select(l => l.mName).FirstOrDefault() ?? "";
        }

        public static string GetReferalName(int pReferalID)
        {
            SdlReferal r = Referals == null ? null : Referals.FirstOrDefault(x => x.ReferalID == pReferalID);
            return r == null ? "" : r.Name;
        }

        public static string GetMarketCategoryName(int pMarketCategoryID)
        {
            SdlMarketCategory m = MarketCategories == null ? null : MarketCategories.FirstOrDefault(x => x.MarketCategoryID == pMarketCategoryID);
            return m == null ? "" : m.Name;
        }

        public static string GetReservationText3Name(int pReservationText3ID)
        {
            SdlReservationTextThree t = ReservationText3s == null ? null : ReservationText3s.FirstOrDefault(x => x.ReservationText3ID == pReservationText3ID);
            return t == null ? "" : t.Name;
        }

        public static string GetContactText1Name(int pContactText1ID)
        {
            SdlContactText1 t = ContactText1s == null ? null : ContactText1s.FirstOrDefault(x => x.ContactText1ID == pContactText1ID);
            return t == null ? "" : t.Name;
        }

        public static string GetContactText2Name(int pContactText2ID)
        {
            SdlContactText2 t = ContactText2s == null ? null : ContactText2s.FirstOrDefault(x => x.ContactText2ID == pContactText2ID);
            return t == null ? "" : t.Name;
        }

        private static SdlPaymentType getPaymentType(int pPaymentTypeID)
        {
            return Payments == null ? null : Payments.FirstOrDefault(x => x.PaymentTypeID == pPaymentTypeID);
        }

        public static string GetPaymentTypeName(int pPaymentTypeID)
        {
            SdlPaymentType p = getPaymentType(pPaymentTypeID);
            return p == null ? "" : p.Name;
        }

        public static string GetPaymentTypeDescription(int pPaymentTypeID)
        {
            SdlPaymentType p = getPaymentType(pPaymentTypeID);
            return p == null ? "" : p.Name;
        }

        private static SdlExpenseType getExpenseType(int pExpenseTypeID)
        {
            return ExpenseTypes == null ? null : ExpenseTypes.FirstOrDefault(x => x.ExpenseTypeID == pExpenseTypeID);
        }

        public static string GetExpenseTypeName(int pExpenseTypeID)
        {
            SdlExpenseType e = getExpenseType(pExpenseTypeID);
            return e == null ? "" : e.Name;
        }

        public static string GetExpenseTypeDescription(int pExpenseTypeID)
        {
            SdlExpenseType e = getExpenseType(pExpenseTypeID);
            return e == null ? "" : e.Name;
        }

        public static SdlReservationStatus GetReservationStatus(int pReservationStatusID)
        {
            // Never null: an unknown status comes back as a new status carrying the asked ID and
            // an empty description.
            return (ReservationStatuses == null ? null : ReservationStatuses.FirstOrDefault(x => x.ReservationStatusID == pReservationStatusID))
                   ?? new SdlReservationStatus { ReservationStatusID = pReservationStatusID, Description = "" };
        }

        public static StorageArea GetStorageArea(int pAreaID)
        {
            // Never null: an unknown area is a new empty StorageArea, so callers can read its
            // members directly.
            return (StorageAreas == null ? null : StorageAreas.FirstOrDefault(a => a.AreaID == pAreaID)) ?? new StorageArea();
        }

        public static string GetStorageAreaName(int pAreaID)
        {
            // A new empty area may have a null name, which becomes "".
            return GetStorageArea(pAreaID).Name ?? "";
        }

        public static int GetStorageAreaID(string pName)
        {
            // Names are compared trimmed but, unlike products, with case mattering.
            StorageArea a = StorageAreas == null || pName == null ? null : StorageAreas.FirstOrDefault(x => (x.Name ?? "").Trim() == pName.Trim());
            return a == null ? -1 : a.AreaID;
        }

        public static SubCategory GetSubCategory(int pSubCategoryID)
        {
            return SubCategories == null ? null : SubCategories.FirstOrDefault(s => s.SubCategoryID == pSubCategoryID);
        }

        public static string GetSubCategoryName(int pSubCategoryID)
        {
            SubCategory s = GetSubCategory(pSubCategoryID);
            return s == null ? "" : s.Name;
        }

        /// <summary>
        /// The ID of a known sub-category, -1 for any other.
        /// </summary>
        public static int GetSubCategoryID(int pSubCategoryID)
        {
            // Returns the asked ID when the sub-category is listed, which makes this a membership
            // check.
            SubCategory s = GetSubCategory(pSubCategoryID);
            return s == null ? -1 : s.SubCategoryID;
        }

        public static SdlCountry CountryGet(int pCountryID)
        {
            // Never null: an unknown country is a new empty SdlCountry.
            return (Countries == null ? null : Countries.FirstOrDefault(c => c.ID == pCountryID)) ?? new SdlCountry();
        }

        public static SdlContact GetContact(int pContactID)
        {
            return SdlDB.DBServer.LoadContact(pContactID);
        }

        public static SdlContact GetReservationMainContact(BrameviaReservation pReservation)
        {
            if (pReservation == null) return null;
            // The reservation's already loaded contacts are searched first; only when the main
            // contact is not among them is it loaded through GetContact.
            SdlContact c = pReservation.Contacts == null ? null : pReservation.Contacts.FirstOrDefault(x => x.ContactID == pReservation.ContactID);
            return c ?? GetContact(pReservation.ContactID);
        }

        #endregion

        #region Text and lists

        /// <summary>
        /// The maximum length a text box may take for a column: a text column's length, 12 for amounts,
        /// 6 for other numbers, 0 for an unknown column (from the SsTables/SsColumns metadata).
        /// </summary>
        public static int UIColumnLength(string pTableName, string pColumnName)
        {
            // Results are cached per "Table.Column" key, so each column is queried at most once
            // while the cache lives.
            string key = pTableName + "." + pColumnName;
            int length;
            if (mColumnLengths.TryGetValue(key, out length)) return length;
            DataTable dt = getTable("SELECT C.DataType, C.Length FROM SsColumns C INNER JOIN SsTables T ON C.TableID=T.TableID WHERE T.Name=@Table AND C.Name=@Column",
                                    param("@Table", SqlDbType.VarChar, pTableName), param("@Column", SqlDbType.VarChar, pColumnName));
            length = 0;
            if (dt.Rows.Count > 0)
            {
                // The SQL type name is compared trimmed and in lower case; text types give their
                // stored length, money and decimal types 12, any other type 6.
                switch (SdlDB.SQLGetString(dt.Rows[0][0]).Trim().ToLower())
                {
                    case "varchar": case "nvarchar": case "char": case "nchar": case "text": case "ntext":
                        length = SdlDB.SQLGetZeroId(dt.Rows[0][1]); break;
                    case "decimal": case "numeric": case "money": case "smallmoney":
                        length = 12; break;
                    default:
                        length = 6; break;
                }
            }
            // An unknown column is cached as 0 too, so repeated misses do not query again.
            mColumnLengths[key] = length;
            return length;
        }

        /// <summary>
        /// Breaks a text into lines of at most pWidth characters at spaces (a longer word is cut).
        /// </summary>
        public static string WrapText(string pText, int pWidth)
        {
            // Null comes back as "" and a width of 0 or less returns the text unwrapped.
            if (string.IsNullOrEmpty(pText) || pWidth <= 0) return pText ?? "";
            List<string> lines = new List<string>();
            string line = "";
            foreach (string word in pText.Split(' '))
            {
                string w = word;
                // A word longer than the width first closes the current line, then is cut into
                // full-width pieces; its last piece starts or joins the next line. Width 4 turns
                // "abcdefghij" into "abcd", "efgh" and a line starting "ij".
                while (w.Length > pWidth)
                {
                    if (line.Length > 0) { lines.Add(line); line = ""; }
                    lines.Add(w.Substring(0, pWidth));
                    w = w.Substring(pWidth);
                }
                // A word joins the line when the line plus a space plus the word fits: at width 11
                // "hello world foo" gives "hello world" and "foo".
                if (line.Length == 0) line = w;
                else if (line.Length + 1 + w.Length <= pWidth) line += " " + w;
                else { lines.Add(line); line = w; }
            }
            // The last line is always added, even when it is empty.
            lines.Add(line);
            return string.Join("\n", lines);
        }

        /// <summary>
        /// Keeps the first pMaxItems items of a pSeparator-separated list and tells how many more there are.
        /// </summary>
        public static string GetCutOffLongString(string pText, string pSeparator, int pMaxItems)
        {
            // Null or empty text comes back unchanged, so null stays null.
            if (string.IsNullOrEmpty(pText)) return pText;
            string[] items = pText.Split(new[] { pSeparator }, StringSplitOptions.None);
            // Only non-empty items count, both for the total and toward pMaxItems, while empty
            // items between them are kept in place.
            int total = items.Count(i => i.Length > 0);
            if (total <= pMaxItems) return pText;
            StringBuilder sb = new StringBuilder();
            int kept = 0;
            for (int i = 0; i < items.Length && kept < pMaxItems; i++)
            {
                if (i > 0) sb.Append(pSeparator);
                sb.Append(items[i]);
                if (items[i].Length > 0) kept++;
            }
            // With "a,b,c,d", separator "," and at most 2 items, the result is "a,b,... and 2
            // more".
            sb.Append(pSeparator).Append("... and " + (total - pMaxItems) + " more");
            return sb.ToString();
        }

        public static bool ListIsNullOrEmpty(ICollection pList)
        {
            return pList == null || pList.Count == 0;
        }

        public static bool GuidIsNullOrEmpty(Guid? pGuid)
        {
            return pGuid == null || pGuid.Value == Guid.Empty;
        }

        public static bool GuidIsNullOrEmpty(string pGuid)
        {
            Guid g;
            // A string that does not parse as a Guid counts as empty, as does null, "" or the
            // all-zero Guid.
            return string.IsNullOrEmpty(pGuid) || !Guid.TryParse(pGuid, out g) || g == Guid.Empty;
        }

        #endregion
    }
}
