/*
 * Stores, loads and evaluates per-venue rate rules (room closures, closed on arrival or departure,
 * minimum and maximum stay, advance limits) kept in the SdRateRules table, and sends reservation
 * reports for the BookingCom channel. Static queries build a WHERE clause and pass it to load.
 * Edits go through an instance's SaveRateRule and save, which insert when RateRuleID is not
 * positive and update otherwise. After rules are sent out, setWebUpdated marks them and
 * DeactivateOldRules switches off or trims overlapping rules with the opposite value.
 * bundleRateRules splits a date range into segments and folds the rules covering each segment into
 * one BundleMessage, which PassesRateRules then checks against a requested stay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SqlClient;

using System.IO;
using System.Net;

using System.Data;

using Newtonsoft.Json;



namespace LANREVO
{
    /// <summary>
    /// A RateRule instance is the editable form of one rule, with Value held as an object and Type
    /// as the enum, and it is what save writes. The nested Rule struct is the row form that load
    /// returns and that most static methods pass around; ConvertRule turns a row into an instance.
    /// </summary>
    [Serializable]
    public class RateRule
    {
        /// <summary>
        /// Values stored in RuleValue for on/off rule types: a Closed rule with 1 shuts the room
        /// and one with 0 opens it; CreateOpenRule uses Open.
        /// </summary>
        public enum ClosedRule : int
        {
            closed = 1,
            Open = 0
        }

        public enum BookingComReportType
        {
            CCInvalid = 1,
            StayChanged = 2,
            NoShow = 3,
        }

        /// <summary>
        /// Credentials and endpoint returned by GetIntegratorCodes; any field a channel case does
        /// not set stays null.
        /// </summary>
        public struct IntegratorCodes
        {
            public string UserName;
            public string Password;
            public string URL;
        }

        /// <summary>
        /// Row form of a SdRateRules record as read by load. Because it is a struct, an element
        /// taken from a list is a copy, so a changed copy has to be written back into the list, as
        /// bundleClosedRateRules does.
        /// </summary>
        [Serializable]
        public struct Rule
        {
            public int RateRuleID;
            public int ProductTypeID;
            public int VenueID;
            public int ChannelID;
            /// <summary>
            /// For Closed, ClosedOnArrival and ClosedOnDeparture this is a 0/1 flag; for the stay
            /// types it is a number of nights.
            /// </summary>
            public int RuleValue;
            public DateTime FromDate;
            public DateTime ToDate;
            /// <summary>
            /// Integer value of SdlDB.RateRuleType.
            /// </summary>
            public int RuleType;
            /// <summary>
            /// Set to true by setWebUpdated; save writes it back to false.
            /// </summary>
            public bool Updated;
            public int PublicRateID;
            public int CompanyRateID;
            /// <summary>
            /// bundleClosedRateRules uses this to decide which of two clashing rules is newer; save
            /// stamps it with the current time on every insert and every update.
            /// </summary>
            public DateTime DateCreated;
            public string OffsetType;
            public bool IsActive;
            /// <summary>
            /// load does not select this column, so rules it returns keep the default value here.
            /// </summary>
            public DateTime DateUpdated;
        }


        public int VenueID { get; set; }

        public int ChannelID { get; set; }

        /// <summary>
        /// save stores this as its integer value; ToString turns it into display text.
        /// </summary>
        public SdlDB.RateRuleType Type { get; set; }

        public DateTime FromDate { get; set; }

        public DateTime ToDate { get; set; }

        public int ProductTypeID { get; set; }

        /// <summary>
        /// save passes this through Convert.ToInt32, so it must hold something convertible to an
        /// int (a bool gives 0 or 1); SaveRateRule refuses null.
        /// </summary>
        public Object Value { get; set; }

        public int PublicRateID { get; set; }

        public int CompanyRateID { get; set; }

        /// <summary>
        /// Zero or negative makes save insert a new row; a positive value updates the row with that
        /// ID.
        /// </summary>
        public int RateRuleID { get; set; }

        public string OffsetType { get; set; }

        /// <summary>
        /// Only honoured on update; an insert is always stored as active.
        /// </summary>
        public bool IsActive { get; set; }

        /// <summary>
        /// save ignores this and always writes false.
        /// </summary>
        public bool Updated { get; set; }

        public DateTime DateUpdated { get; set; }

        /// <summary>
        /// Triggers an availability resync. When both product type and channel are positive, one
        /// UpdateAvail call is made for the product returned by SdlRoom.getProductID. Otherwise the
        /// venue's rooms (for the channel, which may be -1) are loaded, and UpdateAvail runs once
        /// per distinct product type, using the ProductID of the first room seen with that type. A
        /// null room list does nothing.
        /// </summary>
        public static void ResetAvail(int pVenueID, DateTime pStartDate, DateTime pEndDate, SdlReservation.SyncType pSyncType, int pProductTypeID = -1, int pChannelID = -1)
        {
            if (pProductTypeID > 0 && pChannelID > 0)
            {
                SdlReservation.UpdateAvail(pStartDate, pEndDate, SdlRoom.getProductID(pProductTypeID, pVenueID, pChannelID), pVenueID, pSyncType);
                return;
            }
            SdlRoom[] r = SdlRoom.LoadAll(pVenueID, pChannelID, true);
            // Holds the product type IDs already resynced; ArrayList.Contains compares boxed ints
            // by value, so repeated types are caught.
            ArrayList ProdTypeIDs = new ArrayList();
            if (r == null)
            {
                return;
            }

            foreach (SdlRoom er in r)
            {
                if (!ProdTypeIDs.Contains(er.ProductTypeID))
            {
                    SdlReservation.UpdateAvail(pStartDate, pEndDate, er.ProductID, pVenueID, pSyncType);
                    ProdTypeIDs.Add(er.ProductTypeID);
                }
            }
        }

        /// <summary>
        /// Builds an unsaved Closed rule with value Open and RateRuleID 0 over the given range.
        /// getRateRuleClosed returns it when no stored rule matches, so its callers always get at
        /// least one entry.
        /// </summary>
        public static Rule CreateOpenRule(int pVenueID, DateTime pStartDate, DateTime pEndDate, int pProductTypeID, int pChannelID)
        {
            return new Rule { ChannelID = pChannelID, VenueID = pVenueID, ProductTypeID = pProductTypeID, RuleType = (int)SdlDB.RateRuleType.Closed, RuleValue = (int)ClosedRule.Open, FromDate = pStartDate, ToDate = pEndDate };
        }

        /// <summary>
        /// Checks whether a venue is set up for a channel. For the five channels in the first
        /// switch, the venue's codes are loaded into pVenueCodes; any other channel leaves the
        /// caller's value in place. SiteMinder, NBridge and Agoda then pass without a credential
        /// check. Every other channel passes only if both UserName and Password are non-empty, so
        /// Expedia with a blank password returns false.
        /// </summary>
        private static bool ConfigValid(SdlDB.ChannelID Integrator, ref SdlVenues.VenueCodes pVenueCodes, int pVenueID)
        {
            switch (Integrator)
            {
                case SdlDB.ChannelID.BookingCom:
                    pVenueCodes = SdlVenues.getVenueCodes(pVenueID, SdlReservation.SyncType.BookingCom);
                    break;
                case SdlDB.ChannelID.Expedia:
                    pVenueCodes = SdlVenues.getVenueCodes(pVenueID, SdlReservation.SyncType.Expedia);
                    break;
                case SdlDB.ChannelID.eRes:
                    pVenueCodes = SdlVenues.getVenueCodes(pVenueID, SdlReservation.SyncType.eRes);
                    break;
                case SdlDB.ChannelID.Agoda:
                    pVenueCodes = SdlVenues.getVenueCodes(pVenueID, SdlReservation.SyncType.Agoda);
                    break;
                case SdlDB.ChannelID.SiteMinder:
                    pVenueCodes = SdlVenues.getVenueCodes(pVenueID, SdlReservation.SyncType.SiteMinder);
                    break;
                default:
                    break;
            }
            switch (Integrator)
            {
                case SdlDB.ChannelID.SiteMinder:
                case SdlDB.ChannelID.NBridge:
                case SdlDB.ChannelID.Agoda:
                    return true;
                default:
                    break;
            }
            if (!String.IsNullOrEmpty(pVenueCodes.UserName)
                && !String.IsNullOrEmpty(pVenueCodes.Password))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Produces the rule type text followed by both dates in "d MMMM yyyy" form (day without a
        /// leading zero, month name in the current culture). An unknown type leaves the text empty,
        /// so the result then starts with " from".
        /// </summary>
        public override string ToString()
        {
            return GetRuleTypeText(Type) + " from " + FromDate.ToString("d MMMM yyyy") + " to " + ToDate.ToString("d MMMM yyyy") + ".";
        }


        /// <summary>
        /// Maps a rule type to display text; any type not listed gives an empty string.
        /// </summary>
        private string GetRuleTypeText(SdlDB.RateRuleType Type)
        {

            string GetRuleTypeText = "";

            switch (Type)
            {
                case SdlDB.RateRuleType.Closed:
                    GetRuleTypeText = "Close Room";
                    break;
                case SdlDB.RateRuleType.MinimumStay:
                    GetRuleTypeText = "Minimum Length of Stay";
                    break;
                case SdlDB.RateRuleType.MaximumStay:
                    GetRuleTypeText = "Maximum Length of Stay";
                    break;
                case SdlDB.RateRuleType.ClosedOnArrival:
                    GetRuleTypeText = "Closed on Arrival";
                    break;
                case SdlDB.RateRuleType.ClosedOnDeparture:
                    GetRuleTypeText = "Closed on Departure";
                    break;
                case SdlDB.RateRuleType.MinAdvance:
                    GetRuleTypeText = "Minimum Advance";
                    break;
                case SdlDB.RateRuleType.MaxAdvance:
                    GetRuleTypeText = "Maximum Advance";
                    break;
                default:
                    break;
            }
            return GetRuleTypeText;
        }

        /// <summary>
        /// Returns fixed credentials for a channel. Only SiteMinder looks at pvenueID: it picks a
        /// separate credential pair for one specific venue ID and keeps the same URL for both.
        /// BookingCom gets no URL, HostelWorld gets an empty user name and no URL, and any channel
        /// not listed gets the default struct with all three fields null.
        /// </summary>
        public static IntegratorCodes GetIntegratorCodes(SdlDB.ChannelID Integrator, int pvenueID = -1)
        {
            IntegratorCodes IntegratorCodes;
            IntegratorCodes = default(RateRule.IntegratorCodes);
            switch (Integrator)
            {
                case SdlDB.ChannelID.SiteMinder:
                    if (pvenueID == 17358)
                    {
                        IntegratorCodes.Password = "<SITEMINDER_TEST_PASSWORD>";
                        IntegratorCodes.UserName = "<SITEMINDER_TEST_USERNAME>";
                        IntegratorCodes.URL = "https://cmtpi.siteminder.com/pmsxchangev2/services/LORDALIA";
                    }
                    else
                    {
                        IntegratorCodes.Password = "<SITEMINDER_PASSWORD>";
                        IntegratorCodes.UserName = "<SITEMINDER_USERNAME>";
                        IntegratorCodes.URL = "https://cmtpi.siteminder.com/pmsxchangev2/services/LORDALIA";
                    }
                    break;
                case SdlDB.ChannelID.BookingCom:
                    IntegratorCodes.Password = "<BOOKINGCOM_PASSWORD>";
                    IntegratorCodes.UserName = "<BOOKINGCOM_USERNAME>";
                    break;
                case SdlDB.ChannelID.HostelWorld:
                    IntegratorCodes.Password = "<HOSTELWORLD_PASSWORD>";
                    IntegratorCodes.UserName = "";
                    break;
                case SdlDB.ChannelID.MyAllocator:
                    IntegratorCodes.Password = "<MYALLOCATOR_PASSWORD>";
                    IntegratorCodes.UserName = "<MYALLOCATOR_USERNAME>";
                    IntegratorCodes.URL = "https://api.myallocator.com/pms/v201804/json/ARIUpdate";
                    break;
            }
            return IntegratorCodes;
        }

        /// <summary>
        /// Picks the endpoint for a channel. This is an instance method because the SiteMinder and
        /// Agoda addresses are looked up per venue from this rule's VenueID. BookingCom and Expedia
        /// are fixed, and other channels give an empty string.
        /// </summary>
        private string GetIntegratorURL(SdlDB.ChannelID pIntegrator)
        {
            string URL = "";
            switch (pIntegrator)
            {
                case SdlDB.ChannelID.BookingCom:
                    URL = "https://supply-xml.booking.com/hotels/xml/availability";
                    break;
                case SdlDB.ChannelID.Expedia:
                    URL = "https://services.expediapartnercentral.com/eqc/ar";
                    break;
                case SdlDB.ChannelID.SiteMinder:
                    URL = SdlVenues.getSiteMinderServiceURL(VenueID);
                    break;
                case SdlDB.ChannelID.Agoda:
                    URL = SdlVenues.GetServiceURL(VenueID, SdlReservation.SyncType.Agoda);
                    break;
                default:
                    break;
            }
            return URL;
        }

        /// <summary>
        /// Returns how many days ahead are handled for a channel. Agoda is fixed at 445 and channel
        /// 52 at 745. Every other case adds a period (16 months, or 1 to 5 years) to now, subtracts
        /// 5 days and counts whole days back to now, so the result follows calendar lengths. A
        /// one-year period spanning 365 days gives 360, or 359 if the clock moves between the two
        /// DateTime.Now reads, because Days drops the fraction. Unlisted channels use one year.
        /// </summary>
        public static int getMaxDays(int pChannelID)
        {
            switch (pChannelID)
            {
                case (int)SdlDB.ChannelID.Agoda:
                    return 445;
                case (int)SdlDB.ChannelID.SiteMinder:
                    var s = DateTime.Now;
                    s = s.AddMonths(16);//16 months
                    return (s.AddDays(-5) - DateTime.Now).Days;
                case (int)SdlDB.ChannelID.BookingCom:
                    var m = DateTime.Now;
                    m = m.AddYears(2); //2 years
                    return (m.AddDays(-5) - DateTime.Now).Days;
                case (int)SdlDB.ChannelID.HostelWorld:
                    var h = DateTime.Now;
                    h = h.AddYears(1);//1 year
                    return (h.AddDays(-5) - DateTime.Now).Days;
                case (int)SdlDB.ChannelID.iPerformance:
                    var i = DateTime.Now;
                    i = i.AddYears(3);//3 years
                    return (i.AddDays(-5) - DateTime.Now).Days;
                case (int)SdlDB.ChannelID.MyAllocator:
                    var a = DateTime.Now;
                    a = a.AddYears(1);//1 year
                    return (a.AddDays(-5) - DateTime.Now).Days;
                case (int)SdlDB.ChannelID.eRes:
                    var e = DateTime.Now;
                    e = e.AddYears(5);//5 years
                    return (e.AddDays(-5) - DateTime.Now).Days;
                case 492:
                    var t = DateTime.Now;
                    t = t.AddYears(2);//2 years
                    return (t.AddDays(-5) - DateTime.Now).Days;
                case 52:
                    return 745;
                case 42:
                    var f = DateTime.Now;
                    f = f.AddYears(2);//2 years
                    return (f.AddDays(-5) - DateTime.Now).Days;
                case 493:
                    var g = DateTime.Now;
                    g = g.AddYears(3);//3 years
                    return (g.AddDays(-5) - DateTime.Now).Days;
                default:
                    var d = DateTime.Now;
                    d = d.AddYears(1);//1 year
                    return (d.AddDays(-5) - DateTime.Now).Days;
            }
        }

        /// <summary>
        /// Rejects a rule whose venue, channel or product type ID is not positive, or whose Value
        /// is null. It logs the rejection and returns false without touching the database;
        /// otherwise it returns the result of save.
        /// </summary>
        public bool SaveRateRule()
        {
            if (VenueID <= 0 || ChannelID <= 0 || FromDate == null || ToDate == null || ProductTypeID <= 0 || Value == null)
            {
                SdlDB.WriteLog("Some Rate Rule fields missing", VenueID, SdlDB.LogType.System, false);
                return false;
            }
            
            return save();
        }
        /// <summary>
        /// Marks one rule as sent by setting Updated and DateUpdated on the row that matches venue,
        /// rule ID and channel, and returns true when a row changed. Unlike the list overload, it
        /// does not call DeactivateOldRules. Any database error is logged and rethrown wrapped.
        /// </summary>
        public static bool setWebUpdated(Rule pRule)
        {
            string query = "";
            bool UpdatedRate = false;

            string Where = "VenueID= " + pRule.VenueID + " AND RateRuleID =" + pRule.RateRuleID + " AND ChannelID=" + pRule.ChannelID;

            try
            {
                query = "UPDATE SdRateRules SET Updated=@Updated ,DateUpdated=@DateUpdated WHERE " + Where;

                using (SqlConnection conn = SdlDB.newConnection())
                {
                    using (SqlCommand cmd = new SqlCommand(query, conn))
                    {
                        cmd.Parameters.Add("@Updated", System.Data.SqlDbType.Bit).Value = true;
                        cmd.Parameters.Add("@DateUpdated", System.Data.SqlDbType.DateTime).Value = DateTime.Now;
                        conn.Open();
                        UpdatedRate = cmd.ExecuteNonQuery() > 0 ? true : false;
                    }
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                throw new Exception("Could not load the RateRules", ex);
            }
            return UpdatedRate;
        }

        /// <summary>
        /// Builds the condition text for the three-argument overload. For the own website, that
        /// overload builds its own exact-match condition and uses pWhere only in the other branch.
        /// </summary>
        public static bool DeleteRateRule(Rule pRule, bool pIsOwnWebsite = false)
        {
            string query = string.Empty;
            if (pIsOwnWebsite)
            {
                query = "DELETE FROM SdRateRules WHERE VenueID = " + pRule.VenueID + " AND RuleType = " + pRule.RuleType + " AND ChannelID = " + pRule.ChannelID + " AND RuleValue = " + pRule.RuleValue + " AND FromDate = @StartDate AND ToDate = @EndDate AND PublicRateID = " + pRule.PublicRateID + " AND CompanyRateID = " + pRule.CompanyRateID + " And ProductTypeID = " + pRule.ProductTypeID;
            }
            else
            {
                // Matches active rules with the same venue, type, channel, public rate and product
                // whose value is the negation of this rule's flag and whose range lies inside
                // FromDate..ToDate. For example, a rule with RuleValue 1 matches rows holding the
                // false value. The leading space lets this text follow the SET clause directly.
                query = " WHERE VenueID = " + pRule.VenueID + " AND RuleType = " + pRule.RuleType + " AND ChannelID = " + pRule.ChannelID + " AND RuleValue = " + SdlDB.SQLBoolean(!Convert.ToBoolean(pRule.RuleValue)) + " AND FromDate >= @StartDate AND ToDate <= @EndDate AND PublicRateID = " + pRule.PublicRateID + " And ProductTypeID = " + pRule.ProductTypeID + " AND IsActive=" + SdlDB.SQLBoolean(true);
            }

            return DeleteRateRule(pRule, pIsOwnWebsite, query);
        }

        /// <summary>
        /// Removes rules in one of two ways on a single connection. For the own website, it first
        /// counts rows matching every field exactly and issues a hard DELETE only when the count is
        /// positive. Otherwise it soft-deletes by setting IsActive false using pWhere, which must
        /// begin with a space and WHERE. Returns true only when the final statement affected rows;
        /// errors are logged and rethrown wrapped.
        /// </summary>
        public static bool DeleteRateRule(Rule pRule, bool pIsOwnWebsite, string pWhere)
        {
            bool Deleted = false;
            SqlParameter SqlPar = new SqlParameter();

            try
            {

                string Where = string.Empty;
                if (pIsOwnWebsite)
                {
                    Where = "WHERE VenueID = " + pRule.VenueID + " AND RuleType = " + pRule.RuleType + " AND ChannelID = " + pRule.ChannelID + " AND RuleValue = " + pRule.RuleValue + " AND FromDate = @StartDate AND ToDate = @EndDate AND PublicRateID = " + pRule.PublicRateID + " AND CompanyRateID = " + pRule.CompanyRateID + " And ProductTypeID = " + pRule.ProductTypeID;
                }

                using (SqlConnection conn = SdlDB.newConnection())
                {
                    conn.Open();
                    string HasRows = String.Empty;
                    if (pIsOwnWebsite)
                    {

                        // The using block closes this reader before the second command runs on the
                        // same connection, which a SqlConnection requires unless multiple active
                        // result sets are enabled.
                        using (SqlCommand cmd = new SqlCommand("SELECT COUNT(*) FROM SdRateRules (NOLOCK) " + Where, conn))
                        {
                            cmd.Parameters.Add("@StartDate", System.Data.SqlDbType.DateTime).Value = pRule.FromDate;
                            cmd.Parameters.Add("@EndDate", System.Data.SqlDbType.DateTime).Value = pRule.ToDate;
                            using (SqlDataReader dr = cmd.ExecuteReader())
                            {
                                if (dr.Read() && dr.GetInt32(0) > 0)
                                {
                                    HasRows = "DELETE FROM SdRateRules " + Where;
                                }
                            }
                        }
                    }
                    else
                    {
                        HasRows = "UPDATE SdRateRules SET IsActive=" + SdlDB.SQLBoolean(false) + pWhere;
                    }
                    if (!string.IsNullOrEmpty(HasRows))
                    {
                        // Both dates are bound again because each SqlCommand has its own parameter
                        // collection; pWhere may also refer to @StartDate and @EndDate.
                        using (SqlCommand cmd = new SqlCommand(HasRows, conn))
                        {
                            cmd.Parameters.Add("@StartDate", System.Data.SqlDbType.DateTime).Value = pRule.FromDate;
                            cmd.Parameters.Add("@EndDate", System.Data.SqlDbType.DateTime).Value = pRule.ToDate;
                            Deleted = cmd.ExecuteNonQuery() > 0 ? true : false;
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                throw new Exception("Could not Delete the RateRules", ex);
            }
            return Deleted;
        }

        /// <summary>
        /// Marks a batch of rules as sent in one UPDATE, then calls DeactivateOldRules for each
        /// rule if any row changed. The list must not be empty, because pRules[0] is read before
        /// the try. Venue and channel are taken from the first rule alone.
        /// </summary>
        public static bool setWebUpdated(List<Rule> pRules)
        {
            string query = "";
            bool UpdatedRate = false;

            string Where = "VenueID= '" + pRules[0].VenueID + "' AND RateRuleID in ( ";
            // Appends each ID quoted and comma-separated, so IDs 5 and 9 give "RateRuleID in ( '5'
            // , '9' )".
            for (int i = 0; i < pRules.Count; i++)
            {
                if (i == 0)
                {
                    Where += ("'" + pRules[i].RateRuleID + "'");
                }
                else
                {
                    Where += (" , '" + pRules[i].RateRuleID + "'");
                }
            }

            Where += " ) AND ChannelID=" + pRules[0].ChannelID;

            try
            {
                query = "UPDATE SdRateRules SET Updated=@Updated ,DateUpdated=@DateUpdated WHERE " + Where;

                using (SqlConnection conn = SdlDB.newConnection())
                {
                    using (SqlCommand cmd = new SqlCommand(query, conn))
                    {
                        cmd.Parameters.Add("@Updated", System.Data.SqlDbType.Bit).Value = true;
                        cmd.Parameters.Add("@DateUpdated", System.Data.SqlDbType.DateTime).Value = DateTime.Now;
                        conn.Open();
                        UpdatedRate = cmd.ExecuteNonQuery() > 0 ? true : false;
                    }
                }

                // Deactivate old rules
                if (UpdatedRate)
                {
                    // Runs only after the update changed rows; an exception thrown here is caught
                    // below, logged and rethrown.
                    for (int i = 0; i < pRules.Count; i++)
                    {
                        DeactivateOldRules(pRules[i]);
                    }
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                throw new Exception("Could not load the RateRules", ex);
            }
            return UpdatedRate;
        }

        /// <summary>
        /// Passing -1 for channel, rate name or product type means no filter on that column.
        /// </summary>
        public static List<Rule> getRateRules(int pVenueID, bool pIncludeAdvance = true)
        {
            return getRateRules(pVenueID, -1, -1, -1, pIncludeAdvance);
        }

        public static List<Rule> getRateRules(int pVenueID, int pChannelID, bool pIncludeAdvance = true)
        {
            return getRateRules(pVenueID, pChannelID, -1, -1, pIncludeAdvance);
        }

        public static List<Rule> getRateRules(int pVenueID, int pChannelID, int pRateNameID, bool pIncludeAdvance = true, bool pIncludeInactive = false)
        {
            return getRateRules(pVenueID, pChannelID, pRateNameID, -1, pIncludeAdvance, pIncludeInactive);

        }

        /// <summary>
        /// Builds the WHERE clause for load. A positive channel filters by that channel; otherwise
        /// rules of any channel that are not yet Updated are returned, which is how rules written
        /// by save (Updated false) are found again. The rate name matches either the public or the
        /// company rate. Rules ending before now are left out, advance types can be excluded, and
        /// inactive rules are left out unless requested. Results are ordered by product type, then
        /// FromDate.
        /// </summary>
        public static List<Rule> getRateRules(int pVenueID, int pChannelID, int pRateNameID, int pProductTypeID, bool pIncludeAdvance = true, bool pIncludeInactive = false)
        {
            List<SqlParameter> Parms = new List<SqlParameter>();
            string Where = "";
            List<Rule> RateRules = new List<Rule>();
            Parms.Add(new SqlParameter("@startDate", System.Data.SqlDbType.DateTime));
            Parms[0].Value = DateTime.Now;

            Where = "WHERE VenueID= " + pVenueID;
            if (pChannelID > 0)
            {
                Where += " AND ChannelID= " + pChannelID;
            }
            else
            {
                Where += " AND Updated=@Updated";
                Parms.Add(new SqlParameter("@Updated", System.Data.SqlDbType.Bit));
                Parms[1].Value = false;
            }

            if (pRateNameID > 0)
            {
                Where += " AND (PublicRateID = " + pRateNameID + " OR CompanyRateID=" + pRateNameID + ")";
            }
            if (pProductTypeID > 0)
            {
                Where += " AND ProductTypeID = " + pProductTypeID;
            }
            Where += " AND ToDate>@startDate";
            if (!pIncludeAdvance)
            {
                Where += " AND RuleType <> " + (int)SdlDB.RateRuleType.MinAdvance + " AND RuleType <> " + (int)SdlDB.RateRuleType.MaxAdvance;
            }
            if (!pIncludeInactive)
            {
                Where += " AND Isactive = " + SdlDB.SQLBoolean(true);
            }
            // The tab separates ORDER BY from the preceding condition.
            Where += "\tORDER BY ProductTypeID, FromDate ";

            return load(Where, Parms);
        }

        /// <summary>
        /// Returns Closed rules for this channel and product type that overlap startDate..endDate,
        /// counting both ends. When pRateRuleID is positive, the rule with that ID is added
        /// regardless of the other filters except venue. No IsActive filter is applied, and load
        /// still drops rules ending before today. With no match, a single synthesized open rule
        /// covering the range is returned.
        /// </summary>
        public static List<Rule> getRateRuleClosed(int pVenueID, DateTime pStartDate, DateTime pEndDate, int pProductTypeID, int pChannelID, int pRateRuleID = 0)
        {
            List<SqlParameter> Parms = new List<SqlParameter>();
            string Where = "";
            List<Rule> RateRules = new List<Rule>();
            Parms.Add(new SqlParameter("@startDate", System.Data.SqlDbType.DateTime));
            Parms[0].Value = pStartDate;
            Parms.Add(new SqlParameter("@endDate", System.Data.SqlDbType.DateTime));
            Parms[1].Value = pEndDate;

            Where = "WHERE VenueID= " + pVenueID;

            Where += " AND ((RuleType=" + (int)SdlDB.RateRuleType.Closed + " AND ChannelID=" + pChannelID + " AND FromDate<=@endDate AND ToDate>=@startDate AND ProductTypeID = " + pProductTypeID + ") ";
            if (pRateRuleID > 0)
            {
                Where += "OR RateRuleID = " + pRateRuleID;
            }
            Where += ")";

            Where += " ORDER BY FromDate";

            RateRules = load(Where, Parms);

            if (RateRules.Count == 0)
            {
                RateRules.Add(RateRule.CreateOpenRule(pVenueID, pStartDate, pEndDate, pProductTypeID, pChannelID));
            }
            return  RateRules;
        }
        

        /// <summary>
        /// Copies a row into an editable instance. Updated and DateUpdated are not copied, and
        /// DateCreated has no instance property, so save gives the row a new timestamp.
        /// </summary>
        public static RateRule ConvertRule(Rule pRule)
        {
            return new RateRule
            {
                RateRuleID = pRule.RateRuleID,
                ChannelID = pRule.ChannelID,
                CompanyRateID = pRule.CompanyRateID,
                FromDate = pRule.FromDate,
                OffsetType = pRule.OffsetType,
                ProductTypeID = pRule.ProductTypeID,
                PublicRateID = pRule.PublicRateID,
                ToDate = pRule.ToDate,
                Type = (SdlDB.RateRuleType)pRule.RuleType,
                Value = pRule.RuleValue,
                VenueID = pRule.VenueID,
                IsActive = pRule.IsActive
            };
        }

        /// <summary>
        /// Retires active rules that conflict with pRule: same venue, type, channel, public rate
        /// and product, but an opposite value. For the three closed types that means the negated
        /// flag; for the rest, any different value. The first pass deactivates conflicts lying
        /// wholly inside pRule's dates, and the second trims those that only overlap. The order
        /// matters: the second query asks only for active rows, so it no longer sees rules the
        /// first pass switched off. Returns false when neither pass finds anything or a save fails;
        /// errors are logged and rethrown.
        /// </summary>
        public static bool DeactivateOldRules(Rule pRule)
        {
            string Where = string.Empty;
            bool Done = false;
            try
            {
                // Deactivate overlapped rules
                Where = " WHERE VenueID = " + pRule.VenueID + " AND RuleType = " + pRule.RuleType + " AND ChannelID = " + pRule.ChannelID + " AND FromDate >= @StartDate AND ToDate <= @EndDate AND PublicRateID = " + pRule.PublicRateID + " And ProductTypeID = " + pRule.ProductTypeID+ " AND IsActive=" + SdlDB.SQLBoolean(true);
                switch (pRule.RuleType)
                {
                    case (int)SdlDB.RateRuleType.Closed:
                    case (int)SdlDB.RateRuleType.ClosedOnArrival:
                    case (int)SdlDB.RateRuleType.ClosedOnDeparture:
                        Where += " AND RuleValue = " + SdlDB.SQLBoolean(!Convert.ToBoolean(pRule.RuleValue));
                        break;
                    default:
                        Where += " AND RuleValue <> " + pRule.RuleValue;
                        break;
                }

                List<SqlParameter> Parms = new List<SqlParameter>();
                Parms.Add(new SqlParameter("@startDate", System.Data.SqlDbType.DateTime));
                // Parameters are bound as midnight dates, matching the dates save stores.
                Parms[0].Value = pRule.FromDate.Date;
                Parms.Add(new SqlParameter("@EndDate", System.Data.SqlDbType.DateTime));
                Parms[1].Value = pRule.ToDate.Date;

                List<Rule> OldRules = load(Where, Parms);
                if (!SdlDB.ListIsNullOrEmpty(OldRules))
                {
                    Done = true;
                    for (int i = 0; i < OldRules.Count; i++)
                    {
                        RateRule OldRule = ConvertRule(OldRules[i]);
                        OldRule.IsActive = false;
                        // ConvertRule copies the row with IsActive now false, and because
                        // RateRuleID is positive, save updates that same row.
                        if (!OldRule.SaveRateRule())
                        {
                            Done = false;
                            break;
                        }
                    }
                }
                // End deactivate overlapped rules

                // Splitting overlapped Rules
                Where = " WHERE VenueID = " + pRule.VenueID + " AND RuleType = " + pRule.RuleType + " AND ChannelID = " + pRule.ChannelID + " AND ToDate >= @StartDate AND FromDate <= @EndDate AND PublicRateID = " + pRule.PublicRateID + " And ProductTypeID = " + pRule.ProductTypeID + " AND IsActive=" + SdlDB.SQLBoolean(true);
                switch (pRule.RuleType)
                {
                    case (int)SdlDB.RateRuleType.Closed:
                    case (int)SdlDB.RateRuleType.ClosedOnArrival:
                    case (int)SdlDB.RateRuleType.ClosedOnDeparture:
                        Where += " AND RuleValue = " + SdlDB.SQLBoolean(!Convert.ToBoolean(pRule.RuleValue));
                        break;
                    default:
                        Where += " AND RuleValue <> " + pRule.RuleValue;
                        break;
                }
                // A fresh list is needed because the previous parameters were added to a command
                // inside load, and a SqlParameter cannot join a second command's collection while
                // it still belongs to another.
                Parms = new List<SqlParameter>();
                Parms.Add(new SqlParameter("@startDate", System.Data.SqlDbType.DateTime));
                Parms[0].Value = pRule.FromDate.Date;
                Parms.Add(new SqlParameter("@EndDate", System.Data.SqlDbType.DateTime));
                Parms[1].Value = pRule.ToDate.Date;
                OldRules = load(Where, Parms);
                if (!SdlDB.ListIsNullOrEmpty(OldRules))
                {
                    Done = true;
                    for (int i = 0; i < OldRules.Count; i++)
                    {
                        RateRule OldRule = ConvertRule(OldRules[i]);
                        OldRule.IsActive = false;
                        DateTime start = OldRule.FromDate;
                        DateTime end = OldRule.ToDate;

                        // Keeps one side of the old rule outside pRule. If the old rule starts on
                        // or after pRule, the part after pRule's end is kept: old 15..30 against
                        // new 10..20 gives 21..30. Otherwise the part before pRule's start is
                        // kept: old 5..25 against new 10..20 gives 5..9, and 21..25 is not
                        // recreated.
                        if (OldRule.FromDate >= pRule.FromDate)
                        {
                            start = pRule.ToDate.AddDays(1);
                        }
                        else if (OldRule.ToDate >= pRule.FromDate)
                        {
                            end = pRule.FromDate.AddDays(-1);
                        }
                        // A remainder is saved only when start is strictly before end, so old
                        // 9..10 against new 10..20 leaves 9..9 and nothing is inserted.
                        if (start < end)
                        {
                            RateRule newRule = ConvertRule(OldRules[i]);
                            newRule.FromDate = start;
                            newRule.ToDate = end;
                            // The value -1 makes save insert a new active row; the old row is then
                            // saved with IsActive false.
                            newRule.RateRuleID = -1;
                            if (!newRule.SaveRateRule())
                            {
                                Done = false;
                                break;
                            }
                        }
                        if (!OldRule.SaveRateRule())
                        {
                            Done = false;
                            break;
                        }
                    }

                }
                // End splitting Rules
            }

            catch (Exception ex)
            {
                Done = false;
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                throw new Exception("Could not de-activate the RateRules", ex);
            }
            return Done;
        }

         
        /// <summary>
        /// Runs the fixed SELECT with pWhere appended; pWhere supplies the WHERE clause and any
        /// ORDER BY, and every parameter passed must be new to this command. The column ordinals
        /// below follow the order of the SELECT list. Rows ending before today are skipped even if
        /// the WHERE clause kept them, and a query with no rows gives an empty list. Errors are
        /// logged and rethrown wrapped.
        /// </summary>
        private static List<Rule> load(string pWhere, List<SqlParameter> pParms = null)
        {
            string query = "";
            Rule RateRule = new Rule();
            List<Rule> RateRules = new List<Rule>();
            try
            {
                query = "SELECT RateRuleID,ProductTypeID,VenueID,ChannelID,RuleValue,FromDate,ToDate,RuleType,Updated,PublicRateID,CompanyRateID,DateCreated,OffsetType,IsActive FROM SdRateRules (NOLOCK) " + pWhere;
                using (SqlConnection conn = SdlDB.newConnection())
                {
                    using (SqlCommand cmd = new SqlCommand(query, conn))
                    {
                        if (pParms != null)
                        {
                            foreach (SqlParameter par in pParms)
                            {
                                cmd.Parameters.Add(par);
                            }// par in pParms
                        }
                        conn.Open();
                        using (SqlDataReader dr = cmd.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                // Create Rate Rule
                                RateRule = new Rule();
                                RateRule.RateRuleID = SdlDB.SQLGetId(dr, 0);
                                RateRule.ProductTypeID = SdlDB.SQLGetId(dr, 1);
                                RateRule.VenueID = SdlDB.SQLGetId(dr, 2);
                                RateRule.ChannelID = SdlDB.SQLGetId(dr, 3);
                                RateRule.RuleValue = SdlDB.SQLGetId(dr, 4);
                                RateRule.FromDate = SdlDB.SQLGetDateTime(dr[5]);
                                RateRule.ToDate = SdlDB.SQLGetDateTime(dr[6]);
                                // The skip happens before the remaining columns are read, so such
                                // rows never reach the returned list.
                                if (RateRule.ToDate < DateTime.Today)
                                {
                                    continue;
                                }
                                RateRule.RuleType = SdlDB.SQLGetId(dr, 7);
                                RateRule.Updated = dr.GetBoolean(8);
                                RateRule.PublicRateID = SdlDB.SQLGetId(dr, 9);
                                RateRule.CompanyRateID = SdlDB.SQLGetId(dr, 10);
                                RateRule.DateCreated = SdlDB.SQLGetDateTime(dr[11]);
                                RateRule.OffsetType = SdlDB.SQLGetString(dr, 12);
                                RateRule.IsActive = dr.GetBoolean(13);
                                RateRules.Add(RateRule);
                            }
                        }
                    }// cmd
                }// conn
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                throw new Exception("Could not load the RateRules", ex);
            }
            return RateRules;
        }
        
        /// <summary>
        /// Resolves clashes before bundling. Each rule is compared with every other rule that has a
        /// different ID and value but the same product type and public rate. If the other rule is
        /// newer by DateCreated and overlaps, the older rule is dropped when both ranges are
        /// identical. Otherwise it is trimmed at whichever end falls inside the newer rule, and
        /// dropped if the trim empties it. The caller's list is changed in place, and the surviving
        /// rules go to bundleRateRules.
        /// </summary>
        public static List<BrameviaRate.BundleMessage> bundleClosedRateRules(List<Rule> pRateRules, DateTime pStartDate, DateTime pEndDate, int pProductTypeID)
        {
            BrameviaRate.BundleMessage BundleMessage = new BrameviaRate.BundleMessage();
            BundleMessage.ProductTypeID = pProductTypeID;
            BundleMessage.StartDate = pStartDate;
            BundleMessage.EndDate = pEndDate;
            List<int> updatedIDs = new List<int>();
            List<int> Indexes = new List<int>();
            List<Rule> UpdatedRules = new List<Rule>();
            Rule[] TempRateRules = new Rule[pRateRules.Count];
            // The snapshot keeps the other rules' original dates, so trims applied to
            // pRateRules[i] never shift the ranges that later rules are compared against.
            pRateRules.CopyTo(TempRateRules, 0);
            Rule Rule = new Rule();
            for (int i = 0; i < pRateRules.Count; i++)
            {
                for (int j = 0; j < TempRateRules.Length; j++)
                {
                    if (pRateRules[i].RateRuleID != TempRateRules[j].RateRuleID && pRateRules[i].RuleValue != TempRateRules[j].RuleValue && pRateRules[i].ProductTypeID == TempRateRules[j].ProductTypeID && pRateRules[i].PublicRateID == TempRateRules[j].PublicRateID)
                    {
                        // Nothing happens when this rule is the newer or same-age one, or when the
                        // two ranges do not touch.
                        if (pRateRules[i].DateCreated >= TempRateRules[j].DateCreated || pRateRules[i].ToDate < TempRateRules[j].FromDate || pRateRules[i].FromDate > TempRateRules[j].ToDate)
                        {
                            //No Need to do anything
                        }
                        else if (pRateRules[i].FromDate == TempRateRules[j].FromDate && pRateRules[i].ToDate == TempRateRules[j].ToDate)
                        {
                            Indexes.Add(pRateRules[i].RateRuleID);
                            break;
                        }
                        else
                        {
                            Rule = pRateRules[i];
                            // Example: an older closed rule 1..10 against a newer open rule 5..15.
                            // The end 10 lies inside 5..15, so ToDate becomes 4 and 1..4 remains.
                            // A newer rule strictly inside the older one, such as 3..6 against
                            // 1..10, contains neither end and leaves it unchanged.
                            if (Rule.FromDate <= TempRateRules[j].ToDate && Rule.FromDate >= TempRateRules[j].FromDate)
                            {
                                Rule.FromDate = TempRateRules[j].ToDate.AddDays(1);
                            }
                            if (Rule.ToDate >= TempRateRules[j].FromDate && Rule.ToDate <= TempRateRules[j].ToDate)
                            {
                                Rule.ToDate = TempRateRules[j].FromDate.AddDays(-1);
                            }
                            pRateRules[i] = Rule;
                            if (pRateRules[i].FromDate > pRateRules[i].ToDate)
                            {
                                // Indexes holds rule IDs, not positions; the final filter removes
                                // every rule carrying a listed ID.
                                Indexes.Add(pRateRules[i].RateRuleID);
                            }
                        }
                    }
                }// for (int j = 0; j < TempRateRules.Length; j++)
            }// for (int i = 0; i < pRateRules.Count; i++)
            return bundleRateRules(pRateRules.Where(r => !Indexes.Contains(r.RateRuleID)).ToList(), BundleMessage);
        }

        /// <summary>
        /// Seeds a BundleMessage with the product type and range, then delegates to the main
        /// overload.
        /// </summary>
        public static List<BrameviaRate.BundleMessage> bundleRateRules(List<Rule> pRateRules, DateTime pStartDate, DateTime pEndDate, int pProductTypeID)
        {
            BrameviaRate.BundleMessage BundleMessage = new BrameviaRate.BundleMessage();
            BundleMessage.ProductTypeID = pProductTypeID;
            BundleMessage.StartDate = pStartDate;
            BundleMessage.EndDate = pEndDate;
            return bundleRateRules(pRateRules, BundleMessage);
        }

        /// <summary>
        /// Splits pRate.StartDate..EndDate into consecutive segments at the start and end dates of
        /// this product type's rules. Each segment gets one BundleMessage holding the settings of
        /// every rule of that product type whose range covers the whole segment. Only
        /// ProductTypeID, StartDate and EndDate of pRate are read. Example: range 1..20 with one
        /// rule 5..10 gives start dates [5], end dates [10, 20] and segments 1..4, 5..10 and
        /// 11..20, with the rule applied only to 5..10.
        /// </summary>
        public static List<BrameviaRate.BundleMessage> bundleRateRules(List<Rule> pRateRules, BrameviaRate.BundleMessage pRate)
        {
            List<BrameviaRate.BundleMessage> BundleMessages = new List<BrameviaRate.BundleMessage>();
            BrameviaRate.BundleMessage ruleMessage = new BrameviaRate.BundleMessage();
            List<Rule> updatedRateRules = new List<Rule>();
            Rule pRateRule = new Rule();
            List<Rule> LastOverlapped = new List<Rule>();
            DateTime EndCache = DateTime.MinValue;
            DateTime StartCache = DateTime.MinValue;
            List<DateTime> BundledDates = new List<DateTime>();
            List<DateTime> BundledEndDates = new List<DateTime>();
            List<DateTime> BundledStartDates = new List<DateTime>();
            // Get all start and end dates
            for (int i = 0; i < pRateRules.Count; i++)
            {
                if (pRateRules[i].ProductTypeID == pRate.ProductTypeID)
                {
                    DateTime BundledDate = pRateRules[i].FromDate;
                    // A rule that is already running counts as starting today; start dates outside
                    // the range, or already listed, are skipped.
                    if (pRateRules[i].FromDate < DateTime.Today)
                    {
                        BundledDate = DateTime.Today;
                    }
                    if (BundledDate >= pRate.StartDate && BundledDate <= pRate.EndDate && !BundledStartDates.Contains(BundledDate))
                    {
                        BundledStartDates.Add(BundledDate);
                    }

                    // Each matching rule adds the smallest end date below pRate.EndDate that is
                    // not yet listed, searched across every rule in the list whatever its product
                    // type. With ends 5, 9 and 12 and EndDate 20, three matching rules add 5, then
                    // 9, then 12, so the list grows in ascending order. Once no such date is left,
                    // EndDate itself is added.
                    EndCache = pRate.EndDate;
                    for (int x = 0; x < pRateRules.Count; x++)
                    {
                        if (!BundledEndDates.Contains(pRateRules[x].ToDate) && pRateRules[x].ToDate < EndCache)
                        {
                            EndCache = pRateRules[x].ToDate;
                        }
                    }
                    if (!BundledEndDates.Contains(EndCache))
                    {
                        BundledEndDates.Add(EndCache);
                    }
                }
            }
            // The range end always closes the last segment, and with no start date inside the
            // range the walk begins at pRate.StartDate.
            if (!BundledEndDates.Contains(pRate.EndDate))
            {
                BundledEndDates.Add(pRate.EndDate);
            }
            if (BundledStartDates.Count <= 0)
            {
                BundledStartDates.Add(pRate.StartDate);
            }

            // pRateRule acts as a cursor whose FromDate is the first day not yet covered. Each Add
            // stores a copy, so moving the cursor afterwards does not change stored segments. The
            // walk expects ascending start dates, which the FromDate ordering of getRateRules
            // provides within one product type.
            pRateRule.FromDate = pRate.StartDate;
            // combine all start and end dates to build BundleMessage from 
            for (int i = 0; i < BundledStartDates.Count; i++)
            {
                // A gap before the next rule start becomes its own segment, ending the day before
                // that start.
                if (BundledStartDates[i] > pRateRule.FromDate)
                {
                    pRateRule.ToDate = BundledStartDates[i].AddDays(-1);
                    updatedRateRules.Add(pRateRule);
                    pRateRule.FromDate = BundledStartDates[i];
                }

                int x = 0;
                // Closes a segment at every end date that falls before the next start date;
                // because x restarts at 0 for each start date, end dates already behind the cursor
                // are skipped by the check below.
                for (; x < BundledEndDates.Count; x++)
                {
                    if (i + 1 < BundledStartDates.Count && BundledEndDates[x] < BundledStartDates[i + 1])
                    {
                        if (BundledEndDates[x] >= pRateRule.FromDate)
                        {
                            pRateRule.ToDate = BundledEndDates[x];
                            updatedRateRules.Add(pRateRule);
                            pRateRule.FromDate = BundledEndDates[x].AddDays(1);
                        }
                    }
                    else { break; }
                }
                // When every end date is used up before the next start, a segment is cut that ends
                // on this start date.
                if (x >= BundledEndDates.Count && i + 1 < BundledStartDates.Count && pRateRule.FromDate <= BundledStartDates[i + 1])
                {
                    pRateRule.ToDate = BundledStartDates[i];
                    updatedRateRules.Add(pRateRule);
                    pRateRule.FromDate = BundledStartDates[i].AddDays(1);
                }
                // After the last start date, the remaining end dates close the final segments up
                // to pRate.EndDate.
                if (i + 1 >= BundledStartDates.Count)
                {
                    for (; x < BundledEndDates.Count; x++)
                    {
                        if (BundledEndDates[x] >= pRateRule.FromDate)
                        {
                            pRateRule.ToDate = BundledEndDates[x];
                            updatedRateRules.Add(pRateRule);
                            pRateRule.FromDate = BundledEndDates[x].AddDays(1);
                        }

                    }
                }
            }
            //End

            for (int i = 0; i < updatedRateRules.Count; i++)
            {
                // Each segment starts from the default message, so a flag is set only by a rule
                // that covers the segment; later covering rules overwrite earlier ones for the
                // same field.
                ruleMessage = setRuleMessage();
                for (int j = 0; j < pRateRules.Count; j++)
                {
                    if (pRateRules[j].ProductTypeID == pRate.ProductTypeID )
                    {
                        // check if updated rate is overlapped by rate rules
                        if (updatedRateRules[i].FromDate >= pRateRules[j].FromDate && updatedRateRules[i].FromDate <= pRateRules[j].ToDate && updatedRateRules[i].ToDate >= pRateRules[j].FromDate && updatedRateRules[i].ToDate <= pRateRules[j].ToDate)
                        {
                            setRuleMessage(pRateRules[j], ref ruleMessage);
                        }
                        // Identity fields come from the first rule of the product type, whether or
                        // not it covers the segment.
                        if (ruleMessage.VenueID <= 0) { ruleMessage.VenueID = pRateRules[j].VenueID; }
                        if (ruleMessage.ChannelID <= 0) { ruleMessage.ChannelID = pRateRules[j].ChannelID; }
                        if (ruleMessage.ProductTypeID <= 0) { ruleMessage.ProductTypeID = pRateRules[j].ProductTypeID; }
                    }
                }
                ruleMessage.StartDate = updatedRateRules[i].FromDate;
                ruleMessage.EndDate = updatedRateRules[i].ToDate;
                BundleMessages.Add(ruleMessage);
            }
            return BundleMessages;
        }
        /// <summary>
        /// Copies one rule's effect into the message. The three closed types set their flag only
        /// when RuleValue is exactly 1, the stay types set the value and its upload flag, and
        /// advance types change nothing.
        /// </summary>
        private static void setRuleMessage(Rule rule, ref BrameviaRate.BundleMessage ruleMessage)
        {
            switch (rule.RuleType)
            {
                case (int)SdlDB.RateRuleType.Closed:
                    ruleMessage.Closed = rule.RuleValue == 1 ? true : false;
                    break;
                case (int)SdlDB.RateRuleType.ClosedOnArrival:
                    ruleMessage.COA = rule.RuleValue == 1 ? true : false;
                    break;
                case (int)SdlDB.RateRuleType.ClosedOnDeparture:
                    ruleMessage.COD = rule.RuleValue == 1 ? true : false;
                    break;
                case (int)SdlDB.RateRuleType.MaximumStay:
                    ruleMessage.UploadMaxLOS = true;
                    ruleMessage.MaxLos = rule.RuleValue;
                    break;
                case (int)SdlDB.RateRuleType.MinimumStay:
                    ruleMessage.UploadMinLOS = true;
                    ruleMessage.MinLos = rule.RuleValue;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Baseline message with every restriction off; other fields keep their type defaults.
        /// </summary>
        private static BrameviaRate.BundleMessage setRuleMessage()
        {
            return new BrameviaRate.BundleMessage
            {
                Closed = false,
                COA = false,
                COD = false,
                MaxLos = 0,
                MinLos = 0
            };
        }
        /// <summary>
        /// Inserts when RateRuleID is not positive and otherwise updates that row. Both dates are
        /// stored at midnight. Updated is reset to false, so getRateRules without a channel picks
        /// the rule up again. DateCreated is set to now on updates as well, which makes an edited
        /// rule the newer one in bundleClosedRateRules. Returns true when a row was affected;
        /// errors are logged and rethrown wrapped.
        /// </summary>
        private bool save()
        {
            string query = string.Empty;
            bool done = false;

            try
            {
                if (RateRuleID <= 0)
                {
                    query = "INSERT INTO SdRateRules (ProductTypeID,VenueID,ChannelID,RuleValue,FromDate,ToDate,RuleType,PublicRateID,CompanyRateID,Updated,DateCreated,OffsetType,IsActive) VALUES (@ProductTypeID,@VenueID,@ChannelID,@RuleValue,@FromDate,@ToDate,@RuleType,@PublicRateID,@CompanyRateID,@Updated,@DateCreated,@OffsetType,@IsActive)";
                }
                else
                {
                    query = "UPDATE SdRateRules SET ProductTypeID=@ProductTypeID,VenueID=@VenueID,ChannelID=@ChannelID,RuleValue=@RuleValue,FromDate=@FromDate,ToDate=@ToDate,RuleType=@RuleType,PublicRateID=@PublicRateID,CompanyRateID=@CompanyRateID,Updated=@Updated,DateCreated=@DateCreated,OffsetType=@OffsetType,IsActive=@IsActive WHERE RateRuleID =" + RateRuleID;
                }

                using (SqlConnection conn = SdlDB.newConnection())
                {
                    using (SqlCommand cmd = new SqlCommand(query, conn))
                    {
                        cmd.Parameters.Add("@FromDate", System.Data.SqlDbType.DateTime).Value = FromDate.Date;
                        cmd.Parameters.Add("@ToDate", System.Data.SqlDbType.DateTime).Value = ToDate.Date;
                        cmd.Parameters.Add("@ProductTypeID", System.Data.SqlDbType.Int).Value = ProductTypeID;
                        cmd.Parameters.Add("@VenueID", System.Data.SqlDbType.Int).Value = VenueID;
                        cmd.Parameters.Add("@ChannelID", System.Data.SqlDbType.Int).Value = ChannelID;
                        cmd.Parameters.Add("@RuleValue", System.Data.SqlDbType.Int).Value = Convert.ToInt32(Value);
                        cmd.Parameters.Add("@RuleType", System.Data.SqlDbType.Int).Value = (int)Type;
                        cmd.Parameters.Add("@PublicRateID", System.Data.SqlDbType.Int).Value = PublicRateID;
                        cmd.Parameters.Add("@CompanyRateID", System.Data.SqlDbType.Int).Value = CompanyRateID;
                        cmd.Parameters.Add("@Updated", System.Data.SqlDbType.Bit).Value = false;
                        cmd.Parameters.Add("@DateCreated", System.Data.SqlDbType.DateTime).Value = DateTime.Now;
                        cmd.Parameters.Add("@OffsetType", System.Data.SqlDbType.NVarChar).Value = (OffsetType != null) ? OffsetType : "";
                        // A new row is always active; an update stores the instance's IsActive.
                        cmd.Parameters.Add("@IsActive", System.Data.SqlDbType.Bit).Value = (RateRuleID <= 0 || IsActive) ? true : false;
                        conn.Open();
                        done = cmd.ExecuteNonQuery() > 0 ? true : false;
                    }
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                throw new Exception("Could not save the RateRule", ex);
            }
            return done;
        }

        /// <summary>
        /// Produces the SHA-1 hash of the UTF-8 text made of the user name, a fixed string and the
        /// password joined by "--", as 40 lowercase hex characters with BitConverter's dashes
        /// removed. On error it logs and returns an empty string.
        /// </summary>
        public static string getHostelWorldSignature(string pUserName, string pPassWord)
        {
            string SignatureSha1 = string.Empty;

            try
            {
                string SecurityString = "<HOSTELWORLD_SECURITY_STRING>";
                using (System.Security.Cryptography.SHA1Managed Sha1 = new System.Security.Cryptography.SHA1Managed())
                {
                    SignatureSha1 = BitConverter.ToString(
                    Sha1.ComputeHash(System.Text.Encoding.UTF8.GetBytes(
                    // User Name
                    pUserName + "--" +
                    SecurityString + "--" +
                    // shared secrect 
                    pPassWord))).Replace("-", string.Empty).ToLower();
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
            }
            return SignatureSha1;

        }

        /// <summary>
        /// Returns a four-digit number from 1000 to 9998, because Next excludes its upper bound.
        /// </summary>
        public static string getEchotoken()
        {
            return new Random().Next(1000, 9999).ToString();
        }

        /// <summary>
        /// Builds local time as yyyy-MM-ddTHH:mm:00, followed by the UTC offset in whole hours and
        /// ":00". Seconds are always 00, and offset minutes are dropped because only TimeSpan.Hours
        /// is used. UTC+2 at 09:05 gives "T09:05:00+02:00", UTC-5 gives "-05:00" and UTC-10 gives
        /// "-10:00". UTC itself takes the else branch and gives "-00:00".
        /// </summary>
        public static string getTimeStamp()
        {
            string TimeStamp = "";
            string TimeDifference = "";
            // DateTime comparison ignores Kind and compares ticks, so this is true only for a
            // positive offset.
            if ((DateTime.Now > DateTime.Now.ToUniversalTime()))
            {
                TimeDifference = "+" + ((DateTime.Now - DateTime.Now.ToUniversalTime()).Hours > 9 ? (DateTime.Now - DateTime.Now.ToUniversalTime()).Hours.ToString() : "0" + (DateTime.Now - DateTime.Now.ToUniversalTime()).Hours.ToString());
            }
            else
            {
                TimeDifference = (DateTime.Now - DateTime.Now.ToUniversalTime()).Hours < -9 ? (DateTime.Now - DateTime.Now.ToUniversalTime()).Hours.ToString() : "-0" + Math.Abs((DateTime.Now - DateTime.Now.ToUniversalTime()).Hours).ToString();
            }

            TimeStamp = DateTime.Now.Date.Year > 9 ? DateTime.Now.Date.Year.ToString() : "0" + DateTime.Now.Date.Year.ToString();
            TimeStamp += "-" + (DateTime.Now.Date.Month > 9 ? DateTime.Now.Date.Month.ToString() : "0" + DateTime.Now.Date.Month.ToString());
            TimeStamp += "-" + (DateTime.Now.Day > 9 ? DateTime.Now.Date.Day.ToString() : "0" + DateTime.Now.Date.Day.ToString());
            TimeStamp += "T" + (DateTime.Now.Hour > 9 ? DateTime.Now.Hour.ToString() : "0" + DateTime.Now.Hour.ToString());
            TimeStamp += ":" + (DateTime.Now.Minute > 9 ? DateTime.Now.Minute.ToString() : "0" + DateTime.Now.Minute.ToString()) + ":00" + TimeDifference + ":00";
            return TimeStamp;
        }
        /*********** Booking.com Section ****************/
        public static bool BookingComReportNoShow(SdlReservation res)
        {
            // Reports a no-show only while now is before arrival plus three days. A response
            // containing "error" throws. Any other non-empty response marks the reservation as a
            // no-show locally, even if it lacks "enqueued". Returns true only for an "enqueued"
            // response; an empty response from doWebRequest leaves everything unchanged and gives
            // false.
            string doWReqResult = "";
            if (res.DateArrival.AddDays(3) > DateTime.Now)
            {
                System.Text.StringBuilder strbldr = new System.Text.StringBuilder();
                strbldr.Append("<reservation_id>" + res.WebResNumber + "</reservation_id>");
                strbldr.Append("<report>");
                strbldr.Append("<is_no_show roomreservation_id=\"" + res.RoomReservationID + "\"/>");
                strbldr.Append("</report>");
                doWReqResult = doWebRequest(res.VenueID, strbldr.ToString());
                if (doWReqResult.Contains("error"))
                {
                    throw new Exception("LO(" + res.VenueID + ") - " + doWReqResult + " Data = " + strbldr.ToString());
                }
                else if (!string.IsNullOrEmpty(doWReqResult))
                {

                    SetResNoShow(res);
                }
            }



            return !string.IsNullOrEmpty(doWReqResult) && doWReqResult.Contains("enqueued") ? true : false;
        }

        /// <summary>
        /// Sets the NoShow bit on the reservation row for that venue and returns true when a row
        /// changed; errors are logged and rethrown.
        /// </summary>
        public static bool SetResNoShow(SdlReservation pRes)
        {
            string query = "";
            bool IsDone = false;
            try
            {
                query = "UPDATE SdReservations SET NoShow=@NoShow WHERE Row_ReservationID = " + pRes.Row_ReservationID + " AND VenueID = " + pRes.VenueID;

                using (SqlConnection conn = SdlDB.newConnection())
                {
                    using (SqlCommand cmd = new SqlCommand(query, conn))
                    {
                        cmd.Parameters.Add("@NoShow", System.Data.SqlDbType.Bit).Value = true;
                        conn.Open();
                        IsDone = cmd.ExecuteNonQuery() > 0 ? true : false;
                        conn.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                throw new Exception("Could not load the RateRules", ex);
            }
            return IsDone;
        }
        /// <summary>
        /// Reports an invalid card for a booking. Unlike the no-show report, it throws only when
        /// the response contains the "&lt;error&gt;" tag, and it returns true only for an
        /// "enqueued" response.
        /// </summary>
        public static bool BookingComReportInvalidCC(string pWebResNumber, int pVenueID)
        {
            string doWReqResult = "";
            System.Text.StringBuilder strbldr = new System.Text.StringBuilder();

            strbldr.Append("<reservation_id>" + pWebResNumber + "</reservation_id>");
            strbldr.Append("<report>cc_is_invalid</report>");

            doWReqResult = doWebRequest(pVenueID, strbldr.ToString());
            if (doWReqResult.Contains("<error>"))
            {
                throw new Exception("LO(" + pVenueID + ") - " + doWReqResult + " Data = " + strbldr.ToString());
            }
            return !string.IsNullOrEmpty(doWReqResult) && doWReqResult.Contains("enqueued") ? true : false;
        }
        public static bool BookingComReportStayChange(SdlReservation res, DateTime pNewDateDepart, decimal pNewTotal)
        {
            string doWReqResult = "";
            // Both IDs are required for the XML built below.
            if (String.IsNullOrEmpty(res.WebResNumber) || String.IsNullOrEmpty(res.RoomReservationID))
            {
                return false;
            }
            // Allowed only while the guest is in house (arrival on or before today, departure
            // today or later). The new departure must be today or later, differ from the current
            // one and fall after arrival, and the total must be positive. Example: arrival day 1,
            // departure day 5, today day 3. A new departure on day 4 passes, while day 5 or day 1
            // returns false.
            if (res.DateArrival > DateTime.Today.Date || res.DateDeparture < DateTime.Today.Date || pNewDateDepart.Date < DateTime.Today.Date || pNewDateDepart.Date == res.DateDeparture.Date || res.DateArrival.Date >= pNewDateDepart.Date || pNewTotal <= decimal.Zero)
            {
                return false;
            }

            System.Text.StringBuilder strbldr = new System.Text.StringBuilder();
            strbldr.Append("<reservation_id>" + res.WebResNumber + "</reservation_id>");
            strbldr.Append("<stay_change>");
            strbldr.Append("<roomreservation_id>" + res.RoomReservationID + "</roomreservation_id>");
            strbldr.Append("<checkin>" + res.DateArrival.ToString("yyyy-MM-dd") + "</checkin>");
            strbldr.Append("<checkout>" + pNewDateDepart.ToString("yyyy-MM-dd") + "</checkout>");
            // Formatted with two decimals using the current culture.
            strbldr.Append("<price>" + pNewTotal.ToString("0.00") + "</price>");
            strbldr.Append("</stay_change>");
            doWReqResult = doWebRequest(res.VenueID, strbldr.ToString());
            if (doWReqResult.Contains("<error>"))
            {
                throw new Exception("LO(" + res.VenueID + ") - " + doWReqResult + " Data = " + strbldr.ToString());
            }
            return !string.IsNullOrEmpty(doWReqResult) && doWReqResult.Contains("enqueued") ? true : false;
        }
        /// <summary>
        /// Sends a reporting payload for a venue. If the venue has no BookingCom user name and
        /// password, it returns an empty string and sends nothing. Otherwise the payload is wrapped
        /// in a request element with the credentials and logged with the password masked. It is
        /// then posted, and the response body is returned and logged. Web and other errors are
        /// logged and give an empty string, which the report methods treat as failure.
        /// </summary>
        public static string doWebRequest(int venueID, string data)
        {
            string result = string.Empty;
            try
            {
                SdlVenues.VenueCodes pVenueCodes = SdlVenues.getVenueCodes(venueID, SdlReservation.SyncType.BookingCom);


                if (string.IsNullOrEmpty(pVenueCodes.UserName) || string.IsNullOrEmpty(pVenueCodes.Password))
                {
                    return result;
                }
                data = "<request><username>" + pVenueCodes.UserName + "</username><password>" + pVenueCodes.Password + "</password>" + data + "</request>";
                SdlDB.WriteLog(data.Replace("<password>" + pVenueCodes.Password + "</password>", "<password>***</password>"), venueID, SdlDB.LogType.BookingCom, false);

                // Create a request using a URL that can receive a post. 

                System.Net.HttpWebRequest request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create("https://supply-xml.booking.com/hotels/xml/reporting");
                request.KeepAlive = false;
                // HTTP 1.0 with keep-alive off, so each call uses its own connection.
                request.ProtocolVersion = System.Net.HttpVersion.Version10;

                // Set the Method property of the request to POST.
                request.Method = "POST";

                // Create POST data and convert it to a byte array.
                byte[] byteArray = System.Text.Encoding.ASCII.GetBytes(data);

                // Set the ContentType property of the WebRequest.
                request.ContentType = "application/x-www-form-urlencoded";

                // Set the ContentLength property of the WebRequest.
                request.ContentLength = byteArray.Length;

                // Get the request stream.
                System.IO.Stream dataStream = request.GetRequestStream();

                // Write the data to the request stream.
                dataStream.Write(byteArray, 0, byteArray.Length);

                // Close the Stream object.
                dataStream.Close();

                // Get the response.
                System.Net.WebResponse response = request.GetResponse();

                // Get the stream containing content returned by the server.
                dataStream = response.GetResponseStream();

                // Open the stream using a StreamReader for easy access.
                System.IO.StreamReader reader = new System.IO.StreamReader(dataStream);

                // Read the content.
                result = reader.ReadToEnd();

                SdlDB.WriteLog(result, venueID, SdlDB.LogType.BookingCom, false);
            }
            catch (System.Net.WebException exW)
            {
                SdlDB.APIWriteLog(venueID, exW, SdlDB.LogType.BookingCom);
            }
            catch (Exception ex)
            {
                SdlDB.APIWriteLog(venueID, ex, SdlDB.LogType.BookingCom);
            }
            return result;
        }
        /*********** Booking.com end ********************/
        private static string mDefaultRateRuleMessage = "Rate Rule requirements not met !";
        /// <summary>
        /// Checks RateRules table data and validates whether selected RateName is eligible for selection by the quest.
        /// </summary>
        /// <returns>Returns blank if the rate rule is valid, else returns the validation message.</returns>
        public static string PassesRateRules(int pVenueID, int pChannelID, int pRateNameID, int pProductTypeID, DateTime pArrivalDate, DateTime pDepartureDate, bool pPublicRate = true)
        {
            string Message = string.Empty;
            if (pVenueID <= 0 || pChannelID <= 0 || pRateNameID <= 0 || pProductTypeID <= 0 || pArrivalDate == DateTime.MinValue || pDepartureDate == DateTime.MinValue)
            {
                return mDefaultRateRuleMessage;
            }
            try
            {
                // Loads the active, unfinished rules for this venue, channel, rate and product,
                // bundles them over arrival..departure and checks the segments in order, stopping
                // at the first message. Closed counts only when neither COA nor COD is set, and
                // COA takes precedence over COD. These flags block the stay in whichever segment
                // they appear, not only on the arrival or departure day.
                List<BrameviaRate.BundleMessage> BundledRules = bundleRateRules(getRateRules(pVenueID, pChannelID, pRateNameID, pProductTypeID), pArrivalDate, pDepartureDate, pProductTypeID);
                if (BundledRules.Count > 0)
                {
                    foreach (BrameviaRate.BundleMessage bundle in BundledRules)
                    {
                        if (bundle.Closed && !bundle.COA && !bundle.COD)
                        {
                            Message = "Room is Closed for selected dates.";
                        }
                        else if (bundle.COA)
                        {
                            Message = "Room can not Arrive on selected date.";
                        }
                        else if (bundle.COD)
                        {
                            Message = "Room can not Depart on selected date.";
                        }
                        else
                        {
                            if (bundle.MaxLos != 0)
                            {
                                // Stay length is departure minus arrival in days, and it is
                                // fractional if the times of day differ.
                                if (bundle.MaxLos < (pDepartureDate - pArrivalDate).TotalDays)
                                {
                                    Message = "Room can not be booked if the length of stay exceeds " + bundle.MaxLos.ToString() + " bed night/s.";
                                    SdlDB.WriteLog(Message + "\npArrivalDate : " + pArrivalDate + "\npDepartureDate : " + pDepartureDate, pVenueID, SdlDB.LogType.Debug, false);
                                    break;
                                }
                            }
                            if (bundle.MinLos != 0)
                            {
                                if (bundle.MinLos > (pDepartureDate - pArrivalDate).TotalDays)
                                {
                                    // The text shows MinLos - 1, so a minimum of 3 with a 2-night
                                    // stay fails because 3 > 2, and the message reads "does not
                                    // exceed 2".
                                    Message = "Room can not be booked if the length of stay does not exceed " + (bundle.MinLos - 1).ToString() + " bed night/s.";
                                    SdlDB.WriteLog(Message + "\npArrivalDate : " + pArrivalDate + "\npDepartureDate : " + pDepartureDate, pVenueID, SdlDB.LogType.Debug, false);
                                }
                            }
                        }
                        if (!string.IsNullOrEmpty(Message))
                        {
                            break;
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                SdlDB.WriteLog(exp, pVenueID, SdlDB.LogType.System);
                return mDefaultRateRuleMessage;
            }
            return Message;
        }

        /// <summary>
        /// Checks the given rate rule and validates whether the selected dates are eligible for selection by the quest.
        /// </summary>
        /// <returns>Returns blank if the rate rule is valid, else returns the validation message.</returns>
        public static string PassesRateRule(Rule pRateRule, int pVenueID, int pChannelID, DateTime pArrivalDate, DateTime pDepartureDate, bool pPublicRate = true)
        {
            string Message = string.Empty;
            // A negative rule type, or a missing venue, channel or date, gives the default
            // message.
            if (pRateRule.RuleType < 0 || pVenueID <= 0 || pChannelID <= 0 || pArrivalDate == DateTime.MinValue || pDepartureDate == DateTime.MinValue)
            {
                return mDefaultRateRuleMessage;
            }
            try
            {
                switch (pRateRule.RuleType)
                {
                    case (int)SdlDB.RateRuleType.Closed:
                        // Convert.ToBoolean treats any non-zero value as true; a closed rule
                        // blocks when the stay overlaps it, counting both ends.
                        if (Convert.ToBoolean(pRateRule.RuleValue)
                            && pArrivalDate <= pRateRule.ToDate && pDepartureDate >= pRateRule.FromDate)
                        {
                            Message = "Room is Closed for selected dates.";
                        }
                        break;
                    case (int)SdlDB.RateRuleType.ClosedOnArrival:
                        // Only the arrival date matters here, checked inclusively at both ends of
                        // the rule.
                        if (Convert.ToBoolean(pRateRule.RuleValue)
                            && pArrivalDate <= pRateRule.ToDate && pArrivalDate >= pRateRule.FromDate)
                        {
                            Message = "Room can not Arrive between " + pRateRule.FromDate.Date.ToString("dd MMMM yyyy") + " and " + pRateRule.ToDate.Date.ToString("dd MMMM yyyy");
                        }
                        break;
                    case (int)SdlDB.RateRuleType.ClosedOnDeparture:
                        if (Convert.ToBoolean(pRateRule.RuleValue)
                            && pDepartureDate <= pRateRule.ToDate && pDepartureDate >= pRateRule.FromDate)
                        {
                            Message = "Room can not Depart between " + pRateRule.FromDate.Date.ToString("dd MMMM yyyy") + " and " + pRateRule.ToDate.Date.ToString("dd MMMM yyyy");
                        }
                        break;
                    case (int)SdlDB.RateRuleType.MaximumStay:
                        // Applies only when arrival falls on or after FromDate and strictly before
                        // ToDate, so arriving on the rule's last day is not checked. A maximum of
                        // 7 with an 8-day stay fails because 7 < 8.
                        if (pArrivalDate < pRateRule.ToDate && pArrivalDate >= pRateRule.FromDate)
                        {
                            if (pRateRule.RuleValue < (pDepartureDate - pArrivalDate).TotalDays)
                            {
                                Message = "Room can not be booked if the length of stay exceeds " + pRateRule.RuleValue.ToString() + " bed night/s.";
                            }
                        }
                        break;
                    case (int)SdlDB.RateRuleType.MinimumStay:
                        if (pArrivalDate < pRateRule.ToDate && pArrivalDate >= pRateRule.FromDate)
                        {
                            if (pRateRule.RuleValue > (pDepartureDate - pArrivalDate).TotalDays)
                            {
                                Message = "Room can not be booked if the length of stay does not exceed " + (pRateRule.RuleValue - 1).ToString() + " bed night/s.";
                            }
                        }
                        break;
                    // Advance rule types never produce a message here.
                    default:
                        break;
                }
            }
            catch (Exception exp)
            {
                SdlDB.WriteLog(exp, pVenueID, SdlDB.LogType.System);
                return mDefaultRateRuleMessage;
            }
            return Message;
        }
    }
}
