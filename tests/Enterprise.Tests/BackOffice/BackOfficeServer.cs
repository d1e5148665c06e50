// Test helpers of the back-office forms: the in-test ILordaliaServer of Support/DocumentServer, whose SQL
// operations (GetDataSet1/2, SetDataSet1/2, CountRows) run the forms' SQL on the SQL Server stand-in holding
// database/schema.sql, and an answerer of the message boxes the forms show.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Enterprise.Tests.SqlServer;
using Enterprise.Tests.Support;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Enums;
using JalvaVel.LordaliaWCF.Structs;

namespace Enterprise.Tests.BackOffice
{
    /// <summary>The database of a test class (an xunit class fixture): a fresh stand-in.</summary>
    public sealed class BackOfficeDatabase : IDisposable
    {
        private readonly SqlServerFixture mSql = new SqlServerFixture();

        private SqlCommand command(SqlConnection pConnection, string pSql, IEnumerable<DBParam> pParams)
        {
            var cmd = new SqlCommand(pSql, pConnection);
            foreach (DBParam p in pParams ?? Enumerable.Empty<DBParam>())
                cmd.Parameters.Add(p.Name, p.DBType).Value = p.Value ?? DBNull.Value;
            return cmd;
        }

        public DataSet Query(string pSql, IEnumerable<DBParam> pParams = null)
        {
            using (var c = mSql.Open())
            {
                var ds = new DataSet();
                new SqlDataAdapter(command(c, pSql, pParams)).Fill(ds);
                return ds;
            }
        }

        public int Execute(string pSql, IEnumerable<DBParam> pParams = null)
        {
            using (var c = mSql.Open())
                return command(c, pSql, pParams).ExecuteNonQuery();
        }

        /// <summary>Runs SQL whose values are given as @0, @1...</summary>
        public void Exec(string pSql, params object[] pValues)
        {
            using (var c = mSql.Open())
            {
                var cmd = new SqlCommand(pSql, c);
                for (int i = 0; i < pValues.Length; i++) cmd.Parameters.AddWithValue("@" + i, pValues[i] ?? DBNull.Value);
                cmd.ExecuteNonQuery();
            }
        }

        public void Dispose() { mSql.Dispose(); }
    }

    /// <summary>
    /// One test's server: the forms' SQL goes to the database, every other operation is answered from
    /// Answers or blank. The active user is a super user; the application is RES unless set.
    /// </summary>
    public sealed class BackOfficeServer : IDisposable
    {
        public readonly DocumentServer Server = new DocumentServer();
        public readonly BackOfficeDatabase Db;
        public Dictionary<string, Func<object[], object>> Answers { get { return Server.Answers; } }
        private static readonly FieldInfo mCurrentApp = typeof(SdlDB).GetField("mCurrentApp", BindingFlags.NonPublic | BindingFlags.Static);
        private readonly object mOldApp = mCurrentApp.GetValue(null);

        public BackOfficeServer(BackOfficeDatabase pDb)
        {
            Db = pDb;
            Answers["GetDataSet1"] = a => pDb.Query((string)a[0]);
            Answers["GetDataSet2"] = a => pDb.Query((string)a[0], (List<DBParam>)a[1]);
            Answers["SetDataSet1"] = a => pDb.Execute((string)a[0]);
            Answers["SetDataSet2"] = a => pDb.Execute((string)a[0], (List<DBParam>)a[1]);
            Answers["CountRows"] = a => Convert.ToInt32(pDb.Query("SELECT COUNT(*) FROM " + a[0] + " " + a[1]).Tables[0].Rows[0][0]);
            SdlUser user = DocumentServer.Blank<SdlUser>();
            user.UserID = 1; user.Firstname = "Ann"; user.Lastname = "Manager"; user.IsActive = user.IsSuperUser = true;
            SdlCache.Users = new List<SdlUser> { user };
            SdlCache.ActiveUser = user;
            Answers["LoadUser"] = a => user;
        }

        public void App(ShAppTypes pApp) { mCurrentApp.SetValue(null, pApp); }

        public static BrameviaProduct Product(int pID, string pName, Action<BrameviaProduct> pSet = null)
        {
            var p = DocumentServer.Blank<BrameviaProduct>();
            p.ProductID = pID; p.Name = p.Description = pName; p.IsActive = true; p.ProductTypeID = 1001;
            pSet?.Invoke(p);
            return p;
        }

        public void Dispose()
        {
            mCurrentApp.SetValue(null, mOldApp);
            SdlCache.Users = new List<SdlUser>();
            SdlCache.StorageAreas = new List<StorageArea>();
            SdlCache.ExpenseTypes = new List<SdlExpenseType>();
            Server.Dispose();
        }
    }

    /// <summary>Answers every message box that opens while it lives (Yes/OK unless told) and keeps their texts.</summary>
    public sealed class Dialogs : IDisposable
    {
        public readonly List<string> Texts = new List<string>();
        private readonly Timer mTimer = new Timer { Interval = 30 };

        public Dialogs(DialogResult pAnswer = DialogResult.Yes)
        {
            mTimer.Tick += (s, e) =>
            {
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                {
                    Texts.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box));
                    Button[] buttons = (Button[])box.GetType().GetField("buttons", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
                    (buttons.FirstOrDefault(b => b != null && b.DialogResult == pAnswer) ?? buttons.First(b => b != null)).PerformClick();
                }
            };
            mTimer.Start();
        }

        public void Dispose() { mTimer.Dispose(); }
    }
}
