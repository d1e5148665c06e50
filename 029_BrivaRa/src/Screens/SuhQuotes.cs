// Placeholder (issue 12): the smallest declaration its callers in 028_ShRES/029_BrivaRa need to compile.
// The screen itself is not written yet.

using System;
using System.Windows.Forms;
using JalvaVel;

namespace ShSkins
{
    public class SuhQuotes : FormTemplate
    {
        public delegate void SuhCalndrRefreshFunc(); public static event SuhCalndrRefreshFunc callerRefreshFunc;
        public int QuoteID = -1;
        public SuhQuotes(bool pWaitList) { Text = "SuhQuotes (not written yet)"; }
        public SuhQuotes(bool pWaitList, bool pAddNote) { Text = "SuhQuotes (not written yet)"; }
        public SuhQuotes(bool pWaitList, DateTime pDate) { Text = "SuhQuotes (not written yet)"; }
    }
}
