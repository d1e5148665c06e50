/*
 * Pushes guest contacts into a mailing list on a remote REST API. UploadEverlytic first GETs the
 * lists and looks for one named "Lordalia Import", and POSTs a new one when none is found. It then
 * POSTs each usable guest as a contact subscribed to that list. Every call goes through
 * getWebResponse, which builds the URL from the configured base, sends JSON with the given user
 * name and API key as credentials, and reports success only when a non-empty body comes back. The
 * list must be found or made before any contact is sent, because each contact body carries the
 * list's id.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.IO;
using SBase;
using Newtonsoft.Json.Linq;

namespace Everlytic
{
    public class Everlytic
    {
        /// <summary>
        /// Read once from the application settings. Request paths are appended to it with no
        /// separator, so "lists" follows its last character directly.
        /// </summary>
        private static string mEverlyticBaseUrl = Properties.Settings.Default.EverlyticBaseUrl;
        /// <summary>
        /// Of these fields, UploadEverlytic reads only Email, Mobile, FirstName and LastName.
        /// </summary>
        public struct SurveyInfo
        {
            public short    Pax;
            public int      Visits;
            public int      Adults;
            public int      Children;
            public string   Email;
            public string   Title;
            public string   Mobile;
            public string   WorkTel;
            public string   Remarks;
            public string   LastName;
            public string   FirstName;
            public string   Reference;
            public string   Nationality;
            public string   BusinessSource;
            public string   ReservationType;
            public string   ContactRequests;
            public string   ReservationReason;
            public int      ContactID;
            public int      ReservationID;
            public string   IDNo;
            public string   BookedBy;
            public string   BookedByContact;
            public string   Room;
            public bool     SurveyManualControl;
            public decimal  RateTotal;
            public DateTime Arrival;
            public DateTime Departure;
            public DateTime BirthDate;
            public DateTime AnniversaryDate;
            public string RateName;
            public string RoomType; 
            public string   HomeAddress;
            public string   HomeCity;
            public string   HomeProvince;
            public string   HomePostalCode;
            public string   HomeCountry;
            public string Language;
            public string ContactNum;
            public string ReservationStatus;
            public int ReservationStatusID;
            public string ActiveCampaignID;
            public bool SaveActiveCampaignID;
        }
 
        /// <summary>
        /// Returns false for a null or empty list, when no list id can be found or made, or when
        /// any exception other than a request's WebException escapes. Otherwise it returns true,
        /// even if some guests were skipped or their POST failed.
        /// </summary>
        public static bool UploadEverlytic(string pEverlyticUserName, string pEverlyticAPIKey, List<SurveyInfo> pSurveyInfo)
        {
            try
            {
                if ((pSurveyInfo == null) || ( pSurveyInfo.Count <= 0 )) return false;
                
                int id = 0;
                string response = "";
                JObject o, jo;
                string email, mobile;
                // If this GET fails, id stays 0, no list is created, and the method returns false
                // at the id check below.
                if (getWebResponse(false, "lists", null, ref response, pEverlyticUserName, pEverlyticAPIKey))
                {
                    o = JObject.Parse(response);
                    // A reply without a collection key throws here and ends in the catch, which
                    // returns false.
                    if (o["collection"].HasValues)
                    {
                        foreach (JToken j in o["collection"])
                        {
                            if (j["data"]["name"].ToString() == "Lordalia Import")
                            {
                                id = (int)j["data"]["id"];
                                break; 
                            }
                        }
                    }
                    // Only reached when the GET succeeded. The new list's id is read from the item
                    // object of the POST's reply.
                    if (id <= 0)
                    {
                        o = new JObject();
                        o["name"] = "Lordalia Import";
                        o["owner_email"] = pEverlyticUserName;
                        if (getWebResponse(true, "lists", o, ref response, pEverlyticUserName, pEverlyticAPIKey))
                        {
                            o = JObject.Parse(response);
                            id = (int)o["item"]["id"];
                        }
                    }
                }
                if (id <= 0) return false;

                jo = new JObject();
                // Maps the list id to a subscription state; id 42 gives {"42":"subscribed"}. The
                // same object is set on each contact.
                jo[id.ToString()] = "subscribed";
                foreach (SurveyInfo si in pSurveyInfo)
                {
                    email = (si.Email ?? "").Replace(" ", "");
                    mobile = (si.Mobile ?? "").Replace(" ", "");
                    if (string.IsNullOrEmpty(email) && string.IsNullOrEmpty(mobile))
                        continue;
                    if (string.IsNullOrEmpty(mobile) && !email.Contains("@"))
                        continue;
                    
                    o = new JObject();
                    o["name"] = si.FirstName;
                    o["lastname"] = si.LastName;
                    o["email"] = (!email.Contains("@") ? "" : email);
                    o["mobile"] = mobile;
                    o["on_duplicate"] = "update";
                    o["list_id"] = jo;
                    // A failed POST returns false rather than throwing, so the loop goes on to the
                    // remaining guests.
                    getWebResponse(true, "contacts", o, ref response, pEverlyticUserName, pEverlyticAPIKey);

                }


            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sends one request to the base URL plus pRequestUrl: a POST when pPost is set, a GET
        /// otherwise, with pData as a JSON body when it is not null. Puts the reply body in
        /// pResponse and returns true only when that body is non-empty. A WebException leaves
        /// pResponse empty and gives false, while other exceptions reach the caller.
        /// </summary>
        private static bool getWebResponse(bool pPost, string pRequestUrl, JObject pData, ref string pResponse, string pEverlyticUserName, string pEverlyticAPIKey)
        {
            try
            {
                pResponse = "";

                //share same credentials as Everlytic API
                WebRequest request = WebRequest.Create(mEverlyticBaseUrl + pRequestUrl);
                request.Credentials = new NetworkCredential(pEverlyticUserName, pEverlyticAPIKey);
                if (pPost)
                    request.Method = "POST";
                else
                    request.Method = "GET";

                WebResponse response;
                if (pData != null)
                {
                    string datastring = pData.ToString();
                    datastring = datastring.Replace("  ", " "); //remove double spaces between parameters
                    UTF8Encoding encoding = new UTF8Encoding();
                    byte[] postBytes = encoding.GetBytes(datastring);
                    request.ContentType = "application/json";
                    // The length is the UTF-8 byte count, which exceeds the character count when
                    // names hold non-ASCII letters.
                    request.ContentLength = postBytes.Length;
                    Stream requestStream = request.GetRequestStream();
                    requestStream.Write(postBytes, 0, postBytes.Length);
                    requestStream.Close();
                }

                response = request.GetResponse();
                if (response != null)
                {
                    Stream responseStream = response.GetResponseStream();
                    if (responseStream != null) pResponse = new StreamReader(responseStream).ReadToEnd();
                    response.Close(); // frees the connection: two left open stall every later request
                }
            }
            catch (WebException error)
            {
                // Describes the failure using the HTTP status description, or the status code when
                // that is empty, or the exception message when no HTTP response came back. The
                // data sent and any reply are then added.
                string failresponse = "";
                if (error.Response != null)
                {
                    HttpWebResponse response = error.Response as HttpWebResponse;
                    if (response != null)
                    {
                        if (string.IsNullOrEmpty(response.StatusDescription))
                        {
                            failresponse = "StatusCode: " + response.StatusCode.ToString();
                        }
                        else
                        {
                            failresponse = "StatusDescription: " + response.StatusDescription;
                        }
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(error.Message))
                            failresponse = "ExceptionMessage: " + error.Message;
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(error.Message))
                        failresponse = "ExceptionMessage: " + error.Message;
                }

                if (pData != null) failresponse += "\n\nData:\n" + (pData == null ? null : pData.ToString());
                if (!string.IsNullOrEmpty(pResponse)) failresponse += "\n\nResponse:\n" + pResponse;
                // Cleared so that the check below returns false for every WebException.
                pResponse = "";
            }

            // A successful call with an empty body also counts as a failure.
            if (string.IsNullOrEmpty(pResponse)) return false;
            return true;
        }
    }
}
