/*
 * Uploads guest contacts to a remote mailing API over HTTP with basic network credentials.
 * UploadEverlytic first looks up a contact list by a fixed name with a GET and creates it with a
 * POST if none is found. It then POSTs each usable row as a contact subscribed to that list. All
 * calls go through getWebResponse, which sends optional JSON and returns the response body through
 * a ref string.
 */
using System;
using System.Text;
using System.Net;
using System.IO;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace Everlytic
{
    public class Everlytic
    {
        private const string mEverlyticBaseUrl = "https://live.everlytic.net/api/2.0/";
        /// <summary>
        /// Row passed in by the caller; only FirstName, LastName, Email and Mobile are read by the
        /// upload.
        /// </summary>
        public struct SurveyInfo
        {
            public int ContactID, ReservationID, Visits;
            public DateTime Arrival, Departure, BirthDate, AnniversaryDate;
            public string Email, Title, Mobile, WorkTel, Remarks, LastName, FirstName, Reference, Nationality, BusinessSource, ReservationType, IDNo, BookedBy, Room;
            public Boolean SurveyManualControl;
            public decimal RateTotal;
            public short Pax;
        }
        /// <summary>
        /// Returns false for a null or empty list, when no list ID can be found or created, or when
        /// any exception is thrown; otherwise true, even if individual contact POSTs failed, since
        /// their results are not checked.
        /// </summary>
        public static bool UploadEverlytic(string pEverlyticUserName, string pEverlyticAPIKey, List<SurveyInfo> pSurveyInfo)
        {
            try
            {
                if (pSurveyInfo == null || pSurveyInfo.Count <= 0)
                    return false;
                int lEverlyticListID = 0;
                string lWebResponse = "";
                // If this GET fails, the ID stays 0 and the method returns false below without
                // trying to create a list.
                if (getWebResponse(false, "lists", null, ref lWebResponse, pEverlyticUserName, pEverlyticAPIKey))
                {
                    JObject lGetData = JObject.Parse(lWebResponse);
                    if (lGetData["collection"].HasValues)
                    {
                        foreach (var lResponseObject in lGetData["collection"])
                        {
                            // The first list whose name matches exactly wins; the cast below
                            // throws if "id" is not numeric, which the outer catch turns into
                            // false.
                            if (lResponseObject["data"]["name"].ToString() == "Semper Import")
                            {
                                lEverlyticListID = (int)lResponseObject["data"]["id"];
                                break;
                            }
                        }
                    }
                    // Reached both when the collection is empty and when no name matched.
                    if (lEverlyticListID <= 0)
                    {
                        JObject lCreateData = new JObject();
                        lCreateData["name"] = "Semper Import";
                        lCreateData["owner_email"] = pEverlyticUserName;
                        if (getWebResponse(true, "lists", lCreateData, ref lWebResponse, pEverlyticUserName, pEverlyticAPIKey))
                        {
                            lGetData = JObject.Parse(lWebResponse);
                            lEverlyticListID = (int)lGetData["item"]["id"];
                        }
                    }
                }
                if (lEverlyticListID <= 0)
                    return false;
                JObject lEverlyticListData = new JObject();
                // The list reference is an object keyed by the list ID, e.g. {"42": "subscribed"},
                // shared by every contact posted below.
                lEverlyticListData[lEverlyticListID.ToString()] = "subscribed";
                foreach (SurveyInfo lRow in pSurveyInfo)
                {
                    // A null Email or Mobile is treated as an empty string.
                    string lEmail = (lRow.Email ?? "").Replace(" ", "");
                    string lMobile = (lRow.Mobile ?? "").Replace(" ", "");
                    if (string.IsNullOrEmpty(lEmail) && string.IsNullOrEmpty(lMobile))
                        continue;
                    // A row needs a mobile or an email containing "@": Email "abc" with Mobile
                    // "082 123" is kept, while "abc" with no mobile is skipped.
                    if (string.IsNullOrEmpty(lMobile) && !lEmail.Contains("@"))
                        continue;
                    JObject lAdd = new JObject();
                    lAdd["name"] = lRow.FirstName;
                    lAdd["lastname"] = lRow.LastName;
                    // An email without "@" is sent as empty so that only the mobile identifies the
                    // contact, e.g. "abc" becomes "".
                    lAdd["email"] = (!lEmail.Contains("@")) ? "" : lEmail;
                    lAdd["mobile"] = lMobile;
                    lAdd["on_duplicate"] = "update";
                    lAdd["list_id"] = lEverlyticListData;
                    // The response is ignored, so a failed contact does not stop the remaining
                    // rows.
                    getWebResponse(true, "contacts", lAdd, ref lWebResponse, pEverlyticUserName, pEverlyticAPIKey);
                }
            }
            catch
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Returns true only when a non-empty body was read; a WebException is caught here and
        /// yields false, while any other exception reaches the caller.
        /// </summary>
        private static bool getWebResponse(bool pPost, string pRequestUrl, JObject pData, ref string pResponse, string pEverlyticUserName, string pEverlyticAPIKey)
        {
            try
            {
                pResponse = "";
                // pRequestUrl is appended to the base URL as a relative path such as "lists" or
                // "contacts".
                var lRequest = WebRequest.Create(mEverlyticBaseUrl + pRequestUrl);
                lRequest.Credentials = new NetworkCredential(pEverlyticUserName, pEverlyticAPIKey);
                if (pPost)
                    lRequest.Method = "POST"; //POST
                else
                    lRequest.Method = "GET"; //GET
                if (pData != null)
                {
                    string lData = pData.ToString();
                    // Halves the indentation of the formatted JSON; this also collapses double
                    // spaces inside values such as names.
                    lData = lData.Replace("  ", " ");
                    UTF8Encoding encoding = new UTF8Encoding();
                    byte[] bytes = encoding.GetBytes(lData);
                    lRequest.ContentType = "application/json";
                    // The length is taken from the encoded bytes, not the string, because
                    // multi-byte UTF-8 characters make the two differ.
                    lRequest.ContentLength = bytes.Length;
                    Stream sout = lRequest.GetRequestStream();
                    sout.Write(bytes, 0, bytes.Length);
                    sout.Close();
                }
                using (var lResponse = lRequest.GetResponse())
                {
                    if (lResponse != null)
                    {
                        var lStream = lResponse.GetResponseStream();
                        if (lStream != null)
                            using (var lReader = new StreamReader(lStream))
                                pResponse = lReader.ReadToEnd();
                    }
                }
            }
            catch (WebException e)
            {
                string lError = "";
                if (e.Response != null)
                {
                    var httpResponse = (HttpWebResponse)e.Response;
                    if (httpResponse != null)
                    {
                        if (string.IsNullOrEmpty(httpResponse.StatusDescription))
                        {
                            lError = "StatusCode: " + httpResponse.StatusCode.ToString();
                        }
                        else
                            lError = "StatusDescription: " + httpResponse.StatusDescription;
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(e.Message))
                            lError = "ExceptionMessage: " + e.Message;
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(e.Message))
                        lError = "ExceptionMessage: " + e.Message;
                }
                if (pData != null)
                    lError += "\n\nData:\n" + pData.ToString();
                if (!string.IsNullOrEmpty(pResponse))
                    lError += "\n\nResponse:\n" + pResponse;
                // Clearing the response makes the check below return false for every HTTP error.
                pResponse = "";
            }
            if (string.IsNullOrEmpty(pResponse))
                return false;
            else
                return true;
        }
    }
}
