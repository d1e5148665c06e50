/*
 * Walks reservations through their whole course on the RES server. RealRes provides the seeded
 * rooms, Ann Smith's stay 500 and the Get and Click helpers that find controls by name. Each test
 * opens forms directly, types into named controls and clicks named buttons. It then checks both
 * the message labels and what the server loads back. The asserts follow the status from 1 on
 * booking to 2 on check-in and 3 on check-out, the charges, payments and invoice of a stay, and
 * the rules that refuse a step with a message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Enterprise.Tests.RES;
using JalvaVel.LordaliaWCF;
using ShSkins;
using ShWizards;
using SuhCalndr;
using Xunit;
using static Enterprise.Tests.RES.RealRes;

namespace Enterprise.Tests.ResSkins
{
    /// <summary>The reservation path on LordaliaServer: wizard or quick book, the chart, the folio, its charges, payment and invoice.</summary>
    [Collection("RES window")]
    public class ReservationTests : IDisposable
    {
        /// <summary>
        /// Built for each test and disposed with it, so each test sees only its own reservations
        /// beside stay 500.
        /// </summary>
        private readonly RealRes mRes;

        public ReservationTests(ResWindow pWindow)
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
            // Loads each stay from the server by ID, so the result reflects what was saved, not
            // what an open form still holds.
            return mRes.Column("SELECT ReservationID FROM SdReservations WHERE ReservationID<>500 ORDER BY ReservationID").Select(id => mRes.S.LoadReservation1((int)id)).ToArray();
        }

        [Fact]
        public void WizardReservationIsChartedCheckedInChargedPaidInvoicedAndCheckedOut()
        {
            ReservationWizard wizard = new ReservationWizard();
            wizard.Show();
            // Arrival stays at today, which makes this a two-night stay.
            Get<DateTimePicker>(wizard, "DeparturePicker").Value = DateTime.Today.AddDays(2);
            Get<ComboBox>(wizard, "RoomTypeCombo").SelectedIndex = 1;
            Click(wizard, "NextButton");
            // 101 is Ann Smith's from tomorrow.
            ListView rooms = Get<ListView>(wizard, "RoomsList");
            // Only 102 and 103 are offered, and index 1 picks 103.
            Assert.Equal(new[] { "102", "103" }, rooms.Items.Cast<ListViewItem>().Select(i => i.Text));
            rooms.Items[1].Selected = true;
            Click(wizard, "NextButton");
            // Finishing before a name is typed is refused with a message, and the wizard stays
            // open.
            Click(wizard, "FinishButton");
            Assert.Equal("Give the guest's name.", Get<Label>(wizard, "MessageLabel").Text);
            Get<TextBox>(wizard, "FirstnameText").Text = "Ben";
            Get<TextBox>(wizard, "LastnameText").Text = "Dube";
            // One digit typed into a box that shows 0.
            Get<NumericUpDown>(wizard, "ChildrenNumber").Controls.OfType<TextBox>().Single().Text = "1";
            Click(wizard, "FinishButton");
            // Once the name is given, the second Finish closes the wizard with OK.
            Assert.Equal(DialogResult.OK, wizard.DialogResult);
            BrameviaReservation res = made().Single();
            // ProductID 13 is room 103; the stay has two adults although none were typed, one
            // child from the typed digit, and status 1.
            Assert.Equal(new object[] { 13, DateTime.Today, DateTime.Today.AddDays(2), (short)2, (short)1, 1, 1, "Ben Dube" },
                new object[] { res.ProductID, res.DateArrival, res.DateDeparture, res.Adults, res.Child1, res.RateNameID, res.ReservationStatusID, mRes.S.GetContactNameSurname(res.ContactID) });
            Assert.Equal("Ben Dube", mRes.ChartToday("103"));

            SuhReserSkin1 folio = new SuhReserSkin1(res.ReservationID);
            folio.Show();
            Assert.Equal("Folio #" + res.ReservationID + " - Ben Dube", folio.Text);
            Click(folio, "CheckInButton");
            // Check-in moves the status from 1 to 2.
            Assert.Equal(2, mRes.S.LoadReservation1(res.ReservationID).ReservationStatusID);

            SuhCharge charge = new SuhCharge(mRes.S.LoadReservation1(res.ReservationID), -1, true);
            charge.Show();
            // Two nights at 1000 each are totalled when the screen opens.
            Assert.Equal("Total: 2,000.00", Get<Label>(charge, "TotalLabel").Text);
            Click(charge, "PostButton");
            List<BrameviaTransaction> nights = mRes.S.LoadTransactions(null, "ReservationID=" + res.ReservationID);
            Assert.Equal(new[] { DateTime.Today, DateTime.Today.AddDays(1) }, nights.Select(t => t.DateEffective));
            // 15% VAT held in each night's 1000.
            Assert.All(nights, t => Assert.Equal(130.43m, Math.Round(t.Tax1, 2)));
            // A second charge screen for the same stay refuses to post, so the nights are charged
            // only once.
            Assert.Equal("The stay is charged already.", Get<Label>(new SuhCharge(res, -1, true), "MessageLabel").Text);

            SuhTransSkin1 account = new SuhTransSkin1(res.ReservationID);
            account.Show();
            // The amount to pay starts at the open balance of 2000.
            Assert.Equal(2000m, Get<NumericUpDown>(account, "AmountNumber").Value);
            Click(account, "PayButton");
            Assert.Contains("Balance 0.00", Get<Label>(account, "TotalsLabel").Text);
            Click(account, "InvoiceButton");
            BrameviaInvoice invoice = new BrameviaInvoice();
            mRes.S.LoadInvoice1(ref invoice, (int)mRes.Column("SELECT InvoiceID FROM SdInvoices").Single());
            // The invoice carries the two nights and the payment, three lines that net to zero.
            Assert.Equal(new object[] { res.ReservationID, res.ContactID, 3, 0m }, new object[] { invoice.ReservationID, invoice.ContactID, invoice.Transactions.Count, invoice.Transactions.Sum(t => t.Amount) });
            Assert.Equal("Invoice " + invoice.InvoiceID + " made.", Get<Label>(account, "MessageLabel").Text);
            Click(account, "InvoiceButton");
            // The second Invoice click makes no second invoice.
            Assert.Single(mRes.Column("SELECT InvoiceID FROM SdInvoices"));

            Click(folio, "CheckOutButton");
            // Check-out moves the status to 3.
            Assert.Equal(3, mRes.S.LoadReservation1(res.ReservationID).ReservationStatusID);
            Assert.Equal("Checked out", Get<Label>(folio, "StatusLabel").Text);
        }

        [Fact]
        public void FolioFromTheChartKeepsItsRoomFreeAndItsRulesForCheckInAndCancelling()
        {
            // The room and dates come in through SuhWhere with contact -1, so the name typed on
            // the folio becomes the stay's contact when it is saved.
            SuhReserSkin1 folio = new SuhReserSkin1(new SuhWhere { mRmID = 11, mDateArr = DateTime.Today.AddDays(2), mDateDep = DateTime.Today.AddDays(4), mContactID = -1 });
            folio.Show();
            Assert.Equal("New reservation", folio.Text);
            Click(folio, "SaveButton");
            Assert.Equal("Give the guest's name.", Get<Label>(folio, "MessageLabel").Text);
            Get<TextBox>(folio, "FirstnameText").Text = "Cara";
            Click(folio, "SaveButton");
            // Ann Smith has 101 the night before.
            Assert.Equal("101 is booked on some of these days.", Get<Label>(folio, "MessageLabel").Text);
            // Arriving on day 3 no longer overlaps Ann Smith's night, so the save goes through.
            Get<DateTimePicker>(folio, "ArrivalPicker").Value = DateTime.Today.AddDays(3);
            Click(folio, "SaveButton");
            BrameviaReservation res = made().Single();
            Assert.Equal(new object[] { 11, DateTime.Today.AddDays(3), "Cara" }, new object[] { res.ProductID, res.DateArrival, mRes.S.LoadContact(res.ContactID).Firstname });
            Assert.Equal("Folio #" + res.ReservationID + " - Cara", folio.Text);
            Click(folio, "CheckInButton");
            // Check-in is refused before the arrival date, and the status stays at 1.
            Assert.Equal("The guest arrives on " + DateTime.Today.AddDays(3).ToString("dd MMM yyyy") + ".", Get<Label>(folio, "MessageLabel").Text);
            Assert.Equal(1, mRes.S.LoadReservation1(res.ReservationID).ReservationStatusID);

            SuhCharge charge = new SuhCharge(res, -1, false);
            charge.Show();
            Get<ComboBox>(charge, "ProductCombo").SelectedIndex = 1;   // Dinner, after Beer
            Get<NumericUpDown>(charge, "QuantityNumber").Value = 2;
            Click(charge, "AddButton");
            Click(charge, "PostButton");
            BrameviaTransaction dinner = mRes.S.LoadTransactions(null, "ReservationID=" + res.ReservationID).Single();
            // Quantity 2 posts as one line of 500 for product 31.
            Assert.Equal(new object[] { 31, (short)2, 500m }, new object[] { dinner.ProductID, dinner.Quantity, dinner.Amount });
            // The folio still holds the stay as it was before the charge: saving it keeps the balance the charge left.
            Click(folio, "SaveButton");
            Assert.Equal(500m, mRes.S.LoadReservation1(res.ReservationID).BalanceGuest);

            SuhTransSkin1 account = new SuhTransSkin1(res.ReservationID);
            account.Show();
            Get<ListView>(account, "TransList").Items[0].Selected = true;
            Click(account, "CancelTranButton");
            // Cancelling a charge needs a reason; the first click only asks for one.
            Assert.Equal("Give the reason for cancelling.", Get<Label>(account, "MessageLabel").Text);
            Get<TextBox>(account, "ReasonText").Text = "Not eaten";
            Click(account, "CancelTranButton");
            Assert.Contains("Balance 0.00", Get<Label>(account, "TotalsLabel").Text);
            // The cancelled charge stays listed and marked as cancelled, and the balance returns
            // to zero.
            Assert.Equal("Dinner (cancelled)", Get<ListView>(account, "TransList").Items[0].SubItems[1].Text);
            Click(account, "InvoiceButton");
            // With its only charge cancelled, the stay has nothing left to invoice.
            Assert.Equal("Every line is invoiced already.", Get<Label>(account, "MessageLabel").Text);
        }

        [Fact]
        public void QuickBookOfTwoRoomsMakesAGroupTheHostOpens()
        {
            QuickBook quick = new QuickBook(DateTime.Today.AddDays(1));
            quick.Show();
            DataGridView types = Get<DataGridView>(quick, "TypesGrid");
            // Two Standard rooms are free tomorrow; the third cell is the number wanted.
            Assert.Equal(new object[] { "Standard", 2 }, new[] { types.Rows[0].Cells[0].Value, types.Rows[0].Cells[1].Value });
            types.Rows[0].Cells[2].Value = 3;
            Click(quick, "BookButton");
            // Asking for more rooms than are free is refused, and the message gives the free
            // count.
            Assert.Equal("Only 2 Standard rooms are free.", Get<Label>(quick, "MessageLabel").Text);
            types.Rows[0].Cells[2].Value = 2;
            Get<TextBox>(quick, "LastnameText").Text = "Khumalo";
            Get<TextBox>(quick, "GroupnameText").Text = "Choir";
            Click(quick, "BookButton");
            BrameviaReservation[] rooms = made();
            // The two free Standard rooms, 12 and 13, are booked.
            Assert.Equal(new[] { 12, 13 }, rooms.Select(r => r.ProductID));
            // Every room points to the first reservation as its group folio and shares the group
            // name and the arrival date.
            Assert.All(rooms, r => Assert.Equal(new object[] { rooms[0].ReservationID, "Choir", DateTime.Today.AddDays(1) }, new object[] { r.GroupReservationFolio, r.GroupName, r.DateArrival }));
            // The host opened the group.
            Assert.Contains(Application.OpenForms.Cast<Form>(), f => f is SuhManageGroupForm && f.Text == "Group " + rooms[0].ReservationID + " - Choir");
        }
    }
}
