// Placeholder (issue 13): the smallest declaration its callers in 028_ShRES/029_BrivaRa need to compile.
// The screen itself is not written yet.

using System;
using System.Windows.Forms;
using JalvaVel;
using JalvaVel.LordaliaWCF;

namespace SulUtils
{
    public class SuhTreeViewProductTypesForm : FormTemplate
    {
        public BrameviaProductType selectedItem() { return null; }
        public SuhTreeViewProductTypesForm(bool pAccommodationOnly) { Text = "SuhTreeViewProductTypesForm (not written yet)"; }
    }
}
