// SQL Server stand-in: the SQLite file that holds the database, created fresh with database/schema.sql,
// and the connections each client session runs on.
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
    sealed class Database
    {
        public readonly string File;
        public readonly Catalog Catalog = new Catalog();

        public Database(string file, string schemaFile)
        {
            File = file;
            // Each construction deletes any earlier file with its -wal and -shm companions, so no
            // data survives from a previous run, unlike a SQL Server database.
            foreach (var f in new[] { file, file + "-wal", file + "-shm" }) if (System.IO.File.Exists(f)) System.IO.File.Delete(f);
            using var c = Open(Catalog);
            using (var wal = c.CreateCommand()) { wal.CommandText = "PRAGMA journal_mode=WAL"; wal.ExecuteNonQuery(); }
            if (schemaFile == null) return;
            var nodes = new Translator(Catalog, new Dictionary<string, SqlType>()).Translate(System.IO.File.ReadAllText(schemaFile));
            using var tx = c.BeginTransaction();
            foreach (var n in Flatten(nodes))
            {
                if (n is not SqlNode s || s.Sql.Length == 0) continue;
                using var cmd = c.CreateCommand(); cmd.Transaction = tx; cmd.CommandText = s.Sql;
                try { cmd.ExecuteNonQuery(); }
                catch (SqliteException e) { throw new InvalidDataException(schemaFile + ": " + e.Message + " in: " + s.Sql, e); }
                s.Ddl?.Invoke(Catalog);
            }
            tx.Commit();
        }

        static IEnumerable<Node> Flatten(IEnumerable<Node> nodes)
        {
            foreach (var n in nodes)
                if (n is BlockNode b) foreach (var x in Flatten(b.Body)) yield return x;
                else yield return n;
        }

        public SqliteConnection Open(Catalog catalog)
        {
            var c = new SqliteConnection("Data Source=" + File + ";Pooling=False;Default Timeout=30");
            c.Open();
            using (var cmd = c.CreateCommand()) { cmd.CommandText = "PRAGMA busy_timeout=30000"; cmd.ExecuteNonQuery(); }
            Functions.Register(c, catalog);
            return c;
        }
    }
}
