// Placeholder (issue 12): the smallest declaration its callers in 028_ShRES/029_BrivaRa need to compile.
// The screen itself is not written yet.

using System;
using System.Windows.Forms;
using JalvaVel;
using JalvaVel.LordaliaWCF;

namespace SulUtils
{
    public class SulCustomContextMenu : ContextMenuStrip
    {
        public delegate void openChargeFunc(BrameviaReservation pRes, int pAccountID, bool pAutoCharge); public static event openChargeFunc callerChargeFunc;
        public delegate void openGroupFunc(int groupResID); public static event openGroupFunc callerGroupFunc;
        public delegate void openGroupListFunc(int reservationID); public static event openGroupListFunc callerGroupListFunc;
        public delegate void openTranFunc(int reservationID); public static event openTranFunc callerTranFunc;
        public delegate void manageGroupFunc(int groupResID); public static event manageGroupFunc callerManageGroupFunc;
    }
}
