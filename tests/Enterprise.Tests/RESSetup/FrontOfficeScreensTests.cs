/*
 * Tests the marketing search, the dashboard, booking at another venue and the support screen
 * against a database seeded per test. Each test seeds rows, drives the screen's controls and
 * buttons, then checks the grid, a label, a written file or the stored reservation. Process-wide
 * settings, the mail folder variable and a backup folder beside the binaries, are changed only
 * inside try blocks and restored or removed in finally, so a failing test does not leak them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Enterprise.Tests.RES;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Enums;
using SulUtils;
using Xunit;
using static Enterprise.Tests.RESSetup.SetupServer;

namespace Enterprise.Tests.RESSetup
{
    /// <summary>Marketing, the dashboard, bookings at other venues and support, each doing its job on LordaliaServer.</summary>
    [Collection("RES window")]
    public class FrontOfficeScreensTests : IDisposable
    {
        private readonly SetupServer s;

        public FrontOfficeScreensTests(ResWindow pWindow)
        {
            s = new SetupServer(pWindow);
        }

        public void Dispose() { s.Dispose(); }

        /// <summary>
        /// Both contacts match the "Z" search, but with the stay filter on only the one with a
        /// reservation inside the twenty-day window is found. Mailing the selected row writes one
        /// file into the redirected mail folder, and that file must hold the address and the
        /// subject.
        /// </summary>
        [Fact]
        public void MarketingFindsTheGuestsWhoStayedAndMailsThem()
        {
            DateTime stay = new DateTime(2028, 7, 1);
            s.R.Contact(41, "Zola", "Mbeki", "Email", "zola@example.test");
            s.R.Contact(42, "Zane", "Moyo", "Email", "zane@example.test");
            s.R.Res(941, 41, 11, stay, 2, 1);
            string mail = Path.Combine(s.Reports, "mail");
            Directory.CreateDirectory(mail);
            // The variable's previous value is kept so the finally block can put it back, even
            // when it was unset.
            string old = Environment.GetEnvironmentVariable("ENTERPRISE_MAIL_DIR");
            Environment.SetEnvironmentVariable("ENTERPRISE_MAIL_DIR", mail);
            try
            {
                using (SuhContactsSearch search = Shown(new SuhContactsSearch()))
                {
                    Find<TextBox>(search).Text = "Z";
                    Find<CheckBox>(search).Checked = true;
                    DateTimePicker[] period = search.Controls.OfType<DateTimePicker>().ToArray();
                    period[0].Value = stay.AddDays(-10);
                    period[1].Value = stay.AddDays(10);
                    Click(search, "Find");
                    DataGridView grid = Find<DataGridView>(search);
                    Assert.Equal(new[] { "Zola", "Mbeki", "zola@example.test" }, Rows(grid).Single().Take(3));
                    grid.Rows[0].Selected = true;
                    // The search box is the first text box, so the subject and body are the second
                    // and third.
                    TextBox[] texts = search.Controls.OfType<TextBox>().ToArray();
                    texts[1].Text = "Winter special";
                    texts[2].Text = "Two nights for the price of one.";
                    Click(search, "E-mail");
                }
            }
            finally { Environment.SetEnvironmentVariable("ENTERPRISE_MAIL_DIR", old); }
            string sent = File.ReadAllText(Directory.GetFiles(mail).Single());
            Assert.Contains("zola@example.test", sent);
            Assert.Contains("Winter special", sent);
        }

        /// <summary>
        /// One reservation arrives today, giving one room night sold, one arrival and an occupancy
        /// the test expects to read 25.0 %.
        /// </summary>
        [Fact]
        public void TheDashboardShowsTodaysFigures()
        {
            s.R.Res(951, 100, 12, DateTime.Today, 1, 1);
            using (SulDashBoard dashboard = Shown(new SulDashBoard()))
            {
                var figures = Rows(Find<DataGridView>(dashboard)).ToDictionary(r => r[0], r => r[1]);
                Assert.Equal(new[] { "1", "25.0 %", "1" }, new[] { figures["Room nights sold"], figures["Occupancy"], figures["Arrivals"] });
                Assert.StartsWith("1 reservations made today.", Find<Label>(dashboard, l => l.Text.Contains("made today")).Text);
            }
        }

        /// <summary>
        /// The second venue has two tents and a family tent, and reservation 961 holds the first
        /// tent for three nights. Searching the second and third nights for two guests therefore
        /// finds one family tent and one tent free. Booking the tent row stores a reservation at
        /// venue 2 for the second tent, named after the entered guest and marked as booked from
        /// venue 1.
        /// </summary>
        [Fact]
        public void AGuestIsBookedInAFreeRoomOfAnotherVenue()
        {
            DateTime arrival = new DateTime(2028, 9, 1);
            s.R.Sql("INSERT INTO SdVenues (VenueID,AccountID,Name) VALUES (2,1,'River Camp')");
            s.R.Sql("INSERT INTO SdRooms (VenueID, ProductID, ProductName, ProductTypeName, MaxPax) VALUES (2, 71, 'Tent 1', 'Tent', 2), (2, 72, 'Tent 2', 'Tent', 2), (2, 73, 'Family tent', 'Family', 5)");
            s.R.Res(961, 100, 71, arrival, 3, 1, "VenueID", 2);
            using (SulBookAtVenueSearch search = Shown(new SulBookAtVenueSearch()))
            {
                DateTimePicker[] stay = search.Controls.OfType<DateTimePicker>().ToArray();
                stay[0].Value = arrival.AddDays(1);
                stay[1].Value = arrival.AddDays(2);
                Find<NumericUpDown>(search).Value = 2;
                Click(search, "Search");
                DataGridView grid = Find<DataGridView>(search);
                Assert.Equal(new[] { new[] { "River Camp", "Family", "1" }, new[] { "River Camp", "Tent", "1" } }, Rows(grid));
                grid.CurrentCell = grid.Rows[1].Cells[1];
                Find<TextBox>(search).Text = "Ann Smith";
                Click(search, "Book");
            }
            Assert.Equal(new object[] { 2, 72, "Ann Smith", 1 }, s.R.S.GetDataSet1("SELECT VenueID, ProductID, GroupName, FromVenueID FROM SdReservations WHERE ReservationID NOT IN (500,961)").Tables[0].Rows[0].ItemArray);
        }

        /// <summary>
        /// The support screen must list the one file in the backup folder and report a successful
        /// backup; the whole folder is deleted afterwards, including anything the backup wrote
        /// there.
        /// </summary>
        [Fact]
        public void SupportListsTheBackupsAndBacksUp()
        {
            // The server keeps its backups beside itself.
            string backup = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DataBase", "Backup", "1_20300101_120000.bak");
            Directory.CreateDirectory(Path.GetDirectoryName(backup));
            File.WriteAllText(backup, "");
            try
            {
                using (SulLordaliaSupport support = Shown(new SulLordaliaSupport()))
                {
                    Assert.Equal(new[] { "1_20300101_120000.bak" }, Find<ListBox>(support).Items.Cast<string>());
                    Click(support, "Back up now");
                    Assert.Equal("The database is backed up.", Find<Label>(support, l => l.Text.StartsWith("The d")).Text);
                }
            }
            finally { Directory.Delete(Path.GetDirectoryName(backup), true); }
        }
    
    }
}
