/*
 * Applies database maintenance scripts: building an SdlDBMaint reads the venue ID and the highest
 * stored ScriptID, then has SdlDBScripts load the pending rows of SsScripts and run them against
 * that venue. Progress text from SdlDBScripts comes back through the static mExecFunc event into
 * updateText, which passes it on to mScriptMessage. A separate path imports scripts from an XML
 * file into SsScripts: updateDBScripts checks that the file exists, readXml parses it, and
 * saveToDB inserts each script whose ScriptID is not already stored. checkCleanStart empties
 * SsScripts whenever the row with ScriptID 0 is absent.
 */
using System;
using System.IO;
using System.Xml;
using System.Data.OleDb;

namespace JalvaVel
{
	/// <summary>
	/// Summary description for SdlDBMaint.
	/// </summary>
	public class SdlDBMaint
	{
		public delegate void scriptMessage( string txt );
		public event scriptMessage mScriptMessage;
		/// <summary>
		/// Holds one script while readXml parses it; saveToDB receives it once its sql_script
		/// element has been read.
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
		private SdlDBScripts mDBScripts=null;
		private string mPath=string.Empty;
		private string mScriptOutput=string.Empty;
		/// <summary>
		/// Stays -1 when SdVenues has no row with VenueID above zero, and executeScripts then puts
		/// -1 in place of #VENUEID#.
		/// </summary>
		private int mVenueID=-1;
		/// <summary>
		/// Highest ScriptID in SsScripts, or 0 when the table is empty.
		/// </summary>
		private int mLastScript=-1;

		// pListener, when given, gets the output of the scripts the constructor runs (mScriptMessage
		// can only be subscribed to after it has run them).
		public SdlDBMaint( scriptMessage pListener=null )
		{
			mDBScripts = new SdlDBScripts();
			// The listener is attached before any script runs, so it also receives the output
			// produced during construction.
			mScriptMessage += pListener;
			mVenueID = this.getVenueID();
			mLastScript = this.getLastScript();
			// mExecFunc is static, so this handler also receives messages from every other
			// SdlDBScripts instance, not only from mDBScripts.
			SdlDBScripts.mExecFunc += new SdlDBScripts.showExecStringFunc( this.updateText );
			// Pending scripts run from the constructor, once loadScripts has filled the array
			// (executeScripts returns at once on an empty one).
			mDBScripts.loadScripts();
			// This runs synchronously, but its final doMetaUpdate call starts a background thread,
			// so meta update messages can reach the listener after the constructor has returned,
			// and they arrive on that thread.
			mDBScripts.executeScripts( mVenueID );
		}

		//-----------------------------------------------------
		/// <summary>
		/// If there are no executed scripts, we delete ALL previous scripts 
		/// (should only happen with a complete reload of the database)
		/// </summary>
		private void checkCleanStart()
		{
			// The row with ScriptID 0 marks a database that already has script history; if that
			// row is missing, every SsScripts row is deleted, so the import starts again from an
			// empty table.
			int cnt = SdlDB.countRows( "SsScripts", "WHERE ScriptID=0" );
			if ( cnt <= 0 ) 
			{
				//nuke all the scripts
				OleDbConnection SQLcon=SdlDB.newConnection();
				SQLcon.Open();
				string cmdStr = "DELETE FROM SsScripts";
				OleDbCommand SQLcom=new OleDbCommand(cmdStr,SQLcon);
				SQLcom.ExecuteNonQuery();
				SQLcon.Close();
			}
		}

		//-----------------------------------------------------
		private bool updateDBScripts()
		{
			bool retVal=false;
			// The relative name is resolved against the process's current working directory, and a
			// missing file gives false without reading anything.
			string pathFile =  "UpdateDB.xml";

			if ( !File.Exists( pathFile ) )
			{
				return retVal;
			}
			retVal=this.readXml(pathFile);

			return retVal;
		}

