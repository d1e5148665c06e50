// Placeholder (issue 12): the smallest declaration its callers in 028_ShRES/029_BrivaRa need to compile.
// The screen itself is not written yet.

using System;
using System.Windows.Forms;
using JalvaVel;

namespace SulUtils
{
    public class SulActivityLog : FormTemplate
    {
        public delegate void openRes(int reservationID); public static event openRes openResFunc;
        public delegate void openTrans(int reservationID); public static event openTrans openTransFunc;
        public SulActivityLog() { Text = "SulActivityLog (not written yet)"; }
    }
}
