using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Windows.Forms;
using Enterprise.Tests.RES;
using Enterprise.Tests.SqlServer;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Structs;

namespace Enterprise.Tests.RESSetup2
{
    /// <summary>
    /// The RES window's in-test LordaliaServer for the stock, commission, room status, interface, export, tips
    /// and channel screens: their SQL (GetDataSet/SetDataSet) runs on database/schema.sql in the SQL Server
    /// stand-in, and the typed operations they call work on the same tables. Storage areas Bar (1) and Store
    /// (2); stock products Cola (1001, re-order at 10) and Wine (1002, at 2); agent Sun Tours (50). The window's
    /// operations and cache lists are put back on Dispose.
    /// </summary>
    public class ScreenDb : IDisposable
    {
        public readonly ResWindow Window;
        public readonly List<string> Activities = new List<string>();
        public readonly List<BrameviaTransaction> Saved = new List<BrameviaTransaction>();
        private readonly SqlServerFixture mDb;
        private readonly Dictionary<string, Func<object[], object>> mOps;
        private readonly List<BrameviaProduct> mProducts = SdlCache.Products;
        private readonly List<BrameviaRateName> mRateNames = SdlCache.RateNames;
        private readonly List<Form> mForms = new List<Form>();

        public ScreenDb(ResWindow pWindow, SqlServerFixture pDb)
        {
            Window = pWindow;
            mDb = pDb;
            Window.LogIn("anna", "Secret1");
            foreach (string table in new[] { "SdTransactions", "SdReservations", "SdContacts", "SdlGoodsOnHand", "SdlIssuedStock", "SdlAgentRates", "SdAccounts",
                                             "SxInvoiceTransaction", "GarletorProducts", "GarletorProductStatuses", "SdlAccountingExports", "SdlGLCodes",
                                             "SdChannels", "SdVenueChannels", "SxChannelRooms" })
                Sql("DELETE FROM " + table);
            Dictionary<string, Func<object[], object>> ops = Window.Server.Ops;
            mOps = new Dictionary<string, Func<object[], object>>(ops);
            ops["GetDataSet1"] = a => Query((string)a[0]);
            ops["GetDataSet2"] = a => Query((string)a[0], ((List<DBParam>)a[1]).SelectMany(p => new[] { p.Name, p.Value }).ToArray());
            ops["SetDataSet1"] = a => Sql((string)a[0]);
            ops["SetDataSet2"] = a => Sql((string)a[0], ((List<DBParam>)a[1]).SelectMany(p => new[] { p.Name, p.Value }).ToArray());
            ops["AddActivity"] = a => { Activities.Add((string)a[0]); return null; };
            ops["LoadTransaction"] = a => new BrameviaTransaction { TransactionID = -1, AccountID = -1, ReservationID = -1 };
            ops["LoadTransaction1"] = a =>
            {
                DataRow r = Query("SELECT * FROM SdTransactions WHERE TransactionID=@ID", "@ID", a[1]).Tables[0].Rows[0];
                a[0] = new BrameviaTransaction { TransactionID = (int)r["TransactionID"], Amount = SdlDB.SQLGetDecimal(r["Amount"]), AccountID = SdlDB.SQLGetId(r["AccountID"]),
                    ReservationID = SdlDB.SQLGetId(r["ReservationID"]), ProductID = SdlDB.SQLGetId(r["ProductID"]), Tip_UserID = SdlDB.SQLGetId(r["Tip_UserID"]) };
                return true;
            };
            ops["SaveNewTransaction"] = a =>
            {
                BrameviaTransaction t = (BrameviaTransaction)a[0];
                Saved.Add(t);
                t.TransactionID = Convert.ToInt32(Query("INSERT INTO SdTransactions (AccountID,ReservationID,Amount,ExpenseTypeID,Comments,DateEffective,UserID) OUTPUT inserted.TransactionID"
                    + " VALUES (@A,@R,@Amount,@E,@C,@D,@U)", "@A", t.AccountID, "@R", t.ReservationID, "@Amount", t.Amount, "@E", t.ExpenseTypeID, "@C", t.Comments ?? "",
                    "@D", t.DateEffective, "@U", t.UserID).Tables[0].Rows[0][0]);
                return true;
            };
            SdlCache.Products = mProducts.Concat(new[] {
                new BrameviaProduct { ProductID = 1001, Name = "Cola", IsStockItem = true, IsActive = true, ReOrderLevel = 10 },
                new BrameviaProduct { ProductID = 1002, Name = "Wine", IsStockItem = true, IsActive = true, ReOrderLevel = 2 } }).ToList();
            SdlCache.StorageAreas = new List<StorageArea> { new StorageArea { AreaID = 1, Name = "Bar", IsActive = true }, new StorageArea { AreaID = 2, Name = "Store", IsActive = true } };
            SdlCache.Accounts = new List<AccountsStruct> { new AccountsStruct { mAccountID = 50, mName = "Sun Tours", mIsActive = true } };
            SdlCache.RateNames = new List<BrameviaRateName> { new BrameviaRateName { RateNameID = 1, Name = "Rack rate", IsActive = true } };
        }

