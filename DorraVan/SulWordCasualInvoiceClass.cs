/*
 * Produces a casual invoice in the output format configured for the active venue. The HTML, PDF
 * and Ver6 Word formats are each handed to their own generator. The Word format stays in this
 * class: it loads merge name/value pairs for the transactions and invoice ID, then calls
 * doWordAppMerge with the template name. Open copies that template into a Temp folder and opens
 * the copy in Word. FindAndReplaceAll then overwrites each merge name in the copy with its value,
 * splitting long values into 200-character pieces.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Reflection;
using System.IO;
using Word = Microsoft.Office.Interop.Word;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using Enums = JalvaVel.LordaliaWCF.Enums;
namespace DorraVan
{
    public partial class SulWordCasualInvoiceClass
    {
        /// <summary>
        /// The opened copy of the template, set by Open; findAndReplaceSelection reads its ReadOnly
        /// flag, so Open must run before it.
        /// </summary>
        private Word.Document mOutput;
        /// <summary>
        /// Word instance used by Open, the find/replace and closeWord; it is null again once the
        /// quit handler has run.
        /// </summary>
        private Word.ApplicationClass mWordApp;
        private int mInvoiceID;
        private List<BrameviaTransaction> mTrans;
        /// <summary>
        /// Merge name/value pairs; it starts empty and is replaced only on the Word path.
        /// </summary>
        private List<VariableClass.mergeStruct> mWordArray = new List<VariableClass.mergeStruct>();

        public SulWordCasualInvoiceClass(int pInvoiceID, List<BrameviaTransaction> pTrans, bool pDoSort = true, string pRoomName = "", string pPosTableName = "")
        {
			// Without an active database the constructor returns and no document of any format is
			// produced.
			if (!SdlDB.Active) return;
            // The format comes from the active venue; a value that matches no case produces
            // nothing.
            switch (SdlDB.DBServer.GetActiveVenue().InvoiceFormat)
            {
                case InvoiceFormatClass.InvNewHTML:
                    // Only the construction matters here; the local holding the generator is never
                    // read again.
                    var sulHTMLDocumentClass = new SulHTMLDocumentClass(Enums.HTMLDocType.casualInvoice, pInvoiceID, null, null, pTrans, null, null, false, false, pDoSort);
                    break;
                case InvoiceFormatClass.InvWord:
                    // These fields are set only on the Word path, which is the only path that
                    // reads them.
                    this.mInvoiceID = pInvoiceID;
                    mTrans = pTrans;
                    var vc = new VariableClass();
                    this.mWordArray = vc.LoadCasualInvoiceVariables(mTrans, mInvoiceID);

                    // Open later drops the last four characters of this name, the ".doc", when it
                    // names the copy.
                    this.doWordAppMerge("CasualInvoice.doc");
                    break;
                case InvoiceFormatClass.InvPDF:
                    var sulPDF = new SulPDFApplication(Enums.HTMLDocType.casualInvoice, pInvoiceID, null, null, pTrans, null, null, false, false, true, pDoSort);
                    break;
                case InvoiceFormatClass.InvVer6Word:
                    var sulVer6WordClass = new SulVer6WordClass(Enums.HTMLDocType.casualInvoice, pInvoiceID, null, null, pTrans, null, null, false, false, true, pDoSort, pRoomName, pPosTableName);
                    break;
            }
        }
        /// <summary>
        /// Reservation overload: the generators also receive the reservation, its contact and its
        /// account, and get the invoice document type instead of the casual one.
        /// </summary>
        public SulWordCasualInvoiceClass(int pResID, int pInvoiceID, List<BrameviaTransaction> pTrans, bool pDoSort = true, string pRoomName = "", string pPosTableName = "")
        {
			if (!SdlDB.Active) return;
            // A reservation ID of zero or less returns before anything is loaded, so no output is
            // produced.
            if (pResID <= 0) return;
            var res = SdlDB.DBServer.LoadReservation1(pResID);
            var cont = SdlCache.GetContact(res.ContactID);
            // The agent's account takes precedence: AgentID 7 loads account 7, while AgentID 0
            // with OtherAccID 15 loads account 15.
            var acc = SdlDB.DBServer.LoadAccount(res.AgentID > 0 ? res.AgentID : res.OtherAccID);
            switch (SdlDB.DBServer.GetActiveVenue().InvoiceFormat)
            {
                case InvoiceFormatClass.InvNewHTML:


                    var sulHTMLDocumentClass = new SulHTMLDocumentClass(Enums.HTMLDocType.invoice, pInvoiceID, res, null, pTrans, cont, acc, false, false, pDoSort);
                    break;
                case InvoiceFormatClass.InvWord:
                    // The Word path ignores res, cont and acc and fills its fields from the
                    // transactions and invoice ID alone, the same as the casual overload.
                    this.mInvoiceID = pInvoiceID;
                    mTrans = pTrans;
                    
                    var vc = new VariableClass();
                    this.mWordArray = vc.LoadCasualInvoiceVariables(mTrans, mInvoiceID);

                    this.doWordAppMerge("CasualInvoice.doc");
                    break;
                case InvoiceFormatClass.InvPDF:
                    var sulPDF = new SulPDFApplication(Enums.HTMLDocType.invoice, pInvoiceID, res, null, pTrans, cont, acc, false, false, true, pDoSort);
                    break;
                case InvoiceFormatClass.InvVer6Word:
                    var sulVer6WordClass = new SulVer6WordClass(Enums.HTMLDocType.invoice, pInvoiceID, res, null, pTrans, cont, acc, false, false, true, pDoSort, pRoomName, pPosTableName);
                    break;
            }
        }

        /// <summary>
        /// Closes the word object when user closes the form.
        /// </summary>
        private void applicationEvents_Event_Quit()
        {
            // Clearing the reference makes closeWord skip Quit on an instance that has already
            // closed.
            mWordApp = null;
        }

        /// <summary>
        /// Closes the Word object
        /// </summary>
        private void closeWord()
        {
            if (mWordApp != null)
            {
                // Type.Missing leaves Quit's optional save, format and routing arguments at Word's
                // defaults.
                Object nullobj = System.Type.Missing;
                mWordApp.Quit(ref nullobj, ref nullobj, ref nullobj);
            }
        }

        /// <summary>
        /// Opens a Word Doc from the directory chosen through the parameters sent to this class.
        /// </summary>
        /// <param name="strFileName"></param>
        private void Open(string strFileName)
        {
            // Passed by ref for every optional Open parameter, leaving each at Word's default.
            object nullobj = System.Type.Missing;

            // Make a copy of the Form to alter and place the copy in the same directory.
            object copyFileName = SdlCache.GetReportPath() + "Temp" + Path.DirectorySeparatorChar + strFileName.Trim().Substring(0, strFileName.Trim().Length - 4) + "_";
            // The copy is named from the template, invoice ID and current time, without zero
            // padding: CasualInvoice.doc for invoice 57 at 9:05:03 gives
            // CasualInvoice_57_day_month_year_9_5_3.doc.
            copyFileName = copyFileName.ToString() + this.mInvoiceID + "_";
            copyFileName = copyFileName.ToString() + System.DateTime.Now.Day + "_";
            copyFileName = copyFileName.ToString() + System.DateTime.Now.Month + "_";
            copyFileName = copyFileName.ToString() + System.DateTime.Now.Year + "_";
            copyFileName = copyFileName.ToString() + System.DateTime.Now.Hour + "_";
            copyFileName = copyFileName.ToString() + System.DateTime.Now.Minute + "_";
            copyFileName = copyFileName.ToString() + System.DateTime.Now.Second;
            copyFileName = copyFileName + ".doc";

            // The Temp folder is created on first use.
            if (!Directory.Exists(SdlCache.GetReportPath() + "Temp" + Path.DirectorySeparatorChar))
            {
                Directory.CreateDirectory(SdlCache.GetReportPath() + "Temp" + Path.DirectorySeparatorChar);
            }

            // A copy from an earlier call in the same second for the same invoice has the same
            // name. File.Copy without overwrite throws if the target exists, so the old copy is
            // removed first.
            if (File.Exists(copyFileName.ToString()))
            {
                File.Delete(copyFileName.ToString());
            }
            // Force copy to delete readonly file
            SdlDB.SetFileReadonlyFalse(SdlCache.GetReportPath() + strFileName);
            // File.Copy carries the read-only attribute to the copy, and findAndReplaceSelection
            // returns without replacing anything on a read-only document.
            File.Copy(SdlCache.GetReportPath() + strFileName, copyFileName.ToString());

            // The open method is picked by the Word version string, because each call takes a
            // different number of optional arguments.
            if (mWordApp.Version == "9.0")
            {
                mOutput = mWordApp.Documents.Open2000(ref copyFileName, ref nullobj, ref nullobj, ref nullobj, ref nullobj, ref nullobj, ref nullobj, ref nullobj, ref nullobj, ref nullobj, ref nullobj, ref nullobj);
            }
            else if (mWordApp.Version == "10.0")
            {
                mOutput = mWordApp.Documents.Open2002(ref copyFileName, ref nullobj, ref nullobj, ref nullobj, ref nullobj, ref nullobj, ref nullobj, ref nullobj, ref nullobj, ref nullobj, ref nullobj, ref nullobj, ref nullobj, ref nullobj, ref nullobj);
            }
            else if (mWordApp.Version == "11.0")
            {
                mOutput = mWordApp.Documents.Open(ref copyFileName, ref nullobj, ref nullobj, ref nullobj, ref nullobj, ref nullobj, ref nullobj, ref nullobj, ref nullobj, ref nullobj, ref nullobj, ref nullobj, ref nullobj, ref nullobj, ref nullobj, ref nullobj);
            }
            else
            {
                // Any version string other than 9.0, 10.0 or 11.0, later ones included, falls
                // through to OpenOld.
                mOutput = mWordApp.Documents.OpenOld(ref copyFileName, ref nullobj, ref nullobj, ref nullobj, ref nullobj, ref nullobj, ref nullobj, ref nullobj, ref nullobj, ref nullobj);
            }
            // Make sure we are open in page layout view mode so the user can see the fields not as codes.
            try
            {
                // A failure to switch the view is swallowed, so the document stays open in
                // whatever view Word chose.
                mWordApp.ActiveWindow.View.Type = Word.WdViewType.wdPrintView;  //Page Layout
            }
            catch
            {
            }
        }

        /// <summary>
        /// The body is processed first, then headers and footers.
        /// </summary>
        private void FindAndReplaceAll()
        {
            findAndReplaceSelection();
            findAndReplaceHeaderFooter();
        }

        private void findAndReplaceSelection()
        {
            bool longbody;
            string bodyRest = "";
            int pos;
            object mergeField;
            object findText = "";
            object replaceText = "";
            // In the Execute calls below, wrap goes in as Wrap and replaceAll as Replace. As Replace
            // 2 means wdReplaceAll, so every occurrence of a name is filled.
            object wrap = 2;
            object falseObject = false;
            object trueObject = true;
            object replaceAll = 2;

            // A read-only document gets no replacements and the cursor is not moved.
            if (mOutput.ReadOnly) return;
            // A null list means there is nothing to merge.
            if (mWordArray == null) return;

            for (pos = 0; pos < mWordArray.Count; pos++)
            {
                // An entry with a null value blanks its merge name.
                if (mWordArray[pos].valueObject == null)
                {
                    replaceText = "";
                    findText = mWordArray[pos].nameString.Trim();
                    // Matching ignores case and whole words only, forward through the document,
                    // and replaces every hit with an empty string.
                    mWordApp.Selection.Find.Execute(ref findText, ref falseObject, ref trueObject, ref falseObject, ref falseObject, ref falseObject,
                                                   ref trueObject, ref wrap, ref falseObject, ref replaceText, ref replaceAll, ref falseObject,
                                                   ref falseObject, ref falseObject, ref falseObject);
                    continue;
                }

                // Newlines become carriage returns, which Word treats as paragraph marks; the
                // value is trimmed before its length is tested.
                replaceText = mWordArray[pos].valueObject.ToString().Replace("\n", "\r").Trim();
                findText = mWordArray[pos].nameString.Trim();

                bodyRest = "";
                // Values over 200 characters are written in pieces. The first 197 characters plus
                // the marker "#|#" go in place of the name, and each later pass swaps the marker
                // for the next piece, so no replacement is longer than 200 characters.
                longbody = replaceText.ToString().Length > 200;
                if (longbody)
                {
                    bodyRest = replaceText.ToString().Substring(197, replaceText.ToString().Length - 197);
                    replaceText = replaceText.ToString().Substring(0, 197) + "#|#";
                }

                // With a 450-character value, this pass writes characters 0–196 and a marker,
                // leaving 253 characters in bodyRest.
                Boolean success = mWordApp.Selection.Find.Execute(ref findText, ref falseObject, ref trueObject, ref falseObject, ref falseObject, ref falseObject,
                                                               ref trueObject, ref wrap, ref falseObject, ref replaceText, ref replaceAll, ref falseObject,
                                                               ref falseObject, ref falseObject, ref falseObject);

                // If the name was not found, success is false and the rest of a long value is
                // dropped.
                if (success && longbody)
                {
                    findText = "#|#";
                    while (bodyRest.Length > 0)
                    {
                        // Continuing the 450 example: the 253 remaining characters exceed 200, so
                        // 197 go in with a new marker and 56 are left. Those 56 then replace the
                        // last marker and end the loop.
                        if (bodyRest.Length > 200)
                        {
                            replaceText = bodyRest.ToString().Substring(0, 197) + "#|#";

                            mWordApp.Selection.Find.Execute(ref findText, ref falseObject, ref trueObject, ref falseObject, ref falseObject, ref falseObject,
                                                   ref trueObject, ref wrap, ref falseObject, ref replaceText, ref replaceAll, ref falseObject,
                                                   ref falseObject, ref falseObject, ref falseObject);

                            bodyRest = bodyRest.Substring(197, bodyRest.Length - 197);
                        }
                        else
                        {
                            replaceText = bodyRest.ToString();
                            mWordApp.Selection.Find.Execute(ref findText, ref falseObject, ref trueObject, ref falseObject, ref falseObject, ref falseObject,
                                                   ref trueObject, ref wrap, ref falseObject, ref replaceText, ref replaceAll, ref falseObject,
                                                   ref falseObject, ref falseObject, ref falseObject);
                            bodyRest = "";
                        }
                    }
                }
            }
            mergeField = Word.WdUnits.wdStory;
            object move = Word.WdMovementType.wdMove;
            // Moves the selection to the start of the document, so the next search starts from the
            // top.
            mWordApp.Selection.HomeKey(ref mergeField, ref move);
        }

        private void findAndReplaceHeaderFooter()
        {
        }

    }
}
