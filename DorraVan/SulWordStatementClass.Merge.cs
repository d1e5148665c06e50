/*
 * Builds a debtor statement by merging values into a Word copy of a template. Parameters go into
 * shared fields, then calcAgeing sums the balance and ageing buckets. Those totals feed the merge
 * list, and Word opens a Temp copy of the template. Placeholders and bookmarks are then filled
 * before the result is e-mailed, shown or closed.
 */
using System;
using Word = Microsoft.Office.Interop.Word;
using JalvaVel;
using JalvaVel.LordaliaWCF;

namespace DorraVan
{
    public partial class SulWordStatementClass
    {
        private const string mDocName = "Statement.doc";

        /// <summary>
        /// Ages the debtor's items, merges the statement into a Temp copy of Statement.doc and fills
        /// its rows. An e-mailed statement goes out as PDF, sent directly when pAutosend is set and
        /// through the mail client otherwise; else it is shown in Word, or only kept in Temp.
        /// </summary>
        private void doWordAppMerge(SdlAccount pAccount, BrameviaDebtor pDebtor, SdlContact pContact, DateTime pStartDate, DateTime pEndDate,
            bool pShowWord, bool pEmail, StatementType pStatementType, BrameviaReservation pRes, bool pAutosend)
        {
            try
            {
                // A null account or contact is replaced by whatever the -1 lookup returns, because
                // Open and the e-mail step read their fields.
                mAcc = pAccount ?? SdlDB.DBServer.LoadAccount(-1);
                mContact = pContact ?? SdlDB.DBServer.LoadContact(-1);
                mDebtor = pDebtor;
                mStartDate = pStartDate;
                mEndDate = pEndDate;
                mEmail = pEmail;
                mStatementType = pStatementType;
                // This must run after the fields are set, since mayNotShow reads the statement
                // type and dates. It must also run before LoadStatementVariables, which takes the
                // totals.
                calcAgeing();
                mWordArray = new VariableClass().LoadStatementVariables(mContact, mAcc, mCurrentTotal, mUnAllocated, 0, 0, 0, 0,
                    mDays30Total, mDays60Total, mDays90Total, 0, 0, mBalance, pRes);

                mWordApp = new Word.ApplicationClass();
                // When Word quits, the handler nulls mWordApp, so closeWord skips an application
                // that has already exited.
                mWordApp.ApplicationEvents4_Event_Quit += applicationEvents_Event_Quit;
                Open(mDocName);
                FindAndReplaceAll();
                new BookmarkClass().LoadStatementBookMarks(mWordApp, mBalance, mUnAllocated, mDebtor, mStatementType, mStartDate, mEndDate);
                if (mEmail)
                {
                    string path;
                    // The contact's address is used first, and the account's address only when the
                    // contact has none.
                    string email = string.IsNullOrEmpty(mContact.EmailAddress) ? mAcc.emailAddress : mContact.EmailAddress;
                    // Save2PDF has already closed Word. On a failed save or with no address,
                    // nothing is sent.
                    if (!Save2PDF(out path, false) || string.IsNullOrEmpty(email)) return;
                    string body = "Dear " + SdlCache.DisplayName(mContact) + ",\n\nPlease review the attached file(s).";
                    if (pAutosend) new SdlMapiEmail().sendDirect("Statement", body, new[] { email }, null, null, new[] { path });
                    else new SdlMapiEmail().sendClient(body, new[] { email }, null, null, new[] { path });
                }
                else if (pShowWord) mWordApp.Visible = true;
                else closeWord();
            }
            catch (Exception ex)
            {
                // Any failure closes Word and is logged rather than rethrown.
                closeWord();
                SdlDB.WriteLog(ex, SdlDB.LogType.Reports);
            }
        }
    }
}
