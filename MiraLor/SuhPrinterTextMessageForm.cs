using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using JalvaVel.LordaliaWCF.Structs;

namespace MiraLor
{
    /// <summary>
    /// A message to send with the order to each printer: the printer's items and a box for its message.
    /// PosProductsPerPrinterList comes back in the same order with each mComment set; Cancel is set when
    /// the order is not to be sent.
    /// </summary>
    public class SuhPrinterTextMessageForm : PosDialog
    {
        private readonly List<TextBox> mMessages = new List<TextBox>();

        public bool Cancel { get; private set; }
        public List<POSProductsPerPrinter> PosProductsPerPrinterList { get; private set; }

        public SuhPrinterTextMessageForm(List<POSProductsPerPrinter> pPrinters) : base("Process Message", 560, 100)
        {
            Cancel = true;
            PosProductsPerPrinterList = pPrinters.ToList();
            int top = 12;
            foreach (POSProductsPerPrinter p in PosProductsPerPrinterList)
            {
                string items = string.Join("\n", (p.mProducts ?? new List<ProductForPrint>()).Select(i => i.Comment));
                int height = textHeight(p.mPrinter + "\n" + items, 520);
                addLabel("labelPrinter" + p.mId, p.mPrinter + "\n" + items, 20, top, 520, height);
                mMessages.Add(addTextBox("textBoxMessage" + p.mId, p.mComment ?? "", 20, top + height, 520));
                top += height + 44;
            }
            AcceptButton = addButton("buttonOK", "Process", 254, top + 8, 140, 70, (s, e) => ok());
            CancelButton = addButton("buttonClose", "Cancel", 400, top + 8, 140, 70, DialogResult.Cancel);
            ClientSize = new System.Drawing.Size(560, top + 90);
        }

        private void ok()
        {
            for (int i = 0; i < PosProductsPerPrinterList.Count; i++)
            {
                POSProductsPerPrinter p = PosProductsPerPrinterList[i];
                p.mComment = mMessages[i].Text.Trim();
                PosProductsPerPrinterList[i] = p;
            }
            Cancel = false;
            DialogResult = DialogResult.OK;
        }
    }
}
