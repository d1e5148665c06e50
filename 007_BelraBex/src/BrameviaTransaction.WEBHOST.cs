using System.Data;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;

namespace BelraBex
{
    /// <summary>
    /// The transaction calls of WEBHOST's actions.
    /// </summary>
    public partial class BrameviaTransaction
    {
        /// <summary>
        /// Saves pTran as a new sale on the account/reservation and hands it back with its new IDs.
        /// </summary>
        public static BrameviaTransaction SaveNewTransaction(BrameviaTransaction pTran, int pAccountID, int pResID, int pProductID, int pPaymentID, bool pIsCashSale, int pActiveUserID)
        {
            pTran.SaveNew(pAccountID, pResID, pProductID, pPaymentID, pIsCashSale, pActiveUserID);
            return pTran;
        }

        /// <summary>
        /// Sets whether a group's charges go to its master reservation, and charges the group again that way.
        /// </summary>
        public static void ChangeGroupAllocation(int pGroupResID, bool pChargeMaster, int pActiveUserID)
        {
            using (IDatabase lDb = DatabaseHandler.GetDatabaseHandler())
            {
                lDb.CreateCommand("UPDATE SdReservations SET ChargeMaster=@ChargeMaster WHERE ReservationID=@ReservationID");
                lDb.AddParameter("@ChargeMaster", DbType.Boolean, pChargeMaster, ParameterDirection.Input);
                lDb.AddParameter("@ReservationID", DbType.Int32, pGroupResID, ParameterDirection.Input);
                lDb.ExecuteNonQuery();
            }
            BrameviaReservation lGroup = new BrameviaReservation(pGroupResID);
            new BrameviaTransactionGenerate().ChargeGroupReservations(lGroup, pChargeMaster, pActiveUserID, lGroup.DateArrival);
        }
    }
}
