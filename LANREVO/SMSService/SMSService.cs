/*
 * Sends a text message through the gateway's SOAP service and, separately, records a message as
 * one row in the SMSs table. SdlSMS.SendSMS builds an SMSMessage from the caller's values and the
 * account credentials held by SdlDB, then passes it to the NuxSMSWebService proxy, which
 * serializes it and posts it to the gateway. SaveSMS shares no state with SendSMS, so a caller
 * that wants a message both sent and recorded must call each one.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;
using LANREVO.SMSService;

namespace LANREVO.SMSService
{
    // Client of the SMS gateway's SOAP service (SMSService.asmx), as a web reference generates it.
    // Its address is the setting "LANREVO_SMSService_NuxSMSWebService".

    [WebServiceBinding(Name = "NuxSMSWebServiceSoap", Namespace = "http://tempuri.org/")]
    public class NuxSMSWebService : SoapHttpClientProtocol
    {
        public NuxSMSWebService()
        {
            // Each new proxy reads its address from application settings, with a local address
            // passed as the fallback value.
            Url = AppSettings.Get("LANREVO_SMSService_NuxSMSWebService", "http://127.0.0.1:8544/SmsWS/SMSService.asmx");
        }

        [SoapDocumentMethod("http://tempuri.org/SendSMS", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/",
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public bool SendSMS(SMSMessage oMsg)
        {
            // Invoke serializes oMsg as the wrapped literal SendSMS request declared in the
            // attribute above and returns the response values in order. A SOAP fault from the
            // service is thrown as an exception rather than returned as false.
            object[] results = Invoke("SendSMS", new object[] { oMsg });
            // The gateway's only return value is a boolean, so element 0 is the whole answer.
            return (bool)results[0];
        }
    }

    /// <summary>
    /// The field names and this XML namespace form the wire format the service expects, so renaming
    /// a public field changes the request the gateway receives.
    /// </summary>
    [Serializable, XmlType(Namespace = "http://tempuri.org/")]
    public class SMSMessage
    {
        public string CustomerID;
        public string SenderName;
        public string SenderEMail;
        public string SenderID;
        public string SMSCID;
        public string Password;
        public string AppName;
        public string AppVersion;
        public string AppBuild;
        public int Type;
        public DateTime ToSendDate;
        public string DataHeader;
        public string DataEncoding;
        public string DataClass;
        public int TTL;
        public string Data;
        /// <summary>
        /// Each array entry is serialized as a repeated recipient element, so one message can be
        /// addressed to several numbers.
        /// </summary>
        public SMSRecipient[] Recipient;
    }

    [Serializable, XmlType(Namespace = "http://tempuri.org/")]
    public class SMSRecipient
    {
        public string Name;
        public string Mobile;
        public int Seq_No;
    }
}

namespace LANREVO
{
    /// <summary>Text messages of the booking engine, sent through the SMS gateway and kept in the IXVIZO SMSs table.</summary>
    public class SdlSMS
    {
        /// <summary>Sends one message now. Returns whether the gateway took it (the account had credit).</summary>
        public static bool SendSMS(string pRecipientName, string pRecipientNumber, string pSenderName, string pText)
        {
            // The sender credentials come from SdlDB, the date is set to now so the message goes
            // out at once, and the encoding fields are fixed for every message. pText is trimmed,
            // so a null text throws before anything is sent.
            SMSMessage lMsg = new SMSMessage
            {
                CustomerID = "", SenderName = pSenderName, SenderEMail = SdlDB.SMSUserName, SenderID = "", SMSCID = "", Password = SdlDB.SMSPassword,
                AppName = "Lordalia Booking", AppVersion = "1.0", AppBuild = "1", Type = 0, ToSendDate = DateTime.Now, DataHeader = "",
                DataEncoding = "A", DataClass = "1", TTL = 6, Data = pText.Trim(),
                Recipient = new[] { new SMSRecipient { Name = pRecipientName, Mobile = pRecipientNumber, Seq_No = 1 } }
            };
            // A new proxy is created on every call, so a change to the address setting applies to
            // the next send.
            return new NuxSMSWebService().SendSMS(lMsg);
        }

        /// <summary>Keeps a sent message against the venue (the IXVIZO client).</summary>
        public static bool SaveSMS(int pVenueID, string pRecipientName, string pRecipientNumber, string pText)
        {
            // The connection is disposed when the using block ends, even if the insert throws.
            using (SqlConnection lConn = SdlDB.IXVIZOConnection)
            using (SqlCommand lCmd = new SqlCommand("INSERT INTO SMSs (ClientID,SMSData,DateCreated,DateSaved,DateSend) VALUES (@ClientID,@SMSData,@Now,@Now,@Now)", lConn))
            {
                lCmd.Parameters.Add("@ClientID", SqlDbType.Int).Value = pVenueID;
                // The recipient is folded into the text. For example, name "Guest", number "123"
                // and text "Hi" are stored as "Guest (123): Hi".
                lCmd.Parameters.Add("@SMSData", SqlDbType.VarChar).Value = pRecipientName + " (" + pRecipientNumber + "): " + pText;
                // The single @Now parameter fills all three date columns, so they always hold the
                // same timestamp.
                lCmd.Parameters.Add("@Now", SqlDbType.DateTime).Value = DateTime.Now;
                lConn.Open();
                // Returns true only when exactly one row was inserted.
                return lCmd.ExecuteNonQuery() == 1;
            }
        }
    }
}
