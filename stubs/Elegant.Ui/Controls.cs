// Stand-in for the Elegant.Ui label and panel (the library is not served; own code written from its
// callers): the Windows Forms label and panel, the label with its TextAlignment.
using System.Drawing;
using WF = System.Windows.Forms;

namespace Elegant.Ui
{
    public class Label : WF.Label
    {
        public ContentAlignment TextAlignment
        {
            get { return TextAlign; }
            set { TextAlign = value; }
        }
    }

    public class Panel : WF.Panel
    {
    }
}
