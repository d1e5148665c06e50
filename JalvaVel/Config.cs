/*
 * Models the configuration as a DataSet of two tables whose columns are written as XML attributes:
 * one for application settings and one with a row per terminal. ConfigTable builds columns from
 * name strings and, with each derived table's NewRowFromBuilder, makes every row its typed row
 * class, which the indexer and the row properties rely on when they cast.
 */
using System;
using System.Data;

namespace JalvaVel
{
    /// <summary>
    /// The typed DataSet of Semper.config / Lordalia.config (namespace http://tempuri.org/Config.xsd): one
    /// AppSettings row (LordaliaServer address, database connection, reports path, local path, auto save)
    /// and a TerminalSettings row per bank terminal. Each column is an attribute of its row's element.
    /// </summary>
    public class Config : DataSet
    {
        /// <summary>
        /// Both tables are created with the set, so AppSettings and TerminalSettings never return
        /// null.
        /// </summary>
        private AppSettingsDataTable mAppSettings = new AppSettingsDataTable();
        private TerminalSettingsDataTable mTerminalSettings = new TerminalSettingsDataTable();

        public Config()
        {
            // These give the root element name and namespace of the XML; a file read back must use
            // the same namespace for its elements to map onto these tables.
            DataSetName = "Config";
            Namespace = "http://tempuri.org/Config.xsd";
            // AppSettings is added first, so it is Tables[0].
            Tables.Add(mAppSettings);
            Tables.Add(mTerminalSettings);
        }

        public AppSettingsDataTable AppSettings { get { return mAppSettings; } }
        public TerminalSettingsDataTable TerminalSettings { get { return mTerminalSettings; } }

        public class ConfigTable<TRow> : DataTable where TRow : DataRow
        {
            /// <summary>
            /// Each spec is a name with an optional colon suffix: "PortNumber:int" splits into two
            /// parts and gives an int column, "TerminalName" a string one; any suffix at all means
            /// int.
            /// </summary>
            protected ConfigTable(string pName, params string[] pColumns) : base(pName)
            {
                foreach (string col in pColumns)
                {
                    string[] nameType = col.Split(':');
                    Columns.Add(nameType[0], nameType.Length > 1 ? typeof(int) : typeof(string)).ColumnMapping = MappingType.Attribute;
                }
            }
            /// <summary>
            /// The cast holds only because each derived table's NewRowFromBuilder creates TRow; an
            /// index outside 0 to Count-1 throws.
            /// </summary>
            public TRow this[int index] { get { return (TRow)Rows[index]; } }
            /// <summary>
            /// Includes rows marked deleted until AcceptChanges runs.
            /// </summary>
            public int Count { get { return Rows.Count; } }
            protected override Type GetRowType() { return typeof(TRow); }
        }

        public class AppSettingsDataTable : ConfigTable<AppSettingsRow>
        {
            public AppSettingsDataTable() : base("AppSettings", "DBServerString", "ConnectionString", "ReportsPath", "LocalPath", "AutoSave") { }
            /// <summary>
            /// Values must follow column order; Rows.Add creates the row through NewRowFromBuilder,
            /// so the cast on the result holds.
            /// </summary>
            public AppSettingsRow AddAppSettingsRow(string DBServerString, string ConnectionString, string ReportsPath, string LocalPath, string AutoSave)
            {
                return (AppSettingsRow)Rows.Add(DBServerString, ConnectionString, ReportsPath, LocalPath, AutoSave);
            }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new AppSettingsRow(builder); }
        }

        public class TerminalSettingsDataTable : ConfigTable<TerminalSettingsRow>
        {
            public TerminalSettingsDataTable() : base("TerminalSettings", "TerminalName", "TerminalID", "PortNumber:int", "TerminalType", "TerminalURL") { }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new TerminalSettingsRow(builder); }
        }

        public class AppSettingsRow : DataRow
        {
            internal AppSettingsRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// The getters cast the stored value and throw InvalidCastException on DBNull; only
            /// DBServerString, ReportsPath and AutoSave have a null check.
            /// </summary>
            public string DBServerString { get { return (string)this["DBServerString"]; } set { this["DBServerString"] = value; } }
            public string ConnectionString { get { return (string)this["ConnectionString"]; } set { this["ConnectionString"] = value; } }
            public string ReportsPath { get { return (string)this["ReportsPath"]; } set { this["ReportsPath"] = value; } }
            public string LocalPath { get { return (string)this["LocalPath"]; } set { this["LocalPath"] = value; } }
            public string AutoSave { get { return (string)this["AutoSave"]; } set { this["AutoSave"] = value; } }
            public bool IsDBServerStringNull() { return IsNull("DBServerString"); }
            public bool IsReportsPathNull() { return IsNull("ReportsPath"); }
            public bool IsAutoSaveNull() { return IsNull("AutoSave"); }
        }

        public class TerminalSettingsRow : DataRow
        {
            internal TerminalSettingsRow(DataRowBuilder builder) : base(builder) { }
            public string TerminalName { get { return (string)this["TerminalName"]; } set { this["TerminalName"] = value; } }
            public string TerminalID { get { return (string)this["TerminalID"]; } set { this["TerminalID"] = value; } }
            /// <summary>
            /// PortNumber is the only int column; its unboxing cast throws on DBNull and no null
            /// check exists for it.
            /// </summary>
            public int PortNumber { get { return (int)this["PortNumber"]; } set { this["PortNumber"] = value; } }
            public string TerminalType { get { return (string)this["TerminalType"]; } set { this["TerminalType"] = value; } }
            public string TerminalURL { get { return (string)this["TerminalURL"]; } set { this["TerminalURL"] = value; } }
            public bool IsTerminalURLNull() { return IsNull("TerminalURL"); }
        }
    }
}
