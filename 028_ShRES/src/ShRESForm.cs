/*
 * Hosts the main window of the RES desktop application: a ribbon, a booking calendar and a status
 * bar. Main allows one instance per executable path, checks the server version, builds the cache,
 * parses VenueID= and TreeLayout= arguments and runs the form. The constructor wires events from
 * the calendar, ribbon, search lists, note forms and skins to a few handlers. Those handlers open
 * reservation, group, transaction, quote and accounting forms, and refresh callbacks redraw the
 * calendar. Loading the form shows the login control; a successful login validates the venue's
 * default rate, activates the calendar and starts the hourly reminder cycle.
 */
using System;
using System.IO;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Reflection;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Enums;
using SulUtils;
using SharedUtils;
using ShSkins;
using BrivaRa;
using SuhCalndr;
using System.ServiceModel;
using SuReports;
using System.Security.Principal;

namespace ShRES
{
    /// <summary>
    /// Main form: the ribbon stays disabled until a login succeeds, and the calendar is activated
    /// only after that.
    /// </summary>
    public class ShRESForm : FormTemplate
    {
        /// <summary>
        /// Created in the constructor only when the database is active.
        /// </summary>
        private SharedUtils.SulValidate mSulValidate;
        /// <summary>
        /// Project loaded from the server; reloaded when the tables setup asks for a cache refresh.
        /// </summary>
        private JalvaVel.LordaliaWCF.BrameviaProject mProject;
        /// <summary>
        /// Login control, created lazily by showLogIn; after a successful login it is removed from
        /// Controls and set to null, so each log-off builds a fresh one.
        /// </summary>
        private SulUtils.SuhUserLogin mLogin;
        /// <summary>
        /// Last values received from a calendar or ribbon click; ShCalndr_Clicked overwrites them
        /// on every click.
        /// </summary>
        private SuhWhere mCalndrVals;
        private SulUtils.SuhStatusBar SuhStatusBar;
        private SuhCalndr.SuhCalndrControl SuhCalndrControl;
        private BrivaRa.CustomRibbonControl CustomRibbonControl;
        private System.Windows.Forms.Timer timerReminder;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Venue number from the command line, or -1 when it was absent or not a valid integer; it
        /// is passed to every new login control.
        /// </summary>
        private int mVenueNum = -1;
        /// <summary>
        /// Tree layout number from the command line, or -1 when absent or invalid; handed to the
        /// calendar when it is activated after login.
        /// </summary>
        private int mTreeLayoutNum = -1;

