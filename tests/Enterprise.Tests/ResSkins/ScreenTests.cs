/*
 * Checks the other reservation screens on the RES server. They cover the ribbon and chart opening
 * their forms, group booking and management, quotes, search and reinstating, room holds and
 * allocations, rates and packages, and casual sales. Each test seeds what it needs through RealRes
 * and drives the forms through named controls. It then reloads the results from the server with
 * made or the service calls. The press helper reaches commands through the main window's ribbon,
 * and the first test closes each modal form it opens with a timer so that its loop of commands can
 * go on.
 */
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
using static Enterprise.Tests.RES.RealRes;

namespace Enterprise.Tests.ResSkins
{
    /// <summary>The groups, quotes, search, room holds, rates and sales screens, each doing its job on LordaliaServer.</summary>
    [Collection("RES window")]
    public class ScreenTests : IDisposable
    {
        /// <summary>
        /// Built for each test and disposed with it.
        /// </summary>
        private readonly RealRes mRes;

        public ScreenTests(ResWindow pWindow)
        {
            mRes = new RealRes(pWindow);
        }

        public void Dispose()
        {
            mRes.Dispose();
        }

        /// <summary>The stays but Ann Smith's, by folio.</summary>
        private BrameviaReservation[] made()
        {
            // IDs come back in ascending order, so made()[0] is the lowest new folio, which the
            // group test takes as the group's folio.
            return mRes.Column("SELECT ReservationID FROM SdReservations WHERE ReservationID<>500 ORDER BY ReservationID").Select(id => mRes.S.LoadReservation1((int)id)).ToArray();
        }

        private static string[] column(ListView pList, int pColumn)
        {
            // Reads one column of every item; column 0 is the item's own text.
            return pList.Items.Cast<ListViewItem>().Select(i => i.SubItems[pColumn].Text).ToArray();
        }

        /// <summary>Clicks the ribbon button of a command, on whichever tab holds it.</summary>
        private void press(string pCommand)
        {
            // Takes the first ribbon in the window, since the predicate accepts any.
            Elegant.Ui.Ribbon ribbon = mRes.Window.Find<Elegant.Ui.Ribbon>(c => true);
            foreach (Elegant.Ui.RibbonTabPage page in ribbon.TabPages.Where(p => p.Text != "Log Off"))
            {
                // Each tab is made current and DoEvents lets the change take effect before the
                // search, because the button is only taken while CanSelect holds, which needs it
                // visible and enabled.
                ribbon.CurrentTabPage = page;
                Application.DoEvents();
                Elegant.Ui.Button button = mRes.Window.Find<Elegant.Ui.Button>(b => b.CommandName == pCommand && b.CanSelect);
                if (button == null) continue;
                button.PerformClick();
                return;
            }
            // Reached only when no tab but Log Off holds a selectable button for the command.
            throw new InvalidOperationException(pCommand + " is on no tab");
        }

