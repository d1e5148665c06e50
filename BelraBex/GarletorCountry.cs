/*
 * Loads reference data for countries, their divisions and their cities from an OLE DB database
 * through GarletorDB. GarletorCountries reads every SlCountries row once into a static array that
 * all instances share, and the static CountryGet overloads search that array. Each GarletorCountry
 * builds its divisions and cities lists only when first asked for them, and each GarletorDivision
 * does the same for its own cities. Every list runs its own query on a fresh connection, and any
 * read error is wrapped in a new Exception whose inner exception is the original.
 */
using System;
using System.Collections;
using System.Data.OleDb;
using JalvaVel;

namespace BelraBex
{
	/// <summary>
	/// Get list of countries
	/// </summary>
	public class GarletorCountry
	{
		/// <summary>
		/// Prov should be null when HasDivs is false. The loader in GarletorCountries does this.
		/// </summary>
		public GarletorCountry(int ID,string Name, int Code,string Prov,bool HasDivs)
		{
			mID=ID;
			mName=Name;
			mCode=Code;
			mProv=Prov;
			mHasDivs=HasDivs;
		}

#region Props
		//Simple props
		private int mID;
		//
		public int ID{get{return mID;}set{mID=value;}}
		//
		private string mName;
		//
		public string Name{get{return mName;}set{mName=value;}}
		//
		private bool mHasDivs;
		//
		public bool HasDivisions{get{return mHasDivs;}set{mHasDivs=value;}}
		//List objects

		private GarletorDivisions mDivisions = null;
		//
		public GarletorDivisions divisions
		{
			get
			{ 
				// The first access runs a database query through the GarletorDivisions
				// constructor. Later accesses return that same list, so rows added to the database
				// afterwards are not seen through this object.
				if (mDivisions==null)
				{
					mDivisions = new GarletorDivisions(this); 
				}
				return mDivisions;
			}
		}

		private GarletorCities mCities = null;
		//
		public GarletorCities cities
		{
			get
			{ 
				// Built from every city row with this country's ID, whatever its division; later
				// calls reuse the first result.
				if (mCities==null)
				{
					mCities = new GarletorCities(this);
				}
				return mCities;
			}
		}
		//
		private string mProv;
		//
		public string ProvStateStr{get{return mProv;}set{mProv=value;}}
		//
		private int mCode;
		//
		public int Code{get{return mCode;}set{mCode=value;}}
#endregion

	}





	/// <summary>
	/// Get list of countries
	/// </summary>
	public class GarletorCountries
	{

        /// <summary>
        /// Returns the static array, so every instance sees the same countries; it is null until
        /// some constructor has loaded at least one row.
        /// </summary>
        public GarletorCountry[] Countries
        {
            get { return mCountries; }
        }

		// Constructor
		public GarletorCountries()
		{
			int x;
			Int32 count =0;
			int ID;
			string Name;
			int Code;
			string Prov;
			bool HasDivs;
			string queryStr;
			OleDbCommand cmd;
			OleDbDataReader rdr;

			//DBaccess items
			OleDbConnection cn = GarletorDB.newConnection();

            //Load countries only once
            if (mCountries != null)
                return;

			// When the database is inactive, or when the row count below is zero, mCountries stays
			// null, so the next construction tries the load again.
			if (!GarletorDB.Active) return;
			//
			try
			{
				//If no countries, return
				count =GarletorDB.countRows("SlCountries","");
				// The array is sized from a separate count taken before the SELECT runs, not from
				// the rows the reader returns.
				if (count>0)
				{
					//Allocate a single dimension ARRAY
					mCountries = new GarletorCountry[count];
	
					//Do stuff to list countries here.
					//Open Connection
					queryStr="SELECT CountryID,Name,CountryCode,HasDivisions,ProvinceDisplayName " +
						"FROM SlCountries ORDER BY Name";
					cmd = new OleDbCommand(queryStr, cn);
					cn.Open();
					//Execute command and init reader and cycle thru until done.
					rdr = cmd.ExecuteReader();
					x=0;
					while (rdr.Read())
					{
						// Extra rows beyond the count are dropped; if fewer rows come back, the
						// trailing slots stay null.
						if (x>=count) break;
						ID=GarletorDB.SQLGetId(rdr,0);
						Name=rdr.GetString(1);
						// A null CountryCode becomes 0; the column is read as a 16-bit integer.
						if (rdr.IsDBNull(2))
							Code=0;
						else
							Code=rdr.GetInt16(2);
						
						HasDivs = rdr.GetBoolean(3);
						// HasDivisions is read with no null check. A country without divisions
						// always gets a null Prov, even when ProvinceDisplayName has a value.
						if (rdr.IsDBNull(4) || HasDivs == false)
							Prov = null;
						else
							Prov = rdr.GetString(4);
						//Init class with defaults.
						mCountries[x] = new GarletorCountry(ID,Name,Code,Prov,HasDivs);

						x++;
					}
					rdr.Close();
					//Close connection
					cn.Close();
				}
				//
			}
			catch (Exception ex)
			{
				// Closes the connection and rethrows with the original error as the inner
				// exception; a partly filled mCountries array is left in place.
				cn.Close();
				throw new Exception("Error in Countries read",ex);
			}
			//

		}

