using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using JalvaVel;
using ObvoTec;
using SdTypes;
using Xunit;

namespace Enterprise.Tests.JalvaVel
{
    public class SdTypesObvoTecTests
    {
        static DataSet rows(string[] columns, params object[][] values)
        {
            var t = new DataTable();
            foreach (var c in columns) t.Columns.Add(c, typeof(object));
            foreach (var v in values) t.Rows.Add(v);
            var ds = new DataSet();
            ds.Tables.Add(t);
            return ds;
        }

        [Fact]
        public void SequenceRetriesWhenAnotherUserTookTheValue()
        {
            var server = FakeServer.Install();
            var stored = new Queue<int>(new[] { 100, 105 });
            var updates = new List<string>();
            server.Ops["GetDataSet1"] = a => rows(new[] { "NextValue", "Increment" }, new object[] { stored.Dequeue(), 5 });
            server.Ops["SetDataSet1"] = a => { updates.Add((string)a[0]); return updates.Count - 1; };

            Assert.Equal(105, cSequences.getNextValue("SdPosSetup"));
            Assert.EndsWith("SET NextValue = 110 WHERE TableName='SdPosSetup' AND NextValue=105", updates[1]);
        }

        [Fact]
        public void UnknownSequenceIsRefused()
        {
            FakeServer.Install().Ops["GetDataSet1"] = a => rows(new[] { "NextValue", "Increment" });
            Assert.Throws<Exception>(() => cSequences.getNextValue("Nothing"));
        }

        [Fact]
        public void PosSetupNeedsAnActiveDatabase()
        {
            SdlDB.Active = false;
            var info = new PosInfo { Port = 77 };
            Assert.False(info.LoadAll());
            Assert.False(info.SaveInfo());
            Assert.Equal(77, info.Port);
        }

        [Fact]
        public void PosSetupLoadsByColumnAndDefaultsThePort()
        {
            var server = FakeServer.Install();
            var values = new object[23];
            for (int i = 0; i < 22; i++) values[i] = i + 1;
            values[2] = @"C:\pos"; values[3] = ";"; values[22] = DBNull.Value;
            server.Ops["GetDataSet1"] = a => rows(new string[23].Select((c, i) => "c" + i).ToArray(), values);
            SdlDB.Active = true;
            try
            {
                var info = new PosInfo();
                Assert.True(info.LoadAll());
                Assert.Equal(new object[] { 1, @"C:\pos", 5, 22, 1600 }, new object[] { info.FileTypeID, info.Directory, info.DateCol, info.RecCol, info.Port });
            }
            finally { SdlDB.Active = false; }
        }
    }
}
