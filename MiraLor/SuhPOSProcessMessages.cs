/*
 * Lets staff edit the process message of lines already sent. The constructor lays out one label
 * and one text box per transaction, and save writes each box's trimmed text onto a freshly loaded
 * copy of its transaction. Boxes and transactions are paired by position, so mMessages must stay
 * in the same order as mTrans.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using static JalvaVel.SdlDB;

namespace MiraLor
{
    /// <summary>
    /// The process message of each line already sent (shown with its quantity and text), edited and saved
    /// on the lines with OK.
    /// </summary>
    public class SuhPOSProcessMessages : PosDialog
    {
        private readonly List<BrameviaTransaction> mTrans;
        private readonly List<TextBox> mMessages = new List<TextBox>();

        public SuhPOSProcessMessages(List<BrameviaTransaction> pTrans) : base("Process Messages", 560, 100)
        {
            mTrans = pTrans;
            // Each line takes 68 pixels, so with three lines top ends at 216 and the window is
            // sized 306 high.
            int top = 12;
            foreach (BrameviaTransaction t in mTrans)
            {
                addLabel("labelLine" + t.TransactionID, t.Quantity + " X " + t.Comments, 20, top, 520, 26);
                mMessages.Add(addTextBox("textBoxMessage" + t.TransactionID, t.ProcessMessage ?? "", 20, top + 28, 520));
                top += 68;
            }
            AcceptButton = addButton("buttonOK", "OK", 254, top + 8, 140, 70, (s, e) => save());
            CancelButton = addButton("buttonClose", "Cancel", 400, top + 8, 140, 70, DialogResult.Cancel);
            ClientSize = new System.Drawing.Size(560, top + 90);
        }

        private void save()
        {
            for (int i = 0; i < mTrans.Count; i++)
            {
                // The line is reloaded from the server rather than edited from the object passed
                // in. A line that no longer loads is skipped, and the rest are still saved.
                BrameviaTransaction tran = DBServer.LoadTransaction();
                if (!DBServer.LoadTransaction1(ref tran, mTrans[i].TransactionID)) continue;
                tran.ProcessMessage = mMessages[i].Text.Trim();
                DBServer.EditTransaction3(ref tran, "Process message", SdlCache.ActiveUserID, false);
            }
            DialogResult = DialogResult.OK;
        }
    }
}
