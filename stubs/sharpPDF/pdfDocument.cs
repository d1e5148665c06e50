// Stand-in for the sharpPDF library (not served by NuGet): the members the suite calls, a
// document written as a real PDF file through PdfSharpCore; what is drawn on its pages is in Drawing.cs.
using System.Collections.Generic;

namespace sharpPDF
{
    public partial class pdfPage
    {
    }

    public partial class pdfDocument
    {
        readonly string mTitle;
        readonly string mAuthor;
        readonly List<pdfPage> mPages = new List<pdfPage>();

        public pdfDocument(string title, string author)
        {
            mTitle = title;
            mAuthor = author;
        }

        public pdfPage addPage()
        {
            pdfPage lPage = new pdfPage();
            mPages.Add(lPage);
            return lPage;
        }

        /// <summary>Writes the document to the file, replacing it.</summary>
        public void createPDF(string outFile)
        {
            using (PdfSharpCore.Pdf.PdfDocument lDoc = new PdfSharpCore.Pdf.PdfDocument())
            {
                lDoc.Info.Title = mTitle;
                lDoc.Info.Author = mAuthor;
                foreach (pdfPage lPage in mPages)
                    lPage.draw(lDoc.AddPage());
                lDoc.Save(outFile);
            }
        }
    }
}
