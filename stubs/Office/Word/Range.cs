// Stand-in for Microsoft.Office.Interop.Word (Word automation over COM, not served by any registry): Range,
// Selection, Find, Font and Cells, with the members DorraVan calls, working on the story text (Story.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Microsoft.Office.Interop.Word
{
    /// <summary>
    /// Range, Selection, Find, Font and Cells hold only start and end positions into a Story and
    /// pass every read and edit to it, while Arg turns COM-style optional arguments into values,
    /// treating null and Missing.Value alike as not given.
    /// </summary>
    public enum WdUnits { wdCharacter = 1, wdLine = 5, wdStory = 6, wdRow = 10, wdCell = 12 }
    public enum WdMovementType { wdMove = 0, wdExtend = 1 }
    public enum WdCellVerticalAlignment { wdCellAlignVerticalTop = 0, wdCellAlignVerticalCenter = 1, wdCellAlignVerticalBottom = 3 }
    public enum WdUnderline { wdUnderlineNone = 0, wdUnderlineSingle = 1 }
    public enum WdReplace { wdReplaceNone = 0, wdReplaceOne = 1, wdReplaceAll = 2 }
    public enum WdFindWrap { wdFindStop = 0, wdFindContinue = 1, wdFindAsk = 2 }

    internal static class Arg
    {
        internal static bool Given(object o) { return o != null && !(o is System.Reflection.Missing); }
        internal static string Str(object o) { return Given(o) ? o.ToString() : null; }
        /// <summary>A file name as Word on Windows takes it, where a backslash separates folders as a slash does.</summary>
        internal static string FileName(object o) { return Given(o) ? o.ToString().Replace('\\', System.IO.Path.DirectorySeparatorChar) : null; }
        internal static int Int(object o, int pDefault)
        {
            if (!Given(o)) return pDefault;
            if (o is bool b) return b ? 1 : 0;
            try { return Convert.ToInt32(o); } catch { return pDefault; }
        }
        internal static bool Bool(object o, bool pDefault)
        {
            if (!Given(o)) return pDefault;
            if (o is bool b) return b;
            if (o is string s) return bool.TryParse(s, out b) ? b : pDefault;
            try { return Convert.ToInt64(o) != 0; } catch { return pDefault; }
        }
    }

    /// <summary>A span of a story, kept in step with edits made before it.</summary>
    public class Range
    {
        internal Story S;
        internal int mStart, mEnd;
        internal bool mFound;
        Find mFind;

        internal Range(Story pStory, int pStart, int pEnd) { Set(pStory, pStart, pEnd); }

        internal void Set(Story pStory, int pStart, int pEnd)
        {
            if (S != pStory) { S = pStory; S?.Track(this); }
            mStart = pStart; mEnd = Math.Max(pStart, pEnd); mFound = false;
        }

        public int Start { get { return mStart; } set { mStart = value; } }
        public int End { get { return mEnd; } set { mEnd = value; } }
        /// <summary>
        /// Text has only a getter in this stub, while Word's Range.Text can also be set to replace
        /// the span's text.
        /// </summary>
        public string Text { get { return S.Text.Substring(mStart, mEnd - mStart); } }
        public Find Find { get { return mFind ?? (mFind = new Find(this)); } }
        public Font Font { get { return new Font(this); } }

        public void Select() { S.Doc.App.Selection.Set(S, mStart, mEnd); }

        public int Bold { set { SetBold(value); } }
        public int Italic { set { S.Format(mStart, mEnd, rp => rp.Italic = new W.Italic { Val = value != 0 }); } }
        public WdUnderline Underline
        {
            set { S.Format(mStart, mEnd, rp => rp.Underline = new W.Underline { Val = value == WdUnderline.wdUnderlineNone ? W.UnderlineValues.None : W.UnderlineValues.Single }); }
        }

        internal virtual void SetBold(int pValue) { S.Format(mStart, mEnd, rp => rp.Bold = new W.Bold { Val = pValue != 0 }); }
    }

    public class Font
    {
        readonly Range mRange;
        internal Font(Range pRange) { mRange = pRange; }
        public int Bold { set { mRange.SetBold(value); } }
    }

    /// <summary>Find and replace on a range or on the selection. Execute takes Word's 15 arguments, by reference
    /// or by value; a missing argument takes the value of the property of the same name.</summary>
    public class Find
    {
        readonly Range mRange;
        internal Find(Range pRange) { mRange = pRange; Forward = true; }

        public string Text { get; set; }
        public bool Forward { get; set; }
        public bool Found { get; private set; }
        /// <summary>
        /// ClearFormatting does nothing in this stub, while Word's clears the formatting set as
        /// search criteria.
        /// </summary>
        public void ClearFormatting() { }

        public bool Execute(ref object FindText, ref object MatchCase, ref object MatchWholeWord, ref object MatchWildcards,
            ref object MatchSoundsLike, ref object MatchAllWordForms, ref object Forward, ref object Wrap, ref object Format,
            ref object ReplaceWith, ref object Replace, ref object MatchKashida, ref object MatchDiacritics,
            ref object MatchAlefHamza, ref object MatchControl)
        {
            return Execute(FindText, MatchCase, MatchWholeWord, MatchWildcards, MatchSoundsLike, MatchAllWordForms, Forward, Wrap,
                Format, ReplaceWith, Replace, MatchKashida, MatchDiacritics, MatchAlefHamza, MatchControl);
        }

        /// <summary>
        /// Only FindText, MatchCase, MatchWholeWord, Wrap, ReplaceWith and Replace are read here.
        /// Forward, MatchWildcards and the other arguments are ignored, and so is the Forward
        /// property, so the search always runs forward, unlike Word, which honours them.
        /// </summary>
        public bool Execute(object FindText = null, object MatchCase = null, object MatchWholeWord = null, object MatchWildcards = null,
            object MatchSoundsLike = null, object MatchAllWordForms = null, object Forward = null, object Wrap = null, object Format = null,
            object ReplaceWith = null, object Replace = null, object MatchKashida = null, object MatchDiacritics = null,
            object MatchAlefHamza = null, object MatchControl = null)
        {
            string what = Arg.Str(FindText) ?? Text;
            Found = false;
            if (string.IsNullOrEmpty(what)) return false;
            bool mc = Arg.Bool(MatchCase, false), ww = Arg.Bool(MatchWholeWord, false);
            int wrap = Arg.Int(Wrap, 0), replace = Arg.Int(Replace, 0);
            string with = Arg.Str(ReplaceWith) ?? "";
            var r = mRange;
            var s = r.S;
            bool collapsed = r.mStart == r.mEnd;

            if (replace == (int)WdReplace.wdReplaceAll)
            {
                int a = 0, b = s.Length;
                if (wrap == 0 && !collapsed) { a = r.mStart; b = r.mEnd; }
                for (int m = s.IndexOf(what, a, b, mc, ww); m >= 0; m = s.IndexOf(what, a, b, mc, ww))
                {
                    int n = s.Replace(m, m + what.Length, with);
                    b += n - what.Length;
                    a = m + n;
                    Found = true;
                }
                return Found;
            }

            int from = r.mFound || collapsed ? (r.mFound ? r.mEnd : r.mStart) : r.mStart;
            int to = r.mFound || collapsed ? s.Length : r.mEnd;
            int at = s.IndexOf(what, from, to, mc, ww);
            if (at < 0 && wrap != 0 && to == s.Length) at = s.IndexOf(what, 0, s.Length, mc, ww);
            if (at < 0) return false;
            int len = what.Length;
            if (replace == (int)WdReplace.wdReplaceOne) len = s.Replace(at, at + len, with, r);
            r.mStart = at; r.mEnd = at + len; r.mFound = true;
            return Found = true;
        }
    }

    public class Cells
    {
        readonly Selection mSel;
        internal Cells(Selection pSel) { mSel = pSel; }

        public WdCellVerticalAlignment VerticalAlignment
        {
            set
            {
                var v = value == WdCellVerticalAlignment.wdCellAlignVerticalTop ? W.TableVerticalAlignmentValues.Top
                      : value == WdCellVerticalAlignment.wdCellAlignVerticalCenter ? W.TableVerticalAlignmentValues.Center
                      : W.TableVerticalAlignmentValues.Bottom;
                foreach (var c in mSel.SelectedCells())
                {
                    var pr = c.TableCellProperties ?? c.PrependChild(new W.TableCellProperties());
                    pr.TableCellVerticalAlignment = new W.TableCellVerticalAlignment { Val = v };
                }
            }
        }
    }

    /// <summary>The insertion point or selected span of the active document. InsertAfter widens it over the text
    /// it adds; moves by cell walk the table the way the Tab key does, adding a row after the last cell.</summary>
    public class Selection : Range
    {
        bool? mBold;

        internal Selection(Story pStory) : base(pStory, 0, 0) { }

        internal new void Set(Story pStory, int pStart, int pEnd) { base.Set(pStory, pStart, pEnd); mBold = null; }

        internal override void SetBold(int pValue)
        {
            base.SetBold(pValue);
            mBold = pValue != 0;
        }

        W.RunProperties Pending()
        {
            if (mBold == null) return null;
            var rp = S.PropsAt(mEnd > 0 ? mEnd - 1 : 0);
            rp = rp == null ? new W.RunProperties() : (W.RunProperties)rp.CloneNode(true);
            rp.Bold = new W.Bold { Val = mBold.Value };
            return rp;
        }

        public void InsertAfter(string Text)
        {
            mEnd += S.Insert(mEnd, Text, Pending(), this);
            mFound = false;
        }

        public void TypeText(string Text)
        {
            if (mEnd > mStart) S.Delete(mStart, mEnd, this);
            mStart += S.Insert(mStart, Text, Pending(), this);
            mEnd = mStart;
        }

        public Cells Cells { get { return new Cells(this); } }

        internal List<W.TableCell> SelectedCells()
        {
            var a = S.CellAt(mStart);
            var b = S.CellAt(Math.Max(mStart, mEnd - 1));
            var list = new List<W.TableCell>();
            if (a == null) return list;
            var all = a.Ancestors<W.Table>().First().Descendants<W.TableCell>().ToList();
            int i = all.IndexOf(a), j = b == null ? i : all.IndexOf(b);
            for (int k = i; k <= Math.Max(i, j); k++) list.Add(all[k]);
            return list;
        }

        void SelectCell(W.TableCell c)
        {
            var sp = S.CellSpan(c);
            Set(S, sp.Start, sp.End);
        }

        void MoveCell(int pDir)
        {
            var cells = SelectedCells();
            if (cells.Count == 0) return;
            if (cells.Count > 1) { SelectCell(cells[0]); return; }
            var c = cells[0];
            var table = c.Ancestors<W.Table>().First();
            var all = table.Elements<W.TableRow>().SelectMany(r => r.Elements<W.TableCell>()).ToList();
            int i = all.IndexOf(c) + pDir;
            if (i < 0) i = 0;
            if (i >= all.Count)
            {
                var row = EmptyRowLike(c.Ancestors<W.TableRow>().First());
                c.Ancestors<W.TableRow>().First().InsertAfterSelf(row);
                S.Touch();
                SelectCell(row.Elements<W.TableCell>().First());
                return;
            }
            SelectCell(all[i]);
        }

        static W.TableRow EmptyRowLike(W.TableRow pRow)
        {
            var row = (W.TableRow)pRow.CloneNode(true);
            foreach (var cell in row.Elements<W.TableCell>())
            {
                var first = cell.Elements<W.Paragraph>().FirstOrDefault();
                foreach (var x in cell.ChildElements.Where(x => !(x is W.TableCellProperties)).ToList()) x.Remove();
                var p = new W.Paragraph();
                if (first?.ParagraphProperties != null) p.AppendChild(first.ParagraphProperties.CloneNode(true));
                cell.AppendChild(p);
            }
            return row;
        }

        /// <summary>
        /// Extend is ignored, so wdExtend does not widen the selection as it does in Word, and
        /// Count is returned whether or not the selection moved.
        /// </summary>
        public int MoveRight(ref object Unit, ref object Count, ref object Extend)
        {
            int u = Arg.Int(Unit, 1), n = Arg.Int(Count, 1);
            for (int i = 0; i < n; i++)
            {
                if (u == (int)WdUnits.wdCell || u == (int)WdUnits.wdRow) MoveCell(1);
                else { int p = mStart == mEnd ? mEnd + 1 : mEnd; p = Math.Min(p, S.Length - 1); Set(S, p, p); }
            }
            return n;
        }

        public int MoveLeft(ref object Unit, ref object Count, ref object Extend)
        {
            int u = Arg.Int(Unit, 1), n = Arg.Int(Count, 1);
            for (int i = 0; i < n; i++)
            {
                if (u == (int)WdUnits.wdCell || u == (int)WdUnits.wdRow) MoveCell(-1);
                else { int p = mStart == mEnd ? Math.Max(0, mStart - 1) : mStart; Set(S, p, p); }
            }
            return n;
        }

        /// <summary>Down one line: the next paragraph in the same cell, else the cell below in the next row, else
        /// the next paragraph. The line is counted from the start of the selection.</summary>
        public int MoveDown(ref object Unit, ref object Count, ref object Extend)
        {
            // Unit and Extend are not read here, so wdExtend does not widen the selection as it
            // does in Word.
            int n = Arg.Int(Count, 1);
            for (int i = 0; i < n; i++)
            {
                var paras = S.Paragraphs;
                var p = S.ParagraphAt(mStart);
                int k = paras.FindIndex(x => x.El == p.El);
                var cell = S.CellAt(mStart);
                var next = k + 1 < paras.Count ? paras[k + 1] : p;
                if (cell != null && S.CellAt(next.Start) != cell)
                {
                    var row = cell.Ancestors<W.TableRow>().First();
                    int col = row.Elements<W.TableCell>().ToList().IndexOf(cell);
                    var below = row.NextSibling<W.TableRow>();
                    if (below == null) break;
                    var cells = below.Elements<W.TableCell>().ToList();
                    var sp = S.CellSpan(cells[Math.Min(col, cells.Count - 1)]);
                    Set(S, sp.Start, sp.Start);
                }
                else Set(S, next.Start, next.Start);
            }
            return n;
        }

        public int HomeKey(ref WdUnits Unit, ref WdMovementType Extend)
        {
            object u = Unit, e = Extend;
            return HomeKey(ref u, ref e);
        }

        /// <summary>
        /// With any unit but wdStory this goes to the start of the paragraph, not of the displayed
        /// line as Word's wdLine does, and Extend is ignored.
        /// </summary>
        public int HomeKey(ref object Unit, ref object Extend)
        {
            if (Arg.Int(Unit, (int)WdUnits.wdLine) == (int)WdUnits.wdStory) Set(S, 0, 0);
            else { int p = S.ParagraphAt(mStart).Start; Set(S, p, p); }
            return 0;
        }

        /// <summary>Adds empty rows below the row of the selection and selects them.</summary>
        public void InsertRowsBelow(ref object NumRows)
        {
            var cells = SelectedCells();
            if (cells.Count == 0) throw new InvalidOperationException("The selection is not in a table.");
            var row = cells[cells.Count - 1].Ancestors<W.TableRow>().First();
            W.TableRow first = null, last = row;
            for (int i = Math.Max(1, Arg.Int(NumRows, 1)); i > 0; i--)
            {
                var r = EmptyRowLike(row);
                last.InsertAfterSelf(r);
                last = r;
                if (first == null) first = r;
            }
            S.Touch();
            Set(S, S.CellSpan(first.Elements<W.TableCell>().First()).Start, S.CellSpan(last.Elements<W.TableCell>().Last()).End);
        }
    }
}
