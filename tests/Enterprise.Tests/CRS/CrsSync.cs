using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using System.Threading;
using Enterprise.Tests.Support;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Structs;
using Pms2WebServer;
using Xunit;
using Lanrevo = LANREVO;

namespace Enterprise.Tests.CRS
{
    /// <summary>
    /// Both ends of the CRS sync: the PMS2WEB stand-in on its setting's address (the channel side), and the
    /// desktop server as an in-test ILordaliaServer put where SdlDB keeps its channel, holding the PMS's
    /// reservations, contacts and transactions. Arguments and results are copied as the wire would; other
    /// operations answer from Answers or with blank data. Venue 7, whose interface user is 3.
    /// </summary>
    public sealed class CrsSync : RealProxy, IDisposable
    {
        public readonly Pms2WebService Channel = new Pms2WebService();
        public readonly Dictionary<string, Func<object[], object>> Answers = new Dictionary<string, Func<object[], object>>();
        public readonly List<Tuple<string, object[]>> Calls = new List<Tuple<string, object[]>>();
        public readonly Dictionary<int, BrameviaReservation> Reservations = new Dictionary<int, BrameviaReservation>();
        public readonly List<SdlContact> Contacts = new List<SdlContact>();
        public readonly List<BrameviaTransaction> Transactions = new List<BrameviaTransaction>();
        public readonly List<string> Log = new List<string>();
        readonly SoapListener mListener;
        int mLastID = 40;

        static FieldInfo field(string pName) { return typeof(SdlDB).GetField(pName, BindingFlags.NonPublic | BindingFlags.Static); }
        readonly object mOldServer = field("mDBServer").GetValue(null), mOldPMS2WEB = field("mPMS2WEB").GetValue(null);

        public CrsSync() : base(typeof(ILordaliaServer))
        {
            mListener = new SoapListener(SoapListener.DefaultPrefix, Channel);
            field("mDBServer").SetValue(null, GetTransparentProxy());
            field("mPMS2WEB").SetValue(null, new global::JalvaVel.PMS2WEB.PMS2WEB());
            global::ShCRSInterface.ShCRSInterface.evShowTextMessage += onMessage;
            Answers["GetActiveVenue"] = a => new SdlVenueInfo { VenueID = 7, InterfaceUserID = 3, CRSActive = true };
            Answers["InitialiseReservation"] = a => { a[0] = Blank<BrameviaReservation>(); ((BrameviaReservation)a[0]).ReservationID = -1; return null; };
            Answers["LoadReservation1"] = a => Reservations[(int)a[0]];
            Answers["SaveReservation"] = a => { var r = (BrameviaReservation)a[0]; if (r.ReservationID <= 0) r.ReservationID = ++mLastID; Reservations[r.ReservationID] = r; return true; };
            Answers["InitNewContact"] = a => { a[0] = Blank<SdlContact>(); ((SdlContact)a[0]).ContactID = -1; return null; };
            Answers["SaveContact"] = a => { var c = (SdlContact)a[0]; if (c.ContactID <= 0) c.ContactID = ++mLastID; Contacts.Add(c); return true; };
            Answers["DeleteAllContacts"] = a => { ((BrameviaReservation)a[0]).Contacts.Clear(); return null; };
            Answers["AddContact"] = a => { ((BrameviaReservation)a[0]).Contacts.Add(Contacts.Last(c => c.ContactID == (int)a[1])); return null; };
            Answers["SaveCRSInterface"] = a => { Transactions.Add((BrameviaTransaction)a[0]); return true; };
            Answers["SaveAccount"] = a => { ((SdlAccount)a[0]).accountID = ++mLastID; return true; };
            Answers["CountRows"] = a => Reservations.Values.Count(r => Regex.IsMatch((string)a[1], @"\bReservationID=" + r.ReservationID + @"\b") && (r.IsActive || !((string)a[1]).Contains("IsActive")));
            Answers["GetDataSet1"] = a =>
            {
                var t = new DataTable();
                t.Columns.Add("ReservationID", typeof(int));
                foreach (var r in Reservations.Values.Where(r => Regex.IsMatch((string)a[0], @"\bCRSFolio=" + r.CRSFolio + @"\b"))) t.Rows.Add(r.ReservationID);
                var ds = new DataSet();
                ds.Tables.Add(t);
                return ds;
            };
            SdlCache.ResetVenue();
            SdlCache.ActiveUser = Blank<SdlUser>();
            SdlCache.RateNames = new List<BrameviaRateName> { new BrameviaRateName { RateNameID = 2, Name = "Bed and Breakfast", IsActive = true } };
            SdlCache.Taxes = new List<TaxInfo> { new TaxInfo { mTaxID = 1, mName = "VAT", mPercentage = 15 } };
        }

