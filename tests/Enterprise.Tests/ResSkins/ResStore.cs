using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Enterprise.Tests.JalvaVel;
using Enterprise.Tests.RES;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Structs;
using SuhCalndr;

namespace Enterprise.Tests.ResSkins
{
    /// <summary>
    /// The reservations, guests, transactions, invoices and quotes of the RES window's in-test LordaliaServer,
    /// kept in memory while one test runs (each value passes as a copy, as over the wire). Disposing gives the
    /// window its server's operations and its chart back.
    /// </summary>
    public class ResStore : IDisposable
    {
        public readonly ResWindow Window;
        public readonly Dictionary<int, BrameviaReservation> Reservations = new Dictionary<int, BrameviaReservation>();
        public readonly Dictionary<int, SdlContact> Contacts = new Dictionary<int, SdlContact>();
        public readonly List<BrameviaTransaction> Transactions = new List<BrameviaTransaction>();
        public readonly List<BrameviaInvoice> Invoices = new List<BrameviaInvoice>();
        public readonly Dictionary<int, BrameviaQuote> Quotes = new Dictionary<int, BrameviaQuote>();
        public readonly List<string> Activities = new List<string>();
        public readonly List<BrameviaRateName> RateNames = new List<BrameviaRateName>();
        public readonly List<string> Prices = new List<string>();
        private readonly Dictionary<string, Func<object[], object>> mOldOps;
        private readonly List<BrameviaProduct> mOldProducts;
        private int mNextID = 600;

