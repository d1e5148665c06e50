/*
 * Runs a card sale on a payment device through a local JSON-over-HTTP service and hands the
 * approved amount and transaction key back to the caller. StartTransaction builds the request,
 * shows a wait dialog and passes the body to getWebResponse, which POSTs it, logs the request and
 * response to the payments log, and turns HTTP errors into error text. GetPaymentDeviceType reads
 * a device's model from the SdlCache device list.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Enums;

namespace JalvaVel
{
    public class PayBayInterface
    {
        private static string mBaseUrl = "http://localhost:9991/api/";

        /// <summary>
        /// Returns true only when the service answers with rspCode 0. pAmount is then replaced by
        /// the approved amount, kept negative, and pCreditCardReference by the returned tranKey. A
        /// zero amount returns false without contacting the device.
        /// </summary>
        public static bool StartTransaction(int pPaymentDeviceID, PayBayTransactionType pTransactionType, 
            ref decimal pAmount, out string pCreditCardReference)
        {
            bool wOk = false;
            pCreditCardReference = string.Empty;

            if (pAmount == 0)
                return wOk;

            SulWaitDiag wWaitForm = new SulWaitDiag("Please check payment device for further instructions...", "");

            // Whatever sign the caller passes, the amount is held negative from here on, so the
            // negation below always sends a positive value.
            if (pAmount > 0)
                pAmount = -pAmount;

            JObject wData = new JObject();
            // Sent as whole cents: an amount of 12.34 becomes -12.34 above, then "1234" here.
            wData["amount"] = ((-pAmount) * 100).ToString("0");
            wData["tellerId"] = SdlCache.ActiveUserID;
            // The key is the device ID, a dash, and the current UTC time in the thread culture's
            // default format.
            wData["tranKey"] = pPaymentDeviceID + "-" + DateTime.UtcNow;

            string wResponse = "";
            try
            {
            if (getWebResponse("sale", wData, ref wResponse))
            {
                // A body that is not valid JSON, or that lacks rspCode, throws out of this method;
                // the finally still closes the wait dialog.
                wData = JObject.Parse(wResponse);

                if ((int)wData["rspCode"] == 0) // approved
                {
                    pAmount = (decimal) wData["amount"];
                    // Converts the cents back and keeps the negative convention: 1234 becomes
                    // -12.34.
                    pAmount = -(pAmount / 100);

                    pCreditCardReference = wData["tranKey"].ToString();

                    wOk = true;
                }
            }
            }
            finally
            {
            if (wWaitForm != null)
                wWaitForm.kill();
            }

            return wOk;
        }

        /// <summary>
        /// Returns true only when no WebException occurred and the response body is non-empty.
        /// After a WebException, pResponse holds the status description, status code or exception
        /// message instead of a body. Other exception types reach the caller.
        /// </summary>
        private static bool getWebResponse(string pRequestUrl, JObject pData, ref string pResponse)
        {
            bool wFailed = true;
            pResponse = "";
            try
            {
                // Logging failures are swallowed so that they cannot stop the payment request.
                try
                {
                    if (pData != null)
                        SdlDB.WriteLog("RequestData: " + pData, SdlDB.LogType.Payments);
                }
                catch
                {
                }

                WebRequest wWebRequest = WebRequest.Create(mBaseUrl + pRequestUrl);
                wWebRequest.Method = "POST";
                if (pData != null)
                {
                    string wData = pData.ToString();
                    // Shrinks the indentation of JObject's formatted output; a single pass turns
                    // four spaces into two, not one.
                    wData = wData.Replace("  ", " ");
                    UTF8Encoding wEncoding = new UTF8Encoding();
                    byte[] wDataBytes = wEncoding.GetBytes(wData);
                    wWebRequest.ContentType = "application/json";
                    wWebRequest.ContentLength = wDataBytes.Length;

                    Stream wStream = wWebRequest.GetRequestStream();
                    wStream.Write(wDataBytes, 0, wDataBytes.Length);
                    wStream.Close();
                }

                WebResponse wWebResponse = wWebRequest.GetResponse();
                if (wWebResponse != null)
                {
                    Stream wResponseStream = wWebResponse.GetResponseStream();
                    if (wResponseStream != null)
                        pResponse = new StreamReader(wResponseStream).ReadToEnd();
                }

                try
                {
                    if (!string.IsNullOrEmpty(pResponse))
                        SdlDB.WriteLog("ResponseData: " + pResponse, SdlDB.LogType.Payments);
                }
                catch
                {
                }
                // An empty body counts as a failure even when the HTTP status is a success.
                wFailed = string.IsNullOrEmpty(pResponse);
            }
            catch (WebException wWebException)
            {
                string wError = "";
                SdlDB.WriteLog("RequestUrl: " + pRequestUrl, SdlDB.LogType.Payments);

                // Prefers the HTTP status description, falls back to the status code name, and
                // uses the exception message when there is no response.
                if (wWebException.Response != null)
                {
                    HttpWebResponse wErrorResponse = (HttpWebResponse)wWebException.Response;
                    
                    if (wErrorResponse != null)
                    {
                        if (string.IsNullOrEmpty(wErrorResponse.StatusDescription))
                        {
                            wError = wErrorResponse.StatusCode.ToString();
                            SdlDB.WriteLog("StatusCode: " + wErrorResponse.StatusCode.ToString(), SdlDB.LogType.Payments);
                        }
                        else
                        {
                            wError = wErrorResponse.StatusDescription;
                            SdlDB.WriteLog("StatusDescription: " + wErrorResponse.StatusDescription, SdlDB.LogType.Payments);
                        }
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(wWebException.Message))
                        {
                            wError = wWebException.Message;
                            SdlDB.WriteLog("ExceptionMessage: " + wWebException.Message, SdlDB.LogType.Payments);
                        }
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(wWebException.Message))
                    {
                        wError = wWebException.Message;
                        SdlDB.WriteLog("ExceptionMessage: " + wWebException.Message, SdlDB.LogType.Payments);
                    }
                }
                if (pData != null)
                    SdlDB.WriteLog("Data:\n" + pData, SdlDB.LogType.Payments);
                if (!string.IsNullOrEmpty(pResponse))
                    SdlDB.WriteLog("Response:\n" + pResponse, SdlDB.LogType.Payments);

                pResponse = wError;
            }
            return !wFailed;
        }

        /// <summary>
        /// Returns the ModelID of the first cached device with this ID, or 1 when the cache is null
        /// or holds no match.
        /// </summary>
        public static int GetPaymentDeviceType(int pPaymentDeviceID)
        {
            if (SdlCache.PaymentDevices != null)
            {
                foreach (SdlPaymentDevices wDevice in SdlCache.PaymentDevices)
                {
                    if (wDevice.PaymentDeviceID == pPaymentDeviceID)
                        return wDevice.ModelID;
                }
            }
            return 1;
        }
    }
}
