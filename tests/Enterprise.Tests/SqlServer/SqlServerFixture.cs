// Test helper: starts the SQL Server stand-in (stubs/SqlServer) on a free port of 127.0.0.1 with a fresh
// database holding database/schema.sql, and points the suite's connection string setting at it.
// Use it as an xunit IClassFixture<SqlServerFixture>; the stand-in is stopped by its process id on Dispose.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace Enterprise.Tests.SqlServer
{
    public sealed class SqlServerFixture : IDisposable
    {
        public const string SettingName = "Lordalia";
        readonly Process process;
        readonly ConnectionStringSettings setting;
        readonly string configured;

        /// <summary>The connection string of the running stand-in (also set in the "Lordalia" setting).</summary>
        public string ConnectionString { get; }
        public int Port { get; }
        /// <summary>What the stand-in wrote to its error output (each failed statement, with its SQL).</summary>
        public List<string> Log { get; } = new List<string>();

        public SqlServerFixture()
        {
            setting = ConfigurationManager.ConnectionStrings[SettingName] ?? throw new InvalidOperationException("No connection string setting " + SettingName);
            configured = setting.ConnectionString;
            var b = new SqlConnectionStringBuilder(configured);
            string dll = Path.Combine(Root(), "stubs", "SqlServer", "bin", "Debug", "SqlServer.dll");
            var start = new ProcessStartInfo("dotnet", "\"" + dll + "\" --port 0 --login \"" + b.UserID + ":" + b.Password + "\"")
            { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            process = Process.Start(start);
            process.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (Log) Log.Add(e.Data); };
            process.BeginErrorReadLine();
            string line;
            while ((line = process.StandardOutput.ReadLine()) != null && !line.StartsWith("Listening on ")) { }
            if (line == null) throw new InvalidOperationException("The SQL Server stand-in did not start: " + string.Join("\n", Log));
            Port = int.Parse(line.Substring(line.LastIndexOf(':') + 1));
            b.DataSource = "127.0.0.1," + Port;
            ConnectionString = b.ConnectionString;
            Set(ConnectionString);
        }

        public SqlConnection Open()
        {
            var c = new SqlConnection(ConnectionString);
            c.Open();
            return c;
        }

        void Set(string value)
        {
            if (setting.IsReadOnly())
                foreach (var name in new[] { "readOnly", "_bReadOnly" })
                    typeof(ConfigurationElement).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance)?.SetValue(setting, false);
            setting.ConnectionString = value;
        }

        static string Root()
        {
            for (var d = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); d != null; d = d.Parent)
                if (File.Exists(Path.Combine(d.FullName, "stubs", "SqlServer", "SqlServer.csproj"))) return d.FullName;
            throw new DirectoryNotFoundException("stubs/SqlServer not found above " + AppDomain.CurrentDomain.BaseDirectory);
        }

        public void Dispose()
        {
            SqlConnection.ClearAllPools();
            try { if (!process.HasExited) process.Kill(); process.WaitForExit(5000); } catch (InvalidOperationException) { }
            process.Dispose();
            Set(configured);
        }
    }
}
