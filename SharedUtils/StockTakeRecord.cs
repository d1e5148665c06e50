using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlTypes;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Enums;

namespace SharedUtils
{
    public partial class StockTakeRecord : FormTemplate
    {
        // Determines whether the Recorded date has been changed or not.
        private bool mChangedRecordDate;
        // Determines whether the program is still loading data or not, used in preference to setting 'Enabled' to false.
        private bool mLoading;
        // The ID of the Schedule passed to the window.
        private readonly int mScheduleID;
        // Determines whether the Stock Take was saved or cancelled.
        public bool StockTakeSaved { get; set; }
        // The ID of the Storage Area in which the Stock Take was recorded - may be 0
        private int mStorageAreaID;

        // Temp BrameviaProduct used in the program.
        private BrameviaProduct mProduct = null;

        /// <summary>
        /// This holds the counts a user typed for one product as text, so they can be put back
        /// after the grid is rebuilt.
        /// </summary>
        private struct TempProductUnit
        {
            public int ProductID;
            public string Units;
            public string SmallUnits;
        }

        // The List that holds the Unit values of the products that were added or removed to refresh DataGridView
        private List<TempProductUnit> mListProductUnit = new List<TempProductUnit>();

        // The string that changes the ORDER BY in the loadStockList(SQL) function to Order By the Category or Sub-Category
        private string mOrderByCategoryString = "(SELECT Name FROM SdlProductTypes WITH (NOLOCK) WHERE SdlProductTypes.ProductTypeId=SdlStockTake.ProductTypeId),";
        private string mOrderBySubCategoryString = "(SELECT Name FROM SdlSubCategories SC WITH (NOLOCK) WHERE SC.SubCategoryId=SdlStockTake.SubCategoryId),";

        // Constructor :
        public StockTakeRecord(int pScheduleID, int pStorageAreaID)
        {
            InitializeComponent();
            // Initialize variables
            mScheduleID = pScheduleID;
            mStorageAreaID = pStorageAreaID;
            // Hide date time selector if user doesn't have sufficient permissions :
            if (!SdlCache.ActiveUserMayExecute(918)) recordAtLbl.Visible = recordedAtDateTimePicker.Visible = false;
            // Set initial selected time for recorded at date for stock take :
            mLoading = true;
            mChangedRecordDate = false;
            // mLoading is set around this line so the ValueChanged handler ignores the initial
            // value and the record date is not treated as changed.
            recordedAtDateTimePicker.Value = DateTime.Now;
            mLoading = false;

            // Load products for this schedule :
            loadStockList(pScheduleID);
            // Load categories and sub-categories for filtering :
            loadCategories();
        }

        /// <summary>
        /// This constructor loads no stock list, and mScheduleID stays 0.
        /// </summary>
        public StockTakeRecord()
        {
            InitializeComponent();
            // Load categories and sub-categories for filtering :
            loadCategories();
        }

        // Called from constructor / Called to reload Stock Take on changed Stock list, Filters and Order by's:
        private void loadStockList(int pScheduleID)
        {
            mLoading = true;
            // Rows are ordered by category name, then sub-category name (when chosen), then
            // product name. The ORDER BY fragments end in a comma so the product-name subquery can
            // follow them directly.
            string vSQL = "SELECT ProductID FROM SdlStockTake WHERE ScheduleID=" + SdlDB.SQLSetIdStr(pScheduleID) 
                        + " ORDER BY " + (CatRadioButton.Checked ? mOrderByCategoryString : CatSubRadioButton.Checked ? mOrderByCategoryString + mOrderBySubCategoryString : "") +
                           "(SELECT Name FROM SdlProducts WHERE SdlProducts.ProductID=SdlStockTake.ProductID)";
            // The grid is rebuilt from the database on every call. Counts typed in earlier only
            // come back through mListProductUnit.
            DataTable vTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(vSQL));
            ProductsGridView.Rows.Clear();
            int vRow = 0;
            foreach (DataRow vRec in vTable.Rows)
            {
                mProduct = SdlCache.GetProduct(SdlDB.SQLGetId(vRec[0]));
                // addRowToDataGrid reads mProduct, so it must be set just before each call.
                addRowToDataGrid(vRow);
                vRow++;
            }

            if (CategoryComboBox.Items.Count > 0) CategoryComboBox.SelectedIndex = 0;
            if (SubCatComboBox.Items.Count > 0) SubCatComboBox.SelectedIndex = 0;
            // Setting the combo indexes above raises SelectedIndexChanged, and clearing this box
            // raises TextChanged. mLoading is still true at this point, so none of them filter or
            // reload.
            SearchTextBox.Text = string.Empty; // first after CategoryCombo!!
            mLoading = false;
        }

