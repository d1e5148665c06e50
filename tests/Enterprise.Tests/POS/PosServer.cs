using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Enterprise.Tests.SqlServer;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Enums;
using JalvaVel.LordaliaWCF.Structs;

namespace Enterprise.Tests.POS
{
    /// <summary>
    /// The server side of the POS for its tests: an in-test ILordaliaServer put where SdlDB keeps its channel.
    /// The SQL the POS sends and its tables, lines and invoices are on the SQL Server stand-in; the venue's
    /// lists (users, products, payment types, terminal) are the ones set here; order and docket slips are
    /// composed from what the POS sends, for it to print. Operations not written here answer blank data.
    /// </summary>
    public sealed class PosServer : RealProxy, IDisposable
    {
        public readonly SqlServerFixture Sql = new SqlServerFixture();
        public readonly string Printers = Path.Combine(Path.GetTempPath(), "pos-printers-" + Guid.NewGuid().ToString("N"));
        public readonly List<string> Activities = new List<string>();
        public readonly Dictionary<int, decimal> Prices = new Dictionary<int, decimal>();
        public readonly List<SdlUser> Users = new List<SdlUser>();
        public readonly List<BrameviaProduct> Products = new List<BrameviaProduct>();
        public readonly List<BrameviaProductType> Categories = new List<BrameviaProductType>();
        public readonly BrameviaTerminal Terminal;
        private readonly Dictionary<string, Func<object[], object>> mAnswers = new Dictionary<string, Func<object[], object>>();

