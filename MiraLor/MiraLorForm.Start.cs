using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Enums;
using JalvaVel.LordaliaWCF.Structs;
using SulUtils;
using static JalvaVel.SdlDB;

namespace MiraLor
{
    /// <summary>
    /// The start of the POS and the members its pieces call: log on and off, the table list, the terminal's
    /// details and the rights checks.
    /// </summary>
    public partial class MiraLorForm : Form
    {
        /// <summary>
        /// Connects to the server as the other programs do and runs the POS. RES starts it with the logged-on
        /// RES user's id as the first argument, which logs that user on without the login screen.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            try
            {
                mSplash = new SulWaitDiag("Loading the point of sale...", "Lordalia POS");
                SdlDB keepDllInMem = new SdlDB(ShAppTypes.POS);
                SdlDB.Active = true;
                SdlCache cache = new SdlCache(true);
                VersionNumber = "Version " + AssemblyName.GetAssemblyName(Application.ExecutablePath).Version;
                if (args.Length > 0) int.TryParse(args[0], out mRESUserID);
                Application.EnableVisualStyles();
                Application.Run(new MiraLorForm());
            }
            catch (Exception ex)
            {
                if (mSplash != null) mSplash.kill();
                if (!SdlDB.CheckServerError(ex))
                    SulException.showException(new Exception("Unexpected error executing Lordalia POS", ex), null, "Error");
            }
        }

        #region Login

        /// <summary>
        /// pRESUser logs on the user RES passed on the command line; otherwise the login screen is shown over
        /// the home screen and the POS waits for ShLoginOK.
        /// </summary>
        private void showLogin(bool pRESUser)
        {
            NoteTimer.Stop();
            PrinterTimer.Stop();
            panelTabTrans.Visible = false;
            panelPosTab.Visible = true;
            if (pRESUser && SdlCache.GetUserFromUserID(mRESUserID) != null)
            {
                SdlCache.ActiveUser = SdlCache.GetUserFromUserID(mRESUserID);
                ShLoginOK(mRESUserID);
                return;
            }
            panelPosTab.Enabled = false;
            if (mLogin == null) mLogin = new SuhUserLogin(SdlCache.ActiveVenueID);
            Controls.Add(mLogin);
            mLogin.SuhUserLoginShow(this);
        }

        private void ShLoginOK(int pUserID)
        {
            if (SdlCache.ActiveUserID != pUserID) SdlCache.ActiveUser = SdlCache.GetUserFromUserID(pUserID);
            if (mLogin != null) mLogin.Visible = false;
            panelPosTab.Enabled = true;
            labelTerminalUser.Text = WaiterLabel.Text = SdlCache.DisplayName(pUserID);
            mSelectedPosTabID = -1;
            getRateNameID(true);
            loadTabs();
            NoteTimer.Start();
            PrinterTimer.Start();
        }

        private void ShQuit()
        {
            Application.Exit();
        }

        /// <summary>
        /// Logs the user on by fingerprint: the finger on the reader (SDKSampleCSharp's Scan) must be the one on record
        /// for that user.
        /// </summary>
        private void FingerprintLogin(int pUserID)
        {
            if (pUserID <= 0 || SdlCache.GetUserFromUserID(pUserID) == null) return;
            SDKSampleCSharp.Scan scan = new SDKSampleCSharp.Scan();
            scan.Compare();
            if (scan.userID == pUserID) ShLoginOK(pUserID);
        }

        private void buttonLogOff_Click(object sender, EventArgs e)
        {
            updatePosTabHeldByUserID(mSelectedPosTabID, false);
            showLogin(false);
        }

        #endregion

        #region Rights

        private bool isPosAdmin()
        {
            return SdlCache.ActiveUser != null && (SdlCache.ActiveUser.IsSuperUser || SdlCache.ActiveUserMayExecute(AccessLevel.SupportManagerFunctions));
        }

        private bool IsPostAdminOrHasVoidRights()
        {
            return isPosAdmin() || SdlCache.ActiveUserMayExecute((int)ShSecurity.Medium.POSVoidTran);
        }

        private bool mayViewClosedTables()
        {
            buttonClosed.Enabled = isPosAdmin() || SdlCache.ActiveUserMayExecute(1009);
            return buttonClosed.Enabled;
        }

        /// <summary>
        /// A closed table may be opened again unless it was deleted or a credit note was made from it.
        /// </summary>
        private bool mayReInstateTable(int pPosTabID)
        {
            BrameviaPosTab tab = new BrameviaPosTab();
            DBServer.LoadPosTab1(ref tab, pPosTabID);
            return tab.PosTabID > 0 && tab.Closed && !tab.IsDeleted && tab.CNOrigPosTabID <= 0
                && SQLGetId(SdlDB.GetDataSetTable(DBServer.GetDataSet2("SELECT COUNT(*) FROM SdPosTabs WHERE CNOrigPosTabID=@PosTabID",
                    new List<DBParam> { new DBParam { Name = "@PosTabID", DBType = SqlDbType.Int, Value = pPosTabID } })).Rows[0][0]) <= 0;
        }

