using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Enterprise.Tests.RES;
using Enterprise.Tests.SqlServer;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Enums;
using SulUtils;
using Xunit;
using static Enterprise.Tests.RESSetup.SetupServer;

namespace Enterprise.Tests.RESSetup
{
    /// <summary>Marketing, the dashboard, bookings at other venues, internet channels, commission and support, on the RES window's server.</summary>
    [Collection("RES window")]
    public class FrontOfficeScreensTests : IClassFixture<SqlServerFixture>, IDisposable
    {
        private readonly SetupServer s;

        public FrontOfficeScreensTests(ResWindow pWindow, SqlServerFixture pSql)
        {
            s = new SetupServer(pWindow, pSql);
        }

        public void Dispose() { s.Dispose(); }

        private static T Shown<T>(T pForm) where T : Form
        {
            pForm.Show();
            Application.DoEvents();
            return pForm;
        }

        [Fact]
        public void MarketingFindsTheGuestsWhoStayedAndMailsThem()
        {
            DateTime stay = new DateTime(2028, 7, 1);
            s.Execute("INSERT INTO SdContacts (ContactID, FirstName, LastName, Email) VALUES (41, 'Zola', 'Mbeki', 'zola@example.test'), (42, 'Zane', 'Moyo', 'zane@example.test')");
            s.Execute("INSERT INTO SdReservations (ReservationID, ContactID, IsActive, DateArrival, DateDepart) VALUES (941, 41, 1, @A, @D)", "@A", stay, "@D", stay.AddDays(2));
            string mail = Path.Combine(s.Reports, "mail");
            Directory.CreateDirectory(mail);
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

        [Fact]
        public void TheDashboardShowsTodaysFigures()
        {
            s.Execute("INSERT INTO SdReservations (ReservationID, ProductID, IsActive, DateArrival, DateDepart, Adults, DateCreated) VALUES (951, 12, 1, @A, @D, 1, @A)", "@A", DateTime.Today, "@D", DateTime.Today.AddDays(1));
            using (SulDashBoard dashboard = Shown(new SulDashBoard()))
            {
                var figures = Rows(Find<DataGridView>(dashboard)).ToDictionary(r => r[0], r => r[1]);
                Assert.Equal(new[] { "1", "25.0 %", "1" }, new[] { figures["Room nights sold"], figures["Occupancy"], figures["Arrivals"] });
                Assert.StartsWith("1 reservations made today.", Find<Label>(dashboard, l => l.Text.Contains("made today")).Text);
            }
        }

        [Fact]
        public void AGuestIsBookedInAFreeRoomOfAnotherVenue()
        {
            DateTime arrival = new DateTime(2028, 9, 1);
            s.Execute("INSERT INTO SdVenues (Name) VALUES ('Hill Lodge'), ('River Camp')");
            s.Execute("INSERT INTO SdRooms (VenueID, ProductID, ProductName, ProductTypeName, MaxPax) VALUES (2, 71, 'Tent 1', 'Tent', 2), (2, 72, 'Tent 2', 'Tent', 2), (2, 73, 'Family tent', 'Family', 5)");
            s.Execute("INSERT INTO SdReservations (ReservationID, VenueID, ProductID, IsActive, DateArrival, DateDepart) VALUES (961, 2, 71, 1, @A, @D)", "@A", arrival, "@D", arrival.AddDays(3));
            BrameviaReservation booked = null;
            s.Window.Server.Ops["SaveReservation"] = a => { booked = (BrameviaReservation)a[0]; booked.ReservationID = 962; return true; };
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
            Assert.Equal(new object[] { 2, 72, "Ann Smith", 1 }, new object[] { booked.VenueID, booked.ProductID, booked.GroupName, booked.FromVenueID });
        }

        [Fact]
        public void SupportListsTheBackupsAndMakesANewOne()
        {
            string folder = Path.Combine(s.Reports, "backups");
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "Lordalia_1.bak"), "");
            int backups = 0;
            s.Window.Server.Ops["GetBackups"] = a => Directory.GetFiles(folder).Select(f => new FileInfo(f)).ToList();
            s.Window.Server.Ops["DataBaseBackup"] = a => { File.WriteAllText(Path.Combine(folder, "Lordalia_" + ++backups + 1 + ".bak"), ""); a[0] = folder; a[1] = ""; return true; };
            using (SulLordaliaSupport support = Shown(new SulLordaliaSupport()))
            {
                Assert.Equal(new[] { "Lordalia_1.bak" }, Find<ListBox>(support).Items.Cast<string>());
                Click(support, "Back up now");
                Assert.Equal(2, Find<ListBox>(support).Items.Count);
                Assert.Equal("The database is backed up.", Find<Label>(support, l => l.Text.StartsWith("The database")).Text);
            }
        }
    
    }
}
