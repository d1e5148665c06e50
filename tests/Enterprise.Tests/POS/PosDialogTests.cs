/*
 * Drives the POS dialogs through the PosTests harness. Each test queues its answers with then,
 * type and press before clicking the form button that opens the dialogs, because the timer's
 * answer loop hands out queued steps only as dialogs appear. Results are read back from the
 * database rather than from the screen. The tests cover changing covers, naming and renaming
 * tables, per-person banded pricing, splitting a line to a new table and reversing a split, and a
 * credit note on a closed table.
 */
using System;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using JalvaVel;
using Xunit;

namespace Enterprise.Tests.POS
{
    /// <summary>The POS's keypad, rename and credit-note dialogs.</summary>
    public partial class PosTests
    {
        [Fact]
        public void ChangesCoversWithAKeypadDigitPressedFirst()
        {
            // With pSend true the order is sent and the table stays selected on the home screen,
            // which the covers button acts on.
            int tab = openTableWithOrder("ben", "5678", "Table 20", true);
            then(d =>
            {
                // OnClick is protected, so reflection raises it on the numpad's "3" button as a
                // real press would, before OK is clicked.
                typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(d.Controls.Find("sulKeyboardNumpad", true)[0].Controls.OfType<Button>().Single(b => b.Text == "3"), new object[] { EventArgs.Empty });
                ((Button)d.Controls.Find("buttonOK", true)[0]).PerformClick();
            });
            // The queued step runs only once this click opens the covers dialog.
            click("buttonChangeCovers");
            Assert.Equal(3, Convert.ToInt32(rows("SELECT Covers FROM SdPosTabs WHERE PosTabID=" + tab).Rows[0][0]));
        }

