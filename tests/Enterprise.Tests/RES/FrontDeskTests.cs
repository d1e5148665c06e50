/*
 * Front-desk tests that run on the RES window through ScreenDb's helpers. Key-card settings are
 * injected by overwriting SdlCache's cached venue through reflection. Answer installs automatic
 * dialog replies for the length of a using block, and the Dialogs object it returns collects the
 * texts that were shown. FrontDeskCrmTests instead uses a shared LanberixFixture and checks what
 * reached its Store.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Enterprise.Tests.IXVIZO;
using Enterprise.Tests.RESAccountsAndStock;
using IXVIZO.Forms;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using ShSkins;
using SuhCalndr;
using SulUtils;
using Xunit;

namespace Enterprise.Tests.RES
{
    /// <summary>Key cards at check-in, folio cancel, and no-shows, on LordaliaServer.</summary>
    [Collection("RES window")]
    public class FrontDeskTests : ScreenDb
    {
        /// <summary>
        /// Flags that reach private and static members, used for SdlCache's venue field and for
        /// ClientForm's private controls.
        /// </summary>
        internal const BindingFlags Any = BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        public FrontDeskTests(ResWindow pWindow) : base(pWindow) { }

        /// <summary>Answers message boxes No and confirms another window by its accept button.</summary>
        internal static Dialogs Answer()
        {
            // Message boxes, recognised by the type name MessageBoxForm, are excluded from the
            // callback, so only other forms get their accept button pressed.
            return new Dialogs(DialogResult.No, f => { if (f.AcceptButton != null && f.GetType().Name != "MessageBoxForm") f.AcceptButton.PerformClick(); });
        }

        SuhReserSkin1 folio(int pID, int pArrival)
        {
            // Books contact 100 into room product 12 (room 102), arriving pArrival days from today
            // for one night with status 0, then opens that folio.
            Res.Res(pID, 100, 12, DateTime.Today.AddDays(pArrival), 1, 0);
            return Open(new SuhReserSkin1(pID));
        }

        static void Encoder(int pProvider, int pPort)
        {
            typeof(SdlCache).GetField("mActiveVenue", Any).SetValue(null, new SdlVenueInfo { VenueID = 1, KeyCardProvider = pProvider,
                KeyCardHostName = "127.0.0.1", KeyCardPortNumber = pPort, KeyCardLicenseCode = "1", KeyCardApplicationName = "1", KeyCardUserGroup = "1", KeyCardUserType = "1" });
        }

        [Fact]
        public void CheckInEncodesTheKeyCardOnTheVenuesEncoder()
        {
            // Each encoder is created with 0 and its Port is read back afterwards, so all three
            // can listen at once until the using block ends.
            using (var vingCard = new Stubs.KeyCards.VingCardEncoder(0))
            using (var salto = new Stubs.KeyCards.SaltoEncoder(0))
            using (var miwa = new Stubs.KeyCards.MiwaEncoder(0))
            using (Answer())
            {
                // Provider 2 receives the request for room 102 from the folio screen. Provider 1
                // must then get exactly one request, starting with CN. Provider 4 is reached
                // through the quick check-in screen, and only its last request is checked.
                Encoder(2, vingCard.Port);
                Click(folio(601, 0), "Check in");
                Assert.Contains(vingCard.Requests, r => r.Contains("R102"));
                Encoder(1, salto.Port);
                Res.Res(604, 100, 11, DateTime.Today, 1, 0);
                Click(Open(new SuhReserSkin1(604)), "Check in");
                Assert.StartsWith("CN", salto.Requests.Single());
                Encoder(4, miwa.Port);
                Res.Res(605, 100, 13, DateTime.Today, 1, 0);
                Press(Open(new SuhQuickCheckIn()), "Check in", 605);
                Assert.StartsWith("DIC", miwa.Requests.Last());
            }
        }

        [Fact]
        public void FolioCancelsUnlessAPosTableIsOpen()
        {
            // An open tab (Closed=0) whose Rooms value is '602' makes the first cancel show a
            // message containing POS. Once the tab is closed, the second cancel succeeds and 602
            // appears in the cancelled list.
            Res.Sql("INSERT INTO SdPosTabs (Name,Rooms,Closed) VALUES ('T1','602',0)");
            SuhReserSkin1 form = folio(602, 2);
            // Kept in a variable so that its collected Texts can still be read after the using
            // block has disposed it.
            Dialogs dialogs = Answer();
            using (dialogs) Click(form, "Cancel reservation");
            Assert.Contains("POS", dialogs.Texts.Single());
            Res.Sql("UPDATE SdPosTabs SET Closed=1");
            using (Answer()) Click(form, "Cancel reservation");
            Assert.StartsWith("602|", Rows(Open(new SuhCancelledRes())).Single());
        }

        /// <summary>A no-show's room (102 today) is free on the chart, which the screen redraws, and in every room picker.</summary>
        [Fact]
        public void NoShowIsMarkedAndReinstated()
        {
            Res.Res(603, 100, 12, DateTime.Today, 1, 0);
            SuhNoShow form = Open(new SuhNoShow());
            Assert.Contains("|Confirmed|", Rows(form).Single());
            // The chart is loaded before the no-show is pressed, so the empty cell checked
            // afterwards can only come from the screen's own redraw.
            Res.Chart.SulCalndr_UploadBooksDisplay();
            Press(form, "No-show", 603);
            Assert.Equal(8, Res.S.LoadReservation1(603).ReservationStatusID);
            Assert.Contains("|No-show|", Rows(form).Single());
            Assert.Equal("", Res.Chart.CellText(2, 0));
            // Each room picker is checked separately. Quick book's first row must show 3 in its
            // second cell, the booking form must offer 102 for room type 1 tonight, and the copy
            // form must offer 102 once its date is today.
            Assert.Equal(3, Find<DataGridView>(Open(new QuickBook(DateTime.Today))).Rows[0].Cells[1].Value);
            Assert.Contains("102", Find<ComboBox>(Open(new SuhCalndrBook(new SuhWhere { mRmID = -1, mRmTypeID = 1, mDateArr = DateTime.Today, mDateDep = DateTime.Today.AddDays(1) }))).Items.Cast<string>());
            SulCopyRes copy = Open(new SulCopyRes(603));
            Find<DateTimePicker>(copy).Value = DateTime.Today;
            Assert.Contains("102", Find<ComboBox>(copy).Items.Cast<string>());
            // A second guest is booked into 102 today while 603 is a no-show and appears on the
            // chart. Deleting that booking clears the way for reinstating 603, which puts the
            // first guest's name back in the cell.
            Res.Contact(101, "Ben", "Dube");
            Res.Res(606, 101, 12, DateTime.Today, 1, 0);
            Res.Chart.SulCalndr_UploadBooksDisplay();
            Assert.Equal("Ben Dube", Res.Chart.CellText(2, 0));
            Res.Sql("DELETE FROM SdReservations WHERE ReservationID=606");
            Press(form, "Reinstate", 603);
            Assert.False(Res.S.LoadReservation1(603).NoShow);
            Assert.Equal("Ann Smith", Res.Chart.CellText(2, 0));
        }
    }

    /// <summary>
    /// Runs the CRM client form against a LanberixFixture that xUnit shares across this class's
    /// tests, and inspects the clients saved in its Store.
    /// </summary>
    public class FrontDeskCrmTests : IClassFixture<LanberixFixture>
    {
        readonly LanberixFixture mCrm;

        public FrontDeskCrmTests(LanberixFixture pCrm) { mCrm = pCrm; }

        [Fact]
        public void ContactSavesWithThePositionPicked()
        {
            using (FrontDeskTests.Answer())
            using (var form = new ClientForm(-1))
            {
                form.Show();
                // ClientForm's controls are private fields, read by name through reflection and
                // used as dynamic.
                Func<string, dynamic> get = n => typeof(ClientForm).GetField(n, FrontDeskTests.Any).GetValue(form);
                get("ClientNameTextBox").Text = "Cove";
                get("SuppAreaNameComboBox").SelectedIndex = 0;
                DataGridView grid = get("ContactsDataGridView");
                grid.Rows.Add(null, false, "A", "L", "1", "", "", "a@b.c");
                // The second pick is on the contact as the service gave it back.
                foreach (int index in new[] { 2, 3 })
                {
                    // Putting the Position cell into edit mode makes EditingControl the combo box.
                    // Picking index 2 and then 3 must save ContactTypeID 3 and then 4, the second
                    // time on the contact returned by the first save.
                    grid.CurrentCell = grid.Rows[0].Cells["Position"];
                    grid.BeginEdit(true);
                    ((ComboBox)grid.EditingControl).SelectedIndex = index;
                    grid.EndEdit();
                    get("buttonSave").PerformClick();
                    Assert.Equal(index + 1, mCrm.Store.Clients.Single(c => c.Name == "Cove").Contacts[0].ContactTypeID);
                }
            }
        }
    }
}