        /// <summary>
        /// A closed table that went to a reservation or account of the remote reservation system can be
        /// posted there again.
        /// </summary>
        private bool mayRePostTable(int pPosTabID)
        {
            if (mRemoteRes == null || !mRemoteRes.IsActive() || mRemoteRes.SystemType != RemoteResTypeEnum.Semper) return false;
            BrameviaPosTab tab = new BrameviaPosTab();
            DBServer.LoadPosTab1(ref tab, pPosTabID);
            return tab.Closed && !tab.IsDeleted && (tab.ExternalReservationID > 0 || tab.ExternalAccountID > 0);
        }

        #endregion

        /// <summary>
        /// Loads this machine's POS terminal (its printers per category) and shows its number, name and rate.
        /// </summary>
        private void setTerminalInfo()
        {
            mPosTerm = SdlCache.ActiveTerminal.POSTerminalID > 0 ? DBServer.LoadTerminal(SdlCache.ActiveTerminal.POSTerminalID) : null;
            if (mPosTerm == null)
                mPosTerm = new BrameviaTerminal { PosTerminalID = -1, TermNo = SdlCache.ActiveTerminal.TerminalNo, TermName = "", Printer = "" };
            if (mPosTerm.CategoryStoragePrinterList == null) mPosTerm.CategoryStoragePrinterList = new List<CategoryStoragePrinter>();
            int rateNameID = SdlCache.ActiveTerminal.RateNameID > 0 ? SdlCache.ActiveTerminal.RateNameID : SdlCache.ActiveVenueDefaultRateNameID;
            labelTerminalInfo.Text = "Terminal : " + SdlCache.ActiveTerminal.TerminalNo + " " + (mPosTerm.TermName ?? "")
                + "\nRate : " + SdlCache.GetRateName(rateNameID);
        }

        /// <summary>
        /// Lists the open tables, or in the closed view the closed ones created or closed between the two
        /// dates, with their covers, times, staff and balance. pPosTabID is selected when listed, and
        /// useActiveZoom opens it.
        /// </summary>
        private void loadTabs(int pPosTabID = -1, bool useActiveZoom = false)
        {
            if (!SdlDB.Active) return;
            string sql = "SELECT T.PosTabID, T.Name, T.Covers, T.DateCreated, T.UserID, T.Closed_Date," +
                " (SELECT SUM(X.Amount) FROM SdTransactions X (NOLOCK) WHERE X.PosTabID=T.PosTabID AND X.Cancel_TransactionID IS NULL" +
                " AND X.ReservationID IS NULL AND X.AccountID IS NULL)" +
                " FROM SdPosTabs T (NOLOCK) WHERE T.Closed=@closed";
            List<DBParam> parms = new List<DBParam> { new DBParam { Name = "@closed", DBType = SqlDbType.Bit, Value = mShowDeletedTables } };
            if (mShowDeletedTables)
            {
                sql += ClosedOnRadioButton.Checked ? " AND T.Closed_Date >= @start AND T.Closed_Date < @end" : " AND T.DateCreated >= @start AND T.DateCreated < @end";
                parms.Add(new DBParam { Name = "@start", DBType = SqlDbType.DateTime, Value = StartDateTimePicker.Value.Date });
                parms.Add(new DBParam { Name = "@end", DBType = SqlDbType.DateTime, Value = EndDateTimePicker.Value.Date.AddDays(1) });
            }
            sql += " ORDER BY T.DateCreated";

            TabsListView.BeginUpdate();
            TabsListView.Items.Clear();
            ListViewItem selected = null;
            foreach (DataRow row in SdlDB.GetDataSetTable(DBServer.GetDataSet2(sql, parms)).Rows)
            {
                int id = SQLGetId(row[0]);
                ListViewItem item = new ListViewItem(SQLGetString(row[1]));
                item.SubItems.Add(SQLGetString(row[2]));
                item.SubItems.Add(SQLGetDateTime(row[3]).ToString("dd/MM/yyyy HH:mm"));
                item.SubItems.Add(SdlCache.DisplayName(SQLGetId(row[4])));
                item.SubItems.Add(mShowDeletedTables ? SQLGetDateTime(row[5]).ToString("dd/MM/yyyy HH:mm") : "");
                item.SubItems.Add(SQLGetDecimal(row[6]).ToString("0.00"));
                item.Tag = id;
                TabsListView.Items.Add(item);
                if (id == pPosTabID) selected = item;
            }
            TabsListView.EndUpdate();

            mSelectedPosTabID = -1;
            if (selected != null)
            {
                selected.Selected = true;
                selected.EnsureVisible();
                mSelectedPosTabID = pPosTabID;
            }
            doButtonsEnable();
            if (selected != null && useActiveZoom) openTable();
        }
    }
}
