// Placeholder (issue 13): the smallest declaration its callers in 028_ShRES/029_BrivaRa need to compile.
// The screen itself is not written yet.

using System;
using System.Windows.Forms;
using JalvaVel;

namespace SulUtils
{
    public class SuhAccountingExport : FormTemplate
    {
        public SuhAccountingExport() { Text = "SuhAccountingExport (not written yet)"; }
    }
}
