using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Windows.Forms;
using BelsaTro;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using Stubs.KeyCards;
using Xunit;

namespace Enterprise.Tests.BelsaTro
{
    /// <summary>
    /// Cuts a key card for reservation 42 (room "101", 1 to 3 May 2024) through each encoder interface against the
    /// encoder stand-ins of stubs/KeyCards and stubs/native/adel.c. The server is a proxy of ILordaliaServer answering
    /// the calls the interfaces make; the dialogs they open are answered by a timer that runs inside their modal loop.
    /// </summary>
    public class KeyCardTests : IDisposable
    {
        private static readonly FieldInfo dbServer = typeof(SdlDB).GetField("mDBServer", BindingFlags.NonPublic | BindingFlags.Static);
        private static readonly FieldInfo activeVenue = typeof(SdlCache).GetField("mActiveVenue", BindingFlags.NonPublic | BindingFlags.Static);
        private readonly object[] saved = { dbServer.GetValue(null), activeVenue.GetValue(null), SdlCache.Products, SdlCache.ActiveUser };
        private const string KeyCardFlag = "UPDATE SdReservations SET KeyCardCreated=";
        private readonly Server server = new Server();
        private readonly BrameviaReservation res = new BrameviaReservation
        {
            ReservationID = 42, ProductID = 7, ContactID = 55,
            Contacts = new List<SdlContact> { new SdlContact { ContactID = 55, Firstname = "Ann", Lastname = "Guest" } },
            DateArrival = new DateTime(2024, 5, 1), ETA = "14:00", StartTime = "14:00",
            DateDeparture = new DateTime(2024, 5, 3), ETD = "10:00", EndTime = "10:00"
        };

        private class Server : RealProxy
        {
            public SdlVenueInfo Venue;
            public BrameviaReservation Reservation;
            public readonly List<string> Updates = new List<string>();

            public Server() : base(typeof(ILordaliaServer)) { }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                object result = null;
                switch (call.MethodName)
                {
                    case "GetActiveVenue": result = Venue; break;
                    case "LoadReservation1": result = Reservation.ReservationID == (int)call.Args[0] ? Reservation : null; break;
                    case "LoadContact": result = Reservation.Contacts.FirstOrDefault(c => c.ContactID == (int)call.Args[0]); break;
                    case "SetDataSet1": Updates.Add((string)call.Args[0]); result = 1; break;
                    default: throw new NotSupportedException(call.MethodName);
                }
                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
        }

        private void Start(int provider, int port, Action<SdlVenueInfo> settings = null)
        {
            server.Reservation = res;
            server.Venue = new SdlVenueInfo { VenueID = 917, KeyCardProvider = provider, KeyCardHostName = "127.0.0.1", KeyCardPortNumber = port };
            settings?.Invoke(server.Venue);
            dbServer.SetValue(null, server.GetTransparentProxy());
            SdlCache.ResetVenue();
            SdlCache.Products = new List<BrameviaProduct> { new BrameviaProduct { ProductID = 7, Name = "101" } };
            SdlCache.ActiveUser = new SdlUser { UserID = 3, Firstname = "Ann", Lastname = "Clerk" };
        }

        public void Dispose()
        {
            dbServer.SetValue(null, saved[0]);
            activeVenue.SetValue(null, saved[1]);
            SdlCache.Products = (List<BrameviaProduct>)saved[2];
            SdlCache.ActiveUser = (SdlUser)saved[3];
        }

