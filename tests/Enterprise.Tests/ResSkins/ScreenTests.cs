using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Enterprise.Tests.RES;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using ShSkins;
using ShWizards;
using Xunit;
using static Enterprise.Tests.ResSkins.ResStore;

namespace Enterprise.Tests.ResSkins
{
    /// <summary>The groups, quotes, search, room holds, rates and sales screens, each doing its job on the in-test store.</summary>
    [Collection("RES window")]
    public class ScreenTests : IDisposable
    {
        private readonly ResStore mStore;

        public ScreenTests(ResWindow pWindow)
        {
            mStore = new ResStore(pWindow);
        }

        public void Dispose()
        {
            mStore.Dispose();
        }

        private static string[] column(ListView pList, int pColumn)
        {
            return pList.Items.Cast<ListViewItem>().Select(i => i.SubItems[pColumn].Text).ToArray();
        }

        /// <summary>Clicks the ribbon button of a command, on whichever tab holds it.</summary>
        private void press(string pCommand)
        {
            Elegant.Ui.Ribbon ribbon = mStore.Window.Find<Elegant.Ui.Ribbon>(c => true);
            foreach (Elegant.Ui.RibbonTabPage page in ribbon.TabPages.Where(p => p.Text != "Log Off"))
            {
                ribbon.CurrentTabPage = page;
                Application.DoEvents();
                Elegant.Ui.Button button = mStore.Window.Find<Elegant.Ui.Button>(b => b.CommandName == pCommand && b.CanSelect);
                if (button == null) continue;
                button.PerformClick();
                return;
            }
            throw new InvalidOperationException(pCommand + " is on no tab");
        }

        [Fact]
        public void RibbonCommandsAndTheChartOpenTheirScreens()
        {
            List<string> opened = new List<string>();
            Timer closer = new Timer { Interval = 30 };
            closer.Tick += delegate
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                {
                    opened.Add(f.GetType().Name + ": " + f.Text);
                    f.Close();
                }
            };
            closer.Start();
            try
            {
                foreach (string command in new[] { "NewReservation", "Quote", "Waitlist", "Search", "Groups", "ManageGroup", "Allocation", "BlockRoom", "AccRates", "Packages" })
                    press(command);
            }
            finally
            {
                closer.Stop();
            }
            Assert.Equal(new[] { "ReservationWizard: New reservation", "SuhQuotes: Quotations", "SuhQuotes: Waitlist", "SuhSearchForm: Search reservations",
                "SuhGroupBookForm: New group", "SuhManageGroupsForm: Manage groups", "SuhAllocForm: Allocations", "SuhBlockRoomForm: Rooms out of service",
                "RateWizard: Room rates", "PackageWizard: Packages" }, opened);
            press("Sales");
            Assert.Contains(Application.OpenForms.Cast<Form>(), f => f is CasualSaleWizard);

            // A double-click on Ann Smith's stay tomorrow in 101 (the chart's second row).
            typeof(Control).GetMethod("OnMouseDoubleClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(mStore.Chart, new object[] { new MouseEventArgs(MouseButtons.Left, 2, 150 + 46 + 20, 30 + 34 + 20 + 10, 0) });
            Assert.Contains(Application.OpenForms.Cast<Form>(), f => f is SuhReserSkin1 && f.Text == "Folio #500 - Ann Smith");
        }

