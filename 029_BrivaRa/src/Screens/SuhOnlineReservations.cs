// Placeholder (issue 12): the smallest declaration its callers in 028_ShRES/029_BrivaRa need to compile.
// The screen itself is not written yet.

using System;
using System.Windows.Forms;
using JalvaVel;

namespace SulUtils
{
    public class SuhOnlineReservations : FormTemplate
    {
        public delegate void doubleClickFunc(int reservationID); public static event doubleClickFunc callerClickFunc;
        public SuhOnlineReservations() { Text = "SuhOnlineReservations (not written yet)"; }
    }
}
