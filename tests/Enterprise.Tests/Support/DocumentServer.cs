using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using DocumentFormat.OpenXml.Packaging;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Enterprise.Tests.Support
{
    /// <summary>
    /// The server side of the documents: an in-test ILordaliaServer put where SdlDB keeps its channel, answering
    /// each operation from Answers (by name) or with blank data, and a reports folder holding the shipped
    /// templates. Mail goes to the MAPI stand-in's folder, and "iexplore.exe" on PATH records what is displayed.
    /// </summary>
    public class DocumentServer : RealProxy, IDisposable
    {
        public readonly Dictionary<string, Func<object[], object>> Answers = new Dictionary<string, Func<object[], object>>();
        public readonly SdlVenueInfo Venue = Blank<SdlVenueInfo>();
        public readonly string Reports = Path.Combine(Path.GetTempPath(), "dorravan-" + Guid.NewGuid().ToString("N")) + "/";

        public DocumentServer() : base(typeof(ILordaliaServer))
        {
            Directory.CreateDirectory(Reports + "Temp");
            Directory.CreateDirectory(Reports + "Custom/Temp");
            Directory.CreateDirectory(Reports + "mail");
            Directory.CreateDirectory(Reports + "bin");
            foreach (var f in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Reports")))
                File.Copy(f, Reports + Path.GetFileName(f));
            File.WriteAllText(Reports + "bin/iexplore.exe", "#!/bin/sh\nprintf '%s\\n' \"$*\" >> " + Reports + "displayed\n");
            System.Diagnostics.Process.Start("chmod", "+x " + Reports + "bin/iexplore.exe").WaitForExit();
            Environment.SetEnvironmentVariable("PATH", Reports + "bin:" + Environment.GetEnvironmentVariable("PATH"));
            Environment.SetEnvironmentVariable("ENTERPRISE_MAIL_DIR", Reports + "mail");

            Venue.Name = "Lakeside Lodge";
            Venue.CurrencySymbol = "R";
            Venue.DefaultTaxID = 1;
            SdlCache.Taxes = new List<TaxInfo> { new TaxInfo { mTaxID = 1, mName = "VAT", mPercentage = 15 } };
            SdlCache.Products = new List<BrameviaProduct> { Product(1, "Superior Room", "Sea view"), Product(2, "Boardroom", "Seats 20") };
            Answers["GetActiveVenue"] = a => Venue;
            Answers["LoadReservation"] = a => Blank<BrameviaReservation>();
            Answers["GetGroupReservations"] = a => null;
            typeof(SdlDB).GetField("mDBServer", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, GetTransparentProxy());
            SdlDB.Active = true;
            SdlDB.DefaultReportsPath = Reports;
            SdlCache.ResetVenue();
            SdlCache.ActiveUser = Blank<SdlUser>();
        }

        /// <summary>Puts back what the server changed for the rest of the suite.</summary>
        public void Dispose()
        {
            typeof(SdlDB).GetField("mDBServer", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, mOldServer);
            typeof(SdlCache).GetField("mActiveVenue", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            SdlDB.Active = mOldActive;
            SdlDB.DefaultReportsPath = mOldReports;
            SdlCache.ActiveUser = null;
            SdlCache.Taxes = new List<TaxInfo>();
            SdlCache.Products = new List<BrameviaProduct>();
            Environment.SetEnvironmentVariable("PATH", mOldPath);
            Environment.SetEnvironmentVariable("ENTERPRISE_MAIL_DIR", mOldMail);
            Directory.Delete(Reports, true);
        }

        readonly object mOldServer = typeof(SdlDB).GetField("mDBServer", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        readonly bool mOldActive = SdlDB.Active;
        readonly string mOldReports = SdlDB.DefaultReportsPath;
        readonly string mOldPath = Environment.GetEnvironmentVariable("PATH");
        readonly string mOldMail = Environment.GetEnvironmentVariable("ENTERPRISE_MAIL_DIR");

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            var method = (MethodInfo)call.MethodBase;
            var args = call.Args;
            object ret = Answers.TryGetValue(method.Name, out var answer) ? answer(args) : Blank(method.ReturnType);
            return new ReturnMessage(ret, args, args.Length, call.LogicalCallContext, call);
        }

        public static T Blank<T>() { return (T)Blank(typeof(T)); }

        /// <summary>An object as the server sends one for no row: empty texts and lists, today's date, zeros elsewhere.</summary>
        public static object Blank(Type t)
        {
            if (t == typeof(void)) return null;
            if (t == typeof(string)) return "";
            if (t.IsValueType) return Activator.CreateInstance(t);
            if (t.IsArray || t.IsAbstract || t.GetConstructor(Type.EmptyTypes) == null) return null;
            var o = Activator.CreateInstance(t);
            if (o is IList) return o;
            foreach (var p in t.GetProperties().Where(p => p.CanWrite && p.GetIndexParameters().Length == 0))
                if (p.PropertyType == typeof(string) || typeof(IList).IsAssignableFrom(p.PropertyType)) p.SetValue(o, Blank(p.PropertyType));
                else if (p.PropertyType == typeof(DateTime)) p.SetValue(o, DateTime.Today);
            return o;
        }

        static BrameviaProduct Product(int pID, string pName, string pDescription)
        {
            var p = Blank<BrameviaProduct>();
            p.ProductID = pID; p.Name = pName; p.Description = pDescription;
            return p;
        }

        /// <summary>The server answers a query naming pTable with these rows.</summary>
        public void Rows(string pTable, params object[][] pRows)
        {
            var old = Answers.TryGetValue("GetDataSet1", out var o) ? o : (a => null);
            Answers["GetDataSet1"] = a =>
            {
                if (!((string)a[0]).Contains(pTable)) return old(a);
                var t = new System.Data.DataTable();
                for (int i = 0; i < pRows[0].Length; i++) t.Columns.Add("c" + i, typeof(object));
                foreach (var r in pRows) t.Rows.Add(r);
                var ds = new System.Data.DataSet();
                ds.Tables.Add(t);
                return ds;
            };
        }

        public static BrameviaTransaction.sTransDispInfo Line(string pDescription, decimal pAmount, decimal pTax, int pProductID = 1, int pPaymentTypeID = 0)
        {
            return new BrameviaTransaction.sTransDispInfo
            {
                mDescription = pDescription, mAmount = pAmount, mTax = pTax, mQuantity = 1, mUnitPrice = pAmount,
                mProductID = pProductID, mPaymentTypeID = pPaymentTypeID, mDateEffectiveShort = "01/03/2026", mBankDateShort = "01/03/2026",
                mDateEffective = new DateTime(2026, 3, 1), mTransacts = new List<BrameviaTransaction>()
            };
        }

        /// <summary>The server lays the given lines out for every transaction layout asked for.</summary>
        public void Layout(params BrameviaTransaction.sTransDispInfo[] pLines)
        {
            Answers["LoadTransactionLayout"] = a => new BrameviaTransactionLayout { Transactions = pLines.ToList() };
            Answers["LoadConfTransactionLayout"] = a => new ConfTransactionLayout { Transactions = pLines.ToList() };
        }

        /// <summary>The one file made in Temp whose name starts with pPrefix, once its text holds pText; waited
        /// for up to 10 s, as some documents are made on a thread of their own.</summary>
        public string Made(string pPrefix, string pText, string pExtension = ".doc")
        {
            for (int i = 0; i < 100; i++, System.Threading.Thread.Sleep(100))
            {
                var f = Directory.GetFiles(Reports + "Temp", pPrefix + "*" + pExtension).SingleOrDefault();
                try { if (f != null && (pExtension == ".doc" ? Text(f) : File.ReadAllText(f)).Contains(pText)) return f; }
                catch (IOException) { }
            }
            throw new FileNotFoundException(pPrefix + "*" + pExtension + " holding " + pText + " was not made");
        }

        public string Mail() { return File.ReadAllText(Directory.GetFiles(Reports + "mail").Single()); }
        /// <summary>What was last handed to the browser, waited for up to 5 s.</summary>
        public string Displayed()
        {
            for (int i = 0; i < 50 && !File.Exists(Reports + "displayed"); i++) System.Threading.Thread.Sleep(100);
            System.Threading.Thread.Sleep(100);
            return File.ReadAllLines(Reports + "displayed").Last().Trim();
        }

        /// <summary>The text of a Word file, a line per paragraph, table cells joined by " | ".</summary>
        public static string Text(string pDocx)
        {
            using (var d = WordprocessingDocument.Open(pDocx, false))
                return string.Join("\n", d.MainDocumentPart.Document.Body.Elements().Select(e => e is W.Table t
                    ? string.Join("\n", t.Elements<W.TableRow>().Select(r => string.Join(" | ", r.Elements<W.TableCell>().Select(CellText))))
                    : ParaText(e)));
        }

        /// <summary>The text of the paragraph, or table row, holding the bookmark.</summary>
        public static string AtBookmark(string pDocx, string pName)
        {
            using (var d = WordprocessingDocument.Open(pDocx, false))
            {
                var b = d.MainDocumentPart.Document.Body.Descendants<W.BookmarkStart>().Single(x => x.Name == pName);
                var row = b.Ancestors<W.TableRow>().FirstOrDefault();
                if (row != null) return string.Join(" | ", row.Elements<W.TableCell>().Select(CellText));
                var p = b.Ancestors<W.Paragraph>().First();
                var end = d.MainDocumentPart.Document.Body.Descendants<W.BookmarkEnd>().Single(x => x.Id == b.Id).Ancestors<W.Paragraph>().First();
                var paras = p.Parent.Elements<W.Paragraph>().SkipWhile(x => x != p).TakeWhile(x => x != end).Concat(new[] { end }).Distinct();
                return string.Join("\n", paras.Select(ParaText));
            }
        }

        static string CellText(W.TableCell c) { return string.Join("\n", c.Elements<W.Paragraph>().Select(ParaText)); }

        static string ParaText(DocumentFormat.OpenXml.OpenXmlElement p)
        {
            return string.Concat(p.Descendants().Select(x => x is W.Text t ? t.Text : x is W.TabChar ? "\t" : x is W.Break ? "\n" : ""));
        }
    }
}
