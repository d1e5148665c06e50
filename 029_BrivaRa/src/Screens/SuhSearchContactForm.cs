// Placeholder (issue 12): the smallest declaration its callers in 028_ShRES/029_BrivaRa need to compile.
// The screen itself is not written yet.

using System;
using System.Windows.Forms;
using JalvaVel;

namespace SulUtils
{
    public class SuhSearchContactForm : FormTemplate
    {
        public bool MakeRes = false;
        public int CustID = -1;
        public SuhSearchContactForm(string pFirstName, string pLastName) { Text = "SuhSearchContactForm (not written yet)"; }
    }
}
