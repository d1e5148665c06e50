/*
 * Takes a JSON object from the accounting package and records in GarletorPastelMappings which
 * external ID, GUID or code belongs to one exported item. The first of the keys in MappingKeys
 * that has a positive value picks the key column. Any earlier mapping for that item is deleted and
 * the new row is inserted in the same command, so each item keeps one mapping. A reservation is
 * keyed on its contact as well, so one reservation can hold a mapping for each contact. Bad input
 * returns false with a message and never reaches the database.
 */
using System;
using System.Data;
using System.Linq;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using Newtonsoft.Json.Linq;

namespace BelraBex
{
    public partial class SdlAccountingExports
    {
        // What a mapping belongs to: an account, a guest (reservation and contact), an invoice, a revenue centre or a close.
        static readonly string[] MappingKeys = { "AccountID", "ReservationID", "InvoiceID", "PosRevenueID", "CloseID" };

        /// <summary>
        /// Stores what the accounting package sends back for an exported item: its ID, GUID or code there
        /// (GarletorPastelMappings, which the exports read). pMessage tells why nothing was stored.
        /// </summary>
        public static bool UpdateAccountingData(JObject pAccountingData, out string pMessage)
        {
            pMessage = string.Empty;
            // Order decides the key: {"InvoiceID":7,"AccountID":3} picks AccountID because it
            // comes first in MappingKeys. Zero, negative and missing values all count as absent. A
            // null object leaves lKey null and is reported the same way as an object with no key.
            string lKey = pAccountingData == null ? null : MappingKeys.FirstOrDefault(k => pAccountingData.Value<int?>(k) > 0);
            if (lKey == null)
            {
                pMessage = "No AccountID, ReservationID, InvoiceID, PosRevenueID or CloseID given";
                return false;
            }
            int? lInternalID = pAccountingData.Value<int?>("Pastel_InternalID");
            Guid? lGuid = pAccountingData.Value<Guid?>("InternalGuid");
            string lCode = pAccountingData.Value<string>("InternalCode");
            string lContactID = pAccountingData.Value<string>("contactid");
            // One of the three external values is enough, and the others are stored as NULL.
            // Because only null is tested, an empty InternalCode counts as given.
            if (lInternalID == null && lGuid == null && lCode == null)
            {
                pMessage = "No Pastel_InternalID, InternalGuid or InternalCode given";
                return false;
            }
            // lKey is always one of the five fixed names in MappingKeys. For ReservationID the row
            // also matches on contactid, so the delete replaces only that contact's mapping.
            string lWhere = lKey + "=@ID" + (lKey == "ReservationID" ? " AND contactid=@contactid" : "");
            using (IDatabase lDb = DatabaseHandler.GetDatabaseHandler())
            {
                // Delete then insert runs as one batch on one command. contactid is written for
                // every key, not only for reservations.
                lDb.CreateCommand("DELETE FROM GarletorPastelMappings WHERE " + lWhere + "; " +
                                  "INSERT INTO GarletorPastelMappings (" + lKey + ",contactid,Pastel_InternalID,InternalGuid,InternalCode) VALUES (@ID,@contactid,@InternalID,@InternalGuid,@InternalCode)");
                // Value<int> here is positive, because lKey was chosen on that condition.
                lDb.AddParameter("@ID", DbType.Int32, pAccountingData.Value<int>(lKey), ParameterDirection.Input);
                lDb.AddParameter("@contactid", DbType.String, (object)lContactID ?? DBNull.Value, ParameterDirection.Input);
                lDb.AddParameter("@InternalID", DbType.Int32, (object)lInternalID ?? DBNull.Value, ParameterDirection.Input);
                lDb.AddParameter("@InternalGuid", DbType.Guid, (object)lGuid ?? DBNull.Value, ParameterDirection.Input);
                lDb.AddParameter("@InternalCode", DbType.String, (object)lCode ?? DBNull.Value, ParameterDirection.Input);
                lDb.ExecuteNonQuery();
            }
            return true;
        }
    }
}
