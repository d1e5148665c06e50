using System;
using System.Data;
using System.Data.Common;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;

namespace BelraBex
{
    public partial class SdlSequence
    {
        /// <summary>
        /// Takes the next record number of a sequence (SsSequences) on the venue database: the
        /// stored NextValue, which moves on by the row's Increment. The move only happens when
        /// NextValue is still the value read, so two servers never get the same number. An unknown
        /// sequence throws.
        /// </summary>
        public static int GetNextValue(string pSequenceName)
        {
            using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
            {
                while (true)
                {
                    int value, increment;
                    db.CreateCommand("SELECT NextValue,Increment FROM SsSequences WHERE TableName=@TableName");
                    db.AddParameter("@TableName", DbType.String, pSequenceName ?? "", ParameterDirection.Input);
                    using (DbDataReader dr = db.ExecuteReader())
                    {
                        if (!dr.Read()) throw new Exception("Unknown Sequence " + pSequenceName);
                        value = db.SQLGetId(dr, 0);
                        increment = dr.IsDBNull(1) ? 1 : db.SQLGetId(dr, 1);
                    }
                    db.CreateCommand("UPDATE SsSequences SET NextValue=@Next WHERE TableName=@TableName AND NextValue=@Value");
                    db.AddParameter("@Next", DbType.Int32, value + increment, ParameterDirection.Input);
                    db.AddParameter("@TableName", DbType.String, pSequenceName, ParameterDirection.Input);
                    db.AddParameter("@Value", DbType.Int32, value, ParameterDirection.Input);
                    if (db.ExecuteNonQuery() > 0) return value;
                }
            }
        }
    }
}