        /// <summary>
        /// A static cache that the constructor fills and both CountryGet overloads read; they need
        /// it non-null and non-empty before they are called.
        /// </summary>
        public static GarletorCountry[] mCountries = null;
        // Return a country
        public static GarletorCountry CountryGet(int cID)
        {
            // Falls back to the first country when no ID matches. With IDs {5, 9} and cID 7, the
            // country with ID 5 is returned.
            GarletorCountry retVal = mCountries[0];
            foreach (GarletorCountry cnt in mCountries)
            {
                if (cnt.ID == cID)
                {
                    retVal = cnt;
                    break;
                }
            }
            return retVal;
        }

        // Return a country
        public static GarletorCountry CountryGet(string cName)
        {
            GarletorCountry retVal = mCountries[0];
            foreach (GarletorCountry cnt in mCountries)
            {
                // Uses case-sensitive string equality; with no match it returns mCountries[0],
                // like the ID overload.
                if (cnt.Name == cName)
                {
                    retVal = cnt;
                    break;
                }
            }
            return retVal;
        }
	}

    /// <summary>
    /// The division Class
    /// </summary>
    public class GarletorDivision
    {
        #region Attributes

        //*************** TABLE FIELDS ***************
        //ID
        private int mID;
        //Country ID
        private int mCountryID;
        //Name
        private string mName;
        #endregion

        /// <summary>
        /// Built on first access from the cities whose CountryID and ProvinceID equal this
        /// division's CountryID and ID.
        /// </summary>
        private GarletorCities mCities = null;
        //
        public GarletorCities cities
        {
            get
            {
                if (mCities == null)
                    mCities = new GarletorCities(this);
                return mCities;
            }
        }

        #region Accessors
        //
        public int ID { get { return mID; } set { mID = value; } }
        //
        public string Name { get { return mName; } set { mName = value; } }
        //
        public int CountryID { get { return mCountryID; } set { mCountryID = value; } }
        #endregion

    }

    /// <summary>
    /// The divisions Arraylist for a country
    /// </summary>
    public class GarletorDivisions : System.Collections.CollectionBase
    {

        private GarletorCountry mCountry;

        public int Add(GarletorDivision value)
        {
            return (List.Add(value));
        }

        public GarletorCountry country { get { return mCountry; } }

        public GarletorDivision this[int index]
        {
            get { return (GarletorDivision)List[index]; }
            set { List[index] = value; }
        }