        // Called from LoadStockList function :
        private void addRowToDataGrid(int pIndex)
        {
            // Add row in datagrid :
            ProductsGridView.Rows.Add();

            // Populate 'Product' and 'Product Description' fields :
            ProductsGridView.Rows[pIndex].Cells["hdrProduct"].Value = mProduct.Name;
            ProductsGridView.Rows[pIndex].Cells["hdrProductDescription"].Value = mProduct.Description;
            // Save product ID :
            ProductsGridView.Rows[pIndex].Cells["hdrProduct"].Tag = mProduct.ProductID;
            // Find product's measurement :
            ProductsGridView.Rows[pIndex].Cells["hdrMeasurementType"].Value = getMeasurementName(mProduct.MeasurementTypeID, mProduct.SalesQuantity, mProduct.IsBulkProduct, mProduct.IsSmallProduct);
            
            //to aviod cell value type issue assign types to (Decimal OR Int32) :
            bool isDecimal = (mProduct.IsBulkProduct || (mProduct.MeasurementTypeID != (int)Measurement.Units));
            // Bulk products and every measure other than Units accept fractions, while plain unit
            // counts accept whole numbers only. The ValueType also decides which DataError message
            // is shown.
            ProductsGridView.Rows[pIndex].Cells["hdrUnits"].ValueType = (isDecimal) ? typeof(decimal) : typeof(int);

            // Smaller units are always whole numbers :
            ProductsGridView.Rows[pIndex].Cells[hdrUnitsSmall.Index].ValueType = typeof(int);

            #region Populate measure columns and handle existing product-units-reference for INITIAL show
            try
            {
                if (mListProductUnit == null) return;

                // This restores values that SaveInputFieldValues captured before a reload. Only
                // the first entry for the product is used.
                foreach (TempProductUnit vPU in mListProductUnit.Where(a => a.ProductID == mProduct.ProductID))
                {
                    ProductsGridView.Rows[pIndex].Cells["hdrUnits"].Value = vPU.Units;
                    ProductsGridView.Rows[pIndex].Cells[hdrUnitsSmall.Index].Value = vPU.SmallUnits;
                    break;
                }
            }
            catch
            {
                // If the stored text does not fit the cell's type, the counts are blanked rather
                // than left half-restored.
                ProductsGridView.Rows[pIndex].Cells["hdrUnits"].Value = "";
                ProductsGridView.Rows[pIndex].Cells[hdrUnitsSmall.Index].Value = "";
            }
            #endregion

            #region Populate columns for SMALL units

            BrameviaProduct productSmall = null;
            // Get ID of smaller product :
            if (mProduct.SmallUnitsProductID > 0)
                productSmall = SdlCache.GetProduct(mProduct.SmallUnitsProductID);
            if (productSmall != null)
            {
                // Populate 'Smaller' field :
                ProductsGridView.Rows[pIndex].Cells[hdrSmaller.Index].Value = productSmall.Name;
                ProductsGridView.Rows[pIndex].Cells[hdrSmaller.Index].Tag = productSmall.ProductID;
                // Find product's measurement :
                ProductsGridView.Rows[pIndex].Cells[hdrMeasureSmall.Index].Value = getMeasurementName(productSmall.MeasurementTypeID, productSmall.SalesQuantity, productSmall.IsBulkProduct, productSmall.IsSmallProduct);
            }
            else
            {
                // Without a smaller product the small columns are greyed out and the count cell is
                // read-only. The Smaller cell then stays null, which the Complete loop relies on
                // to skip small units.
                ProductsGridView.Rows[pIndex].Cells[hdrSmaller.Index].Style.BackColor = ProductsGridView.Rows[pIndex].Cells[hdrMeasureSmall.Index].Style.BackColor = ProductsGridView.Rows[pIndex].Cells[hdrUnitsSmall.Index].Style.BackColor = System.Drawing.Color.LightGray;
                ProductsGridView.Rows[pIndex].Cells[hdrUnitsSmall.Index].ReadOnly = true;
            }
            #endregion
        }

