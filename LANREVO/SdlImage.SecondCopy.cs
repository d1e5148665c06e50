/*
 * Stores and reads image bytes in SQL Server tables through SqlClient, each method opening its own
 * connection from SdlDB.newConnection and closing it on both the success path and in the catch.
 * The Save overloads and SaveImage re-encode a Bitmap or Base64 string as JPEG and write it into a
 * caller-named column with an UPDATE filtered by VenueID and optionally by a tag column, while
 * Delete sets that column to NULL with the same filter. The gallery methods insert, delete and
 * read rows of SdGalleryImages and return GalleryImage values, and LoadImage reads one column from
 * SdRoomTypes or SdProducts. Save, SaveImage, Delete and SaveGalleryImage log exceptions through
 * SdlDB.WriteLog and return false, the loaders log and rethrow wrapped in a new Exception, and
 * deleteGalleryImages rethrows without logging.
 */
#region using...

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

#endregion

namespace LANREVO
{
    #region SdlImage class

    /// <summary>
    ///   SdlImage contains static functions to deal with the general Image related functions
    /// </summary>
    [Serializable]
    public class SdlImage
    {
        /// <summary>
        /// Bundles the arguments of the eight-argument Save so one value can be passed around;
        /// SaveGalleryImage reads only Image, VenueID, TagID and Tag2ID from it.
        /// </summary>
        [Serializable]
        public struct ImageStruct
        {
            public Bitmap Image;
            public string TableName;
            public string ImageFieldName;
            public int VenueID;
            public int TagID;
            public string TagFieldName;
            public int Tag2ID;
            public string Tag2FieldName;
        }

        /// <summary>
        /// Passes every field through unchanged, so a Tag2ID of zero or less, or an empty
        /// Tag2FieldName, leaves the second tag column untouched.
        /// </summary>
        public static bool Save(ImageStruct pImageStruct)
        {
            return Save(pImageStruct.Image, pImageStruct.TableName, pImageStruct.ImageFieldName, pImageStruct.VenueID, pImageStruct.TagID, pImageStruct.TagFieldName, pImageStruct.Tag2ID, pImageStruct.Tag2FieldName);
        }

        /// <summary>
        ///   saves an image to the database.
        /// </summary>
        /// <param name = "pImage">bitmap image.</param>
        /// <param name = "pTableName">table to update.</param>
        /// <param name = "pImageFieldName">field name where the Image will be saved</param>
        /// <param name = "pVenueID">Venue ID.</param>
        /// <param name = "pTagID">Restrictive ID, Room ID, Product ID, Business ID, Occasion ID.</param>
        /// <param name = "pTagFieldName">the table field name for pTagID.</param>
        /// <returns>true on successful insert/delete.</returns>
        public static bool Save(Bitmap pImage, string pTableName, string pImageFieldName, int pVenueID, int pTagID, string pTagFieldName)
        {
            // Passes -1 and an empty name for the second tag, which makes the full overload leave
            // out both the second SET clause and its @Tag2ID parameter.
            return Save(pImage, pTableName, pImageFieldName, pVenueID, pTagID, pTagFieldName, -1, "");
        }