        [Fact]
        public void LetsGoOfTheKeypadOnceTheCoversDialogIsClosed()
        {
            int tab = openTableWithOrder("ben", "5678", "Table 29", true);
            // This covers dialog takes its value in textBoxPercentage; typing 4 and OK should
            // store 4 covers.
            type("textBoxPercentage", "4", "buttonOK");
            click("buttonChangeCovers");
            Assert.Equal(4, Convert.ToInt32(rows("SELECT Covers FROM SdPosTabs WHERE PosTabID=" + tab).Rows[0][0]));
            // callerButtonClicked is a private static delegate on SulKeyboard; a null field counts
            // as no handlers, and no handler left may target a SuhAmountTendered.
            Delegate keypad = (Delegate)typeof(SharedUtils.SulKeyboard).GetField("callerButtonClicked", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            Assert.DoesNotContain(keypad == null ? new Delegate[0] : keypad.GetInvocationList(), h => h.Target is MiraLor.SuhAmountTendered);
        }

        [Fact]
        public void SavesTheCoversTypedIntoNewTable()
        {
            logIn("ben", "5678");
            then(d =>
            {
                d.Controls.Find("textBoxName", true)[0].Text = "Table 23";
                // The 2 goes into the NumericUpDown's inner TextBox, as typing would, rather than
                // into its Value.
                d.Controls.Find("numericCovers", true)[0].Controls.OfType<TextBox>().Single().Text = "2";
                ((Button)d.Controls.Find("buttonOK", true)[0]).PerformClick();
            });
            click("buttonNewTable");
            Assert.Equal(2, Convert.ToInt32(rows("SELECT Covers FROM SdPosTabs WHERE Name='Table 23'").Rows[0][0]));
        }

        [Fact]
        public void ChargesAPerPersonRateForEachBandOfTheNumberOfPeople()
        {
            // Builds 31 comma-separated copies of a value, one per day of the month, for the
            // per-day rate columns.
            Func<decimal, string> days = v => string.Join(",", Enumerable.Repeat(v.ToString(), 31));
            // Product 101 costs 400 per adult and 100 per child on every day of the current month
            // under rate name 1; the finally removes the row so other tests see the plain price of
            // 85.
            f.Sql("INSERT INTO SdMonthRates (MonthVal,YearVal,RateNameID,ProductID,RateType,IsActive,IsPackage,Adultpp,Child1pp) VALUES ("
                + DateTime.Now.Month + "," + DateTime.Now.Year + ",1,101,1,1,0,'" + days(400) + "','" + days(100) + "')");
            try
            {
                logIn("ben", "5678");
                // After the table name comes a people dialog: numeric0 is set to 2 through Value
                // and numeric1 to 3 through its text box.
                type("textBoxName", "Table 24", "buttonOK").then(d =>
                {
                    ((NumericUpDown)d.Controls.Find("numeric0", true)[0]).Value = 2;
                    d.Controls.Find("numeric1", true)[0].Controls.OfType<TextBox>().Single().Text = "3";
                    ((Button)d.Controls.Find("buttonOK", true)[0]).PerformClick();
                });
                click("buttonNewTable");
                field<Panel>("panelCategories").Controls.OfType<Button>().Single(b => b.Text == "Bar").PerformClick();
                field<Panel>("panelProducts").Controls.OfType<Button>().Single(b => b.Text == "Beef Burger").PerformClick();
                // Each band is charged as its own line: 2 × 400 = 800, then 3 × 100 = 300.
                Assert.Equal(new[] { "2 800", "3 300" }, rows("SELECT Quantity, Amount FROM SdTransactions WHERE PosTabID=" + selectedTab + " ORDER BY TransactionID")
                    .Rows.Cast<DataRow>().Select(r => r[0] + " " + Convert.ToDecimal(r[1]).ToString("0")));
            }
            finally { f.Sql("DELETE FROM SdMonthRates WHERE ProductID=101"); }
        }

        [Fact]
        public void RenamesATableMadeWithNewTable()
        {
            int tab = openTableWithOrder("ben", "5678", "Table 21", true);
            type("textBoxName", "Patio 2", "buttonOK");
            click("buttonRenameTable");
            Assert.Equal("Patio 2", rows("SELECT Name FROM SdPosTabs WHERE PosTabID=" + tab).Rows[0][0]);
        }

        [Fact]
        public void SplitsALineTwiceToANewTableAtItsUnitPrice()
        {
            int tab = openTableWithOrder("anna", "1234", "Table 25", true);
            // The Coke line becomes 5 for 75, a unit price of 15, so each split can be checked
            // against 15 a unit.
            f.Sql("UPDATE SdTransactions SET Quantity=5, Amount=75 WHERE ProductID=100 AND PosTabID=" + tab);
            call("TabsListView_DoubleClick", mForm, EventArgs.Empty);
            // Three dialogs are answered in order: button1 in the first, the new table's name,
            // then the split form.
            press("button1").type("textBoxName", "Table 26", "buttonOK").then(d =>
            {
                DataGridView from = (DataGridView)d.Controls.Find("FromDataGridView", true)[0];
                // Splitting 2 and then 1 moves 3 of the 5 across in two separate steps.
                foreach (decimal qty in new[] { 2m, 1m })
                {
                    from.Rows.Cast<DataGridViewRow>().Single(r => Convert.ToInt32(r.Cells["ProductIdFromHdr"].Value) == 100).Cells["SplitQtyHdr"].Value = qty;
                    ((Button)d.Controls.Find("SplitButton", true)[0]).PerformClick();
                }
                ((Button)d.Controls.Find("SaveButton", true)[0]).PerformClick();
            });
            click("buttonSplitTable");
            // Only uncancelled Coke lines of the named table count, and the rows are joined with
            // commas, so a second surviving line would fail the equality.
            Func<string, string> coke = name => string.Join(",", rows("SELECT Quantity, Amount FROM SdTransactions t JOIN SdPosTabs p ON p.PosTabID=t.PosTabID WHERE t.Cancel_TransactionID IS NULL AND t.ProductID=100 AND p.Name='" + name + "'")
                .Rows.Cast<DataRow>().Select(r => r[0] + " " + Convert.ToDecimal(r[1]).ToString("0")));
            // 5 − 3 leaves 2 at 2 × 15 = 30 here, and the new table holds 3 at 45.
            Assert.Equal("2 30", coke("Table 25"));
            Assert.Equal("3 45", coke("Table 26"));
        }

        [Fact]
        public void TakesBackTheLaterOfTwoSplitsOfALineWithAComment()
        {
            int tab = openTableWithOrder("anna", "1234", "Table 27", true);
            // The line carries the comment 'No ice' while it is split twice and partly reversed.
            f.Sql("UPDATE SdTransactions SET Quantity=5, Amount=75, POSComment='No ice' WHERE ProductID=100 AND PosTabID=" + tab);
            call("TabsListView_DoubleClick", mForm, EventArgs.Empty);
            press("button1").type("textBoxName", "Table 28", "buttonOK").then(d =>
            {
                DataGridView from = (DataGridView)d.Controls.Find("FromDataGridView", true)[0], to = (DataGridView)d.Controls.Find("ToDataGridView", true)[0];
                foreach (decimal qty in new[] { 2m, 1m })
                {
                    from.Rows.Cast<DataGridViewRow>().Single(r => Convert.ToInt32(r.Cells["ProductIdFromHdr"].Value) == 100).Cells["SplitQtyHdr"].Value = qty;
                    ((Button)d.Controls.Find("SplitButton", true)[0]).PerformClick();
                }
                // The last row of the To grid is the later split of 1; reversing it returns that
                // unit, leaving 3 at 45 on Table 27 and 2 at 30 on Table 28.
                to.Rows[to.RowCount - 1].Cells["SelectToHdr"].Value = true;
                ((Button)d.Controls.Find("ReverseButton", true)[0]).PerformClick();
                ((Button)d.Controls.Find("SaveButton", true)[0]).PerformClick();
            });
            click("buttonSplitTable");
            Func<string, string> coke = name => string.Join(",", rows("SELECT Quantity, Amount FROM SdTransactions t JOIN SdPosTabs p ON p.PosTabID=t.PosTabID WHERE t.Cancel_TransactionID IS NULL AND t.ProductID=100 AND p.Name='" + name + "'")
                .Rows.Cast<DataRow>().Select(r => r[0] + " " + Convert.ToDecimal(r[1]).ToString("0")));
            Assert.Equal("3 45", coke("Table 27"));
            Assert.Equal("2 30", coke("Table 28"));
        }

        [Fact]
        public void CompletesACreditNoteWithItsOKButton()
        {
            int tab = openTableWithOrder("anna", "1234", "Table 22", true);
            // The 100 tendered covers the 15 + 85 order, and Yes then No answer the prompts that
            // follow before the table closes.
            type("textBoxTendered", "100", "buttonOK").press("buttonYes").press("buttonNo");
            click("buttonCashHome");
            SdlCache.Interfaces.ESDDeviceID = 2;
            click("buttonClosed");
            select(tab);
            call("TabsListView_DoubleClick", mForm, EventArgs.Empty);
            // The first item is the Coke charged first, which is why the credit note below is −15.
            field<ListView>("TransactionsListView").Items[0].Checked = true;
            type("textBoxPassword", "1234", "buttonOK").then(d =>
            {
                Button ok = (Button)d.Controls.Find("buttonOK", true)[0];
                // The OK button must lie wholly inside the dialog's client area, not cut off by
                // the dialog's edge.
                Assert.True(d.ClientRectangle.Contains(d.RectangleToClient(ok.RectangleToScreen(ok.ClientRectangle))));
                d.Controls.Find("textBoxReason", true)[0].Text = "Wrong order";
                ok.PerformClick();
            });
            click("buttonVoid");
            // The credit note is found by its reason and reverses the 15 Coke.
            Assert.Equal(-15m, rows("SELECT Amount FROM SdTransactions WHERE ChangeReason='Wrong order'").Rows[0][0]);
        }
    }
}
