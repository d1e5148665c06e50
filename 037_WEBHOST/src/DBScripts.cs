/*
 * Brings the SsScripts table to its current columns, fills it with SQL scripts read from
 * UpdateDB.xml next to the executable, and then runs the stored scripts for a venue.
 * UpdateDBScripts drives the sequence: it alters the schema, clears the table when no ScriptID 0
 * row exists, then calls readXml. readXml calls saveToDB once per sql_script element, and
 * runScripts runs only when readXml reports at least one save. The outcome is held in the static
 * mResponse, which runScripts also writes.
 */
using SBase;
using JalvaVel;
using System;
using System.Data.Common;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using System.IO;
using System.Xml;
using BelraBex;


namespace WEBHOST
{
  public class DBScripts
  {
    /// <summary>
    /// Success means scripts were saved and none failed to run; Restart is set only when scripts
    /// were loaded and all executed.
    /// </summary>
    public struct Response
    {
      public bool Success;
      public bool Restart;
    }

    static Response mResponse;

    public static Response UpdateDBScripts(int pVenueID)
    {
      mResponse = new Response();
      try
      {
        using (IDatabase db = DatabaseHandler.GetDatabaseHandler(""))
        {
          // When ReplicationOnly is missing, StopOnError is renamed to it and the other columns
          // are dropped, each default constraint before its column. Any failure is logged and the
          // update carries on.
          db.CreateCommand(@"IF COL_LENGTH('SsScripts','ReplicationOnly') IS NULL BEGIN EXEC SP_RENAME 'SsScripts.StopOnError', 'ReplicationOnly', 'COLUMN'; ALTER TABLE SsScripts DROP DF_SsScripts_RunMetaUpdate; ALTER TABLE SsScripts DROP DF_SsScripts_TransactionIdent; ALTER TABLE SsScripts DROP COLUMN RunMetaUpdate; ALTER TABLE SsScripts DROP COLUMN ProgramVersion; ALTER TABLE SsScripts DROP COLUMN TransactionIdent; END", null);
          db.SetCommandTimeout(0);
          db.ExecuteNonQuery();
        }
      }
      catch (Exception e)
      {
        Utils.WriteLog(e, Utils.LogType.Fatal);
      }
      // Without a ScriptID 0 row, every row is deleted so each script is inserted again from the
      // XML.
      if (Utils.CountRows("SsScripts", "WHERE ScriptID=0") <= 0)
      {
        using (IDatabase db = DatabaseHandler.GetDatabaseHandler(""))
        {
          db.CreateCommand("DELETE FROM SsScripts", null);
          db.SetCommandTimeout(0);
          db.ExecuteNonQuery();
        }
      }
      
      var scriptFile = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "UpdateDB.xml");
      if (!File.Exists(scriptFile))
      {
        Utils.WriteLog("Error executing scripts", Utils.LogType.Fatal);
        // Both Success and Restart are still false here.
        return mResponse;
      }
      mResponse.Success = readXml(scriptFile);
      if(mResponse.Success)
        runScripts(pVenueID);

      return mResponse;
    }

    private static bool readXml(string pPath)
    {
      int added = 0;

      var reader = XmlReader.Create(pPath);

      var scriptInfo = new BelraBex.Structs.DBScriptInfo();
      while (reader.Read())
      {
        // An element with attributes starts a new script record; a missing id attribute gives 0,
        // since Convert.ToInt32 turns null into 0.
        if (reader.HasAttributes)
        {
          scriptInfo = new BelraBex.Structs.DBScriptInfo();
          scriptInfo.mScriptID = Convert.ToInt32(reader.GetAttribute("id"));
        }
        if (reader.NodeType == XmlNodeType.Element)
        {
          switch (reader.Name)
          {
            case "script_name":
              scriptInfo.mName = reader.ReadString(); 
              break;
            case "replication_only":
              scriptInfo.mReplicationOnly = Convert.ToBoolean(reader.ReadString()); 
              break;
            case "sql_script":
              // script_name must come before sql_script in a record, because the name is trimmed
              // here and the record is saved at once.
              if (scriptInfo.mName.Length > 50)
                scriptInfo.mName = scriptInfo.mName.Substring(0, 50);
              scriptInfo.mScript = reader.ReadString();
              added += saveToDB(scriptInfo);
              break;
            default:
              break;
          }
        }
      }

      reader.Close();

      // added also counts inserts skipped by IF NOT EXISTS, so true only means some sql_script
      // element was written without error.
      return added > 0;
    }

    private static void runScripts(int pVenueID)
    {
      BelraBex.SdlDBScripts scripts = new BelraBex.SdlDBScripts();
      var count = scripts.LoadScripts();
      if (count > 0)
      {
        // A failed execution clears Success and leaves Restart false.
        if (!scripts.ExecuteScripts(pVenueID))
        {
          mResponse.Success = false;
          return;
        }
        mResponse.Restart = true;
        return;
      }
      mResponse.Restart = false;
    }

    private static string sqlText(string pValue)
    {
      if (pValue == null)
        return "";
      // Doubling quotes keeps the value inside a T-SQL string literal, so it's becomes it''s.
      return pValue.Replace("'", "''");
    }

    private static int saveToDB(BelraBex.Structs.DBScriptInfo pScript)
    {
      int saved = 0;
      try
      {
        // The insert is skipped when the ScriptID already exists, so rereading the same XML adds
        // no duplicates.
        String strSQL = @"IF NOT EXISTS (SELECT * FROM " +
                "SsScripts WHERE ScriptID=" + pScript.mScriptID.ToString() + ") BEGIN INSERT INTO SsScripts " +
                @"(ScriptID,Name,ReplicationOnly,Script)" +
                "VALUES " +
                "('" + SdlDB.SQLSetIdStr(pScript.mScriptID) + "'" + "," +
                "'" + sqlText(pScript.mName) + "'" + "," +
                "'" + SdlDB.SQLBoolean(pScript.mReplicationOnly) + "'" + "," +
                "'" + sqlText(pScript.mScript) + "') END";
        using (IDatabase db = DatabaseHandler.GetDatabaseHandler(""))
        {
          db.CreateCommand(strSQL, null);
          db.SetCommandTimeout(0);
          db.ExecuteNonQuery();
          saved = 1;
        }
      }
      catch (Exception e)
      {
        Utils.WriteLog(e, Utils.LogType.Fatal);
        // The rethrown exception leaves readXml and then UpdateDBScripts, unlike the schema step's
        // errors, which are only logged.
        throw new Exception(e.Message, e);
      }
      return saved;
    }
  }
}
