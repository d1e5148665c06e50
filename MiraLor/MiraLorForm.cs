/*
 * Builds and runs the main point-of-sale window: the constructor sizes the form, hooks static
 * login and fingerprint events, loads categories, layout and themes, and groups the close and
 * new-order buttons for later use. Field initializers such as mActiveVenue run before the
 * constructor body, so they query the database even when it is inactive. setButtonColours walks
 * both main panels and applies fonts and the terminal theme, skipping a set of buttons that keep
 * their designer look. Several fields are static (mRESUserID, VersionNumber, mSplash, mIdleTimer),
 * so they are shared by every instance and must hold usable values before the constructor runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using SharedUtils;
using DigitalPersona;
using SulUtils;
using DorraVan;

namespace MiraLor
{
    public partial class MiraLorForm : Form
    {
        /// <summary>
        /// Every step after InitializeComponent depends on an active database connection; the order
        /// matters because mOriginalButtons records positions only after loadLayout has moved the
        /// buttons.
        /// </summary>
        public MiraLorForm()
        {
            InitializeComponent();

            // With an inactive database the form keeps only its designer state: no event hooks, no
            // remote-reservation handler and no button groups, so mCloseButtons, mNewActionButtons
            // and mRemoteRes stay null.
            if (!JalvaVel.SdlDB.Active) return;

            mSuperVisorUserID = 0;
            mIsQuickClose = false;
            mLoadingTransactions = false;

            // The validator is created before anything else in the constructor that could use it.
            mSulValidate = new SulValidate();

            // These are static events, so each new form adds another subscription; SuhUserLogin
            // and Identification both route fingerprint logins to the same FingerprintLogin
            // handler.
            SuhUserLogin.callerLoginOK += new SuhUserLogin.SuhUserLoginOK(ShLoginOK);
            SuhUserLogin.callerfingerLoginFunc += new SuhUserLogin.FingerLoginFunc(this.FingerprintLogin);
            SuhUserLogin.callerLoginQuit += new SuhUserLogin.SuhUserLoginQuit(ShQuit);

            Identification.callerLogin += new Identification.Login(this.FingerprintLogin);

            // Minimum and maximum are both 1024x768, so the window cannot be resized.
            this.MaximumSize = this.MinimumSize = new Size(1024, 768);
            this.Size = new Size(1024, 768);

            panelPosTab.Dock = DockStyle.Fill;
            panelTabTrans.Dock = DockStyle.Fill;

            // The window is maximized only when the primary screen is exactly 1024x768; on a
            // 1280x1024 screen it stays Normal and centred.
            Rectangle resolution = Screen.PrimaryScreen.Bounds;

            if (resolution.Width == 1024 && resolution.Height == 768)
                this.WindowState = FormWindowState.Maximized;
            else
                this.WindowState = FormWindowState.Normal;

            this.StartPosition = FormStartPosition.CenterScreen;

            panelPosTab.BringToFront();

            // mRESUserID is static and starts at 0, so the first form passes false; a later
            // instance sees whatever value an earlier one left there.
            showLogin(mRESUserID > 0);
            setTerminalInfo();
            loadCategories();

            // mShowDeletedTables is false at this point, so the button reads "Closed Tables"
            // unless that field was changed first.
            if (mShowDeletedTables)
                buttonClosed.Text = "Open Tables";
            else
                buttonClosed.Text = "Closed Tables";

            loadLayout();
            setButtonColours();

            // Dictionary.Add throws if two controls in ActionsPanel share a Name, so control names
            // in that panel must be unique.
            foreach (Control ctrl in ActionsPanel.Controls)
                mOriginalButtons.Add(ctrl.Name, ctrl.Location);

            // ToList never returns null, so the check always passes and the count of active,
            // POS-selectable payment types replaces the default of 2, even when it is 0.
            List<SdlPaymentType> lpayTypes = SdlCache.Payments.Where(P => P.IsActive && P.PosSelectable).ToList();
            if (lpayTypes != null)
                mPosSelectableTypes = lpayTypes.Count;
            // The three close buttons are kept together so later code can handle them as one
            // group.
            mCloseButtons = new List<PosButton>();
            mCloseButtons.Add(buttonCloseAccount);
            mCloseButtons.Add(buttonCloseRoom);
            mCloseButtons.Add(buttonCloseTable);           

            // The six buttons that start a new order or return to the docket home are grouped the
            // same way.
            mNewActionButtons = new List<PosButton>();
            mNewActionButtons.Add(buttonCashsale);
            mNewActionButtons.Add(buttonNewTable);
            mNewActionButtons.Add(buttonNewInHouseTables);
            mNewActionButtons.Add(buttonDelivery);
            mNewActionButtons.Add(buttonTakeOut);
            mNewActionButtons.Add(buttonDocketHome);

            // The cash drawer button is enabled only when the active terminal reports a cash
            // drawer.
            buttonCashDrawer.Enabled = SdlCache.ActiveTerminal.CashDrawerExist;
            VersionLabel.Text = VersionNumber;

            mayViewClosedTables();
            doTerminalSettings();
            // mSplash is static and is killed here unconditionally, so a wait dialog must already
            // have been assigned to it.
            mSplash.kill();

            // A WinForms Timer starts disabled, so this one-second search timer does not tick
            // until something enables it.
            mSearchTimer = new Timer() { Interval = 1000 };
            mSearchTimer.Tick += new EventHandler(SearchTimer_Tick1);

            // A venue with a NightsBridge BB ID uses NightsBridge for remote reservations; any
            // other venue, including one with an empty ID, uses Lordalia.
            setupRemoteRes();

            // Any error while checking or loading Plogo.png from the startup folder is swallowed,
            // leaving pictureBox1 with its designer image; Image.FromFile keeps the file locked
            // while the image is in use.
            try
            {
                if (System.IO.File.Exists(System.IO.Path.Combine(Application.StartupPath, "Plogo.png")))
                    pictureBox1.Image = Image.FromFile(System.IO.Path.Combine(Application.StartupPath, "Plogo.png"));
            }
            catch
            {
            }
        }

        /// <summary>
        /// Called once from the constructor; the chosen implementation is stored in mRemoteRes and
        /// used through the IRemoteRes interface.
        /// </summary>
        private void setupRemoteRes()
        {
            if (!String.IsNullOrEmpty(SdlCache.ActiveVenueNightsBridgeBBID))
                mRemoteRes = new NightsBridgeRemoteRes();
            else
                mRemoteRes = new SemperRemoteRes();
        }

        #region Global Vars
        public SuhUserLogin mLogin = null;
        public SuhSuperVisorForm mSuperVisorPass = null;
               
        bool mShowDeletedTables = false;
        bool mCreditNoteCreated = false;
        int mPosSelectableTypes = 2;
        BrameviaTerminal mPosTerm = null;
        int mSelectedPosTabID = -1;
        /// <summary>
        /// The time is held as the long from DateTime.ToBinary, so it must be read back with
        /// DateTime.FromBinary, not used as ticks.
        /// </summary>
        long mlastKeyPressed = DateTime.Now.ToBinary();
        #endregion

        #region Colours & Fonts
        /// <summary>
        /// Regular buttons get _Font and top-level home-panel buttons get _FontLarge in
        /// setButtonColours.
        /// </summary>
        Font _Font = new Font("Arial", 12);
        Font _FontLarge = new Font("Arial", 14);

        Color _ForeColor = Color.White;
        Color _BackColor = Color.FromArgb(0, 153, 153);

        Color _ForeColorTransTab = Color.Black;
        Color _BackColorTransTab = Color.FromArgb(0, 176, 240);

        Color _ForeColorCategory = Color.Black;
        Color _BackColorCategory = Color.FromArgb(166, 166, 166);

        Color _ForeColorSubCategory = Color.Black;
        Color _BackColorSubCategory = Color.FromArgb(196, 189, 151);

        Color _ForeColorProduct = Color.White;
        Color _BackColorProduct = Color.FromArgb(0, 153, 153);
        #endregion

        /// <summary>
        /// As a field initializer this call runs before the constructor body, including before the
        /// SdlDB.Active check.
        /// </summary>
        SdlVenueInfo mActiveVenue = SdlDB.DBServer.GetActiveVenue();

        /// <summary>
        /// Static, so one idle timer is shared by all instances of the form.
        /// </summary>
        static Timer mIdleTimer;

        DateTime mProductCharged = DateTime.MinValue;
        bool mChargedAsDouble = false;
        bool mAutoPost = false;
        bool mDontShowClosePopup = false;
        int mResID = -1;

        List<int> mChargedCategoryIDs = null;
        List<int> mChargedSubCategoryIDs = null;

        /// <summary>
        /// Three labels for the delivery button, ordered new delivery, change or view delivery,
        /// then take-out view.
        /// </summary>
        string[] mDeliveryBtnText = { "New Delivery", "Change / View Delivery", "View Take Out" };

        bool mAlreadyClosed = false;
        bool result = false;

        BrameviaMonthRates mMonthRate;

        #region ActionButtons

        /// <summary>
        /// Win32 spooler entry points; a raw print job opens the printer, starts a document and a
        /// page, writes, then ends page and document and closes the handle, in that order.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("winspool.drv", EntryPoint = "OpenPrinter", CharSet = System.Runtime.InteropServices.CharSet.Unicode, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        private static extern long OpenPrinter(string pPrinterName, ref IntPtr phPrinter, int pDefault);

        [System.Runtime.InteropServices.DllImport("winspool.drv", EntryPoint = "StartDocPrinter", CharSet = System.Runtime.InteropServices.CharSet.Unicode, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        private static extern long StartDocPrinter(IntPtr hPrinter, Int32 Level, ref DOCINFO pDocInfo);

        [System.Runtime.InteropServices.DllImport("winspool.drv", EntryPoint = "StartPagePrinter", CharSet = System.Runtime.InteropServices.CharSet.Unicode, ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        private static extern long StartPagePrinter(IntPtr hPrinter);

        /// <summary>
        /// Two WritePrinter overloads exist: this one marshals a string as ANSI text, the next one
        /// writes a raw byte buffer from an IntPtr.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("winspool.drv", EntryPoint = "WritePrinter", CharSet = System.Runtime.InteropServices.CharSet.Ansi, ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        private static extern long WritePrinter(IntPtr hPrinter, string data, Int32 buf, ref Int32 pcWritten);
        
        [System.Runtime.InteropServices.DllImport("winspool.drv", EntryPoint = "WritePrinter", SetLastError = true, ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        public static extern bool WritePrinter(IntPtr hPrinter, IntPtr pBytes, Int32 dwCount, out Int32 dwWritten);

        [System.Runtime.InteropServices.DllImport("winspool.drv", EntryPoint = "EndPagePrinter", CharSet = System.Runtime.InteropServices.CharSet.Unicode, ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        private static extern long EndPagePrinter(IntPtr hPrinter);

        [System.Runtime.InteropServices.DllImport("winspool.drv", EntryPoint = "EndDocPrinter", CharSet = System.Runtime.InteropServices.CharSet.Unicode, ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        private static extern long EndDocPrinter(IntPtr hPrinter);

        [System.Runtime.InteropServices.DllImport("winspool.drv", EntryPoint = "ClosePrinter", CharSet = System.Runtime.InteropServices.CharSet.Unicode, ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        private static extern long ClosePrinter(IntPtr hPrinter);

        /// <summary>
        /// Imported from USBCR.DLL; calls fail at run time if that DLL is not found beside the
        /// program or on the search path.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("USBCR.DLL", EntryPoint = "OpenUSB")]
        public static extern long OpenUSB();

        [System.Runtime.InteropServices.DllImport("USBCR.DLL", EntryPoint = "CloseUSB")]
        public static extern long CloseUSB();

        [System.Runtime.InteropServices.DllImport("USBCR.DLL", EntryPoint = "DrawerOpen")]
        public static extern long DrawerOpen(long ID);

        bool mCheckForPrinter = true;
        #endregion

        /// <summary>
        /// Text used for separator entries, with mSeparatorIndexes recording the positions where
        /// they were placed.
        /// </summary>
        string mSeparatorText = "--------------------";
        List<int> mSeparatorIndexes = new List<int>();
        /// <summary>
        /// Maps each ActionsPanel control name to the location it had after loadLayout, filled once
        /// in the constructor.
        /// </summary>
        Dictionary<string, Point> mOriginalButtons = new Dictionary<string, Point>();

        Timer mRateTimer = null;
        /// <summary>
        /// On each tick it calls getRateNameID with true.
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e)
        {
            getRateNameID(true);
        }

        Timer mSearchTimer = null;
        /// <summary>
        /// Only direct children of the two panels and the children of their group boxes (plus
        /// ActionsPanel) are themed; controls nested deeper are not visited.
        /// </summary>
        private void setButtonColours()
        {
            foreach (Control ctrl in panelPosTab.Controls)
            {
                if (ctrl.GetType() == typeof(GroupBox))
                {
                    // Theme 1 gives group boxes and their contents black text; any other theme
                    // value gives white.
                    if (SdlCache.ActiveTerminal.PosTheme == 1)
                    {
                        ctrl.ForeColor = Color.Black;
                        foreach (Control ictrl in ctrl.Controls)
                            ictrl.ForeColor = Color.Black;
                    }
                    else
                    {
                        ctrl.ForeColor = Color.White;
                        foreach (Control ictrl in ctrl.Controls)
                            ictrl.ForeColor = Color.White;
                    }

                    // The comparison is on the exact runtime type, so only children that are plain
                    // Button instances get _Font and the theme here; derived button types are
                    // skipped.
                    foreach (Control ictrl in ctrl.Controls)
                    {
                        if (ictrl.GetType() == typeof(Button))
                        {
                            ictrl.Font = _Font;
                            setButtonTheme((PosButton)ictrl);
                        }
                    }
                }
                else if (ctrl.GetType() == typeof(PosButton))
                {
                    // Every top-level PosButton gets the large font, including the excluded ones
                    // below, which keep only their designer colours.
                    ctrl.Font = _FontLarge;
                    if (ctrl != buttonLogOff && ctrl != buttonDocketHome && ctrl != buttonSendOrder && ctrl != buttonDocket && ctrl != buttonCashHome && ctrl != buttonCreditCardHome && ctrl != buttonCashDrawer && ctrl != ProcessLogOffButton && ctrl != PayoutButton)
                    {
                        setButtonTheme((PosButton)ctrl);
                    }
                }
            }

            // The order screen uses the regular font; group boxes and ActionsPanel have their
            // PosButton children themed one level deep.
            foreach (Control ctrl in panelTabTrans.Controls)
            {
                // ActionsPanel is not a GroupBox but is handled in the same branch.
                if (ctrl.GetType() == typeof(GroupBox) || ctrl == ActionsPanel)
                {
                    foreach (Control ictrl in ctrl.Controls)
                    {
                        if (ictrl.GetType() == typeof(PosButton))
                        {
                            ictrl.Font = _Font;
                            if (ictrl != buttonSendOrder && ictrl != buttonDocket && ictrl != ProcessLogOffButton)
                            {
                                setButtonTheme((PosButton)ictrl);
                            }
                        }
                    }
                }
                else if (ctrl.GetType() == typeof(PosButton))
                {
                    // SeparatorButton is skipped before the font is set, so it keeps both its
                    // designer font and colours.
                    if (ctrl == SeparatorButton)
                        continue;
                    
                    ctrl.Font = _Font;
                    // Navigation and more-items buttons, send order, docket and process log-off
                    // get the font but not the theme.
                    if (ctrl != buttonBack && ctrl != buttonMoreCategories && ctrl != buttonMoreSubCategories && ctrl != buttonMoreProducts && ctrl != buttonSendOrder && ctrl != buttonDocket && ctrl != ProcessLogOffButton)
                    {
                        setButtonTheme((PosButton)ctrl);
                    }
                }
            }
        }

        #region Login Stuff

        Panel ActionsPanel;
        Label WaiterLabel;

        int mFINGER = 0;
        /// <summary>
        /// Plain wrapper over mFINGER with no checks on the value.
        /// </summary>
        public int FINGER { get { return mFINGER; } set { mFINGER = value; } }

        #endregion

        PosButton ProcessLogOffButton;

        RadioButton ClosedOnRadioButton;
        RadioButton CreatedOnRadioButton;
        PosButton ClearSearchButton;

        /// <summary>
        /// Static and read in the constructor to choose how the login is shown.
        /// </summary>
        static int mRESUserID = 0;

        PosButton ReInstateButton;

        /// <summary>
        /// Static; whatever it holds when the constructor runs is copied to VersionLabel, so it
        /// must be set before the form is created.
        /// </summary>
        static string VersionNumber;
        Label VersionLabel;

        PosButton SeparatorButton;

        bool selectScreenCancelled = false;

        System.Collections.Generic.List<SdlPOSRateRules> mPOSRateRules = null;

        bool mSkipAllModifiers = false;
                
        PosButton ReCalcButton;
        PosButton ReCalcSearchButton;

        Label labelTerminalUser;
        List<PosButton> mCloseButtons;
        List<PosButton> mNewActionButtons;

        PosButton PayoutButton;

        bool mIsQuickClose;
        bool mLoadingTransactions;

        PosButton PosRemotebutton;
        PosButton PosLordaliaSbutton;

        int mSuperVisorUserID;

        PosButton Supportbutton;

        static SulWaitDiag mSplash;

        Panel panel1;
        PictureBox pictureBox3;
        PictureBox pictureBox2;

        PosButton RepostButton;

        /// <summary>
        /// Set only by setupRemoteRes, so it stays null when the database is inactive.
        /// </summary>
        IRemoteRes mRemoteRes;

        SulValidate mSulValidate;
        SelectedSearchItem mSelectedSearchItem;

        #region Controls
        /// <summary>
        /// Fields from here down are the form's controls, created and placed by
        /// InitializeComponent.
        /// </summary>
        IContainer components;

        PosButton buttonNewTable;
        PosButton buttonLogOff;
        PosButton buttonCashsale;
        ListView TabsListView;
        PosButton buttonDeleteTable;
        ListView TransactionsListView;
        ColumnHeader columnHeader1;
        ColumnHeader columnHeader2;
        ColumnHeader columnHeader3;
        ColumnHeader TotalHeader;
        PosButton buttonAddTip;
        PosButton buttonChangeQty;
        PosButton buttonCloseTable;
        Label labelOpenTable;
        PosButton buttonSendOrder;
        PosButton buttonDocket;
        PosButton buttonRepeat;
        PosButton buttonSplitTable;
        PosButton buttonVoid;
        PictureBox pictureBox1;
        PosButton buttonTakeOut;
        PosButton buttonCloseAccount;
        PosButton buttonCloseRoom;
        PosButton buttonChangeStaff;
        PosButton buttonChangeCovers;
        PosButton buttonClosed;
        PosButton buttonSettings;
        PosButton buttonCashUp;
        PosButton buttonCheque;
        PosButton buttonCreditCard;
        PosButton buttonCash;
        Elegant.Ui.Panel panelTabTrans;
        PosButton buttonBack;
        PosButton buttonDiscount;
        Panel panelCategories;
        Panel panelSubCategories;
        Panel panelProducts;
        PosButton buttonMoreSubCategories;
        PosButton buttonMoreCategories;
        PosButton buttonMoreProducts;
        PosButton buttonCashDrawer;
        Label labelTerminalInfo;
        Elegant.Ui.Panel panelPosTab;
        PosButton buttonRenameTable;
        Timer Timer1;
        Label labelDateTime;
        PosButton buttonDocketHome;
        PosButton buttonCreditCardHome;
        PosButton buttonCashHome;
        Label BalanceAmountLabel;
        Timer PrinterTimer;
        DateTimePicker StartDateTimePicker;
        Label StartDateLabel;
        DateTimePicker EndDateTimePicker;
        Label EndDateLabel;
        PosButton DateSearchButton;
        GroupBox SearchGroupBox;
        GroupBox groupBox2;
        Timer NoteTimer;
        PosButton buttonNotes;
        ColumnHeader TimeStampHeader;
        TextBox textBoxBarCode;
        PosButton buttonCharge;
        PosButton buttonNewInHouseTables;
        PosButton buttonDelivery;
        ColumnHeader hdrSellingOptions;
        ColumnHeader hdrReservationID;
        ListView searchedProductsListView;
        ColumnHeader mName;
        ColumnHeader mDescr;
        ColumnHeader mUnit;
        ColumnHeader mPrice;
        ColumnHeader mQty;
        ColumnHeader mBarcode;
        Panel SearchPanel;
        PosButton SearchPanelCancelBtn;
        PosButton SearchPanelAddBtn;
        Label searchPanelLabel;
        Label label1;
        PosButton SearchQtyMoreBtn;
        PosButton SearchQtyLessBtn;
        #endregion
    }
}
