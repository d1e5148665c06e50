/*
 * Hands out integer values from named sequences stored in the SsSequences table. getNextValue
 * reads a sequence's NextValue and Increment, then writes back their sum only if NextValue is
 * still what it read, and repeats the read when no row was updated. The value read is returned,
 * and a name with no row raises an exception.
 */
using System;
using System.Data;
using JalvaVel;

namespace SdTypes
{
    /// <summary>
    /// Summary description for cSequences.
    /// </summary>
    public class cSequences
    {
        public cSequences()
        {
        }
        private static string quoteLiteral(string value)
        {
            // Doubling single quotes lets the name sit inside a quoted SQL literal; null passes
            // through unchanged.
            return value == null ? value : value.Replace("'", "''");
        }
        private static int readNextValue(string sequenceName, ref int increment)
        {
            // -1 marks "no row found", so a stored NextValue of -1 reads the same way.
            int nextValue = -1;
            string sql = "SELECT NextValue, Increment FROM SsSequences WHERE TableName = '" + quoteLiteral(sequenceName) + "'";
            DataTable rset = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sql));
            if (rset.Rows.Count > 0)
            {
                nextValue = Convert.ToInt32(rset.Rows[0].ItemArray[0]);
                increment = Convert.ToInt32(rset.Rows[0].ItemArray[1]);
            }
            return nextValue;
        }
        public static int getNextValue(string sequenceName)
        {
            int currentValue = -1;
            int newValue = -1;
            int increment = -1;
            while(true)
            {
                currentValue = readNextValue(sequenceName, ref increment);
                if (currentValue == -1) break;
                newValue = currentValue + increment;
                // The NextValue condition makes the update match only if nobody advanced the
                // sequence since the read; with 10 read and increment 5, NextValue becomes 15 and
                // 10 is returned.
                string sql = "UPDATE SsSequences SET NextValue = "
                    + newValue.ToString()
                    + " WHERE TableName='" + quoteLiteral(sequenceName) + "'"
                    + " AND NextValue=" + currentValue.ToString();
                // Check if update succeeded, then return
                if (SdlDB.DBServer.SetDataSet1(sql) > 0) break;
            } // while
            if (currentValue == -1)
                throw new Exception("Unknown Sequence " + sequenceName);
            return currentValue;
        }
    }
}
