// Placeholder (issue 13): the smallest declaration its callers in 028_ShRES/029_BrivaRa need to compile.
// The screen itself is not written yet.

using System;
using System.Windows.Forms;
using JalvaVel;

namespace SuAccounting
{
    public class SuhDebtorsLite : FormTemplate
    {
        public delegate void SuhCalndrRefreshFunc(); public static event SuhCalndrRefreshFunc callerRefreshFunc;
        public SuhDebtorsLite() { Text = "SuhDebtorsLite (not written yet)"; }
    }
}
