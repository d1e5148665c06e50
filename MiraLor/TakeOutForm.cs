/*
 * Shows a take-out tab's contact details in a multiline box and saves the edited text back to the
 * tab through DBServer.SavePosTab, closing with OK only when that save succeeds.
 */
using System.Windows.Forms;
using JalvaVel.LordaliaWCF;
using static JalvaVel.SdlDB;

namespace MiraLor
{
    /// <summary>
    /// The contact details of a take-out table, shown and changed.
    /// </summary>
    public class TakeOutForm : PosDialog
    {
        private readonly BrameviaPosTab mTab;
        private readonly TextBox mDetails;

        public TakeOutForm(BrameviaPosTab pTab) : base("Take Out : " + pTab.Name, 520, 250)
        {
            mTab = pTab;
            addLabel("labelDetails", "Contact details :", 16, 16, 488, 26);
            // The details are kept with "\n" line breaks and turned into "\r\n" so the TextBox
            // shows them as separate lines; null shows as empty.
            mDetails = addTextBox("textBoxDetails", (pTab.TakeOutContactDetails ?? "").Replace("\n", "\r\n"), 16, 46, 488);
            mDetails.Multiline = true;
            mDetails.Height = 100;
            AcceptButton = addButton("buttonOK", "Save", 218, 160, 140, 74, (s, e) => save());
            CancelButton = addButton("buttonClose", "Close", 364, 160, 140, 74, DialogResult.Cancel);
        }

        private void save()
        {
            // A local is needed because a readonly field cannot be passed by ref outside the
            // constructor.
            BrameviaPosTab tab = mTab;
            // Converted back to "\n" so the stored form stays as it was read.
            tab.TakeOutContactDetails = mDetails.Text.Trim().Replace("\r\n", "\n");
            // On a failed save the dialog stays open with the text as typed.
            if (DBServer.SavePosTab(ref tab)) DialogResult = DialogResult.OK;
        }
    }
}
