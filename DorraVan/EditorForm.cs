using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using JalvaVel;

namespace DorraVan
{
    /// <summary>
    /// Shows the HTML of a stored document (SdHTMLDocs) by its ID, or an empty page for a new one
    /// (ID -1). The service offers no operation that stores an HTML document, so the text is shown
    /// read-only.
    /// </summary>
    public class EditorForm : Form
    {
        public EditorForm(int pHTMLDocID)
        {
            var doc = SdlDB.DBServer.LoadHTMLDocs(false).FirstOrDefault(d => d.HTMLDocID == pHTMLDocID);
            Text = doc == null ? "New HTML Document" : doc.Name;
            ClientSize = new Size(640, 480);
            Controls.Add(new TextBox
            {
                Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, Dock = DockStyle.Fill,
                Text = doc == null ? string.Empty : doc.HTMLText
            });
        }
    }
}
