/*
 * Drives a check-in that cuts a key card through each encoder interface, then checks three things:
 * what reached the encoder, which messages were shown, and whether the reservation was marked.
 * Most tests build an encoder object with port 0 inside a using block. They pass its Port to
 * Start, which rewrites the reservation, guest and venue rows and refreshes the static cache, and
 * then call the interface's CheckInGuest through Answering. The failure tests set the encoder's
 * Status before the call and expect the matching error. The Adel tests have no encoder object:
 * they pass their settings through environment variables and read back the lines written to a
 * file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BelsaTro;
using Enterprise.Tests.Server;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using Stubs.KeyCards;
using Xunit;

namespace Enterprise.Tests.BelsaTro
{
    /// <summary>
    /// Cuts a key card for reservation 42 (Ann Guest in room "101", 1 to 3 May 2024) through each encoder interface on
    /// LordaliaServer (ServerFixture) against the encoder stand-ins of stubs/KeyCards and stubs/native/adel.c; the
    /// dialogs they open are answered by a timer that runs inside their modal loop.
    /// </summary>
    public class KeyCardTests : IClassFixture<ServerFixture>, IDisposable
    {
        /// <summary>
        /// The class-wide ServerFixture, whose database and server outlive each test, so Start must
        /// reset every row the tests read.
        /// </summary>
        private readonly ServerFixture f;

        public KeyCardTests(ServerFixture pFixture)
        {
            f = pFixture;
        }

        /// <summary>The venue's encoder is pProvider on pPort with the settings pSettings (SQL assignments); pCreated: a card was cut before.</summary>
        private void Start(int pProvider, int pPort, string pSettings = "KeyCardDeviceID=NULL", int pCreated = 0)
        {
            // Deletes all reservations and contacts before inserting, so reservation 42 and
            // contact 55 are the only rows and Marked can read the first row. The stay's arrival
            // and departure come back as 202405011400 and 202405031000 in most requests, or as
            // 1400010524 and 1000030524 in the Salto command. pCreated goes into KeyCardCreated as
            // 0 or 1. pSettings is appended verbatim as further SET assignments, so it must be
            // valid SQL.
            f.Sql("DELETE FROM SdReservations", "DELETE FROM SdContacts", "INSERT INTO SdContacts (ContactID,FirstName,LastName,IsActive) VALUES (55,'Ann','Guest',1)",
                "INSERT INTO SdReservations (ReservationID,VenueID,ContactID,ProductID,DateArrival,DateDepart,ETA,ETD,StartTime,EndTime,IsActive,KeyCardCreated) VALUES (42,1,55,11,'2024-05-01','2024-05-03','14:00','10:00','14:00','10:00',1," + pCreated + ")",
                "UPDATE SdVenues SET AllowDuplicateKeyCards=0,KeyCardHostName='127.0.0.1',KeyCardProvider=" + pProvider + ",KeyCardPortNumber=" + pPort + "," + pSettings);
            // Follows the venue UPDATE so the cached venue is reread with the provider, port and
            // settings just written; the duplicate test repeats the same pair after changing
            // AllowDuplicateKeyCards.
            SdlCache.ResetVenue();
            SdlCache.Products = f.Server.LoadAllProducts();
            // The clerk's first and last names appear in the Salto command, and the last name
            // appears as username in the Adel init line.
            SdlCache.ActiveUser = new SdlUser { UserID = 3, Firstname = "Ann", Lastname = "Clerk" };
        }

        /// <summary>
        /// The license code and application name come back in the VingCard register request, joined
        /// by the ASCII record separator.
        /// </summary>
        private const string VingCardSettings = "KeyCardLicenseCode='LIC-7',KeyCardApplicationName='PMS',KeyCardUserGroup='2',KeyCardUserType='1'";

        /// <summary>Whether the reservation is marked as having its card.</summary>
        private bool Marked()
        {
            // object.Equals against true gives false for DBNull or any non-bool cell as well as
            // for false, so an unset column counts as not marked; Rows[0] is reservation 42, the
            // only row Start leaves.
            return Equals(true, f.Server.GetDataSet1("SELECT KeyCardCreated FROM SdReservations").Tables[0].Rows[0][0]);
        }

        public void Dispose()
        {
            // ActiveUser is static, so it is cleared after each test instead of carrying into
            // later tests.
            SdlCache.ActiveUser = null;
        }

        /// <summary>Runs pAction; the key-card count dialog gets pCopies and OK, every message box is read and answered No.</summary>
        private static List<string> Answering(Action pAction, int pCopies = 1)
        {
            // The callback runs for each form the helper sees. Only a KeyCardCopies form gets the
            // count set on its NumericUpDown and its AcceptButton clicked, and Single throws if
            // that form holds zero or two spinners.
            using (var dialogs = new Dialogs(DialogResult.No, f => { if (f is KeyCardCopies) { f.Controls.OfType<NumericUpDown>().Single().Value = pCopies; ((Button)f.AcceptButton).PerformClick(); } }))
            {
                pAction();
                // Texts is read inside the using block, before Dispose, so the list holds every
                // text captured while pAction ran.
                return dialogs.Texts;
            }
        }

        [Fact]
        public void VingCardRegistersEncodesTheCardAndUnregisters()
        {
            using (var encoder = new VingCardEncoder(0))
            {
                Start(2, encoder.Port, VingCardSettings);

                // global:: is needed because the enclosing namespace Enterprise.Tests.BelsaTro
                // would otherwise capture the name BelsaTro; 3 is the count typed into the copies
                // dialog.
                var shown = Answering(() => global::BelsaTro.BelsaTro.CheckInGuest(42), 3);

                // The fields are joined by the record separator \x1E: room R101, the guest's first
                // and last names, and arrival and departure as yyyyMMddHHmm. The last literal is
                // split before "C3" because \x takes up to four hex digits, so \x1EC3 would be
                // read as a single character.
                string card = string.Join("\x1E", "semper", "semper", "semper", "R101", "T1", "FAnn", "NGuest", "U2", "D202405011400", "O202405031000", "242\x1E" + "C3");
                // The expected order is register, then encode the card, then unregister with an
                // empty body.
                Assert.Equal(new[] { "1:LIC-7\x1EPMS", "4:" + card, "2:" }, encoder.Requests);
                Assert.Empty(shown);
                Assert.True(Marked());
            }
        }

        [Fact]
        public void VingCardErrorIsShownAndTheCardNotMarked()
        {
            using (var encoder = new VingCardEncoder(0) { Status = "R" })
            {
                Start(2, encoder.Port, VingCardSettings);

                var shown = Answering(() => global::BelsaTro.BelsaTro.CheckInGuest(42));

                // Even when encoding fails with status R, the unregister request is still sent
                // last.
                Assert.Equal("2:", encoder.Requests.Last());
                Assert.StartsWith("Error with R Field", Assert.Single(shown));
                Assert.False(Marked());
            }
        }

        [Fact]
        public void SecondCardIsRefusedUnlessDuplicatesAreAllowed()
        {
            using (var encoder = new VingCardEncoder(0))
            {
                // pCreated 1 marks a card as already cut; with AllowDuplicateKeyCards at 0, the
                // check-in only shows the refusal and sends nothing to the encoder.
                Start(2, encoder.Port, VingCardSettings, 1);
                Assert.Equal(new[] { "Re-cut of key cards not permitted." }, Answering(() => global::BelsaTro.BelsaTro.CheckInGuest(42)));
                Assert.Empty(encoder.Requests);

                // Allowing duplicates and reloading the venue cache lets the same reservation
                // through, giving the three requests register, encode and unregister.
                f.Sql("UPDATE SdVenues SET AllowDuplicateKeyCards=1");
                SdlCache.ResetVenue();
                Answering(() => global::BelsaTro.BelsaTro.CheckInGuest(42));
                Assert.Equal(3, encoder.Requests.Length);
            }
        }

        [Fact]
        public void SaltoSendsTheCheckInCommandAfterTheEnquiry()
        {
            using (var encoder = new SaltoEncoder(0))
            {
                // Device ID 3 comes back as the second field of the CN command.
                Start(1, encoder.Port, "KeyCardDeviceID='3'");

                var shown = Answering(() => SuhSaltoCardInterface.CheckInGuest(42));

                // The fields are joined by the box-drawing vertical line, not the ASCII bar. Times
                // are HHmmddMMyy, so arrival becomes 1400010524. Empty strings hold the unused
                // positions.
                string command = string.Join("│", "CN", "3", "E", "101", "", "", "", "", "", "1400010524", "1000030524", "Ann Clerk", "", "", "", "0", "");
                // Only the CN command is recorded; with status OV below the list stays empty, so a
                // refused enquiry stops the cut before any command.
                Assert.Equal(new[] { command }, encoder.Requests);
                Assert.Equal(new[] { "Keycard cut successfully." }, shown);
                Assert.True(Marked());
            }
        }

        [Fact]
        public void SaltoEncoderRefusingTheEnquiryFailsTheCut()
        {
            using (var encoder = new SaltoEncoder(0) { Status = "OV" })
            {
                // No device setting is given, so KeyCardDeviceID stays NULL from Start's default.
                Start(1, encoder.Port);

                var shown = Answering(() => SuhSaltoCardInterface.CheckInGuest(42));

                Assert.Empty(encoder.Requests);
                Assert.StartsWith("Could not cut keycard.", Assert.Single(shown));
                Assert.False(Marked());
            }
        }

        [Fact]
        public void MiwaChecksTheTerminalThenIssuesTheCard()
        {
            using (var encoder = new MiwaEncoder(0))
            {
                // Device ID 05 shows up in both requests, in CES05 and after the DIC prefix of the
                // issue command.
                Start(4, encoder.Port, "KeyCardDeviceID='05'");

                var shown = Answering(() => Miwa.CheckInGuest(42));

                // Arrival and departure appear as yyMMddHHmm (2405011400 and 2405031000), followed
                // by room 101 padded to eight digits; the remaining blocks are built with new
                // string so their lengths stay exact.
                string issue = "DIC051GA2405011400240503100000000101" + new string('0', 72) + new string('N', 40) + "01" + new string('0', 37) + "000003" + "0000";
                Assert.Equal(new[] { "CES05", issue }, encoder.Requests);
                Assert.Equal("Successfully Completed!", shown.Last());
                Assert.True(Marked());
            }
        }

        [Fact]
        public void MiwaWriteFailureIsShown()
        {
            using (var encoder = new MiwaEncoder(0) { Status = "1" })
            {
                // Status 1 makes the write fail; KeyCardCreated must stay 0.
                Start(4, encoder.Port);

                var shown = Answering(() => Miwa.CheckInGuest(42));

                Assert.Equal("Failed to write!", shown.Last());
                Assert.False(Marked());
            }
        }

        [Fact]
        public void HotelTronixSendsRoomGuestAndStay()
        {
            using (var encoder = new HotelTronixEncoder(0))
            {
                Start(5, encoder.Port);

                var shown = Answering(() => HotelTronix.CheckInGuest(42));

                // A single request with fields split by the ASCII bar: room, surname only, and
                // arrival and departure as yyyyMMddHHmm.
                Assert.Equal(new[] { "0003I|R101|NGuest|D202405011400|O202405031000" }, encoder.Requests);
                Assert.Empty(shown);
                Assert.True(Marked());
            }
        }

        [Fact]
        public void HotelTronixSendsASurnameHoldingTheLettersOfAck()
        {
            using (var encoder = new HotelTronixEncoder(0))
            {
                Start(5, encoder.Port);
                // BLACKWOOD contains the letters A, C and K; the expected request shows the
                // surname is passed through unchanged.
                f.Sql("UPDATE SdContacts SET LastName='BLACKWOOD' WHERE ContactID=55");

                var shown = Answering(() => HotelTronix.CheckInGuest(42));

                Assert.Equal(new[] { "0003I|R101|NBLACKWOOD|D202405011400|O202405031000" }, encoder.Requests);
                Assert.Empty(shown);
                Assert.True(Marked());
            }
        }

        [Fact]
        public void HotelTronixErrorIsShown()
        {
            // Status 6 yields exactly one message, and the card is not marked.
            using (var encoder = new HotelTronixEncoder(0) { Status = "6" })
            {
                Start(5, encoder.Port);

                var shown = Answering(() => HotelTronix.CheckInGuest(42));

                Assert.Equal(new[] { "Invalid room number" }, shown);
                Assert.False(Marked());
            }
        }

        private List<string> AdelCheckIn(string pStatus, int pCopies)
        {
            // A fresh GUID-based file name per call keeps lines from an earlier run out of the
            // result.
            string file = Path.Combine(Path.GetTempPath(), "adel-" + Guid.NewGuid().ToString("N") + ".txt");
            // Environment variables are process-wide, so both are set before the check-in to make
            // this call's file and status the ones in effect.
            Environment.SetEnvironmentVariable("ENTERPRISE_KEYCARD_FILE", file);
            Environment.SetEnvironmentVariable("ENTERPRISE_ADEL_STATUS", pStatus);
            // Provider 3 on port 4, which comes back as port=4 in the Init line.
            Start(3, 4, "KeyCardApplicationName='PMS',KeyCardUserType='msr206',KeyCardUserGroup='ds9097u'");

            var shown = Answering(() => SolberexAdelCardInterface.CheckInGuest(42, SdlCache.Interfaces), pCopies);
            // Dialog texts come first and the file's lines after them, which is the order the
            // expected lists rely on.
            return shown.Concat(File.ReadAllLines(file)).ToList();
        }

        [Fact]
        public void AdelWritesTheKeyAndItsCopies()
        {
            // The key joins the room, the gate, arrival and departure back to back as
            // yyyyMMddHHmm, the guest's full name and contact ID 55.
            const string key = "room=101 gate=010203 time=202405011400202405031000 guest=Ann Guest guestid=55";
            // The first entry is the dialog text and the rest are file lines; two copies give one
            // NewKey with overflag=0 and one Dupkey with overflag=1.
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

            // Index 1 follows the overwrite prompt at index 0. Status 3 gives the No card message,
            // no Dupkey follows, and the session still ends.
            Assert.Equal("No card !", lines[1]);
            Assert.DoesNotContain(lines, l => l.StartsWith("Dupkey"));
            Assert.Equal("endsession", lines.Last());
        }
    }
}
