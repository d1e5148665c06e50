/*
 * Builds a purchase-order document by driving Word through COM interop. The constructor makes sure
 * PurchaseOrder.doc exists in the report folder, copying it from Templates if needed. It then
 * loads the order header and its tax-adjusted discount and delivery figures with getHeaderInfo and
 * calls generateDocument. Open copies the template into Temp under a per-order, timestamped name
 * and opens it in mWordApp, which must already be set, and findAndReplaceSelection swaps merge
 * tokens for values, splitting long values into chunks. convertToPDF saves the active document as
 * PDF and then always closes every document and quits Word through closeWord.
 */
using System;
using System.IO;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;
using System.Diagnostics;
using System.Collections.Generic;

using Microsoft.Office.Interop.Word;

using JalvaVel;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Structs;

namespace DorraVan
{
    public partial class PurchaseOrderWordClass
    {
        /// <summary>
        /// Document opened by Open from the temp copy; findAndReplaceSelection does nothing when it
        /// is read-only.
        /// </summary>
        private Document mOutput;
        /// <summary>
        /// Word instance used by Open, findAndReplaceSelection, convertToPDF and closeWord.
        /// applicationEvents_Event_Quit clears it, which makes closeWord skip its work.
        /// </summary>
        private ApplicationClass mWordApp;
        private SdlVenueInfo mActiveVenue;
        /// <summary>
        /// Template name, also used as the base of the temp file name built in Open.
        /// </summary>
        private readonly string mDocName = "PurchaseOrder.doc";
        private bool mEmail;
        private bool mPrint;
        private string mOrderNo;
        private string mInternalOrderNo;
        private int mSupplierContactID;
        private int mSupplierID;
        /// <summary>
        /// Percent as a whole number (15 means 15%), since every calculation divides it by 100. It
        /// starts from the default tax rate and is replaced by the order's own rate when a header
        /// row exists.
        /// </summary>
        private decimal mTaxPercentage;
        /// <summary>
        /// These four amounts are filled only by getHeaderInfo from a header row, and they stay 0
        /// when no row is found.
        /// </summary>
        private decimal mDeliveryAmount;
        private decimal mDiscountAmount;
        private decimal mDiscountTaxAmount;
        private decimal mDeliveryTaxAmount;
        private DateTime mDeliveryDateTime;
        private string mSupplierName;
        /// <summary>
        /// Merge token and value pairs; findAndReplaceSelection replaces the whole list with a
        /// fresh one on each run.
        /// </summary>
        private List<VariableClass.mergeStruct> mWordArray = new List<VariableClass.mergeStruct>();
        private List<PurchaseOrderDetailsStruct> mProductDetailsList = null;


