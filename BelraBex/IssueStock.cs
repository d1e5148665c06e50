/*
 * Issues stock from storage areas to a user. It lists products with stock, checks requested
 * quantities against what is available, writes issued lines, reduces stock on hand and logs the
 * issue. GetProductsToIssue builds the issuable product rows. ValidateIssueProductsList turns
 * requested whole and smaller units into IssueStockStruct lines, split into enough-stock and short
 * lists with display text. StockIssue writes each line as a GarletorIssuedStock row and decrements
 * the balance, and CreateIssueStockActivityLog records the reason and the excluded products.
 * Quantities move between whole units, litres or kilograms, and stored balance units by factors of
 * 1000 (millilitre) and 1000000 (gram), depending on whether the product is bulk.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Text;
using SBase;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using System.Data;

namespace BelraBex
{
    public class IssueStock
    {
        //----------------------------static methods----------------------------
        //Issues stock to a user: records each line in GarletorIssuedStock and updates the stock on hand
        public static bool StockIssue(int pUserID, List<Structs.IssueStockStruct> pIssueStockDetails, int pActiveUserID, string pReason, bool pUpdateStock = true)
        {
            // This stays false until an insert succeeds. An empty list, or one whose products are
            // all unknown, returns false, while any failed insert or stock update throws instead.
            var returnValue = false;
            var incrementIssueID = "";
            // The timestamp is taken once before the loop, so every row written by one call has
            // the same DateIssued.
            var issueDate = DateTime.Now;
            foreach (var sd in pIssueStockDetails)
            {
                BrameviaProduct product = BrameviaProducts.GetProduct(sd.ProductID);
                // Lines whose product lookup returns null are skipped: no row is inserted and no
                // stock changes.
                if (product != null)
                {
                    // costQuantity is only the amount priced by GetProductCurrentCostPrice; the
                    // row stores sd.Quantity unchanged. For non-bulk millilitre, gram or small
                    // products it is multiplied by SalesQuantity (1 when that is zero or less), so
                    // 3 bottles of 750 ml price as 2250.
                    decimal costQuantity = sd.Quantity;
                    if (!product.IsBulkProduct)
                    {
                        if (product.MeasurementTypeID == (int)Enums.MeasurementTypes.Milliletre || product.MeasurementTypeID == (int)Enums.MeasurementTypes.Gram || product.IsSmallProduct)
                            costQuantity *= product.SalesQuantity > 0 ? product.SalesQuantity : 1;
                    }
                    // Gram amounts are then divided by 1000, whether bulk or not. For example, 3
                    // packs of 500 give 1500 above and 1.5 here.
                    if (product.MeasurementTypeID == (int)Enums.MeasurementTypes.Gram)
                        costQuantity /= 1000;

                    var currentCostPrice = BrameviaProduct.GetProductCurrentCostPrice(product, costQuantity, sd.StorageAreaID);

                    // A new IssueID comes from the GarletorIssuedStock sequence for every line, so
                    // each line becomes its own row.
                    var incrementIssueIDVal = GarletorSequence.GetNextValue("GarletorIssuedStock");
                    //increment up the products issue ID
                    incrementIssueID = "" +
                        "INSERT INTO GarletorIssuedStock " +
                        "(IssueID,ReceivingUserID,ProductID,Quantity,DateIssued,StorageAreaID,UserIDIssued,CostPrice,ProductName,Measurement,Reason,RecipeID) " +
                        "VALUES (" +
                        Utils.SQLSetIdStr(incrementIssueIDVal) + "," +
                        Utils.SQLSetIdStr(pUserID) + "," +
                        Utils.SQLSetIdStr(sd.ProductID) + ", @Quantity, @IssueDate," +
                        Utils.SQLSetIdStr(sd.StorageAreaID) + "," +
                        Utils.SQLSetIdStr(pActiveUserID) + ", @CostPrice, @ProductName, @Measurement, @Reason," +
                        Utils.SQLSetIdStr(sd.RecipeID) +
                    ")";
                    try
                    {
                        using (IDatabase database = DatabaseHandler.GetDatabaseHandler(""))
                        {
                            // IDs are inlined through Utils.SQLSetIdStr, while quantity, date,
                            // cost and text values go in as parameters. A null product name,
                            // measurement or reason is stored as an empty string.
                            database.CreateCommand(incrementIssueID, null);
                            database.AddParameter("@Quantity", DbType.Decimal, sd.Quantity, ParameterDirection.Input);
                            database.AddParameter("@IssueDate", DbType.DateTime, issueDate, ParameterDirection.Input);
                            database.AddParameter("@CostPrice", DbType.Decimal, currentCostPrice, ParameterDirection.Input);
                            database.AddParameter("@ProductName", DbType.String, product.Name ?? string.Empty, ParameterDirection.Input);
                            database.AddParameter("@Measurement", DbType.String, sd.Measurement ?? string.Empty, ParameterDirection.Input);
                            database.AddParameter("@Reason", DbType.String, pReason ?? string.Empty, ParameterDirection.Input);
                            database.ExecuteNonQuery();
                        }
                        returnValue = true;
                    }
                    catch (Exception ex)
                    {
                        // An insert failure is wrapped and rethrown, which ends the loop; rows
                        // written for earlier lines were each written through their own handler.
                        throw new Exception("Could not issue stock", ex);
                    }
                    //then update the stock on hand
                    if ((returnValue) && pUpdateStock)
                    {
                        try
                        {
                            // Stock on hand is reduced by the issued amount. Bulk quantities are
                            // first converted, millilitres divided by 1000 and grams by 1000000,
                            // so 500 ml becomes 0.5; non-bulk quantities pass through unchanged.
                            // When pUpdateStock is false, only the issue row is written.
                            decimal finalQuantity = sd.Quantity;
                            if (product.IsBulkProduct)
                            {
                                if (product.MeasurementTypeID == (int)Enums.MeasurementTypes.Milliletre)
                                    finalQuantity = sd.Quantity / 1000;
                                else if (product.MeasurementTypeID == (int)Enums.MeasurementTypes.Gram)
                                    finalQuantity = sd.Quantity / 1000000;
                            }
                            // Both quantity arguments get the negated amount, so issuing 2 units
                            // passes -2 and -2.
                            BrameviaProduct.UpdateStockOnHand(sd.ProductID, sd.StorageAreaID, finalQuantity * -1, finalQuantity * -1, false, pActiveUserID, 0, "", "", -1);
                        }
                        catch (Exception ex)
                        {
                            throw new Exception("Could not update stock for issue stock", ex);
                        }
                    }
                }
            }
            // True once any line was inserted; failures never get here because they throw.
            return returnValue;
        }

        public static List<StockIssueProductDetails> GetProductsToIssue()
        {
            var returnValue = new List<StockIssueProductDetails>();
            try
            {
                // Selects each distinct product and storage-area pair with BalanceAvail above
                // zero, ordered by product name. Only product ID, storage area ID and storage area
                // name are read back; product details come from GarletorCache.
                var query = @" SELECT DISTINCT  GarletorGoodsOnHand.ProductID ,StorageAreaID ,GarletorProducts.Name ,SA.Name  FROM GarletorGoodsOnHand " +
                            " INNER JOIN GarletorProducts " +
                            " ON GarletorGoodsOnHand.ProductID = GarletorProducts.ProductID INNER JOIN GarletorStorageAreas SA ON SA.AreaID=StorageAreaID WHERE BalanceAvail > 0 " +
                            " ORDER BY GarletorProducts.Name";
                using (IDatabase database = DatabaseHandler.GetDatabaseHandler(""))
                {
                    database.CreateCommand(query.ToString(), null);
                    database.SetCommandTimeout(0);
                    using (var reader = database.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            var productID = database.SQLGetId(reader, 0);
                            var storageAreaID = database.SQLGetId(reader, 1);
                            var storageAreaName = database.SQLGetString(reader, 3);
                            // The cached product supplies stock item, never-issued, smaller-units
                            // and measurement data for the row.
                            var product = GarletorCache.GetProduct(productID);
                            BrameviaProduct smallerUnitsProduct = null;

                            if (product.IsStockItem)
                            {
                                if (product.SmallUnitsProductID > 0)
                                    smallerUnitsProduct = GarletorCache.GetProduct(product.SmallUnitsProductID);

                                // A product flagged NeverIssued is still listed when its
                                // smaller-units product may be issued, so those smaller units stay
                                // issuable.
                                if (!product.NeverIssued || ((smallerUnitsProduct != null) && !smallerUnitsProduct.NeverIssued))
                                {
                                    decimal balanceAvailable = 0; //This can NEVER be negative
                                    decimal smallFraction = 0; //This can NEVER be negative
                                    // The balance is recomputed for this storage area and split
                                    // into whole units and a smaller fraction. The row is added
                                    // only if either part is above zero.
                                    GetBalanceAvailable(product, storageAreaID, ref balanceAvailable, ref smallFraction);

                                    if ((balanceAvailable > 0) || (smallFraction > 0))
                                    {
                                        // Issue amounts start at zero for the caller to fill. A
                                        // missing smaller-units product shows as ID -1, an empty
                                        // measurement, zero sales quantity and
                                        // SmallerUnitNeverIssue set to true.
                                        var stockIssueProductDetails = new StockIssueProductDetails
                                        {
                                            ProductID = product.ProductID, 
                                            ProductName = product.Name, 
                                            ProductDescription = product.Description, 
                                            SmallUnitsProductID = smallerUnitsProduct == null ? -1 : smallerUnitsProduct.ProductID, 
                                            UnitsAvailable = balanceAvailable, 
                                            Measurement = GarletorCache.GetProductMeasurementString(product), 
                                            UnitsToIssue = 0, 
                                            SmallerUnitsAvailable = smallFraction, 
                                            SmallerUnitsMeasurement = smallerUnitsProduct == null ? string.Empty : GarletorCache.GetProductMeasurementString(smallerUnitsProduct), 
                                            SmallerUnitsToIssue = 0, 
                                            NeverIssue = product.NeverIssued, 
                                            SmallerUnitNeverIssue = (smallerUnitsProduct == null || smallerUnitsProduct.NeverIssued), 
                                            IsBulkProduct = product.IsBulkProduct, 
                                            SalesQuantity = product.SalesQuantity, 
                                            MeasurementTypeID = (Enums.MeasurementTypes)product.MeasurementTypeID, 
                                            SmallerSalesQuantity = smallerUnitsProduct == null ? 0 : smallerUnitsProduct.SalesQuantity, 
                                            SmallerMeasurementTypeID = smallerUnitsProduct == null ? 0 : (Enums.MeasurementTypes)smallerUnitsProduct.MeasurementTypeID, 
                                            StorageAreaID = storageAreaID, 
                                            StorageAreaName = storageAreaName, 
                                            CategoryID = product.ProductTypeID, 
                                            SubCategoryID = product.SubCategoryID
                                        };
                                        returnValue.Add(stockIssueProductDetails);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure while reading or building rows discards the partial list and is
                // rethrown wrapped.
                throw new Exception("Could not load Products for Stock Take Issue", ex);
            }
            return returnValue;
        }

        public static StockIssueListData ValidateIssueProductsList(List<StockIssueValidate> pItems)
        {
            var pIssueItems = new List<IssueTextStruct>();
            var pNoStockIssueString = new StringBuilder();
            var pIssueProductString = new StringBuilder();
            // details collects lines that fit what is available and issueNoStock those that exceed
            // it; both are returned in StockIssueListData.
            var details = new List<Structs.IssueStockStruct>();
            var issueNoStock = new List<Structs.IssueStockStruct>();

            BrameviaProduct product;
            BrameviaProduct smallerProduct;

            foreach (var item in pItems)
            {
                // Items with nothing requested in either unit are skipped and produce no line and
                // no text.
                if ((item.UnitsToIssue <= 0) && (item.SmallerUnitsToIssue <= 0))
                    continue;
                // Both figures are in the product's whole units, or litres and kilograms for bulk
                // products; requested smaller units are added to them as fractions below.
                decimal unitsToStockTake = item.UnitsToIssue;
                decimal unitsAvailable = item.UnitsAvailable;
                product = GarletorCache.GetProduct(item.ProductID);
                smallerProduct = null;

                // Recipe products add neither a stock line, a no-stock line nor text.
                if (!product.IsRecipe)
                {
                    // Smaller units count only when the product has a smaller-units product, some
                    // were requested and RecipeID is zero or less; otherwise SmallerUnitsToIssue
                    // is ignored.
                    if (product.SmallUnitsProductID > 0 && (item.SmallerUnitsToIssue > 0) && (item.RecipeID <= 0))
                        smallerProduct = GarletorCache.GetProduct(product.SmallUnitsProductID);

                    if (smallerProduct != null)
                    {
                        decimal smallerUnits = item.SmallerUnitsToIssue;
                        if (smallerUnits > 0)
                        {
                            // The smaller count times the smaller product's SalesQuantity is
                            // divided by the product's SalesQuantity. When that is not above zero,
                            // the divisor is 1000 for millilitre, 1000000 for gram, else 1. For
                            // example, 2 whole units plus 4 smaller units of 250 against a 1000
                            // product gives 3.0.
                            unitsToStockTake += (Convert.ToDecimal(smallerUnits) * smallerProduct.SalesQuantity) / (product.SalesQuantity > 0 ? product.SalesQuantity : product.MeasurementTypeID == (int)Enums.MeasurementTypes.Milliletre ? (decimal)1000 : product.MeasurementTypeID == (int)Enums.MeasurementTypes.Gram ? (decimal)1000000 : 1);
                            decimal wholeUnitsAvailable = 0;
                            decimal smallFractionAvailable = 0;
                            // The available smaller fraction is looked up fresh and converted the
                            // same way, so 2 leftover units of 250 add 0.5. It is counted only
                            // when smaller units were requested.
                            GetBalanceAvailable(product, item.StorageAreaID, ref wholeUnitsAvailable, ref smallFractionAvailable);
                            unitsAvailable += (smallFractionAvailable * smallerProduct.SalesQuantity) / (product.SalesQuantity > 0 ? product.SalesQuantity : product.MeasurementTypeID == (int)Enums.MeasurementTypes.Milliletre ? (decimal)1000 : product.MeasurementTypeID == (int)Enums.MeasurementTypes.Gram ? (decimal)1000000 : 1);
                        }
                    }

                    //quantitytotake is amount of bulk, 1L water or such.

                    decimal unitsOfBulk = 0;
                    // quantityToIssue is a copy passed by reference to doStockProductFractionUnits
                    // together with unitsOfBulk and smallerProduct. Only the resulting
                    // quantityToIssue and smallerProduct are stored afterwards, while the stock
                    // check uses unitsToStockTake.
                    decimal quantityToIssue = unitsToStockTake;

                    GarletorCache.doStockProductFractionUnits(product, ref quantityToIssue, ref unitsOfBulk, ref smallerProduct);

                    IssueTextStruct issueStocktakeItem = new IssueTextStruct();

                    // The whole request, smaller units included, is compared with the whole units
                    // plus the fractional stock left in the storage area.
                    if (unitsAvailable < unitsToStockTake)
                    {
                        // Short requests still get a full detail line so the caller can report
                        // them, and the item is flagged for the no-stock text.
                        Structs.IssueStockStruct detail = getIssueStockDetails(product, unitsToStockTake, item.StorageAreaID);
                        // getIssueStockDetails always sets RecipeID to -1, so the item's RecipeID
                        // is copied onto the line afterwards.
                        detail.RecipeID = item.RecipeID;
                        issueNoStock.Add(detail);
                        issueStocktakeItem.NoStock = true;
                    }
                    else
                    {
                        // Equal amounts count as enough stock; 3.0 requested against 3.0 available
                        // goes to the stock list.
                        Structs.IssueStockStruct detail = getIssueStockDetails(product, unitsToStockTake, item.StorageAreaID);
                        detail.RecipeID = item.RecipeID;
                        details.Add(detail);
                        issueStocktakeItem.NoStock = false;
                    }
                    // StockAmount holds the total request in whole units, or litres and kilograms
                    // for bulk products; the grouped text sums it per product.
                    issueStocktakeItem.StockAmount = unitsToStockTake;
                    issueStocktakeItem.ProductID = item.ProductID;
                    issueStocktakeItem.Quantity = quantityToIssue;
                    issueStocktakeItem.Product = product;
                    issueStocktakeItem.SmallProduct = smallerProduct;
                    pIssueItems.Add(issueStocktakeItem);
                }
            }
            // The text for both lists is built once, after every item is collected.
            getGroupedIssueString(pIssueItems, ref pNoStockIssueString, ref pIssueProductString);
            //return the issue items to be sent back independant of the username combobox
            return new StockIssueListData
            {
                Stock = details,
                NoStock = issueNoStock,
                NoStockMessage = pNoStockIssueString.ToString(),
                StockMessage = pIssueProductString.ToString()
            };
        }

        static void getGroupedIssueString(List<IssueTextStruct> pGroupIssueItems, ref StringBuilder pNoStockIssueString, ref StringBuilder pIssueProductString)
        {
            // An empty list leaves both builders untouched.
            if (pGroupIssueItems.Count <= 0) return;

            var issueString = new StringBuilder();
            // Sorting by ProductID places all items of one product next to each other, so one line
            // per product can be written when the ID changes. Amounts are summed across every item
            // with that ID, whatever the storage area.
            var groupItems = pGroupIssueItems.OrderBy(G => G.ProductID).ToList();

            try
            {
                decimal totalAmount = 0M;
                bool appendStockStatus = false;

                // A product's text is written when the loop reaches the first item of the next
                // product, or the last item. The list it joins follows the NoStock flag of that
                // product's final item. For IDs 5,5,7, nothing is written at i=0 or i=1; at i=2
                // product 5's summed line is appended, then product 7's line.
                for (int i = 0; i < groupItems.Count; i++)
                {
                    issueString = new StringBuilder();
                    //First iteration of the list, check if there is only 1 item and the combination of i==groupItems.Count -1
                    appendStockStatus = false;

                    // On the last item its own product is written here: a lone item uses its own
                    // amount, otherwise all items sharing its ID are summed.
                    if (i == (groupItems.Count - 1))
                    {
                        //then its only 1, or its the last record
                        //if first item is in the list and only 1 item
                        if (((i == 0) && (groupItems.Count == 1)) || (groupItems[i].ProductID != groupItems[i - 1].ProductID))
                        {
                            totalAmount = groupItems[i].StockAmount;
                            appendStockStatus = true;
                        }
                        else
                        {
                            //then its more than 1 item in the list and they are the same, m+1 or something
                            totalAmount = groupItems.Where(G => G.ProductID == groupItems[i].ProductID).Sum(G => G.StockAmount);
                            appendStockStatus = true;
                        }

                        if (appendStockStatus)
                        {
                            //get product type to append to
                            issueString.Append(getAppendIssueString(groupItems[i], totalAmount));
                        }
                    }

                    //Next, check if it isnt = nextitem, then add the text
                    //because the last item, may have been a single item
                    if (i > 0 && groupItems[i].ProductID != groupItems[i - 1].ProductID)
                    {
                        // The previous product's group ends at this item, so its total is summed
                        // over every item with that ID.
                        totalAmount = groupItems.Where(G => G.ProductID == groupItems[i - 1].ProductID).Sum(G => G.StockAmount);
                        appendStockStatus = true;
                        //get product type to append to
                        var previousString = getAppendIssueString(groupItems[i - 1], totalAmount);
                        // On the last item, the previous product's text goes straight to the list
                        // matching its own flag, because issueString already holds the last
                        // product's text, which may belong to the other list.
                        if (i == (groupItems.Count - 1))
                        {
                            if (groupItems[i - 1].NoStock)
                                pNoStockIssueString.Append(previousString);
                            else
                                pIssueProductString.Append(previousString);
                        }
                        else
                            issueString.Append(previousString);
                    }

                    // currentItemIndex picks whose NoStock flag routes issueString: the last item
                    // when i is last, otherwise the previous item whose group just ended.
                    if (appendStockStatus)
                    {
                        int currentItemIndex = 0;
                        if ((i == 0) && (groupItems.Count == 1))
                            currentItemIndex = 0;
                        else if (i == (groupItems.Count - 1))
                            currentItemIndex = i;
                        else currentItemIndex = i - 1;

                        if (groupItems[currentItemIndex].NoStock)
                            pNoStockIssueString.Append(issueString);
                        else
                            pIssueProductString.Append(issueString);
                    }
                }
            }
            catch (Exception e)
            {
                // A failure while building the text is wrapped and rethrown.
                throw new Exception("Could not get issue stock strings", e);
            }
        }

        /// <summary>
        /// Each entry starts with a newline and shows up to four decimals, so 1.5 gives "(1.5
        /// Litre)" and 2 gives "(2 units)". Bulk millilitre amounts are labelled Litre, bulk gram
        /// amounts KG and non-bulk amounts units. A bulk product of any other measurement type
        /// returns an empty builder.
        /// </summary>
        static StringBuilder getAppendIssueString(IssueTextStruct pItem, decimal pGroupStockAmount)
        {
            var returnValue = new StringBuilder();

            if (pItem.Product.IsBulkProduct)
            {
                if (pItem.Product.MeasurementTypeID == (int)Enums.MeasurementTypes.Milliletre)
                    returnValue.Append("\n" + pItem.Product.Name + " (" + pGroupStockAmount.ToString("0.####") + " Litre)");
                else if (pItem.Product.MeasurementTypeID == (int)Enums.MeasurementTypes.Gram)
                    returnValue.Append("\n" + pItem.Product.Name + " (" + pGroupStockAmount.ToString("0.####") + " KG)");
            }
            else
            {
                returnValue.Append("\n" + pItem.Product.Name + " (" + pGroupStockAmount.ToString("0.####") + " units)");
            }
            return returnValue;
        }

        /// <summary>
        /// Turns a whole-unit request into a detail line. Bulk amounts are scaled to stored units,
        /// litres times 1000 and kilograms times 1000000, so 0.5 litre becomes 500 labelled ML.
        /// Non-bulk amounts keep their value and only get a measurement label.
        /// </summary>
        static Structs.IssueStockStruct getIssueStockDetails(BrameviaProduct product, decimal unitsToIssue, int pStorageAreaID)
        {
            var detail = new Structs.IssueStockStruct();

            // This default is overwritten by the callers in ValidateIssueProductsList.
            detail.RecipeID = -1;

            // A bulk product that is neither millilitre nor gram keeps its quantity and gets no
            // Measurement.
            if (product.IsBulkProduct)
            {
                if (product.MeasurementTypeID == (int)Enums.MeasurementTypes.Milliletre)
                {
                    unitsToIssue = unitsToIssue * 1000M;
                    detail.Measurement = "ML";
                }
                else if (product.MeasurementTypeID == (int)Enums.MeasurementTypes.Gram)
                {
                    unitsToIssue = unitsToIssue * 1000000M;
                    detail.Measurement = "KG";
                }
            }
            else
            {
                bool assigned = false;
                if (product.MeasurementTypeID == (int)Enums.MeasurementTypes.Milliletre)
                {
                    // The label is the name of the first cached volume whose AmountInML equals
                    // SalesQuantity; with no match it falls back to text such as "330 ml".
                    foreach (var volume in GarletorCache.ProductVolumes)
                    {
                        if (product.SalesQuantity == (decimal)volume.AmountInML)
                        {
                            detail.Measurement = volume.Name;
                            assigned = true;
                            break;
                        }
                    }
                    if (!assigned)
                        detail.Measurement = product.SalesQuantity.ToString() + " ml";
                }
                else if (product.MeasurementTypeID == (int)Enums.MeasurementTypes.Gram)
                {
                    // Weights are matched on AmountInMG. The fallback divides SalesQuantity by
                    // 1000, so 250000 shows as "250 gram".
                    foreach (var volume in GarletorCache.ProductWeights)
                    {
                        if (product.SalesQuantity == (decimal)volume.AmountInMG)
                        {
                            detail.Measurement = volume.Name;
                            assigned = true;
                            break;
                        }
                    }
                    if (!assigned)
                        detail.Measurement = ((product.SalesQuantity / 1000).ToString()) + " gram";
                }
                else
                {
                    // Other measurement types are labelled Units.
                    detail.Measurement = "Units";
                }
            }

            detail.ProductID = product.ProductID;
            detail.Quantity = unitsToIssue;
            detail.StorageAreaID = pStorageAreaID;
            return detail;
        }

        public static bool CreateIssueStockActivityLog(int pUserID, int pActiveUserID, string pReason, List<Structs.IssueStockStruct> pNoStockToIssueProds)
        {
            var userName = GarletorCache.GetUserFirstLastName(pUserID);

            // The message names the receiving user and quotes the reason; products excluded for
            // lack of stock follow on new lines.
            var stringBuilder = new StringBuilder("User issued stock to " + userName + ", Reason: '" + pReason + "'");
            if ((pNoStockToIssueProds != null) && pNoStockToIssueProds.Count > 0)
            {
                stringBuilder.AppendLine()
                    .Append("The following products were excluded from the issue due to insufficient stock:")
                    .AppendLine();

                foreach (var issueItem in pNoStockToIssueProds)
                {
                    stringBuilder.Append(BrameviaProducts.GetProductName(issueItem.ProductID));
                    // The separator is skipped by comparing IDs with the last entry's ID rather
                    // than positions, so a list ending in C reads "A, B, C".
                    if (pNoStockToIssueProds[pNoStockToIssueProds.Count - 1].ProductID != issueItem.ProductID)
                    {
                        stringBuilder.Append(", ");
                    }
                }
            }
            GarletorActivityLog.AddActivity(stringBuilder.ToString(), Enums.ActivityCategory.Stock, -1, pActiveUserID);
            // Returns true whenever AddActivity returns normally.
            return true;
        }

        public static void GetBalanceAvailable(BrameviaProduct pProduct, int pStorageAreaID, ref decimal pBalance, ref decimal pSmallFractionAvail)
        {
            // Both outputs are reset first, so a zero or negative balance returns 0 and 0.
            pBalance = 0;
            pSmallFractionAvail = 0;
            var pSmallProduct = default(BrameviaProduct);
            var balance = BrameviaProducts.GetCurrentBalanceInStorageArea(pProduct.ProductID, pStorageAreaID);
            decimal smallFraction = 0;

            if (balance <= 0) return;

            // Bulk balances become litres or kilograms by dividing by 1000 or 1000000. Non-bulk
            // millilitre and gram balances are divided by SalesQuantity to give packs, so 1650 ml
            // of a 330 ml product gives 5.
            if (pProduct.IsBulkProduct)
            {
                if (pProduct.MeasurementTypeID == (int)Enums.MeasurementTypes.Milliletre)
                    balance = balance / 1000;
                else if (pProduct.MeasurementTypeID == (int)Enums.MeasurementTypes.Gram)
                    balance = balance / 1000000;
            }
            else
            {
                if ((pProduct.MeasurementTypeID == (int)Enums.MeasurementTypes.Milliletre) ||
                    (pProduct.MeasurementTypeID == (int)Enums.MeasurementTypes.Gram))
                    balance = balance / ((pProduct.SalesQuantity > 0) ? pProduct.SalesQuantity : 1);
            }

            // The adjusted balance and a zero fraction go by reference to
            // doStockProductFractionUnits, and whatever it leaves in them becomes the outputs. The
            // smaller product it receives is not used here.
            GarletorCache.doStockProductFractionUnits(pProduct, ref balance, ref smallFraction, ref pSmallProduct);
            pBalance = balance;
            pSmallFractionAvail = smallFraction;
        }

        /// <summary>
        /// Holds the validation result: detail lines whose request fits or exceeds availability,
        /// with the matching newline-separated product texts.
        /// </summary>
        public struct StockIssueListData
        {
            public List<Structs.IssueStockStruct> Stock;
            public List<Structs.IssueStockStruct> NoStock;
            public string StockMessage;
            public string NoStockMessage;
        }

        //------------------------------------private structs--------------------------------
        private struct IssueTextStruct
        {
            public int ProductID;
            public string Name;
            /// <summary>
            /// The requested amount in whole units, or litres and kilograms for bulk products; it
            /// is summed per product for the message.
            /// </summary>
            public decimal StockAmount;
            public decimal Quantity;
            /// <summary>
            /// Set when the request exceeded availability; it routes the product's text to the
            /// no-stock message.
            /// </summary>
            public bool NoStock;
            public BrameviaProduct Product;
            public BrameviaProduct SmallProduct;
        }

        #region "Structs"
        /// <summary>
        /// Describes one issuable product in one storage area, with whole and smaller-unit
        /// availability and zeroed issue amounts for the caller to fill.
        /// </summary>
        public struct StockIssueProductDetails
        {
            public int ProductID;
            public string ProductName;
            public string ProductDescription;
            /// <summary>
            /// Set to -1 when the product has no smaller-units product.
            /// </summary>
            public int SmallUnitsProductID;
            public decimal UnitsAvailable;
            public string Measurement;
            public decimal UnitsToIssue;
            public Enums.MeasurementTypes MeasurementTypeID;
            public decimal SalesQuantity;
            public bool NeverIssue;
            public decimal SmallerUnitsAvailable;
            public string SmallerUnitsMeasurement;
            public decimal SmallerUnitsToIssue;
            public Enums.MeasurementTypes SmallerMeasurementTypeID;
            public decimal SmallerSalesQuantity;
            public bool SmallerUnitNeverIssue;
            public bool IsBulkProduct;
            public int StorageAreaID;
            public string StorageAreaName;
            public int CategoryID;
            public int SubCategoryID;
        }

        /// <summary>
        /// Holds a requested issue: UnitsToIssue in whole units and SmallerUnitsToIssue in units of
        /// the smaller product. UnitsAvailable is used as the whole-unit availability.
        /// </summary>
        public struct StockIssueValidate
        {
            public int ProductID;
            public int StorageAreaID;
            public decimal UnitsAvailable;
            public decimal UnitsToIssue;
            public decimal SmallerUnitsToIssue;
            /// <summary>
            /// A value above zero turns off smaller-unit handling, and the value is copied onto the
            /// detail line.
            /// </summary>
            public int RecipeID;
        }
        #endregion
    }
}
