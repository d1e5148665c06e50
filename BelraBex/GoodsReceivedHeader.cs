/*
 * Holds the header of a goods-received invoice and writes it to SdlGoodsReceivedHeader. Save looks
 * up the row by the order number it had before editing. It then either updates that row, renaming
 * it to the current OrderNumber, or inserts a new one. When the order number changed, separate
 * statements afterwards move the related SdlGoodsOnHand and SdlGoodsReceivedDetail rows to the new
 * number. UpdateOrderTotals is a static call that writes the invoice and tax totals for a given
 * order. Every statement uses its own new connection, opened and closed around it, with no shared
 * transaction.
 */
using System;
using System.Data.SqlClient;
using System.Globalization;
using SBase;

namespace BelraBex
{
    public class GoodsReceivedHeader
    {
        #region Fields
        /// <summary>
        /// The current order number. Save compares it with the number passed in to decide whether
        /// related rows must be renamed.
        /// </summary>
        private string mOrderNumber;
        private string mInvoiceNumber;
        private Double mTaxPercentage;
        private Double mSupplierDiscount;
        private string mVenueAccountNumber;
        /// <summary>
        /// Must be set before Save, because both branches read its accountID and the insert branch
        /// also reads defaultContactID.
        /// </summary>
        private SdlAccount mSupplier;
        private int mStorageAreaID;
        private int mUserID;
        private bool mDiscountInclTax;
        private decimal mDeliveryCost;
        /// <summary>
        /// Invoice and delivery amounts count as tax-inclusive unless a caller sets otherwise. The
        /// other flags start false and the amounts start at zero.
        /// </summary>
        private bool mInvoiceInclTax = true;
        private bool mDeliveryInclTax = true;
        private decimal mDeliveryTaxAmount;
        /// <summary>
        /// Stored as DateTimeReceived on insert and bound as a SQL DateTime parameter on every
        /// save. It must therefore hold a date SQL Server's DateTime type accepts (1 January 1753
        /// onward); the default DateTime.MinValue is outside that range.
        /// </summary>
        private DateTime mDeliveryDate;
        #endregion

        #region Properties
        public bool DeliveryIncludeTax
        {
            get { return mDeliveryInclTax; }
            set { mDeliveryInclTax = value; }
        }

        public decimal DeliveryTaxAmount
        {
            get { return mDeliveryTaxAmount; }
            set { mDeliveryTaxAmount = value; }
        }

        public string OrderNumber
        {
            get { return mOrderNumber; }
            set { mOrderNumber = value; }
        }

        public string InvoiceNumber
        {
            get { return mInvoiceNumber; }
            set { mInvoiceNumber = value; }
        }

        public Double TaxPercentage
        {
            get { return mTaxPercentage; }
            set { mTaxPercentage = value; }
        }

        public Double SupplierDiscount
        {
            get { return mSupplierDiscount; }
            set { mSupplierDiscount = value; }
        }

        public string VenueAccountNumber
        {
            get { return mVenueAccountNumber; }
            set { mVenueAccountNumber = value; }
        }

        public SdlAccount Supplier
        {
            get { return mSupplier; }
            set { mSupplier = value; }
        }

        public int StorageAreaID
        {
            get { return mStorageAreaID; }
            set { mStorageAreaID = value; }
        }

        public int UserID
        {
            get { return mUserID; }
            set { mUserID = value; }
        }

        public bool DiscountInclTax
        {
            get { return mDiscountInclTax; }
            set { mDiscountInclTax = value; }
        }

        public decimal DeliveryCost
        {
            get { return mDeliveryCost; }
            set { mDeliveryCost = value; }
        }

        public bool InvoiceInclTax
        {
            get { return mInvoiceInclTax; }
            set { mInvoiceInclTax = value; }
        }

