/*
 * Loads SdlCache from the server data and checks its lookups: product typing, splitting stock into
 * smaller units, taking tax out of inclusive prices, scale bar codes, user rights, column lengths
 * and text helpers. The constructor inserts its reference rows only while SdlTaxes is empty, so
 * the shared fixture database gets them once across all tests. It then rebuilds the cache so that
 * every test reads those rows.
 */
using System;
using System.Linq;
using Enterprise.Tests.Server;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using Xunit;

namespace Enterprise.Tests.JalvaVel
{
    /// <summary>SdlCache as the programs load it from LordaliaServer (ServerFixture's venue with a hall, gin in bottles and tots, biltong on the scale, VAT with a long-stay rule).</summary>
    public class SdlCacheTests : IClassFixture<ServerFixture>
    {
        public SdlCacheTests(ServerFixture f)
        {
            // Products 30 and 31 form the bottle and tot pair, 40 has scale ID 1234 and bar code
            // 600100, and tax 9 carries a 7-day rule at 10%.
            if (f.Server.CountRows("SdlTaxes", "") == 0)
                f.Sql("INSERT INTO SdlProductTypes (ProductTypeID,Name,ProductTypeType,IsActive) VALUES (3,'Halls','2',1)",
                    "INSERT INTO SdlProducts (ProductID,Name,ProductTypeID,IsActive,MeasurementTypeId,SalesQuantity,SmallUnitProductID,IsSmallProduct,ScaleProductID,BarCode) VALUES " +
                    "(21,'Hall A',3,1,0,1,NULL,0,NULL,NULL),(30,'Gin',2,1,2,750,31,0,NULL,NULL),(31,'Gin tot',2,1,2,25,NULL,1,NULL,NULL),(40,'Biltong',2,1,0,1,NULL,0,1234,'600100')",
                    "INSERT INTO SdlProductVolumes (Name,AmountInML) VALUES ('750 ml bottle',750)",
                    "INSERT INTO SdlTaxes (TaxID,Name,Percentage,IsActive,RuleActive,RuleDays,RulePercentage) VALUES (9,'VAT',15,1,1,7,10)",
                    "INSERT INTO SxUserAppSecurity (UserID,AppSecuretyID) VALUES (3,5)",
                    "INSERT INTO SsTables (TableID,Name) VALUES (1,'SdUnitTest')",
                    "INSERT INTO SsColumns (TableID,Name,DataType,Length) VALUES (1,'Name','varchar',40),(1,'Amount','decimal',18)");
            SdlDB.Active = true;
            new SdlCache(true);
        }

        [Fact]
        public void ProductsAreTypedByTheirProductType()
        {
            // Product 11 is not inserted here, so it comes with the fixture; 21 has the 'Halls'
            // type inserted above.
            Assert.True(SdlCache.IsAccommodation(11));
            Assert.True(SdlCache.IsConference(21));
            Assert.False(SdlCache.IsNonAccommodation(11) || SdlCache.IsNonAccommodation(21));
            Assert.True(SdlCache.IsNonAccommodation(30));
            Assert.Equal("Halls", SdlCache.GetProductTypeNameFromProductID(21));
            // The name lookup ignores case and leading space: ' hall a' finds 'Hall A'.
            Assert.Equal(21, SdlCache.GetProductID(" hall a"));
        }

        [Fact]
        public void StockSplitsIntoWholeUnitsAndSmallerUnitsNamedFromTheVolumesList()
        {
            decimal qty = 2.5m, fraction = 0;
            BrameviaProduct smaller = null;
            // 2.5 bottles of 750 ml, with a 25 ml small product (31), split into 2 whole bottles
            // plus 0.5 × 750 / 25 = 15 tots.
            SdlCache.doStockProductFractionUnits(SdlCache.GetProduct(30), ref qty, ref fraction, ref smaller);
            Assert.Equal(new object[] { 2m, 15m, 31 }, new object[] { qty, fraction, smaller.ProductID });
            qty = 2.5m;
            // Product 31 is itself the small unit, so the quantity stays 2.5, the fraction becomes
            // 0 and the smaller product is reset to null.
            SdlCache.doStockProductFractionUnits(SdlCache.GetProduct(31), ref qty, ref fraction, ref smaller);
            Assert.Equal(new object[] { 2.5m, 0m, null }, new object[] { qty, fraction, smaller });
            // A matching volumes-list name is used for 750 ml, the plain millilitres for 25 ml,
            // and Units for product 11.
            Assert.Equal(new[] { "750 ml bottle", "25 ml", "Units" }, new[] { 30, 31, 11 }.Select(p => SdlCache.GetProductMeasurementString(SdlCache.GetProduct(p))));
        }

