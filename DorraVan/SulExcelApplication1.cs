/*
 * Builds one report in the format held by the static mReportFormatType, or reads a spreadsheet
 * into the database. For MSExcel it drives a hidden Excel workbook through Office interop, for
 * HTML it collects cell and style entries for SulHTMLClass, and for CSV it fills an in-memory grid
 * that goes to a timestamped file. The constructor prepares the target, callers write values and
 * formatting with 1-based row and column numbers, and showExcel finishes the report by showing
 * Excel, rendering the HTML or writing and opening the CSV. Many formatting methods act only for
 * MSExcel, some also record CSS entries for HTML, and none write formatting to the CSV. The Import
 * methods reuse the Excel application made by the constructor to read the first sheet of a file
 * into a 1-based array, save contacts, accounts, products, stock counts or revenue rows through
 * SdlDB.DBServer and SdlCache, and then clear the application field.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.IO;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

using Microsoft.Office.Interop.Excel;

using JalvaVel;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Structs;
using JalvaVel.LordaliaWCF.Enums;

using sharpPDF;

namespace DorraVan
{
    /// <summary>
    /// Excel is a second name for MSExcel with the same value, so a case on MSExcel also matches
    /// it. PDF has no case in any switch in this class, so a PDF instance prepares no target in the
    /// constructor and each switch on the format finds nothing to do, while methods with no switch
    /// still reach for the Excel worksheet field.
    /// </summary>
    public enum ReportFormatTypes { MSExcel, HTML, CSV, PDF, Excel = MSExcel };

    /// <summary>
    /// Each instance holds one report or one import session. All state is per instance except
    /// mReportFormatType, which is static and shared by every instance in the process.
    /// </summary>
    public class SulExcelApplication1
    {
        /// <summary>
        /// Major version numbers, matching the whole-number part of Application.Version. getVersion
        /// compares against these to turn features on or off: Sort and sheet protection need at
        /// least v2002, which is 10, and getDivideString switches its output at v2000, which is 9.
        /// v95 also serves as the fallback when the version cannot be read.
        /// </summary>
        private enum ExcelVersion
        {
            v95 = 7,
            v97 = 8,
            v2000 = 9,
            v2002 = 10,
            v2003 = 11,
            v2007 = 12,
            v2010 = 14,
            v2013 = 15
        }

        /// <summary>
        /// One parsed line of a revenue projection sheet. Both arrays hold twelve amounts at index
        /// 0 to 11, which are written to ConfirmedAmount1 to 12 and ProvisionalAmount1 to 12 in the
        /// same order.
        /// </summary>
        private struct RevenueStruct
        {
            public int RevenueID;
            public DateTime RevenueDate;
            public decimal[] ConfirmedAmounts;
            public decimal[] ProvisionalAmounts;
        }

        /// <summary>
        /// HTML-only buffer. Each cell value and each style entry is appended to its arrays, which
        /// start null and grow by one element per entry, and the whole table is handed to
        /// SulHTMLClass in showExcel.
        /// </summary>
        private SulHTMLClass.tableData mTableData;
        /// <summary>
        /// CSV-only grid: the outer list holds rows and each inner list holds cells, both 0-based
        /// while callers pass 1-based numbers. The constructor creates it for CSV; for other
        /// formats it stays null, which is why showExcel checks it before writing.
        /// </summary>
        private List<List<string>> mCSVReportData = null;

        /// <summary>
        /// Opened by the constructor for CSV and closed in showExcel after every row is written.
        /// Nothing reaches the file before then, because setCellValue only fills mCSVReportData.
        /// </summary>
        private FileStream mFileStream = null;
        private StreamWriter mStreamWriter = null;
        /// <summary>
        /// Full path of the CSV file; showExcel passes it to Process.Start once the file is closed.
        /// </summary>
        private string mFileName = "";

        /// <summary>
        /// Highest column and row written by setCellValue in the MSExcel path. They only grow and
        /// are never reset, and they do not count cells set through the formula methods or columns
        /// removed by DeleteCol.
        /// </summary>
        private int mLastCol = 0;
        private int mLastRow = 0;

        public int LastCol { get { return mLastCol; } }
        public int LastRow { get { return mLastRow; } }
        /// <summary>
        /// Filled by ImportProducts with each product it saved. Each call replaces it with a new
        /// empty list first, and products skipped because the name already exists are left out.
        /// </summary>
        public List<BrameviaProduct> AddedProducts { get; set; }

        /// <summary>
        /// Static, so one value is shared by all instances. It must be set before the constructor
        /// runs, and changing it while a report is open sends later calls down a different branch
        /// from the one the constructor prepared.
        /// </summary>
        public static ReportFormatTypes mReportFormatType = ReportFormatTypes.MSExcel;

        /// <summary>
        /// Created by the constructor for MSExcel only, and set to null by showExcel and by the
        /// Import methods once they hand the workbook to the user or quit Excel. Any Excel call
        /// after that point finds no application.
        /// </summary>
        private ApplicationClass mExcelApplication = null;
        /// <summary>
        /// The sheet that the cell and formatting calls write to. setActiveSheet and addSheet move
        /// it, the Import methods point it at the first sheet of the file they open, and showExcel
        /// loops over all sheets and then resets it to sheet 1.
        /// </summary>
        private Worksheet mExcelWorksheet = null;
        /// <summary>
        /// The name after the slash replacement, kept for the HTML report title in showExcel.
        /// </summary>
        private string mReportName = string.Empty;

        /// <summary>
        /// Initializes instance of type SulExcelApplication1.
        /// </summary>
        /// <param name="pReportName"></param>
        public SulExcelApplication1(string pReportName)
        {
            // When the database is not active the constructor returns with every field at its
            // default, so no Excel application, HTML table or CSV file exists and later calls find
            // null targets.
            if (SdlDB.Active == false) return;

            // Slashes become dashes before the name is stored or used in the CSV path, where a
            // slash would be read as a directory separator. doReplace applies further rules when
            // the name becomes an Excel sheet name.
            if (pReportName.Contains("/")) pReportName = pReportName.Replace('/', '-');
            mReportName = pReportName;

            // Only the target for the current static format is prepared; a PDF format matches no
            // case and prepares nothing.
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    if (mExcelApplication == null)
                    {
                        // A new Excel instance is started hidden so the report can be built
                        // without the user seeing it; showExcel makes it visible at the end.
                        mExcelApplication = new ApplicationClass();
                        mExcelApplication.Visible = false;
                    }
                    mExcelApplication.StandardFontSize = 8;
                    // Adds a workbook with a single worksheet. Because the application was just
                    // started, this is workbook 1, the one that setActiveSheet, addSheet and
                    // showExcel look up by index.
                    mExcelApplication.Workbooks.Add(XlWBATemplate.xlWBATWorksheet);
                    mExcelWorksheet = (Worksheet)mExcelApplication.Workbooks[1].Worksheets[1];
                    // doReplace removes the characters Excel refuses in sheet names and cuts the
                    // name to 31 characters, so a long or punctuated report title can still become
                    // the sheet name.
                    mExcelWorksheet.Name = doReplace(pReportName);
                    break;


                case ReportFormatTypes.HTML:
                    // Starts an empty table; setCellValue and the HTML-aware formatting methods
                    // append entries to it.
                    mTableData = SulHTMLClass.initTableData();
                    break;


                // The CSV branch keeps all cells in memory and opens the output file now, but
                // writes nothing until showExcel.
                case ReportFormatTypes.CSV:
                    mCSVReportData = new List<List<string>>();

                    // DefaultReportsPath is joined with no separator of its own, so it must
                    // already end in one. The name gets day, month, year, hour, minute and second
                    // appended with underscores and no zero padding, so a report named Sales ends
                    // up as Sales_ followed by six numbers and .csv, and two reports with the same
                    // name in the same second share a path.
                    mFileName = SdlDB.DefaultReportsPath+"Custom" + Path.DirectorySeparatorChar + "Temp" + Path.DirectorySeparatorChar + pReportName + "_";
                    mFileName += System.DateTime.Now.Day + "_";
                    mFileName += System.DateTime.Now.Month + "_";
                    mFileName += System.DateTime.Now.Year + "_";
                    mFileName += System.DateTime.Now.Hour + "_";
                    mFileName += System.DateTime.Now.Minute + "_";
                    mFileName += System.DateTime.Now.Second;
                    mFileName += ".csv";
                    // An existing file at the same path is deleted first, so Append starts on an
                    // empty file instead of adding to old content.
                    if (File.Exists(mFileName)) File.Delete(mFileName);

                    // FileMode.Append creates the file when it is absent and opens it write-only.
                    // The stream and its writer stay open until showExcel closes them.
                    mFileStream = new FileStream(mFileName, FileMode.Append, FileAccess.Write);
                    mStreamWriter = new StreamWriter(mFileStream);
                    break;
            }
        }

        /// <summary>
        /// Import contacts from Excel file.
        /// </summary>
        /// <param name="pFilePath"></param>
        public void ImportContacts(string pFilePath)
        {
            // The wait dialog is relabelled once per row and closed with kill after the loop; the
            // outer catch also calls kill before showing its message.
            SulWaitDiag lWaitDiag = new SulWaitDiag("Opening Document\n\nPlease wait...", "");

            try
            {
                // Opens the file read-only in the application made by the constructor, so the
                // instance must have been created in MSExcel format with an active database. The
                // same call is used by every Import method.
                Workbook lWorkbook = mExcelApplication.Workbooks.Open(pFilePath, 0, true, 5, "",
                    "", true, Microsoft.Office.Interop.Excel.XlPlatform.xlWindows, "\t",
                    false, false, 0, true, Type.Missing, Type.Missing);
                Sheets lSheets = lWorkbook.Worksheets;
                // Only the first worksheet of the opened file is read.
                mExcelWorksheet = (Worksheet)lSheets[1];

                // The last used cell gives the row count. Rows start at 1, so totalRows is also
                // the last row index to read.
                var lastCell = mExcelWorksheet.Cells.SpecialCells(Microsoft.Office.Interop.Excel.XlCellType.xlCellTypeLastCell, Type.Missing);
                int totalRows = lastCell.Row;

                // Reads a block from A1 to column 22 in one call; with 40 used rows
                // getCellName(totalRows, 22) gives V40, so the range is A1:V40.
                Range lRange = mExcelWorksheet.get_Range(getCellName(1, 1), getCellName(totalRows, 22));
                // get_Value on a multi-cell range returns a 1-based two-dimensional array indexed
                // [row, column], with null for empty cells; getValue turns those nulls into empty
                // strings.
                System.Array myvalues = (System.Array)lRange.Cells.get_Value(Type.Missing);
                if (myvalues != null)
                {
                    // Reading starts at the first row of the sheet, so no header row is skipped;
                    // any row with text in column 2 is treated as a contact.
                    for (int i = 1; i <= myvalues.GetLength(0); i++)
                    {
                        lWaitDiag.changeLabel("Importing Contact " + i + " of " + myvalues.GetLength(0) + "\n\nPlease wait...");

                        try
                        {
                            // Column 2 is the only required cell. A row where it is empty is
                            // skipped before anything is loaded or saved.
                            if (string.IsNullOrEmpty(getValue(myvalues.GetValue(i, 2)))) continue;//No Lastname specified

                            // The record loaded for ID -1 is filled from the row. Each field is
                            // set only when its cell has text, so an empty cell leaves the loaded
                            // value in place.
                            SdlContact C = SdlDB.DBServer.LoadContact(-1);
                            // Columns 1 to 9 map in order to first name, last name, cell phone,
                            // home phone, home fax, work phone, work fax, email and comment.
                            if (!string.IsNullOrEmpty(getValue(myvalues.GetValue(i, 1)))) C.Firstname = getValue(myvalues.GetValue(i, 1));
                            if (!string.IsNullOrEmpty(getValue(myvalues.GetValue(i, 2)))) C.Lastname = getValue(myvalues.GetValue(i, 2));
                            if (!string.IsNullOrEmpty(getValue(myvalues.GetValue(i, 3)))) C.TelNumberCell = getValue(myvalues.GetValue(i, 3));
                            if (!string.IsNullOrEmpty(getValue(myvalues.GetValue(i, 4)))) C.TelNumberHome = getValue(myvalues.GetValue(i, 4));
                            if (!string.IsNullOrEmpty(getValue(myvalues.GetValue(i, 5)))) C.FaxNumberHome = getValue(myvalues.GetValue(i, 5));
                            if (!string.IsNullOrEmpty(getValue(myvalues.GetValue(i, 6)))) C.TelNumberWork = getValue(myvalues.GetValue(i, 6));
                            if (!string.IsNullOrEmpty(getValue(myvalues.GetValue(i, 7)))) C.FaxNumberWork = getValue(myvalues.GetValue(i, 7));
                            if (!string.IsNullOrEmpty(getValue(myvalues.GetValue(i, 8)))) C.EmailAddress = getValue(myvalues.GetValue(i, 8));
                            if (!string.IsNullOrEmpty(getValue(myvalues.GetValue(i, 9)))) C.Comment = getValue(myvalues.GetValue(i, 9));

                            // Columns 10 to 14 form the postal address, one line per column joined
                            // with CRLF. Each later column is appended to the field's current
                            // value, so when column 10 is empty and column 11 has text the field
                            // ends up as the loaded value, a line break and column 11.
                            if (!string.IsNullOrEmpty(getValue(myvalues.GetValue(i, 10)))) C.AddressPostalAddress = getValue(myvalues.GetValue(i, 10));
                            if (!string.IsNullOrEmpty(getValue(myvalues.GetValue(i, 11)))) C.AddressPostalAddress = C.AddressPostalAddress + "\r\n" + getValue(myvalues.GetValue(i, 11));
                            if (!string.IsNullOrEmpty(getValue(myvalues.GetValue(i, 12)))) C.AddressPostalAddress = C.AddressPostalAddress + "\r\n" + getValue(myvalues.GetValue(i, 12));
                            if (!string.IsNullOrEmpty(getValue(myvalues.GetValue(i, 13)))) C.AddressPostalAddress = C.AddressPostalAddress + "\r\n" + getValue(myvalues.GetValue(i, 13));
                            if (!string.IsNullOrEmpty(getValue(myvalues.GetValue(i, 14)))) C.AddressPostalAddress = C.AddressPostalAddress + "\r\n" + getValue(myvalues.GetValue(i, 14));

                            // Columns 15 to 19 build the home address the same way, each non-empty
                            // column added after a CRLF.
                            if (!string.IsNullOrEmpty(getValue(myvalues.GetValue(i, 15)))) C.AddressHomeAddress = getValue(myvalues.GetValue(i, 15));
                            if (!string.IsNullOrEmpty(getValue(myvalues.GetValue(i, 16)))) C.AddressHomeAddress = C.AddressHomeAddress + "\r\n" + getValue(myvalues.GetValue(i, 16));
                            if (!string.IsNullOrEmpty(getValue(myvalues.GetValue(i, 17)))) C.AddressHomeAddress = C.AddressHomeAddress + "\r\n" + getValue(myvalues.GetValue(i, 17));
                            if (!string.IsNullOrEmpty(getValue(myvalues.GetValue(i, 18)))) C.AddressHomeAddress = C.AddressHomeAddress + "\r\n" + getValue(myvalues.GetValue(i, 18));
                            if (!string.IsNullOrEmpty(getValue(myvalues.GetValue(i, 19)))) C.AddressHomeAddress = C.AddressHomeAddress + "\r\n" + getValue(myvalues.GetValue(i, 19));

                            // A reservation is only tried after the contact saves. SaveContact
                            // receives C by ref, so the C.ContactID used below is whatever the
                            // save left in it.
                            if (SdlDB.DBServer.SaveContact(ref C, SdlCache.ActiveUserID) == true)
                            {
                                // Columns 20, 21 and 22 must all have text for a reservation:
                                // arrival date, departure date and product name. If any is empty,
                                // only the contact is imported.
                                if (!string.IsNullOrEmpty(getValue(myvalues.GetValue(i, 20))) && !string.IsNullOrEmpty(getValue(myvalues.GetValue(i, 21))) && !string.IsNullOrEmpty(getValue(myvalues.GetValue(i, 22))))
                                {
                                    try
                                    {
                                        BrameviaReservation R = SdlDB.DBServer.LoadReservation();

                                        // getDateValue reads fixed character positions, so these
                                        // cells must come back as text laid out day, separator,
                                        // month, separator, four-digit year. Any other shape makes
                                        // Substring or Convert throw, and the inner catch logs
                                        // that without a message box.
                                        R.DateArrival = getDateValue(myvalues.GetValue(i, 20));
                                        R.DateDeparture = getDateValue(myvalues.GetValue(i, 21));

                                        // A stay of zero or negative nights skips the reservation.
                                        // continue here moves on to the next spreadsheet row, and
                                        // the contact saved above stays saved.
                                        if (R.DateDeparture.Date <= R.DateArrival.Date) continue;

                                        // The product is looked up by name through the cache; a
                                        // result of zero or less counts as not found and the
                                        // reservation is skipped.
                                        R.ProductID = SdlCache.GetProductID(getValue(myvalues.GetValue(i, 22)));
                                        if (R.ProductID <= 0) continue;

                                        // Every imported reservation is set to one adult.
                                        R.Adults = 1;

                                        // The contact is attached before the reservation is saved;
                                        // both calls receive R by ref.
                                        SdlDB.DBServer.AddContact(ref R, C.ContactID);
                                        SdlDB.DBServer.SaveReservation(ref R, SdlCache.ActiveUserID);
                                    }
                                    catch (Exception ex) { SdlDB.WriteLog(ex, SdlDB.LogType.Error); }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failing row shows a warning and is logged, then the loop moves on,
                            // so a sheet with several bad rows shows one message box for each.
                            System.Windows.Forms.MessageBox.Show("There was a problem importing the Contact", "Semper", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                            SdlDB.WriteLog(ex, SdlDB.LogType.Error);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // When the file cannot be opened or read, the dialog is closed here; the
                // statements after the catch still run.
                lWaitDiag.kill();
                System.Windows.Forms.MessageBox.Show("There was a problem opening the document", "Semper", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                SdlDB.WriteLog(ex, SdlDB.LogType.Error);
            }

            lWaitDiag.kill();

            // Alerts are switched off before the application is handed over.
            mExcelApplication.DisplayAlerts = false;

            // setActiveSheet takes sheet 1 of Workbooks[1], the first workbook in the
            // application's collection, and that sheet is activated before Excel is shown.
            setActiveSheet(1);
            mExcelWorksheet.Activate();
            // Excel is made visible and the field is cleared, so this instance can no longer drive
            // Excel and a second import on the same instance has no application to use.
            mExcelApplication.Visible = true;
            mExcelApplication = null;
        }

        /// <summary>
        /// Import stock take counts from Excel file.
        /// </summary>
        /// <param name="pFilePath"></param>
        public void ImportStockTake(string pFilePath,int pStockTakeScheduleID, int pStorageAreaID, out string pErrorMessage)
        {
            // Errors are collected in one string, each entry starting with a newline, such as a
            // line for a product name followed by (Could not find product). The out value starts
            // empty on every call.
            pErrorMessage = "";

            SulWaitDiag lWaitDiag = new SulWaitDiag("Opening Document\n\nPlease wait...", "");

            try
            {
                // Same read-only open as ImportContacts, in the application made by the
                // constructor.
                Workbook lWorkbook = mExcelApplication.Workbooks.Open(pFilePath, 0, true, 5, "",
                    "", true, Microsoft.Office.Interop.Excel.XlPlatform.xlWindows, "\t",
                    false, false, 0, true, Type.Missing, Type.Missing);
                Sheets lSheets = lWorkbook.Worksheets;
                mExcelWorksheet = (Worksheet)lSheets[1];

                var lastCell = mExcelWorksheet.Cells.SpecialCells(Microsoft.Office.Interop.Excel.XlCellType.xlCellTypeLastCell, Type.Missing);
                int totalRows = lastCell.Row;

                // Eight columns are read: column 1 is the product name, columns 2 to 5 are checked
                // together to tell whether the product was counted, column 3 holds the main
                // amount, column 4 a small product name and column 6 its unit count.
                Range lRange = mExcelWorksheet.get_Range(getCellName(1, 1), getCellName(totalRows, 8));
                System.Array myvalues = (System.Array)lRange.Cells.get_Value(Type.Missing);
                if (myvalues != null)
                {
                    // TotalProducts is found in a first pass so the label can show progress as n
                    // of total; ProductCount advances in the second pass only for rows that pass
                    // the same two checks.
                    int TotalProducts=0;

                    int ProductCount=0;
                    // The extension comparison is exact and case-sensitive, so only a lower-case
                    // .csv triggers the split below.
                    string extension = System.IO.Path.GetExtension(pFilePath);
                    if (extension == ".csv")
                    {
                        // For a .csv file each line is expected to arrive whole in column 1. It is
                        // split on commas and the trimmed pieces are written back into columns 1,
                        // 2 and onward, so a line reading Widget, 3, , 12 fills columns 1 to 4.
                        // There is no quote handling, and each line must have at most eight
                        // pieces, the width of the array.
                        for (int i = 1; i <= myvalues.GetLength(0); i++)
                        {
                            string[] vals = myvalues.GetValue(i, 1).ToString().Split(',');
                            for (int j = 0; j < vals.Length; j++) myvalues.SetValue(vals[j].Trim(), i, j + 1);
                        }
                    }

                    //Get the total products to import
                    for (int i = 3; i <= myvalues.GetLength(0); i++)
                    {
                        // Rows 1 and 2 are headers, so counting starts at row 3. A row with no
                        // product name is not counted.
                        if (string.IsNullOrEmpty(getValue(myvalues.GetValue(i, 1))))
                        {
                            continue;
                        }
                        else
                        {
                            // A name with columns 2 to 5 all empty means the product was not
                            // counted, and such a row is left out of both the total and the
                            // import.
                            if (string.IsNullOrEmpty(getValue(myvalues.GetValue(i, 2))) && string.IsNullOrEmpty(getValue(myvalues.GetValue(i, 3))) && string.IsNullOrEmpty(getValue(myvalues.GetValue(i, 4))) && string.IsNullOrEmpty(getValue(myvalues.GetValue(i, 5)))) continue;//Product not counted

                            TotalProducts++;
                        }
                    }

                    // The import pass starts at row 3 and applies the same skip rules as the
                    // counting pass, so ProductCount never goes past TotalProducts.
                    for (int i = 3; i <= myvalues.GetLength(0); i++)
                    {
                        // P stays null until a product is matched, which lets the catch below tell
                        // whether a failure belongs to a known product.
                        BrameviaProduct P = null;

                        try
                        {
                            if (string.IsNullOrEmpty(getValue(myvalues.GetValue(i, 1)))) continue;//No Product Name specified
                            if (string.IsNullOrEmpty(getValue(myvalues.GetValue(i, 2))) && string.IsNullOrEmpty(getValue(myvalues.GetValue(i, 3))) && string.IsNullOrEmpty(getValue(myvalues.GetValue(i, 4))) && string.IsNullOrEmpty(getValue(myvalues.GetValue(i, 5)))) continue;//Product not counted

                            ProductCount++;
                            lWaitDiag.changeLabel("Importing product " + ProductCount + " of " + TotalProducts + "\n\nPlease wait...");

                            // A row needs either a main amount in column 3 or a small unit count
                            // in column 6. With neither, it is reported as empty and nothing is
                            // saved for it.
                            if (string.IsNullOrEmpty(getValue(myvalues.GetValue(i, 3))) && string.IsNullOrEmpty(getValue(myvalues.GetValue(i, 6))))
                            {
                                pErrorMessage = pErrorMessage + "\n" + getValue(myvalues.GetValue(i, 1)) + " (Value is empty)";
                                continue;
                            }

                            string productName=getValue(myvalues.GetValue(i, 1));

                            // Takes the first cached product that is active, is a stock item and
                            // has exactly this name. The comparison is case-sensitive and
                            // untrimmed, unlike the name matching in ImportProducts.
                            foreach (BrameviaProduct product in SdlCache.Products)
                            {
                                if (!product.IsActive)
                                    continue;

                                if (!product.IsStockItem)
                                    continue;

                                if (product.Name == productName)
                                {
                                    P = product;
                                    break;
                                }
                            }

                            if (P == null)
                            {
                                pErrorMessage = pErrorMessage + "\n" + productName + " (Could not find product)";
                                continue;
                            }

                            // An empty column 3 leaves the amount at 0, which is allowed when
                            // column 6 carries a small unit count. Convert.ToDecimal parses the
                            // text with the current culture.
                            decimal amount = 0;
                            string value = getValue(myvalues.GetValue(i, 3));
                            if (!string.IsNullOrEmpty(value)) amount = Convert.ToDecimal(value);

                            // The counted figure is converted by measurement type. Units are
                            // truncated toward zero, so 3.7 becomes 3. Litres are multiplied by
                            // 1,000,000 for bulk products, otherwise by SalesQuantity when it is
                            // positive, so 2.5 with SalesQuantity 750 gives 1875. Kilograms are
                            // multiplied by 1000 for bulk, so 1.2 gives 1200, otherwise by the
                            // same SalesQuantity rule. Any other type keeps the figure as typed.
                            switch ((MeasurementTypes)P.MeasurementTypeID)
                            {
                                case MeasurementTypes.Units:
                                    amount = (int)amount;
                                    break;

                                case MeasurementTypes.Litres:
                                    if (P.IsBulkProduct) amount = amount * 1000000;
                                    else if (P.SalesQuantity > 0) amount = amount * P.SalesQuantity;
                                    break;

                                case MeasurementTypes.Kilograms:
                                    if (P.IsBulkProduct) amount = amount * 1000;
                                    else if (P.SalesQuantity > 0) amount = amount * P.SalesQuantity;
                                    break;
                            }

                            //Count Small product if any
                            if (!string.IsNullOrEmpty(getValue(myvalues.GetValue(i, 4))) && !string.IsNullOrEmpty(getValue(myvalues.GetValue(i, 6))))
                            {
                                // A small product named in column 4 with a count in column 6 adds
                                // count times its SalesQuantity to the main amount: 1875 plus 4
                                // small units with SalesQuantity 50 gives 2075. The small product
                                // must be flagged as small and be active; if none matches, the row
                                // is saved with the main amount only and no error is reported.
                                BrameviaProduct P1 = null;
                                try
                                {
                                    string smallProductName = getValue(myvalues.GetValue(i, 4));

                                    P1 = SdlCache.Products.FirstOrDefault(p => p.IsSmallProduct && p.IsActive && p.Name == smallProductName);

                                    if (P1 != null)
                                    {
                                        decimal smallUnitCount = Convert.ToDecimal(getValue(myvalues.GetValue(i, 6)));
                                        if (P1.SalesQuantity > 0) amount = amount + (smallUnitCount * P1.SalesQuantity);
                                    }
                                }
                                catch (Exception ex2)
                                {
                                    // Errors in the small-product step, such as a count that does
                                    // not parse, are reported only when the small product was
                                    // found. Either way the main amount is still saved below.
                                    if (P1 != null) pErrorMessage = pErrorMessage + "\n" + P1.Name + " (" + ex2.Message + ")";
                                }
                            }

                            // One recording per matched row, stamped with the current time and the
                            // given storage area. The amount passed is the converted figure, not
                            // the cell text.
                            SdlDB.DBServer.SaveStockTakeRecording(pStockTakeScheduleID, P.ProductID, SdlCache.ActiveUserID, DateTime.Now, amount, pStorageAreaID);
                        }
                        catch (Exception ex1)
                        {
                            // When a product had already been matched, a failure takes it off the
                            // schedule's stock list and adds its name and the exception message to
                            // the error text. A failure before a match leaves nothing in the error
                            // text.
                            if (P != null)
                            {
                                SdlDB.DBServer.RemoveProductFromStockList(pStockTakeScheduleID, P.ProductID);
                                pErrorMessage = pErrorMessage + "\n" + P.Name + " (" + ex1.Message + ")";
                            }
                        }
                    }

                    // After all rows the schedule is marked complete, and the activity is recorded
                    // only when completion succeeds. This runs even when some rows failed.
                    if (SdlDB.DBServer.CompleteStockTakeSchedule(pStockTakeScheduleID, SdlCache.ActiveUserID))
                    SdlDB.DBServer.AddActivity("User completed stock take #" + pStockTakeScheduleID, ActivityCategory.StockTake, -1, SdlCache.ActiveUserID);
                }
            }
            catch (Exception) { }

            // Any failure outside the per-row handling, including one while opening the file, ends
            // in the empty catch above, so the caller learns of problems only through
            // pErrorMessage.
            lWaitDiag.kill();

            mExcelApplication.DisplayAlerts = false;

            setActiveSheet(1);
            mExcelWorksheet.Activate();
            // Unlike the other imports, Excel is not made visible here before the field is
            // cleared.
            mExcelApplication = null;
        }

        /// <summary>
        /// Import Customers from Excel file.
        /// </summary>
        /// <param name="pFilePath"></param>
        public void ImportCompanies(string pFilePath)
        {
            // Same wait dialog, open and hand-over pattern as ImportContacts.
            SulWaitDiag lWaitDiag = new SulWaitDiag("Opening Document\n\nPlease wait...", "");

            try
            {
                Workbook lWorkbook = mExcelApplication.Workbooks.Open(pFilePath, 0, true, 5, "",
                    "", true, Microsoft.Office.Interop.Excel.XlPlatform.xlWindows, "\t",
                    false, false, 0, true, Type.Missing, Type.Missing);
                Sheets lSheets = lWorkbook.Worksheets;
                mExcelWorksheet = (Worksheet)lSheets[1];

                var lastCell = mExcelWorksheet.Cells.SpecialCells(Microsoft.Office.Interop.Excel.XlCellType.xlCellTypeLastCell, Type.Missing);
                int totalRows = lastCell.Row;

                // Fourteen columns are read: 1 is the account name, 2 telephone, 3 fax, 4 email, 5
                // to 9 postal address lines and 10 to 14 work address lines.
                Range lRange = mExcelWorksheet.get_Range(getCellName(1, 1), getCellName(totalRows, 14));
                System.Array myvalues = (System.Array)lRange.Cells.get_Value(Type.Missing);
                if (myvalues != null)
                {
                    // Reading starts at row 1, so no header is skipped. The label counts every
                    // row, including rows later skipped for having no name.
                    for (int i = 1; i <= myvalues.GetLength(0); i++)
                    {
                        lWaitDiag.changeLabel("Importing Account " + i + " of " + myvalues.GetLength(0) + "\n\nPlease wait...");

                        try
                        {
                            // The name in column 1 is the only required cell.
                            if (string.IsNullOrEmpty(getValue(myvalues.GetValue(i, 1)))) continue;//no name

                            SdlAccount A = SdlDB.DBServer.LoadAccount(-1);
                            // Every imported account is given account type 3, and the name always
                            // comes from column 1.
                            A.accountTypeID = 3;
                            A.name = getValue(myvalues.GetValue(i, 1));

                            if (!string.IsNullOrEmpty(getValue(myvalues.GetValue(i, 2)))) A.telNo = getValue(myvalues.GetValue(i, 2));
                            if (!string.IsNullOrEmpty(getValue(myvalues.GetValue(i, 3)))) A.faxNo = getValue(myvalues.GetValue(i, 3));
                            if (!string.IsNullOrEmpty(getValue(myvalues.GetValue(i, 4)))) A.emailAddress = getValue(myvalues.GetValue(i, 4));

                            if (!string.IsNullOrEmpty(getValue(myvalues.GetValue(i, 5)))) A.AddressPostalAddress = getValue(myvalues.GetValue(i, 5));
                            // Columns 6 to 9 are appended to the postal address with CRLF, each
                            // added after whatever the field holds at that point.
                            if (!string.IsNullOrEmpty(getValue(myvalues.GetValue(i, 6)))) A.AddressPostalAddress = A.AddressPostalAddress + "\r\n" + getValue(myvalues.GetValue(i, 6));
                            if (!string.IsNullOrEmpty(getValue(myvalues.GetValue(i, 7)))) A.AddressPostalAddress = A.AddressPostalAddress + "\r\n" + getValue(myvalues.GetValue(i, 7));
                            if (!string.IsNullOrEmpty(getValue(myvalues.GetValue(i, 8)))) A.AddressPostalAddress = A.AddressPostalAddress + "\r\n" + getValue(myvalues.GetValue(i, 8));
                            if (!string.IsNullOrEmpty(getValue(myvalues.GetValue(i, 9)))) A.AddressPostalAddress = A.AddressPostalAddress + "\r\n" + getValue(myvalues.GetValue(i, 9));

                            if (!string.IsNullOrEmpty(getValue(myvalues.GetValue(i, 10)))) A.AddressWorkAddress = getValue(myvalues.GetValue(i, 10));
                            // Columns 10 to 14 build the work address the same way, column 10
                            // setting the first line.
                            if (!string.IsNullOrEmpty(getValue(myvalues.GetValue(i, 11)))) A.AddressWorkAddress = A.AddressWorkAddress + "\r\n" + getValue(myvalues.GetValue(i, 11));
                            if (!string.IsNullOrEmpty(getValue(myvalues.GetValue(i, 12)))) A.AddressWorkAddress = A.AddressWorkAddress + "\r\n" + getValue(myvalues.GetValue(i, 12));
                            if (!string.IsNullOrEmpty(getValue(myvalues.GetValue(i, 13)))) A.AddressWorkAddress = A.AddressWorkAddress + "\r\n" + getValue(myvalues.GetValue(i, 13));
                            if (!string.IsNullOrEmpty(getValue(myvalues.GetValue(i, 14)))) A.AddressWorkAddress = A.AddressWorkAddress + "\r\n" + getValue(myvalues.GetValue(i, 14));

                            // Whatever the save returns, the full account list is then reloaded
                            // into the cache. That reload happens once per imported row.
                            SdlDB.DBServer.SaveAccount(ref A, SdlCache.ActiveUserID);
                            SdlCache.Accounts = SdlDB.DBServer.LoadAllAccounts();
                        }
                        catch (Exception ex)
                        {
                            // A failing row shows one warning and is logged; the loop continues
                            // with the next row.
                            System.Windows.Forms.MessageBox.Show("There was a problem importing the Account", "Semper", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                            SdlDB.WriteLog(ex, SdlDB.LogType.Error);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                lWaitDiag.kill();
                System.Windows.Forms.MessageBox.Show("There was a problem opening the document", "Semper", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                SdlDB.WriteLog(ex, SdlDB.LogType.Error);
            }

            lWaitDiag.kill();

            mExcelApplication.DisplayAlerts = false;

            setActiveSheet(1);
            mExcelWorksheet.Activate();
            // Excel is shown to the user and the field is cleared, as at the end of
            // ImportContacts.
            mExcelApplication.Visible = true;
            mExcelApplication = null;
        }

        /// <summary>
        /// Import Products from Excel file.
        /// </summary>
        /// <param name="pFilePath"></param>
        public void ImportProducts(string pFilePath)
        {
            SulWaitDiag lWaitDiag = new SulWaitDiag("Opening Document\n\nPlease wait...", "");
            // A fresh list for each call, so AddedProducts reflects only this import.
            AddedProducts = new List<BrameviaProduct>();

            try
            {
                Workbook lWorkbook = mExcelApplication.Workbooks.Open(pFilePath, 0, true, 5, "",
                    "", true, Microsoft.Office.Interop.Excel.XlPlatform.xlWindows, "\t",
                    false, false, 0, true, Type.Missing, Type.Missing);
                Sheets lSheets = lWorkbook.Worksheets;
                mExcelWorksheet = (Worksheet)lSheets[1];

                var lastCell = mExcelWorksheet.Cells.SpecialCells(Microsoft.Office.Interop.Excel.XlCellType.xlCellTypeLastCell, Type.Missing);
                int totalRows = lastCell.Row;

                // Twenty-two columns are read; the loop below looks at column 1 product type, 2
                // sub-category, 3 product name and 4 description.
                Range lRange = mExcelWorksheet.get_Range(getCellName(1, 1), getCellName(totalRows, 22));
                System.Array myvalues = (System.Array)lRange.Cells.get_Value(Type.Missing);
                if (myvalues != null)
                {
                    for (int i = 1; i <= myvalues.GetLength(0); i++)
                    {
                        lWaitDiag.changeLabel("Importing Product " + i + " of " + myvalues.GetLength(0) + "\n\nPlease wait...");

                        try
                        {
                            // Rows with no product type or no product name are skipped. Reading
                            // starts at row 1, so a header row is only skipped if one of these
                            // cells is empty.
                            if (string.IsNullOrEmpty(getValue(myvalues.GetValue(i, 1)))) continue;//no product type
                            if (string.IsNullOrEmpty(getValue(myvalues.GetValue(i, 3)))) continue;//no product name

                            // Fresh sub-category, product and product type records are loaded and
                            // filled from the row. The type and sub-category are then either
                            // matched to cached entries by name or saved as new.
                            SubCategory C=SdlDB.DBServer.LoadSubCategory();
                            BrameviaProduct P = SdlDB.DBServer.LoadProduct2();
                            BrameviaProductType T = SdlDB.DBServer.LoadProductType();

                            if (!string.IsNullOrEmpty(getValue(myvalues.GetValue(i, 1))))
                            {
                                T.Name = getValue(myvalues.GetValue(i, 1));
                                T.Description = T.Name;

                                bool isFound = false;
                                if (SdlCache.ProductTypes != null)
                                {
                                    foreach (BrameviaProductType C1 in SdlCache.ProductTypes)
                                    {
                                        // Names are compared trimmed and ignoring case, so a cell
                                        // reading " drinks" matches a cached type named "Drinks",
                                        // and the row reuses its ID instead of adding a second
                                        // type.
                                        if (String.Compare(C1.Name.Trim(), T.Name.Trim(), true) == 0)
                                        {
                                            isFound = true;
                                            T.ProductTypeID = C1.ProductTypeID;
                                            break;
                                        }
                                    }
                                }

                                if (!isFound)
                                {
                                    // An ID of -1 with the active venue marks a new type for
                                    // SaveProductType. If the save fails, the whole row is
                                    // skipped; on success the type cache is reloaded so later rows
                                    // can match the new type.
                                    T.ProductTypeID = -1;
                                    T.VenueID = SdlCache.ActiveVenueID;

                                    if (SdlDB.DBServer.SaveProductType(ref T) == true)
                                        SdlCache.ProductTypes = SdlDB.DBServer.LoadAllProductTypes1();
                                    else continue;
                                }

                                // The sub-category is optional. When column 2 is empty, C keeps
                                // the values from LoadSubCategory and its SubCategoryID is copied
                                // to the product as it stands.
                                if (!string.IsNullOrEmpty(getValue(myvalues.GetValue(i, 2))))
                                {
                                    C.Name = getValue(myvalues.GetValue(i, 2));
                                    C.Description = C.Name;

                                    isFound = false;
                                    if (SdlCache.SubCategories != null)
                                    {
                                        foreach (SubCategory C1 in SdlCache.SubCategories)
                                        {
                                            if (String.Compare(C1.Name.Trim(), C.Name.Trim(), true) == 0)
                                            {
                                                isFound = true;
                                                C.SubCategoryID = C1.SubCategoryID;
                                                break;
                                            }
                                        }
                                    }

                                    // A new sub-category is tied to the product type resolved
                                    // above. SaveSubCategory receives C by ref, and the
                                    // sub-category cache is reloaded so later rows can match it.
                                    if (!isFound)
                                    {
                                        C.SubCategoryID = -1;
                                        C.ProductTypeID = T.ProductTypeID;

                                        SdlDB.DBServer.SaveSubCategory(ref C);
                                        SdlCache.SubCategories = SdlDB.DBServer.LoadAllSubCategories();
                                    }
                                }

                                // The product takes both resolved IDs, so the type lookup or save
                                // above must come first.
                                P.SubCategoryID = C.SubCategoryID;
                                P.ProductTypeID = T.ProductTypeID;

                                if (!string.IsNullOrEmpty(getValue(myvalues.GetValue(i, 3))))
                                {
                                    P.Name = getValue(myvalues.GetValue(i, 3));
                                    // An empty description column falls back to the product name.
                                    if (string.IsNullOrEmpty(getValue(myvalues.GetValue(i, 4)))) P.Description = P.Name;
                                    else P.Description = getValue(myvalues.GetValue(i, 4));

                                    // A product whose trimmed name already exists, ignoring case,
                                    // is neither saved nor updated. Only new names are saved and
                                    // listed in AddedProducts.
                                    isFound = false;
                                    if (SdlCache.Products != null)
                                    {
                                        foreach (BrameviaProduct P1 in SdlCache.Products)
                                        {
                                            if (String.Compare(P1.Name.Trim(), P.Name.Trim(), true) == 0)
                                            {
                                                isFound = true;
                                                break;
                                            }
                                        }
                                    }

                                    if (!isFound)
                                    {
                                        // The product cache is reloaded after each save, so a name
                                        // repeated further down the same sheet is recognised as
                                        // existing and is not saved twice.
                                        SdlDB.DBServer.SaveProduct(ref P);
                                        SdlCache.Products = SdlDB.DBServer.LoadAllProducts();
                                        AddedProducts.Add(P);
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failing row shows one warning and is logged; the loop continues.
                            System.Windows.Forms.MessageBox.Show("There was a problem importing the products", "Semper", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                            SdlDB.WriteLog(ex, SdlDB.LogType.Error);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                lWaitDiag.kill();
                System.Windows.Forms.MessageBox.Show("There was a problem opening the document", "Semper", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                SdlDB.WriteLog(ex, SdlDB.LogType.Error);
            }

            lWaitDiag.kill();

            mExcelApplication.DisplayAlerts = false;

            setActiveSheet(1);
            mExcelWorksheet.Activate();
            mExcelApplication.Visible = true;
            mExcelApplication = null;
        }

        /// <summary>
        /// Imports revenue projections from an Excel file into Semper.
        /// </summary>
        /// <param name="pFilePath">The file path.</param>
        public void ImportRevenueProjections(string pFilePath)
        {
            // Every row is parsed into this list before anything is written, so a bad cell stops
            // the import before any insert.
            List<RevenueStruct> rev = new List<RevenueStruct>();
            // New revenue IDs start at the table's stored next value (SsSequences). At the end, revID
            // is one past the last ID used and is written back as the sequence's next value.
            int revID;
            RevenueStruct RS = new RevenueStruct
            {
                ConfirmedAmounts = new decimal[12],
                ProvisionalAmounts = new decimal[12]
            };

            try
            {
                revID = SdlDB.DBServer.GetnextValueSequence("SdlRevenue");
                Workbook lWorkbook = mExcelApplication.Workbooks.Open(pFilePath, 0, true, 5, "", "", true, Microsoft.Office.Interop.Excel.XlPlatform.xlWindows, "\t", false, false, 0, true, Type.Missing, Type.Missing);
                Sheets lSheets = lWorkbook.Worksheets;
                mExcelWorksheet = (Worksheet)lSheets[1];

                Range lastCell = mExcelWorksheet.Cells.SpecialCells(Microsoft.Office.Interop.Excel.XlCellType.xlCellTypeLastCell, Type.Missing);
                int totalRows = lastCell.Row;

                // Reading starts at row 2, so row 1 is a header and index 1 of myvalues is sheet
                // row 2. Column 1 holds the date, 2 to 13 the twelve confirmed amounts and 14 to
                // 25 the twelve provisional amounts.
                Range lRange = mExcelWorksheet.get_Range(getCellName(2, 1), getCellName(totalRows, 25));
                Array myvalues = (Array)lRange.Cells.get_Value(Type.Missing);
                if (myvalues != null)
                {
                    // Each pass builds a new struct with new arrays. The struct is copied into the
                    // list, but arrays are reference types, so sharing one pair of arrays would
                    // make every list entry show the last row's amounts.
                    for (int i = 1; i <= myvalues.GetLength(0); i++)
                    {
                        //New revenue projection record
                        RS = new RevenueStruct
                        {
                            ConfirmedAmounts = new decimal[12],
                            ProvisionalAmounts = new decimal[12]
                        };
                        // IDs run consecutively from the sequence value: starting at 100 with
                        // three rows, the rows get 100, 101 and 102 and revID ends at 103.
                        RS.RevenueID = revID++;

                        //Date
                        string[] rd = getValue(myvalues.GetValue(i, 1)).Split('/');
                        // The date text is split on slashes as day/month/year, so rd[2] is the
                        // year, rd[1] the month and rd[0] the day. A cell without two slashes, or
                        // with numbers that do not form a valid date, throws and aborts the whole
                        // import.
                        RS.RevenueDate = new System.DateTime(Convert.ToInt32(rd[2]), Convert.ToInt32(rd[1]), Convert.ToInt32(rd[0]));

                        //Confirmed Amounts
                        for (int j = 0; j < 12; j++)
                        {
                            // Columns 2 to 13 fill index 0 to 11: j = 0 reads column 2 and j = 11
                            // reads column 13. An empty cell becomes "", which Convert.ToDecimal
                            // rejects, so every amount cell needs a value.
                            RS.ConfirmedAmounts[j] = Convert.ToDecimal(getValue(myvalues.GetValue(i, (j + 2))));
                        }

                        //Provisional Amounts
                        for (int j = 0; j < 12; j++)
                        {
                            // Columns 14 to 25 fill the provisional amounts the same way, j = 0
                            // reading column 14.
                            RS.ProvisionalAmounts[j] = Convert.ToDecimal(getValue(myvalues.GetValue(i, (j + 14))));
                        }

                        //Add to list
                        rev.Add(RS);
                    }

                    // Excel is closed once every row is parsed, before the database work, so the
                    // inserts no longer depend on the workbook.
                    mExcelApplication.DisplayAlerts = false;
                    mExcelApplication.Quit();
                    mExcelApplication = null;

                    //Save to Database
                    string query = "INSERT INTO SdlRevenue (RevenueID, RevenueDate, ConfirmedAmount1, ConfirmedAmount2, ConfirmedAmount3, ConfirmedAmount4, ConfirmedAmount5, ConfirmedAmount6, ConfirmedAmount7, ConfirmedAmount8, ConfirmedAmount9, ConfirmedAmount10, ConfirmedAmount11, ConfirmedAmount12, ProvisionalAmount1, ProvisionalAmount2, ProvisionalAmount3, ProvisionalAmount4, ProvisionalAmount5, ProvisionalAmount6, ProvisionalAmount7, ProvisionalAmount8, ProvisionalAmount9, ProvisionalAmount10, ProvisionalAmount11, ProvisionalAmount12) VALUES (@RevenueID, @Date, @ConfirmedAmount1, @ConfirmedAmount2, @ConfirmedAmount3, @ConfirmedAmount4, @ConfirmedAmount5, @ConfirmedAmount6, @ConfirmedAmount7, @ConfirmedAmount8, @ConfirmedAmount9, @ConfirmedAmount10, @ConfirmedAmount11, @ConfirmedAmount12, @ProvisionalAmount1, @ProvisionalAmount2, @ProvisionalAmount3, @ProvisionalAmount4, @ProvisionalAmount5, @ProvisionalAmount6, @ProvisionalAmount7, @ProvisionalAmount8, @ProvisionalAmount9, @ProvisionalAmount10, @ProvisionalAmount11, @ProvisionalAmount12)";
                    // retVal receives the result of each SetDataSet2 call in turn.
                    List<DBParam> lParams = new List<DBParam>();
                    int retVal = -1;

                    // One insert per parsed row, each with its own new parameter list. If an
                    // insert throws part-way, the rows inserted before it stay and the sequence
                    // update below is not reached.
                    foreach (RevenueStruct lRev in rev)
                    {
                        lParams = new List<DBParam>();
                        DBParam p = new DBParam();

                        // Parameter names match the placeholders in query; SqlDbType.Money carries
                        // the decimal amounts.
                        p.Name = "@RevenueID";
                        p.DBType = SqlDbType.Int;
                        p.Value = lRev.RevenueID;
                        lParams.Add(p);

                        p = new DBParam();
                        p.Name = "@Date";
                        p.DBType = SqlDbType.DateTime;
                        p.Value = lRev.RevenueDate;
                        lParams.Add(p);

                        //Confirmed Amounts
                        p = new DBParam();
                        // ConfirmedAmount1 to 12 take array index 0 to 11, so each parameter
                        // number is the index plus one.
                        p.Name = "@ConfirmedAmount1";
                        p.DBType = SqlDbType.Money;
                        p.Value = lRev.ConfirmedAmounts[0];
                        lParams.Add(p);
                        p = new DBParam();
                        p.Name = "@ConfirmedAmount2";
                        p.DBType = SqlDbType.Money;
                        p.Value = lRev.ConfirmedAmounts[1];
                        lParams.Add(p);
                        p = new DBParam();
                        p.Name = "@ConfirmedAmount3";
                        p.DBType = SqlDbType.Money;
                        p.Value = lRev.ConfirmedAmounts[2];
                        lParams.Add(p);
                        p = new DBParam();
                        p.Name = "@ConfirmedAmount4";
                        p.DBType = SqlDbType.Money;
                        p.Value = lRev.ConfirmedAmounts[3];
                        lParams.Add(p);
                        p = new DBParam();
                        p.Name = "@ConfirmedAmount5";
                        p.DBType = SqlDbType.Money;
                        p.Value = lRev.ConfirmedAmounts[4];
                        lParams.Add(p);
                        p = new DBParam();
                        p.Name = "@ConfirmedAmount6";
                        p.DBType = SqlDbType.Money;
                        p.Value = lRev.ConfirmedAmounts[5];
                        lParams.Add(p);
                        p = new DBParam();
                        p.Name = "@ConfirmedAmount7";
                        p.DBType = SqlDbType.Money;
                        p.Value = lRev.ConfirmedAmounts[6];
                        lParams.Add(p);
                        p = new DBParam();
                        p.Name = "@ConfirmedAmount8";
                        p.DBType = SqlDbType.Money;
                        p.Value = lRev.ConfirmedAmounts[7];
                        lParams.Add(p);
                        p = new DBParam();
                        p.Name = "@ConfirmedAmount9";
                        p.DBType = SqlDbType.Money;
                        p.Value = lRev.ConfirmedAmounts[8];
                        lParams.Add(p);
                        p = new DBParam();
                        p.Name = "@ConfirmedAmount10";
                        p.DBType = SqlDbType.Money;
                        p.Value = lRev.ConfirmedAmounts[9];
                        lParams.Add(p);
                        p = new DBParam();
                        p.Name = "@ConfirmedAmount11";
                        p.DBType = SqlDbType.Money;
                        p.Value = lRev.ConfirmedAmounts[10];
                        lParams.Add(p);
                        p = new DBParam();
                        p.Name = "@ConfirmedAmount12";
                        p.DBType = SqlDbType.Money;
                        p.Value = lRev.ConfirmedAmounts[11];
                        lParams.Add(p);

                        //Provisional Amounts
                        p = new DBParam();
                        p = new DBParam();
                        // ProvisionalAmount1 to 12 follow the same rule, index 0 to 11.
                        p.Name = "@ProvisionalAmount1";
                        p.DBType = SqlDbType.Money;
                        p.Value = lRev.ProvisionalAmounts[0];
                        lParams.Add(p);
                        p = new DBParam();
                        p.Name = "@ProvisionalAmount2";
                        p.DBType = SqlDbType.Money;
                        p.Value = lRev.ProvisionalAmounts[1];
                        lParams.Add(p);
                        p = new DBParam();
                        p.Name = "@ProvisionalAmount3";
                        p.DBType = SqlDbType.Money;
                        p.Value = lRev.ProvisionalAmounts[2];
                        lParams.Add(p);
                        p = new DBParam();
                        p.Name = "@ProvisionalAmount4";
                        p.DBType = SqlDbType.Money;
                        p.Value = lRev.ProvisionalAmounts[3];
                        lParams.Add(p);
                        p = new DBParam();
                        p.Name = "@ProvisionalAmount5";
                        p.DBType = SqlDbType.Money;
                        p.Value = lRev.ProvisionalAmounts[4];
                        lParams.Add(p);
                        p = new DBParam();
                        p.Name = "@ProvisionalAmount6";
                        p.DBType = SqlDbType.Money;
                        p.Value = lRev.ProvisionalAmounts[5];
                        lParams.Add(p);
                        p = new DBParam();
                        p.Name = "@ProvisionalAmount7";
                        p.DBType = SqlDbType.Money;
                        p.Value = lRev.ProvisionalAmounts[6];
                        lParams.Add(p);
                        p = new DBParam();
                        p.Name = "@ProvisionalAmount8";
                        p.DBType = SqlDbType.Money;
                        p.Value = lRev.ProvisionalAmounts[7];
                        lParams.Add(p);
                        p = new DBParam();
                        p.Name = "@ProvisionalAmount9";
                        p.DBType = SqlDbType.Money;
                        p.Value = lRev.ProvisionalAmounts[8];
                        lParams.Add(p);
                        p = new DBParam();
                        p.Name = "@ProvisionalAmount10";
                        p.DBType = SqlDbType.Money;
                        p.Value = lRev.ProvisionalAmounts[9];
                        lParams.Add(p);
                        p = new DBParam();
                        p.Name = "@ProvisionalAmount11";
                        p.DBType = SqlDbType.Money;
                        p.Value = lRev.ProvisionalAmounts[10];
                        lParams.Add(p);
                        p = new DBParam();
                        p.Name = "@ProvisionalAmount12";
                        p.DBType = SqlDbType.Money;
                        p.Value = lRev.ProvisionalAmounts[11];
                        lParams.Add(p);

                        // Runs the insert for this row with the parameters just built.
                        retVal = SdlDB.DBServer.SetDataSet2(query, lParams);
                    }

                    //Update Revenue Projections count
                    lParams = new List<DBParam>();
                    // The sequence's next value is set to revID, one past the last ID used, after
                    // all rows are inserted.
                    DBParam p1 = new DBParam();
                    p1.Name = "@RevID";
                    p1.DBType = SqlDbType.Int;
                    p1.Value = revID;
                    lParams.Add(p1);
                    retVal = SdlDB.DBServer.SetDataSet2("UPDATE SsSequences SET NextValue=@RevID WHERE TableName='SdlRevenue'", lParams);

                    // Success is reported to the user here; the empty-sheet branch below shows its
                    // own message and inserts nothing.
                    System.Windows.Forms.MessageBox.Show("Revenue projections successfully imported into Semper !", "Semper", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                }
                else
                    System.Windows.Forms.MessageBox.Show("No revenue projections were found !", "Semper", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
            }
            catch (Exception ex)
            {
                // Excel may already have been closed after parsing; the null check stops a second
                // Quit.
                if (mExcelApplication != null)
                {
                    mExcelApplication.DisplayAlerts = false;
                    mExcelApplication.Quit();
                    mExcelApplication = null;
                }
                // The original exception is kept as the inner exception, so unlike the other
                // imports this one passes failures on to the caller.
                throw new Exception("Could not import the Revenue projections...", ex);
            }
        }

        /// <summary>
        /// Gets the excel version.
        /// </summary>
        /// <returns></returns>
        private int getVersion()
        {
            // Falls back to 7, the v95 value, if the version text cannot be read or parsed, which
            // switches off every version-gated feature.
            int version = (int)ExcelVersion.v95;
            try
            {
                //mExcelApplication.Version is '14.0' for Excel 2010
                string versionText = mExcelApplication.Version;
                // Keeps only the whole-number part, so "14.0" becomes "14"; text with no dot is
                // parsed as it is.
                if (versionText.Contains("."))
                    versionText = versionText.Substring(0, versionText.IndexOf("."));
                version = int.Parse(versionText);
            }
            catch
            {
                version = (int)ExcelVersion.v95;
            }
            
            return version;
        }

        /// <summary>
        /// Used to sort of a range of cells.
        /// </summary>
        /// <param name="pRow1"></param>
        /// <param name="pCol1"></param>
        /// <param name="pRow2"></param>
        /// <param name="pCol2"></param>
        /// <param name="pSortCol"></param>
        /// <param name="pAscending"></param>
        public void Sort(int pRow1, int pCol1, int pRow2, int pCol2, int pSortCol, bool pAscending)
        {
            // All four corners must be positive; otherwise nothing happens.
            if (pRow1 > 0 && pCol1 > 0 && pRow2 > 0 && pCol2 > 0)
            {
                // Below version 10 the sort is skipped silently.
                if (getVersion() < (int)ExcelVersion.v2002)
                {
                    return;
                }

                // Cells[row, col] gives the two corner cells and get_Range spans the block between
                // them.
                Range lRange = mExcelWorksheet.get_Range(mExcelWorksheet.Cells[pRow1, pCol1],
                    mExcelWorksheet.Cells[pRow2, pCol2]);
                // pSortCol counts within the range, not the sheet: with a range starting at column
                // 3, pSortCol 2 sorts on sheet column 4. Only the first key is given, the same
                // order is passed to all three order slots, and xlNo tells Excel there is no
                // header, so the first row is sorted with the rest.
                lRange.Sort(lRange.Columns[pSortCol, Type.Missing],
                    pAscending==true?XlSortOrder.xlAscending:XlSortOrder.xlDescending,
                    Type.Missing, Type.Missing,
                    pAscending == true ? XlSortOrder.xlAscending : XlSortOrder.xlDescending,
                    Type.Missing,
                    pAscending == true ? XlSortOrder.xlAscending : XlSortOrder.xlDescending,
                    XlYesNoGuess.xlNo, Type.Missing, Type.Missing,
                    XlSortOrientation.xlSortColumns, XlSortMethod.xlStroke,
                    XlSortDataOption.xlSortNormal,
                    XlSortDataOption.xlSortNormal, XlSortDataOption.xlSortNormal);
            }
        }

        /// <summary>
        /// Used to fit the sheet on a single page.
        /// </summary>
        public void FitToPage()
        {
            try
            {
                // Margins are set in points here, unlike SetMargins, which takes centimetres: 2
                // points top and bottom and 0.64 left and right.
                mExcelWorksheet.PageSetup.TopMargin = 2;
                mExcelWorksheet.PageSetup.BottomMargin = 2;
                mExcelWorksheet.PageSetup.LeftMargin = 0.64;
                mExcelWorksheet.PageSetup.RightMargin = 0.64;
                
                // Zoom must be false for FitToPagesWide and FitToPagesTall to take effect;
                // together they fit the printout onto one page.
                mExcelWorksheet.PageSetup.Zoom = false;
                mExcelWorksheet.PageSetup.FitToPagesWide = 1;
                mExcelWorksheet.PageSetup.FitToPagesTall = 1;
            }
            catch (Exception ex1)
            {
                // A failure is logged and the report continues without these page settings.
                SdlDB.WriteLog(ex1, SdlDB.LogType.Error);
            }
        }

        public void SetMargins(double left, double right, double top, double bottom)
        {
            try
            {
                // Each margin is given in centimetres and converted to points by Excel; negative
                // values are clamped to 0. For example 1.5 cm becomes about 42.5 points.
                mExcelWorksheet.PageSetup.TopMargin = mExcelApplication.CentimetersToPoints(top < 0 ? 0 : top);
                mExcelWorksheet.PageSetup.BottomMargin = mExcelApplication.CentimetersToPoints(bottom < 0 ? 0 : bottom);
                mExcelWorksheet.PageSetup.LeftMargin = mExcelApplication.CentimetersToPoints(left < 0 ? 0 : left);
                mExcelWorksheet.PageSetup.RightMargin = mExcelApplication.CentimetersToPoints(right < 0 ? 0 : right);

                // The paper is set to A4 and the sheet is fitted to one page wide and one tall;
                // Zoom is not changed here.
                mExcelWorksheet.PageSetup.PaperSize = XlPaperSize.xlPaperA4;

                mExcelWorksheet.PageSetup.FitToPagesWide = 1;
                mExcelWorksheet.PageSetup.FitToPagesTall = 1;
            }
            catch (Exception ex1)
            {
                SdlDB.WriteLog(ex1, SdlDB.LogType.Error);
            }
        }

        private string getValue(object pObject)
        {
            // Used for every cell read from an import array. Null, which get_Value gives for empty
            // cells, becomes "" so the IsNullOrEmpty checks work the same way for every cell; any
            // other value uses its ToString text.
            return pObject == null ? "" : pObject.ToString();
        }

        private DateTime getDateValue(object pObject)
        {
            // A null cell gives DateTime.MinValue. Otherwise the text must hold a two-digit day at
            // position 0, a two-digit month at position 3 and a four-digit year at position 6; a
            // single-digit day or month shifts the positions and the conversion throws.
            if (pObject == null)
                return DateTime.MinValue;
            else
            {
                string val = pObject.ToString();
                int day = Convert.ToInt32(val.Substring(0, 2));
                int month = Convert.ToInt32(val.Substring(3, 2));
                int year = Convert.ToInt32(val.Substring(6, 4));

                return new DateTime(year, month, day);
            }
        }

        #region Charts

        /// <summary>
        /// Creates graph of specified type with specified title using data from specified range.
        /// </summary>
        /// <param name="pLeft"></param>
        /// <param name="pTop"></param>
        /// <param name="pWidth"></param>
        /// <param name="pHeight"></param>
        /// <param name="pStartRow"></param>
        /// <param name="pEndRow"></param>
        /// <param name="pFirstCol"></param>
        /// <param name="pSecondCol"></param>
        /// <param name="pGraphTitle"></param>
        /// <param name="pChartType"></param>
        public void CreateChart(int pLeft, int pTop, int pWidth, int pHeight, string pStartRow,
            string pEndRow, string pFirstCol, string pSecondCol, string pGraphTitle, ChartTypes pChartType)
        {
            // Forwards with an empty third column, which selects the two single-column branch.
            CreateChart(pLeft, pTop, pWidth, pHeight, pStartRow, pEndRow, pFirstCol, pSecondCol, "", pGraphTitle,
                pChartType);
        }

        /// <summary>
        /// Creates graph of specified type with specified title using data from specified range.
        /// </summary>
        /// <param name="pLeft"></param>
        /// <param name="pTop"></param>
        /// <param name="pWidth"></param>
        /// <param name="pHeight"></param>
        /// <param name="pStartRow"></param>
        /// <param name="pEndRow"></param>
        /// <param name="pFirstCol"></param>
        /// <param name="pSecondCol"></param>
        /// <param name="pThirdCol"></param>
        /// <param name="pGraphTitle"></param>
        /// <param name="pChartType"></param>
        public void CreateChart(int pLeft, int pTop, int pWidth, int pHeight, string pStartRow,
            string pEndRow, string pFirstCol, string pSecondCol, string pThirdCol, string pGraphTitle,
            ChartTypes pChartType)
        {
            Range rFirstRange = null, rSecondRange = null, rChartRange = null;
            // Rows and column letters arrive as strings and are simply joined: pFirstCol "A",
            // pSecondCol "B" and rows "5" and "10" give A5:A10 and B5:B10. With pThirdCol "D" the
            // second range widens to B5:D10, so several value columns share the first column.
            if (pThirdCol != "")
            {
                // Application.get_Range resolves these addresses on the active sheet, while the
                // chart is added to mExcelWorksheet, so both must be the same sheet for the chart
                // to show this sheet's data.
                rFirstRange = mExcelApplication.get_Range(pFirstCol + pStartRow, pFirstCol + pEndRow);
                rSecondRange = mExcelApplication.get_Range(pSecondCol + pStartRow, pThirdCol + pEndRow);
            }
            else
            {
                rFirstRange = mExcelApplication.get_Range(pFirstCol + pStartRow, pFirstCol + pEndRow);
                rSecondRange = mExcelApplication.get_Range(pSecondCol + pStartRow, pSecondCol + pEndRow);
            }
            // The two ranges are joined into one source range. The interop signature takes thirty
            // arguments, so the unused ones are Type.Missing.
            rChartRange = mExcelApplication.Union(rFirstRange, rSecondRange,
                Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                Type.Missing, Type.Missing, Type.Missing, Type.Missing);

            CreateChart(pLeft, pTop, pWidth, pHeight, rChartRange, pGraphTitle, pChartType);
        }

        /// <summary>
        /// Creates graph of specified type with specified title using data from specified range.
        /// </summary>
        /// <param name="pLeft"></param>
        /// <param name="pTop"></param>
        /// <param name="pWidth"></param>
        /// <param name="pHeight"></param>
        /// <param name="pChartRange"></param>
        /// <param name="pGraphTitle"></param>
        /// <param name="pChartType"></param>
        private void CreateChart(int pLeft, int pTop, int pWidth, int pHeight,
            Range pChartRange, string pGraphTitle, ChartTypes pChartType)
        {
            // Position and size are in points from the sheet's top-left corner.
            ChartObjects rChartObjects = (ChartObjects)mExcelWorksheet.ChartObjects(Type.Missing);
            ChartObject rChartObject = rChartObjects.Add(pLeft, pTop, pWidth, pHeight);
            Microsoft.Office.Interop.Excel.Chart rChart = rChartObject.Chart;

            rChart.SetSourceData(pChartRange, Type.Missing);
            // Only two chart types are handled; any other value keeps the type Excel gave the new
            // chart. Both handled types hide the legend, and the 3D pie also shows data labels.
            switch (pChartType)
            {
                case ChartTypes.xlLineStacked100:
                    rChart.ChartType = XlChartType.xlLineStacked100;
                    rChart.HasLegend = false;
                    break;
                case ChartTypes.xl3DPie:
                    rChart.ChartType = XlChartType.xl3DPie;
                    rChart.HasLegend = false;
                    rChart.ApplyDataLabels(XlDataLabelsType.xlDataLabelsShowLabel,
                        Type.Missing, true, true, false, true,
                        false, true, true, Type.Missing);
                    break;
            }

            SeriesCollection lSeriesColl = (SeriesCollection)rChart.SeriesCollection(Type.Missing);
            Series lSeries = lSeriesColl.Item(lSeriesColl.Count);

            // A title is turned on and set for every chart, whatever its type.
            rChart.HasTitle = true;
            rChart.ChartTitle.Text = pGraphTitle;
        }

        #endregion

        private string doReplace(string pStr)
        {
            // Makes a string fit for a sheet name: colon, question mark and asterisk are dropped,
            // backslash and slash become dashes, and square brackets become parentheses. For
            // example "Stock [A]/B: total?" becomes "Stock (A)-B total".
            string lName = pStr;

            lName = lName.Replace(":", "");
            lName = lName.Replace("\\", "-");
            lName = lName.Replace("/", "-");
            lName = lName.Replace("?", "");
            lName = lName.Replace("*", "");
            lName = lName.Replace("[", "(");
            lName = lName.Replace("]", ")");

            lName = lName.Trim();
            // Excel sheet names are limited to 31 characters; the final Trim removes a space left
            // at the end by the cut.
            if (lName.Length > 31)
            {
                lName = lName.Substring(0, 31);
            }

            return lName.Trim();
        }

        /// <summary>
        /// Used to show Excel application.  Deprecated as functions to manipulate
        /// Excel application exits from memory completely to be handled by the calling application.
        /// </summary>
        public void showExcel()
        {
            SulHTMLClass lHTML;
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    // Alerts are turned off before protection and hand-over.
                    mExcelApplication.DisplayAlerts = false;

                    // Whether to protect is read from the active venue's setting at this point.
                    if (SdlDB.DBServer.GetActiveVenue().ProtectReports)
                    {
                        // Each sheet of the first workbook is visited. Protection uses the
                        // password from getSuperPassword and is applied only from version 10,
                        // while EnableOutlining is set regardless so grouped rows can still be
                        // expanded and collapsed on a protected sheet.
                        for (int sheet = 1; sheet <= mExcelApplication.Workbooks[1].Worksheets.Count; sheet++)
                        {
                            mExcelWorksheet = (Worksheet)mExcelApplication.Workbooks[1].Worksheets[sheet];

                            if (getVersion() >= (int)ExcelVersion.v2002)
                            {
                                mExcelWorksheet.Protect(SdlDB.getSuperPassword(), true, true, true, true,
                                    true, true, true, true, true, true, true, true, true, true, true);
                            }

                            mExcelWorksheet.EnableOutlining = true;
                        }
                    }

                    // The loop leaves mExcelWorksheet on the last sheet, so it is reset to sheet 1
                    // and activated, making the first sheet the one the user sees.
                    setActiveSheet(1);
                    mExcelWorksheet.Activate();

                    // From here the workbook belongs to the user: the field is cleared, so no
                    // later call on this instance reaches Excel, and Excel stays open with the
                    // report.
                    mExcelApplication.Visible = true;
                    mExcelApplication = null;
                    break;


                // The HTML report uses mReportName, the name given to the constructor.
                case ReportFormatTypes.HTML:
                    lHTML = new SulHTMLClass(mReportName, mTableData);
                    lHTML.showHTMLReport();
                    break;


                case ReportFormatTypes.CSV:
                    // Rows reach the file only here, so a CSV report is empty on disk until
                    // showExcel runs. A null grid, as after an early return in the constructor,
                    // writes nothing.
                    if (mCSVReportData != null)
                    {
                        string line;
                        foreach (List<string> strList in mCSVReportData)
                        {
                            // setCellValue pads with empty lists, not nulls, so each row it
                            // created gives one line and an empty row gives an empty line.
                            if (strList != null)
                            {
                                line = "";
                                foreach (string str in strList)
                                {
                                    // Each field is prefixed with a comma and the leading comma is
                                    // stripped afterwards. For example, ["a", "b"] gives ",a,b",
                                    // then "a,b". A value containing a comma, quote or line break
                                    // is wrapped in double quotes, with inner quotes doubled.
                                    line = line + "," + ((str.Contains(",") || str.Contains("\"") || str.Contains("\n") || str.Contains("\r")) ? "\"" + str.Replace("\"", "\"\"") + "\"" : str);
                                }
                                // Strips the leading comma; a row with no cells has nothing to
                                // strip.
                                if (line.Length > 0)
                                    line = line.Substring(1);
                                mStreamWriter.WriteLine(line);
                            }
                        }
                        // The writer is closed before the stream; closing the writer flushes its
                        // buffer, so the file is complete before it is opened.
                        mStreamWriter.Close();
                        mFileStream.Close();

                        // Opens the finished file with whatever program the system associates with
                        // .csv.
                        Process.Start(mFileName);
                    }
                    break;
            }
        }

        /// <summary>
        /// Used to set the cell value at Row RowValue, column ColValue to CellValue.
        /// Cell value can be of any type but will be converted to string for displaying
        /// in Excel.
        /// </summary>
        /// <param name="pRow"></param>
        /// <param name="pCol"></param>
        /// <param name="pCellValue"></param>
        public void setCellValue(int pRow, int pCol, object pCellValue)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    // In the Excel path a null value is ignored, and any other value is written as
                    // its ToString text.
                    if (pCellValue != null)
                        if (pRow > 0 && pCol > 0)
                        {
                            mExcelWorksheet.Cells[pRow, pCol] = pCellValue.ToString();
                            // The bounds only grow, so LastCol and LastRow give the furthest cell
                            // written this way.
                            if (pCol > mLastCol) mLastCol = pCol;
                            if (pRow > mLastRow) mLastRow = pRow;
                        }
                    break;


                case ReportFormatTypes.HTML:
                    // Each call appends a new entry, even for a cell written before, so the HTML
                    // table data can hold several entries for one cell.
                    addDataToStruct(pRow, pCol, pCellValue);
                    break;


                case ReportFormatTypes.CSV:
                    // For example, on an empty grid setCellValue(3, 2, "x") adds three empty rows,
                    // pads row 3 to two cells and sets it to "" and "x"; rows 1 and 2 stay empty.
                    if (pRow > mCSVReportData.Count)
                    {
                        for (int i = mCSVReportData.Count; i < pRow; i++)
                            mCSVReportData.Add(new List<string>());
                    }
                    if (pCol > mCSVReportData[pRow - 1].Count)
                    {
                        for (int i = mCSVReportData[pRow - 1].Count; i < pCol; i++)
                            mCSVReportData[pRow - 1].Add("");
                    }
                    // The row list and the cell list are padded first, so this 1-based index
                    // always lands inside the list. pRow and pCol must be at least 1; a null
                    // pCellValue is written as "".
                    mCSVReportData[pRow - 1][pCol - 1] = getValue(pCellValue);
                    break;
            }
        }

        public string getCellValue(int pRow, int pCol)
        {
            string ret = "";
            if (pRow > 0 && pCol > 0)
            {
                // Value2 returns the raw stored value, so a date cell comes back as its serial
                // number and a currency cell as a plain number. An empty cell, or a row or column
                // below 1, gives "". There is no format check, so this needs an Excel worksheet.
                object value = ((Range)mExcelWorksheet.Cells[pRow, pCol]).Value2;
                ret = value == null ? "" : value.ToString();
            }

            return ret;
        }

        /// <summary>
        /// Used to set a formula for the cell at Row RowValue, column ColValue
        /// This function currently only supports unary operations.
        /// </summary>
        /// <param name="pRow"></param>
        /// <param name="pCol"></param>
        /// <param name="pRow1"></param>
        /// <param name="pCol1"></param>
        /// <param name="pFormula"></param>
        /// <param name="pRow2"></param>
        /// <param name="pCol2"></param>
        public void setCellFormula(int pRow, int pCol, int pRow1, int pCol1, string pFormula, int pRow2, int pCol2)
        {
            if (mReportFormatType == ReportFormatTypes.MSExcel)
            {
                if (pRow > 0 && pCol > 0)
                {
                    if (pRow1 > 0 && pCol1 > 0)
                    {
                        if (pRow2 > 0 && pCol2 > 0)
                        {
                            // For example setCellFormula(5, 3, 2, 1, "+", 2, 2) puts =(A2+B2) into
                            // C5. pFormula is inserted between the two addresses as given, and any
                            // coordinate below 1 leaves the cell unchanged.
                            mExcelWorksheet.Cells[pRow, pCol] = "=(" + getCellName(pRow1, pCol1) + pFormula + getCellName(pRow2, pCol2) + ")";
                        }
                    }
                }
            }
        }

        public void setCellSumFormula(int pRow, int pCol, int pRow1, int pCol1, int pRow2, int pCol2)
        {
            if (mReportFormatType == ReportFormatTypes.MSExcel)
            {
                if (pRow > 0 && pCol > 0)
                {
                    if (pRow1 > 0 && pCol1 > 0)
                    {
                        if (pRow2 > 0 && pCol2 > 0)
                        {
                            // For example setCellSumFormula(10, 4, 2, 4, 9, 4) writes =SUM(D2:D9)
                            // into D10.
                            mExcelWorksheet.Cells[pRow, pCol] = "=SUM(" + getCellName(pRow1, pCol1) + ":" + getCellName(pRow2, pCol2) + ")";
                        }
                    }
                }
            }
        }

        public void setCellFormula1(int pRow, int pCol, string pFormula)
        {
            if (mReportFormatType == ReportFormatTypes.MSExcel)
            {
                if (pRow > 0 && pCol > 0)
                {
                    // The text is written as given, so it needs its own leading equals sign for
                    // Excel to evaluate it; other formats ignore the call.
                    mExcelWorksheet.Cells[pRow, pCol] = pFormula;
                }
            }
        }

        public string getDivideString(string numerator, string denominator)
        {
            double denominatorDec = 0;
            double numeratorDec = 0;

            try
            {
                // For version 9 and below a formula is returned: with numerator "B5" and
                // denominator "C5" the text is =IF(C5=0,"0",B5/C5).
                if (getVersion() <= (int)ExcelVersion.v2000)
                    return "=IF(" + denominator + "=0,\"0\"," + numerator + "/" + denominator + ")";

                // From version 10 the current values of both cells are read and the ratio is
                // returned as fixed text, not a formula, so later changes to either cell do not
                // update it. numerator and denominator are cell addresses such as B5, not numbers.
                Microsoft.Office.Interop.Excel.Range range = mExcelWorksheet.get_Range(denominator, denominator);
                denominatorDec = Convert.ToDouble(range.Cells.get_Value(Type.Missing));
                range = mExcelWorksheet.get_Range(numerator, numerator);
                numeratorDec = Convert.ToDouble(range.Cells.get_Value(Type.Missing));

                // A zero denominator gives "0", as the older-version formula does. For example,
                // 7 over 0 gives "0".
                if (denominatorDec == 0)
                    return "0";

                // A zero numerator also gives "0", whatever the denominator.
                if (numeratorDec == 0)
                    return "0";

                // Four decimals, formatted with the current culture: 3 over 8 gives "0.3750".
                return (numeratorDec / denominatorDec).ToString("0.0000");
            }
            catch (Exception ex)
            {
                // The inputs and partial values are logged before "0" is returned, so a failure
                // here never reaches the caller.
                SdlDB.WriteLog("numerator - " + numerator, SdlDB.LogType.Error);
                SdlDB.WriteLog("denominator - " + denominator, SdlDB.LogType.Error);
                SdlDB.WriteLog("numeratorDec - " + numeratorDec, SdlDB.LogType.Error);
                SdlDB.WriteLog("denominatorDec - " + denominatorDec, SdlDB.LogType.Error);
                SdlDB.WriteLog((numeratorDec / denominatorDec).ToString(), SdlDB.LogType.Error);
                SdlDB.WriteLog(ex, SdlDB.LogType.Error);
                return "0";
            }
        }

        public string getCellName(int pRow, int pCol)
        {
            string pName = "", pName1 = "";
            // A row or column below 1 skips the letters, so getCellName(0, 5) returns just "0".
            if (pRow > 0 && pCol > 0)
            {
                if (pCol <= 26)//A - Z
                {
                    // Columns 1 to 26 map to A to Z, since 64 + 1 is 'A'; column 3 with row 7
                    // gives C7.
                    pName = ((char)(64 + pCol)).ToString();
                }
                else//AA -
                {
                    // Columns from 27 get two letters. When the column is a multiple of 26 the
                    // second letter is Z and the first comes from (col - 1) / 26: column 52 gives
                    // 51 / 26 = 1, so A, and the name AZ.
                    if (pCol - (pCol / 26) * 26 <= 0)//Z -
                    {
                        pName = ((char)(64 + ((pCol - 1) / 26))).ToString();
                        pName1 = "Z";
                    }
                    else
                    {
                        // Otherwise the first letter is col / 26 and the second the remainder:
                        // column 27 gives 1 and 1, so AA; column 53 gives 2 and 1, so BA.
                        pName = ((char)(64 + (pCol / 26))).ToString();
                        pName1 = ((char)(64 + (pCol - (pCol / 26) * 26))).ToString();
                    }
                }
            }

            return (pName + pName1 + pRow);
        }

        public string getCurrencyFormat()
        {
            // Uses the active venue's currency symbol.
            return getCurrencyFormat(SdlCache.ActiveVenueCurrencySymbol);
        }

        /// <summary>
        /// Used to get excel cell format for currency display.
        /// </summary>
        /// <param name="pCurrencySymbol"></param>
        /// <returns></returns>
        public string getCurrencyFormat(string pCurrencySymbol)
        {
            string prefix = "", val = "";

            // Venue ID 15964 gets a plain format with the symbol written straight before the
            // number; every other venue gets Excel's [$symbol] prefix and spaces between groups of
            // digits.
            if (SdlCache.ActiveVenueID == 15964)
            {
                if (!string.IsNullOrEmpty(pCurrencySymbol))
                    prefix = pCurrencySymbol;

                val = "0.00";
            }
            else
            {
                if (!string.IsNullOrEmpty(pCurrencySymbol))
                    prefix = "[$" + pCurrencySymbol + "] ";

                val = "# ### ### ##0.00";
            }

            // The two halves are Excel's positive and negative sections. With symbol R the general
            // branch gives [$R] # ### ### ##0.00;[$R] -# ### ### ##0.00 and the 15964 branch gives
            // R0.00;R-0.00. An empty symbol leaves no prefix in either half.
            return prefix + val + ";" + prefix + "-" + val;
        }

        /// <summary>
        /// Used to get excel cell format for numbers with comma but no decimals
        /// </summary>
        /// <returns></returns>
        public string getCurrencyFormatCommaNoDecimals()
        {
            // Same venue split as getCurrencyFormat, with no decimals and no symbol.
            if (SdlCache.ActiveVenueID == 15964)
                return "0";
            else
                return "# ### ### ##0";
        }

        /// <summary>
        /// Used to add a sheet to an existing workbook and set it as
        /// the active sheet and sets its name to specified name.
        /// </summary>
        /// <param name="pName"></param>
        public void addSheet(string pName)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    // The last sheet of the first workbook is the anchor for the new sheet.
                    mExcelWorksheet = (Worksheet)mExcelApplication.Workbooks[1].Worksheets[mExcelApplication.Workbooks[1].Worksheets.Count];
                    // Worksheets.Add takes Before, After, Count and Type, so passing the anchor
                    // second places the new sheet after it. The collection used is that of the
                    // last open workbook, which is the first one while this instance has only its
                    // own workbook open.
                    mExcelApplication.Workbooks[mExcelApplication.Workbooks.Count].Worksheets.Add(Type.Missing, mExcelWorksheet, Type.Missing, Type.Missing);

                    // The new sheet is now last in the first workbook, so it becomes
                    // mExcelWorksheet and later cell calls target it. Excel rejects a name already
                    // used by another sheet in the workbook.
                    mExcelWorksheet = (Worksheet)mExcelApplication.Workbooks[1].Worksheets[mExcelApplication.Workbooks[1].Worksheets.Count];
                    mExcelWorksheet.Name = doReplace(pName);
                    break;


                case ReportFormatTypes.HTML:
                    break;


                case ReportFormatTypes.CSV:
                    break;
            }
        }

        /// <summary>
        /// Used to change active worksheet.
        /// </summary>
        /// <param name="pName"></param>
        public void setActiveSheetName(string pName)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    // Renames whichever sheet mExcelWorksheet points to, with the same cleaning as
                    // in the constructor.
                    mExcelWorksheet.Name = doReplace(pName);
                    break;


                case ReportFormatTypes.HTML:
                    break;


                case ReportFormatTypes.CSV:
                    break;
            }
        }
        /// <summary>
        /// Used to get the worksheet name.
        /// </summary>
        public string getActiveSheetName()
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    // HTML and CSV have no sheets and get "".
                    return mExcelWorksheet.Name;


                case ReportFormatTypes.HTML:
                    break;


                case ReportFormatTypes.CSV:
                    break;
            }
            return "";
        }

        /// <summary>
        /// Used to change active workbook.
        /// </summary>
        /// <param name="pNum"></param>
        public void setActiveSheet(int pNum)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    // The index is 1-based into the first workbook. This only changes which sheet
                    // later calls write to; it does not activate the sheet in Excel, which is why
                    // showExcel and the Import methods also call Activate.
                    mExcelWorksheet = (Worksheet)mExcelApplication.Workbooks[1].Worksheets[pNum];
                    break;


                case ReportFormatTypes.HTML:
                    break;


                case ReportFormatTypes.CSV:
                    break;
            }
        }

        /// <summary>
        /// Used to group rows
        /// </summary>
        /// <param name="pRow1"></param>
        /// <param name="pRow2"></param>
        public void group(int pRow1, int pRow2)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    if (pRow1 > 0 && pRow2 > 0)
                    {
                        // Rows are addressed as an A1-style row span, so group(3, 7) groups rows
                        // "3:7" under one outline level; grouping a subset again adds a deeper
                        // level.
                        Range lRange = (Range)mExcelWorksheet.Rows[string.Format("{0}:{1}", pRow1, pRow2), Type.Missing];
                        lRange.Group(Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                    }
                    break;


                case ReportFormatTypes.HTML:
                    break;


                case ReportFormatTypes.CSV:
                    break;
            }
        }

        public void showOutlineLevel(int pLevel)
        {
            // Shows row outline levels up to pLevel, so 1 leaves rows grouped by group collapsed.
            // There is no format check, but nothing happens without a worksheet.
            if (mExcelWorksheet != null)
                mExcelWorksheet.Outline.ShowLevels(pLevel, Type.Missing);
        }

        /// <summary>
        /// Used to set the borders of a set of cells.
        /// </summary>
        /// <param name="pRow1"></param>
        /// <param name="pCol1"></param>
        /// <param name="pRow2"></param>
        /// <param name="pCol2"></param>
        /// <param name="pColor"></param>
        public void setBorders(int pRow1, int pCol1, int pRow2, int pCol2, Color pColor)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    if (pRow1 > 0 && pCol1 > 0 && pRow2 > 0 && pCol2 > 0)
                    {
                        Range lRange = mExcelWorksheet.get_Range(mExcelWorksheet.Cells[pRow1, pCol1],
                            mExcelWorksheet.Cells[pRow2, pCol2]);
                        // Setting the whole Borders collection draws the outer edges and the lines
                        // between cells.
                        lRange.Borders.LineStyle = XlLineStyle.xlContinuous;
                        // Color.FromArgb(A, B, G, R) swaps red and blue because Excel reads a
                        // colour integer with red in the lowest byte. For Color.Red, with R 255
                        // and B 0, the swapped value has 255 in its lowest byte, which Excel shows
                        // as red. Every colour setter in the Excel path uses this swap.
                        lRange.Borders.Color = Color.FromArgb(pColor.A, pColor.B, pColor.G, pColor.R).ToArgb();
                        lRange.Borders.Weight = XlBorderWeight.xlMedium;
                    }
                    break;


                case ReportFormatTypes.HTML:
                    break;


                case ReportFormatTypes.CSV:
                    break;
            }
        }

        /// <summary>
        /// Used to set the borders of a set of cells.
        /// </summary>
        /// <param name="pRow1"></param>
        /// <param name="pCol1"></param>
        /// <param name="pRow2"></param>
        /// <param name="pCol2"></param>
        /// <param name="pColor"></param>
        public void setBordersThin(int pRow1, int pCol1, int pRow2, int pCol2, Color pColor)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    if (pRow1 > 0 && pCol1 > 0 && pRow2 > 0 && pCol2 > 0)
                    {
                        Range lRange = mExcelWorksheet.get_Range(mExcelWorksheet.Cells[pRow1, pCol1],
                            mExcelWorksheet.Cells[pRow2, pCol2]);
                        lRange.Borders.LineStyle = XlLineStyle.xlContinuous;
                        lRange.Borders.Color = Color.FromArgb(pColor.A, pColor.B, pColor.G, pColor.R).ToArgb();
                        // Same as setBorders but with thin lines.
                        lRange.Borders.Weight = XlBorderWeight.xlThin;
                    }
                    break;


                case ReportFormatTypes.HTML:
                    break;


                case ReportFormatTypes.CSV:
                    break;
            }
        }

        /// <summary>
        /// Used to set the vertical borders of a set of cells.
        /// </summary>
        /// <param name="pRow1"></param>
        /// <param name="pCol1"></param>
        /// <param name="pRow2"></param>
        /// <param name="pCol2"></param>
        /// <param name="pColor"></param>
        public void setBorderVerticalThin(int pRow1, int pCol1, int pRow2, int pCol2, Color pColor)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    if (pRow1 > 0 && pCol1 > 0 && pRow2 > 0 && pCol2 > 0)
                    {
                        Range lRange = mExcelWorksheet.get_Range(mExcelWorksheet.Cells[pRow1, pCol1],
                            mExcelWorksheet.Cells[pRow2, pCol2]);
                        
                        // Only the left and right outer edges are drawn, thin and in the given
                        // colour.
                        lRange.Borders[XlBordersIndex.xlEdgeLeft].LineStyle = lRange.Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                        lRange.Borders[XlBordersIndex.xlEdgeLeft].Color = lRange.Borders[XlBordersIndex.xlEdgeRight].Color = Color.FromArgb(pColor.A, pColor.B, pColor.G, pColor.R).ToArgb();
                        lRange.Borders[XlBordersIndex.xlEdgeLeft].Weight = lRange.Borders[XlBordersIndex.xlEdgeRight].Weight = XlBorderWeight.xlThin;
                        // The top, bottom and inside horizontal lines are removed, so the block
                        // shows side lines only; inside vertical lines keep whatever they had.
                        lRange.Borders[XlBordersIndex.xlInsideHorizontal].LineStyle = lRange.Borders[XlBordersIndex.xlEdgeTop].LineStyle = lRange.Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlLineStyleNone;
                    }
                    break;


                case ReportFormatTypes.HTML:
                    break;


                case ReportFormatTypes.CSV:
                    break;
            }
        }

        /// <summary>
        /// Used to set the borders of a set of cells.
        /// </summary>
        /// <param name="pRow1"></param>
        /// <param name="pCol1"></param>
        /// <param name="pRow2"></param>
        /// <param name="pCol2"></param>
        /// <param name="pColor"></param>
        public void setBorderOutside(int pRow1, int pCol1, int pRow2,
            int pCol2, Color pColor)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    if (pRow1 > 0 && pCol1 > 0 && pRow2 > 0 && pCol2 > 0)
                    {
                        Range lRange = mExcelWorksheet.get_Range(mExcelWorksheet.Cells[pRow1, pCol1],
                            mExcelWorksheet.Cells[pRow2, pCol2]);
                        
                        // Only the four outer edges get a medium line; lines between cells inside
                        // the block keep their previous style.
                        lRange.Borders[XlBordersIndex.xlEdgeBottom].LineStyle = lRange.Borders[XlBordersIndex.xlEdgeRight].LineStyle = lRange.Borders[XlBordersIndex.xlEdgeLeft].LineStyle = lRange.Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                        lRange.Borders[XlBordersIndex.xlEdgeBottom].Color = lRange.Borders[XlBordersIndex.xlEdgeRight].Color = lRange.Borders[XlBordersIndex.xlEdgeLeft].Color = lRange.Borders[XlBordersIndex.xlEdgeTop].Color = Color.FromArgb(pColor.A, pColor.B, pColor.G, pColor.R).ToArgb();
                        lRange.Borders[XlBordersIndex.xlEdgeBottom].Weight = lRange.Borders[XlBordersIndex.xlEdgeRight].Weight = lRange.Borders[XlBordersIndex.xlEdgeLeft].Weight = lRange.Borders[XlBordersIndex.xlEdgeTop].Weight = XlBorderWeight.xlMedium;
                    }
                    break;


                case ReportFormatTypes.HTML:
                    break;


                case ReportFormatTypes.CSV:
                    break;
            }
        }

        public void setBorderOutsideThin(int pRow1, int pCol1, int pRow2,
            int pCol2, Color pColor)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    if (pRow1 > 0 && pCol1 > 0 && pRow2 > 0 && pCol2 > 0)
                    {
                        Range lRange = mExcelWorksheet.get_Range(mExcelWorksheet.Cells[pRow1, pCol1],
                            mExcelWorksheet.Cells[pRow2, pCol2]);
                        
                        // Thin version of setBorderOutside: the four outer edges only.
                        lRange.Borders[XlBordersIndex.xlEdgeBottom].LineStyle = lRange.Borders[XlBordersIndex.xlEdgeRight].LineStyle = lRange.Borders[XlBordersIndex.xlEdgeLeft].LineStyle = lRange.Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                        lRange.Borders[XlBordersIndex.xlEdgeBottom].Color = lRange.Borders[XlBordersIndex.xlEdgeRight].Color = lRange.Borders[XlBordersIndex.xlEdgeLeft].Color = lRange.Borders[XlBordersIndex.xlEdgeTop].Color = Color.FromArgb(pColor.A, pColor.B, pColor.G, pColor.R).ToArgb();
                        lRange.Borders[XlBordersIndex.xlEdgeBottom].Weight = lRange.Borders[XlBordersIndex.xlEdgeRight].Weight = lRange.Borders[XlBordersIndex.xlEdgeLeft].Weight = lRange.Borders[XlBordersIndex.xlEdgeTop].Weight = XlBorderWeight.xlThin;
                    }
                    break;


                case ReportFormatTypes.HTML:
                    break;


                case ReportFormatTypes.CSV:
                    break;
            }
        }

        /// <summary>
        /// Used to set the borders of a single cell.
        /// </summary>
        /// <param name="pRow"></param>
        /// <param name="pCol"></param>
        /// <param name="pColor"></param>
        public void setCellBorders(int pRow, int pCol, Color pColor)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    if (pRow > 0 && pCol > 0)
                    {
                        // Single-cell version of setBorders, with medium lines on all four sides.
                        Range lRange = (Range)mExcelWorksheet.Cells[pRow, pCol];
                        lRange.Borders.LineStyle = XlLineStyle.xlContinuous;
                        lRange.Borders.Color = Color.FromArgb(pColor.A, pColor.B, pColor.G, pColor.R).ToArgb();
                        lRange.Borders.Weight = XlBorderWeight.xlMedium;
                    }
                    break;


                case ReportFormatTypes.HTML:
                    break;


                case ReportFormatTypes.CSV:
                    break;
            }
        }

        /// <summary>
        /// Used to set the borders of a single cell.
        /// </summary>
        /// <param name="pRow"></param>
        /// <param name="pCol"></param>
        /// <param name="pColor"></param>
        public void setCellBordersThin(int pRow, int pCol, Color pColor)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    if (pRow > 0 && pCol > 0)
                    {
                        // Single-cell version with thin lines.
                        Range lRange = (Range)mExcelWorksheet.Cells[pRow, pCol];
                        lRange.Borders.LineStyle = XlLineStyle.xlContinuous;
                        lRange.Borders.Color = Color.FromArgb(pColor.A, pColor.B, pColor.G, pColor.R).ToArgb();
                        lRange.Borders.Weight = XlBorderWeight.xlThin;
                    }
                    break;


                case ReportFormatTypes.HTML:
                    break;


                case ReportFormatTypes.CSV:
                    break;
            }
        }

        /// <summary>
        /// Used to set the orientation of page.
        /// </summary>
        /// <param name="pIsLandscape"></param>
        public void setPageOrientation(bool pIsLandscape)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    try
                    {
                        // Any failure while setting the orientation is ignored, leaving the
                        // previous orientation.
                        if (pIsLandscape)
                            mExcelWorksheet.PageSetup.Orientation = XlPageOrientation.xlLandscape;
                        else
                            mExcelWorksheet.PageSetup.Orientation = XlPageOrientation.xlPortrait;
                    }
                    catch { }
                    break;


                case ReportFormatTypes.HTML:
                    break;


                case ReportFormatTypes.CSV:
                    break;
            }
        }

        /// <summary>
        /// Used to fit the report on the page horizontally to print.
        /// </summary>
        public void FitToPagesWide()
        {
            try
            {
                switch (mReportFormatType)
                {
                    case ReportFormatTypes.MSExcel:
                        mExcelWorksheet.PageSetup.Zoom = false;
                        mExcelWorksheet.PageSetup.FitToPagesWide = 1;
                        // Passing false for the tall setting removes the vertical page limit, so
                        // the sheet prints one page wide and as many pages tall as it needs.
                        mExcelWorksheet.PageSetup.FitToPagesTall = false;
                        break;


                    case ReportFormatTypes.HTML:
                        break;


                    case ReportFormatTypes.CSV:
                        break;
                }
            }
            catch (Exception)
            {
                // The active window is put back into normal view only when setting up the page
                // fails.
                mExcelApplication.ActiveWindow.View = XlWindowView.xlNormalView;
            }
        }

        /// <summary>
        /// Used to remove the pagebreaks in a report.
        /// </summary>
        public void RemovePageBreaks()
        {
            try
            {
                switch (mReportFormatType)
                {
                    case ReportFormatTypes.MSExcel:
                        // Removes all manual page breaks on the current sheet so Excel places its
                        // own.
                        mExcelWorksheet.ResetAllPageBreaks();
                        break;

                    case ReportFormatTypes.HTML:
                        break;

                    case ReportFormatTypes.CSV:
                        break;
                }
            }
            catch (Exception)
            {
                mExcelApplication.ActiveWindow.View = XlWindowView.xlNormalView;
            }
        }

        /// <summary>
        /// Used to set the font size of a specific row.
        /// </summary>
        /// <param name="pRow"></param>
        /// <param name="pFontSize"></param>
        public void setRowFontSize(int pRow, int pFontSize)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    if (pRow > 0)
                    {
                        Range lRange = (Range)mExcelWorksheet.Rows[pRow, Type.Missing];
                        lRange.Font.Size = pFontSize;
                    }
                    break;


                case ReportFormatTypes.HTML:
                    if (pRow > 0)
                    {
                        // HTML formatting entries use -1 as a wildcard: colID -1 applies the style
                        // to the whole row and rowID -1 to a whole column. The style is CSS text,
                        // for example font-size: 10; for size 10.
                        SulHTMLClass.cellFormatting formatting = SulHTMLClass.initFormatting();
                        formatting.rowID = pRow;
                        formatting.colID = -1;
                        formatting.formatValue = "font-size: " + pFontSize.ToString() + ";";
                        addFormattingToArray(formatting);
                    }
                    break;


                case ReportFormatTypes.CSV:
                    break;
            }
        }

        /// <summary>
        /// Used to set the font size of a specific cell.
        /// </summary>
        /// <param name="pRow"></param>
        /// <param name="pCol"></param>
        /// <param name="pFontSize"></param>
        public void setCellFontSize(int pRow, int pCol, int pFontSize)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    if (pRow > 0 && pCol > 0)
                    {
                        Range lRange = (Range)mExcelWorksheet.Cells[pRow, pCol];
                        lRange.Font.Size = pFontSize;
                    }
                    break;


                case ReportFormatTypes.HTML:
                    // The HTML branch checks only the row; the column is stored as given.
                    if (pRow > 0)
                    {
                        SulHTMLClass.cellFormatting formatting = SulHTMLClass.initFormatting();
                        formatting.rowID = pRow;
                        formatting.colID = pCol;
                        formatting.formatValue = "font-size: " + pFontSize.ToString() + ";";
                        addFormattingToArray(formatting);
                    }
                    break;


                case ReportFormatTypes.CSV:
                    break;
            }
        }

        /// <summary>
        /// Used to set the font size of a specific column.
        /// </summary>
        /// <param name="pCol"></param>
        /// <param name="pFontSize"></param>
        public void setColFontSize(int pCol, int pFontSize)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    if (pCol > 0)
                    {
                        Range lRange = (Range)mExcelWorksheet.Columns[(int)pCol, Type.Missing];
                        lRange.Font.Size = pFontSize;
                    }
                    break;


                case ReportFormatTypes.HTML:
                    if (pCol > 0)
                    {
                        SulHTMLClass.cellFormatting formatting = SulHTMLClass.initFormatting();
                        // rowID -1 marks an entry for the whole column.
                        formatting.rowID = -1;
                        formatting.colID = pCol;
                        formatting.formatValue = "font-size: " + pFontSize.ToString() + ";";
                        addFormattingToArray(formatting);
                    }
                    break;


                case ReportFormatTypes.CSV:
                    break;
            }
        }

        /// <summary>
        /// Used to set the font of a specific row to bold.
        /// </summary>
        /// <param name="pRow"></param>
        public void setRowFontBold(int pRow)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    if (pRow > 0)
                    {
                        Range lRange = (Range)mExcelWorksheet.Rows[pRow, Type.Missing];
                        lRange.Font.Bold = true;
                    }
                    break;


                case ReportFormatTypes.HTML:
                    if (pRow > 0)
                    {
                        // Records a bold style for the whole row.
                        SulHTMLClass.cellFormatting formatting = SulHTMLClass.initFormatting();
                        formatting.rowID = pRow;
                        formatting.colID = -1;
                        formatting.formatValue = "font-weight: bold;";
                        addFormattingToArray(formatting);
                    }
                    break;


                case ReportFormatTypes.CSV:
                    break;
            }
        }

        /// <summary>
        /// Used to set the font of a specific column to bold.
        /// </summary>
        /// <param name="pCol"></param>
        public void setColFontBold(int pCol)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    if (pCol > 0)
                    {
                        Range lRange = (Range)mExcelWorksheet.Columns[pCol,
                            Type.Missing];
                        lRange.Font.Bold = true;
                    }
                    break;


                case ReportFormatTypes.HTML:
                    if (pCol > 0)
                    {
                        SulHTMLClass.cellFormatting formatting = SulHTMLClass.initFormatting();
                        formatting.rowID = -1;
                        formatting.colID = pCol;
                        formatting.formatValue = "font-weight: bold;";
                        addFormattingToArray(formatting);
                    }
                    break;


                case ReportFormatTypes.CSV:
                    break;
            }
        }

        /// <summary>
        /// Used to set the font of a specific cell to bold.
        /// </summary>
        /// <param name="pRow"></param>
        /// <param name="pCol"></param>
        public void setCellFontBold(int pRow, int pCol)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    if (pRow > 0 && pCol > 0)
                    {
                        Range lRange = (Range)mExcelWorksheet.Cells[pRow, pCol];
                        lRange.Font.Bold = true;
                    }
                    break;


                // There is no HTML entry for a single bold cell; only the Excel path changes
                // anything.
                case ReportFormatTypes.HTML:
                    break;


                case ReportFormatTypes.CSV:
                    break;
            }
        }

        /// <summary>
        /// Used to set the font of a specific row to underline.
        /// </summary>
        /// <param name="pRow"></param>
        public void setRowFontUnderline(int pRow)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    if (pRow > 0)
                    {
                        Range lRange = (Range)mExcelWorksheet.Rows[pRow,
                            Type.Missing];
                        lRange.Font.Underline = true;
                    }
                    break;


                case ReportFormatTypes.HTML:
                    if (pRow > 0)
                    {
                        SulHTMLClass.cellFormatting formatting = SulHTMLClass.initFormatting();
                        formatting.rowID = pRow;
                        formatting.colID = -1;
                        formatting.formatValue = "text-decoration: underline;";
                        addFormattingToArray(formatting);
                    }
                    break;


                case ReportFormatTypes.CSV:
                    break;
            }
        }

        /// <summary>
        /// Used to set the text in a specific row to wrap around in cell.
        /// </summary>
        /// <param name="pRow"></param>
        public void setRowWrapText(int pRow)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    if (pRow > 0)
                    {
                        Range lRange = (Range)mExcelWorksheet.Rows[pRow, Type.Missing];
                        // Text in each cell of the row wraps within the cell's width.
                        lRange.WrapText = true;
                    }
                    break;


                case ReportFormatTypes.HTML:
                    break;


                case ReportFormatTypes.CSV:
                    break;
            }
        }

        /// <summary>
        /// Used to set the text in a specific cell to wrap around in cell.
        /// </summary>
        /// <param name="pRow"></param>
        /// <param name="pCol"></param>
        public void setCellWrapText(int pRow, int pCol)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    if (pRow > 0 && pCol > 0)
                    {
                        Range lRange = (Range)mExcelWorksheet.Cells[pRow, pCol];
                        lRange.WrapText = true;
                    }
                    break;


                case ReportFormatTypes.HTML:
                    break;


                case ReportFormatTypes.CSV:
                    break;
            }
        }

        /// <summary>
        /// Used to set the font of a specific column to underline.
        /// </summary>
        /// <param name="pCol"></param>
        public void setColFontUnderline(int pCol)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    if (pCol > 0)
                    {
                        Range lRange = (Range)mExcelWorksheet.Columns[pCol,
                            Type.Missing];
                        lRange.Font.Underline = true;
                    }
                    break;


                case ReportFormatTypes.HTML:
                    if (pCol > 0)
                    {
                        SulHTMLClass.cellFormatting formatting = SulHTMLClass.initFormatting();
                        formatting.rowID = -1;
                        formatting.colID = pCol;
                        formatting.formatValue = "text-decoration: underline;";
                        addFormattingToArray(formatting);
                    }
                    break;


                case ReportFormatTypes.CSV:
                    break;
            }
        }

        /// <summary>
        /// Used to change the text of all cells in a row.
        /// </summary>
        /// <param name="pRow"></param>
        /// <param name="pColor"></param>
        public void setRowFontColor(int pRow, Color pColor)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    if (pRow > 0)
                    {
                        Range lRange = (Range)mExcelWorksheet.Rows[pRow, Type.Missing];
                        lRange.Font.Color = Color.FromArgb(pColor.A, pColor.B, pColor.G,
                            pColor.R).ToArgb();
                    }
                    break;


                case ReportFormatTypes.HTML:
                    if (pRow > 0)
                    {
                        SulHTMLClass.cellFormatting formatting = SulHTMLClass.initFormatting();
                        formatting.rowID = pRow;
                        formatting.colID = -1;
                        // The HTML path writes the font colour by its known-colour name. A colour
                        // with no known name becomes "0".
                        formatting.formatValue = "color: " + pColor.ToKnownColor() + ";";
                        addFormattingToArray(formatting);
                    }
                    break;


                case ReportFormatTypes.CSV:
                    break;
            }
        }

        /// <summary>
        /// Used to change the text of all cells in a column.
        /// </summary>
        /// <param name="pCol"></param>
        /// <param name="pColor"></param>
        public void setColFontColor(int pCol, Color pColor)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    if (pCol > 0)
                    {
                        Range lRange = (Range)mExcelWorksheet.Columns[(int)pCol,
                            Type.Missing];
                        lRange.Font.Color = Color.FromArgb(pColor.A, pColor.B, pColor.G,
                            pColor.R).ToArgb();
                    }
                    break;


                case ReportFormatTypes.HTML:
                    if (pCol > 0)
                    {
                        SulHTMLClass.cellFormatting formatting = SulHTMLClass.initFormatting();
                        formatting.rowID = -1;
                        formatting.colID = pCol;
                        // Same as setRowFontColor: the HTML path writes the font colour using the
                        // known-colour name.
                        formatting.formatValue = "color: " + pColor.ToKnownColor() + ";";
                        addFormattingToArray(formatting);
                    }
                    break;


                case ReportFormatTypes.CSV:
                    break;
            }
        }

        /// <summary>
        /// Used to set the row height of a specific row.
        /// </summary>
        /// <param name="pRow"></param>
        /// <param name="pHeight"></param>
        public void setRowHeight(int pRow, int pHeight)
        {
            // Forwards to the double overload.
            setRowHeight(pRow, (double)pHeight);
        }

        /// <summary>
        /// Used to set the row height of a specific row.
        /// </summary>
        /// <param name="pRow"></param>
        /// <param name="pHeight"></param>
        public void setRowHeight(int pRow, double pHeight)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    if (pRow > 0)
                    {
                        Range lRange = (Range)mExcelWorksheet.Rows[pRow,
                            Type.Missing];
                        // The height is in points.
                        lRange.RowHeight = pHeight;
                    }
                    break;


                case ReportFormatTypes.HTML:
                    break;


                case ReportFormatTypes.CSV:
                    break;
            }
        }

        /// <summary>
        /// Used to set the col width of a specific column to hidden.
        /// </summary>
        /// <param name="pCol"></param>
        public void setColWidthHidden(int pCol)
        {
            // Sets the width to 0.09 instead of hiding, so the column is very narrow but not
            // hidden; setColHidden sets the Hidden flag instead.
            setColWidth(pCol, 0.09);
        }

        /// <summary>
        /// Used to set the col width of a specific column.
        /// </summary>
        /// <param name="pCol"></param>
        /// <param name="pWidth"></param>
        public void setColWidth(int pCol, int pWidth)
        {
            // Forwards to the double overload.
            setColWidth(pCol, (double)pWidth);
        }

        /// <summary>
        /// Used to set the col width of a specific column.
        /// </summary>
        /// <param name="pCol"></param>
        /// <param name="pWidth"></param>
        public void setColWidth(int pCol, double pWidth)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    if (pCol > 0)
                    {
                        Range lRange = (Range)mExcelWorksheet.Columns[pCol,
                            Type.Missing];
                        // The width is measured in characters of the standard font.
                        lRange.ColumnWidth = pWidth;
                    }
                    break;


                case ReportFormatTypes.HTML:
                    break;


                case ReportFormatTypes.CSV:
                    break;
            }
        }

        /// <summary>
        /// Used to set the column to hidden.
        /// </summary>
        /// <param name="pCol"></param>
        public void setColHidden(int pCol)
        {
            // There is no format switch here, so this reaches mExcelWorksheet whatever the format
            // and needs an Excel report.
            if (pCol > 0)
            {
                Range lRange = (Range)mExcelWorksheet.Columns[pCol,
                    Type.Missing];
                lRange.Hidden = true;
            }
        }

        /// <summary>
        /// Used to set the background color of a cell.
        /// </summary>
        /// <param name="pRow"></param>
        /// <param name="pCol"></param>
        /// <param name="pColor"></param>
        public void setCellColor(int pRow, int pCol, Color pColor)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    Range lRange = (Range)mExcelWorksheet.Cells[pRow, pCol];

                    // The current fill is read first and the new colour is applied only when it
                    // equals 16777215, so a cell that already has another fill, for example from
                    // setRowColor, keeps it.
                    int lValue = Convert.ToInt32(lRange.Interior.Color);
                    if (lValue == 16777215)
                    {
                        lRange.Interior.Color = Color.FromArgb(pColor.A, pColor.B, pColor.G, pColor.R).ToArgb();
                    }
                    break;


                case ReportFormatTypes.HTML:
                    SulHTMLClass.cellFormatting formatting = SulHTMLClass.initFormatting();
                    formatting.rowID = pRow;
                    formatting.colID = pCol;
                    // Colour names come from ToKnownColor, so Color.Red gives background-color:
                    // Red;.
                    formatting.formatValue = "background-color: " + pColor.ToKnownColor() + ";";
                    addFormattingToArray(formatting);
                    break;


                case ReportFormatTypes.CSV:
                    break;
            }
        }

        /// <summary>
        /// Used to set the font color of a cell.
        /// </summary>
        /// <param name="pRow"></param>
        /// <param name="pCol"></param>
        /// <param name="pColor"></param>
        public void setCellFontColor(int pRow, int pCol, Color pColor)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    Range lRange = (Range)mExcelWorksheet.Cells[pRow, pCol];
                    // Alpha is set to 0 here, so the integer holds only the three swapped colour
                    // bytes, while the other setters keep the colour's alpha in the top byte.
                    lRange.Font.Color = Color.FromArgb(0,
                        pColor.B, pColor.G, pColor.R).ToArgb();
                    break;


                case ReportFormatTypes.HTML:
                    SulHTMLClass.cellFormatting formatting = SulHTMLClass.initFormatting();
                    formatting.rowID = pRow;
                    formatting.colID = pCol;
                    formatting.formatValue = "color: " + pColor.ToKnownColor() + ";";
                    addFormattingToArray(formatting);
                    break;


                case ReportFormatTypes.CSV:
                    break;
            }
        }

        /// <summary>
        /// Used to merge cells and center the contents.
        /// </summary>
        /// <param name="pRow1"></param>
        /// <param name="pCol1"></param>
        /// <param name="pRow2"></param>
        /// <param name="pCol2"></param>
        public void mergeAndCenter(int pRow1, int pCol1, int pRow2, int pCol2)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    if (pRow1 > 0 && pCol1 > 0 && pRow2 > 0 && pCol2 > 0)
                    {
                        Range lRange = mExcelWorksheet.get_Range(
                            mExcelWorksheet.Cells[pRow1, pCol1],
                            mExcelWorksheet.Cells[pRow2, pCol2]);
                        // Merge(true) first merges each row of the block across its columns, then
                        // Merge(false) merges the whole block into one cell, which is then centred
                        // both ways. When several merged cells hold values, Excel keeps only the
                        // top-left one.
                        lRange.Merge(true);
                        lRange.Merge(false);
                        lRange.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                        lRange.VerticalAlignment = XlVAlign.xlVAlignCenter;
                    }
                    break;


                case ReportFormatTypes.HTML:
                    break;


                case ReportFormatTypes.CSV:
                    break;
            }
        }

        /// <summary>
        /// Used to set the background color of a specific row.
        /// </summary>
        /// <param name="pRow"></param>
        /// <param name="pColor"></param>
        public void setRowColor(int pRow, Color pColor)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    // pRow must be at least 1; it goes straight to Rows with no check.
                    Range lRange = (Range)mExcelWorksheet.Rows[pRow, Type.Missing];
                    lRange.Interior.Color = Color.FromArgb(pColor.A, pColor.B, pColor.G, pColor.R).ToArgb();
                    break;


                case ReportFormatTypes.HTML:
                    SulHTMLClass.cellFormatting formatting = SulHTMLClass.initFormatting();
                    formatting.rowID = pRow;
                    formatting.colID = -1;
                    formatting.formatValue = "background-color: " + pColor.ToKnownColor() + ";";
                    addFormattingToArray(formatting);
                    break;


                case ReportFormatTypes.CSV:
                    break;
            }
        }

        /// <summary>
        /// Used to set the background color of a specific column.
        /// </summary>
        /// <param name="pCol"></param>
        /// <param name="pColor"></param>
        public void setColColor(int pCol, Color pColor)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    // pCol must be at least 1; it goes straight to Columns with no check.
                    Range lRange = (Range)mExcelWorksheet.Columns[pCol,
                        Type.Missing];
                    lRange.Interior.Color = Color.FromArgb(pColor.A, pColor.B, pColor.G,
                        pColor.R).ToArgb();
                    break;


                case ReportFormatTypes.HTML:
                    SulHTMLClass.cellFormatting formatting = SulHTMLClass.initFormatting();
                    formatting.rowID = -1;
                    formatting.colID = pCol;
                    formatting.formatValue = "background-color: " + pColor.ToKnownColor() + ";";
                    addFormattingToArray(formatting);
                    break;


                case ReportFormatTypes.CSV:
                    break;
            }
        }

        /// <summary>
        /// Used to set the content alignment of all cells in a column.
        /// </summary>
        /// <param name="pCol"></param>
        /// <param name="pAlign"></param>
        public void setColAlignment(int pCol, System.Windows.Forms.HorizontalAlignment pAlign)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    Range lRange = (Range)mExcelWorksheet.Columns[(int)pCol,
                        Type.Missing];
                    // HorizontalAlignment has only Left, Right and Center, and each maps to the
                    // matching Excel value.
                    if (pAlign == System.Windows.Forms.HorizontalAlignment.Left)
                    {
                        lRange.HorizontalAlignment = XlHAlign.xlHAlignLeft;
                    }
                    else if (pAlign == System.Windows.Forms.HorizontalAlignment.Right)
                    {
                        lRange.HorizontalAlignment = XlHAlign.xlHAlignRight;
                    }
                    else if (pAlign == System.Windows.Forms.HorizontalAlignment.Center)
                    {
                        lRange.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                    }
                    break;


                case ReportFormatTypes.HTML:
                    // The HTML branch always adds a whole-column entry with a CSS text-align rule.
                    SulHTMLClass.cellFormatting formatting = SulHTMLClass.initFormatting();
                    formatting.rowID = -1;
                    formatting.colID = pCol;
                    if (pAlign == System.Windows.Forms.HorizontalAlignment.Left)
                    {
                        formatting.formatValue = "text-align: left;";
                    }
                    else if (pAlign == System.Windows.Forms.HorizontalAlignment.Right)
                    {
                        formatting.formatValue = "text-align: right;";
                    }
                    else if (pAlign == System.Windows.Forms.HorizontalAlignment.Center)
                    {
                        formatting.formatValue = "text-align: center;";
                    }
                    addFormattingToArray(formatting);
                    break;


                case ReportFormatTypes.CSV:
                    break;
            }
        }

        /// <summary>
        /// Used to set the vertical alignment of all cells in a column.
        /// </summary>
        /// <param name="pCol"></param>
        /// <param name="pAlign"></param>
        public void setColAlignmentVertical(int pCol, System.Windows.Forms.VisualStyles.VerticalAlignment pAlign)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    Range lRange = (Range)mExcelWorksheet.Columns[(int)pCol,
                        Type.Missing];
                    // Top, Center and Bottom map to the matching Excel values; the HTML branch
                    // records nothing.
                    if (pAlign == System.Windows.Forms.VisualStyles.VerticalAlignment.Center)
                    {
                        lRange.VerticalAlignment = XlVAlign.xlVAlignCenter;
                    }
                    else if (pAlign == System.Windows.Forms.VisualStyles.VerticalAlignment.Top)
                    {
                        lRange.VerticalAlignment = XlVAlign.xlVAlignTop;
                    }
                    else if (pAlign == System.Windows.Forms.VisualStyles.VerticalAlignment.Bottom)
                    {
                        lRange.VerticalAlignment = XlVAlign.xlVAlignBottom;
                    }
                    break;


                case ReportFormatTypes.HTML:
                    break;


                case ReportFormatTypes.CSV:
                    break;
            }
        }

        /// <summary>
        /// Used to set the content alignment of all cells in a column.
        /// </summary>
        /// <param name="pCol"></param>
        /// <param name="pAlign"></param>
        public void setColContentAlignment(int pCol, ContentAlignment pAlign)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    Range lRange = (Range)mExcelWorksheet.Columns[pCol, Type.Missing];

                    // ContentAlignment combines both axes: the left, centre or right part picks
                    // the horizontal alignment and the top, middle or bottom part the vertical
                    // one. MiddleRight gives right and centre, TopLeft gives left and top.
                    if (pAlign == ContentAlignment.BottomLeft ||
                        pAlign == ContentAlignment.MiddleLeft ||
                        pAlign == ContentAlignment.TopLeft)
                    {
                        lRange.HorizontalAlignment = XlHAlign.xlHAlignLeft;
                        if (pAlign == ContentAlignment.BottomLeft)
                            lRange.VerticalAlignment = XlVAlign.xlVAlignBottom;
                        else if (pAlign == ContentAlignment.MiddleLeft)
                            lRange.VerticalAlignment = XlVAlign.xlVAlignCenter;
                        else if (pAlign == ContentAlignment.TopLeft)
                            lRange.VerticalAlignment = XlVAlign.xlVAlignTop;
                    }
                    else if (pAlign == ContentAlignment.BottomRight ||
                        pAlign == ContentAlignment.MiddleRight ||
                        pAlign == ContentAlignment.TopRight)
                    {
                        lRange.HorizontalAlignment = XlHAlign.xlHAlignRight;
                        if (pAlign == ContentAlignment.BottomRight)
                            lRange.VerticalAlignment = XlVAlign.xlVAlignBottom;
                        else if (pAlign == ContentAlignment.MiddleRight)
                            lRange.VerticalAlignment = XlVAlign.xlVAlignCenter;
                        else if (pAlign == ContentAlignment.TopRight)
                            lRange.VerticalAlignment = XlVAlign.xlVAlignTop;
                    }
                    else if (pAlign == ContentAlignment.BottomCenter ||
                        pAlign == ContentAlignment.MiddleCenter ||
                        pAlign == ContentAlignment.TopCenter)
                    {
                        lRange.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                        if (pAlign == ContentAlignment.BottomCenter)
                            lRange.VerticalAlignment = XlVAlign.xlVAlignBottom;
                        else if (pAlign == ContentAlignment.MiddleCenter)
                            lRange.VerticalAlignment = XlVAlign.xlVAlignCenter;
                        else if (pAlign == ContentAlignment.TopCenter)
                            lRange.VerticalAlignment = XlVAlign.xlVAlignTop;
                    }
                    break;


                case ReportFormatTypes.HTML:
                    break;


                case ReportFormatTypes.CSV:
                    break;
            }
        }

        /// <summary>
        /// Used to set the content alignment of all cells in a row.
        /// </summary>
        /// <param name="pRow"></param>
        /// <param name="pAlign"></param>
        public void setRowContentAlignment(int pRow, ContentAlignment pAlign)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    Range lRange = (Range)mExcelWorksheet.Rows[pRow, Type.Missing];

                    // Same mapping as setColContentAlignment, applied to the whole row.
                    if (pAlign == ContentAlignment.BottomLeft || 
                        pAlign == ContentAlignment.MiddleLeft ||
                        pAlign == ContentAlignment.TopLeft)
                    {
                        lRange.HorizontalAlignment = XlHAlign.xlHAlignLeft;
                        if (pAlign == ContentAlignment.BottomLeft)
                            lRange.VerticalAlignment = XlVAlign.xlVAlignBottom;
                        else if (pAlign == ContentAlignment.MiddleLeft)
                            lRange.VerticalAlignment = XlVAlign.xlVAlignCenter;
                        else if (pAlign == ContentAlignment.TopLeft)
                            lRange.VerticalAlignment = XlVAlign.xlVAlignTop;
                    }
                    else if (pAlign == ContentAlignment.BottomRight ||
                        pAlign == ContentAlignment.MiddleRight ||
                        pAlign == ContentAlignment.TopRight)
                    {
                        lRange.HorizontalAlignment = XlHAlign.xlHAlignRight;
                        if (pAlign == ContentAlignment.BottomRight)
                            lRange.VerticalAlignment = XlVAlign.xlVAlignBottom;
                        else if (pAlign == ContentAlignment.MiddleRight)
                            lRange.VerticalAlignment = XlVAlign.xlVAlignCenter;
                        else if (pAlign == ContentAlignment.TopRight)
                            lRange.VerticalAlignment = XlVAlign.xlVAlignTop;
                    }
                    else if (pAlign == ContentAlignment.BottomCenter ||
                        pAlign == ContentAlignment.MiddleCenter ||
                        pAlign == ContentAlignment.TopCenter)
                    {
                        lRange.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                        if (pAlign == ContentAlignment.BottomCenter)
                            lRange.VerticalAlignment = XlVAlign.xlVAlignBottom;
                        else if (pAlign == ContentAlignment.MiddleCenter)
                            lRange.VerticalAlignment = XlVAlign.xlVAlignCenter;
                        else if (pAlign == ContentAlignment.TopCenter)
                            lRange.VerticalAlignment = XlVAlign.xlVAlignTop;
                    }
                    break;


                case ReportFormatTypes.HTML:
                    break;


                case ReportFormatTypes.CSV:
                    break;
            }
        }

        /// <summary>
        /// Used to set the content alignment of all cells in a row.
        /// </summary>
        /// <param name="pRow"></param>
        /// <param name="pAlign"></param>
        public void setRowAlignment(int pRow, System.Windows.Forms.HorizontalAlignment pAlign)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    Range lRange = (Range)mExcelWorksheet.Rows[pRow,
                        Type.Missing];
                    // Horizontal alignment only; the vertical alignment of the row is left as it
                    // was.
                    if (pAlign == System.Windows.Forms.HorizontalAlignment.Left)
                    {
                        lRange.HorizontalAlignment = XlHAlign.xlHAlignLeft;
                    }
                    else if (pAlign == System.Windows.Forms.HorizontalAlignment.Right)
                    {
                        lRange.HorizontalAlignment = XlHAlign.xlHAlignRight;
                    }
                    else if (pAlign == System.Windows.Forms.HorizontalAlignment.Center)
                    {
                        lRange.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                    }
                    break;


                case ReportFormatTypes.HTML:
                    break;


                case ReportFormatTypes.CSV:
                    break;
            }
        }

        /// <summary>
        /// Used to set the content alignment of a cell.
        /// </summary>
        /// <param name="pRow"></param>
        /// <param name="pCol"></param>
        /// <param name="pAlign"></param>
        public void setCellAlignment(int pRow, int pCol, System.Windows.Forms.HorizontalAlignment pAlign)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    Range lRange = (Range)mExcelWorksheet.Cells[pRow, pCol];
                    if (pAlign == System.Windows.Forms.HorizontalAlignment.Left)
                    {
                        lRange.HorizontalAlignment = XlHAlign.xlHAlignLeft;
                    }
                    else if (pAlign == System.Windows.Forms.HorizontalAlignment.Right)
                    {
                        lRange.HorizontalAlignment = XlHAlign.xlHAlignRight;
                    }
                    else if (pAlign == System.Windows.Forms.HorizontalAlignment.Center)
                    {
                        lRange.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                    }
                    break;


                case ReportFormatTypes.HTML:
                    // The HTML branch records a cell-level text-align entry.
                    SulHTMLClass.cellFormatting formatting = SulHTMLClass.initFormatting();
                    formatting.rowID = pRow;
                    formatting.colID = pCol;
                    if (pAlign == System.Windows.Forms.HorizontalAlignment.Left)
                    {
                        formatting.formatValue = "text-align: left;";
                    }
                    else if (pAlign == System.Windows.Forms.HorizontalAlignment.Right)
                    {
                        formatting.formatValue = "text-align: right;";
                    }
                    else if (pAlign == System.Windows.Forms.HorizontalAlignment.Center)
                    {
                        formatting.formatValue = "text-align: center;";
                    }
                    addFormattingToArray(formatting);
                    break;


                case ReportFormatTypes.CSV:
                    break;
            }
        }

        /// <summary>
        /// Used to set the content alignment of a cell.
        /// </summary>
        /// <param name="pRow"></param>
        /// <param name="pCol"></param>
        /// <param name="pAlign"></param>
        public void setCellContentAlignment(int pRow, int pCol, ContentAlignment pAlign)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    Range lRange = (Range)mExcelWorksheet.Cells[pRow, pCol];

                    // Same nine-way mapping as setColContentAlignment, applied to one cell.
                    if (pAlign == ContentAlignment.BottomLeft ||
                        pAlign == ContentAlignment.MiddleLeft ||
                        pAlign == ContentAlignment.TopLeft)
                    {
                        lRange.HorizontalAlignment = XlHAlign.xlHAlignLeft;
                        if (pAlign == ContentAlignment.BottomLeft)
                            lRange.VerticalAlignment = XlVAlign.xlVAlignBottom;
                        else if (pAlign == ContentAlignment.MiddleLeft)
                            lRange.VerticalAlignment = XlVAlign.xlVAlignCenter;
                        else if (pAlign == ContentAlignment.TopLeft)
                            lRange.VerticalAlignment = XlVAlign.xlVAlignTop;
                    }
                    else if (pAlign == ContentAlignment.BottomRight ||
                        pAlign == ContentAlignment.MiddleRight ||
                        pAlign == ContentAlignment.TopRight)
                    {
                        lRange.HorizontalAlignment = XlHAlign.xlHAlignRight;
                        if (pAlign == ContentAlignment.BottomRight)
                            lRange.VerticalAlignment = XlVAlign.xlVAlignBottom;
                        else if (pAlign == ContentAlignment.MiddleRight)
                            lRange.VerticalAlignment = XlVAlign.xlVAlignCenter;
                        else if (pAlign == ContentAlignment.TopRight)
                            lRange.VerticalAlignment = XlVAlign.xlVAlignTop;
                    }
                    else if (pAlign == ContentAlignment.BottomCenter ||
                        pAlign == ContentAlignment.MiddleCenter ||
                        pAlign == ContentAlignment.TopCenter)
                    {
                        lRange.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                        if (pAlign == ContentAlignment.BottomCenter)
                            lRange.VerticalAlignment = XlVAlign.xlVAlignBottom;
                        else if (pAlign == ContentAlignment.MiddleCenter)
                            lRange.VerticalAlignment = XlVAlign.xlVAlignCenter;
                        else if (pAlign == ContentAlignment.TopCenter)
                            lRange.VerticalAlignment = XlVAlign.xlVAlignTop;
                    }
                    break;


                case ReportFormatTypes.HTML:
                    break;


                case ReportFormatTypes.CSV:
                    break;
            }
        }

        /// <summary>
        /// Used to set the content alignment of all cells in the sheet.
        /// </summary>
        /// <param name="pAlign"></param>
        public void setAllContentAlignment(ContentAlignment pAlign)
        {
            // Cells covers every cell on the sheet. There is no format switch, so this needs an
            // Excel report.
            Range lRange = mExcelWorksheet.Cells;

            if (pAlign == ContentAlignment.BottomLeft ||
                pAlign == ContentAlignment.MiddleLeft ||
                pAlign == ContentAlignment.TopLeft)
            {
                lRange.HorizontalAlignment = XlHAlign.xlHAlignLeft;
                if (pAlign == ContentAlignment.BottomLeft)
                    lRange.VerticalAlignment = XlVAlign.xlVAlignBottom;
                else if (pAlign == ContentAlignment.MiddleLeft)
                    lRange.VerticalAlignment = XlVAlign.xlVAlignCenter;
                else if (pAlign == ContentAlignment.TopLeft)
                    lRange.VerticalAlignment = XlVAlign.xlVAlignTop;
            }
            else if (pAlign == ContentAlignment.BottomRight ||
                pAlign == ContentAlignment.MiddleRight ||
                pAlign == ContentAlignment.TopRight)
            {
                lRange.HorizontalAlignment = XlHAlign.xlHAlignRight;
                if (pAlign == ContentAlignment.BottomRight)
                    lRange.VerticalAlignment = XlVAlign.xlVAlignBottom;
                else if (pAlign == ContentAlignment.MiddleRight)
                    lRange.VerticalAlignment = XlVAlign.xlVAlignCenter;
                else if (pAlign == ContentAlignment.TopRight)
                    lRange.VerticalAlignment = XlVAlign.xlVAlignTop;
            }
            else if (pAlign == ContentAlignment.BottomCenter ||
                pAlign == ContentAlignment.MiddleCenter ||
                pAlign == ContentAlignment.TopCenter)
            {
                lRange.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                if (pAlign == ContentAlignment.BottomCenter)
                    lRange.VerticalAlignment = XlVAlign.xlVAlignBottom;
                else if (pAlign == ContentAlignment.MiddleCenter)
                    lRange.VerticalAlignment = XlVAlign.xlVAlignCenter;
                else if (pAlign == ContentAlignment.TopCenter)
                    lRange.VerticalAlignment = XlVAlign.xlVAlignTop;
            }
        }

        /// <summary>
        /// Used to set the cell format of the specifiex cell.
        /// </summary>
        /// <param name="pRow"></param>
        /// <param name="pCol"></param>
        /// <param name="pFormat"></param>
        public void setCellFormat(int pRow, int pCol, string pFormat)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    Range lRange = (Range)mExcelWorksheet.Cells[pRow, pCol];
                    // "@" is Excel's text format code but is turned into General here, so passing
                    // "@" does not make the cell text; setCellFormatText sets the text format.
                    lRange.NumberFormat = pFormat == "@" ? "General" : pFormat;
                    break;


                case ReportFormatTypes.HTML:
                    break;


                case ReportFormatTypes.CSV:
                    break;
            }
        }

        /// <summary>
        /// Used to set the cell format of the specifiex cell.
        /// </summary>
        /// <param name="pRow"></param>
        /// <param name="pCol"></param>
        public void setCellFormatText(int pRow, int pCol)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    Range lRange = (Range)mExcelWorksheet.Cells[pRow, pCol];
                    // Setting the text format before a value is written keeps it as typed, for
                    // example with leading zeros.
                    lRange.NumberFormat = "@";
                    break;


                case ReportFormatTypes.HTML:
                    break;


                case ReportFormatTypes.CSV:
                    break;
            }
        }

        /// <summary>
        /// Used to set the cell format of all cells in a row.
        /// </summary>
        /// <param name="pRow"></param>
        /// <param name="pFormat"></param>
        public void setRowFormat(int pRow, string pFormat)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    Range lRange = (Range)mExcelWorksheet.Rows[pRow, Type.Missing];
                    // Same "@" to General rule as setCellFormat, for the whole row.
                    lRange.NumberFormat = pFormat == "@" ? "General" : pFormat;
                    break;


                case ReportFormatTypes.HTML:
                    break;


                case ReportFormatTypes.CSV:
                    break;
            }
        }

        /// <summary>
        /// Used to set the cell format of all cells in a row.
        /// </summary>
        /// <param name="pRow"></param>
        public void setRowFormatText(int pRow)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    Range lRange = (Range)mExcelWorksheet.Rows[pRow, Type.Missing];
                    // The text format needs to be in place before values are written to keep them
                    // as typed.
                    lRange.NumberFormat = "@";
                    break;


                case ReportFormatTypes.HTML:
                    break;


                case ReportFormatTypes.CSV:
                    break;
            }
        }

        /// <summary>
        /// Used to set the cell format of all cells in a column.
        /// </summary>
        /// <param name="pCol"></param>
        /// <param name="pFormat"></param>
        public void setColFormat(int pCol, string pFormat)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    Range lRange = (Range)mExcelWorksheet.Columns[pCol,
                        Type.Missing];
                    // Same "@" to General rule as setCellFormat, for the whole column.
                    lRange.NumberFormat = pFormat == "@" ? "General" : pFormat;
                    break;


                case ReportFormatTypes.HTML:
                    break;


                case ReportFormatTypes.CSV:
                    break;
            }
        }

        /// <summary>
        /// Used to delete a specific column.
        /// </summary>
        /// <param name="pCol"></param>
        public void DeleteCol(int pCol)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    Range lRange = (Range)mExcelWorksheet.Columns[pCol, Type.Missing];
                    // Columns to the right shift left by one, so column numbers in later calls
                    // point at different data; LastCol is not adjusted.
                    lRange.Delete(Type.Missing);
                    break;


                case ReportFormatTypes.HTML:
                    break;


                case ReportFormatTypes.CSV:
                    break;
            }
        }

        /// <summary>
        /// Used to set the cell format of all cells in a column.
        /// </summary>
        /// <param name="pCol"></param>
        public void setColFormatText(int pCol)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    Range lRange = (Range)mExcelWorksheet.Columns[pCol,
                        Type.Missing];
                    // Text format for the whole column; values written afterwards are kept as
                    // typed.
                    lRange.NumberFormat = "@";
                    break;


                case ReportFormatTypes.HTML:
                    break;


                case ReportFormatTypes.CSV:
                    break;
            }
        }

        /// <summary>
        /// Used to set the properties of a specific column.
        /// </summary>
        /// <param name="pCol"></param>
        /// <param name="pWidth"></param>
        /// <param name="pFontSize"></param>
        /// <param name="pFormat"></param>
        /// <param name="pAlignment"></param>
        public void setColProperties(int pCol, int pWidth, int pFontSize,
            string pFormat, System.Windows.Forms.HorizontalAlignment pAlignment)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    Range lRange = (Range)mExcelWorksheet.Columns[pCol,
                        Type.Missing];
                    // Applies format, width, font size and alignment in one call; as in
                    // setColFormat, "@" becomes General.
                    lRange.NumberFormat = pFormat == "@" ? "General" : pFormat;
                    lRange.ColumnWidth = pWidth;
                    lRange.Font.Size = pFontSize;
                    if (pAlignment == System.Windows.Forms.HorizontalAlignment.Left)
                    {
                        lRange.HorizontalAlignment = XlHAlign.xlHAlignLeft;
                    }
                    else if (pAlignment == System.Windows.Forms.HorizontalAlignment.Right)
                    {
                        lRange.HorizontalAlignment = XlHAlign.xlHAlignRight;
                    }
                    else if (pAlignment == System.Windows.Forms.HorizontalAlignment.Center)
                    {
                        lRange.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                    }
                    break;


                case ReportFormatTypes.HTML:
                    break;


                case ReportFormatTypes.CSV:
                    break;
            }
        }

        /// <summary>
        /// Used to set the company name and report name and generation
        /// time on the top of the report.
        /// </summary>
        public int setHeader(string pDescription = "")
        {
            // Returns the first row free for the report body: 6 for Excel, after a header in rows
            // 1, 3 and 4 with row 5 blank, and 1 for other formats, where nothing is written.
            int retVal = 1;
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    setCellValue(1, 1, SdlCache.ActiveVenueName);
                    setRowFontSize(1, 10);
                    setRowFontBold(1);
                    // With no description the sheet's current name becomes the title, which is the
                    // cleaned report name unless the sheet was renamed.
                    setCellValue(3, 1, String.IsNullOrEmpty(pDescription) ? mExcelWorksheet.Name : pDescription);
                    setRowFontSize(3, 10);
                    setRowFontBold(3);
                    setRowFontBold(4);
                    // The timestamp has two spaces between date and time. Because it goes through
                    // setCellValue, LastRow becomes at least 4.
                    setCellValue(4, 1, "Generated on " + DateTime.Now.ToString("dd/MM/yyyy  HH:mm:ss"));
                    setCellAlignment(4, 1, System.Windows.Forms.HorizontalAlignment.Left);
                    retVal = 6;
                    break;


                case ReportFormatTypes.HTML:
                    break;


                case ReportFormatTypes.CSV:
                    break;
            }
            return retVal;
        }



        private void addDataToStruct(int rowID, int colID, object data)
        {
            // Builds one HTML data entry holding the value's text; data must not be null, since
            // ToString is called on it.
            SulHTMLClass.dataRows row = SulHTMLClass.initDataRow();
            row.rowID = rowID;
            row.colID = colID;
            row.dataValue = data.ToString();

            addToArray(row);
        }

        private void addToArray(SulHTMLClass.dataRows row)
        {
            // The array starts null and grows by exactly one per call: a new array one longer is
            // made, each existing entry is copied and the new row goes last. Adding n entries
            // therefore copies about n²/2 elements in all, so 1,000 cells cost about 500,000
            // copies.
            if (mTableData.rowData == null)
            {
                mTableData.rowData = new SulHTMLClass.dataRows[1];
                mTableData.rowData[0] = row;
            }
            else
            {
                SulHTMLClass.dataRows[] tmpList = new SulHTMLClass.dataRows[mTableData.rowData.Length + 1];
                for (int i = 0; i < mTableData.rowData.Length; i++)
                {
                    tmpList[i] = mTableData.rowData[i];
                }
                tmpList[mTableData.rowData.Length] = row;
                mTableData.rowData = tmpList;
            }
        }

        private void addFormattingToStruct(int rowID, int colID, string style)
        {
            // Wraps a row, a column and a CSS string into a formatting entry and appends it; -1 in
            // rowID or colID means the whole column or the whole row.
            SulHTMLClass.cellFormatting cellFormat = SulHTMLClass.initFormatting();
            cellFormat.rowID = rowID;
            cellFormat.colID = colID;
            cellFormat.formatValue = style;

            addFormattingToArray(cellFormat);
        }

        private void addFormattingToArray(SulHTMLClass.cellFormatting format)
        {
            // Same grow-by-one copy as addToArray, so entries keep call order and a later entry
            // for a cell comes after an earlier one.
            if (mTableData.cellFormat == null)
            {
                mTableData.cellFormat = new SulHTMLClass.cellFormatting[1];
                mTableData.cellFormat[0] = format;
            }
            else
            {
                SulHTMLClass.cellFormatting[] tmpList = new SulHTMLClass.cellFormatting[mTableData.cellFormat.Length + 1];
                for (int i = 0; i < mTableData.cellFormat.Length; i++)
                {
                    tmpList[i] = mTableData.cellFormat[i];
                }
                tmpList[mTableData.cellFormat.Length] = format;
                mTableData.cellFormat = tmpList;
            }
        }
    }
}