        [Fact]
        public void GroupIsBookedManagedNamedAndKeptTogether()
        {
            SuhGroupBookForm book = new SuhGroupBookForm(DateTime.Today, DateTime.Today.AddDays(1), -1, 13);
            book.Show();
            ListView free = Get<ListView>(book, "RoomsList");
            Assert.Equal(new[] { "101", "102", "103", "Suite 1" }, column(free, 0));
            Assert.True(free.Items[2].Checked);
            free.Items[3].Checked = true;
            Get<TextBox>(book, "GroupnameText").Text = "Choir";
            Get<TextBox>(book, "LastnameText").Text = "Khumalo";
            Click(book, "BookButton");
            Assert.Equal(DialogResult.OK, book.DialogResult);
            int folio = mStore.Reservations.Keys.Where(k => k != 500).Min();
            Assert.Equal(new[] { 13, 21 }, mStore.Reservations.Values.Where(r => r.GroupReservationFolio == folio).Select(r => r.ProductID));

            SuhManageGroupsForm groups = new SuhManageGroupsForm();
            Assert.Equal(new[] { folio.ToString(), "Choir", "Khumalo", "2" }, new[] { 0, 1, 2, 5 }.Select(c => Get<ListView>(groups, "GroupsList").Items[0].SubItems[c].Text));

            SuhManageGroupForm manage = new SuhManageGroupForm(folio);
            manage.Show();
            ListView rooms = Get<ListView>(manage, "RoomsList");
            rooms.Items[0].Selected = true;
            Click(manage, "RemoveButton");
            Assert.Equal("The group folio stays in the group while it has other rooms.", Get<Label>(manage, "MessageLabel").Text);
            Click(manage, "CheckInButton");
            Assert.Equal("2 rooms checked in.", Get<Label>(manage, "MessageLabel").Text);
            Assert.All(mStore.Reservations.Values.Where(r => r.GroupReservationFolio == folio), r => Assert.Equal(2, r.ReservationStatusID));

            SuhGroupList list = new SuhGroupList(folio);
            list.Show();
            DataGridView guests = Get<DataGridView>(list, "GuestsGrid");
            guests.Rows[1].Cells[2].Value = "Thandi";
            guests.Rows[1].Cells[3].Value = "Mokoena";
            Click(list, "SaveButton");
            Assert.Equal("1 rooms have their guest named.", Get<Label>(list, "MessageLabel").Text);
            Assert.Equal(new[] { "Khumalo", "Mokoena" }, mStore.Reservations.Values.Where(r => r.GroupReservationFolio == folio).OrderBy(r => r.ProductID).Select(r => mStore.Contacts[r.ContactID].Lastname));

            SuhGroupSkin2 groupFolio = new SuhGroupSkin2(folio);
            groupFolio.Show();
            Get<TextBox>(groupFolio, "GroupText").Text = "Youth choir";
            Click(groupFolio, "SaveButton");
            Assert.All(mStore.Reservations.Values.Where(r => r.GroupReservationFolio == folio), r => Assert.Equal("Youth choir", r.GroupName));
        }

        [Fact]
        public void QuoteIsListedBookedAsReservationsAndPickedForANote()
        {
            SdlContact guest = new SdlContact { ContactID = 77, Firstname = "Lebo", Lastname = "Nkosi" };
            mStore.Contacts[77] = guest;
            mStore.Quotes[80] = new BrameviaQuote { QuoteID = 80, ContactID = 77, RateNameID = 1, DateArrival = DateTime.Today.AddDays(1), DateDeparture = DateTime.Today.AddDays(3),
                AccProducts = new List<BrameviaQuoteProduct> { new BrameviaQuoteProduct { ProductID = 11, Adults = 2 } } };
            mStore.Quotes[81] = new BrameviaQuote { QuoteID = 81, ContactID = 77, IsWaitlist = true, DateArrival = DateTime.Today, DateDeparture = DateTime.Today.AddDays(1) };

            SuhQuotes quotes = new SuhQuotes(false, true);
            quotes.Show();
            Assert.Equal(new[] { "80" }, column(Get<ListView>(quotes, "QuotesList"), 0));
            Get<ListView>(quotes, "QuotesList").Items[0].Selected = true;
            Click(quotes, "SelectButton");
            Assert.Equal(80, quotes.QuoteID);

            SuhQuote quote = new SuhQuote(80);
            quote.Show();
            Assert.Equal("Lebo", Get<TextBox>(quote, "FirstnameText").Text);
            ListView rooms = Get<ListView>(quote, "RoomsList");
            Assert.Equal(new[] { "101" }, rooms.CheckedItems.Cast<ListViewItem>().Select(i => i.Text));
            // Ann Smith has 101.
            Assert.Equal("no", rooms.Items[0].SubItems[2].Text);
            Click(quote, "BookButton");
            Assert.Equal("101 is booked on some of these days.", Get<Label>(quote, "MessageLabel").Text);
            rooms.Items[0].Checked = false;
            rooms.Items[1].Checked = true;
            Click(quote, "BookButton");
            BrameviaReservation res = mStore.Reservations.Values.Single(r => r.ReservationID != 500);
            Assert.Equal(new object[] { 12, 77, DateTime.Today.AddDays(1), (short)2 }, new object[] { res.ProductID, res.ContactID, res.DateArrival, res.Adults });
            Assert.False(mStore.Quotes.ContainsKey(80));
            Assert.Equal(DialogResult.OK, quote.DialogResult);
        }

