/*
 * Starts one shared RES window on a server fixture seeded with rooms, taxes, a month rate and an
 * agent account, and tests login, the chart and booking through it. ResWindow seeds the database,
 * loads the server cache, sets the current application type, builds the client cache and shows the
 * form. Find walks the form's whole control tree, and LogIn and LogOff drive the login panel and
 * the ribbon through it. xUnit hands the same ResWindow to every class in the "RES window"
 * collection and runs them one after another. Each test class builds its own RealRes on it and
 * disposes that RealRes when the test ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Enterprise.Tests.Server;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Enums;
using ShRES;
using SuhCalndr;
using SulUtils;
using Xunit;

namespace Enterprise.Tests.RES
{
    /// <summary>
    /// The RES window as the program starts it (SdlCache loaded, ShRESForm shown) on LordaliaServer (Real, ServerFixture's
    /// Hill Lodge) with the window's rooms (Standard 101-103, Suite 1), Dinner at 250 of the Bar, user anna, VAT at 15% in
    /// every price, the Rack rate (a Standard night 1000, the suite 1800) and the agent Sun Tours (41). RealRes puts each
    /// test's stays on it.
    /// </summary>
    public class ResWindow : IDisposable
    {
        public readonly ShRESForm Form;
        public readonly ServerFixture Real = new ServerFixture();

        public ResWindow()
        {
            // Each rate is 31 comma-separated copies of the nightly price, one per possible day of
            // a month, so "1000,1000,…" covers a month of any length.
            string standard = string.Join(",", Enumerable.Repeat("1000", 31)), suite = string.Join(",", Enumerable.Repeat("1800", 31));
            // Inserts a Suite type with room 103 and Suite 1, a Dinner product at 250, super user
            // 7, and a 15% VAT linked to product types 1 to 3. It also adds a month-rate "Rack"
            // rate, made the venue's rate, and account 41.
            Real.Sql("INSERT INTO SdlProductTypes (ProductTypeID,Name,ProductTypeType,IsActive) VALUES (3,'Suite','1',1)",
                "INSERT INTO SdlProducts (ProductID,Name,ProductTypeID,IsActive,Price) VALUES (13,'103',1,1,0),(21,'Suite 1',3,1,0),(31,'Dinner',2,1,250)",
                "INSERT INTO SdUsers (UserID,Firstname,Lastname,LoginName,LoginPassword,IsActive,IsSuperUser) VALUES (7,'Anna','Botha','anna','Secret1',1,1)",
                "INSERT INTO SdlTaxes (TaxID,Name,Percentage,IsActive) VALUES (1,'VAT',15,1)",
                "INSERT INTO SxProductTypeTax (ProductTypeID,TaxID) VALUES (1,1),(2,1),(3,1)",
                "INSERT INTO SdlRateNames (RateNameID,Name,IsActive,IsPackage,IsMonthRate) VALUES (1,'Rack',1,0,1)",
                "UPDATE SdVenues SET RateNameID=1",
                "INSERT INTO SdAccounts (AccountID,Name) VALUES (41,'Sun Tours')");
            // Steps one month at a time from 40 days back to 70 days ahead, adding one row per
            // month for types 1 and 3. For example, on 15 March it starts at 4 February and adds
            // rows for February, March, April and May, since 4 May is before 24 May.
            for (DateTime m = DateTime.Today.AddDays(-40); m < DateTime.Today.AddDays(70); m = m.AddMonths(1))
                Real.Sql("INSERT INTO SdMonthRates (MonthVal,YearVal,RateNameID,ProductTypeID,RateType,IsActive,IsPackage,Unit) VALUES (" + m.Month + "," + m.Year + ",1,1,0,1,0,'" + standard + "'),("
                    + m.Month + "," + m.Year + ",1,3,0,1,0,'" + suite + "')");
            // The server cache is loaded only after seeding, so it holds the rows inserted above.
            Real.Server.LoadCache();
            // mCurrentApp is private and static, so reflection sets it to ShRES before the client
            // cache and form are built.
            typeof(SdlDB).GetField("mCurrentApp", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, ShAppTypes.ShRES);
            SdlDB.Active = true;
            // Clearing the active user makes the form open at its login panel; the new SdlCache
            // then builds the client cache from the server.
            SdlCache.ActiveUser = null;
            new SdlCache(true);
            Form = new ShRESForm("", "");
            Form.Show();
            // Pumps the message queue once so the shown form finishes loading before any test
            // looks at its controls.
            Application.DoEvents();
        }

        /// <summary>
        /// Returns the first control of type T under the form that matches pWhich, or null. The
        /// search is depth-first with parents before their children, so an outer control wins over
        /// one nested inside it.
        /// </summary>
        public T Find<T>(Func<T, bool> pWhich) where T : Control
        {
            return all(Form).OfType<T>().FirstOrDefault(pWhich);
        }

        /// <summary>
        /// Recursive iterator: yields each child and then all of that child's descendants before
        /// moving on to its next sibling.
        /// </summary>
        private static IEnumerable<Control> all(Control pParent)
        {
            foreach (Control c in pParent.Controls)
            {
                yield return c;
                foreach (Control cc in all(c)) yield return cc;
            }
        }

        /// <summary>Types into the login panel and presses Log in; true when the panel has gone.</summary>
        public bool LogIn(string pUserName, string pPassword)
        {
            SuhUserLogin login = Find<SuhUserLogin>(c => true);
            // With no login panel showing, someone is already logged in, so this counts as success
            // without typing anything.
            if (login == null) return true;
            login.Controls["UserNameTextBox"].Text = pUserName;
            login.Controls["PasswordTextBox"].Text = pPassword;
            ((Button)login.Controls["LoginButton"]).PerformClick();
            Application.DoEvents();
            // Success is judged only by the login panel having gone after the click has been
            // processed.
            return Find<SuhUserLogin>(c => true) == null;
        }

        /// <summary>Logs the user off through the ribbon's Log Off tab, unless the login panel shows already.</summary>
        public void LogOff()
        {
            if (Find<SuhUserLogin>(c => true) != null) return;
            Elegant.Ui.Ribbon ribbon = Find<Elegant.Ui.Ribbon>(c => true);
            // Selecting the Log Off tab is enough to log the user off; no button is pressed.
            ribbon.CurrentTabPage = ribbon.TabPages.First(p => p.Text == "Log Off");
            Application.DoEvents();
        }

        public void Dispose()
        {
            // The form is disposed before the server fixture it talks to.
            Form.Dispose();
            Real.Dispose();
        }
    }

    /// <summary>One RES window for all RES tests: the program has one, and its screens' static events go to it.</summary>
    [CollectionDefinition("RES window")]
    public class ResWindowCollection : ICollectionFixture<ResWindow>
    {
    }

    /// <summary>The window on LordaliaServer: login, the chart of the stored stays, the ribbon's views, booking from the chart.</summary>
    [Collection("RES window")]
    public class ShRESTests : IDisposable
    {
        private readonly ResWindow mWindow;
        private readonly RealRes mRes;

        public ShRESTests(ResWindow pWindow)
        {
            mWindow = pWindow;
            // Each test gets a fresh RealRes on the shared window, so the stays it stores are
            // removed in Dispose.
            mRes = new RealRes(pWindow);
        }

        public void Dispose()
        {
            mRes.Dispose();
        }

        [Fact]
        public void LoginRefusesAWrongPasswordThenShowsTheChartOfTheStoredReservations()
        {
            // The ribbon is looked up before logging off so the same instance is checked while
            // logged off and after logging in.
            BrivaRa.CustomRibbonControl ribbon = mWindow.Find<BrivaRa.CustomRibbonControl>(c => true);
            mWindow.LogOff();
            Assert.False(ribbon.Enabled);
            // The password check is case-sensitive: "secret1" is refused for "Secret1", and the
            // ribbon stays disabled.
            Assert.False(mWindow.LogIn("anna", "secret1"));
            Assert.Equal("The user name or password is not correct.", mWindow.Find<Label>(l => l.Name == "MessageLabel").Text);
            Assert.False(ribbon.Enabled);
            // The user name is matched after trimming and without regard to case: " ANNA" logs in
            // as "anna".
            Assert.True(mWindow.LogIn(" ANNA", "Secret1"));
            Assert.True(ribbon.Enabled);
            // 7 is the UserID seeded for this user in ResWindow.
            Assert.Equal(7, SdlCache.ActiveUserID);
            Assert.Equal("User: Anna Botha (super user)", mWindow.Find<SuhStatusBar>(c => true).Items[0].Text);

            SuhCalndrControl chart = mWindow.Find<SuhCalndrControl>(c => true);
            // Each product type's heading row comes first, followed by its rooms.
            Assert.Equal(new[] { "Standard", "101", "102", "103", "Suite", "Suite 1" }, RealRes.ChartRows(chart));
            // Two nights from tomorrow: not today, not the day of departure.
            Assert.Equal(new[] { "", "Ann Smith", "Ann Smith", "" }, Enumerable.Range(0, 4).Select(d => chart.CellText(1, d)));
            // Row 2 is room 102, which is free tomorrow.
            Assert.Equal("", chart.CellText(2, 1));
        }

        [Fact]
        public void RibbonButtonsRunTheirCommandsOnTheChart()
        {
            Assert.True(mWindow.LogIn("anna", "Secret1"));
            Elegant.Ui.Ribbon ribbon = mWindow.Find<Elegant.Ui.Ribbon>(c => true);
            ribbon.CurrentTabPage = ribbon.TabPages.First(p => p.Text == "View");
            Application.DoEvents();
            SuhCalndrControl chart = mWindow.Find<SuhCalndrControl>(c => true);

            mWindow.Find<Elegant.Ui.Button>(b => b.CommandName == "Avail").PerformClick();
            Assert.Equal("Avail", chart.View);
            // In the Avail view, the Standard heading row counts free Standard rooms per day.
            // Three rooms minus the stay in one of them on days 1 and 2 gives 3, 2, 2, 3.
            Assert.Equal(new[] { "3", "2", "2", "3" }, Enumerable.Range(0, 4).Select(d => chart.CellText(0, d)));

            mWindow.Find<Elegant.Ui.Button>(b => b.CommandName == "Normal").PerformClick();
            Assert.Equal("Norm", chart.View);
            // Back in the normal view, the heading row shows no count.
            Assert.Equal("", chart.CellText(0, 1));
        }

        [Fact]
        public void BookingOffersTheRoomsFreeForTheWholeStay()
        {
            // mRmID -1 means no room is chosen yet; type 1 is Standard, for one night from today.
            SuhWhere where = new SuhWhere { mRmID = -1, mRmTypeID = 1, mDateArr = DateTime.Today, mDateDep = DateTime.Today.AddDays(1) };
            using (SuhCalndrBook book = new SuhCalndrBook(where))
            {
                ComboBox rooms = book.Controls.OfType<ComboBox>().Single();
                Assert.Equal(new[] { "101", "102", "103" }, rooms.Items.Cast<string>());
                rooms.SelectedIndex = 1;
                // The second picker is departure. Stretching the stay to two nights removes 101,
                // which is taken tomorrow. The selected 102 stays selected although its index
                // moves from 1 to 0.
                book.Controls.OfType<DateTimePicker>().ElementAt(1).Value = DateTime.Today.AddDays(2);
                Assert.Equal(new[] { "102", "103" }, rooms.Items.Cast<string>());
                Assert.Equal("102", rooms.SelectedItem);

                book.Show();
                // Pressing OK closes with DialogResult.OK and writes the chosen room and dates
                // into calWhere.
                book.Controls.OfType<Button>().First(b => b.Text == "OK").PerformClick();
                Assert.Equal(DialogResult.OK, book.DialogResult);
                // 12 is the room ID stored for 102; the dates are the arrival and the departure
                // picked above.
                Assert.Equal(new object[] { 12, "102", DateTime.Today, DateTime.Today.AddDays(2) },
                    new object[] { book.calWhere.mRmID, book.calWhere.mRmName, book.calWhere.mDateArr, book.calWhere.mDateDep });
            }
        }
    }
}
