/*
 * Produces a Word document for a reservation from a template chosen by document type, and can save
 * it as PDF. Open copies the template named by mDocName into a Temp folder under the report path,
 * renames the copy after the contact, and opens it in Word, which sets mOutput. After that,
 * findAndReplaceSelection merges mWordArray values into the text, FindAndBold marks matches bold,
 * and Save2PDF saves the active document as a PDF and closes Word. The methods read shared fields,
 * namely mActiveVenue, mHTMLDocType, mDocName, mRes, mReportProductID and mWordApp, which must be
 * set before they run. getWordTemplate and the mayShow methods turn the document type plus venue
 * settings into a template ID and section switches.
 */
using System;
using System.Collections.Generic;
using Word = Microsoft.Office.Interop.Word;
using System.Reflection;
using static DorraVan.VariableClass;

namespace DorraVan
{
    public partial class SulVer6WordClass
    {
        #region Private Members

        private JalvaVel.LordaliaWCF.SdlVenueInfo mActiveVenue;

        /// <summary>
        /// Template file name under the report path; Open treats its last four characters as the
        /// extension.
        /// </summary>
        private string mDocName;
        private bool mIsGuest;

        private List<mergeStruct> mWordArray;
        private Word.Document mOutput;
        private Word.ApplicationClass mWordApp;

        private int mInvoiceID;
        private List<JalvaVel.LordaliaWCF.BrameviaTransaction.sTransDispInfo> mTrans;
        private JalvaVel.LordaliaWCF.BrameviaReservation mRes;
        private List<JalvaVel.LordaliaWCF.BrameviaReservation> mReses;
        /// <summary>
        /// Document type that picks the template in getWordTemplate and gates each mayShow check.
        /// </summary>
        JalvaVel.LordaliaWCF.Enums.HTMLDocType mHTMLDocType;

        private int mReportProductID;

        private bool mUseGroupPax;
        private string mRoomName;

        private string mPosTableName;

