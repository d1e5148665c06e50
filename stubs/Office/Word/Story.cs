// Stand-in for Microsoft.Office.Interop.Word (Word automation over COM, not served by any registry): the text
// engine under Range, Selection and Find. A story (the body, a header or a footer) is read as Word reads it, one
// character per position: text, '\t' tab, '\f' page break, '\v' line break, '\r' paragraph mark, '\a' end of cell
// and end of row. Positions map back to the Open XML elements, so inserts, deletes and formatting act on the
// document itself. Live ranges shift with each edit, as Word's do.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Microsoft.Office.Interop.Word
{
    /// <summary>
    /// Map rebuilds the flat text and its position tables from the Open XML tree only when an edit
    /// has set mDirty, and every query calls it first. Edits split runs at their bounds, change the
    /// elements, mark the map stale and then shift every tracked range except the one doing the
    /// edit. Ranges are held through weak references and are dropped once collected.
    /// </summary>
    internal sealed class Story
    {
        internal readonly _Document Doc;
        internal readonly OpenXmlCompositeElement Root;
        internal readonly OpenXmlPart Part;
        readonly List<WeakReference<Range>> mRanges = new List<WeakReference<Range>>();

        struct Ch { public OpenXmlElement El; public int Idx; public W.Paragraph Para; public W.TableCell Cell; }
        internal struct Span { public OpenXmlElement El; public int Start, End; }

        readonly StringBuilder mText = new StringBuilder();
        readonly List<Ch> mChars = new List<Ch>();
        readonly List<Span> mParas = new List<Span>(), mCells = new List<Span>();
        readonly List<KeyValuePair<string, Span>> mMarks = new List<KeyValuePair<string, Span>>();
        bool mDirty = true;

        internal Story(_Document pDoc, OpenXmlCompositeElement pRoot, OpenXmlPart pPart)
        {
            Doc = pDoc; Root = pRoot; Part = pPart;
            if (!Root.Descendants<W.Paragraph>().Any()) Root.AppendChild(new W.Paragraph());
        }

        internal string Text { get { Map(); return mText.ToString(); } }
        internal int Length { get { Map(); return mText.Length; } }
        internal List<Span> Paragraphs { get { Map(); return mParas; } }
        internal List<KeyValuePair<string, Span>> Bookmarks { get { Map(); return mMarks; } }

        internal void Track(Range r) { mRanges.Add(new WeakReference<Range>(r)); }

        #region map
        void Map()
        {
            if (!mDirty) return;
            mText.Clear(); mChars.Clear(); mParas.Clear(); mCells.Clear(); mMarks.Clear();
            var starts = new Dictionary<string, KeyValuePair<string, int>>();
            Walk(Root, null, null, starts);
            mDirty = false;
        }

        void Add(char c, OpenXmlElement el, int idx, W.Paragraph p, W.TableCell cell)
        {
            mText.Append(c);
            mChars.Add(new Ch { El = el, Idx = idx, Para = p, Cell = cell });
        }

        void Walk(OpenXmlElement e, W.Paragraph p, W.TableCell cell, Dictionary<string, KeyValuePair<string, int>> starts)
        {
            foreach (var c in e.ChildElements)
            {
                if (c is W.Paragraph para)
                {
                    int s = mText.Length;
                    Walk(para, para, cell, starts);
                    mParas.Add(new Span { El = para, Start = s, End = mText.Length });
                    Add('\r', null, 0, para, cell);
                }
                else if (c is W.TableCell tc)
                {
                    int s = mText.Length;
                    Walk(tc, null, tc, starts);
                    mCells.Add(new Span { El = tc, Start = s, End = Math.Max(s, mText.Length - 1) });
                    Add('\a', null, 0, null, tc);
                }
                else if (c is W.TableRow)
                {
                    Walk(c, null, cell, starts);
                    Add('\a', null, 0, null, cell);
                }
                else if (c is W.Text t)
                {
                    for (int i = 0; i < t.Text.Length; i++) Add(t.Text[i], t, i, p, cell);
                }
                else if (c is W.TabChar) Add('\t', c, 0, p, cell);
                else if (c is W.Break br) Add(br.Type != null && br.Type.Value == W.BreakValues.Page ? '\f' : '\v', c, 0, p, cell);
                else if (c is W.CarriageReturn) Add('\v', c, 0, p, cell);
                else if (c is W.BookmarkStart bs)
                {
                    if (bs.Id != null) starts[bs.Id.Value] = new KeyValuePair<string, int>(bs.Name?.Value ?? "", mText.Length);
                }
                else if (c is W.BookmarkEnd be)
                {
                    if (be.Id != null && starts.TryGetValue(be.Id.Value, out var st))
                        mMarks.Add(new KeyValuePair<string, Span>(st.Key, new Span { Start = st.Value, End = mText.Length }));
                }
                else if (c is W.DeletedRun || c is W.FieldCode || c is W.RunProperties || c is W.ParagraphProperties) { }
                else if (c is OpenXmlCompositeElement) Walk(c, p, cell, starts);
            }
        }
        #endregion

        #region positions
        internal W.TableCell CellAt(int pos)
        {
            Map();
            foreach (var c in mCells) if (pos >= c.Start && pos <= c.End + 1) return (W.TableCell)c.El;
            return null;
        }

        internal Span CellSpan(W.TableCell c)
        {
            Map();
            return mCells.First(x => x.El == c);
        }

        internal Span ParagraphAt(int pos)
        {
            Map();
            foreach (var p in mParas) if (pos >= p.Start && pos <= p.End) return p;
            return mParas[mParas.Count - 1];
        }

        /// <summary>Splits runs so that a new element can go in at pos; gives the parent and the element to insert
        /// before (null: at the end). The point is kept inside any bookmark that ends at pos.</summary>
        internal KeyValuePair<OpenXmlElement, OpenXmlElement> Split(int pos)
        {
            Map();
            if (pos >= mChars.Count) pos = mChars.Count - 1;
            while (pos > 0 && mChars[pos].El == null && mChars[pos].Para == null) pos--;
            var ch = mChars[pos];
            OpenXmlElement parent, before;
            if (ch.El == null)
            {
                parent = ch.Para; before = null;
            }
            else
            {
                var run = ch.El.Parent;
                parent = run.Parent;
                if (ch.El is W.Text t && ch.Idx > 0)
                {
                    var r2 = NewRunLike(run);
                    r2.AppendChild(new W.Text(t.Text.Substring(ch.Idx)) { Space = SpaceProcessingModeValues.Preserve });
                    t.Text = t.Text.Substring(0, ch.Idx);
                    t.Space = SpaceProcessingModeValues.Preserve;
                    MoveFollowing(t, r2);
                    run.InsertAfterSelf(r2);
                    before = r2;
                }
                else if (ch.El.PreviousSibling() == null || ch.El.PreviousSibling() is W.RunProperties)
                {
                    before = run;
                }
                else
                {
                    var r2 = NewRunLike(run);
                    var el = ch.El;
                    MoveFollowing(el, r2);
                    el.Remove();
                    r2.InsertAt(el, r2.RunProperties == null ? 0 : 1);
                    run.InsertAfterSelf(r2);
                    before = r2;
                }
            }
            var prev = before == null ? parent.LastChild : before.PreviousSibling();
            while (prev is W.BookmarkEnd) { before = prev; prev = prev.PreviousSibling(); }
            mDirty = true;
            return new KeyValuePair<OpenXmlElement, OpenXmlElement>(parent, before);
        }

        static W.Run NewRunLike(OpenXmlElement run)
        {
            var r = new W.Run();
            var rp = run.GetFirstChild<W.RunProperties>();
            if (rp != null) r.AppendChild(rp.CloneNode(true));
            return r;
        }

        static void MoveFollowing(OpenXmlElement from, OpenXmlElement to)
        {
            for (var n = from.NextSibling(); n != null; )
            {
                var next = n.NextSibling();
                n.Remove();
                to.AppendChild(n);
                n = next;
            }
        }

        internal W.RunProperties PropsAt(int pos)
        {
            Map();
            for (int i = Math.Min(pos, mChars.Count - 1); i >= 0; i--)
            {
                if (mChars[i].El != null) return mChars[i].El.Parent.GetFirstChild<W.RunProperties>();
                if (i < pos) break;
            }
            return null;
        }
        #endregion

        #region edits
        /// <summary>Inserts s at pos and gives the number of positions it takes. "\r", "\n" and "\r\n" start a new
        /// paragraph, "\t" is a tab, "\f" a page break and "\v" a line break.</summary>
        internal int Insert(int pos, string s, W.RunProperties pFormat, Range pActor = null)
        {
            if (string.IsNullOrEmpty(s)) return 0;
            var rp = pFormat ?? PropsAt(pos > 0 ? pos - 1 : 0);
            var at = Split(pos);
            OpenXmlElement parent = at.Key, before = at.Value;
            W.Run cur = null;
            int n = 0;
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\n' && i > 0 && s[i - 1] == '\r') continue;
                if (c == '\r' || c == '\n')
                {
                    var para = parent as W.Paragraph ?? parent.Ancestors<W.Paragraph>().First();
                    if (parent != para) { before = parent.NextSibling(); parent = para; }
                    var p2 = new W.Paragraph();
                    if (para.ParagraphProperties != null) p2.AppendChild(para.ParagraphProperties.CloneNode(true));
                    if (before != null) { var b = before; MoveFollowing(b, p2); b.Remove(); p2.InsertAt(b, p2.ParagraphProperties == null ? 0 : 1); }
                    para.InsertAfterSelf(p2);
                    parent = p2;
                    before = p2.ChildElements.FirstOrDefault(x => !(x is W.ParagraphProperties));
                    cur = null;
                    n++;
                    continue;
                }
                if (cur == null)
                {
                    cur = new W.Run();
                    if (rp != null) cur.AppendChild(rp.CloneNode(true));
                    if (before == null) parent.AppendChild(cur); else parent.InsertBefore(cur, before);
                }
                if (c == '\t') cur.AppendChild(new W.TabChar());
                else if (c == '\f') cur.AppendChild(new W.Break { Type = W.BreakValues.Page });
                else if (c == '\v' || c == '\u000b') cur.AppendChild(new W.Break());
                else if (cur.LastChild is W.Text t) t.Text += c;
                else cur.AppendChild(new W.Text(c.ToString()) { Space = SpaceProcessingModeValues.Preserve });
                n++;
            }
            mDirty = true;
            Shift(pos, n, pActor);
            return n;
        }

        /// <summary>Removes the positions a..b. A paragraph mark inside them joins its paragraph to the next.</summary>
        internal void Delete(int a, int b, Range pActor = null)
        {
            if (b <= a) return;
            Split(b); Split(a); Map();
            var els = new List<OpenXmlElement>();
            var joins = new List<W.Paragraph>();
            for (int i = a; i < b && i < mChars.Count; i++)
            {
                if (mChars[i].El != null) { if (!els.Contains(mChars[i].El)) els.Add(mChars[i].El); }
                else if (mChars[i].Para != null) joins.Add(mChars[i].Para);
            }
            foreach (var el in els)
            {
                var run = el.Parent;
                el.Remove();
                if (run != null && !run.ChildElements.Any(x => !(x is W.RunProperties))) run.Remove();
            }
            foreach (var p in joins)
            {
                if (!(p.NextSibling() is W.Paragraph next)) continue;
                foreach (var x in next.ChildElements.Where(x => !(x is W.ParagraphProperties)).ToList()) { x.Remove(); p.AppendChild(x); }
                next.Remove();
            }
            mDirty = true;
            foreach (var r in Live()) if (r != pActor)
            {
                r.mStart = r.mStart >= b ? r.mStart - (b - a) : Math.Min(r.mStart, a);
                r.mEnd = r.mEnd >= b ? r.mEnd - (b - a) : Math.Min(r.mEnd, a);
            }
        }

        internal int Replace(int a, int b, string s, Range pActor = null)
        {
            var rp = PropsAt(a);
            rp = rp == null ? null : (W.RunProperties)rp.CloneNode(true);
            Delete(a, b, pActor);
            return Insert(a, s, rp, pActor);
        }

        void Shift(int pos, int n, Range pActor)
        {
            foreach (var r in Live()) if (r != pActor)
            {
                bool collapsed = r.mStart == r.mEnd;
                if (r.mStart > pos || (r.mStart == pos && collapsed)) r.mStart += n;
                if (r.mEnd > pos || (r.mEnd == pos && collapsed)) r.mEnd += n;
            }
        }

        IEnumerable<Range> Live()
        {
            mRanges.RemoveAll(w => !w.TryGetTarget(out _));
            foreach (var w in mRanges.ToList()) if (w.TryGetTarget(out var r) && r.S == this) yield return r;
        }

        /// <summary>Applies a run format to the positions a..b.</summary>
        internal void Format(int a, int b, Action<W.RunProperties> pSet)
        {
            if (b <= a) return;
            Split(b); Split(a); Map();
            var runs = new List<OpenXmlElement>();
            for (int i = a; i < b && i < mChars.Count; i++)
                if (mChars[i].El != null && !runs.Contains(mChars[i].El.Parent)) runs.Add(mChars[i].El.Parent);
            foreach (var run in runs)
            {
                var rp = run.GetFirstChild<W.RunProperties>();
                if (rp == null) run.InsertAt(rp = new W.RunProperties(), 0);
                pSet(rp);
            }
        }

        internal OpenXmlElement InsertElement(int pos, OpenXmlElement el, int pLength)
        {
            var at = Split(pos);
            if (at.Value == null) at.Key.AppendChild(el); else at.Key.InsertBefore(el, at.Value);
            mDirty = true;
            Shift(pos, pLength, null);
            return el;
        }

        internal void Touch() { mDirty = true; }

        /// <summary>First match of what at or after from and ending by to; -1 when there is none.</summary>
        internal int IndexOf(string what, int from, int to, bool pMatchCase, bool pWholeWord)
        {
            string text = Text;
            var cmp = pMatchCase ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
            for (int i = Math.Max(0, from); i <= to - what.Length; i++)
            {
                i = text.IndexOf(what, i, cmp);
                if (i < 0 || i + what.Length > to) return -1;
                if (!pWholeWord || ((i == 0 || !char.IsLetterOrDigit(text[i - 1]) || !char.IsLetterOrDigit(what[0])) &&
                    (i + what.Length >= text.Length || !char.IsLetterOrDigit(text[i + what.Length]) || !char.IsLetterOrDigit(what[what.Length - 1]))))
                    return i;
            }
            return -1;
        }
        #endregion
    }
}
