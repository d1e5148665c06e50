/*
 * Hosts an Elegant.Ui ribbon whose tabs, button texts and saved layout depend on which application
 * type is running: accommodation, conference (CMS) or restaurant. The constructor hooks the ribbon
 * events and seeds default criteria in mWhere. In restaurant mode it also hides every tab except
 * four. Once a user is active, setUserView must be called to restore that user's stored ribbon
 * layout, pick a starting tab, apply the theme and enable commands. mIgnoreEvents is the shared
 * guard: while it is true, ribbon events neither resize the control nor write settings, so
 * programmatic changes are not treated as user actions. Height changes go to callerResize, and
 * choosing the log-off tab saves the layout, logs out and calls callerLogOffFunc.
 */
namespace BrivaRa
{
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Text;
    using System.Windows.Forms;
    using System.IO;

    using Elegant.Ui;
    using Button = Elegant.Ui.Button;
    
    using SuhCalndr;
    using JalvaVel;
    using SharedUtils;
    using SulUtils;
    using SuAccounting;
    using ShWizards;
    using SuReports;

    using JalvaVel.LordaliaWCF;
    using JalvaVel.LordaliaWCF.Enums;

    public partial class CustomRibbonControl : System.Windows.Forms.UserControl
    {
        internal SuhWhere mWhere;

        /// <summary>
        /// Set to true once setUserView gets past its null-user check; it stays false if
        /// setUserView returned early because no user was active.
        /// </summary>
        private bool mLoaded = false;
        /// <summary>
        /// Starts true so that ribbon events raised during construction and during the first state
        /// restore are ignored. setUserView clears it only after loading, tab selection and
        /// enabling are finished.
        /// </summary>
        private bool mIgnoreEvents = true;
        private string mPilotPath = "C:\\Program Files\\Pilot\\touchpos.exe";
        /// <summary>
        /// Resolved against the executable's startup folder when the control is constructed, not
        /// when the path is read.
        /// </summary>
        private string mLordaliaPOSPath = Path.Combine(Application.StartupPath, "MiraLor.exe");

        private System.ComponentModel.IContainer components = null;

        public CustomRibbonControl()
        {
            // This call is required by the Windows Form Designer.
            InitializeComponent();
            // Both handlers return at once while mIgnoreEvents is true, so these subscriptions
            // have no effect until setUserView clears the flag.
            CustomRibbon.MinimizedChanged += new System.EventHandler(CustomRibbon_MinimizedChanged);
            CustomRibbon.QuickAccessToolbarPlacementModeChanged += new System.EventHandler(CustomRibbon_QuickAccessToolbarPlacementModeChanged);

            linkCommands();
            // Default date range is one day: arrival is now and departure is exactly 24 hours
            // later. Text criteria start empty and the contact id starts at -1.
            mWhere.mDateArr = System.DateTime.Now;
            mWhere.mDateDep = System.DateTime.Now.AddDays(1);
            mWhere.mRmName = mWhere.mRmTypeName = mWhere.mDesc = mWhere.mRmDesc = mWhere.mStartTime = mWhere.mEndTime = "";
            mWhere.mContactID = -1;

            // Restaurant mode keeps only the Accounting, Setup, Log Off and Stock Control tabs
            // visible; every other tab page is hidden.
            if (SdlDB.CurrentApp == ShAppTypes.APP_REST)
            {
                foreach (RibbonTabPage tabPage in CustomRibbon.TabPages)
                    if (tabPage != AccountingRibbonTabPage && tabPage != SetupRibbonTabPage && tabPage != LogOffRibbonTabPage && tabPage != StockControlTabPage)
                        tabPage.Visible = false;
            }
        }