        // Helper method used in 'addRowToDataGrid' function :
        private string getMeasurementName(int pMeasurementTypeID, decimal pSalesQty, bool pIsBulk, bool pIsSmall)
        {
            string vName;
            switch (pMeasurementTypeID)
            {
                case (int)Measurement.Volume:
                    // Bulk products show a fixed label. Small products with a SalesQuantity show
                    // their own amount. Other products are named from the cached volume or weight
                    // whose amount equals SalesQuantity, or shown blank when none matches.
                    if (pIsBulk)
                        vName = "Bulk Volume (litre)";
                    else if (pIsSmall && pSalesQty > 0)
                        vName = pSalesQty.ToString("0.##") + " ml";
                    else if (SdlCache.ProductVolumes.Any(PV => pSalesQty == PV.AmountInML))
                        vName = SdlCache.ProductVolumes.Where(PV => pSalesQty == PV.AmountInML).First().Name;
                    else vName = "";
                    break;
                case (int)Measurement.Weight:
                    if (pIsBulk)
                        vName = "Bulk Weight (kg)";
                    else if (pIsSmall && pSalesQty > 0)
                        vName = (pSalesQty / 1000).ToString("0.##") + " gram";
                    else if (SdlCache.ProductWeights.Any(PW => pSalesQty == PW.AmountInMG))
                        vName = SdlCache.ProductWeights.Where(PW => pSalesQty == PW.AmountInMG).First().Name;
                    else vName = "";
                    break;
                case (int)Measurement.Units:
                    vName = "Units";
                    break;
                default:
                    vName = "Units";
                    break;
            }
            return vName;
        }
        
