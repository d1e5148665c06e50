/*
 * Checks the static side of SdlDB: the desktop start that reads the configuration and builds the
 * server channel, the list of reservation balances, the log files and the support mail. The start
 * runs in a separate application domain, while the other tests run in the current one and share
 * its static state.
 */
using System;
using System.IO;
using System.Windows.Forms;
using JalvaVel;
using Xunit;

namespace Enterprise.Tests.JalvaVel
{
    public class SdlDBTests
    {
        // The start runs in its own application domain, so that the server channel and the statics it sets
        // (SdlDB.DBServer, the current application) leave the other tests' untouched.
        [Fact]
        public void DesktopStartReadsTheConfigurationAndOpensTheServerChannel()
        {
            var setup = AppDomain.CurrentDomain.SetupInformation;
            // The new domain gets the same base directory and configuration file, so the start
            // reads the test configuration.
            var domain = AppDomain.CreateDomain("desktop start", null, new AppDomainSetup { ApplicationBase = setup.ApplicationBase, ConfigurationFile = setup.ConfigurationFile });
            // DoCallBack needs a static method with no captured state, which is why the work sits
            // in startDesktop. Unload runs even when the start fails.
            try { domain.DoCallBack(startDesktop); }
            finally { AppDomain.Unload(domain); }
        }

        static void startDesktop()
        {
            // The current directory belongs to the process, not to the domain, so it is restored
            // for the other tests.
            string cwd = Directory.GetCurrentDirectory();
            try
            {
                // Under Mono the channel is buffered (SdlDB.CreateChannelFactory), and a buffered net.tcp channel connects
                // as it is made: something listens on DBServerString's port (unless something already does).
                var address = new Uri("net.tcp://" + SdlDB.getHostAddress());
                var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, address.Port);
                // If the port is already taken, the SocketException leaves listener null, the
                // existing listener serves the connection, and Stop is skipped.
                try { listener.Start(); } catch (System.Net.Sockets.SocketException) { listener = null; }
                try { new SdlDB(global::JalvaVel.LordaliaWCF.Enums.ShAppTypes.ShRES); }
                finally { if (listener != null) listener.Stop(); }
                // The constructor must have set the static DBServer.
                Assert.NotNull(SdlDB.DBServer);
            }
            finally { Directory.SetCurrentDirectory(cwd); }
        }

        [Fact]
        public void ALaterBalanceOfAReservationReplacesTheEarlier()
        {
            // Reservation 41 gets two balances and 42 gets one; only the later pair for 41 may
            // remain.
            SdlDB.addBalance(41, 100m, 0m);
            SdlDB.addBalance(42, 5m, 5m);
            SdlDB.addBalance(41, 80m, 20m);

            var balances = GarletorDB.ReservationBalances.FindAll(b => b.ReservationID == 41);
            Assert.Single(balances);
            Assert.Equal(80m, balances[0].BalanceGuest);
            Assert.Equal(20m, balances[0].BalanceCompany);
        }

        [Fact]
        public void WriteLogAppendsToTheFileOfItsType()
        {
            // The month is read before writing; each log file name joins its type and the month in
            // MMyyyy form.
            string month = DateTime.Now.ToString("MMyyyy");
            // An exception goes to the ERROR file and a text with LogType.SuhAPI goes to the
            // SUHAPI file, both under Logs beside the executable.
            SdlDB.WriteLog(new Exception("drawer jammed"));
            SdlDB.WriteLog("listening on 1700", SdlDB.LogType.SuhAPI);

            Assert.Contains("drawer jammed", File.ReadAllText(Path.Combine(Application.StartupPath, "Logs", "ERROR-" + month + ".log")));
            Assert.Contains("listening on 1700", File.ReadAllText(Path.Combine(Application.StartupPath, "Logs", "SUHAPI-" + month + ".log")));
        }

        [Fact]
        public void SupportMailIsHandedToMapi()
        {
            // A fresh directory for each run means the single file found below is this mail.
            var dir = Path.Combine(Path.GetTempPath(), "mapi-" + Guid.NewGuid().ToString("N"));
            // The variable sends the MAPI hand-off to that directory and stays set for the rest of
            // the process.
            Environment.SetEnvironmentVariable("ENTERPRISE_MAIL_DIR", dir);
            SdlEmailMessage.SendToSupport("Disk full", "Backup failed");

            var mail = File.ReadAllText(Assert.Single(Directory.GetFiles(dir)));
            Assert.Contains("To: support@supportdesk.example", mail);
            // The subject joins a fixed prefix, the active venue's name and the given subject.
            Assert.Contains("Subject: Lordalia Support: " + SdlCache.ActiveVenueName + " - Disk full", mail);
            Assert.Contains("Backup failed", mail);
        }
    }
}