        /// <summary>
        /// Parses the two command-line strings, loads the project, subscribes to the events of the
        /// other forms and controls, then sets the title. A wait dialog is shown until the end. If
        /// the database is not active, it returns right after InitializeComponent, with no events
        /// wired.
        /// </summary>
        public ShRESForm(string venueStr, string treelayoutStr)
        {
            SulWaitDiag wait = new SulWaitDiag("Loading, please wait...", SdlCache.GetAppName(ShAppTypes.ShRES, false));
            InitializeComponent();
            if (!SdlDB.Active) return;
            mProject = SdlDB.DBServer.LoadProject();
            mSulValidate = new SulValidate();
            // A non-numeric or out-of-range value makes Convert.ToInt32 throw, and the catch turns
            // it into -1. For example "12" gives 12, while "abc" or "99999999999" gives -1.
            if (!string.IsNullOrEmpty(venueStr))
            {
                try
                {
                    mVenueNum = Convert.ToInt32(venueStr);
                }
                catch
                {
                    mVenueNum = -1;
                }
            }
            if (!string.IsNullOrEmpty(treelayoutStr))
            {
                try
                {
                    mTreeLayoutNum = Convert.ToInt32(treelayoutStr);
                }
                catch
                {
                    mTreeLayoutNum = -1;
                }
            }
            // Calendar and ribbon events are instance events on the child controls. The other
            // subscriptions are on type-level events, so any instance of those forms reaches this
            // handler.
            SuhCalndrControl.callerNewGroupFunc += new SuhCalndrControl.SuhNewGroupFunc(SuhCalndrControl_callerNewGroupFunc);
            SuhCalndrControl.callerClickFunc += new SuhCalndrControl.SuhCalndrClickFunc(ShCalndr_Clicked);
            SuhCalndrControl.callerOpenResFunc += new SuhCalndrControl.SuhCalndrOpenResFunc(putReserForm);
            SuhInvoiceSearch.openReserSkinFunction += new SulUtils.SuhInvoiceSearch.doubleClickFunc(SuhInvoiceSearch_openReserSkinFunction);
            // Double-clicks in the history, no-show, cancelled, online, account-track and
            // uninvoiced lists all go to putReserForm, which opens the reservation modelessly.
            SulReservationHistory.callerClickFunc += new SulReservationHistory.doubleClickFunc(putReserForm);
            SuhNoShow.callerClickFunc += new SuhNoShow.doubleClickFunc(putReserForm);
            SuhCancelledRes.callerClickFunc += new SuhCancelledRes.doubleClickFunc(putReserForm);
            SuhOnlineReservations.callerClickFunc += new SuhOnlineReservations.doubleClickFunc(putReserForm);
            // Quick check-in and check-out open the reservation modally instead, so their lists
            // stay blocked until it closes.
            SuhQuickCheckIn.callerClickFunc += new SuhQuickCheckIn.doubleClickFunc(putReserFormDialog);
            SuhQuickCheckOut.callerClickFunc += new SuhQuickCheckOut.doubleClickFunc(putReserFormDialog);
            SuhAccountTrack.callerClickFunc += new SuhAccountTrack.doubleClickFunc(putReserForm);
            SuhUninvoiced.callerClickFunc += new SuhUninvoiced.doubleClickFunc(putReserForm);
            SulCustomContextMenu.callerChargeFunc += new SulCustomContextMenu.openChargeFunc(SulCustomContextMenu_callerChargeFunc);
            SulCustomContextMenu.callerGroupFunc += new SulCustomContextMenu.openGroupFunc(SulCustomContextMenu_callerGroupFunc);
            SulCustomContextMenu.callerGroupListFunc += new SulCustomContextMenu.openGroupListFunc(SulCustomContextMenu_callerGroupListFunc);
            SulCustomContextMenu.callerTranFunc += new SulCustomContextMenu.openTranFunc(SulCustomContextMenu_callerTranFunc);
            SulCustomContextMenu.callerManageGroupFunc += new SulCustomContextMenu.manageGroupFunc(SulCustomContextMenu_callerManageGroupFunc);
            SulCopyRes.callerOpenResFunc += new SulCopyRes.openResFunc(putReserForm);
            CustomRibbonControl.callerPrintScreen += new CustomRibbonControl.SuhCalndrPrintScreen(CustomRibbonControl_callerPrintScreen);
            CustomRibbonControl.callerChangeView += new CustomRibbonControl.SuhCalndrChangeView(CustomRibbonControl_callerChangeView);
            CustomRibbonControl.callerResize += new CustomRibbonControl.SuhResize(CustomRibbonControl_callerResize);
            CustomRibbonControl.callerClickFunc += new CustomRibbonControl.SuhCalndrClickFunc(ShCalndr_Clicked);
            CustomRibbonControl.callerLogOffFunc += new CustomRibbonControl.SuhLogOffFunc(showLogIn);
            QuickBook.callerOpenResFunc += new QuickBook.openResFunc(QuickBook_callerOpenResFunc);
            SulActivityLog.openResFunc += new SulActivityLog.openRes(SulActivityLog_openResFunc);
            SulActivityLog.openTransFunc += new SulActivityLog.openTrans(SulActivityLog_openTransFunc);
            SulNoteForm.getReservationIDFromSearch += new SulNoteForm.GetReservationIDFromSearch(SulNoteForm_getReservationIDFromSearch);
            SulNoteForm.openResForm += new SulNoteForm.OpenResForm(SulNoteForm_openResForm);
            SulNoteForm.openDebtorDetailForm += new SulNoteForm.OpenDebtorDetailForm(SulNoteForm_openDebtorDetailForm);
            SuhUserLogin.callerLoginOK += new SuhUserLogin.SuhUserLoginOK(ShRESLoginOK);
            SuhUserLogin.callerLoginQuit += new SuhUserLogin.SuhUserLoginQuit(ShRESQuit);
            SulTablesSetup.refreshCache +=new SulTablesSetup.refreshCacheFunc(SulTablesSetup_refreshCache);
            SulNoteForm.openQuotesForm +=new SulNoteForm.OpenQuotesForm(SulNoteForm_openQuotesForm);
            SulNoteForm.openQuoteForm +=new SulNoteForm.OpenQuoteForm(SulNoteForm_openQuoteForm);
            QuickBook.openQuoteForm +=new QuickBook.OpenQuoteForm(SulNoteForm_openQuoteForm);
            SuhDayEndAnalysis.callerOpenSuhAllReservationsFunc +=new SuhDayEndAnalysis.OpenSuhAllReservationsFunc(SuhDayEndAnalysis_callerOpenSuhAllReservationsFunc);
            SuhDayEndAnalysis.callerOpenSuhAllResersFunc += new SuhDayEndAnalysis.OpenSuhAllResersFunc(SuhMonthEndAnalysis_callerOpenSuhAllReservationsFunc);
            SuhMonthEndAnalysis.callerOpenSuhAllReservationsFunc += new SuhMonthEndAnalysis.OpenSuhAllReservationsFunc(SuhMonthEndAnalysis_callerOpenSuhAllReservationsFunc);
            // Every callerRefreshFunc below goes to ResForm_Refresh, so saving in any of these
            // forms redraws the calendar bookings.
            ShSkins.SuhQuotes.callerRefreshFunc += new SuhQuotes.SuhCalndrRefreshFunc(ResForm_Refresh);
            SuhGroupList.callerRefreshFunc +=new SuhGroupList.SuhCalndrRefreshFunc(ResForm_Refresh);
            SuhGroupSkin2.callerRefreshFunc += new SuhGroupSkin2.SuhCalndrRefreshFunc(ResForm_Refresh);
            SuhReserSkin1.callerRefreshFunc += new SuhReserSkin1.SuhCalndrRefreshFunc(ResForm_Refresh);
            SuhTransSkin1.callerRefreshFunc += new SuhTransSkin1.SuhCalndrRefreshFunc(ResForm_Refresh);
            SuhManageGroupForm.callerRefreshFunc += new SuhManageGroupForm.SuhCalndrRefreshFunc(ResForm_Refresh);
            SuhQuickCheckIn.callerRefreshFunc += new SuhQuickCheckIn.SuhCalndrRefreshFunc(ResForm_Refresh);
            SuhNoShow.callerRefreshFunc += new SuhNoShow.SuhCalndrRefreshFunc(ResForm_Refresh);
            SuhQuickCheckOut.callerRefreshFunc += new SuhQuickCheckOut.SuhCalndrRefreshFunc(ResForm_Refresh);
            CustomRibbonControl.callerRefreshFunc += new CustomRibbonControl.SuhCalndrRefreshFunc(ResForm_Refresh);
            SuAccounting.SuhReservationDebtors.callerRefreshFunc += new SuAccounting.SuhReservationDebtors.SuhCalndrRefreshFunc(ResForm_Refresh);
            SuhSearchForm.callerRefreshFunc += new SuhSearchForm.SuhCalndrRefreshFunc(ResForm_Refresh);
            SuhManageGroupsForm.callerRefreshFunc += new SuhManageGroupsForm.SuhCalndrRefreshFunc(ResForm_Refresh);
            SuAccounting.SuhDebtorsLite.callerRefreshFunc += new SuAccounting.SuhDebtorsLite.SuhCalndrRefreshFunc(ResForm_Refresh);
            // Runs after the cache is available, because the title includes the active venue name.
            doTitle();
            wait.kill();
        }
        /// <summary>
        /// Runs only when the active user may create reservations. A zero or negative ID opens
        /// nothing. pGroup chooses the group management form over the single reservation skin, and
        /// both are shown modelessly with Show rather than through SdlDB.OpenResForm.
        /// </summary>
        void QuickBook_callerOpenResFunc(int reservationID, bool pGroup)
        {
            if (!SdlCache.ActiveUserMayExecute((int)ESecAction.NEW_RES, this)) return;
            if (!pGroup)
            {
                if (reservationID > 0)
                {
                    SuhReserSkin1 res = new SuhReserSkin1(reservationID);
                    res.Show();
                }
            }
            else
            {
                if (reservationID > 0)
                {
                    SuhManageGroupForm res = new SuhManageGroupForm(reservationID);
                    res.Show();
                }
            }
        }
        /// <summary>
        /// Opens a modal group booking with departure set to one day after arrival; for example an
        /// arrival of 5 March gives 6 March. Because the dialog is modal, the calendar refresh runs
        /// only after it closes.
        /// </summary>
        private void SuhCalndrControl_callerNewGroupFunc(DateTime pArrival, int pProductID)
        {
            SuhGroupBookForm frm = new SuhGroupBookForm(pArrival, pArrival.AddDays(1), -1, pProductID);
            frm.ShowDialog(this);
            ResForm_Refresh();
        }
        /// <summary>
        /// Modal list of all reservations for the date range chosen in the day-end analysis.
        /// </summary>
        void SuhDayEndAnalysis_callerOpenSuhAllReservationsFunc(DateTime pStartDate, DateTime pEndDate)
        {
            SuAccounting.SuhAllReservations frm = new SuAccounting.SuhAllReservations(pStartDate, pEndDate);
            frm.ShowDialog(this);
        }
        /// <summary>
        /// Also handles the day-end analysis's other event. It passes the zero value of the
        /// FormType enum, not a date range.
        /// </summary>
        void SuhMonthEndAnalysis_callerOpenSuhAllReservationsFunc()
        {
            SuAccounting.SuhAllReservations frm = new SuAccounting.SuhAllReservations(default(SuAccounting.SuhAllReservations.FormType));
            frm.ShowDialog(this);
        }
        void SulNoteForm_openQuoteForm(int pQuoteID)
        {
            SuhQuote frm = new SuhQuote(pQuoteID);
            frm.ShowDialog(this);
        }
        /// <summary>
        /// The quote list is opened modally without its first option set. The QuoteID it holds
        /// after closing is returned to the note form that asked.
        /// </summary>
        int SulNoteForm_openQuotesForm(bool pAddNote)
        {
            SuhQuotes frm = new SuhQuotes(false, pAddNote);
            frm.ShowDialog(this);
            return frm.QuoteID;
        }
        /// <summary>
        /// Shows the wait cursor while the transaction skin is built and handed to
        /// SdlDB.OpenResForm, then restores the default cursor.
        /// </summary>
        private void SulActivityLog_openTransFunc(int pReservationID)
        {
            Cursor.Current = Cursors.WaitCursor;
            SuhTransSkin1 frm = new SuhTransSkin1(pReservationID);
            SdlDB.OpenResForm(frm, pReservationID);
            Cursor.Current = Cursors.Default;
        }
        private void SulActivityLog_openResFunc(int pReservationID)
        {
            Cursor.Current = Cursors.WaitCursor;
            SuhReserSkin1 frm = new SuhReserSkin1(pReservationID);
            SdlDB.OpenResForm(frm,pReservationID);
            Cursor.Current = Cursors.Default;
        }
        void SulNoteForm_openDebtorDetailForm(int AccountID)
        {
            SuAccounting.SuhDebtorDetails frm = new SuAccounting.SuhDebtorDetails(AccountID);
            frm.ShowDialog(this);
        }
        void SulNoteForm_openResForm(int pResID)
        {
            SuhReserSkin1 frm = new SuhReserSkin1(pResID);
            SdlDB.OpenResForm(frm,pResID);
        }
        void SuhInvoiceSearch_openReserSkinFunction(int reservationID)
        {
            SuhReserSkin1 frm = new SuhReserSkin1(reservationID);
            SdlDB.OpenResForm(frm, reservationID);
        }
        /// <summary>
        /// Lets the user pick a reservation in a modal search form. Any ID of zero or less,
        /// including a cancelled search, is returned as -1.
        /// </summary>
        private int SulNoteForm_getReservationIDFromSearch()
        {
            SuhSearchForm frm = new SuhSearchForm(true);
            frm.ShowDialog(this);
            if (frm.ReservationID <= 0)
            {
                return -1;
            }
            return frm.ReservationID;
        }
        /// <summary>
        /// Ignores non-positive group IDs; otherwise it opens the group management form through
        /// SdlDB.OpenResForm.
        /// </summary>
        private void SulCustomContextMenu_callerManageGroupFunc(int groupResID)
        {
            if (groupResID > 0)
            {
                SuhManageGroupForm frm = new SuhManageGroupForm(groupResID);
                SdlDB.OpenResForm(frm, groupResID);
            }
        }
        /// <summary>
        /// Reloads the project first, then the server-side cache, then builds a new SdlCache with
        /// false, unlike the true that Main uses at startup.
        /// </summary>
        private void SulTablesSetup_refreshCache()
        {
            mProject = SdlDB.DBServer.LoadProject();
            SdlDB.DBServer.LoadCache();
            SdlCache cache = new SdlCache(false);
        }
        /// <summary>
        /// Places the calendar directly under the ribbon and stretches it down to the status bar,
        /// leaving a 2-pixel gap. For example a height of 120 with the status bar at 700 gives Top
        /// 120 and Height 700 - 122 = 578. The calendar is then reset for the new size.
        /// </summary>
        void CustomRibbonControl_callerResize(int height)
        {
            SuhCalndrControl.Top = height;
            SuhCalndrControl.Height = SuhStatusBar.Top - (height+2);
            SuhCalndrControl.ShCalndrResetDLL();
        }
        void CustomRibbonControl_callerChangeView(string tag)
        {
            SuhCalndrControl.SulCalndr_ChangeView(tag);
        }
        void CustomRibbonControl_callerPrintScreen()
        {
            SuhCalndrControl.SulCalndr_PrintScreen();
        }

