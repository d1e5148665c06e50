// Placeholder (issue 12): the smallest declaration its callers in 028_ShRES/029_BrivaRa need to compile.
// The screen itself is not written yet.

using System;
using System.Windows.Forms;
using JalvaVel;
using SuhCalndr;

namespace ShSkins
{
    public class SuhReserSkin1 : FormTemplate
    {
        public delegate void SuhCalndrRefreshFunc(); public static event SuhCalndrRefreshFunc callerRefreshFunc;
        public SuhReserSkin1(int pReservationID) { Text = "SuhReserSkin1 (not written yet)"; }
        public SuhReserSkin1(SuhWhere pWhere) { Text = "SuhReserSkin1 (not written yet)"; }
    }
}
