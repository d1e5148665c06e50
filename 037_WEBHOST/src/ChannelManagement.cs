/*
 * Each upload takes the data sent for one venue and writes it to the database, either with direct
 * SQL (specials, venue details) or through LANREVO objects and static calls that report success as
 * a bool. Every method answers through Response.Of, which turns that bool into a ResponseStruct
 * with a message only on failure. Methods that loop over items stop at the first item that fails,
 * so items before it stay stored and later ones are not tried. A null list is treated as empty, so
 * an upload with no data still runs its delete or replace step where the method has one.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Data;
using System.Data.SqlClient;
using BelraBex;
using LANREVO;
using SdlImage = LANREVO.SdlImage;

namespace ChannelManagement
{
  /// <summary>
  /// The channel manager's side of WEBHOST's uploads: the venue's setup sent from the desktop is stored in the
  /// booking engine's (CRS) tables through LANREVO's classes. Each upload answers a ResponseStruct.
  /// </summary>
  internal static class Response
  {
    /// <summary>
    /// ID is always 1. On success both texts are empty and pFailText is ignored, which is why
    /// callers pass null there; on failure pFailText becomes the message and the caption is
    /// "Error".
    /// </summary>
    public static Structs.ResponseStruct Of(bool pResult, string pFailText)
    {
      return new Structs.ResponseStruct { ID = 1, Result = pResult, MessageText = pResult ? string.Empty : pFailText, CaptionText = pResult ? string.Empty : "Error" };
    }
  }

  public static class ChannelManagementStructs
  {
    /// <summary>
    /// One special for a rate name, active from StartDate; UploadSpecials writes each one as a row
    /// of SdChannelVenueSpecials under the venue.
    /// </summary>
    public struct SemperActiveSpecial
    {
      public int RateNameID;
      public int SpecialID;
      public DateTime StartDate;
    }

    /// <summary>
    /// Pairs a room with the product it is sold as; UploadRoomsToChannel passes both to
    /// SdlRoom.LinkRoomToChannel.
    /// </summary>
    public struct RoomsSetup
    {
      public int RoomID;
      public int ProductID;
    }
  }

  namespace Channels
  {
    /// <summary>The venue's own booking channel (Semper): specials, extras, room types, images and guest fields.</summary>
    public static class Semper
    {
      /// <summary>
      /// Copied field by field into a GuestRegistrationSetup.ProductInfo by UploadExtraProducts.
      /// </summary>
      public struct ExtraProductDetails
      {
        public int ProductID;
        public string Name;
        public int MaxQty;
        public decimal UnitPrice;
      }

      /// <summary>
      /// A RoomTypeID above zero names an existing SdlRoomType to load and overwrite; zero or less
      /// starts a new one.
      /// </summary>
      public struct RoomTypeDetails
      {
        public int RoomTypeID;
        public int ProductTypeID;
        public string Name;
        public string Description;
        public int MaxPax;
        public int DisplaySequence;
      }

      public struct ChannelImage
      {
        /// <summary>The picture, base64.</summary>
        public string Image;
        public int TagID;
        public bool IsMain;
        public string Caption;
        public string Amenity;
      }

      public struct SemperChannelImages
      {
        /// <summary>
        /// Passed unchanged to the gallery save or delete call as its channel property argument.
        /// </summary>
        public int ChannelPropertyID;
        public List<ChannelImage> Images;
      }

      public struct SemperGuestFieldSettings
      {
        /// <summary>
        /// Becomes the whole field list of the venue's registration setup.
        /// </summary>
        public List<GuestRegistrationSetup.FieldInfo> Fields;
      }

      /// <summary>Replaces the venue's channel specials.</summary>
      public static Structs.ResponseStruct UploadSpecials(List<ChannelManagementStructs.SemperActiveSpecial> pSpecials, int pVenueID, int pChannelID, int pActiveUserID)
      {
        // The delete and all inserts share one transaction. If any statement throws, the
        // transaction is disposed without Commit and rolls back, so the venue keeps its earlier
        // specials rather than losing them.
        using (SqlConnection conn = LANREVO.SdlDB.newConnection())
        {
          conn.Open();
          using (SqlTransaction trans = conn.BeginTransaction())
          {
            // Removes every special of the venue, so the list sent becomes the venue's full set.
            SqlCommand delete = new SqlCommand("DELETE FROM SdChannelVenueSpecials WHERE VenueID=@VenueID", conn, trans);
            delete.Parameters.Add("@VenueID", SqlDbType.Int).Value = pVenueID;
            delete.ExecuteNonQuery();
            // A null or empty list leaves the venue with no specials once committed.
            foreach (ChannelManagementStructs.SemperActiveSpecial special in pSpecials ?? new List<ChannelManagementStructs.SemperActiveSpecial>())
            {
              // A new command for each special, bound to the same connection and transaction as
              // the delete.
              SqlCommand insert = new SqlCommand("INSERT INTO SdChannelVenueSpecials (VenueID,RateNameID,SpecialID,StartDate) VALUES (@VenueID,@RateNameID,@SpecialID,@StartDate)", conn, trans);
              insert.Parameters.Add("@VenueID", SqlDbType.Int).Value = pVenueID;
              insert.Parameters.Add("@RateNameID", SqlDbType.Int).Value = special.RateNameID;
              insert.Parameters.Add("@SpecialID", SqlDbType.Int).Value = special.SpecialID;
              insert.Parameters.Add("@StartDate", SqlDbType.DateTime).Value = special.StartDate;
              insert.ExecuteNonQuery();
            }
            trans.Commit();
          }
        }
        // Reached only when every statement ran; database errors leave as exceptions, not as a
        // failed response.
        return Response.Of(true, null);
      }

      /// <summary>The products a guest may add to a booking (the venue's guest registration products).</summary>
      public static Structs.ResponseStruct UploadExtraProducts(List<ExtraProductDetails> pExtraProducts, int pVenueID, int pActiveUserID)
      {
        // Loads the venue's current setup so that only Products is changed on the object before
        // SaveSetupInfo.
        GuestRegistrationSetup setup = new GuestRegistrationSetup();
        setup.LoadRegistrationSetup(pVenueID);
        // A fresh list: products not sent again are dropped, and a null or empty upload saves the
        // setup with no products.
        setup.Products = new List<GuestRegistrationSetup.ProductInfo>();
        foreach (ExtraProductDetails product in pExtraProducts ?? new List<ExtraProductDetails>())
          setup.Products.Add(new GuestRegistrationSetup.ProductInfo { ProductID = product.ProductID, Name = product.Name, MaxQty = product.MaxQty, UnitPrice = product.UnitPrice });
        return Response.Of(setup.SaveSetupInfo(), "Could not save the extra products");
      }

      public static Structs.ResponseStruct UploadRoomTypes(List<RoomTypeDetails> pData, int pVenueID, int pChannelID)
      {
        // Each room type is saved on its own; the first failed save returns an error naming it,
        // with the earlier ones already saved.
        foreach (RoomTypeDetails details in pData ?? new List<RoomTypeDetails>())
        {
          SdlRoomType roomType = new SdlRoomType();
          // Example: RoomTypeID 12 loads type 12 and overwrites its fields; RoomTypeID 0 keeps a
          // new, unloaded SdlRoomType.
          if (details.RoomTypeID > 0)
            roomType.load(details.RoomTypeID);
          // Set from the parameter even for a loaded room type, so every saved type belongs to
          // pVenueID.
          roomType.VenueID = pVenueID;
          roomType.ProductTypeID = details.ProductTypeID;
          roomType.ProductTypeName = details.Name;
          roomType.ProductTypeDescription = details.Description;
          roomType.MaxPax = details.MaxPax;
          roomType.DisplaySequence = details.DisplaySequence;
          if (!roomType.save())
            return Response.Of(false, "Could not save room type " + details.Name);
        }
        return Response.Of(true, null);
      }

      /// <summary>Replaces the gallery of the venue (or of one of its channel properties).</summary>
      public static Structs.ResponseStruct UploadImages(SemperChannelImages pData, int pVenueID)
      {
        // All images are decoded before anything is written, so a decoding error stops the upload
        // before the gallery changes.
        List<SdlImage.ImageStruct> images = new List<SdlImage.ImageStruct>();
        foreach (ChannelImage image in pData.Images ?? new List<ChannelImage>())
          images.Add(new SdlImage.ImageStruct
          {
            Image = string.IsNullOrEmpty(image.Image) ? null : new Bitmap(new MemoryStream(Convert.FromBase64String(image.Image))),
            VenueID = pVenueID, TagID = image.TagID, IsMain = image.IsMain, Caption = image.Caption, Amenity = image.Amenity
          });
        // With no images sent, the gallery is deleted rather than saved with an empty list.
        if (images.Count == 0)
          return Response.Of(SdlImage.deleteGalleryImages(pVenueID, -1, pData.ChannelPropertyID), "Could not remove the images");
        // Otherwise the whole list goes to SaveGalleryImages in one call.
        return Response.Of(SdlImage.SaveGalleryImages(images, pData.ChannelPropertyID), "Could not save the images");
      }

      /// <summary>Which guest fields the check-in forms show and enforce.</summary>
      public static Structs.ResponseStruct UploadEnforcedFieldSettings(SemperGuestFieldSettings pData, int pVenueID)
      {
        // Same load-then-replace as UploadExtraProducts, but here only Fields changes.
        GuestRegistrationSetup setup = new GuestRegistrationSetup();
        setup.LoadRegistrationSetup(pVenueID);
        setup.Fields = pData.Fields ?? new List<GuestRegistrationSetup.FieldInfo>();
        return Response.Of(setup.SaveSetupInfo(), "Could not save the guest field settings");
      }
    }
  }

  /// <summary>The rates a venue offers on a channel.</summary>
  public class Rates
  {
    /// <summary>
    /// Fixed at construction; UploadVenueChannelRates takes its channel as a parameter and uses
    /// mVenueID from these.
    /// </summary>
    readonly int mVenueID;
    readonly int mChannelID;
    readonly int mChannelPropertyID;

    public Rates(int pVenueID, int pChannelID, int pChannelPropertyID)
    {
      mVenueID = pVenueID;
      mChannelID = pChannelID;
      mChannelPropertyID = pChannelPropertyID;
    }

    /// <summary>Replaces the channel's rates with pData.</summary>
    public Structs.ResponseStruct UploadVenueChannelRates(List<Structs.RatesSetup> pData, int pActiveUserID, int pChannelID)
    {
      // Runs before any rate is written, so the list sent becomes the channel's full set; if a
      // later rate fails, only those before it remain.
      SdlVenueChannel.RemoveChannelManagementRates(pChannelID, mVenueID);
      // Stops at the first rate UpdateChannelManagementRateInfo refuses and names it in the
      // message.
      foreach (Structs.RatesSetup rate in pData ?? new List<Structs.RatesSetup>())
        if (!SdlVenueChannel.UpdateChannelManagementRateInfo(pChannelID, mVenueID, rate.RateName, rate.RateNameID, rate.Description, rate.IsPackage, rate.CurrencySymbol))
          return Response.Of(false, "Could not save rate " + rate.RateName);
      return Response.Of(true, null);
    }
  }

  /// <summary>The rooms a venue sells on a channel.</summary>
  public class Rooms
  {
    /// <summary>
    /// Fixed at construction; UploadRoomsToChannel uses mVenueID and mChannelID.
    /// </summary>
    readonly int mVenueID;
    readonly int mChannelID;
    readonly int mChannelPropertyID;

    public Rooms(int pVenueID, int pChannelID, int pChannelPropertyID)
    {
      mVenueID = pVenueID;
      mChannelID = pChannelID;
      mChannelPropertyID = pChannelPropertyID;
    }

    /// <summary>Links each room to the channel; pReplace first removes the channel's earlier links.</summary>
    public Structs.ResponseStruct UploadRoomsToChannel(List<ChannelManagementStructs.RoomsSetup> pData, int pActiveUserID, bool pReplace)
    {
      // Without pReplace, the new links are added to the ones the channel already has.
      if (pReplace)
        SdlRoom.RemoveWebRoomsFromChannel(mVenueID, mChannelID, -1, false, true);
      // The first link that fails ends the upload with the room's ID in the message; earlier links
      // stay.
      foreach (ChannelManagementStructs.RoomsSetup room in pData ?? new List<ChannelManagementStructs.RoomsSetup>())
        if (!SdlRoom.LinkRoomToChannel(mVenueID, mChannelID, room.RoomID, room.ProductID))
          return Response.Of(false, "Could not link room " + room.RoomID + " to the channel");
      return Response.Of(true, null);
    }
  }

  /// <summary>A venue's details and channels in the booking engine.</summary>
  public class Venue
  {
    /// <summary>
    /// Set once; UploadVenueChannels and UploadVenueDetails both write under mVenueID.
    /// </summary>
    readonly int mVenueID;
    readonly int mChannelPropertyID;

    public Venue(int pVenueID, int pChannelPropertyID)
    {
      mVenueID = pVenueID;
      mChannelPropertyID = pChannelPropertyID;
    }

    /// <summary>
    /// A new SdlVenueChannel is filled from each model and saved, always with this venue's ID; the
    /// first failed save returns naming its ChannelID.
    /// </summary>
    public Structs.ResponseStruct UploadVenueChannels(List<Structs.UploadVenueChannelModel> pData, int pActiveUserID)
    {
      foreach (Structs.UploadVenueChannelModel model in pData ?? new List<Structs.UploadVenueChannelModel>())
      {
        SdlVenueChannel channel = new SdlVenueChannel();
        channel.VenueID = mVenueID;
        channel.ChannelID = model.ChannelID;
        channel.IntegratorID = model.IntegratorID;
        channel.CommissionPerc = model.CommissionPerc;
        channel.CommAmount = model.CommAmount;
        channel.CommMonthly = model.CommMonthly;
        channel.DepositPerc = model.DepositPerc;
        channel.CurrencySymbol = model.CurrencySymbol;
        channel.RateNameID = model.RateNameID;
        channel.RateName = model.RateName;
        if (!channel.save())
          return Response.Of(false, "Could not save channel " + model.ChannelID);
      }
      return Response.Of(true, null);
    }

    /// <summary>Writes the venue's name and contact details to the booking engine's venue row.</summary>
    public Structs.ResponseStruct UploadVenueDetails(SdlVenueInfo pVenue, int pActiveUserID)
    {
      using (SqlConnection conn = LANREVO.SdlDB.newConnection())
      {
        conn.Open();
        // Upsert: if a row with the venue's ID exists it is updated, otherwise a row is inserted
        // with that ID given explicitly.
        string sql = LANREVO.SdlDB.countRows("SdVenues", "WHERE VenueID=@VenueID", conn, new SqlParameter("@VenueID", mVenueID)) > 0
          ? "UPDATE SdVenues SET Name=@Name,Email=@Email WHERE VenueID=@VenueID"
          : "INSERT INTO SdVenues (VenueID,Name,Email) VALUES (@VenueID,@Name,@Email)";
        SqlCommand cmd = new SqlCommand(sql, conn);
        cmd.Parameters.Add("@VenueID", SqlDbType.Int).Value = mVenueID;
        // A null Name or EmailManager is stored as a database NULL; the cast to object lets ?? mix
        // a string with DBNull.Value.
        cmd.Parameters.Add("@Name", SqlDbType.NVarChar).Value = (object)pVenue.Name ?? DBNull.Value;
        cmd.Parameters.Add("@Email", SqlDbType.NVarChar).Value = (object)pVenue.EmailManager ?? DBNull.Value;
        // Success means at least one row was affected; in SQL Server, an UPDATE that matches the
        // row counts even when the values are unchanged.
        return Response.Of(cmd.ExecuteNonQuery() > 0, "Could not save the venue");
      }
    }
  }

  public static class VenueChannels
  {
    /// <summary>Records that the venue accepted the channel's contract.</summary>
    public static Structs.ResponseStruct SaveContractAgreement(ChannelContracts.ContractDetailsStruct pContractDetails, int pActiveUserID)
    {
      // Hands the contract to ChannelContracts.SaveContractAgreement and wraps its bool;
      // pActiveUserID is not passed on.
      return Response.Of(ChannelContracts.SaveContractAgreement(pContractDetails), "Could not save the contract agreement");
    }
  }
}
