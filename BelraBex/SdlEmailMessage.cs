/*
 * Sends a support message: SendToSupport prefixes subject and body with the active venue's name
 * and ID, and Send converts line breaks to CRLF and passes the text to SdlMapiEmail with one fixed
 * recipient and one fixed copy address.
 */
using System;
using System.Data.OleDb;
using System.Windows.Forms;
using System.Web;
using System.Security;

using JalvaVel;

namespace BelraBex
{
	public class SdlEmailMessage
	{
		public static void SendToSupport (string emailSubject, string emailMessage)
		{
			emailSubject = "Lordalia Support: " + SdlVenues.ActiveVenue.Name + " - " + emailSubject;

			if (emailMessage.Length > 0) emailMessage = SdlVenues.ActiveVenue.Name + " (LO" + SdlVenues.ActiveVenueID + ")\n\n" + emailMessage;
			else emailMessage = SdlVenues.ActiveVenue.Name + " (LO" + SdlVenues.ActiveVenueID + ")";
			Send (emailSubject, emailMessage);
		}

		private static void Send(string emailSubject, string emailMessage)
		{	
			// Any exception while building or sending is caught and dropped, so callers are never
			// told whether the message went.
			try
			{
				emailSubject = emailSubject.Replace("\n", "\r\n");
				emailMessage = emailMessage.Replace("\n", "\r\n");

				string [] recipients = new string[1];
				recipients[0] = "support@helpdesk.example"; // to
				string [] copies = new string[1];
				copies[0] = "copies@helpdesk.example"; // cc

				SdlMapiEmail mapi = new SdlMapiEmail();
				mapi.sendDirect(emailSubject, emailMessage, recipients, copies, null, null);
			}
			catch{}
		}
	}
}