        /// <summary>
        /// Loads the country's provinces ordered by name. The list stays empty when the database is
        /// inactive or the country has no divisions.
        /// </summary>
        public GarletorDivisions(GarletorCountry cntry)
        {
            string queryStr;
            OleDbCommand cmd;
            OleDbDataReader rdr;

            //DBaccess items
            OleDbConnection cn = GarletorDB.newConnection();
            mCountry = cntry;

            if (!GarletorDB.Active)
                return;
            if (!mCountry.HasDivisions)
                return;

            try
            {
                //Open Connection
                queryStr = "SELECT ProvinceID,Name,CountryID " +
                    "FROM GarletorProvinces WHERE CountryID=" + mCountry.ID + " ORDER BY Name";
                cmd = new OleDbCommand(queryStr, cn);
                cn.Open();

                // Execute command and init reader and cycle thru until done.
                rdr = cmd.ExecuteReader();
                while (rdr.Read())
                {
                    GarletorDivision spvc = new GarletorDivision();
                    spvc.ID = GarletorDB.SQLGetId(rdr, 0);
                    // A null province name becomes an empty string; the ID and CountryID go
                    // through GarletorDB.SQLGetId.
                    if (rdr.IsDBNull(1))
                        spvc.Name = "";
                    else
                        spvc.Name = rdr.GetString(1);
                    spvc.CountryID = GarletorDB.SQLGetId(rdr, 2);
                    Add(spvc);
                }
                rdr.Close();
                //Close connection
                cmd.Connection.Close();
            }
            catch (Exception ex)
            {
                cn.Close();
                throw new Exception("Error loading divisions for Country " + mCountry.Name, ex);
            }
            //
        }

    }



    /// <summary>
    /// The city class
    /// </summary>
    public class GarletorCity
    {

        public GarletorCity() { }

        #region Attributes

        /// <summary>
        /// Public fields that the properties below wrap, so callers can set the values either way.
        /// </summary>
        public int mID;
        public int mProvinceID;
        public int mCountryID;
        public string mName;


        #endregion

        #region Accessors
        //
        public int ID { get { return mID; } set { mID = value; } }
        //
        public string Name { get { return mName; } set { mName = value; } }
        //
        public int ProvinceID { get { return mProvinceID; } set { mProvinceID = value; } }
        //
        public int CountryID { get { return mCountryID; } set { mCountryID = value; } }

       #endregion

    }

    /// <summary>
    /// The cities Arraylist for a country
    /// </summary>
    public class GarletorCities : System.Collections.CollectionBase
    {

        public int Add(GarletorCity value)
        {
            return (List.Add(value));
        }



        //Load cities for the given query
        private bool load(string SQLstr)
        {
            // Runs the given SELECT and adds one city per row. It returns true or throws; it never
            // returns false.
            OleDbCommand cmd;
            OleDbDataReader rdr;

            OleDbConnection cn = GarletorDB.newConnection();

            try
            {
                cmd = new OleDbCommand(SQLstr, cn);

                //Open Connection
                cn.Open();

                //Execute command and init reader and cycle thru until done.
                rdr = cmd.ExecuteReader();
                while (rdr.Read())
                {
                   GarletorCity spvc = new GarletorCity();
                   // The ID is read directly as a 32-bit integer rather than through SQLGetId.
                   // Null CountryID and ProvinceID values become 0.
                   spvc.ID = rdr.GetInt32(0);
                   if (rdr.IsDBNull(1))
                       spvc.Name =  "";
                   else
                       spvc.Name = rdr.GetString(1);
                   if (rdr.IsDBNull(2))
                       spvc.CountryID =  0;
                   else
                        spvc.CountryID = rdr.GetInt32(2);
                   if (rdr.IsDBNull(3))
                        spvc.ProvinceID= 0;
                   else
                       spvc.ProvinceID = rdr.GetInt32(3);
                   //
                   Add(spvc);
	
                }
                rdr.Close();
                //Close connection
                cmd.Connection.Close();
            }
            catch (Exception ex)
            {
                cn.Close();
                throw new Exception("Error reading cities",ex);
            }
            //
            return true;
        }


        /// <summary>
        /// All cities of the country, across all its divisions, ordered by name. Unlike the
        /// divisions list, this does not check GarletorDB.Active first.
        /// </summary>
        public GarletorCities(GarletorCountry cntry)
        {
            //
            string queryStr;
            queryStr = "SELECT CityID,Name,CountryID,ProvinceID "+
                "FROM GarletorCities WHERE CountryID=" + cntry.ID + " ORDER BY Name";
            load(queryStr);
        }

        /// <summary>
        /// Narrows by both the country and the province so that only this division's cities are
        /// loaded.
        /// </summary>
        public GarletorCities(GarletorDivision prov)
        {
            string queryStr;
            queryStr = "SELECT CityID,Name,CountryID,ProvinceID "+
                "FROM GarletorCities WHERE CountryID=" + prov.CountryID + " AND ProvinceID=" + prov.ID + " ORDER BY Name";
            load(queryStr);
        }
    }

}