        [Fact]
        public void RibbonCommandsAndTheChartOpenTheirScreens()
        {
            List<string> opened = new List<string>();
            // Each command opens its screen modally and press blocks inside it; the modal loop
            // still runs this timer, which every 30 ms records and closes any modal form so that
            // press returns.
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
                // The titles in opened come out in the same order as these commands.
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
            // Sales opens its wizard without blocking, so it stays open and is found among the
            // open forms.
            press("Sales");
            Assert.Contains(Application.OpenForms.Cast<Form>(), f => f is CasualSaleWizard);

            // A double-click on Ann Smith's stay tomorrow in 101 (the chart's second row).
            typeof(Control).GetMethod("OnMouseDoubleClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(mRes.Chart, new object[] { new MouseEventArgs(MouseButtons.Left, 2, 150 + 46 + 20, 30 + 34 + 20 + 10, 0) });
            // OnMouseDoubleClick is protected, hence the call through reflection with a click
            // count of 2; the chart then opens the folio of the stay under the point.
            Assert.Contains(Application.OpenForms.Cast<Form>(), f => f is SuhReserSkin1 && f.Text == "Folio #500 - Ann Smith");
        }

        [Fact]
        public void GroupIsBookedManagedNamedAndKeptTogether()
        {
            // A group from today to tomorrow with contact -1 and room 13, which comes checked as
            // 103.
            SuhGroupBookForm book = new SuhGroupBookForm(DateTime.Today, DateTime.Today.AddDays(1), -1, 13);
            book.Show();
            ListView free = Get<ListView>(book, "RoomsList");
            // 101 is free today because Ann Smith's stay starts tomorrow.
            Assert.Equal(new[] { "101", "102", "103", "Suite 1" }, column(free, 0));
            Assert.True(free.Items[2].Checked);
            // Checking Suite 1 adds room 21 to the group.
            free.Items[3].Checked = true;
            Get<TextBox>(book, "GroupnameText").Text = "Choir";
            Get<TextBox>(book, "LastnameText").Text = "Khumalo";
            Click(book, "BookButton");
            Assert.Equal(DialogResult.OK, book.DialogResult);
            int folio = made()[0].ReservationID;
            Assert.Equal(new[] { 13, 21 }, made().Where(r => r.GroupReservationFolio == folio).Select(r => r.ProductID));

            SuhManageGroupsForm groups = new SuhManageGroupsForm();
            // Columns 0, 1, 2 and 5 hold the folio, the group name, the last name and the room
            // count.
            Assert.Equal(new[] { folio.ToString(), "Choir", "Khumalo", "2" }, new[] { 0, 1, 2, 5 }.Select(c => Get<ListView>(groups, "GroupsList").Items[0].SubItems[c].Text));

            SuhManageGroupForm manage = new SuhManageGroupForm(folio);
            manage.Show();
            ListView rooms = Get<ListView>(manage, "RoomsList");
            rooms.Items[0].Selected = true;
            Click(manage, "RemoveButton");
            // The group folio can't leave while other rooms hang on it, so nothing is removed.
            Assert.Equal("The group folio stays in the group while it has other rooms.", Get<Label>(manage, "MessageLabel").Text);
            Click(manage, "CheckInButton");
            // Check-in acts on every room of the group at once.
            Assert.Equal("2 rooms checked in.", Get<Label>(manage, "MessageLabel").Text);
            Assert.All(made(), r => Assert.Equal(2, r.ReservationStatusID));

            SuhGroupList list = new SuhGroupList(folio);
            list.Show();
            DataGridView guests = Get<DataGridView>(list, "GuestsGrid");
            // Row 1 is the second room, whose guest is named here; the first room keeps Khumalo.
            guests.Rows[1].Cells[2].Value = "Thandi";
            guests.Rows[1].Cells[3].Value = "Mokoena";
            Click(list, "SaveButton");
            Assert.Equal("1 rooms have their guest named.", Get<Label>(list, "MessageLabel").Text);
            // Only the named room gets a new contact, which matches the count of 1 in the message.
            Assert.Equal(new[] { "Khumalo", "Mokoena" }, made().Select(r => mRes.S.LoadContact(r.ContactID).Lastname));

            SuhGroupSkin2 groupFolio = new SuhGroupSkin2(folio);
            groupFolio.Show();
            Get<TextBox>(groupFolio, "GroupText").Text = "Youth choir";
            Click(groupFolio, "SaveButton");
            // Renaming the group on its folio reaches every room.
            Assert.All(made(), r => Assert.Equal("Youth choir", r.GroupName));
        }

        [Fact]
        public void QuoteIsListedBookedAsReservationsAndPickedForANote()
        {
            mRes.Contact(77, "Lebo", "Nkosi");
            BrameviaQuote q = new BrameviaQuote { QuoteID = -1, ContactID = 77, RateNameID = 1, DateArrival = DateTime.Today.AddDays(1), DateDeparture = DateTime.Today.AddDays(3),
                AccProducts = new List<BrameviaQuoteProduct> { new BrameviaQuoteProduct { ProductID = 11, Adults = 2 } } };
            BrameviaQuote wait = new BrameviaQuote { QuoteID = -1, ContactID = 77, IsWaitlist = true, DateArrival = DateTime.Today, DateDeparture = DateTime.Today.AddDays(1) };
            // SaveQuote fills in the new QuoteID through ref.
            mRes.S.SaveQuote(ref q, 7);
            mRes.S.SaveQuote(ref wait, 7);

            // With these arguments the list shows q but not the waitlist entry.
            SuhQuotes quotes = new SuhQuotes(false, true);
            quotes.Show();
            Assert.Equal(new[] { q.QuoteID + "" }, column(Get<ListView>(quotes, "QuotesList"), 0));
            Get<ListView>(quotes, "QuotesList").Items[0].Selected = true;
            Click(quotes, "SelectButton");
            // Select exposes the chosen quote's ID on the form.
            Assert.Equal(q.QuoteID, quotes.QuoteID);

            SuhQuote quote = new SuhQuote(q.QuoteID);
            quote.Show();
            Assert.Equal("Lebo", Get<TextBox>(quote, "FirstnameText").Text);
            // Two nights at the Rack rate.
            Assert.Equal("Total: 2,000.00", Get<Label>(quote, "TotalLabel").Text);
            ListView rooms = Get<ListView>(quote, "RoomsList");
            // The quoted room 11 shows as 101 and comes checked.
            Assert.Equal(new[] { "101" }, rooms.CheckedItems.Cast<ListViewItem>().Select(i => i.Text));
            // Ann Smith has 101.
            Assert.Equal("no", rooms.Items[0].SubItems[2].Text);
            Click(quote, "BookButton");
            Assert.Equal("101 is booked on some of these days.", Get<Label>(quote, "MessageLabel").Text);
            rooms.Items[0].Checked = false;
            // Unchecking 101 and checking the next room, 102, books room 12.
            rooms.Items[1].Checked = true;
            Click(quote, "BookButton");
            BrameviaReservation res = made().Single();
            Assert.Equal(new object[] { 12, 77, DateTime.Today.AddDays(1), (short)2 }, new object[] { res.ProductID, res.ContactID, res.DateArrival, res.Adults });
            // Booking turns the quote into a reservation and removes the quote.
            Assert.Null(mRes.S.LoadQuote(q.QuoteID));
            Assert.Equal(DialogResult.OK, quote.DialogResult);
        }

        [Fact]
        public void SearchFindsByGuestOpensAndReinstatesACancelledReservation()
        {
            mRes.Contact(901, "Ann", "Smith");
            // A second Ann Smith, with stay 900 in room 12 saved with IsActive false.
            mRes.Res(900, 901, 12, DateTime.Today.AddDays(1), 1, 0, "IsActive", false);
            BrameviaReservation cancelled = mRes.S.LoadReservation1(900);
            SuhSearchForm search = new SuhSearchForm();
            search.Show();
            Get<TextBox>(search, "SearchText").Text = "Smith";
            Click(search, "SearchButton");
            ListView found = Get<ListView>(search, "ResultsList");
            // Without the box, only the active stay 500 matches Smith.
            Assert.Equal(new[] { "500" }, column(found, 0));
            Get<CheckBox>(search, "CancelledCheck").Checked = true;
            Click(search, "SearchButton");
            // With the box checked, only the inactive stay is listed, and 500 drops out.
            Assert.Equal(new[] { cancelled.ReservationID + "" }, column(found, 0));
            found.Items[0].Selected = true;
            Click(search, "ReinstateButton");
            // Reinstating sets IsActive back to true.
            Assert.True(mRes.S.LoadReservation1(900).IsActive);
            Assert.Equal("Folio " + cancelled.ReservationID + " is active again.", Get<Label>(search, "MessageLabel").Text);

            // Built with true, the form is used to pick a stay, and Open sets its ReservationID.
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
            // 102 is picked by its text among the free rooms.
            free.Items.Cast<ListViewItem>().Single(i => i.Text == "102").Checked = true;
            Click(block, "HoldButton");
            // A hold needs a reason; the first click only asks for it.
            Assert.Equal("Give the reason.", Get<Label>(block, "MessageLabel").Text);
            Get<TextBox>(block, "ReasonText").Text = "Painting";
            Click(block, "HoldButton");
            BrameviaReservation hold = made().Single();
            // The hold is stored as a reservation on room 12 with contact -1, the group name Out
            // of service and the reason in Remarks.
            Assert.Equal(new object[] { 12, -1, "Out of service", "Painting" }, new object[] { hold.ProductID, hold.ContactID, hold.GroupName, hold.Remarks });
            Assert.Equal("Out of service", mRes.ChartToday("102"));
            // The held room leaves the free list.
            Assert.DoesNotContain("102", column(free, 0));

            SuhAllocForm alloc = new SuhAllocForm();
            alloc.Show();
            Get<ComboBox>(alloc, "AccountCombo").SelectedIndex = 1;   // after the venue's own account
            // The chosen account holds no rooms yet.
            Assert.Empty(Get<ListView>(alloc, "HoldsList").Items);
            Get<ListView>(alloc, "RoomsList").Items[0].Checked = true;
            Click(alloc, "HoldButton");
            // Room 101 is held for Sun Tours, shown in columns 1 and 4.
            Assert.Equal(new[] { "101", "Sun Tours" }, new[] { 1, 4 }.Select(c => Get<ListView>(alloc, "HoldsList").Items[0].SubItems[c].Text));
            // An allocation is a reservation named Allocation that carries the account as AgentID
            // 41.
            Assert.Equal(41, made().Single(r => r.GroupName == "Allocation").AgentID);

            ListView holds = Get<ListView>(block, "HoldsList");
            // The block form lists only the out-of-service hold, in column 1, and not the
            // allocation.
            Assert.Equal(new[] { "102" }, column(holds, 1));
            holds.Items[0].Selected = true;
            Click(block, "ReleaseButton");
            // Release keeps the hold's reservation but loads it back as inactive.
            Assert.False(mRes.S.LoadReservation1(hold.ReservationID).IsActive);
            // The holds list is refreshed and now empty.
            Assert.Empty(holds.Items);
        }

        [Fact]
        public void PackagesAndRatesAreSavedWithTheirPrices()
        {
            PackageWizard packages = new PackageWizard();
            packages.Show();
            Get<TextBox>(packages, "NameText").Text = "Dinner, bed and breakfast";
            Get<ListView>(packages, "ProductsList").Items.Cast<ListViewItem>().Single(i => i.Text == "Dinner").Checked = true;
            Click(packages, "SaveButton");
            BrameviaRateName package = mRes.S.LoadAllRateNames().Single(r => r.Name == "Dinner, bed and breakfast");
            // Saved as a rate name flagged IsPackage, with Dinner's ID 31 as its only product.
            Assert.Equal(new object[] { true, 31 }, new object[] { package.IsPackage, package.ProductIDs.Single() });

            RateWizard rates = new RateWizard(true);
            rates.Show();
            DataGridView prices = Get<DataGridView>(rates, "PricesGrid");
            Assert.Equal(new object[] { "Standard:1,000.00", "Suite:1,800.00" }, prices.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value + ":" + r.Cells[1].Value));   // Rack today
            Click(rates, "NewButton");
            Get<TextBox>(rates, "NameText").Text = "Winter";
            // A price that isn't a number stops the save, and the message names the row's room
            // type.
            prices.Rows[1].Cells[2].Value = "abc";
            Click(rates, "SaveButton");
            Assert.Equal("The new price of Suite is not an amount.", Get<Label>(rates, "MessageLabel").Text);
            prices.Rows[1].Cells[2].Value = "1800";
            Click(rates, "SaveButton");
            BrameviaRateName winter = mRes.S.LoadAllRateNames().Single(r => r.Name == "Winter");
            // The new rate is active and isn't a package.
            Assert.Equal(new object[] { true, false }, new object[] { winter.IsActive, winter.IsPackage });
            // The suite at 1800 a night for twelve months from this one.
            Assert.Equal(new object[] { 12, "1800," }, mRes.S.GetDataSet1("SELECT COUNT(*),MAX(SUBSTRING(Unit,1,5)) FROM SdMonthRates WHERE ProductTypeID=3 AND RateNameID=" + winter.RateNameID).Tables[0].Rows[0].ItemArray);
            // The new rate name also reaches SdlCache without a reload.
            Assert.Contains(SdlCache.RateNames, r => r.RateNameID == winter.RateNameID);
        }