        public void setUserView()
        {
            // Returns before mLoaded is set, so a call made after logoff has cleared the active
            // user leaves the ribbon untouched.
            if (SdlCache.ActiveUser == null) return;    //on logoff...
            mLoaded = true;
            if (SdlDB.CurrentApp == ShAppTypes.APP_ACCOMM)
            {
                // Accommodation mode removes the change-view button and uses reservation wording
                // for the shared reservation tab and buttons.
                this.buttonChangeView.Dispose();
                this.NewButton.ScreenTip.Text = "Capture new reservation";
                this.CancelledReservationsButton.ScreenTip.Text = "View all cancelled reservations";
                ReservationsRibbonTabPage.Text = "Reservations";
                CancelledReservationsButton.Text = "Cancelled Reservations";
                //if first time
                if (SdlCache.ActiveUser.RibbonSettings == null)
                    SdlCache.ActiveUser.RibbonSettings = @"<ElegantUIState SerializationVersion=""1.0"">
  <ObjectState ObjectId=""e1108309-ba39-49cd-a4d2-6144dad9b110"">
    <ObjectStateValue DataObjectType=""Elegant.Ui.RibbonPersistentState"" Minimized=""False"">
      <QuickAccessToolbarPersistentState QuickAccessToolbarPlacementMode=""AboveRibbon"">
        <QuickAccessToolbarControlsIds>
          <QuickAccessToolbarControlId Id=""02b36c2b-49dc-4c3e-92f3-33f50959d672"" />
          <QuickAccessToolbarControlId Id=""be932cdf-a5d4-41e0-a48d-62ca1da1d05d"" />
          <QuickAccessToolbarControlId Id=""e812a72d-97ba-4a8e-be7d-44a2246238c4"" />
        </QuickAccessToolbarControlsIds>
      </QuickAccessToolbarPersistentState>
    </ObjectStateValue>
  </ObjectState>
</ElegantUIState>";
                // A null setting and an empty setting both fall back to the same default layout,
                // so the Load call below always receives XML text.
                if (SdlCache.ActiveUser.RibbonSettings == "")
                    SdlCache.ActiveUser.RibbonSettings = @"<ElegantUIState SerializationVersion=""1.0"">
  <ObjectState ObjectId=""e1108309-ba39-49cd-a4d2-6144dad9b110"">
    <ObjectStateValue DataObjectType=""Elegant.Ui.RibbonPersistentState"" Minimized=""False"">
      <QuickAccessToolbarPersistentState QuickAccessToolbarPlacementMode=""AboveRibbon"">
        <QuickAccessToolbarControlsIds>
          <QuickAccessToolbarControlId Id=""02b36c2b-49dc-4c3e-92f3-33f50959d672"" />
          <QuickAccessToolbarControlId Id=""be932cdf-a5d4-41e0-a48d-62ca1da1d05d"" />
          <QuickAccessToolbarControlId Id=""e812a72d-97ba-4a8e-be7d-44a2246238c4"" />
        </QuickAccessToolbarControlsIds>
      </QuickAccessToolbarPersistentState>
    </ObjectStateValue>
  </ObjectState>
</ElegantUIState>";
                // The guard is raised around Load and selectTab so that minimized and
                // toolbar-placement events fired by the restore do not resize the control. It also
                // keeps saveUserSettings from writing the state back while it is still being
                // applied.
                mIgnoreEvents = true;
                // The stored XML is turned into ASCII bytes for Load. saveUserSettings decodes
                // with ASCII as well, so a saved layout loads back byte for byte.
                MemoryStream ms = new MemoryStream(System.Text.Encoding.ASCII.GetBytes(SdlCache.ActiveUser.RibbonSettings));
                PersistentStateManager.Load(ms);
                selectTab();
                mIgnoreEvents = false;
            }
            else if (SdlDB.CurrentApp == ShAppTypes.APP_CMS)
            {
                // Conference mode reuses the reservation tab and buttons with conference wording,
                // then disposes the controls that only apply to accommodation.
                this.NewButton.ScreenTip.Text = "Capture new Conference";
                this.CancelledReservationsButton.ScreenTip.Text = "View all cancelled conferences";
                this.ReservationsReportsButton.ScreenTip.Text = "Display all conference reports";
                ReservationsRibbonTabPage.Text = "Conferences";
                CancelledReservationsButton.Text = "Cancelled Conferences";
                //hide items specific to accommodation
                this.PersonSearchButton.Dispose();
                this.GroupsButton.Dispose();
                this.AllReservationsButton.Dispose();
                this.InternetSyncButton.Dispose();
                this.InternetReservationsButton.Dispose();
                this.AllocationsButton.Dispose();
                this.PrintScreenButton.Dispose();
                this.BookVenueButton.Dispose();
                this.FrontDeskRibbonTabPage.Dispose();
                this.AvailabilityButton.Dispose();
                this.InternetButton.Dispose();
                this.ProvisionalButton.Dispose();
                this.ConfirmedButton.Dispose();
                this.CheckedInButton.Dispose();
                this.CheckedOutButton.Dispose();
                this.ActiveOutButton.Dispose();
                this.OpenBalancesButton.Dispose();
                FrontDeskRibbonTabPage.Hide();
                this.NormalButton.Dispose();

                //if first time
                if (SdlCache.ActiveUser.RibbonSettingsCMS == null)
                    SdlCache.ActiveUser.RibbonSettingsCMS = @"<ElegantUIState SerializationVersion=""1.0"">
  <ObjectState ObjectId=""e1108309-ba39-49cd-a4d2-6144dad9b110"">
    <ObjectStateValue DataObjectType=""Elegant.Ui.RibbonPersistentState"" Minimized=""False"">
      <QuickAccessToolbarPersistentState QuickAccessToolbarPlacementMode=""AboveRibbon"">
        <QuickAccessToolbarControlsIds>
          <QuickAccessToolbarControlId Id=""02b36c2b-49dc-4c3e-92f3-33f50959d672"" />
          <QuickAccessToolbarControlId Id=""be932cdf-a5d4-41e0-a48d-62ca1da1d05d"" />
          <QuickAccessToolbarControlId Id=""e812a72d-97ba-4a8e-be7d-44a2246238c4"" />
        </QuickAccessToolbarControlsIds>
      </QuickAccessToolbarPersistentState>
    </ObjectStateValue>
  </ObjectState>
</ElegantUIState>";
                // The CMS layout lives in its own user field, so a user keeps separate ribbon
                // layouts for conference and accommodation, each defaulting the same way.
                if (SdlCache.ActiveUser.RibbonSettingsCMS == "")
                    SdlCache.ActiveUser.RibbonSettingsCMS = @"<ElegantUIState SerializationVersion=""1.0"">
  <ObjectState ObjectId=""e1108309-ba39-49cd-a4d2-6144dad9b110"">
    <ObjectStateValue DataObjectType=""Elegant.Ui.RibbonPersistentState"" Minimized=""False"">
      <QuickAccessToolbarPersistentState QuickAccessToolbarPlacementMode=""AboveRibbon"">
        <QuickAccessToolbarControlsIds>
          <QuickAccessToolbarControlId Id=""02b36c2b-49dc-4c3e-92f3-33f50959d672"" />
          <QuickAccessToolbarControlId Id=""be932cdf-a5d4-41e0-a48d-62ca1da1d05d"" />
          <QuickAccessToolbarControlId Id=""e812a72d-97ba-4a8e-be7d-44a2246238c4"" />
        </QuickAccessToolbarControlsIds>
      </QuickAccessToolbarPersistentState>
    </ObjectStateValue>
  </ObjectState>
</ElegantUIState>";
                mIgnoreEvents = true;
                MemoryStream ms = new MemoryStream(System.Text.Encoding.ASCII.GetBytes(SdlCache.ActiveUser.RibbonSettingsCMS));
                PersistentStateManager.Load(ms);
                selectTab();
                mIgnoreEvents = false;
                // When ActiveVenueBOSinCMS is false the accounting tab is removed. The Contains
                // check keeps a repeated setUserView call from trying to remove it a second time.
                if (!SdlCache.ActiveVenueBOSinCMS)
                {
                    if (CustomRibbon.TabPages.Contains(AccountingRibbonTabPage))
                        CustomRibbon.TabPages.Remove(AccountingRibbonTabPage);
                }
            }
            else
            {
                // Apps other than accommodation and conference have no stored layout. Restaurant
                // mode only resets the toolbar placement to the enum's default value before a tab
                // is selected.
                if (SdlDB.CurrentApp == ShAppTypes.APP_REST)
                    CustomRibbon.QuickAccessToolbarPlacementMode = default(Elegant.Ui.QuickAccessToolbarPlacementMode);
                mIgnoreEvents = true;
                selectTab();
                mIgnoreEvents = false;
            }

            // Theme numbers map as 0 Black, 1 Blue, 2 Silver and 3 System. Any other value matches
            // no case and leaves the current theme as it is.
            switch (SdlCache.ActiveUser.ThemeSelection)
            {
                case 2: loadTheme(EmbeddedTheme.Silver, false); break;
                case 1: loadTheme(EmbeddedTheme.Blue, false); break;
                case 0: loadTheme(EmbeddedTheme.Black, false); break;
                case 3: loadTheme(EmbeddedTheme.System, false); break;
            }
            // doResize is called directly after the guard is cleared because the events that would
            // normally trigger it were suppressed during the restore.
            mIgnoreEvents = true;
            doEnable();
            mIgnoreEvents = false;
            doResize();
        }

