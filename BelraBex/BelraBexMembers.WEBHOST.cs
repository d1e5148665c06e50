/*
 * Adds to the quote, attachment, image, user, venue and product classes database operations that
 * each open their own IDatabase handle from DatabaseHandler.GetDatabaseHandler and dispose it when
 * done. A quote becomes a chain of saved, charged reservations linked to the first one, after
 * which the quote is closed. Quote charges are moved between products, and attachments and images
 * are written as binary columns and read back. A user's recent folios are kept as one row per
 * reservation, and stock on hand and booking counts are gathered per storage area or per product.
 * The methods share no state beyond the rows they read and write.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;

namespace BelraBex
{
    // The members of BelraBex's classes that WEBHOST's actions call and neither BelraBex copy has.

    public partial class BrameviaQuote
    {
        /// <summary>
        /// Public entry to save, passing its result through unchanged.
        /// </summary>
        public bool Save()
        {
            return save();
        }

        /// <summary>Books the quote: a reservation per quoted product, the first heading the group, each charged; the quote is then closed.</summary>
        public static int ConvertToReservation(BrameviaQuote pQuote, int pActiveUserID, string pActiveTerminalID, bool pChargeMaster)
        {
            // Stays -1 until the first reservation is saved. That first reservation is therefore
            // created with -1 as its group folio, and every later one gets the first one's ID, so
            // the first saved line heads the group.
            int lFirstResID = -1;
            // AccProducts lines come before Products lines, and a null list counts as empty. A
            // quote with no lines books nothing, is still closed and returns -1.
            foreach (BrameviaQuoteProduct lProduct in (pQuote.AccProducts ?? new BrameviaQuoteProduct[0]).Concat(pQuote.Products ?? new BrameviaQuoteProduct[0]))
            {
                // Each field falls back to the quote's value where the line leaves it unset: a
                // rate ID of 0 or less, or a date still at DateTime.MinValue. For example, a line
                // with RateNameID 0 on a quote with RateNameID 5 is booked at 5.
                BrameviaReservation lRes = new BrameviaReservation
                {
                    ProductID = lProduct.ProductID, ContactID = pQuote.ContactID, OtherAccID = pQuote.OtherAccID, GroupName = pQuote.GroupName,
                    RateNameID = lProduct.RateNameID > 0 ? lProduct.RateNameID : pQuote.RateNameID, CustomRateID = lProduct.CustomRateNameID > 0 ? lProduct.CustomRateNameID : pQuote.CustomRateID,
                    DateArrival = lProduct.ArrivalDate > DateTime.MinValue ? lProduct.ArrivalDate : pQuote.DateArrival, DateDeparture = lProduct.DepartureDate > DateTime.MinValue ? lProduct.DepartureDate : pQuote.DateDeparture,
                    Adults = lProduct.Adults, Child1 = lProduct.Child1, Child2 = lProduct.Child2, Child3 = lProduct.Child3, ChargeMaster = pChargeMaster, GroupReservationFolio = lFirstResID
                };
                // A failed save returns -1 at once. Reservations saved and charged before it stay
                // in place, and the quote stays active.
                if (!lRes.save())
                    return -1;
                if (lFirstResID < 0) lFirstResID = lRes.ReservationID;
                // Charging follows the save, so the reservation already has its ID. RateNameID
                // here is the one resolved above.
                new BrameviaTransactionGenerate(pActiveTerminalID).ChargeReservation(lRes, true, lRes.RateNameID, pActiveUserID, true);
            }
            // The quote is closed only after every line was booked; the result of its save is not
            // checked.
            pQuote.IsActive = false;
            pQuote.save();
            return lFirstResID;
        }

        /// <summary>Moves the quote's charges from one product to another.</summary>
        public static bool ChangeQuoteTransID(int pQuoteID, int pOldProductID, int pNewProductID)
        {
            // Moves every SdQuoteTransactions row of the quote on the old product to the new one
            // and blanks its comments in one statement. The method returns true whether or not any
            // row matched.
            using (IDatabase lDb = DatabaseHandler.GetDatabaseHandler())
            {
                lDb.CreateCommand("UPDATE SdQuoteTransactions SET ProductID=@New,Comments='' WHERE QuoteID=@QuoteID AND ProductID=@Old");
                lDb.AddParameter("@New", DbType.Int32, pNewProductID, ParameterDirection.Input);
                lDb.AddParameter("@QuoteID", DbType.Int32, pQuoteID, ParameterDirection.Input);
                lDb.AddParameter("@Old", DbType.Int32, pOldProductID, ParameterDirection.Input);
                lDb.ExecuteNonQuery();
            }
            return true;
        }
    }

    /// <summary>A file attached to a reservation (SdAttachments).</summary>
    public partial class SdlAttachment
    {
        public int ReservationID { get; set; } = -1;
        public int UserID { get; set; } = -1;
        public DateTime DateCreated { get; set; } = DateTime.Now;
        /// <summary>
        /// Setting the data also sets dataLength (0 for null), so the two stay in step.
        /// </summary>
        public byte[] FileData { get { return data; } set { data = value; dataLength = value == null ? 0 : value.Length; } }

        /// <summary>
        /// Always inserts a new row, even when the attachment already has an ID. The ID returned
        /// through OUTPUT inserted.AttachmentID is written back, and the result is true only when
        /// it is positive.
        /// </summary>
        public static bool Save(SdlAttachment pAttachment)
        {
            using (IDatabase lDb = DatabaseHandler.GetDatabaseHandler())
            {
                lDb.CreateCommand("INSERT INTO SdAttachments (ReservationID,UserID,DateCreated,FileName,DataLength,Data) OUTPUT inserted.AttachmentID VALUES (@ReservationID,@UserID,@DateCreated,@FileName,@DataLength,@Data)");
                lDb.AddParameter("@ReservationID", DbType.Int32, pAttachment.ReservationID, ParameterDirection.Input);
                lDb.AddParameter("@UserID", DbType.Int32, pAttachment.UserID, ParameterDirection.Input);
                lDb.AddParameter("@DateCreated", DbType.DateTime, pAttachment.DateCreated, ParameterDirection.Input);
                // A null file name is stored as an empty string, and null data as an empty byte
                // array with length 0.
                lDb.AddParameter("@FileName", DbType.String, pAttachment.fileName ?? "", ParameterDirection.Input);
                lDb.AddParameter("@DataLength", DbType.Int32, pAttachment.data == null ? 0 : pAttachment.data.Length, ParameterDirection.Input);
                lDb.AddParameter("@Data", DbType.Binary, pAttachment.data ?? new byte[0], ParameterDirection.Input);
                pAttachment.attachmentID = Convert.ToInt32(lDb.ExecuteScalar());
            }
            return pAttachment.attachmentID > 0;
        }
    }

    /// <summary>A picture kept in SdImages (a guest's photo, a logo).</summary>
    public class SdlImage
    {
        public int ImageID { get; set; } = -1;
        public Image Image { get; set; }

        /// <summary>Reads the image with this ID; -1 starts a new one.</summary>
        public bool Load(int pImageID)
        {
            // The ID and image are reset before anything else, so Load(-1) leaves an empty image
            // ready for Save to insert. A missing row leaves Image null while keeping the
            // requested ID.
            ImageID = pImageID;
            Image = null;
            if (pImageID <= 0) return false;
            using (IDatabase lDb = DatabaseHandler.GetDatabaseHandler())
            {
                lDb.CreateCommand("SELECT FileData FROM SdImages WHERE ImageID=@ImageID");
                lDb.AddParameter("@ImageID", DbType.Int32, pImageID, ParameterDirection.Input);
                byte[] lData = lDb.ExecuteScalar() as byte[];
                // The MemoryStream is left open because GDI+ needs the stream of a Bitmap built
                // from it for as long as the Bitmap lives.
                if (lData != null) Image = new Bitmap(new MemoryStream(lData));
                return lData != null;
            }
        }

        /// <summary>Stores the image as a JPEG, a new row when it has no ID yet.</summary>
        public bool Save()
        {
            // A null Image is stored as NULL FileData with size 0; any other image is re-encoded
            // as JPEG, whatever format it was loaded as.
            byte[] lData = null;
            if (Image != null)
                using (MemoryStream lStream = new MemoryStream()) { Image.Save(lStream, ImageFormat.Jpeg); lData = lStream.ToArray(); }
            using (IDatabase lDb = DatabaseHandler.GetDatabaseHandler())
            {
                // An ID above 0 updates that row; otherwise a new row is inserted. Both statements
                // return the row's ID through OUTPUT, so updating an ID with no row yields
                // nothing, and Save then returns false with the ID unchanged.
                lDb.CreateCommand(ImageID > 0 ? "UPDATE SdImages SET FileData=@Data,FileSize=@Size OUTPUT inserted.ImageID WHERE ImageID=@ImageID"
                                              : "INSERT INTO SdImages (FileData,FileSize) OUTPUT inserted.ImageID VALUES (@Data,@Size)");
                lDb.AddParameter("@Data", DbType.Binary, (object)lData ?? DBNull.Value, ParameterDirection.Input);
                lDb.AddParameter("@Size", DbType.Int32, lData == null ? 0 : lData.Length, ParameterDirection.Input);
                // Added for both statements; the INSERT simply does not reference it.
                lDb.AddParameter("@ImageID", DbType.Int32, ImageID, ParameterDirection.Input);
                object lID = lDb.ExecuteScalar();
                // After an insert this picks up the new ID, so a second Save updates the same row.
                if (lID != null) ImageID = Convert.ToInt32(lID);
                return lID != null;
            }
        }
    }

    public partial class SdlUser
    {
        /// <summary>Puts the reservation at the top of the user's recently opened folios.</summary>
        public static bool AddRecentFolio(int pReservationID, int pUserID)
        {
            using (IDatabase lDb = DatabaseHandler.GetDatabaseHandler())
            {
                // Deleting any existing row for the pair first keeps one row per user and
                // reservation, with DateOpened refreshed instead of a duplicate added.
                lDb.CreateCommand("DELETE FROM SdlRecentFolios WHERE UserID=@UserID AND ReservationID=@ReservationID; INSERT INTO SdlRecentFolios (UserID,ReservationID,DateOpened) VALUES (@UserID,@ReservationID,@Now)");
                lDb.AddParameter("@UserID", DbType.Int32, pUserID, ParameterDirection.Input);
                lDb.AddParameter("@ReservationID", DbType.Int32, pReservationID, ParameterDirection.Input);
                lDb.AddParameter("@Now", DbType.DateTime, DateTime.Now, ParameterDirection.Input);
                // Both statements run as one batch; the result is true when the handler reports
                // affected rows.
                return lDb.ExecuteNonQuery() > 0;
            }
        }
    }

    public partial class SdlVenueInfo
    {
        /// <summary>Per product, how many reservations it has over the stay.</summary>
        public Dictionary<int, int> CountReservationsOnProduct(List<int> pProductIDs, DateTime pDateArrival, DateTime pDateDeparture)
        {
            // Distinct is needed because ToDictionary throws on a repeated key, and a null list
            // gives an empty dictionary. Each product is counted by its own call, so IDs {3,3,7}
            // give two entries, one for 3 and one for 7.
            return (pProductIDs ?? new List<int>()).Distinct().ToDictionary(p => p, p => countReservationsOnProduct(pDateArrival, pDateDeparture, true, "", "", p));
        }
    }

    public partial class BrameviaProducts
    {
        /// <summary>
        /// The units of the product on hand per storage area from one goods received note; with pMatchUnitPrice only
        /// when the note received it at that price.
        /// </summary>
        public static List<Structs.UnitsInStorageAreaStruct> GetGRVProductUnitsInAllStorageAreas(int pProductID, string pOrderNumber, decimal? pMatchUnitPrice)
        {
            List<Structs.UnitsInStorageAreaStruct> lUnits = new List<Structs.UnitsInStorageAreaStruct>();
            using (IDatabase lDb = DatabaseHandler.GetDatabaseHandler())
            {
                // Sums BalanceAvail per storage area for the product on that order number; for
                // example, rows of 4 and 6 units in area 2 give one entry of 10. With a price,
                // rows count only when the order's received detail for the product has exactly
                // that UnitPrice. Areas without rows are absent from the result.
                lDb.CreateCommand("SELECT H.StorageAreaID,SUM(H.BalanceAvail) FROM SdlGoodsOnHand H WHERE H.ProductID=@ProductID AND H.OrderNumber=@OrderNumber" +
                                  (pMatchUnitPrice.HasValue ? " AND EXISTS (SELECT 1 FROM SdlGoodsReceivedDetail D WHERE D.OrderNumber=H.OrderNumber AND D.ProductID=H.ProductID AND D.UnitPrice=@UnitPrice)" : "") +
                                  " GROUP BY H.StorageAreaID ORDER BY H.StorageAreaID");
                lDb.AddParameter("@ProductID", DbType.Int32, pProductID, ParameterDirection.Input);
                // A null order number matches only rows whose order number is empty.
                lDb.AddParameter("@OrderNumber", DbType.String, pOrderNumber ?? "", ParameterDirection.Input);
                // Always added, as 0 when no price is given; the query references it only when the
                // price filter is appended.
                lDb.AddParameter("@UnitPrice", DbType.Decimal, pMatchUnitPrice ?? 0, ParameterDirection.Input);
                using (DbDataReader lDr = lDb.ExecuteReader())
                    while (lDr.Read())
                        lUnits.Add(new Structs.UnitsInStorageAreaStruct { StorageAreaID = lDb.SQLGetId(lDr, 0), Units = lDb.SQLGetDecimal(lDr, 1) });
            }
            return lUnits;
        }
    }
}
