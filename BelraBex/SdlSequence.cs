/*
 * Hands out ids from SsSequences, found by table name or by sequence id. Each getNextValue reads
 * NextValue and Increment and writes NextValue plus Increment, using an update that only matches
 * while NextValue still holds the value read. It retries when that update matches nothing and
 * returns the value read. It opens a closed connection and closes it again only in that case, and
 * throws for an unknown sequence.
 */
namespace BelraBex {
	using System;
	using System.Data.OleDb;
	using JalvaVel;
	public partial class SdlSequence {

		#region Seq Function Readers

		/**************************************************************************
		'** Reads the Next value from the database
		'**************************************************************************/
		static private int readNextValue(OleDbConnection conn, string sequenceName, ref int increment) {
			// -1 means no row for the name; increment is then left as passed in.
			int wVal = -1;
			OleDbCommand comm = new OleDbCommand("SELECT NextValue, Increment FROM SsSequences WHERE TableName = ?", conn);
			comm.Parameters.AddWithValue("@TableName", sequenceName ?? "");
			OleDbDataReader reader =  comm.ExecuteReader();
			if (reader.Read()) {
				wVal = reader.GetInt32(0);
				increment = reader.GetInt32(1);
			}
			reader.Close();
			return wVal;
		}

		/**************************************************************************
		'** Reads the Next value from the database
		'**************************************************************************/
		static private int readNextValue(OleDbConnection conn, int sequenceId, ref int increment) {
			int wVal = -1;
			OleDbCommand comm = new OleDbCommand("SELECT NextValue, Increment FROM SsSequences WHERE SequenceID = " + sequenceId.ToString(), conn);
			OleDbDataReader reader =  comm.ExecuteReader();
			if (reader.Read()) {
				wVal = reader.GetInt32(0);
				increment = reader.GetInt32(1);
			}
			reader.Close();
			return wVal;
		}
		#endregion

		#region Seq Function Get Next Value


		/**************************************************************************
		'** Gets the Next value from the database
		'**************************************************************************/
		static public int getNextValue(OleDbConnection conn, int sequenceId) {
			int wVal = -1;
			int wAct = -1;
			int wIncr = -1;
			bool blnCloseConn = false;

			if (conn.State == System.Data.ConnectionState.Closed) {
				conn.Open();
				blnCloseConn = true;
			}


			// Example: NextValue 10, Increment 1: the update sets 11, the re-read gives 11, and 11
			// - 10 = 1 ends the loop returning 10; an update matching no row sets wAct to wVal, so
			// the loop reads again.
			while (wAct - wVal != wIncr) {
				wVal = readNextValue(conn, sequenceId, ref wIncr);
				if (wVal == -1) {
					break;
				} 

				wAct = wVal + wIncr;

				OleDbCommand comm = new OleDbCommand("UPDATE SsSequences SET NextValue = " + wAct.ToString() + " WHERE SequenceID = " + sequenceId.ToString() + " AND NextValue = ?", conn);
				comm.Parameters.AddWithValue("@NextValue", wVal);
				if (comm.ExecuteNonQuery() > 0) {
					wAct = readNextValue(conn, sequenceId, ref wIncr);
				} else {
					wAct = wVal;
				}
			}

			if (blnCloseConn) {
				conn.Close();
			}

			// Thrown only after the connection has been closed again when this method opened it.
			if (wVal == -1) throw new System.Exception("Unknown Sequence " + sequenceId.ToString());		
			return wVal;
		}

		/**************************************************************************
		'** Gets the Next value from the database
		'**************************************************************************/
		static public int getNextValue( OleDbConnection conn,string sequenceName) {
			int wVal = -1;
			int wAct = -1;
			int wIncr = -1;

			bool blnCloseConn = false;

			if (conn.State == System.Data.ConnectionState.Closed) {
				conn.Open();
				blnCloseConn = true;
			}
			OleDbCommand comm;
			// Repeats until the conditional update changes a row, so with NextValue 20 and
			// Increment 5 the call writes 25 and returns 20 unless another writer moved NextValue
			// first.
			do {
				wVal = readNextValue(conn, sequenceName, ref wIncr);
				// A missing row exits at once, so the update is not run.
				if (wVal == -1) {
					break;
				} 
				wAct = wVal + wIncr;

				comm = new OleDbCommand("UPDATE SsSequences SET NextValue = " +wAct.ToString()
										+ " WHERE TableName=?"
									   +" AND NextValue=" + wVal.ToString()
									   ,conn);
				comm.Parameters.AddWithValue("@TableName", sequenceName ?? "");
			} while (comm.ExecuteNonQuery()	<= 0) ;
				
			if (blnCloseConn) conn.Close();
			if (wVal == -1) throw new System.Exception("Unknown Sequence " + sequenceName);		
			return wVal;
		}
		#endregion


	}
}
