/*
 * Produces a casual proforma in the proforma format configured for the active venue. The HTML, PDF
 * and Ver6 Word formats are handed to their own generators with an invoice ID of -1. The Word
 * format loads merge pairs from the proforma reference and calls doWordAppMerge with the proforma
 * template. Open copies the template into a Temp folder, with the cleaned reference and the
 * current time in the copy's name, and opens it in Word. The find/replace step then writes each
 * value over its merge name, in pieces of at most 200 characters.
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
    public partial class SulWordCasualProformaClass
    {
        /// <summary>
        /// The opened template copy, set by Open and required before findAndReplaceSelection, which
        /// reads its ReadOnly flag.
        /// </summary>
        private Word.Document mOutput;
        /// <summary>
        /// Word instance shared by Open, the replacement pass and closeWord; null after the quit
        /// handler.
        /// </summary>
        private Word.ApplicationClass mWordApp;
        /// <summary>
        /// The proforma reference; it feeds the merge variables and, with some characters removed,
        /// the copy's file name.
        /// </summary>
        private string mReference;
        private List<BrameviaTransaction> mTrans;
        /// <summary>
        /// Merge name/value pairs, empty until the Word path loads them.
        /// </summary>
        private List<VariableClass.mergeStruct> mWordArray = new List<VariableClass.mergeStruct>();

        public SulWordCasualProformaClass(string pRef, List<BrameviaTransaction> pTrans, bool pDoSort = true, string pRoomName = "", string pPosTableName = "")
        {
			// No active database means no output in any format.
			if (!SdlDB.Active) return;
            // The choice uses the venue's ProformaFormat, not its InvoiceFormat; a value that
            // matches no case produces nothing.
            switch (SdlDB.DBServer.GetActiveVenue().ProformaFormat)
            {
                case InvoiceFormatClass.InvNewHTML:
                    // There is no invoice yet, so -1 goes in as the ID; the generator object is
                    // not kept.
                    var sulHTMLDocumentClass = new SulHTMLDocumentClass(Enums.HTMLDocType.casualProforma, -1, null, null, pTrans, null, null, false, false, pDoSort);
                    break;
                case InvoiceFormatClass.InvWord:
                    this.mReference = pRef;
                    mTrans = pTrans;
                    var vc = new VariableClass();
                    // Merge values come from the reference alone; mTrans is stored but not passed
                    // here.
                    this.mWordArray = vc.LoadCasualProVariables(mReference);
                    // Open removes the four-character ".doc" from this name when building the
                    // copy's name.
                    this.doWordAppMerge("CasualProforma.doc");
                    break;
                case InvoiceFormatClass.InvPDF:
                    var sulPDF = new SulPDFApplication(Enums.HTMLDocType.casualProforma, -1, null, null, pTrans, null, null, false, false, true, pDoSort);
                    break;
                case InvoiceFormatClass.InvVer6Word:
                    var sulVer6WordClass = new SulVer6WordClass(Enums.HTMLDocType.casualProforma, -1, null, null, pTrans, null, null, false, false, true, pDoSort, pRoomName, pPosTableName);
                    break;
            }
        }

        /// <summary>
        /// Reservation overload: the generators get the reservation, its contact and its account,
        /// and use the proforma document type.
        /// </summary>
        public SulWordCasualProformaClass(int pResID, string pRef, List<BrameviaTransaction> pTrans, bool pDoSort = true, string pRoomName = "", string pPosTableName = "")
        {
			if (!SdlDB.Active) return;
            // Any reservation ID of zero or less ends the constructor before anything is loaded.
            if (pResID <= 0) return;
            var res = SdlDB.DBServer.LoadReservation1(pResID);
            var cont = SdlCache.GetContact(res.ContactID);
            // The agent's account is used when AgentID is positive; otherwise OtherAccID decides,
            // so AgentID 0 with OtherAccID 15 loads account 15.
            var acc = SdlDB.DBServer.LoadAccount(res.AgentID > 0 ? res.AgentID : res.OtherAccID);
            switch (SdlDB.DBServer.GetActiveVenue().ProformaFormat)
            {
                case InvoiceFormatClass.InvNewHTML:
                    var sulHTMLDocumentClass = new SulHTMLDocumentClass(Enums.HTMLDocType.proforma, -1, res, null, pTrans, cont, acc, false, false, pDoSort);
                    break;
                case InvoiceFormatClass.InvWord:
                    // The Word path leaves res, cont and acc unused and merges from the reference
                    // only, as the overload without a reservation does.
                    this.mReference = pRef;
                    mTrans = pTrans;
                    var vc = new VariableClass();
                    this.mWordArray = vc.LoadCasualProVariables(mReference);
                    this.doWordAppMerge("CasualProforma.doc");
                    break;
                case InvoiceFormatClass.InvPDF:
                    var sulPDF = new SulPDFApplication(Enums.HTMLDocType.proforma, -1, res, null, pTrans, cont, acc, false, false, true, pDoSort);
                    break;
                case InvoiceFormatClass.InvVer6Word:
                    var sulVer6WordClass = new SulVer6WordClass(Enums.HTMLDocType.proforma, -1, res, null, pTrans, cont, acc, false, false, true, pDoSort, pRoomName, pPosTableName);
                    break;
            }
        }

        /// <summary>
        /// Closes the word object when user closes the form.
        /// </summary>
        private void applicationEvents_Event_Quit()
        {
            // With the reference cleared, closeWord no longer calls Quit on a Word instance that
            // is already gone.
            mWordApp = null;
        }

        /// <summary>
        /// Closes the Word object
        /// </summary>
        private void closeWord()
        {
            if (mWordApp != null)
            {
                // Type.Missing keeps each optional Quit argument at Word's default.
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
            string sRef = mReference;
            // Characters that Windows does not allow in file names are removed so the reference
            // can be part of the copy's name; "PF/12:A" becomes "PF12A".
            sRef = sRef.Replace("\\", "");
            sRef = sRef.Replace("/", "");
            sRef = sRef.Replace(":", "");
            sRef = sRef.Replace("*", "");
            sRef = sRef.Replace("?", "");
            sRef = sRef.Replace("\"", "");
            sRef = sRef.Replace("<", "");
            sRef = sRef.Replace(">", "");
            sRef = sRef.Replace("|", "");
                    
            // Given by ref for each optional Open parameter.
            object nullobj = System.Type.Missing;

            // Make a copy of the Form to alter and place the copy in the same directory.
            object copyFileName = SdlCache.GetReportPath() + "Temp" + Path.DirectorySeparatorChar + strFileName.Trim().Substring(0, strFileName.Trim().Length - 4) + "_";
            // For CasualProforma.doc and reference PF12A at 14:30:09 the copy is
            // CasualProforma_PF12A_day_month_year_14_30_9.doc; the numbers are not zero-padded.
            copyFileName = copyFileName + sRef + "_";
            copyFileName = copyFileName.ToString() + System.DateTime.Now.Day + "_";
            copyFileName = copyFileName.ToString() + System.DateTime.Now.Month + "_";
            copyFileName = copyFileName.ToString() + System.DateTime.Now.Year + "_";
            copyFileName = copyFileName.ToString() + System.DateTime.Now.Hour + "_";
            copyFileName = copyFileName.ToString() + System.DateTime.Now.Minute + "_";
            copyFileName = copyFileName.ToString() + System.DateTime.Now.Second;
            copyFileName = copyFileName + ".doc";

            // The Temp folder is created if it is not there yet.
            if (!Directory.Exists(SdlCache.GetReportPath() + "Temp" + Path.DirectorySeparatorChar))
            {
                Directory.CreateDirectory(SdlCache.GetReportPath() + "Temp" + Path.DirectorySeparatorChar);
            }

            // Two calls in the same second with the same cleaned reference produce the same name.
            // File.Copy without overwrite throws on an existing target, so the older file is
            // deleted first.
            if (File.Exists(copyFileName.ToString()))
            {
                File.Delete(copyFileName.ToString());
            }
            // Force copy to delete readonly file
            SdlDB.SetFileReadonlyFalse(SdlCache.GetReportPath() + strFileName);
            // The copy takes over the template's attributes; a read-only copy would open
            // read-only, and findAndReplaceSelection would then skip every replacement.
            File.Copy(SdlCache.GetReportPath() + strFileName, copyFileName.ToString());

            // Each Word version string maps to an open call with its own number of optional
            // arguments.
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
                // Versions other than 9.0, 10.0 and 11.0, later releases included, are opened with
                // OpenOld.
                mOutput = mWordApp.Documents.OpenOld(ref copyFileName, ref nullobj, ref nullobj, ref nullobj, ref nullobj, ref nullobj, ref nullobj, ref nullobj, ref nullobj, ref nullobj);
            }
            // Make sure we are open in page layout view mode so the user can see the fields not as codes.
            try
            {
                // If the view cannot be set, the error is ignored and the open document is kept.
                mWordApp.ActiveWindow.View.Type = Word.WdViewType.wdPrintView;  //Page Layout
            }
            catch
            {
            }
        }

        /// <summary>
        /// Body text first, then headers and footers.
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
            // On a read-only document nothing is replaced and the cursor is left where it is.
            if (mOutput.ReadOnly) return;
            // With a null list there is nothing to merge.
            if (mWordArray == null) return;
            for (pos = 0; pos < mWordArray.Count; pos++)
            {
                // A null value blanks its merge name.
                if (mWordArray[pos].valueObject == null)
                {
                    replaceText = "";
                    findText = mWordArray[pos].nameString.Trim();
                    // A case-insensitive, whole-word, forward search that replaces every match
                    // with nothing.
                    mWordApp.Selection.Find.Execute(ref findText, ref falseObject, ref trueObject, ref falseObject, ref falseObject, ref falseObject,
                                                   ref trueObject, ref wrap, ref falseObject, ref replaceText, ref replaceAll, ref falseObject,
                                                   ref falseObject, ref falseObject, ref falseObject);
                    continue;
                }

                // Line feeds are changed to carriage returns so they become paragraph breaks, and
                // the value is trimmed before its length is checked.
                replaceText = mWordArray[pos].valueObject.ToString().Replace("\n", "\r").Trim();
                findText = mWordArray[pos].nameString.Trim();

                bodyRest = "";
                // A value longer than 200 characters is written in steps: 197 characters plus the
                // marker "#|#" first, then each later step replaces the marker with the next
                // piece. No single replacement therefore passes 200 characters.
                longbody = replaceText.ToString().Length > 200;
                if (longbody)
                {
                    bodyRest = replaceText.ToString().Substring(197, replaceText.ToString().Length - 197);
                    replaceText = replaceText.ToString().Substring(0, 197) + "#|#";
                }

                // For a 300-character value, this call writes characters 0–196 followed by the
                // marker, and 103 characters remain in bodyRest.
                Boolean success = mWordApp.Selection.Find.Execute(ref findText, ref falseObject, ref trueObject, ref falseObject, ref falseObject, ref falseObject,
                                                               ref trueObject, ref wrap, ref falseObject, ref replaceText, ref replaceAll, ref falseObject,
                                                               ref falseObject, ref falseObject, ref falseObject);

                // If the name was not in the document, the remainder of a long value is not
                // written.
                if (success && longbody)
                {
                    findText = "#|#";
                    while (bodyRest.Length > 0)
                    {
                        // Only remainders over 200 characters get another marker. With 103 left,
                        // the else branch writes them all in place of the marker and empties
                        // bodyRest.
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
            // Returns the selection to the top of the document, so the next search starts from
            // there.
            mWordApp.Selection.HomeKey(ref mergeField, ref move);
        }

        private void findAndReplaceHeaderFooter()
        {
        }
    }
}