        // Called when user press CompleteButton button
        private void CompleteButton_Click(object sender, EventArgs e)
        {
            DateTime recordedAt = DateTime.Now;
            decimal balanceAtRecordedDate = 0;
            // Check whether the recorded date has been changed
            if (mChangedRecordDate)
            {
                DialogResult vResult = MessageBox.Show("The recorded date/time has been changed.\n\nNOTE:\nSales that "
                    + "occurred after that date will not be used to calculate any variances.\nThe date and time can also "
                    + "not be changed again for this stock take once completed.\n\nWould you like to apply the new recorded "
                    + "date/time to this Stock Take Record ?", "Semper", MessageBoxButtons.YesNoCancel, 
                    MessageBoxIcon.Question);
                // Yes applies the picked time. No falls back to the current time and also turns
                // off the balance update and the backdate activity. Cancel aborts without saving
                // anything.
                switch (vResult)  
                {
                    case DialogResult.Yes:
                        recordedAt = recordedAtDateTimePicker.Value;
                        break;
                    case DialogResult.No:
                        mChangedRecordDate = false;
                        break;
                    case DialogResult.Cancel:
                        return;
                }
            }

            // Check all the lines to make sure every product line is filled in :
            string vMissinglist = "";
            // This first pass only collects names for the warning. The rows with both counts empty
            // are removed from the schedule in the main loop below.
            foreach (DataGridViewRow vRow in ProductsGridView.Rows)
            {
                if (vRow.IsNewRow) continue;

                int productID = (int)vRow.Cells["hdrProduct"].Tag;
                BrameviaProduct product = SdlCache.GetProduct(productID);

                // if BOTH units are NULL add to MANY for review :
                if (((vRow.Cells["hdrUnits"].Value == null || vRow.Cells["hdrUnits"].Value == DBNull.Value) &&
                       (vRow.Cells[hdrUnitsSmall.Index].Value == null || vRow.Cells[hdrUnitsSmall.Index].Value == DBNull.Value)))
                vMissinglist += "\n" + product.Name;
            }

            // Give warning :
            if (!string.IsNullOrEmpty(vMissinglist))
            {
                // GetCutOffLongString is given a limit of 35 for the list of names. Answering No
                // leaves everything unsaved.
                if (MessageBox.Show(this, "The following products will be removed from the stock take due to the number of units entered being empty :\n" +
                    SdlCache.GetCutOffLongString(vMissinglist, "\n", 35) + "\n\nContinue ?", "Semper", MessageBoxButtons.YesNo, 
                    MessageBoxIcon.Asterisk) != DialogResult.Yes) return;
            }

            #region Main LOOP 
          
            // Loop for all lines :
            foreach (DataGridViewRow vRow in ProductsGridView.Rows)
            {
                if (vRow.IsNewRow) continue;

                int productID = (int)vRow.Cells["hdrProduct"].Tag;
                BrameviaProduct product = SdlCache.GetProduct(productID);
                BrameviaProduct productSmall;
                decimal smallUnits = 0;
                decimal units = 0;

                // removing products because both units cells is NULL 
                if (((vRow.Cells["hdrUnits"].Value == null || vRow.Cells["hdrUnits"].Value == DBNull.Value) &&
                     (vRow.Cells[hdrUnitsSmall.Index].Value == null || vRow.Cells[hdrUnitsSmall.Index].Value == DBNull.Value)))
                {
                    // remove the product that their units are empty
                    SdlDB.DBServer.RemoveProductFromStockList(mScheduleID, productID);
                }
                else
                {
                    // Get ID of smaller product :
                    if (vRow.Cells[hdrSmaller.Index].Value != null && vRow.Cells[hdrSmaller.Index].Value != DBNull.Value)
                    {
                        productSmall = SdlCache.GetProduct(product.SmallUnitsProductID);
                        // calculate the small units :
                        if (productSmall != null)
                        {
                            if (vRow.Cells[hdrUnitsSmall.Index].Value != null && vRow.Cells[hdrUnitsSmall.Index].Value != DBNull.Value)
                                smallUnits = Convert.ToDecimal(vRow.Cells[hdrUnitsSmall.Index].Value) * (productSmall.SalesQuantity > 0 ? productSmall.SalesQuantity : 1);
                        }
                    }
                    // calculate the normal units: 
                    if (vRow.Cells["hdrUnits"].Value != null && vRow.Cells["hdrUnits"].Value != DBNull.Value)
                        units = Convert.ToDecimal(vRow.Cells["hdrUnits"].Value) * (product.SalesQuantity > 0 ? product.SalesQuantity : 1);

                    // make sure there are no negative numbers :
                    if (units < 0) units = 0;

                    // if bulk products convert : litres to mls and Kgs to grams
                    if (product.IsBulkProduct)
                    {
                        // Bulk counts are entered in litres or kilograms, so they are scaled to
                        // the base measure. That is ml (×1000) for volume and mg (×1000000) for
                        // weight, matching the mg amounts that getMeasurementName divides by 1000
                        // to show grams. This happens before the small units are added because
                        // those are already in the base measure.
                        if (product.MeasurementTypeID == (int)Measurement.Volume)
                            units *= 1000;
                        else if (product.MeasurementTypeID == (int)Measurement.Weight)
                            units *= 1000000;
                    }

                    // add the two amounts :
                    units = units + smallUnits;

                    // The stored amount is in the product's base measure. Full units are scaled by
                    // SalesQuantity, or by 1 when it is zero or negative, and small units by the
                    // smaller product's SalesQuantity. Example: 2 units of a 750 product plus 3
                    // smaller units of 50 gives 1500 + 150 = 1650.
                    StockTakeSaved = SdlDB.DBServer.SaveStockTakeRecording(mScheduleID, productID, SdlCache.ActiveUserID, recordedAt, units, mStorageAreaID);

                    // Update BalanceAvailable field in SdlStockTake after recorded at update :
                    if (mChangedRecordDate)
                        balanceAtRecordedDate = getBalanceAvailableOnDate(product, mStorageAreaID, recordedAt.AddSeconds(-1), mScheduleID);
                    
                    // When there is no storage area, both calls do nothing: the get returns 0 and
                    // the set returns false.
                    if (mChangedRecordDate) 
                        setBalanceAvailableOnDate(product, mStorageAreaID, balanceAtRecordedDate);
                }
            }
            #endregion

            // Record activity of new stock take, if record changed :
            if (mChangedRecordDate)
            {
                // This activity is only logged when the backdated time was accepted at the prompt
                // above.
                SdlDB.DBServer.AddActivity("User selected a stock take recorded date of \"" + recordedAt.ToString("dd/MM/yyyy HH:mm:ss")
                    + "\", for stock take #" + mScheduleID, ActivityCategory.StockTakeDone, -1, SdlCache.ActiveUserID);
            }

            // Set Stock Take schedule flag to complete :
            SdlDB.DBServer.CompleteStockTakeSchedule1(mScheduleID, SdlCache.ActiveUserID, recordedAt);
            SdlDB.DBServer.AddActivity("User completed stock take #" + mScheduleID, ActivityCategory.StockTakeDone, -1, 
                SdlCache.ActiveUserID);
            // Close this window :
            Close();
        }

