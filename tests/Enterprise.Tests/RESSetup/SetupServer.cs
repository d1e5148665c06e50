using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Enterprise.Tests.RES;
using JalvaVel;
using JalvaVel.LordaliaWCF;

namespace Enterprise.Tests.RESSetup
{
    /// <summary>
    /// The RES window on LordaliaServer (RealRes) for the setup, accounting, report and stock screens, with the
    /// report templates in a folder of the test's own. What these screens add beyond ServerFixture's venue (payment
    /// types, accounts, users, rooms, stock, budgets...) is taken out again when the test is done.
    /// </summary>
    public class SetupServer : IDisposable
    {
        public readonly RealRes R;
        public readonly string Reports = Path.Combine(Path.GetTempPath(), "ressetup-" + Guid.NewGuid().ToString("N")) + "/";
        private readonly string mOldReports = SdlDB.DefaultReportsPath;
        private SdlVenueInfo mVenue;

        public SetupServer(ResWindow pWindow)
        {
            R = new RealRes(pWindow);
            Directory.CreateDirectory(Reports + "Temp");
            Directory.CreateDirectory(Reports + "Custom/Temp");
            foreach (string f in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Reports")))
                File.Copy(f, Reports + Path.GetFileName(f));
            SdlDB.DefaultReportsPath = Reports;
        }

        public ResWindow Window
        {
            get { return R.Window; }
        }

        /// <summary>The venue's settings as they are now are put back when the test is done.</summary>
        public void KeepVenue()
        {
            mVenue = R.S.GetActiveVenue();
        }

        /// <summary>The first value pSql reads through the service.</summary>
        public object Scalar(string pSql)
        {
            return R.Column(pSql).FirstOrDefault();
        }

        /// <summary>The rows a grid of the screen shows, each as its cells' texts.</summary>
        public static List<string[]> Rows(DataGridView pGrid)
        {
            return pGrid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells.Cast<DataGridViewCell>().Where(c => c.OwningColumn.Visible)
                .Select(c => Convert.ToString(c.FormattedValue)).ToArray()).ToList();
        }

        public static T Find<T>(Control pParent, Func<T, bool> pWhich = null) where T : Control
        {
            foreach (Control c in pParent.Controls)
            {
                if (c is T && (pWhich == null || pWhich((T)c))) return (T)c;
                if (c is UpDownBase) continue;
                T found = Find(c, pWhich);
                if (found != null) return found;
            }
            return null;
        }

        public static T Shown<T>(T pForm) where T : Form
        {
            pForm.Show();
            Application.DoEvents();
            return pForm;
        }

        public static void Click(Control pParent, string pButton)
        {
            Find<Button>(pParent, b => b.Text == pButton).PerformClick();
            Application.DoEvents();
        }

        public void Dispose()
        {
            if (mVenue != null) R.S.SaveVenueInfo(ref mVenue, 7);
            R.Sql(string.Join(";", "DELETE FROM SdlPaymentTypes WHERE PaymentTypeID>1", "DELETE FROM SdAccounts WHERE AccountID NOT IN (1,41)", "DELETE FROM SdUsers WHERE UserID<>7",
                "DELETE FROM SdlProducts WHERE ProductID>=500 OR Name='104'", "DELETE FROM SdProducts", "DELETE FROM SdlBudgets", "DELETE FROM GarletorGLCodes", "DELETE FROM SdlGoodsOnHand",
                "DELETE FROM SdlGoodsReceivedHeader", "DELETE FROM SdlGoodsReceivedDetail", "DELETE FROM SdlPurchaseOrderHeader", "DELETE FROM SdlPurchaseOrderDetail", "DELETE FROM SdlMonthEnds",
                "DELETE FROM SdlCurrencies", "DELETE FROM SdlStorageAreas", "DELETE FROM SdlStockTransfer", "DELETE FROM SdlStockMovements", "DELETE FROM SdVenues WHERE VenueID>1", "DELETE FROM SdRooms"));
            SdlDB.DefaultReportsPath = mOldReports;
            R.Dispose();
            Directory.Delete(Reports, true);
        }
    }
}
