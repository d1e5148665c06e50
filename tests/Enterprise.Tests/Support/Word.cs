/*
 * Reads Word files back as plain text so tests can check what was written. Each file is opened
 * read-only. Text walks the body's top-level elements, and AtBookmark takes one paragraph range or
 * one row. Both reduce paragraphs with ParaText and table rows with CellText.
 */
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Enterprise.Tests.Support
{
    /// <summary>The text of the Word files the documents make.</summary>
    public static class Word
    {
        /// <summary>The text of a Word file, a line per paragraph, table cells joined by " | ".</summary>
        public static string Text(string pDocx)
        {
            using (var d = WordprocessingDocument.Open(pDocx, false))
                return string.Join("\n", d.MainDocumentPart.Document.Body.Elements().Select(e => e is W.Table t
                    ? string.Join("\n", t.Elements<W.TableRow>().Select(r => string.Join(" | ", r.Elements<W.TableCell>().Select(CellText))))
                    : ParaText(e)));
        }

        /// <summary>The text of the paragraph, or table row, holding the bookmark.</summary>
        public static string AtBookmark(string pDocx, string pName)
        {
            using (var d = WordprocessingDocument.Open(pDocx, false))
            {
                // Single throws if the bookmark name is absent or appears twice, so the test fails
                // here.
                var b = d.MainDocumentPart.Document.Body.Descendants<W.BookmarkStart>().Single(x => x.Name == pName);
                var row = b.Ancestors<W.TableRow>().FirstOrDefault();
                // A bookmark inside a table yields its whole row, with cells joined by " | ", not
                // only its own paragraph.
                if (row != null) return string.Join(" | ", row.Elements<W.TableCell>().Select(CellText));
                var p = b.Ancestors<W.Paragraph>().First();
                var end = d.MainDocumentPart.Document.Body.Descendants<W.BookmarkEnd>().Single(x => x.Id == b.Id).Ancestors<W.Paragraph>().First();
                // Takes the paragraphs from the start one up to the end one, with the end
                // included. Distinct keeps one copy when both ends share a paragraph.
                var paras = p.Parent.Elements<W.Paragraph>().SkipWhile(x => x != p).TakeWhile(x => x != end).Concat(new[] { end }).Distinct();
                return string.Join("\n", paras.Select(ParaText));
            }
        }

        static string CellText(W.TableCell c) { return string.Join("\n", c.Elements<W.Paragraph>().Select(ParaText)); }

        static string ParaText(DocumentFormat.OpenXml.OpenXmlElement p)
        {
            // Only text, tabs and breaks give characters, and every other descendant adds nothing.
            return string.Concat(p.Descendants().Select(x => x is W.Text t ? t.Text : x is W.TabChar ? "\t" : x is W.Break ? "\n" : ""));
        }
    }
}
