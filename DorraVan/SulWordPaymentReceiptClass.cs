/*
 * Produces a payment receipt document for one transaction and contact through Word. The
 * constructor does nothing when the database is not active; otherwise it passes the transaction,
 * the show and email flags and the contact to doWordAppMerge. Open copies a template into the
 * report path's Temp folder and opens the copy in mWordApp, findAndReplaceSelection replaces each
 * placeholder in mWordArray with its value, and Save2PDF exports the result as PDF and shuts Word.
 * mWordApp and mContact must be set before Open, and Open must run before findAndReplaceSelection,
 * which reads the mOutput that Open sets.
 */
using System;
using JalvaVel.LordaliaWCF;
using System.IO;
using System.Collections.Generic;
using Excel = Microsoft.Office.Interop.Excel;
using System.Windows.Forms;
using JalvaVel;
using static JalvaVel.SdlDB;

namespace DorraVan
{
    public partial class SulWordPaymentReceiptClass
    {


        /// <summary>
        /// Document opened by Open; while it is read-only, findAndReplaceSelection returns without
        /// replacing anything.
        /// </summary>
        Microsoft.Office.Interop.Word.Document mOutput;
        Microsoft.Office.Interop.Word.ApplicationClass mWordApp;

        SdlContact mContact = null;
        BrameviaTransaction mTran = null;
        Boolean mEmail = false;

        /// <summary>
        /// Placeholder name/value pairs for the merge; an entry with a null value clears its
        /// placeholder, and a null list means no replacing.
        /// </summary>
        List<VariableClass.mergeStruct> mWordArray = new List<VariableClass.mergeStruct>();

        public SulWordPaymentReceiptClass(BrameviaTransaction pTran, bool pShowWord, bool pEmail, SdlContact pContact)
        {
            if (!JalvaVel.SdlDB.Active)
                return;
            doWordAppMerge(pTran, pShowWord, pEmail, pContact);
        }

        /// <summary>
        /// Clearing mWordApp makes later closeWord calls skip closing and quitting.
        /// </summary>
        private void applicationEvents_Event_Quit()
        {
            mWordApp = null;
        }

        /// <summary>
        /// Closes all open documents and quits Word with Word's default optional arguments; skipped
        /// when mWordApp is null.
        /// </summary>
        private void closeWord()
        {
            if (mWordApp != null)
            {
                Object l_Missing = Type.Missing;
                mWordApp.Documents.Close(ref l_Missing, ref l_Missing, ref l_Missing);
                mWordApp.Quit(ref l_Missing, ref l_Missing, ref l_Missing);
            }
        }

        /// <summary>
        /// Uses the same copy scheme as the invoice class, but under the default report path and
        /// with the contact's ContactID in the name instead of a reservation ID. For example, a
        /// template T.doc for contact 42 becomes Temp\T_42_ followed by day, month, year, hour,
        /// minute, second and .doc. Two copies for the same contact and template within one second
        /// share a name, so the older copy is deleted first.
        /// </summary>
        private String Open(string strFileName)
        {
            Object Missing = Type.Missing;
            Object FileName = SdlCache.GetReportPath() + "Temp" + Path.DirectorySeparatorChar + strFileName.Trim().Substring(0, strFileName.Trim().Length - 4) + "_";
            FileName = FileName.ToString() + mContact.ContactID + "_";
            FileName = FileName.ToString() + DateTime.Now.Day + "_";
            FileName = FileName.ToString() + DateTime.Now.Month + "_";
            FileName = FileName.ToString() + DateTime.Now.Year + "_";
            FileName = FileName.ToString() + DateTime.Now.Hour + "_";
            FileName = FileName.ToString() + DateTime.Now.Minute + "_";
            FileName = FileName + DateTime.Now.Second.ToString() + ".doc";
            if (!Directory.Exists(SdlCache.GetReportPath() + "Temp" + Path.DirectorySeparatorChar))
            {
                Directory.CreateDirectory(SdlCache.GetReportPath() + "Temp" + Path.DirectorySeparatorChar);
            }
            if (File.Exists(FileName.ToString()))
            {
                File.Delete(FileName.ToString());
            }
            JalvaVel.SdlDB.SetFileReadonlyFalse(SdlCache.GetReportPath() + strFileName);
            File.Copy(SdlCache.GetReportPath() + strFileName, FileName.ToString());

            //OPEN THE TEMP DOCUMENT INTO WORD.
            if (mWordApp.Version == "9.0")
            {
                // The open method is picked by exact version string; versions other than 9.0, 10.0
                // and 11.0 use OpenOld.
                mOutput = mWordApp.Documents.Open2000(ref FileName, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing);
            }
            else if (mWordApp.Version == "10.0")
            {
                mOutput = mWordApp.Documents.Open2002(ref FileName, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing);
            }
            else if (mWordApp.Version == "11.0")
            {
                mOutput = mWordApp.Documents.Open(ref FileName, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing);
            }
            else
            {
                mOutput = mWordApp.Documents.OpenOld(ref FileName, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing);
            }
            // An error while setting print view is ignored, so the path is still returned.
            try
            {
                mWordApp.ActiveWindow.View.Type = Microsoft.Office.Interop.Word.WdViewType.wdPrintView;
            }
            catch
            {
            }

            return FileName.ToString();
        }

