using System.Drawing;
using System.Windows.Forms;

namespace MiraLor
{
    /// <summary>
    /// The POS's message: the text in a dialog coloured by its kind (information, alert, error) and one
    /// button that closes it.
    /// </summary>
    public class ErrorAlertBox : PosDialog
    {
        public enum Type { Information, Alert, Error }

        public ErrorAlertBox(string pText, string pCaption, string pButtonText = "OK", Type type = Type.Information, HorizontalAlignment alignment = HorizontalAlignment.Left)
            : base(pCaption, 460, 100)
        {
            int height = textHeight(pText, 420);
            BackColor = type == Type.Error ? Color.FromArgb(192, 0, 0) : type == Type.Alert ? Color.FromArgb(204, 102, 0) : Color.FromArgb(26, 78, 133);
            Label message = addLabel("labelMessage", pText, 20, 16, 420, height);
            message.TextAlign = textAlign(alignment);
            AcceptButton = CancelButton = addButton("buttonOK", pButtonText, 300, height + 28, 140, 70, DialogResult.OK);
            ClientSize = new Size(460, height + 112);
        }
    }
}
