using System;
using Word = Microsoft.Office.Interop.Word;
using JalvaVel;

namespace DorraVan
{
    public partial class SulConferenceReports
    {
        /// <summary>
        /// Merges the report template mFileName into a Temp copy, fills the conference bookmarks
        /// (setup rows for a function sheet) and shows the result in Word.
        /// </summary>
        private void doWordAppMerge()
        {
            try
            {
                mWordApp = new Word.ApplicationClass();
                mWordApp.ApplicationEvents4_Event_Quit += applicationEvents_Event_Quit;
                Open(mFileName);
                FindAndReplaceAll();
                new BookmarkClass().LoadConferenceBookMarks(mWordApp, mTrans, mVenues, mRep, mAccom, mActiveVenue, mConferenceSetupTypes, mRes);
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
