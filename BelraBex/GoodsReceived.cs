/*
 * Gathers the goods received note classes under GoodsReceived and saves a whole note through
 * GoodsReceivedHandler. The nested classes derive from the top-level classes of the same names, so
 * both names reach the same code. GoodsReturnedDetails maps return lines onto the detail struct
 * before the inherited save. SaveGoodsReceivedOnHand saves the header, then the lines, then books
 * the lines' units on hand in the note's storage area, and last, when asked, sets product cost
 * prices.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;

namespace BelraBex
{
    /// <summary>
    /// Goods received notes under one name: the note's header, its lines and the goods returned on it (the classes of
    /// those names), and the product cost prices a note sets.
    /// </summary>
    public static class GoodsReceived
    {
        /// <summary>
        /// The global:: prefix is required because inside this class the bare name would bind to
        /// the nested class being declared.
        /// </summary>
        public class GoodsReceivedHeader : global::BelraBex.GoodsReceivedHeader { }

        public class GoodsReceivedDetails : global::BelraBex.GoodsReceivedDetails { }

        public class GoodsReturnedDetails : global::BelraBex.GoodsReturnedDetails
        {
            public static bool Save(List<Structs.GoodsReturnDetailsStruct> pDetails, int pActiveUserID)
            {
                // Returned units travel in UnitsReceived so that the inherited Save, which takes
                // DetailsStruct lines, stores them. A null list is saved as an empty one.
                return Save((pDetails ?? new List<Structs.GoodsReturnDetailsStruct>()).Select(d => new Structs.DetailsStruct
                {
                    GoodsID = d.GoodsID, OrderNumber = d.OrderNumber, ProductID = d.ProductID, UnitsReceived = d.UnitsReturned, UnitPrice = d.UnitPrice,
                    TaxPercentage = d.TaxPercentage, TotalUnits = d.TotalUnits, MeasurementID = d.MeasurementID
                }).ToList());
            }
        }

        /// <summary>Each product's cost price becomes the note's price of one of its units.</summary>
        public static void UpdateGRVProductCostPrices(List<Structs.DetailsStruct> pDetails)
        {
            using (IDatabase lDb = DatabaseHandler.GetDatabaseHandler())
                foreach (Structs.DetailsStruct lDetail in pDetails.Where(d => d.TotalUnits != 0))
                {
                    lDb.CreateCommand("UPDATE SdlProducts SET CostPrice=@CostPrice,CostPriceDate=@Now WHERE ProductID=@ProductID");
                    // Example: UnitPrice 60 for UnitsReceived 2 with TotalUnits 24 gives 60 × 2 /
                    // 24 = 5 per unit, rounded to 4 decimals.
                    lDb.AddParameter("@CostPrice", DbType.Decimal, Math.Round(lDetail.UnitPrice * lDetail.UnitsReceived / lDetail.TotalUnits, 4), ParameterDirection.Input);
                    // DateTime.Now is the local time of the machine running this code.
                    lDb.AddParameter("@Now", DbType.DateTime, DateTime.Now, ParameterDirection.Input);
                    lDb.AddParameter("@ProductID", DbType.Int32, lDetail.ProductID, ParameterDirection.Input);
                    lDb.ExecuteNonQuery();
                }
        }
    }

    /// <summary>A goods received note saved in one go: header, lines, their units on hand in its storage area, cost prices.</summary>
    public static class GoodsReceivedHandler
    {
        public class GoodsReceivedOnHandData
        {
            public GoodsReceivedHeader Header { get; set; }
            public string OldOrderNumber { get; set; }
            public List<Structs.DetailsStruct> Details { get; set; }
            public bool SaveProductCostPrices { get; set; }
        }

        public static Structs.ResponseStruct SaveGoodsReceivedOnHand(GoodsReceivedOnHandData pData)
        {
            // Without a header or an order number nothing is saved, and the response carries only
            // the message, with Result not set to true.
            if (pData.Header == null || string.IsNullOrEmpty(pData.Header.OrderNumber))
                return new Structs.ResponseStruct { MessageText = "The goods received note has no order number", CaptionText = "Goods received" };
            // A null Details list saves the header only. Lines, units on hand and cost prices all
            // need at least one line.
            List<Structs.DetailsStruct> lDetails = pData.Details ?? new List<Structs.DetailsStruct>();
            pData.Header.Save(pData.OldOrderNumber ?? "");
            if (lDetails.Count > 0)
            {
                GoodsReceivedDetails.Save(lDetails);
                // Each line's TotalUnits is booked in the header's storage area with 0 as the
                // earlier amount, so the full count is added to any balance the note already has
                // there.
                GoodsOnHand.Save(0, lDetails.Select(d => new GoodsOnHand { OrderNumber = pData.Header.OrderNumber, ProductID = d.ProductID, StorageAreaID = pData.Header.StorageAreaID, BalanceAvail = d.TotalUnits }).ToList());
                if (pData.SaveProductCostPrices)
                    GoodsReceived.UpdateGRVProductCostPrices(lDetails);
            }
            return new Structs.ResponseStruct { Result = true };
        }
    }
}
