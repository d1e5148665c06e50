// Placeholder (issue 12): the smallest declaration its callers in 028_ShRES/029_BrivaRa need to compile.
// The screen itself is not written yet.

using System;
using System.Windows.Forms;
using JalvaVel;

namespace ShSkins
{
    public class SuhManageGroupForm : FormTemplate
    {
        public delegate void SuhCalndrRefreshFunc(); public static event SuhCalndrRefreshFunc callerRefreshFunc;
        public SuhManageGroupForm(int pGroupReservationID) { Text = "SuhManageGroupForm (not written yet)"; }
    }
}
