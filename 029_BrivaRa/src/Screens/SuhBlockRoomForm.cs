// Placeholder (issue 12): the smallest declaration its callers in 028_ShRES/029_BrivaRa need to compile.
// The screen itself is not written yet.

using System;
using System.Windows.Forms;
using JalvaVel;

namespace ShSkins
{
    public class SuhBlockRoomForm : FormTemplate
    {
        public SuhBlockRoomForm() { Text = "SuhBlockRoomForm (not written yet)"; }
    }
}
