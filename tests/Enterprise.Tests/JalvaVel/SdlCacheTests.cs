using System;
using System.Collections.Generic;
using System.Data;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Enums;
using JalvaVel.LordaliaWCF.Structs;
using Xunit;

namespace Enterprise.Tests.JalvaVel
{
    public class SdlCacheTests
    {
        const int Rooms = 1, Halls = 2, Bar = 3, Vat = 9;

        public SdlCacheTests()
        {
            SdlCache.ProductTypes = new List<BrameviaProductType> {
                new BrameviaProductType { ProductTypeID = Rooms, Name = "Rooms", IsAccommodation = true },
                new BrameviaProductType { ProductTypeID = Halls, Name = "Halls", IsConference = true },
                new BrameviaProductType { ProductTypeID = Bar, Name = "Bar" } };
            SdlCache.Products = new List<BrameviaProduct> {
                new BrameviaProduct { ProductID = 10, Name = "Room 1", ProductTypeID = Rooms },
                new BrameviaProduct { ProductID = 20, Name = "Hall A", ProductTypeID = Halls },
                new BrameviaProduct { ProductID = 30, Name = "Gin", ProductTypeID = Bar, MeasurementTypeID = (int)MeasurementTypes.Volume, SalesQuantity = 750, SmallUnitsProductID = 31 },
                new BrameviaProduct { ProductID = 31, Name = "Gin tot", ProductTypeID = Bar, MeasurementTypeID = (int)MeasurementTypes.Volume, SalesQuantity = 25, IsSmallProduct = true },
                new BrameviaProduct { ProductID = 40, Name = "Biltong", ProductTypeID = Bar, ScaleProductID = 1234, BarCode = "600100" } };
            SdlCache.ProductVolumes = new List<ProductVolume> { new ProductVolume { Name = "750 ml bottle", AmountInML = 750 } };
            SdlCache.Taxes = new List<TaxInfo> { new TaxInfo { mTaxID = Vat, mName = "VAT", mPercentage = 15, mRuleActive = true, mRuleDays = 7, mRulePercentage = 10 } };
        }

        [Fact]
        public void ProductsAreTypedByTheirProductType()
        {
            Assert.True(SdlCache.IsAccommodation(10));
            Assert.True(SdlCache.IsConference(20));
            Assert.False(SdlCache.IsNonAccommodation(10) || SdlCache.IsNonAccommodation(20));
            Assert.True(SdlCache.IsNonAccommodation(30));
            Assert.Equal("Halls", SdlCache.GetProductTypeNameFromProductID(20));
            Assert.Equal(10, SdlCache.GetProductID(" room 1"));
        }

        [Fact]
        public void StockSplitsIntoWholeUnitsAndSmallerUnits()
        {
            decimal qty = 2.5m, fraction = 0;
            BrameviaProduct smaller = null;
            SdlCache.doStockProductFractionUnits(SdlCache.GetProduct(30), ref qty, ref fraction, ref smaller);
            Assert.Equal(new object[] { 2m, 15m, 31 }, new object[] { qty, fraction, smaller.ProductID });

            qty = 2.5m;
            SdlCache.doStockProductFractionUnits(SdlCache.GetProduct(31), ref qty, ref fraction, ref smaller);
            Assert.Equal(new object[] { 2.5m, 0m, null }, new object[] { qty, fraction, smaller });
        }

        [Fact]
        public void MeasuresAreNamedFromTheVolumesList()
        {
            Assert.Equal("750 ml bottle", SdlCache.GetProductMeasurementString(SdlCache.GetProduct(30)));
            Assert.Equal("25 ml", SdlCache.GetProductMeasurementString(SdlCache.GetProduct(31)));
            Assert.Equal("Units", SdlCache.GetProductMeasurementString(SdlCache.GetProduct(10)));
        }

