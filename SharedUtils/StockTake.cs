/*
 * Schedules stock takes, one row per storage-area schedule, and drives each schedule through its
 * stages from one list: create the schedule, build its stock item list, import or record the
 * counted units, then review the variance. Every handler reads the selected row's Tag as the
 * schedule ID and turns the row text back into a storage area ID, so the row layout built by
 * loadSchedules is the shared state all other methods depend on. doEnables turns the buttons on
 * and off to match the stage the selected row has reached. GenerateStockListReport builds the
 * printable spreadsheet list and is also called by other forms. The quick stock take runs
 * schedule, product selection, recording and variance one after another in a single flow.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;

using JalvaVel;
using JalvaVel.LordaliaWCF;
using SemperWCF = JalvaVel.LordaliaWCF;
using DorraVan;
using JalvaVel.LordaliaWCF.Enums;

namespace SharedUtils
{
    using ClosedXML = DorraVan.ClosedXML;
    public partial class StockTake : FormTemplate
    {
        /// <summary>
        /// Storage area ID of the selected row, resolved from the row's storage area name when a
        /// stock list is created; ConductButton_Click is the only method that sets or reads it.
        /// </summary>
        private int mStorageAreasID = 0;

        public StockTake()
        {
            InitializeComponent();

            // Help text for the import button, listing the columns that ClosedXML.ImportStockTake
            // expects in the file.
            string strToolTip = "The Excel file must contain the following details:\n\n" +
                                "1. Product Name (product code, same as in Semper)\n" +
                                "2. Product Measurement\n" +
                                "3. Units Recorded (in ML, Grams or Units)\n";

            ToolTip toolTip = new ToolTip();
            // With AutoPopDelay at 20000 ms the import help stays visible for 20 seconds; zero
            // initial and reshow delays make it appear as soon as the pointer rests on the button.
            toolTip.AutoPopDelay = 20000;
            toolTip.InitialDelay = 0;
            toolTip.ReshowDelay = 0;
            toolTip.ShowAlways = true;
            toolTip.SetToolTip(ImportStockTakeButton, strToolTip);

            // Fills the list before the form is shown, with deleted schedules hidden, which is the
            // default.
            loadSchedules();
        }
        private void CloseButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// Rebuilds the whole list from the database, so any selection is lost and callers that
        /// need correct buttons call doEnables afterwards. Passing showDeleted asks
        /// GetStockTakesDataTable for the opposite flag, so the list holds either the active
        /// schedules or the deleted ones.
        /// </summary>
        private void loadSchedules(bool showDeleted = false)
        {
            DataTable pDataTable = SdlDB.DBServer.GetStockTakesDataTable(!showDeleted);
            ScheduleListView.BeginUpdate();
            ScheduleListView.Items.Clear();
            foreach (DataRow drow in pDataTable.Rows)
            {
                // Column 0 is the storage area name and column 6 the schedule ID. The ID goes into
                // Tag, where every other handler reads it back with an int cast.
                ListViewItem ListViewItem = new ListViewItem(SdlDB.SQLGetString(drow[0])) { Tag = (SdlDB.SQLGetId(drow[6])) };
                ListViewItem.SubItems.Add(SdlDB.SQLGetDateTime(drow[1]).ToShortDateString());                              //date
                // A date that is not later than the SQL minimum datetime means the step has not
                // happened yet, so the cell is left blank. doEnables and the Regenerate log
                // message rely on these blank cells.
                ListViewItem.SubItems.Add(SdlDB.SQLGetDateTime(drow[2]) > System.Data.SqlTypes.SqlDateTime.MinValue.Value ? SdlDB.SQLGetDateTime(drow[2]).ToString() : string.Empty); //stock list created
                ListViewItem.SubItems.Add(SdlDB.SQLGetString(drow[3]));                                                    //stock list created by
                ListViewItem.SubItems.Add(SdlDB.SQLGetDateTime(drow[4]) > System.Data.SqlTypes.SqlDateTime.MinValue.Value ? SdlDB.SQLGetDateTime(drow[4]).ToString() : string.Empty); //stock taken
                ListViewItem.SubItems.Add(drow[5] != null ? SdlDB.SQLGetString(drow[5]) : string.Empty);                                                    //stock taken by
                // Red rows are the ones isPreviousStockTakesUpdated counts as outstanding, and any
                // red row blocks new schedules. With showDeleted every row is red. Otherwise a row
                // is red only when flag column 7 is true and flag column 8 is false.
                if (showDeleted || (SdlDB.SQLGetBoolean(drow[7]) && !SdlDB.SQLGetBoolean(drow[8]))) ListViewItem.ForeColor = System.Drawing.Color.Red;
                ScheduleListView.Items.Add(ListViewItem);
            }
            // Resets the checkbox when the active list is reloaded while it is ticked, for example
            // after a delete. Unticking raises CheckedChanged, which runs loadSchedules(false)
            // once more.
            if (!showDeleted && ShowDeletedCheckBox.Checked) ShowDeletedCheckBox.Checked = false;
            ScheduleListView.EndUpdate();
        }
        private void NewButton_Click(object sender, EventArgs e)
        {
            // A new schedule is refused while any red entry is in the list.
            if (!isPreviousStockTakesUpdated())
            {
                MessageBox.Show("Please do an \"Update Stock\" on all the outstanding red\nstock take entries before creating a new one !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {
                StockTakeSchedule pSTSchedule = new StockTakeSchedule();
                pSTSchedule.ShowDialog(this);
                // DoReload from the schedule dialog decides whether the list needs rebuilding.
                // doEnables runs either way so the buttons match the current selection.
                if (pSTSchedule.DoReload) loadSchedules();
                doEnables();
            }
        }
        private void ScheduleListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            doEnables();
        }
        /// <summary>
        /// Works out the stage of the selected row from its blank or filled date cells and from the
        /// database completion flag. Example: list created date filled, taken date blank, not
        /// completed gives Import, Regenerate and Record on, and Conduct, Delete and Variance off.
        /// A row with both dates blank turns on only Conduct and Delete. In the deleted view every
        /// action is off.
        /// </summary>
        private void doEnables()
        {
            if (ScheduleListView.SelectedItems.Count > 0)
            {
                // Completion is asked of the server on each selection change rather than read from
                // the row.
                bool isCompleted = SdlDB.DBServer.IsStockTakeCompleted((int)ScheduleListView.SelectedItems[0].Tag);
                if (ShowDeletedCheckBox.Checked)
                {
                    RecordButton.Enabled = DeleteButton.Enabled = ConductButton.Enabled = VarianceButton.Enabled = RegenerateButton.Enabled = ImportStockTakeButton.Enabled = false;
                }
                else
                {
                    ImportStockTakeButton.Enabled = !String.IsNullOrEmpty(ScheduleListView.SelectedItems[0].SubItems[hdrListDateTime.Index].Text) && String.IsNullOrEmpty(ScheduleListView.SelectedItems[0].SubItems[hdrTakenDateTime.Index].Text);
                    ConductButton.Enabled = String.IsNullOrEmpty(ScheduleListView.SelectedItems[0].SubItems[hdrListDateTime.Index].Text) && String.IsNullOrEmpty(ScheduleListView.SelectedItems[0].SubItems[hdrTakenDateTime.Index].Text);
                    // Regenerate is the complement of Conduct; the count check is always true
                    // while the list view allows a single selection only.
                    RegenerateButton.Enabled = !ConductButton.Enabled && ScheduleListView.SelectedItems.Count == 1;
                    RecordButton.Enabled = !isCompleted && !String.IsNullOrEmpty(ScheduleListView.SelectedItems[0].SubItems[hdrListDateTime.Index].Text);
                    DeleteButton.Enabled = !isCompleted && String.IsNullOrEmpty(ScheduleListView.SelectedItems[0].SubItems[hdrListDateTime.Index].Text);
                    VarianceButton.Enabled = isCompleted;
                }
            }
            else
            {
                RecordButton.Enabled = DeleteButton.Enabled = ConductButton.Enabled = VarianceButton.Enabled = RegenerateButton.Enabled = ImportStockTakeButton.Enabled = false;
            }
        }
        /// <summary>
        /// Creating the stock list is one-way. The steps check selection, completion, the
        /// oldest-entry rule and a user confirmation, in that order, before the list dialog opens.
        /// </summary>
        private void ConductButton_Click(object sender, EventArgs e)
        {
            if (ScheduleListView.SelectedItems.Count <= 0)
            {
                MessageBox.Show("Please select a schedule to generate a stock list for first !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            int pScheduleID = (int)ScheduleListView.SelectedItems[0].Tag;
            // Turns the storage area name shown in column 0 back into an ID through the cache.
            mStorageAreasID = SdlCache.GetStorageAreaID(ScheduleListView.SelectedItems[0].Text);
            if (SdlDB.DBServer.IsStockTakeCompleted(pScheduleID))
            {
                MessageBox.Show("Stock Take has already been completed for this schedule.\n" +
                                "Cannot re-generate stock list for completed Stock Take schedules.", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            if (!isOldestEntry())
            {
                MessageBox.Show("Only the oldest entry can be selected.", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            if (MessageBox.Show("Once the list has been created, you will be obliged\n" +
                                "to complete the stock take. This cannot be reversed.\n\n" +
                                "Continue ?", "Semper", MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.No)
                return;

            // The StockControl dialog in StockListReport mode builds the list for this schedule
            // and storage area. Closing it after ShowDialog returns and reloading afterwards picks
            // up the new list created date.
            StockControl stockControl = new StockControl(StockControl.reportType.StockListReport, pScheduleID, mStorageAreasID);
            stockControl.ShowDialog(this);
            stockControl.Close();
            loadSchedules();
            // Restores and raises this form, because the list dialog and the spreadsheet it opens
            // may have covered or minimised it.
            this.WindowState = FormWindowState.Normal;
            this.BringToFront();
        }
        private bool isPreviousStockTakesUpdated()
        {
            // True only when no row is red. An empty list therefore passes.
            return ScheduleListView.Items.Cast<ListViewItem>().All(I => I.ForeColor != System.Drawing.Color.Red);
        }
        /// <summary>
        /// Builds the stock item sheet for a schedule. The out flag is false when the product
        /// picker is cancelled or returns nothing, and, in the all-active-products report, when no
        /// ordering is chosen. pIsCreateStockList puts a bold title in row 1 and the table header
        /// in row 2; otherwise the wrapper's header is set and the table starts at row 6.
        /// pProductTypeStorageAreaID is used only when creating a list from a storage area.
        /// </summary>
        public static void GenerateStockListReport(int pScheduleID, bool pSortByProductType, int pProductTypeStorageAreaID, bool pShowAllProducts, bool pIsCreateStockList, out bool pProductsAdded)
        {
            ClosedXML pClosedXML = new ClosedXML("Stock List");
            if (pIsCreateStockList)
            {
                pClosedXML.setRowFontBold(1);
                pClosedXML.setCellValue(1, 1, "Stock Item List - " + System.DateTime.Now.ToString("yyyy/MM/dd hh:mm tt"));
            }
            else
                pClosedXML.setHeader(string.Empty);

            // Header row index: 2 when creating a list, 6 otherwise. Data rows start one below it.
            int pRowIndex = pIsCreateStockList ? 2 : 6;
            int pColIndex = 1;
            string pPreviousProductTypeName = string.Empty;
            
            #region table header
            pClosedXML.setRowFontBold(pRowIndex);
            // Product, description and barcode columns are text-formatted so codes are not read as
            // numbers. Columns 1 to 8 are fixed; column 9 is added below only for the category and
            // sub category ordering.
            pClosedXML.setColFormatText(pColIndex);
            pClosedXML.setColWidth(pColIndex, 17); //Product
            pClosedXML.setColFontSize(pColIndex, 8);
            pClosedXML.setColAlignment(pColIndex, System.Windows.Forms.HorizontalAlignment.Left);
            pClosedXML.setCellValue(pRowIndex, pColIndex, "Product");
            pColIndex++;
            pClosedXML.setColFormatText(pColIndex);
            pClosedXML.setColWidth(pColIndex, 17); //Product Description
            pClosedXML.setColFontSize(pColIndex, 8);
            pClosedXML.setColAlignment(pColIndex, System.Windows.Forms.HorizontalAlignment.Left);
            pClosedXML.setCellValue(pRowIndex, pColIndex, "Product Description");
            pColIndex++;
            pClosedXML.setColWidth(pColIndex, 11); //Measure
            pClosedXML.setColFontSize(pColIndex, 8);
            pClosedXML.setColAlignment(pColIndex, System.Windows.Forms.HorizontalAlignment.Left);
            pClosedXML.setCellValue(pRowIndex, pColIndex, "Measure");
            pColIndex++;
            pClosedXML.setColWidth(pColIndex, 13); //Number of Units
            pClosedXML.setColFontSize(pColIndex, 8);
            pClosedXML.setColAlignment(pColIndex, System.Windows.Forms.HorizontalAlignment.Right);
            pClosedXML.setCellValue(pRowIndex, pColIndex++, "Number of Units");
            pClosedXML.setColWidth(pColIndex, 13); //Smaller Product
            pClosedXML.setColFontSize(pColIndex, 8);
            pClosedXML.setColAlignment(pColIndex, System.Windows.Forms.HorizontalAlignment.Left);
            pClosedXML.setCellValue(pRowIndex, pColIndex++, "Smaller Product");
            pClosedXML.setColWidth(pColIndex, 13); //Measure
            pClosedXML.setColFontSize(pColIndex, 8);
            pClosedXML.setColAlignment(pColIndex, System.Windows.Forms.HorizontalAlignment.Left);
            pClosedXML.setCellValue(pRowIndex, pColIndex++, "Measure");
            pClosedXML.setColWidth(pColIndex, 13); //Number of Units
            pClosedXML.setColFontSize(pColIndex, 8);
            pClosedXML.setColAlignment(pColIndex, System.Windows.Forms.HorizontalAlignment.Right);
            pClosedXML.setCellValue(pRowIndex, pColIndex++, "Number of Units");
            pClosedXML.setColWidth(pColIndex, 15); //Barcode
            pClosedXML.setColFontSize(pColIndex, 8);
            pClosedXML.setColFormatText(pColIndex);
            pClosedXML.setColAlignment(pColIndex, System.Windows.Forms.HorizontalAlignment.Left);            
            pClosedXML.setCellValue(pRowIndex, pColIndex++, "Barcode");
            #endregion
            #region table body

            string pProductIDStr = "";
            StockControl.OrderByType pOrderBy;
            
            // Three product sources. With pShowAllProducts and creation, the picker offers every
            // product. With pShowAllProducts alone, every active stock item is listed. Otherwise
            // the products already on the schedule are listed, after an optional picker step when
            // creating.
            if (pShowAllProducts)
            {
                //select products not on the list
                if (pIsCreateStockList)
                {
                    // The picker gets an empty ID list and -1 for the storage area.
                    SulProductSelect pSulProductSelect = new SulProductSelect(new List<int>(), false, true, true, -1);
                    pSulProductSelect.ShowDialog();
                    if (pSulProductSelect.SelectedIDs != null)
                    {
                        if (pSulProductSelect.SelectedIDs.Count > 0)
                        {
                            // Each picked product is written to the schedule's stock list before
                            // the ordering is chosen, so they stay added even if the ordering
                            // dialog is then cancelled.
                            foreach (int pProductID in pSulProductSelect.SelectedIDs) SdlDB.DBServer.AddProductToStockList(pScheduleID, SdlCache.ActiveUserID, pProductID);
                        }
                        else
                        {
                            pProductsAdded = false;
                            return;
                        }
                    }
                    else
                    {
                        pProductsAdded = false;
                        return;
                    }

                    // Choosing None after products were added returns without a sheet but reports
                    // the products as added.
                    pOrderBy = orderByCategory();
                    switch (pOrderBy)
                    {
                        case StockControl.OrderByType.None: pProductsAdded = true; return;
                    }

                    string pTableSelect = "(SELECT Name FROM SdlProductTypes WITH (NOLOCK) WHERE SdlProductTypes.ProductTypeId=SdlStockTake.ProductTypeId),";
                    string pSubCategorySelect = "(SELECT Name FROM SdlSubCategories SC WITH (NOLOCK) WHERE SC.SubCategoryId=SdlStockTake.SubCategoryId),";
                    // Lists the schedule's products ordered by product type name, then sub
                    // category name when chosen, then product name. Each name is found with a
                    // correlated subquery, and a trailing comma in the prefix strings joins them
                    // into the ORDER BY list.
                    pProductIDStr = "SELECT ProductID FROM SdlStockTake WHERE ScheduleID=" + SdlDB.SQLSetIdParm(pScheduleID) + " ORDER BY " + (pOrderBy == StockControl.OrderByType.Category ? pTableSelect : pOrderBy == StockControl.OrderByType.CategorySubCategory ? pTableSelect + pSubCategorySelect : "") + "(SELECT Name FROM SdlProducts WHERE SdlProducts.ProductID=SdlStockTake.ProductID)";
                }
                else
                {
                    string pTableSelect = "(SELECT Name FROM SdlProductTypes PT WHERE PT.ProductTypeId=P.ProductTypeId),";
                    string pSubCategorySelect = "(SELECT Name FROM SdlProductTypes PT WHERE PT.ProductTypeId=P.SubCategoryId),";
                    pOrderBy = orderByCategory();
                    switch (pOrderBy)
                    {
                        // In this branch nothing has been written, so cancelling the ordering
                        // reports no products added.
                        case StockControl.OrderByType.None: pProductsAdded = false; return;
                    }
                    // Every product flagged both as a stock item and active, with no link to the
                    // schedule.
                    pProductIDStr = "SELECT ProductID FROM SdlProducts P WHERE StockItem=" + SdlDB.SQLBoolean(true) + " AND IsActive=" + SdlDB.SQLBoolean(true) + " ORDER BY " + (pOrderBy == StockControl.OrderByType.Category ? pTableSelect : pOrderBy == StockControl.OrderByType.CategorySubCategory ? pTableSelect + pSubCategorySelect : "") + "Name";
                }
            }
            else
            {
                if (pIsCreateStockList)
                {
                    // Reused five times below, once per category column, with ISNULL turning a
                    // missing category into 0 before the NOT IN test.
                    string pProductTypeWhere = "NOT IN (SELECT CategoryID FROM SxCategoryStorageArea S WHERE S.StorageAreaID=" + SdlDB.SQLSetIdParm(pProductTypeStorageAreaID) + ")";
                    // Candidates are products already on the schedule, or products none of whose
                    // five category columns is linked to this storage area.
                    string pProductTypeQuery = "SELECT ProductID FROM SdlProducts WHERE (ProductID IN (SELECT ProductID FROM SdlStockTake WHERE ScheduleID=" + SdlDB.SQLSetIdParm(pScheduleID) + ")) OR ((ProductTypeID " + pProductTypeWhere + ") AND (ISNULL(CategoryID2,0) " + pProductTypeWhere + ") AND (ISNULL(CategoryID3,0) " + pProductTypeWhere + ") AND (ISNULL(CategoryID4,0) " + pProductTypeWhere + ") AND (ISNULL(CategoryID5,0) " + pProductTypeWhere + "))";
                    DataTable pProductTypeResult = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(pProductTypeQuery));
                    List<int> pProductIDsToMove = pProductTypeResult.Rows.Cast<DataRow>().Select(D => SdlDB.SQLGetId(D[0])).ToList();

                    pProductTypeQuery = "SELECT ProductID FROM SdlGoodsOnHand WHERE BalanceAvail > 0 AND StorageAreaID=" + SdlDB.SQLSetIdParm(pProductTypeStorageAreaID);
                    pProductTypeResult = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(pProductTypeQuery));
                    List<int> pProductIDsOnHand = pProductTypeResult.Rows.Cast<DataRow>().Select(D => SdlDB.SQLGetId(D[0])).ToList();

                    // Removes products that still have a positive available balance in this
                    // storage area. Example: candidates {3, 5, 8} and on-hand {5} give {3, 8} for
                    // the picker.
                    List<int> pProductIDs = pProductIDsToMove.Except(pProductIDsOnHand).ToList();

                    SulProductSelect pSulProductSelect = new SulProductSelect(pProductIDs, false, true, false, pProductTypeStorageAreaID);
                    pSulProductSelect.ShowDialog();
                    if (pSulProductSelect.SelectedIDs != null)
                    {
                        if (pSulProductSelect.SelectedIDs.Count > 0)
                        {
                            foreach (int pProductID in pSulProductSelect.SelectedIDs) SdlDB.DBServer.AddProductToStockList(pScheduleID, SdlCache.ActiveUserID, pProductID);
                        }
                        else
                        {
                            pProductsAdded = false;
                            return;
                        }
                    }
                    else
                    {
                        pProductsAdded = false;
                        return;
                    }
                }

                // Reached both after the picker when creating a list and directly when only
                // reprinting. Choosing None skips the sheet and reports true.
                pOrderBy = orderByCategory();
                switch (pOrderBy)
                {
                    case StockControl.OrderByType.None: pProductsAdded = true; return;
                }

                string pTableSelect = "(SELECT Name FROM SdlProductTypes WITH (NOLOCK) WHERE SdlProductTypes.ProductTypeId=SdlStockTake.ProductTypeId),";
                string pSubCategorySelect = "(SELECT Name FROM SdlSubCategories SC WITH (NOLOCK) WHERE SC.SubCategoryId=SdlStockTake.SubCategoryId),";
                pProductIDStr = "SELECT ProductID FROM SdlStockTake WHERE ScheduleID=" + SdlDB.SQLSetIdStr(pScheduleID) + " ORDER BY " + (pOrderBy == StockControl.OrderByType.Category ? pTableSelect : pOrderBy == StockControl.OrderByType.CategorySubCategory ? pTableSelect + pSubCategorySelect : "") + "(SELECT Name FROM SdlProducts WITH (NOLOCK) WHERE SdlProducts.ProductID=SdlStockTake.ProductID)";
            }

            DataTable pDataTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(pProductIDStr));

            // The extra Sub Category header goes in column 9, since pColIndex has moved past
            // Barcode.
            if (pOrderBy == StockControl.OrderByType.CategorySubCategory)
            {
                pClosedXML.setColWidth(pColIndex, 14);
                pClosedXML.setColAlignment(pColIndex, System.Windows.Forms.HorizontalAlignment.Right);
                pClosedXML.setCellValue(pRowIndex, pColIndex, "Sub Category");
            }
            // Moves off the header row. Group headings add their own rows inside the loop.
            pRowIndex++;
            foreach (DataRow drow in pDataTable.Rows)
            {
                BrameviaProduct pProduct = SdlCache.GetProduct(SdlDB.SQLGetId(drow[0]));
                BrameviaProductType pProductType = new BrameviaProductType();
                // Groups rows under product type headings unless the ordering is plain Product
                // without pSortByProductType. Example: with the header at row 2 the index is 3;
                // the first product of a new type moves it to 4 for the bold type name, then to 5
                // for the product itself.
                if (pSortByProductType || (pOrderBy != StockControl.OrderByType.Product))
                {
                    pProductType = SdlCache.GetProductType(pProduct.ProductTypeID);
                    if (pPreviousProductTypeName != pProductType.Name)
                    {
                        pRowIndex++;
                        pClosedXML.setCellValue(pRowIndex, 1, pProductType.Name);
                        pClosedXML.setRowFontBold(pRowIndex);
                        pRowIndex++;
                    }
                }
                pClosedXML.setCellValue(pRowIndex, 1, pProduct.Name);
                pClosedXML.setCellValue(pRowIndex, 2, pProduct.Description);
                // The measure text comes from the first cached volume or weight whose amount
                // equals the product's sales quantity. If no amount matches, the cell stays blank.
                // Any other measurement type is shown as Units.
                switch (SdlCache.GetProductMeasurementType(pProduct.ProductID))
                {
                    case SemperWCF.Enums.MeasurementTypes.Volume:
                        foreach (ProductVolume pProductVolume in SdlCache.ProductVolumes)
                        {
                            if (pProduct.SalesQuantity == pProductVolume.AmountInML)
                            {
                                pClosedXML.setCellValue(pRowIndex, 3, pProductVolume.Name);
                                break;
                            }
                        }
                        break;
                    case SemperWCF.Enums.MeasurementTypes.Size:
                        foreach (JalvaVel.LordaliaWCF.ProductWeight pProductWeight in SdlCache.ProductWeights)
                        {
                            if (pProduct.SalesQuantity == pProductWeight.AmountInMG)
                            {
                                pClosedXML.setCellValue(pRowIndex, 3, pProductWeight.Name);
                                break;
                            }
                        }
                        break;
                    default: pClosedXML.setCellValue(pRowIndex, 3, "Units"); break;
                }
                // Columns 5 and 6 describe the linked smaller-unit product, if the cache finds
                // one. Its size is shown in ml for volume, or divided by 1000 and shown in grams
                // for size. A zero quantity leaves column 6 blank.
                if (pProduct.SmallUnitsProductID > 0)
                {
                    BrameviaProduct pSmallUnitsProduct = SdlCache.GetProduct(pProduct.SmallUnitsProductID);
                    if (pSmallUnitsProduct != null)
                    {
                        pClosedXML.setCellValue(pRowIndex, 5, pSmallUnitsProduct.Name);
                        switch (pSmallUnitsProduct.MeasurementTypeID)
                        {
                            case (int)JalvaVel.LordaliaWCF.Enums.MeasurementTypes.Volume:
                                if (pSmallUnitsProduct.SalesQuantity > 0) pClosedXML.setCellValue(pRowIndex, 6, pSmallUnitsProduct.SalesQuantity.ToString("0.##") + " ml");
                                break;
                            case (int)JalvaVel.LordaliaWCF.Enums.MeasurementTypes.Size:
                                if (pSmallUnitsProduct.SalesQuantity > 0) pClosedXML.setCellValue(pRowIndex, 6, (pSmallUnitsProduct.SalesQuantity / 1000).ToString("0.##") + " gram");
                                break;
                        }
                    }
                }
                // The barcode is written inside double quotes.
                pClosedXML.setCellValue(pRowIndex, 8, "\"" + pProduct.BarCode + "\"");
                if (pOrderBy == StockControl.OrderByType.CategorySubCategory)
                {
                    // Sub category names go in column 9 only for the ordering that added that
                    // header. A missing sub category leaves the cell empty.
                    SubCategory pProductSubCategory = SdlCache.GetSubCategory(pProduct.SubCategoryID);
                    if (pProductSubCategory != null) pClosedXML.setCellValue(pRowIndex, 9, pProductSubCategory.Name);
                }
                pRowIndex++;
                // Remembers the type name only when grouping, so a heading is written only when
                // the type changes between consecutive rows.
                if (pSortByProductType || (pOrderBy != StockControl.OrderByType.Product)) pPreviousProductTypeName = pProductType.Name;
            }
            // Only the ungrouped product ordering is sorted afterwards through the wrapper;
            // grouped layouts stay in query order so headings remain above their products.
            if (!pSortByProductType && (pOrderBy == StockControl.OrderByType.Product)) pClosedXML.Sort(9, 1, pRowIndex, 4, 1, true);
            #endregion

            // The finished sheet is opened for the user before success is reported.
            pClosedXML.showExcel();
            pProductsAdded = true;
        }
        /// <summary>
        /// Opens StockControl in GetOrderBy mode as a modal dialog and returns the ordering picked
        /// there. Callers treat None as a cancel.
        /// </summary>
        private static StockControl.OrderByType orderByCategory()
        {
            StockControl pOrderBy = new StockControl(StockControl.reportType.GetOrderBy, "", false);
            pOrderBy.ShowDialog();
            return pOrderBy.GetOrderByType;
        }
        /// <summary>
        /// Scans every row and returns false only when the selected row is found and the server
        /// reports its stock take as completed; in every other case it returns true.
        /// </summary>
        private bool isOldestEntry()
        {
            bool pIsOldestEntry = true;
            //loop thrugh all the entries in the main listview to check
            for (int i = 0; i < ScheduleListView.Items.Count; i++)
            {
                if (SdlDB.DBServer.IsStockTakeCompleted((int)ScheduleListView.Items[i].Tag) && ScheduleListView.SelectedItems[0] == ScheduleListView.Items[i])
                {
                    pIsOldestEntry = false;
                    break;
                }
            }
            return pIsOldestEntry;
        }
        /// <summary>
        /// Ticking the box shows the deleted schedules; unticking it returns to the active ones.
        /// </summary>
        private void ShowDeletedCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            loadSchedules(ShowDeletedCheckBox.Checked);
        }
        private void DeleteButton_Click(object sender, EventArgs e)
        {
            if (ScheduleListView.SelectedItems.Count == 0)
            {
                MessageBox.Show(this, "Select a schedule to delete !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // A schedule with any stock take line whose IsTransCreated flag is set cannot be
            // deleted. One such line is enough to stop the delete, and a schedule with no lines
            // passes.
            bool pIsTransactionCreated = false;
            string pSelect = "SELECT IsTransCreated FROM SdlStockTake WHERE ScheduleID=" + SdlDB.SQLSetIdStr((int)ScheduleListView.SelectedItems[0].Tag);
            DataTable pDataTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(pSelect));
            foreach (DataRow pDataRow in pDataTable.Rows)
            {
                pIsTransactionCreated = SdlDB.SQLGetBoolean(pDataRow[0]);
                if (pIsTransactionCreated)
                {
                    MessageBox.Show("This schedule can't be deleted, because there\nare transactions created for this schedule !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }

            if (MessageBox.Show("Are you sure you want to delete the schedule ?", "Semper", MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.Yes)
            {
                // The list is reloaded only when the server reports the delete succeeded.
                if (SdlDB.DBServer.DeleteStockTakeSchedule((int)ScheduleListView.SelectedItems[0].Tag)) loadSchedules();
            }
        }
        private void RecordButton_Click(object sender, EventArgs e)
        {
            if (ScheduleListView.SelectedItems.Count > 0)
            {
                // This form closes before the record form opens, so the record form is owned by
                // the first open application form rather than by this one. The selected row is
                // read after Close.
                this.Close();
                StockTakeRecord Record = new StockTakeRecord((int)ScheduleListView.SelectedItems[0].Tag, SdlCache.GetStorageAreaID(ScheduleListView.SelectedItems[0].Text));
                Record.Show(Application.OpenForms[0]);
            }
        }
        private void VarianceButton_Click(object sender, EventArgs e)
        {
            if (ScheduleListView.SelectedItems.Count > 0)
            {
                // SubItems[0] holds the same storage area name as the row Text. The reload
                // afterwards shows any state the variance form changed.
                StockTakeVariance Variance = new StockTakeVariance((int)ScheduleListView.SelectedItems[0].Tag, SdlCache.GetStorageAreaID(ScheduleListView.SelectedItems[0].SubItems[0].Text));
                Variance.ShowDialog(this);
                loadSchedules();
            }
        }

        #region Stock Take Import
        /// <summary>
        /// The import itself runs in the FileOk handler while the dialog is still open. The reload
        /// afterwards covers both a completed import and a cancelled dialog.
        /// </summary>
        private void ImportStockTakeButton_Click(object sender, EventArgs e)
        {
            if (ScheduleListView.SelectedItems.Count <= 0)
            {
                ImportStockTakeButton.Enabled = false;
                return;
            }
            OpenFileDialog.ShowDialog(this);
            loadSchedules();
        }
        private void OpenFileDialog_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Needs an existing file and a selected row with a positive schedule ID; otherwise the
            // dialog closes and nothing happens.
            if (System.IO.File.Exists(OpenFileDialog.FileName) && ScheduleListView.SelectedItems[0].Tag != null && (int)ScheduleListView.SelectedItems[0].Tag > 0)
            {
                string pSKUString = "";
                ClosedXML ClosedXML = new ClosedXML("Import");
                // Imports the counted units into the schedule for the selected storage area.
                // pSKUString returns the codes of products dropped from the schedule, which are
                // listed after shortening by GetCutOffLongString. e.Cancel is never set, so the
                // dialog closes even when the import fails.
                if (!ClosedXML.ImportStockTake(OpenFileDialog.FileName, (int)ScheduleListView.SelectedItems[0].Tag, SdlCache.GetStorageAreaID(ScheduleListView.SelectedItems[0].Text), out pSKUString))
                {
                    MessageBox.Show("There was a problem opening the document", "Stock Take", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                loadSchedules();
                MessageBox.Show("Import Stock Take completed successfully !" + (!String.IsNullOrEmpty(pSKUString) ? "\n\nThe following products were removed from the schedule :" + SdlCache.GetCutOffLongString(pSKUString, "\n", 35) : ""), "Stock Take", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
        #endregion

        /// <summary>
        /// Reprints the existing list: with no creation and no all-products flag,
        /// GenerateStockListReport skips the picker and only asks for an ordering.
        /// </summary>
        private void RegenerateButton_Click(object sender, EventArgs e)
        {
            if (ScheduleListView.SelectedItems.Count <= 0)
            {
                RegenerateButton.Enabled = false;
                return;
            }

            int pScheduleID = (int)ScheduleListView.SelectedItems[0].Tag;
            bool pProductsAdded;
            // pProductsAdded is not checked, so the activity entry below is written even when the
            // ordering is cancelled and no sheet is shown.
            GenerateStockListReport(pScheduleID, false, -1, false, false, out pProductsAdded);
            // SubItems[4] is the Stock Take Date column, which is blank until the stock has been
            // taken.
            SdlDB.DBServer.AddActivity("User generated a stock take report for stock take, Storage Area: " + ScheduleListView.SelectedItems[0].Text + ", Stock Taken Date: " + ScheduleListView.SelectedItems[0].SubItems[4].Text, ActivityCategory.ReportAccessed, -1, SdlCache.ActiveUserID);
        }

        #region Quick Stock Take Functionality

        /// <summary>
        /// Runs the whole stock take in one go: schedule dialog, product selection, list save,
        /// recording, then a variance review when needed. Each step must succeed before the next
        /// one runs. The same red-entry rule as NewButton_Click applies first.
        /// </summary>
        private void QuickStockTakeBtn_Click(object sender, EventArgs e)
        {
            if (!isPreviousStockTakesUpdated())
            {
                MessageBox.Show("Please do an \"Update Stock\" on all the outstanding red\nstock take entries before creating a new one !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            string query = "";
            int pStorageAreaID = -1, pScheduleID = -1;
            bool atLeastOneVariance = false;

            StockTakeSchedule pSTSchedule = new StockTakeSchedule();
            pSTSchedule.ShowDialog(this);
            // Stops when the schedule dialog reports nothing to reload, or when it returns a
            // negative schedule or storage area ID.
            if (!pSTSchedule.DoReload)
                return;

            pStorageAreaID = pSTSchedule.StorageAreaID;
            pScheduleID = pSTSchedule.ScheduleID;
            if (pScheduleID < 0 || pStorageAreaID < 0)
                return;

            // Same candidate rule as GenerateStockListReport: products on the schedule, or
            // products with none of their categories linked to the area, minus those with a
            // positive balance in the area.
            string pProductTypeWhere = "NOT IN (SELECT CategoryID FROM SxCategoryStorageArea S WHERE S.StorageAreaID=" + SdlDB.SQLSetIdParm(pStorageAreaID) + ")";
            string pProductTypeQuery = "SELECT ProductID FROM SdlProducts WHERE (ProductID IN (SELECT ProductID FROM SdlStockTake WHERE ScheduleID=" + SdlDB.SQLSetIdParm(pScheduleID) + ")) OR ((ProductTypeID " + pProductTypeWhere + ") AND (ISNULL(CategoryID2,0) " + pProductTypeWhere + ") AND (ISNULL(CategoryID3,0) " + pProductTypeWhere + ") AND (ISNULL(CategoryID4,0) " + pProductTypeWhere + ") AND (ISNULL(CategoryID5,0) " + pProductTypeWhere + "))";
            DataTable pProductTypeResult = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(pProductTypeQuery));
            List<int> pProductIDsToMove = pProductTypeResult.Rows.Cast<DataRow>().Select(D => SdlDB.SQLGetId(D[0])).ToList();

            pProductTypeQuery = "SELECT ProductID FROM SdlGoodsOnHand WHERE BalanceAvail > 0 AND StorageAreaID=" + SdlDB.SQLSetIdParm(pStorageAreaID);
            pProductTypeResult = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(pProductTypeQuery));
            List<int> pProductIDsOnHand = pProductTypeResult.Rows.Cast<DataRow>().Select(D => SdlDB.SQLGetId(D[0])).ToList();

            List<int> pProductIDs = pProductIDsToMove.Except(pProductIDsOnHand).ToList();

            SulProductSelect pSulProductSelect = new SulProductSelect(pProductIDs, false, true, false, pStorageAreaID);
            pSulProductSelect.ShowDialog();
            // A cancelled or empty selection ends the flow. The list is reloaded so the new
            // schedule appears, and its stock list is left to be created with the Create Stock
            // Item List button.
            if (pSulProductSelect.SelectedIDs == null || pSulProductSelect.SelectedIDs.Count == 0)
            {
                MessageBox.Show("No Products were selected!\n\nPlease Complete the stock take by clicking the 'Create Stock Item List' button and selecting products.", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Information);
                loadSchedules();
                return;
            }
            else
            {
                foreach (int pProductID in pSulProductSelect.SelectedIDs) SdlDB.DBServer.AddProductToStockList(pScheduleID, SdlCache.ActiveUserID, pProductID);
            }

            // The list is saved for the storage area chosen in the schedule dialog above.
            SdlDB.DBServer.SaveStockTakeList(pScheduleID, SdlCache.ActiveUserID, pStorageAreaID);
            // Recording is modal, and the follow-up steps run only when the record form reports
            // that the stock take was saved.
            StockTakeRecord pSTRecord = new StockTakeRecord(pScheduleID, pStorageAreaID);
            pSTRecord.ShowDialog(this);
            if (pSTRecord.StockTakeSaved)
            {
                // For the active schedule, takes the IsTransCreated flag of the first stock take
                // line whose available balance differs from the recorded units. ISNULL gives true
                // when no line differs, and an inactive schedule returns no rows at all.
                query = "SELECT ISNULL((SELECT TOP 1 IsTransCreated FROM SdlStockTake WHERE SdlStockTake.ScheduleID=" +
                            "SdlStockSchedule.ScheduleID AND BalanceAvailable <> UnitsRecorded)," + SdlDB.SQLBoolean(true) + ") FROM SdlStockSchedule WHERE " +
                            "IsActive=" + SdlDB.SQLBoolean(true) + " AND ScheduleID=" + SdlDB.SQLSetIdStr(pScheduleID);
                DataTable pDataTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(query));
                if (pDataTable.Rows.Count > 0)
                {
                    // A variance exists only when a differing line was found with IsTransCreated
                    // false. Example: no differing lines, so the value is true and no variance
                    // form opens.
                    foreach (DataRow pDataRow in pDataTable.Rows)
                        atLeastOneVariance = !SdlDB.SQLGetBoolean(pDataRow[0]);
                }

                if (atLeastOneVariance)
                {
                    StockTakeVariance Variance = new StockTakeVariance(pScheduleID, pStorageAreaID);
                    Variance.ShowDialog(this);
                }
                // Reloads and refreshes the buttons, then restores and raises this form after the
                // modal steps.
                loadSchedules();
                doEnables();
                this.WindowState = FormWindowState.Normal;
                this.BringToFront();
            }
        }

        #endregion
    }
}