        [Fact]
        public void SalesAreChargedToAnInHouseGuestOrPaidAndInvoicedAsACashSale()
        {
            mRes.Contact(911, "Sipho", "Dlamini");
            // Stay 910 for contact 911 in room 12 from today, so Sipho Dlamini is an in-house
            // guest.
            mRes.Res(910, 911, 12, DateTime.Today, 2, 2);
            CasualSaleWizard sales = new CasualSaleWizard();
            sales.Show();
            // The in-house guest is offered first, shown as room, name and folio.
            Assert.Equal("102 - Sipho Dlamini (folio 910)", Get<ComboBox>(sales, "GuestCombo").Text);
            ComboBox products = Get<ComboBox>(sales, "ProductCombo");
            products.SelectedIndex = products.FindStringExact("Dinner");
            Click(sales, "AddButton");
            Click(sales, "FinishButton");
            BrameviaTransaction dinner = mRes.S.LoadTransactions(null, "ReservationID=910").Single();
            // Charged to the guest, the dinner posts 250 to folio 910 and isn't a cash sale.
            Assert.Equal(new object[] { 250m, false }, new object[] { dinner.Amount, dinner.IsCashSale });

            // As a casual sale, two dinners are sold and paid in the same step.
            Get<RadioButton>(sales, "CasualRadio").Checked = true;
            Get<NumericUpDown>(sales, "QuantityNumber").Value = 2;
            Click(sales, "AddButton");
            Click(sales, "FinishButton");
            BrameviaInvoice invoice = new BrameviaInvoice();
            mRes.S.LoadInvoice1(ref invoice, (int)mRes.Column("SELECT InvoiceID FROM SdInvoices").Single());
            // The cash-sale invoice has no reservation (-1), and its two lines, the sale and its
            // payment, net to zero.
            Assert.Equal(new object[] { -1, 2, 0m }, new object[] { invoice.ReservationID, invoice.Transactions.Count, invoice.Transactions.Sum(t => t.Amount) });
            Assert.All(invoice.Transactions, t => Assert.True(t.IsCashSale));
            Assert.Equal("Cash sale invoice " + invoice.InvoiceID + " made.", Get<Label>(sales, "MessageLabel").Text);
        }
    }
}