        public ResStore(ResWindow pWindow)
        {
            Window = pWindow;
            Dictionary<string, Func<object[], object>> ops = Window.Server.Ops;
            mOldOps = new Dictionary<string, Func<object[], object>>(ops);
            mOldProducts = SdlCache.Products;
            SdlCache.Products = mOldProducts.Concat(new[] { new BrameviaProduct { ProductID = 31, Name = "Dinner", ProductTypeID = 5, IsActive = true, Price = 250 } }).ToList();
            SdlCache.Payments = new List<SdlPaymentType> { new SdlPaymentType { PaymentTypeID = 1, Name = "Cash", IsActive = true } };
            SdlCache.Accounts = new List<AccountsStruct> { new AccountsStruct { mAccountID = 41, mName = "Sun Tours", mIsActive = true } };
            SdlCache.Taxes = new List<TaxInfo> { new TaxInfo { mTaxID = 1, mName = "VAT", mPercentage = 15, mIsActive = true } };
            Reservations[500] = ((List<BrameviaReservation>)mOldOps["LoadCalendarReservations"](new object[] { DateTime.MinValue, DateTime.MaxValue }))[0];

            ops["LoadReservation"] = a => new BrameviaReservation();
            ops["InitialiseReservation"] = a => { a[0] = new BrameviaReservation { ReservationID = -1, Adults = 1, ReservationStatusID = 1 }; return null; };
            ops["AddContact"] = a => { BrameviaReservation r = (BrameviaReservation)a[0]; r.Contacts = r.Contacts ?? new List<SdlContact>(); r.Contacts.Add(Copy(Contacts[(int)a[1]])); return null; };
            ops["SaveReservation"] = a => { BrameviaReservation r = (BrameviaReservation)a[0]; if (r.ReservationID <= 0) r.ReservationID = mNextID++; Reservations[r.ReservationID] = Copy(r); return true; };
            ops["LoadReservation1"] = a => Reservations.ContainsKey((int)a[0]) ? Copy(Reservations[(int)a[0]]) : null;
            ops["LoadCalendarReservations"] = a => Stays((DateTime)a[0], (DateTime)a[1], -1, -1).Select(Copy).ToList();
            ops["CountReservationsOnProduct1"] = a => Stays((DateTime)a[0], (DateTime)a[1], (int)a[4], (int)a[5]).Count();
            ops["ChangeGroupFolio"] = a => { Reservations[(int)a[0]].GroupReservationFolio = (int)a[1]; return null; };
            ops["GetGroupReservations"] = a => Reservations.Values.Where(r => r.GroupReservationFolio == (int)a[0] && r.IsActive).Select(Copy).ToList();
            ops["SearchGuest"] = a =>
            {
                SdlContact c = Contacts.Values.FirstOrDefault(x => x.Firstname == (string)a[1] && x.Lastname == (string)a[2] && (x.EmailAddress ?? "") == (string)a[3]);
                a[0] = c == null ? a[0] : Copy(c);
                return c != null;
            };
            ops["InitNewContact"] = a => { a[0] = new SdlContact { ContactID = -1 }; return null; };
            ops["SaveContact"] = a => { SdlContact c = (SdlContact)a[0]; if (c.ContactID <= 0) c.ContactID = mNextID++; Contacts[c.ContactID] = Copy(c); return true; };
            ops["LoadContact"] = a => a.Length == 0 ? new SdlContact() : Contacts.ContainsKey((int)a[0]) ? Copy(Contacts[(int)a[0]]) : null;
            ops["AddActivity"] = a => { Activities.Add((string)a[0]); return null; };
            ops["LoadTransaction"] = a => new BrameviaTransaction { TransactionID = -1 };
            ops["SaveNewTransaction"] = a => { BrameviaTransaction t = (BrameviaTransaction)a[0]; t.TransactionID = mNextID++; Transactions.Add(Copy(t)); return true; };
            ops["GetReservationGroupTransactions"] = a => Transactions.Where(t => t.ReservationID == (int)a[1]).Select(Copy).ToList();
            ops["TransactionExist"] = a => Transactions.Any(t => t.ReservationID == (int)a[2] && t.ProductID == (int)a[1] && t.DateEffective == (DateTime)a[3] && t.CancelTransactionID <= 0);
            ops["UpdateBalances"] = a => { Reservations[(int)a[0]].BalanceGuest = Transactions.Where(t => t.ReservationID == (int)a[0] && t.CancelTransactionID <= 0).Sum(t => t.Amount); return null; };
            ops["GetProductTaxID"] = a => 1;
            ops["LoadTransactionGenerate"] = a => new BrameviaTransactionGenerate();
            // The stay at 1000 a night.
            ops["ChargeReservation3"] = a =>
            {
                BrameviaReservation r = (BrameviaReservation)a[1];
                return Enumerable.Range(0, (r.DateDeparture - r.DateArrival).Days).Select(d => new BrameviaTransaction { TransactionID = -1, ProductID = r.ProductID,
                    Quantity = 1, UnitPrice = 1000, Amount = 1000, DateEffective = r.DateArrival.AddDays(d), Comments = "Accommodation" }).ToList();
            };
            ops["CancelTransaction"] = a =>
            {
                BrameviaTransaction t = Transactions.Single(x => x.TransactionID == ((BrameviaTransaction)a[0]).TransactionID);
                BrameviaTransaction reversal = Copy(t);
                reversal.TransactionID = mNextID++;
                reversal.Amount = -t.Amount;
                reversal.CancelTransactionID = t.TransactionID;
                t.CancelTransactionID = reversal.TransactionID;
                Transactions.Add(reversal);
                return true;
            };
            ops["IsInvoiced"] = a => Transactions.Any(t => t.TransactionID == (int)a[0] && t.InvoiceID > 0);
            ops["LoadInvoice"] = a => new BrameviaInvoice { InvoiceID = -1 };
            ops["SaveInvoice"] = a =>
            {
                BrameviaInvoice inv = (BrameviaInvoice)a[0];
                inv.InvoiceID = mNextID++;
                foreach (BrameviaTransaction t in Transactions.Where(t => inv.Transactions.Any(x => x.TransactionID == t.TransactionID))) t.InvoiceID = inv.InvoiceID;
                Invoices.Add(Copy(inv));
                a[1] = "";
                return true;
            };
            ops["LoadAccount"] = a => null;
            ops["LoadQuotes"] = a => Quotes.Values.Where(q => q.IsWaitlist == (bool)a[0]).Select(Copy).ToList();
            ops["LoadQuote"] = a => Quotes.ContainsKey((int)a[0]) ? Copy(Quotes[(int)a[0]]) : null;
            ops["SaveQuote"] = a => { BrameviaQuote q = (BrameviaQuote)a[0]; if (q.QuoteID <= 0) q.QuoteID = mNextID++; Quotes[q.QuoteID] = Copy(q); return true; };
            ops["DeleteQuote"] = a => { Quotes.Remove((int)a[0]); return null; };
            ops["SearchReservations"] = a =>
            {
                string text = (string)a[0];
                return Reservations.Values.Where(r => r.IsActive != (bool)a[3] && r.DateArrival < (DateTime)a[2] && r.DateDeparture > (DateTime)a[1] && (text == "" || r.ReservationID.ToString() == text
                    || (r.GroupName ?? "").Contains(text) || (r.Contacts ?? new List<SdlContact>()).Any(c => (c.Firstname + " " + c.Lastname).Contains(text)))).Select(Copy).ToList();
            };
            ops["GetContactID"] = a => Reservations[(int)a[0]].ContactID;
            ops["GetContactNameSurname"] = a => Contacts[(int)a[0]].Firstname + " " + Contacts[(int)a[0]].Lastname;
            ops["DeleteAllContacts"] = a => { ((BrameviaReservation)a[0]).Contacts = new List<SdlContact>(); return null; };
            ops["CalculateBalanceOnGroup"] = a => Transactions.Where(t => t.CancelTransactionID <= 0 && Reservations[t.ReservationID].GroupReservationFolio == (int)a[0]).Sum(t => t.Amount);
            ops["SaveRateName"] = a => { BrameviaRateName r = (BrameviaRateName)a[0]; if (r.RateNameID <= 0) r.RateNameID = mNextID++; RateNames.Add(Copy(r)); return null; };
            ops["UpdateProductMonthRate"] = a => { Prices.Add(string.Join(" ", a)); return null; };
            ops["LoadAllMonthRates1"] = a => new BrameviaMonthRates { mRateVals = new List<BrameviaMonthRates.kRateVals>() };
            ops["GetQuoteTransactions"] = a => new List<BrameviaTransaction>();
            Assert(Window.LogIn("anna", "Secret1"));
        }