        /// <summary>
        ///   saves an image to the database.
        /// </summary>
        /// <param name = "pImage">bitmap image.</param>
        /// <param name = "pTableName">table to update.</param>
        /// <param name = "pImageFieldName">field name where the Image will be saved</param>
        /// <param name = "pVenueID">Venue ID.</param>
        /// <param name = "pTagID">Restrictive ID, Room ID, Product ID, Business ID, Occasion ID.</param>
        /// <param name = "pTagFieldName">the table field name for pTagID.</param>
        /// <param name = "pTag2ID">Fave ID</param>
        /// <param name = "pTag2FieldName">the table field name for Fave Field.</param>
        /// <returns>true on successful insert/delete.</returns>
        public static bool Save(Bitmap pImage, string pTableName, string pImageFieldName, int pVenueID, int pTagID, string pTagFieldName, int pTag2ID, string pTag2FieldName)
        {
            // resp stays false unless the UPDATE reports at least one affected row, so an
            // exception and a filter that matches no rows look the same to the caller.
            var resp = false;
            string strSQL;
            SqlCommand cmd;
            var con = SdlDB.newConnection();
            try
            {
                con.Open();
                //SQL...
                strSQL = "UPDATE " + pTableName + " SET " + pImageFieldName + "=@Image";
                // The second tag column is written only when its ID is positive and its name is
                // non-empty; the identical test guards the @Tag2ID parameter below, and the two
                // must stay in step or the SQL would reference a parameter that was never added.
                if (pTag2ID > 0 && !string.IsNullOrEmpty(pTag2FieldName))
                {
                    strSQL = strSQL + ", " + pTag2FieldName + "=@Tag2ID";
                }
                strSQL = strSQL + " WHERE VenueID=@VenueID";
                // With pTagID zero or less the tag filter is dropped and pTagFieldName is ignored,
                // so every row of the venue is updated; for example Save(img, "T", "Img", 5, 0,
                // "TagCol") sets Img on every row of T whose VenueID is 5.
                if (pTagID > 0)
                {
                    strSQL = strSQL + " AND " + pTagFieldName + "=@TagID";
                }
                cmd = new SqlCommand(strSQL, con);

                //@Image...
                if (pImage != null)
                {
                    // Whatever format the Bitmap was loaded from, it is re-encoded as JPEG, so a
                    // non-null image is always stored as JPEG bytes.
                    var stream = new MemoryStream();
                    pImage.Save(stream, ImageFormat.Jpeg);
                    var imgbyte = new byte[(int)stream.Length];
                    imgbyte = stream.ToArray();
                    cmd.Parameters.Add("@Image", SqlDbType.VarBinary).Value = imgbyte;
                }
                else
                {
                    // A null bitmap writes SQL NULL, which clears the column for the matching rows
                    // the same way Delete does.
                    cmd.Parameters.Add("@Image", SqlDbType.VarBinary).Value = DBNull.Value;
                }

                //@VenueID...                
                cmd.Parameters.Add("@VenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pVenueID);

                //@TagID...
                if (pTagID > 0)
                {
                    cmd.Parameters.Add("@TagID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pTagID);
                }

                //@Fave ID...                
                if (pTag2ID > 0 && !string.IsNullOrEmpty(pTag2FieldName))
                {
                    cmd.Parameters.Add("@Tag2ID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pTag2ID);
                }

                //run
                resp = cmd.ExecuteNonQuery() > 0;
                con.Close();
            }
            catch (Exception ex)
            {
                con.Close();
                // The exception is logged against the venue and swallowed; the caller only sees
                // false.
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
            }
            return resp;
        }

        /// <summary>
        /// Returns the raw bytes of one image column, or null when any ID is zero or less, no row
        /// matches, or the column is NULL. pIsAccomm picks both the table and the key column.
        /// </summary>
        public static byte[] LoadImage(int pVenueID, int pImgID, int pFieldID, bool pIsAccomm)
        {
            if (pVenueID <= 0)
                return null;
            if (pImgID <= 0)
                return null;
            if (pFieldID <= 0)
                return null;

            byte[] image = null;
            SqlConnection con = SdlDB.newConnection();
            try
            {
                const string strSQL = "SELECT Image{0} FROM {1} WHERE VenueID={2} AND {3}={4}";
                // pImgID becomes the column-name suffix; for example pImgID 2, pVenueID 7,
                // pFieldID 30 and pIsAccomm true give SELECT Image2 FROM SdRoomTypes WHERE
                // VenueID=7 AND ProductTypeID=30.
                var sql = string.Format(strSQL, pImgID, pIsAccomm ? "SdRoomTypes" : "SdProducts", pVenueID, pIsAccomm ? "ProductTypeID" : "ProductID", pFieldID);
                var cmd = new SqlCommand(sql, con);
                con.Open();
                var dr = cmd.ExecuteReader();
                // Only the first returned row is used; any further matches are ignored.
                if (dr.Read())
                {
                    if (!dr.IsDBNull(0))
                    {
                        image = (byte[])dr.GetValue(0);
                    }
                }
                dr.Close();
                con.Close();
            }
            catch (Exception ex)
            {
                con.Close();
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                // Unlike the Save methods, a failure here is logged and then rethrown wrapped, so
                // callers must handle the exception.
                throw new Exception("Could not load Image", ex);
            }
            return image;
        }

        /// <summary>
        ///   Delete the Restrictive Image.
        /// </summary>
        /// <param name = "pTableName">table to update.</param>
        /// <param name = "pImageFieldName">field name where the Image will be saved</param>
        /// <param name = "pVenueID">VenueID.</param>
        /// <param name = "pTagID">Restrictive ID.</param>
        /// <param name = "pTagFieldName">the table field name for pTagID.</param>
        /// <returns>true on successful update.</returns>
        public static bool Delete(string pTableName, string pImageFieldName, int pVenueID, int pTagID, string pTagFieldName)
        {
            // resp is true only when at least one row had its column set to NULL; no matching rows
            // and a caught exception both give false.
            var resp = false;
            string strSQL;
            SqlCommand cmd;
            var con = SdlDB.newConnection();
            try
            {
                con.Open();
                //SQL...
                strSQL = "UPDATE " + pTableName + " SET " + pImageFieldName + "=NULL WHERE VenueID=@VenueID";
                // As in Save, a pTagID of zero or less clears the image column on every row of the
                // venue.
                if (pTagID > 0)
                {
                    strSQL = strSQL + " AND " + pTagFieldName + "=@TagID";
                }
                cmd = new SqlCommand(strSQL, con);

                //@VenueID...
                cmd.Parameters.Add("@VenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pVenueID);

                //@TagID...
                if (pTagID > 0)
                {
                    cmd.Parameters.Add("@TagID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pTagID);
                }

                //run
                resp = cmd.ExecuteNonQuery() > 0;
                con.Close();
            }
            catch (Exception ex)
            {
                con.Close();
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
            }
            return resp;
        }

        /// <summary>
        /// Performs the same UPDATE as the six-argument Save but takes the image as a Base64
        /// string, decodes it to a Bitmap and re-encodes it as JPEG; there is no second tag column
        /// here.
        /// </summary>
        public static bool SaveImage(string pImage, string pTableName, string pImageFieldName, int pVenueID, int pTagID, string pTagFieldName)
        {
            var resp = false;
            string strSQL;
            SqlCommand cmd;
            var con = SdlDB.newConnection();
            try
            {
                con.Open();
                //SQL...
                strSQL = "UPDATE " + pTableName + " SET " + pImageFieldName + "=@Image WHERE VenueID=@VenueID";
                if (pTagID > 0)
                {
                    strSQL = strSQL + " AND " + pTagFieldName + "=@TagID";
                }
                cmd = new SqlCommand(strSQL, con);

                //@Image...
                if (pImage != null)
                {
                    // Convert.FromBase64String throws FormatException on invalid Base64 and the
                    // Bitmap constructor throws ArgumentException when the bytes are not a
                    // readable image; either is caught below, logged, and turns into a false
                    // result.
                    var ms = new MemoryStream(Convert.FromBase64String(pImage));
                    var image = new Bitmap(ms);
                    var stream = new MemoryStream();
                    image.Save(stream, ImageFormat.Jpeg);
                    var imgbyte = new byte[(int)stream.Length];
                    imgbyte = stream.ToArray();
                    // The streams are closed only after ToArray has copied the encoded bytes out,
                    // so the parameter value is unaffected.
                    ms.Close();
                    stream.Close();
                    cmd.Parameters.Add("@Image", SqlDbType.VarBinary).Value = imgbyte;
                }
                else
                {
                    // A null string writes SQL NULL, clearing the column for the matching rows.
                    cmd.Parameters.Add("@Image", SqlDbType.VarBinary).Value = DBNull.Value;
                }

                //@VenueID...
                cmd.Parameters.Add("@VenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pVenueID);

                //@TagID...
                if (pTagID > 0)
                {
                    cmd.Parameters.Add("@TagID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pTagID);
                }

                //run
                resp = cmd.ExecuteNonQuery() > 0;
                con.Close();
            }
            catch (Exception ex)
            {
                con.Close();
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
            }
            return resp;
        }

        #region Gallery

        /// <summary>
        /// One row of SdGalleryImages as built by the loaders: ImageID is the row key, FileSize is
        /// the byte count recorded at insert, and PMSImageID and BDCTagID are -1 when their columns
        /// are NULL. A default instance has ImageID 0 and a null Image.
        /// </summary>
        public struct GalleryImage
        {
            public int ImageID;
            public byte[] Image;
            public int FileSize;
            public int PMSImageID;
            public int VenueID;
            public int BDCTagID;
        }

        /// <summary>
        /// TagID is stored as PMSImageID and Tag2ID as BDCTagID; TableName and the field-name
        /// members are not used.
        /// </summary>
        public static bool SaveGalleryImage(ImageStruct pImageStruct)
        {
            return SaveGalleryImage(pImageStruct.Image, pImageStruct.VenueID, pImageStruct.TagID, pImageStruct.Tag2ID);
        }

        /// <summary>
        ///   Adds the image to the database.
        /// </summary>
        /// <param name = "pImage">bitmap image.</param>
        /// <param name = "pVenueID">Venue ID.</param>
        /// <param name = "pTagID">Business ID.</param>
        /// <returns>true on successful add.</returns>
        public static bool SaveGalleryImage(Bitmap pImage, int pVenueID, int pTagID)
        {
            // Passes -1 as the BDCTagID.
            return SaveGalleryImage(pImage, pVenueID, pTagID, -1);
        }

        /// <summary>
        ///   Adds the image to the database.
        /// </summary>
        /// <param name = "pImage">bitmap image.</param>
        /// <param name = "pVenueID">Venue ID.</param>
        /// <param name = "pTagID">Business ID.</param>
        /// <param name = "pBDCTagID">Fave ID.</param>
        /// <returns>true on successful add.</returns>
        public static bool SaveGalleryImage(Bitmap pImage, int pVenueID, int pTagID, int pBDCTagID)
        {
            // Inserts one new gallery row and returns true when the insert affected a row; a venue
            // ID of zero or less or a null image returns false before the connection is opened.
            var resp = false;
            var con = SdlDB.newConnection();
            try
            {
                if (pVenueID <= 0 || pImage == null)
                    return false;

                con.Open();
                var cmd = new SqlCommand(
                    "INSERT INTO SdGalleryImages (FileData,FileSize,PMSImageID,VenueID,BDCTagID) " +
                        "VALUES (@Image,@FileSize,@PMSImageID,@VenueID,@BDCTagID)"
                    , con);

                var imgbyte = new byte[0];
                if (pImage != null)
                {
                    var stream = new MemoryStream();
                    pImage.Save(stream, ImageFormat.Jpeg);
                    imgbyte = new byte[(int)stream.Length];
                    imgbyte = stream.ToArray();
                    cmd.Parameters.Add("@Image", SqlDbType.VarBinary).Value = imgbyte;
                    // FileSize records the length of the JPEG bytes actually stored, not the size
                    // of any source file the bitmap came from.
                    cmd.Parameters.Add("@FileSize", SqlDbType.Int).Value = imgbyte.Length;
                }
                else
                {
                    cmd.Parameters.Add("@Image", SqlDbType.VarBinary).Value = DBNull.Value;
                    cmd.Parameters.Add("@FileSize", SqlDbType.Int).Value = imgbyte.Length;
                }

                // pTagID goes into the PMSImageID column, which the loaders read back with
                // GetString and then convert to an int.
                cmd.Parameters.Add("@PMSImageID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pTagID);
                cmd.Parameters.Add("@VenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pVenueID);
                cmd.Parameters.Add("@BDCTagID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pBDCTagID);

                //run
                resp = cmd.ExecuteNonQuery() > 0;
                con.Close();
            }
            catch (Exception ex)
            {
                con.Close();
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
            }
            return resp;
        }

        /// <summary>
        ///   Delete All Gallery Images.
        /// </summary>
        /// <param name = "pVenueID">VenueID.</param>
        /// <returns>true on successful update.</returns>
        public static bool deleteGalleryImages(int pVenueID)
        {
            // Removes every gallery row for the venue and returns true even when there were none;
            // pVenueID is not range-checked, and a failure is rethrown wrapped without a log
            // entry.
            var resp = false;
            SqlConnection con = SdlDB.newConnection();
            try
            {
                con.Open();
                var cmd = new SqlCommand("DELETE FROM SdGalleryImages WHERE VenueID =" + pVenueID, con);
                cmd.ExecuteNonQuery();
                con.Close();
                resp = true;
            }
            catch (Exception ex)
            {
                con.Close();
                throw new Exception("Could not delete GalleryImages", ex);
            }
            return resp;
        }

        /// <summary>
        /// Returns every gallery row for the venue in whatever order the database yields, since the
        /// query has no ORDER BY; the list is empty for a venue ID of zero or less or when there
        /// are no rows.
        /// </summary>
        public static List<GalleryImage> LoadGalleryImages(int pVenueID)
        {
            var res = new List<GalleryImage>();
            if (pVenueID <= 0)
                return res;
            GalleryImage image;
            SqlConnection con = SdlDB.newConnection();
            try
            {
                var cmd = new SqlCommand("SELECT ImageID,FileData,FileSize,PMSImageID,BDCTagID " +
                    "FROM SdGalleryImages WHERE VenueID =" + pVenueID, con);
                con.Open();
                var dr = cmd.ExecuteReader();
                while (dr.Read())
                {
                    // Rows with a NULL ImageID are skipped and never reach the list.
                    if (!dr.IsDBNull(0))
                    {
                        image = new GalleryImage();
                        image.ImageID = dr.GetInt32(0);
                        image.Image = dr.IsDBNull(1) ? null : (byte[])dr.GetValue(1);
                        // FileSize is read with no NULL check, so a NULL value throws, is logged,
                        // and is rethrown wrapped.
                        image.FileSize = dr.GetInt32(2);
                        // PMSImageID is read as a string and parsed, e.g. "42" becomes 42; text
                        // that is not an integer makes Convert.ToInt32 throw, which ends the whole
                        // load.
                        image.PMSImageID = dr.IsDBNull(3) ? -1 : Convert.ToInt32(dr.GetString(3));
                        image.BDCTagID = dr.IsDBNull(4) ? -1 : dr.GetInt32(4);
                        // VenueID comes from the argument rather than from the row.
                        image.VenueID = pVenueID;
                        res.Add(image);
                    }
                }
                dr.Close();
                con.Close();
            }
            catch (Exception ex)
            {
                con.Close();
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not load Image", ex);
            }
            return res;
        }

        /// <summary>
        /// Returns the matching gallery row, or a default GalleryImage with ImageID 0 and a null
        /// Image when the venue ID is zero or less, no row matches, or ImageID is NULL, so callers
        /// can test ImageID to see if anything was found. pImageID itself is not range-checked.
        /// </summary>
        public static GalleryImage LoadGalleryImage(int pVenueID, int pImageID)
        {
            var image = new GalleryImage();
            if (pVenueID <= 0)
                return image;
            SqlConnection con = SdlDB.newConnection();
            try
            {
                var cmd = new SqlCommand("SELECT ImageID,FileData,FileSize,PMSImageID,BDCTagID " +
                    "FROM SdGalleryImages WHERE VenueID =" + pVenueID + " AND ImageID =" + pImageID, con);
                con.Open();
                var dr = cmd.ExecuteReader();
                if (dr.Read())
                {
                    if (!dr.IsDBNull(0))
                    {
                        image = new GalleryImage();
                        image.ImageID = dr.GetInt32(0);
                        image.Image = dr.IsDBNull(1) ? null : (byte[])dr.GetValue(1);
                        image.FileSize = dr.GetInt32(2);
                        // As in LoadGalleryImages, a NULL PMSImageID gives -1.
                        image.PMSImageID = dr.IsDBNull(3) ? -1 : Convert.ToInt32(dr.GetString(3));
                        image.BDCTagID = dr.IsDBNull(4) ? -1 : dr.GetInt32(4);
                        image.VenueID = pVenueID;
                    }
                }
                dr.Close();
                con.Close();
            }
            catch (Exception ex)
            {
                con.Close();
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not load Image", ex);
            }
            return image;
        }

        /// <summary>
        /// Runs the same query as LoadGalleryImages; a NULL PMSImageID gives
        /// -1.
        /// </summary>
        public static List<GalleryImage> LoadProductImages(int pVenueID)
        {
            // An empty list is returned for a venue ID of zero or less before any connection is
            // opened.
            var res = new List<GalleryImage>();
            if (pVenueID <= 0)
                return res;
            GalleryImage image;
            SqlConnection con = SdlDB.newConnection();
            try
            {
                var cmd = new SqlCommand("SELECT ImageID,FileData,FileSize,PMSImageID,BDCTagID " +
                    "FROM SdGalleryImages WHERE VenueID =" + pVenueID, con);
                con.Open();
                var dr = cmd.ExecuteReader();
                while (dr.Read())
                {
                    // As in LoadGalleryImages, rows with a NULL ImageID are skipped, and a NULL
                    // FileSize or non-numeric PMSImageID throws.
                    if (!dr.IsDBNull(0))
                    {
                        image = new GalleryImage();
                        image.ImageID = dr.GetInt32(0);
                        image.Image = dr.IsDBNull(1) ? null : (byte[])dr.GetValue(1);
                        image.FileSize = dr.GetInt32(2);
                        image.PMSImageID = dr.IsDBNull(3) ? -1 : Convert.ToInt32(dr.GetString(3));
                        image.BDCTagID = dr.IsDBNull(4) ? -1 : dr.GetInt32(4);
                        image.VenueID = pVenueID;
                        res.Add(image);
                    }
                }
                dr.Close();
                con.Close();
            }
            catch (Exception ex)
            {
                con.Close();
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not load Image", ex);
            }
            return res;
        }

        #endregion
    }

    #endregion
}
