using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Enums;
using Exception = System.Exception;

namespace SharedUtils
{
    /// <summary>
    /// Dialog over the rows of a stock-take list view. The user edits recorded quantities in the
    /// main unit and, where a product has one, the smaller unit. Complete writes each changed row
    /// back to SdlStockTake and logs it as a stock adjustment.
    /// </summary>
    public class StockTakeAdjustVariance : FormTemplate
    {
        #region struct
        /// <summary>
        /// Snapshot of one list view row. Its field order is tied to the caller's column layout.
        /// </summary>
        public struct StockListItem
        {
            public ListViewItem ListViewItem;
            public int ProductID;
            public string ProductName;
            public string ProductDescription;
            public DateTime StockTakeDateTime;
            public string BalanceAvailable;
            public string BalanceAvailableSmaller;
            public string UnitsRecorded;
            public string UnitsRecordedSmaller;
            public string Variance;
            public string VarianceSmallerUnit;
            public string Reason;
            public string CurrentCostPrice;  // cost price per product as selected for the variance per the stock take schedule.

            
            /// <summary>
            /// Builds a StockListItem object from the pItem ListViewItem's Tag and Text objects.
            /// </summary>
            /// <param name="pItem"></param>
            public StockListItem(ListViewItem pItem)
            {
                ListViewItem = pItem;
                // The caller's item Tag must hold the product ID. Convert.ToInt32 throws if it
                // cannot be read as a number.
                ProductID = Convert.ToInt32(pItem.Tag);
                ProductName = pItem.Text;
                ProductDescription = pItem.SubItems[1].Text;
                // Throws if sub item 2 is not a parseable date, so the whole dialog fails to open
                // on one bad row.
                StockTakeDateTime = Convert.ToDateTime(pItem.SubItems[2].Text);
                BalanceAvailable = pItem.SubItems[3].Text;
                BalanceAvailableSmaller = pItem.SubItems[4].Text;
                UnitsRecorded = pItem.SubItems[5].Text;
                UnitsRecordedSmaller = pItem.SubItems[6].Text;
                Variance = pItem.SubItems[7].Text;
                VarianceSmallerUnit = pItem.SubItems[8].Text;
                Reason = pItem.SubItems[9].Text;
                // Sub item 13 is read, not 10, so the source list view must have at least 14
                // columns or this throws.
                CurrentCostPrice = pItem.SubItems[13].Text;
            }
        }
        #endregion

        #region Declared Variables
        private int mStorageAreaID = -1;
        private int mScheduleID = -1;
        /// <summary>
        /// Set while code writes to the grid, so CellValueChanged does not treat those writes as
        /// user edits and recalculate.
        /// </summary>
        private bool mIgnore;   // when this object is populating or filling in data we will not fire any change events.
        #endregion

        #region Properties
        /// <summary>
        /// Only set by Complete, and only when at least one row was written and logged. The caller
        /// can use it to decide whether to reload.
        /// </summary>
        public bool HasAltered { get; set; }  // used to check if the user has altered variances or not.
        private DateTime mScheduleDateTime;
        public List<StockListItem> StockListItems { get { return mStockListItems; } }
        private List<StockListItem> mStockListItems;
        #endregion

        #region Constructor
        /// <summary>
        /// Opens this object with the pListViewItems item collection.
        /// </summary>
        /// <param name="pListViewItems"></param>
        public StockTakeAdjustVariance(ListView.ListViewItemCollection pListViewItems, int pScheduleID, int pStorageAreaID)
        {
            InitializeComponent();

            // Populating the grid raises CellValueChanged for every cell set, so events stay
            // suppressed until loading is done.
            mIgnore = true;
            HasAltered = false;
            mScheduleID = pScheduleID;
            mStorageAreaID = pStorageAreaID;

            setDataGridViewStyle();  // set the column styling for the onscreen datagrid;
            loadStockListProducts(pListViewItems);  // at this point we have to loop through the values passed to us in the LVI.
            // Only used in the activity log text. It is read once here rather than on every save.
            getScheduledDateTime();
            mIgnore = false;
        }

        /// <summary>
        /// Gets the date and time that the stock take was scheduled at.
        /// </summary>
        private void getScheduledDateTime()
        {
            // Stays at MinValue when the schedule row is missing, and then the log message shows
            // that value.
            mScheduleDateTime = DateTime.MinValue;
            DataTable tblStockSchedule = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1("SELECT ScheduledDateTime FROM SdlStockSchedule WHERE ScheduleID=" + SdlDB.SQLSetIdStr(mScheduleID)));
            if (tblStockSchedule != null)
            {
                if (tblStockSchedule.Rows.Count > 0)
                {
                    if (tblStockSchedule.Rows[0].ItemArray != null && tblStockSchedule.Rows[0].ItemArray.Length > 0)
                        mScheduleDateTime = SdlDB.SQLGetDateTime(tblStockSchedule.Rows[0][0]);
                }
            }
        }
        #endregion

