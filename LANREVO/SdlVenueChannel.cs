/*
 * Maps one venue-to-channel link between an SdVenueChannels row and an object, and adds static
 * helpers that update rates, delete links and find links by page ID. load resets the instance,
 * reads the row by column position, pulls the matching SxChannelRates rows into Rates, and looks
 * up the contract agreement. For a fixed set of five channel IDs with no row, load builds a link
 * instead. save replaces the row with a delete and an insert in one transaction and never writes
 * Rates. The static rate updaters each call load, change some fields and then call save, so stored
 * values they don't touch are kept.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using System.Web;
using System.Web.Services;
using Newtonsoft.Json;
using System.ComponentModel;
using System.Dynamic;
using System.Net.Mail;
using System.Resources;
namespace LANREVO
{
    /// <summary>
    /// Holds one venue-to-channel link, a row of SdVenueChannels, with up to four rate slots and
    /// four company slots. Channel-specific rates from SxChannelRates are kept in Rates. IDs use -1
    /// to mean "not set".
    /// </summary>
    [Serializable()]
    public class SdlVenueChannel
    {
        /// <summary>
        /// Together with mChannelID this pair is the key of the row. load filters on it, save
        /// deletes and reinserts by it, and loadChannelRateNames queries SxChannelRates with it.
        /// </summary>
        int mVenueID = -1;
        int mChannelID = -1;
        int mRateNameID = -1;
        int mCompanyRateNameID = -1;
        /// <summary>
        /// save refuses to write unless this is positive. When no row exists for one of the fixed
        /// channel IDs, load sets it to 2.
        /// </summary>
        int mIntegratorID = -1;
        /// <summary>
        /// Kept as float because load reads the column with GetFloat and save sends SqlDbType.Real.
        /// The field type and both of those calls must change together.
        /// </summary>
        float mCommissionPerc = 0f;
        /// <summary>
        /// Read through SdlDB.SQLGetDecimal at column 4 and written as SqlDbType.Decimal.
        /// CommMonthly below follows the same path at column 5.
        /// </summary>
        decimal mCommAmount = 0;
        decimal mCommMonthly = 0;
        float mDepositPerc = 0f;
        /// <summary>
        /// Default currency symbol. initNew restores it, and UpdateRateInfo overwrites it only when
        /// a non-empty symbol is passed.
        /// </summary>
        string mCurrencySymbol = "R";
        /// <summary>
        /// First of four rate slots. Slots 2 to 4 are the fields further down with the same names
        /// plus a digit.
        /// </summary>
        string mRateName = "";
        /// <summary>
        /// First of four company slots. The company name, price text and ID move through load and
        /// save as a separate set from the plain rate slot.
        /// </summary>
        string mCompanyRateName = "";
        string mIncludedPriceText = "";
        string mCompanyIncludedPriceText = "";
        /// <summary>
        /// save writes this to SdVenueChannels. GetFaceBookChannelIDVenueID searches that column to
        /// map a page back to a venue and channel.
        /// </summary>
        string mFacebookPageID = "";
        /// <summary>
        /// Filled by load from SxChannelRates. save does not write this list.
        /// </summary>
        List<VenueChannelRatesStruct> mRates = new List<VenueChannelRatesStruct>();

        /// <summary>
        /// Slot 2 maps to the columns RateName2, IncludedInPriceText2 and RateNameID2. Slots 3 and
        /// 4 repeat the same triple with their own digit.
        /// </summary>
        string mRateName2 = "";
        string mIncludedPriceText2 = "";
        int mRateNameID2 = -1;

        string mRateName3 = "";
        string mIncludedPriceText3 = "";
        int mRateNameID3 = -1;

        string mRateName4 = "";
        string mIncludedPriceText4 = "";
        int mRateNameID4 = -1;

        // COMPANY //
        string mCompanyRateName2 = "";
        /// <summary>
        /// Company slots 2 to 4 map to columns with the same names as these fields,
        /// CompanyIncludedPriceText included.
        /// </summary>
        string mCompanyIncludedPriceText2 = "";
        int mCompanyRateNameID2 = -1;

        string mCompanyRateName3 = "";
        string mCompanyIncludedPriceText3 = "";
        int mCompanyRateNameID3 = -1;

        string mCompanyRateName4 = "";
        string mCompanyIncludedPriceText4 = "";
        int mCompanyRateNameID4 = -1;

        bool mSpecialsApply = false;
        bool mSpecialsApply2 = false;
        bool mSpecialsApply3 = false;
        bool mSpecialsApply4 = false;
        /// <summary>
        /// load sets this only when a row was found. save does not write it to SdVenueChannels.
        /// </summary>
        public bool mAcceptedContract = false;

        int mMinimumStay = 0;
        int mMinimumStay2 = 0;
        int mMinimumStay3 = 0;
        int mMinimumStay4 = 0;

        bool mCloseOnArrival = false;
        bool mCloseOnArrival2 = false;
        bool mCloseOnArrival3 = false;
        bool mCloseOnArrival4 = false;
        bool mCloseOnDeparture = false;
        bool mCloseOnDeparture2 = false;
        bool mCloseOnDeparture3 = false;
        bool mCloseOnDeparture4 = false;
        // *** PROPERTIES *** //
        public bool AcceptedContract
        {
            // Reads and writes the same public field, so a change through either path is seen by
            // the other.
            get { return mAcceptedContract; }
            set { mAcceptedContract = value; }
        }
        public string FacebookPageID
        {
            // Stored as passed, with no trimming. An empty string is a value like any other when
            // saved.
            get { return mFacebookPageID; }
            set { mFacebookPageID = value; }
        }
        public int CompanyRateNameID
        {
            get
            {
                // Passed through SdlDB.SQLSetIdParm when saved, like every other ID.
                return mCompanyRateNameID;
            }
            set
            {
                mCompanyRateNameID = value;
            }
        }
        public int RateNameID
        {
            get
            {
                // UpdateRateInfo and UpdateRateInfoOwnWebsite overwrite this from their arguments
                // before saving.
                return mRateNameID;
            }
            set
            {
                mRateNameID = value;
            }
        }
        public int VenueID
        {
            get
            {
                // Setting this does not reload the row. The updaters set it after load so that
                // save writes under the pair that was asked for.
                return mVenueID;
            }
            set
            {
                mVenueID = value;
            }
        }
        public int ChannelID
        {
            get
            {
                // Part of the row key with VenueID. save deletes by the pair held at save time,
                // not by the pair that was loaded.
                return mChannelID;
            }
            set
            {
                mChannelID = value;
            }
        }
        public int IntegratorID
        {
            get
            {
                // save logs and returns false if this is not positive when it runs.
                return mIntegratorID;
            }
            set
            {
                mIntegratorID = value;
            }
        }
        public float CommissionPerc
        {
            get
            {
                // None of the update helpers change this, so it keeps the value load read from the
                // row.
                return mCommissionPerc;
            }
            set
            {
                mCommissionPerc = value;
            }
        }
        public decimal CommAmount
        {
            get
            {
                // Kept from the loaded row by every helper in this class, since none of them
                // assign it.
                return mCommAmount;
            }
            set
            {
                mCommAmount = value;
            }
        }
        public decimal CommMonthly
        {
            get
            {
                // Read at column 5 and written back unchanged by the helpers.
                return mCommMonthly;
            }
            set
            {
                mCommMonthly = value;
            }
        }
        public float DepositPerc
        {
            get
            {
                // A NULL column becomes 0 on load, the same value initNew sets.
                return mDepositPerc;
            }
            set
            {
                mDepositPerc = value;
            }
        }
        public string CurrencySymbol
        {
            get
            {
                // Not trimmed here. The helpers trim before setting it, and they set it only when
                // a non-empty symbol is given.
                return mCurrencySymbol;
            }
            set
            {
                mCurrencySymbol = value;
            }
        }
        public string RateName
        {
            get
            {
                // UpdateRateInfo stores its name argument here untrimmed. Only the rate
                // description record gets the trimmed name.
                return mRateName;
            }
            set
            {
                mRateName = value;
            }
        }
        public string CompanyRateName
        {
            get
            {
                return mCompanyRateName;
            }
            set
            {
                mCompanyRateName = value;
            }
        }
        public string IncludedPriceText
        {
            get
            {
                // load fills this from column 8, which comes before RateName in the SELECT.
                return mIncludedPriceText;
            }
            set
            {
                mIncludedPriceText = value;
            }
        }
        public string CompanyIncludedPriceText
        {
            get
            {
                return mCompanyIncludedPriceText;
            }
            set
            {
                mCompanyIncludedPriceText = value;
            }
        }
        public bool SpecialsApply
        {
            get
            {
                // Plain flag held on the object, with no checks in the setter.
                return mSpecialsApply;
            }
            set
            {
                mSpecialsApply = value;
            }
        }
        public bool SpecialsApply2
        {
            get
            {
                return mSpecialsApply2;
            }
            set
            {
                mSpecialsApply2 = value;
            }
        }
        public bool SpecialsApply3
        {
            get
            {
                return mSpecialsApply3;
            }
            set
            {
                mSpecialsApply3 = value;
            }
        }
        public bool SpecialsApply4
        {
            get
            {
                return mSpecialsApply4;
            }
            set
            {
                mSpecialsApply4 = value;
            }
        }
        public string RateName2
        {
            get
            {
                // Copied from pOwnWebsiteChannel by UpdateRateInfoOwnWebsite, which is the only
                // helper here that changes slots 2 to 4.
                return mRateName2;
            }
            set
            {
                mRateName2 = value;
            }
        }
        public string IncludedPriceText2
        {
            get
            {
                // Saved under the IncludedInPriceText2 column name.
                return mIncludedPriceText2;
            }
            set
            {
                mIncludedPriceText2 = value;
            }
        }
        public int RateNameID2
        {
            get
            {
                // If this is greater than 0, UpdateRateInfoOwnWebsite writes a slot 2 description
                // record even when the name and description are empty.
                return mRateNameID2;
            }
            set
            {
                mRateNameID2 = value;
            }
        }
        public string RateName3
        {
            get
            {
                // Slot 3 follows the slot 2 rules, reading columns 18 to 20 in load.
                return mRateName3;
            }
            set
            {
                mRateName3 = value;
            }
        }
        public string IncludedPriceText3
        {
            get
            {
                return mIncludedPriceText3;
            }
            set
            {
                mIncludedPriceText3 = value;
            }
        }
        public int RateNameID3
        {
            get
            {
                return mRateNameID3;
            }
            set
            {
                mRateNameID3 = value;
            }
        }
        public string RateName4
        {
            get
            {
                // Slot 4 reads columns 21 to 23 in load.
                return mRateName4;
            }
            set
            {
                mRateName4 = value;
            }
        }
        public string IncludedPriceText4
        {
            get
            {
                return mIncludedPriceText4;
            }
            set
            {
                mIncludedPriceText4 = value;
            }
        }
        public int RateNameID4
        {
            get
            {
                return mRateNameID4;
            }
            set
            {
                mRateNameID4 = value;
            }
        }

        // COMPANY //
        public string CompanyRateName2
        {
            get
            {
                // Company slot 2 reads columns 24 to 26 in load.
                return mCompanyRateName2;
            }
            set
            {
                mCompanyRateName2 = value;
            }
        }
        public string CompanyIncludedPriceText2
        {
            get
            {
                return mCompanyIncludedPriceText2;
            }
            set
            {
                mCompanyIncludedPriceText2 = value;
            }
        }
        public int CompanyRateNameID2
        {
            get
            {
                return mCompanyRateNameID2;
            }
            set
            {
                mCompanyRateNameID2 = value;
            }
        }
        public string CompanyRateName3
        {
            get
            {
                // Company slot 3 reads columns 27 to 29 in load.
                return mCompanyRateName3;
            }
            set
            {
                mCompanyRateName3 = value;
            }
        }
        public string CompanyIncludedPriceText3
        {
            get
            {
                return mCompanyIncludedPriceText3;
            }
            set
            {
                mCompanyIncludedPriceText3 = value;
            }
        }
        public int CompanyRateNameID3
        {
            get
            {
                return mCompanyRateNameID3;
            }
            set
            {
                mCompanyRateNameID3 = value;
            }
        }
        public string CompanyRateName4
        {
            get
            {
                // Company slot 4 reads columns 30 to 32, the last columns of the SELECT.
                return mCompanyRateName4;
            }
            set
            {
                mCompanyRateName4 = value;
            }
        }
        public string CompanyIncludedPriceText4
        {
            get
            {
                return mCompanyIncludedPriceText4;
            }
            set
            {
                mCompanyIncludedPriceText4 = value;
            }
        }
        public int CompanyRateNameID4
        {
            get
            {
                return mCompanyRateNameID4;
            }
            set
            {
                mCompanyRateNameID4 = value;
            }
        }
        /// <summary>
        /// The setter stores the caller's list reference as it is.
        /// </summary>
        public List<VenueChannelRatesStruct> Rates
        {
            get
            {
                // Returns the live list, so changes a caller makes to it show on this instance
                // until the next load replaces it.
                return mRates;
            }
            set
            {
                mRates = value;
            }
        }

        public int MinimumStay
        {
            get
            {
                // Plain value held on the object, with no range check in the setter.
                return mMinimumStay;
            }
            set
            {
                mMinimumStay = value;
            }
        }
        public int MinimumStay2
        {
            get
            {
                return mMinimumStay2;
            }
            set
            {
                mMinimumStay2 = value;
            }
        }
        public int MinimumStay3
        {
            get
            {
                return mMinimumStay3;
            }
            set
            {
                mMinimumStay3 = value;
            }
        }
        public int MinimumStay4
        {
            get
            {
                return mMinimumStay4;
            }
            set
            {
                mMinimumStay4 = value;
            }
        }
        public bool CloseOnArrival
        {
            get
            {
                // Plain flag held on the object, with no checks in the setter.
                return mCloseOnArrival;
            }
            set
            {
                mCloseOnArrival = value;
            }
        }
        public bool CloseOnArrival2
        {
            get
            {
                return mCloseOnArrival2;
            }
            set
            {
                mCloseOnArrival2 = value;
            }
        }
        public bool CloseOnArrival3
        {
            get
            {
                return mCloseOnArrival3;
            }
            set
            {
                mCloseOnArrival3 = value;
            }
        }
        public bool CloseOnArrival4
        {
            get
            {
                return mCloseOnArrival4;
            }
            set
            {
                mCloseOnArrival4 = value;
            }
        }
        public bool CloseOnDeparture
        {
            get
            {
                return mCloseOnDeparture;
            }
            set
            {
                mCloseOnDeparture = value;
            }
        }
        public bool CloseOnDeparture2
        {
            get
            {
                return mCloseOnDeparture2;
            }
            set
            {
                mCloseOnDeparture2 = value;
            }
        }
        public bool CloseOnDeparture3
        {
            get
            {
                return mCloseOnDeparture3;
            }
            set
            {
                mCloseOnDeparture3 = value;
            }
        }
        public bool CloseOnDeparture4
        {
            get
            {
                return mCloseOnDeparture4;
            }
            set
            {
                mCloseOnDeparture4 = value;
            }
        }

        // *** METHODS *** //

        /// <summary>
        /// Initializes a new instance of this object
        /// </summary>
        private void initNew()
        {
            // Resets every loaded field, so a failed or partial load never leaves values from an
            // earlier record on this instance.
            mVenueID = -1;
            mChannelID = -1;
            mRateNameID = -1;
            mCompanyRateNameID = -1;
            mIntegratorID = -1;
            mCommissionPerc = 0f;
            mCommAmount = 0;
            mCommMonthly = 0;
            mDepositPerc = 0f;
            // Restores the default rather than clearing the symbol. If a row is found, load
            // replaces it with whatever is stored.
            mCurrencySymbol = "R";
            mRateName = "";
            mCompanyRateName = "";
            mIncludedPriceText = "";
            mCompanyIncludedPriceText = "";
            mFacebookPageID = "";

            mRateName2 = "";
            mIncludedPriceText2 = "";
            mRateNameID2 = -1;

            mRateName3 = "";
            mIncludedPriceText3 = "";
            mRateNameID3 = -1;

            mRateName4 = "";
            mIncludedPriceText4 = "";
            mRateNameID4 = -1;

            mCompanyRateName2 = "";
            mCompanyIncludedPriceText2 = "";
            mCompanyRateNameID2 = -1;

            mCompanyRateName3 = "";
            mCompanyIncludedPriceText3 = "";
            mCompanyRateNameID3 = -1;

            mCompanyRateName4 = "";
            mCompanyIncludedPriceText4 = "";
            mCompanyRateNameID4 = -1;

            // Cleared here so that a link which is not found, including one load builds itself,
            // reports false.
            mAcceptedContract = false;

            // A new list replaces the old one, so lists handed out earlier through Rates are no
            // longer tied to this instance.
            mRates = new List<VenueChannelRatesStruct>();
        }

        /// <summary>
        /// Load a SdlChannel record
        /// </summary>
        /// <param name="pChannelID"></param>
        /// <param name="pVenueID"></param>
        public bool load
        (
            int pChannelID,
            int pVenueID
        )
        {
            // Reset happens before the ID check, so a false return still leaves the instance at
            // its defaults.
            initNew();

            // Non-positive IDs return false without opening a connection.
            if (pChannelID <= 0 || pVenueID <= 0)
                return false;

            bool found = false;

            SqlDataReader reader;

            // Created before the try and closed by hand on both the normal path and the catch
            // path, rather than by a using block.
            SqlConnection conn = SdlDB.newConnection();

            try
            {

                // The reader below reads columns by position (0 to 32). Adding, removing or
                // reordering a column here means renumbering every SQLGetX call. Slots 2 to 4 use
                // the column names IncludedInPriceText2..4, unlike the properties.
                string cmd = "SELECT VenueID,ChannelID,IntegratorID,CommissionPerc,CommAmount,CommMonthly," +
                    "DepositPerc,CurrencySymbol,IncludedPriceText,RateName,RateNameID,CompanyRateName,CompanyRateNameID,CompanyIncludedPriceText,FacebookPageID," +
                    "RateName2 ,IncludedInPriceText2 ,RateNameID2 ,RateName3 ,IncludedInPriceText3 ,RateNameID3 ,RateName4 ,IncludedInPriceText4,RateNameID4," +
                    "CompanyRateName2,CompanyIncludedPriceText2,CompanyRateNameID2,CompanyRateName3,CompanyIncludedPriceText3,CompanyRateNameID3,CompanyRateName4,CompanyIncludedPriceText4,CompanyRateNameID4" +
                      " FROM SdVenueChannels (NOLOCK) WHERE VenueID = " + pVenueID + " AND ChannelID = " + pChannelID + "";

                // The connection is opened inside the try, so a failure to open is logged and
                // wrapped like any other load error.
                conn.Open();

                SqlCommand comm = new SqlCommand(cmd, conn);

                // The IDs are ints concatenated into the command text.
                reader = comm.ExecuteReader();

                // If more than one row matches, the last row read wins.
                while (reader.Read())
                {
                    // Set on the first row read. Later rows overwrite the fields but cannot change
                    // the result.
                    found = true;

                    // Column indexes follow the SELECT order: 0 is VenueID, 1 is ChannelID and 2
                    // is IntegratorID.
                    mVenueID = SdlDB.SQLGetId(reader, 0);
                    mChannelID = SdlDB.SQLGetId(reader, 1);
                    mIntegratorID = SdlDB.SQLGetId(reader, 2);
                    // CommissionPerc and DepositPerc are read with GetFloat, so the columns must
                    // be SQL real (the same type save writes). A float(53) column would throw
                    // here.
                    mCommissionPerc = reader.IsDBNull(3) ? 0 : reader.GetFloat(3);

                    // Columns 4 and 5 are CommAmount and CommMonthly, both read as decimal.
                    mCommAmount = SdlDB.SQLGetDecimal(reader, 4);
                    mCommMonthly = SdlDB.SQLGetDecimal(reader, 5);

                    // A NULL deposit becomes 0, the same value initNew sets.
                    mDepositPerc = reader.IsDBNull(6) ? 0 : reader.GetFloat(6);
                    // Overwrites the default symbol with the stored value whenever a row is read.
                    mCurrencySymbol = SdlDB.SQLGetString(reader, 7);
                    // The SELECT lists IncludedPriceText before RateName, so index 8 is the price
                    // text and index 9 the name, the reverse of the field order.
                    mIncludedPriceText = SdlDB.SQLGetString(reader, 8);
                    mRateName = SdlDB.SQLGetString(reader, 9);
                    mRateNameID = SdlDB.SQLGetId(reader, 10);
                    // Indexes 11 to 13 are the company name, ID and price text. The ID sits
                    // between the name and the text here, unlike the plain rate slot.
                    mCompanyRateName = SdlDB.SQLGetString(reader, 11);
                    mCompanyRateNameID = SdlDB.SQLGetId(reader, 12);
                    mCompanyIncludedPriceText = SdlDB.SQLGetString(reader, 13);
                    // Index 14 is the page ID used by GetFaceBookChannelIDVenueID.
                    mFacebookPageID = SdlDB.SQLGetString(reader, 14);

                    // Rate slot n starts at index 15 + 3 × (n − 2) in the order name, text, ID. So
                    // slot 2 starts at 15, slot 3 at 18 and slot 4 at 21.
                    mRateName2 = SdlDB.SQLGetString(reader, 15);
                    mIncludedPriceText2 = SdlDB.SQLGetString(reader, 16);
                    mRateNameID2 = SdlDB.SQLGetId(reader, 17);

                    mRateName3 = SdlDB.SQLGetString(reader, 18);
                    mIncludedPriceText3 = SdlDB.SQLGetString(reader, 19);
                    mRateNameID3 = SdlDB.SQLGetId(reader, 20);

                    mRateName4 = SdlDB.SQLGetString(reader, 21);
                    mIncludedPriceText4 = SdlDB.SQLGetString(reader, 22);
                    mRateNameID4 = SdlDB.SQLGetId(reader, 23);

                    // COMPANY //
                    mCompanyRateName2 = SdlDB.SQLGetString(reader, 24);
                    // Company slot n starts at 24 + 3 × (n − 2) in the order name, text, ID. So
                    // slot 2 starts at 24, slot 3 at 27 and slot 4 at 30, ending at index 32.
                    mCompanyIncludedPriceText2 = SdlDB.SQLGetString(reader, 25);
                    mCompanyRateNameID2 = SdlDB.SQLGetId(reader, 26);

                    mCompanyRateName3 = SdlDB.SQLGetString(reader, 27);
                    mCompanyIncludedPriceText3 = SdlDB.SQLGetString(reader, 28);
                    mCompanyRateNameID3 = SdlDB.SQLGetId(reader, 29);

                    mCompanyRateName4 = SdlDB.SQLGetString(reader, 30);
                    mCompanyIncludedPriceText4 = SdlDB.SQLGetString(reader, 31);
                    mCompanyRateNameID4 = SdlDB.SQLGetId(reader, 32);
                }

                // Both are closed before loadChannelRateNames runs, because that method opens its
                // own connection.
                reader.Close();
                conn.Close();

                // Uses the IDs from the row just read, not the arguments. When nothing was found
                // they are still -1, so the rate list comes back empty. This also runs before the
                // fallback below, so a synthesized link never gets rates.
                mRates = loadChannelRateNames();

                if (found)
                {
                    // Contract agreement is only looked up for a link that exists in the table.
                    // Otherwise it stays false.
                    mAcceptedContract = ChannelContracts.GetContractAgreement(mVenueID, mChannelID);
                }

                // IF NOT FOUND, CHECK IF IT COULD BE OWN WEBSITE //
                if (!found)
                {
                    // For this fixed list of channel IDs, a missing row still counts as found. A
                    // link is built from the arguments with IntegratorID 2, so a later save()
                    // passes its IntegratorID check and inserts the row.
                    if (pChannelID == 84 || pChannelID == 52 || pChannelID == 157 ||
                        pChannelID == 12 || pChannelID == 293)
                    {
                        found = true;
                        // The IDs come from the arguments because no row supplied them. Every
                        // other field keeps its initNew default.
                        mVenueID = pVenueID;
                        mChannelID = pChannelID;
                        mIntegratorID = 2;
                    }
                }
            }
            catch (Exception ex)
            {
                // The reader is not closed on this path. Closing the connection ends it.
                conn.Close();
                // mVenueID holds whatever was read before the failure, or -1 if no row had been
                // read yet.
                SdlDB.WriteLog(ex, mVenueID, SdlDB.LogType.System);
                // The original exception is kept as the InnerException of the one thrown.
                throw new Exception("Error loading SdVenueChannels: \n", ex);
            }

            // True for a row that was read or for a link built for a fixed-list channel. False
            // when there is no row for any other channel.
            return found;
        }

        /// <summary>
        /// Returns the channel-specific rate rows for the current VenueID/ChannelID. If either ID
        /// is not positive, it returns an empty list without querying.
        /// </summary>
        private List<VenueChannelRatesStruct> loadChannelRateNames()
        {
            // Created before the try so that the early return hands back an empty list, not null.
            List<VenueChannelRatesStruct> rates = new List<VenueChannelRatesStruct>();
            try
            {
                if (mVenueID <= 0 || mChannelID <= 0)
                {
                    return rates;
                }

                // The instance IDs are ints concatenated into the command text.
                string cmd = "SELECT VenueID,ChannelID,RateName,RateNameID" +
                      " FROM SxChannelRates (NOLOCK) WHERE VenueID = " + mVenueID + " AND ChannelID = " + mChannelID + "";

                // Uses its own connection in using blocks, so the connection, command and reader
                // are disposed even when a read throws.
                using (SqlConnection conn = SdlDB.newConnection())
                {
                    conn.Open();
                    using (SqlCommand cm = new SqlCommand(cmd, conn))
                    {
                        using (SqlDataReader reader = cm.ExecuteReader())
                        {
                            // Rows are added in the order the database returns them. No ORDER BY
                            // is applied.
                            while (reader.Read())
                            {
                                // Field positions 0 to 3 follow the SELECT column order.
                                VenueChannelRatesStruct rate = new VenueChannelRatesStruct()
                                {
                                    VenueID = SdlDB.SQLGetId(reader, 0),
                                    ChannelID = SdlDB.SQLGetId(reader, 1),
                                    RateName = SdlDB.SQLGetString(reader, 2),
                                    RateNameID = SdlDB.SQLGetId(reader, 3),
                                };
                                rates.Add(rate);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs under mVenueID and then wraps the error, so load's own catch receives it,
                // logs again and wraps it a second time.
                SdlDB.WriteLog(ex, mVenueID, SdlDB.LogType.System);
                throw new Exception("Error loading VenueChannels Rates : \n", ex);
            }
            return rates;
        }

        /// <summary>
        /// Saves a SdlChannel record
        /// </summary>
        public bool save()
        {
            try
            {
                // All three IDs must be positive. A failure is logged and returns false rather
                // than throwing.
                if (mVenueID <= 0 || mChannelID <= 0 || mIntegratorID <= 0)
                {
                    // The message includes all three values, so the failing one can be found in
                    // the log.
                    SdlDB.WriteLog("VenueID, ChannelID OR IntegratorID invalid. | VenueID: " + mVenueID + " | ChannelID: " + mChannelID + " | IntegratorID: " + mIntegratorID, mVenueID, SdlDB.LogType.System, false);
                    return false;
                }

                using (SqlConnection conn = SdlDB.newConnection())
                {
                    // Opened inside the try, so a connection failure is logged and rethrown
                    // through the catch below.
                    conn.Open();
                    // Both commands below are given this transaction. SqlClient requires every
                    // command on a connection with a pending local transaction to be enlisted in
                    // it.
                    SqlTransaction tran = conn.BeginTransaction();

                    // A save replaces the whole row: delete, then insert. Both run in one
                    // transaction, so if the insert throws, the delete is rolled back.
                    using (SqlCommand delete = new SqlCommand("DELETE FROM SdVenueChannels WHERE VenueID = " + mVenueID + " AND ChannelID = " + mChannelID, conn, tran))
                    {
                        // Clears every row for the pair, so a pair that had several rows ends with
                        // only the one inserted below.
                        delete.ExecuteNonQuery();
                    }
                    // The column list and VALUES list must stay in the same order. Slots 2 to 4
                    // use the IncludedInPriceText2..4 column names.
                    using (SqlCommand comm = new SqlCommand("INSERT INTO SdVenueChannels (VenueID,ChannelID,IntegratorID,CommissionPerc,CommAmount,CommMonthly,DepositPerc,CurrencySymbol,IncludedPriceText,RateName,RateNameID,CompanyRateName,CompanyRateNameID,CompanyIncludedPriceText,FacebookPageID," +
                                                                                "RateName2 ,IncludedInPriceText2 ,RateNameID2 ,RateName3 ,IncludedInPriceText3 ,RateNameID3 ,RateName4 ,IncludedInPriceText4 ,RateNameID4 ,CompanyRateName2  ,CompanyIncludedPriceText2  ,CompanyRateNameID2  ,CompanyRateName3  ,CompanyIncludedPriceText3  ,CompanyRateNameID3  ,CompanyRateName4  ,CompanyIncludedPriceText4  ,CompanyRateNameID4   " +
                                                                                ") " +
                                                                                "VALUES (@VenueID,@ChannelID,@IntegratorID,@CommissionPerc,@CommAmount,@CommMonthly,@DepositPerc,@CurrencySymbol,@IncludedPriceText,@RateName,@RateNameID,@CompanyRateName,@CompanyRateNameID,@CompanyIncludedPriceText,@FacebookPageID," +
            "@RateName2,@IncludedInPriceText2,@RateNameID2,@RateName3,@IncludedInPriceText3,@RateNameID3,@RateName4,@IncludedInPriceText4,@RateNameID4,@CompanyRateName2,@CompanyIncludedPriceText2,@CompanyRateNameID2,@CompanyRateName3,@CompanyIncludedPriceText3,@CompanyRateNameID3,@CompanyRateName4,@CompanyIncludedPriceText4,@CompanyRateNameID4)", conn, tran))
                    {
                        // Every ID goes through SQLSetIdParm, including the -1 values of empty
                        // slots.
                        comm.Parameters.Add("@VenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mVenueID);
                        comm.Parameters.Add("@ChannelID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mChannelID);
                        comm.Parameters.Add("@IntegratorID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mIntegratorID);
                        // Sent as SqlDbType.Real to match the GetFloat read in load.
                        comm.Parameters.Add("@CommissionPerc", SqlDbType.Real).Value = mCommissionPerc;
                        comm.Parameters.Add("@CommAmount", SqlDbType.Decimal).Value = mCommAmount;
                        comm.Parameters.Add("@CommMonthly", SqlDbType.Decimal).Value = mCommMonthly;
                        comm.Parameters.Add("@DepositPerc", SqlDbType.Real).Value = mDepositPerc;
                        // setStringPar is called with true for every string column in this insert.
                        comm.Parameters.Add("@CurrencySymbol", SqlDbType.VarChar).Value = SdlDB.setStringPar(mCurrencySymbol, true);
                        comm.Parameters.Add("@IncludedPriceText", SqlDbType.VarChar).Value = SdlDB.setStringPar(mIncludedPriceText, true);
                        comm.Parameters.Add("@RateName", SqlDbType.VarChar).Value = SdlDB.setStringPar(mRateName, true);
                        comm.Parameters.Add("@RateNameID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mRateNameID);
                        comm.Parameters.Add("@CompanyRateName", SqlDbType.VarChar).Value = SdlDB.setStringPar(mCompanyRateName, true);
                        comm.Parameters.Add("@CompanyRateNameID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mCompanyRateNameID);
                        comm.Parameters.Add("@CompanyIncludedPriceText", SqlDbType.VarChar).Value = SdlDB.setStringPar(mCompanyIncludedPriceText, true);
                        comm.Parameters.Add("@FacebookPageID", SqlDbType.VarChar).Value = SdlDB.setStringPar(mFacebookPageID, true);

                        comm.Parameters.Add("@RateName2", SqlDbType.VarChar).Value = SdlDB.setStringPar(mRateName2, true);
                        // The parameter name follows the IncludedInPriceText2 column, while the
                        // value comes from mIncludedPriceText2. Slots 3 and 4 pair up the same
                        // way.
                        comm.Parameters.Add("@IncludedInPriceText2", SqlDbType.VarChar).Value = SdlDB.setStringPar(mIncludedPriceText2, true);
                        comm.Parameters.Add("@RateNameID2", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mRateNameID2);

                        comm.Parameters.Add("@RateName3", SqlDbType.VarChar).Value = SdlDB.setStringPar(mRateName3, true);
                        comm.Parameters.Add("@IncludedInPriceText3", SqlDbType.VarChar).Value = SdlDB.setStringPar(mIncludedPriceText3, true);
                        comm.Parameters.Add("@RateNameID3", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mRateNameID3);

                        comm.Parameters.Add("@RateName4", SqlDbType.VarChar).Value = SdlDB.setStringPar(mRateName4, true);
                        comm.Parameters.Add("@IncludedInPriceText4", SqlDbType.VarChar).Value = SdlDB.setStringPar(mIncludedPriceText4, true);
                        comm.Parameters.Add("@RateNameID4", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mRateNameID4);

                        // COMPANY //

                        comm.Parameters.Add("@CompanyRateName2", SqlDbType.VarChar).Value = SdlDB.setStringPar(mCompanyRateName2, true);
                        comm.Parameters.Add("@CompanyIncludedPriceText2", SqlDbType.VarChar).Value = SdlDB.setStringPar(mCompanyIncludedPriceText2, true);
                        comm.Parameters.Add("@CompanyRateNameID2", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mCompanyRateNameID2);

                        comm.Parameters.Add("@CompanyRateName3", SqlDbType.VarChar).Value = SdlDB.setStringPar(mCompanyRateName3, true);
                        comm.Parameters.Add("@CompanyIncludedPriceText3", SqlDbType.VarChar).Value = SdlDB.setStringPar(mCompanyIncludedPriceText3, true);
                        comm.Parameters.Add("@CompanyRateNameID3", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mCompanyRateNameID3);

                        comm.Parameters.Add("@CompanyRateName4", SqlDbType.VarChar).Value = SdlDB.setStringPar(mCompanyRateName4, true);
                        comm.Parameters.Add("@CompanyIncludedPriceText4", SqlDbType.VarChar).Value = SdlDB.setStringPar(mCompanyIncludedPriceText4, true);
                        comm.Parameters.Add("@CompanyRateNameID4", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mCompanyRateNameID4);

                        // If this throws, Commit is never reached. The using block then disposes
                        // the connection with the transaction still open, and that rolls back the
                        // delete.
                        comm.ExecuteNonQuery();
                        // Commit runs only after the insert succeeds, so the delete and the insert
                        // become visible together.
                        tran.Commit();
                    }
                }
            }
            catch (Exception ex)
            {
                // This path logs through APIWriteLog, with the venue ID as the first argument.
                SdlDB.APIWriteLog(mVenueID, ex, SdlDB.LogType.System);
                // The channel ID in the message shows which link failed to save.
                throw new Exception("Error saving SdlChannel ID " + mChannelID.ToString(), ex);
            }
            return true;
        }
        /// <summary>
        /// Delete a record
        /// </summary>
        /// <param name="pChannelID"></param>
        /// <param name="pVenueID"></param>
        public static bool Delete(int pChannelID, int pVenueID)
        {
            // Non-positive IDs return false without touching the database.
            if (pChannelID <= 0 || pVenueID <= 0 )
                return false;

            try
            {
                // The IDs are ints concatenated into the delete text.
                string delQuery = "DELETE FROM SdVenueChannels WHERE VenueID = " + pVenueID + " AND ChannelID = " + pChannelID + "";

                using (SqlConnection conn = SdlDB.newConnection())
                {
                    conn.Open();
                    using (SqlCommand comm = new SqlCommand(delQuery, conn))
                    {
                        // Returns true whether or not a row existed. Only an actual removal writes
                        // a log entry.
                        int rowCnt = comm.ExecuteNonQuery();

                        if (rowCnt > 0)
                        {
                            // The exception object is only a log record. It is not thrown.
                            SdlDB.APIWriteLog( pVenueID, new Exception("Venue unauthorised for Channel with ID " + pChannelID), SdlDB.LogType.System);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // Logged under the venue argument before wrapping, so callers get an exception
                // rather than false for database errors.
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Error deleting Channel \n", ex);
            }

            return true;
        }

        //CHANNEL MANAGEMENT RATEUPDATE
        public static bool UpdateRateInfo(int pChannelID, int pVenueID, string pPriceText, string pRateName, int pRateNameID, string pCompanyPriceText, string pCompanyRateName, int pCompanyRateNameID, string pRateDesc = "", bool pIsPackage = false, string pCurrencySymbol = "")
        {
            // The two try blocks are independent. A failure writing the description is logged, and
            // the link update still runs.
            try
            {
                // The description record is written only when a description is given. A rate name
                // and ID on their own do not trigger it.
                if (!string.IsNullOrEmpty(pRateDesc))
                {
                    // Built with fixed flags: month rate, not internet, active, changed and not
                    // conference-only. Only the package flag comes from the caller. Trim throws on
                    // a null name or description, and the catch below logs it.
                    BrameviaRateName rateDesc = new BrameviaRateName()
                    {
                        RateNameID = pRateNameID,
                        Name = pRateName.Trim(),
                        Description = pRateDesc.Trim(),
                        IsMonthRate = true,
                        IsInternet = false,
                        IsPackage = pIsPackage,
                        HasChanged = true,
                        IsActive = true,
                        VenueID = pVenueID,
                        ChannelID = pChannelID,
                        ConfOnlyRate = false
                    };
                    // The result is ignored. Only an exception is logged.
                    rateDesc.save();
                }
            }
            catch (Exception erx)
            {
                SdlDB.WriteLog("Error Uploading BrameviaRateName Info for ChannelID: " + pChannelID + " | RateNameID: " + pRateNameID + " | Error: " + erx, pVenueID, SdlDB.LogType.System, false);
            }

            try
            {
                // A new instance on each call, so nothing from earlier calls carries over.
                SdlVenueChannel chanLink = new SdlVenueChannel();
                // load resets the instance, so the fields set below land on top of the stored row.
                // Commission, deposit and slots 2 to 4 keep their stored values.
                if (chanLink.load(pChannelID, pVenueID))
                {
                    // An empty or null symbol keeps the stored currency.
                    if (!string.IsNullOrEmpty(pCurrencySymbol))
                        chanLink.CurrencySymbol = pCurrencySymbol.Trim();
                    // These are stored as passed, without trimming, unlike the currency symbol and
                    // the description record's name.
                    chanLink.RateName = pRateName;
                    chanLink.RateNameID = pRateNameID;
                    chanLink.CompanyRateName = pCompanyRateName;
                    chanLink.CompanyRateNameID = pCompanyRateNameID;
                    chanLink.IncludedPriceText = pPriceText;
                    chanLink.CompanyIncludedPriceText = pCompanyPriceText;
                    // Sets the same pair load used, so save deletes and reinserts the row that was
                    // read.
                    chanLink.VenueID = pVenueID;
                    chanLink.ChannelID = pChannelID;

                    // Returns save's result. A false from save's ID check comes back as false, and
                    // a thrown error is logged below and also ends as false.
                    return chanLink.save();
                }
            }
            catch (Exception erx)
            {
                // Errors from load or save are only logged, so a database failure and a missing
                // link look the same to the caller.
                SdlDB.WriteLog("Error Uploading SdlVenueChannel Info for ChannelID: " + pChannelID + " | RateNameID: " + pRateNameID + " | Error: " + erx, pVenueID, SdlDB.LogType.System, false);
            }
            // Reached when load finds nothing, for example with non-positive IDs or a channel that
            // has no row and is not in the fixed list, or after a logged exception.
            return false;
        }

        /// <summary>
        /// Three steps run in order, and each must succeed before the next: save the rate
        /// description, re-save the link (optionally with a new currency), then add an
        /// SxChannelRates row. An empty pRateDesc skips the first step and so returns false at
        /// once. Failures in the steps return false, and exceptions are rethrown.
        /// </summary>
        public static bool UpdateChannelManagementRateInfo(int pChannelID, int pVenueID, string pRateName, int pRateNameID, string pRateDesc = "", bool pIsPackage = false, string pCurrencySymbol = "")
        {
            // Used only for the final insert. load and save open their own connections.
            using (SqlConnection conn = SdlDB.newConnection())
            {
                bool rslt = false;
                try
                {
                    if (!string.IsNullOrEmpty(pRateDesc))
                    {
                        BrameviaRateName rateDesc = new BrameviaRateName()
                        {
                            RateNameID = pRateNameID,
                            Name = pRateName.Trim(),
                            Description = pRateDesc.Trim(),
                            IsMonthRate = true,
                            IsInternet = false,
                            IsPackage = pIsPackage,
                            HasChanged = true,
                            IsActive = true,
                            VenueID = pVenueID,
                            ChannelID = pChannelID,
                            ConfOnlyRate = false
                        };
                        // Unlike UpdateRateInfo, the result of the description save decides
                        // whether the later steps run.
                        rslt = rateDesc.save();
                    }

                    if (!rslt)
                        return false;

                    // Re-saving the link rewrites the row (delete then insert) with only the
                    // currency possibly changed.
                    rslt = false;
                    // load resets this new instance, so save writes the stored row back with at
                    // most the currency symbol changed.
                    SdlVenueChannel chanLink = new SdlVenueChannel();
                    if (chanLink.load(pChannelID, pVenueID))
                    {
                        if (!string.IsNullOrEmpty(pCurrencySymbol))
                            chanLink.CurrencySymbol = pCurrencySymbol.Trim();
                        // A false from load or from save ends the method before anything is
                        // inserted into SxChannelRates.
                        rslt = chanLink.save();
                    }

                    if (!rslt)
                        return false;

                    rslt = false;
                    if (pChannelID <= 0 || pVenueID <= 0)
                    {
                        return false;
                    }

                    // Always inserts. Calling this twice for the same rate does not check for an
                    // existing row, so RemoveChannelManagementRates is the way to clear rates for
                    // the pair.
                    string cmd = "INSERT INTO SxChannelRates (VenueID,ChannelID,RateName,RateNameID " +
                        ") " +
                        "VALUES (@VenueID,@ChannelID,@RateName,@RateNameID)";

                    conn.Open();

                    // Not enlisted in any transaction, so the description and link saved in the
                    // earlier steps stay saved if this insert fails.
                    SqlCommand comm = new SqlCommand(cmd, conn);
                    comm.Parameters.Add("@VenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pVenueID);
                    comm.Parameters.Add("@ChannelID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pChannelID);
                    // The rate name is not trimmed here, although the description record got a
                    // trimmed copy.
                    comm.Parameters.Add("@RateName", SqlDbType.VarChar).Value = SdlDB.setStringPar(pRateName, true);
                    comm.Parameters.Add("@RateNameID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pRateNameID);

                    comm.ExecuteNonQuery();

                    // Closed by hand. The using block disposes the connection again on the way
                    // out.
                    conn.Close();

                }
                catch (Exception ex)
                {
                    conn.Close();
                    // Exceptions from the description save, from load or from save also land here,
                    // so all three steps are logged and wrapped the same way.
                    SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                    throw new Exception("Error saving SxChannelRates, ID : " + pChannelID.ToString(), ex);
                }
            }
            // Reached only after the insert, since every earlier failure returns false or throws.
            return true;
        }
        /// <summary>
        /// Saves up to four rate descriptions, then copies all four rate and company slots from
        /// pOwnWebsiteChannel onto the stored link. Every exception is swallowed without logging,
        /// and the result is false.
        /// </summary>
        public static bool UpdateRateInfoOwnWebsite(SdlVenueChannel pOwnWebsiteChannel, int pChannelID, int pVenueID, string pRateDesc, string pRateDesc2, string pRateDesc3, string pRateDesc4,
                                                        bool pIsPackage, bool pIsPackage2, bool pIsPackage3, bool pIsPackage4)
        {
            try
            {
                // All four slot descriptions are written only when the first description is
                // non-empty. Inside this block the first slot's condition is therefore always
                // true.
                if (!string.IsNullOrEmpty(pRateDesc))
                {
                    if (pOwnWebsiteChannel.RateNameID > 0 || !string.IsNullOrEmpty(pRateDesc) || !string.IsNullOrEmpty(pOwnWebsiteChannel.RateName))
                    {
                        // Uses slot 1 of pOwnWebsiteChannel with the first description and package
                        // flag.
                        BrameviaRateName rateDesc = new BrameviaRateName()
                        {
                            RateNameID = pOwnWebsiteChannel.RateNameID,
                            Name = pOwnWebsiteChannel.RateName.Trim(),
                            Description = pRateDesc.Trim(),
                            IsMonthRate = true,
                            IsInternet = false,
                            IsPackage = pIsPackage,
                            HasChanged = true,
                            IsActive = true,
                            VenueID = pVenueID,
                            ChannelID = pChannelID,
                            ConfOnlyRate = false
                        };
                        // No save result is checked. The method's result depends only on the link
                        // save below.
                        rateDesc.save();
                    }

                    // Each slot is written when it has an ID, a description or a name. Trim on a
                    // null description or name throws, which skips the remaining slots.
                    if (pOwnWebsiteChannel.RateNameID2 > 0 || !string.IsNullOrEmpty(pRateDesc2) || !string.IsNullOrEmpty(pOwnWebsiteChannel.RateName2))
                    {
                        BrameviaRateName rateDesc = new BrameviaRateName()
                        {
                            RateNameID = pOwnWebsiteChannel.RateNameID2,
                            Name = pOwnWebsiteChannel.RateName2.Trim(),
                            Description = pRateDesc2.Trim(),
                            IsMonthRate = true,
                            IsInternet = false,
                            IsPackage = pIsPackage2,
                            HasChanged = true,
                            IsActive = true,
                            VenueID = pVenueID,
                            ChannelID = pChannelID,
                            ConfOnlyRate = false
                        };
                        // An exception here jumps straight to the empty catch, so slots 3 and 4
                        // are not written.
                        rateDesc.save();

                    }

                    if (pOwnWebsiteChannel.RateNameID3 > 0 || !string.IsNullOrEmpty(pRateDesc3) || !string.IsNullOrEmpty(pOwnWebsiteChannel.RateName3))
                    {
                        BrameviaRateName rateDesc = new BrameviaRateName()
                        {
                            RateNameID = pOwnWebsiteChannel.RateNameID3,
                            Name = pOwnWebsiteChannel.RateName3.Trim(),
                            Description = pRateDesc3.Trim(),
                            IsMonthRate = true,
                            IsInternet = false,
                            IsPackage = pIsPackage3,
                            HasChanged = true,
                            IsActive = true,
                            VenueID = pVenueID,
                            ChannelID = pChannelID,
                            ConfOnlyRate = false
                        };
                        rateDesc.save();
                    }

                    // Example: RateNameID4 of -1 with an empty description and name skips slot 4.
                    // RateNameID4 of 7 with both empty still saves a record with an empty name and
                    // description.
                    if (pOwnWebsiteChannel.RateNameID4 > 0 || !string.IsNullOrEmpty(pRateDesc4) || !string.IsNullOrEmpty(pOwnWebsiteChannel.RateName4))
                    {
                        BrameviaRateName rateDesc = new BrameviaRateName()
                        {
                            RateNameID = pOwnWebsiteChannel.RateNameID4,
                            Name = pOwnWebsiteChannel.RateName4.Trim(),
                            Description = pRateDesc4.Trim(),
                            IsMonthRate = true,
                            IsInternet = false,
                            IsPackage = pIsPackage4,
                            HasChanged = true,
                            IsActive = true,
                            VenueID = pVenueID,
                            ChannelID = pChannelID,
                            ConfOnlyRate = false
                        };
                        rateDesc.save();
                    }
                }
            }
            catch { }

            // Runs even when the description block failed, because the first catch swallows every
            // exception.
            try
            {
                // A new instance each call, so only the stored row and pOwnWebsiteChannel decide
                // the saved values.
                SdlVenueChannel chanLink = new SdlVenueChannel();
                // Only an existing link, or a fixed-list channel that load synthesizes, is
                // updated. Commission and deposit keep their stored values.
                if (chanLink.load(pChannelID, pVenueID))
                {
                    // Trimmed before it is stored. An empty symbol on pOwnWebsiteChannel keeps the
                    // stored one.
                    if (!string.IsNullOrEmpty(pOwnWebsiteChannel.CurrencySymbol))
                        chanLink.CurrencySymbol = pOwnWebsiteChannel.CurrencySymbol.Trim();
                    // Values are copied as they are, so empty strings or -1 IDs on
                    // pOwnWebsiteChannel overwrite what is stored in every slot.
                    chanLink.RateName = pOwnWebsiteChannel.RateName;
                    chanLink.RateNameID = pOwnWebsiteChannel.RateNameID;
                    chanLink.CompanyRateName = pOwnWebsiteChannel.CompanyRateName;
                    chanLink.CompanyRateNameID = pOwnWebsiteChannel.CompanyRateNameID;
                    chanLink.IncludedPriceText = pOwnWebsiteChannel.IncludedPriceText;
                    chanLink.CompanyIncludedPriceText = pOwnWebsiteChannel.CompanyIncludedPriceText;

                    chanLink.RateName2 = pOwnWebsiteChannel.RateName2;
                    chanLink.RateNameID2 = pOwnWebsiteChannel.RateNameID2;
                    chanLink.CompanyRateName2 = pOwnWebsiteChannel.CompanyRateName2;
                    chanLink.CompanyRateNameID2 = pOwnWebsiteChannel.CompanyRateNameID2;
                    chanLink.IncludedPriceText2 = pOwnWebsiteChannel.IncludedPriceText2;
                    chanLink.CompanyIncludedPriceText2 = pOwnWebsiteChannel.CompanyIncludedPriceText2;

                    chanLink.RateName3 = pOwnWebsiteChannel.RateName3;
                    chanLink.RateNameID3 = pOwnWebsiteChannel.RateNameID3;
                    chanLink.CompanyRateName3 = pOwnWebsiteChannel.CompanyRateName3;
                    chanLink.CompanyRateNameID3 = pOwnWebsiteChannel.CompanyRateNameID3;
                    chanLink.IncludedPriceText3 = pOwnWebsiteChannel.IncludedPriceText3;
                    chanLink.CompanyIncludedPriceText3 = pOwnWebsiteChannel.CompanyIncludedPriceText3;

                    chanLink.RateName4 = pOwnWebsiteChannel.RateName4;
                    chanLink.RateNameID4 = pOwnWebsiteChannel.RateNameID4;
                    chanLink.CompanyRateName4 = pOwnWebsiteChannel.CompanyRateName4;
                    chanLink.CompanyRateNameID4 = pOwnWebsiteChannel.CompanyRateNameID4;
                    chanLink.IncludedPriceText4 = pOwnWebsiteChannel.IncludedPriceText4;
                    chanLink.CompanyIncludedPriceText4 = pOwnWebsiteChannel.CompanyIncludedPriceText4;

                    // Sets the pair from the arguments, not from pOwnWebsiteChannel, so its own
                    // VenueID and ChannelID are ignored.
                    chanLink.VenueID = pVenueID;
                    chanLink.ChannelID = pChannelID;

                    // Returns save's result. A false from save's ID check or a swallowed exception
                    // both end as false.
                    return chanLink.save();
                }

            }
            catch { }
            return false;
        }

        /// <summary>
        /// Looks up the page ID in venue links first. If none match, it checks the channel table,
        /// which gives only a channel, so pVenueID stays -1. Both outputs stay -1 when nothing
        /// matches. A null page ID is searched as an empty string. Only the first matching row is
        /// used.
        /// </summary>
        public static void GetFaceBookChannelIDVenueID(string pFaceBookPageID, out int pChannelID, out int pVenueID)
        {
            // Set before anything else so that both outputs hold -1 on every normal return where
            // no row matched.
            pChannelID = -1;
            pVenueID = -1;
            SqlDataReader reader;

            // Created before the try and closed by hand in both paths.
            SqlConnection conn = SdlDB.newConnection();
            try
            {
                conn.Open();
                // No ORDER BY is applied, so when several links share a page ID the database
                // decides which row comes first.
                SqlCommand comm = new SqlCommand("SELECT ChannelID, VenueID FROM SdVenueChannels (NOLOCK) WHERE FacebookPageID=@FacebookPageID", conn);
                // Parameterised, so the page ID is sent as data and is not concatenated into the
                // SQL.
                comm.Parameters.Add("@FacebookPageID", SqlDbType.VarChar).Value = pFaceBookPageID ?? "";
                reader = comm.ExecuteReader();

                if (reader.Read())
                {
                    // When a link matches, both outputs come from that row and the channel table
                    // is not consulted.
                    pChannelID = SdlDB.SQLGetId(reader, 0);
                    pVenueID = SdlDB.SQLGetId(reader, 1);
                }
                else// ChannelID CHECK;
                {
                    // The first reader must be closed before a second command runs on the same
                    // connection.
                    reader.Close();
                    // SdChannels is read without NOLOCK, unlike the first query.
                    SqlCommand comm2 = new SqlCommand("SELECT ChannelID FROM SdChannels WHERE FacebookPageID=@FacebookPageID", conn);
                    comm2.Parameters.Add("@FacebookPageID", SqlDbType.VarChar).Value = pFaceBookPageID ?? "";
                    reader = comm2.ExecuteReader();
                    if (reader.Read())
                    {
                        // Only the channel is filled, so a caller can tell a channel-only match by
                        // pVenueID still being -1.
                        pChannelID = SdlDB.SQLGetId(reader, 0);
                    }
                }
                // Closes whichever reader is current: the first one on a link match, or the second
                // one after the fallback.
                reader.Close();
                conn.Close();
            }
            catch (Exception ex)
            {
                conn.Close();
                // pVenueID may already hold a venue if the failure came after the first row was
                // read. Otherwise it is -1.
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("SdlRoom : Error in Channel table, could not load Channel name...", ex);
            }
        }

        /// <summary>
        /// Deletes every SxChannelRates row for the venue/channel pair. It returns true even when
        /// no rows existed, and the IDs are not checked for range.
        /// </summary>
        public static bool RemoveChannelManagementRates(int pChannelID, int pVenueID)
        {
            using (SqlConnection conn = SdlDB.newConnection())
            {
                try
                {
                    conn.Open();

                    // The IDs are ints concatenated into the delete text. Non-positive values
                    // simply match no rows.
                    SqlCommand comm = new SqlCommand("DELETE FROM SxChannelRates WHERE VenueID = " + pVenueID + " AND ChannelID = " + pChannelID, conn);

                    // ExecuteReader sends the DELETE when it is called. The returned reader is not
                    // kept, and the connection close below ends it.
                    comm.ExecuteReader();

                    conn.Close();
                    // True on any run without an exception, whatever the number of rows removed.
                    return true;
                }
                catch (Exception ex)
                {
                    conn.Close();
                    // Logs under the venue argument and wraps the error, so database failures
                    // reach the caller as exceptions, never as false.
                    SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                    throw new Exception("SxChannelRates : Error in SxChannelRates table, could not Remove Rates...", ex);
                }
            }
        }
    }
}
