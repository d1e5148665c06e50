// Placeholder (issue 13): the smallest declaration its callers in 028_ShRES/029_BrivaRa need to compile.
// The screen itself is not written yet.

using System;
using System.Windows.Forms;
using JalvaVel;

namespace SuReports
{
    public class SuhDayEndAnalysis : FormTemplate
    {
        public delegate void OpenSuhAllReservationsFunc(DateTime pStartDate, DateTime pEndDate); public static event OpenSuhAllReservationsFunc callerOpenSuhAllReservationsFunc;
        public delegate void OpenSuhAllResersFunc(); public static event OpenSuhAllResersFunc callerOpenSuhAllResersFunc;
        public SuhDayEndAnalysis() { Text = "SuhDayEndAnalysis (not written yet)"; }
    }
}
