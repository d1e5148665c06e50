using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace MiraLor
{
    /// <summary>
    /// A choice of up to three actions, one big button each (an empty caption leaves its button out), and
    /// Cancel. ButtonTag is the number of the button pressed, or -1 when cancelled. checkedItem lists the
    /// choices not offered now (by number) and the look (SelectionTheme) of the buttons.
    /// </summary>
    public class SuhSelectionForm : PosDialog
    {
        public enum SelectionResults { Cancelled = -1, Selection1 = 1, Selection2 = 2, Selection3 = 3 }

        public enum SelectionTheme { HighlightCancelButton = 100 }

        internal PosButton button1;
        internal PosButton button2;
        internal PosButton button3;

        public int ButtonTag { get; private set; }

        public SuhSelectionForm(string pSelection1, string pSelection2, string pSelection3, bool isCombineCheque, List<int> checkedItem = null)
            : base("Select", 530, 270)
        {
            ButtonTag = (int)SelectionResults.Cancelled;
            if (checkedItem == null) checkedItem = new List<int>();
            button1 = choice("button1", pSelection1, 1, checkedItem);
            button2 = choice("button2", pSelection2, 2, checkedItem);
            button3 = choice("button3", pSelection3, 3, checkedItem);
            if (checkedItem.Contains((int)SelectionTheme.HighlightCancelButton))
            {
                button3.BackColor = Color.FromArgb(192, 0, 0);
                button3.ForeColor = Color.White;
            }
            if (isCombineCheque)
                CancelButton = addButton("buttonCancel", "Cancel", 370, 146, 140, 100, DialogResult.Cancel);
            else
                ClientSize = new Size(530, 146);
        }

        private PosButton choice(string pName, string pText, int pNumber, List<int> pExcluded)
        {
            PosButton b = addButton(pName, pText, 20 + (pNumber - 1) * 165, 20, 160, 110, (s, e) => { ButtonTag = pNumber; DialogResult = DialogResult.OK; });
            b.Visible = !string.IsNullOrEmpty(pText);
            b.Enabled = !pExcluded.Contains(pNumber);
            return b;
        }
    }
}
