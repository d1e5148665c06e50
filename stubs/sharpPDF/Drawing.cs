// Stand-in for the sharpPDF library (not served by NuGet), continued: fonts, colours, text, lines, images
// and tables drawn on a page through PdfSharpCore, in sharpPDF's page coordinates (points on an A4 page,
// origin at the bottom left, y upwards; text is placed on its baseline). Helvetica and Courier are drawn
// with the DejaVu Sans and DejaVu Sans Mono system fonts.
using System;
using System.Collections.Generic;
using System.Linq;
using PdfSharpCore.Drawing;
using sharpPDF.Enumerators;
using sharpPDF.Fonts;
using sharpPDF.Tables;

namespace sharpPDF.Enumerators
{
    public enum predefinedFont { csHelvetica, csHelveticaBold, csCourier }
    public enum predefinedPageSize { csA4 }
    public enum predefinedAlignment { AlignLeft, AlignRight, AlignCenter }
    public enum predefinedVerticalAlignment { AlignTop }
}

namespace sharpPDF.Exceptions
{
    public class pdfException : Exception
    {
        public pdfException(string message) : base(message) { }
    }
}

namespace sharpPDF.Fonts
{
    public class pdfAbstractFont
    {
        readonly predefinedFont mFont;
        internal pdfAbstractFont(predefinedFont pFont) { mFont = pFont; }
        internal XFont Get(int pSize)
        {
            return new XFont(mFont == predefinedFont.csCourier ? "DejaVu Sans Mono" : "DejaVu Sans", pSize,
                mFont == predefinedFont.csHelveticaBold ? XFontStyle.Bold : XFontStyle.Regular);
        }
    }
}

namespace sharpPDF
{
    public class pdfColor
    {
        internal readonly XColor Color;
        public pdfColor(int red, int green, int blue) { Color = XColor.FromArgb(red, green, blue); }
    }

    public class pdfImageReference
    {
        internal readonly string Path;
        internal pdfImageReference(string pPath) { Path = pPath; }
    }

    public partial class pdfDocument
    {
        readonly Dictionary<string, pdfImageReference> mImages = new Dictionary<string, pdfImageReference>();
        public pdfAbstractFont getFontReference(predefinedFont fontReference) { return new pdfAbstractFont(fontReference); }
        public pdfPage addPage(predefinedPageSize pageSize) { return addPage(); }
        public void addImageReference(string imageFile, string imageName) { mImages[imageName] = new pdfImageReference(imageFile); }
        public pdfImageReference getImageReference(string imageName) { return mImages[imageName]; }
    }

    public partial class pdfPage
    {
        const double cHeight = 842;
        readonly List<Action<XGraphics>> mDrawing = new List<Action<XGraphics>>();

        public int width { get { return 595; } }

        public void addText(string text, int x, int y, pdfAbstractFont font, int fontSize) { addText(text, x, y, font, fontSize, new pdfColor(0, 0, 0)); }

        public void addText(string text, int x, int y, pdfAbstractFont font, int fontSize, pdfColor color)
        {
            mDrawing.Add(g => g.DrawString(text ?? "", font.Get(fontSize), new XSolidBrush(color.Color), x, cHeight - y));
        }

        public void drawLine(int x1, int y1, int x2, int y2)
        {
            mDrawing.Add(g => g.DrawLine(XPens.Black, x1, cHeight - y1, x2, cHeight - y2));
        }

        /// <summary>The image's top left corner is at (x, y + height).</summary>
        public void addImage(pdfImageReference image, int x, int y, int height, int width)
        {
            mDrawing.Add(g => { using (var img = XImage.FromFile(image.Path)) g.DrawImage(img, x, cHeight - y - height, width, height); });
        }

        /// <summary>The first row's baseline is at the table's coordY; each row goes rowHeight lower.</summary>
        public void addTable(pdfTable table)
        {
            // Only the cells' text is drawn here: the table's borderSize and borderColor are kept
            // but never used, so no borders appear, unlike sharpPDF, which strokes the table's
            // borders with them.
            var rows = Enumerable.Range(0, table.rowsCount).Select(i => table[i]).ToList();
            var columns = Enumerable.Range(0, table.tableHeader.columnsCount).Select(i => table.tableHeader[i]).ToList();
            int x0 = table.coordX, y = table.coordY, pad = table.cellpadding;
            mDrawing.Add(g =>
            {
                int baseline = y;
                foreach (var row in rows)
                {
                    int x = x0;
                    for (int c = 0; c < columns.Count; c++)
                    {
                        int line = baseline;
                        foreach (var t in row[c].Texts)
                        {
                            var font = t.Font.Get(t.Size);
                            double w = g.MeasureString(t.Text, font).Width;
                            double tx = row[c].columnAlign == predefinedAlignment.AlignRight ? x + columns[c].columnWidth - pad - w
                                      : row[c].columnAlign == predefinedAlignment.AlignCenter ? x + (columns[c].columnWidth - w) / 2 : x + pad;
                            g.DrawString(t.Text, font, new XSolidBrush(t.Color.Color), tx, cHeight - line);
                            line -= t.Size + 2;
                        }
                        x += columns[c].columnWidth;
                    }
                    baseline -= row.rowHeight;
                }
            });
        }

