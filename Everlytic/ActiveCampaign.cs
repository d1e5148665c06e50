/*
 * Uploads a list of guest reservation records to the ActiveCampaign REST API as contacts that
 * carry custom field values. UploadActiveCampaign first sets the static base URL and API key,
 * which every helper reads, so they must be set before any request is made. It then makes sure
 * each custom field in the fixed list from loadCustomFields exists remotely, and records the
 * remote id on each definition. For each record with an email it finds the contact id by email
 * when none is stored, builds the contact JSON with values keyed by those field ids, and creates
 * or updates the contact. New contact ids are written back into the caller's list.
 */
using Newtonsoft.Json.Linq;
using SBase;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;
using System.Linq;
using LogType = SBase.Utils.LogType;
using SurveyInfo = Everlytic.Everlytic.SurveyInfo;

namespace Everlytic
{
    public class ActiveCampaign
    {
        /// <summary>
        /// Shared by every request method; UploadActiveCampaign replaces it on each call by
        /// formatting the configured ActiveCampaignBaseUrl setting with the account name.
        /// </summary>
        private static string mBaseUrl = ".api-us1.com/api/3";
        /// <summary>
        /// Sent as the Api-Token header on every request; UploadActiveCampaign overwrites it with
        /// pAPIKey before any request is made.
        /// </summary>
        private static string mAPIKey = "YOUR_ACTIVECAMPAIGN_API_KEY";

