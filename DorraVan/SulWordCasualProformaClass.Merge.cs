using System;
using Word = Microsoft.Office.Interop.Word;
using JalvaVel;

namespace DorraVan
{
    public partial class SulWordCasualProformaClass
    {
        /// <summary>
        /// Merges the casual pro forma template into a Temp copy, fills the transaction rows at the
        /// bookmarks and shows the result in Word.
        /// </summary>
        private void doWordAppMerge(string pDocName)
        {
            try
            {
                mWordApp = new Word.ApplicationClass();
                mWordApp.ApplicationEvents4_Event_Quit += applicationEvents_Event_Quit;
                Open(pDocName);
                FindAndReplaceAll();
                new BookmarkClass().LoadCasualProfBookMarks(mWordApp, mTrans);
                mWordApp.Visible = true;
            }
            catch (Exception ex)
            {
                closeWord();
                SdlDB.WriteLog(ex, SdlDB.LogType.Reports);
            }
        }
    }
}
