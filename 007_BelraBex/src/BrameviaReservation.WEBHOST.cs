using System.Data;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;

namespace BelraBex
{
    /// <summary>
    /// The reservation calls of WEBHOST's actions.
    /// </summary>
    public partial class BrameviaReservation
    {
        /// <summary>
        /// Stores a reservation's deposit terms; false when there is no such reservation.
        /// </summary>
        public static bool SaveDepositValues(Structs.ReservationDepositValues pValues)
        {
            using (IDatabase lDb = DatabaseHandler.GetDatabaseHandler())
            {
                lDb.CreateCommand("UPDATE SdReservations SET DepositAmount=@DepositAmount,DepositPercentage=@DepositPercentage,ResDepositDate=@ResDepositDate," +
                                  "DepositNoDays=@DepositNoDays,DepositLessComm=@DepositLessComm,DepositRecalc=@DepositRecalc WHERE ReservationID=@ReservationID");
                lDb.AddParameter("@DepositAmount", DbType.Decimal, pValues.DepositAmount, ParameterDirection.Input);
                lDb.AddParameter("@DepositPercentage", DbType.Decimal, pValues.DepositPercentage, ParameterDirection.Input);
                lDb.AddParameter("@ResDepositDate", DbType.DateTime, pValues.DepositDate, ParameterDirection.Input);
                lDb.AddParameter("@DepositNoDays", DbType.Decimal, pValues.DepositNoDays, ParameterDirection.Input);
                lDb.AddParameter("@DepositLessComm", DbType.Boolean, pValues.DepositLessComm, ParameterDirection.Input);
                lDb.AddParameter("@DepositRecalc", DbType.Boolean, pValues.DepositRecalc, ParameterDirection.Input);
                lDb.AddParameter("@ReservationID", DbType.Int32, pValues.ReservationID, ParameterDirection.Input);
                return lDb.ExecuteNonQuery() > 0;
            }
        }
    }
}