        #endregion
        #region Temp Word Document File
        /// <summary>
        /// Starts from the invoice template. Request and request-approval use the proforma
        /// template, confirmations keep the invoice one, TaxDeposit uses the deposit template,
        /// quotations and the quote screen use the quotation template, and Waitlist uses the
        /// waitlist one. Any type not listed keeps the invoice template.
        /// </summary>
        private int getWordTemplate()
        {
            int mTemplateID = mActiveVenue.WordInvoiceTemplate;

            if (mHTMLDocType == JalvaVel.LordaliaWCF.Enums.HTMLDocType.WebRequest ||
                mHTMLDocType == JalvaVel.LordaliaWCF.Enums.HTMLDocType.WebRequestApproval)
                mTemplateID = mActiveVenue.WordProformaTemplate;
            else if (mHTMLDocType == JalvaVel.LordaliaWCF.Enums.HTMLDocType.WebConfirmation ||
                mHTMLDocType == JalvaVel.LordaliaWCF.Enums.HTMLDocType.Confirmation)
                mTemplateID = mActiveVenue.WordInvoiceTemplate;
            else if (mHTMLDocType == JalvaVel.LordaliaWCF.Enums.HTMLDocType.TaxDeposit)
                mTemplateID = mActiveVenue.WordDepositTemplate;
            else if (mHTMLDocType == JalvaVel.LordaliaWCF.Enums.HTMLDocType.Quotation ||
                mHTMLDocType == JalvaVel.LordaliaWCF.Enums.HTMLDocType.QuoteScreen)
                mTemplateID = mActiveVenue.WordQuotationTemplate;
            else if (mHTMLDocType == JalvaVel.LordaliaWCF.Enums.HTMLDocType.Waitlist)
                mTemplateID = mActiveVenue.WordWaitlistTemplate;

            return mTemplateID;
        }
        private string Open(JalvaVel.LordaliaWCF.SdlContact pContact)
        {

            object oMissing = System.Reflection.Missing.Value;
            // Base name is the template name without its last four characters, then the
            // reservation ID and the unpadded day, month, year, hour, minute and second, joined by
            // underscores, then .doc.
            object strFileName =
                        JalvaVel.SdlCache.GetReportPath(mReportProductID) + "Temp" + System.IO.Path.DirectorySeparatorChar +
                        mDocName.Substring(0, mDocName.Trim().Length - 4) + @"_";

            strFileName += mRes.ReservationID + "_";
            strFileName += DateTime.Now.Day + "_";
            strFileName += DateTime.Now.Month + "_";
            strFileName += DateTime.Now.Year + "_";
            strFileName += DateTime.Now.Hour + "_";
            strFileName += DateTime.Now.Minute + "_";
            strFileName += DateTime.Now.Second.ToString();
            strFileName += ".doc";

            object object_ref_strFileName = strFileName;            

            if (!System.IO.Directory.Exists(JalvaVel.SdlCache.GetReportPath(mReportProductID) + "Temp" + System.IO.Path.DirectorySeparatorChar))
            {
                System.IO.Directory.CreateDirectory(JalvaVel.SdlCache.GetReportPath(mReportProductID) + "Temp" + System.IO.Path.DirectorySeparatorChar);
            }
            // With no contact, Template1_ to Template3_ are stripped from the path. For example,
            // Template2.doc for reservation 1234 becomes Temp\1234_ followed by the time parts.
            // Template4 to Template6 stay in the name in this case.
            if (pContact == null)
            {
                strFileName = strFileName.ToString().Replace("Template1_", "");
                strFileName = strFileName.ToString().Replace("Template2_", "");
                strFileName = strFileName.ToString().Replace("Template3_", "");
                object_ref_strFileName = strFileName;
            }
            else
            {
                // With a contact, the name is the account name and an underscore (when accountID
                // is positive) followed by the contact's display name. This text replaces
                // Template1 to Template6 wherever they appear in the path.
                string s = "";
                if (pContact.accountID > 0)
                    s = JalvaVel.SdlDB.DBServer.GetAccountName(pContact.accountID) + "_";
                s += JalvaVel.SdlCache.DisplayName(pContact);
                // Slashes become "&" and the other characters Windows forbids in file names are
                // removed, so "A/B: C" becomes "A&B C".
                s = s.Replace("\\", "&");
                s = s.Replace("/", "&");
                s = s.Replace(":", "");
                s = s.Replace("*", "");
                s = s.Replace("?", "");
                s = s.Replace("\"", "");
                s = s.Replace("<", "");
                s = s.Replace(">", "");
                s = s.Replace("|", "");
                strFileName = strFileName.ToString().Replace("Template1", s);
                strFileName = strFileName.ToString().Replace("Template2", s);
                strFileName = strFileName.ToString().Replace("Template3", s);
                strFileName = strFileName.ToString().Replace("Template4", s);
                strFileName = strFileName.ToString().Replace("Template5", s);
                strFileName = strFileName.ToString().Replace("Template6", s);
                object_ref_strFileName = strFileName;
            }

            // File.Copy will not overwrite, so any copy with the same name, for example from the
            // same second, is deleted first.
            if (System.IO.File.Exists(object_ref_strFileName.ToString()))
            {
                System.IO.File.Delete(object_ref_strFileName.ToString());
            }
            JalvaVel.SdlDB.SetFileReadonlyFalse(JalvaVel.SdlCache.GetReportPath(mReportProductID) + mDocName);
            System.IO.File.Copy(JalvaVel.SdlCache.GetReportPath(mReportProductID) + mDocName, object_ref_strFileName.ToString());

            if (mWordApp.Version == "9.0")
            {
                mOutput = mWordApp.Documents.Open2000(ref object_ref_strFileName, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing);
            }
            else if (mWordApp.Version == "10.0")
            {
                mOutput = mWordApp.Documents.Open2002(ref object_ref_strFileName, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing);
            }
            else if (mWordApp.Version == "11.0")
            {
                mOutput = mWordApp.Documents.Open(ref object_ref_strFileName, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing);
            }
            else
            {
                mOutput = mWordApp.Documents.OpenOld(ref object_ref_strFileName, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing);
            }

            try
            {
                mWordApp.ActiveWindow.View.Type = Word.WdViewType.wdPrintView;
            }
            catch { }

            // Returns the full path of the opened copy; Save2PDF later builds the PDF path from
            // the same document's FullName.
            return object_ref_strFileName.ToString();
        }
        #endregion
        #region PDF
        /// <summary>
        /// Saves the active document as PDF next to the .doc by replacing ".doc" with ".pdf" in its
        /// full name, so ...\Temp\X_1234.doc gives ...\Temp\X_1234.pdf. On any error, pPath is set
        /// to "" (the out parameter must be assigned on every path) and false is returned. Word is
        /// closed afterwards either way, so nothing can use mWordApp after this call.
        /// </summary>
        private bool Save2PDF(out string pPath, bool pOpenfile)
        {
            bool rtn = false;
            try
            {
                object oMissing = System.Reflection.Missing.Value;
                object format = Word.WdSaveFormat.wdFormatPDF;
                object path = ((Word._Document)mWordApp.ActiveDocument).FullName.Replace(".doc", ".pdf");
                pPath = path.ToString();

                ((Word._Document)mWordApp.ActiveDocument).SaveAs(ref path, ref format, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing);

                // Opens the PDF with whatever program the system associates with the file type.
                if (pOpenfile)
                    System.Diagnostics.Process.Start(pPath);

                rtn = true;
            }
            catch
            {
                pPath = "";
            }

            closeWord();
            return rtn;
        }
        #endregion

