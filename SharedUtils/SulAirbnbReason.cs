/*
 * Shows a fixed-size dialog listing the channel's cancellation reasons with an optional note box,
 * and on OK turns the chosen reason into a CancelChannelRes. mReasons keeps the same order as the
 * list box items, so the selected index picks the reason. Cancel starts true and only OK clears
 * it, so closing the dialog any other way leaves CancelRes null.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using JalvaVel;
using JalvaVel.LordaliaWCF;

namespace SharedUtils
{
    /// <summary>
    /// Asks why an Airbnb booking is cancelled: one of the channel's reasons, with an optional
    /// note. After OK, Cancel is false and CancelRes holds what the channel is told.
    /// </summary>
    public class SulAirbnbReason : FormTemplate
    {
        private readonly ListBox ReasonListBox = new ListBox();
        private readonly TextBox NoteTextBox = new TextBox();
        private readonly SulOkCancel SulOkCancel = new SulOkCancel();
        private readonly List<AirbnbCancelReason> mReasons;

        public bool Cancel { get; private set; }
        public CancelChannelRes CancelRes { get; private set; }

        public SulAirbnbReason(string pDescriptionString, List<AirbnbCancelReason> pReasons)
        {
            Cancel = true;
            // A null reason list becomes an empty one, so the list box stays empty and OK can
            // never be enabled.
            mReasons = pReasons ?? new List<AirbnbCancelReason>();
            Text = "Airbnb Cancellation";
            ClientSize = new Size(380, 300);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            ControlBox = MaximizeBox = MinimizeBox = false;
            Label caption = new Label { Text = string.IsNullOrEmpty(pDescriptionString) ? "Please select the reason for the cancellation" : pDescriptionString, Location = new Point(12, 10), Size = new Size(356, 18) };
            ReasonListBox.SetBounds(12, 32, 356, 160);
            // Items are added in mReasons order. A null description still takes its place as a
            // blank line, so list indexes stay aligned with mReasons.
            foreach (AirbnbCancelReason r in mReasons) ReasonListBox.Items.Add(r.Description ?? "");
            Label note = new Label { Text = "Note :", Location = new Point(12, 202), Size = new Size(356, 18) };
            NoteTextBox.SetBounds(12, 222, 356, 22);
            NoteTextBox.MaxLength = 200;
            SulOkCancel.Location = new Point(198, 258);
            SulOkCancel.OKButton.Enabled = false;
            // OK is enabled only while a reason is selected. Clearing the selection turns it off
            // again.
            ReasonListBox.SelectedIndexChanged += (s, e) => SulOkCancel.OKButton.Enabled = ReasonListBox.SelectedIndex >= 0;
            SulOkCancel.mOKFunc += OKButton_Click;
            SulOkCancel.mCancelFunc += Close;
            AcceptButton = SulOkCancel.OKButton;
            CancelButton = SulOkCancel.CancelButton;
            Controls.AddRange(new Control[] { caption, ReasonListBox, note, NoteTextBox, SulOkCancel });
        }

        private void OKButton_Click()
        {
            // Guards against OK being reached with nothing selected, which would otherwise index
            // mReasons with -1.
            if (ReasonListBox.SelectedIndex < 0) return;
            AirbnbCancelReason r = mReasons[ReasonListBox.SelectedIndex];
            string note = NoteTextBox.Text.Trim();
            CancelRes = new CancelChannelRes
            {
                ReasonID = r.ReasonID,
                VenueID = r.VenueID,
                WebResNumber = r.WebResNumber,
                CancelReason = (r.Description ?? "") + (note.Length > 0 ? " - " + note : "")
            };
            // Cancel is cleared only after CancelRes is filled, so a caller that sees Cancel false
            // can always read CancelRes.
            Cancel = false;
            Close();
        }
    }
}
