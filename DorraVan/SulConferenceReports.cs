/*
 * Turns a conference reservation into a Word document. The constructor does all the work: it loads
 * the active venue, the contact and the transaction layout. It joins the venue and accommodation
 * reservations into mReses and builds the name/value merge list in mWordArray, then calls
 * doWordAppMerge. Open copies a template from the report folder into a timestamped file under Temp
 * and opens it in Word, which sets mOutput. findAndReplaceSelection then reads mOutput and
 * mWordApp to put the merge values in place of their placeholder names. fillBookmark writes
 * conference setup rows into a table at a bookmark, using queries built by getSQLString.
 * findAndFormatText applies bold, underline or italic to found text.
 */
using System;
using System.Collections.Generic;
using JalvaVel;
using System.Data;
using Excel = Microsoft.Office.Interop.Excel;
using Word = Microsoft.Office.Interop.Word;
using System.Reflection;
using static DorraVan.VariableClass;

namespace DorraVan
{
    public partial class SulConferenceReports
    {
        #region Private Members

        private string mFileName = "";
        /// <summary>
        /// Transaction display rows from the tax-invoice layout, chosen by application module in
        /// the constructor and handed to the merge variable loader.
        /// </summary>
        private List<JalvaVel.LordaliaWCF.BrameviaTransaction.sTransDispInfo> mTrans;
        private JalvaVel.LordaliaWCF.BrameviaReservation mRes = null;
        private JalvaVel.LordaliaWCF.BrameviaReservation[] mVenues = null;
        private JalvaVel.LordaliaWCF.BrameviaReservation[] mAccom = null;
        /// <summary>
        /// Venue reservations followed by accommodation reservations, in array order; either array
        /// may be null and then adds nothing.
        /// </summary>
        private List<JalvaVel.LordaliaWCF.BrameviaReservation> mReses;
        private JalvaVel.LordaliaWCF.SdlContact mContact = null;
        /// <summary>
        /// Report kind chosen by the caller; in this file it is only tested by
        /// getConferenceSetupTypes.
        /// </summary>
        private ConfReports mRep;

        /// <summary>
        /// Each entry pairs a placeholder text (nameString) searched for in the document with the
        /// value (valueObject) that replaces it.
        /// </summary>
        private List<mergeStruct> mWordArray = new List<mergeStruct>();
        private Word.Document mOutput;
        private Word.ApplicationClass mWordApp;

        /// <summary>
        /// Stays -1 unless the constructor gets past its early returns; it picks the report folder
        /// through SdlCache.GetReportPath for both the template and the Temp copy.
        /// </summary>
        private int mReportProductID = -1;
        private JalvaVel.LordaliaWCF.SdlVenueInfo mActiveVenue = null;
        /// <summary>
        /// Lazy cache: null means not loaded yet, and once filled it is reused for the life of the
        /// object.
        /// </summary>
        private List<ConferenceSetupTypeStruct> mConferenceSetupTypes = null;

        #endregion

        #region Public Enums
        /// <summary>
        /// Within this file only funcSheet changes behaviour, through getConferenceSetupTypes.
        /// </summary>
        public enum ConfReports
        {
            custom,
            funcSheet,//Function Sheet
            directions,
            confEnquiry,//Conference Enquiry
            confConfirmation,//Conference Confirmation
            confProvisionalReservation
        }
        #endregion

        #region Public Structs
        /// <summary>
        /// One row of SdlConferenceSetupTypes; ToString returns Name, so anything that formats the
        /// struct as text shows the type's name.
        /// </summary>
        public struct ConferenceSetupTypeStruct
        {
            public int ConferenceSetupTypeID;
            public string Name;
            public int DisplaySequence;

            public override string ToString()
            {
                return Name;
            }
        }
        #endregion