        public PosServer() : base(typeof(ILordaliaServer))
        {
            Directory.CreateDirectory(Printers);
            Environment.SetEnvironmentVariable("ENTERPRISE_PRINTER_DIR", Printers);
            Users.Add(new SdlUser { UserID = 1, Firstname = "Anna", Lastname = "Manager", LoginName = "anna", LoginPassword = "1234", IsActive = true, IsSuperUser = true });
            Users.Add(new SdlUser { UserID = 2, Firstname = "Ben", Lastname = "Waiter", LoginName = "ben", LoginPassword = "5678", IsActive = true, Fingerprint3 = new byte[] { 7, 7, 7 } });
            Categories.Add(new BrameviaProductType { ProductTypeID = 10, Name = "Drinks", IsActive = true, ProductTypeType = ProductTypeTypes.Stock, StorageAreas = new List<int> { 1 } });
            product(100, "COKE", "Coke 330ml", 15m, "6001");
            product(101, "BURGER", "Beef Burger", 85m, "6002");
            Terminal = new BrameviaTerminal { PosTerminalID = 1, TermNo = "T1", TermName = "Bar", IsActive = true, Printer = "Bar", ProductTypes = new List<int> { 10 },
                CategoryStoragePrinterList = new List<CategoryStoragePrinter> { new CategoryStoragePrinter { CategoryID = 10, StorageAreaID = 1, Printer = "Kitchen" } } };

            mAnswers["GetActiveVenue"] = a => new SdlVenueInfo { VenueID = 1, Name = "Lakeside Lodge", CurrencySymbol = "R", DefaultRateNameID = 1 };
            mAnswers["LoadAllUsers"] = a => Users;
            mAnswers["LoadAllProducts"] = a => Products;
            mAnswers["LoadAllProductTypes1"] = a => Categories;
            mAnswers["LoadAllTerminals"] = a => new List<BrameviaTerminal> { Terminal };
            mAnswers["LoadAllRateNames"] = a => new List<BrameviaRateName> { new BrameviaRateName { RateNameID = 1, Name = "Standard", IsActive = true, ProductIDs = new List<int>() } };
            mAnswers["LoadAllPaymentTypes"] = a => new[] { "Cash", "Credit Card", "Cheque" }.Select((n, i) => new SdlPaymentType { PaymentTypeID = i + 1, Name = n, IsActive = true, PosSelectable = true }).ToList();
            mAnswers["LoadTerminal"] = a => Terminal;
            mAnswers["GetCategoryDisplaySequences"] = a => Categories;
            mAnswers["GetProductDisplaySequences"] = a => Products.Where(p => p.ProductTypeID == (int)a[1]).ToList();
            mAnswers["GetPerUnitPrice"] = a => { a[0] = new BrameviaTransactionGenerate { mChargeTransactions = new List<BrameviaTransaction> { new BrameviaTransaction { Amount = Prices[(int)a[2]], Modifier_TransactionID = -1 } } }; return true; };
            mAnswers["GetPosStaffAmount"] = a => a[1];
            mAnswers["GetDataSet1"] = a => query((string)a[0], null);
            mAnswers["GetDataSet2"] = a => query((string)a[0], (List<DBParam>)a[1]);
            mAnswers["SetDataSet1"] = a => execute((string)a[0]);
            mAnswers["CountRows"] = a => Convert.ToInt32(query("SELECT COUNT(*) FROM " + a[0] + " " + a[1], null).Tables[0].Rows[0][0]);
            mAnswers["InitialisePosTab"] = a => { a[0] = new BrameviaPosTab { PosTabID = -1, Rooms = new List<int>(), SeparatorIndexes = new List<int>() }; return null; };
            mAnswers["LoadPosTab1"] = a => { a[0] = Load<BrameviaPosTab>("SdPosTabs", "WHERE PosTabID=" + (int)a[1]).FirstOrDefault() ?? new BrameviaPosTab { PosTabID = -1, Rooms = new List<int>(), SeparatorIndexes = new List<int>() }; return null; };
            mAnswers["SavePosTab"] = a => { a[0] = save("SdPosTabs", "PosTabID", a[0]); return true; };
            mAnswers["UpdatePosTabHeldByUserID"] = a => execute("UPDATE SdPosTabs SET HeldByUserID=" + ((bool)a[1] ? a[2] : "NULL") + " WHERE PosTabID=" + a[0]);
            mAnswers["InitialiseTransaction"] = a => { a[0] = new BrameviaTransaction { TransactionID = -1, Comments = "", POSComment = "", Quantity = 1 }; return null; };
            mAnswers["LoadTransaction"] = a => { if (a.Length == 2) { a[0] = Load<BrameviaTransaction>("SdTransactions", "WHERE TransactionID=" + a[1]).FirstOrDefault(); return a[0] != null; } return new BrameviaTransaction { TransactionID = -1, Comments = "", POSComment = "" }; };
            mAnswers["LoadTransaction1"] = a => { a[0] = Load<BrameviaTransaction>("SdTransactions", "WHERE TransactionID=" + a[1]).FirstOrDefault(); return a[0] != null; };
            mAnswers["LoadTransactions"] = a => Load<BrameviaTransaction>("SdTransactions", (string)a[1]);
            mAnswers["SaveNewTransaction"] = a => { var t = (BrameviaTransaction)a[0]; t.TransactionID = -1; t.DateCreated = DateTime.Now; t.UserID = (int)a[6] > 0 ? (int)a[6] : SdlCache.ActiveUserID;
                                                    t.UnitPrice = t.Quantity > 0 ? t.Amount / t.Quantity : t.Amount; a[0] = save("SdTransactions", "TransactionID", t); return true; };
            mAnswers["EditTransaction3"] = a => { a[0] = save("SdTransactions", "TransactionID", a[0]); return true; };
            mAnswers["UpdatePOSPrinted"] = a => execute("UPDATE SdTransactions SET IsPOSPrinted=1 WHERE PosTabID=" + a[0]);
            mAnswers["UpdateNonProductPOSPrinted"] = a => execute("UPDATE SdTransactions SET IsPOSPrinted=1 WHERE ProductID IS NULL AND PosTabID=" + a[0]);
            mAnswers["AddActivity"] = a => { Activities.Add((string)a[0]); return null; };
            mAnswers["ISESDConnected"] = a => true;
            mAnswers["LoadMonthRate"] = a => new BrameviaMonthRates();
            mAnswers["PosPrintOrders"] = a => { var d = (POSPrintDetails)a[3]; a[2] = new List<string> { "ORDER " + d.TableName + "\n" + lines(d.Trans) }; return null; };
            mAnswers["PosPrintDocket"] = a => { a[0] = "DOCKET " + a[3] + "\n" + lines((List<BrameviaTransaction>)a[1]) + "\nTOTAL " + ((List<BrameviaTransaction>)a[1]).Sum(t => t.Amount).ToString("0.00"); return true; };
            mAnswers["LoadInvoice"] = a => new BrameviaInvoice { InvoiceID = -1, Comments = "", Transactions = new List<BrameviaTransaction>() };
            mAnswers["AddInvoiceTransactions"] = a => { ((BrameviaInvoice)a[0]).Transactions = Load<BrameviaTransaction>("SdTransactions", "WHERE TransactionID IN (" + string.Join(",", (List<int>)a[1]) + ")"); return null; };
            mAnswers["SaveInvoice"] = a => saveInvoice(a);

            typeof(SdlDB).GetField("mDBServer", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, GetTransparentProxy());
            SdlDB.Active = true;
        }