        /// <summary>
        /// Saves the active document as PDF at its path with .doc replaced by .pdf, optionally
        /// opening the PDF. On error it returns false with an empty path. closeWord runs either
        /// way, shutting Word.
        /// </summary>
        private Boolean Save2PDF(out String pPath, bool pOpenfile)
        {
            bool l_OK = false;
            try
            {
                Object l_Missing = Type.Missing;
                Object l_FilePath = mWordApp.ActiveDocument.FullName.Replace(".doc", ".pdf");
                Object l_FileFormat = Microsoft.Office.Interop.Word.WdSaveFormat.wdFormatPDF;

                pPath = l_FilePath.ToString();
                mWordApp.ActiveDocument.SaveAs(ref l_FilePath, ref l_FileFormat, ref l_Missing, ref l_Missing,
                                              ref l_Missing, ref l_Missing, ref l_Missing, ref l_Missing,
                                              ref l_Missing, ref l_Missing, ref l_Missing, ref l_Missing,
                                              ref l_Missing, ref l_Missing, ref l_Missing, ref l_Missing);

                if (pOpenfile)
                    System.Diagnostics.Process.Start(pPath);
                l_OK = true;
            }
            catch
            {
                pPath = "";
            }

            closeWord();

            return l_OK;

        }

        private void FindAndReplaceAll()
        {
            findAndReplaceSelection();
            findAndReplaceHeaderFooter();
        }
        //REPLACE / ADD TO SELECTION
        private void findAndReplaceSelection()
        {
            Boolean blnLongAlturaValue = false;
            String strLongAlturaValue ="";

            Object strSearch = "";
            Object strReplace = "";
            // Options shared by every Execute below: case-insensitive, whole-word, forward search,
            // wdFindAsk wrapping and Replace All.
            Object whatWhere = Microsoft.Office.Interop.Word.WdFindWrap.wdFindAsk;
            Object False = false;
            Object True = true;
            Object ReplaceAll = Microsoft.Office.Interop.Word.WdReplace.wdReplaceAll;


            if (mOutput.ReadOnly)
                return;

            if (mWordArray == null)
                return;

            for (int i = 0; i < mWordArray.Count; i++)
            {//For each word replace
                // A null value clears the placeholder with one Replace All and skips the
                // long-value handling.
                if (mWordArray[i].valueObject == null)
                {
                    strReplace = "";
                    strSearch = mWordArray[i].nameString.Trim();
                    mWordApp.Selection.Find.Execute(ref strSearch, ref False, ref True, ref False, ref False, ref False, ref True, ref whatWhere, ref False, ref strReplace, ref ReplaceAll, ref False, ref False, ref False, ref False);
                }
                else
                {

                    // Line feeds become carriage returns, Word's paragraph marks.
                    strReplace = mWordArray[i].valueObject.ToString().Replace("\n", "\r").Trim();
                    strSearch = mWordArray[i].nameString.Trim();

                    strLongAlturaValue = "";

                    // Values over 200 characters go in as 197-character pieces chained through a
                    // #|# marker. For a 300-character value: the first 197 plus the marker, then
                    // the last 103 replace the marker.
                    blnLongAlturaValue = strReplace.ToString().Length > 200;

                    if (blnLongAlturaValue)
                    {
                        strLongAlturaValue = strReplace.ToString().Substring(197, strReplace.ToString().Length - 197);
                        strReplace = strReplace.ToString().Substring(0, 197) + "#|#";
                    }

                    // Later pieces are written only if the placeholder was found.
                    if (mWordApp.Selection.Find.Execute(ref strSearch, ref False, ref True, ref False, ref False, ref False, ref True, ref whatWhere, ref False, ref strReplace, ref ReplaceAll, ref False, ref False, ref False, ref False) && blnLongAlturaValue)
                    {
                        strSearch = "#|#";

                        while (strLongAlturaValue.Length > 0)
                        {
                            if (strLongAlturaValue.Length > 200)
                            {
                                strReplace = strLongAlturaValue.ToString().Substring(0, 197) + "#|#";
                                mWordApp.Selection.Find.Execute(ref strSearch, ref False, ref True, ref False, ref False, ref False, ref True, ref whatWhere, ref False, ref strReplace, ref ReplaceAll, ref False, ref False, ref False, ref False);
                                strLongAlturaValue = strLongAlturaValue.Substring(197, strLongAlturaValue.Length - 197);
                            }
                            else
                            {
                                strReplace = strLongAlturaValue.ToString();
                                mWordApp.Selection.Find.Execute(ref strSearch, ref False, ref True, ref False, ref False, ref False, ref True, ref whatWhere, ref False, ref strReplace, ref ReplaceAll, ref False, ref False, ref False, ref False);
                                strLongAlturaValue = "";
                            }
                        }
                    }
                }
            }

            // Returns the cursor to the start of the document without selecting anything.
            object unit = Microsoft.Office.Interop.Word.WdUnits.wdStory;
            object extend = Microsoft.Office.Interop.Word.WdMovementType.wdMove;
            mWordApp.Selection.HomeKey(ref unit, ref extend);

        }


        private void findAndReplaceHeaderFooter()
        {
        }
    }
}
