using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Enterprise.Tests.Server;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Structs;
using SuhCalndr;

namespace Enterprise.Tests.RES
{
    /// <summary>
    /// The RES window on LordaliaServer itself (ResWindow.Real) while a test runs: the stays, guests, transactions,
    /// invoices, quotes, notes and activities of the last test are gone, Ann Smith (contact 100) holds 101 from
    /// tomorrow for two nights as folio 500, SdlCache is the server's and anna is logged in. Disposing closes the
    /// test's screens and gives SdlDB the server it had before.
    /// </summary>
    public class RealRes : IDisposable
    {
        public readonly ResWindow Window;
        public readonly ServerFixture Db;
        private static readonly FieldInfo mServer = typeof(SdlDB).GetField("mDBServer", BindingFlags.NonPublic | BindingFlags.Static);
        private readonly object mOld = mServer.GetValue(null);

        public RealRes(ResWindow pWindow)
        {
            Window = pWindow;
            Db = pWindow.Real;
            Db.Sql(string.Join(";", new[] { "SdReservations", "SdContacts", "SdTransactions", "SdInvoices", "SxInvoiceTransaction", "SdQuotes", "SdQuoteProducts", "SdQuoteTransactions",
                "SdNotes", "SdlActivityLog" }.Select(t => "DELETE FROM " + t).Concat(new[] { "DELETE FROM SdlRateNames WHERE RateNameID>1", "DELETE FROM SdMonthRates WHERE RateNameID>1",
                "INSERT INTO SdContacts (ContactID,FirstName,LastName,IsActive) VALUES (100,'Ann','Smith',1)",
                "INSERT INTO SdReservations (ReservationID,VenueID,ContactID,ProductID,DateArrival,DateDepart,ReservationStatusID,IsActive,Adults,RateNameID) VALUES (500,1,100,11,'"
                + DateTime.Today.AddDays(1).ToString("yyyy-MM-dd") + "','" + DateTime.Today.AddDays(3).ToString("yyyy-MM-dd") + "',1,1,2,1)" })));
            mServer.SetValue(null, Db.Server);
            // SdlCache as the server first gave it (each call to the service takes a while under Mono).
            if (sRealCache == null)
            {
                new SdlCache(true);
                sRealCache = snapshot();
            }
            restore(sRealCache);
            SdlDB.appsProductsChanged(0);
            Application.DoEvents();
            if (!Window.LogIn("anna", "Secret1")) throw new InvalidOperationException("The test user could not log in.");
        }

        private static Dictionary<FieldInfo, object> sRealCache;
        private readonly Dictionary<FieldInfo, object> mOldCache = snapshot();

        private static Dictionary<FieldInfo, object> snapshot()
        {
            return typeof(SdlCache).GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Where(f => !f.IsInitOnly && !f.IsLiteral && !f.Name.StartsWith("mActiveUser"))
                .ToDictionary(f => f, f => copyOf(f.GetValue(null)));
        }

        private static void restore(Dictionary<FieldInfo, object> pCache)
        {
            foreach (KeyValuePair<FieldInfo, object> f in pCache) f.Key.SetValue(null, copyOf(f.Value));
        }

        /// <summary>A list is copied, so that what a test adds to it goes with the test.</summary>
        private static object copyOf(object pValue)
        {
            return pValue is IList && pValue.GetType().IsGenericType ? Activator.CreateInstance(pValue.GetType(), pValue) : pValue;
        }

        public ILordaliaServer S
        {
            get { return Db.Server; }
        }

        /// <summary>The first column of the first table pSql reads, through the service's raw SQL.</summary>
        public object[] Column(string pSql)
        {
            return S.GetDataSet1(pSql).Tables[0].Rows.Cast<DataRow>().Select(r => r[0]).ToArray();
        }

        /// <summary>pSql run by the service with its parameters, given as name and value pairs.</summary>
        public void Sql(string pSql, params object[] pParams)
        {
            S.SetDataSet2(pSql, Enumerable.Range(0, pParams.Length / 2).Select(i => new DBParam { Name = (string)pParams[2 * i], Value = pParams[2 * i + 1],
                DBType = pParams[2 * i + 1] is int ? SqlDbType.Int : pParams[2 * i + 1] is bool ? SqlDbType.Bit : pParams[2 * i + 1] is decimal ? SqlDbType.Decimal
                    : pParams[2 * i + 1] is DateTime ? SqlDbType.DateTime : SqlDbType.NVarChar }).ToList());
        }

        /// <summary>A guest, with the columns pMore (name and value pairs) set.</summary>
        public void Contact(int pID, string pFirst, string pLast, params object[] pMore)
        {
            Sql("INSERT INTO SdContacts (ContactID,FirstName,LastName,IsActive) VALUES (@ID,@F,@L,1)", "@ID", pID, "@F", pFirst, "@L", pLast);
            set("SdContacts", "ContactID", pID, pMore);
        }

        /// <summary>An active stay of two adults at the Rack rate, with the columns pMore (name and value pairs) set.</summary>
        public void Res(int pID, int pContactID, int pRoom, DateTime pArrival, int pNights, int pStatus, params object[] pMore)
        {
            Sql("INSERT INTO SdReservations (ReservationID,VenueID,ContactID,ProductID,DateArrival,DateDepart,ReservationStatusID,IsActive,Adults,RateNameID,DateCreated) "
                + "VALUES (@ID,1,@C,@P,@A,@D,@S,1,2,1,@A)", "@ID", pID, "@C", pContactID, "@P", pRoom, "@A", pArrival, "@D", pArrival.AddDays(pNights), "@S", pStatus);
            set("SdReservations", "ReservationID", pID, pMore);
        }

        private void set(string pTable, string pKey, int pID, object[] pMore)
        {
            for (int i = 0; i < pMore.Length; i += 2) Sql("UPDATE " + pTable + " SET " + pMore[i] + "=@V WHERE " + pKey + "=@ID", "@V", pMore[i + 1], "@ID", pID);
        }

        public SuhCalndrControl Chart
        {
            get { return Window.Find<SuhCalndrControl>(c => true); }
        }

        /// <summary>The text shown on the chart today in the room named.</summary>
        public string ChartToday(string pRoom)
        {
            Chart.SulCalndr_UploadBooksDisplay();
            return Chart.CellText(Array.IndexOf(ChartRows(Chart), pRoom), 0);
        }

        /// <summary>The names on the chart's rows (room types and their rooms), as the chart holds them.</summary>
        public static string[] ChartRows(SuhCalndrControl pChart)
        {
            return ((IEnumerable)typeof(SuhCalndrControl).GetField("mRows", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(pChart)).Cast<object>()
                .Select(r => (string)r.GetType().GetField("Name").GetValue(r)).ToArray();
        }

        /// <summary>The control named on a form (or its pages and groups).</summary>
        public static T Get<T>(Control pForm, string pName) where T : Control
        {
            return (T)pForm.Controls.Find(pName, true).Single();
        }

        public static void Click(Control pForm, string pButton)
        {
            Get<Button>(pForm, pButton).PerformClick();
            Application.DoEvents();
        }

        public void Dispose()
        {
            foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f != Window.Form).ToList()) f.Dispose();
            mServer.SetValue(null, mOld);
            restore(mOldCache);
            SdlDB.appsProductsChanged(0);
        }
    }
}