        internal void draw(PdfSharpCore.Pdf.PdfPage pPage)
        {
            pPage.Width = XUnit.FromPoint(width);
            pPage.Height = XUnit.FromPoint(cHeight);
            using (var g = XGraphics.FromPdfPage(pPage))
                foreach (var d in mDrawing) d(g);
        }
    }
}

namespace sharpPDF.Tables
{
    public class pdfTableStyle
    {
        /// <summary>
        /// bgColor is taken but dropped, so no cell background is painted, unlike sharpPDF, whose
        /// table style fills its cells with that colour; only the font, size and text colour reach
        /// the drawing.
        /// </summary>
        public pdfTableStyle(pdfAbstractFont fontReference, int fontSize, pdfColor fontColor, pdfColor bgColor)
        {
            Font = fontReference; Size = fontSize; Color = fontColor;
        }
        internal readonly pdfAbstractFont Font;
        internal readonly int Size;
        internal readonly pdfColor Color;
    }

    public class pdfTableColumn
    {
        public int columnWidth { get; set; }
        public predefinedAlignment columnAlign { get; set; }
        public predefinedVerticalAlignment columnVerticalAlign { get; set; }
    }

    public class pdfTableHeader
    {
        readonly List<pdfTableColumn> mColumns = new List<pdfTableColumn>();
        internal pdfTableHeader(pdfTableStyle pStyle) { rowStyle = pStyle; }
        public pdfTableStyle rowStyle { get; set; }
        public int columnsCount { get { return mColumns.Count; } }
        public pdfTableColumn this[int index] { get { return mColumns[index]; } }
        public void addColumn(int columnWidth, predefinedAlignment columnAlign, predefinedVerticalAlignment columnVerticalAlign)
        {
            mColumns.Add(new pdfTableColumn { columnWidth = columnWidth, columnAlign = columnAlign, columnVerticalAlign = columnVerticalAlign });
        }
    }

    public class pdfTableCell
    {
        internal struct Piece { public string Text; public pdfAbstractFont Font; public int Size; public pdfColor Color; }
        internal readonly List<Piece> Texts = new List<Piece>();
        public predefinedAlignment columnAlign { get; set; }
        public void addText(string text, pdfAbstractFont font, int fontSize) { addText(text, font, fontSize, new pdfColor(0, 0, 0)); }
        public void addText(string text, pdfAbstractFont font, int fontSize, pdfColor color)
        {
            Texts.Add(new Piece { Text = text ?? "", Font = font, Size = fontSize, Color = color });
        }
    }

    public class pdfTableRow
    {
        readonly pdfTableCell[] mCells;
        internal pdfTableRow(pdfTableHeader pHeader)
        {
            mCells = Enumerable.Range(0, pHeader.columnsCount).Select(i => new pdfTableCell { columnAlign = pHeader[i].columnAlign }).ToArray();
        }
        public int rowHeight { get; set; } = 15;
        public pdfTableCell this[int index] { get { return mCells[index]; } }
    }

    public class pdfTable
    {
        readonly List<pdfTableRow> mRows = new List<pdfTableRow>();

        public pdfTable(pdfDocument document, int border, pdfColor borderColor, int cellpadding, pdfTableStyle headerStyle, pdfTableStyle rowStyle)
        {
            borderSize = border; this.borderColor = borderColor; this.cellpadding = cellpadding; this.rowStyle = rowStyle;
            tableHeader = new pdfTableHeader(headerStyle);
        }

        public pdfTableHeader tableHeader { get; private set; }
        public pdfTableStyle rowStyle { get; set; }
        public int borderSize { get; set; }
        public pdfColor borderColor { get; set; }
        public int cellpadding { get; set; }
        public int coordX { get; set; }
        public int coordY { get; set; }
        public int rowsCount { get { return mRows.Count; } }
        public pdfTableRow this[int index] { get { return mRows[index]; } }
        public pdfTableRow createRow() { return new pdfTableRow(tableHeader); }
        public void addRow(pdfTableRow row) { mRows.Add(row); }
    }
}