        #region Public Class Methods
        /// <summary>
        /// Everything, including the Word merge, runs inside the constructor. If the database is
        /// inactive or pRes is null it returns at once, every field keeps its default and no
        /// document is made.
        /// </summary>
        public SulConferenceReports(string pFileName, ConfReports pRep, JalvaVel.LordaliaWCF.BrameviaReservation pRes, JalvaVel.LordaliaWCF.BrameviaReservation[] pVenues, JalvaVel.LordaliaWCF.BrameviaReservation[] pAccom, List<JalvaVel.LordaliaWCF.BrameviaTransaction> pTrans)
        {
            if (!SdlDB.Active) return;

            if (pRes == null) return;

            mActiveVenue = SdlDB.DBServer.GetActiveVenue();

            mFileName = pFileName;
            mRep = pRep;
            mRes = pRes;
            mVenues = pVenues;
            mAccom = pAccom;
            // mRes must be assigned before this line, because the contact is looked up through
            // mRes.ContactID.
            mContact = SdlDB.DBServer.LoadContact(mRes.ContactID);
            // The Conferences module reads transactions from the conference transaction layout,
            // and every other module reads them from the general one. Both use the TaxInvoice view
            // and the WebConfirmation document type, and both give back a Transactions list.
            if (SdlDB.CurrentApp == SdlDB.SemperModule.Conferences)
            {
                JalvaVel.LordaliaWCF.ConfTransactionLayout _layout = SdlDB.DBServer.LoadConfTransactionLayout(JalvaVel.LordaliaWCF.Enums.TransactionViewConsts.TaxInvoice, mRes, pTrans, JalvaVel.LordaliaWCF.Enums.HTMLDocType.WebConfirmation, true);
                mTrans = _layout.Transactions;
            }
            else
            {
                JalvaVel.LordaliaWCF.BrameviaTransactionLayout _layout = SdlDB.DBServer.LoadTransactionLayout(JalvaVel.LordaliaWCF.Enums.TransactionViewConsts.TaxInvoice, mRes, pTrans, JalvaVel.LordaliaWCF.Enums.HTMLDocType.WebConfirmation, true);
                mTrans = _layout.Transactions;
            }
            mReses = new List<JalvaVel.LordaliaWCF.BrameviaReservation>();
            if (mVenues != null)
            {
                for (int i = 0; i < mVenues.Length; i++)
                    mReses.Add(mVenues[i]);
            }
            if (mAccom != null)
            {
                for (int i = 0; i < mAccom.Length; i++)
                    mReses.Add(mAccom[i]);
            }

            // A conference reservation takes its report folder from the first venue product of the
            // conference; any other reservation uses its own ProductID.
            mReportProductID = mRes.IsConference ? SdlDB.DBServer.GetFirstVenueProductIDFromConference(mRes.ReservationID) : mRes.ProductID;

            VariableClass _class = new VariableClass();
            // The merge list is replaced here, after mReses, mContact and mTrans are all ready,
            // because the loader needs all four.
            mWordArray = _class.LoadConferenceVariables(mRes, mReses, mContact, mTrans);

            // Runs last, once every field the merge reads has been set.
            doWordAppMerge();
        }
        #endregion

        #region Merge Document
        #region Misc
        /// <summary>
        /// Clears the reference when Word quits, so closeWord does not call Quit on an instance
        /// that is already gone.
        /// </summary>
        private void applicationEvents_Event_Quit()
        {
            mWordApp = null;
        }
        /// <summary>
        /// Missing.Value fills Word's optional Quit arguments; if mWordApp is already null, nothing
        /// happens.
        /// </summary>
        private void closeWord()
        {
            if (mWordApp != null)
            {
                object oMissing = System.Reflection.Missing.Value;
                mWordApp.Quit(ref oMissing, ref oMissing, ref oMissing);
            }
        }
        #endregion
        private void Open(string strFileName)
        {
            object oMissing = System.Reflection.Missing.Value;
            // Builds the copy's path by cutting the last four characters (the extension) off the
            // trimmed template name, then adding ConfResID and the day, month, year, hour, minute
            // and second, each followed by an underscore except the last. For example, Enquiry.doc
            // with ConfResID 42 becomes Temp\Enquiry_42_ plus those unpadded parts plus .doc. A
            // trimmed name shorter than four characters makes Substring throw.
            object object_ref_strFileName = SdlCache.GetReportPath(mReportProductID) + "Temp" + System.IO.Path.DirectorySeparatorChar + strFileName.Trim().Substring(0, strFileName.Trim().Length - 4) + "_";
            object_ref_strFileName = object_ref_strFileName + mRes.ConfResID.ToString() + "_";
            object_ref_strFileName = object_ref_strFileName + DateTime.Now.Day.ToString() + "_";
            object_ref_strFileName = object_ref_strFileName + DateTime.Now.Month.ToString() + "_";
            object_ref_strFileName = object_ref_strFileName + DateTime.Now.Year.ToString() + "_";
            object_ref_strFileName = object_ref_strFileName + DateTime.Now.Hour.ToString() + "_";
            object_ref_strFileName = object_ref_strFileName + DateTime.Now.Minute.ToString() + "_";
            object_ref_strFileName = object_ref_strFileName + DateTime.Now.Second.ToString();
            object_ref_strFileName = object_ref_strFileName + ".doc";

            // The Temp folder under the report path is created on first use.
            if (!System.IO.Directory.Exists(SdlCache.GetReportPath(mReportProductID) + "Temp" + System.IO.Path.DirectorySeparatorChar))
            {
                System.IO.Directory.CreateDirectory(SdlCache.GetReportPath(mReportProductID) + "Temp" + System.IO.Path.DirectorySeparatorChar);
            }

            // File.Copy does not overwrite an existing file, so a copy made within the same second
            // is deleted first.
            if (System.IO.File.Exists(object_ref_strFileName.ToString()))
            {
                System.IO.File.Delete(object_ref_strFileName.ToString());
            }
            // Word works on the copy, and the template in the report folder is left unchanged.
            System.IO.File.Copy(SdlCache.GetReportPath(mReportProductID) + strFileName, object_ref_strFileName.ToString());

            // The Version string picks which Documents open overload to call, and it assigns
            // mOutput. Any version other than the three listed falls through to OpenOld.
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

            // Print view is best effort; any error, such as having no active window, is swallowed
            // so that opening still succeeds.
            try
            {
                mWordApp.ActiveWindow.View.Type = Word.WdViewType.wdPrintView;
            }
            catch { }
        }