        #region GridView Manipulations
        /// <summary>
        /// Let's the user know that his/her value entered has come back as an invalid column value
        /// </summary>
        private void DataGridView_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // Clearing the editing control raises change events of its own, so they are suppressed
            // while the text is reset.
            mIgnore = true;            
            MessageBox.Show(this, "Please enter only numbers!", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
            DataGridView.EditingControl.Text = "";
            mIgnore = false;
        }

        // Set the styling for the cuurent grid
        private void setDataGridViewStyle()
        {
            foreach (DataGridViewColumn column in DataGridView.Columns)
            {
                // Only the two recorded columns are editable and typed as decimal. Non-numeric
                // input raises DataError instead of being stored.
                if (column.Name == hdrUnitsRecorded.Name || column.Name == hdrUnitsRecordedSmaller.Name)
                {
                    column.ReadOnly = false;
                    column.ValueType = typeof(decimal);
                    column.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
                }
                else
                {
                    column.ReadOnly = true;
                    column.DefaultCellStyle.BackColor = Color.Gainsboro;
                    column.ValueType = typeof(string);
                }
            }
        }

        /// <summary>
        /// Populate the Datagrid with the products from the ListViewItems; we could have gotten the objects as they
        /// are loaded from playbackstore, but currently I dont see a reason for that to happen
        /// </summary>
        /// <param name="pListViewItems"></param>
        private void loadStockListProducts(ListView.ListViewItemCollection pListViewItems)
        {
            mStockListItems = new List<StockListItem>();  // stockitem list item s
            // The list is rebuilt from scratch, so calling this again does not duplicate rows.
            DataGridView.Rows.Clear();

            if (pListViewItems.Count > 0)
            {  // first load the new stockitems incase anything goes replace the reference of the old one
                foreach (ListViewItem item in pListViewItems)
                {
                    mStockListItems.Add(new StockListItem(item)); // convert the ListViewItem to StockListItem
                }
            }

            if (mStockListItems.Count > 0)
            {
                //first row adding
                BrameviaProduct product = null;
                string strMeasurement = "";
                string strSmallMeasurement = "";
                foreach (StockListItem stockList in mStockListItems)
                {
                    product = SdlCache.GetProduct(stockList.ProductID);
                    if (product == null) continue;  // product not found in the cache, nothing to show for it
                    // Only the main-unit string is used per row here. The small-unit string is
                    // shown only when the product has a smaller unit.
                    getMeasurementStrings(product, null, out strMeasurement, out strSmallMeasurement);

                    DataGridView.Rows.Add();
                    // The row Tag carries the product ID. CellValueChanged and Complete both cast
                    // it straight back to int.
                    DataGridView.Rows[DataGridView.Rows.Count - 1].Tag = stockList.ProductID;
                    DataGridView.Rows[DataGridView.Rows.Count - 1].Cells[hdrProductName.Index].Value = stockList.ProductName;
                    DataGridView.Rows[DataGridView.Rows.Count - 1].Cells[hdrProductDescription.Index].Value = stockList.ProductDescription;
                    DataGridView.Rows[DataGridView.Rows.Count - 1].Cells[hdrBalanceAvailable.Index].Value = stockList.BalanceAvailable;
                    DataGridView.Rows[DataGridView.Rows.Count - 1].Cells[hdrBalanceAvailableSmaller.Index].Value = stockList.BalanceAvailableSmaller;
                    DataGridView.Rows[DataGridView.Rows.Count - 1].Cells[hdrUnitsRecorded.Index].Value = SdlCache.GetStockCellAmount(stockList.UnitsRecorded);
                    // The cell Tag keeps the loaded value. Complete compares Value with Tag to
                    // tell edited rows from untouched ones.
                    DataGridView.Rows[DataGridView.Rows.Count - 1].Cells[hdrUnitsRecorded.Index].Tag = SdlCache.GetStockCellAmount(stockList.UnitsRecorded);  // original recorded
                    DataGridView.Rows[DataGridView.Rows.Count - 1].Cells[hdrMeasurementBig.Index].Value = strMeasurement;
                    // Check if we have a smaller unit measurement
                    if (product.SmallUnitsProductID > 0)
                    {
                        DataGridView.Rows[DataGridView.Rows.Count - 1].Cells[hdrUnitsRecordedSmaller.Index].Value = SdlCache.GetStockCellAmount(stockList.UnitsRecordedSmaller);
                        DataGridView.Rows[DataGridView.Rows.Count - 1].Cells[hdrUnitsRecordedSmaller.Index].Tag = SdlCache.GetStockCellAmount(stockList.UnitsRecordedSmaller); // original recorded
                        DataGridView.Rows[DataGridView.Rows.Count - 1].Cells[hdrMeasurementSmall.Index].Value = strSmallMeasurement;
                    }
                    else
                    {
                        // no small unit product
                        DataGridView.Rows[DataGridView.Rows.Count - 1].Cells[hdrUnitsRecordedSmaller.Index].Tag = null;
                        DataGridView.Rows[DataGridView.Rows.Count - 1].Cells[hdrUnitsRecordedSmaller.Index].Style.BackColor = Color.Gainsboro;
                        // The cell is locked per row because the column itself is made editable by
                        // setDataGridViewStyle.
                        DataGridView.Rows[DataGridView.Rows.Count - 1].Cells[hdrUnitsRecordedSmaller.Index].ReadOnly = true;                        
                    }

                    DataGridView.Rows[DataGridView.Rows.Count - 1].Cells[hdrVariance.Index].Value = stockList.Variance;
                    DataGridView.Rows[DataGridView.Rows.Count - 1].Cells[hdrVarianceSmallerUnit.Index].Value = stockList.VarianceSmallerUnit;
                }
            }
            // AllowUserToAddRows is false, so the row count equals the number of products loaded.
            CompleteButton.Enabled = DataGridView.Rows.Count > 0;  // as long as the table has rows we can enable this button
        }
        #endregion

