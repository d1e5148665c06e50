using System;
using System.Data;
using System.Data.OleDb;

namespace BelraBex.IXVIZO
{
    /// <summary>
    /// Deal with all the Sequences in the IXVIZO database
    /// </summary>
    public class IXVIZOSequence
    {

        public IXVIZOSequence() { }

        /// <summary>
        /// Reads the current value for a given sequence.
        /// </summary>
        /// <param name="conn">the connection object to the database</param>
        /// <param name="sequenceName">the sequence name</param>
        /// <returns></returns>
        static int readNextValue(OleDbConnection conn, string sequenceName, ref int increment)
        {
            int rval = -1;

            // The Increment comes back through the ref parameter and is set only when a row is
            // found.
            OleDbCommand cmd = new OleDbCommand("SELECT NextValue, Increment FROM Sequences WHERE TableName = ?", conn);
            cmd.Parameters.Add("TableName", OleDbType.VarWChar).Value = sequenceName ?? string.Empty;
            OleDbDataReader reader = cmd.ExecuteReader();
            if (reader.Read())
            {
                rval = reader.GetInt32(0);
                increment = reader.GetInt32(1);
            }
            reader.Close();

            return rval;
        }

        /// <summary>
        /// Get the next sequence value for a given sequence for processing in a table.
        /// 
        /// The sequence should be read immediately before updating the table rather than constantly
        /// passing the value around.
        /// 
        /// There are two results from this procedure:
        /// 
        /// SuccessEventsSequence
        ///  
        /// This will return the next value to be use for a seqence of a certain type as well as
        /// update the table to increment it.
        /// 
        /// FailEventsSequence
        /// 
        /// This will throw an exception if the next sequence of the particular type cannot be found.
        /// 
        /// </summary>
        /// <param name="conn">the connection object to the database</param>
        /// <param name="sequenceName">the sequence type we are looking for</param>
        /// <returns></returns>
        public static int getNextValue(OleDbConnection conn, string sequenceName)
        {
            int rval = -1;
            int nextVal = -1;
            int increment = -1;
            bool localConnOpen = false;

            // The connection is opened only if it was closed, and it is closed again only in that
            // case. A caller's open connection is left open.
            if (conn.State == ConnectionState.Closed) { conn.Open(); localConnOpen = true; }

            OleDbCommand cmd;

            do
            {
                rval = readNextValue(conn, sequenceName, ref increment);
                // A missing sequence row gives -1, which leaves the loop and leads to the "Unknown
                // Sequence" exception below.
                if (rval == -1) break;

                nextVal = rval + increment;

                // This is an optimistic update: it only succeeds if NextValue still holds the
                // value just read. If another writer moved it, zero rows change and the loop reads
                // again. For example, NextValue 10 with Increment 5 returns 10 and stores 15.
                cmd = new OleDbCommand("UPDATE Sequences SET NextValue = "
                    + nextVal.ToString() + " WHERE TableName=? AND NextValue="
                    + rval.ToString(), conn);
                cmd.Parameters.Add("TableName", OleDbType.VarWChar).Value = sequenceName ?? string.Empty;

            } while (!(cmd.ExecuteNonQuery() > 0));

            if (localConnOpen) conn.Close();

            if (rval == -1)
                throw new System.Exception("Unknown Sequence " + sequenceName);
            return rval;
        }

    }
}
