using System;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Enterprise.Tests.Server;
using JalvaVel;
using Xunit;
using static Enterprise.Tests.RESSetup.SetupServer;

namespace Enterprise.Tests.RESSetup
{
    /// <summary>The operations the setup screens added to the contract, on LordaliaServer itself: what a screen saves is read back.</summary>
    public class ServerSaveTests : IClassFixture<ServerFixture>, IDisposable
    {
        private static readonly FieldInfo mServer = typeof(SdlDB).GetField("mDBServer", BindingFlags.NonPublic | BindingFlags.Static);
        private readonly object mOld = mServer.GetValue(null);
        private readonly ServerFixture f;

        public ServerSaveTests(ServerFixture pFixture)
        {
            f = pFixture;
            mServer.SetValue(null, f.Server);
        }

        public void Dispose() { mServer.SetValue(null, mOld); }

        [Fact]
        public void KeyCardSettingsAndARateAreStoredByTheServer()
        {
            using (global::BelsaTro.KeyCardSetup setup = new global::BelsaTro.KeyCardSetup())
            {
                setup.Show();
                Find<ComboBox>(setup).SelectedIndex = 4;
                Find<TextBox>(setup).Text = "10.0.0.9";
                Find<NumericUpDown>(setup).Value = 3001;
                Click(setup, "Save");
            }
            var venue = f.Server.GetActiveVenue();
            Assert.Equal(new object[] { 4, "10.0.0.9", 3001, "Hill Lodge", "14:00" }, new object[] { venue.KeyCardProvider, venue.KeyCardHostName, venue.KeyCardPortNumber, venue.Name, venue.TimeArrive });

            using (SulUtils.SuhForeignExchange forex = new SulUtils.SuhForeignExchange())
            {
                forex.Show();
                ((DataTable)Find<DataGridView>(forex).DataSource).Rows.Add(null, "Euro", "€", 0.052m);
                Click(forex, "Save");
            }
            Assert.Equal(0.052m, f.Server.LoadAllCurrencies().Single(c => c.Name == "Euro").ExchangeRate);
        }
    }
}