        /// <summary>
        /// Clears the reference when Word quits, so closeWord skips an instance that has already
        /// exited.
        /// </summary>
        private void applicationEvents_Event_Quit()
        {
            mWordApp = null;
        }

        /// <summary>
        /// Closes all open documents and then quits Word, with every optional argument left as
        /// Missing. Errors are swallowed so that cleanup never throws, for example when Word has
        /// already gone.
        /// </summary>
        private void closeWord()
        {
            try
            {
                if (mWordApp != null)
                {
                    object oMissing = System.Reflection.Missing.Value;
                    mWordApp.Documents.Close(ref oMissing, ref oMissing, ref oMissing);
                    mWordApp.Quit(ref oMissing, ref oMissing, ref oMissing);
                }
            }
            catch { }
        }

        /// <summary>
        /// Only the body is merged, because the header/footer method does nothing.
        /// </summary>
        private void FindAndReplaceAll()
        {
            findAndReplaceSelection();

            findAndReplaceHeaderFooter();
        }
        /// <summary>
        /// Requires Open first, since it reads mOutput. Going by argument position, case is
        /// ignored, whole words only are matched, the search runs forward, the object named
        /// matchCase is passed as Wrap, and replaceOne (2, wdReplaceAll) replaces every occurrence.
        /// </summary>
        private void findAndReplaceSelection()
        {
            bool _toSplit = false;
            string _restString = "";

            object findText = "";
            object replaceText = "";

            object matchCase = 2;
            object findNotHere = false;
            object findForward = true;

            object replaceOne = 2;

            if (mOutput.ReadOnly)
            {
                return;
            }

            if (mWordArray == null) return;

            for (int i = 0; i < mWordArray.Count; i++)
            {
                // Entries without a value remove their placeholder from the text.
                if (mWordArray[i].valueObject == null)
                {
                    replaceText = "";
                    findText = mWordArray[i].nameString.Trim();
                    mWordApp.Selection.Find.Execute(ref findText, ref findNotHere, ref findForward, ref findNotHere, ref findNotHere, ref findNotHere, ref findForward, ref matchCase, ref findNotHere, ref replaceText, ref replaceOne, ref findNotHere, ref findNotHere, ref findNotHere, ref findNotHere);
                }
                else
                {
                    // Carriage returns take the place of line feeds so Word starts new paragraphs;
                    // the value is then trimmed.
                    replaceText = mWordArray[i].valueObject.ToString().Replace("\n", "\r").Trim();
                    findText = mWordArray[i].nameString.Trim();

                    //avoid word bookmark error
                    _restString = "";
                    // Text over 200 characters is written as a first 197-character piece ending in
                    // the "#|#" marker. Each later pass swaps the marker for the next 197
                    // characters plus a new marker, until the last piece (at most 200 characters)
                    // replaces it. For example, 250 characters go in as 197+marker, then the last
                    // 53.
                    _toSplit = replaceText.ToString().Length > 200;
                    if (_toSplit)
                    {
                        _restString = replaceText.ToString().Substring(197, replaceText.ToString().Length - 197);
                        replaceText = replaceText.ToString().Substring(0, 197) + "#|#";
                    }
                    // The tail pieces are only written when the placeholder was found; otherwise
                    // they are dropped.
                    if (mWordApp.Selection.Find.Execute(ref findText, ref findNotHere, ref findForward, ref findNotHere, ref findNotHere, ref findNotHere, ref findForward, ref matchCase, ref findNotHere, ref replaceText, ref replaceOne, ref findNotHere, ref findNotHere, ref findNotHere, ref findNotHere) && _toSplit)
                    { //do the rest of the string
                        findText = "#|#";
                        while (_restString.Length > 0)
                            if (_restString.Length > 200)
                            {
                                replaceText = _restString.ToString().Substring(0, 197) + "#|#";
                                mWordApp.Selection.Find.Execute(ref findText, ref findNotHere, ref findForward, ref findNotHere, ref findNotHere, ref findNotHere, ref findForward, ref matchCase, ref findNotHere, ref replaceText, ref replaceOne, ref findNotHere, ref findNotHere, ref findNotHere, ref findNotHere);
                                _restString = _restString.Substring(197, _restString.Length - 197);
                            }
                            else
                            {
                                replaceText = _restString.ToString();
                                mWordApp.Selection.Find.Execute(ref findText, ref findNotHere, ref findForward, ref findNotHere, ref findNotHere, ref findNotHere, ref findForward, ref matchCase, ref findNotHere, ref replaceText, ref replaceOne, ref findNotHere, ref findNotHere, ref findNotHere, ref findNotHere);
                                _restString = "";
                            }
                    }
                }
            }

            // Leaves the selection at the start of the document for whatever runs next.
            Word.WdUnits unit = Word.WdUnits.wdStory;
            Word.WdMovementType wdmov = Word.WdMovementType.wdMove;
            mWordApp.Selection.HomeKey(ref unit, ref wdmov);
        }
        private void findAndReplaceHeaderFooter()
        {
        }
        /// <summary>
        /// Searches the whole document from character 0 to the character count for findValue. Each
        /// successful search narrows rng to the match, which is then made bold, and the loop runs
        /// until a search reports not found.
        /// </summary>
        private void FindAndBold(string findValue)
        {
            object start = 0;
            object end = mOutput.Characters.Count;
            object missingValue = Type.Missing;

            Word.Range rng = mOutput.Range(ref start,
            ref end);
            Word.Find find = rng.Find;
            find.ClearFormatting();
            find.Forward = true;
            find.Text = findValue;
            ExecuteFind(find, missingValue, missingValue);

            while (find.Found)
            {
                rng.Font.Bold = 600;
                ExecuteFind(find, missingValue, missingValue);
            }
        }
        /// <summary>
        /// Search text and options come from the properties already set on find. Only forward and
        /// wrap are passed, in the Forward and Wrap positions, and every other Execute argument is
        /// Missing.
        /// </summary>
        private bool ExecuteFind(Word.Find find, object wrapFind, object forwardFind)
        {
            Object missingValue = Type.Missing;
            Object forward = forwardFind;
            Object wrap = wrapFind;

            return find.Execute(ref missingValue,
                ref missingValue, ref missingValue, ref missingValue,
                ref missingValue, ref missingValue, ref forward,
                ref wrap, ref missingValue, ref missingValue,
                ref missingValue, ref missingValue, ref missingValue,
                ref missingValue, ref missingValue);
        }

