// Stand-in for Microsoft.Office.Interop.Word (Word automation over COM, not served by any registry). Word cannot
// run here, so the members DorraVan calls do the work on the file: Documents.Open reads a template copy (an Open XML
// .docx package, whatever its extension) into memory, the edits go through Range/Selection (Range.cs, Story.cs),
// and the document is written back to its file when Word would hand it to the user (Visible = true), when it is
// closed, or by SaveAs. SaveAs as wdFormatPDF converts through LibreOffice (libreoffice --headless) when that is
// installed, and throws otherwise. A backslash in a file name separates folders, as it does for Word on Windows.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Microsoft.Office.Interop.Word
{
    /// <summary>
    /// Models Word's object tree from Application down to documents, sections, bookmarks and
    /// hyperlinks, with each document keeping its Open XML package in memory until it is saved or
    /// closed.
    /// </summary>
    public enum WdViewType { wdNormalView = 1, wdPrintView = 3 }
    public enum WdSaveFormat { wdFormatDocument = 0, wdFormatPDF = 17 }
    public enum WdStatistic { wdStatisticPages = 2 }

    public delegate void ApplicationEvents4_QuitEventHandler();

    public class Application
    {
        internal _Document mActive;
        Selection mSelection;
        bool mVisible;

        public Application() { Documents = new Documents(this); }

        /// <summary>
        /// The version is a fixed string here, whereas Word reports the version that is installed.
        /// </summary>
        public string Version { get { return "11.0"; } }
        public Documents Documents { get; private set; }
        public Document ActiveDocument { get { return (Document)mActive; } }
        public Selection Selection { get { return mSelection; } }
        /// <summary>
        /// Each call builds a new Window and View, so a view type set here is lost, unlike Word,
        /// where setting it changes the window's view.
        /// </summary>
        public Window ActiveWindow { get { return new Window(this); } }

        public event ApplicationEvents4_QuitEventHandler ApplicationEvents4_Event_Quit;

        /// <summary>Showing Word hands the documents to the user: each is written to its file.</summary>
        public bool Visible
        {
            get { return mVisible; }
            set { mVisible = value; if (value) foreach (var d in Documents.List) d.Save(d.FullName); }
        }

        public void Quit(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument)
        {
            Documents.Close(ref SaveChanges, ref OriginalFormat, ref RouteDocument);
            ApplicationEvents4_Event_Quit?.Invoke();
        }

        internal void Activate(_Document d)
        {
            mActive = d;
            if (d == null) return;
            if (mSelection == null) mSelection = new Selection(d.Main); else mSelection.Set(d.Main, 0, 0);
        }
    }

    public class ApplicationClass : Application { }

    public class Window
    {
        readonly Application mApp;
        internal Window(Application pApp) { mApp = pApp; View = new View(); }
        public View View { get; private set; }
        public Selection Selection { get { return mApp.Selection; } }
    }

    public class View
    {
        public WdViewType Type { get; set; }
    }

    public class Documents : IEnumerable
    {
        readonly Application mApp;
        internal readonly List<_Document> List = new List<_Document>();
        internal Documents(Application pApp) { mApp = pApp; }

        public int Count { get { return List.Count; } }
        public IEnumerator GetEnumerator() { return List.GetEnumerator(); }

        Document open(object FileName)
        {
            var d = new Document(mApp, Arg.FileName(FileName));
            List.Add(d);
            mApp.Activate(d);
            return d;
        }

        /// <summary>
        /// ReadOnly, the passwords and the other options are ignored in this stub, and read-only
        /// status comes from the file attribute, while Word opens the document read-only when
        /// ReadOnly is true.
        /// </summary>
        public Document Open(ref object FileName, ref object ConfirmConversions, ref object ReadOnly, ref object AddToRecentFiles,
            ref object PasswordDocument, ref object PasswordTemplate, ref object Revert, ref object WritePasswordDocument,
            ref object WritePasswordTemplate, ref object Format, ref object Encoding, ref object Visible, ref object OpenAndRepair,
            ref object DocumentDirection, ref object NoEncodingDialog, ref object XMLTransform)
        { return open(FileName); }

        public Document Open2000(ref object FileName, ref object ConfirmConversions, ref object ReadOnly, ref object AddToRecentFiles,
            ref object PasswordDocument, ref object PasswordTemplate, ref object Revert, ref object WritePasswordDocument,
            ref object WritePasswordTemplate, ref object Format, ref object Encoding, ref object Visible)
        { return open(FileName); }

        public Document Open2002(ref object FileName, ref object ConfirmConversions, ref object ReadOnly, ref object AddToRecentFiles,
            ref object PasswordDocument, ref object PasswordTemplate, ref object Revert, ref object WritePasswordDocument,
            ref object WritePasswordTemplate, ref object Format, ref object Encoding, ref object Visible, ref object OpenAndRepair,
            ref object DocumentDirection, ref object NoEncodingDialog)
        { return open(FileName); }

        public Document OpenOld(ref object FileName, ref object ConfirmConversions, ref object ReadOnly, ref object AddToRecentFiles,
            ref object PasswordDocument, ref object PasswordTemplate, ref object Revert, ref object WritePasswordDocument,
            ref object WritePasswordTemplate, ref object Format)
        { return open(FileName); }

        /// <summary>Closes every document; each is written to its file unless SaveChanges is false.</summary>
        public void Close(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument)
        {
            bool save = Arg.Bool(SaveChanges, true);
            foreach (var d in List.ToList())
            {
                if (save && !d.ReadOnly) d.Save(d.FullName);
                d.Dispose();
            }
            List.Clear();
            mApp.Activate(null);
        }
    }

    public class _Document
    {
        internal readonly Application App;
        readonly MemoryStream mStream;
        readonly WordprocessingDocument mPackage;
        internal readonly Story Main;
        readonly List<Story> mHeaders = new List<Story>(), mFooters = new List<Story>();

        internal _Document(Application pApp, string pPath)
        {
            App = pApp;
            FullName = pPath;
            ReadOnly = (File.GetAttributes(pPath) & FileAttributes.ReadOnly) != 0;
            var bytes = File.ReadAllBytes(pPath);
            mStream = new MemoryStream();
            mStream.Write(bytes, 0, bytes.Length);
            mPackage = WordprocessingDocument.Open(mStream, true);
            var main = mPackage.MainDocumentPart;
            Main = new Story(this, main.Document.Body, main);
            foreach (var h in main.HeaderParts) mHeaders.Add(new Story(this, h.Header, h));
            foreach (var f in main.FooterParts) mFooters.Add(new Story(this, f.Footer, f));
        }

        public string FullName { get; private set; }
        public bool ReadOnly { get; private set; }
        /// <summary>
        /// Setting this has no effect in this stub, while Word records later edits as revisions.
        /// </summary>
        public bool TrackRevisions { get; set; }

        public Bookmarks Bookmarks { get { return new Bookmarks(Main); } }
        /// <summary>
        /// A fresh, empty collection is returned each time, unlike Word, whose collection holds the
        /// document's existing links.
        /// </summary>
        public Hyperlinks Hyperlinks { get { return new Hyperlinks(); } }
        public Characters Characters { get { return new Characters(Main); } }
        /// <summary>
        /// All headers and footers go into one section here, while Word gives each section its own.
        /// </summary>
        public Sections Sections { get { return new Sections(new[] { new Section(mHeaders, mFooters) }); } }
        public Paragraphs Paragraphs
        {
            get { return new Paragraphs(Main.Paragraphs.Select(p => new Paragraph(new Range(Main, p.Start, p.End + 1))).ToList()); }
        }

        public Range Range(ref object Start, ref object End)
        {
            return new Range(Main, Arg.Int(Start, 0), Arg.Int(End, Main.Length));
        }

        public Range Content { get { return new Range(Main, 0, Main.Length); } }

        public void Select() { App.Selection.Set(Main, 0, Main.Length); }

        /// <summary>Pages are counted from the hard page breaks: no layout engine runs here.</summary>
        public int ComputeStatistics(WdStatistic Statistic, ref object IncludeFootnotesAndEndnotes)
        {
            // Statistic is ignored, so every statistic asked for returns this page count, unlike
            // Word.
            return 1 + Main.Text.Count(c => c == '\f') + Main.Root.Descendants<W.ParagraphProperties>().Count(p => p.SectionProperties != null);
        }

        public void SaveAs(ref object FileName, ref object FileFormat, ref object LockComments, ref object Password,
            ref object AddToRecentFiles, ref object WritePassword, ref object ReadOnlyRecommended, ref object EmbedTrueTypeFonts,
            ref object SaveNativePictureFormat, ref object SaveFormsData, ref object SaveAsAOCELetter, ref object Encoding,
            ref object InsertLineBreaks, ref object AllowSubstitutions, ref object LineEnding, ref object AddBiDiMarks)
        {
            string path = Arg.FileName(FileName) ?? FullName;
            if (Arg.Int(FileFormat, 0) == (int)WdSaveFormat.wdFormatPDF) { SavePdf(path); return; }
            Save(path);
            FullName = path;
        }

        internal void Save(string pPath)
        {
            var main = mPackage.MainDocumentPart;
            main.Document.Save();
            foreach (var h in main.HeaderParts) h.Header.Save();
            foreach (var f in main.FooterParts) f.Footer.Save();
            if (File.Exists(pPath)) File.Delete(pPath);
            using (mPackage.Clone(pPath)) { }
        }

        void SavePdf(string pPath)
        {
            string office = new[] { "libreoffice", "soffice" }.Select(FindOnPath).FirstOrDefault(x => x != null);
            if (office == null) throw new InvalidOperationException("PDF export needs LibreOffice (libreoffice --headless), which is not installed.");
            string dir = Path.Combine(Path.GetTempPath(), "word-pdf-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string docx = Path.Combine(dir, "document.docx");
            Save(docx);
            using (var p = Process.Start(new ProcessStartInfo(office, "--headless --convert-to pdf --outdir \"" + dir + "\" \"" + docx + "\"") { UseShellExecute = false }))
                p.WaitForExit();
            string pdf = Path.Combine(dir, "document.pdf");
            if (!File.Exists(pdf)) throw new IOException("LibreOffice did not convert " + FullName + " to PDF.");
            if (File.Exists(pPath)) File.Delete(pPath);
            File.Move(pdf, pPath);
            Directory.Delete(dir, true);
        }

        static string FindOnPath(string pName)
        {
            foreach (var d in (Environment.GetEnvironmentVariable("PATH") ?? "").Split(Path.PathSeparator))
                if (d.Length > 0 && File.Exists(Path.Combine(d, pName))) return Path.Combine(d, pName);
            return null;
        }

        internal void Dispose() { mPackage.Dispose(); mStream.Dispose(); }
    }

    public class Document : _Document
    {
        internal Document(Application pApp, string pPath) : base(pApp, pPath) { }
    }

    public class Characters
    {
        readonly Story mStory;
        internal Characters(Story pStory) { mStory = pStory; }
        public int Count { get { return mStory.Length; } }
    }

    public class Bookmark
    {
        readonly Story mStory;
        internal Bookmark(Story pStory, string pName) { mStory = pStory; Name = pName; }
        public string Name { get; private set; }

        Story.Span Span { get { return mStory.Bookmarks.First(b => b.Key == Name).Value; } }
        public Range Range { get { var s = Span; return new Range(mStory, s.Start, s.End); } }
        public void Select() { var s = Span; mStory.Doc.App.Selection.Set(mStory, s.Start, s.End); }
    }

    /// <summary>The bookmarks of the body in document order, hidden ones (starting with "_") left out.</summary>
    public class Bookmarks : IEnumerable
    {
        readonly List<Bookmark> mList;
        internal Bookmarks(Story pStory)
        {
            mList = pStory.Bookmarks.Where(b => !b.Key.StartsWith("_")).Select(b => new Bookmark(pStory, b.Key)).ToList();
        }
        public int Count { get { return mList.Count; } }
        public IEnumerator GetEnumerator() { return mList.GetEnumerator(); }
    }

    public class Hyperlinks
    {
        /// <summary>Replaces the anchor's text with a link to Address showing TextToDisplay.</summary>
        public object Add(object Anchor, ref object Address, ref object SubAddress, ref object ScreenTip, ref object TextToDisplay, ref object Target)
        {
            var r = (Range)Anchor;
            var s = r.S;
            string text = Arg.Str(TextToDisplay) ?? r.Text;
            var sel = s.Doc.App.Selection;
            bool selected = sel.S == s && sel.mStart == r.mStart && sel.mEnd == r.mEnd;
            int a = r.mStart;
            s.Delete(a, r.mEnd);
            // SubAddress, ScreenTip and Target are ignored in this stub, while Word applies them
            // to the new link.
            var rel = s.Part.AddHyperlinkRelationship(new Uri(Arg.Str(Address), UriKind.RelativeOrAbsolute), true);
            var link = new W.Hyperlink(new W.Run(new W.RunProperties(new W.Underline { Val = W.UnderlineValues.Single }),
                new W.Text(text) { Space = SpaceProcessingModeValues.Preserve })) { Id = rel.Id };
            s.InsertElement(a, link, text.Length);
            r.mStart = a; r.mEnd = a + text.Length;
            if (selected) { sel.mStart = r.mStart; sel.mEnd = r.mEnd; }
            return link;
        }
    }

    public class Paragraph
    {
        internal Paragraph(Range pRange) { Range = pRange; }
        public Range Range { get; private set; }
    }

    public class Paragraphs : IEnumerable
    {
        readonly List<Paragraph> mList;
        internal Paragraphs(List<Paragraph> pList) { mList = pList; }
        public IEnumerator GetEnumerator() { return mList.GetEnumerator(); }
    }

    public class HeaderFooter
    {
        internal HeaderFooter(Story pStory) { Range = new Range(pStory, 0, pStory.Length); }
        public Range Range { get; private set; }
    }

    public class HeadersFooters : IEnumerable
    {
        readonly List<HeaderFooter> mList;
        internal HeadersFooters(IEnumerable<Story> pStories) { mList = pStories.Select(s => new HeaderFooter(s)).ToList(); }
        public IEnumerator GetEnumerator() { return mList.GetEnumerator(); }
    }

    public class Section
    {
        internal Section(List<Story> pHeaders, List<Story> pFooters) { Headers = new HeadersFooters(pHeaders); Footers = new HeadersFooters(pFooters); }
        public HeadersFooters Headers { get; private set; }
        public HeadersFooters Footers { get; private set; }
    }

    public class Sections : IEnumerable
    {
        readonly Section[] mList;
        internal Sections(Section[] pList) { mList = pList; }
        public IEnumerator GetEnumerator() { return mList.GetEnumerator(); }
    }
}
