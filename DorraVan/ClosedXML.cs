/*
 * Builds Excel report files with ClosedXML and reads spreadsheets to import contacts, company
 * accounts, products, stock counts and revenue projections into the database. For reports, the
 * constructor creates a workbook, a first sheet and a time-stamped output path. The cell, formula,
 * style and page methods all act on the one current sheet held in mWorkSheet. showExcel or
 * SaveExcel then protect the sheets when the venue asks for it, save the file and, for showExcel,
 * open it. For imports, each Import method loads a file into the same workbook and sheet fields,
 * turns a fixed block of the first sheet into a DataTable of strings through import, and walks its
 * rows, saving through SdlDB.DBServer and refreshing SdlCache lists as it goes. Because imports
 * replace the workbook and both saves move the current sheet to the first one, report calls made
 * after an import or a save act on a different workbook or sheet than before.
 */
using System;
using System.IO;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using SemperWCF = JalvaVel.LordaliaWCF;

using ClosedXML.Excel;

namespace DorraVan
{
    /// <summary>
    /// One instance holds one workbook and one current sheet at a time. Every cell, style and page
    /// method writes to the current sheet, so callers switch with addSheet or setActiveSheet before
    /// writing to another one.
    /// </summary>
    public class ClosedXML
    {
        /// <summary>
        /// Full path of the output file, built in the constructor. showExcel may change its
        /// extension to .xls when it renames the saved file, and later messages use the new name.
        /// </summary>
        private string mFileName;
        /// <summary>
        /// Highest column written through setCellValue. Formulas, styles and setRow don't raise it,
        /// so it only reflects plain value writes.
        /// </summary>
        private int mLastCol = 0;
        /// <summary>
        /// Highest row written through setCellValue or setRow; formulas and styles don't raise it.
        /// </summary>
        private int mLastRow = 0;
        /// <summary>
        /// Replaced by each import method with the file being read. Set to null when the
        /// constructor, showExcel or SaveExcel fails, after which any method that uses it throws.
        /// </summary>
        private XLWorkbook mWorkBook;
        /// <summary>
        /// The sheet all formatting methods act on. addSheet, setActiveSheet and the import methods
        /// reassign it, and both save methods leave it on the first sheet.
        /// </summary>
        private IXLWorksheet mWorkSheet;

        /// <summary>
        /// Read-only view of mLastCol; 0 until a value has been written.
        /// </summary>
        public int LastCol
        {
            get { return mLastCol; }
        }
        /// <summary>
        /// Read-only view of mLastRow; 0 until a value or row has been written.
        /// </summary>
        public int LastRow
        {
            get { return mLastRow; }
        }

        /// <summary>
        /// Filled by ImportProducts with each product it created and saved in that run; replaced by
        /// a new list at the start of every call.
        /// </summary>
        public List<JalvaVel.LordaliaWCF.BrameviaProduct> AddedProducts { get; set; }
        /// <summary>
        /// Filled by ImportProducts with sheet products whose name already matched a cached
        /// product, case-insensitively after trimming. These are never saved.
        /// </summary>
        public List<JalvaVel.LordaliaWCF.BrameviaProduct> ExistingProducts { get; set; }

        /// <summary>
        /// Builds a time-stamped path in the Custom/Temp folder under the reports path and removes
        /// any file already at that path. It then creates a workbook with an 8-point default font
        /// and one sheet named after the report.
        /// </summary>
        public ClosedXML(string pReportName)
        {
            // A slash would act as a folder separator in the path, so it becomes a dash. addSheet
            // cleans the sheet name again through doReplace.
            if (pReportName.Contains("/"))
                pReportName = pReportName.Replace('/', '-');
            try
            {
                // DefaultReportsPath is joined by plain concatenation, so it must already end with
                // a separator for the file to land in its Custom subfolder.
                mFileName = JalvaVel.SdlDB.DefaultReportsPath + "Custom" + Path.DirectorySeparatorChar + "Temp" + Path.DirectorySeparatorChar + pReportName + "_";
                // The stamp reads name_day_month_year_hour_minute_second.xlsx with no leading
                // zeros, each part taken from DateTime.Now separately. Two reports of the same
                // name made within one second share a path, and the delete below removes the
                // earlier file.
                mFileName += DateTime.Now.Day + "_";
                mFileName += DateTime.Now.Month + "_";
                mFileName += DateTime.Now.Year + "_";
                mFileName += DateTime.Now.Hour + "_";
                mFileName += DateTime.Now.Minute + "_";
                mFileName += DateTime.Now.Second;
                mFileName += ".xlsx";

                // Clears the path so SaveAs later writes a fresh file; File.Delete throws if the
                // file is open elsewhere, and the catch below then logs it.
                if (File.Exists(mFileName))
                    File.Delete(mFileName);

                // A workbook-level style, so every sheet added later inherits the 8-point font
                // unless a cell, row or column sets its own size.
                mWorkBook = new XLWorkbook();
                mWorkBook.Style.Font.FontSize = 8;
                addSheet(pReportName);


            }
            catch (Exception ex)
            {
                // On any failure both references are cleared and the error is only logged. The
                // caller isn't told, and later calls that touch the workbook or sheet throw.
                mWorkBook = null;
                mWorkSheet = null;
                JalvaVel.SdlDB.WriteLog(ex, JalvaVel.SdlDB.LogType.Error);
            }
        }