        private void selectTab()
        {
            // Restaurant mode always opens on Accounting, one of its few visible tabs, whatever
            // the user's permissions are.
            if (SdlDB.CurrentApp == ShAppTypes.APP_REST)
                CustomRibbon.CurrentTabPage = AccountingRibbonTabPage;
            else
            {
                // Permissions are checked in a fixed priority order and the first one the user
                // holds decides the starting tab. A user who holds none of them lands on the View
                // tab.
                if (SdlCache.ActiveUserMayExecute(612))
                    CustomRibbon.CurrentTabPage = ReservationsRibbonTabPage;
                else if (SdlCache.ActiveUserMayExecute(402))
                    CustomRibbon.CurrentTabPage = GeneralRibbonTabPage;
                else if (SdlCache.ActiveUserMayExecute(304))
                    CustomRibbon.CurrentTabPage = FrontDeskRibbonTabPage;
                else if (SdlCache.ActiveUserMayExecute(100))
                    CustomRibbon.CurrentTabPage = AccountingRibbonTabPage;
                else if (SdlCache.ActiveUserMayExecute(710))
                    CustomRibbon.CurrentTabPage = SetupRibbonTabPage;
                else if (SdlCache.ActiveUserMayExecute(900))
                    CustomRibbon.CurrentTabPage = StockControlTabPage;
                else
                    CustomRibbon.CurrentTabPage = ViewRibbonTabPage;
            }
        }

