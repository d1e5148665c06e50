/*
 * Writes a batch of received-goods detail rows to SdlGoodsReceivedDetail, giving each row a fresh
 * GoodsID from SdlSequence. The short Save overload passes a new connection and no transaction.
 * The long overload works on the caller's connection and transaction, and it opens and closes the
 * connection only when it arrives closed. If the first detail's order has no rows yet, all details
 * go in as one INSERT built from SELECTs joined by UNION ALL; otherwise each detail gets its own
 * INSERT. Any failure is rethrown inside a new exception, after closing any connection this code
 * opened.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using System.Globalization;
using SBase;

namespace BelraBex
{
    public class GoodsReceivedDetails
    {
        /// <summary>
        /// Save the GoodsReceivedDetails
        /// </summary>
        /// <param name="pDetails">The List of details</param>
        /// <returns>True if saved</returns>
        public static bool Save(List<Structs.DetailsStruct> pDetails)
        {
            // Passes no transaction, so the long overload builds its commands without one.
            return Save(pDetails, Utils.newConnection(), null);
        }

        /// <summary>
        /// Save the GoodsReceivedDetails
        /// </summary>
        /// <param name="pDetails">The List of details</param>
        /// <param name="pCon">A valid SQL Connection</param>
        /// <param name="pTran">A valid SQL Transaction</param>
        /// <returns>True if saved</returns>
        public static bool Save(List<Structs.DetailsStruct> pDetails, SqlConnection pCon, SqlTransaction pTran)
        {
            // An empty list returns false before any database work. A null list throws here.
            if (pDetails.Count <= 0) 
                return false;
            
            bool lDone = false;
            bool lCloseCon = false;
            string lSql = "";
            SqlCommand lComm;

            // Only the first detail's OrderNumber decides the branch, so all details are expected
            // to share one order. A null OrderNumber skips the count and takes the batched path.
            int rowCount = pDetails[0].OrderNumber != null ? Utils.CountRows("SdlGoodsReceivedDetail", "WHERE OrderNumber=" + Utils.SQLString(pDetails[0].OrderNumber, false)) : 0;
            
            if (rowCount == 0)
            {
                // Builds one statement of the form INSERT INTO ... (columns) SELECT row1 UNION ALL
                // SELECT row2 ..., so all rows are sent in a single round trip.
                lSql = "INSERT INTO SdlGoodsReceivedDetail (GoodsID,OrderNumber,ProductID,NumUnitsReceived";
                lSql += ",UnitPrice,TaxPerc,TotUnitsReceived,MeasurementID,GoodsOnHand)";
                foreach (Structs.DetailsStruct details in pDetails)
                {
                    // Each detail draws its own sequence value, so GoodsID differs per row even
                    // within one statement.
                    int newGoodsID = SdlSequence.GetNextValue("SdlGoodsReceivedDetail");
                    lSql += "SELECT " + Utils.SQLSetIdStr(newGoodsID);
                    lSql += "," + Utils.SQLString(details.OrderNumber, true);
                    lSql += "," + Utils.SQLSetIdStr(details.ProductID);
                    lSql += "," + details.UnitsReceived;
                    // The invariant culture keeps a dot as the decimal separator, so 12.5 stays
                    // "12.5". Under a culture that uses a comma it would become "12,5" and split
                    // into two column values.
                    lSql += "," + details.UnitPrice.ToString(CultureInfo.InvariantCulture);
                    lSql += "," + details.TaxPercentage.ToString(CultureInfo.InvariantCulture);
                    lSql += "," + details.TotalUnits;
                    lSql += "," + details.MeasurementID;
                    lSql += "," + details.TotalGoodsOnHand;
                    lSql += " UNION ALL ";
                }
                // Cuts the last 10 characters. This removes "UNION ALL" from the trailing " UNION
                // ALL " and keeps only its leading space, so the statement ends after the last
                // row's values.
                lSql = lSql.Substring(0, lSql.Length - 10);

                try
                {
                    // lCloseCon records that this method opened the connection, and only then does
                    // it close it again. A connection the caller opened stays open for its
                    // transaction.
                    if (pCon.State == System.Data.ConnectionState.Closed)
                    {
                        lCloseCon = true;
                        pCon.Open();
                    }

                    if (pTran == null) 
                        lComm = new SqlCommand(lSql, pCon);
                    else
                        lComm = new SqlCommand(lSql, pCon, pTran);

                    // lDone is true when the single statement affected at least one row.
                    lDone = (lComm.ExecuteNonQuery() > 0);
                    if (lCloseCon) pCon.Close();
                }
                catch (Exception GoodsReceivedDetails)
                {
                    if (lCloseCon) pCon.Close();
                    throw new Exception("Could not save Details", GoodsReceivedDetails);
                }

                return lDone;
            }
            else
            {
                // Rows for this order already exist, so each detail is inserted with its own
                // VALUES statement.
                for (int x = 0; x < pDetails.Count; x++)
                {
                    int newGoodsID = SdlSequence.GetNextValue("SdlGoodsReceivedDetail");
                    lSql = "INSERT INTO SdlGoodsReceivedDetail (GoodsID,OrderNumber,ProductID,NumUnitsReceived";
                    lSql += ",UnitPrice,TaxPerc,TotUnitsReceived,MeasurementID,GoodsOnHand) VALUES(" 
                        + Utils.SQLSetIdStr(newGoodsID) + "," + Utils.SQLString(pDetails[x].OrderNumber, false)
                        + "," + Utils.SQLSetIdStr(pDetails[x].ProductID)
                        + "," + pDetails[x].UnitsReceived
                        + "," + pDetails[x].UnitPrice.ToString(CultureInfo.InvariantCulture) + "," + pDetails[x].TaxPercentage.ToString(CultureInfo.InvariantCulture)
                        + "," + pDetails[x].TotalUnits
                        + "," + pDetails[x].MeasurementID + "," + pDetails[x].TotalGoodsOnHand
                        + ")";

                    try
                    {
                        if (pCon.State == System.Data.ConnectionState.Closed)
                        {
                            lCloseCon = true;
                            pCon.Open();
                        }
                        lComm = new SqlCommand(lSql, pCon, pTran);

                        // lDone is overwritten on each pass, so it reflects only the last detail's
                        // insert. An earlier failure throws rather than returning false.
                        lDone = (lComm.ExecuteNonQuery() > 0);
                        if (lCloseCon) pCon.Close();
                    }
                    catch (Exception GoodsReceivedDetails)
                    {
                        if (lCloseCon) pCon.Close();
                        throw new Exception("Could not update Details", GoodsReceivedDetails);
                    }
                }
                return lDone;
            }
        }


    }
}