        public DataSet Query(string pSql, params object[] pParams)
        {
            using (SqlConnection c = mDb.Open())
            {
                DataSet ds = new DataSet();
                new SqlDataAdapter(command(c, pSql, pParams)).Fill(ds);
                return ds;
            }
        }

        public object Sql(string pSql, params object[] pParams)
        {
            using (SqlConnection c = mDb.Open()) return command(c, pSql, pParams).ExecuteNonQuery();
        }

        /// <summary>Sql as a void operation's answer.</summary>
        public object Void(string pSql, params object[] pParams)
        {
            Sql(pSql, pParams);
            return null;
        }

        private static SqlCommand command(SqlConnection pConnection, string pSql, object[] pParams)
        {
            SqlCommand cmd = new SqlCommand(pSql, pConnection);
            for (int i = 0; i + 1 < pParams.Length; i += 2) cmd.Parameters.AddWithValue((string)pParams[i], pParams[i + 1] ?? DBNull.Value);
            return cmd;
        }

        /// <summary>The rows pSql reads, each as its values joined by "|".</summary>
        public string[] Rows(string pSql, params object[] pParams)
        {
            return Query(pSql, pParams).Tables[0].Rows.Cast<DataRow>().Select(r => string.Join("|", r.ItemArray.Select(v => v is decimal ? ((decimal)v).ToString("0.00") : Convert.ToString(v)))).ToArray();
        }

        public T Open<T>(T pForm) where T : Form
        {
            mForms.Add(pForm);
            pForm.Show();
            Application.DoEvents();
            return pForm;
        }

        public static IEnumerable<Control> All(Control pParent)
        {
            foreach (Control c in pParent.Controls)
            {
                yield return c;
                foreach (Control cc in All(c)) yield return cc;
            }
        }

        public static T Find<T>(Form pForm, int pIndex = 0) where T : Control
        {
            return All(pForm).OfType<T>().ElementAt(pIndex);
        }

        /// <summary>The list's rows, each as its cells' texts joined by "|".</summary>
        public static string[] Rows(Form pForm)
        {
            return Find<ListView>(pForm).Items.Cast<ListViewItem>().Select(i => string.Join("|", i.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text))).ToArray();
        }

        /// <summary>Selects the rows of the ids given and presses the button.</summary>
        public static void Press(Form pForm, string pButton, params int[] pSelect)
        {
            foreach (ListViewItem item in Find<ListView>(pForm).Items) item.Selected = pSelect.Contains((int)item.Tag);
            Click(pForm, pButton);
        }

        public static void Click(Form pForm, string pButton)
        {
            All(pForm).OfType<Button>().First(b => b.Text == pButton).PerformClick();
            Application.DoEvents();
        }

        public static string Message(Form pForm)
        {
            return All(pForm).OfType<Label>().Last().Text;
        }

        public void Dispose()
        {
            foreach (Form f in mForms) f.Dispose();
            Window.Server.Ops.Clear();
            foreach (KeyValuePair<string, Func<object[], object>> op in mOps) Window.Server.Ops[op.Key] = op.Value;
            SdlCache.Products = mProducts;
            SdlCache.RateNames = mRateNames;
            SdlCache.StorageAreas = new List<StorageArea>();
            SdlCache.Accounts = new List<AccountsStruct>();
            SdlCache.ResetVenue();
        }
    }
}
