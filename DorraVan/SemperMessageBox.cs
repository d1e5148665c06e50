using System;
using System.Drawing;
using System.Windows.Forms;

namespace DorraVan
{
    /// <summary>
    /// A message box with up to three buttons of any caption; a button whose caption is empty is not
    /// shown. Result holds the caption of the button pressed, or "" when the box was closed.
    /// </summary>
    public class SemperMessageBox : Form
    {
        public string Result { get; private set; } = string.Empty;

        public SemperMessageBox(string pMessage, string pTitle, string pButton1, string pButton2, string pButton3)
        {
            Text = pTitle;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = MinimizeBox = false;
            ClientSize = new Size(380, 130);
            Controls.Add(new Label { Text = pMessage, Location = new Point(12, 12), Size = new Size(356, 70) });
            int x = ClientSize.Width - 12;
            foreach (string caption in new[] { pButton3, pButton2, pButton1 })
            {
                if (string.IsNullOrEmpty(caption)) continue;
                var b = new Button { Text = caption, Size = new Size(90, 26) };
                x -= b.Width;
                b.Location = new Point(x, 92);
                x -= 8;
                b.Click += (s, e) => { Result = ((Button)s).Text; Close(); };
                Controls.Add(b);
            }
        }
    }
}
