/*
 * Keeps the units of each product still on hand per goods received note and storage area, and
 * derives cost prices from them. Every change to a balance goes through addUnits, which adds a
 * signed quantity to the SdlGoodsOnHand row keyed by note, product and storage area, and creates
 * that row when none exists. Saving a note, converting a purchase order and moving stock all book
 * units this way. GetCostPricesForProducts reads the same rows back, joined to the note lines and
 * headers. Each statement runs on its own handler, obtained from DatabaseHandler and disposed
 * straight after.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;

namespace BelraBex
{
    /// <summary>
    /// The units of a product received on one goods received note (OrderNumber) that are still on hand in a storage
    /// area (SdlGoodsOnHand).
    /// </summary>
    public class GoodsOnHand
    {
        /// <summary>
        /// With ProductID and StorageAreaID it picks the one SdlGoodsOnHand row that addUnits
        /// updates, so the three together act as the row's key.
        /// </summary>
        public string OrderNumber { get; set; }
        public int ProductID { get; set; }
        public int StorageAreaID { get; set; }
        /// <summary>
        /// In Save this is the line's new unit total; the units booked earlier are taken off it
        /// before booking.
        /// </summary>
        public decimal BalanceAvail { get; set; }

        /// <summary>
        /// Books each item's units on hand; pOldNumUnits were booked before for the same note line, so only the
        /// difference is added.
        /// </summary>
        public static bool Save(int pOldNumUnits, List<GoodsOnHand> pGoodsOnHand)
        {
            // Only the difference reaches the database. With pOldNumUnits 4 and BalanceAvail 10,
            // addUnits adds 6; with BalanceAvail 3 it adds -1 and the balance falls. The same
            // pOldNumUnits is taken off every item in the list.
            foreach (GoodsOnHand lItem in pGoodsOnHand)
                addUnits(lItem.OrderNumber, lItem.ProductID, lItem.StorageAreaID, lItem.BalanceAvail - pOldNumUnits);
            return true;
        }

        /// <summary>
        /// A purchase order converted to a goods received note: its units go on hand under the note's number.
        /// </summary>
        public static bool SaveGoodsOnHandOnGRVConvert(List<GoodsOnHand> pData, string pOrderNumber, int pActiveUserID)
        {
            // pOrderNumber overrides each item's own OrderNumber, and the full BalanceAvail is
            // added because nothing was booked for the note before. An existing row for the note,
            // product and area is increased rather than replaced.
            foreach (GoodsOnHand lItem in pData)
                addUnits(pOrderNumber, lItem.ProductID, lItem.StorageAreaID, lItem.BalanceAvail);
            return true;
        }

        /// <summary>
        /// Per product, the unit price of the notes its units on hand in the storage area came from: averaged over
        /// those units, and the latest note's.
        /// </summary>
        public static Dictionary<int, Structs.ProductCostPrices> GetCostPricesForProducts(List<int> pProducts, int pStorageAreaID)
        {
            // Holds one entry per product ID. An ID listed twice is computed twice, and the second
            // result overwrites the first under the same key.
            Dictionary<int, Structs.ProductCostPrices> lPrices = new Dictionary<int, Structs.ProductCostPrices>();
            foreach (int lProductID in pProducts)
            {
                // lUnits totals the units on hand, lValue totals units times unit price, and lLast
                // keeps the price of the last row read.
                decimal lUnits = 0, lValue = 0, lLast = 0;
                using (IDatabase lDb = DatabaseHandler.GetDatabaseHandler())
                {
                    // Ordering by DateTimeReceived ascending makes the last row read come from the
                    // newest note, which lLast relies on. The inner joins drop on-hand rows that
                    // have no matching note line or header.
                    lDb.CreateCommand("SELECT H.BalanceAvail,D.UnitPrice FROM SdlGoodsOnHand H INNER JOIN SdlGoodsReceivedDetail D ON D.OrderNumber=H.OrderNumber AND D.ProductID=H.ProductID " +
                                      "INNER JOIN SdlGoodsReceivedHeader R ON R.OrderNumber=H.OrderNumber WHERE H.ProductID=@ProductID AND H.StorageAreaID=@StorageAreaID ORDER BY R.DateTimeReceived");
                    lDb.AddParameter("@ProductID", DbType.Int32, lProductID, ParameterDirection.Input);
                    lDb.AddParameter("@StorageAreaID", DbType.Int32, pStorageAreaID, ParameterDirection.Input);
                    using (DbDataReader lReader = lDb.ExecuteReader())
                    {
                        while (lReader.Read())
                        {
                            decimal lBalance = lDb.SQLGetDecimal(lReader, 0);
                            lLast = lDb.SQLGetDecimal(lReader, 1);
                            lUnits += lBalance;
                            // Example: 10 units at 5 and then 30 units at 7 give lUnits 40 and
                            // lValue 260, so the average is 6.5 and the last price is 7.
                            lValue += lBalance * lLast;
                        }
                    }
                }
                // When no units are on hand (no rows, or balances netting to zero or less), the
                // average falls back to the last price. That price stays 0 if no row was read.
                lPrices[lProductID] = new Structs.ProductCostPrices { AverageCostPrice = lUnits > 0 ? lValue / lUnits : lLast, LastCostPrice = lLast };
            }
            return lPrices;
        }

        /// <summary>
        /// Moves units to another storage area, from the oldest notes first, and records each transfer
        /// (SdlStockTransfer). Answers what could not be moved, or an empty string.
        /// </summary>
        public static string SaveStockTransferInfoList(List<Structs.StockTransferInfo> pTransferInfo, int pToStorageAreaID, DateTime pEffectiveDate, int pActiveUserID)
        {
            // One sentence is appended per transfer line that cannot be covered. The other lines
            // are still processed, so an empty result means every line moved.
            string lErrors = string.Empty;
            foreach (Structs.StockTransferInfo lInfo in pTransferInfo)
            {
                // Collects the source area's positive balances of the product as note number and
                // units, oldest note first. The LEFT JOIN keeps rows without a header, and their
                // null date sorts first in SQL Server's ascending order.
                List<KeyValuePair<string, decimal>> lNotes = new List<KeyValuePair<string, decimal>>();
                using (IDatabase lDb = DatabaseHandler.GetDatabaseHandler())
                {
                    lDb.CreateCommand("SELECT H.OrderNumber,H.BalanceAvail FROM SdlGoodsOnHand H LEFT JOIN SdlGoodsReceivedHeader R ON R.OrderNumber=H.OrderNumber " +
                                      "WHERE H.ProductID=@ProductID AND H.StorageAreaID=@StorageAreaID AND H.BalanceAvail>0 ORDER BY R.DateTimeReceived");
                    lDb.AddParameter("@ProductID", DbType.Int32, lInfo.ProductID, ParameterDirection.Input);
                    lDb.AddParameter("@StorageAreaID", DbType.Int32, lInfo.FromStorageAreaID, ParameterDirection.Input);
                    using (DbDataReader lReader = lDb.ExecuteReader())
                        while (lReader.Read())
                            lNotes.Add(new KeyValuePair<string, decimal>(lDb.SQLGetString(lReader, 0), lDb.SQLGetDecimal(lReader, 1)));
                }
                decimal lOnHand = 0;
                lNotes.ForEach(n => lOnHand += n.Value);
                // The whole request is checked before anything moves, so a short line changes no
                // balance and writes no transfer row. Example: 8 units on hand and 10 requested
                // report "Only 8 units…" and go on to the next line.
                if (lOnHand < lInfo.Units)
                {
                    lErrors += "Only " + lOnHand + " units of product " + lInfo.ProductID + " are in storage area " + lInfo.FromStorageAreaID + ". ";
                    continue;
                }
                decimal lLeft = lInfo.Units;
                foreach (KeyValuePair<string, decimal> lNote in lNotes)
                {
                    // Units are taken oldest note first and keep their note number in the
                    // destination area, so a cost price read there still comes from the note they
                    // were received on. Example: notes holding 3 and 5 with 6 requested take 3 and
                    // then 3, and the next pass finds lLeft at 0.
                    decimal lTake = Math.Min(lLeft, lNote.Value);
                    // Stops once the request is met. A request of zero or fewer units moves
                    // nothing here but still gets a transfer row below.
                    if (lTake <= 0) break;
                    addUnits(lNote.Key, lInfo.ProductID, lInfo.FromStorageAreaID, -lTake);
                    addUnits(lNote.Key, lInfo.ProductID, pToStorageAreaID, lTake);
                    lLeft -= lTake;
                }
                using (IDatabase lDb = DatabaseHandler.GetDatabaseHandler())
                {
                    // Writes one SdlStockTransfer row per request line, with the units asked for,
                    // not one row per note drawn from.
                    lDb.CreateCommand("INSERT INTO SdlStockTransfer (Units,ProductID,FromStorageAreaID,ToStorageAreaID,TransferDate) VALUES (@Units,@ProductID,@FromStorageAreaID,@ToStorageAreaID,@TransferDate)");
                    lDb.AddParameter("@Units", DbType.Decimal, lInfo.Units, ParameterDirection.Input);
                    lDb.AddParameter("@ProductID", DbType.Int32, lInfo.ProductID, ParameterDirection.Input);
                    lDb.AddParameter("@FromStorageAreaID", DbType.Int32, lInfo.FromStorageAreaID, ParameterDirection.Input);
                    lDb.AddParameter("@ToStorageAreaID", DbType.Int32, pToStorageAreaID, ParameterDirection.Input);
                    lDb.AddParameter("@TransferDate", DbType.DateTime, pEffectiveDate, ParameterDirection.Input);
                    lDb.ExecuteNonQuery();
                }
            }
            return lErrors;
        }

        private static void addUnits(string pOrderNumber, int pProductID, int pStorageAreaID, decimal pUnits)
        {
            using (IDatabase lDb = DatabaseHandler.GetDatabaseHandler())
            {
                lDb.CreateCommand("UPDATE SdlGoodsOnHand SET BalanceAvail=BalanceAvail+@Units WHERE OrderNumber=@OrderNumber AND ProductID=@ProductID AND StorageAreaID=@StorageAreaID " +
                                  "IF @@ROWCOUNT=0 INSERT INTO SdlGoodsOnHand (OrderNumber,ProductID,StorageAreaID,BalanceAvail) VALUES (@OrderNumber,@ProductID,@StorageAreaID,@Units)");
                lDb.AddParameter("@Units", DbType.Decimal, pUnits, ParameterDirection.Input);
                // A null note number is sent as an empty string rather than a database null, so
                // the equality in the UPDATE can match the row inserted for it on a later call.
                lDb.AddParameter("@OrderNumber", DbType.String, (object)pOrderNumber ?? string.Empty, ParameterDirection.Input);
                lDb.AddParameter("@ProductID", DbType.Int32, pProductID, ParameterDirection.Input);
                lDb.AddParameter("@StorageAreaID", DbType.Int32, pStorageAreaID, ParameterDirection.Input);
                lDb.ExecuteNonQuery();
            }
        }
    }
}
