/*
 * Tests the RES setup screens for room types, a float user's cash-up and counting cash on hand.
 * Dispose deletes the added room type and resets every user's float flag before the server goes,
 * so later tests do not see them. The cash-up and cash-on-hand tests use the same figure: 590 paid
 * out by user 7, and a count of notes adding up to 590.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Enterprise.Tests.RES;
using SharedUtils;
using SulUtils;
using Xunit;
using static Enterprise.Tests.RESSetup.SetupServer;

namespace Enterprise.Tests.RESSetup
{
    /// <summary>The RES setup screens: room types, a float user's cash-up and cash on hand.</summary>
    [Collection("RES window")]
    public class SetupFaultsTests : IDisposable
    {
        private readonly SetupServer s;

        public SetupFaultsTests(ResWindow pWindow)
        {
            s = new SetupServer(pWindow);
        }

        public void Dispose()
        {
            s.R.Sql("DELETE FROM SdlProductTypes WHERE Name='Family';UPDATE SdUsers SET FloatControl=0");
            s.Dispose();
        }

        [Fact]
        public void ARoomTypeReadsBack()
        {
            using (SulTablesSetup rooms = Shown(new SulTablesSetup(SulTablesSetup.tableType.ProductType)))
            {
                ((DataTable)Find<DataGridView>(rooms).DataSource).Rows.Add(null, "Family");
                Click(rooms, "Save");
            }
            // A type saved from this screen must read back as an accommodation type.
            Assert.Contains(s.R.S.LoadAllProductTypes1(), t => t.Name == "Family" && t.IsAccommodation);
        }

        [Fact]
        public void AFloatUserCashesUp()
        {
            // Turning float control on and recording a 590 payment by user 7 gives that user
            // something to cash up.
            s.R.Sql("UPDATE SdUsers SET FloatControl=1;INSERT INTO SdTransactions (UserID,PaymentTypeID,Amount) VALUES (7,1,-590)");
            new global::JalvaVel.SdlCache(true);
            using (SuhCashUp up = Shown(new SuhCashUp(7)))
                Dialogs.Run(() => RealRes.Click(up, "CashUpButton"), f => { if (f is SulCashOnHand) ((SulCashOnHand)f).Result = DialogResult.OK; });
            Assert.Single(s.R.Column("SELECT LinkID FROM SXCashUps"));
        }

        [Fact]
        public void CashOnHandIsCounted()
        {
            // Five denominations of type 2, in order 10, 20, 50, 100 and 200, one grid row each.
            s.R.Sql("INSERT INTO SdlCashDenominations (CashDenominationType,Value) VALUES (2,10),(2,20),(2,50),(2,100),(2,200)");
            using (SulCashOnHand cash = Shown(new SulCashOnHand("Anna")))
            {
                int i = 0;
                // Counts of 4, none, 1, 1 and 2 give 4×10 + 0 + 50 + 100 + 2×200 = 590; the empty
                // cell must count as zero.
                foreach (string n in new[] { "4", "", "1", "1", "2" }) Find<DataGridView>(cash).Rows[i++].Cells[3].Value = n;
                Dialogs.Run(() => Click(cash, "OK"), f => Click(f, "OK"));
                Assert.Equal(590m, cash.TotalCashOnHand);
            }
        }
    }
}