        /// <summary>
        /// SdlDB.appEnding runs before the base disposal whatever the value of disposing.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            SdlDB.appEnding();
            base.Dispose(disposing);
        }
        /// <summary>
        /// Modal counterpart of putReserForm, used by quick check-in and check-out; non-positive
        /// IDs are ignored.
        /// </summary>
        private void putReserFormDialog(int reservationID)
        {
            if (reservationID > 0)
            {
                SuhReserSkin1 res = new SuhReserSkin1(reservationID);
                res.ShowDialog(this);
            }
        }
        /// <summary>
        /// Opens a reservation skin through SdlDB.OpenResForm; zero or negative IDs do nothing.
        /// </summary>
        private void putReserForm(int reservationID)
        {
            if (reservationID > 0)
            {
                SuhReserSkin1 frm = new SuhReserSkin1(reservationID);
				SdlDB.OpenResForm(frm,reservationID);
            }
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ShRESForm));
            this.timerReminder = new System.Windows.Forms.Timer(this.components);
            this.CustomRibbonControl = new BrivaRa.CustomRibbonControl();
            this.SuhCalndrControl = new SuhCalndr.SuhCalndrControl();
            this.SuhStatusBar = new SulUtils.SuhStatusBar();
            this.SuspendLayout();
            // 
            // timerReminder
            // 
            this.timerReminder.Interval = 3600000;
            this.timerReminder.Tick += new System.EventHandler(this.timerReminder_Tick);
            // 
            // CustomRibbonControl
            // 
            this.CustomRibbonControl.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.CustomRibbonControl, "CustomRibbonControl");
            this.CustomRibbonControl.Name = "CustomRibbonControl";
            // 
            // SuhCalndrControl
            // 
            resources.ApplyResources(this.SuhCalndrControl, "SuhCalndrControl");
            this.SuhCalndrControl.BackColor = System.Drawing.SystemColors.Window;
            this.SuhCalndrControl.MayRedraw = true;
            this.SuhCalndrControl.Name = "SuhCalndrControl";
            // 
            // SuhStatusBar
            // 
            resources.ApplyResources(this.SuhStatusBar, "SuhStatusBar");
            this.SuhStatusBar.IsSuperUser = false;
            this.SuhStatusBar.Name = "SuhStatusBar";
            this.SuhStatusBar.UserName = null;
            // 
            // ShRESForm
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.CustomRibbonControl);
            this.Controls.Add(this.SuhCalndrControl);
            this.Controls.Add(this.SuhStatusBar);
            this.Name = "ShRESForm";
            this.ShowInTaskbar = true;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ShRESForm_FormClosing);
            this.Load += new System.EventHandler(this.ShRESForm_Load);
            this.ResumeLayout(false);

        }
        #endregion


        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // Entry point. The order matters: the single-instance check, then the database
            // connection, the version upgrade, the cache, the web version check, and finally
            // argument parsing and the form.
            Mutex appMutex;
            string semperApp = "ShRES";
            bool mutexVal = false;
            string venueStr = "";
            string treeLayoutStr = "";

            try
            {
                // The mutex name is the executable path with '\', '/' and ':' replaced by '_',
                // because a backslash in a mutex name is read as a namespace separator.
                // "C:\Apps\ShRES.exe" becomes "C__Apps_ShRES.exe". Copies started from different
                // folders therefore do not block each other.
                semperApp = Application.ExecutablePath;
                semperApp = semperApp.Replace("\\", "_");
                semperApp = semperApp.Replace("/", "_");
                semperApp = semperApp.Replace(":", "_");
                appMutex = new Mutex(true, semperApp, out mutexVal);
                if (!mutexVal)
                {
                    MessageBox.Show("RES is already running at '" + Application.ExecutablePath + "'\nPlease close that instance before starting a new one", "ShRES", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // SdlDB must be constructed and marked active before any DBServer call, including
                // the version query just below.
                SdlDB keepDllInMem = new SdlDB(ShAppTypes.ShRES);
                SdlDB.Active = true;
                System.Version dbVersion = SdlDB.DBServer.GetServerVersion();
                System.Version appVersion = AssemblyName.GetAssemblyName(Application.ExecutablePath).Version;
                if (dbVersion.ToString() != "10.0.0.0" && dbVersion != appVersion)
                {
                    string fileName = "";
                    byte[] buff;
                    // If the server returns no bytes or an empty file name, startup continues with
                    // the current version.
                    SdlDB.DBServer.GetUpgradeInfo(ref fileName, out buff);
                    if (buff != null && fileName.Length > 0)
                    {
                        // FileMode.Create overwrites any existing installer file of the same name.
                        FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.Write);
                        BinaryWriter bw = new BinaryWriter(fs);
                        bw.Write(buff);
                        bw.Close();
                        fs.Close();
                        if (File.Exists(fileName))
                        {
                            MessageBox.Show(SdlResources.getValue("strSWUpgrade"), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            SdlDB.killLordaliaApps();
                            // The downloaded installer is started with the application's own
                            // folder as its /DIR= argument, and this process exits without
                            // creating the form.
                            Process.Start(fileName, "/DIR=" + Application.StartupPath);
                            Application.Exit();
                            return;
                        }
                    }
                }
                // The cache is built only after the version check, so an outdated client never
                // loads it.
                SdlCache cache = new SdlCache(true);
                if (!checkPMS2WEBVersion())
                {
                    MessageBox.Show(SdlResources.getValue("strUpgradeVersion"), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    Application.Exit();
                    return;
                }

                // Prefixes are matched case-insensitively, and a later argument overrides an
                // earlier one. For example "venueid=7" gives venueStr "7". Unrecognised arguments
                // are ignored.
                for (int i = 0; i < args.Length; i++)
                {
                    if (args[i].StartsWith("VenueID=", StringComparison.OrdinalIgnoreCase)) venueStr = args[i].Substring("VenueID=".Length);
                    else if (args[i].StartsWith("TreeLayout=", StringComparison.OrdinalIgnoreCase)) treeLayoutStr = args[i].Substring("TreeLayout=".Length);
                }
                Application.EnableVisualStyles();
                Application.Run(new ShRESForm(venueStr, treeLayoutStr));
            }
            catch (Exception ex)
            {
                // SdlDB.CheckServerError handles the exception first; only when it returns false
                // is the exception wrapped and shown.
                if (!SdlDB.CheckServerError(ex))
                    SulException.showException(new Exception("Unexpected error executing Semper RES", ex), null, "Error");
            }
        }
        /// <summary>
        /// Returns false only when the web service reports that this version must upgrade. Being
        /// offline, having CRS inactive on the active venue, or any exception during the check all
        /// count as up to date.
        /// </summary>
        public static bool checkPMS2WEBVersion()
        {
            if (!SdlDB.IsConnectedToInternet()) return true;
            if (!SdlDB.DBServer.GetActiveVenue().CRSActive) return true;
            try
            {
                AssemblyName ourName = AssemblyName.GetAssemblyName(Application.ExecutablePath);
                // The assembly Version is sent to MustUpgrade as binary-serialized bytes.
                // MemoryStream.ToArray still works after Close.
                System.IO.MemoryStream ms = new System.IO.MemoryStream();
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                bf.Serialize(ms, ourName.Version);
                ms.Close();
                if (SdlDB.PMS2WEB.MustUpgrade(SdlCache.ActiveVenueID, ms.ToArray())) return false;
            }
            catch
            {
                return true;
            }
            return true;
        }

        /// <summary>
        /// Maximizes the window and shows the login, so nothing in the ribbon can be used before a
        /// user logs in.
        /// </summary>
        private void ShRESForm_Load(object sender, System.EventArgs e)
        {
            WindowState = FormWindowState.Maximized;
            showLogIn();
        }

        /// <summary>
        /// After a login it checks and stores the venue's reservation rate, then enables the UI for
        /// the user, activates the calendar and shows birthday and anniversary reminders and due
        /// notes.
        /// </summary>
        private void ShRESLoginOK(int userID)
        {
            CustomRibbonControl.Enabled = true;
            bool rateOK = true;
            // First pass: find the venue's current default rate name. Only a non-month rate is
            // checked here; an inactive one gives an error, and a month rate is left as it is. The
            // loop stops at the first match.
            if (SdlCache.RateNames != null)
            {
                for (int i = 0; i < SdlCache.RateNames.Count; i++)
                {
                    if (SdlCache.RateNames[i].RateNameID == SdlCache.ActiveVenueDefaultRateNameID)
                    {
                        if (!SdlCache.RateNames[i].IsMonthRate)
                        {
                            if (SdlCache.RateNames[i].IsActive)
                            {
                                SdlVenueInfo cVenueInfo = SdlDB.DBServer.LoadVenueInfo(SdlCache.ActiveVenueID);
                                // The venue's default rate is set to -1 before this rate's month
                                // table for today's month and year is loaded.
                                SdlDB.DBServer.SetVenueDefaultRate(ref cVenueInfo, -1);
                                BrameviaMonthRates monthRates = SdlDB.DBServer.LoadAllMonthRates1(DateTime.Today.Month, DateTime.Today.Year, SdlCache.RateNames[i].RateNameID);
                                if (monthRates.mRateVals == null || monthRates.mRateVals.Count == 0)
                                {
                                    MessageBox.Show(SdlResources.getValue("strResDefRateTable") + "\n\n" + SdlResources.getValue("strCorrReSelect"), SdlResources.getValue("strDefaultRate"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                                }
                                else
                                {
                                    if (SdlCache.ProductTypes == null || SdlCache.ProductTypes.Count == 0)
                                    {
                                        MessageBox.Show(SdlResources.getValue("strResDefRateTable") + "\n\n" + SdlResources.getValue("strCorrReSelect"), SdlResources.getValue("strDefaultRate"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    }
                                    else
                                    {
                                        bool hasRate;
                                        // Every active product type that is accommodation or
                                        // conference needs at least one entry in the month rates.
                                        // For example, with active types 3 (accommodation) and 5
                                        // (conference) and rate entries only for 3, type 5 fails
                                        // and rateOK becomes false.
                                        for (int x = 0; x < SdlCache.ProductTypes.Count; x++)
                                        {
                                            if (SdlCache.ProductTypes[x].IsActive)
                                            {
                                                if (SdlCache.ProductTypes[x].IsAccommodation || SdlCache.ProductTypes[x].IsConference)
                                                {
                                                    hasRate = false;
                                                    for (int y = 0; y < monthRates.mRateVals.Count; y++)
                                                    {
                                                        if (monthRates.mRateVals[y].mProductTypeID == SdlCache.ProductTypes[x].ProductTypeID)
                                                        {
                                                            hasRate = true;
                                                            break;
                                                        }
                                                    }
                                                    if (!hasRate)
                                                    {
                                                        rateOK = false;
                                                        break;
                                                    }
                                                }
                                            }

                                        }
                                    }
                                    if (!rateOK)
                                    {
                                        MessageBox.Show(SdlResources.getValue("strResDefRateTable") + "\n\n" + SdlResources.getValue("strCorrReSelect"), SdlResources.getValue("strDefaultRate"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    }
                                    else
                                    {
                                        // Only a complete rate table becomes the venue's default
                                        // reservation rate.
                                        SdlDB.DBServer.SetVenueDefaultReservationRate(ref cVenueInfo, SdlCache.RateNames[i].RateNameID);
                                    }
                                }
                            }
                            else
                            {
                                MessageBox.Show(SdlResources.getValue("strFirstActRate"), SdlResources.getValue("strRate"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                        }
                        break;
                    }
                }
                // Second pass, when the venue has no default rate: the first month rate found is
                // used. If it is active, it becomes the default rate and goes through the same
                // product-type check; if it is inactive, an error is shown. The loop stops at that
                // first month rate either way.
                if (SdlCache.ActiveVenueDefaultRateNameID <= 0)
                {
                    for (int i = 0; i < SdlCache.RateNames.Count; i++)
                    {
                        if (SdlCache.RateNames[i].IsMonthRate)
                        {
                            if (SdlCache.RateNames[i].IsActive)
                            {
                                SdlVenueInfo cVenueInfo = SdlDB.DBServer.LoadVenueInfo(SdlCache.ActiveVenueID);
                                SdlDB.DBServer.SetVenueDefaultRate(ref cVenueInfo, SdlCache.RateNames[i].RateNameID);
                                BrameviaMonthRates monthRates = SdlDB.DBServer.LoadAllMonthRates1(DateTime.Today.Month, DateTime.Today.Year, SdlCache.RateNames[i].RateNameID);
                                if (monthRates.mRateVals == null || monthRates.mRateVals.Count == 0)
                                {
                                    MessageBox.Show(SdlResources.getValue("strResDefRateTable") + "\n\n" + SdlResources.getValue("strCorrReSelect"), SdlResources.getValue("strDefaultRate"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                                }
                                else
                                {
                                    if (SdlCache.ProductTypes == null || SdlCache.ProductTypes.Count == 0)
                                    {
                                        MessageBox.Show(SdlResources.getValue("strResDefRateTable") + "\n\n" + SdlResources.getValue("strCorrReSelect"), SdlResources.getValue("strDefaultRate"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    }
                                    else
                                    {
                                        bool hasRate;
                                        for (int x = 0; x < SdlCache.ProductTypes.Count; x++)
                                        {
                                            if (SdlCache.ProductTypes[x].IsActive)
                                            {
                                                if (SdlCache.ProductTypes[x].IsAccommodation || SdlCache.ProductTypes[x].IsConference)
                                                {
                                                    hasRate = false;
                                                    for (int y = 0; y < monthRates.mRateVals.Count; y++)
                                                    {
                                                        if (monthRates.mRateVals[y].mProductTypeID == SdlCache.ProductTypes[x].ProductTypeID)
                                                        {
                                                            hasRate = true;
                                                            break;
                                                        }
                                                    }
                                                    if (!hasRate)
                                                    {
                                                        rateOK = false;
                                                        break;
                                                    }
                                                }
                                            }

                                        }
                                    }
                                    if (!rateOK)
                                    {
                                        MessageBox.Show(SdlResources.getValue("strResDefRateTable") + "\n\n" + SdlResources.getValue("strCorrReSelect"), SdlResources.getValue("strDefaultRate"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    }
                                    else
                                    {
                                        SdlDB.DBServer.SetVenueDefaultReservationRate(ref cVenueInfo, SdlCache.RateNames[i].RateNameID);
                                    }
                                }
                            }
                            else
                            {
                                MessageBox.Show(SdlResources.getValue("strFirstActRate"), SdlResources.getValue("strRate"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                            break;
                        }
                    }
                }
            }
            // Informs the user when the venue still reports no default rate after both passes.
            if (SdlCache.ActiveVenueDefaultRateNameID <= 0)
            {
                MessageBox.Show(this,SdlResources.getValue("strNoDefaultRate"),"Semper", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            CustomRibbonControl.setUserView();
            // The login control is removed and dropped, so the next log-off creates a new one.
            Controls.Remove(mLogin);
            mLogin = null;
            SuhStatusBar.UserName = SdlCache.DisplayName(SdlCache.ActiveUser.UserID);
            SuhStatusBar.IsSuperUser = SdlCache.ActiveUser.IsSuperUser;
            SuhCalndrControl.SuhCalndrActivate(mTreeLayoutNum);
            // Compares only day and month with today, so a contact born on 5 March 1980 matches on
            // any 5 March. Contacts with null dates are excluded.
            if (SdlDB.DBServer.CountRows(SdlCache.ContactTableName, "WHERE Birthdate IS NOT NULL AND DAY(Birthdate)=" + DateTime.Today.Day + " AND MONTH(Birthdate)=" + DateTime.Today.Month) > 0 ||
                SdlDB.DBServer.CountRows(SdlCache.ContactTableName, "WHERE AnniversaryDate IS NOT NULL AND DAY(AnniversaryDate)=" + DateTime.Today.Day + " AND MONTH(AnniversaryDate)=" + DateTime.Today.Month) > 0)
            {
                SuhReminders frm = new SuhReminders();
                frm.ShowDialog(this);
            }

            // Shows due notes now and restarts the hourly reminder timer.
            doReminders();
        }

        private void doTitle()
        {
            AssemblyName ourName = AssemblyName.GetAssemblyName(Application.ExecutablePath);
            this.Text = "RES - " + SdlCache.ActiveVenueName + " - Version " + ourName.Version.Major + "." + ourName.Version.Minor + "." + ourName.Version.Build + "." + ourName.Version.Revision;
        }

        private void ShRESQuit()
        {
            Application.Exit();
        }

        /// <summary>
        /// Also used for log-off from the ribbon. It disables the ribbon and stops reminders until
        /// ShRESLoginOK runs again, and it reuses an existing login control if there is one.
        /// </summary>
        private void showLogIn()
        {
            CustomRibbonControl.Enabled = false;
            timerReminder.Stop();
            if (mLogin == null) mLogin = new SuhUserLogin(mVenueNum);
            Controls.Add(mLogin);
            mLogin.SuhUserLoginShow(this);
        }
        /// <summary>
        /// mRetval from the calendar selects the action: 1 opens the reservation keyed by mFolio, 3
        /// opens product statuses for mRmID, 4 raises a quote for mDateArr. Values 0, 2, 5 and any
        /// others do nothing. The cursor is restored to the one saved before the switch.
        /// </summary>
        private void ShCalndr_Clicked(SuhWhere vals)
        {
            mCalndrVals = vals;
            Cursor oldCursor = Cursor.Current;
            switch (mCalndrVals.mRetval)
            {
                case 0: // Do nothing
                    break;
                case 1:
                    Cursor.Current = Cursors.WaitCursor;
                    SuhReserSkin1 resForm = new SuhReserSkin1(mCalndrVals);
					SdlDB.OpenResForm(resForm, mCalndrVals.mFolio);
                    Cursor.Current = oldCursor;
                    break;
                case 2:
                    break;
                case 3:
                    Cursor.Current = Cursors.WaitCursor;
                    SuhProductStatuses statusesForm = new SuhProductStatuses(mCalndrVals.mRmID);
                    statusesForm.ShowDialog(this);
                    Cursor.Current = oldCursor;
                    break;
                case 4: // Raise Quote
                    Cursor.Current = Cursors.WaitCursor;
                    SuhQuotes quotesForm = new SuhQuotes(true, mCalndrVals.mDateArr);
                    quotesForm.ShowDialog(this);
                    Cursor.Current = oldCursor;
                    break;
                case 5:
                    break;
            }
        }

        /// <summary>
        /// Reloads the calendar bookings, then brings every other open form back to the front.
        /// </summary>
        private void ResForm_Refresh()
        {
            SuhCalndrControl.SulCalndr_UploadBooksDisplay();
            FormCollection frms = Application.OpenForms;
            foreach (Form frm in frms)
            {
                if (frm == this) continue;
                frm.Activate();
                frm.Select();
                frm.Focus();
                // Setting TopMost to true and then false raises the form above other windows
                // without leaving it pinned there.
                frm.TopMost = true;
                frm.TopMost = false;
            }
        }
        /// <summary>
        /// Works only when sender is a Form, since the cast throws otherwise. It clears TopMost and
        /// raises the form.
        /// </summary>
        private void pForm_Activated(object sender, System.EventArgs e)
        {
            ((Form)sender).TopMost = false;
            ((Form)sender).BringToFront();
        }

        /// <summary>
        /// Modal charge dialog for the reservation and account chosen from the context menu;
        /// autoCharge is passed through unchanged.
        /// </summary>
        void SulCustomContextMenu_callerChargeFunc(BrameviaReservation res, int accountID, bool autoCharge)
        {
            SuhCharge frm = new ShSkins.SuhCharge(res, accountID, autoCharge);
            frm.ShowDialog(this);
        }

        void SulCustomContextMenu_callerGroupFunc(int groupResID)
        {
            ShSkins.SuhGroupSkin2 frm = new ShSkins.SuhGroupSkin2(groupResID);
            SdlDB.OpenResForm(frm, groupResID);
        }

        /// <summary>
        /// Shown modally without an owner, unlike most dialogs here, which pass this.
        /// </summary>
        void SulCustomContextMenu_callerGroupListFunc(int reservationID)
        {
            SuhGroupList frm = new ShSkins.SuhGroupList(reservationID);
            frm.ShowDialog();
        }

        void SulCustomContextMenu_callerTranFunc(int reservationID)
        {
            SuhTransSkin1 frm = new ShSkins.SuhTransSkin1(reservationID);
			SdlDB.OpenResForm(frm, reservationID);
        }

        /// <summary>
        /// Fires at the timer's 3,600,000 ms interval, which is one hour.
        /// </summary>
        private void timerReminder_Tick(object sender, System.EventArgs e)
        {
            doReminders();
        }

        /// <summary>
        /// The timer is stopped while the modal notes dialog is open, so ticks cannot stack up. A
        /// non-null list from the server opens the dialog. Restarting afterwards sets the next tick
        /// one full hour after the dialog closes.
        /// </summary>
        private void doReminders()
        {
            timerReminder.Stop();
            List<SdlNote> notes = SdlDB.DBServer.LoadAllNotes(SdlCache.ActiveUser.UserID, false, true, NoteEntity.Folio,-1);
            if (notes != null)
            {
                SulNotesForm frm = new SulNotesForm();
                frm.ShowDialog(this);
            }
            timerReminder.Enabled = true;
            timerReminder.Start();
        }

        /// <summary>
        /// Logs the active user out of this application when the window closes. Only
        /// EndpointNotFoundException is caught, and it is shown unless SdlDB.IgnoreException is
        /// set; other exceptions are not handled here.
        /// </summary>
        private void ShRESForm_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            try
            {
                SdlDB.DBServer.LogOut(SdlCache.ActiveUserID, SdlDB.CurrentApp);
            }
            catch (EndpointNotFoundException ex)
            {
                if (!SdlDB.IgnoreException) SulException.showException(ex, this, "Cannot Connect to Server");
            }
        }
    }
}
