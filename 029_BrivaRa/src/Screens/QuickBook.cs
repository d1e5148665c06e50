// Placeholder (issue 12): the smallest declaration its callers in 028_ShRES/029_BrivaRa need to compile.
// The screen itself is not written yet.

using System;
using System.Windows.Forms;
using JalvaVel;

namespace ShSkins
{
    public class QuickBook : FormTemplate
    {
        public delegate void openResFunc(int reservationID, bool pGroup); public static event openResFunc callerOpenResFunc;
        public delegate void OpenQuoteForm(int pQuoteID); public static event OpenQuoteForm openQuoteForm;
    }
}