		//---------------------------------------
		private bool readXml( string path ){

			bool retVal=false;
			int rowCount=0;

			XmlReader reader;
			// One struct is reused for every script in the file, so a field that a later script
			// leaves out keeps the value of the script before it.
			Scripts script= new Scripts();

			// With XmlResolver set to null, the reader does not fetch external DTDs or entities.
			reader = new XmlTextReader( path ) { XmlResolver = null };

			// Any node that has attributes sets mScriptID from its "id" attribute; if that
			// attribute is absent, Convert.ToInt32 of the null result gives 0.
			while ( reader.Read() ) 
			{
				//get the script ID attribute
				if ( reader.HasAttributes )
					script.mScriptID = Convert.ToInt32(reader.GetAttribute("id"));

				if (reader.NodeType == XmlNodeType.Element)
				{
					switch (reader.Name)
					{
						case "script_name" : script.mScriptName = reader.ReadString();
							break;
						case "program_version" : script.mProgramVersion = reader.ReadString();
							break;
						case "run_meta_update" : script.mMetaUpdate = Convert.ToBoolean(reader.ReadString());
							break;
						case "stop_on_error" : script.mStopOnError = Convert.ToBoolean(reader.ReadString());
							break;
						case "transaction_ident" : script.mTransactionIdent = Convert.ToInt32(reader.ReadString());
							break;
						// Saving is triggered here, so sql_script has to be the last child element
						// of each script; values that appear after it go to the next save.
						case "sql_script" : script.mScript = reader.ReadString();
							rowCount +=saveToDB(script);
							break;
						
					}
				}
			} // while

			// True only if at least one new row was inserted; a file whose scripts are all stored
			// already returns false.
			if ( rowCount > 0 )
				retVal = true;

			reader.Close();

			return retVal;
		}

		//---------------------------------------
		private void updateText(string txt){
				// Without a subscriber, the text is dropped.
				if( mScriptMessage != null )
						 mScriptMessage( txt );
		}

		//------------------------------
		private int saveToDB(Scripts pScript)
		{
			int existing = 0;
			string sqlcmd;
			string sqlWhere=" WHERE ScriptID="+pScript.mScriptID;
			OleDbCommand SQLCom;
			OleDbConnection SQLCon=SdlDB.newConnection();
			int saved=0;

			// A script is inserted only when no row has its ScriptID, so importing the same file
			// again changes nothing and returns 0.
			existing= SdlDB.countRows("SsScripts",sqlWhere );
			if ( existing == 0 ) 
			{
				try 
				{
					// The three ? markers are positional OleDb parameters, filled in order by
					// Name, ProgramVersion and Script.
					sqlcmd = "INSERT INTO SsScripts (ScriptID,Name,ProgramVersion,RunMetaUpdate,StopOnError,TransactionIdent,Script) VALUES ('" 
					+ SdlDB.SQLSetIdStr(pScript.mScriptID) + "',?,?,'" 
					+ SdlDB.SQLBoolean(pScript.mMetaUpdate) + "','" 
					+ SdlDB.SQLBoolean(pScript.mStopOnError) + "','"
					+ SdlDB.SQLSetIdStr(pScript.mTransactionIdent) + "',?)" ;

					SQLCon.Open();
					SQLCom = new OleDbCommand( sqlcmd,SQLCon);
					// These Add calls must stay in the same order as the ? markers; a null string
					// is stored as an empty one.
					SQLCom.Parameters.Add( "Name", OleDbType.VarWChar ).Value = pScript.mScriptName ?? "";
					SQLCom.Parameters.Add( "ProgramVersion", OleDbType.VarWChar ).Value = pScript.mProgramVersion ?? "";
					SQLCom.Parameters.Add( "Script", OleDbType.LongVarWChar ).Value = pScript.mScript ?? "";
					SQLCom.ExecuteNonQuery();
					SQLCon.Close();
					saved=1;
				}
				catch( Exception ee )
				{
					SQLCon.Close();
					// The connection is closed first, then the failure is thrown again with the
					// original exception kept as its inner exception.
					throw new Exception( ee.Message, ee );
				}
			}

			return saved;
		}

		//---------------------------------------
		private int getVenueID()
		{
			object val;
			int iRetVal = -1;

			string sqlExec;
			OleDbCommand SQLCom;
			OleDbConnection SQLCon=SdlDB.newConnection();

			SQLCon.Open();
			sqlExec = "SELECT TOP 1 VenueID FROM SdVenues WHERE VenueID>0";
			SQLCom = new OleDbCommand( sqlExec,SQLCon);
			val=SQLCom.ExecuteScalar();
			// The cast works only if the column comes back as a boxed Int32; DBNull or no row
			// leaves -1.
			if ( !(val==System.DBNull.Value || val==null ) ) iRetVal= (int)val;
			SQLCon.Close();

			return iRetVal;
		}

		//---------------------------------------
		private int getLastScript()
		{
			object val;
			int iRetVal = 0;

			string sqlExec;
			OleDbCommand SQLCom;
			OleDbConnection SQLCon=SdlDB.newConnection();

			SQLCon.Open();
			sqlExec = "SELECT TOP 1 ScriptID FROM SsScripts ORDER BY ScriptID DESC";
			SQLCom = new OleDbCommand( sqlExec,SQLCon);
			val=SQLCom.ExecuteScalar();
			// With ORDER BY ScriptID DESC, TOP 1 gives the highest ID; an empty table leaves 0.
			if ( !(val==System.DBNull.Value || val==null ) ) iRetVal= (int)val;
			SQLCon.Close();

			return iRetVal;
		}

	}
}
