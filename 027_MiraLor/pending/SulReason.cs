// Placeholder for SharedUtils.SulReason (004_SharedUtils, issue 10, which lacks SulOkCancel there): the reason
// prompt 027 calls, until issue 10 brings it into the library; then delete this file.
using System.Drawing;
using System.Windows.Forms;
using JalvaVel;

namespace SharedUtils
{
    public class SulReason : FormTemplate
    {
        private readonly TextBox mReason = new TextBox { Location = new Point(12, 40), Width = 360 };

        public string ReasonString { get { return mReason.Text.Trim(); } }
        public bool Cancel { get; private set; }

        public SulReason(string pDescriptionString)
        {
            Cancel = true;
            Text = "Reason";
            ClientSize = new Size(384, 130);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            Button ok = new Button { Text = "OK", Location = new Point(212, 80), Size = new Size(78, 36) };
            Button close = new Button { Text = "Cancel", Location = new Point(294, 80), Size = new Size(78, 36), DialogResult = DialogResult.Cancel };
            ok.Click += (s, e) => { if (ReasonString.Length > 0) { Cancel = false; DialogResult = DialogResult.OK; } };
            Controls.AddRange(new Control[] { new Label { Text = pDescriptionString, Location = new Point(12, 12), Width = 360 }, mReason, ok, close });
            AcceptButton = ok;
            CancelButton = close;
        }
    }
}
