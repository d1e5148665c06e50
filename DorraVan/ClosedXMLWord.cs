/*
 * Copies a Word template from a product's report folder into a Temp subfolder under a timestamped
 * name, opens that copy with the Open XML SDK, and lets callers rewrite its body text with regular
 * expressions before it is saved and launched. The constructor must succeed first, because it sets
 * mWordprocessingDocument, which FindAndReplace and SaveWord use, and mTempFileName, which
 * ShowWord launches. ShowWord saves, disposes the package and hands the temp file to the shell, so
 * the object cannot be edited after that. Failures are written to the reports log, and the save
 * and show paths also report them in a message box.
 */
using System;

using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;
using System.Data;
using JalvaVel;
using Microsoft.Office.Interop.Word;

namespace DorraVan
{
    public class ClosedXMLWord
    {
        private string mFileName;
        /// <summary>
        /// Open package on the temp copy. It is null if the constructor returned early or failed,
        /// after ShowWord, or after a failed save.
        /// </summary>
        private WordprocessingDocument mWordprocessingDocument;
        /// <summary>
        /// Full path of the working copy; the template in the report folder is only read and
        /// copied, never edited.
        /// </summary>
        private string mTempFileName;
        public ClosedXMLWord(string pFileName, int pReportProductID, int pResID)
        {
            try
            {
                // The Temp folder is created before anything else so that File.Copy further down
                // has a target directory.
                if (!Directory.Exists(SdlCache.GetReportPath(pReportProductID) + "Temp" + Path.DirectorySeparatorChar))
                    Directory.CreateDirectory(SdlCache.GetReportPath(pReportProductID) + "Temp" + Path.DirectorySeparatorChar);

                mFileName = pFileName;


                // A blank name shows a warning and returns, leaving mWordprocessingDocument null.
                if (mFileName.Trim() == "")
                {
                    MessageBox.Show(SdlResources.getValue("strErrFileName"), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                if (!File.Exists(SdlCache.GetReportPath(pReportProductID) + mFileName))
                {
                    MessageBox.Show(
                    string.Format(SdlResources.getValue("strCustFileNotLoc"),
                    SdlCache.GetReportPath(pReportProductID),
                    mFileName), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                object missing = System.Type.Missing;

                // The last four characters of the name are cut off, so the name must end in a
                // four-character extension; a shorter name throws and lands in the catch below.
                // For "Report.doc" with pResID 12 the copy is
                // Temp\Report_12_<day>_<month>_<year>_<hour>_<minute>_<second>.doc, and it always
                // gets a .doc extension.
                object oTemp = SdlCache.GetReportPath(pReportProductID) + "Temp" + Path.DirectorySeparatorChar +
                                     mFileName.Trim().Substring(0, mFileName.Trim().Length - 4) + "_";
                oTemp += pResID + "_";
                oTemp += DateTime.Now.Day + "_";
                oTemp += DateTime.Now.Month + "_";
                oTemp += DateTime.Now.Year + "_";
                oTemp += DateTime.Now.Hour + "_";
                oTemp += DateTime.Now.Minute + "_";
                oTemp += DateTime.Now.Second.ToString();
                oTemp += ".doc";

                // File.Copy without overwrite throws if the target exists, so a copy made earlier
                // in the same second is deleted first.
                if (File.Exists(oTemp.ToString())) File.Delete(oTemp.ToString());
                SdlDB.SetFileReadonlyFalse(SdlCache.GetReportPath(pReportProductID) + mFileName);
                File.Copy((SdlCache.GetReportPath(pReportProductID) + mFileName), oTemp.ToString());

                mTempFileName = oTemp.ToString();
                // Opened as editable (true) so that FindAndReplace can write the main part back.
                mWordprocessingDocument = WordprocessingDocument.Open(mTempFileName, true);


            }
            catch (Exception ex)
            {
                // Any failure in the steps above leaves the document null and only logs the error;
                // callers get no exception.
                mWordprocessingDocument = null;
                SdlDB.WriteLog(ex, SdlDB.LogType.Reports);
            }
        }
        /// <summary>
        /// Reads the whole main document part as raw XML and applies pFindValue as a regex to it,
        /// so the pattern sees markup as well as text, and a word split across runs may not match.
        /// The replacement goes into the XML as is, and "$" sequences in it are regex
        /// substitutions.
        /// </summary>
        public void FindAndReplace(string pFindValue, string pReplaceValue)
        {


            string docText = null;
            using (StreamReader sr = new StreamReader(mWordprocessingDocument.MainDocumentPart.GetStream()))
            {
                docText = sr.ReadToEnd();
            }

            System.Text.RegularExpressions.Regex regexText = new System.Text.RegularExpressions.Regex(pFindValue);
            docText = regexText.Replace(docText, pReplaceValue);

            // The reader is closed before this point, and FileMode.Create truncates the part so no
            // old bytes remain after the shorter or longer new text.
            using (StreamWriter sw = new StreamWriter(mWordprocessingDocument.MainDocumentPart.GetStream(FileMode.Create)))
            {
                sw.Write(docText);
            }



        }
        /// <summary>
        /// Saves, then disposes the package so it is written out and the file is released before
        /// the shell opens it with the default application for .doc files.
        /// </summary>
        public void ShowWord()
        {
            try
            {
                SaveWord();
                if (mWordprocessingDocument != null)
                {
                    mWordprocessingDocument.Dispose();
                    mWordprocessingDocument = null;
                }
                if (File.Exists(mTempFileName))
                    Process.Start(mTempFileName);
            }
            catch (Exception ex)
            {
                mWordprocessingDocument = null;
                string error = "There was a problem while opening the file.";
                SdlDB.WriteLog(error + "\t\t" + ex, SdlDB.LogType.Reports);
                MessageBox.Show(error, "Semper", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }
        /// <summary>
        /// Saves only the Document of the main part. A null document throws here, and the catch
        /// turns that into a logged error and a message box.
        /// </summary>
        public void SaveWord()
        {
            try
            {
                mWordprocessingDocument.MainDocumentPart.Document.Save();
            }
            catch (Exception ex)
            {
                // After a failed save the reference is dropped without being disposed, so later
                // calls see null.
                mWordprocessingDocument = null;
                string error = "There was a problem while saving the file.";
                SdlDB.WriteLog(error + "\t\t" + ex, SdlDB.LogType.Reports);
                MessageBox.Show(error, "Semper", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }
        public void DoBookmarks()
        {
        }
    }
}