        public PurchaseOrderWordClass(string pOrderNo, bool pEmail, bool pPrint)
        {
            // While the database is inactive the constructor returns at once and every field keeps
            // its default.
            if (!SdlDB.Active) return;
            // A missing working template is restored from the Templates subfolder. If that copy
            // throws, the user may open the report folder, and construction stops.
            if (!System.IO.File.Exists(SdlCache.GetReportPath() + mDocName))
            {
                try
                {
                    File.Copy(SdlCache.GetReportPath() + "Templates" + Path.DirectorySeparatorChar + mDocName, SdlCache.GetReportPath() + mDocName);
                }
                catch
                {
                    string mes = "The file named \"" + mDocName + "\" does not exist in the required location.\n\n";
                    mes += "Would you like to open the required location?";
                    if (MessageBox.Show(mes, "Semper", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes)
                        System.Diagnostics.Process.Start(SdlCache.GetReportPath());
                    return;
                }
            }

            // The cursor is saved so the wait cursor can be undone after the header is loaded and
            // the document is built.
            Cursor c = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
            mOrderNo = pOrderNo;
            mEmail = pEmail;
            mPrint = pPrint;

            mActiveVenue = SdlDB.DBServer.GetActiveVenue();
            // getHeaderInfo must run before generateDocument, because the order number, supplier
            // and delivery fields it sets feed the merge values.
            getHeaderInfo();
            generateDocument();
            Cursor.Current = c;
        }
        /// <summary>
        /// Copies strFileName from the report folder into Temp, opens the copy in mWordApp, and
        /// returns the copy's path. The template stays untouched.
        /// </summary>
        private string Open(string strFileName)
        {
            object missing = System.Type.Missing;



            // Cuts the last four characters (the extension) and adds the cleaned order number and
            // the time. For "PurchaseOrder.doc" and order "PO/7" the result is
            // Temp\PurchaseOrder_PO-7_<day>_<month>_<year>_<hour>_<minute>_<second>.doc.
            object oTemp = SdlCache.GetReportPath() + "Temp" + Path.DirectorySeparatorChar +
                                          strFileName.Substring(0, strFileName.Trim().Length - 4) + "_" +
                                          cleanFileName(mOrderNo) + "_";
            oTemp += DateTime.Now.Day + "_";
            oTemp += DateTime.Now.Month + "_";
            oTemp += DateTime.Now.Year + "_";
            oTemp += DateTime.Now.Hour + "_";
            oTemp += DateTime.Now.Minute + "_";
            oTemp += DateTime.Now.Second.ToString();
            oTemp += ".doc";

            if (!Directory.Exists(SdlCache.GetReportPath() + "Temp" + Path.DirectorySeparatorChar))
                Directory.CreateDirectory(SdlCache.GetReportPath() + "Temp" + Path.DirectorySeparatorChar);

            // File.Copy does not overwrite, so a copy made for the same order in the same second
            // is deleted first.
            if (File.Exists(oTemp.ToString())) File.Delete(oTemp.ToString());
            SdlDB.SetFileReadonlyFalse(SdlCache.GetReportPath() + strFileName);
            File.Copy((SdlCache.GetReportPath() + strFileName),
                            oTemp.ToString());

            // Picks the Documents.Open overload for the running Word's version string. 9.0, 10.0
            // and 11.0 each have their own overload, and any other string falls back to OpenOld,
            // all with default options.
            if (mWordApp.Version == "9.0")
            {
                mOutput = mWordApp.Documents.Open2000(ref oTemp,
                                                       ref missing,
                                                       ref missing,
                                                       ref missing,
                                                       ref missing,
                                                       ref missing,
                                                       ref missing,
                                                       ref missing,
                                                       ref missing,
                                                       ref missing,
                                                       ref missing,
                                                       ref missing);
            }
            else if (mWordApp.Version == "10.0")
            {
                mOutput = mWordApp.Documents.Open2002(ref oTemp,
                                                       ref missing,
                                                       ref missing,
                                                       ref missing,
                                                       ref missing,
                                                       ref missing,
                                                       ref missing,
                                                       ref missing,
                                                       ref missing,
                                                       ref missing,
                                                       ref missing,
                                                       ref missing,
                                                       ref missing,
                                                       ref missing,
                                                       ref missing);
            }
            else if (mWordApp.Version == "11.0")
            {
                mOutput = mWordApp.Documents.Open(ref oTemp,
                                                       ref missing,
                                                       ref missing,
                                                       ref missing,
                                                       ref missing,
                                                       ref missing,
                                                       ref missing,
                                                       ref missing,
                                                       ref missing,
                                                       ref missing,
                                                       ref missing,
                                                       ref missing,
                                                       ref missing,
                                                       ref missing,
                                                       ref missing,
                                                       ref missing);
            }
            else
            {
                mOutput = mWordApp.Documents.OpenOld(ref oTemp,
                                                        ref missing,
                                                        ref missing,
                                                        ref missing,
                                                        ref missing,
                                                        ref missing,
                                                        ref missing,
                                                        ref missing,
                                                        ref missing,
                                                        ref missing);
            }


            // Switching to print layout is only for display, so a failure (for example, no active
            // window) is ignored and the path is still returned.
            try
            {
                mWordApp.ActiveWindow.View.Type = WdViewType.wdPrintView;
            }
            catch
            { }

            return oTemp.ToString();
        }

        /// <summary>
        /// Runs the body-text replacement first and then the header/footer pass.
        /// </summary>
        private void FindAndReplaceAll()
        {
            findAndReplaceSelection();
            findAndReplaceHeaderFooter();
        }
        /// <summary>
        /// Replaces each merge token in the open document with its value using Word's Find with
        /// replace-all, then moves the cursor back to the top.
        /// </summary>
        private void findAndReplaceSelection()
        {
            // The values come from fields set by getHeaderInfo, so that method must have run
            // first.
            VariableClass.PurchaseOrderVariableDetails variableDetails = new VariableClass.PurchaseOrderVariableDetails();
            variableDetails.OrderNo = mOrderNo;
            variableDetails.InternalOrderNo = mInternalOrderNo;
            variableDetails.SupplierName = mSupplierName;
            variableDetails.DeliveryDateTime = mDeliveryDateTime;

            VariableClass variableClass = new VariableClass();
            mWordArray = variableClass.LoadPurchaseOrderVariables(variableDetails);
            bool valueGreaterThan250 = false;
            string restOfValue = "";

            string toFind = "";
            object valueToFind = "";
            object valueToReplace = "";
            object wrap = 2;

            // In the positional Find.Execute calls, MatchCase is false, the object named forward
            // fills both MatchWholeWord and Forward, and replaceAll fills the Replace argument.
            object falseObject = false;
            //Find forward
            object forward = true;
            //Replace All
            object replaceAll = 2;

            // A read-only document or a null variable list means no replacements are made.
            if (mOutput.ReadOnly) return;
            if (mWordArray == null) return;

            for (int i = 0; i < mWordArray.Count; i++)
            {
                // A token with a null value is replaced by an empty string, which removes it from
                // the document.
                if (mWordArray[i].valueObject == null)
                {
                    valueToFind = "";
                    mWordApp.Selection.Find.Execute(mWordArray[i].nameString.Trim(), falseObject, forward, falseObject, falseObject, falseObject, forward, wrap, falseObject, valueToFind, replaceAll, falseObject, falseObject, falseObject, falseObject);
                    continue;
                }
                else
                {
                    valueToFind = mWordArray[i].valueObject.ToString().Trim();
                    toFind = mWordArray[i].nameString.Trim();

                    restOfValue = "";
                    // Values over 200 characters are too long for one Find replacement string. The
                    // first 197 characters go in with a "#|#" marker, and the rest is fed in later
                    // by replacing that marker.
                    valueGreaterThan250 = valueToFind.ToString().Length > 200;

                    if (valueGreaterThan250)
                    {
                        // With a 450-character value, the first 197 characters plus "#|#" (200 in
                        // all) go in first, leaving 253. Because 253 > 200, the marker is replaced
                        // by the next 197 plus a new marker, leaving 56. The last 56 then replace
                        // the marker and the loop ends.
                        restOfValue = valueToFind.ToString().Substring(197, valueToFind.ToString().Length - 197);
                        valueToFind = valueToFind.ToString().Substring(0, 197) + "#|#";
                    }

                    if (mWordApp.Selection.Find.Execute(
                                        toFind,
                                        falseObject,
                                        forward,
                                        falseObject,
                                        falseObject,
                                        falseObject,
                                        forward,
                                        wrap,
                                        falseObject,
                                        valueToFind,
                                        replaceAll,
                                        falseObject,
                                        falseObject,
                                        falseObject,
                                        falseObject))
                    {
                        // The remaining chunks are inserted only if the token was found, so no
                        // marker is searched for when nothing was placed.
                        if (valueGreaterThan250)
                        {
                            toFind = "#|#";
                            while (restOfValue.Length > 0)
                            {
                                if (restOfValue.Length > 200)
                                {
                                    valueToFind = restOfValue.ToString().Substring(0, 197) + "#|#";
                                    mWordApp.Selection.Find.Execute(toFind,
                                                                        falseObject,
                                                                        forward,
                                                                        falseObject,
                                                                        falseObject,
                                                                        falseObject,
                                                                        forward,
                                                                        wrap,
                                                                        falseObject,
                                                                        valueToFind,
                                                                        replaceAll,
                                                                        falseObject,
                                                                        falseObject,
                                                                        falseObject,
                                                                        falseObject);

                                    // Each pass consumes exactly 197 characters, matching the
                                    // chunk just inserted before the new marker.
                                    restOfValue = restOfValue.Substring(197, restOfValue.Length - 197);
                                }
                                else
                                {
                                    valueToFind = restOfValue.ToString();
                                    mWordApp.Selection.Find.Execute(toFind,
                                                                        falseObject,
                                                                        forward,
                                                                        falseObject,
                                                                        falseObject,
                                                                        falseObject,
                                                                        forward,
                                                                        wrap,
                                                                        falseObject,
                                                                        valueToFind,
                                                                        replaceAll,
                                                                        falseObject,
                                                                        falseObject,
                                                                        falseObject,
                                                                        falseObject);

                                    restOfValue = "";
                                }
                            }
                        }
                    }
                }
            }
            // Moves the selection to the start of the story so that later Selection work begins at
            // the top of the document.
            object wdUnits = WdUnits.wdStory;
            object wdMovementType = WdMovementType.wdMove;
            mWordApp.Selection.HomeKey(ref wdUnits, ref wdMovementType);
        }
        private void findAndReplaceHeaderFooter()
        {
        }
        /// <summary>
        /// Saves the active document as PDF next to it and optionally opens the PDF. It returns
        /// true only if SaveAs (and the launch, when asked) succeeded.
        /// </summary>
        private bool convertToPDF(out string pPath, bool pOpenfile)
        {
            bool retVal = false;

            try
            {
                object missing = System.Type.Missing;
                object format = WdSaveFormat.wdFormatPDF;
                // The PDF path is the document's full path with ".doc" replaced by ".pdf", for
                // example Temp\PurchaseOrder_X.doc becomes Temp\PurchaseOrder_X.pdf.
                object pdfPath = mWordApp.ActiveDocument.FullName.Replace(".doc", ".pdf");
                // pPath is set before SaveAs, so the caller receives the path whenever the save
                // and launch go through.
                pPath = pdfPath.ToString();
                mWordApp.ActiveDocument.SaveAs(ref pdfPath,
                                                    ref format,
                                                    ref missing,
                                                    ref missing,
                                                    ref missing,
                                                    ref missing,
                                                    ref missing,
                                                    ref missing,
                                                    ref missing,
                                                    ref missing,
                                                    ref missing,
                                                    ref missing,
                                                    ref missing,
                                                    ref missing,
                                                    ref missing,
                                                    ref missing);
                if (pOpenfile)
                    Process.Start(pPath);

                retVal = true;
            }
            catch
            {
                // On any failure the out parameter becomes an empty string and the method returns
                // false.
                pPath = "";
            }
            // Word is closed on both success and failure, so mWordApp and mOutput cannot be used
            // after this call.
            closeWord();
            return retVal;
        }
        /// <summary>
        /// Closes every open document with default arguments and quits Word. Errors are logged and
        /// not rethrown, and nothing is done once mWordApp is null.
        /// </summary>
        private void closeWord()
        {
            try
            {
                if (mWordApp != null)
                {
                    object missing = System.Type.Missing;
                    mWordApp.Documents.Close(ref missing, ref missing, ref missing);
                    mWordApp.Quit(ref missing, ref missing, ref missing);
                }

            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, SdlDB.LogType.Reports);
            }

        }

