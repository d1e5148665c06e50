// Placeholder (issue 12): the smallest declaration its callers in 028_ShRES/029_BrivaRa need to compile.
// The screen itself is not written yet.

using System;
using System.Windows.Forms;
using JalvaVel;

namespace SulUtils
{
    public class SuhQuickCheckOut : FormTemplate
    {
        public delegate void doubleClickFunc(int reservationID); public static event doubleClickFunc callerClickFunc;
        public delegate void SuhCalndrRefreshFunc(); public static event SuhCalndrRefreshFunc callerRefreshFunc;
        public SuhQuickCheckOut() { Text = "SuhQuickCheckOut (not written yet)"; }
    }
}
