// Placeholder (issue 13): the smallest declaration its callers in 028_ShRES/029_BrivaRa need to compile.
// The screen itself is not written yet.

using System;
using System.Windows.Forms;
using JalvaVel;

namespace SulUtils
{
    public class SuhBudgets : FormTemplate
    {
        public SuhBudgets() { Text = "SuhBudgets (not written yet)"; }
    }
}