        [Fact]
        public void SearchFindsByGuestOpensAndReinstatesACancelledReservation()
        {
            BrameviaReservation cancelled = mStore.Add(12, 1, 1, "Ann", "Smith", 0);
            cancelled.IsActive = false;
            SuhSearchForm search = new SuhSearchForm();
            search.Show();
            Get<TextBox>(search, "SearchText").Text = "Smith";
            Click(search, "SearchButton");
            ListView found = Get<ListView>(search, "ResultsList");
            Assert.Equal(new[] { "500" }, column(found, 0));
            Get<CheckBox>(search, "CancelledCheck").Checked = true;
            Click(search, "SearchButton");
            Assert.Equal(new[] { cancelled.ReservationID + "" }, column(found, 0));
            found.Items[0].Selected = true;
            Click(search, "ReinstateButton");
            Assert.True(mStore.Reservations[cancelled.ReservationID].IsActive);
            Assert.Equal("Folio " + cancelled.ReservationID + " is active again.", Get<Label>(search, "MessageLabel").Text);

            SuhSearchForm pick = new SuhSearchForm(true);
            pick.Show();
            Get<TextBox>(pick, "SearchText").Text = "500";
            Click(pick, "SearchButton");
            Get<ListView>(pick, "ResultsList").Items[0].Selected = true;
            Click(pick, "OpenButton");
            Assert.Equal(500, pick.ReservationID);
        }

        [Fact]
        public void RoomsGoOutOfServiceOrToAnAccountAndComeBack()
        {
            SuhBlockRoomForm block = new SuhBlockRoomForm();
            block.Show();
            ListView free = Get<ListView>(block, "RoomsList");
            free.Items.Cast<ListViewItem>().Single(i => i.Text == "102").Checked = true;
            Click(block, "HoldButton");
            Assert.Equal("Give the reason.", Get<Label>(block, "MessageLabel").Text);
            Get<TextBox>(block, "ReasonText").Text = "Painting";
            Click(block, "HoldButton");
            BrameviaReservation hold = mStore.Reservations.Values.Single(r => r.ReservationID != 500);
            Assert.Equal(new object[] { 12, -1, "Out of service", "Painting" }, new object[] { hold.ProductID, hold.ContactID, hold.GroupName, hold.Remarks });
            Assert.Equal("Out of service", mStore.ChartToday("102"));
            Assert.DoesNotContain("102", column(free, 0));

            SuhAllocForm alloc = new SuhAllocForm();
            alloc.Show();
            Get<ComboBox>(alloc, "AccountCombo").SelectedIndex = 0;
            Assert.Empty(Get<ListView>(alloc, "HoldsList").Items);
            Get<ListView>(alloc, "RoomsList").Items[0].Checked = true;
            Click(alloc, "HoldButton");
            Assert.Equal(new[] { "101", "Sun Tours" }, new[] { 1, 4 }.Select(c => Get<ListView>(alloc, "HoldsList").Items[0].SubItems[c].Text));
            Assert.Equal(41, mStore.Reservations.Values.Single(r => r.GroupName == "Allocation").AgentID);

            ListView holds = Get<ListView>(block, "HoldsList");
            Assert.Equal(new[] { "102" }, column(holds, 1));
            holds.Items[0].Selected = true;
            Click(block, "ReleaseButton");
            Assert.False(mStore.Reservations[hold.ReservationID].IsActive);
            Assert.Empty(holds.Items);
        }