        #region Events: DGV CellChanges
        /// <summary>
        /// Check's on the changed value and update the cell to with the new values, in this case only the variance fields 
        /// will be recalculated, we will also check if the user has added more than what is available on the smaller unit volume
        /// </summary>
        private void DataGridView_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Header clicks give RowIndex -1. Writes made by the code itself are skipped through
            // mIgnore.
            if (mIgnore || e.RowIndex < 0) return;  // ignore this row and only check on first three steps

            DataGridViewRow row = DataGridView.Rows[e.RowIndex];   // a single row is being changed.
            if (row == null) return;
            if (row.Tag == null) return;  // new row added.
            int prodID = (int)row.Tag;
            BrameviaProduct masterProduct = SdlCache.GetProduct(prodID);
            if (masterProduct == null) return;  // no product was found no need to process this information

            BrameviaProduct smallUnitProduct = null;
            if (masterProduct.SmallUnitsProductID > 0)
                smallUnitProduct = SdlCache.GetProduct(masterProduct.SmallUnitsProductID);

            // Only edits to the smaller-unit column are range-checked. A main-unit edit goes
            // straight to recalculation.
            if (e.ColumnIndex == hdrUnitsRecordedSmaller.Index)
            {
                // we have changed a value on the smaller unit measurement, lets do some checks to make sure data is in order still.
                decimal smalluRecorded = 0;
                string errormsg = "Please enter a smaller unit amount that is not greater than the master product's measurement !";
                bool msgShow = false;
                try
                {
                    if (masterProduct != null && smallUnitProduct != null)
                    {
                        smalluRecorded = getCellValue(DataGridView.Rows[e.RowIndex].Cells[hdrUnitsRecordedSmaller.Index].Value);
                        // since bulk products have different measurement requirements we can check if the products are bulk products and take measurements differently.
                        if (masterProduct.IsBulkProduct)
                        {
                            switch (masterProduct.MeasurementTypeID)
                            {
                                case (int)MeasurementTypes.ByVolume:
                                    // For bulk volume products the master is taken as 1000 ml.
                                    // With a 250 ml smaller unit, 4 or more units (1000 ml) are
                                    // rejected, and 3 (750 ml) is allowed.
                                    msgShow = (smalluRecorded * smallUnitProduct.SalesQuantity) >= (1000); // we can only have 1000ml litres in a master bulk container
                                    break;
                                case (int)MeasurementTypes.ByWeight:
                                    // For bulk weight products the master is taken as 1000000 mg.
                                    // With a 500000 mg smaller unit, an entry of 2 is rejected.
                                    msgShow = (smalluRecorded * smallUnitProduct.SalesQuantity) >= (1000000); // we can only have 1000000mg in a master bulk container
                                    break;
                            }
                        }
                        else msgShow = ((smalluRecorded * smallUnitProduct.SalesQuantity) >= masterProduct.SalesQuantity); // we can only check on the products in relation to each other
                    }
                    if (msgShow)
                    {
                        // Clearing the rejected value would otherwise re-enter this handler and
                        // recalculate with an empty cell.
                        mIgnore = true; // we dont want the cell value changed event to double capture since we have changed the value in the cell ourselves
                        DataGridView.Rows[e.RowIndex].Cells[hdrUnitsRecordedSmaller.Index].Value = null;
                        mIgnore = false;
                        MessageBox.Show(this, errormsg, "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        // The return means the variance cells keep their previous text after a
                        // rejected entry.
                        return;    // incorrect value entered we should alert the user to such ...
                    }
                }
                catch
                {
                    MessageBox.Show(this, errormsg, "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }                
            }

            decimal totalAvailable = 0;
            decimal totalRecorded = 0;
            decimal records = 0;
            decimal availables = 0;
            string strPrimary = "";
            string strSecondary = "";

            // total the amounts into a single number
            getUnitsAvailableAndRecorded(row, masterProduct, smallUnitProduct, ref totalAvailable, ref totalRecorded);
            // A negative result means fewer were counted than were available. For example,
            // recorded 3.5 against available 4 gives -0.5 in main units.
            records = totalRecorded - totalAvailable;
            // This splits records into whole and fractional parts. availables receives the
            // smaller-unit part, and smallUnitProduct may be replaced for bulk products, so the
            // measurement strings are read afterwards.
            SdlCache.doStockProductFractionUnits(masterProduct, ref records, ref availables, ref smallUnitProduct);  // based on the weights and volumes the fraction is inserted for at the same time this calps the SmallUnitProduct if the master is a bulk product
            strSecondary = "";
            getMeasurementStrings(masterProduct, smallUnitProduct, out strPrimary, out strSecondary);
            // Writing the variance cells raises CellValueChanged, which would otherwise recurse
            // into this handler.
            mIgnore = true;
            // insert the new values on the table
            row.Cells[hdrVariance.Index].Value = records.RemoveTrailingZeros() + strPrimary;
            row.Cells[hdrVarianceSmallerUnit.Index].Value = availables.RemoveTrailingZeros() + strSecondary;
            mIgnore = false;  // checking done we can now reckognise the changed values as changed by user and capture them
        }
        #endregion

        #region Events: measurements, used on cellvalue changes.
        /// <summary>
        /// Get this products measurement descriptions, like "g", "kg", "l", "ml" e.t.
        /// </summary>
        /// <param name="pMasterProduct"></param>
        /// <param name="pSmallProd"></param>
        /// <param name="outMeasurement"></param>
        /// <param name="outSmallMeasurement"></param>
        private void getMeasurementStrings(BrameviaProduct pMasterProduct, BrameviaProduct pSmallProd, out string outMeasurement, out string outSmallMeasurement)
        {
            outSmallMeasurement = "";
            outMeasurement = "";
            // Callers that pass null get the smaller unit looked up here, so the load path and the
            // edit path produce the same text.
            if (pSmallProd == null && pMasterProduct.SmallUnitsProductID > 0)
                pSmallProd = SdlCache.GetProduct(pMasterProduct.SmallUnitsProductID);

            if (pSmallProd != null)
            {
                switch (SdlCache.GetProductMeasurementType(pMasterProduct.ProductID))
                {
                    case MeasurementTypes.ByWeight:

                        // SalesQuantity for weight is in mg. For example, 2500000 gives "2.5 kg"
                        // and 2500 gives "2.5 g", while 999 or less stays in mg.
                        if (pSmallProd.SalesQuantity >= 1000000)
                            outSmallMeasurement = (pSmallProd.SalesQuantity / 1000000).ToString("0.####") + " kg";
                        else
                            outSmallMeasurement = pSmallProd.SalesQuantity > 999 ? (pSmallProd.SalesQuantity / 1000).ToString("0.####") + " g"
                                : (pSmallProd.SalesQuantity + " mg");
                        break;

                    case MeasurementTypes.ByVolume:

                        // SalesQuantity for volume is in ml. For example, 1500 gives "1.5 litre".
                        if (pSmallProd.SalesQuantity >= 1000)
                            outSmallMeasurement = (pSmallProd.SalesQuantity / 1000).ToString("0.####") + " litre";
                        else
                            outSmallMeasurement = pSmallProd.SalesQuantity.ToString("0.####") + " ml";
                        break;
                }
                outSmallMeasurement = " x " + outSmallMeasurement;
            }
            switch (pMasterProduct.MeasurementTypeID)
            {
                case (int)MeasurementTypes.ByWeight:

                    if (pMasterProduct.IsBulkProduct)
                    {
                        outMeasurement = "kg";
                    }
                    else
                    {
                        // A non-bulk weight product is labelled by the first active ProductWeight
                        // whose mg amount exactly equals its SalesQuantity. If none matches, the
                        // label is empty.
                        foreach (ProductWeight weight in SdlCache.ProductWeights)
                        {
                            if (!weight.IsActive) continue;
                            if (pMasterProduct.SalesQuantity == weight.AmountInMG)
                            {
                                outMeasurement = weight.Name;
                                break;
                            }
                        }
                    }
                    break;

                case (int)MeasurementTypes.ByVolume:

                    if (pMasterProduct.IsBulkProduct)
                    {
                        outMeasurement = "L";
                    }
                    else
                    {
                        foreach (ProductVolume volume in SdlCache.ProductVolumes)
                        {
                            if (!volume.IsActive) continue;
                            if (pMasterProduct.SalesQuantity == volume.AmountInML)
                            {
                                outMeasurement = volume.Name;
                                break;
                            }
                        }
                    }
                    break;

                case (int)MeasurementTypes.ByQuantity:
                    outMeasurement = "Units";
                    break;
            }
            // The " x " prefix is always added, so an unmatched measurement still shows as " x ".
            outMeasurement = " x " + outMeasurement;
        }

        /// <summary>
        /// Get's the <paramref name="pProduct"/>'s Units Recorded and Units Available total as based on the SalesQuantity
        /// and SmallUnitsQuantity volume/weight/units
        /// </summary>
        private void getUnitsAvailableAndRecorded(DataGridViewRow pRow, BrameviaProduct pProduct, BrameviaProduct pSmallProd, ref decimal outTotalAvailable, ref decimal outTotalRecorded)
        {
            outTotalAvailable = 0;
            outTotalRecorded = 0;
            int newProd = Convert.ToInt32(pRow.Tag);
            // Without a product ID on the row, both totals stay 0.
            if (newProd > 0)
            {
                // first get a values stored on the respective cells as unit recorded and available 
                // this will be out starting point code will default to 0 or null if invalid integer provided
                decimal totalRecorded = getCellValue(pRow.Cells[hdrUnitsRecorded.Index].Value);
                decimal totalRecordedSmall = getCellValue(pRow.Cells[hdrUnitsRecordedSmaller.Index].Value);
                outTotalRecorded = totalRecorded;
                outTotalAvailable = getCellValue(pRow.Cells[hdrBalanceAvailable.Index].Value);
                decimal totalAvailableSmall = getCellValue(pRow.Cells[hdrBalanceAvailableSmaller.Index].Value);
                // When nothing is available in either unit, the smaller-unit recorded count is
                // left out of the total.
                if (totalAvailableSmall > 0 || outTotalAvailable > 0)
                {   // we no longer need to check any of the in between steps, we have some available quantities
                    if (pProduct == null) pProduct = SdlCache.GetProduct(newProd);
                    if (pProduct != null)
                    {
                        if (pSmallProd == null && pProduct.SmallUnitsProductID > 0)
                            pSmallProd = SdlCache.GetProduct(pProduct.SmallUnitsProductID);

                        // if we only have the SmallUnitsProductID then skip this step since we have no bigger unit measurement
                        if (pSmallProd != null)
                        {
                            // The smaller units are converted to a fraction of the master. For
                            // example, 3 x 250 ml against a 1000 ml master adds 0.75. A master
                            // with SalesQuantity 0 falls back to 1000 ml, 1000000 mg or 1.
                            outTotalRecorded += (totalRecordedSmall * pSmallProd.SalesQuantity) / (pProduct.SalesQuantity > 0 ?
                                pProduct.SalesQuantity : (pProduct.MeasurementTypeID == (int)MeasurementTypes.ByVolume ? 1000 :
                                    (pProduct.MeasurementTypeID == (int)MeasurementTypes.ByWeight) ? 1000000 : 1));
                            outTotalAvailable += (totalAvailableSmall * pSmallProd.SalesQuantity) / (pProduct.SalesQuantity > 0 ?
                                pProduct.SalesQuantity : (pProduct.MeasurementTypeID == (int)MeasurementTypes.ByVolume ? 1000 :
                                (pProduct.MeasurementTypeID == (int)MeasurementTypes.ByWeight) ? 1000000 : 1));
                        }
                    }
                }
            }
        }
        #endregion

        #region Conversion and Parsing Measurements
        /// <summary>
        /// Provide us with a total amount of product based on the SalesQuantity of the product, and the master and small amounts parsed on the 
        /// parameters.
        /// </summary>
        /// <param name="pProduct">The pProduct to get measurements by SalesQuantity from</param>
        /// <param name="pMasterUnits">Amount of first unit since the measurements are combined</param>
        /// <param name="pSmallerUnits">Amount of second unit since the measurements are combined</param>
        /// <returns></returns>
        private decimal getTotalInMeasurement(BrameviaProduct pProduct, decimal pMasterUnits, decimal pSmallerUnits)
        {
            // Callers guard against a null product, so a 0 here is only a fallback.
            if (pProduct == null) return 0;
            BrameviaProduct smallProd = null;
            if (pProduct.SmallUnitsProductID > 0)
                smallProd = SdlCache.GetProduct(pProduct.SmallUnitsProductID);

            decimal masterAmount = getAmountBySalesQty(pMasterUnits, pProduct.SalesQuantity);
            decimal smallerAmount = 0;
            if (smallProd != null)
                smallerAmount = getAmountBySalesQty(pSmallerUnits, smallProd.SalesQuantity);

            // A negative master count is clamped to 0 before the smaller amount is added. The
            // smaller amount is not clamped.
            if (masterAmount < 0) masterAmount = 0;
            if (pProduct.IsBulkProduct)
            {
                // A bulk master counts in litres or kg, so it is scaled to ml or mg to match the
                // smaller units. For example, 2 L plus 3 x 250 ml gives 2750.
                if (pProduct.MeasurementTypeID == (int)MeasurementTypes.ByVolume)
                    masterAmount *= 1000;
                else if (pProduct.MeasurementTypeID == (int)MeasurementTypes.ByWeight)
                    masterAmount *= 1000000;
            }
            masterAmount += smallerAmount;

            return masterAmount;
        }
        /// <summary>
        /// Get's the actual stockvalue from the pCellValue supplied
        /// </summary>
        /// <param name="pCellValue"></param>
        /// <returns></returns>
        private decimal getCellValue(object pCellValue)
        {
            pCellValue = checkCellValue(pCellValue);
            // Empty or null cells become "0" before parsing, so they count as zero rather than
            // failing.
            return SdlCache.GetStockCellAmount(pCellValue.ToString());
        }
        /// <summary>
        /// Odoes not allow a null cell to pass on to the end continues setting values to 0
        /// </summary>
        /// <param name="pCellValue"></param>
        /// <returns></returns>
        private object checkCellValue(object pCellValue)
        {
            if (pCellValue == null || pCellValue == DBNull.Value || string.IsNullOrEmpty(Convert.ToString(pCellValue)))
                return 0;
            return pCellValue;
        }
        /// <summary>
        /// Gets the relevant Sales amount based on the pSalesQuantity
        /// </summary>
        /// <param name="pAmount"></param>
        /// <param name="pSalesQuantity"></param>
        /// <returns></returns>
        private decimal getAmountBySalesQty(decimal pAmount, decimal pSalesQuantity)
        {
            // A SalesQuantity of zero or less is treated as 1, so the amount passes through
            // unchanged.
            return pAmount * (pSalesQuantity > 0 ? pSalesQuantity : 1);
        }
        #endregion Conversion and Parsing Measurements

        #region Change StockTake Variance values.
        /// <summary>
        /// Process the updated values for the relevant stock take productIDs present on the datagridview
        /// </summary>
        private void CompleteButton_Click(object sender, EventArgs e)
        {
            string strConfirmMsg = "This will change the stock recorded on the stock variance.\n\nAre you sure you want to alter the stock ?";
            DialogResult pressedResult = MessageBox.Show(this, strConfirmMsg, "Semper", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            // Closing the confirmation box without choosing also counts as No only for the Yes/No
            // buttons, so any other result proceeds.
            if (pressedResult == DialogResult.No) return;
            BrameviaProduct product = null;
            decimal unitsRecordedTag = 0;
            decimal smallUnitsRecordedTag = 0;
            decimal unitsRecordedValue = 0;
            decimal unitsRecordedSmallerValue = 0;
            decimal totalRecorded = 0;
            decimal totalRecordedTag = 0;
            string strSql = string.Empty;
            foreach (DataGridViewRow row in DataGridView.Rows)
            {
                if (row.IsNewRow || row.Tag == null) continue;
                int prodID = (int)row.Tag;
                if (prodID <= 0) continue;
                product = SdlCache.GetProduct(prodID);
                if (product == null) continue;
                smallUnitsRecordedTag = 0;
                unitsRecordedSmallerValue = totalRecordedTag = smallUnitsRecordedTag = unitsRecordedValue = unitsRecordedTag = 0;
                // Rows whose main-unit Tag or Value does not parse are skipped without a message.
                if (!decimal.TryParse(row.Cells[hdrUnitsRecorded.Index].Tag.ToString(), out unitsRecordedTag) ||
                     !decimal.TryParse(row.Cells[hdrUnitsRecorded.Index].Value.ToString(), out unitsRecordedValue)) continue;
                if (product.SmallUnitsProductID > 0)
                {
                    if (!decimal.TryParse(checkCellValue(row.Cells[hdrUnitsRecordedSmaller.Index].Tag).ToString(), out smallUnitsRecordedTag) ||
                        !decimal.TryParse(checkCellValue(row.Cells[hdrUnitsRecordedSmaller.Index].Value).ToString(), out unitsRecordedSmallerValue)) continue;
                }
                // A row is skipped only when both units are unchanged. A change in either one
                // saves the row.
                if (unitsRecordedTag == unitsRecordedValue)
                    if (smallUnitsRecordedTag == unitsRecordedSmallerValue) continue;   // no changes for this product nothing to do on the server
                // The stored UnitsRecorded is in base measure (ml, mg or units), not in main
                // units.
                totalRecorded = getTotalInMeasurement(product, unitsRecordedValue, unitsRecordedSmallerValue);
                totalRecordedTag = getTotalInMeasurement(product, unitsRecordedTag, smallUnitsRecordedTag);                
                // The decimal is concatenated using the invariant culture's number format.
                strSql = "UPDATE SdlStockTake SET UnitsRecorded=" + totalRecorded.ToString(CultureInfo.InvariantCulture) + " ,UserID=" + SdlDB.SQLSetIdStr(SdlCache.ActiveUserID) + " WHERE ProductID=" + SdlDB.SQLSetIdStr(prodID) + " AND ScheduleID=" + SdlDB.SQLSetIdStr(mScheduleID);
                // Zero rows updated means no SdlStockTake row exists for this product and
                // schedule. The row is reported and skipped, and nothing is logged for it.
                if (SdlDB.DBServer.SetDataSet1(strSql) <= 0) // # of rows could be > 1 if we update the parent and the small unit product, if 0 there was no update elsewise..
                {
                    MessageBox.Show(this, "Could not Alter Stock Take Variances for product " + product.Description + "\nThis product will not be updated !",
                            "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    continue;  // no rows were updated for this product
                }
                strConfirmMsg = "User adjusted variances for stock take #" + mScheduleID + ", Storage Area: " + SdlCache.GetStorageAreaName(mStorageAreaID) +
                                ", Stock Take Scheduled Date/Time: " + mScheduleDateTime + ", Product: " + product.Description + ", PreviousQty: " + totalRecordedTag.ToString("0.000") +
                                ", NewQty: " + totalRecorded.ToString("0.000");
                // The activity entry is written only after the update has affected at least one
                // row. It records the old and new totals to three decimals.
                SdlDB.DBServer.AddActivity(strConfirmMsg, ActivityCategory.StockAdjustment, -1, SdlCache.ActiveUserID);
                HasAltered = true;  // to know whether we should reload the Stock Take In varaince tab or not;
            }
            if (HasAltered) MessageBox.Show(this, "Alter Stock Take Variances Complete.",
                            "Semper", MessageBoxButtons.OK, MessageBoxIcon.Information);
            // The dialog closes even if some rows failed. Only the message boxes report those
            // failures.
            Close();
        }
        #endregion

        #region Cancel StockTake
        private void CancelBtn_Click(object sender, EventArgs e)
        {
            Close();
        }
        #endregion

        #region .net auto generated methods
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            this.CancelBtn = new Button();
            this.CompleteButton = new Button();
            this.DataGridView = new DataGridView();
            this.hdrProductName = new DataGridViewTextBoxColumn();
            this.hdrProductDescription = new DataGridViewTextBoxColumn();
            this.hdrBalanceAvailable = new DataGridViewTextBoxColumn();
            this.hdrBalanceAvailableSmaller = new DataGridViewTextBoxColumn();
            this.hdrUnitsRecorded = new DataGridViewTextBoxColumn();
            this.hdrMeasurementBig = new DataGridViewTextBoxColumn();
            this.hdrUnitsRecordedSmaller = new DataGridViewTextBoxColumn();
            this.hdrMeasurementSmall = new DataGridViewTextBoxColumn();
            this.hdrVariance = new DataGridViewTextBoxColumn();
            this.hdrVarianceSmallerUnit = new DataGridViewTextBoxColumn();
            ((ISupportInitialize)(this.DataGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // CancelBtn
            // 
            this.CancelBtn.Location = new System.Drawing.Point(985, 447);
            this.CancelBtn.Name = "CancelBtn";
            this.CancelBtn.Size = new System.Drawing.Size(90, 25);
            this.CancelBtn.TabIndex = 2;
            this.CancelBtn.Text = "Cancel";
            this.CancelBtn.UseVisualStyleBackColor = true;
            this.CancelBtn.Click += new System.EventHandler(this.CancelBtn_Click);
            // 
            // CompleteButton
            // 
            this.CompleteButton.Location = new System.Drawing.Point(889, 447);
            this.CompleteButton.Name = "CompleteButton";
            this.CompleteButton.Size = new System.Drawing.Size(90, 25);
            this.CompleteButton.TabIndex = 3;
            this.CompleteButton.Text = "Complete";
            this.CompleteButton.UseVisualStyleBackColor = true;
            this.CompleteButton.Click += new System.EventHandler(this.CompleteButton_Click);
            // 
            // DataGridView
            // 
            this.DataGridView.AllowUserToAddRows = false;
            this.DataGridView.AllowUserToDeleteRows = false;
            this.DataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.DataGridView.Columns.AddRange(new DataGridViewColumn[] {
            this.hdrProductName,
            this.hdrProductDescription,
            this.hdrBalanceAvailable,
            this.hdrBalanceAvailableSmaller,
            this.hdrUnitsRecorded,
            this.hdrMeasurementBig,
            this.hdrUnitsRecordedSmaller,
            this.hdrMeasurementSmall,
            this.hdrVariance,
            this.hdrVarianceSmallerUnit});            
            this.DataGridView.Location = new System.Drawing.Point(3, 2);
            this.DataGridView.Name = "DataGridView";
            this.DataGridView.Size = new System.Drawing.Size(1072, 439);
            this.DataGridView.TabIndex = 4;
            this.DataGridView.CellValueChanged += new DataGridViewCellEventHandler(this.DataGridView_CellValueChanged);
            this.DataGridView.DataError += new DataGridViewDataErrorEventHandler(this.DataGridView_DataError);
            // 
            // hdrProductName
            // 
            this.hdrProductName.Frozen = true;
            this.hdrProductName.HeaderText = "Product";
            this.hdrProductName.Name = "hdrProductName";
            this.hdrProductName.ReadOnly = true;
            this.hdrProductName.Width = 120;
            // 
            // hdrProductDescription
            // 
            this.hdrProductDescription.HeaderText = "Desciption";
            this.hdrProductDescription.Name = "hdrProductDescription";
            this.hdrProductDescription.Width = 120;
            // 
            // hdrBalanceAvailable
            // 
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.hdrBalanceAvailable.DefaultCellStyle = dataGridViewCellStyle2;
            this.hdrBalanceAvailable.HeaderText = "Available";
            this.hdrBalanceAvailable.Name = "hdrBalanceAvailable";
            this.hdrBalanceAvailable.ReadOnly = true;
            // 
            // hdrBalanceAvailableSmaller
            // 
            this.hdrBalanceAvailableSmaller.HeaderText = "";
            this.hdrBalanceAvailableSmaller.Name = "hdrBalanceAvailableSmaller";
            this.hdrBalanceAvailableSmaller.ReadOnly = true;
            // 
            // hdrUnitsRecorded
            // 
            this.hdrUnitsRecorded.FillWeight = 80F;
            this.hdrUnitsRecorded.HeaderText = "Recorded";
            this.hdrUnitsRecorded.Name = "hdrUnitsRecorded";
            this.hdrUnitsRecorded.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // hdrMeasurementBig
            // 
            this.hdrMeasurementBig.HeaderText = "";
            this.hdrMeasurementBig.Name = "hdrMeasurementBig";
            this.hdrMeasurementBig.ReadOnly = true;
            this.hdrMeasurementBig.Width = 80;
            // 
            // hdrUnitsRecordedSmaller
            // 
            this.hdrUnitsRecordedSmaller.HeaderText = "Recorded Smaller";
            this.hdrUnitsRecordedSmaller.Name = "hdrUnitsRecordedSmaller";
            this.hdrUnitsRecordedSmaller.ReadOnly = true;
            this.hdrUnitsRecordedSmaller.Width = 120;
            // 
            // hdrMeasurementSmall
            // 
            this.hdrMeasurementSmall.HeaderText = "";
            this.hdrMeasurementSmall.Name = "hdrMeasurementSmall";
            this.hdrMeasurementSmall.ReadOnly = true;
            this.hdrMeasurementSmall.Width = 80;
            // 
            // hdrVariance
            // 
            this.hdrVariance.FillWeight = 90F;
            this.hdrVariance.HeaderText = "Variance";
            this.hdrVariance.Name = "hdrVariance";
            this.hdrVariance.ReadOnly = true;
            // 
            // hdrVarianceSmallerUnit
            // 
            this.hdrVarianceSmallerUnit.FillWeight = 80F;
            this.hdrVarianceSmallerUnit.HeaderText = " ";
            this.hdrVarianceSmallerUnit.Name = "hdrVarianceSmallerUnit";
            this.hdrVarianceSmallerUnit.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // StockTakeAdjustVariance
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1087, 479);
            this.Controls.Add(this.DataGridView);
            this.Controls.Add(this.CompleteButton);
            this.Controls.Add(this.CancelBtn);
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(1095, 510);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(1095, 510);
            this.Name = "StockTakeAdjustVariance";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Stock Take Variance Adjustments";
            ((ISupportInitialize)(this.DataGridView)).EndInit();
            this.ResumeLayout(false);

        }
        private Button CancelBtn;
        private Button CompleteButton;
        private DataGridView DataGridView;
        private DataGridViewTextBoxColumn hdrProductName;
        private DataGridViewTextBoxColumn hdrProductDescription;
        private DataGridViewTextBoxColumn hdrBalanceAvailable;
        private DataGridViewTextBoxColumn hdrBalanceAvailableSmaller;
        private DataGridViewTextBoxColumn hdrUnitsRecorded;
        private DataGridViewTextBoxColumn hdrMeasurementBig;
        private DataGridViewTextBoxColumn hdrUnitsRecordedSmaller;
        private DataGridViewTextBoxColumn hdrMeasurementSmall;
        private DataGridViewTextBoxColumn hdrVariance;
        private DataGridViewTextBoxColumn hdrVarianceSmallerUnit;
        #endregion

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;
        #endregion

    }
}