        [Fact]
        public void TaxIsTakenOutOfInclusiveAmountsWithTheLongStayRule()
        {
            Assert.Equal(15m, SdlCache.CalculateTax(115m, Vat));

            bool longStay = false;
            string label = "";
            Assert.Equal(10m, SdlCache.CalculateTax(ref longStay, 110m, Vat, 10, DateTime.Today, -1, ref label, 8));
            Assert.True(longStay);
            Assert.Equal("VAT", label);
            Assert.Equal(15m, SdlCache.CalculateTax(ref longStay, 115m, Vat, 30, DateTime.Today, -1, ref label, 8));
            Assert.False(longStay);
        }

        [Fact]
        public void GrossProfitIsWorkedOutOnThePriceExcludingTax()
        {
            var taxed = SdlCache.CalculateAmountsFromPriceIncl(115m, 40m, 15m, true);
            Assert.Equal(new[] { 100m, 15m, 60m }, new[] { taxed.mPriceExcl, taxed.mTax, taxed.mGpPercentage });
            Assert.Equal(115m, SdlCache.CalculateAmountsFromPriceIncl(115m, 40m, 15m, false).mPriceExcl);
        }

        [Fact]
        public void ScaleBarCodesNameTheProductByItsScaleID()
        {
            Assert.Equal(40, SdlCache.GetProductFromBarCode("2112340012345", 21).ProductID);
            Assert.Equal(40, SdlCache.GetProductFromBarCode("600100", 21).ProductID);
            Assert.Null(SdlCache.GetProductFromBarCode("2199990012345", 21));
        }

        [Fact]
        public void ActiveUserMayExecuteOnlyItsRights()
        {
            var server = FakeServer.Install();
            List<DBParam> asked = null;
            server.Ops["GetDataSet2"] = a => { asked = (List<DBParam>)a[1]; return table("AppSecuretyID", 5); };

            SdlCache.ActiveUser = new SdlUser { UserID = 3, Firstname = "Ann" };
            Assert.True(SdlCache.ActiveUserMayExecute(5));
            Assert.False(SdlCache.ActiveUserMayExecute(6));
            Assert.True(SdlCache.ActiveUserMayExecute(0));
            Assert.Equal(3, asked[0].Value);

            SdlCache.ActiveUser = new SdlUser { UserID = 4, IsSuperUser = true };
            Assert.True(SdlCache.ActiveUserMayExecute(6));
        }

        [Fact]
        public void ColumnLengthsFollowTheColumnType()
        {
            var server = FakeServer.Install();
            server.Ops["GetDataSet2"] = a => ((List<DBParam>)a[1])[1].Value.ToString() == "Name" ? table("DataType", "varchar", "Length", 40)
                                           : ((List<DBParam>)a[1])[1].Value.ToString() == "Amount" ? table("DataType", "decimal", "Length", 18) : table("DataType");

            Assert.Equal(40, SdlCache.UIColumnLength("SdUnitTest", "Name"));
            Assert.Equal(12, SdlCache.UIColumnLength("SdUnitTest", "Amount"));
            Assert.Equal(0, SdlCache.UIColumnLength("SdUnitTest", "Missing"));
            SdlCache.UIColumnLength("SdUnitTest", "Name");
            Assert.Equal(3, server.Calls.Count);
        }

        [Fact]
        public void TextsAreWrappedAndListsCutOff()
        {
            Assert.Equal("Cash Up 12:\nJohannes van\nder Merwe", SdlCache.WrapText("Cash Up 12: Johannes van der Merwe", 12));
            Assert.Equal("\nGin\nRum\n... and 1 more", SdlCache.GetCutOffLongString("\nGin\nRum\nTequila", "\n", 2));
        }

        static DataSet table(params object[] columnsAndValues)
        {
            var t = new DataTable();
            var row = new List<object>();
            for (int i = 0; i < columnsAndValues.Length; i += 2)
            {
                t.Columns.Add((string)columnsAndValues[i]);
                if (i + 1 < columnsAndValues.Length) row.Add(columnsAndValues[i + 1]);
            }
            if (row.Count > 0) t.Rows.Add(row.ToArray());
            var ds = new DataSet();
            ds.Tables.Add(t);
            return ds;
        }
    }
}
