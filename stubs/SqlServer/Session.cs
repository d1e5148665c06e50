// SQL Server stand-in: one client connection: pre-login (no encryption), login with SQL authentication,
// then SQL batches, sp_executesql RPCs and transaction requests, each answered with result sets, row
// counts and errors as SQL Server sends them; BACKUP and RESTORE DATABASE copy the database to and from a file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
    sealed class Session
    {
        readonly TcpClient client; readonly Database db; readonly string user, password;
        TdsStream io; SqliteConnection con; Catalog temp; SqliteTransaction tx; long txId; bool nocount, stop;
        Dictionary<string, object> values; Dictionary<string, SqlType> types; TokenWriter w; bool rpc;

        public Session(TcpClient client, Database db, string login)
        {
            this.client = client; this.db = db;
            if (login != null) { int c = login.IndexOf(':'); user = login.Substring(0, c); password = login.Substring(c + 1); }
        }

        public void Run()
        {
            try
            {
                using (client)
                {
                    io = new TdsStream(client.GetStream());
                    if (!Handshake()) return;
                    while (true)
                    {
                        var m = io.Read(out byte type); if (m == null) return;
                        if ((io.Status & 0x18) != 0) Reset();
                        switch (type)
                        {
                            case 1: { var r = new TdsReader(m); r.SkipAllHeaders(); Run(r.Unicode((m.Length - r.Pos) / 2), new(), new(), false); break; }
                            case 3: Rpc(m); break;
                            case 14: Transaction(m); break;
                            case 6: { var a = new TokenWriter(); a.Done(0xFD, TokenWriter.DoneAttn, 0, 0); io.Send(4, a.M.ToArray()); break; }
                        }
                    }
                }
            }
            catch (IOException) { }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
            finally { tx?.Dispose(); con?.Dispose(); }
        }

        bool Handshake()
        {
            var m = io.Read(out byte type); if (m == null || type != 0x12) return false;
            var p = new TokenWriter();
            // options: VERSION, ENCRYPTION (not supported), INSTOPT, THREADID, MARS, terminator; then their data
            int off = 5 * 5 + 1;
            (int Token, byte[] Data)[] opts = { (0, new byte[] { 15, 0, 0x07, 0xD0, 0, 0 }), (1, new byte[] { 2 }), (2, new byte[] { 0 }), (3, new byte[0]), (4, new byte[] { 0 }) };
            foreach (var o in opts) { p.U8(o.Token); p.U8(off >> 8); p.U8(off); p.U8(o.Data.Length >> 8); p.U8(o.Data.Length); off += o.Data.Length; }
            p.U8(0xFF); foreach (var o in opts) p.Bytes(o.Data);
            io.Send(4, p.M.ToArray());

            m = io.Read(out type); if (m == null || type != 0x10) return false;
            var r = new TdsReader(m);
            int packetSize = (int)BitConverter.ToUInt32(m, 8);
            string Field(int at) { int o = m[at] | (m[at + 1] << 8), n = m[at + 2] | (m[at + 3] << 8); return Encoding.Unicode.GetString(m, o, n * 2); }
            string login = Field(40), database = Field(68);
            int po = m[44] | (m[45] << 8), pn = m[46] | (m[47] << 8); var pw = new byte[pn * 2];
            for (int i = 0; i < pw.Length; i++) { int b = m[po + i] ^ 0xA5; pw[i] = (byte)(((b & 0x0F) << 4) | (b >> 4)); }
            string pass = Encoding.Unicode.GetString(pw);
            var w = new TokenWriter();
            // With no login given to the constructor, every login name and password is accepted;
            // SQL Server checks them and fails with error 18456.
            if (user != null && (login != user || pass != password))
            {
                w.Error(18456, 14, "Login failed for user '" + login + "'.");
                w.Done(0xFD, TokenWriter.DoneError, 0, 0); io.Send(4, w.M.ToArray());
                return false;
            }
            temp = new Catalog(db.Catalog); con = db.Open(temp);
            if (packetSize >= 512 && packetSize <= 32767) io.PacketSize = packetSize;
            // The requested database is only echoed back, or master when none is named; SQL Server
            // fails the login with error 4060 for a database it cannot open.
            w.EnvChange(1, string.IsNullOrEmpty(database) ? "master" : database, "master");
            w.EnvChangeBytes(7, TokenWriter.Collation, new byte[0]);
            w.EnvChange(2, "us_english", "");
            w.LoginAck();
            w.EnvChange(4, io.PacketSize.ToString(), "4096");
            w.Done(0xFD, 0, 0, 0);
            io.Send(4, w.M.ToArray());
            return true;
        }

        /// <summary>A pooled connection handed out again: it starts as a new session (temp tables and open transaction go).</summary>
        void Reset()
        {
            tx?.Dispose(); tx = null; con.Dispose(); temp = new Catalog(db.Catalog); con = db.Open(temp); nocount = false;
        }

        void Rpc(byte[] m)
        {
            var r = new TdsReader(m); r.SkipAllHeaders();
            int nl = r.U16(); string proc = nl == 0xFFFF ? (r.U16() == 10 ? "sp_executesql" : "#proc") : r.Unicode(nl);
            r.U16();
            var ps = new List<(string Name, object Value, SqlType Type)>();
            try
            {
                while (!r.End && r.Pos < m.Length) { string name = r.BVarChar(); r.U8(); var (v, t) = r.Param(); ps.Add((name, v, t)); }
            }
            catch (Exception e) { Fail(e.Message); return; }
            // Only sp_executesql is run; every other procedure, including ones SQL Server has
            // built in such as sp_prepare, gets error 2812.
            if (!proc.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase) || ps.Count == 0 || ps[0].Value is not string sql)
            {
                var w = new TokenWriter(); w.Error(2812, 16, "Could not find stored procedure '" + proc + "'.");
                w.Done(0xFE, TokenWriter.DoneError, 0, 0); io.Send(4, w.M.ToArray()); return;
            }
            var vals = new Dictionary<string, object>(); var tys = new Dictionary<string, SqlType>();
            // The statement and its declaration list are skipped, so parameter types come from
            // each value's TDS type info, not from the declarations SQL Server uses.
            foreach (var p in ps.Skip(2)) { string k = p.Name.TrimStart('@').ToLowerInvariant(); vals[k] = SqlType.ToSqlite(p.Value); tys[k] = p.Type; }
            Run(sql, vals, tys, true);
        }

        void Fail(string message)
        {
            var w = new TokenWriter(); w.Error(8000, 16, message); w.Done(0xFD, TokenWriter.DoneError, 0, 0); io.Send(4, w.M.ToArray());
        }

        void Transaction(byte[] m)
        {
            var r = new TdsReader(m); r.SkipAllHeaders(); int op = r.U16();
            w = new TokenWriter();
            try { Tran(op == 5 ? 0 : op == 7 ? 1 : op == 8 ? 2 : -1); w.Done(0xFD, 0, 0, 0); }
            catch (Exception e) { w.Error(3902, 16, e.Message); w.Done(0xFD, TokenWriter.DoneError, 0, 0); }
            io.Send(4, w.M.ToArray());
        }

        void Tran(int op)
        {
            // A BEGIN inside an open transaction does nothing and a COMMIT or ROLLBACK with none
            // open succeeds silently; SQL Server nests the first, raising @@TRANCOUNT, and fails
            // the others with errors 3902 and 3903.
            if (op == 0 && tx == null) { tx = con.BeginTransaction(); txId++; w.EnvChangeBytes(8, BitConverter.GetBytes(txId), new byte[0]); }
            else if (op == 1 && tx != null) { tx.Commit(); tx.Dispose(); tx = null; w.EnvChangeBytes(9, new byte[0], BitConverter.GetBytes(txId)); }
            else if (op == 2 && tx != null) { tx.Rollback(); tx.Dispose(); tx = null; w.EnvChangeBytes(10, new byte[0], BitConverter.GetBytes(txId)); }
        }

        // ---- running a batch -----------------------------------------------------------------

        void Run(string sql, Dictionary<string, object> vals, Dictionary<string, SqlType> tys, bool isRpc)
        {
            w = new TokenWriter(); rpc = isRpc; values = vals; types = tys; stop = false; bool failed = false;
            try
            {
                // Any error ends the batch and is sent with severity 16; SQL Server continues
                // after statement-level errors such as key violations unless XACT_ABORT is on, and
                // gives syntax errors severity 15.
                foreach (var n in new Translator(temp, types).Translate(sql)) { Exec(n); if (stop) break; }
            }
            catch (SqlError e) { failed = true; Log(sql, e.Message); w.Error(e.Number, 16, e.Message); }
            catch (Exception e) { failed = true; Log(sql, e.ToString()); w.Error(50000, 16, e.Message); }
            int st = failed ? TokenWriter.DoneError : 0;
            if (rpc) { w.ReturnStatus(failed ? -6 : 0); w.Done(0xFE, st, 0, 0); }
            else w.Done(0xFD, st, 0, 0);
            io.Send(4, w.M.ToArray());
        }

        static void Log(string sql, string message)
        {
            if (Environment.GetEnvironmentVariable("SQLSTANDIN_QUIET") == null) Console.Error.WriteLine("error: " + message + "\n  in: " + sql.Trim());
        }

        void Exec(Node node)
        {
            switch (node)
            {
                case SqlNode s: Query(s, true); break;
                case DeclareNode d:
                    types[d.Var] = d.Type; values[d.Var] = d.Init == null ? DBNull.Value : Assign(d.Type, Scalar(d.Init));
                    break;
                case SetNode s:
                {
                    var rows = Query(s.Query, false);
                    if (rows.Count > 0)
                        for (int i = 0; i < s.Targets.Count; i++)
                        {
                            if (!types.TryGetValue(s.Targets[i], out var t)) throw new SqlError(137, "Must declare the scalar variable \"@" + s.Targets[i] + "\".");
                            values[s.Targets[i]] = Assign(t, rows[^1][i]);
                        }
                    break;
                }
                case IfNode f:
                    if (!f.Loop) { var b = Scalar(f.Cond) is long l && l != 0 ? f.Then : f.Else; if (b != null) Exec(b); break; }
                    for (int guard = 0; !stop && Scalar(f.Cond) is long l2 && l2 != 0; guard++)
                    {
                        // The loop is stopped with an error after a million passes; SQL Server
                        // sets no such limit.
                        if (guard > 1000000) throw new SqlError(50000, "WHILE loop did not end.");
                        Exec(f.Then);
                    }
                    break;
                case BlockNode b: foreach (var x in b.Body) { Exec(x); if (stop) break; } break;
                case TranNode t: Tran(t.Op); break;
                case NoCountNode c: nocount = c.On; break;
                case ReturnNode: stop = true; break;
                case BackupNode b: Backup(b.Restore, Scalar(b.Disk) as string); break;
            }
        }

        /// <summary>BACKUP DATABASE writes the database to the file (one backup a file); RESTORE DATABASE puts the file's back.</summary>
        void Backup(bool restore, string file)
        {
            if (tx != null) throw new SqlError(3021, "Cannot perform a backup or restore operation within a transaction.");
            if (string.IsNullOrEmpty(file) || (restore && !File.Exists(file)) || (!restore && !Directory.Exists(Path.GetDirectoryName(Path.GetFullPath(file)))))
                throw new SqlError(3201, "Cannot open backup device '" + file + "'. Operating system error 2(The system cannot find the file specified.).");
            // An existing file is replaced; SQL Server by default appends a new backup set to the
            // media.
            if (!restore) File.Delete(file);
            using var other = new SqliteConnection("Data Source=" + file + ";Pooling=False" + (restore ? ";Mode=ReadOnly" : ""));
            other.Open();
            if (restore) { other.BackupDatabase(con); return; }
            con.BackupDatabase(other);
            using var single = other.CreateCommand(); single.CommandText = "PRAGMA journal_mode=DELETE"; single.ExecuteNonQuery(); // the file alone, no -wal/-shm beside it
        }

        static object Assign(SqlType t, object v) => v == null || v is DBNull ? DBNull.Value : SqlType.ToSqlite(t.Convert(v));

        object Scalar(SqlNode s) { var rows = Query(s, false); return rows.Count > 0 && rows[0].Length > 0 ? rows[0][0] : null; }

        /// <summary>Runs one statement; when send is set its result set or row count goes to the client.</summary>
        List<object[]> Query(SqlNode s, bool send)
        {
            var rows = new List<object[]>();
            if (s.Sql.Length == 0) return rows;
            using var cmd = con.CreateCommand();
            cmd.CommandText = s.Sql; cmd.Transaction = tx;
            foreach (var v in s.Vars)
            {
                if (!values.TryGetValue(v, out var val)) throw new SqlError(137, "Must declare the scalar variable \"@" + v + "\".");
                cmd.Parameters.AddWithValue("@" + v, val ?? DBNull.Value);
            }
            try
            {
                using var r = cmd.ExecuteReader();
                if (r.FieldCount == 0)
                {
                    int n = r.RecordsAffected; r.Dispose();
                    s.Ddl?.Invoke(temp);
                    if (send && s.CurCmd != 0) w.Done(rpc ? 0xFF : 0xFD, TokenWriter.DoneMore | (nocount ? 0 : TokenWriter.DoneCount) | (tx != null ? TokenWriter.DoneInXact : 0), s.CurCmd, Math.Max(n, 0));
                    return rows;
                }
                while (r.Read()) { var row = new object[r.FieldCount]; r.GetValues(row); for (int i = 0; i < row.Length; i++) if (row[i] is DBNull) row[i] = null; rows.Add(row); }
                if (!send) return rows;
                var cols = Columns(s, r, rows);
                var sent = new List<object[]>(rows.Count);
                foreach (var row in rows)
                {
                    var o = new object[row.Length];
                    for (int i = 0; i < row.Length; i++)
                    {
                        try { o[i] = cols[i].Type.Convert(row[i]); }
                        catch (OverflowException e) { throw new SqlError(8115, e.Message); }
                        catch (Exception e) when (e is FormatException || e is InvalidCastException) { throw new SqlError(245, e.Message); }
                    }
                    sent.Add(o);
                }
                w.ColMetadata(cols);
                foreach (var o in sent) w.Row(cols, o);
                w.Done(rpc ? 0xFF : 0xFD, TokenWriter.DoneMore | (nocount ? 0 : TokenWriter.DoneCount) | (tx != null ? TokenWriter.DoneInXact : 0), s.CurCmd == 0 ? 0xC1 : s.CurCmd, rows.Count);
                return rows;
            }
            catch (SqliteException e) { throw Map(e, s.Sql); }
        }

        static readonly Regex Ident = new(@"^[A-Za-z_#@][\w#@$]*$");

        List<(string Name, SqlType Type)> Columns(SqlNode s, SqliteDataReader r, List<object[]> rows)
        {
            System.Data.DataTable schema = null;
            try { schema = r.GetSchemaTable(); } catch { }
            var cols = new List<(string, SqlType)>();
            bool inferred = s.Types != null && s.Types.Count == r.FieldCount;
            for (int i = 0; i < r.FieldCount; i++)
            {
                SqlType t = null;
                if (schema != null && i < schema.Rows.Count && schema.Rows[i]["BaseTableName"] is string bt && schema.Rows[i]["BaseColumnName"] is string bc)
                    t = temp.Column(bt, bc);
                if (t == null && inferred) t = s.Types[i];
                t ??= ByValues(rows, i);
                string name = inferred && s.Names != null ? s.Names[i] : r.GetName(i);
                // A name that is not a plain identifier, such as one with a space, is sent empty
                // unless the translator supplied it; SQL Server sends column names as written.
                if (!Ident.IsMatch(name ?? "")) name = inferred ? name ?? "" : "";
                cols.Add((name, t));
            }
            return cols;
        }

        static readonly Regex StoredDate = new(@"^\d{4}-\d{2}-\d{2} \d{2}:\d{2}:\d{2}\.\d{3}$");

        static SqlType ByValues(List<object[]> rows, int i)
        {
            SqlType t = null;
            foreach (var row in rows)
            {
                var v = row[i]; if (v == null) continue;
                var x = v is string s && StoredDate.IsMatch(s) ? SqlType.DateTime : SqlType.OfValue(v);
                if (t == null) t = x;
                else if (t != x) t = t.IsString || x.IsString ? SqlType.String : SqlType.Max(t, x);
            }
            return t ?? SqlType.Int;
        }

        static SqlError Map(SqliteException e, string sql)
        {
            string m = Regex.Replace(e.Message, @"^SQLite Error \d+: '(.*)'\.$", "$1"); Match x;
            Log(sql, "SQLite: " + m);
            if ((x = Regex.Match(m, @"no such table: (?:\w+\.)?([^\s\']+)")).Success) return new SqlError(208, "Invalid object name '" + x.Groups[1].Value + "'.");
            if ((x = Regex.Match(m, @"no such column: ([^\s\']+)")).Success) return new SqlError(207, "Invalid column name '" + x.Groups[1].Value.Split('.').Last() + "'.");
            // Every UNIQUE failure is reported as a PRIMARY KEY violation naming the table only;
            // SQL Server names the constraint, uses UNIQUE KEY wording or error 2601 for unique
            // indexes, and quotes the duplicate value.
            if ((x = Regex.Match(m, @"(UNIQUE|PRIMARY KEY) constraint failed: (\S+)")).Success) return new SqlError(2627, "Violation of PRIMARY KEY constraint. Cannot insert duplicate key in object '" + x.Groups[2].Value.Split('.')[0] + "'.");
            if ((x = Regex.Match(m, @"NOT NULL constraint failed: (\w+)\.(\w+)")).Success) return new SqlError(515, "Cannot insert the value NULL into column '" + x.Groups[2].Value + "', table '" + x.Groups[1].Value + "'; column does not allow nulls. INSERT fails.");
            if ((x = Regex.Match(m, "near \"([^\"]*)\": syntax error")).Success) return new SqlError(102, "Incorrect syntax near '" + x.Groups[1].Value + "'.");
            if ((x = Regex.Match(m, @"table (\S+) already exists")).Success) return new SqlError(2714, "There is already an object named '" + x.Groups[1].Value.Trim('"') + "' in the database.");
            return new SqlError(50000, m);
        }
    }
}
