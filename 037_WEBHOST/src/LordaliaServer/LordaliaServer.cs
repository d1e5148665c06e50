using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using JalvaVel.LordaliaWCF;

namespace LordaliaServer
{
    /// <summary>
    /// The LordaliaServer service that RES, POS and the back-office forms call through SdlDB.DBServer: every
    /// operation works on the venue database (SBase's "Lordalia" connection string), through the BelraBex and
    /// LANREVO classes where they hold the logic, else with parameterized SQL on the schema. The partial files
    /// beside this one group the operations by area.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall, ConcurrencyMode = ConcurrencyMode.Multiple,
        IncludeExceptionDetailInFaults = true, MaxItemsInObjectGraph = int.MaxValue)]
    public partial class LordaliaServer : ILordaliaServer
    {
        #region SQL

        /// <summary>An open connection to the venue database.</summary>
        internal static SqlConnection open()
        {
            SqlConnection con = SBase.Utils.newConnection();
            con.Open();
            return con;
        }

        /// <summary>pSql with its arguments as the parameters @p0, @p1...</summary>
        internal static SqlCommand command(SqlConnection pCon, string pSql, object[] pArgs)
        {
            SqlCommand cmd = new SqlCommand(pSql, pCon);
            for (int i = 0; i < pArgs.Length; i++)
                cmd.Parameters.AddWithValue("@p" + i, dbValue(pArgs[i]));
            return cmd;
        }

        /// <summary>A value as the database keeps it: null and DateTime.MinValue as NULL, lists as "1,2,3", enums as numbers.</summary>
        internal static object dbValue(object pValue)
        {
            if (pValue == null) return DBNull.Value;
            if (pValue is DateTime && (DateTime)pValue < SqlDateTime.MinValue.Value) return DBNull.Value;
            if (pValue is Enum) return Convert.ToInt32(pValue);
            if (pValue is IEnumerable<int>) return string.Join(",", (IEnumerable<int>)pValue);
            return pValue;
        }

        internal static DataTable table(string pSql, params object[] pArgs)
        {
            using (SqlConnection con = open())
            using (SqlDataAdapter da = new SqlDataAdapter(command(con, pSql, pArgs)))
            {
                DataTable dt = new DataTable();
                da.Fill(dt);
                return dt;
            }
        }

        internal static int exec(string pSql, params object[] pArgs)
        {
            using (SqlConnection con = open())
                return command(con, pSql, pArgs).ExecuteNonQuery();
        }

        internal static object scalar(string pSql, params object[] pArgs)
        {
            using (SqlConnection con = open())
            {
                object o = command(con, pSql, pArgs).ExecuteScalar();
                return o == DBNull.Value ? null : o;
            }
        }

        internal static int scalarInt(string pSql, params object[] pArgs)
        {
            object o = scalar(pSql, pArgs);
            return o == null ? -1 : Convert.ToInt32(o);
        }

        internal static decimal scalarDecimal(string pSql, params object[] pArgs)
        {
            object o = scalar(pSql, pArgs);
            return o == null ? 0m : Convert.ToDecimal(o);
        }

        internal static string scalarString(string pSql, params object[] pArgs)
        {
            object o = scalar(pSql, pArgs);
            return o == null ? "" : o.ToString().Trim();
        }

        /// <summary>Each row of pSql as a T, its columns set into the T's members of the same name (see fill).</summary>
        internal static List<T> list<T>(string pSql, params object[] pArgs) where T : new()
        {
            return table(pSql, pArgs).Rows.Cast<DataRow>().Select(r => (T)fill(new T(), r)).ToList();
        }

        /// <summary>The first row of pSql as a T; default(T) when there is none.</summary>
        internal static T one<T>(string pSql, params object[] pArgs) where T : new()
        {
            return list<T>(pSql, pArgs).FirstOrDefault();
        }

        /// <summary>
        /// Sets each column of pRow into the property or field of pTarget with its name (ignoring case), converted to
        /// the member's type. NULL gives -1 to a member named ...ID, 0, false, "" or DateTime.MinValue to the others;
        /// "1,2,3" gives a List&lt;int&gt;. Returns pTarget (boxed, for a struct).
        /// </summary>
        internal static object fill(object pTarget, DataRow pRow, string[] pMap = null)
        {
            Type type = pTarget.GetType();
            foreach (DataColumn col in pRow.Table.Columns)
            {
                string name = col.ColumnName;
                if (pMap != null)
                {
                    string pair = pMap.FirstOrDefault(m => m.EndsWith("=" + name, StringComparison.OrdinalIgnoreCase));
                    if (pair != null) name = pair.Substring(0, pair.IndexOf('='));
                    else if (pMap.Any(m => m.StartsWith(name + "=", StringComparison.OrdinalIgnoreCase))) continue;   // the member is kept in another column
                }
                PropertyInfo prop = type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                FieldInfo field = prop == null ? type.GetField(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase) : null;
                if ((prop == null || !prop.CanWrite) && field == null) continue;
                Type memberType = prop != null ? prop.PropertyType : field.FieldType;
                object value = convert(pRow[col], memberType, name);
                if (prop != null) prop.SetValue(pTarget, value, null); else field.SetValue(pTarget, value);
            }
            return pTarget;
        }

        /// <summary>Each row of pSql as a T, its columns set into the members of the same name or, by pMap ("Member=Column"), of another.</summary>
        internal static List<T> load<T>(string pSql, string[] pMap, params object[] pArgs) where T : new()
        {
            return table(pSql, pArgs).Rows.Cast<DataRow>().Select(r => (T)fill(new T(), r, pMap)).ToList();
        }

        private static readonly Dictionary<string, HashSet<string>> mColumns = new Dictionary<string, HashSet<string>>();

        /// <summary>The columns of pTable.</summary>
        internal static HashSet<string> columns(string pTable)
        {
            lock (mColumns)
            {
                HashSet<string> cols;
                if (!mColumns.TryGetValue(pTable, out cols))
                    mColumns[pTable] = cols = new HashSet<string>(table("SELECT TOP 0 * FROM " + pTable).Columns.Cast<DataColumn>().Select(c => c.ColumnName), StringComparer.OrdinalIgnoreCase);
                return cols;
            }
        }

        /// <summary>
        /// Stores pObject as a row of pTable (see save): each of its public members of a simple type (numbers, text,
        /// dates, flags, enums, lists of numbers, bytes) that pTable has a column for, under its own name or, by pMap
        /// ("Member=Column"), another; then pExtra, column names and values in turn. Returns the key pKey.
        /// </summary>
        internal static int store(string pTable, string pKey, int pID, object pObject, string[] pMap, params object[] pExtra)
        {
            HashSet<string> cols = columns(pTable);
            List<object> values = new List<object>();
            Type type = pObject.GetType();
            IEnumerable<MemberInfo> members = type.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.CanRead && p.GetIndexParameters().Length == 0).Cast<MemberInfo>()
                .Concat(type.GetFields(BindingFlags.Public | BindingFlags.Instance));
            foreach (MemberInfo m in members)
            {
                Type t = m is PropertyInfo ? ((PropertyInfo)m).PropertyType : ((FieldInfo)m).FieldType;
                if (!(t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal) || t == typeof(DateTime) || t == typeof(byte[]) || t == typeof(List<int>) || t == typeof(Guid))) continue;
                string pair = pMap == null ? null : pMap.FirstOrDefault(x => x.StartsWith(m.Name + "=", StringComparison.OrdinalIgnoreCase));
                string col = pair != null ? pair.Substring(pair.IndexOf('=') + 1) : m.Name;
                if (!cols.Contains(col) || col.Equals(pKey, StringComparison.OrdinalIgnoreCase) || pExtra.Where((x, i) => i % 2 == 0).Any(x => col.Equals((string)x, StringComparison.OrdinalIgnoreCase))) continue;
                object v = m is PropertyInfo ? ((PropertyInfo)m).GetValue(pObject, null) : ((FieldInfo)m).GetValue(pObject);
                if (t == typeof(bool) && !(cols.Contains(col) && columnIsBit(pTable, col))) v = (bool)v ? "1" : "0";
                values.Add(col);
                values.Add(v);
            }
            values.AddRange(pExtra);
            return save(pTable, pKey, pID, values.ToArray());
        }

        private static readonly Dictionary<string, bool> mBitColumns = new Dictionary<string, bool>();

        /// <summary>pColumn of pTable holds bits (a text column takes a flag as "1"/"0").</summary>
        private static bool columnIsBit(string pTable, string pColumn)
        {
            lock (mBitColumns)
            {
                bool bit;
                if (!mBitColumns.TryGetValue(pTable + "." + pColumn, out bit))
                    mBitColumns[pTable + "." + pColumn] = bit = table("SELECT TOP 0 " + pColumn + " FROM " + pTable).Columns[0].DataType != typeof(string);
                return bit;
            }
        }

        internal static object convert(object pValue, Type pType, string pName)
        {
            Type type = Nullable.GetUnderlyingType(pType) ?? pType;
            if (pValue == null || pValue == DBNull.Value)
            {
                if (type == typeof(string)) return "";
                if (type == typeof(int) && pName.EndsWith("ID", StringComparison.OrdinalIgnoreCase)) return -1;
                if (type == typeof(List<int>)) return new List<int>();
                if (type.IsValueType) return Activator.CreateInstance(pType);
                return null;
            }
            if (type == typeof(List<int>))
                return pValue.ToString().Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries).Select(s => int.Parse(s.Trim())).ToList();
            if (type == typeof(string)) return pValue.ToString().Trim();
            if (type == typeof(bool) && pValue is string)
                return pValue.ToString().Trim() == "1" || pValue.ToString().Trim().Equals("true", StringComparison.OrdinalIgnoreCase);
            if (type.IsEnum) return Enum.ToObject(type, Convert.ToInt32(pValue));
            if (pValue is string && ((string)pValue).Trim() == "") return Activator.CreateInstance(type);
            return Convert.ChangeType(pValue, type);
        }

        /// <summary>Tables whose key is numbered from SsSequences; the others' keys are IDENTITY columns.</summary>
        private static readonly string[] cSequenceTables = { "SdContacts", "SdAccounts", "SdReservations", "SdlStorageAreas", "SdlStockSchedule" };

        /// <summary>
        /// Stores one row of pTable: pColumns are column names and values in turn (an ...ID below 0 is NULL). A pID
        /// above 0 updates the row of key pKey (inserting it when there is none); else a new row gets the next number
        /// of its sequence, or of its IDENTITY key. Returns the key.
        /// </summary>
        internal static int save(string pTable, string pKey, int pID, params object[] pColumns)
        {
            List<string> names = new List<string>();
            List<object> values = new List<object>();
            for (int i = 0; i + 1 < pColumns.Length; i += 2)
            {
                names.Add((string)pColumns[i]);
                object v = pColumns[i + 1];
                values.Add(v is int && (int)v < 0 && ((string)pColumns[i]).EndsWith("ID", StringComparison.OrdinalIgnoreCase) ? null : v);
            }
            if (pID > 0)
            {
                values.Add(pID);
                if (names.Count > 0 ? exec("UPDATE " + pTable + " SET " + string.Join(",", names.Select((n, i) => n + "=@p" + i)) + " WHERE " + pKey + "=@p" + names.Count, values.ToArray()) > 0
                    : Convert.ToInt32(scalar("SELECT COUNT(*) FROM " + pTable + " WHERE " + pKey + "=@p0", pID)) > 0)
                    return pID;
                names.Add(pKey);
            }
            else if (cSequenceTables.Contains(pTable))
            {
                names.Add(pKey);
                values.Add(pID = newID(pTable, pKey));
            }
            string insert = "INSERT INTO " + pTable + " (" + string.Join(",", names) + ") VALUES (" + string.Join(",", names.Select((n, i) => "@p" + i)) + ")";
            if (pID > 0) { exec(insert, values.ToArray()); return pID; }
            return Convert.ToInt32(scalar(insert + "; SELECT CAST(SCOPE_IDENTITY() AS int)", values.ToArray()));
        }

        /// <summary>
        /// The next record number of pTable from its sequence (SsSequences, BelraBex.SdlSequence); a table with no
        /// sequence yet gets one that starts after its highest pKey.
        /// </summary>
        internal static int newID(string pTable, string pKey)
        {
            ensureSequence(pTable, pKey);
            return BelraBex.SdlSequence.GetNextValue(pTable);
        }

        /// <summary>pTable's sequence in SsSequences, started (or moved on) after its highest pKey when it has none yet (or is behind it).</summary>
        internal static void ensureSequence(string pTable, string pKey)
        {
            exec("INSERT INTO SsSequences (TableName,NextValue,Increment) SELECT @p0,ISNULL((SELECT MAX(" + pKey + ") FROM " + pTable + "),0)+1,1 "
                + "WHERE NOT EXISTS (SELECT 1 FROM SsSequences WHERE TableName=@p0)", pTable);
            exec("UPDATE SsSequences SET NextValue=(SELECT MAX(" + pKey + ") FROM " + pTable + ")+1 WHERE TableName=@p0 AND NextValue<=(SELECT MAX(" + pKey + ") FROM " + pTable + ")", pTable);
        }

        /// <summary>"@p4,@p5,@p6" for an IN (...) list: pIDs (-1 when there are none) added to pArgs as those parameters.</summary>
        internal static string idList(IEnumerable<int> pIDs, List<object> pArgs)
        {
            List<int> ids = pIDs == null ? new List<int>() : pIDs.ToList();
            if (ids.Count == 0) ids.Add(-1);
            return string.Join(",", ids.Select(i => { pArgs.Add(i); return "@p" + (pArgs.Count - 1); }));
        }

        /// <summary>A copy of pSource's public members into a new T's members of the same name and type.</summary>
        internal static T copy<T>(object pSource) where T : new()
        {
            return (T)copyInto(new T(), pSource);
        }

        internal static object copyInto(object pTarget, object pSource)
        {
            if (pSource == null) return pTarget;
            Type from = pSource.GetType(), to = pTarget.GetType();
            foreach (PropertyInfo p in to.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.CanWrite && p.GetIndexParameters().Length == 0))
            {
                PropertyInfo s = from.GetProperty(p.Name, BindingFlags.Public | BindingFlags.Instance);
                FieldInfo sf = s == null ? from.GetField(p.Name, BindingFlags.Public | BindingFlags.Instance) : null;
                if (s != null && s.CanRead && s.GetIndexParameters().Length == 0 && assignable(s.PropertyType, p.PropertyType))
                    try { p.SetValue(pTarget, castTo(s.GetValue(pSource, null), p.PropertyType), null); }
                    catch (TargetInvocationException) { }
                else if (sf != null && assignable(sf.FieldType, p.PropertyType))
                    p.SetValue(pTarget, castTo(sf.GetValue(pSource), p.PropertyType), null);   // a field of BelraBex's (a struct's) into the contract's property
            }
            foreach (FieldInfo f in to.GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                FieldInfo s = from.GetField(f.Name, BindingFlags.Public | BindingFlags.Instance);
                if (s != null && assignable(s.FieldType, f.FieldType))
                    try { f.SetValue(pTarget, castTo(s.GetValue(pSource), f.FieldType)); }
                    catch (TargetInvocationException) { }
            }
            return pTarget;
        }

        private static bool assignable(Type pFrom, Type pTo)
        {
            return pTo.IsAssignableFrom(pFrom) || (pFrom.IsPrimitive && pTo.IsPrimitive) || (pFrom.IsEnum && pTo.IsEnum)
                || (pFrom.IsEnum && pTo == typeof(int)) || (pTo.IsEnum && pFrom == typeof(int));
        }

        private static object castTo(object pValue, Type pType)
        {
            if (pValue == null || pType.IsInstanceOfType(pValue)) return pValue;
            if (pType.IsEnum) return Enum.ToObject(pType, Convert.ToInt32(pValue));
            return Convert.ChangeType(pValue, pType);
        }

        #endregion
    }
}
