/*
 * Records returned goods. For each detail it inserts a row into SdlGoodsReturnedDetail stamped
 * with the current time. It then adds the returned quantity to NumUnitsReturned on the
 * received-detail row with the same GoodsID. Both statements for a detail run on the caller's
 * connection and transaction; the short overload supplies a new connection and no transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using SBase;

namespace BelraBex
{
    public class GoodsReturnedDetails
    {
        public static bool Save(List<Structs.DetailsStruct> pDetails)
        {
            return Save(pDetails, Utils.newConnection(), null);
        }

        public static bool Save(List<Structs.DetailsStruct> pDetails, SqlConnection pCon, SqlTransaction pTran)
        {
            // An empty list returns false without touching the database.
            if (pDetails.Count <= 0) 
                return false;
            
            bool lDone = false;
            bool lCloseCon = false;
            string lSql = "";
            SqlCommand lComm;

            for (int x = 0; x < pDetails.Count; x++)
            {
                lSql = "INSERT INTO SdlGoodsReturnedDetail (GoodsID,OrderNumber,ProductID,NumUnitsReturned,UnitPrice";
                // GoodsID is the received detail's id, reused as the returned row's key.
                // UnitsReceived carries the number of units returned.
                lSql += ",TaxPerc,TotUnitsReturned,MeasurementID,GoodsOnHand,DateReturned) VALUES(" + pDetails[x].GoodsID + ",@OrderNumber"
                    + "," + pDetails[x].ProductID + "," + pDetails[x].UnitsReceived + ",@UnitPrice,@TaxPerc"
                    + "," + pDetails[x].TotalUnits 
                    + "," + pDetails[x].MeasurementID + "," + pDetails[x].TotalGoodsOnHand+ ",@Date"
                    + ")";

                try
                {
                    if (pCon.State == System.Data.ConnectionState.Closed)
                    {
                        lCloseCon = true;
                        pCon.Open();
                    }

                    lComm = new SqlCommand(lSql, pCon, pTran);
                    // A null OrderNumber is stored as an empty string rather than failing. Price
                    // and tax go in as parameters, so no culture formatting applies to them.
                    lComm.Parameters.AddWithValue("@OrderNumber", (object)pDetails[x].OrderNumber ?? string.Empty);
                    lComm.Parameters.Add("@Date", System.Data.SqlDbType.DateTime).Value = DateTime.Now;
                    lComm.Parameters.AddWithValue("@UnitPrice", pDetails[x].UnitPrice);
                    lComm.Parameters.AddWithValue("@TaxPerc", pDetails[x].TaxPercentage);

                    lComm.ExecuteNonQuery();
                    lDone = true;
                }
                catch (Exception GoodsReturnedDetails)
                {
                    if (lCloseCon) pCon.Close();
                    throw new Exception("Could not update Details", GoodsReturnedDetails);
                }

                // ISNULL makes a row that has never had returns count from zero. A first return of
                // 3 units gives 3, and a second return of 2 then gives 5.
                lSql = "Update SdlGoodsReceivedDetail Set NumUnitsReturned = (ISNULL(NumUnitsReturned,0) + " + pDetails[x].UnitsReceived + ")" +
                    " WHERE GoodsID = " + pDetails[x].GoodsID;
                try
                {
                    // Once this method has opened the connection, lCloseCon stays true. The
                    // connection is therefore closed after each detail and reopened on the next
                    // pass.
                    if (pCon.State == System.Data.ConnectionState.Closed)
                    {
                        lCloseCon = true;
                        pCon.Open();
                    }

                    lComm = new SqlCommand(lSql, pCon, pTran);

                    lComm.ExecuteNonQuery();
                    lDone = true;
                    if (lCloseCon) pCon.Close();
                }
                catch (Exception GoodsReceivedDetails)
                {
                    if (lCloseCon) pCon.Close();
                    throw new Exception("Could not update Details", GoodsReceivedDetails);
                }

                
            }
                // Returns true once any detail has been processed. Errors throw rather than
                // returning false.
                return lDone;
        }
       
    }
}
