// SQL Server stand-in: the program. Listens on 127.0.0.1 and serves each SqlClient connection on a thread.
// Usage: dotnet SqlServer.dll [--port N (0: any free port)] [--db FILE] [--schema FILE] [--login USER:PASSWORD]
// Prints "Listening on 127.0.0.1:PORT" once it accepts connections. Without --db it uses a new temporary
// file, removed at exit; the schema (default: database/schema.sql of the suite) is created in it at start.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace SqlServerStandIn
{
    static class Program
    {
        static int Main(string[] args)
        {
            int port = 14330; string file = null, schema = null, login = null;
            for (int i = 0; i + 1 < args.Length; i += 2)
                switch (args[i])
                {
                    case "--port": port = int.Parse(args[i + 1]); break;
                    case "--db": file = args[i + 1]; break;
                    case "--schema": schema = args[i + 1]; break;
                    case "--login": login = args[i + 1]; break;
                    default: Console.Error.WriteLine("unknown option " + args[i]); return 2;
                }
            bool ownFile = file == null;
            file ??= Path.Combine(Path.GetTempPath(), "sqlserver-standin-" + Guid.NewGuid().ToString("N") + ".db");
            schema ??= FindSchema();
            if (ownFile) AppDomain.CurrentDomain.ProcessExit += (s, e) => { foreach (var f in new[] { file, file + "-wal", file + "-shm" }) try { File.Delete(f); } catch { } };

            var db = new Database(file, schema);
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("Listening on 127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
            Console.Out.Flush();
            while (true)
            {
                var client = listener.AcceptTcpClient();
                client.NoDelay = true;
                new Thread(() => new Session(client, db, login).Run()) { IsBackground = true }.Start();
            }
        }

        /// <summary>database/schema.sql of the suite: looked for above the program's folder.</summary>
        static string FindSchema()
        {
            for (var d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
            {
                var f = Path.Combine(d.FullName, "database", "schema.sql");
                if (File.Exists(f)) return f;
            }
            return null;
        }
    }
}
