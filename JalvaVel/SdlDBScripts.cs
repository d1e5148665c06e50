/*
 * Runs pending SQL maintenance scripts from SsScripts. loadScripts must be called first: it fills
 * mScripts with the unexecuted rows whose ProgramVersion is not above SdlDB.Version, in ScriptID
 * order. executeScripts then drops constraints, runs each script on one connection, and writes the
 * results back through updateExecutions at every change of transaction ident or program version
 * and once more at the end. Finally it calls doMetaUpdate, which runs the MetaUpdate and
 * MetaReindex stored procedures on a background thread. Progress and the final result are reported
 * through the static mExecFunc and mDoneExecFunc events.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Threading;

namespace JalvaVel
{
	/// <summary>
	/// Summary description for SdlDBScripts.
	/// </summary>
	public class SdlDBScripts
	{
		//--------------------------------------------------------------------
		public struct DBScriptInfo
		{
			public int	mScriptID;
			public string mName;
			public string mProgVersion;
			public bool	mRunMetaUpdate;
			public bool mStopOnError;
			/// <summary>
			/// Set to true after a failure as well as after a success, so a failed script is
			/// written back as executed together with its error message.
			/// </summary>
			public bool mExecuted;
			public bool	mWritten;
			public DateTime	mDateExecuted;
			public string mErrorMessage;
			public int	mTransactionIdent;
			public string mScript;
		}
		//--------------------------------------------------------------------
		public delegate void showExecStringFunc( string str );
		/// <summary>
		/// Static, so every instance reports through the same subscribers.
		/// </summary>
		public static event showExecStringFunc mExecFunc=null;

		//--------------------------------------------------------------------
		public delegate void finishExecFunc( bool retval );
		public static event finishExecFunc mDoneExecFunc=null;
		//--------------------------------------------------------------------

		private Thread mMaintenanceThread=null;
		/// <summary>
		/// Set on the calling thread by doMetaUpdate and cleared on the worker thread by
		/// finishedMetaUpdate; while it is true, further doMetaUpdate calls are refused.
		/// </summary>
		private bool mMetaUpdateRunning=false;
		private bool mMetaUpdateRetval=false;
		private SulWaitDiag mWaitDiag=null;
		/// <summary>
		/// Stays null until loadScripts finds at least one pending row; a later call that finds
		/// none leaves the previous array in place.
		/// </summary>
		private DBScriptInfo[] mScripts=null;

		//--------------------------------------------------------------------
		public DBScriptInfo[] Scripts { get { return mScripts; } }

		//--------------------------------------------------------------------
		public SdlDBScripts()
		{
		}
		//--------------------------------------------------------------------
		public int loadScripts()
		{
			string SQLstr;
			int ii;
			int nCount;

			OleDbConnection SQLcon=SdlDB.newConnection();

			// The same WHERE clause is used for the count and for the SELECT, so the array size
			// matches the rows read unless the table changes between the two queries.
			SQLstr="WHERE Executed=" + SdlDB.SQLBoolean(false) + " AND ProgramVersion<='" + SdlDB.Version + "'";
			nCount = SdlDB.countRows( "SsScripts", SQLstr );
			if ( nCount <= 0 ) return 0;

			try
			{
				mScripts = new DBScriptInfo[ nCount ];

				SQLstr="SELECT ScriptID,Name,ProgramVersion,RunMetaUpdate,StopOnError,TransactionIdent,Script FROM SsScripts " + SQLstr + " ORDER BY ScriptID";
				OleDbCommand SQLcom=new OleDbCommand(SQLstr,SQLcon);
				SQLcon.Open();
				OleDbDataReader dr=SQLcom.ExecuteReader();
				// The loop stops at whichever runs out first, nCount or the reader's rows, so
				// extra rows are ignored and missing ones leave default entries.
				for( ii=0; ii<nCount && dr.Read(); ii++ )
				{
					mScripts[ ii ].mScriptID= dr.GetInt32(0);
					mScripts[ ii ].mName= dr.GetString(1);
					mScripts[ ii ].mProgVersion= dr.GetString(2);
					mScripts[ ii ].mRunMetaUpdate= dr.GetBoolean(3);
					mScripts[ ii ].mStopOnError= dr.GetBoolean(4);
					mScripts[ ii ].mTransactionIdent= dr.GetInt32(5);
					mScripts[ ii ].mScript= dr.GetString(6);
					// This is only a placeholder time; executeScripts replaces it when the script
					// succeeds.
					mScripts[ ii ].mDateExecuted= DateTime.Now;
					mScripts[ ii ].mExecuted=false;
					mScripts[ ii ].mErrorMessage="";
					mScripts[ ii ].mWritten=false;
				}
				dr.Close();
				SQLcon.Close();
			}
			catch( Exception ee )
			{
				SQLcon.Close();
				// A NULL in any string column makes GetString throw, and that failure surfaces
				// here under a generic message with the original exception kept as the inner
				// exception.
				throw new Exception( "SdlDBScripts : Error in SsScripts table, could not read all DB Scripts...", ee );
			}
			return nCount;
		}
		//--------------------------------------------------------------------
		/// <summary>
		/// updates which scripts are written to the database
		/// </summary>
		/// <param name="SQLcon"></param>
		private void updateExecutions( OleDbConnection SQLcon )
		{
			string SQLstr;

			for ( int ii=0; ii<this.mScripts.Length; ii++ )
			{
				if ( !this.mScripts[ii].mWritten )
				{
					// Scripts that were never run (for example after a stop-on-error break) have
					// neither flag set, are not written, and are loaded again on the next run.
					if ( this.mScripts[ii].mExecuted || this.mScripts[ii].mErrorMessage.Length>0 )
					{
						try 
						{
							if ( mExecFunc!=null ) mExecFunc("\nUpdating Script " + this.mScripts[ii].mScriptID);
							// Error text is cut to its first 245 characters before it is stored.
							if ( this.mScripts[ii].mErrorMessage.Length>245 )
								this.mScripts[ii].mErrorMessage = this.mScripts[ii].mErrorMessage.Substring(0, 245);
							SQLstr="UPDATE SsScripts SET Executed=" + SdlDB.SQLBoolean(this.mScripts[ii].mExecuted) + ",ExecDate=?,ErrorMessage=" + SdlDB.SQLString(this.mScripts[ii].mErrorMessage,true) + " WHERE ScriptID=" + this.mScripts[ii].mScriptID;
							OleDbCommand SQLcom=new OleDbCommand(SQLstr,SQLcon);
							// The execution time goes in as a typed Date parameter for the single
							// ? marker.
							SQLcom.Parameters.Add( "ExecDate", OleDbType.Date ).Value=mScripts[ii].mDateExecuted;
							SQLcom.ExecuteNonQuery();
							// Marking the script as written keeps later calls from writing it
							// again; if the update fails, the flag stays false, so the final call
							// in executeScripts retries it.
							this.mScripts[ii].mWritten=true;
						}
						catch( Exception ee )
						{
							if ( mExecFunc!=null ) mExecFunc("\nError=" + ee.Message);
						}
					}
				}
			}
		}
		//--------------------------------------------------------------------
		/// <summary>
		/// starts doing the meta update in a different thread
		/// only call this from the main thread!
		/// </summary>
		/// <returns>true to indicate that thread has started</returns>
		public bool doMetaUpdate()
		{
			// Returns false at once while a meta update is already running.
			if ( this.mMetaUpdateRunning ) return false;

			if ( mExecFunc!=null ) mExecFunc("\nUpdating MetaData,  please wait...");

			this.mMetaUpdateRunning=true;

			mMaintenanceThread = new Thread( new ThreadStart(runMetaUpdate ) );
			// As a background thread, it does not keep the process alive at exit.
			mMaintenanceThread.IsBackground = true;
			mMaintenanceThread.Start();

			// The thread has only just started, so this is the result of the previous completed
			// run (false before any run), not the result of this one.
			return mMetaUpdateRetval;
		}
		//------------------------------------------------------
		private void finishedMetaUpdate( bool retval )
		{
			if ( mWaitDiag!=null )
			{
				mWaitDiag.kill();
				mWaitDiag=null;
			}
			if ( mExecFunc!=null ) mExecFunc("\nFinished MetaUpdate...\n");

			this.mMetaUpdateRetval = retval;
			// The running flag is cleared before mDoneExecFunc is raised, so a handler can start
			// another meta update.
			this.mMetaUpdateRunning = false;
			if ( mDoneExecFunc!=null ) mDoneExecFunc( mMetaUpdateRetval );
		}
		//------------------------------------------------------
		private void runMetaUpdate()
		{
			bool retval=true;

			OleDbConnection SQLconMeta=SdlDB.newConnection();
			try
			{
				this.mWaitDiag = new SulWaitDiag("Running MetaUpdate, please wait...", "MetaUpdate" );

				SQLconMeta.Open();

				OleDbCommand SQLcomMeta=new OleDbCommand("MetaUpdate",SQLconMeta);
				SQLcomMeta.CommandType=CommandType.StoredProcedure;
				SQLcomMeta.CommandTimeout=1200;
				// Success means MetaUpdate reported more than zero affected rows; any other count
				// skips the reindex and returns false.
				if ( SQLcomMeta.ExecuteNonQuery() > 0 )
				{
					retval=true;
				}
				else
					retval=false;

				if ( retval )
				{
					if ( mExecFunc!=null ) mExecFunc("\nReindexing,  please wait...");
					if ( this.mWaitDiag!=null )
						this.mWaitDiag.changeLabel("Running Reindex, please wait...");

					SQLcomMeta=new OleDbCommand("MetaReindex",SQLconMeta);
					SQLcomMeta.CommandType=CommandType.StoredProcedure;
					SQLcomMeta.CommandTimeout=1200;
					SQLcomMeta.ExecuteNonQuery();
				}
				SQLconMeta.Close();
				// Called on the worker thread, so the wait dialog is closed and mDoneExecFunc is
				// raised from that thread.
				finishedMetaUpdate( retval );
			}
			catch ( Exception ee )
			{
				SQLconMeta.Close();
				// When the procedures fail, mDoneExecFunc(false) is raised before the error text
				// is sent.
				finishedMetaUpdate( false );
				// This runs on a background thread, where nothing catches an exception, so the
				// error is reported through the exec callback instead.
				if ( mExecFunc!=null ) mExecFunc("\nCould not MetaUpdate database...\n" + ee.Message );
			} 
		}

		//--------------------------------------------------------------------
		public bool executeScripts ( int venueID )
		{
			string SQLstr;
			string curProgVersion="";
			bool retval=true;
			int trackboundry=-1;

			int ii=-1;

			// With nothing loaded it returns true and starts no meta update.
			if ( mScripts==null || mScripts.Length<=0 ) return true;

			OleDbConnection SQLcon=SdlDB.newConnection();
			SQLcon.Open();

			try
			{
				// drop all the constraints first
				SQLstr="exec MetaDropConstraints";
				OleDbCommand SQLcom=new OleDbCommand(SQLstr,SQLcon);
				if ( mExecFunc!=null ) mExecFunc("\nDropping constraints...");
				SQLcom.ExecuteNonQuery();
			}
			catch( Exception ee )
			{
				// A failure to drop constraints is only reported; the scripts still run.
				if ( mExecFunc!=null ) mExecFunc("\nException " + ee.Message );
			}

			for ( ii=0; ii<mScripts.Length; ii++ )
			{
				try 
				{
					if ( ii==0 ) 
					{
						trackboundry = mScripts[ii].mTransactionIdent;
						curProgVersion = mScripts[ii].mProgVersion;
					}
					else
					{
						// When the transaction ident or the program version changes, the results
						// gathered so far are written out; for example, idents 1, 1, 2 write the
						// first two scripts just before the third one runs.
						if ( trackboundry !=  mScripts[ii].mTransactionIdent || curProgVersion != mScripts[ii].mProgVersion )
						{
							trackboundry = mScripts[ii].mTransactionIdent;
							curProgVersion = mScripts[ii].mProgVersion;
							if ( mExecFunc!=null ) mExecFunc( "\nCommitting...");
							this.updateExecutions(SQLcon);
						}
					}

					// Each #VENUEID# marker in the script text is replaced with the venue ID
					// passed in.
					SQLstr=this.mScripts[ii].mScript.Replace("#VENUEID#",venueID.ToString());
					OleDbCommand SQLcom=new OleDbCommand(SQLstr,SQLcon);
					// Each script gets 120 seconds before the command times out.
					SQLcom.CommandTimeout=120;
					if ( mExecFunc!=null ) mExecFunc("\nRunning Script " + this.mScripts[ii].mScriptID + " - \"" + SQLstr + "\"");
					SQLcom.ExecuteNonQuery();

					mScripts[ii].mDateExecuted = DateTime.Now;
					mScripts[ii].mExecuted=true;
				}
				catch( Exception ee )
				{
					// error in SQL Statement
					mScripts[ii].mExecuted=true;
					mScripts[ii].mErrorMessage = ee.Message;

					// stop if we have to...
					if ( mScripts[ii].mStopOnError )
					{
						// Only a script marked stop-on-error ends the loop and makes the result
						// false; any other failure is recorded and the loop continues.
						retval=false;
						break;
					}
				}
			}// for each script...

			// Writes the scripts run since the last boundary, along with any whose earlier write
			// failed.
			updateExecutions( SQLcon );
			SQLcon.Close();

			// The meta update starts whether or not the scripts succeeded, and executeScripts
			// returns without waiting for it.
			this.doMetaUpdate();

			return retval;
		}

	}
}