        public DateTime DeliveryDate
        {
            get { return mDeliveryDate; }
            set { mDeliveryDate = value; }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Save the GoodsReceivedHeader
        /// </summary>
        /// <param name="pOldOrderNumber">The old orderNumber</param>
        /// <returns>True if saved</returns>
        public bool Save(string pOldOrderNumber)
        {
            bool lDone;
            string lSql;
            SqlCommand lComm;
            SqlConnection lCon = Utils.newConnection();

            // pOldOrderNumber picks the existing row. Passing the current OrderNumber for an
            // unchanged order makes this a plain update, and a number with no row makes it an
            // insert.
            int recCount = Utils.CountRows("SdlGoodsReceivedHeader", "WHERE OrderNumber=" + Utils.SQLString(pOldOrderNumber, false));
            if (recCount > 0)
            {
                // OrderNumber is rewritten from the old value to the current one in the same
                // statement that updates the other columns. DateTimeReceived is left as stored.
                lSql = "UPDATE SdlGoodsReceivedHeader SET OrderNumber=" + Utils.SQLString(mOrderNumber, false);
                lSql += ",InvoiceNumber=" + Utils.SQLString(mInvoiceNumber, true);
                lSql += ",SupplierID=" + Utils.SQLSetIdStr(mSupplier.accountID);
                lSql += ",VenueAccountNumber=" + Utils.SQLString(mVenueAccountNumber, false);
                lSql += ",ReceivingUserID=" + Utils.SQLSetIdStr(mUserID);
                lSql += ",StorageAreaID=" + Utils.SQLSetIdStr(mStorageAreaID);
                // Double and decimal values are formatted with the invariant culture, so the
                // decimal separator inside the SQL text is always a dot.
                lSql += ",InvoiceTaxPerc=" + mTaxPercentage.ToString(CultureInfo.InvariantCulture);
                lSql += ",DiscountAmount=" + mSupplierDiscount.ToString(CultureInfo.InvariantCulture);
                lSql += ",DiscountIncTax=" + Utils.SQLBoolean(mDiscountInclTax);
                lSql += ",DeliveryCost=" + mDeliveryCost.ToString(CultureInfo.InvariantCulture);
                lSql += ",InvoiceInclTax=" + Utils.SQLBoolean(mInvoiceInclTax);
                lSql += ",DeliveryCostInclTax=" + Utils.SQLBoolean(mDeliveryInclTax);
                lSql += ",DeliveryCostTaxAmount=" + mDeliveryTaxAmount.ToString(CultureInfo.InvariantCulture);
                lSql += " WHERE OrderNumber=" + Utils.SQLString(pOldOrderNumber, false);
            }
            else
            {
                // Insert branch: creates a new header row keyed by the current OrderNumber.
                SdlContact lCont = new SdlContact(mSupplier.defaultContactID, true);
                lSql = "INSERT INTO SdlGoodsReceivedHeader (OrderNumber,InvoiceNumber";
                lSql += ",SupplierID,VenueAccountNumber,DateTimeReceived,ReceivingUserID";
                lSql += ",StorageAreaID,InvoiceTaxPerc,DiscountAmount,DiscountIncTax,DeliveryCost,InvoiceInclTax,DeliveryCostInclTax,DeliveryCostTaxAmount)";
                lSql += " VALUES (" + Utils.SQLString(mOrderNumber, false);
                lSql += "," + Utils.SQLString(mInvoiceNumber, true);
                lSql += "," + Utils.SQLSetIdStr(mSupplier.accountID);
                lSql += "," + Utils.SQLString(mVenueAccountNumber, false);
                // The delivery date goes in as the @Date parameter rather than as text, so date
                // formats that differ between cultures do not matter.
                lSql += ",@Date";
                lSql += "," + Utils.SQLSetIdStr(mUserID);
                lSql += "," + Utils.SQLSetIdStr(mStorageAreaID);
                lSql += "," + mTaxPercentage.ToString(CultureInfo.InvariantCulture);
                lSql += "," + mSupplierDiscount.ToString(CultureInfo.InvariantCulture);
                lSql += "," + Utils.SQLBoolean(mDiscountInclTax);
                lSql += "," + mDeliveryCost.ToString(CultureInfo.InvariantCulture);
                lSql += "," + Utils.SQLBoolean(mInvoiceInclTax);
                lSql += "," + Utils.SQLBoolean(mDeliveryInclTax);
                lSql += "," + mDeliveryTaxAmount.ToString(CultureInfo.InvariantCulture) + ")";
            }

            try
            {
                lCon.Open();
                // The header uses its own new connection, so it is not part of any transaction a
                // caller holds for the detail rows.
                lComm = new SqlCommand(lSql, lCon);

                // @Date is bound in both branches, but only the INSERT text refers to it.
                lComm.Parameters.Add("@Date", System.Data.SqlDbType.DateTime).Value = mDeliveryDate;
                // lDone is true when one or more rows were affected.
                lDone = (lComm.ExecuteNonQuery() > 0);

                lCon.Close();
            }
            catch (Exception GoodsReceivedHeader)
            {
                // The connection is closed before the wrapped exception is thrown, and the
                // order-number change below is then not reached.
                lCon.Close();
                throw new Exception("Could not save Header", GoodsReceivedHeader);
            }

            // Runs only after the header statement succeeded, whether it was an update or an
            // insert. For example, Save("PO-1") with OrderNumber "PO-2" first sets the header to
            // "PO-2". It then moves the goods-on-hand rows and detail rows from "PO-1" to "PO-2".
            if (pOldOrderNumber != mOrderNumber)
                this.changeOrderNumber(pOldOrderNumber, mOrderNumber);

            return lDone;
        }

        /// <summary>
        /// Change the order number for all relating records
        /// </summary>
        /// <param name="pOldOrderNumber">The old order number</param>
        /// <param name="pNewOrderNumber">The new order number</param>
        private void changeOrderNumber(string pOldOrderNumber, string pNewOrderNumber)
        {
            string lSql = "";
            SqlCommand lComm;
            SqlConnection lCon = Utils.newConnection();

            // Goods-on-hand rows are renamed first, then received-detail rows. Each update runs
            // and commits on its own, so if the second one fails the first stays applied.
            lSql = "UPDATE SdlGoodsOnHand SET OrderNumber="+Utils.SQLString(pNewOrderNumber, false) +
                " WHERE OrderNumber=" + Utils.SQLString(pOldOrderNumber, false);

            try
            {
                lCon.Open();
                lComm = new SqlCommand(lSql, lCon);
                lComm.Parameters.Add("@Date", System.Data.SqlDbType.DateTime).Value = DateTime.Now;
                lComm.ExecuteNonQuery();

                lCon.Close();
            }
            catch (Exception GoodsOnHand)
            {
                lCon.Close();
                throw new Exception("Could not update OrderNumber", GoodsOnHand);
            }

            lSql = "UPDATE SdlGoodsReceivedDetail SET OrderNumber="+Utils.SQLString(pNewOrderNumber, false) +
                " WHERE OrderNumber=" + Utils.SQLString(pOldOrderNumber, false);

            try
            {
                // The same SqlConnection object is reopened after the first update closed it.
                lCon.Open();
                lComm = new SqlCommand(lSql, lCon);
                lComm.Parameters.Add("@Date", System.Data.SqlDbType.DateTime).Value = DateTime.Now;
                lComm.ExecuteNonQuery();

                lCon.Close();
            }
            catch (Exception GoodsOnHand)
            {
                lCon.Close();
                throw new Exception("Could not update OrderNumber", GoodsOnHand);
            }
        }

        /// <summary>
        /// Update the order totals for an order
        /// </summary>
        /// <param name="pOrderNumber">The order number of the order</param>
        /// <param name="pOrderTotal">Order total incl VAT</param>
        /// <param name="pOrderTaxTotal">Total VAT for the order</param>
        /// <returns>True of the update was successful</returns>
        public static bool UpdateOrderTotals(string pOrderNumber, double pOrderTotal, double pOrderTaxTotal)
        {
            bool lDone;
            string lSql;
            SqlCommand lComm;
            SqlConnection lCon = Utils.newConnection();

            // Both totals are written in invariant format, so 1234.5 appears as "1234.5".
            lSql = "UPDATE SdlGoodsReceivedHeader SET InvoiceAmount=" + pOrderTotal.ToString(CultureInfo.InvariantCulture);
            lSql += ",InvTaxTotal=" + pOrderTaxTotal.ToString(CultureInfo.InvariantCulture);
            lSql += " WHERE OrderNumber=" + Utils.SQLString(pOrderNumber, false);

            try
            {
                lCon.Open();
                lComm = new SqlCommand(lSql, lCon);

                // The number of affected rows is not checked. An order number with no header row
                // still returns true; only an exception stops it.
                lComm.ExecuteNonQuery();

                lCon.Close();
                lDone = true;
            }
            catch (Exception GoodsReceivedHeader)
            {
                lCon.Close();
                throw new Exception("Could not update Header", GoodsReceivedHeader);
            }

            return lDone;
        }
        #endregion
    }
}
