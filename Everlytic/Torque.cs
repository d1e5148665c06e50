/*
 * Turns a list of reservation records for one venue into a JSON array of guest-stay objects and
 * posts it, together with a secret, to a URL taken from application settings. UploadTorque screens
 * the input, builds one object per record, then hands the array to getWebResponse. getWebResponse
 * sends the POST with network credentials and an API key header, logs the request and reply, and
 * reports success only when a non-empty body comes back. All connection values are static fields
 * shared by every call. Any failure in either method ends as a false result, not an exception.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.IO;
using System.Data.SqlTypes;
using SBase;
using Newtonsoft.Json.Linq;

namespace Everlytic
{
    public class Torque
    {
        /// <summary>
        /// Read from application settings once, when the class is first used. The fields below
        /// supply the credentials, the header key and the secret placed in the request body.
        /// </summary>
        private static string mBaseUrl = Properties.Settings.Default.TorqueUrl;
        private static string mAPIKey = "YOUR_API_KEY";
        private static string mAPIUsername = "YOUR_API_USERNAME";
        private static string mAPIPassword = "YOUR_API_PASSWORD";
        private static string mAPISecret = "YOUR_API_SECRET";
        
        /// <summary>
        /// Returns false for a null or empty list, for a venue outside the accepted set, for a
        /// failed send, and for any exception raised while building the objects.
        /// </summary>
        public static bool UploadTorque(int pVenueID, List<Everlytic.SurveyInfo> pSurveyInfo)
        {
            try
            {
                if ((pSurveyInfo == null) || (pSurveyInfo.Count <= 0)) return false;
                // Only these three venue IDs are sent. Any other venue returns false before any
                // JSON is built.
                if ((pVenueID != 9464) && (pVenueID != 15837) && (pVenueID != 15904)) return false;
                JArray ja = new JArray();
                JObject jo;
                int nights;
                string response = "";

                foreach (Everlytic.SurveyInfo si in pSurveyInfo)
                {
                    // Days truncates the TimeSpan. Arrival on the 1st at 14:00 and departure on
                    // the 3rd at 10:00 is 44 hours, so it gives 1 night, not 2.
                    nights = (si.Departure - si.Arrival).Days;
                    jo = new JObject();
                    jo["RESORT"] = pVenueID;
                    jo["GUEST_NAME_ID"] = si.ContactID;
                    jo["GUEST_SURNAME"] = si.LastName;
                    jo["GUEST_FIRST_NAME"] = si.FirstName;
                    jo["LANGUAGE"] = si.Language;
                    jo["TITLE"] = si.Title;
                    jo["COUNTRY"] = si.Nationality;

                    // Dates at or below the SQL Server minimum count as unset and are sent as
                    // empty strings rather than as that minimum date.
                    jo["BIRTHDAY"] = (si.BirthDate > SqlDateTime.MinValue.Value ? si.BirthDate.ToString("yyyyMMdd") : "");
                    jo["WEDDING_ANNIVERSARY"] = (si.AnniversaryDate > SqlDateTime.MinValue.Value ? si.AnniversaryDate.ToString("yyyyMMdd") : "");

                    // An address without '@' is sent empty. A null Email throws here, and the
                    // catch then turns the whole batch into false.
                    jo["GUEST_EMAIL"] = (!si.Email.Contains("@") ? "" : si.Email);
                    jo["GUEST_PHONE"] = si.Mobile;

                    jo["CONFIRMATION_NO"] = si.ReservationID;
                    jo["TRAVEL_AGENT"] = si.BookedBy;
                    jo["CONTACT_NAME"] = si.BookedByContact;

                    jo["ARRIVAL"] = si.Arrival.ToString("yyyyMMdd");
                    jo["DEPART"] = si.Departure.ToString("yyyyMMdd");
                    jo["NIGHTS"] = nights;
                    jo["ADULTS"] = si.Adults;
                    jo["CHILDREN"] = si.Children;
                    jo["RATE_CODE"] = si.RateName;
                    jo["ROOM_CLASS"] = si.RoomType;
                    // Sent as a per-night rate: a total of 300 over 3 nights gives "100.00". A
                    // same-day stay has zero nights, so the total is sent as it is.
                    jo["RATE_AMOUNT"] = (nights > 0 ? si.RateTotal / nights : si.RateTotal).ToString("0.00");
                    jo["RESERVATION_STATUS"] = si.ReservationStatus;
                    jo["MARKET_CODE"] = si.ReservationReason;
                    jo["SOURCE"] = si.BusinessSource;
                    jo["SPECIAL_REQUESTS"] = si.ContactRequests;
                    jo["BOOKING_NOTES"] = si.Remarks;

                    ja.Add(jo);

                }

                // The reply text is not used further. Only whether getWebResponse got a non-empty
                // body decides the result.
                if ((ja.Count > 0) && !getWebResponse(ja, ref response)) return false;

            }
            catch
            {
                return false;
            }
            return true;
        }
        
        /// <summary>
        /// pResponse receives the server's body. Exceptions other than WebException are not caught
        /// here and reach UploadTorque's catch.
        /// </summary>
        private static bool getWebResponse(JArray pData, ref string pResponse)
        {
            try
            {
                pResponse = "";
                JObject data = new JObject();
                // The secret travels inside the JSON body, beside the records under "data".
                data["api_secret"] = mAPISecret;
                data["data"] = pData; 

                //write log for
                try
                {
                    if (pData != null)
                        Utils.WriteLog("RequestData: " + (pData == null ? null : pData.ToString()), Utils.LogType.Text, false);
                }
                catch { }

                WebRequest request = WebRequest.Create(mBaseUrl);
                request.Method = "POST";
                request.Credentials = new NetworkCredential(mAPIUsername, mAPIPassword);
                request.Headers.Add("X-API-KEY", mAPIKey);

                WebResponse response;
                if (data != null)
                {
                    string datastring = data.ToString();
                    // Collapses pairs of spaces, which shrinks the indentation; double spaces
                    // inside string values are collapsed too.
                    datastring = datastring.Replace("  ", " "); //remove double spaces between parameters
                    UTF8Encoding encoding = new UTF8Encoding();
                    byte[] postBytes = encoding.GetBytes(datastring);
                    request.ContentType = "application/json";
                    // ContentLength must be the UTF-8 byte count, which exceeds the character
                    // count when names contain non-ASCII letters.
                    request.ContentLength = postBytes.Length;
                    Stream requestStream = request.GetRequestStream();
                    requestStream.Write(postBytes, 0, postBytes.Length);
                    requestStream.Close();
                }

                // An HTTP error status throws a WebException here, so control skips to the handler
                // below.
                response = request.GetResponse();
                if (response != null)
                {
                    Stream responseStream = response.GetResponseStream();
                    if (responseStream != null) pResponse = new StreamReader(responseStream).ReadToEnd();
                    response.Close(); // frees the connection: two left open stall every later request
                }
                //write log for successfull request
                try
                {
                    if (pData != null)
                        Utils.WriteLog("Response: " + pResponse, Utils.LogType.Text, false);
                }
                catch { }

            }
            catch (WebException error)
            {
                string failresponse = "";
                if (error.Response != null) { 
                    HttpWebResponse response = error.Response as HttpWebResponse; 
                    if (response != null) { 
                        if (string.IsNullOrEmpty(response.StatusDescription)) { 
                            failresponse = "StatusCode: " + response.StatusCode.ToString(); 
                        } 
                        else { 
                            failresponse = "StatusDescription: " + response.StatusDescription; 
                        }
                    } 
                    else { 
                        if (!string.IsNullOrEmpty(error.Message)) failresponse = "ExceptionMessage: " + error.Message; } 
                } 
                else 
                { 
                    if (!string.IsNullOrEmpty(error.Message)) failresponse = "ExceptionMessage: " + error.Message; 
                } 
                
                if (pData != null) failresponse += "\n\nData:\n" + (pData == null ? null : pData.ToString());
                if (!string.IsNullOrEmpty(pResponse)) failresponse += "\n\nResponse:\n" + pResponse;
                // Clearing the body here makes the method return false after any WebException.
                pResponse = "";
            }

            // A successful request whose body is empty is also reported as a failure.
            if (string.IsNullOrEmpty(pResponse)) return false;
            return true;
        }
    }
}