        /// <summary>
        /// Prefixes the venue currency symbol to a two-decimal grouped format. With symbol R, under
        /// a culture using comma grouping and a point for decimals, 1234.5 gives "R1,234.50".
        /// </summary>
        private string getAmountString(decimal pAmount)
        {
            return pAmount.ToString(JalvaVel.SdlCache.ActiveVenueCurrencySymbol + "#,##0.00");
        }

        /// <summary>
        /// True only when the document type matches one listed here and the venue's banking flag
        /// for that type is set. Request and request-approval share the proforma flag, and both
        /// confirmations share the invoice flag. Quotation is not listed, so it always returns
        /// false, unlike QuoteScreen.
        /// </summary>
        private bool mayShowBankingDetails()
        {
            if ((mHTMLDocType == JalvaVel.LordaliaWCF.Enums.HTMLDocType.TaxDeposit && mActiveVenue.DepositBanking) ||
                (mHTMLDocType == JalvaVel.LordaliaWCF.Enums.HTMLDocType.WebRequest && mActiveVenue.ProFormaBanking) ||
                (mHTMLDocType == JalvaVel.LordaliaWCF.Enums.HTMLDocType.WebRequestApproval && mActiveVenue.ProFormaBanking) ||
                (mHTMLDocType == JalvaVel.LordaliaWCF.Enums.HTMLDocType.QuoteScreen && mActiveVenue.QuotationBanking) ||
                (mHTMLDocType == JalvaVel.LordaliaWCF.Enums.HTMLDocType.WebConfirmation && mActiveVenue.InvoiceBanking) ||
                (mHTMLDocType == JalvaVel.LordaliaWCF.Enums.HTMLDocType.Confirmation && mActiveVenue.InvoiceBanking) ||
                (mHTMLDocType == JalvaVel.LordaliaWCF.Enums.HTMLDocType.Waitlist && mActiveVenue.WaitlistBanking))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same type-to-flag pairing as the banking check, using each type's cancellation-policy
        /// flag; Quotation again always gives false.
        /// </summary>
        private bool mayShowCancellationPolicy()
        {
            if ((mHTMLDocType == JalvaVel.LordaliaWCF.Enums.HTMLDocType.TaxDeposit && mActiveVenue.DepositCancel) ||
                (mHTMLDocType == JalvaVel.LordaliaWCF.Enums.HTMLDocType.WebRequest && mActiveVenue.ProFormaCancel) ||
                (mHTMLDocType == JalvaVel.LordaliaWCF.Enums.HTMLDocType.WebRequestApproval && mActiveVenue.ProFormaCancel) ||
                (mHTMLDocType == JalvaVel.LordaliaWCF.Enums.HTMLDocType.QuoteScreen && mActiveVenue.QuotationCancel) ||
                (mHTMLDocType == JalvaVel.LordaliaWCF.Enums.HTMLDocType.WebConfirmation && mActiveVenue.InvoiceCancel) ||
                (mHTMLDocType == JalvaVel.LordaliaWCF.Enums.HTMLDocType.Confirmation && mActiveVenue.InvoiceCancel) ||
                (mHTMLDocType == JalvaVel.LordaliaWCF.Enums.HTMLDocType.Waitlist && mActiveVenue.WaitlistCancel))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same pairing again using the package flags; types not listed, such as Quotation, give
        /// false.
        /// </summary>
        private bool mayShowPackageDetails()
        {
            if ((mHTMLDocType == JalvaVel.LordaliaWCF.Enums.HTMLDocType.TaxDeposit && mActiveVenue.DepositPackage) ||
                (mHTMLDocType == JalvaVel.LordaliaWCF.Enums.HTMLDocType.WebRequest && mActiveVenue.ProFormaPackage) ||
                (mHTMLDocType == JalvaVel.LordaliaWCF.Enums.HTMLDocType.WebRequestApproval && mActiveVenue.ProFormaPackage) ||
                (mHTMLDocType == JalvaVel.LordaliaWCF.Enums.HTMLDocType.QuoteScreen && mActiveVenue.QuotationPackage) ||
                (mHTMLDocType == JalvaVel.LordaliaWCF.Enums.HTMLDocType.WebConfirmation && mActiveVenue.InvoicePackage) ||
                (mHTMLDocType == JalvaVel.LordaliaWCF.Enums.HTMLDocType.Confirmation && mActiveVenue.InvoicePackage) ||
                (mHTMLDocType == JalvaVel.LordaliaWCF.Enums.HTMLDocType.Waitlist && mActiveVenue.WaitlistPackage))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Builds a newline-separated block for a reservation, and returns "" when the reservation
        /// or its main contact is null. Reservation-text lines appear only when the venue has a
        /// label for them. Nationality is left out when the contact's postal country contains
        /// "UNSPECIFIED" in any case, and date of birth appears only when known. Nights is the
        /// whole days between arrival and departure, so dates three days apart give "Nights: 3".
        /// </summary>
        private string getResInfo(JalvaVel.LordaliaWCF.BrameviaReservation pRes)
        {
            if (pRes == null) return "";
            JalvaVel.LordaliaWCF.SdlContact p = JalvaVel.SdlCache.GetReservationMainContact(pRes);
            if (p == null) return "";
            string _res =
                (string.IsNullOrEmpty(mActiveVenue.ReservationText2)
                ? ""
                : mActiveVenue.ReservationText2 + ": " + pRes.UserText1 + "\n") +
                (string.IsNullOrEmpty(mActiveVenue.ReservationText3)
                ? ""
                : mActiveVenue.ReservationText3 + ": " + JalvaVel.SdlCache.GetReservationText3Name(pRes.ReservationText3ID) + "\n") +
                (p.AddressPostalCntry.ToUpper().Contains("UNSPECIFIED")
                ? ""
                : "Nationality: " + JalvaVel.SdlCache.CountryGet(p.CountryID).Name + "\n") +
                (!p.birthDateKnown
                ? ""
                : "Date of Birth: " + p.Birthdate.ToString("dd MMMM yyyy") + "\n") +
                "Accommodation: " +
                JalvaVel.SdlCache.GetProductDescription(pRes.ProductID) +
                "\nArrival Date: " +
                pRes.DateArrival.ToString("dddd dd MMMM yyyy") +
                "\nDeparture Date: " +
                pRes.DateDeparture.ToString("dddd dd MMMM yyyy") +
                "\nNights: " + (pRes.DateDeparture - pRes.DateArrival).Days;

            return _res;
        }
    }

}
