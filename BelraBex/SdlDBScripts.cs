using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using SBase;

namespace BelraBex
{
    /// <summary>
    /// The server's runner of the database update scripts in SsScripts (stored there from UpdateDB.xml): loads the
    /// scripts not yet executed, runs them for a venue and records each one's outcome, and has the database bring its
    /// metadata up to date (its stored procedures MetaUpdate, then MetaReindex).
    /// </summary>
    public class SdlDBScripts
    {
        public List<Structs.DBScriptInfo> Scripts { get; set; } = new List<Structs.DBScriptInfo>();

        /// <summary>Loads the scripts not yet executed, by ScriptID, and answers how many there are.</summary>
        public int LoadScripts()
        {
            Scripts = new List<Structs.DBScriptInfo>();
            using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
            {
                db.CreateCommand("SELECT ScriptID,Name,ReplicationOnly,Script FROM SsScripts WHERE ISNULL(Executed,0)=0 ORDER BY ScriptID");
                using (DbDataReader dr = db.ExecuteReader())
                    while (dr.Read())
                        Scripts.Add(new Structs.DBScriptInfo { mScriptID = db.SQLGetId(dr, 0), mName = db.SQLGetString(dr, 1), mReplicationOnly = !dr.IsDBNull(2) && db.SQLGetBoolean(dr, 2), mScript = db.SQLGetString(dr, 3) });
            }
            return Scripts.Count;
        }

        /// <summary>
        /// Runs the loaded scripts, #VENUEID# in them replaced by the venue, and marks each executed with its time and
        /// error; then runs the meta update. False when a script failed.
        /// </summary>
        public bool ExecuteScripts(int pVenueID)
        {
            bool allRan = true;
            foreach (Structs.DBScriptInfo script in Scripts)
            {
                string error = string.Empty;
                try
                {
                    using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
                    {
                        db.CreateCommand(script.mScript.Replace("#VENUEID#", pVenueID.ToString()));
                        db.SetCommandTimeout(0);
                        db.ExecuteNonQuery();
                    }
                }
                catch (Exception e)
                {
                    error = e.Message.Length > 245 ? e.Message.Substring(0, 245) : e.Message;
                    allRan = false;
                }
                using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
                {
                    db.CreateCommand("UPDATE SsScripts SET Executed=1,ExecDate=@ExecDate,ErrorMessage=@ErrorMessage WHERE ScriptID=@ScriptID");
                    db.AddParameter("@ExecDate", DbType.DateTime, DateTime.Now, ParameterDirection.Input);
                    db.AddParameter("@ErrorMessage", DbType.String, error, ParameterDirection.Input);
                    db.AddParameter("@ScriptID", DbType.Int32, script.mScriptID, ParameterDirection.Input);
                    db.ExecuteNonQuery();
                }
            }
            if (Scripts.Count > 0)
                DoMetaUpdate();
            return allRan;
        }

        /// <summary>
        /// Runs the database's MetaUpdate and, when it changed rows, MetaReindex. A database without them is logged
        /// and answers false.
        /// </summary>
        public bool DoMetaUpdate()
        {
            try
            {
                using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
                {
                    db.CreateCommand("EXEC MetaUpdate");
                    db.SetCommandTimeout(1200);
                    if (db.ExecuteNonQuery() <= 0)
                        return false;
                    db.CreateCommand("EXEC MetaReindex");
                    db.ExecuteNonQuery();
                }
                return true;
            }
            catch (Exception e)
            {
                Utils.WriteLog(e, Utils.LogType.Error);
                return false;
            }
        }
    }
}
