/*
 * Loads every reservation reason into a public static array that all instances share, sorted by
 * Description. The constructor loads only when the array is null, and LoadAll replaces the array
 * on each call. No lookup method is offered here.
 */
using System;
using System.Data;
using System.Data.OleDb;

namespace BelraBex
{
    public class GarletorReservationReasons
    {

        public static GarletorReservationReason[] mResReasons;


        public GarletorReservationReasons()
        {
            if (mResReasons == null)
                LoadAll();
        }

        internal bool LoadAll()
        {
            int i;
            int Count;
            string mQryStr;

            OleDbCommand mCommand;
            OleDbDataReader mReader;
            OleDbConnection DbConn = JalvaVel.GarletorDB.newConnection();

            if (!JalvaVel.GarletorDB.Active)
                return false;

            Count = 0;
            // The array is cleared before counting, so with zero rows or an error it stays null
            // instead of keeping stale entries.
            mResReasons = null;
            try
            {
                Count = JalvaVel.GarletorDB.countRows("GarletorReservationReasons", "");

                if (Count > 0)
                {
                    mResReasons = new GarletorReservationReason[Count];
                    mQryStr = "SELECT ReservationReasonID,IsActive,Description"
                                + " FROM GarletorReservationReasons ORDER BY Description";

                    mCommand = new OleDbCommand(mQryStr, DbConn);
                    DbConn.Open();
                    mReader = mCommand.ExecuteReader();
                    i = 0;

                    while (mReader.Read())
                    {
                        // Guards against more rows arriving than countRows reported, for example a
                        // Count of 3 and a fourth row added since; any extra rows are ignored.
                        if (i >= Count)
                            break;


                        mResReasons[i] = new GarletorReservationReason();
                        mResReasons[i].ReservationReasonID = JalvaVel.GarletorDB.SQLGetId(mReader, 0);
                        mResReasons[i].IsActive = mReader.GetBoolean(1);
                        // A NULL description is stored as "".
                        if (mReader.IsDBNull(2)) mResReasons[i].Description = ""; else mResReasons[i].Description = mReader.GetString(2);

                        i++;
                    }
                    mReader.Close();
                    mCommand.Connection.Close();
                }
            }
            catch (Exception ex)
            {
                DbConn.Close();
                // Any failure, including one inside countRows, is rethrown with the original as
                // its inner exception. mResReasons may be left null or partly filled.
                throw (new Exception("Could not load Reservation Reasons", ex));
            }

            return true;
        }
    }
}