        // Check whether all the fields are completed :
        private bool inputCorrect()
        {
            bool vConfirm = true;
            foreach (DataGridViewRow vRow in ProductsGridView.Rows)
            {
                if (vRow.IsNewRow) continue;

                // Only the full-units cell is checked. A count entered only in the smaller units
                // still counts as missing here.
                if (vRow.Cells["hdrUnits"].Value == null)
                {
                    vConfirm = false;
                    break;
                }
            }

            // Give warning :
            if (!vConfirm)
                MessageBox.Show("Please make sure all the required fields are completed before submitting stock take !", 
                    "Semper", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            return vConfirm;
        }

        // Called when user specify a value of a wrong format in DataGridView cell :
        private void ProductsGridView_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // The message follows the cell's ValueType, so integer cells say whole numbers are
            // required.
            string message = (ProductsGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].ValueType == typeof(int)) ?
                "Please ensure that you only\nenter full numbers !" : "Please ensure that you enter a valid amount !";
            MessageBox.Show(this, message, "Semper", MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }

        // Close the window :
        private void CloseButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        // Called when 'Generate Report' button is pressed.
        private void GenerateButton_Click(object sender, EventArgs e)
        {
            bool vCancel;
            // This only generates a report and logs an activity. It does not save the counts.
            StockTake.GenerateStockListReport(mScheduleID, false, -1, false, false, out vCancel);
            SdlDB.DBServer.AddActivity("User generated a stock take report for stock take # " + mScheduleID, ActivityCategory.StockTakeDone, -1, SdlCache.ActiveUserID);
        }