        /// <summary>Runs pAction; the key-card count dialog gets pCopies and OK, every message box is read and closed.</summary>
        private static List<string> Answering(Action pAction, int pCopies = 1)
        {
            var shown = new List<string>();
            var timer = new Timer { Interval = 20 };
            timer.Tick += (s, e) =>
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToArray())
                {
                    if (form is KeyCardCopies)
                    {
                        form.Controls.OfType<NumericUpDown>().Single().Value = pCopies;
                        ((Button)form.AcceptButton).PerformClick();
                        continue;
                    }
                    var text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    shown.Add(text == null ? form.Text : (string)text.GetValue(form));
                    form.Close();
                }
            };
            timer.Start();
            try { pAction(); }
            finally { timer.Dispose(); }
            return shown;
        }

        [Fact]
        public void VingCardRegistersEncodesTheCardAndUnregisters()
        {
            using (var encoder = new VingCardEncoder(0))
            {
                Start(2, encoder.Port, v => { v.KeyCardLicenseCode = "LIC-7"; v.KeyCardApplicationName = "PMS"; v.KeyCardUserGroup = "2"; v.KeyCardUserType = "1"; });

                var shown = Answering(() => global::BelsaTro.BelsaTro.CheckInGuest(42), 3);

                string card = string.Join("\x1E", "semper", "semper", "semper", "R101", "T1", "FAnn", "NGuest", "U2", "D202405011400", "O202405031000", "242\x1E" + "C3");
                Assert.Equal(new[] { "1:LIC-7\x1EPMS", "4:" + card, "2:" }, encoder.Requests);
                Assert.Empty(shown);
                Assert.StartsWith(KeyCardFlag, Assert.Single(server.Updates));
            }
        }

        [Fact]
        public void VingCardErrorIsShownAndTheCardNotMarked()
        {
            using (var encoder = new VingCardEncoder(0) { Status = "R" })
            {
                Start(2, encoder.Port, v => { v.KeyCardLicenseCode = "LIC-7"; v.KeyCardApplicationName = "PMS"; v.KeyCardUserGroup = "2"; v.KeyCardUserType = "1"; });

                var shown = Answering(() => global::BelsaTro.BelsaTro.CheckInGuest(42));

                Assert.Equal("2:", encoder.Requests.Last());
                Assert.StartsWith("Error with R Field", Assert.Single(shown));
                Assert.Empty(server.Updates);
            }
        }

        [Fact]
        public void SecondCardIsRefusedUnlessDuplicatesAreAllowed()
        {
            using (var encoder = new VingCardEncoder(0))
            {
                res.KeyCardCreated = true;
                Start(2, encoder.Port, v => { v.KeyCardLicenseCode = "LIC-7"; v.KeyCardApplicationName = "PMS"; v.KeyCardUserGroup = "2"; v.KeyCardUserType = "1"; });
                Assert.Equal(new[] { "Re-cut of key cards not permitted." }, Answering(() => global::BelsaTro.BelsaTro.CheckInGuest(42)));
                Assert.Empty(encoder.Requests);

                server.Venue.AllowDuplicateKeyCards = true;
                Answering(() => global::BelsaTro.BelsaTro.CheckInGuest(42));
                Assert.Equal(3, encoder.Requests.Length);
            }
        }

        [Fact]
        public void SaltoSendsTheCheckInCommandAfterTheEnquiry()
        {
            using (var encoder = new SaltoEncoder(0))
            {
                Start(1, encoder.Port, v => v.KeyCardDeviceID = "3");

                var shown = Answering(() => SuhSaltoCardInterface.CheckInGuest(42));

                string command = string.Join("│", "CN", "3", "E", "101", "", "", "", "", "", "1400010524", "1000030524", "Ann Clerk", "", "", "", "0", "");
                Assert.Equal(new[] { command }, encoder.Requests);
                Assert.Equal(new[] { "Keycard cut successfully." }, shown);
                Assert.StartsWith(KeyCardFlag, Assert.Single(server.Updates));
            }
        }

        [Fact]
        public void SaltoEncoderRefusingTheEnquiryFailsTheCut()
        {
            using (var encoder = new SaltoEncoder(0) { Status = "OV" })
            {
                Start(1, encoder.Port);

                var shown = Answering(() => SuhSaltoCardInterface.CheckInGuest(42));

                Assert.Empty(encoder.Requests);
                Assert.StartsWith("Could not cut keycard.", Assert.Single(shown));
                Assert.Empty(server.Updates);
            }
        }

        [Fact]
        public void MiwaChecksTheTerminalThenIssuesTheCard()
        {
            using (var encoder = new MiwaEncoder(0))
            {
                Start(4, encoder.Port, v => v.KeyCardDeviceID = "05");

                var shown = Answering(() => Miwa.CheckInGuest(42));

                string issue = "DIC051GA2405011400240503100000000101" + new string('0', 72) + new string('N', 40) + "01" + new string('0', 37) + "000003" + "0000";
                Assert.Equal(new[] { "CES05", issue }, encoder.Requests);
                Assert.Equal("Successfully Completed!", shown.Last());
                Assert.StartsWith(KeyCardFlag, Assert.Single(server.Updates));
            }
        }

        [Fact]
        public void MiwaWriteFailureIsShown()
        {
            using (var encoder = new MiwaEncoder(0) { Status = "1" })
            {
                Start(4, encoder.Port);

                var shown = Answering(() => Miwa.CheckInGuest(42));

                Assert.Equal("Failed to write!", shown.Last());
                Assert.Empty(server.Updates);
            }
        }

        [Fact]
        public void HotelTronixSendsRoomGuestAndStay()
        {
            using (var encoder = new HotelTronixEncoder(0))
            {
                Start(5, encoder.Port);

                var shown = Answering(() => HotelTronix.CheckInGuest(42));

                Assert.Equal(new[] { "0003I|R101|NGuest|D202405011400|O202405031000" }, encoder.Requests);
                Assert.Empty(shown);
                Assert.StartsWith(KeyCardFlag, Assert.Single(server.Updates));
            }
        }

        [Fact]
        public void HotelTronixErrorIsShown()
        {
            using (var encoder = new HotelTronixEncoder(0) { Status = "6" })
            {
                Start(5, encoder.Port);

                var shown = Answering(() => HotelTronix.CheckInGuest(42));

                Assert.Equal(new[] { "Invalid room number" }, shown);
                Assert.Empty(server.Updates);
            }
        }

        private List<string> AdelCheckIn(string pStatus, int pCopies)
        {
            string file = Path.Combine(Path.GetTempPath(), "adel-" + Guid.NewGuid().ToString("N") + ".txt");
            Environment.SetEnvironmentVariable("ENTERPRISE_KEYCARD_FILE", file);
            Environment.SetEnvironmentVariable("ENTERPRISE_ADEL_STATUS", pStatus);
            Start(3, 4, v => { v.KeyCardApplicationName = "PMS"; v.KeyCardUserType = "msr206"; v.KeyCardUserGroup = "ds9097u"; v.TimeArrive = "14:00"; v.TimeDepart = "10:00"; });

            var shown = Answering(() => SolberexAdelCardInterface.CheckInGuest(42, server.Venue), pCopies);
            return shown.Concat(File.ReadAllLines(file)).ToList();
        }

        [Fact]
        public void AdelWritesTheKeyAndItsCopies()
        {
            const string key = "room=101 gate=010203 time=202405011400202405031000 guest=Ann Guest guestid=55";
            Assert.Equal(new[]
            {
                "OverWrite current card",
                "Init software=0 server=127.0.0.1 username=Clerk port=4 encoders=2 tmencoder=5",
                "NewKey " + key + " overflag=0 result=0",
                "Dupkey " + key + " overflag=1 result=0",
                "endsession"
            }, AdelCheckIn("0", 2));
        }

        [Fact]
        public void AdelEncoderErrorIsShownAndNoCopyMade()
        {
            var lines = AdelCheckIn("3", 2);

            Assert.Equal("No card !", lines[1]);
            Assert.DoesNotContain(lines, l => l.StartsWith("Dupkey"));
            Assert.Equal("endsession", lines.Last());
        }
    }
}