        /// <summary>A reservation stored for a guest of that name (the guest stored too).</summary>
        public BrameviaReservation Add(int pProductID, int pFromToday, int pNights, string pFirstname, string pLastname, int pStatusID)
        {
            SdlContact guest = new SdlContact { ContactID = mNextID++, Firstname = pFirstname, Lastname = pLastname };
            Contacts[guest.ContactID] = guest;
            BrameviaReservation r = new BrameviaReservation { ReservationID = mNextID++, ProductID = pProductID, IsActive = true, ReservationStatusID = pStatusID, ContactID = guest.ContactID,
                DateArrival = DateTime.Today.AddDays(pFromToday), DateDeparture = DateTime.Today.AddDays(pFromToday + pNights), GroupReservationFolio = -1, Contacts = new List<SdlContact> { Copy(guest) } };
            return Reservations[r.ReservationID] = r;
        }

        /// <summary>The active reservations that take room pProductID (-1: any room) on a night from pFrom up to pTo, but pResID.</summary>
        public IEnumerable<BrameviaReservation> Stays(DateTime pFrom, DateTime pTo, int pProductID, int pResID)
        {
            return Reservations.Values.Where(r => r.IsActive && r.DateArrival < pTo && r.DateDeparture > pFrom && (pProductID < 0 || r.ProductID == pProductID) && r.ReservationID != pResID);
        }

        public SuhCalndrControl Chart
        {
            get { return Window.Find<SuhCalndrControl>(c => true); }
        }

        /// <summary>The text shown on the chart today in the room named.</summary>
        public string ChartToday(string pRoom)
        {
            Chart.SulCalndr_UploadBooksDisplay();
            return Chart.CellText(Enumerable.Range(0, Chart.RowCount).First(r => Chart.RowName(r) == pRoom), 0);
        }

        public static T Copy<T>(T pValue)
        {
            if (pValue == null) return pValue;
            DataContractSerializer s = new DataContractSerializer(typeof(T));
            using (MemoryStream m = new MemoryStream())
            {
                s.WriteObject(m, pValue);
                m.Position = 0;
                return (T)s.ReadObject(m);
            }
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

        private static void Assert(bool pTrue)
        {
            if (!pTrue) throw new InvalidOperationException("The test user could not log in.");
        }

        public void Dispose()
        {
            foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f != Window.Form).ToList()) f.Dispose();
            // Operations the window's server lacked stay, for a document still being made on its own thread.
            foreach (KeyValuePair<string, Func<object[], object>> op in mOldOps) Window.Server.Ops[op.Key] = op.Value;
            SdlCache.Products = mOldProducts;
            Chart.SulCalndr_UploadBooksDisplay();
        }
    }
}