        private void CustomRibbon_MinimizedChanged(object sender, EventArgs e)
        {
            // Ignored while state is being restored; otherwise the ribbon height is recomputed.
            if (mIgnoreEvents) return;
            doResize();
        }

        private void CustomRibbon_QuickAccessToolbarPlacementModeChanged(object sender, EventArgs e)
        {
            if (mIgnoreEvents) return;
            doResize();
        }

        /// <summary>
        /// Height depends on two flags. A minimized ribbon is 60, or 80 with the toolbar below it;
        /// an expanded ribbon is 160, or 180 with the toolbar below. For example, a minimized
        /// ribbon with the toolbar above gives 60.
        /// </summary>
        private void doResize()
        {
            int iNewheight = 0;
            if (CustomRibbon.Minimized)
            {
                if (CustomRibbon.QuickAccessToolbarPlacementMode == QuickAccessToolbarPlacementMode.BelowRibbon)
                    iNewheight = 80;
                else
                    iNewheight = 60;
            }
            else
            {
                if (CustomRibbon.QuickAccessToolbarPlacementMode == QuickAccessToolbarPlacementMode.BelowRibbon)
                    iNewheight = 180;
                else
                    iNewheight = 160;
            }
            // The height is only changed, and callerResize only notified, when it actually
            // differs. For example, a toolbar move that leaves the ribbon minimized and at 60 does
            // nothing. callerResize may be unset.
            if (iNewheight != this.Height)
            {
                this.Height = iNewheight;
                if (callerResize != null) callerResize(this.Height);
            }
        }

