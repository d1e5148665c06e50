/*
 * Checks that sequence numbers and the venue's POS import setup are written through LordaliaServer
 * and read back. The constructor switches SdlDB on and builds a fresh SdlCache before every test,
 * because xUnit makes a new instance for each one. The ServerFixture database is shared across
 * tests, so each test sets or deletes the rows it relies on.
 */
using System;
using Enterprise.Tests.Server;
using JalvaVel;
using ObvoTec;
using SdTypes;
using Xunit;

namespace Enterprise.Tests.JalvaVel
{
    /// <summary>The sequences and the POS file setup of the venue, kept through LordaliaServer.</summary>
    public class SdTypesObvoTecTests : IClassFixture<ServerFixture>
    {
        readonly ServerFixture f;

        public SdTypesObvoTecTests(ServerFixture pFixture)
        {
            f = pFixture;
            SdlDB.Active = true;
            new SdlCache(true);
        }

        [Fact]
        public void SequenceHandsOutItsValuesInStepsAndAnUnknownOneIsRefused()
        {
            // With NextValue 100 and Increment 5, the two calls return 100 and then 105, and the
            // stored next value becomes 110.
            f.Sql("INSERT INTO SsSequences (TableName,NextValue,Increment) VALUES ('SdInvoices',100,5)");
            Assert.Equal(new[] { 100, 105 }, new[] { cSequences.getNextValue("SdInvoices"), cSequences.getNextValue("SdInvoices") });
            Assert.Equal(110, f.Server.GetDataSet1("SELECT NextValue FROM SsSequences WHERE TableName='SdInvoices'").Tables[0].Rows[0][0]);
            // A table with no sequence row throws a plain Exception; Throws requires that exact
            // type, not a subtype.
            Assert.Throws<Exception>(() => cSequences.getNextValue("Nothing"));
        }

        [Fact]
        public void PosSetupIsSavedForTheVenueAndLoadedBack()
        {
            // The next SdPosSetup ID is set to 7 so that the PosSetupID of the saved row can be
            // checked.
            f.Sql("UPDATE SsSequences SET NextValue=7 WHERE TableName='SdPosSetup'");
            Assert.True(new PosInfo { FileTypeID = 1, Directory = @"C:\pos", Delimiter = ";", DateCol = 5, RecCol = 22, Port = 1700 }.SaveInfo());
            var info = new PosInfo();
            Assert.True(info.LoadAll());
            Assert.Equal(new object[] { 1, @"C:\pos", ";", 5, 22, 1700 }, new object[] { info.FileTypeID, info.Directory, info.Delimiter, info.DateCol, info.RecCol, info.Port });
            Assert.Equal(7, f.Server.GetDataSet1("SELECT PosSetupID FROM SdPosSetup WHERE VenueID=1").Tables[0].Rows[0][0]);
        }

        [Fact]
        public void PosSetupSavedAgainWithATabDelimiterKeepsIt()
        {
            var info = new PosInfo { FileTypeID = 1, Directory = @"C:\pos", Delimiter = ";", Port = 1700 };
            Assert.True(info.SaveInfo());
            // After the second save with a tab, loading must still return the whitespace
            // delimiter.
            info.Delimiter = "\t";
            Assert.True(info.SaveInfo());
            var loaded = new PosInfo();
            Assert.True(loaded.LoadAll());
            // The rows are removed right after loading, before the check, so the other tests start
            // without this setup row.
            f.Sql("DELETE FROM SdPosSetup");
            Assert.Equal("\t", loaded.Delimiter);
        }
    }
}
