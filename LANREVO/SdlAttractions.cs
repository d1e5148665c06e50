/*
 * Keeps a venue's nearby attractions in the SdlAttractions table, each with a name, a type, a
 * distance with its unit and an active flag. GetAttractions lists all of a venue's rows, load
 * refreshes one object from its AttractionID, and save inserts a new row or updates an existing
 * one depending on whether AttractionID is set. Each database call opens its own connection,
 * disposed by using blocks. Errors are logged with the venue ID and rethrown wrapped in an
 * Exception carrying a table-specific message.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Net.Mail;
using System.Web.Configuration;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace LANREVO
{
        /// <summary>
        /// One attraction row; the field defaults below mark an object that has not been stored
        /// yet.
        /// </summary>
        [Serializable()]
        public class SdlAttractions
        {
            
            /// <summary>
            /// Name and Type start empty, and save refuses to write while either is still empty.
            /// </summary>
            private String mName = String.Empty;
            private String mType = String.Empty;
            /// <summary>
            /// Default unit; save falls back to it when the unit has been cleared, so a stored row
            /// always has a unit.
            /// </summary>
            private String mDistanceUnit = "kilometers";
            private decimal mDistance;
            /// <summary>
            /// -1 marks an object not yet tied to a venue; save requires a venue ID above zero.
            /// </summary>
            private int mVenueID = -1;
            /// <summary>
            /// Any value of zero or less means the attraction is not stored yet: load refuses it
            /// and save inserts instead of updating.
            /// </summary>
            private int mAttractionID = -1;
            /// <summary>
            /// New objects are active unless set otherwise, but a NULL IsActive in the database
            /// loads as false, not as this default.
            /// </summary>
            private bool mIsActive = true;

            public String Name
            {
                get { return mName; }
                set { mName = value; }
            }
            public String Type
            {
                get { return mType; }
                set { mType = value; }
            }
            public String DistanceUnit
            {
                get { return mDistanceUnit; }
                set { mDistanceUnit = value; }
            }
            public decimal Distance
            {
                get { return mDistance; }
                set { mDistance = value; }
            }
            public int VenueID
            {
                get { return mVenueID; }
                set { mVenueID = value; }
            }
            public int AttractionID
            {
                get { return mAttractionID; }
                set { mAttractionID = value; }
            }
            public bool IsActive
            {
                get { return mIsActive; }
                set { mIsActive = value; }
            }

            /// <summary>
            /// Returns every attraction of the venue, active or not, in the order the database
            /// returns them; an unknown venue gives an empty list, not null.
            /// </summary>
            public static List<SdlAttractions> GetAttractions(int pVenueID)
            {
                List<SdlAttractions> lstAttractions = new List<SdlAttractions>();

                try
                {
                    String strSQL = "SELECT AttractionID,VenueID,Name,Type,DistanceUnit,Distance,IsActive "
                                    + "FROM SdlAttractions (NOLOCK) WHERE VenueID=" + pVenueID.ToString();
                    using (SqlConnection conn = SdlDB.newConnection())
                    {
                        conn.Open();
                        using (SqlCommand cmd = new SqlCommand(strSQL, conn))
                        {
                            using (SqlDataReader rdr = cmd.ExecuteReader())
                            {
                                while (rdr.Read())
                                {
                                    SdlAttractions cInfo = new SdlAttractions();

                                    cInfo.AttractionID = SdlDB.SQLGetId(rdr, 0);
                                    cInfo.VenueID = SdlDB.SQLGetId(rdr, 1);
                                    cInfo.Name = SdlDB.SQLGetString(rdr, 2);
                                    cInfo.Type = SdlDB.SQLGetString(rdr, 3);
                                    cInfo.DistanceUnit = SdlDB.SQLGetString(rdr, 4);
                                    cInfo.Distance = SdlDB.SQLGetDecimal(rdr, 5);
                                    cInfo.IsActive = rdr.IsDBNull(6) ? false : rdr.GetBoolean(6);

                                    // A shallow copy of the filled object is stored; all its
                                    // fields are strings or value types, so the copy holds the
                                    // same values.
                                    lstAttractions.Add((SdlAttractions)cInfo.MemberwiseClone());
                                }
                            }
                        }
                    }
                }
                catch (Exception err)
                {
                    SdlDB.WriteLog(err, pVenueID, SdlDB.LogType.System);
                    throw new Exception("SdlAttractions : Error in Attractions table, could not load Attractions", err);
                }
                return lstAttractions;
            }

            /// <summary>
            /// Overwrites this object's fields from the row with its AttractionID. It returns false
            /// without a query when the ID is not set, and false with the fields unchanged when no
            /// row matches.
            /// </summary>
            public bool load()
            {
                if (this.mAttractionID <= 0) { return false; }
                
                bool bResult = false;
                try
                {
                    String strSQL = "SELECT AttractionID,VenueID,Name,Type,DistanceUnit,Distance,IsActive "
                                    + "FROM SdlAttractions (NOLOCK) WHERE AttractionID=" + this.mAttractionID.ToString();
                    using (SqlConnection conn = SdlDB.newConnection())
                    {
                        conn.Open();
                        using (SqlCommand cmd = new SqlCommand(strSQL, conn))
                        {
                            using (SqlDataReader rdr = cmd.ExecuteReader())
                            {
                                if (rdr.Read())
                                {
                                    this.AttractionID = SdlDB.SQLGetId(rdr, 0);
                                    this.VenueID = SdlDB.SQLGetId(rdr, 1);
                                    this.Name = SdlDB.SQLGetString(rdr, 2);
                                    this.Type = SdlDB.SQLGetString(rdr, 3);
                                    this.DistanceUnit = SdlDB.SQLGetString(rdr, 4);
                                    this.Distance = SdlDB.SQLGetDecimal(rdr, 5);
                                    this.IsActive = rdr.IsDBNull(6) ? false : rdr.GetBoolean(6);
                                    bResult = true;
                                }
                            }
                        }
                    }
                }
                catch (Exception err)
                {
                    // Logged against the venue ID held before the load, which may still be -1.
                    SdlDB.WriteLog(err, this.mVenueID, SdlDB.LogType.System);
                    throw new Exception("SdlAttractions : Error in Attractions table, could not load Attractions", err);
                }
                return bResult;
            }

            /// <summary>
            /// Writes this object, returning false without touching the database when the venue ID,
            /// name or type is missing.
            /// </summary>
            public bool save()
            {
                if (mVenueID <= 0 || String.IsNullOrEmpty(mName) || String.IsNullOrEmpty(mType)) { return false; }
                if (String.IsNullOrEmpty(mDistanceUnit))
                {
                    mDistanceUnit = "kilometers";
                }
                
                bool bResult = false;
                try
                {
                    String strSQL = String.Empty;
                    using (SqlConnection conn = SdlDB.newConnection())
                    {
                        conn.Open();
                        // The choice is made before the query runs; after a successful insert
                        // mAttractionID holds the new ID, so a second save on the same object
                        // updates that row.
                        bool isNew = (mAttractionID <= 0);
                        if (isNew)
                        {
                            strSQL = "INSERT INTO SdlAttractions "
                                        + " ( VenueID,Name,Type,DistanceUnit,Distance,IsActive ) OUTPUT inserted.AttractionID "
                                        + "VALUES"
                                        + " ( @VenueID,@Name,@Type,@DistanceUnit,@Distance,@IsActive )";
                        }
                        else
                        {
                            // The same @VenueID appears in SET and WHERE, so an update only
                            // matches a row that already belongs to this venue. Moving an
                            // attraction to another venue matches no row, and save returns false.
                            strSQL = "UPDATE SdlAttractions SET VenueID=@VenueID,"
                                        + "Name=@Name,Type=@Type,DistanceUnit=@DistanceUnit,Distance=@Distance,IsActive=@IsActive "
                                        + "WHERE VenueID=@VenueID AND AttractionID=@AttractionID";
                        }
                        using (SqlCommand cmd = new SqlCommand(strSQL, conn))
                        {
                            // @AttractionID is added for both statements, though the INSERT text
                            // does not refer to it.
                            cmd.Parameters.Add("@AttractionID", System.Data.SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mAttractionID);
                            cmd.Parameters.Add("@VenueID", System.Data.SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mVenueID);
                            cmd.Parameters.Add("@Name", System.Data.SqlDbType.VarChar).Value = SdlDB.setStringPar(mName);
                            cmd.Parameters.Add("@Type", System.Data.SqlDbType.VarChar).Value = SdlDB.setStringPar(mType);
                            cmd.Parameters.Add("@DistanceUnit", System.Data.SqlDbType.VarChar).Value = SdlDB.setStringPar(mDistanceUnit);
                            cmd.Parameters.Add("@Distance", System.Data.SqlDbType.Decimal).Value = mDistance;
                            cmd.Parameters.Add("@IsActive", System.Data.SqlDbType.Bit).Value = mIsActive;
                            if (isNew)
                            {
                                // OUTPUT inserted.AttractionID makes ExecuteScalar return the new
                                // identity, which is kept on this object.
                                this.mAttractionID = (int)cmd.ExecuteScalar();
                                bResult = mAttractionID > 0;
                            }
                            else
                            {
                                bResult = cmd.ExecuteNonQuery() > 0;
                            }
                        }
                    }
                }
                catch (Exception err)
                {
                    SdlDB.WriteLog(err, this.mVenueID, SdlDB.LogType.System);
                    throw new Exception("SdlAttractions : Error in Attractions table, could not save Attraction", err);
                }

                return bResult;
            }
        }
}
