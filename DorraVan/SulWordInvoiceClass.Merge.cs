using System;
using Microsoft.Office.Interop.Word;
using JalvaVel;

namespace DorraVan
{
    public partial class SulWordInvoiceClass
    {
        /// <summary>
        /// Merges one invoice template into a Temp copy and fills its transaction rows. An e-mailed
        /// invoice is saved as PDF and handed to the mail client for the contact; otherwise Word is
        /// shown with the document.
        /// </summary>
        private void doWordAppMerge(string pDocName)
        {
            try
            {
                mWordApp = new ApplicationClass();
                mWordApp.ApplicationEvents4_Event_Quit += applicationEvents_Event_Quit;
                Open(pDocName);
                FindAndReplaceAll();
                new BookmarkClass().LoadWordInvoiceBookMarks(mWordApp, mTrans, mReses);
                if (!mIsEmail)
                {
                    mWordApp.Visible = true;
                    return;
                }
                string path;
                if (Save2PDF(out path, false) && !string.IsNullOrEmpty(mContact.EmailAddress))
                    new SdlMapiEmail().sendClient("Dear " + SdlCache.DisplayName(mContact) + ",\n\nPlease review the attached file(s).",
                        new[] { mContact.EmailAddress }, null, null, new[] { path });
            }
            catch (Exception ex)
            {
                closeWord();
                JalvaVel.SdlDB.WriteLog(ex, JalvaVel.SdlDB.LogType.Reports);
            }
        }
    }
}
