using System;
using SWord = Microsoft.Office.Interop.Word;
using SC = JalvaVel.SdlCache;
using SD = JalvaVel.SdlDB;

namespace DorraVan
{
    public partial class SulWordApplication
    {
        /// <summary>
        /// Merges mDocName into a Temp copy and fills its bookmarks; returns the path of the file
        /// made (the PDF when the venue converts custom documents and the document is sent).
        /// Printing shows Word when showWord is set. Sending keeps the file, and with pSendMail
        /// also mails it to the e-mail contact, else the reservation contact: through the mail
        /// client, or directly for the direct e-mail run.
        /// </summary>
        private string doWordAppMerge(bool showWord, bool pSendMail)
        {
            string path = "";
            try
            {
                mWordApp = new SWord.ApplicationClass();
                mWordApp.ApplicationEvents4_Event_Quit += applicationEvents_Event_Quit;
                path = Open();
                FindAndReplaceAll();
                new BookmarkClass().LoadWordAppBookMarks(mWordApp, mTrans, mReses, mRes);
                if (mSendFormat == SendFormatEnum.Print)
                {
                    if (showWord) mWordApp.Visible = true;
                    else closeWord();
                    return path;
                }
                string pdf;
                if (mActiveVenue.ConvertCustomDocsPDF && Save2PDF(out pdf, false)) path = pdf;
                else closeWord();
                var contact = mEmailContact ?? mContact;
                if (!pSendMail || string.IsNullOrEmpty(contact.EmailAddress)) return path;
                string body = "Dear " + SC.DisplayName(contact) + ",\n\nPlease review the attached file(s).";
                if (mSendFormat == SendFormatEnum.EmailDirect)
                    new JalvaVel.SdlMapiEmail().sendDirect(mDocName.Substring(0, mDocName.Length - 4), body, new[] { contact.EmailAddress }, null, null, new[] { path });
                else
                    new JalvaVel.SdlMapiEmail().sendClient(body, new[] { contact.EmailAddress }, null, null, new[] { path });
            }
            catch (Exception ex)
            {
                closeWord();
                SD.WriteLog(ex, SD.LogType.Reports);
            }
            return path;
        }
    }
}
