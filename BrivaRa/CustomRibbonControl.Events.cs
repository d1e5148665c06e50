using SuhCalndr;

namespace BrivaRa
{
    /// <summary>
    /// What the ribbon hands to its host: the chart's view, refresh, print and booking requests, its new
    /// height, log off, and the activities app's search and conference screens.
    /// </summary>
    public partial class CustomRibbonControl
    {
        public delegate void SuhCalndrPrintScreen();
        public delegate void SuhCalndrChangeView(string tag);
        public delegate void SuhResize(int height);
        public delegate void SuhCalndrClickFunc(SuhWhere vals);
        public delegate void SuhLogOffFunc();
        public delegate void SuhCalndrRefreshFunc();
        public delegate void SuhCMSChangeView();
        public delegate void SuhSearchDiag();
        public delegate void SuhConferenceForm();

        public event SuhCalndrPrintScreen callerPrintScreen;
        public event SuhCalndrChangeView callerChangeView;
        public event SuhResize callerResize;
        public event SuhCalndrClickFunc callerClickFunc;
        public event SuhLogOffFunc callerLogOffFunc;
        public event SuhCalndrRefreshFunc callerRefreshFunc;
        public event SuhCMSChangeView callerCMSChangeView;
        public event SuhSearchDiag SearchDiag;
        public event SuhConferenceForm ConferenceForm;
    }
}
