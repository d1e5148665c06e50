/*
 * Collects a head count for a per-person product. It shows four number boxes, adults first and
 * then three child groups. After the dialog closes with OK, the caller reads the counts through
 * Adults and Child1 to Child3.
 */
using System.Windows.Forms;

namespace MiraLor
{
    /// <summary>
    /// Asks how many adults and children of each age group a per-person product is for.
    /// </summary>
    public class SuhAskPaxQty : PosDialog
    {
        /// <summary>
        /// Index 0 holds adults and 1 to 3 the child groups. The properties below read these same
        /// positions.
        /// </summary>
        private readonly NumericUpDown[] mQty = new NumericUpDown[4];

        public SuhAskPaxQty() : base("Number of People", 330, 270)
        {
            string[] names = { "Adults", "Child 1", "Child 2", "Child 3" };
            for (int i = 0; i < 4; i++)
            {
                addLabel("label" + i, names[i] + " :", 20, 24 + i * 44, 120, 28);
                // Adults start at 1 and children at 0, and each box stops at 999. The label sits 4
                // pixels lower than its box so the text lines up.
                mQty[i] = new NumericUpDown { Name = "numeric" + i, Location = new System.Drawing.Point(150, 20 + i * 44), Width = 160, Maximum = 999,
                                              Font = new System.Drawing.Font("Arial", 14F), Value = i == 0 ? 1 : 0 };
                ReadTyping(mQty[i]);
                Controls.Add(mQty[i]);
            }
            AcceptButton = addButton("buttonOK", "OK", 170, 196, 140, 60, DialogResult.OK);
        }

        public decimal Adults { get { return mQty[0].Value; } }
        public decimal Child1 { get { return mQty[1].Value; } }
        public decimal Child2 { get { return mQty[2].Value; } }
        public decimal Child3 { get { return mQty[3].Value; } }
    }
}
