using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Enterprise.Tests.RES;
using Enterprise.Tests.SqlServer;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Structs;

namespace Enterprise.Tests.RESSetup
{
    /// <summary>
    /// The RES window's in-test LordaliaServer for the setup, accounting, report and stock screens: their SQL
    /// (GetDataSet/SetDataSet) runs on the SQL Server stand-in's database/schema.sql, and the typed operations they
    /// call are answered on the same tables (a saved transaction is a row of SdTransactions...), the others with blank
    /// data. It is SdlDB's server while it lives; the window's ops and SdlDB's server are put back on Dispose.
    /// </summary>
    public class SetupServer : IDisposable
    {
        public readonly ResWindow Window;
        public readonly SqlServerFixture Sql;
        public readonly string Reports = Path.Combine(Path.GetTempPath(), "ressetup-" + Guid.NewGuid().ToString("N")) + "/";
        private readonly Dictionary<string, Func<object[], object>> mOld;
        private readonly string mOldReports = SdlDB.DefaultReportsPath;
        private static readonly System.Reflection.FieldInfo mServer = typeof(SdlDB).GetField("mDBServer", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
        private readonly object mOldServer = mServer.GetValue(null);

        public SetupServer(ResWindow pWindow, SqlServerFixture pSql)
        {
            Window = pWindow;
            mServer.SetValue(null, pWindow.Server.GetTransparentProxy());
            pWindow.LogIn("anna", "Secret1");
            // Other tests may leave no user active behind the logged-in window.
            if (SdlCache.ActiveUser == null) SdlCache.ActiveUser = SdlCache.GetUserFromUserID(7);
            Sql = pSql;
            mOld = new Dictionary<string, Func<object[], object>>(pWindow.Server.Ops);
            Dictionary<string, Func<object[], object>> ops = pWindow.Server.Ops;
            // The window's own answers stay (its lists, chart, project...); what other tests of the window set is undone.
            string[] window = { "GetDataSet1", "GetDataSet2", "LoadCalendarReservations", "LoadProject", "MayRunApp", "CountRows", "LoadAllNotes", "LogOut", "SaveUser" };
            foreach (System.Reflection.MethodInfo m in typeof(ILordaliaServer).GetMethods().Where(m => !m.Name.StartsWith("LoadAll") && !window.Contains(m.Name)))
            {
                Type type = m.ReturnType;
                ops[m.Name] = a => Support.DocumentServer.Blank(type);
            }
            ops["GetDataSet1"] = a => Query((string)a[0], null);
            ops["GetDataSet2"] = a => Query((string)a[0], (List<DBParam>)a[1]);
            ops["SetDataSet1"] = a => Execute((string)a[0]);
            ops["SetDataSet2"] = a => Execute((string)a[0], ((List<DBParam>)a[1]).SelectMany(p => new[] { p.Name, p.Value }).ToArray());
            ops["LoadTransaction"] = a => new BrameviaTransaction { AccountID = -1, ReservationID = -1, DateEffective = DateTime.Now };
            ops["SaveNewTransaction"] = a =>
            {
                BrameviaTransaction t = (BrameviaTransaction)a[0];
                t.TransactionID = Convert.ToInt32(Scalar("INSERT INTO SdTransactions (ReservationID, AccountID, ContactID, Amount, PaymentTypeID, ExpenseTypeID, ProductID, Comments, PayoutReason, DateEffective, UserID, Tip_UserID, TipPaid) " +
                    "OUTPUT inserted.TransactionID VALUES (@R, @A, @C, @Amount, @P, @E, @Prod, @Comments, @Reason, @Date, @U, @Tip, 0)", "@R", t.ReservationID, "@A", t.AccountID, "@C", t.ContactID,
                    "@Amount", t.Amount, "@P", t.PaymentTypeID, "@E", t.ExpenseTypeID, "@Prod", t.ProductID, "@Comments", t.Comments, "@Reason", t.PayoutReason, "@Date", t.DateEffective, "@U", t.UserID, "@Tip", t.Tip_UserID));
                return true;
            };
            ops["UpdateBalances"] = a => { Execute("UPDATE SdReservations SET BalanceGuest=(SELECT ISNULL(SUM(Amount),0) FROM SdTransactions T WHERE T.ReservationID=SdReservations.ReservationID), BalanceCompany=0 WHERE ReservationID=@R", "@R", a[0]); return null; };
            ops["LoadReservation1"] = a => new BrameviaReservation { ReservationID = Convert.ToInt32(Scalar("SELECT ISNULL(MAX(ReservationID),-1) FROM SdReservations WHERE ReservationID=@R", "@R", a[0])) };
            ops["GetContactID"] = a => Convert.ToInt32(Scalar("SELECT ISNULL(MAX(ContactID),-1) FROM SdReservations WHERE ReservationID=@R", "@R", a[0]));
            ops["AddActivity"] = a => null;
            ops["GetnextValueSequence"] = a =>
            {
                int next = Convert.ToInt32(Scalar("SELECT NextValue FROM SsSequences WHERE TableName=@T", "@T", a[0]));
                Execute("UPDATE SsSequences SET NextValue=NextValue+1 WHERE TableName=@T", "@T", a[0]);
                return next;
            };
            ops["LoadContact"] = a => Support.DocumentServer.Blank<SdlContact>();
            ops["LoadReservation"] = a => Support.DocumentServer.Blank<BrameviaReservation>();
            ops["GetGroupReservations"] = a => null;
            SdlVenueInfo venue = Support.DocumentServer.Blank<SdlVenueInfo>();
            venue.Name = "Hill Lodge";
            venue.VenueID = 1;
            ops["GetActiveVenue"] = a => venue;
            SdlCache.ResetVenue();
            SdlCache.Payments = new List<SdlPaymentType> { new SdlPaymentType { PaymentTypeID = 1, Name = "Cash", IsActive = true }, new SdlPaymentType { PaymentTypeID = 2, Name = "Card", IsActive = true } };
            Directory.CreateDirectory(Reports + "Temp");
            Directory.CreateDirectory(Reports + "Custom/Temp");
            foreach (string f in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Reports")))
                File.Copy(f, Reports + Path.GetFileName(f));
            SdlDB.DefaultReportsPath = Reports;
        }

        /// <summary>
        /// The rows of a query. A query of a table that database/schema.sql lacks gets no rows, as the RES window's
        /// own server gives.
        /// </summary>
        public DataSet Query(string pSql, List<DBParam> pParams)
        {
            using (SqlConnection c = Sql.Open())
            {
                SqlCommand cmd = new SqlCommand(pSql, c);
                foreach (DBParam p in pParams ?? new List<DBParam>()) cmd.Parameters.Add(p.Name, p.DBType).Value = p.Value ?? DBNull.Value;
                DataSet ds = new DataSet();
                try { new SqlDataAdapter(cmd).Fill(ds); }
                catch (SqlException e) when (e.Message.StartsWith("Invalid object name")) { ds.Tables.Add(); }
                return ds;
            }
        }

        /// <summary>Runs SQL with name, value pairs as its parameters; the rows it changed.</summary>
        public int Execute(string pSql, params object[] pParams)
        {
            using (SqlConnection c = Sql.Open()) return command(c, pSql, pParams).ExecuteNonQuery();
        }

        public object Scalar(string pSql, params object[] pParams)
        {
            using (SqlConnection c = Sql.Open()) return command(c, pSql, pParams).ExecuteScalar();
        }

        public DataTable Table(string pSql, params object[] pParams)
        {
            using (SqlConnection c = Sql.Open())
            {
                DataSet ds = new DataSet();
                new SqlDataAdapter(command(c, pSql, pParams)).Fill(ds);
                return ds.Tables[0];
            }
        }

        private static SqlCommand command(SqlConnection pConnection, string pSql, object[] pParams)
        {
            SqlCommand cmd = new SqlCommand(pSql, pConnection);
            for (int i = 0; i + 1 < pParams.Length; i += 2) cmd.Parameters.AddWithValue((string)pParams[i], pParams[i + 1] ?? DBNull.Value);
            return cmd;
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

        /// <summary>
        /// Runs pAction, answering each modal window it opens: pLook sees the window (shown, with its data), then it
        /// is closed (and disposed once pAction is done). The windows' titles, in order.
        /// </summary>
        public static List<string> Dialogs(Action pAction, Action<Form> pLook = null)
        {
            List<string> shown = new List<string>();
            List<Form> forms = new List<Form>();
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += (o, e) =>
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible).ToArray())
                {
                    timer.Stop();
                    shown.Add(form.Text);
                    forms.Add(form);
                    try { if (pLook != null) pLook(form); }
                    finally { form.Close(); timer.Start(); }
                }
            };
            timer.Start();
            try { pAction(); }
            finally
            {
                timer.Dispose();
                foreach (Form form in forms) form.Dispose();
            }
            return shown;
        }

        public static void Click(Control pParent, string pButton)
        {
            Find<Button>(pParent, b => b.Text == pButton).PerformClick();
        }

        public void Dispose()
        {
            Window.Server.Ops.Clear();
            foreach (KeyValuePair<string, Func<object[], object>> op in mOld) Window.Server.Ops[op.Key] = op.Value;
            SdlDB.DefaultReportsPath = mOldReports;
            SdlCache.ResetVenue();
            mServer.SetValue(null, mOldServer);
            Directory.Delete(Reports, true);
        }
    }
}
