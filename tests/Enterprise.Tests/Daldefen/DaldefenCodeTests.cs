/*
 * Round-trips payment codes through text: each test builds a DaldefenCode, then serialises and
 * parses it back or checks a refusal rule. Setup.Initialize in the constructor sets the
 * process-wide merchant ids, currency and name that every code needs. xUnit creates a new instance
 * per test and runs one class's tests one at a time, so the test that calls Uninitialize leaves
 * the next test re-initialised.
 */
using System;
using System.Linq;
using Daldefen;
using Daldefen.QRCode.Enums;
using Daldefen.QRCode.Models;
using Xunit;

namespace Enterprise.Tests.Daldefen
{
    public class DaldefenCodeTests
    {
        public DaldefenCodeTests()
        {
            // Ids 1234 and 56 reappear as 1234:56 in the i= part of unencrypted codes.
            Setup.Initialize(1234, 56, currency: (int)Currency.GBP, merchantName: "Harbour Hotel");
        }

        [Fact]
        public void CodeIsSerialisedAndParsedBack()
        {
            // ShowTip with no tip chosen comes back as the 12.5 percent default.
            var code = new DaldefenCode { BillAmount = 12.5m, Reference = "INV42", ShowTip = true };
            code.AddCustomField("Table", "7", PaymentFieldState.ReadOnly);

            var text = code.ToString();
            var parsed = DaldefenCode.Parse(text);

            // The leading 2 in the host matches the version written by ToString;
            // ToStringWithBillItems gives 5.
            Assert.StartsWith("http://2.scan.example?t=" + (int)DaldefenCodeType.Restaurant + "&i=1234:56:", text);
            Assert.Equal(DaldefenCodeType.Restaurant, parsed.Type);
            Assert.Equal(12.5m, parsed.BillAmount);
            Assert.Equal("INV42", parsed.Reference);
            Assert.Equal("Harbour Hotel", parsed.MerchantDetails.Name);
            Assert.Equal(Currency.GBP, parsed.MerchantDetails.Currency);
            Assert.Equal(TipOption.TwelvePointFivePercent, parsed.DefaultTip);
            var custom = parsed.PaymentFields.Single(f => f.Type == PaymentFieldType.Custom);
            Assert.Equal(new[] { "Table", "7" }, new[] { custom.CustomText, custom.Value });
            Assert.Equal(PaymentFieldState.ReadOnly, custom.State);
            // PosReference was never set, yet it must equal the parsed one, so whatever value the
            // code holds survives the round trip.
            Assert.Equal(code.PosReference, parsed.PosReference);
        }

        [Fact]
        public void CodeWithBillItemsIsPackedAndParsedBack()
        {
            var code = new DaldefenCode { BillAmount = 30m, PosReference = "TABLE7BILL1" };
            code.BillItems = new[]
            {
                new BillItem { Name = "Burger", Quantity = 2, UnitPrice = 1000, MerchantInventoryId = 11, GroupIds = new[] { 1 }.ToList() },
                new BillItem { Name = "Cola", Quantity = 1, UnitPrice = 1000, MerchantInventoryId = 12, GroupIds = new[] { 2 }.ToList() }
            };

            var text = code.ToStringWithBillItems();
            var parsed = DaldefenCode.Parse(text);

            Assert.StartsWith("http://5.scan.example?t=", text);
            Assert.Equal(5, parsed.Version);
            Assert.Equal(30m, parsed.BillAmount);
            Assert.Equal("TABLE7BILL1", parsed.PosReference);
            Assert.Equal(new[] { 11, 12 }, parsed.BillItems.Select(b => b.MerchantInventoryId));
            Assert.Equal(new[] { 2, 1 }, parsed.BillItems.Select(b => b.Quantity));
            // Item names come back lower-case, and items keep their order.
            Assert.Equal(new[] { "burger", "cola" }, parsed.BillItems.Select(b => b.Name));
        }

        [Fact]
        public void BillItemPricesComeBackAsPacked()
        {
            var code = new DaldefenCode { BillAmount = 30m };
            code.BillItems = new[] { new BillItem { Name = "Burger", Quantity = 2, UnitPrice = 1000, MerchantInventoryId = 11, GroupIds = new[] { 1 }.ToList() } };

            var item = DaldefenCode.Parse(code.ToStringWithBillItems()).BillItems.Single();

            // TotalPrice is Quantity times UnitPrice: 2 × 1000 = 2000.
            Assert.Equal(new[] { 2, 1000, 2000 }, new[] { item.Quantity, item.UnitPrice, item.TotalPrice });
        }

        [Fact]
        public void EncryptedCodeCarriesIdentifierAndHidesTheFields()
        {
            var code = new DaldefenCode { BillAmount = 99m };

            // 17 is written as e=17, and the key encrypts the fields so the merchant ids no longer
            // appear.
            var text = code.ToString(17, "shared-key");

            Assert.Matches(@"^http://2\.scan\.example\?t=\d+&e=17&i=[A-Za-z0-9_-]+$", text);
            Assert.DoesNotContain("1234:56", text);
            // Two encryptions of the same code differ, so encrypted output cannot be compared with
            // a fixed string.
            Assert.NotEqual(text, code.ToString(17, "shared-key"));
        }

        [Theory]
        [InlineData("http://2.scan.example?t=1&i=1234:56")]
        [InlineData("http://2.scan.example?t=1&i=1234:56:7[x4|12.5")]
        [InlineData("not a code")]
        public void MalformedCodeIsRefused(string text)
        {
            // ThrowsAny also passes for any subclass of ArgumentException.
            Assert.ThrowsAny<ArgumentException>(() => DaldefenCode.Parse(text));
        }

        [Fact]
        public void SetupRefusesBadIdsAndCodesNeedIt()
        {
            Assert.ThrowsAny<ArgumentException>(() => Setup.Initialize(0, 56));
            Assert.ThrowsAny<ArgumentException>(() => Setup.Initialize(1, 56, currency: -1));
            // A negative bill is an argument error, while a PosReference with spaces throws
            // InvalidOperationException.
            Assert.ThrowsAny<ArgumentException>(() => new DaldefenCode { BillAmount = -1m });
            Assert.ThrowsAny<InvalidOperationException>(() => new DaldefenCode { PosReference = "has spaces" });
            // After Uninitialize no code can be built; the constructor restores Setup for later
            // tests.
            Setup.Uninitialize();
            Assert.ThrowsAny<InvalidOperationException>(() => new DaldefenCode());
        }

        [Fact]
        public void CodeDrawsAsQrImageOfTheAskedSize()
        {
            // ToImage(200) yields a square image of 200 by 200, disposed by the using block.
            using (var image = new DaldefenCode { BillAmount = 5m }.ToImage(200))
            {
                Assert.Equal(200, image.Width);
                Assert.Equal(200, image.Height);
            }
        }
    }
}