        [Fact]
        public void TaxIsTakenOutOfInclusiveAmountsWithTheLongStayRule()
        {
            // Tax is taken out of an inclusive amount: 115 × 15 / 115 = 15.
            Assert.Equal(15m, SdlCache.CalculateTax(115m, 9));
            bool longStay = false;
            string label = "";
            // With 11, the accommodation product, the rule's 10% applies: 110 × 10 / 110 = 10.
            // longStay is set and the label becomes the tax name.
            Assert.Equal(10m, SdlCache.CalculateTax(ref longStay, 110m, 9, 11, DateTime.Today, -1, ref label, 8));
            Assert.True(longStay);
            Assert.Equal("VAT", label);
            // With 30, a non-accommodation product, the normal 15% applies and longStay is cleared
            // again.
            Assert.Equal(15m, SdlCache.CalculateTax(ref longStay, 115m, 9, 30, DateTime.Today, -1, ref label, 8));
            Assert.False(longStay);
            // From 115 inclusive with 40 as cost: 100 excluding tax, 15 tax, and gross profit (100
            // − 40) / 100 = 60%.
            var taxed = SdlCache.CalculateAmountsFromPriceIncl(115m, 40m, 15m, true);
            Assert.Equal(new[] { 100m, 15m, 60m }, new[] { taxed.mPriceExcl, taxed.mTax, taxed.mGpPercentage });
        }

        [Fact]
        public void ScaleBarCodesNameTheProductByItsScaleID()
        {
            // After the scale prefix 21 the code carries scale ID 1234, which is Biltong's
            // ScaleProductID; the plain bar code 600100 finds the same product directly.
            Assert.Equal(40, SdlCache.GetProductFromBarCode("2112340012345", 21).ProductID);
            Assert.Equal(40, SdlCache.GetProductFromBarCode("600100", 21).ProductID);
            // An unknown scale ID gives null, not an exception.
            Assert.Null(SdlCache.GetProductFromBarCode("2199990012345", 21));
        }

        [Fact]
        public void ActiveUserMayExecuteOnlyItsRightsAndColumnLengthsFollowTheColumnType()
        {
            SdlCache.ActiveUser = new SdlUser { UserID = 3, Firstname = "Ann" };
            // User 3 holds right 5 only: 5 is allowed, 6 is refused, and 0 is allowed for anyone.
            Assert.Equal(new[] { true, false, true }, new[] { 5, 6, 0 }.Select(r => SdlCache.ActiveUserMayExecute(r)));
            // A super user passes every right check, even for a right never granted.
            SdlCache.ActiveUser = new SdlUser { UserID = 4, IsSuperUser = true };
            Assert.True(SdlCache.ActiveUserMayExecute(6));
            // ActiveUser is static, so it is cleared to keep later tests from running as this
            // user.
            SdlCache.ActiveUser = null;
            // The varchar column reports its declared length, the decimal column 12, and an
            // unknown column 0.
            Assert.Equal(new[] { 40, 12, 0 }, new[] { "Name", "Amount", "Missing" }.Select(c => SdlCache.UIColumnLength("SdUnitTest", c)));
        }

        [Fact]
        public void TextsAreWrappedAndListsCutOff()
        {
            // Lines break at spaces so that none is longer than 12 characters.
            Assert.Equal("Cash Up 12:\nJohannes van\nder Merwe", SdlCache.WrapText("Cash Up 12: Johannes van der Merwe", 12));
            // Only the first 2 items are kept, and the rest are counted in the trailing '... and 1
            // more'.
            Assert.Equal("\nGin\nRum\n... and 1 more", SdlCache.GetCutOffLongString("\nGin\nRum\nTequila", "\n", 2));
        }
    }
}
