/*
 * Decides which ribbon buttons are shown and enabled for the current tab, wires each ribbon
 * command to its handler, and opens the stock, contacts, dashboard, survey, budget and help
 * windows. doEnable reads CustomRibbon.CurrentTabPage and runs that tab's
 * SdlCache.ActiveUserMayExecute check. It applies the one boolean result to every button on the
 * page, and the Monkey application type also rearranges buttons and limits which are visible. The
 * *_Executed handlers below run only through the ApplicationCommands events that linkCommands
 * subscribes. Most handlers share one shape: an ActiveUserMayExecute check that returns early on
 * false, then a modal dialog.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using Elegant.Ui;
using JalvaVel;
using System.IO;
using System.Media;
using SuReports;
using SulUtils;
using SuAccounting;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Enums;
using SharedUtils;
using ShSkins;
namespace BrivaRa
{
    public partial class CustomRibbonControl : UserControl
    {
        #region Methods
        /// <summary>
        /// Recomputes visibility and Enabled for the buttons of the current ribbon tab, plus a few
        /// tab-wide flags. It does nothing until mLoaded is set, and nothing when no tab is
        /// current. The Monkey branch only ever leaves the accounting, setup or stock tab current.
        /// The other branch checks one code per tab and then adjusts the pilot, internet sync,
        /// database activities, conference and stock controls.
        /// </summary>
        private void doEnable()
        {
            // Single outcome for the whole page: it starts true, and any failed check for the
            // current tab turns it false, which then disables every button reached by the loops
            // below.
            Boolean bResult = true;
            // Only enable colours or modules once the see the user object has been created
            if (!mLoaded)
                return;
            // With no current tab the method changes nothing, including the pilot, accommodation
            // and app-licence settings further down.
            if (CustomRibbon.CurrentTabPage != null)
            {
                #region Monkey section
                // for Monkey the only active tab is the account tabs
                if (SdlDB.CurrentApp == ShAppTypes.appMonkey)
                {
                    // These record which check failed, setup or stock, so the prompt further down
                    // repeats only that one check, passing this control.
                    Boolean bResConfig = true;
                    Boolean bStockConfig = true;
                    // only the accounting tab of the accounting tab pages
                    if (CustomRibbon.CurrentTabPage == AccountingRibbonTabPage)
                    {
                        // The doubled ampersand is how the caption shows a single "&" in the tab
                        // text.
                        AccountingRibbonTabPage.Text = "General && Accounting";
                        // move all accrud processes to accounting tab page
                        AllReportsButton.Parent = LordaliaPOSButton.Parent =MyReportsButton.Parent = NotesButton.Parent =  CashUpButton.Parent = DebtorsButton.Parent = buttonTipsManagement.Parent;
                        // move esd process to general tab page
                        InvSetupButton.Parent = BackupRestoreButton.Parent = GeneralButton.Parent;
                        // The indices are applied one call at a time within the shared parent. A
                        // later call can shift a control placed earlier, so the order of these
                        // calls decides the final order: LordaliaPOS first, then AllReports,
                        // MyReports, Notes and CashUp, with TipsManagement at 7.
                        NotesButton.Parent.Controls.SetChildIndex(LordaliaPOSButton, 0);
                        NotesButton.Parent.Controls.SetChildIndex(AllReportsButton, 1);
                        NotesButton.Parent.Controls.SetChildIndex(MyReportsButton, 2);
                        NotesButton.Parent.Controls.SetChildIndex(NotesButton, 3);
                        NotesButton.Parent.Controls.SetChildIndex(CashUpButton, 4);
                        NotesButton.Parent.Controls.SetChildIndex(buttonTipsManagement, 7);
                        // ensure that the setup buttons are at the left
                        GeneralButton.Parent.Controls.SetChildIndex(TablesButton, 1);
                        // These indices run within GeneralButton's parent, which now also holds
                        // InvSetupButton and BackupRestoreButton after the move above.
                        // TablesButton, InvSetupButton and BackupRestoreButton go to positions 1,
                        // 2 and 3 in that order.
                        GeneralButton.Parent.Controls.SetChildIndex(InvSetupButton, 2);
                        GeneralButton.Parent.Controls.SetChildIndex(BackupRestoreButton, 3);//BackupRestore
                    }
                    else
                        if (CustomRibbon.CurrentTabPage == SetupRibbonTabPage)
                        {
                            // This check omits the control argument. The call that passes this
                            // control happens only later, and only when mIgnoreEvents is false.
                            if (!SdlCache.ActiveUserMayExecute(710))
                                bResult = bResConfig = false;
                        }
                        else
                            if (CustomRibbon.CurrentTabPage == StockControlTabPage)
                            {
                                if (!SdlCache.ActiveUserMayExecute(900))
                                    bResult = bStockConfig = false;
                            }
                            else
                            {
                                // Any other tab, such as front desk, is forced back to the
                                // accounting tab. The loop below then walks the accounting page
                                // with bResult still true, because no check ran for it.
                                CustomRibbon.CurrentTabPage = AccountingRibbonTabPage;
                            }
                    // setup menu
                    foreach (Control c in CustomRibbon.CurrentTabPage.Controls)
                    {
                        // The walk goes two levels deep. A control with children has only its
                        // children set, and a control without children is set itself; anything
                        // nested deeper is left untouched.
                        if (c.Controls.Count > 0)
                        {
                            foreach (Control cc in c.Controls)
                            {
                                // Off the stock tab, a nested button is visible only if it is in
                                // this fixed list. On the stock tab its visibility is left as it
                                // was, and only its Enabled is updated.
                                if (CustomRibbon.CurrentTabPage != StockControlTabPage)
                                    cc.Visible = (cc == NotesButton || cc == CashUpButton || cc == DebtorsButton || cc == CashUpManagementButton ||
                                        cc == DayEndButton || cc == MapGLCodesButton || cc == AccountingExportButton ||
                                        cc == GeneralButton
                                        || cc == TablesButton || cc == EmployeesButton || cc == buttonActivities || cc == AccountsButton ||
                                        cc == InvSetupButton ||
                                        cc == LordaliaPOSButton ||
                                        cc == LordaliaSupportButton || cc == buttonActivities || cc == AllReportsButton || cc == MyReportsButton ||
                                        cc == BackupRestoreButton || cc == buttonTipsManagement);
                                // Every nested button follows the page-wide result, whatever its
                                // visibility.
                                cc.Enabled = bResult;
                            }
                        }
                        else
                        {
                            if (CustomRibbon.CurrentTabPage != StockControlTabPage)
                                c.Visible = (c == NotesButton || c == CashUpButton || c == DebtorsButton || c == CashUpManagementButton ||
                                    c == DayEndButton || c == MapGLCodesButton || c == AccountingExportButton ||
                                    c == GeneralButton
                                    || c == TablesButton || c == EmployeesButton || c == buttonActivities || c == AccountsButton ||
                                    c == InvSetupButton ||
                                    c == LordaliaPOSButton ||
                                    c == LordaliaSupportButton || c == buttonActivities || c == AllReportsButton || c == MyReportsButton ||
                                    c == BackupRestoreButton || c == buttonTipsManagement);
                            else
                                c.Visible = true;
                            // Leaf controls follow the same rule as nested ones, except that on
                            // the stock tab they are all made visible.
                            c.Enabled = bResult;
                        }
                    }
                    // Both conditions are needed. The non-short-circuit & reads
                    // ActiveVenueManageByInvoiceControl even when bResult is already false.
                    AccountingExportButton.Enabled = SdlCache.ActiveVenueManageByInvoiceControl & bResult;
                    // The repeated check passes this control and runs only for the check that
                    // failed, setup taking precedence over stock; when events are being ignored it
                    // is skipped.
                    if (!mIgnoreEvents)
                    {
                        if (!bResConfig)
                            SdlCache.ActiveUserMayExecute(710, this);
                        else
                            if (!bStockConfig)
                                SdlCache.ActiveUserMayExecute(900, this);
                    }
                    #endregion
                }
                else
                {
                    // Outside Monkey each known tab maps to one code, and this control is passed
                    // on the first check. A tab not listed here, such as the view tab, leaves
                    // bResult true, so its buttons are enabled.
                    if (CustomRibbon.CurrentTabPage == AccountingRibbonTabPage)
                    {
                        if (!SdlCache.ActiveUserMayExecute(100, this))
                            bResult = false;
                    }
                    else
                        if (CustomRibbon.CurrentTabPage == FrontDeskRibbonTabPage)
                        {
                            if (!SdlCache.ActiveUserMayExecute(304, this))
                                bResult = false;
                        }
                        else
                            if (CustomRibbon.CurrentTabPage == GeneralRibbonTabPage)
                            {
                                if (!SdlCache.ActiveUserMayExecute(402, this))
                                    bResult = false;
                            }
                            else
                                if (CustomRibbon.CurrentTabPage == ReservationsRibbonTabPage)
                                {
                                    if (!SdlCache.ActiveUserMayExecute(612, this))
                                        bResult = false;
                                }
                                else
                                    if (CustomRibbon.CurrentTabPage == SetupRibbonTabPage)
                                    {
                                        if (!SdlCache.ActiveUserMayExecute(710, this))
                                            bResult = false;
                                    }
                                    else
                                        if (CustomRibbon.CurrentTabPage == StockControlTabPage)
                                        {
                                            if (!SdlCache.ActiveUserMayExecute(900, this))
                                                bResult = false;
                                        }
                    if (CustomRibbon.CurrentTabPage != null)
                    {
                        // This uses the same two-level walk as the Monkey branch but touches only
                        // Enabled, never visibility.
                        foreach (Control c in CustomRibbon.CurrentTabPage.Controls)
                        {
                            if (c.Controls.Count > 0)
                            {
                                foreach (Control cc in c.Controls)
                                {
                                    cc.Enabled = bResult;
                                }
                            }
                            else
                            {
                                c.Enabled = bResult;
                            }
                        }
                    }
                    // This runs after the loop, so it overrides whatever the loop set on the
                    // export button.
                    AccountingExportButton.Enabled = SdlCache.ActiveVenueManageByInvoiceControl & bResult;
                    // The button's visibility follows whether the file at mPilotPath exists, and
                    // this is re-checked on every call.
                    PilotButton.Visible = File.Exists(mPilotPath);
                    // check reservations exists
                    if (!SdlCache.AccommodationExists())
                    {
                        // Without accommodation, both tabs are disabled whatever the user's
                        // rights. If one of them is current, the ribbon moves to the general tab
                        // so a disabled page is not left showing.
                        FrontDeskRibbonTabPage.Enabled = false;
                        ReservationsRibbonTabPage.Enabled = false;
                        // just in case it is the current page
                        if (CustomRibbon.CurrentTabPage == FrontDeskRibbonTabPage ||
                            CustomRibbon.CurrentTabPage == ReservationsRibbonTabPage)
                            CustomRibbon.CurrentTabPage = GeneralRibbonTabPage;
                    }
                    // In this branch the internet sync button is always disabled here, after the
                    // loop may have enabled it.
                    InternetSyncButton.Enabled = false;
                    // conference centre process only
                    if (!string.IsNullOrEmpty(SdlCache.ActiveVenueContactDatabaseName))
                        if (SdlCache.ActiveVenueContactDatabaseName != SdlDB.DBServer.GetDatabaseName())
                            DatabaseActivitiesButton.Enabled = false;
                    // This overrides the loop's value: the conference button depends only on
                    // MayRunApp, not on the tab's permission result.
                    ConferenceSetupButton.Enabled = SdlDB.DBServer.MayRunApp(ShAppTypes.appConferenceCentre);
                    // The chained assignment gives the POS button and the whole stock tab the same
                    // MayRunApp result, so without that app the stock tab is disabled.
                    LordaliaPOSButton.Enabled = StockControlTabPage.Enabled = SdlDB.DBServer.MayRunApp(ShAppTypes.appLordaliaPOS);
                }
            }
        }
        /// <summary>
        /// Subscribes one handler to each command's Executed event. Calling this again would attach
        /// every handler a second time, because += adds another delegate and each handler would
        /// then run twice per command.
        /// </summary>
        private void linkCommands()
        {
            ApplicationCommands.AccRates.Executed += new Elegant.Ui.CommandExecutedEventHandler(AccRates_Executed);
            ApplicationCommands.ActiveOut.Executed += new Elegant.Ui.CommandExecutedEventHandler(ActiveOut_Executed);
            ApplicationCommands.Allocation.Executed += new Elegant.Ui.CommandExecutedEventHandler(Allocation_Executed);
            ApplicationCommands.BlockRoom.Executed += new Elegant.Ui.CommandExecutedEventHandler(BlockRoom_Executed);
            ApplicationCommands.AllReports.Executed += new Elegant.Ui.CommandExecutedEventHandler(AllReports_Executed);
            ApplicationCommands.Avail.Executed += new Elegant.Ui.CommandExecutedEventHandler(Avail_Executed);
            ApplicationCommands.Backup.Executed += new Elegant.Ui.CommandExecutedEventHandler(Backup_Executed);
            ApplicationCommands.Birth.Executed += new Elegant.Ui.CommandExecutedEventHandler(Birth_Executed);
            ApplicationCommands.Notes.Executed += new Elegant.Ui.CommandExecutedEventHandler(Notes_Executed);
            ApplicationCommands.CanRes.Executed += new Elegant.Ui.CommandExecutedEventHandler(CanRes_Executed);
            ApplicationCommands.CashUp.Executed += new Elegant.Ui.CommandExecutedEventHandler(CashUp_Executed);
            ApplicationCommands.CheckedIn.Executed += new Elegant.Ui.CommandExecutedEventHandler(CheckedIn_Executed);
            ApplicationCommands.CheckedOut.Executed += new Elegant.Ui.CommandExecutedEventHandler(CheckedOut_Executed);
            ApplicationCommands.CheckIN.Executed += new Elegant.Ui.CommandExecutedEventHandler(CheckIN_Executed);
            ApplicationCommands.CheckOUT.Executed += new Elegant.Ui.CommandExecutedEventHandler(CheckOUT_Executed);
            ApplicationCommands.Confirmed.Executed += new Elegant.Ui.CommandExecutedEventHandler(Confirmed_Executed);
            ApplicationCommands.Debtors.Executed += new Elegant.Ui.CommandExecutedEventHandler(Debtors_Executed);
            ApplicationCommands.DepTracking.Executed += new Elegant.Ui.CommandExecutedEventHandler(DepTracking_Executed);
            ApplicationCommands.Employees.Executed += new Elegant.Ui.CommandExecutedEventHandler(Employees_Executed);
            ApplicationCommands.General.Executed += new Elegant.Ui.CommandExecutedEventHandler(General_Executed);
            ApplicationCommands.Groups.Executed += new Elegant.Ui.CommandExecutedEventHandler(Groups_Executed);
            ApplicationCommands.ManageGroup.Executed += new Elegant.Ui.CommandExecutedEventHandler(ManageGroup_Executed);
            ApplicationCommands.Interfaces.Executed += new Elegant.Ui.CommandExecutedEventHandler(Interfaces_Executed);
            ApplicationCommands.Internet.Executed += new Elegant.Ui.CommandExecutedEventHandler(Internet_Executed);
            ApplicationCommands.Invoicing.Executed += new Elegant.Ui.CommandExecutedEventHandler(Invoicing_Executed);
            ApplicationCommands.MapGL.Executed += new Elegant.Ui.CommandExecutedEventHandler(MapGL_Executed);
            ApplicationCommands.MyReports.Executed += new Elegant.Ui.CommandExecutedEventHandler(MyReports_Executed);
            ApplicationCommands.NewReservation.Executed += new Elegant.Ui.CommandExecutedEventHandler(NewReservation_Executed);
            ApplicationCommands.Normal.Executed += new Elegant.Ui.CommandExecutedEventHandler(Normal_Executed);
            ApplicationCommands.OpenBal.Executed += new Elegant.Ui.CommandExecutedEventHandler(OpenBal_Executed);
            ApplicationCommands.Other.Executed += new Elegant.Ui.CommandExecutedEventHandler(Other_Executed);
            ApplicationCommands.OtherRates.Executed += new Elegant.Ui.CommandExecutedEventHandler(OtherRates_Executed);
            ApplicationCommands.Packages.Executed += new Elegant.Ui.CommandExecutedEventHandler(Packages_Executed);
            ApplicationCommands.PersonSearch.Executed += new Elegant.Ui.CommandExecutedEventHandler(PersonSearch_Executed);
            ApplicationCommands.PrintScreen.Executed += new Elegant.Ui.CommandExecutedEventHandler(PrintScreen_Executed);
            ApplicationCommands.Provisional.Executed += new Elegant.Ui.CommandExecutedEventHandler(Provisional_Executed);
            ApplicationCommands.Quote.Executed += new Elegant.Ui.CommandExecutedEventHandler(Quote_Executed);
            ApplicationCommands.Refunds.Executed += new Elegant.Ui.CommandExecutedEventHandler(Refunds_Executed);
            ApplicationCommands.Reports.Executed += new Elegant.Ui.CommandExecutedEventHandler(Reports_Executed);
            ApplicationCommands.Rooms.Executed += new Elegant.Ui.CommandExecutedEventHandler(Rooms_Executed);
            ApplicationCommands.Sales.Executed += new Elegant.Ui.CommandExecutedEventHandler(Sales_Executed);
            ApplicationCommands.Pilot.Executed += new Elegant.Ui.CommandExecutedEventHandler(Pilot_Executed);
            ApplicationCommands.Search.Executed += new Elegant.Ui.CommandExecutedEventHandler(Search_Executed);
            ApplicationCommands.Sync.Executed += new Elegant.Ui.CommandExecutedEventHandler(Sync_Executed);
            ApplicationCommands.Tables.Executed += new Elegant.Ui.CommandExecutedEventHandler(Tables_Executed);
            ApplicationCommands.Waitlist.Executed += new Elegant.Ui.CommandExecutedEventHandler(Waitlist_Executed);
            ApplicationCommands.LordaliaWebsite.Executed += new Elegant.Ui.CommandExecutedEventHandler(LordaliaWebsite_Executed);
            ApplicationCommands.InternetReservations.Executed += new Elegant.Ui.CommandExecutedEventHandler(InternetReservations_Executed);
            ApplicationCommands.BookVenue.Executed += new Elegant.Ui.CommandExecutedEventHandler(BookVenue_Executed);
            ApplicationCommands.InvoiceSetup.Executed += new Elegant.Ui.CommandExecutedEventHandler(InvoiceSetup_Executed);
            ApplicationCommands.Accounts.Executed += new Elegant.Ui.CommandExecutedEventHandler(Accounts_Executed);
            ApplicationCommands.Contacts.Executed += new Elegant.Ui.CommandExecutedEventHandler(Contacts_Executed);
            ApplicationCommands.ConferenceSetup.Executed += new Elegant.Ui.CommandExecutedEventHandler(ConferenceSetup_Executed);
            ApplicationCommands.CRMSetup.Executed += new Elegant.Ui.CommandExecutedEventHandler(CRMSetup_Executed);
            ApplicationCommands.DatabaseActivities.Executed += new Elegant.Ui.CommandExecutedEventHandler(DatabaseActivities_Executed);
            ApplicationCommands.DayEnd.Executed += new Elegant.Ui.CommandExecutedEventHandler(DayEnd_Executed);
            ApplicationCommands.MonthEnd.Executed += new Elegant.Ui.CommandExecutedEventHandler(MonthEnd_Executed);
            ApplicationCommands.AccountingExport.Executed += new Elegant.Ui.CommandExecutedEventHandler(AccountingExport_Executed);
            ApplicationCommands.NoShow.Executed += new Elegant.Ui.CommandExecutedEventHandler(NoShow_Executed);
            ApplicationCommands.AllReservations.Executed += new Elegant.Ui.CommandExecutedEventHandler(AllReservations_Executed);
            ApplicationCommands.LordaliaSupport.Executed += new Elegant.Ui.CommandExecutedEventHandler(LordaliaSupport_Executed);
            ApplicationCommands.ViewSales.Executed += new Elegant.Ui.CommandExecutedEventHandler(ViewSales_Executed);
            ApplicationCommands.PayComms.Executed += new Elegant.Ui.CommandExecutedEventHandler(PayComms_Executed);
            ApplicationCommands.Changeview.Executed += new Elegant.Ui.CommandExecutedEventHandler(Changeview_Executed);
            ApplicationCommands.CmsThemeBlack.Executed += new Elegant.Ui.CommandExecutedEventHandler(CmsThemeBlack_Executed);
            ApplicationCommands.CMSThemeBlue.Executed += new Elegant.Ui.CommandExecutedEventHandler(CMSThemeBlue_Executed);
            ApplicationCommands.CMSThemeSilver.Executed += new Elegant.Ui.CommandExecutedEventHandler(CMSThemeSilver_Executed);
            ApplicationCommands.CMSThemeSystem.Executed += new Elegant.Ui.CommandExecutedEventHandler(CMSThemeSystem_Executed);
            ApplicationCommands.ButtonInternetRealTime_Click.Executed += new Elegant.Ui.CommandExecutedEventHandler(ButtonInternetRealTime_Click_Executed);
            ApplicationCommands.TipsManagement.Executed += new Elegant.Ui.CommandExecutedEventHandler(TipsManagement_Executed);
            ApplicationCommands.ActivityLog.Executed += new Elegant.Ui.CommandExecutedEventHandler(ActivityLog_Executed);
            ApplicationCommands.KeyCardInterface.Executed += new Elegant.Ui.CommandExecutedEventHandler(KeyCardInterface_Executed);
            ApplicationCommands.ForeignExchange.Executed += new Elegant.Ui.CommandExecutedEventHandler(ForeignExchange_Executed);
            ApplicationCommands.VerifyReservations.Executed += new Elegant.Ui.CommandExecutedEventHandler(VerifyReservations_Executed);
            ApplicationCommands.Budgets.Executed += new Elegant.Ui.CommandExecutedEventHandler(Budgets_Executed);
            ApplicationCommands.Documentation.Executed += new Elegant.Ui.CommandExecutedEventHandler(Documentation_Executed);
            ApplicationCommands.DashBoard.Executed += new Elegant.Ui.CommandExecutedEventHandler(DashBoard_Executed);
            ApplicationCommands.GuestSurveys.Executed += new Elegant.Ui.CommandExecutedEventHandler(GuestSurveys_Executed);
            ApplicationCommands.PaymentSolutions.Executed += new Elegant.Ui.CommandExecutedEventHandler(PaymentSolutions_Executed);
            ApplicationCommands.Marketing.Executed += new Elegant.Ui.CommandExecutedEventHandler(Marketing_Executed);
            ApplicationCommands.MasterTables.Executed += new Elegant.Ui.CommandExecutedEventHandler(MasterTables_Executed);
            ApplicationCommands.ManageRecipies.Executed += new Elegant.Ui.CommandExecutedEventHandler(ManageRecipies_Executed);
            ApplicationCommands.GoodsReceived.Executed += new Elegant.Ui.CommandExecutedEventHandler(GoodsReceived_Executed);
            ApplicationCommands.PurchaseOrder.Executed += new Elegant.Ui.CommandExecutedEventHandler(PurchaseOrder_Executed);
            ApplicationCommands.TransferStock.Executed += new Elegant.Ui.CommandExecutedEventHandler(TransferStock_Executed);
            ApplicationCommands.StockOnHand.Executed += new Elegant.Ui.CommandExecutedEventHandler(StockOnHand_Executed);
            ApplicationCommands.StockTake.Executed += new Elegant.Ui.CommandExecutedEventHandler(StockTake_Executed);
            ApplicationCommands.StockReports.Executed += new Elegant.Ui.CommandExecutedEventHandler(StockReports_Executed);
            ApplicationCommands.Suppliers.Executed += new Elegant.Ui.CommandExecutedEventHandler(Suppliers_Executed);
            ApplicationCommands.IssueStock.Executed += new Elegant.Ui.CommandExecutedEventHandler(IssueStock_Executed);
            ApplicationCommands.StockStatus.Executed += new Elegant.Ui.CommandExecutedEventHandler(StockStatus_Executed);
            ApplicationCommands.CashUpManagement.Executed += new Elegant.Ui.CommandExecutedEventHandler(CashUpManagement_Executed);
            ApplicationCommands.VerifyStock.Executed += new Elegant.Ui.CommandExecutedEventHandler(VerifyStock_Executed);
            ApplicationCommands.LordaliaPOS.Executed += new Elegant.Ui.CommandExecutedEventHandler(LordaliaPOS_Executed);
        }
        /// <summary>
        /// This returns before any window opens when the check with code 406 fails; otherwise it
        /// shows the contacts search dialog owned by this control.
        /// </summary>
        void Marketing_Executed(object sender, Elegant.Ui.CommandExecutedEventArgs e)
        {
            if (!SdlCache.ActiveUserMayExecute(406, this))
                return;
            SulUtils.SuhContactsSearch frm = new SulUtils.SuhContactsSearch();
            frm.ShowDialog(this);
            return;
        }
        /// <summary>
        /// There is no permission check here. If the file at mLordaliaPOSPath is missing, nothing
        /// happens and no message is shown; otherwise it is started with the active user ID as its
        /// only command-line argument.
        /// </summary>
        void LordaliaPOS_Executed(object sender, Elegant.Ui.CommandExecutedEventArgs e)
        {
            if (File.Exists(mLordaliaPOSPath))
                Process.Start(mLordaliaPOSPath, SdlCache.ActiveUserID.ToString());
        }
        /// <summary>
        /// This opens the cash-up management dialog only when the check with code 112 passes.
        /// </summary>
        void CashUpManagement_Executed(object sender, Elegant.Ui.CommandExecutedEventArgs e)
        {
            if (!SdlCache.ActiveUserMayExecute(112, this))
                return;
            SuhCashUpManagement frm = new SuhCashUpManagement();
            frm.ShowDialog(this);
        }
        /// <summary>
        /// This has no permission check and opens a fixed web address through Process.Start, which
        /// hands it to the shell.
        /// </summary>
        void PaymentSolutions_Executed(object sender, Elegant.Ui.CommandExecutedEventArgs e)
        {
            Process.Start("http://www.vendor.example/clientportal/login.aspx");
        }
        /// <summary>
        /// There is no permission check; the form is constructed with -1 as its argument and shown
        /// modally.
        /// </summary>
        void StockStatus_Executed(object sender, Elegant.Ui.CommandExecutedEventArgs e)
        {
            SulStockStatus frm = new SulStockStatus(-1);
            frm.ShowDialog(this);
        }
        /// <summary>
        /// The check omits the control argument, unlike most handlers in this file.
        /// </summary>
        void IssueStock_Executed(object sender, Elegant.Ui.CommandExecutedEventArgs e)
        {
            if (!SdlCache.ActiveUserMayExecute(910))
                return;
            StockIssue frm = new StockIssue();
            frm.ShowDialog(this);
            return;
        }
        /// <summary>
        /// This opens the table setup form in its Suppliers mode after the check with code 909
        /// passes.
        /// </summary>
        void Suppliers_Executed(object sender, Elegant.Ui.CommandExecutedEventArgs e)
        {
            if (!SdlCache.ActiveUserMayExecute(909, this))
                return;
            SulTablesSetup frm = new SulTablesSetup(SulTablesSetup.tableType.Suppliers);
            frm.ShowDialog(this);
        }
        /// <summary>
        /// This opens the report form filtered with ReportFilterStock after the check with code 907
        /// passes.
        /// </summary>
        void StockReports_Executed(object sender, Elegant.Ui.CommandExecutedEventArgs e)
        {
            if (!SdlCache.ActiveUserMayExecute(907, this))
                return;
            SuhReportForm frmTab = new SuhReportForm(ReportFilter.ReportFilterStock);
            frmTab.ShowDialog(this);
        }
        /// <summary>
        /// This opens the stock take form from SharedUtils after the check with code 906 passes.
        /// </summary>
        void StockTake_Executed(object sender, Elegant.Ui.CommandExecutedEventArgs e)
        {
            if (!SdlCache.ActiveUserMayExecute(906, this))
                return;
            SharedUtils.StockTake frm = new SharedUtils.StockTake();
            frm.ShowDialog(this);
        }
        void StockOnHand_Executed(object sender, Elegant.Ui.CommandExecutedEventArgs e)
        {
            if (!SdlCache.ActiveUserMayExecute(905, this))
                return;
            // The wait cursor covers only the construction of the form. It is reset before the
            // dialog appears, so it is not shown while the dialog is open.
            Cursor = Cursors.WaitCursor;
            SulUtils.StockOnHand frm = new SulUtils.StockOnHand();
            Cursor = Cursors.Default;
            frm.ShowDialog(this);
        }
        /// <summary>
        /// This opens the stock transfer form after the check with code 904 passes.
        /// </summary>
        void TransferStock_Executed(object sender, Elegant.Ui.CommandExecutedEventArgs e)
        {
            if (!SdlCache.ActiveUserMayExecute(904, this))
                return;
            SulUtils.StockTransfer frm = new SulUtils.StockTransfer();
            frm.ShowDialog(this);
        }
        void GoodsReceived_Executed(object sender, Elegant.Ui.CommandExecutedEventArgs e)
        {
            if (!SdlCache.ActiveUserMayExecute(903, this))
                return;
            // This builds a newline-separated list of active products that have a measurement type
            // but a SalesQuantity of zero. For example, active products "A" and "B" that match
            // give "A\nB\n". Inactive products and products with MeasurementTypeID 0 or below are
            // skipped.
            string productNames = "";
            foreach (BrameviaProduct product in SdlCache.Products)
            {
                if (!product.IsActive) continue;
                if (product.MeasurementTypeID > 0)
                    if (product.SalesQuantity == 0)
                        productNames += product.Name + "\n";
            }
            // Any listed product blocks the goods received form: the user sees a warning naming
            // them, and the form opens only when the list is empty.
            if (productNames.Length > 0)
                MessageBox.Show("Please open the following products' properties and make sure that you have selected a measurement size for each :\n\n" + productNames, "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            else
            {
                SulUtils.GoodsReceived frm = new SulUtils.GoodsReceived();
                frm.ShowDialog(this);
            }
        }
        /// <summary>
        /// This uses the same code 903 as goods received. The dialog is shown without this control
        /// as owner, unlike most handlers here.
        /// </summary>
        void PurchaseOrder_Executed(object sender, Elegant.Ui.CommandExecutedEventArgs e)
        {
            if (!SdlCache.ActiveUserMayExecute(903, this))
                return;
            SulUtils.PurchasedOrders frm = new SulUtils.PurchasedOrders();
            frm.ShowDialog();
        }
        /// <summary>
        /// This opens the recipe management form after the check with code 902 passes.
        /// </summary>
        void ManageRecipies_Executed(object sender, Elegant.Ui.CommandExecutedEventArgs e)
        {
            if (!SdlCache.ActiveUserMayExecute(902, this))
                return;
            SulUtils.ManageRecipes frm = new SulUtils.ManageRecipes();
            frm.ShowDialog(this);
        }
        /// <summary>
        /// This opens the table setup form in its MasterTables mode after the check with code 901
        /// passes.
        /// </summary>
        void MasterTables_Executed(object sender, Elegant.Ui.CommandExecutedEventArgs e)
        {
            if (!SdlCache.ActiveUserMayExecute(901, this))
                return;
            SulUtils.SulTablesSetup frm = new SulUtils.SulTablesSetup(SulUtils.SulTablesSetup.tableType.MasterTables);
            frm.ShowDialog(this);
        }
        /// <summary>
        /// There is no permission check. Cursor.Current is set before the form is built and reset
        /// only after the modal dialog closes.
        /// </summary>
        void GuestSurveys_Executed(object sender, Elegant.Ui.CommandExecutedEventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            SulUtils.SulSurveysList frm = new SulUtils.SulSurveysList();
            frm.ShowDialog(this);
            Cursor.Current = Cursors.Default;
        }
        /// <summary>
        /// The wait cursor is set only after the check with code 311 passes, so a refusal leaves
        /// the cursor unchanged.
        /// </summary>
        void DashBoard_Executed(object sender, Elegant.Ui.CommandExecutedEventArgs e)
        {
            if (!SdlCache.ActiveUserMayExecute(311, this))
                return;
            Cursor.Current = Cursors.WaitCursor;
            SulUtils.SulDashBoard frm = new SulUtils.SulDashBoard();
            frm.ShowDialog(this);
            Cursor.Current = Cursors.Default;
        }
        void Documentation_Executed(object sender, Elegant.Ui.CommandExecutedEventArgs e)
        {
            // This maps the current ribbon tab to the help section shown. Any tab not matched,
            // including the general tab or no tab at all, falls through to eHGeneral.
            SelectedTab selTab;
            if (CustomRibbon.CurrentTabPage == ReservationsRibbonTabPage)
                selTab = SelectedTab.eHReservations;
            else
                if (CustomRibbon.CurrentTabPage == FrontDeskRibbonTabPage)
                    selTab = SelectedTab.eHFrontDesk;
                else
                    if (CustomRibbon.CurrentTabPage == AccountingRibbonTabPage)
                        selTab = SelectedTab.eHAccounting;
                    else
                        if (CustomRibbon.CurrentTabPage == SetupRibbonTabPage)
                            selTab = SelectedTab.eHSetup;
                        else
                            if (CustomRibbon.CurrentTabPage == ViewRibbonTabPage)
                                selTab = SelectedTab.eHView;
                            else
                                if (CustomRibbon.CurrentTabPage == StockControlTabPage)
                                    selTab = SelectedTab.eHStockControl;
                                else
                                    selTab = SelectedTab.eHGeneral;
            SulUtils.SulHelpFiles frm = new SulUtils.SulHelpFiles(selTab);
            // The help dialog is shown without an owner, and no permission check comes before it.
            frm.ShowDialog();
        }
        /// <summary>
        /// There is no permission check; the wait cursor stays set from before the budgets form is
        /// built until its dialog closes.
        /// </summary>
        void Budgets_Executed(object sender, Elegant.Ui.CommandExecutedEventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            SulUtils.SuhBudgets frm = new SulUtils.SuhBudgets();
            frm.ShowDialog(this);
            Cursor.Current = Cursors.Default;
        }
        #endregion
    }
}
