/*
 * Stores and reads venue images in SQL Server tables: single images held in named columns of a
 * row, per-room-type image sets in SxChannelRoomTypes, and gallery rows in SdGalleryImages.
 * Writers encode each Bitmap or base64 string as JPEG bytes before an UPDATE or INSERT. Readers
 * either turn the stored bytes back into Bitmaps through getBitmap or hand the raw bytes out.
 * Every method that queries opens its own connection from SdlDB.newConnection, and SdlDB also
 * supplies the parameter and reader helpers and the error log. Gallery lookups by channel fall
 * back to rows with no channel, and the main-image lookup falls back from the channel row to the
 * venue row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Data.SqlClient;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Web;
namespace LANREVO
{
    /// <summary>
    /// Static helpers only; there are no static fields, so each call stands alone with its own
    /// connection and shares no state.
    /// </summary>
    [Serializable()]
    public class SdlImage
    {
    /// <summary>
    /// Wraps the positional arguments into an ImageStruct with no second tag and no main-flag
    /// column, so the update sets only the image column; a pChannelID of -1 leaves ChannelID out of
    /// the filter.
    /// </summary>
    public static bool Save(System.Drawing.Bitmap pImage,string pTableName,string pImageFieldName,int pVenueID,int pTagID,string pTagFieldName,int pChannelID = -1)
    {
      return Save(new ImageStruct { Image = pImage,TableName = pTableName,ImageFieldName = pImageFieldName,VenueID = pVenueID,TagID = pTagID,TagFieldName = pTagFieldName,Tag2ID = -1,Tag2FieldName = "",IsMain = false,IsMainFieldName = "",ChannelID = pChannelID });
    }

      /// <summary>
      /// Updates one image column of existing rows and reports whether the write happened; it never
      /// inserts. Table and column names come from pImage and go straight into the SQL text, while
      /// the ids travel as parameters. A Bitmap is written as JPEG bytes, and a null Image writes
      /// NULL, which clears the column.
      /// </summary>
      public static bool Save(ImageStruct pImage)
      {

        bool retVal = false;
        try
        {
          string SQL;
          string WhereSQL;
          using (SqlConnection conn = SdlDB.newConnection())
          {
            // The SET part always holds the image. It adds the second tag only when Tag2ID is
            // positive and its column is named, and the main flag only when its column is named.
            SQL = "UPDATE " + pImage.TableName + " SET " + pImage.ImageFieldName + "=@Image";
            if (pImage.Tag2ID > 0 && !String.IsNullOrEmpty(pImage.Tag2FieldName)) SQL += ", " + pImage.Tag2FieldName + "=@Tag2ID";
            if (!String.IsNullOrEmpty(pImage.IsMainFieldName)) SQL += "," + pImage.IsMainFieldName + "=@IsMain";
            // WhereSQL is shared by the count, the update and the read-back, so each of those
            // commands must add exactly the parameters whose conditions appear here: VenueID
            // always, and TagID and ChannelID only when positive.
            WhereSQL = " WHERE VenueID=@VenueID";
            if (pImage.TagID > 0)
            {
              WhereSQL += " AND " + pImage.TagFieldName + "=@TagID";
            }
            if (pImage.ChannelID > 0)
            {
              WhereSQL += " AND ChannelID=@ChannelID";
            }
            int n = 0;
            // Counts the matching rows first. For example, VenueID 7, TagID 12 and no channel give
            // SELECT COUNT(*) FROM table WHERE VenueID=@VenueID AND tagcolumn=@TagID.
            using (SqlCommand sel = new SqlCommand("SELECT COUNT(*) FROM " + pImage.TableName + WhereSQL,conn))
            {
              sel.Parameters.Add("@VenueID",System.Data.SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pImage.VenueID);
              if (pImage.TagID > 0) sel.Parameters.Add("@TagID",System.Data.SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pImage.TagID);
              if (pImage.ChannelID > 0) sel.Parameters.Add("@ChannelID",System.Data.SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pImage.ChannelID);
              conn.Open();
              using (SqlDataReader dr = sel.ExecuteReader())
              {
                if (dr.Read()) n = SdlDB.SQLGetId(dr,0);
              }
            }
            // With no matching row there is nothing to update: clearing an image counts as success
            // and storing one counts as failure.
            if (n <= 0) return pImage.Image == null;

            using (SqlCommand sel = new SqlCommand(SQL + WhereSQL,conn))
            {
              if (pImage.Image != null)
              {
                // The bitmap is re-encoded as JPEG whatever its original format, so the column
                // always receives JPEG data.
                MemoryStream stream = new MemoryStream();
                pImage.Image.Save(stream,System.Drawing.Imaging.ImageFormat.Jpeg);
                byte[] imgData = stream.ToArray();
                sel.Parameters.Add("@Image",System.Data.SqlDbType.VarBinary).Value = imgData;
              }
              else
              {
                sel.Parameters.Add("@Image",System.Data.SqlDbType.VarBinary).Value = System.DBNull.Value;
              }

              sel.Parameters.Add("@VenueID",System.Data.SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pImage.VenueID);
              // @IsMain is added even when the SET has no main-flag column; the command text
              // simply does not refer to it then.
              sel.Parameters.Add("@IsMain",System.Data.SqlDbType.Bit).Value = pImage.IsMain;
              if (pImage.TagID > 0)
              {
                sel.Parameters.Add("@TagID",System.Data.SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pImage.TagID);
              }
              if (pImage.Tag2ID > 0 && !String.IsNullOrEmpty(pImage.Tag2FieldName)) sel.Parameters.Add("@Tag2ID",System.Data.SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pImage.Tag2ID);
              if (pImage.ChannelID > 0) sel.Parameters.Add("@ChannelID",System.Data.SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pImage.ChannelID);

              // Success means at least one row changed. Several rows can change when the filter is
              // loose, for example TagID 0, which matches every row of the venue.
              retVal = (sel.ExecuteNonQuery() > 0);
            }
            //check to see the data saved
            if (retVal)
            {
              // Only SdVenues rows are read back; for other tables the update count alone decides
              // the result.
              if (pImage.TableName == "SdVenues")
              {
                // The result is reset so that it turns true only when the first matching row holds
                // a non-empty blob, or holds NULL and the call was clearing the image.
                retVal = false;
                SQL = "SELECT " + pImage.ImageFieldName +
                    " FROM " + pImage.TableName +
                    WhereSQL;
                using (SqlCommand sel = new SqlCommand(SQL,conn))
                {
                  sel.Parameters.Add("@VenueID",System.Data.SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pImage.VenueID);
                  if (pImage.TagID > 0) sel.Parameters.Add("@TagID",System.Data.SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pImage.TagID);
                  if (pImage.ChannelID > 0) sel.Parameters.Add("@ChannelID",System.Data.SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pImage.ChannelID);
                  using (SqlDataReader dr = sel.ExecuteReader())
                  {
                    if (dr.Read())
                    {
                      if (!dr.IsDBNull(0))
                      {
                        byte[] OutbyteBLOB = (byte[])dr.GetValue(0);
                        if (OutbyteBLOB != null && OutbyteBLOB.Length > 0)
                        {
                          retVal = true;
                        }
                      }
                      else if (pImage.Image == null)
                      {
                        retVal = true;
                      }
                    }
                  }
                }
              }
            }
          }
        }
        catch (Exception ex)
        {
          // Errors are logged against the venue and not rethrown, so callers only see false.
          SdlDB.WriteLog(ex,pImage.VenueID,SdlDB.LogType.System);
        }

        return retVal;

      }
      /// <summary>
      /// Returns four ImageStruct entries per matching room-type row, one for each of the columns
      /// Image1 to Image4. Slots whose image is NULL are included, with a null Image. Filters are
      /// the venue, ChannelPropertyID (IS NULL when not positive), ChannelID when positive, and
      /// ProductTypeID IN the given list when it has entries.
      /// </summary>
      public static List<ImageStruct> LoadChannelRoomTypeImages(int pVenueID,int pChannelID,int pChannelPropertyID,List<int> roomTypes)
      {
        List<ImageStruct> rtn = new List<ImageStruct>();

        try
        {
          // Column 0 is ProductTypeID, followed by one triple per slot. Slot k (1 to 4) sits at
          // columns 3k-2, 3k-1 and 3k for image, tag and main flag, so slot 2 reads columns 4, 5
          // and 6.
          string SQL = "SELECT ProductTypeID" +
              getImageSelectSQLString(1) +
              getImageSelectSQLString(2) +
              getImageSelectSQLString(3) +
              getImageSelectSQLString(4) +
              " FROM SxChannelRoomTypes" +
              " WHERE VenueID=" + pVenueID.ToString() +
              " AND ChannelPropertyID" + (pChannelPropertyID <= 0 ? " IS NULL" : "=" + pChannelPropertyID.ToString());
          if (pChannelID > 0) SQL += " AND ChannelID=" + pChannelID.ToString();
          if (!SdlDB.ListIsNullOrEmpty(roomTypes))
          {
            // For example, roomTypes [3, 8] appends AND ProductTypeID IN (3 , 8). When
            // SdlDB.ListIsNullOrEmpty reports the list empty, no filter is added and every room
            // type is returned.
            SQL += " AND ProductTypeID IN (";
            for (int i = 0; i < roomTypes.Count; i++)
            {
              if (i > 0) SQL += " , ";
              SQL += roomTypes[i].ToString();
            }
            SQL += ")";
          }
          using (SqlConnection conn = SdlDB.newConnection())
          {
            using (SqlCommand sel = new SqlCommand(SQL,conn))
            {
              conn.Open();
              using (SqlDataReader dr = sel.ExecuteReader())
              {
                while (dr.Read())
                {
                  // n walks the columns in step with the layout above. It must advance past a NULL
                  // image too; otherwise the tag and main flag of that slot and of every later
                  // slot would be read from the wrong columns.
                  int n = 0;
                  Int32 tagID = SdlDB.SQLGetId(dr,n++);
                  for (int i = 0; i < 4; i++)
                  {
                    ImageStruct img = new ImageStruct();
                    img.VenueID = pVenueID;
                    img.ChannelID = pChannelID;
                    img.TagID = tagID;
                    // Here TagFieldName names the slot (Image1 to Image4), while TagID holds the
                    // room type read from column 0.
                    img.TagFieldName = "Image" + (i + 1).ToString();
                    if (!dr.IsDBNull(n))
                    {
                      img.Image = getBitmap((byte[])dr.GetValue(n++));
                    }
                    else
                    {
                      n++;
                    }
                    img.Tag2ID = SdlDB.SQLGetId(dr,n++);
                    img.IsMain = SdlDB.SQLGetBoolean(dr,n++);
                    rtn.Add(img);
                  }
                }

              }
            }
          }
        }
        catch (Exception ex)
        {
          SdlDB.WriteLog(ex,pVenueID,SdlDB.LogType.System);
          // The failure is logged and rethrown wrapped, unlike Save, which swallows it.
          throw new Exception("Could not load Image",ex);
        }


        return rtn;

      }
      /// <summary>
      /// Builds one slot's column triple; for example, 2 gives ",Image2,Image2TagID,IsMain2".
      /// </summary>
      private static string getImageSelectSQLString(int pImageNumber)
      {
        return ",Image" + pImageNumber.ToString() + ",Image" + pImageNumber.ToString() + "TagID,IsMain" + pImageNumber.ToString();
      }
      /// <summary>
      /// Returns the raw stored bytes of column Image{pImgID}. With pIsAccomm it reads one room
      /// type (SxChannelRoomTypes by ProductTypeID, optionally by channel); otherwise it reads one
      /// product (SdProducts by ProductID). Any non-positive id returns null without a query, as do
      /// a missing row and a NULL column; only the first row is read.
      /// </summary>
      public static byte[] LoadImage(int pVenueID,int pImgID,int pFieldID,bool pIsAccomm,int pChannelID = -1)
      {
        if (pVenueID <= 0) return null;
        if (pImgID <= 0) return null;
        if (pFieldID <= 0) return null;
        byte[] rtn = null;
        SqlConnection conn = SdlDB.newConnection();
        try
        {
          // pImgID picks the column; for example, 3 selects Image3.
          string SQL = "SELECT Image" + pImgID.ToString();
          if (pIsAccomm)
          {
            SQL += " FROM SxChannelRoomTypes WHERE VenueID=" + pVenueID.ToString() +
                " AND ProductTypeID=" + pFieldID.ToString();
            if (pChannelID > 0) SQL += " AND ChannelID=" + pChannelID.ToString();
          }
          else
          {
            SQL += " FROM SdProducts WHERE VenueID=" + pVenueID.ToString() +
                " AND ProductID=" + pFieldID.ToString();
          }

          SqlCommand sel = new SqlCommand(SQL,conn);
          conn.Open();
          SqlDataReader dr = sel.ExecuteReader();
          if (dr.Read())
          {
            if (!dr.IsDBNull(0))
            {
              rtn = (Byte[])dr.GetValue(0);
            }

          }
          dr.Close();
          conn.Close();


        }
        catch (Exception ex)
        {
          conn.Close();
          SdlDB.WriteLog(ex,pVenueID,SdlDB.LogType.System);
          throw new Exception("Could not load Image",ex);

        }

        return rtn;

      }
      /// <summary>
      /// Clears one image column to NULL for the venue's rows, narrowed by the tag column when
      /// pTagID is positive; with TagID 0 the column is cleared on every row of the venue. Returns
      /// true when at least one row changed, and false on no match or a logged error.
      /// </summary>
      public static bool Delete(string pTableName,string pImageFieldName,int pVenueID,int pTagID,string pTagFieldName)
      {
        bool retVal = false;
        string SQL;
        SqlCommand sel;
        SqlConnection conn = SdlDB.newConnection();
        try
        {
          conn.Open();
          SQL = "UPDATE " + pTableName + " SET " + pImageFieldName + "=NULL" +
              " WHERE VenueID=@VenueID";
          if (pTagID > 0)
          {
            SQL += " AND " + pTagFieldName + "=@TagID";
          }
          sel = new SqlCommand(SQL,conn);

          sel.Parameters.Add("@VenueID",System.Data.SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pVenueID);

          if (pTagID > 0)
          {
            sel.Parameters.Add("@TagID",System.Data.SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pTagID);
          }
          retVal = (sel.ExecuteNonQuery() > 0);
          conn.Close();

        }
        catch (Exception ex)
        {
          conn.Close();
          SdlDB.WriteLog(ex,pVenueID,SdlDB.LogType.System);

        }
        return retVal;
      }
      /// <summary>
      /// Works like Save for a single column but takes the image as base64 text. The text is
      /// decoded, loaded as a Bitmap and re-encoded as JPEG, so a PNG input is stored as JPEG
      /// bytes, and a null string writes NULL. Bad base64 or undecodable image data raises inside
      /// the try and ends as false after logging. No row count is taken first, so no match also
      /// returns false.
      /// </summary>
      public static bool SaveImage(string pImage,string pTableName,string pImageFieldName,int pVenueID,int pTagID,string pTagFieldName)
      {

        bool retVal = false;
        string SQL;
        SqlCommand sel;
        SqlConnection conn = SdlDB.newConnection();
        try
        {

          conn.Open();
          SQL = "UPDATE " + pTableName + " SET " + pImageFieldName + "=@Image" +
              " WHERE VenueID=@VenueID";
          if (pTagID > 0)
          {
            SQL += " AND " + pTagFieldName + "=@TagID";
          }
          sel = new SqlCommand(SQL,conn);
          if (pImage != null)
          {
            MemoryStream ms = new MemoryStream(Convert.FromBase64String(pImage));
            Bitmap bm = new Bitmap(ms);
            MemoryStream stream = new MemoryStream();
            bm.Save(stream,System.Drawing.Imaging.ImageFormat.Jpeg);
            byte[] imgData = stream.ToArray();
            ms.Close();
            stream.Close();
            sel.Parameters.Add("@Image",System.Data.SqlDbType.VarBinary).Value = imgData;
          }
          else
          {
            sel.Parameters.Add("@Image",System.Data.SqlDbType.VarBinary).Value = System.DBNull.Value;
          }

          sel.Parameters.Add("@VenueID",System.Data.SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pVenueID);

          if (pTagID > 0)
          {
            sel.Parameters.Add("@TagID",System.Data.SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pTagID);
          }

          retVal = (sel.ExecuteNonQuery() > 0);
          conn.Close();

        }
        catch (Exception ex)
        {
          conn.Close();
          SdlDB.WriteLog(ex,pVenueID,SdlDB.LogType.System);

        }

        return retVal;
      }

      /// <summary>
      /// Wraps the arguments for the gallery insert with Tag2ID -1, IsMain false and no amenity or
      /// caption.
      /// </summary>
      public static bool SaveGalleryImage(Bitmap pImage,int pVenueID,int pChannelID,int pTagID)
      {
        return SaveGalleryImage(new ImageStruct { Image = pImage,VenueID = pVenueID,TagID = pTagID,Tag2ID = -1,ChannelID = pChannelID });
      }

      /// <summary>
      /// Inserts one row into SdGalleryImages and returns true when the insert reports a row. A
      /// venue id of zero or less, or a null Image, returns false before the connection is opened.
      /// TagID is stored as PMSImageID and Tag2ID as BDCTagID. FileSize is the JPEG byte count, so
      /// a 48,213-byte encoding stores 48213.
      /// </summary>
      public static bool SaveGalleryImage(ImageStruct pImageStruct,Int32 pChannelPropertyID = -1)
      {

        bool retVal = false;
        SqlCommand ins;
        SqlConnection conn = SdlDB.newConnection();
        try
        {
          if (pImageStruct.VenueID <= 0 || pImageStruct.Image == null) return false;
          // Every non-positive property id is normalised to -1, so 0 and -5 reach
          // SdlDB.SQLSetIdParm as the same value.
          if (pChannelPropertyID <= 0) pChannelPropertyID = -1;
          conn.Open();

          ins = new SqlCommand("INSERT INTO SdGalleryImages" +
                  " (FileData,FileSize,PMSImageID,VenueID,BDCTagID,IsMain,ChannelPropertyID,Amenity,Caption,ChannelID)" +
              " VALUES (@Image,@FileSize,@PMSImageID,@VenueID,@BDCTagID,@IsMain,@ChannelPropertyID,@Amenity,@Caption,@ChannelID)",conn);
          byte[] imgData = new byte[0];
          if (pImageStruct.Image != null)
          {
            MemoryStream stream = new MemoryStream();
            pImageStruct.Image.Save(stream,System.Drawing.Imaging.ImageFormat.Jpeg);
            // The array from stream.ToArray replaces the preallocated one, and its length is what
            // FileSize records.
            imgData = new byte[stream.Length];
            imgData = stream.ToArray();
            ins.Parameters.Add("@Image",System.Data.SqlDbType.VarBinary).Value = imgData;
            ins.Parameters.Add("@FileSize",System.Data.SqlDbType.Int).Value = imgData.Length;
          }
          else
          {
            ins.Parameters.Add("@Image",System.Data.SqlDbType.VarBinary).Value = System.DBNull.Value;
            ins.Parameters.Add("@FileSize",System.Data.SqlDbType.Int).Value = imgData.Length;
          }

          ins.Parameters.Add("@PMSImageID",System.Data.SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pImageStruct.TagID);
          ins.Parameters.Add("@VenueID",System.Data.SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pImageStruct.VenueID);
          ins.Parameters.Add("@BDCTagID",System.Data.SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pImageStruct.Tag2ID);
          ins.Parameters.Add("@IsMain",System.Data.SqlDbType.Bit).Value = pImageStruct.IsMain;
          ins.Parameters.Add("@ChannelPropertyID",System.Data.SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pChannelPropertyID);
          ins.Parameters.Add("@Amenity",System.Data.SqlDbType.NVarChar).Value = SdlDB.setStringPar(pImageStruct.Amenity,true);
          ins.Parameters.Add("@Caption",System.Data.SqlDbType.NVarChar).Value = SdlDB.setStringPar(pImageStruct.Caption,true);
          ins.Parameters.Add("@ChannelID",System.Data.SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pImageStruct.ChannelID);

          retVal = (ins.ExecuteNonQuery() > 0);
          conn.Close();

        }
        catch (Exception ex)
        {
          // Errors are logged and reported as false.
          conn.Close();
          SdlDB.WriteLog(ex,pImageStruct.VenueID,SdlDB.LogType.System);

        }

        return retVal;
      }
      /// <summary>
      /// Replaces the gallery of one venue and channel property. Inside one transaction it deletes
      /// the existing rows and then inserts each image in list order, committing only when every
      /// statement succeeds. Any failure rolls everything back, leaving the old gallery in place,
      /// and returns false.
      /// </summary>
      public static bool SaveGalleryImages(List<ImageStruct> images,Int32 pChannelPropertyID)
      {
        Int32 venueID = -1;
        try
        {
          if (pChannelPropertyID <= 0) pChannelPropertyID = -1;
          SqlTransaction oTransaction = null;
          using (SqlConnection oConnection = SdlDB.newConnection())
          {
            try
            {

              oConnection.Open();
              oTransaction = oConnection.BeginTransaction();
              // The delete is scoped by the first image's venue. A null or empty list leaves
              // venueID at -1, so the delete targets VenueID -1 and the commit inserts nothing.
              if (!SdlDB.ListIsNullOrEmpty(images)) venueID = images[0].VenueID;
              // A property id of zero or less selects the rows whose ChannelPropertyID IS NULL.
              using (SqlCommand oCommand = new SqlCommand("DELETE FROM SdGalleryImages WHERE VenueID =" + venueID.ToString() +
                  "AND " + (pChannelPropertyID > 0 ? "ChannelPropertyID=" + pChannelPropertyID.ToString() : "ChannelPropertyID IS NULL"),oConnection))
              {
                // Each command must be enlisted in the open transaction; SqlClient rejects a
                // command run on a connection with a pending local transaction when the command
                // has no transaction set.
                oCommand.Transaction = oTransaction;
                oCommand.ExecuteNonQuery();
              }
              if (!SdlDB.ListIsNullOrEmpty(images))
              {
                venueID = images[0].VenueID;
                for (int i = 0; i < images.Count; i++)
                {

                  // Each image is stored with the normalised property id passed in, not one taken
                  // from the image.
                  string SQL = "INSERT INTO SdGalleryImages" +
                      " (FileData,FileSize,PMSImageID,VenueID,BDCTagID,IsMain,ChannelPropertyID,Amenity,Caption)" +
                      " VALUES (@Image,@FileSize,@PMSImageID,@VenueID,@BDCTagID,@IsMain,@ChannelPropertyID,@Amenity,@Caption)";
                  byte[] imgData = new byte[0];
                  using (SqlCommand insertCommand = new SqlCommand(SQL,oConnection))
                  {
                    if (images[i].Image != null)
                    {
                      MemoryStream stream = new MemoryStream();
                      images[i].Image.Save(stream,System.Drawing.Imaging.ImageFormat.Jpeg);
                      imgData = new byte[stream.Length];
                      imgData = stream.ToArray();
                      insertCommand.Parameters.Add("@Image",System.Data.SqlDbType.VarBinary).Value = imgData;
                      insertCommand.Parameters.Add("@FileSize",System.Data.SqlDbType.Int).Value = imgData.Length;
                    }
                    else
                    {
                      insertCommand.Parameters.Add("@Image",System.Data.SqlDbType.VarBinary).Value = System.DBNull.Value;
                      insertCommand.Parameters.Add("@FileSize",System.Data.SqlDbType.Int).Value = imgData.Length;
                    }

                    insertCommand.Parameters.Add("@PMSImageID",System.Data.SqlDbType.Int).Value = SdlDB.SQLSetIdParm(images[i].TagID);
                    insertCommand.Parameters.Add("@VenueID",System.Data.SqlDbType.Int).Value = SdlDB.SQLSetIdParm(images[i].VenueID);
                    insertCommand.Parameters.Add("@BDCTagID",System.Data.SqlDbType.Int).Value = SdlDB.SQLSetIdParm(images[i].Tag2ID);
                    insertCommand.Parameters.Add("@IsMain",System.Data.SqlDbType.Bit).Value = images[i].IsMain;
                    insertCommand.Parameters.Add("@ChannelPropertyID",System.Data.SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pChannelPropertyID);
                    insertCommand.Parameters.Add("@Amenity",System.Data.SqlDbType.NVarChar).Value = SdlDB.setStringPar(images[i].Amenity,true);
                    insertCommand.Parameters.Add("@Caption",System.Data.SqlDbType.NVarChar).Value = SdlDB.setStringPar(images[i].Caption,true);
                    insertCommand.Transaction = oTransaction;
                    insertCommand.ExecuteNonQuery();

                  }
                }
              }
              oTransaction.Commit();
            }
            catch (Exception ex)
            {
              SdlDB.WriteLog(ex,venueID,SdlDB.LogType.System);
              // Rollback runs only when the transaction was begun; a failure in Open leaves it
              // null.
              if (oTransaction != null) oTransaction.Rollback();
              return false;
            }
          }
        }
        catch (Exception ex)
        {
          // The outer catch covers errors outside the inner try, such as disposing the connection;
          // these also end as false.
          SdlDB.WriteLog(ex,venueID,SdlDB.LogType.System);
          return false;
        }

        return true;

      }

      /// <summary>
      /// Deletes the venue's gallery rows for one channel property (IS NULL when not positive),
      /// narrowed to a channel when pChannelID is positive. Returns false only for a non-positive
      /// venue; otherwise it returns true once the delete runs, even when nothing is removed.
      /// Errors are not logged here and are rethrown wrapped.
      /// </summary>
      public static bool deleteGalleryImages(int pVenueID,int pChannelID = -1,Int32 pChannelPropertyID = -1)
      {
        if (pVenueID <= 0) return false;
        bool retVal = false;
        try
        {
          if (pChannelPropertyID <= 0) pChannelPropertyID = -1;



          using (SqlConnection conn = SdlDB.newConnection())
          {

            conn.Open();
            string SQL = "DELETE FROM SdGalleryImages WHERE VenueID =" + pVenueID.ToString();
            if (pChannelID > 0) SQL += "AND ChannelID=" + pChannelID.ToString();

            SQL += "AND ChannelPropertyID" + (pChannelPropertyID > 0 ? "=" + pChannelPropertyID.ToString() : " IS NULL");
            using (SqlCommand oCommand = new SqlCommand(SQL,conn))
            oCommand.ExecuteNonQuery();
            retVal = true;

          }
        }
        catch (Exception ex)
        {

          throw new Exception("Could not delete GalleryImages",ex);
        }


        return retVal;

      }
      /// <summary>
      /// Converts the channel-aware gallery rows into ImageStructs: ImageID becomes TagID, BDCTagID
      /// becomes Tag2ID, and the bytes are decoded to a Bitmap. The fallback to channel-less rows
      /// in LoadGalleryImages applies here too, yet every result still carries the requested
      /// ChannelID.
      /// </summary>
      public static List<ImageStruct> LoadChannelGalleryImages(int pVenueID,int pChannelID,Int32 pChannelPropertyID)
      {
        List<ImageStruct> rtn = new List<ImageStruct>();
        List<GalleryImage> imgs = LoadGalleryImages(pVenueID,pChannelID,pChannelPropertyID);
        if (!SdlDB.ListIsNullOrEmpty(imgs))
        {
          for (int i = 0; i < imgs.Count; i++)
          {
            ImageStruct img = new ImageStruct();
            img.Tag2ID = imgs[i].BDCTagID;
            img.TagID = imgs[i].ImageID;
            img.VenueID = pVenueID;
            img.IsMain = imgs[i].IsMain;
            img.Amenity = imgs[i].Amenity;
            img.Caption = imgs[i].Caption;
            img.ChannelID = pChannelID;
            img.Image = getBitmap(imgs[i].Image);
            rtn.Add(img);
          }
        }
        return rtn;

      }

      /// <summary>
      /// Performs the same conversion without a channel filter; ChannelID keeps its default of 0.
      /// </summary>
      public static List<ImageStruct> LoadGalleryImages1(int pVenueID,Int32 pChannelPropertyID)
      {
        List<ImageStruct> rtn = new List<ImageStruct>();
        List<GalleryImage> imgs = LoadGalleryImages(pVenueID,pChannelPropertyID);
        if (!SdlDB.ListIsNullOrEmpty(imgs))
        {
          for (int i = 0; i < imgs.Count; i++)
          {
            ImageStruct img = new ImageStruct();
            img.Tag2ID = imgs[i].BDCTagID;
            img.TagID = imgs[i].ImageID;
            img.VenueID = pVenueID;
            img.IsMain = imgs[i].IsMain;
            img.Amenity = imgs[i].Amenity;
            img.Caption = imgs[i].Caption;

            img.Image = getBitmap(imgs[i].Image);
            rtn.Add(img);
          }
        }
        return rtn;

      }
      /// <summary>
      /// Loads one gallery image by id and converts it. When LoadGalleryImage finds nothing, its
      /// ImageID is 0 and the default ImageStruct, with a null Image, is returned.
      /// </summary>
      public static ImageStruct LoadGalleryImage1(int pVenueID,int pImageID)
      {
        ImageStruct rtn = new ImageStruct();
        GalleryImage img = LoadGalleryImage(pVenueID,pImageID);
        if (img.ImageID > 0)
        {
          rtn = new ImageStruct();
          rtn.Tag2ID = img.BDCTagID;
          rtn.TagID = img.ImageID;
          rtn.VenueID = pVenueID;
          rtn.IsMain = img.IsMain;
          rtn.Image = getBitmap(img.Image);
        }
        return rtn;
      }
      /// <summary>
      /// Decodes stored bytes into a Bitmap. The stream is left open because a Bitmap made by
      /// FromStream keeps reading from it for its lifetime.
      /// </summary>
      private static Bitmap getBitmap(byte[] pBytes)
      {
        MemoryStream strmIn = new MemoryStream(pBytes);
        return (Bitmap)System.Drawing.Bitmap.FromStream(strmIn);
      }
      /// <summary>
      /// Reports whether the venue has any gallery row for the channel property (IS NULL when not
      /// positive), ignoring the channel. COUNT is converted to bool, so 0 gives false and any
      /// positive count, for example 3, gives true. Errors are logged and rethrown wrapped.
      /// </summary>
      public static bool HasGalleryImages(int pVenueID,Int32 pChannelPropertyID = -1)
      {


        bool retVal = false;
        SqlDataReader dr;
        SqlConnection conn = SdlDB.newConnection();
        try
        {

          SqlCommand sel = new SqlCommand("SELECT COUNT(ImageID) FROM SdGalleryImages WITH (NOLOCK) WHERE VenueID =" + pVenueID.ToString() +
              "AND " + (pChannelPropertyID > 0 ? "ChannelPropertyID=" + pChannelPropertyID.ToString() : "ChannelPropertyID IS NULL"),conn);
          conn.Open();
          dr = sel.ExecuteReader();
          if (dr.Read())
          {
            retVal = !dr.IsDBNull(0) && Convert.ToBoolean(dr.GetValue(0));
          }
          dr.Close();
          conn.Close();


        }
        catch (Exception ex)
        {
          conn.Close();
          SdlDB.WriteLog(ex,pVenueID,SdlDB.LogType.System);
          throw new Exception("Could not check for gallery Images",ex);

        }

        return retVal;

      }
      /// <summary>
      /// Channel-less form: passes -1 so the first query applies no ChannelID filter.
      /// </summary>
      public static List<GalleryImage> LoadGalleryImages(int pVenueID,Int32 pChannelPropertyID = -1)
      {
        return LoadGalleryImages(pVenueID,-1,pChannelPropertyID);
      }
      /// <summary>
      /// Returns the venue's gallery rows for the channel property, trying the given channel first
      /// and falling back to rows with no channel. For venue 5, channel 3 and property 0, the first
      /// query ends VenueID =5 AND ChannelID=3 AND ChannelPropertyID IS NULL. If that yields
      /// nothing, the same query runs with ChannelID IS NULL. A non-positive venue returns an empty
      /// list without a query.
      /// </summary>
      public static List<GalleryImage> LoadGalleryImages(int pVenueID,int pChannelID,Int32 pChannelPropertyID)
      {

        List<GalleryImage> retVal = new List<GalleryImage>();
        if (pVenueID <= 0) return retVal;
        GalleryImage img;
        try
        {
          // SQL is kept apart from extendSQL so the fallback can reuse the column list and venue
          // filter with a different tail.
          string SQL = "SELECT ImageID,FileData,FileSize,PMSImageID,BDCTagID,IsMain,Amenity,Caption FROM SdGalleryImages WITH (NOLOCK) WHERE VenueID =" + pVenueID.ToString();
          string extendSQL = string.Empty;
          if (pChannelID > 0) extendSQL += " AND ChannelID=" + pChannelID.ToString();
          extendSQL += " AND " + (pChannelPropertyID > 0 ? "ChannelPropertyID=" + pChannelPropertyID.ToString() : "ChannelPropertyID IS NULL");

          using (SqlConnection conn = SdlDB.newConnection())
          {
            using (SqlCommand sel = new SqlCommand(SQL + extendSQL,conn))
            {
              conn.Open();
              using (SqlDataReader dr = sel.ExecuteReader())
              {
                while (dr.Read())
                {
                  // Rows with a NULL ImageID are skipped, and NULL PMSImageID and BDCTagID become
                  // -1. PMSImageID is read as text and parsed, so a non-numeric value throws and
                  // ends in the wrapped exception.
                  if (!dr.IsDBNull(0))
                  {
                    img = new GalleryImage();
                    img.ImageID = dr.GetInt32(0);
                    img.Image = dr.IsDBNull(1) ? null : (Byte[])dr.GetValue(1);
                    img.FileSize = dr.GetInt32(2);
                    img.PMSImageID = dr.IsDBNull(3) ? -1 : Convert.ToInt32(dr.GetString(3));
                    img.BDCTagID = dr.IsDBNull(4) ? -1 : dr.GetInt32(4);
                    img.VenueID = pVenueID;
                    img.IsMain = !dr.IsDBNull(5) && Convert.ToBoolean(dr.GetValue(5));
                    img.Amenity = SdlDB.SQLGetString(dr,6);
                    img.Caption = SdlDB.SQLGetString(dr,7);

                    retVal.Add(img.Clone());
                  }
                }
              }
            }
            // The fallback runs only when the first query returned no rows, and it uses the
            // still-open connection. The first reader has already been disposed, which the second
            // ExecuteReader needs on the same connection.
            if (SdlDB.ListIsNullOrEmpty(retVal))
            {
              extendSQL = " AND ChannelID IS NULL";
              extendSQL += " AND " + (pChannelPropertyID > 0 ? "ChannelPropertyID=" + pChannelPropertyID.ToString() : "ChannelPropertyID IS NULL");

              using (SqlCommand sel = new SqlCommand(SQL + extendSQL,conn))
              {
                using (SqlDataReader dr = sel.ExecuteReader())
                {
                  while (dr.Read())
                  {
                    if (!dr.IsDBNull(0))
                    {
                      img = new GalleryImage();
                      img.ImageID = dr.GetInt32(0);
                      img.Image = dr.IsDBNull(1) ? null : (Byte[])dr.GetValue(1);
                      img.FileSize = dr.GetInt32(2);
                      img.PMSImageID = dr.IsDBNull(3) ? -1 : Convert.ToInt32(dr.GetString(3));
                      img.BDCTagID = dr.IsDBNull(4) ? -1 : dr.GetInt32(4);
                      img.VenueID = pVenueID;
                      img.IsMain = !dr.IsDBNull(5) && Convert.ToBoolean(dr.GetValue(5));
                      img.Amenity = SdlDB.SQLGetString(dr,6);
                      img.Caption = SdlDB.SQLGetString(dr,7);

                      retVal.Add(img.Clone());
                    }
                  }
                }
              }
            }
          }
        }
        catch (Exception ex)
        {
          SdlDB.WriteLog(ex,pVenueID,SdlDB.LogType.System);
          throw new Exception("Could not load Image",ex);

        }

        return retVal;

      }
      /// <summary>
      /// Returns the main image for a venue on a channel, falling back to the venue's own MainImage
      /// when the channel row has none. Only Image is set in the result, and it stays null when
      /// neither table holds one. If several rows match, the last non-NULL image read wins.
      /// </summary>
      public static ImageStruct LoadMainImage(int pVenueID,int pChannelID)
      {
        ImageStruct rtn = new ImageStruct();
        if (pVenueID <= 0) return rtn;

        SqlDataReader dr;
        SqlConnection conn = SdlDB.newConnection();
        try
        {

          SqlCommand sel = new SqlCommand("SELECT MainImage FROM SdVenueChannels WITH (NOLOCK) WHERE VenueID =" + pVenueID.ToString() +
                  "AND ChannelID=" + pChannelID.ToString(),conn);
          conn.Open();
          dr = sel.ExecuteReader();
          while (dr.Read())
          {
            if (!dr.IsDBNull(0))
            {
              rtn.Image = getBitmap((byte[])dr.GetValue(0));
            }
          }
          // The first reader must be closed before the fallback query runs on the same connection.
          dr.Close();
          if (rtn.Image == null)
          {
            SqlCommand main = new SqlCommand("SELECT MainImage FROM SdVenues WITH (NOLOCK) WHERE VenueID =" + pVenueID.ToString(),conn);
            dr = main.ExecuteReader();
            while (dr.Read())
            {
              if (!dr.IsDBNull(0))
              {
                rtn.Image = getBitmap((byte[])dr.GetValue(0));
              }
            }
            dr.Close();

          }

          conn.Close();


        }
        catch (Exception ex)
        {
          conn.Close();
          SdlDB.WriteLog(ex,pVenueID,SdlDB.LogType.System);
          throw new Exception("Could not load Image",ex);

        }

        return rtn;

      }
      /// <summary>
      /// Loads one gallery row by venue and image id. A non-positive venue or no match returns a
      /// default GalleryImage whose ImageID is 0, which LoadGalleryImage1 uses as its not-found
      /// signal.
      /// </summary>
      public static GalleryImage LoadGalleryImage(int pVenueID,int pImageID)
      {
        GalleryImage rtn = new GalleryImage();
        if (pVenueID <= 0) return rtn;

        SqlDataReader dr;
        SqlConnection conn = SdlDB.newConnection();
        try
        {

          SqlCommand sel = new SqlCommand("SELECT ImageID,FileData,FileSize,PMSImageID,BDCTagID,IsMain,Amenity,Caption FROM SdGalleryImages WHERE VenueID =" + pVenueID.ToString() +
              " AND ImageID =" + pImageID.ToString(),conn);
          conn.Open();
          dr = sel.ExecuteReader();
          if (dr.Read())
          {
            if (!dr.IsDBNull(0))
            {
              rtn = new GalleryImage();
              rtn.ImageID = dr.GetInt32(0);
              rtn.Image = dr.IsDBNull(1) ? null : (Byte[])dr.GetValue(1);
              rtn.FileSize = dr.GetInt32(2);
              rtn.PMSImageID = dr.IsDBNull(3) ? -1 : Convert.ToInt32(dr.GetString(3));
              rtn.BDCTagID = dr.IsDBNull(4) ? -1 : dr.GetInt32(4);
              rtn.IsMain = !dr.IsDBNull(5) && Convert.ToBoolean(dr.GetValue(5));
              rtn.Amenity = SdlDB.SQLGetString(dr,6);
              rtn.Caption = SdlDB.SQLGetString(dr,7);
              rtn.VenueID = pVenueID;
            }

          }
          dr.Close();
          conn.Close();


        }
        catch (Exception ex)
        {
          conn.Close();
          SdlDB.WriteLog(ex,pVenueID,SdlDB.LogType.System);
          throw new Exception("Could not load Image",ex);

        }

        return rtn;

      }
      /// <summary>
      /// Returns every gallery row of the venue across all channels and channel properties. It
      /// reads only the id, bytes, size and the two tags, so IsMain, Amenity and Caption keep their
      /// defaults.
      /// </summary>
      public static List<GalleryImage> LoadProductImages(int pVenueID)
      {

        List<GalleryImage> retVal = new List<GalleryImage>();
        if (pVenueID <= 0) return retVal;
        GalleryImage img;
        SqlDataReader dr;
        SqlConnection conn = SdlDB.newConnection();
        try
        {

          SqlCommand sel = new SqlCommand("SELECT ImageID,FileData,FileSize,PMSImageID,BDCTagID FROM SdGalleryImages WHERE VenueID =" + pVenueID.ToString(),conn);
          conn.Open();
          dr = sel.ExecuteReader();
          while (dr.Read())
          {
            if (!dr.IsDBNull(0))
            {
              img = new GalleryImage();
              img.ImageID = dr.GetInt32(0);
              img.Image = (Byte[])dr.GetValue(1);
              img.FileSize = dr.GetInt32(2);
              img.PMSImageID = dr.IsDBNull(3) ? -1 : Convert.ToInt32(dr.GetString(3));
              img.BDCTagID = dr.IsDBNull(4) ? -1 : dr.GetInt32(4);
              img.VenueID = pVenueID;
              retVal.Add(img);
            }
          }
          dr.Close();
          conn.Close();


        }
        catch (Exception ex)
        {
          conn.Close();
          SdlDB.WriteLog(ex,pVenueID,SdlDB.LogType.System);
          throw new Exception("Could not load Image",ex);

        }

        return retVal;

      }
      /// <summary>
      /// Holds one SdGalleryImages row as read by the loaders; PMSImageID and BDCTagID are -1 when
      /// the column is NULL.
      /// </summary>
      public struct GalleryImage
      {
        public int ImageID;
        public Byte[] Image;
        public int FileSize;
        public int PMSImageID;
        public int VenueID;
        public int BDCTagID;
        public bool IsMain;
        public String Amenity;
        public String Caption;
        /// <summary>
        /// MemberwiseClone copies the fields, so the clone shares the same Image byte array.
        /// </summary>
        public GalleryImage Clone()
        {
          return (GalleryImage)this.MemberwiseClone();
        }

      }
      /// <summary>
      /// Carries an image together with the table and column names that Save uses to build its SQL,
      /// plus the ids for the row filter. The gallery methods use the same fields with other
      /// meanings: TagID for the gallery image id or PMSImageID, and Tag2ID for BDCTagID.
      /// </summary>
      [System.Serializable]
      public struct ImageStruct
      {
        /// <summary>
        /// In Save a null Image clears the column; the gallery saves reject null.
        /// </summary>
        public System.Drawing.Bitmap Image;
        public String TableName;
        public String ImageFieldName;
        public int VenueID;
        /// <summary>
        /// Added to Save's WHERE only when positive; in room-type loads it holds the ProductTypeID.
        /// </summary>
        public int TagID;
        public String TagFieldName;
        /// <summary>
        /// Set by Save only when positive and Tag2FieldName is non-empty, so -1 means none.
        /// </summary>
        public int Tag2ID;
        public String Tag2FieldName;
        public bool IsMain;
        /// <summary>
        /// A null or empty value leaves IsMain out of Save's SET.
        /// </summary>
        public String IsMainFieldName;
        public string Amenity;
        public string Caption;
        /// <summary>
        /// Positive values add a ChannelID filter, while 0 and -1 add none.
        /// </summary>
        public int ChannelID;

      }

    }
}
