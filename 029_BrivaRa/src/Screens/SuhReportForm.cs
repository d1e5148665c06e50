// Placeholder (issue 13): the smallest declaration its callers in 028_ShRES/029_BrivaRa need to compile.
// The screen itself is not written yet.

using System;
using System.Windows.Forms;
using JalvaVel;

namespace SuReports
{
    public enum ReportFilter { ReportFilterStock, RsvReports, FroReports, AccReports, MyReports, AllReports }
    public class SuhReportForm : FormTemplate
    {
        public SuhReportForm(ReportFilter pFilter) { Text = "SuhReportForm (not written yet)"; }
    }
}