        /// <summary>
        /// Returns true only when every record whose email contains '@' was written. It returns
        /// false at the first failure: bad arguments, field setup failure, a non-JSON or error
        /// reply, or any exception. Records handled before the failure stay uploaded, and their
        /// ActiveCampaignID and SaveActiveCampaignID stay updated in pSurveyInfo.
        /// </summary>
        public static bool UploadActiveCampaign(int pVenueID, ref List<SurveyInfo> pSurveyInfo, string pAPIKey, string pAccountName)
        {
            try
            {
                // Nothing is sent unless there are records, a key and an account name.
                if (pSurveyInfo == null || pSurveyInfo.Count <= 0 || string.IsNullOrEmpty(pAPIKey) || string.IsNullOrEmpty(pAccountName))
                    return false;

                // These must be set before loadCustomFields and the helpers run, because every URL
                // and header below is built from them.
                mAPIKey = pAPIKey;
                mBaseUrl = string.Format(Properties.Settings.Default.ActiveCampaignBaseUrl, pAccountName);

                // The fixed definitions come back without ids. createUpdateCustomFields adds the
                // remote "id" to each one in place, and getFieldID later reads those ids to key
                // the field values.
                JArray fields = loadCustomFields();
                if (!createUpdateCustomFields(ref fields))
                    return false;
                
                for (int I = 0; I < pSurveyInfo.Count; I++)
                {
                    // Records without '@' are skipped and left unchanged. A null Email throws
                    // here, and the catch below turns that into false.
                    if (!pSurveyInfo[I].Email.Contains("@"))
                        continue;
                    SurveyInfo info = pSurveyInfo[I];
                    string webResult = "";

                    // With no stored id, the contact is looked up by email. The first match's id
                    // is taken and flagged for saving, so the request below becomes an update
                    // instead of creating a duplicate contact.
                    if (string.IsNullOrEmpty(info.ActiveCampaignID))
                    {
                        JArray users = getContacts(info.Email);
                        if (!users.IsNullOrEmpty() && !users[0]["id"].IsNullOrEmpty())
                        {
                            info.ActiveCampaignID = users[0]["id"].GetValue<string>();
                            info.SaveActiveCampaignID = !string.IsNullOrEmpty(info.ActiveCampaignID);
                        }
                    }
                    
                    // Only whole days count. For example, arrival on the 10th at 14:00 and
                    // departure on the 13th at 10:00 is 2 days 20 hours, which gives 2 nights.
                    int nights = (info.Departure - info.Arrival).Days;

                    JObject userInfo = new JObject();
                    userInfo["firstName"] = info.FirstName;
                    userInfo["lastName"] = info.LastName;
                    userInfo["email"] = info.Email.Contains("@") ? info.Email : "";
                    // Each entry pairs a remote field id from getFieldID with a string value.
                    // Dates are sent as yyyyMMdd. A birthday or anniversary at or below the
                    // SqlDateTime minimum is sent as an empty string. RATE_AMOUNT is the total
                    // divided by nights: for example, 3000 over 3 nights gives "1000.00". When
                    // nights is 0 or negative, the full total is sent.
                    userInfo["fieldValues"] = 
                        new JArray()
                        {
                            new JObject(){ {"field", getFieldID(fields, "GUEST_NAME_ID")}, {"value", info.ContactID.ToString() } },
                            new JObject(){ {"field", getFieldID(fields, "LANGUAGE")}, {"value", info.Language } },
                            new JObject(){ {"field", getFieldID(fields, "TITLE")}, {"value", info.Title } },
                            new JObject(){ {"field", getFieldID(fields, "COUNTRY")}, {"value", info.Nationality } },
                            new JObject(){ {"field", getFieldID(fields, "BIRTHDAY")}, {"value", info.BirthDate <= SqlDateTime.MinValue.Value ? "" : info.BirthDate.ToString("yyyyMMdd") } },
                            new JObject(){ {"field", getFieldID(fields, "WEDDING_ANNIVERSARY")}, {"value", info.AnniversaryDate  <= SqlDateTime.MinValue.Value ? "" : info.AnniversaryDate.ToString("yyyyMMdd") } },
                            new JObject(){ {"field", getFieldID(fields, "GUEST_PHONE")}, {"value", info.Mobile } },
                            new JObject(){ {"field", getFieldID(fields, "CONFIRMATION_NO")}, {"value", info.ReservationID.ToString() } },
                            new JObject(){ {"field", getFieldID(fields, "TRAVEL_AGENT")}, {"value", info.BookedBy } },
                            new JObject(){ {"field", getFieldID(fields, "CONTACT_NAME")}, {"value", info.BookedByContact } },
                            new JObject(){ {"field", getFieldID(fields, "ARRIVAL")}, {"value", info.Arrival.ToString("yyyyMMdd") } },
                            new JObject(){ {"field", getFieldID(fields, "DEPART")}, {"value", info.Departure.ToString("yyyyMMdd") } },
                            new JObject(){ {"field", getFieldID(fields, "NIGHTS")}, {"value", nights.ToString() } },
                            new JObject(){ {"field", getFieldID(fields, "ADULTS")}, {"value", info.Adults.ToString() } },
                            new JObject(){ {"field", getFieldID(fields, "CHILDREN")}, {"value", info.Children.ToString() } },
                            new JObject(){ {"field", getFieldID(fields, "RATE_CODE")}, {"value", info.RateName } },
                            new JObject(){ {"field", getFieldID(fields, "ROOM_CLASS")}, {"value", info.RoomType } },
                            new JObject(){ {"field", getFieldID(fields, "RATE_AMOUNT")}, {"value", (nights > 0 ? info.RateTotal/nights : info.RateTotal).ToString("0.00") } },
                            new JObject(){ {"field", getFieldID(fields, "RESERVATION_STATUS")}, {"value", info.ReservationStatus } },
                            new JObject(){ {"field", getFieldID(fields, "MARKET_CODE")}, {"value", info.ReservationReason } },
                            new JObject(){ {"field", getFieldID(fields, "SOURCE")}, {"value", info.BusinessSource } },
                            new JObject(){ {"field", getFieldID(fields, "SPECIAL_REQUESTS")}, {"value", info.ContactRequests } },
                            new JObject(){ {"field", getFieldID(fields, "BOOKING_NOTES")}, {"value", info.Remarks } },
                        };

                    // The API expects the contact under a top-level "contact" key.
                    JObject dataInfo = new JObject() { {"contact", userInfo } };

                    // With no id the request is a POST to /contacts, which creates a contact. With
                    // an id it is a PUT to /contacts/{id}, which updates that contact.
                    webResult = WebRequests.DoWebRequest(new WebRequests.RequestStruct()
                    {
                        Data = dataInfo.ConvertJsonToString(),
                        URL = mBaseUrl + @"/contacts" + (string.IsNullOrEmpty(info.ActiveCampaignID) ? "" : "/" + info.ActiveCampaignID),
                        Method = string.IsNullOrEmpty(info.ActiveCampaignID) ? "POST" : "PUT",
                        ContentType = "application/json",
                        LogType = LogType.CustomXMLLog,
                        ExtraHeaders = new List<WebRequests.ExtraHeader>() { new WebRequests.ExtraHeader("Api-Token", mAPIKey) }
                    });

                    // A reply that is empty or does not start with '{' counts as a failure. So
                    // does a reply holding an "errors" or "message" key. Either one stops the
                    // whole upload.
                    if (!string.IsNullOrEmpty(webResult) && webResult.StartsWith("{"))
                    {
                        JObject jsonResult = JObject.Parse(webResult);
                        if (jsonResult.IsNullOrEmpty() || !jsonResult["errors"].IsNullOrEmpty() || !jsonResult["message"].IsNullOrEmpty())
                            return false;

                        // Only a newly created contact needs its id taken from contact.id in the
                        // reply. A contact that was found or updated already has one.
                        if (string.IsNullOrEmpty(info.ActiveCampaignID))
                        {
                            info.ActiveCampaignID = jsonResult["contact"]["id"].GetValue<string>();
                            info.SaveActiveCampaignID = !string.IsNullOrEmpty(info.ActiveCampaignID);
                        }
                        // The updated record is stored back at its position, so the caller sees
                        // the new id and save flag.
                        pSurveyInfo[I] = info;
                    }
                    else
                        return false;
                }

            }
            catch
            {
                // Any exception ends the upload with false, including a JSON parse error or a
                // missing key in a reply.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Finds the field whose title matches pTitle, ignoring case, and returns its id. When the
        /// list is empty, or no match with a non-empty id exists, it returns the title itself, so
        /// the request still carries something in "field".
        /// </summary>
        private static string getFieldID(JArray fields, string pTitle)
        {
            if (fields.IsNullOrEmpty())
                return pTitle;
            
            JObject field = (JObject)fields.FirstOrDefault(F => !F["title"].IsNullOrEmpty() && F["title"].ToString().ToUpper() == pTitle.ToUpper());
            if (!field.IsNullOrEmpty() && !field["id"].IsNullOrEmpty() && !string.IsNullOrEmpty(field["id"].ToString()))
                return field["id"].ToString();

            return pTitle;
        }

        /// <summary>
        /// For each wanted field, a remote field with the same title, ignoring case, supplies its
        /// id. Otherwise the definition is created with a POST to /fields and the id is taken from
        /// the reply. Ids are written into the JObjects inside pFields, which the caller reads
        /// afterwards. It returns false at the first failed creation and leaves later fields
        /// without ids.
        /// </summary>
        private static bool createUpdateCustomFields(ref JArray pFields)
        {
            JArray currentFields = getCustomFields();
            foreach (JObject field in pFields)
            {
                // insertField is set true when a matching remote field was found, so the POST
                // below runs only when it stays false.
                bool insertField = false;
                if (!currentFields.IsNullOrEmpty())
                {
                    foreach (JObject currentField in currentFields)
                    {
                        if (currentField["title"].ToString().ToUpper() == field["title"].ToString().ToUpper())
                        {
                            field["id"] = currentField["id"].ToString();
                            insertField = true;
                            break;
                        }
                    }
                }

                if (!insertField)
                {
                    // The definition is sent under a "field" key, with its title, type, descript,
                    // defval, visible and isrequired values.
                    JObject jobjRequest = new JObject() { { "field", field } };
                    string webResult = WebRequests.DoWebRequest(new WebRequests.RequestStruct()
                    {
                        Data = jobjRequest.ConvertJsonToString(),
                        URL = mBaseUrl + @"/fields",
                        Method = "POST",
                        ContentType = "application/json",
                        LogType = LogType.CustomXMLLog,
                        ExtraHeaders = new List<WebRequests.ExtraHeader>() { new WebRequests.ExtraHeader("Api-Token", mAPIKey) }
                    });

                    if (!string.IsNullOrEmpty(webResult) && webResult.StartsWith("{"))
                    {
                        JObject jsonResult = JObject.Parse(webResult);
                        // The new field's id must come at the top level of the reply. Without it
                        // the setup counts as failed.
                        if (jsonResult.IsNullOrEmpty() || !jsonResult["errors"].IsNullOrEmpty() || !jsonResult["message"].IsNullOrEmpty() || 
                            jsonResult["id"].IsNullOrEmpty())
                            return false;
                        
                        field["id"] = jsonResult["id"].ToString();
                    }
                    else
                        return false;
                }
            }

            return true;
        }


        /// <summary>
        /// Returns a fresh array of 23 text field definitions, one for each title used in
        /// fieldValues. It is rebuilt on each call, so ids set on it by one upload never carry over
        /// to the next.
        /// </summary>
        private static JArray loadCustomFields()
        {
            return new JArray()
            {
                new JObject() { { "title", "GUEST_NAME_ID" }, { "type", "text" }, { "descript", "Language" }, { "defval", "English" }, { "visible", 1 }, { "isrequired", 1 } },
                new JObject() { { "title", "LANGUAGE" }, { "type", "text" }, { "descript", "Language" }, { "defval", "English" }, { "visible", 1 }, { "isrequired", 1 } },
                new JObject() { { "title", "TITLE" }, { "type", "text" }, { "descript", "Title" }, { "defval", "Mr" }, { "visible", 1 }, { "isrequired", 1 } },
                new JObject() { { "title", "COUNTRY" }, { "type", "text" }, { "descript", "Country" }, { "defval", "South Africa" }, { "visible", 1 }, { "isrequired", 1 } },
                new JObject() { { "title", "BIRTHDAY" }, { "type", "text" }, { "descript", "Birthday" }, { "defval", "" }, { "visible", 1 }, { "isrequired", 0 } },
                new JObject() { { "title", "WEDDING_ANNIVERSARY" }, { "type", "text" }, { "descript", "Wedding Anniversary" }, { "defval", "" }, { "visible", 1 }, { "isrequired", 0 } },
                new JObject() { { "title", "GUEST_PHONE" }, { "type", "text" }, { "descript", "Guest Phone" }, { "defval", "" }, { "visible", 1 }, { "isrequired", 0 } },
                new JObject() { { "title", "CONFIRMATION_NO" }, { "type", "text" }, { "descript", "Confirmation no" }, { "defval", "" }, { "visible", 1 }, { "isrequired", 0 } },
                new JObject() { { "title", "TRAVEL_AGENT" }, { "type", "text" }, { "descript", "Travel Agent" }, { "defval", "" }, { "visible", 1 }, { "isrequired", 0 } },
                new JObject() { { "title", "CONTACT_NAME" }, { "type", "text" }, { "descript", "Travel Agent contact" }, { "defval", "" }, { "visible", 1 }, { "isrequired", 0 } },
                new JObject() { { "title", "ARRIVAL" }, { "type", "text" }, { "descript", "Arrival date" }, { "defval", "" }, { "visible", 1 }, { "isrequired", 0 } },
                new JObject() { { "title", "DEPART" }, { "type", "text" }, { "descript", "Departure date" }, { "defval", "" }, { "visible", 1 }, { "isrequired", 0 } },
                new JObject() { { "title", "NIGHTS" }, { "type", "text" }, { "descript", "Nights" }, { "defval", "" }, { "visible", 1 }, { "isrequired", 0 } },
                new JObject() { { "title", "ADULTS" }, { "type", "text" }, { "descript", "Adults" }, { "defval", "" }, { "visible", 1 }, { "isrequired", 0 } },
                new JObject() { { "title", "CHILDREN" }, { "type", "text" }, { "descript", "Children" }, { "defval", "" }, { "visible", 1 }, { "isrequired", 0 } },
                new JObject() { { "title", "RATE_CODE" }, { "type", "text" }, { "descript", "Rate Name" }, { "defval", "" }, { "visible", 1 }, { "isrequired", 0 } },
                new JObject() { { "title", "ROOM_CLASS" }, { "type", "text" }, { "descript", "Room" }, { "defval", "" }, { "visible", 1 }, { "isrequired", 0 } },
                new JObject() { { "title", "RATE_AMOUNT" }, { "type", "text" }, { "descript", "Rate Amount" }, { "defval", "" }, { "visible", 1 }, { "isrequired", 0 } },
                new JObject() { { "title", "RESERVATION_STATUS" }, { "type", "text" }, { "descript", "Reservation Status" }, { "defval", "" }, { "visible", 1 }, { "isrequired", 0 } },
                new JObject() { { "title", "MARKET_CODE" }, { "type", "text" }, { "descript", "Market Code" }, { "defval", "" }, { "visible", 1 }, { "isrequired", 0 } },
                new JObject() { { "title", "SOURCE" }, { "type", "text" }, { "descript", "Source" }, { "defval", "" }, { "visible", 1 }, { "isrequired", 0 } },
                new JObject() { { "title", "SPECIAL_REQUESTS" }, { "type", "text" }, { "descript", "Special Request" }, { "defval", "" }, { "visible", 1 }, { "isrequired", 0 } },
                new JObject() { { "title", "BOOKING_NOTES" }, { "type", "text" }, { "descript", "Booking Notes" }, { "defval", "" }, { "visible", 1 }, { "isrequired", 0 } },
            };
        }

        /// <summary>
        /// Returns every remote field once per title, ignoring case. It returns an empty array when
        /// the first request gives no JSON.
        /// </summary>
        private static JArray getCustomFields()
        {
            JArray customFields = new JArray();
            // Pages through the fields 100 at a time. The offset grows by every field read, while
            // only titles not already collected are kept. Paging stops when meta.total is at
            // most the number read, or on a non-JSON reply. Example: a total of 230 reads
            // offsets 0, 100 and 200.
            int resultCount = 100;
            int totalOffset = 0;

            while (true)
            {
                string webResult = WebRequests.DoWebRequest(new WebRequests.RequestStruct()
                {
                    URL = string.Format("{0}/fields?limit={1}&offset={2}", mBaseUrl, resultCount, totalOffset),
                    Method = "GET",
                    LogType = LogType.CustomXMLLog,
                    ExtraHeaders = new List<WebRequests.ExtraHeader>() { new WebRequests.ExtraHeader("Api-Token", mAPIKey) }
                });

                if (!string.IsNullOrEmpty(webResult) && webResult.StartsWith("{"))
                {
                    JObject jsonResult = JObject.Parse(webResult);
                    if (!jsonResult.IsNullOrEmpty() && !jsonResult["fields"].IsNullOrEmpty())
                    {
                        JArray fields = (JArray)jsonResult["fields"];
                        if (!fields.IsNullOrEmpty())
                        {
                            foreach (JObject field in fields)
                            {
                                // The offset counts every field read, duplicates included, so the
                                // next page starts right after this one.
                                totalOffset++;
                                if (!customFields.Any(F => F["title"].ToString().ToUpper() == field["title"].ToString().ToUpper()))
                                {
                                    customFields.Add(field);
                                }
                            }
                        }
                    }

                    if (jsonResult.IsNullOrEmpty() || jsonResult["meta"]["total"].IsNullOrEmpty() ||
                        jsonResult["meta"]["total"].GetValue<int>() <= totalOffset)
                        break;
                }
                else
                    break;
            }

            return customFields;
        }

        /// <summary>
        /// Looks up contacts by exact email. The address is escaped with Uri.EscapeDataString, so
        /// characters such as '@' and '+' survive in the query string. It returns the "contacts"
        /// array, or null when the email is empty, the reply is not JSON, or the key is missing or
        /// empty.
        /// </summary>
        private static JArray getContacts(string pEmail)
        {
            if (string.IsNullOrEmpty(pEmail))
                return null;

            string webResult = WebRequests.DoWebRequest(new WebRequests.RequestStruct()
            {
                URL = mBaseUrl + @"/contacts?email=" + Uri.EscapeDataString(pEmail),
                Method = "GET",
                LogType = LogType.CustomXMLLog,
                ExtraHeaders = new List<WebRequests.ExtraHeader>() { new WebRequests.ExtraHeader("Api-Token", mAPIKey) }
            });

            if (!string.IsNullOrEmpty(webResult) && webResult.StartsWith("{"))
            {
                JObject jsonResult = JObject.Parse(webResult);
                if (!jsonResult.IsNullOrEmpty() && !jsonResult["contacts"].IsNullOrEmpty())
                {
                    return (JArray)jsonResult["contacts"];
                }
            }
            
            return null;
        }
    }
}