        /// <summary>
        /// Persists the ribbon layout to the active user. It does nothing while mIgnoreEvents is
        /// true, so the log-off path must call it before raising that flag.
        /// </summary>
        private void saveUserSettings()
        {
            //bail out if any problem...
            if (mIgnoreEvents) return;
            if (SdlCache.ActiveUser == null) return;

            // PersistentStateManager.Save writes the whole ribbon state into the stream. Only
            // accommodation and conference modes store it; in other modes the result is discarded.
            MemoryStream ms = new MemoryStream();
            PersistentStateManager.Save(ms);
            if (SdlDB.CurrentApp == ShAppTypes.APP_ACCOMM)
            {
                SdlCache.ActiveUser.RibbonSettings = System.Text.Encoding.ASCII.GetString(ms.ToArray());
                SdlUser crntUser = SdlCache.ActiveUser;
                // SaveUser takes the user by ref, and the cached user is replaced with the
                // returned object only when it reports success. On failure, the cache keeps the
                // new settings string locally.
                if (SdlDB.DBServer.SaveUser(ref crntUser, SdlCache.ActiveUser.DoSave))
                    SdlCache.ActiveUser = crntUser;
            }
            else if (SdlDB.CurrentApp == ShAppTypes.APP_CMS)
            {
                SdlCache.ActiveUser.RibbonSettingsCMS = System.Text.Encoding.ASCII.GetString(ms.ToArray());
                SdlUser crntUser = SdlCache.ActiveUser;
                if (SdlDB.DBServer.SaveUser(ref crntUser, SdlCache.ActiveUser.DoSave))
                    SdlCache.ActiveUser = crntUser;
            }
        }

        private void CustomRibbon_CurrentTabPageChanged(object sender, System.EventArgs e)
        {
            // Choosing the Log Off tab runs the steps in this order: cash-up for the user, save
            // settings, raise the guard, log out on the server, then hand control to
            // callerLogOffFunc.
            if (CustomRibbon.CurrentTabPage == LogOffRibbonTabPage)
            {
                SuhCashUp.doCashUp(SdlCache.ActiveUser.UserID);
                // This must run before mIgnoreEvents is set to true just below, because
                // saveUserSettings returns immediately while the flag is set.
                saveUserSettings();
                mIgnoreEvents = true;
                SdlDB.DBServer.LogOut(SdlCache.ActiveUserID, SdlDB.CurrentApp);
                // When no log-off callback is set, the method returns here and skips doEnable
                // below.
                if (callerLogOffFunc == null) return;
                callerLogOffFunc();
            }
            // Any other tab change, or a completed log-off callback, re-evaluates which commands
            // are enabled.
            this.doEnable();
        }

        /// <summary>
        /// Ribbon, tab and button fields. The constructor, setUserView and selectTab hide, rename,
        /// remove or dispose these depending on the application type.
        /// </summary>
        private Ribbon CustomRibbon;
        private RibbonTabPage GeneralRibbonTabPage;
        private RibbonTabPage ReservationsRibbonTabPage;
        private RibbonTabPage FrontDeskRibbonTabPage;
        private RibbonTabPage AccountingRibbonTabPage;
        private RibbonTabPage ViewRibbonTabPage;
        private RibbonTabPage SetupRibbonTabPage;
        private RibbonGroup ribbonGroup1;
        private RibbonGroup ribbonGroup3;
        private RibbonGroup ribbonGroup2;
        private RibbonGroup ribbonGroup5;
        private RibbonGroup ribbonGroup6;
        private RibbonGroup ribbonGroup8;
        private RibbonGroup ribbonGroup4;
        private Button AllReportsButton;
        private Button MyReportsButton;
        private Button SearchButton;
        private Button GroupsButton;
        private Button NewButton;
        private Button QuotationButton;
        private Button WaitlistButton;
        private Button AllocationsButton;
        private Button ReservationsDepositTrackingButton;
        private Button InternetSyncButton;
        private Button InternetReservationsButton;
        private Button AllReservationsButton;
        private Button CancelledReservationsButton;
        private Button CheckinButton;
        private Button SalesButton;
        private Button CheckoutButton;
        private Button FrontDeskReportsButton;
        private Button AccountingDepositTrackingButton;
        private Button AccountingInvoicingButton;
        private Button RefundsButton;
        private Button DebtorsButton;
        private Button AccountingReportsButton;
        private Button GeneralButton;
        private Button RoomsButton;
        private Button OtherProductsButton;
        private Button RoomRatesButton;
        private Button OtherRatesButton;
        private Button PackagesButton;
        private Button EmployeesButton;
        private RibbonGroup ribbonGroup7;
        private Button NormalButton;
        private Button AvailabilityButton;
        private Button InternetButton;
        private Button ProvisionalButton;
        private Button ConfirmedButton;
        private Button CheckedOutButton;
        private Button ActiveOutButton;
        private Button OpenBalancesButton;
        private Button CRMSetupButton;
        private Button ConferenceSetupButton;
        private Button InterfacesButton;
        private Button DatabaseActivitiesButton;
        private Button PersonSearchButton;
        private Button BirthdaysAnniversaryButton;

