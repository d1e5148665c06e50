using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Enterprise.Tests.IXVIZO;
using Enterprise.Tests.RESSetup2;
using IXVIZO.Forms;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using ShSkins;
using SulUtils;
using Xunit;

namespace Enterprise.Tests.RES
{
    /// <summary>Folio key cards and cancel, and no-shows, on LordaliaServer.</summary>
    [Collection("RES window")]
    public class FrontDeskTests : ScreenDb
    {
        internal const BindingFlags Any = BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
        static readonly List<string> Texts = new List<string>();

        public FrontDeskTests(ResWindow pWindow) : base(pWindow) { }

        /// <summary>Closes dialogs, keeping messages' texts.</summary>
        internal static Timer Answer()
        {
            Texts.Clear();
            var timer = new Timer { Interval = 30, Enabled = true };
            timer.Tick += delegate
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                {
                    var text = f.GetType().GetField("msgbox_text", Any);
                    if (text != null) Texts.Add((string)text.GetValue(f));
                    if (f.AcceptButton != null && text == null) f.AcceptButton.PerformClick(); else f.Close();
                }
            };
            return timer;
        }

        SuhReserSkin1 folio(int pID, int pArrival)
        {
            Res.Res(pID, 100, 12, DateTime.Today.AddDays(pArrival), 1, 0);
            return Open(new SuhReserSkin1(pID));
        }

        [Fact]
        public void FolioCheckInEncodesTheKeyCard()
        {
            using (var encoder = new Stubs.KeyCards.VingCardEncoder(0))
            using (Answer())
            {
                typeof(SdlCache).GetField("mActiveVenue", Any).SetValue(null, new SdlVenueInfo { KeyCardProvider = 2,
                    KeyCardHostName = "127.0.0.1", KeyCardPortNumber = encoder.Port, KeyCardLicenseCode = "1", KeyCardApplicationName = "1", KeyCardUserGroup = "1", KeyCardUserType = "1" });
                Click(folio(601, 0), "Check in");
                Assert.Contains(encoder.Requests, r => r.Contains("R102"));
            }
        }

        [Fact]
        public void FolioCancelsUnlessAPosTableIsOpen()
        {
            Res.Sql("INSERT INTO SdPosTabs (Name,Rooms,Closed) VALUES ('T1','602',0)");
            SuhReserSkin1 form = folio(602, 2);
            using (Answer()) Click(form, "Cancel reservation");
            Assert.Contains("POS", Texts.Single());
            Res.Sql("UPDATE SdPosTabs SET Closed=1");
            using (Answer()) Click(form, "Cancel reservation");
            Assert.StartsWith("602|", Rows(Open(new SuhCancelledRes())).Single());
        }

        [Fact]
        public void NoShowIsMarkedAndReinstated()
        {
            Res.Res(603, 100, 12, DateTime.Today, 1, 0);
            SuhNoShow form = Open(new SuhNoShow());
            Assert.Contains("|Confirmed|", Rows(form).Single());
            Press(form, "No-show", 603);
            Assert.Equal(8, Res.S.LoadReservation1(603).ReservationStatusID);
            Assert.Contains("|No-show|", Rows(form).Single());
            Assert.Equal(3, Find<DataGridView>(Open(new QuickBook(DateTime.Today))).Rows[0].Cells[1].Value);
            Press(form, "Reinstate", 603);
            Assert.False(Res.S.LoadReservation1(603).NoShow);
        }
    }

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
                Func<string, dynamic> get = n => typeof(ClientForm).GetField(n, FrontDeskTests.Any).GetValue(form);
                get("ClientNameTextBox").Text = "Cove";
                get("SuppAreaNameComboBox").SelectedIndex = 0;
                DataGridView grid = get("ContactsDataGridView");
                grid.Rows.Add(null, false, "A", "L", "1", "", "", "a@b.c");
                // The second pick is on the contact as the service gave it back.
                foreach (int index in new[] { 2, 3 })
                {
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