        void onMessage(string pMessage) { lock (Log) Log.Add(pMessage); }

        public void Dispose()
        {
            mListener.Dispose();
            global::ShCRSInterface.ShCRSInterface.evShowTextMessage -= onMessage;
            field("mDBServer").SetValue(null, mOldServer);
            field("mPMS2WEB").SetValue(null, mOldPMS2WEB);
            typeof(SdlCache).GetField("mActiveVenue", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            SdlCache.ActiveUser = null;
            SdlCache.RateNames = new List<BrameviaRateName>();
            SdlCache.Taxes = new List<TaxInfo>();
            SdlCache.Accounts = new List<AccountsStruct>();
        }

        /// <summary>Runs one sync as the program starts it (download, then upload) and waits for its end.</summary>
        public void Run()
        {
            var crs = new global::ShCRSInterface.ShCRSInterface();
            var busy = crs.GetType().GetField("mCRSIsBusy", BindingFlags.NonPublic | BindingFlags.Instance);
            crs.doInterface();
            for (int i = 0; i < 600 && (bool)busy.GetValue(crs); i++) Thread.Sleep(100);
            Assert.False((bool)busy.GetValue(crs), "the sync did not end: " + string.Join(" / ", Log));
        }

        /// <summary>The arguments of the last call of the operation, as the server got them.</summary>
        public object[] Args(string pOperation)
        {
            var call = Calls.LastOrDefault(c => c.Item1 == pOperation);
            Assert.True(call != null, pOperation + " was not called: " + string.Join(" / ", Log));
            return call.Item2;
        }

        /// <summary>A channel's booking at venue 7: two adults in room 12 at rate 2 for two nights from five days on.</summary>
        public static Lanrevo.SdlReservation ChannelBooking()
        {
            return new Lanrevo.SdlReservation
            {
                VenueID = 7, ProductID = 12, RateNameID = 2, Adults = 2, ChannelID = 5,
                DateArrival = DateTime.Today.AddDays(5), DateDeparture = DateTime.Today.AddDays(7),
                Contacts = new[] { new Lanrevo.SdlContact { FirstName = "Ben", LastName = "Okafor", Email = "ben@example.com" } }
            };
        }

        public static T Blank<T>() { return DocumentServer.Blank<T>(); }

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            var method = (MethodInfo)call.MethodBase;
            var args = call.Args.Select(wire).ToArray();
            lock (Calls) Calls.Add(Tuple.Create(method.Name, args));
            object ret = Answers.TryGetValue(method.Name, out var answer) ? answer(args) : DocumentServer.Blank(method.ReturnType);
            return new ReturnMessage(wire(ret), args.Select(wire).ToArray(), args.Length, call.LogicalCallContext, call);
        }

        static object wire(object o)
        {
            if (o == null || o is string || o is decimal || o is DateTime || o.GetType().IsPrimitive || o.GetType().IsEnum) return o;
            var s = new DataContractSerializer(o.GetType());
            var m = new MemoryStream();
            s.WriteObject(m, o);
            m.Position = 0;
            return s.ReadObject(m);
        }
    }
}
