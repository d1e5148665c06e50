using System;
using System.Linq;
using System.Windows.Forms;
using Enterprise.Tests.RES;
using JalvaVel.LordaliaWCF;
using ShSkins;
using ShWizards;
using SuhCalndr;
using Xunit;
using static Enterprise.Tests.ResSkins.ResStore;

namespace Enterprise.Tests.ResSkins
{
    /// <summary>The reservation path: wizard or quick book, the chart, the folio, its charges, payment and invoice.</summary>
    [Collection("RES window")]
    public class ReservationTests : IDisposable
    {
        private readonly ResStore mStore;

        public ReservationTests(ResWindow pWindow)
        {
            mStore = new ResStore(pWindow);
        }

        public void Dispose()
        {
            mStore.Dispose();
        }

        [Fact]
        public void WizardReservationIsChartedCheckedInChargedPaidInvoicedAndCheckedOut()
        {
            ReservationWizard wizard = new ReservationWizard();
            wizard.Show();
            Get<DateTimePicker>(wizard, "DeparturePicker").Value = DateTime.Today.AddDays(2);
            Get<ComboBox>(wizard, "RoomTypeCombo").SelectedIndex = 1;
            Click(wizard, "NextButton");
            // 101 is Ann Smith's from tomorrow.
            ListView rooms = Get<ListView>(wizard, "RoomsList");
            Assert.Equal(new[] { "102", "103" }, rooms.Items.Cast<ListViewItem>().Select(i => i.Text));
            rooms.Items[1].Selected = true;
            Click(wizard, "NextButton");
            Click(wizard, "FinishButton");
            Assert.Equal("Give the guest's name.", Get<Label>(wizard, "MessageLabel").Text);
            Get<TextBox>(wizard, "FirstnameText").Text = "Ben";
            Get<TextBox>(wizard, "LastnameText").Text = "Dube";
            Click(wizard, "FinishButton");
            Assert.Equal(DialogResult.OK, wizard.DialogResult);
            BrameviaReservation res = mStore.Reservations.Values.Single(r => r.ReservationID != 500);
            Assert.Equal(new object[] { 13, DateTime.Today, DateTime.Today.AddDays(2), (short)2, 1, 1, "Ben Dube" },
                new object[] { res.ProductID, res.DateArrival, res.DateDeparture, res.Adults, res.RateNameID, res.ReservationStatusID, mStore.Contacts[res.ContactID].Firstname + " " + mStore.Contacts[res.ContactID].Lastname });
            Assert.Equal("Ben Dube", mStore.ChartToday("103"));

            SuhReserSkin1 folio = new SuhReserSkin1(res.ReservationID);
            folio.Show();
            Assert.Equal("Folio #" + res.ReservationID + " - Ben Dube", folio.Text);
            Click(folio, "CheckInButton");
            Assert.Equal(2, mStore.Reservations[res.ReservationID].ReservationStatusID);

            SuhCharge charge = new SuhCharge(mStore.Reservations[res.ReservationID], -1, true);
            charge.Show();
            Assert.Equal("Total: 2,000.00", Get<Label>(charge, "TotalLabel").Text);
            Click(charge, "PostButton");
            Assert.Equal(new[] { DateTime.Today, DateTime.Today.AddDays(1) }, mStore.Transactions.Select(t => t.DateEffective));
            // 15% VAT held in each night's 1000.
            Assert.All(mStore.Transactions, t => Assert.Equal(130.43m, Math.Round(t.Tax1, 2)));
            Assert.Equal("The stay is charged already.", Get<Label>(new SuhCharge(res, -1, true), "MessageLabel").Text);

            SuhTransSkin1 account = new SuhTransSkin1(res.ReservationID);
            account.Show();
            Assert.Equal(2000m, Get<NumericUpDown>(account, "AmountNumber").Value);
            Click(account, "PayButton");
            Assert.Contains("Balance 0.00", Get<Label>(account, "TotalsLabel").Text);
            Click(account, "InvoiceButton");
            BrameviaInvoice invoice = mStore.Invoices.Single();
            Assert.Equal(new object[] { res.ReservationID, res.ContactID, 3, 0m }, new object[] { invoice.ReservationID, invoice.ContactID, invoice.Transactions.Count, invoice.Transactions.Sum(t => t.Amount) });
            Assert.Equal("Invoice " + invoice.InvoiceID + " made.", Get<Label>(account, "MessageLabel").Text);
            Click(account, "InvoiceButton");
            Assert.Single(mStore.Invoices);

            Click(folio, "CheckOutButton");
            Assert.Equal(3, mStore.Reservations[res.ReservationID].ReservationStatusID);
            Assert.Equal("Checked out", Get<Label>(folio, "StatusLabel").Text);
        }
    }
}