        // Called when user press button add product :
        private void buttonAddProduct_Click(object sender, EventArgs e)
        {
            if (!SdlCache.ActiveUserMayExecute(913, this)) return;

            // This variable keeps the list of already selected products to preventing double selections :
            List<int> selectedProductList = new List<int>();
            
            if (StorageProductsRadioButton.Checked)
            {
                // This excludes products whose type and categories 2 to 5 are all outside the
                // storage area's categories, plus products already on this schedule. Null
                // categories count as 0.
                string sIn = "NOT IN (SELECT CategoryID FROM SxCategoryStorageArea S WHERE S.StorageAreaID=" + SdlDB.SQLSetIdParm(mStorageAreaID) + ")";
                string sql = "SELECT ProductID FROM SdlProducts WHERE " +
                             "(ProductID IN (SELECT ProductID FROM SdlStockTake WHERE ScheduleID=" + SdlDB.SQLSetIdParm(mScheduleID) + ")) OR " +
                             "((ProductTypeID " + sIn + ") AND (ISNULL(CategoryID2,0) " + sIn + ") AND (ISNULL(CategoryID3,0) " + sIn + ") AND (ISNULL(CategoryID4,0) " + sIn + ") AND (ISNULL(CategoryID5,0) " + sIn + "))";

                DataTable vResult = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sql));
                // These IDs are passed to the selector as already chosen, alongside the rows in
                // the grid.
                selectedProductList = vResult.Rows.Cast<DataRow>().Select(D => SdlDB.SQLGetId(D[0])).ToList();
            }

            foreach (DataGridViewRow vRow in ProductsGridView.Rows)
                selectedProductList.Add((int)vRow.Cells["hdrProduct"].Tag);

            SulProductSelect selectForm = new SulProductSelect(selectedProductList, false, true, !StorageProductsRadioButton.Checked, 
                mStorageAreaID);
            selectForm.ShowDialog(this);
            // A null result (as opposed to an empty list) skips both the reload and the capture of
            // typed counts.
            if (selectForm.SelectedIDs != null)
            {
                if (selectForm.SelectedIDs.Count > 0)
                {
                    int productID;
                    foreach (int id in selectForm.SelectedIDs)
                    {
                        productID = id;
                        // Add additional products :
                        SdlDB.DBServer.AddProductToStockList(mScheduleID, SdlCache.ActiveUserID, productID);
                    }
                }
                // auto saves inputs before refreshing datagrid
                SaveInputFieldValues();

                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                // Reload stock take list :
                loadStockList(mScheduleID);
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            }
        }

        // Called when user press button remove product :
        private void RemoveButton_Click(object sender, EventArgs e)
        {
            if (ProductsGridView.SelectedRows.Count <= 0) return;
            
            // Check user rights to perform stock take
            if (!SdlCache.ActiveUserMayExecute(914, this)) return;


            // Remove the selected products in the list from stock take :
            string vNotRemoved = "";
            foreach (DataGridViewRow vRow in ProductsGridView.SelectedRows)
            {
                // Rows without a product tag or with an ID of 0 or less are skipped, so nothing is
                // sent to the database for them.
                if (vRow.Cells == null || vRow.Cells.Count <= 0) continue;

                if (vRow.Cells[0].Tag == null) continue;

                int vProductID = (int)vRow.Cells[0].Tag;
                if (vProductID <= 0) continue;

                // Failed removals are listed by name. The row is still taken out of the grid.
                if (!SdlDB.DBServer.RemoveProductFromStockList(mScheduleID, vProductID))
                    vNotRemoved += "\n" + SdlCache.GetProductName(vProductID);

                // Remove the product from the list :
                ProductsGridView.Rows.Remove(vRow);
            }

            if(!String.IsNullOrEmpty(vNotRemoved))
                MessageBox.Show(this, "The following products where not removed:\n" + vNotRemoved, "Semper", MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }

        // Called when user changes value in a cell of the products datagrid.
        // formats the value entered to avoid a negative or invalid number being entered in the small units column
        private void ProductsGridView_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {

            // Only the smaller-units column is checked here. Full-unit typing errors go through
            // DataError.
            if(e.ColumnIndex != hdrUnitsSmall.Index) return;

            BrameviaProduct product;
            BrameviaProduct productSmall;
            decimal vAmount = 0;
            string msg = "Please enter a smaller unit amount that is not greater than the master product's measurement !";
            try
            {
                vAmount = Convert.ToDecimal(ProductsGridView.Rows[e.RowIndex].Cells[hdrUnitsSmall.Index].Value);
                productSmall = SdlCache.GetProduct((int)ProductsGridView.Rows[e.RowIndex].Cells[hdrSmaller.Index].Tag);
                product = SdlCache.GetProduct((int)ProductsGridView.Rows[e.RowIndex].Cells[hdrProduct.Index].Tag);
                if (product != null && productSmall != null)
                {
                    if (product.IsBulkProduct)
                    {
                        if (product.MeasurementTypeID == (int)Measurement.Volume)
                        {
                            // For bulk volume the smaller units must total less than one litre
                            // (1000 ml). Example: 4 × 250 ml = 1000 is rejected, while 3 × 250 =
                            // 750 is kept.
                            if ((vAmount * productSmall.SalesQuantity) >= 1000)
                            {
                                // Clearing the cell raises CellValueChanged again, but null
                                // converts to 0, which never reaches the limits.
                                ProductsGridView.Rows[e.RowIndex].Cells[hdrUnitsSmall.Index].Value = null;
                                MessageBox.Show(this, msg, "Semper", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            }
                        }
                        else if (product.MeasurementTypeID == (int)Measurement.Weight)
                        {
                            // For bulk weight the limit is one kilogram, expressed in mg, so
                            // 1000000.
                            if ((vAmount * productSmall.SalesQuantity) >= 1000000)
                            {
                                ProductsGridView.Rows[e.RowIndex].Cells[hdrUnitsSmall.Index].Value = null;
                                MessageBox.Show(this, msg, "Semper", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            }
                        }
                    }
                    else if ((vAmount * productSmall.SalesQuantity) >= product.SalesQuantity)
                    {
                        ProductsGridView.Rows[e.RowIndex].Cells[hdrUnitsSmall.Index].Value = null;
                        MessageBox.Show(this, msg, "Semper", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                }
            }
            catch
            {
                // Conversion failures and rows without a smaller-product tag end up here. The
                // value is left as entered and no message is shown.
                return;
            }
        }

        private void RadioButtonsChecked(object sender, EventArgs e)
        {
            RadioButton radioBtn = (RadioButton)sender;
            // CheckedChanged fires for both the button being cleared and the one being set. Only
            // the checked one reloads, so the list loads once.
            if (!radioBtn.Checked) return;

            // auto saves inputs before refreshing datagrid
            SaveInputFieldValues();
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            // Reload stock take list :
            loadStockList(mScheduleID);
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
        }

        /// <summary>
        /// refills the product unit list
        /// </summary>
        private void SaveInputFieldValues()
        {
            // Values are kept as text and converted back by the typed cells when restored. Rows
            // whose product tag is missing or not an int are dropped from the list.
            mListProductUnit.Clear();
            foreach (DataGridViewRow r in ProductsGridView.Rows)
            {
                try
                {
                    TempProductUnit productUnit;
                    productUnit.ProductID = (int)r.Cells["hdrProduct"].Tag;
                    productUnit.Units = r.Cells["hdrUnits"].Value == null || r.Cells["hdrUnits"].Value == DBNull.Value ? null : r.Cells["hdrUnits"].Value.ToString();
                    productUnit.SmallUnits = r.Cells[hdrUnitsSmall.Index].Value == null || r.Cells[hdrUnitsSmall.Index].Value == DBNull.Value ? null : r.Cells[hdrUnitsSmall.Index].Value.ToString();
                    mListProductUnit.Add(productUnit);
                }
                catch
                {
                    continue;
                }
            }
        }

        private void CategoryComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Loading sets the combo indexes itself, and those changes must not filter.
            if (mLoading) return;

            // The sub-category list depends on the chosen category, so it is refilled before
            // filtering.
            loadSubCategories();
            filterByCategory();
        }

        private void SubCatComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (mLoading) return;
            filterByCategory();
        }

        private void SearchTextBox_TextChanged(object sender, EventArgs e)
        {
            if (mLoading) return;

            // Non-empty text filters by search. Clearing it re-applies only the category filter.
            if (SearchTextBox.Text.Length > 0)
                searchProduct(SearchTextBox.Text.Trim());
            else if(!(SubCatComboBox.SelectedItem == null || CategoryComboBox.SelectedItem == null))  // to avoid mouse leave issue or mouse over the search box while
            {                                                                                         // the user is in the middle of hitting CAT. or SUB-CAT. combo-box
                ProductsGridView.SuspendLayout();
                foreach (DataGridViewRow r in ProductsGridView.Rows)
                    checkProduct(r);
                ProductsGridView.ResumeLayout();
            }
        }

        private void loadCategories()
        {
            List<SdlCache.ComboStruct> productTypeListCharCateg = new List<SdlCache.ComboStruct>();
            SdlCache.ComboStruct productType = new SdlCache.ComboStruct();
            CategoryComboBox.BeginUpdate();
            CategoryComboBox.Items.Clear();

            productType.mDesc = "< All >";
            productType.mID = -1;
            CategoryComboBox.Items.Add(productType);
            CategoryComboBox.SelectedItem = productType;

            foreach (BrameviaProductType pTypes in SdlCache.ProductTypes)
            {
                // to show the product types not the product categories :
                if (pTypes.IsActive && pTypes.ProductTypeType == ProductTypeTypes.Product && pTypes.ProductTypeID >= 1000)
                {
                    productType = new SdlCache.ComboStruct();
                    productType.mDesc = pTypes.Name;
                    productType.mID = pTypes.ProductTypeID;
                    productTypeListCharCateg.Add(productType);
                }
            }
            productTypeListCharCateg.Sort((x, y) => x.mDesc.CompareTo(y.mDesc));
            foreach (SdlCache.ComboStruct t in productTypeListCharCateg)
            {
                CategoryComboBox.Items.Add(t);
            }
            CategoryComboBox.EndUpdate();

            // Sub-categories are loaded after the category list so they match the selected "< All
            // >" entry.
            loadSubCategories();
        }

        private void searchProduct(string pSearchStr)
        {
            if (SubCatComboBox.SelectedItem == null || CategoryComboBox.SelectedItem == null) return;
            ProductsGridView.SuspendLayout();

            // The match is case-insensitive against both the name and the description. Rows that
            // match still go through the category filter in checkProduct.
            pSearchStr = pSearchStr.Trim().ToUpper();
            String rowproduct = String.Empty;
            String productDescription = String.Empty;
            foreach (DataGridViewRow r in ProductsGridView.Rows)
            {
                rowproduct = r.Cells["hdrProduct"].Value.ToString().ToUpper();
                productDescription = r.Cells["hdrProductDescription"].Value.ToString().ToUpper();
                if (rowproduct.Contains(pSearchStr) || productDescription.Contains(pSearchStr))
                    checkProduct(r);
                else
                    r.Visible = false;
            }

            ProductsGridView.ResumeLayout();
        }

        private void filterByCategory()
        {
            if (SubCatComboBox.SelectedItem == null || CategoryComboBox.SelectedItem == null) return;
            // Choosing a category clears the search. That raises TextChanged, which re-applies
            // this same filter.
            SearchTextBox.Text = string.Empty;
            ProductsGridView.SuspendLayout();

            foreach (DataGridViewRow r in ProductsGridView.Rows)
                checkProduct(r);

            ProductsGridView.ResumeLayout();
        }

        #region Helper and Mutator methods for Date Time event :

        private void recordedAtDateTimePicker_ValueChanged(object sender, EventArgs e)
        {
            // Changes made in code while mLoading is set, and changes while the picker is hidden
            // for users without permission, are ignored.
            if (mLoading || recordedAtDateTimePicker.Visible == false) return;

            // Check permission :
            if (!SdlCache.ActiveUserMayExecute(918))
            {
                mChangedRecordDate = false;
            }
            else
            {
                // mLoading stops the resets to Value below from re-entering this handler.
                mLoading = true;

                // Check date is not before the latest recordable date :
                DateTime latestDate = getLatestRecordableDate();
                // The earliest allowed time is the latest of the other schedules' stock-take times
                // and the sales recon dates.
                if (recordedAtDateTimePicker.Value < latestDate)
                {
                    recordedAtDateTimePicker.Value = latestDate;
                    MessageBox.Show("The date/time may not be before the last day end or before the last stock take, " 
                        + latestDate.ToString("dd/MM/yyyy HH:mm:ss"), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    mLoading = false;
                }
                // Check date is not in the future :
                else if (recordedAtDateTimePicker.Value > DateTime.Now)
                {
                    recordedAtDateTimePicker.Value = DateTime.Now;
                    MessageBox.Show("The date/time may not be in the future.", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    mLoading = false;
                }
                // All good :
                else
                {
                    // If date is being changed, warn user :
                    if (!mChangedRecordDate)
                    {
                        DialogResult vResult = MessageBox.Show("If the date/time is changed, sales that occurred " 
                            + "after that date will not be used to calculate any variances.\nThe date and time can also not be " 
                            + "changed again for this stock take once completed.\n\nContinue ?", "Semper", MessageBoxButtons.YesNo, 
                            MessageBoxIcon.Question);
                        if (vResult == DialogResult.No)
                        {
                            // Set back to current time, if changes are not to be made :
                            recordedAtDateTimePicker.Value = DateTime.Now;
                            mLoading = false;
                            return;
                        }
                    }
                    mChangedRecordDate = true;
                    mLoading = false;
                }
            }
        }

        // Get latest date available for recording stock take - either last day end or last stock take date.
        private DateTime getLatestRecordableDate()
        {
            // This value is kept when the query returns no row.
            DateTime vLastDate = SqlDateTime.MinValue.Value;

            string sqlCommand = "SELECT MAX(Date) AS LatestDate FROM ( " +
                "SELECT StockTakenDateTime AS Date FROM SdlStockSchedule WHERE ScheduleID!=" + mScheduleID + " " +
                "UNION ALL " +
                "SELECT SalesReconDate AS Date FROM SdSalesRecon " +
                ") AS Dates";

            DataTable vTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sqlCommand));
            foreach (DataRow rec in vTable.Rows)
            {
                vLastDate = SdlDB.SQLGetDateTime(rec[0]);
                break;
            }

            return vLastDate;
        }

        /// <summary>
        /// Helper method to get balance of a product at the given date.
        /// Called from completeButton_Click
        /// </summary>
        private decimal getBalanceAvailableOnDate(BrameviaProduct pProduct, int pStorageAreaID, DateTime pForDate, int pIgnoreScheduleID)
        {
            decimal vBalance;
            // The balance may only be determined if storage area or product date has been set.
            if (pStorageAreaID <= 0 || pForDate <= SqlDateTime.MinValue.Value)
                return 0;

            // Determine the balance available :
            vBalance = SdlDB.DBServer.GetStockOnHandForProductForDate(pProduct.ProductID, pStorageAreaID, pForDate, pIgnoreScheduleID);
            return vBalance;
        }

        /// <summary>
        /// Mutator method to set the balance available for a stock take product.
        /// Called from completeButton_Click
        /// </summary>
        private bool setBalanceAvailableOnDate(BrameviaProduct pProduct, int pStorageAreaID, decimal pStockOnHandAtDate)
        {
            // Storage area must have been set. No Storage area signifies a Stock take for the entire company - and the balance is not used.
            if (pStorageAreaID <= 0) return false;

            // Generate query to update balance available :
            string sqlCommand = "UPDATE SdlStockTake SET BalanceAvailable=" + pStockOnHandAtDate.ToString(CultureInfo.InvariantCulture) + " " +
                                "WHERE ScheduleID=" + mScheduleID + " AND StorageAreaID=" + pStorageAreaID + " AND ProductID=" + pProduct.ProductID;

            // Determine the balance available :
            return SdlDB.DBServer.SetDataSet1(sqlCommand) > 0;
        }
        
        #endregion

        private void StockTakeRecord_FormClosed(object sender, FormClosedEventArgs e)
        {
            // When the form is shown modelessly, closing it opens the StockTake form as a dialog.
            if (Modal == false)
            {
                Hide();
                StockTake stForm = new StockTake();
                stForm.ShowDialog();
            }
        }
    }
}
