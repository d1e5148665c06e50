// SQL Server stand-in: the declared SQL Server type of every column, kept from the DDL (database/schema.sql
// and any CREATE/ALTER TABLE run later), so result columns go out in the types the schema declares.
using System;
using System.Collections.Generic;
using System.Linq;

namespace SqlServerStandIn
{
    sealed class Catalog
    {
        readonly Dictionary<string, List<(string Name, SqlType Type)>> tables = new(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, string> identities = new(StringComparer.OrdinalIgnoreCase);
        readonly Catalog parent;
        public Catalog(Catalog parent = null) { this.parent = parent; }

        public void Clear() { lock (tables) tables.Clear(); }

        // a session's catalog holds its #temp tables; other tables are changed in the database's catalog
        Catalog Owner(string table) => parent != null && !table.StartsWith("#") ? parent : this;

        public void SetTable(string table, List<(string, SqlType)> cols, string identity = null)
        {
            var o = Owner(table);
            lock (o.tables) { o.tables[table] = cols; if (identity != null) o.identities[table] = identity; else o.identities.Remove(table); }
        }

        /// <summary>The IDENTITY column of a table, or null.</summary>
        public string Identity(string table)
        {
            lock (tables) if (identities.TryGetValue(table, out var i)) return i;
            return parent?.Identity(table);
        }
        public void DropTable(string table) { var o = Owner(table); lock (o.tables) o.tables.Remove(table); }

        public void SetColumn(string table, string col, SqlType type)
        {
            if (Owner(table) != this) { parent.SetColumn(table, col, type); return; }
            lock (tables)
            {
                if (!tables.TryGetValue(table, out var cols)) tables[table] = cols = new();
                int i = cols.FindIndex(c => c.Name.Equals(col, StringComparison.OrdinalIgnoreCase));
                if (i >= 0) cols[i] = (col, type); else cols.Add((col, type));
            }
        }

        public void RenameColumn(string table, string col, string to)
        {
            var t = Column(table, col); if (t == null) return;
            lock (tables) { var cols = Columns(table); int i = cols.FindIndex(c => c.Name.Equals(col, StringComparison.OrdinalIgnoreCase)); cols[i] = (to, t); }
        }

        public void DropColumn(string table, string col)
        {
            lock (tables) Columns(table)?.RemoveAll(c => c.Name.Equals(col, StringComparison.OrdinalIgnoreCase));
        }

        public bool Has(string table) { lock (tables) if (tables.ContainsKey(table)) return true; return parent != null && parent.Has(table); }

        public List<(string Name, SqlType Type)> Columns(string table)
        {
            lock (tables) if (tables.TryGetValue(table, out var c)) return c;
            return parent?.Columns(table);
        }

        public SqlType Column(string table, string col)
        {
            var cols = Columns(table);
            if (cols == null) return null;
            lock (tables) foreach (var c in cols) if (c.Name.Equals(col, StringComparison.OrdinalIgnoreCase)) return c.Type;
            return null;
        }

        /// <summary>The type of a column of this name in any table (the first found), for names SQL leaves unqualified.</summary>
        public SqlType AnyColumn(string col)
        {
            lock (tables) foreach (var t in tables.Values) foreach (var c in t) if (c.Name.Equals(col, StringComparison.OrdinalIgnoreCase)) return c.Type;
            return parent?.AnyColumn(col);
        }
    }
}
