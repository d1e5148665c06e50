/*
 * Writes report cells and formatting to one of three outputs chosen by the static
 * mReportFormatType: an Excel worksheet driven through COM interop, an HTML table built up in
 * mTableData, or a CSV grid held in mCSVReportData. Callers address cells by 1-based row and
 * column. Each setter switches on the format and either acts on mExcelWorksheet, appends a value
 * or style entry to the HTML arrays, or does nothing. mExcelApplication and mExcelWorksheet must
 * be set before any Excel-mode call, and several methods touch the worksheet whatever the format.
 * Helpers build A1 references, formulas, currency formats and charts, and getVersion gates sorting
 * and division.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;

using JalvaVel;
using JalvaVel.Utility;

using Microsoft.Office.Interop.Excel;
using ClosedXML.Excel;

using JalvaVel.SemperWCF;

using HorizontalAlignment = System.Windows.Forms.HorizontalAlignment;

namespace DorraVan
{
    /// <summary>
    /// This class is used to export datasets into Microsoft Excel
    /// </summary>
    public class SulExcelApplication1
    {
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

        private struct RevenueStruct
        {
            public int RevenueID;
            public DateTime RevenueDate;
            public decimal[] ConfirmedAmounts;
            public decimal[] ProvisionalAmounts;
        }


        /// <summary>
        /// Highest row and column written by setCellValue in Excel mode. Both start at 0 and never
        /// shrink, so after a report with no Excel writes both are still 0.
        /// </summary>
        int mLastCol = 0;
        int mLastRow = 0;
        /// <summary>
        /// Read-only views of the tracked extent, so a caller can, for example, border the whole
        /// written block with setBorders(1, 1, LastRow, LastCol, colour).
        /// </summary>
        public int LastCol { get { return mLastCol; } }
        public int LastRow { get { return mLastRow; } }

        /// <summary>
        /// Static, so the chosen format applies to every instance at once, and changing it part way
        /// through a report changes where all later calls write.
        /// </summary>
        public static ReportFormatTypes mReportFormatType = ReportFormatTypes.MSExcel;

        /// <summary>
        /// COM objects for the running Excel session and the sheet that all Excel-mode calls act
        /// on. Only showOutlineLevel checks the worksheet for null before using it.
        /// </summary>
        private Application mExcelApplication = null;
        private Microsoft.Office.Interop.Excel.Worksheet mExcelWorksheet = null;

        /// <summary>
        /// HTML-mode store: values go into its rowData array and style entries into its cellFormat
        /// array. It must be non-null before the first HTML-mode write, because addToArray and
        /// addFormattingToArray read its fields directly.
        /// </summary>
        private SulHTMLClass.tableData mTableData = null;
        private string mReportName = null;

        /// <summary>
        /// CSV-mode grid, one inner list of cell strings per row. It must exist before the first
        /// CSV write, since setCellValue reads its Count and indexes it directly.
        /// </summary>
        private List<List<string>> mCSVReportData = null;
        FileStream mFileStream = null;
        StreamWriter mStreamWriter = null;
        string mFileName = "";

        public List<BrameviaProduct> AddedProducts { get; set; }

        /// <summary>
        /// Reads the major version from the running Excel, so a version of "14.0" gives 14. Any
        /// failure falls back to the v95 value, which makes every version-gated feature below take
        /// its older-version path.
        /// </summary>
        private int getVersion()
        {
            // Setting the fallback before the try means a null application, a missing version or a
            // non-numeric version string all end as v95.
            int v = (int)ExcelVersion.v95;
            try
            {
                var app = mExcelApplication.Version.ToString();
                // Keeps only the part before the first dot, so int.Parse gets a whole number.
                if (app.Contains(".")) app = app.Substring(0, app.IndexOf("."));

                v = int.Parse(app);
            }
            catch
            {
                v = (int)ExcelVersion.v95;
            }

            return v;
        }

        /// <summary>
        /// Sorts the block between the two corner cells on one column, given as an index within
        /// that block. Every row and column argument must be 1 or more, or nothing happens.
        /// </summary>
        public void Sort(int pRow1, int pCol1, int pRow2, int pCol2, int pSortCol, bool pAscending)
        {
            if ((pRow1 > 0) && (pCol1 > 0) && (pRow2 > 0) && (pCol2 > 0))
            {
                // On Excel older than 2002 the sort is skipped without any notice, and the rows
                // keep their written order.
                if (getVersion() < (int)ExcelVersion.v2002) return;
                // The block is built from its two corner cells through Range[cell, cell], so it
                // covers the full rectangle between them.
                Range sortRange = (Range)mExcelWorksheet.Range[mExcelWorksheet.Cells[pRow1, pCol1], mExcelWorksheet.Cells[pRow2, pCol2]];
                // The same order is passed for all three keys, and the header guess is xlNo, so
                // the first row of the block is sorted with the data. The caller must leave header
                // rows out of the block.
                sortRange.Sort(sortRange.Columns[pSortCol],
                    pAscending ? XlSortOrder.xlAscending : XlSortOrder.xlDescending,
                    Type.Missing,
                    Type.Missing,
                    pAscending ? XlSortOrder.xlAscending : XlSortOrder.xlDescending,
                    Type.Missing, 
                    pAscending ? XlSortOrder.xlAscending : XlSortOrder.xlDescending,
                    XlYesNoGuess.xlNo,
                    Type.Missing,
                    Type.Missing,
                    XlSortOrientation.xlSortColumns,
                    XlSortMethod.xlStroke,
                    XlSortDataOption.xlSortNormal,   // for the Key1 field
                    XlSortDataOption.xlSortNormal,   // for the Key2 field
                    XlSortDataOption.xlSortNormal);  // for the Key3 field
            }
        }

        /// <summary>
        /// Margins here are assigned as raw values, which Excel reads as points. SetMargins
        /// converts from centimetres first, so the two methods are not interchangeable.
        /// </summary>
        public void FitToPage()
        {

            try
            {
                mExcelWorksheet.PageSetup.TopMargin = 2.0;
                mExcelWorksheet.PageSetup.BottomMargin = 2.0;
                mExcelWorksheet.PageSetup.LeftMargin = 0.64;
                mExcelWorksheet.PageSetup.RightMargin = 0.64;
                // Zoom must be turned off before FitToPagesWide and FitToPagesTall take effect.
                // Together they squeeze the whole used area onto one page.
                mExcelWorksheet.PageSetup.Zoom = false;
                mExcelWorksheet.PageSetup.FitToPagesWide = 1;
                mExcelWorksheet.PageSetup.FitToPagesTall = 1;
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, SdlDB.LogType.Fatal);
            }
        }

        /// <summary>
        /// Margins are given in centimetres and converted to points. Negative values are clamped to
        /// 0. This also forces A4 paper and a one-page fit.
        /// </summary>
        public void SetMargins(double left, double right, double top, double bottom)
        {
            try
            {
                // PageSetup margins are stored in points, so each centimetre value goes through
                // CentimetersToPoints; 2 cm becomes about 56.7 points, since one inch is 2.54 cm
                // and 72 points.
                mExcelWorksheet.PageSetup.TopMargin = mExcelApplication.CentimetersToPoints(top < 0 ? 0 : top);
                mExcelWorksheet.PageSetup.BottomMargin = mExcelApplication.CentimetersToPoints(bottom < 0 ? 0 : bottom);
                mExcelWorksheet.PageSetup.LeftMargin = mExcelApplication.CentimetersToPoints(left < 0 ? 0 : left);
                mExcelWorksheet.PageSetup.RightMargin = mExcelApplication.CentimetersToPoints(right < 0 ? 0 : right);
                mExcelWorksheet.PageSetup.PaperSize = XlPaperSize.xlPaperA4;
                mExcelWorksheet.PageSetup.FitToPagesWide = 1;
                mExcelWorksheet.PageSetup.FitToPagesTall = 1;
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, SdlDB.LogType.Fatal);
            }
        }

        private string getValue(object pObject)
        {
            // Null becomes an empty string, which both the CSV grid and getCellValue rely on.
            return (pObject == null ? "" : pObject.ToString());
        }

        /// <summary>
        /// Expects the text in dd?MM?yyyy layout, with day at offset 0, month at 3 and year at 6.
        /// The separator characters are ignored. Null gives DateTime.MinValue. A shorter or
        /// non-numeric string throws.
        /// </summary>
        private DateTime getDateValue(object pObject)
        {
            if (pObject == null) return DateTime.MinValue;

            string v = pObject.ToString();

            // The three Substring calls read fixed offsets, so a day or month written without a
            // leading zero shifts every later field and either throws or misreads the date; an
            // impossible day for the month throws in the DateTime constructor.
            int day = Convert.ToInt32(v.Substring(0, 2));
            int month = Convert.ToInt32(v.Substring(3, 2));
            int year = Convert.ToInt32(v.Substring(6, 4));

            return new DateTime(year, month, day);
        }

        /// <summary>
        /// Two-column chart overload. It passes an empty third column, so the other overload uses
        /// only the first and second columns.
        /// </summary>
        public void CreateChart(int pLeft, int pTop, int pWidth, int pHeight,
            string pStartRow, string pEndRow, string pFirstCol, string pSecondCol, string pGraphTitle,
            ChartTypes pChartType)
        {
            CreateChart(pLeft, pTop, pWidth, pHeight, pStartRow, pEndRow, pFirstCol, pSecondCol, "", pGraphTitle, pChartType);
        }

        /// <summary>
        /// Row arguments are strings so they can be joined to column letters into A1 references,
        /// for example "B" + "5" gives "B5".
        /// </summary>
        public void CreateChart(int pLeft, int pTop, int pWidth, int pHeight,
            string pStartRow, string pEndRow, string pFirstCol, string pSecondCol, string pThirdCol, string pGraphTitle,
            ChartTypes pChartType)
        {
            Range chartRange1, chartRange2, chartRange3;
            // With a third column, the second range runs across from the second column to the
            // third. The chart then gets the first column plus a two-column block, instead of two
            // single columns.
            if (pThirdCol != "")
            {
                // Row and column strings are joined as text. With columns A, B and D over rows 2
                // to 9, the two ranges are A2:A9 and B2:D9. get_Range on the application resolves
                // the references against the active sheet.
                chartRange1 = mExcelApplication.get_Range(pFirstCol + pStartRow, pFirstCol + pEndRow);
                chartRange2 = mExcelApplication.get_Range(pSecondCol + pStartRow, pThirdCol + pEndRow);
            }
            else
            {
                // Without a third column each range is a single column, so A and B over rows 2 to
                // 9 give A2:A9 and B2:B9.
                chartRange1 = mExcelApplication.get_Range(pFirstCol + pStartRow, pFirstCol + pEndRow);
                chartRange2 = mExcelApplication.get_Range(pSecondCol + pStartRow, pSecondCol + pEndRow);
            }
            // Union takes thirty optional range arguments through COM, so every unused slot must
            // be passed as Type.Missing.
            chartRange3 = mExcelApplication.Union(chartRange1, chartRange2, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                    Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                    Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                    Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
            // The union, which need not be contiguous, goes to the private overload that places
            // and styles the chart.
            CreateChart(pLeft, pTop, pWidth, pHeight, chartRange3, pGraphTitle, pChartType);
        }

        /// <summary>
        /// Adds an embedded chart at the given point position and size on the current sheet. Chart
        /// types other than the two handled keep Excel's default type and legend.
        /// </summary>
        private void CreateChart(int pLeft, int pTop, int pWidth, int pHeight, Range pChartRange, string pGraphTitle,
            ChartTypes pChartType)
        {
            // ChartObjects with Type.Missing returns the sheet's whole chart collection, and Add
            // places the new chart at the given left, top, width and height in points.
            ChartObjects xlCharts = (ChartObjects)mExcelWorksheet.ChartObjects(Type.Missing);
            ChartObject myChart = xlCharts.Add(pLeft, pTop, pWidth, pHeight);
            Chart chartPage = myChart.Chart;

            // The data is attached before the type is chosen, so the chart is first built with
            // Excel's default type and then switched by the cases below.
            chartPage.SetSourceData(pChartRange, Type.Missing);

            switch (pChartType)
            {
                case ChartTypes.xlLineStacked100:
                    chartPage.ChartType = XlChartType.xlLineStacked100;
                    // The stacked line chart gets no legend and no data labels.
                    chartPage.HasLegend = false;
                    break;
                case ChartTypes.xl3DPie:
                    chartPage.ChartType = XlChartType.xl3DPie;
                    chartPage.HasLegend = false;
                    // Labels are shown on each pie slice, which stands in for the legend that was
                    // just turned off.
                    chartPage.ApplyDataLabels(XlDataLabelsType.xlDataLabelsShowLabel, Type.Missing, true, true, false,
                        true, false, true, true, Type.Missing);
                    break;
            }

            SeriesCollection seriesCollection = (SeriesCollection)chartPage.SeriesCollection(Type.Missing);
            Series series = seriesCollection.Item(seriesCollection.Count);

            // HasTitle must be true before ChartTitle can be used, or there is no title object to
            // write to.
            chartPage.HasTitle = true;
            // The title is set for every chart type, including those the switch left on Excel's
            // defaults.
            chartPage.ChartTitle.Text = pGraphTitle;
        }

        /// <summary>
        /// Makes a string usable as a worksheet name. Excel rejects : \ / ? * [ ] in sheet names
        /// and allows at most 31 characters.
        /// </summary>
        private string doReplace(string pStr)
        {
            string pStrOut = pStr;

            // Colons, question marks and asterisks are dropped, slashes become dashes, and square
            // brackets become round ones, so "Q1/Q2 [Draft]" becomes "Q1-Q2 (Draft)".
            pStrOut = pStrOut.Replace(":", "");
            pStrOut = pStrOut.Replace("\\", "-");
            pStrOut = pStrOut.Replace("/", "-");
            pStrOut = pStrOut.Replace("?", "");
            pStrOut = pStrOut.Replace("*", "");
            pStrOut = pStrOut.Replace("[", "(");
            pStrOut = pStrOut.Replace("]", ")");
            // Trims before the cut so leading spaces do not use up the 31 characters. It trims
            // again afterwards because the cut can leave a trailing space.
            pStrOut = pStrOut.Trim();

            // For example, a 40-character name keeps its first 31 characters.
            if (pStrOut.Length > 31)
            {
                pStrOut = pStrOut.Substring(0, 31);
            }

            return pStrOut.Trim();
        }

        /// <summary>
        /// Writes one value to the active output. In Excel mode it writes to the worksheet. In HTML
        /// mode it is added to the table data. In CSV mode it goes into a grid indexed from 1.
        /// </summary>
        public void setCellValue(int pRow, int pCol, object pCellValue)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    // A null value or a non-positive row or column is ignored here. LastRow and
                    // LastCol only grow from successful Excel writes.
                    if (pCellValue != null)
                        if ((pRow > 0) && (pCol > 0))
                        {
                            Range range0 = mExcelWorksheet.Cells[pRow, pCol];
                            // The cell's existing number format is read first, so a format set
                            // earlier by setCellFormat, setRowFormat or setColFormat decides
                            // whether the value is stored as a date or as text.
                            string numberFormat = range0.NumberFormat;

                            // If the cell already has a day-month-year format, the value is parsed
                            // into a real DateTime so Excel stores a date and not text. The format
                            // must therefore be set before the value is written.
                            if (
                                 numberFormat.Contains("dd")
                                 && numberFormat.Contains("mm")
                                 && numberFormat.Contains("yyyy")
                               )
                            {
                                try
                                {
                                    // .NET uses "MM" for months and "mm" for minutes, so the Excel
                                    // month token is upper-cased before parsing.
                                    numberFormat = numberFormat.Replace("mm", "MM");
                                    // ParseExact with a null provider uses the current culture and
                                    // needs the text to match the whole converted format; any
                                    // mismatch throws and the catch writes the text unchanged.
                                    DateTime date = DateTime.ParseExact((string)pCellValue.ToString(), numberFormat, null);
                                    range0.Value = date;
                                }
                                catch
                                {
                                    range0.Value = pCellValue.ToString();
                                }
                            }
                            else
                                range0.Value = pCellValue.ToString();

                            mExcelWorksheet.Cells[pRow, pCol] = range0;

                            if (pCol > mLastCol) mLastCol = pCol;
                            if (pRow > mLastRow) mLastRow = pRow;
                        }

                    break;
                case ReportFormatTypes.HTML:
                    addDataToStruct(pRow, pCol, pCellValue);
                    break;
                case ReportFormatTypes.CSV:
                    // The CSV grid grows on demand. Writing row 3 into an empty grid adds three
                    // empty rows, and writing column 4 pads that row with "" up to four entries.
                    // Rows therefore have ragged lengths.
                    if (pRow > mCSVReportData.Count)
                    {
                        for (int i = mCSVReportData.Count; i < pRow; i++) mCSVReportData.Add(new List<string>());
                    }

                    if (pCol > mCSVReportData[pRow - 1].Count)
                    {
                        for (int i = mCSVReportData[pRow - 1].Count; i < pCol; i++) mCSVReportData[pRow - 1].Add("");
                    }

                    // CSV mode writes a null value as "" and does not check for a row or column
                    // below 1, unlike the Excel branch.
                    mCSVReportData[pRow - 1][pCol - 1] = getValue(pCellValue);
                    break;
            }
        }

        /// <summary>
        /// Returns "" for a non-positive row or column. An empty cell also returns "".
        /// </summary>
        public string getCellValue(int pRow, int pCol)
        {
            string ret = "";
            if ((pRow > 0) && (pCol > 0))
            {
                Range range0 = mExcelWorksheet.Cells[pRow, pCol];
                // get_Value returns the stored value, not the displayed text, so a number or date
                // comes back through ToString and can differ from what the sheet shows.
                ret = getValue(range0.get_Value());
            }
            return ret;
        }

        /// <summary>
        /// Builds a binary formula from two cell references and an operator text. For example,
        /// (2,3) with "/" and (2,4) gives "=(C2/D2)".
        /// </summary>
        public void setCellFormula(int pRow, int pCol, int pRow1, int pCol1, string pFormula, int pRow2, int pCol2)
        {
            // Every reference must be 1 or more, and the operator text goes between the two cell
            // names unchanged, so "-", "*" or "+" work the same way as "/".
            if (mReportFormatType == ReportFormatTypes.MSExcel)
                if ((pRow > 0) && (pCol > 0))
                    if ((pRow1 > 0) && (pCol1 > 0))
                        if ((pRow2 > 0) && (pCol2 > 0))
                            mExcelWorksheet.Cells[pRow, pCol] = "=(" + getCellName(pRow1, pCol1) + pFormula +
                                getCellName(pRow2, pCol2) + ")";
        }

        /// <summary>
        /// For example, a sum over (2,3) to (9,3) writes "=SUM(C2:C9)". It writes nothing outside
        /// Excel mode.
        /// </summary>
        public void setCellSumFormula(int pRow, int pCol, int pRow1, int pCol1, int pRow2, int pCol2)
        {
            if (mReportFormatType == ReportFormatTypes.MSExcel)
                if ((pRow > 0) && (pCol > 0))
                    if ((pRow1 > 0) && (pCol1 > 0))
                        if ((pRow2 > 0) && (pCol2 > 0))
                            mExcelWorksheet.Cells[pRow, pCol] = "=SUM(" + getCellName(pRow1, pCol1) + ":" +
                                getCellName(pRow2, pCol2) + ")";
        }

        /// <summary>
        /// Writes the text exactly as given. A leading "=" makes Excel treat it as a formula.
        /// </summary>
        public void setCellFormula1(int pRow, int pCol, string pFormula)
        {
            if (mReportFormatType == ReportFormatTypes.MSExcel)
                if ((pRow > 0) && (pCol > 0))
                {
                     mExcelWorksheet.Cells[pRow, pCol] = pFormula;
                }
        }
        /// <summary>
        /// numerator and denominator are A1 cell references, not values. On Excel 2002 and later,
        /// the ratio is computed now and returned as text. Earlier versions get an IF formula that
        /// guards against division by zero.
        /// </summary>
        public string getDivideString(string numerator, string denominator)
        {
            // Both values start at 0, so the catch block can log them even when the failure
            // happens before either cell is read.
            double denominatorDec = 0.0; double numeratorDec = 0.0;
            try
            {
                int version = getVersion();
                // Version 2002 and later get a fixed number computed from the current cell values.
                // Older versions get a live formula instead: C5 over D5 returns
                // =IF(D5=0,"0",C5/D5), where the zero case yields the text 0 rather than a number.
                if (version >= (int)ExcelVersion.v2002)
                {
                    // bit of a workaround for 
                    // numerator 68.00
                    // denominator 0
                    // numeratorDec(68.00)/DenominatorDec(0) - divide by zero error occurs
                    
                        Range sortRange = (Range)mExcelWorksheet.Range[denominator, denominator];
                        denominatorDec = Convert.ToDouble(sortRange.Cells.Value);
                        sortRange = (Range)mExcelWorksheet.Range[numerator, numerator];
                        // The numerator is read the same way, and both ranges are single cells
                        // because the same reference is given for both corners.
                        numeratorDec = Convert.ToDouble(sortRange.Cells.Value);
                    
                    // A zero denominator returns "0", as the older-version formula does, so a
                    // numerator of 68 over 0 returns "0". A zero numerator also returns "0".
                    if (denominatorDec == 0) return "0";
                    if (numeratorDec == 0) return "0";
                    // The result is fixed at four decimals, for example 1 over 3 gives "0.3333".
                    // The value is a snapshot and does not update when the source cells change.
                    return (numeratorDec / denominatorDec).ToString("0.0000");
                }
                else
                    return "=IF(" + denominator + "=0,\"0\"," + numerator + "/" + denominator + ")";
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog("numerator - " + numerator, SdlDB.LogType.Fatal);
                SdlDB.WriteLog("denominator - " + denominator, SdlDB.LogType.Fatal);
                SdlDB.WriteLog("numeratorDec - " + numeratorDec.ToString(), SdlDB.LogType.Fatal);
                SdlDB.WriteLog("denominatorDec - " + denominatorDec.ToString(), SdlDB.LogType.Fatal);
                SdlDB.WriteLog((numeratorDec / denominatorDec).ToString(), SdlDB.LogType.Fatal);
                SdlDB.WriteLog(ex, SdlDB.LogType.Fatal);
                // Any failure returns "0", the same text the zero cases return, so a caller cannot
                // tell an error from a zero ratio by the result alone.
                return "0";
            }
        }

        /// <summary>
        /// Converts a 1-based row and column into an A1 reference. Only one- or two-letter column
        /// names are produced. A non-positive row or column gives just the row number.
        /// </summary>
        public string getCellName(int pRow, int pCol)
        {
            string ret = "";
            string ret1 = "";

            if ((pRow > 0) && (pCol > 0))
            {
                // Columns 1 to 26 map directly to letters, for example 3 gives "C".
                if (pCol <= 26)
                {
                    // 64 is the character code just before "A", so adding a column number from 1
                    // to 26 gives "A" to "Z".
                    ret = ((char)(64 + pCol)).ToString() ;
                }
                else
                {
                    // A column that is an exact multiple of 26 ends in Z. For example, column 52
                    // takes (52-1)/26 = 1, giving "A", then "Z", which makes "AZ".
                    if (pCol - ((pCol / 26) * 26) <= 0)
                    {
                        ret = ((char)(64 + (pCol - 1) / 26)).ToString();
                        ret1 = "Z";
                    }
                    else
                    {
                        // Otherwise the quotient and remainder each give a letter. For example,
                        // column 28 gives 28/26 = 1, which is "A", and remainder 2, which is "B",
                        // making "AB".
                        ret = ((char)(64 + (pCol / 26))).ToString();
                        ret1 = ((char)(64 + (pCol - ((pCol / 26) * 26)))).ToString();
                    }
                }
            }

            // The row number is appended without "$" markers, so the references used in formulas
            // are relative.
            return ret + ret1 + pRow.ToString();
        }

        public string getCurrencyFormat()
        {
            // Uses the cached symbol of the active venue, so the format follows whichever venue is
            // current when the report runs.
            return getCurrencyFormat(SdlCache.ActiveVenueCurrencySymbol);
        }

        /// <summary>
        /// Builds a positive;negative Excel number format. For symbol "R" this gives "[$R] # ###
        /// ### ##0.00;[$R] -# ### ### ##0.00". With no symbol, only the number pattern is used.
        /// </summary>
        public string getCurrencyFormat(string pCurrencySymbol)
        {
            string format = "";
            string formatVariable;

            // One venue ID gets the bare symbol with a plain "0.00" pattern, instead of the
            // bracketed symbol with space grouping.
            if (SdlCache.ActiveVenueID == 15964)
            {
                if (!string.IsNullOrEmpty(pCurrencySymbol)) format = pCurrencySymbol;
                formatVariable = "0.00";
            }
            else
            {
                if (!string.IsNullOrEmpty(pCurrencySymbol)) format = "[$" + pCurrencySymbol + "] ";
                formatVariable = "# ### ### ##0.00";
            }

            // Excel applies the part before ";" to positive numbers and the part after it to
            // negatives, so both halves carry the same symbol and pattern, with "-" added to the
            // second.
            return format + formatVariable + ";" + format + "-" + formatVariable;
        }

        public string getCurrencyFormatCommaNoDecimals()
        {
            // The same venue ID check as getCurrencyFormat, so both formats change together for
            // that venue.
            if (SdlCache.ActiveVenueID == 15964) { return "0"; }
            // The same grouping pattern as the currency format, without a symbol or decimals.
            return "# ### ### ##0";
        }

        /// <summary>
        /// The sheet name is cleaned by doReplace first, because Excel throws on invalid characters
        /// or names over 31 characters.
        /// </summary>
        public void setActiveSheetName(string pName)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    mExcelWorksheet.Name = doReplace(pName);
                    break;
                case ReportFormatTypes.HTML:
                    break;
                case ReportFormatTypes.CSV:
                    break;
            }
        }

        public string getActiveSheetName()
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    // Only Excel mode has a sheet name; the other modes fall through to the empty
                    // string below.
                    return mExcelWorksheet.Name;
                case ReportFormatTypes.HTML:
                    break;
                case ReportFormatTypes.CSV:
                    break;
            }
            return "";
        }

        /// <summary>
        /// Groups whole rows pRow1 to pRow2 into one outline level. Use showOutlineLevel afterwards
        /// to collapse them.
        /// </summary>
        public void group(int pRow1, int pRow2)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    if ((pRow1 > 0) && (pRow2 > 0))
                    {
                        Range sortRange = (Range)mExcelWorksheet.Rows[String.Format("{0}:{1}", pRow1, pRow2)];
                        // Group adds one outline level to the whole rows in the text range, for
                        // example "4:9". Grouping rows that are already grouped nests a further
                        // level.
                        sortRange.Group();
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
            // With level 1, only the outermost outline level stays visible, so rows grouped by
            // group are collapsed.
            if (mExcelWorksheet != null) mExcelWorksheet.Outline.ShowLevels(pLevel);
        }

        public void setBorders(int pRow1, int pCol1, int pRow2, int pCol2, Color pColor)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    if ((pRow1 > 0) && (pCol1 > 0) && (pRow2 > 0) && (pCol2 > 0))
                    {
                        Range sRange = mExcelWorksheet.Range[mExcelWorksheet.Cells[pRow1, pCol1], mExcelWorksheet.Cells[pRow2, pCol2]];
                        
                        // Setting LineStyle on the whole Borders collection applies it to every
                        // edge and inside line of the block, so each cell gets a full grid.
                        sRange.Borders.LineStyle = XlLineStyle.xlContinuous;
                        // Excel's Color property stores red in the low byte. Passing B, G and R
                        // into the R, G and B slots produces that byte order from a .NET Color.
                        // The same swap is used for every Excel colour in this class.
                        sRange.Borders.Color = System.Drawing.Color.FromArgb(pColor.A, pColor.B, pColor.G, pColor.R).ToArgb();
                        // Medium weight; setBordersThin does the same with thin lines.
                        sRange.Borders.Weight = XlBorderWeight.xlMedium;
                    }
                    break;
                case ReportFormatTypes.HTML:
                    break;
                case ReportFormatTypes.CSV:
                    break;
            }
        }

        public void setBordersThin(int pRow1, int pCol1, int pRow2, int pCol2, Color pColor)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    if ((pRow1 > 0) && (pCol1 > 0) && (pRow2 > 0) && (pCol2 > 0))
                    {
                        Range sRange = mExcelWorksheet.Range[mExcelWorksheet.Cells[pRow1, pCol1], mExcelWorksheet.Cells[pRow2, pCol2]];
                        
                        sRange.Borders.LineStyle = XlLineStyle.xlContinuous;
                        sRange.Borders.Color = System.Drawing.Color.FromArgb(pColor.A, pColor.B, pColor.G, pColor.R).ToArgb();
                        sRange.Borders.Weight = XlBorderWeight.xlThin;
                    }
                    break;
                case ReportFormatTypes.HTML:
                    break;
                case ReportFormatTypes.CSV:
                    break;
            }
        }

        public void setBorderVerticalThin(int pRow1, int pCol1, int pRow2, int pCol2, Color pColor)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    if ((pRow1 > 0) && (pCol1 > 0) && (pRow2 > 0) && (pCol2 > 0))
                    {
                        Range sRange = mExcelWorksheet.Range[mExcelWorksheet.Cells[pRow1, pCol1], mExcelWorksheet.Cells[pRow2, pCol2]];
                        // Draws only the left and right outer edges. The inside horizontal lines
                        // and the top and bottom edges are cleared, which leaves vertical column
                        // separators.
                        sRange.Borders[XlBordersIndex.xlEdgeLeft].LineStyle = sRange.Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                        sRange.Borders[XlBordersIndex.xlEdgeLeft].Color = sRange.Borders[XlBordersIndex.xlEdgeRight].Color = System.Drawing.Color.FromArgb(pColor.A, pColor.B, pColor.G, pColor.R).ToArgb();
                        sRange.Borders[XlBordersIndex.xlEdgeLeft].Weight = sRange.Borders[XlBordersIndex.xlEdgeRight].Weight = XlBorderWeight.xlThin;
                        sRange.Borders[XlBordersIndex.xlInsideHorizontal].LineStyle = sRange.Borders[XlBordersIndex.xlEdgeTop].LineStyle = sRange.Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlLineStyleNone;
                    }
                    break;
                case ReportFormatTypes.HTML:
                    break;
                case ReportFormatTypes.CSV:
                    break;
            }
        }

        public void setBorderOutside(int pRow1, int pCol1, int pRow2, int pCol2, Color pColor)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    if ((pRow1 > 0) && (pCol1 > 0) && (pRow2 > 0) && (pCol2 > 0))
                    {
                        Range sRange = mExcelWorksheet.Range[mExcelWorksheet.Cells[pRow1, pCol1], mExcelWorksheet.Cells[pRow2, pCol2]];
                        
                        // Sets only the outer edges. The inside lines of the block keep whatever
                        // they had before.
                        sRange.Borders[XlBordersIndex.xlEdgeTop].LineStyle = sRange.Borders[XlBordersIndex.xlEdgeLeft].LineStyle = sRange.Borders[XlBordersIndex.xlEdgeRight].LineStyle =
                        sRange.Borders[XlBordersIndex.xlEdgeBottom].LineStyle = sRange.Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                        
                        sRange.Borders[XlBordersIndex.xlEdgeTop].Color = sRange.Borders[XlBordersIndex.xlEdgeLeft].Color = sRange.Borders[XlBordersIndex.xlEdgeRight].Color =
                        sRange.Borders[XlBordersIndex.xlEdgeBottom].Color = sRange.Borders[XlBordersIndex.xlEdgeRight].Color = System.Drawing.Color.FromArgb(pColor.A, pColor.B, pColor.G, pColor.R).ToArgb();
                        
                        sRange.Borders[XlBordersIndex.xlEdgeTop].Weight = sRange.Borders[XlBordersIndex.xlEdgeLeft].Weight = sRange.Borders[XlBordersIndex.xlEdgeRight].Weight =
                        sRange.Borders[XlBordersIndex.xlEdgeBottom].Weight = sRange.Borders[XlBordersIndex.xlEdgeRight].Weight = XlBorderWeight.xlMedium;
                    }
                    break;
                case ReportFormatTypes.HTML:
                    break;
                case ReportFormatTypes.CSV:
                    break;
            }
        }

        public void setBorderOutsideThin(int pRow1, int pCol1, int pRow2, int pCol2, Color pColor)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    if ((pRow1 > 0) && (pCol1 > 0) && (pRow2 > 0) && (pCol2 > 0))
                    {
                        // Thin version of setBorderOutside; only the four outer edges change.
                        Range sRange = mExcelWorksheet.Range[mExcelWorksheet.Cells[pRow1, pCol1], mExcelWorksheet.Cells[pRow2, pCol2]];
                        
                        sRange.Borders[XlBordersIndex.xlEdgeTop].LineStyle = sRange.Borders[XlBordersIndex.xlEdgeLeft].LineStyle = sRange.Borders[XlBordersIndex.xlEdgeRight].LineStyle =
                        sRange.Borders[XlBordersIndex.xlEdgeBottom].LineStyle = sRange.Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                        
                        sRange.Borders[XlBordersIndex.xlEdgeTop].Color = sRange.Borders[XlBordersIndex.xlEdgeLeft].Color = sRange.Borders[XlBordersIndex.xlEdgeRight].Color =
                        sRange.Borders[XlBordersIndex.xlEdgeBottom].Color = sRange.Borders[XlBordersIndex.xlEdgeRight].Color = System.Drawing.Color.FromArgb(pColor.A, pColor.B, pColor.G, pColor.R).ToArgb();
                        
                        sRange.Borders[XlBordersIndex.xlEdgeTop].Weight = sRange.Borders[XlBordersIndex.xlEdgeLeft].Weight = sRange.Borders[XlBordersIndex.xlEdgeRight].Weight =
                        sRange.Borders[XlBordersIndex.xlEdgeBottom].Weight = sRange.Borders[XlBordersIndex.xlEdgeRight].Weight = XlBorderWeight.xlThin;
                    }
                    break;
                case ReportFormatTypes.HTML:
                    break;
                case ReportFormatTypes.CSV:
                    break;
            }
        }

        public void setCellBorders(int pRow, int pCol, Color pColor)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    if ((pRow > 0) && (pCol > 0))
                    {
                        Range range0 = mExcelWorksheet.Cells[pRow, pCol];
                        // Same full grid as setBorders, applied to a single cell, so all four of
                        // its edges are drawn.
                        range0.Borders.LineStyle = XlLineStyle.xlContinuous;
                        range0.Borders.Color = System.Drawing.Color.FromArgb(pColor.A, pColor.B, pColor.G, pColor.R).ToArgb();
                        range0.Borders.Weight = XlBorderWeight.xlMedium;
                    }
                    break;
                case ReportFormatTypes.HTML:
                    break;
                case ReportFormatTypes.CSV:
                    break;
            }
        }

        public void setCellBordersThin(int pRow, int pCol, Color pColor)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    if ((pRow > 0) && (pCol > 0))
                    {
                        Range range0 = mExcelWorksheet.Cells[pRow, pCol];
                        range0.Borders.LineStyle = XlLineStyle.xlContinuous;
                        range0.Borders.Color = System.Drawing.Color.FromArgb(pColor.A, pColor.B, pColor.G, pColor.R).ToArgb();
                        range0.Borders.Weight = XlBorderWeight.xlThin;
                    }
                    break;
                case ReportFormatTypes.HTML:
                    break;
                case ReportFormatTypes.CSV:
                    break;
            }
        }

        public void setPageOrientation(bool pIsLandscape)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    try
                    {
                        // Errors from PageSetup are swallowed by the empty catch, so the report
                        // continues with the sheet's current orientation.
                        if (pIsLandscape)
                            mExcelWorksheet.PageSetup.Orientation = XlPageOrientation.xlLandscape;
                        else
                            mExcelWorksheet.PageSetup.Orientation = XlPageOrientation.xlPortrait;
                    }
                    catch { }
                    break;
                case ReportFormatTypes.HTML:
                case ReportFormatTypes.CSV:
                    break;
            }
        }

        /// <summary>
        /// Fits the width to one page. FitToPagesTall set to false leaves the page count down the
        /// sheet open.
        /// </summary>
        public void FitToPagesWide()
        {
            try
            {
                switch (mReportFormatType)
                {
                    case ReportFormatTypes.MSExcel:
                        // Zoom is turned off first, for the same reason as in FitToPage.
                        mExcelWorksheet.PageSetup.Zoom = false;
                        mExcelWorksheet.PageSetup.FitToPagesWide = 1;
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
                // The catch only switches the active window back to normal view, so the page
                // settings stay as they were when the error occurred.
                mExcelApplication.ActiveWindow.View = XlWindowView.xlNormalView;
            }
        }

        public void RemovePageBreaks()
        {
            try
            {
                switch (mReportFormatType)
                {
                    case ReportFormatTypes.MSExcel:
                        // ResetAllPageBreaks removes the sheet's manual page breaks and leaves
                        // Excel's automatic ones.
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
                // Same fallback as FitToPagesWide: on failure only the window view is reset.
                mExcelApplication.ActiveWindow.View = XlWindowView.xlNormalView;
            }
        }

        public void setRowFontSize(int pRow, int pFontSize)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    if (pRow > 0)
                    {
                        // Rows[pRow] is the entire row, so cells beyond the written data also get
                        // the size.
                        Range range0 = mExcelWorksheet.Rows[pRow];
                        range0.Font.Size = pFontSize;
                    }
                    break;
                case ReportFormatTypes.HTML:
                    if (pRow > 0)
                    {
                        SulHTMLClass.cellFormatting form = SulHTMLClass.initFormatting();
                        form.rowID = pRow;
                        // A colID of -1 marks the HTML entry as covering the whole row.
                        form.colID = -1;
                        // The size is stored as a bare number with no unit, so a size of 10 gives
                        // "font-size: 10;".
                        form.formatValue = "font-size: " + pFontSize.ToString() + ";";
                        addFormattingToArray(form);
                    }
                    break;
                case ReportFormatTypes.CSV:
                    break;
            }
        }

        public void setCellFontSize(int pRow, int pCol, int pFontSize)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    if ((pRow > 0) && (pCol > 0))
                    {
                        Range range0 = mExcelWorksheet.Cells[pRow, pCol];
                        range0.Font.Size = pFontSize;
                    }
                    break;
                case ReportFormatTypes.HTML:
                    // Only the row is checked in HTML mode; the column goes into the entry as
                    // given.
                    if (pRow > 0)
                    {
                        SulHTMLClass.cellFormatting form = SulHTMLClass.initFormatting();
                        form.rowID = pRow;
                        form.colID = pCol;
                        form.formatValue = "font-size: " + pFontSize.ToString() + ";";
                        addFormattingToArray(form);
                    }
                    break;
                case ReportFormatTypes.CSV:
                    break;
            }
        }

        public void setColFontSize(int pCol, int pFontSize)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    if (pCol > 0)
                    {
                        // Columns[pCol] is the entire column, so header rows above the data change
                        // as well.
                        Range range0 = mExcelWorksheet.Columns[pCol];
                        range0.Font.Size = pFontSize;
                    }
                    break;
                case ReportFormatTypes.HTML:
                    if (pCol > 0)
                    {
                        SulHTMLClass.cellFormatting form = SulHTMLClass.initFormatting();
                        // A rowID of -1 marks the HTML entry as covering the whole column.
                        form.rowID = -1;
                        form.colID = pCol;
                        form.formatValue = "font-size: " + pFontSize.ToString() + ";";
                        addFormattingToArray(form);
                    }
                    break;
                case ReportFormatTypes.CSV:
                    break;
            }
        }

        public void setRowFontBold(int pRow)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    if (pRow > 0)
                    {
                        Range range0 = mExcelWorksheet.Rows[pRow];
                        range0.Font.Bold = true;
                    }
                    break;
                case ReportFormatTypes.HTML:
                    if (pRow > 0)
                    {
                        SulHTMLClass.cellFormatting form = SulHTMLClass.initFormatting();
                        form.rowID = pRow;
                        form.colID = -1;
                        form.formatValue = "font-weight: bold;";
                        addFormattingToArray(form);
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
                case ReportFormatTypes.MSExcel:
                    if (pCol > 0)
                    {
                        Range range0 = mExcelWorksheet.Columns[pCol];
                        range0.Font.Bold = true;
                    }
                    break;
                case ReportFormatTypes.HTML:
                    if (pCol > 0)
                    {
                        SulHTMLClass.cellFormatting form = SulHTMLClass.initFormatting();
                        form.rowID = -1;
                        form.colID = pCol;
                        form.formatValue = "font-weight: bold;";
                        addFormattingToArray(form);
                    }
                    break;
                case ReportFormatTypes.CSV:
                    break;
            }
        }

        public void setCellFontBold(int pRow, int pCol)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    if ((pRow > 0) && (pCol > 0))
                    {
                        Range range0 = mExcelWorksheet.Cells[pRow, pCol];
                        range0.Font.Bold = true;
                    }
                    break;
                // HTML mode records no cell-level bold, so this call does nothing there.
                case ReportFormatTypes.HTML:
                    break;
                case ReportFormatTypes.CSV:
                    break;
            }
        }

        public void setRowFontUnderline(int pRow)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    if (pRow > 0)
                    {
                        Range range0 = mExcelWorksheet.Rows[pRow];
                        range0.Font.Underline = true;
                    }
                    break;
                case ReportFormatTypes.HTML:
                    if (pRow > 0)
                    {
                        SulHTMLClass.cellFormatting form = SulHTMLClass.initFormatting();
                        form.rowID = pRow;
                        form.colID = -1;
                        form.formatValue = "text-decoration: underline;";
                        addFormattingToArray(form);
                    }
                    break;
                case ReportFormatTypes.CSV:
                    break;
            }
        }

        public void setRowWrapText(int pRow)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    if (pRow > 0)
                    {
                        Range range0 = mExcelWorksheet.Rows[pRow];
                        // Wrapping is applied only in Excel mode; HTML and CSV ignore it.
                        range0.WrapText = true;
                    }
                    break;
                case ReportFormatTypes.HTML:
                    break;
                case ReportFormatTypes.CSV:
                    break;
            }
        }

        public void setCellWrapText(int pRow, int pCol)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    if ((pRow > 0) && (pCol > 0))
                    {
                        Range range0 = mExcelWorksheet.Cells[pRow, pCol];
                        range0.WrapText = true;
                    }
                    break;
                case ReportFormatTypes.HTML:
                    break;
                case ReportFormatTypes.CSV:
                    break;
            }
        }

        public void setColFontUnderline(int pCol)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    if (pCol > 0)
                    {
                        Range range0 = mExcelWorksheet.Columns[pCol];
                        range0.Font.Underline = true;
                    }
                    break;
                case ReportFormatTypes.HTML:
                    if (pCol > 0)
                    {
                        SulHTMLClass.cellFormatting form = SulHTMLClass.initFormatting();
                        form.rowID = -1;
                        form.colID = pCol;
                        form.formatValue = "text-decoration: underline;";
                        addFormattingToArray(form);
                    }
                    break;
                case ReportFormatTypes.CSV:
                    break;
            }
        }

        public void setRowFontColor(int pRow, Color pColor)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    if (pRow > 0)
                    {
                        Range range0 = mExcelWorksheet.Rows[pRow];
                        range0.Font.Color = System.Drawing.Color.FromArgb(pColor.A, pColor.B, pColor.G, pColor.R).ToArgb();
                    }
                    break;
                case ReportFormatTypes.HTML:
                    if (pRow > 0)
                    {
                        SulHTMLClass.cellFormatting form = SulHTMLClass.initFormatting();
                        form.rowID = pRow;
                        form.colID = -1;
                        // The HTML colour comes from ToKnownColor, so Color.Red gives "color:
                        // Red;". A colour built from raw ARGB values has no known name, and its
                        // ToKnownColor result is 0, which is written as "0".
                        form.formatValue = "color: " + pColor.ToKnownColor().ToString() + ";";
                        addFormattingToArray(form);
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
                case ReportFormatTypes.MSExcel:
                    if (pCol > 0)
                    {
                        Range range0 = mExcelWorksheet.Columns[pCol];
                        range0.Font.Color = System.Drawing.Color.FromArgb(pColor.A, pColor.B, pColor.G, pColor.R).ToArgb();
                    }
                    break;
                case ReportFormatTypes.HTML:
                    if (pCol > 0)
                    {
                        SulHTMLClass.cellFormatting form = SulHTMLClass.initFormatting();
                        form.rowID = -1;
                        form.colID = pCol;
                        form.formatValue = "color: " + pColor.ToKnownColor().ToString() + ";";
                        addFormattingToArray(form);
                    }
                    break;
                case ReportFormatTypes.CSV:
                    break;
            }
        }

        public void setRowHeight(int pRow, int pHeight)
        {
            setRowHeight(pRow, (double)pHeight);
        }

        public void setRowHeight(int pRow, double pHeight)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    if (pRow > 0)
                    {
                        Range range0 = mExcelWorksheet.Rows[pRow];
                        // RowHeight is measured in points.
                        range0.RowHeight = pHeight;
                    }
                    break;
                case ReportFormatTypes.HTML:
                    break;
                case ReportFormatTypes.CSV:
                    break;
            }
        }

        /// <summary>
        /// A very small width is used, so the column stays technically visible but shows nothing.
        /// setColHidden hides the column instead.
        /// </summary>
        public void setColWidthHidden(int pCol)
        {
            setColWidth(pCol, 0.09);
        }

        public void setColWidth(int pCol, int pWidth)
        {
            setColWidth(pCol, (double)pWidth);
        }

        public void setColWidth(int pCol, double pWidth)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    if (pCol > 0)
                    {
                        Range range0 = mExcelWorksheet.Columns[pCol];
                        // ColumnWidth is measured in Excel's character-width units, not points.
                        range0.ColumnWidth = pWidth;
                    }
                    break;
                case ReportFormatTypes.HTML:
                    break;
                case ReportFormatTypes.CSV:
                    break;
            }
        }

        /// <summary>
        /// This acts on the worksheet whatever the report format, so it needs an Excel sheet even
        /// in HTML or CSV mode.
        /// </summary>
        public void setColHidden(int pCol)
        {
            if (pCol > 0)
            {
                Range range0 = mExcelWorksheet.Columns[pCol];
                range0.Hidden = true;
            }
        }

        public void setCellColor(int pRow, int pCol, Color pColor)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    // There is no range check here, so the row and column must both be 1 or more
                    // before Cells is indexed.
                    Range range0 = mExcelWorksheet.Cells[pRow, pCol];
                    // The fill is only applied while the cell still has the specific interior
                    // colour value checked here. A cell that was coloured earlier keeps its first
                    // colour, so the first call wins.
                    if (Convert.ToInt32(range0.Interior.Color) == 16777215)
                    {
                        range0.Interior.Color = System.Drawing.Color.FromArgb(pColor.A, pColor.B, pColor.G, pColor.R).ToArgb();
                    }
                    break;
                case ReportFormatTypes.HTML:
                    SulHTMLClass.cellFormatting form = SulHTMLClass.initFormatting();
                    form.rowID = pRow;
                    form.colID = pCol;
                    // HTML mode adds an entry on every call, so repeated calls store several
                    // entries for the same cell, unlike the first-call rule in Excel mode.
                    form.formatValue = "background-color: " + pColor.ToKnownColor().ToString() + ";";
                    addFormattingToArray(form);
                    break;
                case ReportFormatTypes.CSV:
                    break;
            }
        }

        public void setCellFontColor(int pRow, int pCol, Color pColor)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    Range range0 = mExcelWorksheet.Cells[pRow, pCol];
                    // Alpha is forced to 0 here, unlike the other colour setters, so the value
                    // given to Excel carries only the three colour bytes.
                    range0.Font.Color = System.Drawing.Color.FromArgb(0, pColor.B, pColor.G, pColor.R).ToArgb(); 
                    break;
                case ReportFormatTypes.HTML:
                    SulHTMLClass.cellFormatting form = SulHTMLClass.initFormatting();
                    form.rowID = pRow;
                    form.colID = pCol;
                    form.formatValue = "color: " + pColor.ToKnownColor().ToString() + ";";
                    addFormattingToArray(form);
                    break;
                case ReportFormatTypes.CSV:
                    break;
            }
        }

        public void mergeAndCenter(int pRow1, int pCol1, int pRow2, int pCol2)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    if ((pRow1 > 0) && (pCol1 > 0) && (pRow2 > 0) && (pCol2 > 0))
                    {
                        Range sRange = mExcelWorksheet.Range[mExcelWorksheet.Cells[pRow1, pCol1], mExcelWorksheet.Cells[pRow2, pCol2]];
                        // Merge(true) first merges each row across the block, then Merge(false)
                        // merges the whole block into one cell before it is centred both ways.
                        sRange.Merge(true);
                        sRange.Merge(false);
                        sRange.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                        sRange.VerticalAlignment = XlVAlign.xlVAlignCenter;
                    }
                    break;
                case ReportFormatTypes.HTML:
                    break;
                case ReportFormatTypes.CSV:
                    break;
            }
        }

        public void setRowColor(int pRow, Color pColor)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    // The whole row's fill is replaced without the interior check that
                    // setCellColor makes, so a later setCellColor on any cell in that row no
                    // longer applies.
                    Range range0 = mExcelWorksheet.Rows[pRow];
                    range0.Interior.Color = System.Drawing.Color.FromArgb(pColor.A, pColor.B, pColor.G, pColor.R).ToArgb();
                    break;
                case ReportFormatTypes.HTML:
                    SulHTMLClass.cellFormatting form = SulHTMLClass.initFormatting();
                    form.rowID = pRow;
                    form.colID = -1;
                    form.formatValue = "background-color: " + pColor.ToKnownColor().ToString() + ";";
                    addFormattingToArray(form);
                    break;
                case ReportFormatTypes.CSV:
                    break;
            }
        }

        public void setColColor(int pCol, Color pColor)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    Range range0 = mExcelWorksheet.Columns[pCol];
                    // As with setRowColor, the whole column's fill is replaced without the
                    // interior check, which blocks later setCellColor calls in that column.
                    range0.Interior.Color = System.Drawing.Color.FromArgb(pColor.A, pColor.B, pColor.G, pColor.R).ToArgb();
                    break;
                case ReportFormatTypes.HTML:
                    SulHTMLClass.cellFormatting form = SulHTMLClass.initFormatting();
                    form.rowID = -1;
                    form.colID = pCol;
                    form.formatValue = "background-color: " + pColor.ToKnownColor().ToString() + ";";
                    addFormattingToArray(form);
                    break;
                case ReportFormatTypes.CSV:
                    break;
            }
        }

        public void setColAlignment(int pCol, System.Windows.Forms.HorizontalAlignment pAlign)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    Range range0 = mExcelWorksheet.Columns[pCol];
                    if (pAlign == HorizontalAlignment.Left)
                    {
                        range0.HorizontalAlignment = XlHAlign.xlHAlignLeft;
                    }
                    else if (pAlign == HorizontalAlignment.Right)
                    {
                        range0.HorizontalAlignment = XlHAlign.xlHAlignRight;
                    }
                    else if (pAlign == HorizontalAlignment.Center)
                    {
                        range0.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                    }
                    break;
                case ReportFormatTypes.HTML:
                    SulHTMLClass.cellFormatting form = SulHTMLClass.initFormatting();
                    form.rowID = -1;
                    form.colID = pCol;
                    if (pAlign == HorizontalAlignment.Left)
                    {
                        form.formatValue = "text-align: left;";
                    }
                    else if (pAlign == HorizontalAlignment.Right)
                    {
                        form.formatValue = "text-align: right;";
                    }
                    else if (pAlign == HorizontalAlignment.Center)
                    {
                        form.formatValue = "text-align: center;";
                    }
                    addFormattingToArray(form);
                    break;
                case ReportFormatTypes.CSV:
                    break;
            }
        }

        public void setColAlignmentVertical(int pCol, System.Windows.Forms.VisualStyles.VerticalAlignment pAlign)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    // Only Top, Center and Bottom from the visual-styles enum are mapped; any
                    // other value leaves the vertical alignment unchanged.
                    Range range0 = mExcelWorksheet.Columns[pCol];
                    if (pAlign == System.Windows.Forms.VisualStyles.VerticalAlignment.Center)
                    {
                        range0.VerticalAlignment = XlVAlign.xlVAlignCenter;
                    }
                    else if (pAlign == System.Windows.Forms.VisualStyles.VerticalAlignment.Top)
                    {
                        range0.VerticalAlignment = XlVAlign.xlVAlignTop;
                    }
                    else if (pAlign == System.Windows.Forms.VisualStyles.VerticalAlignment.Bottom)
                    {
                        range0.VerticalAlignment = XlVAlign.xlVAlignBottom;
                    }
                    break;
                case ReportFormatTypes.HTML:
                    break;
                case ReportFormatTypes.CSV:
                    break;
            }
        }

        public void setColContentAlignment(int pCol, ContentAlignment pAlign)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    Range range0 = mExcelWorksheet.Columns[pCol];
                    // ContentAlignment combines a vertical and a horizontal part. The horizontal
                    // side is chosen by group first, then the vertical side within that group, so
                    // MiddleRight gives right and centre.
                    if ((pAlign == ContentAlignment.BottomLeft) || (pAlign == ContentAlignment.MiddleLeft) || (pAlign == ContentAlignment.TopLeft))
                    {
                        range0.HorizontalAlignment = XlHAlign.xlHAlignLeft;

                        if (pAlign == ContentAlignment.BottomLeft)
                            range0.VerticalAlignment = XlVAlign.xlVAlignBottom;
                        else if (pAlign == ContentAlignment.MiddleLeft)
                            range0.VerticalAlignment = XlVAlign.xlVAlignCenter;
                        else if (pAlign == ContentAlignment.TopLeft)
                            range0.VerticalAlignment = XlVAlign.xlVAlignTop;
                    }
                    else if ((pAlign == ContentAlignment.BottomRight) || (pAlign == ContentAlignment.MiddleRight) || (pAlign == ContentAlignment.TopRight))
                    {
                        range0.HorizontalAlignment = XlHAlign.xlHAlignRight;
                        
                        if (pAlign == ContentAlignment.BottomRight)
                            range0.VerticalAlignment = XlVAlign.xlVAlignBottom;
                        else if (pAlign == ContentAlignment.MiddleRight)
                            range0.VerticalAlignment = XlVAlign.xlVAlignCenter;
                        else if (pAlign == ContentAlignment.TopRight)
                            range0.VerticalAlignment = XlVAlign.xlVAlignTop;
                    }
                    else if ((pAlign == ContentAlignment.BottomCenter) || (pAlign == ContentAlignment.MiddleCenter) || (pAlign == ContentAlignment.TopCenter))
                    {
                        range0.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                        
                        if (pAlign == ContentAlignment.BottomCenter)
                            range0.VerticalAlignment = XlVAlign.xlVAlignBottom;
                        else if (pAlign == ContentAlignment.MiddleCenter)
                            range0.VerticalAlignment = XlVAlign.xlVAlignCenter;
                        else if (pAlign == ContentAlignment.TopCenter)
                            range0.VerticalAlignment = XlVAlign.xlVAlignTop;
                    }
                    break;
                case ReportFormatTypes.HTML:
                    break;
                case ReportFormatTypes.CSV:
                    break;
            }
        }

        public void setRowContentAlignment(int pRow, ContentAlignment pAlign)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    Range range0 = mExcelWorksheet.Rows[pRow];
                    if ((pAlign == ContentAlignment.BottomLeft) || (pAlign == ContentAlignment.MiddleLeft) || (pAlign == ContentAlignment.TopLeft))
                    {
                        range0.HorizontalAlignment = XlHAlign.xlHAlignLeft;

                        if (pAlign == ContentAlignment.BottomLeft)
                            range0.VerticalAlignment = XlVAlign.xlVAlignBottom;
                        else if (pAlign == ContentAlignment.MiddleLeft)
                            range0.VerticalAlignment = XlVAlign.xlVAlignCenter;
                        else if (pAlign == ContentAlignment.TopLeft)
                            range0.VerticalAlignment = XlVAlign.xlVAlignTop;
                    }
                    else if ((pAlign == ContentAlignment.BottomRight) || (pAlign == ContentAlignment.MiddleRight) || (pAlign == ContentAlignment.TopRight))
                    {
                        range0.HorizontalAlignment = XlHAlign.xlHAlignRight;

                        if (pAlign == ContentAlignment.BottomRight)
                            range0.VerticalAlignment = XlVAlign.xlVAlignBottom;
                        else if (pAlign == ContentAlignment.MiddleRight)
                            range0.VerticalAlignment = XlVAlign.xlVAlignCenter;
                        else if (pAlign == ContentAlignment.TopRight)
                            range0.VerticalAlignment = XlVAlign.xlVAlignTop;
                    }
                    else if ((pAlign == ContentAlignment.BottomCenter) || (pAlign == ContentAlignment.MiddleCenter) || (pAlign == ContentAlignment.TopCenter))
                    {
                        range0.HorizontalAlignment = XlHAlign.xlHAlignCenter;

                        if (pAlign == ContentAlignment.BottomCenter)
                            range0.VerticalAlignment = XlVAlign.xlVAlignBottom;
                        else if (pAlign == ContentAlignment.MiddleCenter)
                            range0.VerticalAlignment = XlVAlign.xlVAlignCenter;
                        else if (pAlign == ContentAlignment.TopCenter)
                            range0.VerticalAlignment = XlVAlign.xlVAlignTop;
                    }
                    break;
                case ReportFormatTypes.HTML:
                    break;
                case ReportFormatTypes.CSV:
                    break;
            }
        }

        public void setRowAlignment(int pRow, System.Windows.Forms.HorizontalAlignment pAlign)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    Range range0 = mExcelWorksheet.Rows[pRow];
                    if (pAlign == HorizontalAlignment.Left)
                    {
                        range0.HorizontalAlignment = XlHAlign.xlHAlignLeft;
                    }
                    else if (pAlign == HorizontalAlignment.Right)
                    {
                        range0.HorizontalAlignment = XlHAlign.xlHAlignRight;
                    }
                    else if (pAlign == HorizontalAlignment.Center)
                    {
                        range0.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                    }
                    break;
                case ReportFormatTypes.HTML:
                    break;
                case ReportFormatTypes.CSV:
                    break;
            }
        }

        public void setCellAlignment(int pRow, int pCol, System.Windows.Forms.HorizontalAlignment pAlign)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    // As in setCellColor, the row and column are not checked and must be 1 or
                    // more.
                    Range range0 = mExcelWorksheet.Cells[pRow, pCol];
                    if (pAlign == HorizontalAlignment.Left)
                    {
                        range0.HorizontalAlignment = XlHAlign.xlHAlignLeft;
                    }
                    else if (pAlign == HorizontalAlignment.Right)
                    {
                        range0.HorizontalAlignment = XlHAlign.xlHAlignRight;
                    }
                    else if (pAlign == HorizontalAlignment.Center)
                    {
                        range0.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                    }
                    break;
                case ReportFormatTypes.HTML:
                    SulHTMLClass.cellFormatting form = SulHTMLClass.initFormatting();
                    form.rowID = pRow;
                    form.colID = pCol;
                    if (pAlign == HorizontalAlignment.Left)
                    {
                        form.formatValue = "text-align: left;";
                    }
                    else if (pAlign == HorizontalAlignment.Right)
                    {
                        form.formatValue = "text-align: right;";
                    }
                    else if (pAlign == HorizontalAlignment.Center)
                    {
                        form.formatValue = "text-align: center;";
                    }
                    addFormattingToArray(form);
                    break;
                case ReportFormatTypes.CSV:
                    break;
            }
        }

        public void setCellContentAlignment(int pRow, int pCol, ContentAlignment pAlign)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    Range range0 = mExcelWorksheet.Cells[pRow, pCol];
                    if ((pAlign == ContentAlignment.BottomLeft) || (pAlign == ContentAlignment.MiddleLeft) || (pAlign == ContentAlignment.TopLeft))
                    {
                        range0.HorizontalAlignment = XlHAlign.xlHAlignLeft;

                        if (pAlign == ContentAlignment.BottomLeft)
                            range0.VerticalAlignment = XlVAlign.xlVAlignBottom;
                        else if (pAlign == ContentAlignment.MiddleLeft)
                            range0.VerticalAlignment = XlVAlign.xlVAlignCenter;
                        else if (pAlign == ContentAlignment.TopLeft)
                            range0.VerticalAlignment = XlVAlign.xlVAlignTop;
                    }
                    else if ((pAlign == ContentAlignment.BottomRight) || (pAlign == ContentAlignment.MiddleRight) || (pAlign == ContentAlignment.TopRight))
                    {
                        range0.HorizontalAlignment = XlHAlign.xlHAlignRight;

                        if (pAlign == ContentAlignment.BottomRight)
                            range0.VerticalAlignment = XlVAlign.xlVAlignBottom;
                        else if (pAlign == ContentAlignment.MiddleRight)
                            range0.VerticalAlignment = XlVAlign.xlVAlignCenter;
                        else if (pAlign == ContentAlignment.TopRight)
                            range0.VerticalAlignment = XlVAlign.xlVAlignTop;
                    }
                    else if ((pAlign == ContentAlignment.BottomCenter) || (pAlign == ContentAlignment.MiddleCenter) || (pAlign == ContentAlignment.TopCenter))
                    {
                        range0.HorizontalAlignment = XlHAlign.xlHAlignCenter;

                        if (pAlign == ContentAlignment.BottomCenter)
                            range0.VerticalAlignment = XlVAlign.xlVAlignBottom;
                        else if (pAlign == ContentAlignment.MiddleCenter)
                            range0.VerticalAlignment = XlVAlign.xlVAlignCenter;
                        else if (pAlign == ContentAlignment.TopCenter)
                            range0.VerticalAlignment = XlVAlign.xlVAlignTop;
                    }
                    break;
                case ReportFormatTypes.HTML:
                    break;
                case ReportFormatTypes.CSV:
                    break;
            }
        }

        /// <summary>
        /// Applies to every cell on the sheet and acts on the worksheet whatever the report format.
        /// </summary>
        public void setAllContentAlignment(ContentAlignment pAlign)
        {
            // Cells without an index is the whole sheet, so this sets the alignment of every cell,
            // including ones not yet written.
            Range range0 = mExcelWorksheet.Cells;

            if ((pAlign == ContentAlignment.BottomLeft) || (pAlign == ContentAlignment.MiddleLeft) || (pAlign == ContentAlignment.TopLeft))
            {
                range0.HorizontalAlignment = XlHAlign.xlHAlignLeft;

                if (pAlign == ContentAlignment.BottomLeft)
                    range0.VerticalAlignment = XlVAlign.xlVAlignBottom;
                else if (pAlign == ContentAlignment.MiddleLeft)
                    range0.VerticalAlignment = XlVAlign.xlVAlignCenter;
                else if (pAlign == ContentAlignment.TopLeft)
                    range0.VerticalAlignment = XlVAlign.xlVAlignTop;
            }
            else if ((pAlign == ContentAlignment.BottomRight) || (pAlign == ContentAlignment.MiddleRight) || (pAlign == ContentAlignment.TopRight))
            {
                range0.HorizontalAlignment = XlHAlign.xlHAlignRight;

                if (pAlign == ContentAlignment.BottomRight)
                    range0.VerticalAlignment = XlVAlign.xlVAlignBottom;
                else if (pAlign == ContentAlignment.MiddleRight)
                    range0.VerticalAlignment = XlVAlign.xlVAlignCenter;
                else if (pAlign == ContentAlignment.TopRight)
                    range0.VerticalAlignment = XlVAlign.xlVAlignTop;
            }
            else if ((pAlign == ContentAlignment.BottomCenter) || (pAlign == ContentAlignment.MiddleCenter) || (pAlign == ContentAlignment.TopCenter))
            {
                range0.HorizontalAlignment = XlHAlign.xlHAlignCenter;

                if (pAlign == ContentAlignment.BottomCenter)
                    range0.VerticalAlignment = XlVAlign.xlVAlignBottom;
                else if (pAlign == ContentAlignment.MiddleCenter)
                    range0.VerticalAlignment = XlVAlign.xlVAlignCenter;
                else if (pAlign == ContentAlignment.TopCenter)
                    range0.VerticalAlignment = XlVAlign.xlVAlignTop;
            }
        }

        public void setCellFormat(int pRow, int pCol, string pFormat)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    // The row and column are not checked here and must be 1 or more.
                    Range range0 = mExcelWorksheet.Cells[pRow, pCol];
                    // A text format "@" asked for through this method becomes "General". Use the
                    // ...FormatText methods to really force text.
                    range0.NumberFormat = (pFormat == "@" ? "General" : pFormat);
                    break;
                case ReportFormatTypes.HTML:
                    break;
                case ReportFormatTypes.CSV:
                    break;
            }
        }

        public void setCellFormatText(int pRow, int pCol)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    Range range0 = mExcelWorksheet.Cells[pRow, pCol];
                    // "@" is Excel's text format, so values written afterwards, such as digits
                    // with leading zeros, stay as typed instead of being converted to numbers.
                    range0.NumberFormat = "@";
                    break;
                case ReportFormatTypes.HTML:
                    break;
                case ReportFormatTypes.CSV:
                    break;
            }
        }

        public void setRowFormat(int pRow, string pFormat)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    Range range0 = mExcelWorksheet.Rows[pRow];
                    // Same mapping of "@" to General as setCellFormat, applied to the whole row.
                    range0.NumberFormat = (pFormat == "@" ? "General" : pFormat);
                    break;
                case ReportFormatTypes.HTML:
                    break;
                case ReportFormatTypes.CSV:
                    break;
            }
        }

        public void setRowFormatText(int pRow)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    Range range0 = mExcelWorksheet.Rows[pRow];
                    range0.NumberFormat = "@";
                    break;
                case ReportFormatTypes.HTML:
                    break;
                case ReportFormatTypes.CSV:
                    break;
            }
        }

        public void setColFormat(int pCol, string pFormat)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    Range range0 = mExcelWorksheet.Columns[pCol];
                    range0.NumberFormat = (pFormat == "@" ? "General" : pFormat);
                    break;
                case ReportFormatTypes.HTML:
                    break;
                case ReportFormatTypes.CSV:
                    break;
            }
        }


        /// <summary>
        /// Deleting a column shifts the columns to its right one place left, so column numbers held
        /// by the caller change.
        /// </summary>
        public void DeleteCol(int pCol)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    Range range0 = mExcelWorksheet.Columns[pCol];
                    range0.Delete();
                    break;
                case ReportFormatTypes.HTML:
                    break;
                case ReportFormatTypes.CSV:
                    break;
            }
        }

        public void setColFormatText(int pCol)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    Range range0 = mExcelWorksheet.Columns[pCol];
                    range0.NumberFormat = "@";
                    break;
                case ReportFormatTypes.HTML:
                    break;
                case ReportFormatTypes.CSV:
                    break;
            }
        }

        public void setColProperties(int pCol, int pWidth, int pFontSize, string pFormat, System.Windows.Forms.HorizontalAlignment pAlignment)
        {
            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    Range range0 = mExcelWorksheet.Columns[pCol];
                    // The text format is mapped to General here as well, the same as in
                    // setColFormat.
                    range0.NumberFormat = (pFormat == "@" ? "General" : pFormat);
                    // Width, font size and alignment are all set on the whole column in one call,
                    // so they override any earlier column-wide settings.
                    range0.ColumnWidth = pWidth;
                    range0.Font.Size = pFontSize;
                    if (pAlignment == HorizontalAlignment.Left)
                    {
                        range0.HorizontalAlignment = XlHAlign.xlHAlignLeft;
                    }
                    else if (pAlignment == HorizontalAlignment.Right)
                    {
                        range0.HorizontalAlignment = XlHAlign.xlHAlignRight;
                    }
                    else if (pAlignment == HorizontalAlignment.Center)
                    {
                        range0.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                    }
                    break;
                case ReportFormatTypes.HTML:
                    break;
                case ReportFormatTypes.CSV:
                    break;
            }
        }

        /// <summary>
        /// Writes the standard header in Excel mode only. Row 1 holds the venue, row 3 the
        /// description or sheet name, and row 4 the generation time. It returns 6, the first free
        /// row after a blank row 5. Other modes return 1.
        /// </summary>
        public int setHeader(string pDescription = "")
        {
            int retRow = 1;

            switch (mReportFormatType)
            {
                case ReportFormatTypes.MSExcel:
                    // Rows 2 and 5 stay empty. The venue name comes from the cache, and
                    // setCellValue plus the row setters take the Excel branch of their own
                    // switches.
                    setCellValue(1, 1, SdlCache.ActiveVenueName);
                    setRowFontSize(1, 10);
                    setRowFontBold(1);

                    // The sheet name is used when no description is given, so setActiveSheetName
                    // should come first.
                    setCellValue(3, 1, string.IsNullOrEmpty(pDescription) ? mExcelWorksheet.Name : pDescription);
                    setRowFontSize(3, 10);
                    setRowFontBold(3);

                    setRowFontBold(4);
                    // The timestamp uses a fixed day/month/year layout with two spaces before the
                    // time. The "Generated on" prefix keeps the cell as text.
                    setCellValue(4, 1, "Generated on " + System.DateTime.Now.ToString("dd/MM/yyyy  HH:mm:ss"));
                    setCellAlignment(4, 1, HorizontalAlignment.Left);

                    retRow = 6;
                    break;
                case ReportFormatTypes.HTML:
                    break;
                case ReportFormatTypes.CSV:
                    break;
            }
            return retRow;
        }

        private void addDataToStruct(int rowID, int colID, object data)
        {
            SulHTMLClass.dataRows row = SulHTMLClass.initDataRow();
            row.rowID = rowID;
            row.colID = colID;
            // ToString is called without a null check, so a null value must not reach HTML mode,
            // unlike the Excel branch, which skips nulls, and CSV, which writes "".
            row.dataValue = data.ToString();
            addToArray(row);
        }

        /// <summary>
        /// The array grows by one for each value, copying every earlier entry each time, so each
        /// append takes longer as the table grows.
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
                // For n stored values a new array of n+1 is made and all n are copied, so filling
                // 1000 cells copies about 500,000 entries in total.
                SulHTMLClass.dataRows[] tempArray = new SulHTMLClass.dataRows[mTableData.rowData.Length + 1];
                for (int i = 0; i < mTableData.rowData.Length; i++)
                {
                    tempArray[i] = mTableData.rowData[i];
                }
                tempArray[mTableData.rowData.Length] = row;
                mTableData.rowData = tempArray;
            }
        }

        /// <summary>
        /// Wraps a row, column and CSS text into one formatting entry; -1 in either ID has the same
        /// whole-row or whole-column meaning as in the setters.
        /// </summary>
        private void addFormattingToStruct(int rowID, int colID, string style)
        {
            SulHTMLClass.cellFormatting newFormat = SulHTMLClass.initFormatting();
            newFormat.rowID = rowID;
            newFormat.colID = colID;
            newFormat.formatValue = style;
            addFormattingToArray(newFormat);
        }

        /// <summary>
        /// The same grow-by-one copy as addToArray, applied to formatting entries. Entries are kept
        /// in call order, and a row or column ID of -1 marks a whole column or whole row.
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
                // As in addToArray, the old entries are copied into an array one longer, and the
                // new entry goes at the end.
                SulHTMLClass.cellFormatting[] tempArray = new SulHTMLClass.cellFormatting[mTableData.cellFormat.Length + 1];
                for (int i = 0; i < mTableData.cellFormat.Length; i++)
                {
                    tempArray[i] = mTableData.cellFormat[i];
                }
                tempArray[mTableData.cellFormat.Length] = format;
                mTableData.cellFormat = tempArray;
            }
        }
    }
}