        [Fact]
        public void RatesAndPackagesAreSavedWithTheirPrices()
        {
            RateWizard rates = new RateWizard(true);
            rates.Show();
            Click(rates, "NewButton");
            Get<TextBox>(rates, "NameText").Text = "Winter";
            DataGridView prices = Get<DataGridView>(rates, "PricesGrid");
            Assert.Equal(new object[] { "Standard", "Suite" }, prices.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value));
            prices.Rows[1].Cells[2].Value = "abc";
            Click(rates, "SaveButton");
            Assert.Equal("The new price of Suite is not an amount.", Get<Label>(rates, "MessageLabel").Text);
            prices.Rows[1].Cells[2].Value = "1800";
            Click(rates, "SaveButton");
            BrameviaRateName winter = mStore.RateNames.Single();
            Assert.Equal(new object[] { "Winter", true, false }, new object[] { winter.Name, winter.IsActive, winter.IsPackage });
            Assert.Equal(new[] { "-1 2 " + winter.RateNameID + " 12 1800" }, mStore.Prices);
            Assert.Contains(SdlCache.RateNames, r => r.RateNameID == winter.RateNameID);

            PackageWizard packages = new PackageWizard();
            packages.Show();
            Get<TextBox>(packages, "NameText").Text = "Dinner, bed and breakfast";
            Get<ListView>(packages, "ProductsList").Items[0].Checked = true;
            Click(packages, "SaveButton");
            BrameviaRateName package = mStore.RateNames.Last();
            Assert.Equal(new object[] { true, 31 }, new object[] { package.IsPackage, package.ProductIDs.Single() });
            SdlCache.RateNames.RemoveAll(r => r.RateNameID >= 600);
        }

        [Fact]
        public void SalesAreChargedToAnInHouseGuestOrPaidAndInvoicedAsACashSale()
        {
            BrameviaReservation guest = mStore.Add(12, 0, 2, "Sipho", "Dlamini", 2);
            CasualSaleWizard sales = new CasualSaleWizard();
            sales.Show();
            Assert.Equal("102 - Sipho Dlamini (folio " + guest.ReservationID + ")", Get<ComboBox>(sales, "GuestCombo").Text);
            Get<ComboBox>(sales, "ProductCombo").SelectedIndex = 0;
            Click(sales, "AddButton");
            Click(sales, "FinishButton");
            Assert.Equal(new object[] { guest.ReservationID, 250m, false }, new object[] { mStore.Transactions[0].ReservationID, mStore.Transactions[0].Amount, mStore.Transactions[0].IsCashSale });

            Get<RadioButton>(sales, "CasualRadio").Checked = true;
            Get<NumericUpDown>(sales, "QuantityNumber").Value = 2;
            Click(sales, "AddButton");
            Click(sales, "FinishButton");
            BrameviaInvoice invoice = mStore.Invoices.Single();
            Assert.Equal(new object[] { -1, 2, 0m }, new object[] { invoice.ReservationID, invoice.Transactions.Count, invoice.Transactions.Sum(t => t.Amount) });
            Assert.All(invoice.Transactions, t => Assert.True(t.IsCashSale));
            Assert.Equal("Cash sale invoice " + invoice.InvoiceID + " made.", Get<Label>(sales, "MessageLabel").Text);
        }
    }
}
