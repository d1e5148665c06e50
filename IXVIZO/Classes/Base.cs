/*
 * Fetches the shared lookup lists from the LANBERIX service at start, and holds the plumbing every
 * form uses to talk to that service. Each public method of the nested LANBERIX class wraps one
 * proxy call in call<T>. That method opens a fresh proxy, disposes it afterwards and turns any
 * exception into a logged default value. Calls that return data through an out byte array go
 * through load, which also treats missing data as a failure. The Load*Cache methods turn those
 * arrays back into objects with deserialize and replace the static cache arrays, and serialize
 * does the reverse for outgoing objects.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using LanteLio;

namespace IXVIZO.Classes
{
    /// <summary>
    /// Base of the CRM's forms: the calls to the vendor's LANBERIX web service (nested LANBERIX, over the
    /// JalvaVel.LANBERIX SOAP proxy) and the lookup caches every form reads (users, support areas, products,
    /// statuses, contact types, countries).
    /// </summary>
    public class Base : Form
    {
        /// <summary>
        /// An entry of a combo box: an ID shown by its name.
        /// </summary>
        public struct ComboStruct
        {
            /// <summary>
            /// The value behind the entry, such as a user, area or status ID, which callers read
            /// back by casting the selected item to ComboStruct.
            /// </summary>
            public int mID;
            public string mName;

            /// <summary>
            /// Combo boxes display an item by its ToString, so the entry shows mName and keeps the
            /// ID out of sight.
            /// </summary>
            public override string ToString()
            {
                return mName;
            }
        }

        /// <summary>
        /// Loads every cache; the start calls it once before the main form opens. False when the service
        /// could not be reached.
        /// </summary>
        public static bool LoadCaches()
        {
            // Only the users load decides the result. The other five run whatever it returns and
            // their results are not checked, so a failed one leaves its earlier cache array in
            // place.
            bool lLoaded = LoadUsersCache();
            LoadSupportAreasCache();
            LoadProductsCache();
            LoadStatusesCache();
            LoadContactTypesCache();
            LoadCountriesCache();
            return lLoaded;
        }

        public static bool LoadUsersCache()
        {
            byte[] lData;
            // A false answer covers both an unreachable service and a reply without data, and it
            // leaves Users.mUsers as it was.
            if (!LANBERIX.LoadUsersCache(out lData)) return false;
            // The cast needs the service to send a serialized User array; any other type throws
            // InvalidCastException here.
            Users.mUsers = (User[])deserialize(lData);
            return true;
        }

        public static bool LoadSupportAreasCache()
        {
            byte[] lData;
            if (!LANBERIX.LoadSupportAreasCache(out lData)) return false;
            SupportAreas.mSupportAreas = (SupportArea[])deserialize(lData);
            return true;
        }

        public static bool LoadProductsCache()
        {
            byte[] lData;
            if (!LANBERIX.LoadProductsCache(out lData)) return false;
            Products.mProducts = (Product[])deserialize(lData);
            return true;
        }

        /// <summary>
        /// Venue statuses, ticket statuses and ticket priorities.
        /// </summary>
        public static bool LoadStatusesCache()
        {
            byte[] lVenue, lTicket, lPriority;
            // The || chain stops at the first failure, so later lists are not even requested. No
            // cache is replaced unless all three arrived, so the three lists are always swapped
            // together.
            if (!LANBERIX.LoadVenueStatusesCache(out lVenue) || !LANBERIX.LoadTicketStatusesCache(out lTicket) || !LANBERIX.LoadTicketPrioritiesCache(out lPriority)) return false;
            VenueStatuses.mVenueStatuses = (VenueStatus[])deserialize(lVenue);
            TicketStatuses.mStatuses = (TicketStatuses.Status[])deserialize(lTicket);
            TicketPriorities.mPriorities = (TicketPriorities.Priority[])deserialize(lPriority);
            return true;
        }

        public static bool LoadContactTypesCache()
        {
            byte[] lData;
            if (!LANBERIX.LoadContactTypesCache(out lData)) return false;
            DBCommands.ContactTypes.mContactTypes = (DBCommands.ContactTypes[])deserialize(lData);
            return true;
        }

        public static bool LoadCountriesCache()
        {
            byte[] lData;
            if (!LANBERIX.LoadCountriesCache(out lData)) return false;
            SdlCountries.mCountries = (SdlCountry[])deserialize(lData);
            return true;
        }

        /// <summary>
        /// Rebuilds an object graph written by serialize, or by the service in the same format.
        /// pData must not be null, since the MemoryStream constructor rejects null; load guarantees
        /// this for every cache call.
        /// </summary>
        public static object deserialize(byte[] pData)
        {
            using (MemoryStream lStream = new MemoryStream(pData))
            {
                return new BinaryFormatter().Deserialize(lStream);
            }
        }

        /// <summary>
        /// Writes pObject with BinaryFormatter, so its type must be marked serializable, and
        /// ToArray returns just the bytes written. The client form's copy pairs this with
        /// deserialize to make an independent duplicate.
        /// </summary>
        public static byte[] serialize(object pObject)
        {
            using (MemoryStream lStream = new MemoryStream())
            {
                new BinaryFormatter().Serialize(lStream, pObject);
                return lStream.ToArray();
            }
        }

        /// <summary>
        /// The LANBERIX web service. Each call opens the proxy at the address of the setting
        /// JalvaVel_LANBERIX_LANBERIX; a call that fails (service unreachable, fault) is logged and answers
        /// false, "" or -1.
        /// </summary>
        public static class LANBERIX
        {
            public enum ActivityCategory { HistoryRemarkDeleted = 1 }

            /// <summary>
            /// Every read builds a new proxy, so calls share no connection state and each one is
            /// disposed on its own.
            /// </summary>
            private static global::JalvaVel.LANBERIX.LANBERIX Service
            {
                get { return new global::JalvaVel.LANBERIX.LANBERIX(); }
            }

            /// <summary>
            /// Runs pCall on a new proxy inside using, so the proxy is disposed even when pCall
            /// throws. Any exception, such as a SOAP fault or a timeout, is written with
            /// DBCommands.WriteLog and replaced by pFailed. Callers never see the exception and can
            /// tell failure only by the default value.
            /// </summary>
            private static T call<T>(Func<global::JalvaVel.LANBERIX.LANBERIX, T> pCall, T pFailed)
            {
                try
                {
                    using (global::JalvaVel.LANBERIX.LANBERIX lService = Service)
                    {
                        return pCall(lService);
                    }
                }
                catch (Exception ex)
                {
                    DBCommands.WriteLog(ex, -1);
                    return pFailed;
                }
            }

            /// <summary>
            /// Func cannot declare an out parameter, so calls that return data through one are
            /// passed as this delegate instead.
            /// </summary>
            private delegate bool OutCall(global::JalvaVel.LANBERIX.LANBERIX pService, out byte[] pData);

            private static bool load(OutCall pCall, out byte[] pData)
            {
                // A lambda cannot use the out parameter pData directly, so the data is caught in
                // this local and copied out after the call.
                byte[] lData = null;
                bool lResult = call(s => pCall(s, out lData), false);
                pData = lData;
                // Success needs both the service's true answer and actual data. A true reply with
                // null data counts as failure, and pData still receives whatever arrived, which is
                // null in that case.
                return lResult && lData != null;
            }

            public static bool SearchClients(string pWhere, out byte[] pClients) { return load((JalvaVel.LANBERIX.LANBERIX s, out byte[] d) => s.SearchClients(pWhere, out d), out pClients); }
            public static bool LoadClient(int pClientID, out byte[] pClientData) { return load((JalvaVel.LANBERIX.LANBERIX s, out byte[] d) => s.LoadClient(pClientID, out d), out pClientData); }
            public static bool SaveClient(byte[] pClientData) { return call(s => s.SaveClient(pClientData), false); }
            public static int GetClientID(string pName) { return call(s => s.GetClientID(pName), -1); }
            public static string GetClientName(int pClientID) { return call(s => s.GetClientName(pClientID), ""); }
            public static string GetClientContactName(int pContactID) { return call(s => s.GetClientContactName(pContactID), ""); }
            public static bool GetCompanyGroupList(out byte[] pCompanyGroupList) { return load((JalvaVel.LANBERIX.LANBERIX s, out byte[] d) => s.GetCompanyGroupList(out d), out pCompanyGroupList); }
            public static bool GetSerial(int pClientID, out string pSerial)
            {
                // Starts empty so that a failed call leaves pSerial as an empty string rather than
                // null.
                string lSerial = "";
                bool lResult = call(s => s.GetSerial(pClientID, out lSerial), false);
                pSerial = lSerial;
                return lResult;
            }
            /// <summary>
            /// Unlike the other int calls, a failure here answers 0, which callers cannot tell
            /// apart from an empty count.
            /// </summary>
            public static int CountRows(string pTable, string pWhere) { return call(s => s.CountRows(pTable, pWhere), 0); }
            public static bool VenueMessagesDue(int pClientID) { return call(s => s.VenueMessagesDue(pClientID), false); }

            public static string GetProspectName(int pProspectID) { return call(s => s.GetProspectName(pProspectID), ""); }
            public static bool LoadProspect(int pProspectID, out byte[] pProspectData) { return load((JalvaVel.LANBERIX.LANBERIX s, out byte[] d) => s.LoadProspect(pProspectID, out d), out pProspectData); }
            public static bool DeleteRemark(int pRemarksID) { return call(s => s.DeleteRemark(pRemarksID), false); }
            public static bool DeleteProspectRemark(int pRemarksID) { return call(s => s.DeleteProspectRemark(pRemarksID), false); }
            /// <summary>
            /// The enum travels as its number, so HistoryRemarkDeleted is sent as 1.
            /// </summary>
            public static bool SaveActivity(string pDetails, ActivityCategory pCategory, int pDataID, int pUserID) { return call(s => s.SaveActivity(pDetails, (int)pCategory, pDataID, pUserID), false); }

            public static bool LoadTickets(string pWhere, out byte[] pTickets) { return load((JalvaVel.LANBERIX.LANBERIX s, out byte[] d) => s.LoadTickets(pWhere, out d), out pTickets); }
            public static bool LoadTicket(int pTicketID, out byte[] pTicketData) { return load((JalvaVel.LANBERIX.LANBERIX s, out byte[] d) => s.LoadTicket(pTicketID, out d), out pTicketData); }
            public static bool SaveTicket(byte[] pTicketData, out int pTicketID)
            {
                // Stays -1 when the call throws, so pTicketID is -1 whenever the failure came from
                // an exception.
                int lTicketID = -1;
                bool lResult = call(s => s.SaveTicket(pTicketData, out lTicketID), false);
                pTicketID = lTicketID;
                return lResult;
            }
            public static bool CalcTickets(int pUserID, out byte[] pDescriptions) { return load((JalvaVel.LANBERIX.LANBERIX s, out byte[] d) => s.CalcTickets(pUserID, out d), out pDescriptions); }

            public static bool LoadMessages(string pWhere, out byte[] pMessages) { return load((JalvaVel.LANBERIX.LANBERIX s, out byte[] d) => s.LoadMessages(pWhere, out d), out pMessages); }
            public static bool LoadProspectMessages(string pWhere, out byte[] pMessages) { return load((JalvaVel.LANBERIX.LANBERIX s, out byte[] d) => s.LoadProspectMessages(pWhere, out d), out pMessages); }
            public static bool LoadMessage(int pMessageID, out byte[] pMessageData) { return load((JalvaVel.LANBERIX.LANBERIX s, out byte[] d) => s.LoadMessage(pMessageID, out d), out pMessageData); }
            public static bool LoadProspectMessage(int pMessageID, out byte[] pMessageData) { return load((JalvaVel.LANBERIX.LANBERIX s, out byte[] d) => s.LoadProspectMessage(pMessageID, out d), out pMessageData); }
            public static bool SaveMessage(byte[] pMessageData) { return call(s => s.SaveMessage(pMessageData), false); }
            public static bool SaveProspectMessage(byte[] pMessageData) { return call(s => s.SaveProspectMessage(pMessageData), false); }
            public static bool DeleteMessage(int pMessageID) { return call(s => s.DeleteMessage(pMessageID), false); }
            public static bool DeleteProspectMessage(int pMessageID) { return call(s => s.DeleteProspectMessage(pMessageID), false); }

            public static bool LoadSupportArea(int pSupportAreaID, out byte[] pSupportAreaData) { return load((JalvaVel.LANBERIX.LANBERIX s, out byte[] d) => s.LoadSupportArea(pSupportAreaID, out d), out pSupportAreaData); }
            public static bool SaveSupportArea(byte[] pSupportAreaData) { return call(s => s.SaveSupportArea(pSupportAreaData), false); }
            public static bool DeleteArea(int pSupportAreaID) { return call(s => s.DeleteArea(pSupportAreaID), false); }
            public static bool SaveCreatedProduct(byte[] pProducts) { return call(s => s.SaveCreatedProduct(pProducts), false); }
            public static bool UpdateIXVIZOProducts(byte[] pProducts) { return call(s => s.UpdateIXVIZOProducts(pProducts), false); }
            public static bool DeleteIXVIZOProducts(byte[] pProducts) { return call(s => s.DeleteIXVIZOProducts(pProducts), false); }

            public static bool IsAdministrator(int pUserID) { return call(s => s.IsAdministrator(pUserID), false); }
            public static string GetGlobalMessage() { return call(s => s.GetGlobalMessage(), ""); }
            public static bool UpdateGlobalMessage(string pMessage) { return call(s => s.UpdateGlobalMessage(pMessage), false); }

            public static bool LoadUsersCache(out byte[] pData) { return load((JalvaVel.LANBERIX.LANBERIX s, out byte[] d) => s.LoadUsersCache(out d), out pData); }
            public static bool LoadSupportAreasCache(out byte[] pData) { return load((JalvaVel.LANBERIX.LANBERIX s, out byte[] d) => s.LoadSupportAreasCache(out d), out pData); }
            public static bool LoadProductsCache(out byte[] pData) { return load((JalvaVel.LANBERIX.LANBERIX s, out byte[] d) => s.LoadProductsCache(out d), out pData); }
            public static bool LoadVenueStatusesCache(out byte[] pData) { return load((JalvaVel.LANBERIX.LANBERIX s, out byte[] d) => s.LoadVenueStatusesCache(out d), out pData); }
            public static bool LoadTicketStatusesCache(out byte[] pData) { return load((JalvaVel.LANBERIX.LANBERIX s, out byte[] d) => s.LoadTicketStatusesCache(out d), out pData); }
            public static bool LoadTicketPrioritiesCache(out byte[] pData) { return load((JalvaVel.LANBERIX.LANBERIX s, out byte[] d) => s.LoadTicketPrioritiesCache(out d), out pData); }
            public static bool LoadContactTypesCache(out byte[] pData) { return load((JalvaVel.LANBERIX.LANBERIX s, out byte[] d) => s.LoadContactTypesCache(out d), out pData); }
            public static bool LoadCountriesCache(out byte[] pData) { return load((JalvaVel.LANBERIX.LANBERIX s, out byte[] d) => s.LoadCountriesCache(out d), out pData); }
        }
    }
}
