// Placeholder (issue 13): the smallest declaration its callers in 028_ShRES/029_BrivaRa need to compile.
// The screen itself is not written yet.

using System;
using System.Windows.Forms;
using JalvaVel;

namespace SulUtils
{
    public enum SelectedTab { eHGeneral, eHReservations, eHFrontDesk, eHAccounting, eHSetup, eHView, eHStockControl }
    public class SulHelpFiles : FormTemplate
    {
        public SulHelpFiles(SelectedTab pTab) { Text = "SulHelpFiles (not written yet)"; }
    }
}
