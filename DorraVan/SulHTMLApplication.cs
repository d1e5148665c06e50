/*
 * Collects report cells in a grid addressed by 1-based row and column. It then either writes them
 * to a timestamped CSV file and opens it with Process.Start, or hands them to SulHTMLClass, which
 * renders an HTML table and opens it in a browser. The static mReportFormatType picks the branch
 * for every instance. The constructor prepares either the CSV list and file stream or the empty
 * tableData struct, setCellValue fills that store, the style setters add CSS entries only on the
 * HTML branch, and showExcel emits the result. The format type must be set before construction and
 * kept until showExcel, because each branch uses only the fields its own constructor branch set
 * up.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms; 
using System.IO;
using JalvaVel;
using System.Diagnostics;
using System.Drawing;

namespace DorraVan
{
    public class SulHTMLApplication
    {
        /// <summary>
        /// Shared by all instances and read by the constructor, setCellValue, every style setter
        /// and showExcel, so each instance relies on it keeping the value it had when that instance
        /// was built.
        /// </summary>
        public static ReportFormatTypes mReportFormatType = ReportFormatTypes.CSV;
        /// <summary>
        /// HTML store: cells and CSS entries are appended to its two arrays, which stay null until
        /// first use. It is a struct held in a field, so addToArray and addFormattingToArray
        /// replace its arrays in place; working on a local copy would lose those replacements.
        /// </summary>
        private SulHTMLClass.tableData mTableData;
        /// <summary>
        /// CSV store: the outer index is row minus one and the inner index is column minus one;
        /// setCellValue pads it so every addressed cell exists.
        /// </summary>
        private List<List<string>> mCSVReportData;
        /// <summary>
        /// Opened by the constructor on the CSV branch and closed by showExcel after the last line
        /// is written.
        /// </summary>
        private FileStream mFileStream = null;
        private StreamWriter mStreamWriter = null;
        private string mFileName = null;
        #region fields
        /// <summary>
        /// Largest row and column passed to setCellValue so far, on either branch; both are 0
        /// before any cell is set.
        /// </summary>
        private int mLastCol = 0;
        public int LastCol
        {
            get { return mLastCol; }
        }
        private int mLastRow = 0;
        public int LastRow
        {
            get { return mLastRow; }
        }
        private string mReportName = string.Empty;
        #endregion fields

        #region constructor
        /// <summary>
        /// When SdlDB.Active is false the constructor returns before anything is set up, leaving
        /// the report name empty and both stores unset. On the CSV branch showExcel then writes
        /// nothing, and on the HTML branch it renders the no-data page.
        /// </summary>
        public SulHTMLApplication(string pReportName)
        {
            if (!SdlDB.Active)
                return;
            // The replaced name is also used to build the CSV file name below, where a slash would
            // otherwise be read as a folder separator.
            if (pReportName.Contains("/")) 
                pReportName = pReportName.Replace('/', '-');
            mReportName = pReportName;


            switch (mReportFormatType)
            {
                case ReportFormatTypes.HTML:
                    mTableData = SulHTMLClass.initTableData();
                    break;
                case ReportFormatTypes.CSV:
                    mCSVReportData = new List<List<string>>();
                    // The file goes under DefaultReportsPath in Custom/Temp, which must already
                    // exist because FileStream does not create folders. Date and time parts are
                    // appended unpadded and separated by underscores, so day 5, month 3, hour 14,
                    // minute 7 and second 9 give a name ending _5_3_<year>_14_7_9.csv. Two reports
                    // of the same name within one second map to the same file.
                    mFileName = JalvaVel.SdlDB.DefaultReportsPath + "Custom" + Path.DirectorySeparatorChar + "Temp" + Path.DirectorySeparatorChar + pReportName + "_";
                    mFileName = mFileName + System.DateTime.Now.Day.ToString() + "_";
                    mFileName = mFileName + System.DateTime.Now.Month.ToString() + "_";
                    mFileName = mFileName + System.DateTime.Now.Year.ToString() + "_";
                    mFileName = mFileName + System.DateTime.Now.Hour.ToString() + "_";
                    mFileName = mFileName + System.DateTime.Now.Minute.ToString() + "_";
                    mFileName += System.DateTime.Now.Second.ToString();
                    mFileName += ".csv";
                    // A leftover file of the same name is removed so that Append mode below starts
                    // from an empty file instead of adding to old content.
                    if (System.IO.File.Exists(mFileName))
                        System.IO.File.Delete(mFileName);
                    mFileStream = new FileStream(mFileName, FileMode.Append, FileAccess.Write);
                    mStreamWriter = new StreamWriter(mFileStream);
                    break;
            }
        }
        #endregion constructor

        #region method
        /// <summary>
        /// Used for CSV cells so that a null value becomes an empty field instead of throwing.
        /// </summary>
        private string getValue(object pObject)
        {
            return pObject == null ? "" : pObject.ToString();
        }
        /// <summary>
        /// Expects a two-digit day at positions 0-1, a two-digit month at 3-4 and a four-digit year
        /// at 6-9, ignoring whatever sits at 2 and 5; null gives DateTime.MinValue. Text shorter
        /// than ten characters makes Substring throw, non-digits make Convert throw, and an
        /// out-of-range day or month makes the DateTime constructor throw.
        /// </summary>
        private DateTime getDateValue(object pObject)
        {
            if (pObject == null)
                return DateTime.MinValue;
            else
            {
                string s = pObject.ToString();
                int day = Convert.ToInt32(s.Substring(0, 2));
                int month = Convert.ToInt32(s.Substring(3, 2));
                int year = Convert.ToInt32(s.Substring(6, 4));
                return new DateTime(year, month, day);
            }
        }
        /// <summary>
        /// Drops colons, question marks and asterisks, turns both kinds of slash into hyphens and
        /// square brackets into parentheses, then trims and cuts the text to at most 31 characters.
        /// The second Trim matters because the cut can leave a trailing space: a 40-character text
        /// whose 31st character is a space ends up 30 characters long.
        /// </summary>
        private string doReplace(string pStr)
        {
            string s = pStr;
            s = s.Replace(":", "");
            s = s.Replace("\\", "-");
            s = s.Replace("/", "-");
            s = s.Replace("?", "");
            s = s.Replace("*", "");
            s = s.Replace("[", "(");
            s = s.Replace("]", ")");
            s = s.Trim();
            if (s.Length > 31)
            {
                s = s.Substring(0, 31);
            }
            return s.Trim();
        }
        /// <summary>
        /// Emits the collected report and should be called once, after all cells are set. On the
        /// CSV branch it closes the writer and the stream, so a second call would write to a closed
        /// writer.
        /// </summary>
        public void showExcel()
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.HTML:
                    // The HTML page is built entirely inside SulHTMLClass's constructor from this
                    // instance's tableData, then written to disk and opened.
                    SulHTMLClass h = new SulHTMLClass(mReportName, mTableData);
                    h.showHTMLReport();
                    break;
                case ReportFormatTypes.CSV:
                    // Null only when the constructor returned early, in which case nothing is
                    // written or opened.
                    if (mCSVReportData != null)
                    {
                        string s;
                        foreach (List<string> slist in mCSVReportData)
                        {
                            if (slist != null)
                            {
                                // Each value is prefixed with a comma and the leading comma is
                                // stripped afterwards. For the values a and b,c this gives
                                // ,a,"b,c" and then a,"b,c". A padded row with no cells writes an
                                // empty line.
                                s = "";
                                foreach (string sval in slist)
                                {
                                    // Values are joined with commas. A value containing a comma,
                                    // quote or line break is wrapped in double quotes, with inner
                                    // quotes doubled.
                                    s = s + "," + ((sval.Contains(",") || sval.Contains("\"") || sval.Contains("\n") || sval.Contains("\r")) ? "\"" + sval.Replace("\"", "\"\"") + "\"" : sval);
                                }
                                if (s.Length > 0)
                                    s = s.Substring(1);
                                mStreamWriter.WriteLine(s);
                            }
                        }
                        // Closing the writer flushes its buffered text into the file before
                        // Process.Start hands the file name to the system to open.
                        mStreamWriter.Close();
                        mFileStream.Close();
                        Process.Start(mFileName);
                    }
                    break;
            }
        }
        #endregion method

        /// <summary>
        /// Rows and columns are 1-based; on the CSV path the grid grows with empty rows and cells
        /// to reach the target, and a null value is written as "".
        /// </summary>
        public void setCellValue(int pRow, int pCol, object pCellValue)
        {
            // The extents grow before the branch switch, so LastRow and LastCol count cells on
            // both branches, and they never shrink.
            if (pRow > mLastRow) mLastRow = pRow;
            if (pCol > mLastCol) mLastCol = pCol;
            switch (mReportFormatType)
            {
                case ReportFormatTypes.HTML:
                    // On the HTML branch every call appends a new entry, even for a cell that is
                    // already set. SulHTMLClass then shows the first value written to that cell,
                    // whereas the CSV branch below keeps the last.
                    addDataToStruct(pRow, pCol, pCellValue);
                    break;
                case ReportFormatTypes.CSV:
                    // Padding trace: on an empty grid, setCellValue(3, 2, x) adds three empty
                    // rows, gives row 3 two empty cells and sets index [2][1] to x. A row or
                    // column below 1 produces index -1 and throws.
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
                    mCSVReportData[pRow - 1][pCol - 1] = getValue(pCellValue);
                    break;
            }
        }

        /// <summary>
        /// Builds a spreadsheet-style address such as B3. For columns above 26, 28 gives 28/26 = 1,
        /// so A, and remainder 2, so B: AB. A multiple of 26 leaves remainder 0, so the first
        /// letter comes from (col - 1)/26 and the second is Z; 52 gives AZ. Two letters reach
        /// column 702, which gives ZZ.
        /// </summary>
        public string getCellName(int pRow, int pCol)
        {
            string n = "";
            string r = "";
            // If either number is below 1, no letters are produced and only the row number is
            // returned; (5, 0) gives 5.
            if (pRow > 0 && pCol > 0)
            {
                if (pCol <= 26)
                {// 1 to 26 = A to Z
                    n = ((Char)(64 + pCol)).ToString();
                }
                else
                {// 27 to ... = AA, AB, ...
                    if ((pCol - (pCol / 26) * 26) <= 0)
                    {
                        n = ((Char)(64 + ((pCol - 1) / 26))).ToString();
                        r = "Z";
                    }
                    else
                    {
                        n = ((Char)(64 + (pCol / 26))).ToString();
                        r = ((Char)(64 + (pCol - (pCol / 26) * 26))).ToString();
                    }
                }
            }
            return n + r + pRow.ToString(); ;
        }

        public string getCurrencyFormat()
        {
            return getCurrencyFormat(JalvaVel.SdlCache.ActiveVenueCurrencySymbol);
        }

        /// <summary>
        /// Returns a two-section number format string, with the positive pattern before the
        /// semicolon and the negative pattern after it. With symbol R it is [$R] # ### ###
        /// ##0.00;[$R] -# ### ### ##0.00. A null or empty symbol drops the bracketed prefix.
        /// </summary>
        public string getCurrencyFormat(string pCurrencySymbol)
        {
            string s = "";
            if (!string.IsNullOrEmpty(pCurrencySymbol))
                s = "[$" + pCurrencySymbol + "] ";
            string f = "# ### ### ##0.00";
            return s + f + ";" + s + "-" + f;
        }
        /// <summary>
        /// Same digit grouping as getCurrencyFormat, but with no decimals, no symbol and no
        /// negative section.
        /// </summary>
        public string getCurrencyFormatCommaNoDecimals()
        {
            return "# ### ### ##0";
        }

        /// <summary>
        /// Row-wide rule: colID -1 makes SulHTMLClass.format apply it to every cell in the row. The
        /// size is written as a bare number, so 12 gives font-size: 12;. Rows below 1 are ignored,
        /// and the CSV branch ignores all styling.
        /// </summary>
        public void setRowFontSize(int pRow, int pFontSize)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.HTML:
                    if (pRow > 0)
                    {
                        SulHTMLClass.cellFormatting t = SulHTMLClass.initFormatting();
                        t.rowID = pRow;
                        t.colID = -1;
                        t.formatValue = "font-size: " + pFontSize.ToString() + ";";
                        addFormattingToArray(t);
                    }
                    break;
                case ReportFormatTypes.CSV:
                    break;
            }
        }

        /// <summary>
        /// Column-wide rule: rowID -1 makes it apply to the cells of this column in every row.
        /// Columns below 1 are ignored.
        /// </summary>
        public void setColFontSize(int pCol, int pFontSize)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.HTML:
                    if (pCol > 0)
                    {
                        SulHTMLClass.cellFormatting t = SulHTMLClass.initFormatting();
                        t.rowID = -1;
                        t.colID = pCol;
                        t.formatValue = "font-size: " + pFontSize.ToString() + ";";
                        addFormattingToArray(t);
                    }
                    break;
                case ReportFormatTypes.CSV:
                    break;
            }
        }

        /// <summary>
        /// Same row-wide pattern as setRowFontSize, with a bold declaration.
        /// </summary>
        public void setRowFontBold(int pRow)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.HTML:
                    if (pRow > 0)
                    {
                        SulHTMLClass.cellFormatting t = SulHTMLClass.initFormatting();
                        t.rowID = pRow;
                        t.colID = -1;
                        t.formatValue = "font-weight: bold;";
                        addFormattingToArray(t);
                    }
                    break;
                case ReportFormatTypes.CSV:
                    break;
            }
        }
        public void setColFontBold(int pCol)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.HTML:
                    if (pCol > 0)
                    {
                        SulHTMLClass.cellFormatting t = SulHTMLClass.initFormatting();
                        t.rowID = -1;
                        t.colID = pCol;
                        t.formatValue = "font-weight: bold;";
                        addFormattingToArray(t);
                    }
                    break;
                case ReportFormatTypes.CSV:
                    break;
            }
        }

        /// <summary>
        /// Row-wide underline; like the other row setters it skips rows below 1.
        /// </summary>
        public void setRowFontUnderline(int pRow)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.HTML:
                    if (pRow > 0)
                    {
                        SulHTMLClass.cellFormatting t = SulHTMLClass.initFormatting();
                        t.rowID = pRow;
                        t.colID = -1;
                        t.formatValue = "text-decoration: underline;";
                        addFormattingToArray(t);
                    }
                    break;
                case ReportFormatTypes.CSV:
                    break;
            }
        }
        public void setColFontUnderline(int pCol)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.HTML:
                    if (pCol > 0)
                    {
                        SulHTMLClass.cellFormatting t = SulHTMLClass.initFormatting();
                        t.rowID = -1;
                        t.colID = pCol;
                        t.formatValue = "text-decoration: underline;";
                        addFormattingToArray(t);
                    }
                    break;
                case ReportFormatTypes.CSV:
                    break;
            }
        }

        /// <summary>
        /// A known colour gives its enum name, so Color.Red gives color: Red;.
        /// </summary>
        public void setRowFontColor(int pRow, Color pColor)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.HTML:
                    if (pRow > 0)
                    {
                        SulHTMLClass.cellFormatting t = SulHTMLClass.initFormatting();
                        t.rowID = pRow;
                        t.colID = -1;
                        // The colour name comes from ToKnownColor, so a colour built from RGB
                        // values that is not a known colour gives the name 0.
                        t.formatValue = "color: " + pColor.ToKnownColor().ToString() + ";";
                        addFormattingToArray(t);
                    }
                    break;
                case ReportFormatTypes.CSV:
                    break;
            }
        }
        public void setColFontColor(int pCol, Color pColor)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.HTML:
                    if (pCol > 0)
                    {
                        SulHTMLClass.cellFormatting t = SulHTMLClass.initFormatting();
                        t.rowID = -1;
                        t.colID = pCol;
                        t.formatValue = "color: " + pColor.ToKnownColor().ToString() + ";";
                        addFormattingToArray(t);
                    }
                    break;
                case ReportFormatTypes.CSV:
                    break;
            }
        }

        public void setColWidthHidden(int pCol)
        {
            this.setColWidth(pCol, 0.09);
        }

        public void setColWidth(int pCol, int pWidth)
        {
            this.setColWidth(pCol, (double)pWidth);
        }

        private void setColWidth(int pCol, double pWidth)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.HTML:
                    break;
                case ReportFormatTypes.CSV:
                    break;
            }
        }

        /// <summary>
        /// Unlike the font setters above, this and the colour and alignment setters below add their
        /// entry without checking that the row or column is at least 1.
        /// </summary>
        public void setCellColor(int pRow, int pCol, Color pColor)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.HTML:
                    SulHTMLClass.cellFormatting t = SulHTMLClass.initFormatting();
                    t.rowID = pRow;
                    t.colID = pCol;
                    t.formatValue = "background-color: " + pColor.ToKnownColor().ToString() + ";";
                    addFormattingToArray(t);
                    break;
                case ReportFormatTypes.CSV:
                    break;
            }
        }

        public void setCellFontColor(int pRow, int pCol, Color pColor)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.HTML:
                    SulHTMLClass.cellFormatting t = SulHTMLClass.initFormatting();
                    t.rowID = pRow;
                    t.colID = pCol;
                    t.formatValue = "color: " + pColor.ToKnownColor().ToString() + ";";
                    addFormattingToArray(t);
                    break;
                case ReportFormatTypes.CSV:
                    break;
            }
        }

        /// <summary>
        /// format() joins matching entries in the order they were added. A cell colour set after
        /// this row colour therefore comes later in that cell's style attribute and overrides it.
        /// </summary>
        public void setRowColor(int pRow, Color pColor)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.HTML:
                    SulHTMLClass.cellFormatting t = SulHTMLClass.initFormatting();
                    t.rowID = pRow;
                    t.colID = -1;
                    t.formatValue = "background-color: " + pColor.ToKnownColor().ToString() + ";";
                    addFormattingToArray(t);
                    break;
                case ReportFormatTypes.CSV:
                    break;
            }
        }
        public void setColColor(int pCol, Color pColor)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.HTML:
                    SulHTMLClass.cellFormatting t = SulHTMLClass.initFormatting();
                    t.rowID = -1;
                    t.colID = pCol;
                    t.formatValue = "background-color: " + pColor.ToKnownColor().ToString() + ";";
                    addFormattingToArray(t);
                    break;
                case ReportFormatTypes.CSV:
                    break;
            }
        }

        /// <summary>
        /// Each of the three HorizontalAlignment values maps to its text-align keyword as a
        /// column-wide rule.
        /// </summary>
        public void setColAlignment(int pCol, HorizontalAlignment pAlign)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.HTML:
                    SulHTMLClass.cellFormatting t = SulHTMLClass.initFormatting();
                    t.rowID = -1;
                    t.colID = pCol;
                    if (pAlign == HorizontalAlignment.Left)
                    {
                        t.formatValue = "text-align: left;";
                    }
                    else if (pAlign == HorizontalAlignment.Right)
                    {
                        t.formatValue = "text-align: right;";
                    }
                    else if (pAlign == HorizontalAlignment.Center)
                    {
                        t.formatValue = "text-align: center;";
                    }
                    addFormattingToArray(t);
                    break;
                case ReportFormatTypes.CSV:
                    break;
            }
        }
        public void setCellAlignment(int pRow, int pCol, HorizontalAlignment pAlign)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.HTML:
                    SulHTMLClass.cellFormatting t = SulHTMLClass.initFormatting();
                    t.rowID = pRow;
                    t.colID = pCol;
                    if (pAlign == HorizontalAlignment.Left)
                    {
                        t.formatValue = "text-align: left;";
                    }
                    else if (pAlign == HorizontalAlignment.Right)
                    {
                        t.formatValue = "text-align: right;";
                    }
                    else if (pAlign == HorizontalAlignment.Center)
                    {
                        t.formatValue = "text-align: center;";
                    }
                    addFormattingToArray(t);
                    break;
                case ReportFormatTypes.CSV:
                    break;
            }
        }

        /// <summary>
        /// Turns a cell into a dataRows entry holding its text, storing the row and column exactly
        /// as given.
        /// </summary>
        private void addDataToStruct(int rowID, int colID, object data)
        {
            SulHTMLClass.dataRows dr = SulHTMLClass.initDataRow();
            dr.rowID = rowID;
            dr.colID = colID;
            // A null value throws here.
            dr.dataValue = data.ToString();
            addToArray(dr);
        }
        /// <summary>
        /// Appends by allocating an array one element longer and copying every element, so n cells
        /// cost about n²/2 element copies in total. The new array is assigned back into the
        /// mTableData field itself, because tableData is a struct and a change made through a copy
        /// would be lost.
        /// </summary>
        private void addToArray(SulHTMLClass.dataRows row)
        {
            if (mTableData.rowData == null)
            {
                mTableData.rowData = new SulHTMLClass.dataRows[1];
                mTableData.rowData[0] = row;
            }
            else
            {
                SulHTMLClass.dataRows[] temp = new SulHTMLClass.dataRows[mTableData.rowData.Length + 1];
                for (int i = 0; i < mTableData.rowData.Length; i++)
                {
                    temp[i] = mTableData.rowData[i];
                }
                temp[mTableData.rowData.Length] = row;
                mTableData.rowData = temp;
            }
        }
        /// <summary>
        /// Builds a formatting entry from an explicit row, column and style text and appends it; -1
        /// in the row or column acts as a wildcard, as in the public setters.
        /// </summary>
        private void addFormattingToStruct(int rowID, int colID, string style)
        {
            SulHTMLClass.cellFormatting cf = SulHTMLClass.initFormatting();
            cf.rowID = rowID;
            cf.colID = colID;
            cf.formatValue = style;
            addFormattingToArray(cf);
        }
        /// <summary>
        /// Grows the CSS entry array the same way addToArray grows the cell array. Entry order is
        /// preserved, and SulHTMLClass.format relies on that order to put later rules last.
        /// </summary>
        private void addFormattingToArray(SulHTMLClass.cellFormatting format)
        {
            if (mTableData.cellFormat == null)
            {
                mTableData.cellFormat = new SulHTMLClass.cellFormatting[1];
                mTableData.cellFormat[0] = format;
            }
            else
            {
                SulHTMLClass.cellFormatting[] temp = new SulHTMLClass.cellFormatting[mTableData.cellFormat.Length + 1];
                for (int i = 0; i < mTableData.cellFormat.Length; i++)
                {
                    temp[i] = mTableData.cellFormat[i];
                }
                temp[mTableData.cellFormat.Length] = format;
                mTableData.cellFormat = temp;
            }
        }
    }
}
