/*
 * Updates the database by running the pending update scripts for this venue and passes their
 * output to listeners. On construction it finds the venue and the highest ScriptID recorded in
 * SsScripts. It then hooks updateText onto JalvaVel.SdlDBScripts' static mExecFunc and has
 * mDBScripts load the scripts and execute them for that venue. Separately, readXml reads
 * UpdateDB.xml into a Scripts value and hands each script to saveToDB, which inserts it into
 * SsScripts unless its ScriptID is already there. Each database step opens and closes its own
 * connection from Utils.newConnection.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using System.Xml;
using SBase;
using JalvaVel;


namespace BelraBex
{
    public class SdlDBMaint
    {
         #region Structs
        /// <summary>
        /// One script entry as read from UpdateDB.xml; its fields are written to the matching
        /// SsScripts columns by saveToDB.
        /// </summary>
        private struct Scripts
        {
            public int mScriptID;
            public string mScriptName;
            public string mProgramVersion;
            public bool mMetaUpdate;
            public bool mStopOnError;
            public int mTransactionIdent;
            public string mScript;
        }
        #endregion

        #region Fields
        JalvaVel.SdlDBScripts mDBScripts = null;
        private int mVenueID = -1;
        private string mPath = string.Empty;
        private string mScriptOutput = string.Empty;
        /// <summary>
        /// Stays -1 until the constructor sets it to the highest recorded ScriptID, or to 0 when
        /// SsScripts has no rows.
        /// </summary>
        private int mLastScript = -1;
        #endregion

        #region Constructors
        /// <summary>
        /// Runs the pending scripts; pListener, when given, gets their output (mScriptMessage can
        /// only be subscribed to after the constructor has run them).
        /// </summary>
        public SdlDBMaint(scriptMessage pListener = null)
        {
            mDBScripts = new JalvaVel.SdlDBScripts();
            // Attached before the scripts run, so this listener also receives the output of that
            // first run.
            mScriptMessage += pListener;

            this.mVenueID = getVenueID();
            this.mLastScript = this.getLastScript();

            // Hooked before executeScripts so that output produced during the run is relayed
            // through updateText to mScriptMessage.
            JalvaVel.SdlDBScripts.mExecFunc += new JalvaVel.SdlDBScripts.showExecStringFunc(updateText);

            mDBScripts.loadScripts();
            mDBScripts.executeScripts(mVenueID);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Make sure that the scripts are ready for a normal start-up
        /// </summary>
        private void checkCleanStart()
        {
            int lCount = Utils.CountRows("SsScripts", "WHERE ScriptID=0");

            // When SsScripts has no row with ScriptID 0, every row is deleted.
            if (lCount <= 0)
            {
                SqlCommand lComm;
                SqlConnection lCon = Utils.newConnection();
                lCon.Open();

                lComm = new SqlCommand("DELETE FROM SsScripts", lCon);
                lComm.ExecuteNonQuery();

                lCon.Close();
            }

        }

        private bool updateDBScripts()
        {
            bool done = false;

            string fileName = "UpdateDB.xml";

            // The relative name is resolved against the process's current directory; a missing
            // file gives false without touching the database.
            if (!File.Exists(fileName))
                return done;

            done = readXml(fileName);

            return done;
        }

        private bool readXml(string path)
        {
            bool done = false;
            int upCount = 0;

            SdlDBMaint.Scripts lSQl = new SdlDBMaint.Scripts();

            // With no resolver, external DTDs and entities named in the file are not fetched.
            XmlReader reader = new XmlTextReader(path) { XmlResolver = null };

            // The same struct is reused for every script, so a field missing from a later entry
            // keeps the earlier entry's value.
            while (reader.Read())
            {
                //The script id is an attribute
                if (reader.HasAttributes)
                    lSQl.mScriptID = Convert.ToInt32(reader.GetAttribute("id"));

                //Process the elements
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.Name)
                    {
                        case "script_name":
                            lSQl.mScriptName = reader.ReadString();
                            break;
                        case "program_version":
                            lSQl.mProgramVersion = reader.ReadString();
                            break;
                        case "run_meta_update":
                            // Convert.ToBoolean accepts "true" or "false" in any case; any other
                            // text throws FormatException.
                            lSQl.mMetaUpdate = Convert.ToBoolean(reader.ReadString());
                            break;
                        case "stop_on_error":
                            lSQl.mStopOnError = Convert.ToBoolean(reader.ReadString());
                            break;
                        case "transaction_ident":
                            lSQl.mTransactionIdent = Convert.ToInt32(reader.ReadString());
                            break;
                        case "sql_script":
                            // Saving happens on sql_script, so that element must come after the
                            // other fields of its entry. A struct copy of the entry is passed to
                            // saveToDB.
                            lSQl.mScript = reader.ReadString();

                            upCount += this.saveToDB(lSQl);
                            break;
                    }
                }
            }

            // True only when at least one new script was inserted. A file whose scripts are all
            // already stored gives false.
            if (upCount > 0)
                done = true;

            reader.Close();

            return done;
        }

        /// <summary>
        /// Pass the script output on to the listeners
        /// </summary>
        private void updateText(string txt)
        {
            // Checked because invoking an event with no subscribers would throw
            // NullReferenceException.
            if (mScriptMessage != null)
                mScriptMessage(txt);

        }

        /// <summary>
        /// Save the new sql script to the database for execution
        /// </summary>
        private int saveToDB(SdlDBMaint.Scripts pSQL)
        {
            int recs = 0;
            string sql, crit;
            SqlCommand lComm;

            SqlConnection lCon = Utils.newConnection();
            int updated = 0;

            //Check if the script has already been executed
            crit = " WHERE ScriptID=" + pSQL.mScriptID;
            recs = Utils.CountRows("SsScripts", crit);

            // A ScriptID that is already stored is skipped, so reading the same file twice adds
            // nothing. The method returns 0 in that case.
            if (recs == 0)
            {
                try
                {
                    sql = "INSERT INTO SsScripts (ScriptID,Name,ProgramVersion,RunMetaUpdate,StopOnError,TransactionIdent,Script) VALUES (";
                    sql += "'" + Utils.SQLSetIdStr(pSQL.mScriptID);
                    sql += "',@Name";
                    sql += ",@ProgramVersion";
                    sql += ",'" + Utils.SQLBoolean(pSQL.mMetaUpdate);
                    sql += "','" + Utils.SQLBoolean(pSQL.mStopOnError);
                    sql += "','" + Utils.SQLSetIdStr(pSQL.mTransactionIdent);
                    sql += "',@Script)";


                    lCon.Open();
                    lComm = new SqlCommand(sql, lCon);
                    // Null text fields are stored as empty strings.
                    lComm.Parameters.AddWithValue("@Name", pSQL.mScriptName ?? string.Empty);
                    lComm.Parameters.AddWithValue("@ProgramVersion", pSQL.mProgramVersion ?? string.Empty);
                    lComm.Parameters.AddWithValue("@Script", pSQL.mScript ?? string.Empty);
                    lComm.ExecuteNonQuery();

                    lCon.Close();
                    updated = 1;
                }
                catch (Exception SdlDBMaint)
                {
                    lCon.Close();
                    throw new Exception(SdlDBMaint.Message, SdlDBMaint);
                }
            }

            return updated;
        }

        /// <summary>
        /// Lookup the VenueID
        /// </summary>
        private int getVenueID()
        {
            object venID;
            int venueID = -1;
            string sql;
            SqlCommand lComm;
            SqlConnection lCon = Utils.newConnection();

            lCon.Open();
            sql = "SELECT TOP 1 VenueID FROM SdVenues WHERE VenueID>0";

            lComm = new SqlCommand(sql, lCon);
            venID = lComm.ExecuteScalar();
            // ExecuteScalar gives null when there is no row and DBNull when the column is null;
            // both leave the result at -1.
            if (venID != DBNull.Value && venID != null)
                venueID = (int)venID;

            lCon.Close();

            return venueID;
        }

        /// <summary>
        /// Check when last the database was updated
        /// </summary>
        private int getLastScript()
        {
            object lLast;
            int lScript = 0;
            string lSQL;
            SqlCommand lComm;
            SqlConnection lCon = Utils.newConnection();

            lCon.Open();
            lSQL = "SELECT TOP 1 ScriptID FROM SsScripts ORDER BY ScriptID DESC";

            lComm = new SqlCommand(lSQL, lCon);
            lLast = lComm.ExecuteScalar();
            // An empty SsScripts gives 0. For example, rows 3, 7 and 12 give 12.
            if (lLast != DBNull.Value && lLast != null)
                lScript = (int)lLast;

            lCon.Close();

            return lScript;
        }
        #endregion

        #region Events
        /// <summary>
        /// Raised by updateText with each piece of script output.
        /// </summary>
        public event scriptMessage mScriptMessage;
        public delegate void scriptMessage(string txt);
        #endregion
    }
}