        private void product(int pID, string pName, string pDescription, decimal pPrice, string pBarCode)
        {
            Products.Add(new BrameviaProduct { ProductID = pID, Name = pName, Description = pDescription, BarCode = pBarCode, ProductTypeID = 10, IsActive = true, SellingOptions = new List<int>() });
            Prices[pID] = pPrice;
        }

        private static string lines(List<BrameviaTransaction> pTrans)
        {
            return string.Join("\n", pTrans.Select(t => t.Quantity + " X " + t.Comments + "  " + t.Amount.ToString("0.00")));
        }

        private object saveInvoice(object[] a)
        {
            var inv = (BrameviaInvoice)a[0];
            inv.InvoiceID = Convert.ToInt32(query("INSERT INTO SdInvoices (Comments, DateCreated, UserID, IsCancelled) VALUES (@c, @d, @u, 0); SELECT SCOPE_IDENTITY()",
                new List<DBParam> { p("@c", inv.Comments), p("@d", DateTime.Now), p("@u", a[2]) }).Tables[0].Rows[0][0]);
            foreach (var t in inv.Transactions)
            {
                execute("INSERT INTO SxInvoiceTransaction (InvoiceID, TransactionID, Amount, IsCancelled) VALUES (" + inv.InvoiceID + "," + t.TransactionID + "," + t.Amount.ToString(System.Globalization.CultureInfo.InvariantCulture) + ",0)");
                execute("UPDATE SdTransactions SET InvoiceID=" + inv.InvoiceID + " WHERE TransactionID=" + t.TransactionID);
            }
            a[0] = inv;
            a[1] = "";
            return true;
        }

        private static DBParam p(string pName, object pValue)
        {
            return new DBParam { Name = pName, Value = pValue };
        }

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            var method = (MethodInfo)call.MethodBase;
            var args = call.Args;
            object ret = mAnswers.TryGetValue(method.Name, out var answer) ? answer(args) : Blank(method.ReturnType);
            if (method.ReturnType == typeof(void)) ret = null;
            return new ReturnMessage(ret, args, args.Length, call.LogicalCallContext, call);
        }

        /// <summary>An object as the server sends one for no row: empty texts and lists, zeros elsewhere.</summary>
        public static object Blank(Type t)
        {
            if (t == typeof(void)) return null;
            if (t == typeof(string)) return "";
            if (t.IsValueType) return Activator.CreateInstance(t);
            if (t.IsArray || t.IsAbstract || t.GetConstructor(Type.EmptyTypes) == null) return null;
            var o = Activator.CreateInstance(t);
            if (o is IList) return o;
            foreach (var pr in t.GetProperties().Where(pr => pr.CanWrite && pr.GetIndexParameters().Length == 0))
                if (pr.PropertyType == typeof(string) || typeof(IList).IsAssignableFrom(pr.PropertyType)) pr.SetValue(o, Blank(pr.PropertyType));
            return o;
        }