        private Button PrintScreenButton;
        private Button FrontDeskInvoicingButton;
        private Button ReservationsReportsButton;
        private Button MapGLCodesButton;
        private Button TablesButton;
        private Button DayEndButton;
        /// <summary>
        /// Selecting this tab starts the log-off sequence in CustomRibbon_CurrentTabPageChanged,
        /// rather than showing commands.
        /// </summary>
        private RibbonTabPage LogOffRibbonTabPage;
        private Button BookVenueButton;
        private Button InvSetupButton;
        private Button SuppliersButton;
        private Button AccountsButton;
        private Button MonthEndButton;
        private Button FrontNoShowButton;
        private Button NoShowButton;
        private Button WebsiteButton;
        private Button LordaliaSupportButton;
        private Button button2;
        private Button button1;
        private Button ContactsButton;
        private Button CheckedInButton;
        private Button BackupRestoreButton;
        private Button ViewSalesButton;
        private Button CommsPayButton;
        /// <summary>
        /// Disposed in accommodation mode by setUserView.
        /// </summary>
        private Button buttonChangeView;
        private RibbonGroup ribbonGroup9;
        private DropDown dropDownThemes;
        private PopupMenu popupMenu1;
        private Button buttonCMSThemeBlack;
        private Button buttonCMSThemeBlue;
        private Button buttonCmsThemeSilver;
        private Button buttonCMSThemeSystem;
        private Button buttonInternetRealTime;

        private Button PilotButton;
        private Button ManageGroupsButton;
        private Button NotesButton;

        private Button OutofServiceButton;
        private Button buttonTipsManagement;
        private Button buttonActivities;
        private Button buttonKeyCard;
        private Button ForeignExchangeButton;
        private Button VerifyResButton;
        private Button BudgetsButton;
        private Button button3;
        private Button button4;
        private Button button5;
        private Button button6;
        private Button button7;
        private Button button8;
        private Button DashBoardButton;
        private Button SurveysButton;
        /// <summary>
        /// One of the four tabs kept visible in restaurant mode, and the starting tab in selectTab
        /// when the stock permission is the first one the user holds.
        /// </summary>
        private RibbonTabPage StockControlTabPage;
        private RibbonGroup ribbonGroup10;
        private Button MasterTablesButton;
        private Button ManageRecipiesButton;
        private Button GoodsReceivedButton;
        private Button TransferStockButton;
        private Button StockOnHandButton;
        private Button StockTakeButton;
        private Button StockControlReportsButton;
        private Button ProductsButton;
        private Button ProductsRatesButton;
        private Button IssueStockButton;
        private Button StockDocsButton;
        private Button PaymentsButton;
        private Button AccountingExportButton;
        private Button CashUpManagementButton;
        private Button VerifyStock;
        private Button LordaliaPOSButton;
        private Button buttonMarketing;
        private Button PurchaseOrderButton;

        private Button CashUpButton;
    }
}
