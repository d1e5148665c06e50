/*
 * Loads and saves the extra products attached to one reservation, kept as rows of SdExtraProducts
 * keyed by Row_ReservationID. The class works on whole sets rather than single rows. LoadAll reads
 * every row for a reservation into an array ordered by ProductID. SaveAll writes a full array back
 * by deleting the reservation's rows and inserting the array's items. Database errors are logged
 * through SdlDB and rethrown wrapped in a new exception.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace LANREVO
{
	/// <summary>
	/// SdlExtraProduct object v1.1
	/// </summary>
	[Serializable()]
    public class SdlExtraProduct
    {
        #region Constructors

        /// <summary>
        /// Starts at -1 and is passed through SdlDB.SQLSetIdParm on save, like the other ID fields.
        /// </summary>
        int mProductID = -1;
        int mQuantity = 1;
        int mCRSChargeNo = 1;
        /// <summary>
        /// Set when the object is constructed, so an item that is never given a date is saved with
        /// its creation time.
        /// </summary>
        DateTime mEffectiveDate = DateTime.Now;
        string mType = "";
        string mCode = "";
        string mDescription = "";
        decimal mPrice = 0;

        public SdlExtraProduct()
        {
            initNew();
        }
        /// <summary>
        /// Sets the same defaults as the field initializers; the constructor is the only caller
        /// here.
        /// </summary>
        private void initNew()
        {
            //Set Defaults
            mProductID = -1;
            mQuantity = 1;
            mCRSChargeNo = 1;
            mEffectiveDate = DateTime.Now;
            mPrice = 0;
            mType = "";
            mCode = "";
            mDescription = "";
        }
        #endregion
        #region "LoadAll"
        /// <summary>
        /// Returns null rather than an empty array when the reservation has no rows. The array is
        /// sized from a separate count before the rows are read.
        /// </summary>
        public static SdlExtraProduct[] LoadAll(int pRow_ReservationID)
        {
            int row;
            int noRows;
            SdlExtraProduct[] resultSet = null;
            SqlConnection objConnection = SdlDB.newConnection();
            try
            {
                // The count runs before the connection is opened here, and it sizes the array. If
                // rows are deleted between the count and the read, the last slots stay null.
                noRows = SdlDB.countRows("SdExtraProducts", "WHERE Row_ReservationID=" + pRow_ReservationID, objConnection);
                if (noRows > 0)
                {
                    resultSet = new SdlExtraProduct[noRows];
                    // ORDER BY ProductID gives callers a stable order, so the same stored set
                    // always loads into the same array positions.
                    string strSql = "SELECT ProductID,Quantity,EffectiveDate,Price,Type,Code,Description,CRSChargeNo FROM SdExtraProducts WHERE Row_ReservationID=" + pRow_ReservationID.ToString() + " ORDER BY ProductID";
                    objConnection.Open();
                    SqlCommand objCommand = new SqlCommand(strSql, objConnection);
                    SqlDataReader objReader = objCommand.ExecuteReader();
                    row = 0;
                    while (objReader.Read())
                    {
                        // Stops the array from overflowing if rows were added after the count; any
                        // extra rows are ignored.
                        if (row >= noRows) break;
                        resultSet[row] = new SdlExtraProduct();
                        resultSet[row].ProductID = SdlDB.SQLGetId(objReader, 0);
                        // Quantity and EffectiveDate are read without a NULL check, so a NULL in
                        // either column throws and ends in the wrapped exception below.
                        resultSet[row].Quantity = objReader.GetInt32(1);
                        resultSet[row].EffectiveDate = objReader.GetDateTime(2);
                        // A NULL price loads as 0, which matches the default of a new object.
                        resultSet[row].Price = (!objReader.IsDBNull(3)) ? objReader.GetDecimal(3) : 0;
                        resultSet[row].Type = SdlDB.SQLGetString(objReader, 4);
                        resultSet[row].Code = SdlDB.SQLGetString(objReader, 5);
                        resultSet[row].Description = SdlDB.SQLGetString(objReader, 6);
                        resultSet[row].CRSChargeNo = SdlDB.SQLGetId(objReader, 7);
                        row++;
                    }
                    objReader.Close();
                    objConnection.Close();
                }
            }
            catch (Exception exc)
            {
                // Closing here also releases the connection when the count, the open or a read
                // fails. The reader is not closed on this path.
                objConnection.Close();
                SdlDB.WriteLog(exc, -1, SdlDB.LogType.System);
                // Callers get a generic message; the database error is kept as the InnerException.
                throw new Exception("SdExtraProducts : Error in Products table, could not load Products...", exc);
            }
            return resultSet;
        }
        #endregion
        #region "SaveAll"
        /// <summary>
        /// Replaces the reservation's whole set: every existing row is deleted first, then each
        /// item is inserted. A null array clears the reservation. The statements run on one
        /// connection in a transaction, so a failed insert leaves the existing rows in place.
        /// </summary>
        public static void SaveAll(int pRow_ReservationID, SdlExtraProduct[] pExtraProducts)
        {
            SqlConnection objConnection = SdlDB.newConnection();
            try
            {
                objConnection.Open();
                // The delete and every insert share this transaction. Closing the connection in
                // the catch block without a commit discards all of them together.
                SqlTransaction objTransaction = objConnection.BeginTransaction();
                // Runs even when pExtraProducts is empty, so an empty array also removes all of
                // the reservation's rows.
                SqlCommand objCommand = new SqlCommand("DELETE FROM SdExtraProducts WHERE Row_ReservationID="+pRow_ReservationID, objConnection, objTransaction);
                objCommand.ExecuteNonQuery();
                if (pExtraProducts != null)
                {
                    for (int i = 0; i < pExtraProducts.Length; i++)
                    {
                        // A new command with its own parameter set is built for each item, so one
                        // item's values cannot carry over to the next.
                        SqlCommand objCommandInsert = new SqlCommand("INSERT INTO SdExtraProducts (Row_ReservationID,ProductID,Quantity,EffectiveDate,Price,Type,Code,Description,CRSChargeNo) VALUES (@Row_ReservationID,@ProductID,@Quantity,@EffectiveDate,@Price,@Type,@Code,@Description,@CRSChargeNo)", objConnection, objTransaction);
                        objCommandInsert.Parameters.Add("@Row_ReservationID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pRow_ReservationID);
                        objCommandInsert.Parameters.Add("@ProductID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pExtraProducts[i].mProductID);
                        objCommandInsert.Parameters.Add("@Quantity", SqlDbType.Int).Value = pExtraProducts[i].mQuantity;
                        objCommandInsert.Parameters.Add("@EffectiveDate", SqlDbType.DateTime).Value = pExtraProducts[i].mEffectiveDate;
                        objCommandInsert.Parameters.Add("@Price", SqlDbType.Decimal).Value = pExtraProducts[i].mPrice;
                        // The string fields go through SdlDB.setStringPar with false, the same
                        // call SdlProduct.Save uses for its text columns.
                        objCommandInsert.Parameters.Add("@Type", SqlDbType.VarChar).Value = SdlDB.setStringPar(pExtraProducts[i].mType,false);
                        objCommandInsert.Parameters.Add("@Code", SqlDbType.VarChar).Value = SdlDB.setStringPar(pExtraProducts[i].mCode, false);
                        objCommandInsert.Parameters.Add("@Description", SqlDbType.VarChar).Value = SdlDB.setStringPar(pExtraProducts[i].mDescription, false);
                        objCommandInsert.Parameters.Add("@CRSChargeNo", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pExtraProducts[i].mCRSChargeNo);
                        objCommandInsert.ExecuteNonQuery();
                    }
                }
                // Nothing becomes visible to other connections until this commit. An exception
                // thrown by a null element in the array also lands in the catch before the commit.
                objTransaction.Commit();
                objConnection.Close();
            }
            catch (Exception exc)
            {
                objConnection.Close();
                SdlDB.WriteLog(exc, -1, SdlDB.LogType.System);
                throw new Exception("Could not save products", exc);
            }
        }
        #endregion

        /// <summary>
        /// Plain accessors over the fields; LoadAll fills objects through these setters, and
        /// SaveAll reads the fields directly.
        /// </summary>
        public string Type { get { return mType; } set { mType = value; } }
        public string Code { get { return mCode; } set { mCode = value; } }
        public string Description { get { return mDescription; } set { mDescription = value; } }
        public int CRSChargeNo { get { return mCRSChargeNo; } set { mCRSChargeNo = value; } }
        public int ProductID { get { return mProductID; } set { mProductID = value; } }
        public int Quantity { get { return mQuantity; } set { mQuantity = value; } }
        public DateTime EffectiveDate { get { return mEffectiveDate; } set { mEffectiveDate = value; } }
        public decimal Price { get { return mPrice; } set { mPrice = value; } }
    }//Class
}//Namespace