        /// <summary>Runs SQL on the stand-in; a table the schema lacks answers no rows.</summary>
        public DataSet query(string pSql, List<DBParam> pParams)
        {
            var ds = new DataSet();
            using (var c = Sql.Open())
            using (var cmd = new SqlCommand(pSql, c))
            {
                foreach (var prm in pParams ?? new List<DBParam>())
                    cmd.Parameters.AddWithValue(prm.Name, prm.Value ?? DBNull.Value);
                try { new SqlDataAdapter(cmd).Fill(ds); }
                catch (SqlException e) when (e.Number == 208) { ds.Tables.Add(); }
            }
            return ds;
        }

        public int execute(string pSql)
        {
            using (var c = Sql.Open())
                return new SqlCommand(pSql, c).ExecuteNonQuery();
        }

        /// <summary>The rows of the table as objects, column by property of the same name; no value is -1 for ids.</summary>
        public List<T> Load<T>(string pTable, string pWhere) where T : new()
        {
            var list = new List<T>();
            foreach (DataRow r in query("SELECT * FROM " + pTable + " " + pWhere, null).Tables[0].Rows)
            {
                object o = Blank(typeof(T));
                foreach (var pr in typeof(T).GetProperties().Where(pr => pr.CanWrite))
                {
                    if (!r.Table.Columns.Contains(pr.Name)) { if (pr.PropertyType == typeof(int) && pr.Name.EndsWith("ID")) pr.SetValue(o, -1); continue; }
                    object v = r[pr.Name];
                    if (v == DBNull.Value) v = pr.PropertyType == typeof(int) && pr.Name.EndsWith("ID") ? -1 : pr.PropertyType == typeof(string) ? "" : Activator.CreateInstance(pr.PropertyType.IsValueType ? pr.PropertyType : typeof(object));
                    if (pr.PropertyType == typeof(bool) && v is string) v = (string)v == "1" || ((string)v).ToLower() == "true";
                    if (pr.PropertyType.IsValueType || pr.PropertyType == typeof(string)) pr.SetValue(o, Convert.ChangeType(v, pr.PropertyType));
                }
                list.Add((T)o);
            }
            return list;
        }

        /// <summary>Inserts (key of 0 or less) or updates the object's row, column by property; ids of 0 or less are NULL.</summary>
        private object save(string pTable, string pKey, object pObject)
        {
            var cols = query("SELECT * FROM " + pTable + " WHERE 1=0", null).Tables[0].Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToList();
            var props = pObject.GetType().GetProperties().Where(pr => pr.Name != pKey && cols.Contains(pr.Name) && (pr.PropertyType.IsValueType || pr.PropertyType == typeof(string))).ToList();
            var parms = props.Select(pr =>
            {
                object v = pr.GetValue(pObject);
                if (v is int && (int)v <= 0 && pr.Name.EndsWith("ID") || v is DateTime && (DateTime)v == DateTime.MinValue) v = null;
                return p("@" + pr.Name, v);
            }).ToList();
            var key = pObject.GetType().GetProperty(pKey);
            if ((int)key.GetValue(pObject) > 0)
                query("UPDATE " + pTable + " SET " + string.Join(",", props.Select(pr => pr.Name + "=@" + pr.Name)) + " WHERE " + pKey + "=" + key.GetValue(pObject), parms);
            else
                key.SetValue(pObject, Convert.ToInt32(query("INSERT INTO " + pTable + " (" + string.Join(",", props.Select(pr => pr.Name)) + ") VALUES (" +
                                                            string.Join(",", props.Select(pr => "@" + pr.Name)) + "); SELECT SCOPE_IDENTITY()", parms).Tables[0].Rows[0][0]));
            return pObject;
        }

        public void Dispose()
        {
            typeof(SdlDB).GetField("mDBServer", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            SdlDB.Active = false;
            Sql.Dispose();
        }
    }
}
