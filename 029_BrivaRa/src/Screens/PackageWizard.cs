// Placeholder (issue 12): the smallest declaration its callers in 028_ShRES/029_BrivaRa need to compile.
// The screen itself is not written yet.

using System;
using System.Windows.Forms;
using JalvaVel;

namespace ShWizards
{
    public class PackageWizard : FormTemplate
    {
        public PackageWizard() { Text = "PackageWizard (not written yet)"; }
    }
}