        /// <summary>
        /// Loads the order's header row and works out the discount and delivery amounts including
        /// tax, each with its tax component.
        /// </summary>
        private void getHeaderInfo()
        {
            // These defaults remain when the order has no header row: no contact (-1), the default
            // tax rate and the current time as delivery date.
            mSupplierContactID = -1;
            mTaxPercentage = Convert.ToDecimal(SdlCache.GetTaxInfo(SdlCache.GetDefaultTaxID()).mPercentage);
            mDeliveryDateTime = DateTime.Now;

            string oSql = string.Empty;
            oSql = "SELECT SupplierContactID,TaxPercent,DeliveryDateTime," +
                   "DiscountAmount,DiscountInclTax,SupplierID," +
                   "DeliveryCost,DeliveryCostInclTax,InternalOrderNumber " +
                   "FROM SdlPurchaseOrderHeader " +
                   "WHERE OrderNumber=" + SdlDB.SQLString(mOrderNo, false);

            DataTable tmpTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(oSql));
            if (tmpTable.Rows.Count > 0)
            {
                decimal tmpDiscount = new decimal();
                bool DiscountExcludeTax = false;
                decimal tmpDelivery = new decimal();
                bool DeliveryExcludeTax = false;

                foreach (DataRow x in tmpTable.Rows)
                {
                    // Only the first row is read; the break ignores any further rows for the same
                    // order number.
                    mSupplierContactID = SdlDB.SQLGetId(x[0]);
                    mTaxPercentage = SdlDB.SQLGetDecimal(x[1]);
                    mDeliveryDateTime = SdlDB.SQLGetDateTime(x[2]);
                    tmpDiscount = SdlDB.SQLGetDecimal(x[3]);
                    DiscountExcludeTax = SdlDB.SQLGetBoolean(x[4]);
                    mSupplierName = SdlCache.GetAccountName(SdlDB.SQLGetId(x[5]));
                    mSupplierID = SdlDB.SQLGetId(x[5]);
                    tmpDelivery = SdlDB.SQLGetDecimal(x[6]);
                    DeliveryExcludeTax = SdlDB.SQLGetBoolean(x[7]);
                    mInternalOrderNo = SdlDB.SQLGetString(x[8]);
                    break;
                }
                //Discount Amount
                if (DiscountExcludeTax)//The price entered includes tax
                {
                    // The stored amount already includes tax. At 15%, a discount of 115 keeps 115,
                    // and its tax is 115 - 115/1.15 = 15.
                    mDiscountAmount = tmpDiscount;
                    //Get The Tax Component
                    mDiscountTaxAmount = tmpDiscount - (tmpDiscount / (Decimal.One + (mTaxPercentage / 100)));
                }
                else
                {
                    // The stored amount excludes tax. At 15%, 100 becomes 115, and its tax is 115
                    // - 100 = 15.
                    mDiscountAmount = tmpDiscount * (Decimal.One + (mTaxPercentage / 100));
                    mDiscountTaxAmount = (tmpDiscount * (Decimal.One + (mTaxPercentage / 100))) - tmpDiscount;
                }
                //Delivery
                if (DeliveryExcludeTax)//The price entered includes tax
                {
                    // Delivery follows the same two rules as the discount, chosen by the
                    // DeliveryCostInclTax flag.
                    mDeliveryAmount = tmpDelivery;
                    //Get The Tax Component
                    mDeliveryTaxAmount = tmpDelivery - (tmpDelivery / (Decimal.One + (mTaxPercentage / 100)));
                }
                else
                {
                    mDeliveryAmount = tmpDelivery * (Decimal.One + (mTaxPercentage / 100));
                    mDeliveryTaxAmount = (tmpDelivery * (Decimal.One + (mTaxPercentage / 100))) - tmpDelivery;
                }
            }
        }
        /// <summary>
        /// Returns one entry per detail line of the order, in the order the query returns them. The
        /// list is empty, never null, when the order has no lines.
        /// </summary>
        private List<PurchaseOrderDetailsStruct> getProductsList()
        {
            List<PurchaseOrderDetailsStruct> retVal = new List<PurchaseOrderDetailsStruct>();
            string oSql = string.Empty;
            oSql = "SELECT ProductID,Remarks,UnitsOrdered,PriceIncl,ExcludeVat FROM ";
            oSql += "SdlPurchaseOrderDetail WHERE OrderNumber=" + SdlDB.SQLString(mOrderNo, false);
            DataTable tmpTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(oSql));
            if (tmpTable.Rows.Count > 0)
            {
                foreach (DataRow x in tmpTable.Rows)
                {
                    PurchaseOrderDetailsStruct newItem = new PurchaseOrderDetailsStruct();
                    newItem.ProductID = SdlDB.SQLGetId(x[0]);
                    newItem.Remarks = SdlDB.SQLGetString(x[1]);
                    newItem.UnitsOrdered = SdlDB.SQLGetDecimal(x[2]);
                    newItem.PriceIncl = SdlDB.SQLGetDecimal(x[3]);
                    newItem.ExcludeTax = SdlDB.SQLGetBoolean(x[4]);
                    retVal.Add(newItem);

                }
            }
            return retVal;
        }
        /// <summary>
        /// Clears the Word reference when Word quits, so closeWord does not call into an
        /// application that is gone.
        /// </summary>
        private void applicationEvents_Event_Quit()
        {
            mWordApp = null;
        }
        /// <summary>
        /// Replaces every character that is invalid in a file name or path with "-", so "PO/12"
        /// becomes "PO-12". Open uses this to put the order number into the temp file name.
        /// </summary>
        public string cleanFileName(string pFileName)
        {
            string invalidChars = new string(System.IO.Path.GetInvalidFileNameChars())
                    + new string(System.IO.Path.GetInvalidPathChars());
            System.Text.RegularExpressions.Regex rCleanFileCharacters = new System.Text.RegularExpressions.Regex(string.Format("[{0}]",
                System.Text.RegularExpressions.Regex.Escape(invalidChars)));

            pFileName = rCleanFileCharacters.Replace(pFileName, "-");
            return pFileName;
        }
    }
}
