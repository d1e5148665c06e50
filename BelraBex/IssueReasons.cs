/*
 * Reads and maintains the issue reasons in GarletorIssueReasons. LoadAll returns the text of
 * active reasons in ReasonID order. SaveNewReason reactivates an existing reason with the same
 * text, or inserts it as a new active row with the next sequence ID.
 */
using DatabaseHandlers.DatabaseInterface;
using System;
using System.Collections.Generic;
using System.Data.Common;
using DatabaseHandlers;
using SBase;

namespace BelraBex
{
    public class IssueReasons
    {
        public static List<string> LoadAll()
        {
            try
            {
                // Inactive reasons are filtered out here, so a deactivated reason drops out of the
                // list until SaveNewReason turns it back on.
                string SQL = "SELECT Reason FROM GarletorIssueReasons WHERE IsActive=" + DatabaseHandler.SQLBoolean(true) + " ORDER BY ReasonID";
                List<string> reasons = new List<string>();
                using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
                {
                    db.CreateCommand(SQL);

                    using (DbDataReader dr = db.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            reasons.Add(db.SQLGetString(dr, 0));
                        }
                    }
                }

                return reasons;
            }
            catch (Exception ex)
            {
                throw new Exception("Could not load all the IssueReasons", ex);
            }
        }
        public static bool SaveNewReason(string pReason)
        {
            bool boolToREturn = false;
            string textBoxValue = "";
            // Any row with the same text counts, active or not, so saving a known reason sets
            // IsActive again instead of adding a duplicate. This count runs outside the try, so
            // its errors are not wrapped.
            if (Utils.CountRows("GarletorIssueReasons","WHERE Reason=" + Utils.SQLString(pReason, false)) > 0)
            {
                textBoxValue = "UPDATE GarletorIssueReasons SET IsActive=" + DatabaseHandler.SQLBoolean(true) + " WHERE Reason=" + Utils.SQLString(pReason, false);
            }
            else
            {
                int pID = GarletorSequence.GetNextValue("GarletorIssueReasons");

                textBoxValue = "INSERT INTO GarletorIssueReasons (ReasonID,Reason,IsActive) VALUES (" + Utils.SQLSetIdStr(pID) + "," + Utils.SQLString(pReason, false) + "," + DatabaseHandler.SQLBoolean(true) + ")";
            }
            
            try
            {
                using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
                {
                    db.CreateCommand(textBoxValue);
                    db.ExecuteNonQuery();
                }

                // Only reached when the statement ran, so the method returns true on success and
                // throws rather than returning false.
                boolToREturn = true;
            }
            catch (Exception ex)
            {
                throw new Exception("Could not save Issue Reason", ex);
            }

            return boolToREturn;
        }
    }
}
