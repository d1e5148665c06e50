// Placeholder (issue 12): the smallest declaration its callers in 028_ShRES/029_BrivaRa need to compile.
// The screen itself is not written yet.

using System;
using System.Windows.Forms;
using JalvaVel;

namespace ShSkins
{
    public class SuhGroupBookForm : FormTemplate
    {
        public SuhGroupBookForm() { Text = "SuhGroupBookForm (not written yet)"; }
        public SuhGroupBookForm(DateTime pArrival, DateTime pDeparture, int pGroupReservationID, int pProductID) { Text = "SuhGroupBookForm (not written yet)"; }
    }
}