        /// <summary>
        /// Saves the workbook to mFileName and asks the shell to open the file with the program
        /// tied to its extension. Failures are logged and shown to the user in a warning box, not
        /// thrown.
        /// </summary>
        public void showExcel()
        {
            try
            {
                // When the active venue protects reports, every sheet not yet protected gets the
                // super password. Sheets protected earlier keep their own setting.
                if (JalvaVel.SdlDB.DBServer.GetActiveVenue().ProtectReports)
                {
                    foreach (var workSheet in mWorkBook.Worksheets)
                    {
                        if (!workSheet.Protection.IsProtected)
                            workSheet.Protect(JalvaVel.SdlDB.getSuperPassword());
                    }
                }
                // Selecting sheet 1 resets mWorkSheet, so formatting calls made after showExcel
                // act on the first sheet, not on the one written last.
                setActiveSheet(1);
                // SaveAs writes to the path fixed in the constructor; a failure here goes to the
                // outer handler, where the file doesn't exist and the message says saving failed.
                mWorkBook.SaveAs(mFileName);
                // Opening gets its own try, so a failure here leaves the saved file in place and
                // doesn't reach the outer handler, which would clear the workbook.
                try
                {
                    if (File.Exists(mFileName))
                        Process.Start(mFileName);
                }
                catch (Exception e)
                {
                    // Only this error text is handled: the saved .xlsx is renamed to .xls and
                    // opened once more. Any other opening error is ignored without a message.
                    if (e.ToString().Contains("%1 is not a valid Win32 application"))
                    {
                        // File.Move throws when a file with the .xls name already exists, and that
                        // exception reaches the outer handler.
                        File.Move(mFileName, mFileName.Replace(".xlsx", ".xls"));
                        // mFileName follows the rename so the retry and any later message point at
                        // the .xls file.
                        mFileName = mFileName.Replace(".xlsx", ".xls");
                        if (File.Exists(mFileName))
                            Process.Start(mFileName);
                    }
                }
            }
            catch (Exception e)
            {
                // Clearing both fields means this instance can't be saved or formatted again after
                // a failure.
                mWorkBook = null;
                mWorkSheet = null;
                // The wording depends on whether the file exists at this point: an existing file
                // means saving worked and opening failed.
                string message = "There was a problem while " + (File.Exists(mFileName) ? "Opening the file at: " + mFileName : "Saving the file.");
                JalvaVel.SdlDB.WriteLog(message + "\t\t" + e, JalvaVel.SdlDB.LogType.Error);
                MessageBox.Show(message, "Semper Reports", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Runs the same protection and save steps as showExcel without opening the file. Returns
        /// the saved path, or an empty string when saving failed or the file isn't there
        /// afterwards.
        /// </summary>
        public string SaveExcel()
        {
            try
            {
                if (JalvaVel.SdlDB.DBServer.GetActiveVenue().ProtectReports)
                {
                    foreach (var workSheet in mWorkBook.Worksheets)
                    {
                        if (!workSheet.Protection.IsProtected)
                            workSheet.Protect(JalvaVel.SdlDB.getSuperPassword());
                    }
                }
                // Like showExcel, this also leaves mWorkSheet on the first sheet.
                setActiveSheet(1);
                mWorkBook.SaveAs(mFileName);
                // The path is returned only when the file is really on disk after SaveAs;
                // otherwise control falls through to the empty string.
                if (File.Exists(mFileName))
                    return mFileName;
            }
            catch (Exception e)
            {
                // A failed save clears the workbook, so this instance can't retry the save without
                // being rebuilt.
                mWorkBook = null;
                mWorkSheet = null;
                string message = "There was a problem while " + (File.Exists(mFileName) ? "Opening the file at: " + mFileName : "Saving the file.");
                JalvaVel.SdlDB.WriteLog(message + "\t\t" + e, JalvaVel.SdlDB.LogType.Error);
                MessageBox.Show(message, "Semper Reports", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            return string.Empty;
        }

        /// <summary>
        /// Copies a range into a DataTable of strings. Columns are named "1", "2" and so on by
        /// position, and each range row becomes one table row, header rows included. Callers read
        /// cells by zero-based ItemArray index, so sheet column 1 is index 0. Each cell is stored
        /// as the ToString text of its value.
        /// </summary>
        private DataTable import(IXLRange pRange)
        {
            DataTable dt = new DataTable();
            int count = 1;
            foreach (IXLRangeColumn column in pRange.Columns())
            {
                // One table column per range column, so a range of 22 columns always gives
                // ItemArray indexes 0 to 21 even when trailing cells are empty.
                dt.Columns.Add(count.ToString());
                count++;
            }
            foreach (IXLRangeRow excelRow in pRange.Rows())
            {
                dt.Rows.Add();
                // count is reused here as a zero-based column index, while the column names above
                // started from 1.
                count = 0;
                foreach (IXLCell excelColumn in excelRow.Cells())
                {
                    // Writes into the row just added, which is always the last one.
                    dt.Rows[dt.Rows.Count - 1][count] = excelColumn.Value.ToString();
                    count++;
                }
            }
            return dt;
        }

        /// <summary>
        /// Reads contacts from the first sheet, columns 1 to 22 starting at row 1, and saves one
        /// contact per row. When a row also has arrival, departure and a room, it books a
        /// reservation for that contact. Problems are logged per row and summed up in one message
        /// at the end.
        /// </summary>
        public void ImportContacts(string pFilePath)
        {
            // The wait dialog is shown for the whole import and updated per row; it is closed on
            // each exit path.
            JalvaVel.SulWaitDiag wait = new SulWaitDiag("Opening Document\n\nPlease wait...", "");
            try
            {
                mWorkBook = new XLWorkbook(pFilePath);
                IXLWorksheets workSheets = mWorkBook.Worksheets;
                mWorkSheet = workSheets.Worksheet(1);
                // On an empty sheet LastRowUsed gives no row, and the outer handler reports the
                // document as one that couldn't be opened.
                int lastRowUsed = mWorkSheet.LastRowUsed().RowNumber();

                // Exactly 22 columns are read, so every ItemArray index used below exists even
                // when trailing cells are empty.
                DataTable dt = import(mWorkSheet.Range(1, 1, lastRowUsed, 22));
                if (dt != null)
                {
                    bool error = false;
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // The label shows the row number among all rows read, skipped rows
                        // included.
                        wait.changeLabel("Importing Contact " + (i + 1) + " of " + dt.Rows.Count + "\n\nPlease wait...");
                        try
                        {
                            // A row without a last name (index 1) is logged, skipped and marks the
                            // run as having errors.
                            if (getValue(dt.Rows[i].ItemArray[1]) == "")
                            {
                                SdlDB.WriteLog(new Exception("Could not import contact " + (i + 1) + " of " + dt.Rows.Count + " -  No Last name specified"), SdlDB.LogType.Error);
                                error = true;
                                continue;
                            }

                            // Each row starts from the object LoadContact returns for -1. An empty
                            // cell leaves that object's field as loaded, since each field is set
                            // only when its cell has text.
                            var contact = SdlDB.DBServer.LoadContact(-1);
                            // Column map by zero-based index: 0 first name, 1 last name, 2 cell
                            // phone, 3 home phone, 4 home fax, 5 work phone, 6 work fax, 7 email,
                            // 8 comment.
                            if (getValue(dt.Rows[i].ItemArray[0]) != string.Empty)
                                contact.Firstname = getValue(dt.Rows[i].ItemArray[0]);
                            if (getValue(dt.Rows[i].ItemArray[1]) != string.Empty)
                                contact.Lastname = getValue(dt.Rows[i].ItemArray[1]);
                            if (getValue(dt.Rows[i].ItemArray[2]) != string.Empty)
                                contact.TelNumberCell = getValue(dt.Rows[i].ItemArray[2]);
                            if (getValue(dt.Rows[i].ItemArray[3]) != string.Empty)
                                contact.TelNumberHome = getValue(dt.Rows[i].ItemArray[3]);
                            if (getValue(dt.Rows[i].ItemArray[4]) != string.Empty)
                                contact.FaxNumberHome = getValue(dt.Rows[i].ItemArray[4]);
                            if (getValue(dt.Rows[i].ItemArray[5]) != string.Empty)
                                contact.TelNumberWork = getValue(dt.Rows[i].ItemArray[5]);
                            if (getValue(dt.Rows[i].ItemArray[6]) != string.Empty)
                                contact.FaxNumberWork = getValue(dt.Rows[i].ItemArray[6]);
                            if (getValue(dt.Rows[i].ItemArray[7]) != string.Empty)
                                contact.EmailAddress = getValue(dt.Rows[i].ItemArray[7]);
                            if (getValue(dt.Rows[i].ItemArray[8]) != string.Empty)
                                contact.Comment = getValue(dt.Rows[i].ItemArray[8]);
                            // Indexes 9 to 13 are postal address lines and 14 to 18 home address
                            // lines. Later non-empty lines are appended after a CRLF, so cells
                            // "Line A", empty, "Line C" give "Line A\r\nLine C".
                            if (getValue(dt.Rows[i].ItemArray[9]) != string.Empty)
                                contact.AddressPostalAddress = getValue(dt.Rows[i].ItemArray[9]);
                            if (getValue(dt.Rows[i].ItemArray[10]) != string.Empty)
                                contact.AddressPostalAddress += "\r\n" + getValue(dt.Rows[i].ItemArray[10]);
                            if (getValue(dt.Rows[i].ItemArray[11]) != string.Empty)
                                contact.AddressPostalAddress += "\r\n" + getValue(dt.Rows[i].ItemArray[11]);
                            if (getValue(dt.Rows[i].ItemArray[12]) != string.Empty)
                                contact.AddressPostalAddress += "\r\n" + getValue(dt.Rows[i].ItemArray[12]);
                            if (getValue(dt.Rows[i].ItemArray[13]) != string.Empty)
                                contact.AddressPostalAddress += "\r\n" + getValue(dt.Rows[i].ItemArray[13]);
                            if (getValue(dt.Rows[i].ItemArray[14]) != string.Empty)
                                contact.AddressHomeAddress = getValue(dt.Rows[i].ItemArray[14]);
                            if (getValue(dt.Rows[i].ItemArray[15]) != string.Empty)
                                contact.AddressHomeAddress += "\r\n" + getValue(dt.Rows[i].ItemArray[15]);
                            if (getValue(dt.Rows[i].ItemArray[16]) != string.Empty)
                                contact.AddressHomeAddress += "\r\n" + getValue(dt.Rows[i].ItemArray[16]);
                            if (getValue(dt.Rows[i].ItemArray[17]) != string.Empty)
                                contact.AddressHomeAddress += "\r\n" + getValue(dt.Rows[i].ItemArray[17]);
                            if (getValue(dt.Rows[i].ItemArray[18]) != string.Empty)
                                contact.AddressHomeAddress += "\r\n" + getValue(dt.Rows[i].ItemArray[18]);

                            // The contact must be saved first, because its ContactID is needed to
                            // link the reservation below.
                            if (SdlDB.DBServer.SaveContact(ref contact, SdlCache.ActiveUserID))
                            {
                                // A reservation is attempted only when arrival (index 19),
                                // departure (20) and room (21) are all filled; otherwise the row
                                // ends with just the contact.
                                if (getValue(dt.Rows[i].ItemArray[19]) != string.Empty &&
                                    getValue(dt.Rows[i].ItemArray[20]) != string.Empty &&
                                    getValue(dt.Rows[i].ItemArray[21]) != string.Empty)
                                {
                                    // Reservation errors are caught here, so a date that can't be
                                    // read is logged without marking error and without the warning
                                    // box of the row's outer handler.
                                    try
                                    {
                                        var reservation = SdlDB.DBServer.LoadReservation();
                                        // getDateValue reads day-first text; see that method for
                                        // the accepted forms.
                                        reservation.DateArrival = getDateValue(dt.Rows[i].ItemArray[19]);
                                        reservation.DateDeparture = getDateValue(dt.Rows[i].ItemArray[20]);
                                        // Only the dates are compared, so a stay that arrives and
                                        // departs on the same day is rejected. The contact itself
                                        // stays saved and only the reservation is skipped.
                                        if (reservation.DateDeparture.Date <= reservation.DateArrival.Date)
                                        {
                                            SdlDB.WriteLog(new Exception("Could not import contact " + contact.Firstname + " " + contact.Lastname + " - Incorrect date format "), SdlDB.LogType.Error);
                                            error = true;
                                            // continue leaves both try blocks and moves on to the
                                            // next sheet row.
                                            continue;
                                        }

                                        string address = getValue(dt.Rows[i].ItemArray[21]);
                                        // The room cell is resolved by name through the cache. A
                                        // result of zero or less means no match, and the
                                        // reservation is skipped after logging.
                                        reservation.ProductID = SdlCache.GetProductID(address);
                                        if (reservation.ProductID <= 0)
                                        {
                                            SdlDB.WriteLog(new Exception("Could not import reservation for contact : " + contact.Firstname + " " + contact.Lastname + "\n could not find room :" + address), SdlDB.LogType.Error);
                                            continue;
                                        }
                                        // The flag is true when CountReservationsOnProduct1
                                        // returns more than zero for this product and date span. A
                                        // clash doesn't stop the reservation from being saved.
                                        reservation.IsTempStorage = SdlDB.DBServer.CountReservationsOnProduct1(reservation.DateArrival,
                                            reservation.DateDeparture, "", "", reservation.ProductID, reservation.ReservationID) > 0;
                                        // Each imported reservation is saved with exactly one
                                        // adult.
                                        reservation.Adults = 1;
                                        // Links the saved contact by its ID before the reservation
                                        // itself is saved.
                                        SdlDB.DBServer.AddContact(ref reservation, contact.ContactID);
                                        if (!SdlDB.DBServer.SaveReservation(ref reservation, SdlCache.ActiveUserID))
                                        {
                                            SdlDB.WriteLog(new Exception("Could not import reservation for contact : " + contact.Firstname + " " + contact.Lastname), SdlDB.LogType.Error);
                                            error = true;
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        SdlDB.WriteLog(e, SdlDB.LogType.Error);
                                    }
                                    
                                }
                            }
                            else
                            {
                                SdlDB.WriteLog(new Exception("Could not import contact : " + contact.Firstname + " " + contact.Lastname), SdlDB.LogType.Error);
                                error = true;
                            }
                        }
                        catch (Exception ex)
                        {
                            // An unexpected error closes the wait dialog and shows a box for that
                            // row, and then the loop goes on with the next row.
                            wait.kill();
                            MessageBox.Show("There was a problem importing the Contact", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            SdlDB.WriteLog(ex, SdlDB.LogType.Error);
                        }
                    }
                    // error covers missing last names, failed contact saves, bad date order and
                    // failed reservation saves.
                    if (error)
                        MessageBox.Show("There was a problem importing some contacts", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    else
                        MessageBox.Show("Contacts imported successfully", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception ex)
            {
                wait.kill();
                MessageBox.Show("There was a problem opening the document", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                SdlDB.WriteLog(ex, SdlDB.LogType.Error);

            }
            wait.kill();
        }

        /// <summary>
        /// Imports counted stock from the first sheet, columns 1 to 8, into a stock-take schedule
        /// for one storage area. Problem rows are collected in pErrorMessage, one per line, and are
        /// not shown to the user. The schedule is marked complete after the loop, even if some rows
        /// failed. Returns false when the document could not be read, which is logged.
        /// </summary>
        public bool ImportStockTake(string pFilePath, int pStockTakeScheduleID, int pStorageAreaID, out string pErrorMessage)
        {
            // Assigned first so it holds a value on every return path, as an out parameter must.
            pErrorMessage = "";
            var wait = new SulWaitDiag("Opening Document\n\nPlease wait...", "");

            try
            {
                mWorkBook = new XLWorkbook(pFilePath);
                var workSheets = mWorkBook.Worksheets;
                mWorkSheet = workSheets.Worksheet(1);
                // Throws on an empty sheet. The outer handler logs this and returns false, and
                // pErrorMessage stays empty.
                int lastRowUsed = mWorkSheet.LastRowUsed().RowNumber();

                // Eight columns: index 0 product name, 3 counted value, 4 small-product name, 6
                // small-product quantity. At least one of indexes 2 to 5 must be filled for a row
                // to count.
                DataTable dt = import(mWorkSheet.Range(1, 1, lastRowUsed, 8));
                if (dt != null)
                {
                    int totalRows = 0;
                    int counter = 0;
                    string ext = Path.GetExtension(pFilePath);
                    if (ext == ".csv")
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            var Row_Split = dt.Rows[i].ItemArray[1].ToString().Split(new char[] { ',' });
                            for (int k = 0; k < Row_Split.Length; k++) //k Starts from 0
                                dt.Rows[i].ItemArray[k + 1] = Row_Split[k].Trim();
                        }
                    }

                    // The loop starts at index 2, so the first two sheet rows are treated as
                    // headings and never imported.
                    for (int i = 2; i < dt.Rows.Count; i++)
                    {
                        BrameviaProduct prod = null;
                        // Before the first counted row the total is computed with the same two
                        // skip rules as below, so the wait label's "n of total" counts only rows
                        // that pass them.
                        if (totalRows == 0)
                        {
                            for (int k = 2; k < dt.Rows.Count; k++)
                            {
                                if (String.IsNullOrEmpty(this.getValue(dt.Rows[k].ItemArray[0])))
                                    continue;

                                if (String.IsNullOrEmpty(this.getValue(dt.Rows[k].ItemArray[2])) && String.IsNullOrEmpty(this.getValue(dt.Rows[k].ItemArray[3])) && String.IsNullOrEmpty(this.getValue(dt.Rows[k].ItemArray[4])) && String.IsNullOrEmpty(this.getValue(dt.Rows[k].ItemArray[5])))
                                    continue;
                                
                                totalRows++;
                            }
                        }
                        
                        try
                        {
                            // Rows without a name, or with all of indexes 2 to 5 empty, are
                            // skipped without adding anything to pErrorMessage.
                            if (String.IsNullOrEmpty(this.getValue(dt.Rows[i].ItemArray[0])))
                                continue;

                            if (String.IsNullOrEmpty(this.getValue(dt.Rows[i].ItemArray[2])) && String.IsNullOrEmpty(this.getValue(dt.Rows[i].ItemArray[3])) && String.IsNullOrEmpty(this.getValue(dt.Rows[i].ItemArray[4])) && String.IsNullOrEmpty(this.getValue(dt.Rows[i].ItemArray[5])))
                                continue;

                            counter++;
                            wait.changeLabel("Importing product " + counter + " of " + totalRows + "\n\nPlease wait...");

                            // A row with neither a count (index 3) nor a small-product quantity
                            // (index 6) is reported as empty and not saved.
                            if (String.IsNullOrEmpty(this.getValue(dt.Rows[i].ItemArray[3])) && String.IsNullOrEmpty(this.getValue(dt.Rows[i].ItemArray[6])))
                            {
                                pErrorMessage = pErrorMessage + "\n" + this.getValue(dt.Rows[i].ItemArray[0]) + " (Value is empty)";
                                continue;
                            }
                            
                            string productName = this.getValue(dt.Rows[i].ItemArray[0]);
                            // Takes the first active stock item whose name is exactly equal; the
                            // comparison is case-sensitive and doesn't trim.
                            foreach (var product in SdlCache.Products)
                            {
                                if (!product.IsActive || !product.IsStockItem)
                                    continue;

                                if (product.Name == productName)
                                {
                                    prod = product;
                                    break;
                                }
                            }

                            if (prod == null)
                            {
                                pErrorMessage = pErrorMessage + "\n" + productName + " (Could not find product)";
                                continue;
                            }

                            // The counted value starts at zero when index 3 is empty, so a row
                            // with only a small-product quantity records just that part.
                            // Convert.ToDecimal uses the current culture, and text that isn't a
                            // number throws into the row's catch.
                            decimal decim = new decimal();
                            string decimalValue = this.getValue(dt.Rows[i].ItemArray[3]);
                            if (!string.IsNullOrEmpty(decimalValue))
                                decim = Convert.ToDecimal(decimalValue);

                            // Scales the counted figure by measurement type. Count truncates
                            // toward zero, so 2.7 becomes 2. Weight and volume multiply bulk
                            // products by 1,000,000 and 1,000; other products are multiplied by
                            // SalesQuantity when it is above zero, so 2 with SalesQuantity 750
                            // gives 1500, and otherwise the figure is kept. Any other type leaves
                            // it unchanged.
                            switch (prod.MeasurementTypeID)
                            {
                                case (int)JalvaVel.LordaliaWCF.Enums.MeasurementTypes.Count:
                                    decim = (int)decim;
                                    break;
                                case (int)JalvaVel.LordaliaWCF.Enums.MeasurementTypes.Weight:
                                    if (prod.IsBulkProduct)
                                        decim = (decim * 1000000);
                                    else if (prod.SalesQuantity > 0)
                                        decim = (decim * prod.SalesQuantity);
                                    break;
                                case (int)JalvaVel.LordaliaWCF.Enums.MeasurementTypes.Volume:
                                    if (prod.IsBulkProduct)
                                        decim = (decim * 1000);
                                    else if (prod.SalesQuantity > 0)
                                        decim = (decim * prod.SalesQuantity);
                                    break;
                            }

                            //If there is a small product and a quantity, their amount is added to the counted stock
                            if (!string.IsNullOrEmpty(this.getValue(dt.Rows[i].ItemArray[4])) && !string.IsNullOrEmpty(this.getValue(dt.Rows[i].ItemArray[6])))
                            {
                                BrameviaProduct subProduct = null;
                                try
                                {
                                    string smallProductName = this.getValue(dt.Rows[i].ItemArray[4]);
                                    // Looks up an active small product by exact name. When none
                                    // matches, nothing is added and nothing is reported.
                                    subProduct = SdlCache.Products.FirstOrDefault(p => p.IsSmallProduct && p.IsActive && p.Name == smallProductName);
                                    if (subProduct != null)
                                    {
                                        // The quantity is multiplied by the small product's
                                        // SalesQuantity and added, e.g. 1500 plus 3 × 250 gives
                                        // 2250. With a SalesQuantity of zero or less the quantity
                                        // is ignored.
                                        decimal quantity = Convert.ToDecimal(this.getValue(dt.Rows[i].ItemArray[6]));
                                        if (subProduct.SalesQuantity > 0)
                                            decim = decim + (quantity * subProduct.SalesQuantity);
                                    }
                                }
                                catch(Exception importException)
                                {
                                    // A failure here is reported under the small product's name
                                    // and the main count is still saved. When the lookup itself
                                    // failed, subProduct is null and nothing is reported.
                                    if(subProduct != null)
                                        pErrorMessage = pErrorMessage + "\n" + subProduct.Name + " (" + importException.Message + ")";
                                }
                            }
                            
                            // One recording per row, stamped with the current time, the active
                            // user and the given storage area.
                            SdlDB.DBServer.SaveStockTakeRecording(pStockTakeScheduleID, prod.ProductID, SdlCache.ActiveUserID, System.DateTime.Now, decim, pStorageAreaID);
                        }
                        catch (Exception ex)
                        {
                            // Once the product is known, a failure removes it from this schedule's
                            // stock list and reports the exception message. Failures before the
                            // product is found are dropped without a report.
                            if (prod != null)
                            {
                                SdlDB.DBServer.RemoveProductFromStockList(pStockTakeScheduleID, prod.ProductID);
                                pErrorMessage = pErrorMessage + "\n" + prod.Name + " (" + ex.Message + ")";
                            }
                        }
                    }
                    // The activity entry is written only when CompleteStockTakeSchedule reports
                    // success; its result doesn't change the return value.
                    if (SdlDB.DBServer.CompleteStockTakeSchedule(pStockTakeScheduleID, SdlCache.ActiveUserID))
                        SdlDB.DBServer.AddActivity("User completed stock take #" + pStockTakeScheduleID, JalvaVel.LordaliaWCF.Enums.ActivityCategory.StockTake, -1, SdlCache.ActiveUserID);
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, SdlDB.LogType.Error);
                wait.kill();
                return false;
            }
            wait.kill();
            return true;
        }

        /// <summary>
        /// Reads accounts from the first sheet, columns 1 to 17 from row 1, and saves one account
        /// per row that has a name. It ends with a box giving how many rows were saved out of all
        /// rows read.
        /// </summary>
        public void ImportCompanies(string pFilePath)
        {
            JalvaVel.SulWaitDiag wait = new SulWaitDiag("Opening Document\n\nPlease wait...", "");
            int rowsSaved = 0;
            int totalRows = 0;
            try
            {
                mWorkBook = new XLWorkbook(pFilePath);
                IXLWorksheets workSheets = mWorkBook.Worksheets;
                mWorkSheet = workSheets.Worksheet(1);
                int lastRowUsed = mWorkSheet.LastRowUsed().RowNumber();

                DataTable dt = import(mWorkSheet.Range(1, 1, lastRowUsed, 17));
                // totalRows counts every row read, including rows skipped below for having no
                // name.
                totalRows = dt.Rows.Count;
                if (dt != null)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        wait.changeLabel("Importing Account " + (i + 1) + " of " + dt.Rows.Count + "\n\nPlease wait...");
                        try
                        {
                            // Rows with an empty name (index 0) are skipped, but they still count
                            // in totalRows.
                            if (getValue(dt.Rows[i].ItemArray[0]) == "")
                                continue;
                            var account = SdlDB.DBServer.LoadAccount(-1);
                            // Every imported account gets accountTypeID 3, whatever the sheet
                            // says.
                            account.accountTypeID = 3;
                            if (getValue(dt.Rows[i].ItemArray[0]) != string.Empty)
                                account.name = getValue(dt.Rows[i].ItemArray[0]);
                            // Country cells (indexes 1, 7 and 12) are matched to cached countries
                            // by exact, case-sensitive name. An unknown name leaves the field as
                            // loaded.
                            if (getValue(dt.Rows[i].ItemArray[1]) != string.Empty)
                            {
                                foreach (SdlCountry country in SdlCache.Countries)
                                {
                                    if (country.Name == getValue(dt.Rows[i].ItemArray[1]))
                                    {
                                        account.countryID = country.ID;
                                        break;
                                    }
                                }
                            }
                            // Index 2 is the account number, 3 the VAT number, 4 phone, 5 fax and
                            // 6 email.
                            if (getValue(dt.Rows[i].ItemArray[2]) != string.Empty)
                                account.AccountNumber = getValue(dt.Rows[i].ItemArray[2]);
                            if (getValue(dt.Rows[i].ItemArray[3]) != string.Empty)
                            {
                                // Any VAT number also marks the account as taxed; an empty cell
                                // leaves Taxed as loaded.
                                account.VATRegNumber = getValue(dt.Rows[i].ItemArray[3]);
                                account.Taxed = true;
                            }
                            if (getValue(dt.Rows[i].ItemArray[4]) != string.Empty)
                                account.telNo = getValue(dt.Rows[i].ItemArray[4]);
                            if (getValue(dt.Rows[i].ItemArray[5]) != string.Empty)
                                account.faxNo = getValue(dt.Rows[i].ItemArray[5]);
                            if (getValue(dt.Rows[i].ItemArray[6]) != string.Empty)
                                account.emailAddress = getValue(dt.Rows[i].ItemArray[6]);
                            
                            if (getValue(dt.Rows[i].ItemArray[7]) != string.Empty)
                            {
                                foreach (SdlCountry country in SdlCache.Countries)
                                {
                                    if (country.Name == getValue(dt.Rows[i].ItemArray[7]))
                                    {
                                        account.AddressPostalCntryID = country.ID;
                                        break;
                                    }
                                }
                            }
                            // Indexes 7 to 11 form the postal address (country, province, city,
                            // address, code) and 12 to 16 the work address in the same order.
                            if (getValue(dt.Rows[i].ItemArray[8]) != string.Empty)
                                account.AddressPostalProv = getValue(dt.Rows[i].ItemArray[8]);
                            if (getValue(dt.Rows[i].ItemArray[9]) != string.Empty)
                                account.AddressPostalCity = getValue(dt.Rows[i].ItemArray[9]);
                            if (getValue(dt.Rows[i].ItemArray[10]) != string.Empty)
                                account.AddressPostalAddress = getValue(dt.Rows[i].ItemArray[10]);
                            if (getValue(dt.Rows[i].ItemArray[11]) != string.Empty)
                                account.AddressPostalCode = getValue(dt.Rows[i].ItemArray[11]);
                            if (getValue(dt.Rows[i].ItemArray[12]) != string.Empty)
                            {
                                foreach (SdlCountry country in SdlCache.Countries)
                                {
                                    if (country.Name == getValue(dt.Rows[i].ItemArray[12]))
                                    {
                                        account.AddressWorkCntryID = country.ID;
                                        break;
                                    }
                                }
                            }
                            if (getValue(dt.Rows[i].ItemArray[13]) != string.Empty)
                                account.AddressWorkProv = getValue(dt.Rows[i].ItemArray[13]);
                            if (getValue(dt.Rows[i].ItemArray[14]) != string.Empty)
                                account.AddressWorkCity = getValue(dt.Rows[i].ItemArray[14]);
                            if (getValue(dt.Rows[i].ItemArray[15]) != string.Empty)
                                account.AddressWorkAddress = getValue(dt.Rows[i].ItemArray[15]);
                            if (getValue(dt.Rows[i].ItemArray[16]) != string.Empty)
                                account.AddressWorkCode = getValue(dt.Rows[i].ItemArray[16]);

                            // Only a successful save counts toward the final total.
                            if (SdlDB.DBServer.SaveAccount(ref account, SdlCache.ActiveUserID))
                                rowsSaved++;

                            // The accounts cache is reloaded after every named row, saved or not,
                            // so it includes each new account before the next row is read.
                            SdlCache.Accounts = SdlDB.DBServer.LoadAllAccounts();
                        }
                        catch (Exception ex)
                        {
                            // Row errors are only logged; the final count shows how many rows were
                            // not saved.
                            SdlDB.WriteLog(ex, SdlDB.LogType.Error);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                wait.kill();
                MessageBox.Show("There was a problem opening the document", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                SdlDB.WriteLog(ex, SdlDB.LogType.Error);
            }
            wait.kill();
            // Shown on every path, also after the document failed to open, when it reads 0 of 0
            // rows.
            MessageBox.Show("Saved " + rowsSaved + " of " + totalRows + " rows", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Reads products from the first sheet, columns 1 to 14 from row 1, creating missing
        /// product types and subcategories on the way, and saves each product whose name isn't yet
        /// known. Created products go to AddedProducts and known ones to ExistingProducts.
        /// </summary>
        public void ImportProducts(string pFilePath)
        {
            JalvaVel.SulWaitDiag wait = new SulWaitDiag("Opening Document\n\nPlease wait...", "");
            this.AddedProducts = new List<BrameviaProduct>();
            this.ExistingProducts = new List<BrameviaProduct>();
            
            try
            {
                mWorkBook = new XLWorkbook(pFilePath);
                IXLWorksheets workSheets = mWorkBook.Worksheets;
                mWorkSheet = workSheets.Worksheet(1);
                int lastRowUsed = mWorkSheet.LastRowUsed().RowNumber();

                DataTable dt = import(mWorkSheet.Range(1, 1, lastRowUsed, 14));
                if (dt != null)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        wait.changeLabel("Importing Product " + (i + 1) + " of " + dt.Rows.Count + "\n\nPlease wait...");
                        try
                        {
                            // Rows need a product type (index 0) and a product name (index 2);
                            // otherwise they are skipped without any record in either list.
                            if (getValue(dt.Rows[i].ItemArray[0]) == "")
                                continue;
                            
                            if (getValue(dt.Rows[i].ItemArray[2]) == "")
                                continue;
                            
                            // Fresh objects for every row; the subcategory keeps its loaded values
                            // when index 1 is empty.
                            var subCategory = SdlDB.DBServer.LoadSubCategory();
                            var product = SdlDB.DBServer.LoadProduct2();
                            var productType = SdlDB.DBServer.LoadProductType();

                            if (getValue(dt.Rows[i].ItemArray[0]) != string.Empty)
                            {
                                productType.Name = getValue(dt.Rows[i].ItemArray[0]);
                                productType.Description = productType.Name;
                                bool productTypeExists = false;
                                if (SdlCache.ProductTypes != null)
                                {
                                    foreach (BrameviaProductType type in SdlCache.ProductTypes)
                                    {
                                        // Product types, subcategories and products are all
                                        // matched case-insensitively after trimming both sides, so
                                        // " Bar" and "bar" count as the same name.
                                        if (string.Compare(type.Name.Trim(), productType.Name.Trim(), true) == 0)
                                        {
                                            productTypeExists = true;
                                            productType.ProductTypeID = type.ProductTypeID;
                                            break;
                                        }
                                    }
                                }
                                // A missing type is saved with ID -1 for the active venue and the
                                // cache reloaded. If that save fails, the whole row is skipped.
                                if (!productTypeExists)
                                {
                                    productType.ProductTypeID = -1;
                                    productType.VenueID = SdlCache.ActiveVenueID;
                                    if (SdlDB.DBServer.SaveProductType(ref productType))
                                        SdlCache.ProductTypes = SdlDB.DBServer.LoadAllProductTypes1();
                                    else
                                        continue;
                                }

                                if (getValue(dt.Rows[i].ItemArray[1]) != string.Empty)
                                {
                                    subCategory.Name = getValue(dt.Rows[i].ItemArray[1]);
                                    subCategory.Description = subCategory.Name;
                                    bool subCategoryExists = false;
                                    if (SdlCache.SubCategories != null)
                                    {
                                        foreach (SubCategory cat in SdlCache.SubCategories)
                                        {
                                            if (string.Compare(cat.Name.Trim(), subCategory.Name.Trim(), true) == 0)
                                            {
                                                subCategoryExists = true;
                                                subCategory.SubCategoryID = cat.SubCategoryID;
                                                break;
                                            }
                                        }
                                    }
                                    // A missing subcategory is saved under this row's product
                                    // type, and the cache is reloaded so later rows find it.
                                    if (!subCategoryExists)
                                    {
                                        subCategory.SubCategoryID = -1;
                                        subCategory.ProductTypeID = productType.ProductTypeID;
                                        SdlDB.DBServer.SaveSubCategory(ref subCategory);
                                        SdlCache.SubCategories = SdlDB.DBServer.LoadAllSubCategories();
                                    }
                                }

                                // The product takes the type and subcategory IDs found or created
                                // above.
                                product.SubCategoryID = subCategory.SubCategoryID;
                                product.ProductTypeID = productType.ProductTypeID;

                                if (getValue(dt.Rows[i].ItemArray[2]) != string.Empty)
                                {
                                    product.Name = getValue(dt.Rows[i].ItemArray[2]);
                                    // Description falls back to the name when index 3 is empty.
                                    if (getValue(dt.Rows[i].ItemArray[3]) == string.Empty)
                                        product.Description = product.Name;
                                    else
                                        product.Description = getValue(dt.Rows[i].ItemArray[3]);

                                    bool productExists = false;
                                    // Checked against all cached products, active or not. Because
                                    // the cache is reloaded after each save below, a name repeated
                                    // later in the same sheet lands in ExistingProducts.
                                    if (SdlCache.Products != null)
                                    {
                                        foreach (var p in SdlCache.Products)
                                        {
                                            if (string.Compare(p.Name.Trim(), product.Name.Trim(), true) == 0)
                                            {
                                                productExists = true;
                                                break;
                                            }
                                        }
                                    }


                                    if (!productExists)
                                    {
                                        decimal price;
                                        price = 0;
                                        bool availableToSell = false;
                                        bool availableToBuy = false;
                                        bool StockIssue = false;
                                        bool prod_Stock = false;
                                        bool IsRecipeProd = false;
                                        bool IsBulkProd = false;
                                        string meastype = string.Empty;
                                        string meascat = string.Empty;
                                        string barcode = string.Empty;

                                        // Index 4 is the price, 5 to 10 are flags (sell, buy,
                                        // stock issue, stock item, recipe, bulk), 11 measurement
                                        // type, 12 measurement name, 13 barcode. A flag counts as
                                        // yes for any non-blank text, whatever it says. The price
                                        // parses with the current culture and stays 0 when it
                                        // can't be parsed.
                                        decimal.TryParse(getValue(dt.Rows[i].ItemArray[4]), out price);
                                        availableToSell = (!string.IsNullOrEmpty(getValue(dt.Rows[i].ItemArray[5]).Trim()));
                                        availableToBuy = (!string.IsNullOrEmpty(getValue(dt.Rows[i].ItemArray[6]).Trim()));
                                        StockIssue = (!string.IsNullOrEmpty(getValue(dt.Rows[i].ItemArray[7]).Trim()));
                                        prod_Stock = (!string.IsNullOrEmpty(getValue(dt.Rows[i].ItemArray[8]).Trim()));
                                        IsRecipeProd = (!string.IsNullOrEmpty(getValue(dt.Rows[i].ItemArray[9]).Trim()));
                                        IsBulkProd = (!string.IsNullOrEmpty(getValue(dt.Rows[i].ItemArray[10]).Trim()));
                                        meastype = getValue(dt.Rows[i].ItemArray[11]).Trim().ToUpper();
                                        meascat = getValue(dt.Rows[i].ItemArray[12]).Trim();
                                        barcode = getValue(dt.Rows[i].ItemArray[13]);


                                        // Not sellable means NeverSold. A sellable stock item gets
                                        // price 0, and any other sellable product gets the sheet
                                        // price.
                                        product.NeverSold = !availableToSell;
                                        if (availableToSell)
                                            product.Price = prod_Stock ? 0 : price;
                                        if (availableToBuy)
                                        {
                                            product.CanBePurchased = true;
                                        }
                                        if (StockIssue)
                                        {
                                            product.NeverIssued = false;
                                        }
                                        // A stock item is never a recipe, even with the recipe
                                        // flag also set, because the recipe branch below only runs
                                        // for rows that aren't stock items.
                                        if (prod_Stock)
                                        {
                                            product.IsStockItem = true;
                                            product.ReOrderLevel = 0;
                                            product.IsRecipe = false;
                                        }
                                        if (IsRecipeProd)
                                        {
                                            if (!prod_Stock)
                                            {
                                                product.IsRecipe = true;
                                                product.IsStockItem = false;
                                                product.CanBePurchased = false;
                                                product.IsBulkProduct = false;
                                            }
                                        }

                                        // Bulk needs a measurement type and applies only to
                                        // products that are neither sellable nor recipes. It then
                                        // forces purchasable and never sold, and makes the product
                                        // issuable only when it is also a stock item.
                                        if (IsBulkProd && !string.IsNullOrEmpty(meastype))
                                        {
                                            if (!availableToSell && !IsRecipeProd)
                                            {
                                                product.IsBulkProduct = true;
                                                product.CanBePurchased = true;
                                                product.NeverSold = true;
                                                product.NeverIssued = !prod_Stock;
                                            }
                                        }
                                        
                                        // A type containing V means volume and one containing W
                                        // means weight, checked in that order, so text with both
                                        // letters counts as volume. Anything else leaves the
                                        // product without a measurement.
                                        if (!string.IsNullOrEmpty(meastype))
                                        {
                                            int measType = -1;
                                            int measCategory = -1;
                                            int hundredUnit = 0;
                                            string measHundred = meascat;
                                            string unspecified = "Unspecified";
                                            if (meastype.Contains("V"))
                                            {
                                                measType = (int)SemperWCF.Enums.MeasurementTypes.Volume;
                                                // Bulk rows take the entry named Unspecified. Other
                                                // rows take the entry whose name equals index 12
                                                // exactly, or the first listed entry when index 12
                                                // is empty. The chosen entry's amount becomes
                                                // SalesQuantity.
                                                foreach (var volume in SdlCache.ProductVolumes)
                                                {
                                                    //For those without a defined measurement
                                                    if (IsBulkProd && volume.Name == unspecified)
                                                    {
                                                        measCategory = volume.VolumeID;
                                                        hundredUnit = volume.AmountInML;
                                                        break;
                                                    }

                                                    //For those with a defined measurement
                                                    if (!IsBulkProd)
                                                    {
                                                        if (string.IsNullOrEmpty(measHundred))
                                                        {
                                                            measCategory = volume.VolumeID;
                                                            hundredUnit = volume.AmountInML;
                                                            break;
                                                        }
                                                        else if (volume.Name == measHundred)
                                                        {
                                                            measCategory = volume.VolumeID;
                                                            hundredUnit = volume.AmountInML;
                                                            break;
                                                        }
                                                    }
                                                }
                                            }
                                            else if (meastype.Contains("W"))
                                            {
                                                measType = (int)SemperWCF.Enums.MeasurementTypes.Weight;
                                                // Same selection as for volume, over the weight list
                                                // and its AmountInMG.
                                                foreach (var weight in SdlCache.ProductWeights)
                                                {
                                                    if (IsBulkProd && weight.Name == unspecified)
                                                    {
                                                        measCategory = weight.WeightID;
                                                        hundredUnit = weight.AmountInMG;
                                                        break;
                                                    }
                                                    //For those with a defined measurement
                                                    if (!IsBulkProd)
                                                    {
                                                        if (string.IsNullOrEmpty(measHundred))
                                                        {
                                                            measCategory = weight.WeightID;
                                                            hundredUnit = weight.AmountInMG;
                                                            break;
                                                        }
                                                        else if (weight.Name == measHundred)
                                                        {
                                                            measCategory = weight.WeightID;
                                                            hundredUnit = weight.AmountInMG;
                                                            break;
                                                        }
                                                    }
                                                }
                                            }
                                            // Nothing is set unless a matching entry was found, so
                                            // an unknown measurement name leaves the product
                                            // unmeasured without any report.
                                            if (measType > 0 && measCategory > 0)
                                            {
                                                product.SalesQuantity = hundredUnit;
                                                product.MeasurementTypeID = measType;
                                                product.MeasurementID = measCategory;
                                            }
                                        }
                                        // An empty barcode cell leaves BarCode as loaded.
                                        if (!string.IsNullOrEmpty(barcode))
                                        {
                                            product.BarCode = barcode;
                                        }

                                        // The follow-up steps need both a successful save and a
                                        // positive ProductID set by the save.
                                        if (SdlDB.DBServer.SaveProduct(ref product) && product.ProductID > 0)
                                        {
                                            // add product to rate plan
                                            if (!product.NeverSold)
                                            {
                                                if (SdlCache.RateNames != null)
                                                {
                                                    // Uses the venue's default rate name, or the first
                                                    // cached one when the default isn't found. The
                                                    // product is added once and the rate name saved.
                                                    BrameviaRateName rateName = SdlCache.RateNames.Find(a => a.RateNameID == SdlCache.ActiveVenueDefaultRateNameID)
                                                        ?? SdlCache.RateNames.First();

                                                    if (!rateName.ProductIDs.Contains(product.ProductID))
                                                    {
                                                        rateName.ProductIDs.Add(product.ProductID);
                                                        SdlDB.DBServer.SaveRateName(ref rateName);
                                                    }
                                                }

                                                // add product month rate 
                                                SdlDB.DBServer.UpdateProductMonthRate(product.ProductID, -1, SdlCache.ActiveVenueDefaultRateNameID, 12, product.Price);
                                            }

                                            // Reloading the cache here makes later rows see this
                                            // product, which is how repeated names in one sheet
                                            // are caught.
                                            SdlCache.Products = SdlDB.DBServer.LoadAllProducts();

                                            this.AddedProducts.Add(product);
                                        }
                                    }
                                    else
                                    {
                                        this.ExistingProducts.Add(product);
                                    }
                                }
                            }                            
                        }
                        catch (Exception ex)
                        {
                            // A row error closes the wait dialog and shows a box, and the loop
                            // then moves on to the next row.
                            wait.kill();
                            MessageBox.Show("There was a problem importing the products", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            SdlDB.WriteLog(ex, SdlDB.LogType.Error);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                wait.kill();
                MessageBox.Show("There was a problem opening the document", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                SdlDB.WriteLog(ex, SdlDB.LogType.Error);
            }
            wait.kill();
        }
        /// <summary>
        /// Reads revenue projections from the first sheet, 25 columns from row 2, and builds all
        /// rows in memory before inserting them one by one into SdlRevenue with IDs from its
        /// sequence, updating the sequence at the end. Any failure is rethrown wrapped in a new
        /// exception rather than shown.
        /// </summary>
        public void ImportRevenueProjections(string pFilePath)
        {

            List<RevenueStruct> data = new List<RevenueStruct>();
            // IDs start at the table's stored next value (SsSequences).
            int RevID;
            RevenueStruct rev;
            try
            {
                RevID = JalvaVel.SdlDB.DBServer.GetnextValueSequence("SdlRevenue");
                rev = new RevenueStruct();
                rev.ConfirmedAmounts = new decimal[12];
                rev.ProvisionalAmounts = new decimal[12];
                mWorkBook = new XLWorkbook(pFilePath);
                IXLWorksheets workSheets = mWorkBook.Worksheets;
                mWorkSheet = workSheets.Worksheet(1);
                int lastRowUsed = mWorkSheet.LastRowUsed().RowNumber();

                // Starts at row 2, so the first sheet row is taken as a heading.
                DataTable dt = import(mWorkSheet.Range(2, 1, lastRowUsed, 25));
                if (dt != null)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        //populate struct from spread sheet...
                        rev = new RevenueStruct();
                        rev.ConfirmedAmounts = new decimal[12];
                        rev.ProvisionalAmounts = new decimal[12];
                        rev.RevenueID = RevID;
                        // Each row takes the next ID in turn.
                        RevID = RevID + 1;
                        const Char separator = '/';
                        string x = getValue(dt.Rows[i].ItemArray[0]);
                        // The first cell must be day/month/year text: part 2 is the year, part 1
                        // the month and part 0 the day. A value without two slashes throws, and
                        // the import stops before anything is written.
                        string[] test = x.Split(separator);
                        rev.RevenueDate = new DateTime(Convert.ToInt32(test[2]), Convert.ToInt32(test[1]), Convert.ToInt32(test[0]));

                        // Indexes 1 to 12 hold confirmed amounts and 13 to 24 provisional ones,
                        // one per month slot. Convert.ToDecimal on an empty cell throws, which
                        // also stops the import before any insert.
                        for (int d = 0; d < 12; d++)
                        {
                            rev.ConfirmedAmounts[d] = Convert.ToDecimal(getValue(dt.Rows[i].ItemArray[d + 1]));
                        }
                        for (int d = 0; d < 12; d++)
                        {
                            rev.ProvisionalAmounts[d] = Convert.ToDecimal(getValue(dt.Rows[i].ItemArray[d + 13]));
                        }
                        data.Add(rev);
                    };

                    //clean up excel stuff so that no lock is left...
                    mWorkSheet = null;
                    // Every value is passed as a parameter; the 26 names here match the 26
                    // parameters added below.
                    string sqlcmd = @"INSERT INTO SdlRevenue (RevenueID, RevenueDate, ConfirmedAmount1, ConfirmedAmount2, ConfirmedAmount3, ConfirmedAmount4, ConfirmedAmount5, ConfirmedAmount6, ConfirmedAmount7, ConfirmedAmount8, ConfirmedAmount9, ConfirmedAmount10, ConfirmedAmount11, ConfirmedAmount12,
ProvisionalAmount1, ProvisionalAmount2, ProvisionalAmount3, ProvisionalAmount4, ProvisionalAmount5, ProvisionalAmount6, ProvisionalAmount7, ProvisionalAmount8, ProvisionalAmount9, ProvisionalAmount10, ProvisionalAmount11, ProvisionalAmount12) VALUES 
(@RevenueID, @Date, @ConfirmedAmount1, @ConfirmedAmount2, @ConfirmedAmount3, @ConfirmedAmount4, @ConfirmedAmount5, @ConfirmedAmount6, @ConfirmedAmount7, @ConfirmedAmount8, @ConfirmedAmount9, @ConfirmedAmount10, @ConfirmedAmount11, @ConfirmedAmount12,
@ProvisionalAmount1, @ProvisionalAmount2, @ProvisionalAmount3, @ProvisionalAmount4, @ProvisionalAmount5, @ProvisionalAmount6, @ProvisionalAmount7, @ProvisionalAmount8, @ProvisionalAmount9, @ProvisionalAmount10, @ProvisionalAmount11, @ProvisionalAmount12)";

                    foreach (var projection in data)
                    {
                        var revenueParams = new System.Collections.Generic.List<SemperWCF.Structs.DBParam>();
                        revenueParams.Add(new SemperWCF.Structs.DBParam { Name = "@RevenueID", Value = projection.RevenueID, DBType = System.Data.SqlDbType.Int });
                        revenueParams.Add(new SemperWCF.Structs.DBParam { Name = "@Date", Value = projection.RevenueDate, DBType = System.Data.SqlDbType.DateTime });
                        revenueParams.Add(new SemperWCF.Structs.DBParam { Name = "@ConfirmedAmount1", Value = projection.ConfirmedAmounts[0], DBType = System.Data.SqlDbType.Money });
                        revenueParams.Add(new SemperWCF.Structs.DBParam { Name = "@ConfirmedAmount2", Value = projection.ConfirmedAmounts[1], DBType = System.Data.SqlDbType.Money });
                        revenueParams.Add(new SemperWCF.Structs.DBParam { Name = "@ConfirmedAmount3", Value = projection.ConfirmedAmounts[2], DBType = System.Data.SqlDbType.Money });
                        revenueParams.Add(new SemperWCF.Structs.DBParam { Name = "@ConfirmedAmount4", Value = projection.ConfirmedAmounts[3], DBType = System.Data.SqlDbType.Money });
                        revenueParams.Add(new SemperWCF.Structs.DBParam { Name = "@ConfirmedAmount5", Value = projection.ConfirmedAmounts[4], DBType = System.Data.SqlDbType.Money });
                        revenueParams.Add(new SemperWCF.Structs.DBParam { Name = "@ConfirmedAmount6", Value = projection.ConfirmedAmounts[5], DBType = System.Data.SqlDbType.Money });
                        revenueParams.Add(new SemperWCF.Structs.DBParam { Name = "@ConfirmedAmount7", Value = projection.ConfirmedAmounts[6], DBType = System.Data.SqlDbType.Money });
                        revenueParams.Add(new SemperWCF.Structs.DBParam { Name = "@ConfirmedAmount8", Value = projection.ConfirmedAmounts[7], DBType = System.Data.SqlDbType.Money });
                        revenueParams.Add(new SemperWCF.Structs.DBParam { Name = "@ConfirmedAmount9", Value = projection.ConfirmedAmounts[8], DBType = System.Data.SqlDbType.Money });
                        revenueParams.Add(new SemperWCF.Structs.DBParam { Name = "@ConfirmedAmount10", Value = projection.ConfirmedAmounts[9], DBType = System.Data.SqlDbType.Money });
                        revenueParams.Add(new SemperWCF.Structs.DBParam { Name = "@ConfirmedAmount11", Value = projection.ConfirmedAmounts[10], DBType = System.Data.SqlDbType.Money });
                        revenueParams.Add(new SemperWCF.Structs.DBParam { Name = "@ConfirmedAmount12", Value = projection.ConfirmedAmounts[11], DBType = System.Data.SqlDbType.Money });
                        revenueParams.Add(new SemperWCF.Structs.DBParam { Name = "@ProvisionalAmount1", Value = projection.ProvisionalAmounts[0], DBType = System.Data.SqlDbType.Money });
                        revenueParams.Add(new SemperWCF.Structs.DBParam { Name = "@ProvisionalAmount2", Value = projection.ProvisionalAmounts[1], DBType = System.Data.SqlDbType.Money });
                        revenueParams.Add(new SemperWCF.Structs.DBParam { Name = "@ProvisionalAmount3", Value = projection.ProvisionalAmounts[2], DBType = System.Data.SqlDbType.Money });
                        revenueParams.Add(new SemperWCF.Structs.DBParam { Name = "@ProvisionalAmount4", Value = projection.ProvisionalAmounts[3], DBType = System.Data.SqlDbType.Money });
                        revenueParams.Add(new SemperWCF.Structs.DBParam { Name = "@ProvisionalAmount5", Value = projection.ProvisionalAmounts[4], DBType = System.Data.SqlDbType.Money });
                        revenueParams.Add(new SemperWCF.Structs.DBParam { Name = "@ProvisionalAmount6", Value = projection.ProvisionalAmounts[5], DBType = System.Data.SqlDbType.Money });
                        revenueParams.Add(new SemperWCF.Structs.DBParam { Name = "@ProvisionalAmount7", Value = projection.ProvisionalAmounts[6], DBType = System.Data.SqlDbType.Money });
                        revenueParams.Add(new SemperWCF.Structs.DBParam { Name = "@ProvisionalAmount8", Value = projection.ProvisionalAmounts[7], DBType = System.Data.SqlDbType.Money });
                        revenueParams.Add(new SemperWCF.Structs.DBParam { Name = "@ProvisionalAmount9", Value = projection.ProvisionalAmounts[8], DBType = System.Data.SqlDbType.Money });
                        revenueParams.Add(new SemperWCF.Structs.DBParam { Name = "@ProvisionalAmount10", Value = projection.ProvisionalAmounts[9], DBType = System.Data.SqlDbType.Money });
                        revenueParams.Add(new SemperWCF.Structs.DBParam { Name = "@ProvisionalAmount11", Value = projection.ProvisionalAmounts[10], DBType = System.Data.SqlDbType.Money });
                        revenueParams.Add(new SemperWCF.Structs.DBParam { Name = "@ProvisionalAmount12", Value = projection.ProvisionalAmounts[11], DBType = System.Data.SqlDbType.Money });

                        JalvaVel.SdlDB.DBServer.SetDataSet2(sqlcmd, revenueParams);
                    }
                    // After the loop, RevID is one past the last ID used. For example, 3 rows from a
                    // stored next value of 1000 use 1000 to 1002 and the stored next value becomes 1003.
                    var sequenceParams = new System.Collections.Generic.List<SemperWCF.Structs.DBParam>();
                    sequenceParams.Add(new SemperWCF.Structs.DBParam { Name = "@RevID", Value = RevID, DBType = System.Data.SqlDbType.Int });
                    JalvaVel.SdlDB.DBServer.SetDataSet2("UPDATE SsSequences SET NextValue=@RevID WHERE TableName='SdlRevenue'", sequenceParams);

                    MessageBox.Show("Revenue projections successfully imported into Semper !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    MessageBox.Show("No revenue projections were found !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }



            }
            catch (Exception ex)
            {
                // The sheet reference is dropped before rethrowing; the inner exception keeps the
                // cause.
                if (mWorkSheet != null)
                {
                    mWorkSheet = null;
                }
                throw new Exception("Could not import the Revenue projections...", ex);
            }
        }

        /// <summary>
        /// One sheet row: its ID, date, and twelve confirmed and twelve provisional amounts indexed
        /// 0 to 11.
        /// </summary>
        private struct RevenueStruct
        {
            public int RevenueID;
            public DateTime RevenueDate;
            public decimal[] ConfirmedAmounts;
            public decimal[] ProvisionalAmounts;
        }

        /// <summary>
        /// Sorts the given block on one column, case-insensitively and with blanks ignored. Any
        /// coordinate of 0 or less makes the call do nothing.
        /// </summary>
        public void Sort(int pRow1, int pCol1, int pRow2, int pCol2, int pSortCol, bool pAscending)
        {
            if (pRow1 > 0 && pCol1 > 0 && pRow2 > 0 && pCol2 > 0)
            {
                IXLRange range = mWorkSheet.Range(pRow1, pCol1, pRow2, pCol2);
                range.Sort(pSortCol, pAscending ? XLSortOrder.Ascending : XLSortOrder.Descending, false, true);
            }
        }

        /// <summary>
        /// Sets fixed margins, A4 paper and fit-to-one-page scaling on the current sheet. Errors,
        /// such as a null sheet, are only logged.
        /// </summary>
        public void FitToPage()
        {
            try
            {
                mWorkSheet.PageSetup.Margins.Top = 2;
                mWorkSheet.PageSetup.Margins.Bottom = 2;
                mWorkSheet.PageSetup.Margins.Left = 0.64;
                mWorkSheet.PageSetup.Margins.Right = 0.64;
                mWorkSheet.PageSetup.PaperSize = XLPaperSize.A4Paper;
                mWorkSheet.PageSetup.FitToPages(1, 1);
            }
            catch (Exception e)
            {
                JalvaVel.SdlDB.WriteLog(e, JalvaVel.SdlDB.LogType.Error);
            }
        }

        /// <summary>
        /// Like FitToPage but with margins from the caller; a negative value becomes 0.
        /// </summary>
        public void SetMargins(double left, double right, double top, double bottom)
        {
            try
            {
                mWorkSheet.PageSetup.Margins.Top = top >= 0 ? top : 0;
                mWorkSheet.PageSetup.Margins.Bottom = bottom >= 0 ? bottom : 0;
                mWorkSheet.PageSetup.Margins.Left = left >= 0 ? left : 0;
                mWorkSheet.PageSetup.Margins.Right = right >= 0 ? right : 0;
                mWorkSheet.PageSetup.PaperSize =XLPaperSize.A4Paper;
                mWorkSheet.PageSetup.FitToPages(1, 1);
            }
            catch (Exception e)
            {
                JalvaVel.SdlDB.WriteLog(e, JalvaVel.SdlDB.LogType.Error);
            }
        }

        /// <summary>
        /// Returns the row object for pRow, or a plain object when pRow is 0 or less. Only a real
        /// row can be passed on to setRow.
        /// </summary>
        public object getRow(int pRow)
        {
            object retVal = new object();
            if (pRow > 0)
                retVal = mWorkSheet.Row(pRow);
            return retVal;
        }

        /// <summary>
        /// Copies a row from getRow into pRow starting at column 1, then optionally deletes the
        /// source row. Deleting shifts the rows below it up, so a target below the source ends up
        /// one row higher.
        /// </summary>
        public void setRow(int pRow, object value, bool pDeleteExisting)
        {
            if (pRow > 0)
            {
                if (pRow > mLastRow)
                    mLastRow = pRow;
                // value must be an IXLRow; the plain object from getRow(0) throws
                // InvalidCastException here.
                IXLRow r = (IXLRow)value;
                mWorkSheet.Cell(pRow, 1).Value = r.AsRange();
                if (pDeleteExisting)
                    DeleteRow(r.RowNumber());
            }

        }

        /// <summary>
        /// Returns an empty string for coordinates of 0 or less.
        /// </summary>
        public string getCellValue(int pRow, int pCol)
        {
            string sRetval = "";
            if (pRow > 0 && pCol > 0)
                sRetval = mWorkSheet.Cell(pRow, pCol).ToString();
            return sRetval;
        }

        /// <summary>
        /// Writes "=(" + first cell + operator text + second cell + ")". For example, target C2
        /// with cells (2,1) and (2,2) and "+" gives "=(A2+B2)". Any coordinate below 1 leaves the
        /// cell untouched.
        /// </summary>
        public void setCellFormula(int pRow, int pCol, int pRow1, int pCol1, string pFormula, int pRow2, int pCol2)
        {
            if (pRow > 0 && pCol > 0)
            {
                if (pRow1 > 0 && pCol1 > 0)
                {
                    if (pRow2 > 0 && pCol2 > 0)
                    {
                        mWorkSheet.Cell(pRow, pCol).FormulaA1 = "=(" + getCellName(pRow1, pCol1) + pFormula + getCellName(pRow2, pCol2) + ")";
                    }
                }
            }
        }
        /// <summary>
        /// Three-cell form: "-" and "*" with A2, B2 and C2 give "=(A2-B2*C2)", and normal operator
        /// precedence applies inside the brackets.
        /// </summary>
        public void setCellFormula(int pRow, int pCol, int pRow1, int pCol1, string pFormula, int pRow2, int pCol2, string mFormula, int pRow3, int pCol3)
        {
            if (pRow > 0 && pCol > 0)
            {
                if (pRow1 > 0 && pCol1 > 0)
                {
                    if (pRow2 > 0 && pCol2 > 0)
                    {
                        if (pRow3 > 0 && pCol3 > 0)
                        {
                            mWorkSheet.Cell(pRow, pCol).FormulaA1 = "=(" + getCellName(pRow1, pCol1) + pFormula + getCellName(pRow2, pCol2) + mFormula + getCellName(pRow3, pCol3) + ")";
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Writes the formula text unchanged in A1 notation; coordinates below 1 are ignored.
        /// </summary>
        public void setCellFormulaA1(int pRow, int pCol, string pFormula)
        {
            if (pRow > 0 && pCol > 0)
            {
                mWorkSheet.Cell(pRow, pCol).FormulaA1 = pFormula;
            }
        }
        /// <summary>
        /// Writes the formula text unchanged in R1C1 notation, where references are relative to the
        /// target cell.
        /// </summary>
        public void setCellFormulaR1C1(int pRow, int pCol, string pFormula)
        {
            if (pRow > 0 && pCol > 0)
            {
                mWorkSheet.Cell(pRow, pCol).FormulaR1C1 = pFormula;
            }
        }
        /// <summary>
        /// Writes "=(A1*1.5)". The decimal is turned into text with the invariant culture, so the
        /// formula always uses a point as decimal separator.
        /// </summary>
        public void setCellFormulaWithVar(int pRow, int pCol, int pRow1, int pCol1, string pFormula, decimal pVar)
        {
            if (pRow > 0 && pCol > 0)
            {
                if (pRow1 > 0 && pCol1 > 0)
                    mWorkSheet.Cell(pRow, pCol).FormulaA1 = "=(" + getCellName(pRow1, pCol1) + pFormula + pVar.ToString(System.Globalization.CultureInfo.InvariantCulture) + ")";
            }
        }

        /// <summary>
        /// Sums a block and can divide the sum: cells (2,2) to (10,2) with pDevide 4 give
        /// "=SUM(B2:B10) / 4". A pDevide of 0 or less leaves out the division.
        /// </summary>
        public void setCellSumFormula(int pRow, int pCol, int pRow1, int pCol1, int pRow2, int pCol2, int pDevide = 0)
        {
            if (pRow > 0 && pCol > 0)
            {
                if (pRow1 > 0 && pCol1 > 0)
                {
                    if (pRow2 > 0 && pCol2 > 0)
                    {
                        if (pDevide > 0)
                            mWorkSheet.Cell(pRow, pCol).FormulaA1 = "=SUM(" + getCellName(pRow1, pCol1) + ":" + getCellName(pRow2, pCol2) + ") / " + pDevide;
                        else
                            mWorkSheet.Cell(pRow, pCol).FormulaA1 = "=SUM(" + getCellName(pRow1, pCol1) + ":" + getCellName(pRow2, pCol2) + ")";
                    }
                }
            }
        }

        /// <summary>
        /// Same as setCellFormulaA1: the text is written unchanged.
        /// </summary>
        public void setCellSumFormula1(int pRow, int pCol, string pFormula)
        {
            if (pRow > 0 && pCol > 0)
            {
                mWorkSheet.Cell(pRow, pCol).FormulaA1 = pFormula;
            }
        }

        /// <summary>
        /// Divides two cells, read by address now, and returns the result as text, not as a
        /// formula. A denominator of 0 or less counts as 1, and a numerator of 0 or less gives "0".
        /// For example, 10 and 4 give 2.5 written in the current culture's number format.
        /// </summary>
        public string getDivideString(string numerator, string denominator)
        {
            double denominatorDec = 0;
            double numeratorDec = 0;
            try
            {
                denominatorDec = Convert.ToDouble(mWorkSheet.Cell(denominator).Value);
                numeratorDec = Convert.ToDouble(mWorkSheet.Cell(numerator).Value);
                if (denominatorDec <= 0)
                    denominatorDec = 1;
                if (numeratorDec <= 0)
                    return "0";
                return (numeratorDec / denominatorDec).ToString();
            }
            catch (Exception ex)
            {
                // Any read or conversion error logs both addresses and the values read so far, and
                // "0" is returned.
                JalvaVel.SdlDB.WriteLog("numerator - " + numerator, JalvaVel.SdlDB.LogType.Error);
                JalvaVel.SdlDB.WriteLog("denominator - " + denominator, JalvaVel.SdlDB.LogType.Error);
                JalvaVel.SdlDB.WriteLog("numeratorDec - " + numeratorDec, JalvaVel.SdlDB.LogType.Error);
                JalvaVel.SdlDB.WriteLog("denominatorDec - " + denominatorDec, JalvaVel.SdlDB.LogType.Error);
                JalvaVel.SdlDB.WriteLog((numeratorDec / denominatorDec).ToString(), JalvaVel.SdlDB.LogType.Error);
                JalvaVel.SdlDB.WriteLog(ex, JalvaVel.SdlDB.LogType.Error);
                return "0";
            }
        }

        /// <summary>
        /// Creates an outline group. With the sheet's summary set to Top in addSheet, the summary
        /// row sits above the group.
        /// </summary>
        public void group(int pRow1, int pRow2)
        {
            if (pRow1 > 0 && pRow2 > 0)
            {
                mWorkSheet.Rows(pRow1, pRow2).Group();
            }
        }

        /// <summary>
        /// Collapses every outline group on the current sheet.
        /// </summary>
        public void collapseRows()
        {
            mWorkSheet.CollapseRows();
        }

        /// <summary>
        /// Picks which side setBorders and setBordersThin draw; All draws all four.
        /// </summary>
        public enum BorderSide
        {
            Top,
            Bottom,
            Right,
            Left,
            All
        }


        /// <summary>
        /// Draws medium borders in pColor on the chosen side of a range, all four sides by default.
        /// Any coordinate below 1 does nothing.
        /// </summary>
        public void setBorders(int pRow1, int pCol1, int pRow2, int pCol2, System.Drawing.Color pColor, BorderSide pSide = BorderSide.All)
        {
            if (pRow1 > 0 && pCol1 > 0 && pRow2 > 0 && pCol2 > 0)
            {
                IXLRange range = mWorkSheet.Range(pRow1, pCol1, pRow2, pCol2);
                switch (pSide)
                {
                    case BorderSide.All:
                        range.Style.Border.TopBorder = range.Style.Border.LeftBorder = range.Style.Border.RightBorder = range.Style.Border.BottomBorder = XLBorderStyleValues.Medium;
                        // The color keeps the alpha from the System.Drawing color.
                        range.Style.Border.TopBorderColor = range.Style.Border.LeftBorderColor = range.Style.Border.RightBorderColor = range.Style.Border.BottomBorderColor = XLColor.FromArgb(pColor.A, pColor.R, pColor.G, pColor.B);
                        break;
                    case BorderSide.Top:
                        range.Style.Border.TopBorder = XLBorderStyleValues.Medium;
                        range.Style.Border.TopBorderColor = XLColor.FromArgb(pColor.A, pColor.R, pColor.G, pColor.B);
                        break;
                    case BorderSide.Bottom:
                        range.Style.Border.BottomBorder = XLBorderStyleValues.Medium;
                        range.Style.Border.BottomBorderColor = XLColor.FromArgb(pColor.A, pColor.R, pColor.G, pColor.B);
                        break;
                    case BorderSide.Left:
                        range.Style.Border.LeftBorder = XLBorderStyleValues.Medium;
                        range.Style.Border.LeftBorderColor = XLColor.FromArgb(pColor.A, pColor.R, pColor.G, pColor.B);
                        break;
                    case BorderSide.Right:
                        range.Style.Border.RightBorder = XLBorderStyleValues.Medium;
                        range.Style.Border.RightBorderColor = XLColor.FromArgb(pColor.A, pColor.R, pColor.G, pColor.B);
                        break;
                    default:
                        break;
                };
            }
        }

        /// <summary>
        /// Same as setBorders, but with thin lines.
        /// </summary>
        public void setBordersThin(int pRow1, int pCol1, int pRow2, int pCol2, System.Drawing.Color pColor, BorderSide pSide = BorderSide.All)
        {
            if (pRow1 > 0 && pCol1 > 0 && pRow2 > 0 && pCol2 > 0)
            {
                IXLRange range = mWorkSheet.Range(pRow1, pCol1, pRow2, pCol2);
                switch (pSide)
                {
                    case BorderSide.All:
                        range.Style.Border.TopBorder = range.Style.Border.LeftBorder = range.Style.Border.RightBorder = range.Style.Border.BottomBorder = XLBorderStyleValues.Thin;
                        range.Style.Border.TopBorderColor = range.Style.Border.LeftBorderColor = range.Style.Border.RightBorderColor = range.Style.Border.BottomBorderColor = XLColor.FromArgb(pColor.A, pColor.R, pColor.G, pColor.B);
                        break;
                    case BorderSide.Top:
                        range.Style.Border.TopBorder = XLBorderStyleValues.Thin;
                        range.Style.Border.TopBorderColor = XLColor.FromArgb(pColor.A, pColor.R, pColor.G, pColor.B);
                        break;
                    case BorderSide.Bottom:
                        range.Style.Border.BottomBorder = XLBorderStyleValues.Thin;
                        range.Style.Border.BottomBorderColor = XLColor.FromArgb(pColor.A, pColor.R, pColor.G, pColor.B);
                        break;
                    case BorderSide.Left:
                        range.Style.Border.LeftBorder = XLBorderStyleValues.Thin;
                        range.Style.Border.LeftBorderColor = XLColor.FromArgb(pColor.A, pColor.R, pColor.G, pColor.B);
                        break;
                    case BorderSide.Right:
                        range.Style.Border.RightBorder = XLBorderStyleValues.Thin;
                        range.Style.Border.RightBorderColor = XLColor.FromArgb(pColor.A, pColor.R, pColor.G, pColor.B);
                        break;
                    default:
                        break;
                };
            }
        }

        /// <summary>
        /// Thin left and right lines in pColor, with top, bottom and inside lines set to none.
        /// </summary>
        public void setBorderVerticalThin(int pRow1, int pCol1, int pRow2, int pCol2, System.Drawing.Color pColor)
        {
            if (pRow1 > 0 && pCol1 > 0 && pRow2 > 0 && pCol2 > 0)
            {
                IXLRange range = mWorkSheet.Range(pRow1, pCol1, pRow2, pCol2);
                range.Style.Border.LeftBorder = range.Style.Border.RightBorder = XLBorderStyleValues.Thin;
                range.Style.Border.LeftBorderColor = range.Style.Border.RightBorderColor = XLColor.FromArgb(pColor.A, pColor.R, pColor.G, pColor.B);
                range.Style.Border.TopBorder = range.Style.Border.BottomBorder = range.Style.Border.InsideBorder = XLBorderStyleValues.None;
            }
        }

        /// <summary>
        /// Medium line around the outside of the block only; inner cells keep their borders.
        /// </summary>
        public void setBorderOutside(int pRow1, int pCol1, int pRow2, int pCol2, System.Drawing.Color pColor)
        {
            if (pRow1 > 0 && pCol1 > 0 && pRow2 > 0 && pCol2 > 0)
            {
                IXLRange range = mWorkSheet.Range(pRow1, pCol1, pRow2, pCol2);
                range.Style.Border.OutsideBorder = XLBorderStyleValues.Medium;
                range.Style.Border.OutsideBorderColor = XLColor.FromArgb(pColor.A, pColor.R, pColor.G, pColor.B);
            }
        }

        /// <summary>
        /// Thin line around the outside of the block only.
        /// </summary>
        public void setBorderOutsideThin(int pRow1, int pCol1, int pRow2, int pCol2, System.Drawing.Color pColor)
        {
            if (pRow1 > 0 && pCol1 > 0 && pRow2 > 0 && pCol2 > 0)
            {
                IXLRange range = mWorkSheet.Range(pRow1, pCol1, pRow2, pCol2);
                range.Style.Border.OutsideBorder = XLBorderStyleValues.Thin;
                range.Style.Border.OutsideBorderColor = XLColor.FromArgb(pColor.A, pColor.R, pColor.G, pColor.B);
            }
        }

        /// <summary>
        /// Medium outline around one cell.
        /// </summary>
        public void setCellBorders(int pRow, int pCol, System.Drawing.Color pColor)
        {
            if (pRow > 0 && pCol > 0)
            {
                IXLCell cell = mWorkSheet.Cell(pRow, pCol);
                cell.Style.Border.OutsideBorder = XLBorderStyleValues.Medium;
                cell.Style.Border.OutsideBorderColor = XLColor.FromArgb(pColor.A, pColor.R, pColor.G, pColor.B);
            }
        }

        /// <summary>
        /// Bold for one cell; coordinates below 1 are ignored.
        /// </summary>
        public void setCellFontBold(int pRow, int pCol)
        {
            if (pRow > 0 && pCol > 0)
            {
                mWorkSheet.Cell(pRow, pCol).Style.Font.Bold = true;
            }
        }
        /// <summary>
        /// Wraps text in one cell; coordinates below 1 are ignored.
        /// </summary>
        public void setCellWrapText(int pRow, int pCol)
        {
            if (pRow > 0 && pCol > 0)
            {
                mWorkSheet.Cell(pRow, pCol).Style.Alignment.WrapText = true;
            }
        }
        /// <summary>
        /// Thin outline around one cell.
        /// </summary>
        public void setCellBordersThin(int pRow, int pCol, System.Drawing.Color pColor)
        {
            if (pRow > 0 && pCol > 0)
            {
                IXLCell cell = mWorkSheet.Cell(pRow, pCol);
                cell.Style.Border.OutsideBorder = XLBorderStyleValues.Thin;
                cell.Style.Border.OutsideBorderColor = XLColor.FromArgb(pColor.A, pColor.R, pColor.G, pColor.B);
            }
        }

        /// <summary>
        /// Errors, such as a null sheet, are ignored.
        /// </summary>
        public void setPageOrientation(bool pIsLandscape)
        {
            try
            {
                if (pIsLandscape)
                    mWorkSheet.PageSetup.PageOrientation = XLPageOrientation.Landscape;
                else
                    mWorkSheet.PageSetup.PageOrientation = XLPageOrientation.Portrait;
            }
            catch
            { }
        }

        /// <summary>
        /// Keeps the current pages-tall setting and fits the width to one page on A4; errors are
        /// ignored.
        /// </summary>
        public void FitToPagesWide()
        {
            try
            {
                mWorkSheet.PageSetup.PaperSize = XLPaperSize.A4Paper;
                mWorkSheet.PageSetup.FitToPages(1, mWorkSheet.PageSetup.PagesTall);
            }

            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Turns null into an empty string so callers can compare with "". Unfilled DataTable cells
        /// hold DBNull, whose ToString also gives an empty string.
        /// </summary>
        private string getValue(object pObject)
        {
            return pObject == null ? "" : pObject.ToString();
        }

        /// <summary>
        /// Reads day-first text. When the third character is / or -, characters 0–1 are the day,
        /// 3–4 the month and 6–9 the year. Other text goes to DateTime.Parse with the current
        /// culture. Null gives DateTime.MinValue, and text shorter than three characters throws.
        /// </summary>
        private DateTime getDateValue(object pObject)
        {
            if (pObject == null)
                return DateTime.MinValue;
            else
            {
                var dateString = pObject.ToString();
                if (dateString.Substring(2, 1) == "/" || dateString.Substring(2, 1) == "-")
                {
                    int day = Convert.ToInt32(dateString.Substring(0, 2));
                    int month = Convert.ToInt32(dateString.Substring(3, 2));
                    int year = Convert.ToInt32(dateString.Substring(6, 4));
                    return new DateTime(year, month, day);
                }
                else
                    return DateTime.Parse(dateString);
            }
        }

        /// <summary>
        /// Adds a sheet named after pName, cleaned by doReplace, and makes it the current sheet.
        /// Outline summaries are placed above their groups.
        /// </summary>
        public void addSheet(string pName)
        {
            if (string.IsNullOrEmpty(pName))
            {
                pName = "Sheet" + mWorkBook.Worksheets.Count + 1;
            }
            mWorkSheet = mWorkBook.Worksheets.Add(this.doReplace(pName));
            mWorkSheet.Outline.SummaryVLocation =  XLOutlineSummaryVLocation.Top;
        }

        /// <summary>
        /// Column given as letters, so "AB" becomes column 28 through getColNum.
        /// </summary>
        public void setCellValue(int pRow, string pColName, object value)
        {
            int pCol = this.getColNum(pColName);
            this.setCellValue(pRow, pCol, value);
        }

        /// <summary>
        /// Raises LastRow and LastCol to the highest position written; coordinates below 1 are
        /// ignored.
        /// </summary>
        public void setCellValue(int pRow, int pCol, object value)
        {
            if (pRow > 0 && pCol > 0)
            {
                if (pCol > mLastCol)
                    mLastCol = pCol;
                if (pRow > mLastRow)
                    mLastRow = pRow;
                mWorkSheet.Cell(this.getCellName(pRow, pCol)).Value = value;
            }
        }
        /// <summary>
        /// Builds an A1 address in base 26 with no zero digit. Each step takes (col − 1) mod 26 as
        /// a letter and carries on with (col − that remainder) / 26. Column 28: 27 mod 26 = 1 gives
        /// B, then (28 − 1) / 26 = 1 gives A, so row 5 becomes AB5. Column 26 gives Z alone. With
        /// row or column below 1, only the row number is returned.
        /// </summary>
        public string getCellName(int pRow, int pCol)
        {
            string retVal = string.Empty;

            if (pRow > 0 && pCol > 0)
            {
                while (pCol > 0)
                {
                    int modulo = (pCol - 1) % 26;
                    retVal = Convert.ToChar(65 + modulo).ToString() + retVal;
                    pCol = (int)((pCol - modulo) / 26);
                }
            }

            return retVal + pRow;

        }

        /// <summary>
        /// The name is cleaned the same way as in addSheet.
        /// </summary>
        public void setActiveSheetName(string pName)
        {
            mWorkSheet.Name = this.doReplace(pName);
        }

        /// <summary>
        /// Name of the current sheet as stored, after doReplace.
        /// </summary>
        public string getActiveSheetName()
        {
            return mWorkSheet.Name;
        }

        /// <summary>
        /// 1-based position in the workbook; the new sheet becomes the target of all later
        /// formatting calls.
        /// </summary>
        public void setActiveSheet(int pNum)
        {
            mWorkSheet = mWorkBook.Worksheet(pNum);
        }

        /// <summary>
        /// Makes text usable as a sheet name: drops : ? and *, turns \ and / into - and [ ] into (
        /// ), trims, and cuts to 31 characters, the Excel limit for sheet names. It trims again in
        /// case the cut ends on a space.
        /// </summary>
        private string doReplace(string pStr)
        {
            string retVal = pStr;

            retVal = retVal.Replace(":", "");
            retVal = retVal.Replace("\\", "-");
            retVal = retVal.Replace("/", "-");
            retVal = retVal.Replace("?", "");
            retVal = retVal.Replace("*", "");
            retVal = retVal.Replace("[", "(");
            retVal = retVal.Replace("]", ")");
            retVal = retVal.Trim();
            if (retVal.Length > 31)
            {
                retVal = retVal.Substring(0, 31);
            }
            return retVal.Trim();
        }

        /// <summary>
        /// Bold for a whole row; a row below 1 is ignored.
        /// </summary>
        public void setRowFontBold(int pRow)
        {
            if (pRow > 0)
            {
                mWorkSheet.Row(pRow).Style.Font.Bold = true;
            }
        }

        /// <summary>
        /// Forwards to the double overload.
        /// </summary>
        public void setColWidth(int pCol, int pWidth)
        {
            setColWidth(pCol, (double)pWidth);
        }

        /// <summary>
        /// Width in the library's column-width units; a column below 1 is ignored.
        /// </summary>
        public void setColWidth(int pCol, double pWidth)
        {
            if (pCol > 0)
            {
                mWorkSheet.Column(pCol).Width = pWidth;
            }
        }

        /// <summary>
        /// Uses the active venue's currency symbol.
        /// </summary>
        public string getCurrencyFormat()
        {
            return getCurrencyFormat(JalvaVel.SdlCache.ActiveVenueCurrencySymbol);
        }

        /// <summary>
        /// Builds a two-part number format, positive;negative. Venue 15964 gets the symbol written
        /// straight before 0.00. Other venues get a [$symbol] prefix and the grouped pattern, so
        /// symbol R gives "[$R] # ### ### ##0.00;[$R] -# ### ### ##0.00". An empty symbol drops the
        /// prefix.
        /// </summary>
        public string getCurrencyFormat(string pCurrencySymbol)
        {
            string retValue = "";
            string value;
            if (JalvaVel.SdlCache.ActiveVenueID == 15964)
            {
                if (!string.IsNullOrEmpty(pCurrencySymbol))
                    retValue = pCurrencySymbol;
                value = "0.00";
            }
            else
            {
                if (!string.IsNullOrEmpty(pCurrencySymbol))
                    retValue = "[$" + pCurrencySymbol + "] ";
                value = "# ### ### ##0.00";
            }
            return retValue + value + ";" + retValue + "-" + value;
        }
        /// <summary>
        /// Whole-number form without a symbol: "0;-0" for venue 15964, else "# ### ### ##0;-# ###
        /// ### ##0".
        /// </summary>
        public string getCurrencyFormatCommaNoDecimals()
        {
            string value;
            if (JalvaVel.SdlCache.ActiveVenueID == 15964)
            {
                value = "0";
            }
            else
            {
                value = "# ### ### ##0";
            }
            return value + ";" + "-" + value;
        }

        /// <summary>
        /// Font size for one cell; coordinates below 1 are ignored.
        /// </summary>
        public void setCellFontSize(int pRow, int pCol, int pFontSize)
        {
            if (pRow > 0 && pCol > 0)
            {
                mWorkSheet.Cell(pRow, pCol).Style.Font.FontSize = pFontSize;
            }
        }

        /// <summary>
        /// Font size for a whole row.
        /// </summary>
        public void setRowFontSize(int pRow, int pFontSize)
        {
            if (pRow > 0)
            {
                mWorkSheet.Row(pRow).Style.Font.FontSize = pFontSize;
            }
        }

        /// <summary>
        /// Font size for a whole column.
        /// </summary>
        public void setColFontSize(int pCol, int pFontSize)
        {
            if (pCol > 0)
            {
                mWorkSheet.Column(pCol).Style.Font.FontSize = pFontSize;
            }
        }

        /// <summary>
        /// Bold for a whole column.
        /// </summary>
        public void setColFontBold(int pCol)
        {
            if (pCol > 0)
            {
                mWorkSheet.Column(pCol).Style.Font.Bold = true;
            }
        }

        /// <summary>
        /// Single underline for a whole row.
        /// </summary>
        public void setRowFontUnderline(int pRow)
        {
            if (pRow > 0)
            {
                mWorkSheet.Row(pRow).Style.Font.Underline = XLFontUnderlineValues.Single;
            }
        }

        /// <summary>
        /// Wraps text across a whole row.
        /// </summary>
        public void setRowWrapText(int pRow)
        {
            if (pRow > 0)
            {
                mWorkSheet.Row(pRow).Style.Alignment.WrapText = true;
            }
        }

        /// <summary>
        /// Single underline for a whole column.
        /// </summary>
        public void setColFontUnderline(int pCol)
        {
            if (pCol > 0)
            {
                mWorkSheet.Column(pCol).Style.Font.Underline = XLFontUnderlineValues.Single;
            }
        }

        /// <summary>
        /// Font color for a whole row, alpha included.
        /// </summary>
        public void setRowFontColor(int pRow, System.Drawing.Color pColor)
        {
            if (pRow > 0)
            {
                mWorkSheet.Row(pRow).Style.Font.FontColor = XLColor.FromArgb(pColor.A, pColor.R, pColor.G, pColor.B);
            }
        }

        /// <summary>
        /// Font color for a whole column, alpha included.
        /// </summary>
        public void setColFontColor(int pCol, System.Drawing.Color pColor)
        {
            if (pCol > 0)
            {
                mWorkSheet.Column(pCol).Style.Font.FontColor = XLColor.FromArgb(pColor.A, pColor.R, pColor.G, pColor.B);
            }
        }

        /// <summary>
        /// Forwards to the double overload.
        /// </summary>
        public void setRowHeight(int pRow, int pHeight)
        {
            setRowHeight(pRow, (double)pHeight);
        }

        /// <summary>
        /// Height in the library's row-height units; a row below 1 is ignored.
        /// </summary>
        public void setRowHeight(int pRow, double pHeight)
        {
            if (pRow > 0)
            {
                mWorkSheet.Row(pRow).Height = pHeight;
            }
        }

        /// <summary>
        /// Fits all rows and then all columns of the current sheet to their contents.
        /// </summary>
        public void adjustToContents()
        {
            mWorkSheet.Rows().AdjustToContents();
            mWorkSheet.Columns().AdjustToContents();
        }

        /// <summary>
        /// Fits only rows firstRow to lastRow.
        /// </summary>
        public void adjustRangeRowToContents(int firstRow, int lastRow)
        {
            if (firstRow >= 0 && lastRow >= 0)
                mWorkSheet.Rows(firstRow, lastRow).AdjustToContents();
        }

        /// <summary>
        /// Hides by setting zero width, unlike setColHidden, which uses the column's hidden flag.
        /// </summary>
        public void setColWidthHidden(int pCol)
        {
            setColWidth(pCol, 0);
        }
        /// <summary>
        /// Uses the column's hidden flag, so the width is kept for when it is shown again.
        /// </summary>
        public void setColHidden(int pCol)
        {
            if (pCol > 0)
            {
                mWorkSheet.Column(pCol).Hide();
            }
        }

        /// <summary>
        /// Paints the cell only when its current fill's ARGB value is 16777215; a cell with any
        /// other fill keeps it.
        /// </summary>
        public void setCellColor(int pRow, int pCol, System.Drawing.Color pColor)
        {
            int value = Convert.ToInt32(mWorkSheet.Cell(pRow, pCol).Style.Fill.BackgroundColor.Color.ToArgb());
            if (value == 16777215)
            {
                mWorkSheet.Cell(pRow, pCol).Style.Fill.BackgroundColor = XLColor.FromArgb(pColor.A, pColor.R, pColor.G, pColor.B);
            }
        }

        public void setCellFontColor(int pRow, int pCol, System.Drawing.Color pColor)
        {
            mWorkSheet.Cell(pRow, pCol).Style.Font.FontColor = XLColor.FromArgb(0, pColor.R, pColor.G, pColor.B);
        }

        /// <summary>
        /// Centres the top-left cell both ways and then merges the block; the merged cell shows
        /// that cell's content.
        /// </summary>
        public void mergeAndCenter(int pRow1, int pCol1, int pRow2, int pCol2)        
        {
            if (pRow1 > 0 && pCol1 > 0 && pRow2 > 0 && pCol2 > 0)
            {
                mWorkSheet.Cell(pRow1, pCol1).Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Center;
                mWorkSheet.Cell(pRow1, pCol1).Style.Alignment.Vertical = XLAlignmentVerticalValues.Center;
                mWorkSheet.Range(pRow1, pCol1, pRow2, pCol2).Merge();
            }
        }

        /// <summary>
        /// Fill for a whole row; no check on the row number.
        /// </summary>
        public void setRowColor(int pRow, System.Drawing.Color pColor)
        {
            mWorkSheet.Row(pRow).Style.Fill.BackgroundColor = XLColor.FromArgb(pColor.A, pColor.R, pColor.G, pColor.B);
        }

        /// <summary>
        /// Fill for one row from pColStart to pColEnd only.
        /// </summary>
        public void setRangeRowColor(int pRow, int pColStart, int pColEnd, System.Drawing.Color pColor)
        {
            mWorkSheet.Range(pRow, pColStart, pRow, pColEnd).Style.Fill.BackgroundColor = XLColor.FromArgb(pColor.A, pColor.R, pColor.G, pColor.B);
        }

        /// <summary>
        /// Fill for a whole column; no check on the column number.
        /// </summary>
        public void setColColor(int pCol, System.Drawing.Color pColor)
        {
            mWorkSheet.Column(pCol).Style.Fill.BackgroundColor = XLColor.FromArgb(pColor.A, pColor.R, pColor.G, pColor.B);
        }

        /// <summary>
        /// Maps the WinForms horizontal alignment to the sheet's; each of its three values has a
        /// case.
        /// </summary>
        public void setColAlignment(int pCol, System.Windows.Forms.HorizontalAlignment pAlign)
        {
            var column = mWorkSheet.Column(pCol);
            if (pAlign == System.Windows.Forms.HorizontalAlignment.Left)
            {
                column.Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Left;
            }
            else if (pAlign == System.Windows.Forms.HorizontalAlignment.Right)
            {
                column.Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Right;
            }
            else if (pAlign == System.Windows.Forms.HorizontalAlignment.Center)
            {
                column.Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Center;
            }
        }

        /// <summary>
        /// Maps the visual-styles vertical alignment; each of its three values has a case.
        /// </summary>
        public void setColAlignmentVertical(int pCol, System.Windows.Forms.VisualStyles.VerticalAlignment pAlign)
        {
            var column = mWorkSheet.Column(pCol);
            if (pAlign == System.Windows.Forms.VisualStyles.VerticalAlignment.Center)
            {
                column.Style.Alignment.Vertical = XLAlignmentVerticalValues.Center;
            }
            else if (pAlign == System.Windows.Forms.VisualStyles.VerticalAlignment.Top)
            {
                column.Style.Alignment.Vertical = XLAlignmentVerticalValues.Top;
            }
            else if (pAlign == System.Windows.Forms.VisualStyles.VerticalAlignment.Bottom)
            {
                column.Style.Alignment.Vertical = XLAlignmentVerticalValues.Bottom;
            }
        }

        /// <summary>
        /// Splits a nine-way ContentAlignment into horizontal and vertical parts, so MiddleRight
        /// gives right and centre.
        /// </summary>
        public void setColContentAlignment(int pCol, System.Drawing.ContentAlignment pAlign)
        {
            var column = mWorkSheet.Column(pCol);
            if (pAlign == System.Drawing.ContentAlignment.BottomLeft || pAlign == System.Drawing.ContentAlignment.MiddleLeft || pAlign == System.Drawing.ContentAlignment.TopLeft)
            {
                column.Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Left;
                if (pAlign == System.Drawing.ContentAlignment.BottomLeft)
                    column.Style.Alignment.Vertical = XLAlignmentVerticalValues.Bottom;
                else if (pAlign == System.Drawing.ContentAlignment.MiddleLeft)
                    column.Style.Alignment.Vertical = XLAlignmentVerticalValues.Center;
                else if (pAlign == System.Drawing.ContentAlignment.TopLeft)
                    column.Style.Alignment.Vertical = XLAlignmentVerticalValues.Top;
            }
            else if (pAlign == System.Drawing.ContentAlignment.BottomRight || pAlign == System.Drawing.ContentAlignment.MiddleRight || pAlign == System.Drawing.ContentAlignment.TopRight)
            {
                column.Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Right;
                if (pAlign == System.Drawing.ContentAlignment.BottomRight)
                    column.Style.Alignment.Vertical = XLAlignmentVerticalValues.Bottom;
                else if (pAlign == System.Drawing.ContentAlignment.MiddleRight)
                    column.Style.Alignment.Vertical = XLAlignmentVerticalValues.Center;
                else if (pAlign == System.Drawing.ContentAlignment.TopRight)
                    column.Style.Alignment.Vertical = XLAlignmentVerticalValues.Top;
            }
            else if (pAlign == System.Drawing.ContentAlignment.BottomCenter || pAlign == System.Drawing.ContentAlignment.MiddleCenter || pAlign == System.Drawing.ContentAlignment.TopCenter)
            {
                column.Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Center;
                if (pAlign == System.Drawing.ContentAlignment.BottomCenter)
                    column.Style.Alignment.Vertical = XLAlignmentVerticalValues.Bottom;
                else if (pAlign == System.Drawing.ContentAlignment.MiddleCenter)
                    column.Style.Alignment.Vertical = XLAlignmentVerticalValues.Center;
                else if (pAlign == System.Drawing.ContentAlignment.TopCenter)
                    column.Style.Alignment.Vertical = XLAlignmentVerticalValues.Top;
            }
        }

        /// <summary>
        /// Same mapping as setColContentAlignment, applied to one row.
        /// </summary>
        public void setRowContentAlignment(int pRow, System.Drawing.ContentAlignment pAlign)
        {
            var row = mWorkSheet.Row(pRow);
            if (pAlign == System.Drawing.ContentAlignment.BottomLeft || pAlign == System.Drawing.ContentAlignment.MiddleLeft || pAlign == System.Drawing.ContentAlignment.TopLeft)
            {
                row.Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Left;
                if (pAlign == System.Drawing.ContentAlignment.BottomLeft)
                    row.Style.Alignment.Vertical = XLAlignmentVerticalValues.Bottom;
                else if (pAlign == System.Drawing.ContentAlignment.MiddleLeft)
                    row.Style.Alignment.Vertical = XLAlignmentVerticalValues.Center;
                else if (pAlign == System.Drawing.ContentAlignment.TopLeft)
                    row.Style.Alignment.Vertical = XLAlignmentVerticalValues.Top;
            }
            else if (pAlign == System.Drawing.ContentAlignment.BottomRight || pAlign == System.Drawing.ContentAlignment.MiddleRight || pAlign == System.Drawing.ContentAlignment.TopRight)
            {
                row.Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Right;
                if (pAlign == System.Drawing.ContentAlignment.BottomRight)
                    row.Style.Alignment.Vertical = XLAlignmentVerticalValues.Bottom;
                else if (pAlign == System.Drawing.ContentAlignment.MiddleRight)
                    row.Style.Alignment.Vertical = XLAlignmentVerticalValues.Center;
                else if (pAlign == System.Drawing.ContentAlignment.TopRight)
                    row.Style.Alignment.Vertical = XLAlignmentVerticalValues.Top;
            }
            else if (pAlign == System.Drawing.ContentAlignment.BottomCenter || pAlign == System.Drawing.ContentAlignment.MiddleCenter || pAlign == System.Drawing.ContentAlignment.TopCenter)
            {
                row.Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Center;
                if (pAlign == System.Drawing.ContentAlignment.BottomCenter)
                    row.Style.Alignment.Vertical = XLAlignmentVerticalValues.Bottom;
                else if (pAlign == System.Drawing.ContentAlignment.MiddleCenter)
                    row.Style.Alignment.Vertical = XLAlignmentVerticalValues.Center;
                else if (pAlign == System.Drawing.ContentAlignment.TopCenter)
                    row.Style.Alignment.Vertical = XLAlignmentVerticalValues.Top;
            }
        }

        /// <summary>
        /// Same mapping as setColAlignment, applied to one row.
        /// </summary>
        public void setRowAlignment(int pRow, System.Windows.Forms.HorizontalAlignment pAlign)
        {
            var row = mWorkSheet.Row(pRow);
            if (pAlign == System.Windows.Forms.HorizontalAlignment.Left)
            {
                row.Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Left;
            }
            else if (pAlign == System.Windows.Forms.HorizontalAlignment.Right)
            {
                row.Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Right;
            }
            else if (pAlign == System.Windows.Forms.HorizontalAlignment.Center)
            {
                row.Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Center;
            }
        }

        /// <summary>
        /// Same mapping as setColAlignment, applied to one cell.
        /// </summary>
        public void setCellAlignment(int pRow, int pCol, System.Windows.Forms.HorizontalAlignment pAlign)
        {
            var cell = mWorkSheet.Cell(pRow, pCol);
            if (pAlign == System.Windows.Forms.HorizontalAlignment.Left)
            {
                cell.Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Left;
            }
            else if (pAlign == System.Windows.Forms.HorizontalAlignment.Right)
            {
                cell.Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Right;
            }
            else if (pAlign == System.Windows.Forms.HorizontalAlignment.Center)
            {
                cell.Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Center;
            }
        }

        /// <summary>
        /// Same nine-way mapping, applied to the whole current sheet's style.
        /// </summary>
        public void setAllContentAlignment(System.Drawing.ContentAlignment pAlign)
        {
            if (pAlign == System.Drawing.ContentAlignment.BottomLeft || pAlign == System.Drawing.ContentAlignment.MiddleLeft || pAlign == System.Drawing.ContentAlignment.TopLeft)
            {
                mWorkSheet.Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Left;
                if (pAlign == System.Drawing.ContentAlignment.BottomLeft)
                    mWorkSheet.Style.Alignment.Vertical = XLAlignmentVerticalValues.Bottom;
                else if (pAlign == System.Drawing.ContentAlignment.MiddleLeft)
                    mWorkSheet.Style.Alignment.Vertical = XLAlignmentVerticalValues.Center;
                else if (pAlign == System.Drawing.ContentAlignment.TopLeft)
                    mWorkSheet.Style.Alignment.Vertical = XLAlignmentVerticalValues.Top;
            }
            else if (pAlign == System.Drawing.ContentAlignment.BottomRight || pAlign == System.Drawing.ContentAlignment.MiddleRight || pAlign == System.Drawing.ContentAlignment.TopRight)
            {
                mWorkSheet.Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Right;
                if (pAlign == System.Drawing.ContentAlignment.BottomRight)
                    mWorkSheet.Style.Alignment.Vertical = XLAlignmentVerticalValues.Bottom;
                else if (pAlign == System.Drawing.ContentAlignment.MiddleRight)
                    mWorkSheet.Style.Alignment.Vertical = XLAlignmentVerticalValues.Center;
                else if (pAlign == System.Drawing.ContentAlignment.TopRight)
                    mWorkSheet.Style.Alignment.Vertical = XLAlignmentVerticalValues.Top;
            }
            else if (pAlign == System.Drawing.ContentAlignment.BottomCenter || pAlign == System.Drawing.ContentAlignment.MiddleCenter || pAlign == System.Drawing.ContentAlignment.TopCenter)
            {
                mWorkSheet.Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Center;
                if (pAlign == System.Drawing.ContentAlignment.BottomCenter)
                    mWorkSheet.Style.Alignment.Vertical = XLAlignmentVerticalValues.Bottom;
                else if (pAlign == System.Drawing.ContentAlignment.MiddleCenter)
                    mWorkSheet.Style.Alignment.Vertical = XLAlignmentVerticalValues.Center;
                else if (pAlign == System.Drawing.ContentAlignment.TopCenter)
                    mWorkSheet.Style.Alignment.Vertical = XLAlignmentVerticalValues.Top;
            }
        }

        /// <summary>
        /// Same nine-way mapping, applied to one cell.
        /// </summary>
        public void setCellContentAlignment(int pRow, int pCol, System.Drawing.ContentAlignment pAlign)
        {
            var cell = mWorkSheet.Cell(pRow, pCol);
            if (pAlign == System.Drawing.ContentAlignment.BottomLeft || pAlign == System.Drawing.ContentAlignment.MiddleLeft || pAlign == System.Drawing.ContentAlignment.TopLeft)
            {
                cell.Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Left;
                if (pAlign == System.Drawing.ContentAlignment.BottomLeft)
                    cell.Style.Alignment.Vertical = XLAlignmentVerticalValues.Bottom;
                else if (pAlign == System.Drawing.ContentAlignment.MiddleLeft)
                    cell.Style.Alignment.Vertical = XLAlignmentVerticalValues.Center;
                else if (pAlign == System.Drawing.ContentAlignment.TopLeft)
                    cell.Style.Alignment.Vertical = XLAlignmentVerticalValues.Top;
            }
            else if (pAlign == System.Drawing.ContentAlignment.BottomRight || pAlign == System.Drawing.ContentAlignment.MiddleRight || pAlign == System.Drawing.ContentAlignment.TopRight)
            {
                cell.Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Right;
                if (pAlign == System.Drawing.ContentAlignment.BottomRight)
                    cell.Style.Alignment.Vertical = XLAlignmentVerticalValues.Bottom;
                else if (pAlign == System.Drawing.ContentAlignment.MiddleRight)
                    cell.Style.Alignment.Vertical = XLAlignmentVerticalValues.Center;
                else if (pAlign == System.Drawing.ContentAlignment.TopRight)
                    cell.Style.Alignment.Vertical = XLAlignmentVerticalValues.Top;
            }
            else if (pAlign == System.Drawing.ContentAlignment.BottomCenter || pAlign == System.Drawing.ContentAlignment.MiddleCenter || pAlign == System.Drawing.ContentAlignment.TopCenter)
            {
                cell.Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Center;
                if (pAlign == System.Drawing.ContentAlignment.BottomCenter)
                    cell.Style.Alignment.Vertical = XLAlignmentVerticalValues.Bottom;
                else if (pAlign == System.Drawing.ContentAlignment.MiddleCenter)
                    cell.Style.Alignment.Vertical = XLAlignmentVerticalValues.Center;
                else if (pAlign == System.Drawing.ContentAlignment.TopCenter)
                    cell.Style.Alignment.Vertical = XLAlignmentVerticalValues.Top;
            }
        }

        /// <summary>
        /// A format of "@" is stored as General, so the text format can only be set through the
        /// Text methods.
        /// </summary>
        public void setCellFormat(int pRow, int pCol, string pFormat)
        {
            mWorkSheet.Cell(pRow, pCol).Style.NumberFormat.Format = pFormat == "@" ? "General" : pFormat;
        }

        /// <summary>
        /// Sets the text format, which the other format methods replace with General.
        /// </summary>
        public void setCellFormatText(int pRow, int pCol)
        {
            mWorkSheet.Cell(pRow, pCol).Style.NumberFormat.Format = "@";
        }

        /// <summary>
        /// Row form of setCellFormat, with the same "@" to General rule.
        /// </summary>
        public void setRowFormat(int pRow, string pFormat)
        {
            mWorkSheet.Row(pRow).Style.NumberFormat.Format = pFormat == "@" ? "General" : pFormat;
        }

        public void setRowFormatText(int pRow)
        {
            var reworkSheet = mWorkSheet.Row(pRow).Style.NumberFormat.Format = "@";
        }

        /// <summary>
        /// Column form of setCellFormat, with the same "@" to General rule.
        /// </summary>
        public void setColFormat(int pCol, string pFormat)
        {
            mWorkSheet.Column(pCol).Style.NumberFormat.Format = pFormat == "@" ? "General" : pFormat;
        }

        /// <summary>
        /// Deleting shifts the columns to the right one place left.
        /// </summary>
        public void DeleteCol(int pCol)
        {
            mWorkSheet.Column(pCol).Delete();
        }

        /// <summary>
        /// Deleting shifts the rows below one place up, so saved row numbers past it go stale.
        /// </summary>
        public void DeleteRow(int pRow)
        {
            mWorkSheet.Row(pRow).Delete();
        }

        public void setColFormatText(int pCol)
        {
            mWorkSheet.Column(pCol).Style.NumberFormat.Format = "@";
        }

        /// <summary>
        /// Sets format, width, font size and alignment of a column in one call; "@" becomes
        /// General, as in setColFormat.
        /// </summary>
        public void setColProperties(int pCol, int pWidth, int pFontSize, string pFormat, System.Windows.Forms.HorizontalAlignment pAlignment)
        {
            var column = mWorkSheet.Column(pCol);
            column.Style.NumberFormat.Format = pFormat == "@" ? "General" : pFormat;
            column.Width = pWidth;
            column.Style.Font.FontSize = pFontSize;

            if (pAlignment == System.Windows.Forms.HorizontalAlignment.Left)
            {
                column.Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Left;
            }
            else if (pAlignment == System.Windows.Forms.HorizontalAlignment.Right)
            {
                column.Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Right;
            }
            else if (pAlignment == System.Windows.Forms.HorizontalAlignment.Center)
            {
                column.Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Center;
            }
        }

        /// <summary>
        /// Writes the report header in column A: venue name in row 1, the description (or the sheet
        /// name when empty) in row 3 and the creation time in row 4, all bold. It returns 6, the
        /// first row for data after a blank row 5.
        /// </summary>
        public int setHeader(string pDescription = "")
        {
            int retVal = 1;

            setCellValue(1, 1, JalvaVel.SdlCache.ActiveVenueName);
            setRowFontSize(1, 10);
            setRowFontBold(1);

            setCellValue(3, 1, string.IsNullOrEmpty(pDescription) ? mWorkSheet.Name : pDescription);
            setRowFontSize(3, 10);
            setRowFontBold(3);

            setRowFontBold(4);
            // In the custom format the slashes become the current culture's date separator, and
            // two spaces separate date and time.
            setCellValue(4, 1, "Generated on " + DateTime.Now.ToString("dd/MM/yyyy  HH:mm:ss"));
            setCellAlignment(4, 1, System.Windows.Forms.HorizontalAlignment.Left);
            retVal = 6;
            return retVal;
        }

        /// <summary>
        /// The header of a report over a period: as setHeader, with the period under the time it
        /// was made. Returns the first free row after a blank one.
        /// </summary>
        public int setHeader(string pDescription, string pStartDate, string pEndDate)
        {
            setHeader(pDescription);
            setCellValue(5, 1, "Period " + pStartDate + " to " + pEndDate);
            setRowFontBold(5);
            setCellAlignment(5, 1, System.Windows.Forms.HorizontalAlignment.Left);
            return 7;
        }

        /// <summary>
        /// Adds the text to the cell's note; no check on the coordinates.
        /// </summary>
        public void addComments(int pRow, int pCol, string pComments)
        {
            mWorkSheet.Cell(pRow, pCol).Comment.AddText(pComments);
        }

        /// <summary>
        /// Reads letters as base 26 with A = 1: "AB" gives 1 × 26 + 2 = 28. Lower case is
        /// upper-cased first, and an empty or null name throws ArgumentNullException.
        /// </summary>
        public int getColNum(string pColumnName)
        {
            if (string.IsNullOrEmpty(pColumnName)) throw new ArgumentNullException("pColumnName");
            pColumnName = pColumnName.ToUpperInvariant();

            int sum = 0;

            for (int i = 0; i < pColumnName.Length; i++)
            {
                sum *= 26;
                sum += (pColumnName[i] - 'A' + 1);
            }

            return sum;
        }
    }
}
