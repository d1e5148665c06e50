// Placeholder (issue 12): the smallest declaration its callers in 028_ShRES/029_BrivaRa need to compile.
// The screen itself is not written yet.

using System;
using System.Windows.Forms;
using JalvaVel;

namespace SulUtils
{
    public class SulCopyRes : FormTemplate
    {
        public delegate void openResFunc(int reservationID); public static event openResFunc callerOpenResFunc;
    }
}
