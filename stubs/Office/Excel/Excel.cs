// Stand-in for Microsoft.Office.Interop.Excel (Excel automation over COM, not served by any registry). Excel
// cannot run here, so the members DorraVan calls do their work on ClosedXML workbooks: cells, formulas, styles,
// borders, page setup, grouping, sorting and protection are written into a real .xlsx. Workbooks.Open reads
// .xlsx files. Showing Excel (Visible = true) hands each new workbook to the user as a file: it is saved as
// <temp folder>/Excel/<first sheet name>.xlsx. ClosedXML writes no charts: a chart keeps its settings only.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ClosedXML.Excel;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlWBATemplate { xlWBATWorksheet = -4167 }
    public enum XlPlatform { xlMacintosh = 1, xlWindows = 2, xlMSDOS = 3 }
    public enum XlCellType { xlCellTypeLastCell = 11 }
    public enum XlWindowView { xlNormalView = 1, xlPageBreakPreview = 2 }
    public enum XlHAlign { xlHAlignCenter = -4108, xlHAlignLeft = -4131, xlHAlignRight = -4152 }
    public enum XlVAlign { xlVAlignCenter = -4108, xlVAlignBottom = -4107, xlVAlignTop = -4160 }
    public enum XlLineStyle { xlLineStyleNone = -4142, xlContinuous = 1 }
    public enum XlBorderWeight { xlHairline = 1, xlThin = 2, xlMedium = -4138, xlThick = 4 }
    public enum XlBordersIndex { xlEdgeLeft = 7, xlEdgeTop = 8, xlEdgeBottom = 9, xlEdgeRight = 10, xlInsideVertical = 11, xlInsideHorizontal = 12 }
    public enum XlPageOrientation { xlPortrait = 1, xlLandscape = 2 }
    public enum XlPaperSize { xlPaperA4 = 9 }
    public enum XlSortOrder { xlAscending = 1, xlDescending = 2 }
    public enum XlYesNoGuess { xlGuess = 0, xlYes = 1, xlNo = 2 }
    public enum XlSortOrientation { xlSortRows = 2, xlSortColumns = 1 }
    public enum XlSortMethod { xlPinYin = 1, xlStroke = 2 }
    public enum XlSortDataOption { xlSortNormal = 0 }
    public enum XlChartType { xl3DPie = -4102, xlLineStacked100 = 65 }
    public enum XlDataLabelsType { xlDataLabelsShowLabel = 4 }

    static class Arg
    {
        internal static bool Given(object o) { return o != null && !(o is System.Reflection.Missing); }
        internal static bool Bool(object o) { return Given(o) && (o is bool b ? b : Convert.ToDouble(o) != 0); }

        /// <summary>Excel colours are BGR integers: red in the low byte.</summary>
        internal static XLColor Color(object o)
        {
            int v = Convert.ToInt32(o);
            return XLColor.FromArgb(v & 0xFF, (v >> 8) & 0xFF, (v >> 16) & 0xFF);
        }
    }

    public class Application
    {
        bool mVisible;
        public Application() { Workbooks = new Workbooks(this); ActiveWindow = new Window(); }

        /// <summary>
        /// Always this fixed text, whatever is installed; Excel reports its own version.
        /// </summary>
        public string Version { get { return "14.0"; } }
        public Workbooks Workbooks { get; private set; }
        public Window ActiveWindow { get; private set; }
        /// <summary>
        /// Nothing reads DisplayAlerts, so setting it changes nothing here, while Excel uses it to
        /// suppress prompts.
        /// </summary>
        public bool DisplayAlerts { get; set; }
        public double StandardFontSize { get; set; } = 11;
        internal Worksheet ActiveSheet;

        /// <summary>Showing Excel hands every new workbook to the user as a file in the temp folder.</summary>
        public bool Visible
        {
            get { return mVisible; }
            set
            {
                mVisible = value;
                if (!value) return;
                foreach (var wb in Workbooks.List.Where(w => w.FullName == null))
                {
                    string dir = Path.Combine(Path.GetTempPath(), "Excel");
                    Directory.CreateDirectory(dir);
                    wb.Book.SaveAs(Path.Combine(dir, wb.Book.Worksheets.First().Name + ".xlsx"));
                }
            }
        }

        public double CentimetersToPoints(double Centimeters) { return Centimeters * 72 / 2.54; }
        public Range get_Range(object Cell1, object Cell2) { return ActiveSheet.get_Range(Cell1, Cell2); }

        /// <summary>
        /// Excel keeps the parts as separate areas; here the result is the one rectangle that spans
        /// all of them, with any cells between the parts included.
        /// </summary>
        public Range Union(Range Arg1, Range Arg2, params object[] Args)
        {
            var all = new[] { Arg1, Arg2 }.Concat(Args.OfType<Range>()).ToList();
            return new Range(Arg1.Sheet, all.Min(r => r.R1), all.Min(r => r.C1), all.Max(r => r.R2), all.Max(r => r.C2));
        }

        /// <summary>
        /// Only forgets the open workbooks: nothing is saved or closed, unlike Excel, which ends
        /// the application.
        /// </summary>
        public void Quit() { Workbooks.List.Clear(); }
    }

    public class ApplicationClass : Application { }

    public class Window
    {
        /// <summary>
        /// The value is only kept and no view is written into the workbooks, so page break preview
        /// never shows in the files.
        /// </summary>
        public XlWindowView View { get; set; }
    }

    public class Workbooks : IEnumerable
    {
        readonly Application mApp;
        internal readonly List<Workbook> List = new List<Workbook>();
        internal Workbooks(Application pApp) { mApp = pApp; }

        public int Count { get { return List.Count; } }
        /// <summary>
        /// Only a number works here, because Convert.ToInt32 fails on a workbook name; Excel also
        /// accepts the name as an index.
        /// </summary>
        public Workbook this[object Index] { get { return List[Convert.ToInt32(Index) - 1]; } }
        public IEnumerator GetEnumerator() { return List.GetEnumerator(); }

        public Workbook Add(object Template)
        {
            // Template is ignored: every new workbook has the one sheet Sheet1, while Excel can
            // also start from a template file.
            var book = new XLWorkbook();
            book.Style.Font.FontSize = mApp.StandardFontSize;
            book.AddWorksheet("Sheet1");
            return add(new Workbook(mApp, book, null));
        }

        public Workbook Open(object Filename, object UpdateLinks = null, object ReadOnly = null, object Format = null, object Password = null,
            object WriteResPassword = null, object IgnoreReadOnlyRecommended = null, object Origin = null, object Delimiter = null,
            object Editable = null, object Notify = null, object Converter = null, object AddToMru = null, object Local = null, object CorruptLoad = null)
        {
            string path = Filename.ToString().Replace('\\', Path.DirectorySeparatorChar);   // a backslash separates folders, as on Windows
            // Every argument but Filename is ignored, Password and ReadOnly among them; Excel uses
            // them to open protected or read-only files.
            return add(new Workbook(mApp, new XLWorkbook(path), path));
        }

        Workbook add(Workbook w)
        {
            List.Add(w);
            mApp.ActiveSheet = (Worksheet)w.Worksheets[1];
            return w;
        }
    }

    public class Workbook
    {
        internal readonly XLWorkbook Book;
        internal Workbook(Application pApp, XLWorkbook pBook, string pPath) { Book = pBook; FullName = pPath; Worksheets = new Sheets(pApp, this); }
        public string FullName { get; private set; }
        public Sheets Worksheets { get; private set; }
    }

    public class Sheets : IEnumerable
    {
        readonly Application mApp;
        readonly Workbook mBook;
        internal Sheets(Application pApp, Workbook pBook) { mApp = pApp; mBook = pBook; }

        public int Count { get { return mBook.Book.Worksheets.Count; } }
        public object this[object Index]
        {
            get
            {
                var ws = Index is string s ? mBook.Book.Worksheet(s) : mBook.Book.Worksheet(Convert.ToInt32(Index));
                return new Worksheet(mApp, ws);
            }
        }
        public IEnumerator GetEnumerator() { return mBook.Book.Worksheets.Select(w => new Worksheet(mApp, w)).GetEnumerator(); }

        /// <summary>Adds a sheet before Before, or after After, or at the end.</summary>
        public object Add(object Before = null, object After = null, object Count = null, object Type = null)
        {
            // Count and Type are ignored, so exactly one worksheet is added; Excel adds Count
            // sheets.
            var all = mBook.Book.Worksheets;
            int pos = all.Count + 1;
            if (Before is Worksheet b) pos = b.WS.Position;
            else if (After is Worksheet a) pos = a.WS.Position + 1;
            var ws = all.Add("Sheet" + (all.Count + 1), pos);
            return mApp.ActiveSheet = new Worksheet(mApp, ws);
        }
    }

    public class Worksheet
    {
        readonly Application mApp;
        internal readonly IXLWorksheet WS;
        internal Worksheet(Application pApp, IXLWorksheet pSheet) { mApp = pApp; WS = pSheet; PageSetup = new PageSetup(pSheet); Outline = new Outline(pSheet); }

        public string Name { get { return WS.Name; } set { WS.Name = value; } }
        public Range Cells { get { return new Range(this, 1, 1, XLHelper.MaxRowNumber, XLHelper.MaxColumnNumber); } }
        public Range Rows { get { return new Range(this, 1, 1, XLHelper.MaxRowNumber, XLHelper.MaxColumnNumber, RangeKind.Rows); } }
        public Range Columns { get { return new Range(this, 1, 1, XLHelper.MaxRowNumber, XLHelper.MaxColumnNumber, RangeKind.Columns); } }
        public PageSetup PageSetup { get; private set; }
        public Outline Outline { get; private set; }
        public bool EnableOutlining { get; set; }

        /// <summary>Cell1 and Cell2 are A1 addresses or single-cell ranges.</summary>
        public Range get_Range(object Cell1, object Cell2)
        {
            var a = Address(Cell1);
            var b = Arg.Given(Cell2) ? Address(Cell2) : a;
            return new Range(this, Math.Min(a.R1, b.R1), Math.Min(a.C1, b.C1), Math.Max(a.R2, b.R2), Math.Max(a.C2, b.C2));
        }

        Range Address(object o)
        {
            if (o is Range r) return r;
            var rg = WS.Range(o.ToString());
            return new Range(this, rg.RangeAddress.FirstAddress.RowNumber, rg.RangeAddress.FirstAddress.ColumnNumber,
                rg.RangeAddress.LastAddress.RowNumber, rg.RangeAddress.LastAddress.ColumnNumber);
        }

        /// <summary>
        /// Index is ignored and the collection is new and empty on each call; Excel returns the
        /// sheet's charts, or, with an Index, the one chart object at that place.
        /// </summary>
        public object ChartObjects(object Index) { return new ChartObjects(); }
        public void Activate() { WS.SetTabActive(); mApp.ActiveSheet = this; }
        public void ResetAllPageBreaks() { WS.PageSetup.RowBreaks.Clear(); WS.PageSetup.ColumnBreaks.Clear(); }

        public void Protect(object Password = null, object DrawingObjects = null, object Contents = null, object Scenarios = null,
            object UserInterfaceOnly = null, object AllowFormattingCells = null, object AllowFormattingColumns = null,
            object AllowFormattingRows = null, object AllowInsertingColumns = null, object AllowInsertingRows = null,
            object AllowInsertingHyperlinks = null, object AllowDeletingColumns = null, object AllowDeletingRows = null,
            object AllowSorting = null, object AllowFiltering = null, object AllowUsingPivotTables = null)
        {
            // DrawingObjects, Contents, Scenarios and UserInterfaceOnly are ignored; with
            // UserInterfaceOnly, Excel still lets code change the protected sheet.
            var allowed = XLSheetProtectionElements.SelectEverything;
            if (Arg.Bool(AllowFormattingCells)) allowed |= XLSheetProtectionElements.FormatCells;
            if (Arg.Bool(AllowFormattingColumns)) allowed |= XLSheetProtectionElements.FormatColumns;
            if (Arg.Bool(AllowFormattingRows)) allowed |= XLSheetProtectionElements.FormatRows;
            if (Arg.Bool(AllowInsertingColumns)) allowed |= XLSheetProtectionElements.InsertColumns;
            if (Arg.Bool(AllowInsertingRows)) allowed |= XLSheetProtectionElements.InsertRows;
            if (Arg.Bool(AllowInsertingHyperlinks)) allowed |= XLSheetProtectionElements.InsertHyperlinks;
            if (Arg.Bool(AllowDeletingColumns)) allowed |= XLSheetProtectionElements.DeleteColumns;
            if (Arg.Bool(AllowDeletingRows)) allowed |= XLSheetProtectionElements.DeleteRows;
            if (Arg.Bool(AllowSorting)) allowed |= XLSheetProtectionElements.Sort;
            if (Arg.Bool(AllowFiltering)) allowed |= XLSheetProtectionElements.AutoFilter;
            if (Arg.Bool(AllowUsingPivotTables)) allowed |= XLSheetProtectionElements.PivotTables;
            WS.Protect(Arg.Given(Password) ? Password.ToString() : null, XLProtectionAlgorithm.Algorithm.SHA512, allowed);
        }
    }

    public class PageSetup
    {
        readonly IXLWorksheet mWS;
        internal PageSetup(IXLWorksheet pWS) { mWS = pWS; }
        public XlPageOrientation Orientation { set { mWS.PageSetup.PageOrientation = value == XlPageOrientation.xlLandscape ? XLPageOrientation.Landscape : XLPageOrientation.Portrait; } }
        /// <summary>
        /// The value is ignored: every paper size gives A4.
        /// </summary>
        public XlPaperSize PaperSize { set { mWS.PageSetup.PaperSize = XLPaperSize.A4Paper; } }
        /// <summary>false leaves the scale to the fit-to-pages settings.</summary>
        public object Zoom { set { if (!(value is bool)) mWS.PageSetup.Scale = Convert.ToInt32(value); } }
        public object FitToPagesWide { set { mWS.PageSetup.PagesWide = value is bool ? 0 : Convert.ToInt32(value); } }
        public object FitToPagesTall { set { mWS.PageSetup.PagesTall = value is bool ? 0 : Convert.ToInt32(value); } }
        // Excel takes points; ClosedXML inches.
        public double TopMargin { set { mWS.PageSetup.Margins.Top = value / 72; } }
        public double BottomMargin { set { mWS.PageSetup.Margins.Bottom = value / 72; } }
        public double LeftMargin { set { mWS.PageSetup.Margins.Left = value / 72; } }
        public double RightMargin { set { mWS.PageSetup.Margins.Right = value / 72; } }
    }

    public class Outline
    {
        readonly IXLWorksheet mWS;
        internal Outline(IXLWorksheet pWS) { mWS = pWS; }
        /// <summary>Shows the row groups up to RowLevels and collapses the deeper ones.</summary>
        public object ShowLevels(object RowLevels = null, object ColumnLevels = null)
        {
            // ColumnLevels is ignored; Excel also shows or collapses column groups by it.
            if (Arg.Given(RowLevels)) mWS.CollapseRows(Convert.ToInt32(RowLevels));
            return null;
        }
    }

    internal enum RangeKind { Cells, Rows, Columns }

    /// <summary>A block of cells (R1,C1)..(R2,C2); a Rows or Columns range indexes whole rows or columns.</summary>
    public class Range : IEnumerable
    {
        internal readonly Worksheet Sheet;
        internal readonly int R1, C1, R2, C2;
        readonly RangeKind mKind;

        internal Range(Worksheet pSheet, int r1, int c1, int r2, int c2, RangeKind pKind = RangeKind.Cells)
        {
            Sheet = pSheet; R1 = r1; C1 = c1; R2 = r2; C2 = c2; mKind = pKind;
        }

        IXLWorksheet WS { get { return Sheet.WS; } }
        bool WholeRows { get { return C1 == 1 && C2 == XLHelper.MaxColumnNumber; } }
        bool WholeColumns { get { return R1 == 1 && R2 == XLHelper.MaxRowNumber; } }

        internal IXLStyle Style
        {
            get
            {
                if (WholeRows && WholeColumns) return WS.Style;
                if (WholeRows) return WS.Rows(R1, R2).Style;
                if (WholeColumns) return WS.Columns(C1, C2).Style;
                return WS.Range(R1, C1, R2, C2).Style;
            }
        }

        /// <summary>Cells[row, col] counts from this range's first cell; Rows["3:5"] and Columns[n] give whole rows or columns.</summary>
        public object this[object RowIndex, object ColumnIndex = null]
        {
            get
            {
                if (mKind == RangeKind.Rows)
                {
                    if (RowIndex is string s && s.Contains(":"))
                    {
                        var p = s.Split(':');
                        return new Range(Sheet, R1 + int.Parse(p[0]) - 1, C1, R1 + int.Parse(p[1]) - 1, C2);
                    }
                    int r = R1 + Convert.ToInt32(RowIndex) - 1;
                    return new Range(Sheet, r, C1, r, C2);
                }
                if (mKind == RangeKind.Columns)
                {
                    // A column letter such as "A" throws in Convert.ToInt32; Excel also accepts
                    // letters here.
                    int c = C1 + Convert.ToInt32(RowIndex) - 1;
                    return new Range(Sheet, R1, c, R2, c);
                }
                // A column given as letters throws here too, while Excel's Cells accepts them.
                int row = R1 + Convert.ToInt32(RowIndex) - 1, col = C1 + Convert.ToInt32(ColumnIndex) - 1;
                return new Range(Sheet, row, col, row, col);
            }
            set { ((Range)this[RowIndex, ColumnIndex]).Value2 = value; }
        }

        public IEnumerator GetEnumerator()
        {
            for (int r = R1; r <= R2; r++) for (int c = C1; c <= C2; c++) yield return new Range(Sheet, r, c, r, c);
        }

        public Range Cells { get { return this; } }
        public Range Rows { get { return new Range(Sheet, R1, C1, R2, C2, RangeKind.Rows); } }
        public Range Columns { get { return new Range(Sheet, R1, C1, R2, C2, RangeKind.Columns); } }
        public int Row { get { return R1; } }
        public int Column { get { return C1; } }

        /// <summary>A text starting with "=" is a formula. Reading a block gives a 1-based [row, column] array.</summary>
        public object Value2
        {
            get { return get_Value(null); }
            set
            {
                // Each cell in the block is handed the whole value; Excel spreads a 2-D array over
                // the block, one element per cell.
                foreach (Range r in this)
                {
                    var cell = WS.Cell(r.R1, r.C1);
                    if (value is string s && s.StartsWith("=")) cell.FormulaA1 = s.Substring(1);
                    else cell.Value = value;
                }
            }
        }

        /// <summary>
        /// RangeValueDataType is ignored, and dates come back as OLE Automation numbers, as they do
        /// from Value2; Excel's Value gives them as DateTime.
        /// </summary>
        public object get_Value(object RangeValueDataType)
        {
            if (R1 == R2 && C1 == C2) return CellValue(WS.Cell(R1, C1));
            var a = Array.CreateInstance(typeof(object), new[] { R2 - R1 + 1, C2 - C1 + 1 }, new[] { 1, 1 });
            for (int r = R1; r <= R2; r++)
                for (int c = C1; c <= C2; c++) a.SetValue(CellValue(WS.Cell(r, c)), r - R1 + 1, c - C1 + 1);
            return a;
        }

        static object CellValue(IXLCell c)
        {
            if (c.IsEmpty()) return null;
            object v = c.HasFormula ? c.CachedValue : c.Value;
            // A formula result of empty text reads as null here, while Excel gives an empty
            // string.
            if (v is string s && s.Length == 0) return null;
            if (v is DateTime d) return d.ToOADate();
            if (v is int || v is long || v is decimal || v is float) return Convert.ToDouble(v);
            return v;
        }

        public Font Font { get { return new Font(this); } }
        public Interior Interior { get { return new Interior(this); } }
        public Borders Borders { get { return new Borders(this); } }

        public object HorizontalAlignment
        {
            set
            {
                // Only left and right are told apart; every other alignment, general and justify
                // among them, becomes centred.
                var v = (XlHAlign)Convert.ToInt32(value);
                Style.Alignment.Horizontal = v == XlHAlign.xlHAlignLeft ? XLAlignmentHorizontalValues.Left
                    : v == XlHAlign.xlHAlignRight ? XLAlignmentHorizontalValues.Right : XLAlignmentHorizontalValues.Center;
            }
        }

        public object VerticalAlignment
        {
            set
            {
                // Any value but top or bottom, justify among them, becomes centred.
                var v = (XlVAlign)Convert.ToInt32(value);
                Style.Alignment.Vertical = v == XlVAlign.xlVAlignTop ? XLAlignmentVerticalValues.Top
                    : v == XlVAlign.xlVAlignBottom ? XLAlignmentVerticalValues.Bottom : XLAlignmentVerticalValues.Center;
            }
        }

        public object NumberFormat { set { Style.NumberFormat.Format = value.ToString(); } }
        public object WrapText { set { Style.Alignment.WrapText = Arg.Bool(value); } }
        public object ColumnWidth { set { WS.Columns(C1, C2).Width = Convert.ToDouble(value); } }
        public object RowHeight { set { WS.Rows(R1, R2).Height = Convert.ToDouble(value); } }

        public object Hidden
        {
            set
            {
                // False never unhides here; Excel shows the hidden rows or columns again on false.
                if (!Arg.Bool(value)) return;
                if (WholeColumns) WS.Columns(C1, C2).Hide(); else WS.Rows(R1, R2).Hide();
            }
        }

        public object Merge(object Across = null)
        {
            if (Arg.Bool(Across)) for (int r = R1; r <= R2; r++) WS.Range(r, C1, r, C2).Merge();
            else WS.Range(R1, C1, R2, C2).Merge();
            return null;
        }

        public object Group(object Start = null, object End = null, object By = null, object Periods = null)
        {
            if (WholeColumns && !WholeRows) WS.Columns(C1, C2).Group(); else WS.Rows(R1, R2).Group();
            return null;
        }

        public object Delete(object Shift = null)
        {
            // Shift is ignored: a block that is not whole rows or columns always moves the cells
            // below it up, where Excel can shift cells left.
            if (WholeColumns && !WholeRows) WS.Columns(C1, C2).Delete();
            else if (WholeRows) WS.Rows(R1, R2).Delete();
            else WS.Range(R1, C1, R2, C2).Delete(XLShiftDeletedCells.ShiftCellsUp);
            return null;
        }

        /// <summary>Sorts the rows of this block by the column Key1 (a column range), in Order1.</summary>
        public object Sort(object Key1, XlSortOrder Order1, object Key2, object Type, XlSortOrder Order2, object Key3,
            XlSortOrder Order3, XlYesNoGuess Header, object OrderCustom, object MatchCase, XlSortOrientation Orientation,
            XlSortMethod SortMethod, XlSortDataOption DataOption1, XlSortDataOption DataOption2, XlSortDataOption DataOption3)
        {
            // Only Key1 and Order1 take part: Key2, Key3, MatchCase and Orientation are ignored,
            // and xlGuess counts as no header row where Excel would guess.
            var key = (Range)Key1;
            var rg = WS.Range(Header == XlYesNoGuess.xlYes ? R1 + 1 : R1, C1, R2, C2);
            rg.Sort(key.C1 - C1 + 1, Order1 == XlSortOrder.xlDescending ? XLSortOrder.Descending : XLSortOrder.Ascending);
            return null;
        }

        /// <summary>xlCellTypeLastCell: the last row and column in use.</summary>
        public Range SpecialCells(XlCellType Type, object Value)
        {
            // Type and Value are ignored, so any cell type gives the last cell in use.
            var last = WS.LastCellUsed();
            return last == null ? new Range(Sheet, 1, 1, 1, 1)
                : new Range(Sheet, WS.LastRowUsed().RowNumber(), WS.LastColumnUsed().ColumnNumber(), WS.LastRowUsed().RowNumber(), WS.LastColumnUsed().ColumnNumber());
        }
    }

    public class Font
    {
        readonly Range mRange;
        internal Font(Range pRange) { mRange = pRange; }
        public object Bold { set { mRange.Style.Font.Bold = Arg.Bool(value); } }
        public object Size { set { mRange.Style.Font.FontSize = Convert.ToDouble(value); } }
        public object Color { set { mRange.Style.Font.FontColor = Arg.Color(value); } }
        /// <summary>
        /// Any nonzero number, the xlUnderlineStyleNone value -4142 among them, sets a single
        /// underline; Excel reads the number as an underline style.
        /// </summary>
        public object Underline { set { mRange.Style.Font.Underline = Arg.Bool(value) ? XLFontUnderlineValues.Single : XLFontUnderlineValues.None; } }
    }

    public class Interior
    {
        readonly Range mRange;
        internal Interior(Range pRange) { mRange = pRange; }
        /// <summary>Excel's BGR colour; white (16777215) where no fill is set.</summary>
        public object Color
        {
            get
            {
                var c = mRange.Style.Fill.BackgroundColor;
                if (c == null || c.ColorType != XLColorType.Color || c.Color.A == 0) return 16777215.0;
                return (double)(c.Color.R | (c.Color.G << 8) | (c.Color.B << 16));
            }
            set { mRange.Style.Fill.BackgroundColor = Arg.Color(value); }
        }
    }

    public class Border
    {
        readonly Range mRange;
        readonly XlBordersIndex? mIndex;
        XlLineStyle mLine = XlLineStyle.xlContinuous;
        XlBorderWeight mWeight = XlBorderWeight.xlThin;
        internal Border(Range pRange, XlBordersIndex? pIndex) { mRange = pRange; mIndex = pIndex; }

        public object LineStyle { set { mLine = (XlLineStyle)Convert.ToInt32(value); Apply(null); } }
        public object Weight { set { mWeight = (XlBorderWeight)Convert.ToInt32(value); Apply(null); } }
        public object Color { set { Apply(Arg.Color(value)); } }

        void Apply(XLColor pColor)
        {
            // Every line style but xlLineStyleNone draws a solid line with its thickness taken
            // from Weight; Excel also draws dashed, dotted and double lines.
            var style = mLine == XlLineStyle.xlLineStyleNone ? XLBorderStyleValues.None
                : mWeight == XlBorderWeight.xlMedium ? XLBorderStyleValues.Medium
                : mWeight == XlBorderWeight.xlThick ? XLBorderStyleValues.Thick
                : mWeight == XlBorderWeight.xlHairline ? XLBorderStyleValues.Hair : XLBorderStyleValues.Thin;
            var b = mRange.Style.Border;
            foreach (var i in mIndex == null ? (XlBordersIndex[])Enum.GetValues(typeof(XlBordersIndex)) : new[] { mIndex.Value })
            {
                switch (i)
                {
                    case XlBordersIndex.xlEdgeLeft: b.LeftBorder = style; if (pColor != null) b.LeftBorderColor = pColor; break;
                    case XlBordersIndex.xlEdgeTop: b.TopBorder = style; if (pColor != null) b.TopBorderColor = pColor; break;
                    case XlBordersIndex.xlEdgeBottom: b.BottomBorder = style; if (pColor != null) b.BottomBorderColor = pColor; break;
                    case XlBordersIndex.xlEdgeRight: b.RightBorder = style; if (pColor != null) b.RightBorderColor = pColor; break;
                    default: b.InsideBorder = style; if (pColor != null) b.InsideBorderColor = pColor; break;
                }
            }
        }
    }

    /// <summary>Borders of a range: the indexer gives one edge, the properties set them all.</summary>
    public class Borders : Border
    {
        readonly Range mRange;
        internal Borders(Range pRange) : base(pRange, null) { mRange = pRange; }
        public Border this[XlBordersIndex Index] { get { return new Border(mRange, Index); } }
    }

    public class ChartObjects
    {
        public ChartObject Add(double Left, double Top, double Width, double Height) { return new ChartObject(); }
    }

    public class ChartObject
    {
        public Chart Chart { get; } = new Chart();
    }

    public class ChartTitle
    {
        public string Text { get; set; }
    }

    public class Chart
    {
        Range mSource;
        public XlChartType ChartType { get; set; }
        public bool HasLegend { get; set; }
        public bool HasTitle { get; set; }
        public ChartTitle ChartTitle { get; } = new ChartTitle();
        /// <summary>
        /// PlotBy is ignored, so series are always counted by columns; Excel can take them from
        /// rows.
        /// </summary>
        public void SetSourceData(Range Source, object PlotBy) { mSource = Source; }
        /// <summary>
        /// Does nothing and keeps none of its arguments; Excel adds the data labels to the chart.
        /// </summary>
        public void ApplyDataLabels(XlDataLabelsType Type, object LegendKey, object AutoText, object HasLeaderLines, object ShowSeriesName,
            object ShowCategoryName, object ShowValue, object ShowPercentage, object ShowBubbleSize, object Separator) { }
        /// <summary>One series per column of the source block after the first.</summary>
        public object SeriesCollection(object Index)
        {
            return new SeriesCollection(mSource == null ? 0 : mSource.C2 - mSource.C1);
        }
    }

    public class Series { }

    public class SeriesCollection
    {
        internal SeriesCollection(int pCount) { Count = pCount; }
        public int Count { get; private set; }
        /// <summary>
        /// Each call gives a new, empty Series whatever the index, where Excel fails on an index
        /// beyond Count.
        /// </summary>
        public Series Item(object Index) { return new Series(); }
    }
}
