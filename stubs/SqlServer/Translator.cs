// SQL Server stand-in: turns a T-SQL batch into steps run on SQLite. Only the T-SQL the suite's code
// sends is translated: TOP, ISNULL, GETDATE/DATEADD/DATEDIFF..., CAST/CONVERT, + on strings, table hints,
// N'...', [names], #temp tables, OUTPUT inserted.X, UPDATE ... FROM, SELECT ... INTO, FOR XML PATH(''),
// DECLARE/SET/IF/WHILE, BACKUP/RESTORE DATABASE with a file, and the DDL of database/schema.sql. It also
// works out the SQL Server type of each result column from the catalog, so readers get int, decimal, bit,
// datetime... as declared.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace SqlServerStandIn
{
    abstract class Node { }
    sealed class SqlNode : Node
    {
        public string Sql; public int CurCmd; public List<string> Vars = new();
        public List<SqlType> Types; public List<string> Names;
        public Action<Catalog> Ddl; // catalog change made when the statement succeeds
        public bool Returns => Types != null;
    }
    sealed class DeclareNode : Node { public string Var; public SqlType Type; public SqlNode Init; }
    sealed class SetNode : Node { public List<string> Targets = new(); public SqlNode Query; }
    sealed class IfNode : Node { public SqlNode Cond; public Node Then, Else; public bool Loop; }
    sealed class BlockNode : Node { public List<Node> Body = new(); }
    sealed class TranNode : Node { public int Op; } // 0 begin, 1 commit, 2 rollback
    sealed class NoCountNode : Node { public bool On; }
    sealed class ReturnNode : Node { }
    sealed class BackupNode : Node { public bool Restore; public SqlNode Disk; } // BACKUP/RESTORE DATABASE name TO/FROM DISK = path
    sealed class NoopNode : Node { }

    sealed class Translator
    {
        readonly Catalog cat; readonly Dictionary<string, SqlType> vars;
        public Translator(Catalog catalog, Dictionary<string, SqlType> varTypes) { cat = catalog; vars = varTypes; }

        public List<Node> Translate(string sql)
        {
            var units = Units(Lexer.Lex(sql)); var r = new List<Node>(); int i = 0;
            while (i < units.Count) r.Add(Build(units, ref i));
            return r;
        }

        // ---- statements ----------------------------------------------------------------------

        static readonly HashSet<string> Starts = new(StringComparer.Ordinal) {
            "SELECT", "INSERT", "UPDATE", "DELETE", "DECLARE", "SET", "IF", "ELSE", "BEGIN", "END", "COMMIT", "ROLLBACK",
            "CREATE", "ALTER", "DROP", "TRUNCATE", "EXEC", "EXECUTE", "PRINT", "RETURN", "WHILE", "GO", "BACKUP", "RESTORE" };

        static List<List<Tok>> Units(List<Tok> t)
        {
            var units = new List<List<Tok>>(); var cur = new List<Tok>(); int depth = 0, cases = 0;
            void Flush() { if (cur.Count > 0) units.Add(cur); cur = new List<Tok>(); }
            for (int i = 0; i < t.Count; i++)
            {
                var k = t[i];
                if (k.Is("(")) depth++; else if (k.Is(")")) depth--;
                if (depth == 0 && k.T == TT.Word)
                {
                    if (k.U == "CASE") cases++;
                    else if (k.U == "END" && cases > 0) { cases--; cur.Add(k); continue; }
                    else if (cases == 0 && Starts.Contains(k.U) && !Continues(cur, k, i + 1 < t.Count ? t[i + 1] : null))
                    {
                        Flush();
                        if (k.U == "GO") continue;
                        bool tran = i + 1 < t.Count && (t[i + 1].Is("TRAN") || t[i + 1].Is("TRANSACTION"));
                        if (k.U == "END" || k.U == "ELSE" || (k.U == "BEGIN" && !tran)) { units.Add(new List<Tok> { k }); continue; }
                    }
                }
                if (depth == 0 && k.Is(";")) { Flush(); continue; }
                cur.Add(k);
            }
            Flush();
            return units;
        }

        static bool Continues(List<Tok> cur, Tok k, Tok next)
        {
            if (cur.Count == 0) return false;
            string h = cur[0].U, prev = cur[^1].U;
            if (prev == "ON" || prev == "FOR") return true; // ON DELETE CASCADE, FOR UPDATE
            if (h == "BEGIN" || h == "COMMIT" || h == "ROLLBACK") return false;
            switch (k.U)
            {
                case "SELECT":
                    if (prev == "UNION" || prev == "ALL" || prev == "EXCEPT" || prev == "INTERSECT" || prev == "AS") return true;
                    if (h == "INSERT" && !cur.Any(x => x.U == "VALUES" || x.U == "SELECT")) return true;
                    return h == "WITH";
                case "SET": return h == "UPDATE" && !cur.Any(x => x.U == "SET");
                case "DROP": return h == "ALTER";
                default: return false;
            }
        }

        Node Build(List<List<Tok>> units, ref int i)
        {
            var u = units[i++];
            switch (u[0].U)
            {
                case "IF": case "WHILE":
                {
                    var n = new IfNode { Loop = u[0].U == "WHILE" };
                    var cond = new List<Tok> { W("SELECT"), W("CASE"), W("WHEN") }; cond.AddRange(u.Skip(1)); cond.AddRange(new[] { W("THEN"), new Tok(TT.Num, "1"), W("ELSE"), new Tok(TT.Num, "0"), W("END") });
                    n.Cond = Rewrite(cond);
                    if (i >= units.Count) throw new SqlError(102, "Incorrect syntax near '" + u[^1].S + "'.");
                    n.Then = Build(units, ref i);
                    if (!n.Loop && i < units.Count && units[i][0].U == "ELSE") { i++; n.Else = Build(units, ref i); }
                    return n;
                }
                case "BEGIN" when u.Count == 1:
                {
                    var b = new BlockNode();
                    while (i < units.Count && units[i][0].U != "END") b.Body.Add(Build(units, ref i));
                    i++;
                    return b;
                }
                case "END": case "ELSE": throw new SqlError(156, "Incorrect syntax near the keyword '" + u[0].S + "'.");
                default: return Statement(u);
            }
        }

        static Tok W(string s) => new Tok(TT.Word, s);

        Node Statement(List<Tok> u)
        {
            switch (u[0].U)
            {
                case "DECLARE":
                {
                    var b = new BlockNode();
                    foreach (var (a, e) in Lexer.Split(u, 1, u.Count))
                    {
                        if (u[a].T != TT.Var) throw new SqlError(102, "Incorrect syntax near '" + u[a].S + "'.");
                        int p = a + 1; if (p < e && u[p].Is("AS")) p++;
                        int eq = u.FindIndex(p, e - p, x => x.Is("=")); if (eq < 0) eq = e;
                        var d = new DeclareNode { Var = Key(u[a]), Type = SqlType.Parse(Lexer.Emit(u, p, eq)) };
                        if (d.Type == null) throw new SqlError(2715, "Column, parameter, or variable #1: Cannot find data type " + (p < e ? u[p].S : "") + ".");
                        vars[d.Var] = d.Type;
                        if (eq < e) d.Init = Rewrite(Select(u.GetRange(eq + 1, e - eq - 1)));
                        b.Body.Add(d);
                    }
                    return b;
                }
                case "SET":
                    if (u.Count > 2 && u[1].T == TT.Var)
                    {
                        var expr = u.GetRange(3, u.Count - 3);
                        if (u[2].Is("+=") || u[2].Is("-=")) { expr.Insert(0, new Tok(TT.Sym, "(")); expr.Add(new Tok(TT.Sym, ")")); expr.Insert(0, new Tok(TT.Sym, u[2].S.Substring(0, 1))); expr.Insert(0, u[1]); }
                        else if (!u[2].Is("=")) throw new SqlError(102, "Incorrect syntax near '" + u[2].S + "'.");
                        return new SetNode { Targets = { Key(u[1]) }, Query = Rewrite(Select(expr)) };
                    }
                    if (u.Count > 2 && u[1].Is("NOCOUNT")) return new NoCountNode { On = u[2].Is("ON") };
                    // These SET options are accepted but have no effect here, so XACT_ABORT,
                    // IDENTITY_INSERT and isolation levels change nothing. SQL Server honours
                    // them.
                    return new NoopNode(); // IDENTITY_INSERT, DATEFORMAT, ANSI_*, XACT_ABORT, TRANSACTION ISOLATION LEVEL...
                case "SELECT" when u.Count > 2 && u[1].T == TT.Var && u[2].Is("="):
                {
                    var n = new SetNode(); var q = new List<Tok> { u[0] };
                    int from = FindTop(u, 1, u.Count, "FROM"); if (from < 0) from = u.Count;
                    foreach (var (a, e) in Lexer.Split(u, 1, from))
                    {
                        n.Targets.Add(Key(u[a])); if (q.Count > 1) q.Add(new Tok(TT.Sym, ","));
                        q.AddRange(u.GetRange(a + 2, e - a - 2));
                    }
                    q.AddRange(u.Skip(from)); n.Query = Rewrite(q);
                    return n;
                }
                case "BEGIN": return new TranNode { Op = 0 };
                case "COMMIT": return new TranNode { Op = 1 };
                case "ROLLBACK": return new TranNode { Op = 2 };
                // PRINT does nothing here, while SQL Server returns the text to the client as an
                // informational message.
                case "PRINT": return new NoopNode();
                case "RETURN": return new ReturnNode();
                case "EXEC": case "EXECUTE":
                    if (u.Count > 1 && u[1].U.Equals("SP_RENAME", StringComparison.OrdinalIgnoreCase))
                    {
                        var args = u.Where(x => x.T == TT.Str).Select(x => x.S).ToList();
                        if (args.Count >= 2 && args[0].Contains('.'))
                        {
                            string table = args[0].Split('.')[0], col = args[0].Split('.')[1], to = args[1];
                            return new SqlNode { Sql = "ALTER TABLE \"" + table + "\" RENAME COLUMN \"" + col + "\" TO \"" + to + "\"", Ddl = c => c.RenameColumn(table, col, to) };
                        }
                        if (args.Count >= 2) { string table = args[0], to = args[1]; return new SqlNode { Sql = "ALTER TABLE \"" + table + "\" RENAME TO \"" + to + "\"" }; }
                    }
                    // Every procedure except sp_rename fails with error 2812, including system
                    // procedures that SQL Server provides.
                    throw new SqlError(2812, "Could not find stored procedure '" + (u.Count > 1 ? u[1].S : "") + "'.");
                case "BACKUP": case "RESTORE":
                {
                    int disk = u.FindIndex(x => x.Is("DISK")), with = FindTop(u, 1, u.Count, "WITH");
                    if (u.Count < 3 || !u[1].Is("DATABASE") || disk < 0 || disk + 2 >= u.Count || !u[disk + 1].Is("="))
                        throw new SqlError(102, "Incorrect syntax near '" + u[^1].S + "'.");
                    // Only the DISK path is kept and the WITH options are dropped, so options such
                    // as INIT or REPLACE have no effect here.
                    return new BackupNode { Restore = u[0].Is("RESTORE"), Disk = Rewrite(Select(u.GetRange(disk + 2, (with < 0 ? u.Count : with) - disk - 2))) };
                }
                case "TRUNCATE":
                    // Rewritten as DELETE FROM, so an AUTOINCREMENT column keeps counting on from
                    // the highest id it has used. SQL Server's TRUNCATE TABLE reseeds the
                    // identity.
                    return Rewrite(new List<Tok> { W("DELETE"), W("FROM") }.Concat(u.Skip(2)).ToList());
                default:
                    return Rewrite(u);
            }
        }

        static string Key(Tok v) => v.S.Substring(1).ToLowerInvariant();
        static List<Tok> Select(List<Tok> expr) { var r = new List<Tok> { W("SELECT") }; r.AddRange(expr); return r; }

        static int FindTop(List<Tok> t, int a, int b, params string[] words)
        {
            int d = 0, cs = 0;
            for (int i = a; i < b; i++)
            {
                if (t[i].Is("(")) d++; else if (t[i].Is(")")) { if (--d < 0) return -1; }
                else if (d == 0 && t[i].Is("CASE")) cs++;
                else if (d == 0 && t[i].Is("END") && cs > 0) cs--;
                else if (d == 0 && cs == 0 && t[i].T == TT.Word && words.Contains(t[i].U)) return i;
            }
            return -1;
        }

        // ---- one statement -------------------------------------------------------------------

        // scope of the statement being translated: alias -> tables, tables in order, derived tables
        Dictionary<string, List<string>> aliases; List<string> tables; Dictionary<string, (List<Tok> T, int A)> derived; string target;

        public SqlNode Rewrite(List<Tok> t)
        {
            t = Cleanup(t);
            Scope(t);
            t = Functions(t);
            Concat(t);
            CaseTypes(t);
            ForXml(t);
            Top(t);
            var n = new SqlNode();
            t = Shape(t, n);
            n.Ddl?.Invoke(cat); // later statements of the batch see the new table's types
            if (n.Types == null && t.Count > 0 && t[0].Is("SELECT")) Items(t, 0, t.Count, out n.Types, out n.Names);
            int ret = FindTop(t, 0, t.Count, "RETURNING");
            if (ret >= 0 && target != null) { n.Types = new(); n.Names = new(); foreach (var (a, e) in Lexer.Split(t, ret + 1, t.Count)) { n.Names.Add(t[e - 1].S); n.Types.Add(cat.Column(target, t[e - 1].S)); } }
            n.CurCmd = t.Count == 0 ? 0 : t[0].U switch { "SELECT" => 0xC1, "INSERT" => 0xC3, "DELETE" => 0xC4, "UPDATE" => 0xC5, _ => 0 };
            n.Sql = Lexer.Emit(t);
            n.Vars = t.Where(x => x.T == TT.Var).Select(Key).Distinct().ToList();
            return n;
        }

        static readonly HashSet<string> Hints = new(StringComparer.OrdinalIgnoreCase) {
            "NOLOCK", "READUNCOMMITTED", "ROWLOCK", "UPDLOCK", "HOLDLOCK", "NOWAIT", "READPAST", "TABLOCK", "TABLOCKX", "XLOCK", "PAGLOCK", "READCOMMITTED", "SERIALIZABLE", "REPEATABLEREAD" };
        static readonly Regex DateLiteral = new(@"^(\d{4}[-/.]\d{1,2}[-/.]\d{1,2}|\d{1,2}[ -][A-Za-z]{3}[ -]\d{4})([ T]\d{1,2}:\d{2}(:\d{2}(\.\d{1,7})?)?)?$");

        List<Tok> Cleanup(List<Tok> t)
        {
            var r = new List<Tok>();
            for (int i = 0; i < t.Count; i++)
            {
                var k = t[i];
                // table hints: WITH (NOLOCK), (NOLOCK)
                if (k.Is("(") && i + 2 < t.Count && Hints.Contains(t[i + 1].S) && (t[i + 2].Is(")") || t[i + 2].Is(",")))
                {
                    // Table hints are simply removed, so no lock or isolation behaviour they would
                    // cause in SQL Server takes place.
                    int m = Lexer.Match(t, i); if (r.Count > 0 && r[^1].Is("WITH")) r.RemoveAt(r.Count - 1); i = m; continue;
                }
                // db.dbo.table, dbo.table, db..table
                if (k.IsName && i + 1 < t.Count && t[i + 1].Is(".") && (k.U == "DBO" || k.S.Equals("dbo", StringComparison.OrdinalIgnoreCase)) && i + 2 < t.Count && t[i + 2].IsName)
                {
                    if (r.Count >= 2 && r[^1].Is(".") && r[^2].IsName) r.RemoveRange(r.Count - 2, 2);
                    i++; continue;
                }
                if (k.Is(".") && i + 1 < t.Count && t[i + 1].Is(".") && r.Count > 0 && r[^1].IsName) { r.RemoveAt(r.Count - 1); i++; continue; }
                if (k.T == TT.Var && k.S.StartsWith("@@"))
                {
                    switch (k.S.ToUpperInvariant())
                    {
                        case "@@IDENTITY": r.Add(W("last_insert_rowid")); r.Add(new Tok(TT.Sym, "(")); r.Add(new Tok(TT.Sym, ")")); continue;
                        case "@@ROWCOUNT": r.Add(W("changes")); r.Add(new Tok(TT.Sym, "(")); r.Add(new Tok(TT.Sym, ")")); continue;
                        // These two always read as 0 here. In SQL Server, @@ERROR holds the number
                        // of the last statement's error and @@TRANCOUNT holds the number of open
                        // transactions.
                        case "@@ERROR": case "@@TRANCOUNT": r.Add(new Tok(TT.Num, "0")); continue;
                        case "@@VERSION": r.Add(new Tok(TT.Str, "Microsoft SQL Server (stand-in on SQLite)")); continue;
                    }
                }
                if (k.T == TT.Str && DateLiteral.IsMatch(k.S)) { var d = SqlType.NormaliseDate(k.S); if (d != null) k = new Tok(TT.Str, d); }
                r.Add(k);
            }
            return r;
        }

        static readonly HashSet<string> NotAlias = new(StringComparer.OrdinalIgnoreCase) {
            "WHERE", "ON", "INNER", "LEFT", "RIGHT", "FULL", "CROSS", "OUTER", "JOIN", "GROUP", "ORDER", "SET", "VALUES", "OUTPUT",
            "UNION", "WITH", "HAVING", "AS", "SELECT", "FROM", "DEFAULT", "EXCEPT", "INTERSECT", "FOR", "OPTION", "RETURNING", "LIMIT", "WHEN", "THEN", "AND", "OR", "END", "ELSE" };

        void Scope(List<Tok> t)
        {
            aliases = new(StringComparer.OrdinalIgnoreCase); tables = new(); derived = new(StringComparer.OrdinalIgnoreCase); target = null;
            for (int i = 0; i < t.Count - 1; i++)
            {
                var k = t[i];
                if (!(k.Is("FROM") || k.Is("JOIN") || k.Is("UPDATE") || k.Is("INTO") || (k.Is(",") && InFromList(t, i)))) continue;
                int p = i + 1; string table = null;
                if (t[p].Is("("))
                {
                    int m = Lexer.Match(t, p);
                    if (p + 1 < t.Count && t[p + 1].Is("SELECT")) { p = m + 1; if (p < t.Count && t[p].Is("AS")) p++; if (p < t.Count && t[p].IsName && !NotAlias.Contains(t[p].S)) derived[t[p].S] = (t, i + 2); }
                    continue;
                }
                if (!t[p].IsName || NotAlias.Contains(t[p].S) && t[p].T == TT.Word) continue;
                while (p + 2 < t.Count && t[p + 1].Is(".") && t[p + 2].IsName) p += 2;
                table = t[p].S; tables.Add(table);
                if ((k.Is("UPDATE") || k.Is("INTO")) && target == null) target = table;
                if (k.Is("FROM") && i > 0 && t[i - 1].Is("DELETE") && target == null) target = table;
                Alias(table, table);
                p++; if (p < t.Count && t[p].Is("AS")) p++;
                if (p < t.Count && t[p].IsName && !(t[p].T == TT.Word && NotAlias.Contains(t[p].S))) Alias(t[p].S, table);
            }
            if (target == null && tables.Count > 0 && t[0].Is("UPDATE")) target = tables[0];
        }

        void Alias(string a, string table) { if (!aliases.TryGetValue(a, out var l)) aliases[a] = l = new(); if (!l.Contains(table)) l.Add(table); }

        static bool InFromList(List<Tok> t, int comma)
        {
            int d = 0;
            for (int j = comma - 1; j >= 0; j--)
            {
                if (t[j].Is(")")) d++; else if (t[j].Is("(")) { if (--d < 0) return false; }
                else if (d == 0 && t[j].T == TT.Word)
                {
                    if (t[j].U == "FROM") return true;
                    if (t[j].U is "SELECT" or "WHERE" or "ON" or "SET" or "VALUES" or "BY" or "HAVING" or "JOIN") return false;
                }
            }
            return false;
        }

        // ---- functions -----------------------------------------------------------------------

        List<Tok> Functions(List<Tok> t)
        {
            for (int i = 0; i < t.Count - 1; i++)
            {
                var k = t[i];
                if (k.T != TT.Word || !t[i + 1].Is("(")) continue;
                switch (k.U)
                {
                    case "ISNULL": t[i] = W("IFNULL"); break;
                    case "LEFT": t[i] = W("TSQL_LEFT"); break;
                    case "RIGHT": t[i] = W("TSQL_RIGHT"); break;
                    case "SCOPE_IDENTITY": t[i] = W("last_insert_rowid"); break;
                    case "LEN": t[i] = W("TSQL_LEN"); break;
                    case "DATEADD": case "DATEDIFF": case "DATEPART": case "DATENAME":
                        if (i + 2 < t.Count && t[i + 2].T == TT.Word) t[i + 2] = new Tok(TT.Str, t[i + 2].S);
                        break;
                    case "CONVERT":
                    {
                        int m = Lexer.Match(t, i + 1); var parts = Lexer.Split(t, i + 2, m);
                        if (parts.Count < 2) break;
                        string type = Raw(t, parts[0].A, parts[0].B);
                        t.RemoveRange(i + 2, parts[0].B - (i + 2));
                        t.Insert(i + 2, new Tok(TT.Str, type)); t[i] = W("TSQL_CONVERT");
                        break;
                    }
                    case "CAST":
                    {
                        int m = Lexer.Match(t, i + 1); int d = 0, asAt = -1;
                        for (int j = i + 2; j < m; j++) { if (t[j].Is("(")) d++; else if (t[j].Is(")")) d--; else if (d == 0 && t[j].Is("AS")) asAt = j; }
                        if (asAt < 0) break;
                        string type = Raw(t, asAt + 1, m);
                        var expr = t.GetRange(i + 2, asAt - i - 2);
                        var rep = new List<Tok> { W("TSQL_CONVERT"), new Tok(TT.Sym, "("), new Tok(TT.Str, type), new Tok(TT.Sym, ",") };
                        rep.AddRange(expr); rep.Add(new Tok(TT.Sym, ")"));
                        t.RemoveRange(i, m - i + 1); t.InsertRange(i, rep);
                        break;
                    }
                }
            }
            return t;
        }

        static string Raw(List<Tok> t, int a, int b) => string.Concat(t.Skip(a).Take(b - a).Select(x => x.S));

        // ---- + on strings becomes || ---------------------------------------------------------

        void Concat(List<Tok> t)
        {
            var concat = new HashSet<int>();
            for (int i = 1; i < t.Count - 1; i++)
            {
                if (!t[i].Is("+") || !OperandEnd(t[i - 1])) continue;
                int la = OperandStart(t, i - 1), rb = OperandEnd(t, i + 1);
                if (rb <= i + 1) continue;
                bool isConcat = (la > 0 && concat.Contains(la - 1)) || IsString(ExprType(t, la, i)) || IsString(ExprType(t, i + 1, rb));
                if (isConcat) { concat.Add(i); t[i] = new Tok(TT.Sym, "||"); }
            }
        }

        static bool IsString(SqlType x) => x != null && x.IsString;

        static bool OperandEnd(Tok k) => k.T is TT.Num or TT.Str or TT.Var or TT.QName || k.Is(")") || k.Is("END") || (k.T == TT.Word && !NotAlias.Contains(k.S) && !k.Is("NOT") && !k.Is("IS") && !k.Is("LIKE") && !k.Is("IN"));

        static int OperandStart(List<Tok> t, int e)
        {
            int i = e;
            if (t[i].Is(")")) { i = Lexer.MatchBack(t, i); if (i > 0 && t[i - 1].T == TT.Word && !NotAlias.Contains(t[i - 1].S)) i--; }
            else if (t[i].Is("END")) { int d = 0; for (; i >= 0; i--) { if (t[i].Is("END")) d++; else if (t[i].Is("CASE") && --d == 0) break; } }
            while (i >= 2 && t[i - 1].Is(".") && t[i - 2].IsName) i -= 2;
            return Math.Max(i, 0);
        }

        static int OperandEnd(List<Tok> t, int a)
        {
            int i = a;
            if (i >= t.Count) return a;
            if (t[i].Is("-") || t[i].Is("+")) i++;
            if (i >= t.Count) return a;
            if (t[i].Is("(")) return Lexer.Match(t, i) + 1;
            if (t[i].Is("CASE")) { int d = 0; for (; i < t.Count; i++) { if (t[i].Is("CASE")) d++; else if (t[i].Is("END") && --d == 0) return i + 1; } return t.Count; }
            if (t[i].T == TT.Word && i + 1 < t.Count && t[i + 1].Is("(")) return Lexer.Match(t, i + 1) + 1;
            if (t[i].IsName) { while (i + 2 < t.Count && t[i + 1].Is(".") && t[i + 2].IsName) i += 2; return i + 1; }
            return t[i].T is TT.Num or TT.Str or TT.Var ? i + 1 : a;
        }

        // ---- a CASE mixing text and number results gives the number, as SQL Server's type precedence does -----

        void CaseTypes(List<Tok> t)
        {
            for (int i = t.Count - 1; i >= 0; i--)
            {
                if (!t[i].Is("CASE")) continue;
                var r = CaseType(t, i, t.Count, out int next, out bool text);
                if (!text || r == null || !r.IsNumber) continue;
                t.Insert(next, new Tok(TT.Sym, ")"));
                t.InsertRange(i, new[] { W("TSQL_CONVERT"), new Tok(TT.Sym, "("), new Tok(TT.Str, r.Name), new Tok(TT.Sym, ",") });
            }
        }

        // ---- SELECT ... FOR XML PATH('') string aggregation -----------------------------------

        void ForXml(List<Tok> t)
        {
            for (int i = t.Count - 1; i >= 0; i--)
            {
                if (!(t[i].Is("FOR") && i + 2 < t.Count && t[i + 1].Is("XML") && t[i + 2].Is("PATH"))) continue;
                int end = Lexer.Match(t, i + 3) + 1;
                t.RemoveRange(i, end - i);
                int sel = OpenOf(t, i);
                if (sel < 0 || !t[sel].Is("SELECT")) continue;
                int from = FindTop(t, sel + 1, i, "FROM"); if (from < 0) from = i;
                var items = Lexer.Split(t, sel + 1, from);
                // The values are concatenated as they are. SQL Server's FOR XML PATH('')
                // XML-escapes characters such as & and <, and it wraps a named or aliased column
                // in an element of that name. Here the aliases are dropped and nothing is escaped.
                var body = new List<Tok> { W("group_concat"), new Tok(TT.Sym, "(") };
                foreach (var (a, e) in items)
                {
                    int b = e; if (b - 2 >= a && t[b - 2].Is("AS")) b -= 2;
                    if (body.Count > 2) body.Add(new Tok(TT.Sym, "||"));
                    body.Add(new Tok(TT.Sym, "(")); body.AddRange(t.GetRange(a, b - a)); body.Add(new Tok(TT.Sym, ")"));
                }
                body.AddRange(new[] { new Tok(TT.Sym, ","), new Tok(TT.Str, ""), new Tok(TT.Sym, ")") });
                t.RemoveRange(sel + 1, from - sel - 1); t.InsertRange(sel + 1, body);
            }
        }

        /// <summary>The SELECT that opens the query level containing position i.</summary>
        static int OpenOf(List<Tok> t, int i)
        {
            int d = 0;
            for (int j = i - 1; j >= 0; j--)
            {
                if (t[j].Is(")")) d++; else if (t[j].Is("(")) { if (--d < 0) return -1; }
                else if (d == 0 && t[j].Is("SELECT")) return j;
            }
            return -1;
        }

        /// <summary>End (exclusive) of the query level that starts at i: the closing bracket, or the end.</summary>
        static int ScopeEnd(List<Tok> t, int i)
        {
            int d = 0;
            for (int j = i; j < t.Count; j++) { if (t[j].Is("(")) d++; else if (t[j].Is(")") && --d < 0) return j; }
            return t.Count;
        }

        // ---- TOP n -> LIMIT n ----------------------------------------------------------------

        static void Top(List<Tok> t)
        {
            for (int s = t.Count - 1; s >= 0; s--)
            {
                if (!(t[s].Is("SELECT") || t[s].Is("UPDATE") || t[s].Is("DELETE"))) continue;
                int p = s + 1; if (p < t.Count && (t[p].Is("DISTINCT") || t[p].Is("ALL"))) p++;
                if (p >= t.Count || !t[p].Is("TOP")) continue;
                List<Tok> n; int q;
                if (t[p + 1].Is("(")) { int m = Lexer.Match(t, p + 1); n = t.GetRange(p + 1, m - p); q = m + 1; }
                else { n = new List<Tok> { t[p + 1] }; q = p + 2; }
                bool percent = q < t.Count && t[q].Is("PERCENT"); if (percent) q++;
                if (q + 1 < t.Count && t[q].Is("WITH") && t[q + 1].Is("TIES")) q += 2;
                t.RemoveRange(p, q - p);
                // With PERCENT, or on UPDATE and DELETE, the TOP clause is removed and no LIMIT
                // takes its place. So every matching row is returned or changed, where SQL Server
                // would limit them. WITH TIES is dropped in the same way.
                if (percent || !t[s].Is("SELECT")) continue;
                int end = ScopeEnd(t, s);
                t.Insert(end, W("LIMIT")); t.InsertRange(end + 1, n);
            }
        }

        // ---- statement shapes: INSERT/UPDATE/DELETE/SELECT INTO/DDL -------------------------

        List<Tok> Shape(List<Tok> t, SqlNode n)
        {
            if (t.Count == 0) return t;
            switch (t[0].U)
            {
                case "INSERT":
                {
                    if (!t[1].Is("INTO")) t.Insert(1, W("INTO"));
                    int p = 2; while (p + 2 < t.Count && t[p + 1].Is(".") && t[p + 2].IsName) p += 2;
                    // no column list: SQL Server fills the columns but the IDENTITY one
                    if (p + 1 < t.Count && (t[p + 1].Is("VALUES") || t[p + 1].Is("SELECT")) && cat.Identity(t[p].S) is string id)
                    {
                        var list = new List<Tok> { new Tok(TT.Sym, "(") };
                        foreach (var c in cat.Columns(t[p].S).Where(c => !c.Name.Equals(id, StringComparison.OrdinalIgnoreCase)))
                        { if (list.Count > 1) list.Add(new Tok(TT.Sym, ",")); list.Add(new Tok(TT.QName, c.Name)); }
                        list.Add(new Tok(TT.Sym, ")")); t.InsertRange(p + 1, list);
                    }
                    if (p + 1 < t.Count && t[p + 1].Is("("))
                    {
                        int m = Lexer.Match(t, p + 1);
                        for (int j = m - 1; j > p + 1; j--) if (t[j].Is(".")) { t.RemoveRange(j - 1, 2); m -= 2; j--; }
                    }
                    Output(t, n);
                    break;
                }
                case "UPDATE":
                {
                    int set = FindTop(t, 1, t.Count, "SET"); if (set < 0) break;
                    int stop = FindTop(t, set + 1, t.Count, "FROM", "WHERE", "OUTPUT"); if (stop < 0) stop = t.Count;
                    foreach (var (a, e) in Lexer.Split(t, set + 1, stop).AsEnumerable().Reverse())
                        if (e - a > 3 && t[a + 1].Is(".") && t[a + 3].Is("=")) t.RemoveRange(a, 2);
                    Output(t, n);
                    UpdateFrom(t);
                    break;
                }
                case "DELETE":
                    if (t.Count > 2 && t[1].IsName && !t[1].Is("FROM") && (t[2].Is("WHERE") || t[2].Is("OUTPUT"))) t.Insert(1, W("FROM"));
                    if (t.Count > 3 && t[1].IsName && t[2].Is("FROM")) t.RemoveAt(1); // DELETE alias FROM table alias ...
                    Output(t, n);
                    break;
                case "SELECT":
                {
                    int into = FindTop(t, 1, t.Count, "INTO"); if (into < 0) break;
                    string name = t[into + 1].S; bool temp = name.StartsWith("#");
                    Items(t, 0, t.Count, out var types, out var names);
                    t.RemoveRange(into, 2);
                    t.InsertRange(0, new[] { W("CREATE"), W(temp ? "TEMP TABLE" : "TABLE"), new Tok(TT.QName, name), W("AS") });
                    var cols = names.Select((c, i) => (c, types[i] ?? SqlType.String)).ToList();
                    n.Ddl = c => c.SetTable(name, cols);
                    n.Types = null;
                    return t;
                }
                case "CREATE": return Create(t, n);
                case "ALTER": return Alter(t, n);
                case "DROP":
                    if (t.Count > 2 && t[1].Is("TABLE")) { string name = t[^1].S; n.Ddl = c => c.DropTable(name); }
                    if (t.Count > 2 && t[1].Is("INDEX") && t.Any(x => x.Is("ON"))) t.RemoveRange(t.FindIndex(x => x.Is("ON")), t.Count - t.FindIndex(x => x.Is("ON")));
                    break;
            }
            return t;
        }

        /// <summary>OUTPUT inserted.X / deleted.X becomes SQLite's RETURNING X at the end.</summary>
        static void Output(List<Tok> t, SqlNode n)
        {
            int o = FindTop(t, 1, t.Count, "OUTPUT"); if (o < 0) return;
            int e = FindTop(t, o + 1, t.Count, "VALUES", "SELECT", "WHERE", "FROM", "DEFAULT"); if (e < 0) e = t.Count;
            var cols = new List<Tok>();
            foreach (var (a, b) in Lexer.Split(t, o + 1, e))
            {
                if (cols.Count > 0) cols.Add(new Tok(TT.Sym, ","));
                int s = a; if (b - a >= 3 && t[a + 1].Is(".")) s = a + 2;
                cols.AddRange(t.GetRange(s, b - s));
            }
            t.RemoveRange(o, e - o);
            t.Add(W("RETURNING")); t.AddRange(cols);
        }

        /// <summary>UPDATE a SET ... FROM T a JOIN X ON c WHERE w  becomes  UPDATE T AS a SET ... FROM X WHERE c AND (w).</summary>
        void UpdateFrom(List<Tok> t)
        {
            int from = FindTop(t, 1, t.Count, "FROM"); if (from < 0) return;
            string upd = t[1].S; int p = from + 1;
            if (!t[p].IsName) return;
            string first = t[p].S; int q = p + 1; string alias = null;
            if (q < t.Count && t[q].Is("AS")) q++;
            if (q < t.Count && t[q].IsName && !(t[q].T == TT.Word && NotAlias.Contains(t[q].S))) { alias = t[q].S; q++; }
            bool same = first.Equals(upd, StringComparison.OrdinalIgnoreCase) || (alias != null && alias.Equals(upd, StringComparison.OrdinalIgnoreCase));
            if (!same) return;
            // t[q] starts the joins: [INNER|LEFT] JOIN X ON cond ... , or , X
            var conds = new List<Tok>(); int j = q;
            var rest = new List<Tok>();
            while (j < t.Count && !t[j].Is("WHERE") && !t[j].Is("RETURNING"))
            {
                if (t[j].Is("INNER") || t[j].Is("LEFT") || t[j].Is("OUTER") || (t[j].Is(",") && rest.Count == 0)) { j++; continue; }
                if (t[j].Is("JOIN") && rest.Count == 0) { j++; continue; }
                if (t[j].Is("ON") && conds.Count == 0)
                {
                    int k = j + 1, d = 0;
                    for (; k < t.Count; k++)
                    {
                        if (t[k].Is("(")) d++; else if (t[k].Is(")")) d--;
                        else if (d == 0 && (t[k].Is("WHERE") || t[k].Is("JOIN") || t[k].Is("INNER") || t[k].Is("LEFT") || t[k].Is("RETURNING"))) break;
                    }
                    conds.Add(new Tok(TT.Sym, "(")); conds.AddRange(t.GetRange(j + 1, k - j - 1)); conds.Add(new Tok(TT.Sym, ")"));
                    j = k; continue;
                }
                rest.Add(t[j]); j++;
            }
            var tail = t.GetRange(j, t.Count - j);
            var head = new List<Tok> { t[0], new Tok(TT.QName, first) };
            if (alias != null) { head.Add(W("AS")); head.Add(new Tok(TT.QName, alias)); }
            else if (!first.Equals(upd, StringComparison.OrdinalIgnoreCase)) { head.Add(W("AS")); head.Add(new Tok(TT.QName, upd)); }
            head.AddRange(t.GetRange(2, from - 2));
            if (rest.Count > 0) { head.Add(W("FROM")); head.AddRange(rest); }
            if (conds.Count > 0)
            {
                if (tail.Count > 0 && tail[0].Is("WHERE")) { tail.Insert(1, new Tok(TT.Sym, "(")); int r = FindTop(tail, 2, tail.Count, "RETURNING"); tail.Insert(r < 0 ? tail.Count : r, new Tok(TT.Sym, ")")); tail.InsertRange(1, conds.Append(W("AND"))); }
                else { tail.InsertRange(0, new[] { W("WHERE") }.Concat(conds)); }
            }
            t.Clear(); t.AddRange(head); t.AddRange(tail);
        }

        List<Tok> Create(List<Tok> t, SqlNode n)
        {
            if (t.Count > 2 && (t[1].Is("INDEX") || t[1].Is("UNIQUE") || t[1].Is("NONCLUSTERED") || t[1].Is("CLUSTERED")))
            {
                t.RemoveAll(x => x.Is("CLUSTERED") || x.Is("NONCLUSTERED"));
                int w = FindTop(t, 1, t.Count, "WITH", "INCLUDE"); if (w >= 0) t.RemoveRange(w, t.Count - w);
                int on = t.FindLastIndex(x => x.Is("ON")); int open = t.FindIndex(x => x.Is("("));
                if (on > open && open >= 0) t.RemoveRange(on, t.Count - on);
                // IF NOT EXISTS is added, so creating an index whose name already exists succeeds
                // silently, while SQL Server raises an error.
                t.Insert(2, W("IF")); t.Insert(3, W("NOT")); t.Insert(4, W("EXISTS"));
                if (t[1].Is("UNIQUE")) { t.RemoveRange(2, 3); t.Insert(3, W("IF")); t.Insert(4, W("NOT")); t.Insert(5, W("EXISTS")); }
                return t;
            }
            if (t.Count < 4 || !t[1].Is("TABLE")) return t;
            int nameEnd = 2; while (nameEnd + 2 < t.Count && t[nameEnd + 1].Is(".")) nameEnd += 2;
            string name = t[nameEnd].S; bool temp = name.StartsWith("#");
            int open2 = nameEnd + 1; if (!t[open2].Is("(")) throw new SqlError(102, "Incorrect syntax near '" + t[open2].S + "'.");
            int close = Lexer.Match(t, open2);
            var cols = new List<(string, SqlType)>(); var defs = new List<string>(); string identity = null;
            foreach (var (a, e) in Lexer.Split(t, open2 + 1, close))
            {
                if (t[a].T == TT.Word && (t[a].Is("CONSTRAINT") || t[a].Is("PRIMARY") || t[a].Is("UNIQUE") || t[a].Is("FOREIGN") || t[a].Is("CHECK") || t[a].Is("INDEX")))
                {
                    var c = t.GetRange(a, e - a); c.RemoveAll(x => x.Is("CLUSTERED") || x.Is("NONCLUSTERED"));
                    int w = c.FindIndex(x => x.Is("WITH")); if (w >= 0) c.RemoveRange(w, c.Count - w);
                    int on = c.FindIndex(x => x.Is("ON")); if (on >= 0 && !c.Any(x => x.Is("REFERENCES"))) c.RemoveRange(on, c.Count - on);
                    if (c.Any(x => x.Is("PRIMARY")) && identity != null) continue;
                    if (c.Any(x => x.Is("INDEX"))) continue;
                    defs.Add(Lexer.Emit(c)); continue;
                }
                string col = t[a].S; int p = a + 1, q = p + 1;
                if (q < e && t[q].Is("(")) q = Lexer.Match(t, q) + 1;
                var type = SqlType.Parse(Raw(t, p, q)) ?? throw new SqlError(2715, "Column, parameter, or variable #" + (cols.Count + 1) + ": Cannot find data type " + t[p].S + ".");
                cols.Add((col, type));
                var rest = new List<Tok>(); bool isIdentity = false;
                for (int j = q; j < e; j++)
                {
                    var k = t[j];
                    if (k.Is("IDENTITY")) { isIdentity = true; if (j + 1 < e && t[j + 1].Is("(")) j = Lexer.Match(t, j + 1); continue; }
                    if (k.Is("CONSTRAINT")) { j++; continue; }
                    if (k.Is("CLUSTERED") || k.Is("NONCLUSTERED") || k.Is("ROWGUIDCOL") || k.Is("SPARSE")) continue;
                    if (k.Is("COLLATE")) { j++; continue; }
                    if (k.Is("DEFAULT"))
                    {
                        int s = j + 1, x = s;
                        if (t[x].Is("(")) x = Lexer.Match(t, x) + 1; else { x++; if (x < e && t[x].Is("(")) x = Lexer.Match(t, x) + 1; }
                        var expr = Lexer.Emit(t, s, x);
                        expr = Regex.Replace(expr, @"getdate\s*\(\s*\)", "strftime('%Y-%m-%d %H:%M:%f','now','localtime')", RegexOptions.IgnoreCase);
                        expr = Regex.Replace(expr, @"newid\s*\(\s*\)", "upper(hex(randomblob(16)))", RegexOptions.IgnoreCase);
                        rest.Add(W("DEFAULT")); rest.Add(W("(" + expr + ")")); j = x - 1; continue;
                    }
                    rest.Add(k);
                }
                if (isIdentity) { identity = col; rest.RemoveAll(x => x.Is("PRIMARY") || x.Is("KEY")); defs.Add("\"" + col + "\" INTEGER PRIMARY KEY AUTOINCREMENT " + Lexer.Emit(rest)); continue; }
                string decl = t[p].S.ToLowerInvariant() switch { "money" or "smallmoney" or "numeric" => "decimal", var s2 => s2 };
                defs.Add("\"" + col + "\" " + decl + (type.IsString ? " COLLATE NOCASE " : " ") + Lexer.Emit(rest));
            }
            n.Ddl = c => c.SetTable(name, cols, identity);
            var sql = "CREATE " + (temp ? "TEMP " : "") + "TABLE \"" + name + "\" (" + string.Join(", ", defs) + ")";
            return new List<Tok> { new Tok(TT.Sym, sql) };
        }

        List<Tok> Alter(List<Tok> t, SqlNode n)
        {
            if (t.Count < 4 || !t[1].Is("TABLE")) return t;
            string table = t[2].S; var op = t[3];
            if (op.Is("ADD") && t.Count > 5 && !t[4].Is("CONSTRAINT") && !t[4].Is("PRIMARY") && !t[4].Is("DEFAULT"))
            {
                var sqls = new List<string>(); var added = new List<(string, SqlType)>();
                foreach (var (a, e) in Lexer.Split(t, 4, t.Count))
                {
                    int s = t[a].Is("COLUMN") ? a + 1 : a; string col = t[s].S; int q = s + 2;
                    if (q < e && t[q].Is("(")) q = Lexer.Match(t, q) + 1;
                    var type = SqlType.Parse(Raw(t, s + 1, q)) ?? throw new SqlError(2715, "Cannot find data type " + t[s + 1].S + ".");
                    added.Add((col, type));
                    var rest = t.GetRange(q, e - q); rest.RemoveAll(x => x.Is("CONSTRAINT") || x.Is("NOT")); int cn = rest.FindIndex(x => x.T == TT.Word && !x.Is("NULL") && !x.Is("DEFAULT")); if (cn == 0) rest.RemoveAt(0);
                    sqls.Add("ALTER TABLE \"" + table + "\" ADD COLUMN \"" + col + "\" " + t[s + 1].S + (type.IsString ? " COLLATE NOCASE " : " ") + Lexer.Emit(rest));
                }
                n.Ddl = c => { foreach (var (col, type) in added) c.SetColumn(table, col, type); };
                return new List<Tok> { new Tok(TT.Sym, string.Join("; ", sqls)) };
            }
            if (op.Is("DROP") && t[4].Is("COLUMN")) { string col = t[5].S; n.Ddl = c => c.DropColumn(table, col); return t; }
            if (op.Is("ALTER") && t[4].Is("COLUMN")) { string col = t[5].S; var type = SqlType.Parse(Raw(t, 6, t.Count)); n.Ddl = c => { if (type != null) c.SetColumn(table, col, type); }; }
            // Constraints added or dropped here are never applied to the SQLite table. ALTER
            // COLUMN changes only the catalog's recorded type, not the stored column, while SQL
            // Server converts the existing data.
            return new List<Tok>(); // DROP CONSTRAINT, ADD CONSTRAINT, ALTER COLUMN: nothing to do on SQLite
        }

        // ---- result column types -------------------------------------------------------------

        /// <summary>Names and SQL Server types of the select list of the query starting at t[s] (SELECT).</summary>
        void Items(List<Tok> t, int s, int end, out List<SqlType> types, out List<string> names)
        {
            types = new(); names = new();
            int p = s + 1; if (p < end && (t[p].Is("DISTINCT") || t[p].Is("ALL"))) p++;
            int stop = FindTop(t, p, end, "FROM", "INTO", "WHERE", "GROUP", "ORDER", "HAVING", "UNION", "EXCEPT", "INTERSECT", "LIMIT", "FOR", "OPTION");
            if (stop < 0) stop = ScopeEnd(t, p);
            foreach (var (a, e) in Lexer.Split(t, p, stop))
            {
                if (t[e - 1].Is("*"))
                {
                    IEnumerable<string> from = e - a >= 3 ? (aliases.TryGetValue(t[e - 3].S, out var l) ? l.Take(1) : new[] { t[e - 3].S }) : tables.Where(x => !x.Equals(target, StringComparison.OrdinalIgnoreCase) || t[0].Is("SELECT"));
                    foreach (var tb in from.Distinct(StringComparer.OrdinalIgnoreCase))
                    {
                        var cols = cat.Columns(tb);
                        if (cols == null) { types = null; names = null; return; }
                        foreach (var c in cols) { names.Add(c.Name); types.Add(c.Type); }
                    }
                    continue;
                }
                var (name, xa, xb) = ItemName(t, a, e);
                names.Add(name); types.Add(ExprType(t, xa, xb));
            }
        }

        static (string Name, int A, int B) ItemName(List<Tok> t, int a, int e)
        {
            if (e - a >= 3 && t[e - 2].Is("AS")) return (t[e - 1].S, a, e - 2);
            if (e - a >= 2 && t[e - 1].IsName | t[e - 1].T == TT.Str && !t[e - 2].Is(".") && !(t[e - 1].T == TT.Word && NotAlias.Contains(t[e - 1].S)) && (t[e - 2].Is(")") || t[e - 2].IsName || t[e - 2].T is TT.Num or TT.Str || t[e - 2].Is("END")))
                return (t[e - 1].S, a, e - 1);
            if (e - a >= 3 && t[a].IsName && t[a + 1].Is("=")) return (t[a].S, a + 2, e);
            if (t[e - 1].IsName && (e - a == 1 || t[e - 2].Is("."))) return (t[e - 1].S, a, e);
            return ("", a, e);
        }

        int depthGuard;

        public SqlType ExprType(List<Tok> t, int a, int b)
        {
            if (a >= b || ++depthGuard > 200) { depthGuard = Math.Max(0, depthGuard - 1); return null; }
            try
            {
                int i = a; SqlType r = Primary(t, ref i, b);
                while (i < b)
                {
                    var k = t[i];
                    if (k.Is("||")) { i++; Primary(t, ref i, b); r = SqlType.String; }
                    else if (k.Is("+") || k.Is("-") || k.Is("*") || k.Is("/") || k.Is("%"))
                    {
                        i++; var x = Primary(t, ref i, b);
                        if (r != null && x != null && r.Kind == K.Decimal && x.Kind == K.Decimal && (k.Is("*") || k.Is("/"))) r = new SqlType(K.Decimal, 38, Math.Max(r.Scale, x.Scale) + (k.Is("/") ? 4 : x.Scale));
                        else r = SqlType.Max(r, x);
                        if (r != null && r.Kind == K.Bit) r = SqlType.Int;
                    }
                    else break;
                }
                return r;
            }
            finally { depthGuard--; }
        }

        SqlType Primary(List<Tok> t, ref int i, int b)
        {
            if (i >= b) return null;
            var k = t[i];
            if (k.Is("-") || k.Is("+") || k.Is("~")) { i++; return Primary(t, ref i, b); }
            switch (k.T)
            {
                case TT.Num:
                    i++;
                    if (k.S.StartsWith("X'")) return SqlType.Binary;
                    if (k.S.Contains('e') || k.S.Contains('E')) return SqlType.Float;
                    if (k.S.Contains('.')) { int sc = k.S.Length - k.S.IndexOf('.') - 1; return new SqlType(K.Decimal, Math.Max(k.S.Length - 1, sc + 1), sc); }
                    return long.TryParse(k.S, out long l) && l <= int.MaxValue ? SqlType.Int : new SqlType(K.Decimal, k.S.Length, 0);
                case TT.Str: i++; return SqlType.String;
                case TT.Var: i++; return vars.TryGetValue(Key(k), out var vt) ? vt : null;
            }
            if (k.Is("("))
            {
                int m = Lexer.Match(t, i); var r = i + 1 < m && t[i + 1].Is("SELECT") ? SubqueryType(t, i + 1, m) : ExprType(t, i + 1, m);
                i = m + 1; return r;
            }
            if (k.Is("NULL")) { i++; return null; }
            if (k.Is("CASE")) return CaseType(t, i, b, out i, out _);
            if (k.T == TT.Word && i + 1 < b && t[i + 1].Is("("))
            {
                int m = Lexer.Match(t, i + 1); var args = Lexer.Split(t, i + 2, m);
                i = m + 1;
                if (i + 1 < b && t[i].Is("OVER") && t[i + 1].Is("(")) i = Lexer.Match(t, i + 1) + 1;
                return FuncType(k.U, t, args);
            }
            if (k.IsName)
            {
                int j = i; while (j + 2 < b && t[j + 1].Is(".") && t[j + 2].IsName) j += 2;
                string col = t[j].S, qual = j > i ? t[j - 2].S : null; i = j + 1;
                return ColumnType(qual, col);
            }
            i++; return null;
        }

        /// <summary>The type of the CASE at t[i] (the highest of its results), the index after its END, and whether a result is text.</summary>
        SqlType CaseType(List<Tok> t, int i, int b, out int next, out bool text)
        {
            int d = 0, j = i, start = -1; SqlType r = null; text = false;
            for (; j < b; j++)
            {
                if (t[j].Is("(")) { j = Lexer.Match(t, j); continue; }
                if (t[j].Is("CASE")) { d++; if (d > 1) continue; }
                if (d == 1 && start >= 0 && (t[j].Is("WHEN") || t[j].Is("ELSE") || t[j].Is("END"))) { var x = ExprType(t, start, j); text |= x != null && x.IsString; r = SqlType.Max(r, x); start = -1; }
                if (d == 1 && (t[j].Is("THEN") || t[j].Is("ELSE"))) { start = j + 1; continue; }
                if (t[j].Is("END") && --d == 0) break;
            }
            next = j + 1; return r;
        }

        SqlType FuncType(string f, List<Tok> t, List<(int A, int B)> args)
        {
            SqlType Arg(int n) => n < args.Count ? ExprType(t, args[n].A, args[n].B) : null;
            switch (f)
            {
                case "COUNT": return SqlType.Int;
                case "COUNT_BIG": case "ROW_NUMBER": case "RANK": case "DENSE_RANK": return SqlType.BigInt;
                case "SUM": { var x = args.Count > 0 && t[args[0].A].Is("DISTINCT") ? ExprType(t, args[0].A + 1, args[0].B) : Arg(0); return x == null ? null : x.Kind == K.Decimal ? new SqlType(K.Decimal, 38, x.Scale) : x.Kind is K.TinyInt or K.SmallInt or K.Bit ? SqlType.Int : x; }
                case "AVG": { var x = Arg(0); return x == null ? null : x.Kind == K.Decimal ? new SqlType(K.Decimal, 38, Math.Max(6, x.Scale)) : x.Kind is K.TinyInt or K.SmallInt or K.Bit ? SqlType.Int : x; }
                case "MIN": case "MAX": case "ABS": case "FLOOR": case "CEILING": case "ROUND": case "SIGN":
                    return args.Count > 0 && t[args[0].A].Is("DISTINCT") ? ExprType(t, args[0].A + 1, args[0].B) : Arg(0);
                case "IFNULL": case "ISNULL": return Arg(0) ?? Arg(1);
                case "COALESCE": { SqlType r = null; for (int n = 0; n < args.Count; n++) r = SqlType.Max(r, Arg(n)); return r; }
                case "NULLIF": return Arg(0);
                case "IIF": return SqlType.Max(Arg(1), Arg(2));
                case "TSQL_CONVERT": return args.Count > 0 && t[args[0].A].T == TT.Str ? SqlType.Parse(t[args[0].A].S) : null;
                case "DATEADD": case "GETDATE": case "GETUTCDATE": case "SYSDATETIME": case "CURRENT_TIMESTAMP": return SqlType.DateTime;
                case "EOMONTH": return SqlType.Date;
                case "DATEDIFF": case "DATEPART": case "YEAR": case "MONTH": case "DAY": case "TSQL_LEN": case "DATALENGTH": case "CHARINDEX":
                case "PATINDEX": case "ISNUMERIC": case "ISDATE": case "UNICODE": case "ASCII": case "CHANGES": case "COL_LENGTH": case "OBJECT_ID": return SqlType.Int;
                case "LAST_INSERT_ROWID": return SqlType.Identity;
                case "NEWID": return SqlType.Guid;
                case "POWER": case "SQRT": case "LOG": case "LOG10": case "EXP": case "PI": case "RAND": return SqlType.Float;
                case "SUBSTRING": case "SUBSTR": case "TSQL_LEFT": case "TSQL_RIGHT": case "UPPER": case "LOWER": case "LTRIM": case "RTRIM": case "TRIM":
                case "REPLACE": case "SPACE": case "REPLICATE": case "STR": case "STUFF": case "REVERSE": case "CHAR": case "NCHAR": case "DATENAME":
                case "CONCAT": case "GROUP_CONCAT": case "FORMAT": case "QUOTENAME": return SqlType.String;
                default: return null;
            }
        }

        SqlType SubqueryType(List<Tok> t, int s, int end)
        {
            Items(t, s, end, out var types, out _);
            return types != null && types.Count > 0 ? types[0] : null;
        }

        readonly HashSet<string> resolving = new(StringComparer.OrdinalIgnoreCase);

        SqlType ColumnType(string qual, string col)
        {
            if (qual != null)
            {
                if ((qual.Equals("inserted", StringComparison.OrdinalIgnoreCase) || qual.Equals("deleted", StringComparison.OrdinalIgnoreCase)) && target != null) return cat.Column(target, col);
                if (aliases.TryGetValue(qual, out var l)) foreach (var tb in l) { var x = cat.Column(tb, col); if (x != null) return x; }
                if (derived.ContainsKey(qual)) return Derived(qual, col);
                return cat.Column(qual, col) ?? cat.AnyColumn(col);
            }
            foreach (var tb in tables) { var x = cat.Column(tb, col); if (x != null) return x; }
            foreach (var d in derived.Keys) { var x = Derived(d, col); if (x != null) return x; }
            return cat.AnyColumn(col);
        }

        SqlType Derived(string alias, string col)
        {
            if (!resolving.Add(alias)) return null;
            try
            {
                var (t, s) = derived[alias];
                Items(t, s, ScopeEnd(t, s), out var types, out var names);
                if (names == null) return null;
                int i = names.FindIndex(x => x.Equals(col, StringComparison.OrdinalIgnoreCase));
                return i >= 0 ? types[i] : null;
            }
            finally { resolving.Remove(alias); }
        }
    }
}
