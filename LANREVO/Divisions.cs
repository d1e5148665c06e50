/*
 * Loads the division rows of one country from the SdlProvinces table into a typed, serializable
 * collection ordered by name. An indexer returns SdlDivision items. The constructor runs the query
 * at once, so the collection is complete when built, and it keeps a reference to its country.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.SqlClient;

namespace LANREVO
{
    /// <summary>
    /// Plain data holder for one division; ToString returns its name for display.
    /// </summary>
    [System.Serializable]
    public class SdlDivision
    {
        private int mID;
        private int mCountryID;
        private string mName;

        public override string ToString()
        {
            return mName;
        }

        public int ID
        {
            get
            {
                return mID;
            }
            set
            {
                mID = value;
            }
        }

        public string Name
        {
            get
            {
                return mName;
            }
            set
            {
                mName = value;
            }
        }

        public int CountryID
        {
            get
            {
                return mCountryID;
            }
            set
            {
                mCountryID = value;
            }
        }
    }

    [System.Serializable]
    public class SdlDivisions : System.Collections.CollectionBase
    {        
        public int Add(SdlDivision value)
        {
            return (List.Add(value));
        }

        private SdlCountry mCountry;
        public SdlCountry country
        {
            get
            {
                return mCountry;
            }
        }

        /// <summary>
        /// Indexer Property
        /// </summary>
        public SdlDivision this[int index]
        {
            get{ return (SdlDivision)List[index]; }
            set { List[index] = value; }
        }

        public SdlDivisions(SdlCountry cntry)
        {
            mCountry = cntry;
            // A country without divisions gets an empty collection without touching the database.
            if (!mCountry.HasDivisions)
                return;

            SqlConnection cn = SdlDB.newConnection();
            try
            {
                SqlCommand cmd = new SqlCommand("SELECT ProvinceID,Name,CountryID FROM SdlProvinces WHERE CountryID=" + mCountry.ID + " ORDER BY Name", cn);
                cn.Open();
                SqlDataReader reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    SdlDivision p = new SdlDivision();
                    // Columns are read by position, matching the SELECT order ProvinceID, Name,
                    // CountryID. ID and CountryID go through SdlDB.SQLGetId, while a NULL name
                    // becomes an empty string.
                    p.ID = SdlDB.SQLGetId(reader, 0);
                    if (reader.IsDBNull(1))
                        p.Name = "";
                    else
                        p.Name = reader.GetString(1);
                    p.CountryID = SdlDB.SQLGetId(reader, 2);
                    Add(p);
                }
                reader.Close();
                cmd.Connection.Close();

            }
            catch (Exception ex)
            {
                // On failure the connection is closed and the error logged, and the wrapped
                // exception names the country so the failing load can be identified.
                cn.Close();
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                throw new Exception("Error loading divisions for Country " + mCountry.Name, ex);
            }
        }
    }    
}
