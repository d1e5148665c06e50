// Placeholder (issue 12): the smallest declaration its callers in 028_ShRES/029_BrivaRa need to compile.
// The screen itself is not written yet.

using System;
using System.Windows.Forms;
using JalvaVel;
using JalvaVel.LordaliaWCF;

namespace ShSkins
{
    public class SuhCharge : FormTemplate
    {
        public SuhCharge(BrameviaReservation pRes, int pAccountID, bool pAutoCharge) { Text = "SuhCharge (not written yet)"; }
    }
}
