using System.Drawing;
using System.Windows.Forms;

namespace MiraLor
{
    /// <summary>
    /// The POS's question: the text with a yes and a no button, closing with DialogResult.Yes or No.
    /// </summary>
    public class PosMessageBox : PosDialog
    {
        public PosMessageBox(string pText, string pCaption, string pYesText, string pNoText, HorizontalAlignment alignment = HorizontalAlignment.Left)
            : base(pCaption, 460, 100)
        {
            int height = textHeight(pText, 420);
            Label message = addLabel("labelMessage", pText, 20, 16, 420, height);
            message.TextAlign = textAlign(alignment);
            AcceptButton = addButton("buttonYes", pYesText, 150, height + 28, 140, 70, DialogResult.Yes);
            CancelButton = addButton("buttonNo", pNoText, 300, height + 28, 140, 70, DialogResult.No);
            ClientSize = new Size(460, height + 112);
        }
    }
}
