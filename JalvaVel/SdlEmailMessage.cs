/*
 * Sends a support email through SdlMapiEmail to one fixed support recipient, tagging the subject
 * and body with the active venue's name and ID from SdlCache.
 */
using System;

namespace JalvaVel
{
    public class SdlEmailMessage
    {
        public static void SendToSupport(string emailSubject, string emailMessage)
        {
            emailSubject = "Lordalia Support: " + SdlCache.ActiveVenueName + " - " + emailSubject;
            // With an empty message, the body is only the venue line and has no trailing blank
            // lines.
            if (emailMessage.Length > 0)
            {
                emailMessage = SdlCache.ActiveVenueName + " (LO" + SdlCache.ActiveVenueID + ")" + "\n\n" + emailMessage;
            }
            else
            {
                emailMessage = SdlCache.ActiveVenueName + " (LO" + SdlCache.ActiveVenueID + ")";
            }
            Send(emailSubject, emailMessage);
        }

        private static void Send(string emailSubject, string emailMessage)
        {
            try
            {
                // Line feeds become CRLF pairs for the mail transport. Any send failure is
                // swallowed, so callers get no sign of whether the email was delivered.
                emailSubject = emailSubject.Replace("\n", "\r\n");
                emailMessage = emailMessage.Replace("\n", "\r\n");

                string[] wEmailTo = new[] { "support@supportdesk.example" };

                SdlMapiEmail wSdlMapiEmail = new SdlMapiEmail();
                wSdlMapiEmail.sendDirect(emailSubject, emailMessage, wEmailTo, null, null, null);
            }
            catch (Exception e_SendEmail)
            { }
        }
    }
}
