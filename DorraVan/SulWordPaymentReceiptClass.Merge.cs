using System;
using Microsoft.Office.Interop.Word;
using JalvaVel;
using JalvaVel.LordaliaWCF;

namespace DorraVan
{
    public partial class SulWordPaymentReceiptClass
    {
        private const string mDocName = "PaymentReceipt.doc";

        /// <summary>
        /// Merges the receipt of one payment into a Temp copy of PaymentReceipt.doc. An e-mailed
        /// receipt goes to the contact as PDF; otherwise it is shown in Word, or only kept in Temp
        /// when pShowWord is off.
        /// </summary>
        private void doWordAppMerge(BrameviaTransaction pTran, bool pShowWord, bool pEmail, SdlContact pContact)
        {
            try
            {
                mTran = pTran;
                mEmail = pEmail;
                mContact = pContact ?? JalvaVel.SdlDB.DBServer.LoadContact(-1);
                mWordArray = new VariableClass().LoadPaymentReceiptVariables(mTran);

                mWordApp = new ApplicationClass();
                mWordApp.ApplicationEvents4_Event_Quit += applicationEvents_Event_Quit;
                Open(mDocName);
                FindAndReplaceAll();
                if (mEmail)
                {
                    string path;
                    if (Save2PDF(out path, false) && !string.IsNullOrEmpty(mContact.EmailAddress))
                        new SdlMapiEmail().sendClient("Dear " + SdlCache.DisplayName(mContact) + ",\n\nPlease review the attached file(s).",
                            new[] { mContact.EmailAddress }, null, null, new[] { path });
                }
                else if (pShowWord) mWordApp.Visible = true;
                else closeWord();
            }
            catch (Exception ex)
            {
                closeWord();
                JalvaVel.SdlDB.WriteLog(ex, JalvaVel.SdlDB.LogType.Reports);
            }
        }
    }
}
