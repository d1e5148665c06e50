/*
 * Loads city rows from the SdlCities table into a serializable CollectionBase of SdlCity objects.
 * Each public constructor builds a SELECT ordered by Name and passes it to load. One constructor
 * filters by country and the other by country and province. load reads the rows by column position
 * and adds one SdlCity per row. SdlCountry builds one of these collections for each country whose
 * HasDivisions flag is set.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.SqlClient;

namespace LANREVO
{
    /// <summary>
    /// Plain data holder for one city; ToString returns the name so the object can be shown
    /// directly in lists.
    /// </summary>
    [System.Serializable]
    public class SdlCity
    {
        public int mID;
        public int mProvinceID;
        public int mCountryID;
        public string mName;
        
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

        public int ProvinceID
        {
            get
            {
                return mProvinceID;
            }
            set
            {
                mProvinceID = value;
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

        public SdlCity() { }

    }

    [System.Serializable]
    public class SdlCities : System.Collections.CollectionBase
    {     

        public int Add(SdlCity value)
        {
            return (List.Add(value));
        }

        /// <summary>
        /// execute the query and load the cities
        /// </summary>
        private bool load(string SQLstr)
        {
            // Columns are read by position, so the SELECT must list CityID, Name, CountryID,
            // ProvinceID in that order. A NULL name becomes an empty string, and a NULL country or
            // province becomes 0. Any failure closes the connection, is logged through
            // SdlDB.WriteLog and is rethrown wrapped as "Error reading cities", so the method
            // either returns true or throws.
            SqlConnection cn = SdlDB.newConnection();
            try
            {
                SqlCommand cmd = new SqlCommand(SQLstr, cn);
                cn.Open();
                SqlDataReader reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    SdlCity cty = new SdlCity();
                    cty.ID = reader.GetInt32(0);
                    if (reader.IsDBNull(1))
                        cty.Name = "";
                    else
                        cty.Name = reader.GetString(1);
                    if (reader.IsDBNull(2))
                        cty.CountryID = 0;
                    else
                        cty.CountryID = reader.GetInt32(2);
                    if (reader.IsDBNull(3))
                        cty.ProvinceID = 0;
                    else
                        cty.ProvinceID = reader.GetInt32(3);
                    Add(cty);
                }
                reader.Close();
                // cmd.Connection is cn, so this closes the same connection the catch block would
                // close.
                cmd.Connection.Close();
            }
            catch (Exception ex)
            {
                cn.Close();
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                throw new Exception("Error reading cities", ex);
            }
            return true;
        }

        /// <summary>
        /// constructor, get all the cities from a country
        /// </summary>
        public SdlCities(SdlCountry cntry)
        {
            string SQL = "SELECT CityID,Name,CountryID,ProvinceID FROM SdlCities WHERE CountryID=" + cntry.ID + " ORDER BY Name";
            load(SQL);
        }
        
        /// <summary>
        /// constructor, get all the cities from a province
        /// </summary>
        public SdlCities(SdlDivision prov)
        {
            // Matches on the division's CountryID as well as its ID, so a city row must carry both
            // values to be loaded.
            string SQL = "SELECT CityID,Name,CountryID,ProvinceID FROM SdlCities WHERE CountryID=" + prov.CountryID + " AND ProvinceID=" + prov.ID + " ORDER BY Name";
            load(SQL);
        }

    }
}