        #region Findand Replace

        /// <summary>
        /// Body text is handled first and then headers and footers, but the header/footer step has
        /// no body, so only the main text is merged.
        /// </summary>
        private void FindAndReplaceAll()
        {
            findAndReplaceSelection();

            findAndReplaceHeaderFooter();
        }
        /// <summary>
        /// Needs Open to have run first, because it reads mOutput.ReadOnly. By position in
        /// Find.Execute, findNotHere sets MatchCase off and findForward sets MatchWholeWord on and
        /// Forward on. The object named matchCase fills the Wrap argument, and replaceOne fills
        /// Replace with 2 (wdReplaceAll), so every occurrence of a placeholder is replaced.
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

            // A read-only document is left untouched and no placeholder is replaced.
            if (mOutput.ReadOnly)
            {
                return;
            }

            if (mWordArray == null) return;

            for (int i = 0; i < mWordArray.Count; i++)
            {
                // A null value removes the placeholder by replacing it with empty text.
                if (mWordArray[i].valueObject == null)
                {
                    replaceText = "";
                    findText = mWordArray[i].nameString.Trim();
                    mWordApp.Selection.Find.Execute(ref findText, ref findNotHere, ref findForward, ref findNotHere, ref findNotHere, ref findNotHere, ref findForward, ref matchCase, ref findNotHere, ref replaceText, ref replaceOne, ref findNotHere, ref findNotHere, ref findNotHere, ref findNotHere);
                }
                else
                {
                    // Line feeds become carriage returns, the paragraph mark Word uses, so
                    // multi-line values break into paragraphs.
                    replaceText = mWordArray[i].valueObject.ToString().Replace("\n", "\r").Trim();
                    findText = mWordArray[i].nameString.Trim();

                    //avoid word bookmark error
                    _restString = "";
                    // Values longer than 200 characters go in pieces, so no single replacement
                    // string is over 200 characters. The first 197 characters plus the marker
                    // "#|#" replace the placeholder, and the marker is then replaced by each
                    // further piece. For example, 450 characters go in as 197+marker, then
                    // 197+marker (253 left), then the final 56.
                    _toSplit = replaceText.ToString().Length > 200;
                    if (_toSplit)
                    {
                        _restString = replaceText.ToString().Substring(197, replaceText.ToString().Length - 197);
                        replaceText = replaceText.ToString().Substring(0, 197) + "#|#";
                    }
                    // The remaining pieces are only inserted if the placeholder was found. If it
                    // was not, the tail is dropped. Because every pass replaces all matches, a
                    // placeholder used several times gets the full text at each place.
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

            // Moves the selection back to the start of the document, so later selection-based work
            // starts from the top.
            Word.WdUnits unit = Word.WdUnits.wdStory;
            Word.WdMovementType wdmov = Word.WdMovementType.wdMove;
            mWordApp.Selection.HomeKey(ref unit, ref wdmov);
        }
        /// <summary>
        /// Header and footer placeholders are never replaced, because this body is empty.
        /// </summary>
        private void findAndReplaceHeaderFooter()
        {
        }
        #endregion


        /// <summary>
        /// Builds the setup query for one venue reservation. Type 1 returns four columns in the
        /// order fillBookmark indexes them: StartTime, Description, the running-order menu item
        /// name, and the QTY of the linked setup row. Any other type returns Description and QTY.
        /// Rows match the conference reservation, product and setup type, along with rows tied to
        /// this reservation or to none, and are sorted by StartTime.
        /// </summary>
        private string getSQLString(int prodID, int pResID, int setupType)
        {
            string _sql = "SELECT";
            if (setupType == 1)
                _sql +=
                    " StartTime," +
                    "Description," +
                    "(SELECT MI.Name FROM SdlConferenceMenuItems MI WHERE MI.ConferenceMenuItemID = SxConferenceSetup.RunningOrderMenuItemID)," +
                    "(SELECT CS.QTY FROM SxConferenceSetup CS WHERE CS.ConferenceSetupID = SxConferenceSetup.RunningOrderConferenceSetupID AND CS.Conf_ReservationID = " +
                    mRes.ConfResID.ToString() +
                    " AND CS.ProductID = " + prodID.ToString() +
                    " AND (CS.ReservationID=" + pResID.ToString() + " OR CS.ReservationID IS NULL))";
            else
                _sql += " Description,QTY";
            _sql += " FROM SxConferenceSetup" +
                " WHERE Conf_ReservationID=" + mRes.ConfResID.ToString() +
                " AND ProductID=" + prodID.ToString() +
                " AND (ReservationID=" + pResID.ToString() + " OR ReservationID IS NULL)" +
                " AND ConferenceSetupTypeID=" + setupType.ToString() +
                " ORDER BY StartTime";
            return _sql;
        }
        /// <summary>
        /// Writes a labelled list at a bookmark. Row inserts and cell moves act on table rows, so
        /// the bookmark is expected inside a Word table. Each venue that has at least one setup row
        /// gets a heading of product name and folio, followed by one new table row per setup row.
        /// </summary>
        private void fillBookmark(Word.Bookmark bkMark, string pName, int setupType)
        {
            bool _first = true;
            bool _newLine = false;

            // hindia is the count of 1 used for every row insert and cell move; the other three
            // objects are the line unit, the cell unit and plain move (no extend).
            object hindia = 1;
            object seetee = Word.WdUnits.wdLine;
            object paees = Word.WdUnits.wdCell;
            object home = Word.WdMovementType.wdMove;

            string _sql = "";
            string _dispString = "";

            if (mWordApp == null) return;

            bkMark.Select();

            // The label goes in even when there are no venues or no rows.
            mWordApp.Selection.InsertAfter(pName + " :");

            try
            {
                // With no venue reservations only the label is written.
                if (mVenues == null) return;
                for (int j = 0; j < mVenues.Length; j++)
                {
                    _sql = getSQLString(mVenues[j].ProductID, mVenues[j].ReservationID, setupType);
                    // Reset for each venue, so each venue's heading appears just before its first
                    // row.
                    _first = true;
                    DataTable ds = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(_sql));
                    foreach (DataRow dr in ds.Rows)
                    {
                        if (_first)
                        {
                            // _newLine is only true once some earlier venue has written rows. The
                            // first heading stays in the bookmark's row, and each later heading
                            // gets a new row of its own.
                            if (_newLine)
                            {
                                mWordApp.Selection.InsertRowsBelow(ref hindia);
                                mWordApp.Selection.HomeKey(ref seetee, ref home);
                            }
                            mWordApp.Selection.MoveRight(ref paees, ref hindia, ref home);
                            mWordApp.Selection.InsertAfter(SdlCache.GetProductName(mVenues[j].ProductID) + " - Folio : " + mVenues[j].ReservationID + " ");
                            _first = false;
                        }

                        mWordApp.Selection.InsertRowsBelow(ref hindia);
                        mWordApp.Selection.HomeKey(ref seetee, ref home);
                        mWordApp.Selection.MoveRight(ref paees, ref hindia, ref home);
                        // For type 1, the start time gets " - Menu (qty) - Description" when a
                        // menu item exists, otherwise " - Description". Nothing is added when
                        // Description is empty. For example, 09:00, Coffee, Muffins, 20 gives
                        // "09:00 - Muffins (20) - Coffee".
                        _dispString = SdlDB.SQLGetString(dr[0]);
                        if (setupType == 1)
                        {
                            if (!string.IsNullOrEmpty(SdlDB.SQLGetString(dr[1])))
                            {
                                if (!string.IsNullOrEmpty(SdlDB.SQLGetString(dr[2])))
                                {
                                    _dispString += " - " + SdlDB.SQLGetString(dr[2]) + " (" + SdlDB.SQLGetString(dr[3]) + ") - " + SdlDB.SQLGetString(dr[1]);
                                }
                                else
                                {
                                    _dispString += " - " + SdlDB.SQLGetString(dr[1]);
                                }
                            }
                        }
                        else
                        {
                            // For other types the description gets " X qty" only when the quantity
                            // is above 1: Flipchart with 3 shows "Flipchart X 3", and with 1 just
                            // "Flipchart".
                            if (!(SdlDB.SQLGetId(dr[1]) == -1))
                            {
                                if (SdlDB.SQLGetId(dr[1]) > 1)
                                    _dispString += " X " + SdlDB.SQLGetId(dr[1]);
                            }
                        }
                        mWordApp.Selection.InsertAfter(_dispString + " ");
                        _newLine = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure while querying or writing is rethrown with the original as inner
                // exception, so the cause is kept.
                throw new Exception("Could not add data to bookmark", ex);
            }
        }


        /// <summary>
        /// Loads setup types only for function sheets, and only once. Later calls reuse the cached
        /// list, sorted by DisplaySequence, even if the table has changed since.
        /// </summary>
        private void getConferenceSetupTypes()
        {
            if (mRep == ConfReports.funcSheet)
            {
                if (mConferenceSetupTypes == null)
                {
                    mConferenceSetupTypes = new List<ConferenceSetupTypeStruct>();
                    string _sql = "SELECT ConferenceSetupTypeID,Name,DisplaySequence FROM SdlConferenceSetupTypes ORDER BY DisplaySequence";
                    DataTable dtConferenceSetupTypes = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(_sql));
                    if (dtConferenceSetupTypes.Rows != null)
                    {
                        foreach (DataRow dr in dtConferenceSetupTypes.Rows)
                        {
                            ConferenceSetupTypeStruct _type = new ConferenceSetupTypeStruct();
                            _type.ConferenceSetupTypeID = SdlDB.SQLGetId(dr[0]);
                            _type.Name = SdlDB.SQLGetString(dr[1]);
                            _type.DisplaySequence = SdlDB.SQLGetId(dr[2]);
                            mConferenceSetupTypes.Add(_type);
                        }
                    }
                }
            }
        }

        #region Find and format text

        /// <summary>
        /// Returns early on empty text or when no formatting is requested. Each paragraph is
        /// searched on its own; a successful Find.Execute narrows that paragraph's range to the
        /// match. So only the first match in each paragraph is formatted, and a match that spans
        /// paragraphs is not found.
        /// </summary>
        private void findAndFormatText(string pFindTextString, bool pBold, bool pUnderline, bool pItalicize)
        {
            if (string.IsNullOrEmpty(pFindTextString)) return;
            if (!pBold && !pUnderline && !pItalicize) return;

            object findText = pFindTextString;
            object replaceText = System.Type.Missing;

            Word.Document oDoc = mWordApp.ActiveDocument;
            foreach (Word.Paragraph oPara in mWordApp.ActiveDocument.Paragraphs)
            {
                Word.Range oParaRange = oPara.Range;
                // Clears any earlier formatting criteria so the search matches on text alone;
                // Missing leaves every other Find option at Word's default.
                oParaRange.Find.ClearFormatting();

                if (oParaRange.Find.Execute(ref findText, ref replaceText, ref replaceText, ref replaceText, ref replaceText,
                    ref replaceText, ref replaceText, ref replaceText, ref replaceText, ref replaceText,
                    ref replaceText, ref replaceText, ref replaceText, ref replaceText, ref replaceText))
                {
                    oParaRange.Select();
                    if (pBold)
                        oParaRange.Bold = 1;
                    if (pUnderline)
                        oParaRange.Underline = Word.WdUnderline.wdUnderlineSingle;
                    if (pItalicize)
                        oParaRange.Italic = 1;
                }
            }
        }
        #endregion
        #endregion
    }
}
