/*
 * Saves a purchase order by replacing it. One batch deletes every detail and header row with the
 * order number and inserts the new header; then each line is inserted with a command of its own
 * under the same number. The order number is the only link between header and lines, so saving the
 * same number again replaces the order rather than adding a second one. The method answers with a
 * ResponseStruct whose Result tells success, and only a failure carries a message and caption
 * text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;

namespace BelraBex
{
    /// <summary>
    /// Purchase orders to suppliers: a header (SdlPurchaseOrderHeader) and its lines (SdlPurchaseOrderDetail), keyed by
    /// the order number.
    /// </summary>
    public static class PurchaseOrderHandler
    {
        /// <summary>
        /// One order line. Its values are stored as given, and this code works out no totals or
        /// tax.
        /// </summary>
        public class PurchaseOrderLine
        {
            public int ProductID { get; set; }
            /// <summary>
            /// A decimal, so fractional quantities are stored as given.
            /// </summary>
            public decimal UnitsOrdered { get; set; }
            public decimal PriceIncl { get; set; }
            public bool ExcludeVat { get; set; }
            public string Remarks { get; set; }
        }

        /// <summary>
        /// Header fields map one to one onto the SdlPurchaseOrderHeader columns of the same names,
        /// and Lines become SdlPurchaseOrderDetail rows.
        /// </summary>
        public class PurchaseOrderData
        {
            public string OrderNumber { get; set; }
            public string InternalOrderNumber { get; set; }
            public int SupplierID { get; set; }
            public int SupplierContactID { get; set; }
            public DateTime DeliveryDateTime { get; set; }
            public decimal TaxPercent { get; set; }
            public decimal DiscountAmount { get; set; }
            public bool DiscountInclTax { get; set; }
            public decimal DeliveryCost { get; set; }
            public bool DeliveryCostInclTax { get; set; }
            public List<PurchaseOrderLine> Lines { get; set; }
        }

        /// <summary>
        /// Saves the order, replacing an earlier save of the same order number. An order needs its number.
        /// </summary>
        public static Structs.ResponseStruct SavePurchaseOrderData(PurchaseOrderData pPurchaseOrderData)
        {
            // A null order or a missing number returns before any database work. ID is 1 on both
            // failure and success, so callers have to read Result.
            if (pPurchaseOrderData == null || string.IsNullOrEmpty(pPurchaseOrderData.OrderNumber))
                return new Structs.ResponseStruct { ID = 1, Result = false, MessageText = "The purchase order has no order number", CaptionText = "Error" };
            using (IDatabase lDb = DatabaseHandler.GetDatabaseHandler())
            {
                // Both deletes run before the insert in the same batch, so an existing order's old
                // lines are gone even when the new Lines list is empty.
                lDb.CreateCommand("DELETE FROM SdlPurchaseOrderDetail WHERE OrderNumber=@OrderNumber; DELETE FROM SdlPurchaseOrderHeader WHERE OrderNumber=@OrderNumber; " +
                                  "INSERT INTO SdlPurchaseOrderHeader (OrderNumber,InternalOrderNumber,SupplierID,SupplierContactID,DeliveryDateTime,TaxPercent,DiscountAmount,DiscountInclTax,DeliveryCost,DeliveryCostInclTax) " +
                                  "VALUES (@OrderNumber,@InternalOrderNumber,@SupplierID,@SupplierContactID,@DeliveryDateTime,@TaxPercent,@DiscountAmount,@DiscountInclTax,@DeliveryCost,@DeliveryCostInclTax)");
                lDb.AddParameter("@OrderNumber", DbType.String, pPurchaseOrderData.OrderNumber, ParameterDirection.Input);
                // A null internal order number is stored as a database null, not an empty string.
                // Remarks below are treated the same way.
                lDb.AddParameter("@InternalOrderNumber", DbType.String, (object)pPurchaseOrderData.InternalOrderNumber ?? DBNull.Value, ParameterDirection.Input);
                lDb.AddParameter("@SupplierID", DbType.Int32, pPurchaseOrderData.SupplierID, ParameterDirection.Input);
                lDb.AddParameter("@SupplierContactID", DbType.Int32, pPurchaseOrderData.SupplierContactID, ParameterDirection.Input);
                lDb.AddParameter("@DeliveryDateTime", DbType.DateTime, pPurchaseOrderData.DeliveryDateTime, ParameterDirection.Input);
                lDb.AddParameter("@TaxPercent", DbType.Decimal, pPurchaseOrderData.TaxPercent, ParameterDirection.Input);
                lDb.AddParameter("@DiscountAmount", DbType.Decimal, pPurchaseOrderData.DiscountAmount, ParameterDirection.Input);
                lDb.AddParameter("@DiscountInclTax", DbType.Boolean, pPurchaseOrderData.DiscountInclTax, ParameterDirection.Input);
                lDb.AddParameter("@DeliveryCost", DbType.Decimal, pPurchaseOrderData.DeliveryCost, ParameterDirection.Input);
                lDb.AddParameter("@DeliveryCostInclTax", DbType.Boolean, pPurchaseOrderData.DeliveryCostInclTax, ParameterDirection.Input);
                lDb.ExecuteNonQuery();
            }
            // A null Lines list saves the header alone. Lines are inserted in list order, each
            // with its own handler and command.
            foreach (PurchaseOrderLine lLine in pPurchaseOrderData.Lines ?? new List<PurchaseOrderLine>())
            {
                using (IDatabase lDb = DatabaseHandler.GetDatabaseHandler())
                {
                    lDb.CreateCommand("INSERT INTO SdlPurchaseOrderDetail (OrderNumber,ProductID,UnitsOrdered,PriceIncl,ExcludeVat,Remarks) VALUES (@OrderNumber,@ProductID,@UnitsOrdered,@PriceIncl,@ExcludeVat,@Remarks)");
                    lDb.AddParameter("@OrderNumber", DbType.String, pPurchaseOrderData.OrderNumber, ParameterDirection.Input);
                    lDb.AddParameter("@ProductID", DbType.Int32, lLine.ProductID, ParameterDirection.Input);
                    lDb.AddParameter("@UnitsOrdered", DbType.Decimal, lLine.UnitsOrdered, ParameterDirection.Input);
                    lDb.AddParameter("@PriceIncl", DbType.Decimal, lLine.PriceIncl, ParameterDirection.Input);
                    lDb.AddParameter("@ExcludeVat", DbType.Boolean, lLine.ExcludeVat, ParameterDirection.Input);
                    lDb.AddParameter("@Remarks", DbType.String, (object)lLine.Remarks ?? DBNull.Value, ParameterDirection.Input);
                    lDb.ExecuteNonQuery();
                }
            }
            // Success carries empty message and caption strings rather than nulls.
            return new Structs.ResponseStruct { ID = 1, Result = true, MessageText = string.Empty, CaptionText = string.Empty };
        }
    }
}
