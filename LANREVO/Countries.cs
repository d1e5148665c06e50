/*
 * Holds the country list read from SlCountries and offers lookups on it. LoadCountries reads every
 * row ordered by Name, builds an SdlCountry per row and stores the array in the static mCountries
 * field. The Countries property loads that field on first use, and CountryGet searches it.
 * Building an SdlCountry with HasDivisions set immediately queries its divisions and cities, so a
 * full load also runs two extra queries per such country. The code lookups query the table
 * directly by ID or name, while GetCountryName turns a two- or three-letter code into a name using
 * an array held by the caller.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Text;

namespace LANREVO
{
    [System.Serializable]
    public class SdlCountry
    {
        private int mID;
        private string mName;
        private int mCode;
        /// <summary>
        /// Province display name taken from ProvinceDisplayName; LoadCountries leaves it null when
        /// the country has no divisions.
        /// </summary>
        private string mProvince;
        private bool mHasDivisions;

        private string mAlpha2Code;
        private string mAlpha3Code;

        /// <summary>
        /// Both stay null unless the country has divisions, so callers must check HasDivisions or
        /// test for null before using them.
        /// </summary>
        private SdlDivisions mDivisions;
        private SdlCities mCities;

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

        public bool HasDivisions
        {
            get
            {
                return mHasDivisions;
            }
            set
            {
                mHasDivisions = value;
            }
        }

        public SdlDivisions Divisions
        {
            get
            {
                return mDivisions;
            }
        }

        public SdlCities Cities
        {
            get
            {
                return mCities;
            }
        }

        public string ProvinceStateString
        {
            get
            {
                return mProvince;
            }
            set
            {
                mProvince = value;
            }
        }

        public string Alpha2Code
        {
            get
            {
                return mAlpha2Code;
            }
            set
            {
                mAlpha2Code = value;
            }
        }

        public string Alpha3Code
        {
            get
            {
                return mAlpha3Code;
            }
            set
            {
                mAlpha3Code = value;
            }
        }

        public int Code
        {
            get
            {
                return mCode;
            }
            set
            {
                mCode = value;
            }
        }

        public SdlCountry(int pID, string pName, int pCode, string pProvince, bool pHasDivisions, string pAlpha2Code, string pAlpha3Code)
        {
            mID = pID;
            mName = pName;
            mCode = pCode;
            mProvince = pProvince;
            mHasDivisions = pHasDivisions;
            mAlpha2Code = pAlpha2Code;
            mAlpha3Code = pAlpha3Code;
            // The fields are assigned first because SdlDivisions and SdlCities read ID,
            // HasDivisions and Name from this object while it is still being constructed.
            if (mHasDivisions)
            {
                mDivisions = new SdlDivisions(this);
                mCities = new SdlCities(this);
            }
        }
    }

    [System.Serializable]
    public class SdlCountries
    {
        /// <summary>
        /// Shared cache of the last loaded list. Because it is public and static, every caller sees
        /// the same array, and each LoadCountries call replaces it.
        /// </summary>
        public static SdlCountry[] mCountries;
        static public SdlCountry[] Countries
        {
            get
            {
                // Lazy load: only the first access, or an access after the field is set back to
                // null, hits the database.
                if (mCountries == null)
                {
                    LoadCountries();
                }
                return mCountries;
            }
        }

        static public SdlCountry CountryGet(int CountryID)
        {
            // Starts from the first country as the fallback, so an unknown ID returns Countries[0]
            // rather than null; this needs at least one loaded country. Since the list is ordered
            // by name, the fallback is the alphabetically first country.
            SdlCountry cnt = Countries[0];
            foreach (SdlCountry c in Countries)
            {
                if (c.ID == CountryID)
                {
                    cnt = c;
                    break;
                }
            }
            return cnt;
        }

        static public SdlCountry CountryGet(string CountryName)
        {
            // Uses the same fallback as the ID lookup; the name comparison is exact and
            // case-sensitive.
            SdlCountry cnt = Countries[0];
            foreach (SdlCountry c in Countries)
            {
                if (c.Name == CountryName)
                {
                    cnt = c;
                    break;
                }
            }
            return cnt;
        }

        static public string GetCountryAlpha2Code(int pCountryID, string pName = "")
        {
            string code = string.Empty;
            string SQL = string.Empty;

            try
            {
                // With neither a positive ID nor a name there is nothing to filter on, so an empty
                // string is returned without a query.
                if (pCountryID <= 0 && string.IsNullOrEmpty(pName))
                {
                    return string.Empty;
                }

                SQL = "SELECT Alpha2Code FROM SlCountries (NOLOCK) WHERE ";
                // A positive ID takes priority and the name is then ignored. Only the name path
                // uses a SQL parameter, which is added below under the same pCountryID <= 0 test.
                if (pCountryID > 0)
                {
                    SQL += "CountryID = " + pCountryID;
                }
                else
                {
                    SQL += "Name = @Name";
                }
                using (SqlConnection con = SdlDB.newConnection())
                {
                    con.Open();
                    using (SqlCommand cmd = new SqlCommand(SQL, con))
                    {
                        if (pCountryID <= 0)
                        {
                            cmd.Parameters.AddWithValue("@Name", pName);
                        }
                        using (SqlDataReader dr = cmd.ExecuteReader())
                        {
                            // Only the first row is read; when there is no row the result stays an
                            // empty string.
                            if (dr.Read())
                            {
                                code = dr.GetString(0);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                throw new Exception("Error in Countries read", ex);
            }
            return code;
        }
        static public string GetCountryAlpha3Code(int pCountryID)
        {
            string code = string.Empty;
            string SQL = string.Empty;

            try
            {
                // Unlike the Alpha2 lookup there is no guard here, so an ID of 0 or below still
                // runs the query; a missing row gives an empty string.
                SQL = "SELECT Alpha3Code FROM SlCountries (NOLOCK) WHERE CountryID = " + pCountryID;
                using (SqlConnection con = SdlDB.newConnection())
                {
                    con.Open();
                    using (SqlCommand cmd = new SqlCommand(SQL, con))
                    {
                        using (SqlDataReader dr = cmd.ExecuteReader())
                        {
                            if (dr.Read())
                            {
                                code = dr.GetString(0);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                throw new Exception("Error in Countries read", ex);
            }
            return code;
        }

        /// <summary>
        /// pCountries is passed by ref, so a list loaded here is handed back to the caller and
        /// reused on later calls instead of being reloaded. A code of any other length, an
        /// unmatched code, or an error (which is logged, not rethrown) returns pCode unchanged.
        /// </summary>
        static public string GetCountryName(string pCode, ref SdlCountry[] pCountries)
        {
            if (string.IsNullOrEmpty(pCode))
            {
                return string.Empty;
            }
            try
            {
                if (pCode.Length == 2)
                {
                    // These two codes are answered before the list is searched, so they give these
                    // names whatever the table holds. This comparison is case-sensitive, unlike
                    // the list search below.
                    if (pCode == "UM")
                    {
                        return "United States Minor Outlying Islands";
                    }
                    if (pCode == "SJ")
                    {
                        return "Svalbard and Jan Mayen";
                    }
                    if (pCountries == null || pCountries.Length == 0)
                    {
                        pCountries = SdlCountries.LoadCountries();
                    }
                    if (pCountries != null && pCountries.Length > 0)
                    {
                        for (int i = 0; i < pCountries.Length; i++)
                        {
                            // Two-letter codes are compared in upper case, so "us" and "US" both
                            // match an Alpha2Code of "US".
                            if (pCountries[i].Alpha2Code.ToUpper() == pCode.ToUpper())
                            {
                                return pCountries[i].Name;
                            }
                        }
                    }
                }
                else if (pCode.Length == 3)
                {
                    if (pCode == "UMI")
                    {
                        return "United States Minor Outlying Islands";
                    }
                    if (pCode == "SJM")
                    {
                        return "Svalbard and Jan Mayen";
                    }
                    if (pCountries == null || pCountries.Length == 0)
                    {
                        pCountries = SdlCountries.LoadCountries();
                    }
                    if (pCountries != null && pCountries.Length > 0)
                    {
                        for (int i = 0; i < pCountries.Length; i++)
                        {
                            // Three-letter codes are compared exactly, so a code that differs from
                            // the stored Alpha3Code only in case falls through and is returned as
                            // given.
                            if (pCountries[i].Alpha3Code == pCode)
                            {
                                return pCountries[i].Name;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
            }

            return pCode;
        }
        static public SdlCountry[] LoadCountries()
        {
            int id;
            string locname;
            int code;
            string prov;
            bool pd;
            string a2code;
            string a3code;
            StringBuilder SQL = new StringBuilder();
            SqlDataReader reader;

            SqlConnection cns = SdlDB.newConnection();
            
            List<SdlCountry> rtn = new List<SdlCountry>();

            try
            {
                SQL.Append("SELECT CountryID, Name, CountryCode, HasDivisions, ProvinceDisplayName,Alpha2Code,Alpha3Code");
                SQL.Append(" FROM SlCountries (NOLOCK)");
                SQL.Append(" ORDER BY Name");

                SqlCommand cmd = new SqlCommand(SQL.ToString(), cns);
                cns.Open();
                reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    // Columns are read by position in the order of the SELECT above; changing the
                    // column list means changing these indexes.
                    id = SdlDB.SQLGetId(reader, 0);
                    locname = reader.GetString(1);
                    // CountryCode is read as a 16-bit value, and NULL becomes 0.
                    code = reader.IsDBNull(2) ? 0 : reader.GetInt16(2);
                    pd = reader.GetBoolean(3);
                    // The display name is kept only when HasDivisions is true; otherwise it is
                    // null even if the column has a value.
                    prov = reader.IsDBNull(4) || !pd ? null : reader.GetString(4); ;
                    a2code = reader.IsDBNull(5) ? "" : reader.GetString(5);
                    a3code = reader.IsDBNull(6) ? "" : reader.GetString(6);
                    // For a country with HasDivisions set, this constructor call runs the
                    // divisions and cities queries before the next row is read.
                    rtn.Add(new SdlCountry(id, locname, code, prov, pd, a2code, a3code));
                }
                reader.Close();
                cns.Close();
            }
            catch (Exception ex)
            {
                cns.Close();
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                throw new Exception("Error in Countries read", ex);
            }
            // The static cache is replaced only after all rows have loaded; on an exception the
            // previous array stays in place.
            mCountries = rtn.ToArray();
            return mCountries;
        }
    }
}
