/*
 * Creates blank products, categories and subcategories for clients to fill in, stores them and
 * their links, and orders them for a POS terminal by its display sequences. Each ordering reads
 * one level of SdlPOSDisplaySequences into an ID-to-sequence map and sorts with it, putting rows
 * that have no sequence last, by name. UpdateProductMonthRate adds any missing month-rate rows for
 * a run of months and then writes the price into them. The reflection helpers blank and twin build
 * default objects and copy objects member by member between types.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using JalvaVel.LordaliaWCF;
using SDL = BelraBex;

namespace LordaliaServer
{
    /// <summary>
    /// Products and their lookups (categories, subcategories), the order the POS shows them in, and their month-rate
    /// prices: SdlProducts, SdlProductTypes, SdlSubCategories, SdlPOSDisplaySequences, SdMonthRates.
    /// </summary>
    public partial class LordaliaServer
    {
        /// <summary>
        /// Pairs joined by "=" that are handed to store and load with products, for the members and
        /// columns that differ in name.
        /// </summary>
        private static readonly string[] cProductMap = { "IsStockItem=StockItem", "SmallUnitsProductID=SmallUnitProductID" };

        public BrameviaProduct LoadProduct2()
        {
            BrameviaProduct product = blank<BrameviaProduct>();
            // The chained assignment sets both flags to true.
            product.IsActive = product.IsTaxable = true;
            return product;
        }

        public BrameviaProductType LoadProductType()
        {
            BrameviaProductType type = blank<BrameviaProductType>();
            type.IsActive = true;
            type.ProductTypeType = JalvaVel.LordaliaWCF.Enums.ProductTypeTypes.Product;
            return type;
        }

        public SubCategory LoadSubCategory()
        {
            SubCategory subCategory = blank<SubCategory>();
            subCategory.IsActive = true;
            return subCategory;
        }

        public bool SaveProduct(ref BrameviaProduct pProduct)
        {
            // The ID that store returns replaces the product's ID, and success is judged by that
            // ID being positive.
            pProduct.ProductID = store("SdlProducts", "ProductID", pProduct.ProductID, pProduct, cProductMap);
            SDL.GarletorCache.Reset();
            return pProduct.ProductID > 0;
        }

        /// <summary>Stores the category and the storage areas its stock is kept in (SxCategoryStorageArea rows of no terminal).</summary>
        public bool SaveProductType(ref BrameviaProductType pProductType)
        {
            // The category kind is passed to store separately, as the text of its integer value.
            pProductType.ProductTypeID = store("SdlProductTypes", "ProductTypeID", pProductType.ProductTypeID, pProductType, null, "ProductTypeType", ((int)pProductType.ProductTypeType).ToString());
            // The category's terminal-less rows are deleted before the list is reinserted, so the
            // stored set ends up matching StorageAreas. A null or empty list clears them, rows
            // tied to a terminal stay, and an area listed twice is inserted twice.
            exec("DELETE FROM SxCategoryStorageArea WHERE CategoryID=@p0 AND PosTerminalID IS NULL", pProductType.ProductTypeID);
            foreach (int areaID in pProductType.StorageAreas ?? new List<int>())
                exec("INSERT INTO SxCategoryStorageArea (CategoryID,StorageAreaID) VALUES (@p0,@p1)", pProductType.ProductTypeID, areaID);
            SDL.GarletorCache.Reset();
            return pProductType.ProductTypeID > 0;
        }

        public void SaveSubCategory(ref SubCategory pSubCategory)
        {
            pSubCategory.SubCategoryID = store("SdlSubCategories", "SubCategoryID", pSubCategory.SubCategoryID, pSubCategory, null);
        }

        /// <summary>The first tax of the product's category (SxProductTypeTax); -1 when it has none.</summary>
        public int GetProductTaxID(int pProductID)
        {
            // TOP 1 with ORDER BY X.TaxID picks the lowest TaxID among the category's taxes.
            return scalarInt("SELECT TOP 1 X.TaxID FROM SxProductTypeTax X INNER JOIN SdlProducts P ON P.ProductTypeID=X.ProductTypeID WHERE P.ProductID=@p0 ORDER BY X.TaxID", pProductID);
        }

        public int GetProductIDFromTransaction(int pSelectedTransactionID)
        {
            return scalarInt("SELECT ProductID FROM SdTransactions WHERE TransactionID=@p0", pSelectedTransactionID);
        }

        /// <summary>The categories in the terminal's display order (SdlPOSDisplaySequences), the unordered ones after them by name.</summary>
        public List<BrameviaProductType> GetCategoryDisplaySequences(int pPOSTerminalID)
        {
            List<BrameviaProductType> types = LoadAllProductTypes1();
            // Category-level sequence rows are the ones with neither a subcategory nor a product.
            Dictionary<int, int> order = displaySequences(pPOSTerminalID, "ProductTypeID", "SubCategoryID IS NULL AND ProductID IS NULL");
            // Categories with no sequence sort as int.MaxValue. For example, sequences {5:1, 3:2}
            // and an unlisted category 7 give the order 5, 3, 7, and ties are broken by name.
            return types.OrderBy(t => order.ContainsKey(t.ProductTypeID) ? order[t.ProductTypeID] : int.MaxValue).ThenBy(t => t.Name).ToList();
        }

        public List<SubCategory> GetSubCategoryDisplaySequences(int pPOSTerminalID, int pProductTypeID)
        {
            // Subcategory-level rows are the ones with a subcategory but no product, within the
            // given category.
            Dictionary<int, int> order = displaySequences(pPOSTerminalID, "SubCategoryID", "SubCategoryID IS NOT NULL AND ProductID IS NULL AND ProductTypeID=@p1", pProductTypeID);
            return list<SubCategory>("SELECT * FROM SdlSubCategories WHERE ProductTypeID=@p0", pProductTypeID)
                .OrderBy(s => order.ContainsKey(s.SubCategoryID) ? order[s.SubCategoryID] : int.MaxValue).ThenBy(s => s.Name).ToList();
        }

        /// <summary>The category's products (of the subcategory in any of their five, when one is given) in the terminal's display order.</summary>
        public List<BrameviaProduct> GetProductDisplaySequences(int pPOSTerminalID, int pProductTypeID, int pSubCategoryID)
        {
            // Sequence rows with no subcategory match only when pSubCategoryID is -1, because
            // ISNULL turns their null into -1.
            Dictionary<int, int> order = displaySequences(pPOSTerminalID, "ProductID", "ProductID IS NOT NULL AND ProductTypeID=@p1 AND ISNULL(SubCategoryID,-1)=@p2", pProductTypeID, pSubCategoryID);
            // Here @p1 is pSubCategoryID, because this query's arguments start with pProductTypeID
            // as @p0. With no subcategory given, every product of the category is loaded.
            string where = pSubCategoryID > 0 ? " AND @p1 IN (SubCategoryID,SubCategoryID2,SubCategoryID3,SubCategoryID4,SubCategoryID5)" : "";
            return load<BrameviaProduct>("SELECT * FROM SdlProducts WHERE ProductTypeID=@p0" + where, cProductMap, pProductTypeID, pSubCategoryID)
                .OrderBy(p => order.ContainsKey(p.ProductID) ? order[p.ProductID] : int.MaxValue).ThenBy(p => p.Name).ToList();
        }

        /// <summary>pColumn's display sequences on the terminal (@p0) where pWhere holds, its values @p1, @p2.</summary>
        private static Dictionary<int, int> displaySequences(int pPOSTerminalID, string pColumn, string pWhere, params object[] pArgs)
        {
            Dictionary<int, int> order = new Dictionary<int, int>();
            // The terminal is prepended as @p0, so pArgs become @p1 and @p2. A later row for the
            // same ID overwrites an earlier one, and a null DisplaySequence sorts like a missing
            // row.
            foreach (DataRow row in table("SELECT " + pColumn + ",DisplaySequence FROM SdlPOSDisplaySequences WHERE POSTerminalID=@p0 AND " + pWhere, new object[] { pPOSTerminalID }.Concat(pArgs).ToArray()).Rows)
                order[Convert.ToInt32(row[0])] = row[1] == DBNull.Value ? int.MaxValue : Convert.ToInt32(row[1]);
            return order;
        }

        /// <summary>
        /// Prices the product (or, with no product, the category) at pPrice a unit on every day of the rate name's
        /// months, from this month for pMonths months, adding the month-rate rows that are missing; a per-person rate
        /// takes it as its adult price.
        /// </summary>
        public void UpdateProductMonthRate(int pProductID, int pProductTypeID, int pRateNameID, int pMonths, decimal pPrice)
        {
            // A rate name is required, and so is either a product or a category.
            if (pRateNameID <= 0 || (pProductID <= 0 && pProductTypeID <= 0)) return;
            // Invariant culture keeps a '.' decimal point, so 12.5 becomes "12.5,12.5,..." with
            // one entry for each of 31 days.
            string days = string.Join(",", Enumerable.Repeat(pPrice.ToString(System.Globalization.CultureInfo.InvariantCulture), 31));
            string zeros = string.Join(",", Enumerable.Repeat("0", 31));
            string key = pProductID > 0 ? "ProductID=@p0" : "ProductID IS NULL AND ProductTypeID=@p1";
            // The loop starts on the first of the current month. AddMonths crosses years, so
            // November with pMonths 3 gives November, December and the next January.
            DateTime month = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
            for (int i = 0; i < pMonths; i++, month = month.AddMonths(1))
            {
                // The arguments are @p0 product, @p1 category, @p2 rate name, @p3 month, @p4 year,
                // @p5 prices and @p6 zeros. The insert appends @p7 as the new ID, with @p8 and @p9
                // as the product and category, or null when not positive.
                object[] args = { pProductID, pProductTypeID, pRateNameID, month.Month, month.Year, days, zeros };
                // A row is inserted only when none exists, so running this again adds no
                // duplicates. New rows get RateType 0 and all five price columns set to zeros.
                if (scalarInt("SELECT COUNT(*) FROM SdMonthRates WHERE " + key + " AND RateNameID=@p2 AND MonthVal=@p3 AND YearVal=@p4", args) <= 0)
                    exec("INSERT INTO SdMonthRates (MonthRateID,ProductID,ProductTypeID,RateNameID,MonthVal,YearVal,RateType,IsActive,IsPackage,Unit,Adultpp,Child1pp,Child2pp,Child3pp) " +
                         "VALUES (@p7,@p8,@p9,@p2,@p3,@p4,0,1,0,@p6,@p6,@p6,@p6,@p6)", args.Concat(new object[] { newID("SdMonthRates", "MonthRateID"), pProductID > 0 ? (object)pProductID : null, pProductTypeID > 0 ? (object)pProductTypeID : null }).ToArray());
                // Existing and new rows alike are overwritten: RateType 0 or null sets Unit, and
                // RateType 1 sets Adultpp. Other rate types are left unchanged, so a newly
                // inserted row ends with prices in Unit and zeros in Adultpp.
                exec("UPDATE SdMonthRates SET Unit=CASE WHEN ISNULL(RateType,0)=0 THEN @p5 ELSE Unit END,Adultpp=CASE WHEN RateType=1 THEN @p5 ELSE Adultpp END " +
                     "WHERE " + key + " AND RateNameID=@p2 AND MonthVal=@p3 AND YearVal=@p4", args);
            }
        }

        /// <summary>A new T as the clients get it before they fill it in: ...ID members -1, text "", lists empty.</summary>
        internal static T blank<T>() where T : new()
        {
            // Working on a boxed copy makes SetValue persist even when T is a struct.
            object item = new T();
            // Only writable properties are set, and a member that blankValue leaves null gets its
            // current value written back.
            foreach (PropertyInfo p in typeof(T).GetProperties().Where(p => p.CanWrite))
                p.SetValue(item, blankValue(p.PropertyType, p.Name) ?? p.GetValue(item, null), null);
            foreach (FieldInfo f in typeof(T).GetFields())
                f.SetValue(item, blankValue(f.FieldType, f.Name) ?? f.GetValue(item));
            return (T)item;
        }

        private static object blankValue(Type pType, string pName)
        {
            // The suffix test ignores case, so any int member whose name ends in "id" gets -1.
            if (pType == typeof(int) && pName.EndsWith("ID", StringComparison.OrdinalIgnoreCase)) return -1;
            if (pType == typeof(string)) return "";
            // A fresh empty list of exactly the member's list type.
            if (pType.IsGenericType && pType.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(pType);
            return null;
        }

        /// <summary>
        /// A T with the members of pSource (a BelraBex object or struct, or a contract one) of the same name, field or
        /// property alike: numbers and enums converted, lists and nested objects copied member by member.
        /// </summary>
        internal static T twin<T>(object pSource)
        {
            return (T)twin(pSource, typeof(T));
        }

        private static object twin(object pSource, Type pType)
        {
            if (pSource == null) return null;
            // A value that already has the target simple type is returned unchanged.
            if (pType.IsInstanceOfType(pSource) && (pType.IsPrimitive || pType.IsEnum || pType == typeof(string) || pType == typeof(decimal) || pType == typeof(DateTime) || pType == typeof(Guid)))
                return pSource;
            // The enum value is taken through an int, so a source of 2, or another enum holding 2,
            // becomes the target's value 2.
            if (pType.IsEnum) return Enum.ToObject(pType, Convert.ToInt32(pSource));
            // Convert.ChangeType converts between numbers, so a decimal 3.7 assigned to an int
            // becomes 4.
            if (pType.IsPrimitive || pType == typeof(decimal)) return Convert.ChangeType(pSource, pType);
            // For lists, each element is twinned into the target's element type.
            if (pType.IsGenericType && pType.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList items = (IList)Activator.CreateInstance(pType);
                foreach (object item in (IEnumerable)pSource) items.Add(twin(item, pType.GetGenericArguments()[0]));
                return items;
            }
            // Any other type is built with Activator.CreateInstance and filled from the source's
            // public fields and writable properties.
            object target = Activator.CreateInstance(pType);
            foreach (MemberInfo m in pType.GetMembers(BindingFlags.Public | BindingFlags.Instance).Where(m => m is FieldInfo || (m is PropertyInfo && ((PropertyInfo)m).CanWrite)))
            {
                // Source members are matched by name ignoring case, whether they are fields or
                // properties.
                MemberInfo s = pSource.GetType().GetMember(m.Name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase).FirstOrDefault(x => x is FieldInfo || x is PropertyInfo);
                // Indexers are skipped because they cannot be read without arguments.
                if (s == null || (s is PropertyInfo && ((PropertyInfo)s).GetIndexParameters().Length > 0)) continue;
                object value = s is FieldInfo ? ((FieldInfo)s).GetValue(pSource) : ((PropertyInfo)s).GetValue(pSource, null);
                Type type = m is FieldInfo ? ((FieldInfo)m).FieldType : ((PropertyInfo)m).PropertyType;
                // A member whose value fails to convert keeps the target's default, and any other
                // exception propagates to the caller.
                try { value = twin(value, type); } catch (Exception e) when (e is InvalidCastException || e is FormatException || e is MissingMethodException) { continue; }
                if (m is FieldInfo) ((FieldInfo)m).SetValue(target, value); else ((PropertyInfo)m).SetValue(target, value, null);
            }
            return target;
        }
    }
}
