/*
 * A Windows Forms dialog that collects a day-end range and, for some report types, a storage area,
 * category or product, then produces a stock-movement report. One constructor takes ready-made
 * range details and calls generateReport at once. The other starts with empty details, loads the
 * day-ends from the database, lays out the form for the report type and fills the filter combo
 * from SdlCache. Clicking Generate copies the two day-end selections into mDayEndAnalysisDetails,
 * puts them in order, derives the previous recon ID and the start and end dates, then calls
 * generateReport, which reads those shared details.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Data;

using JalvaVel;
using DorraVan;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Enums;

namespace SharedUtils
{
    using ClosedXML = DorraVan.ClosedXML;
    public partial class SalesStockAnalysis : FormTemplate
    {
        /// <summary>
        /// Selects the layout in setDesignView, the content of the filter combo in
        /// populateComboBox, and whether FirstSalesDate is set when Generate is clicked.
        /// </summary>
        public reportType		mReportType;
        ClosedXML				mExcelView;
        /// <summary>
        /// Shared state between buttonGenerate_Click, which fills the range IDs and dates, and
        /// generateReport, which is called right after.
        /// </summary>
        StockAnalysisDayEndDetails	mDayEndAnalysisDetails;
        System.Collections.Generic.List<DayEndDetails>	mDayEnds;
        System.Windows.Forms.GroupBox	ReportNameGroupBox;
        System.Windows.Forms.Label		ReportNameLabel;
        System.Windows.Forms.GroupBox	GroupBox;
        System.Windows.Forms.ComboBox	ComboBox;
        System.Windows.Forms.Button		buttonGenerate;
        System.Windows.Forms.Button		CloseButton;
        System.Windows.Forms.GroupBox	groupBoxDayEndRange;
        System.Windows.Forms.ComboBox	comboBoxFromDayEnd;
        System.Windows.Forms.Label		label2;
        System.Windows.Forms.Label		label1;
        System.Windows.Forms.ComboBox	comboBoxToDayEnd;
        System.Windows.Forms.CheckBox	checkBoxExcludeNonStock;
        System.Windows.Forms.CheckBox	checkBoxIncludePurchaseDetails;
        System.Windows.Forms.GroupBox	groupBoxIncludeDetails;
        System.Windows.Forms.CheckBox	checkBoxIncludeTransferedStockDetails;
        System.Windows.Forms.CheckBox	checkBoxIncludeIssuedStockDetails;
        System.Windows.Forms.CheckBox	checkBoxIncludeSalesDetails;
        System.Windows.Forms.CheckBox	checkBoxGroupBySubCategory;
        System.Windows.Forms.CheckBox	checkBoxDisplayNonMovement;
        System.Windows.Forms.CheckBox	checkBoxIncludeStockLoss;
        System.ComponentModel.IContainer	components = null;

        /// <summary>
        /// Uses the caller's details as given and calls generateReport right after building the
        /// controls. initialize is never called, so the day-end and filter combos stay unfilled.
        /// </summary>
        public SalesStockAnalysis(reportType pReportType, StockAnalysisDayEndDetails pDayEndDetails, int pActiveDayEndID = -1)
        {
            mReportType = pReportType;
            mDayEndAnalysisDetails = pDayEndDetails;
            InitializeComponent();
            generateReport();
        }
        /// <summary>
        /// Starts with empty details. No report is produced until Generate is clicked.
        /// </summary>
        public SalesStockAnalysis(reportType pReportType, int pActiveDayEndID = -1)
        {
            mReportType = pReportType;
            mDayEndAnalysisDetails = new StockAnalysisDayEndDetails();
            InitializeComponent();
            initialize(pActiveDayEndID);
        }
        /// <summary>
        /// The day-end combos are filled before the layout is set, and the filter combo is filled
        /// last.
        /// </summary>
        private void initialize(int pActiveDayEndID)
        {
            checkBoxDisplayNonMovement.Visible = false;
            // The non-movement option is offered only for the StorageArea and Product reports.
            if (mReportType == reportType.StorageArea || mReportType == reportType.Product) checkBoxDisplayNonMovement.Visible = true;

            loadDayEnds(pActiveDayEndID);
            setDesignView();
            populateComboBox();
        }
        /// <summary>
        /// Swaps the two IDs so that First is never greater than Last. For example, choosing From
        /// 120 and To 95 gives the range 95 to 120.
        /// </summary>
        void checkSalesReconOrder()
        {
            if (mDayEndAnalysisDetails.FirstSalesReconID > mDayEndAnalysisDetails.LastSalesReconID)
            {
                int temp = mDayEndAnalysisDetails.FirstSalesReconID;
                mDayEndAnalysisDetails.FirstSalesReconID = mDayEndAnalysisDetails.LastSalesReconID;
                mDayEndAnalysisDetails.LastSalesReconID = temp;
            }
        }
        /// <summary>
        /// Common defaults are set first. Each case then hides the options that do not apply to its
        /// report.
        /// </summary>
        private void setDesignView()
        {
            groupBoxDayEndRange.Visible = true;
            buttonGenerate.Enabled = true;
            checkBoxGroupBySubCategory.Visible = false;
            switch (mReportType)
            {
                case reportType.StorageArea:
                    GroupBox.Text = "Storage Area";
                    ReportNameLabel.Text = "By Storage Area";
                    checkBoxExcludeNonStock.Visible = false;
                    break;
                case reportType.SalesCategory:
                    GroupBox.Text = "Category";
                    ReportNameLabel.Text = "By Sales Category";
                    checkBoxGroupBySubCategory.Visible = true;
                    checkBoxIncludeTransferedStockDetails.Visible = false;
                    break;
                case reportType.Product:
                    GroupBox.Text = "Product";
                    ReportNameLabel.Text = "By Product";
                    checkBoxIncludeTransferedStockDetails.Visible = false;
                    break;
                case reportType.Summary:
                    // Summary and UnProcessedSales hide the filter and detail groups. The form is
                    // shortened and the day-end range group is moved up to fill the space.
                    Height = 252;
                    groupBoxDayEndRange.Location = new System.Drawing.Point(12, 78);
                    ReportNameLabel.Text = "Summary Stock Movement";
                    GroupBox.Visible = false;
                    groupBoxIncludeDetails.Visible = false;
                    checkBoxExcludeNonStock.Visible = false;
                    checkBoxIncludeTransferedStockDetails.Visible = false;
                    break;
                case reportType.UnProcessedSales:
                    Height = 252;
                    groupBoxDayEndRange.Location = new System.Drawing.Point(12, 78);
                    ReportNameLabel.Text = "Unprocessed Sales";
                    GroupBox.Visible = false;
                    groupBoxIncludeDetails.Visible = false;
                    checkBoxExcludeNonStock.Visible = false;
                    checkBoxIncludeTransferedStockDetails.Visible = false;
                    break;
            }
        }
        /// <summary>
        /// Summary and UnProcessedSales have no case here, so their filter combo stays empty.
        /// </summary>
        private void populateComboBox()
        {
            switch (mReportType)
            {
                case reportType.StorageArea:
                    loadStorageAreas();
                    break;
                case reportType.SalesCategory:
                    loadCategories();
                    break;
                case reportType.Product:
                    loadProducts();
                    break;
            }
        }
        private void loadStorageAreas()
        {
            // One item is reused for every entry. The first entry, "< ALL >" with ID -1, stands
            // for no filter.
            SdlCache.ComboStruct item = new SdlCache.ComboStruct();
            ComboBox.BeginUpdate();
            ComboBox.Items.Clear();
            item.mDesc = "< ALL >";
            item.mID = -1;
            ComboBox.Items.Add(item);
            foreach (var area in SdlCache.StorageAreas.Where(S => S.IsActive).ToList())
            {
                item.mDesc = area.Name;
                item.mID = area.AreaID;
                ComboBox.Items.Add(item);
            }
            ComboBox.EndUpdate();
            // Sorting is switched on after all items are added. "< ALL >" is then selected by its
            // text rather than by its position.
            ComboBox.Sorted = true;
            ComboBox.Text = "< ALL >";
        }
        private void loadCategories()
        {
            SdlCache.ComboStruct item = new SdlCache.ComboStruct();
            ComboBox.BeginUpdate();
            ComboBox.Items.Clear();
            item.mID = -1;
            item.mDesc = "< ALL >";
            ComboBox.Items.Add(item);
            // Only active product-type entries with an ID of 1000 or more and of type
            // cPTypeProduct are offered.
            foreach (var productType in SdlCache.ProductTypes.Where(S => S.IsActive == true && S.ProductTypeID >= 1000 && S.ProductTypeType == ProductTypeTypes.cPTypeProduct).ToList())
            {
                item.mID = productType.ProductTypeID;
                item.mDesc = productType.Name;
                ComboBox.Items.Add(item);
            }
            ComboBox.EndUpdate();
            ComboBox.Sorted = true;
            ComboBox.Text = "< ALL >";
        }
        private void loadProducts()
        {
            SdlCache.ComboStruct item = new SdlCache.ComboStruct();
            ComboBox.BeginUpdate();
            ComboBox.Items.Clear();
            item.mDesc = "< ALL >";
            item.mID = -1;
            ComboBox.Items.Add(item);
            // Accommodation, conference and inactive products are excluded. When Exclude Non-Stock
            // is ticked at load time, only stock items are offered.
            foreach (var product in SdlCache.Products.Where(P => (!SdlCache.IsTypeAccommodation(P.ProductTypeID) && !SdlCache.IsTypeConference(P.ProductTypeID)) && (checkBoxExcludeNonStock.Checked ? P.IsStockItem == true : true) && P.IsActive == true).ToList())
            {
                item.mID = product.ProductID;
                item.mDesc = product.Description;
                ComboBox.Items.Add(item);
            }
            ComboBox.EndUpdate();
            ComboBox.Sorted = true;
            // Unlike the other two loaders, this one selects the first entry after sorting instead
            // of matching "< ALL >" by text.
            ComboBox.SelectedIndex = 0;
        }
        private void loadDayEnds(int pActiveDayEndID)
        {
            mDayEnds = new System.Collections.Generic.List<DayEndDetails>();
            // Lists only recons above 0 that have closing-stock rows, newest first. Only the first
            // two columns, the ID and the date, are read below.
            string query = @"SELECT SalesReconID,SalesReconDate,DayEndTotal,(SELECT SdUsers.Username FROM SdUsers WHERE SdUsers.UserID=SdSalesRecon.CreatedUserID),CreatedDate FROM SdSalesRecon WHERE SalesReconID IN (SELECT DISTINCT DayEndID FROM SdClosingStock) AND SalesReconID > 0 ORDER BY SalesReconID DESC";
            DataTable table = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(query));
            // When no rows come back, both day-end combos are left as they were.
            if (table.Rows.Count > 0)
            {
                string description;
                comboBoxFromDayEnd.BeginUpdate();
                comboBoxFromDayEnd.Items.Clear();
                comboBoxToDayEnd.BeginUpdate();
                comboBoxToDayEnd.Items.Clear();
                int _id;
                SdlCache.ComboStruct item = new SdlCache.ComboStruct();
                int y = 0;
                foreach (DataRow row in table.Rows)
                {
                    _id = SdlDB.SQLGetId(row[0]);
                    // Each entry is shown as the ID, " - ", and the recon date in dd/MM/yyyy
                    // HH:mm:ss format.
                    description = _id + " - " + SdlDB.SQLGetDateTime(row[1]).ToString("dd/MM/yyyy HH:mm:ss");
                    item.mID = _id;
                    item.mDesc = description;
                    comboBoxFromDayEnd.Items.Add(item);
                    item.mID = _id;
                    item.mDesc = description;
                    comboBoxToDayEnd.Items.Add(item);
                    // Because items are appended in order, y equals the index of the item just
                    // added. Both combos then select the day-end that matches pActiveDayEndID.
                    if (pActiveDayEndID > 0)
                    {
                        if (_id == pActiveDayEndID)
                        {
                            comboBoxFromDayEnd.SelectedIndex = y;
                            comboBoxToDayEnd.SelectedIndex = y;
                        }
                    }
                    y++;
                }
                comboBoxFromDayEnd.EndUpdate();
                comboBoxToDayEnd.EndUpdate();
                // If nothing is selected, or index 0 is selected, the first and newest day-end is
                // chosen.
                if(comboBoxFromDayEnd.Items.Count > 0 && !(comboBoxFromDayEnd.SelectedIndex > 0)) comboBoxFromDayEnd.SelectedIndex = 0;
                if (comboBoxToDayEnd.Items.Count > 0 && !(comboBoxToDayEnd.SelectedIndex > 0)) comboBoxToDayEnd.SelectedIndex = 0; 
            }
        }
        private void buttonGenerate_Click(object sender, EventArgs e)
        {
            // The values 1 and 2 passed to getSelectedComboBoxItem give the first and last recon
            // IDs of the range.
            mDayEndAnalysisDetails.FirstSalesReconID = getSelectedComboBoxItem(1);
            mDayEndAnalysisDetails.LastSalesReconID = getSelectedComboBoxItem(2);
            checkSalesReconOrder();
            // The previous recon is looked up only after the two IDs are ordered, so it is taken
            // relative to the earlier day-end.
            mDayEndAnalysisDetails.PreviousSalesReconID = getPreviousSalesReconID(mDayEndAnalysisDetails.FirstSalesReconID);
            // FirstSalesDate is set only for the Summary report. A first ID of 0 or less gives the
            // SQL minimum date.
            if (mReportType == reportType.Summary) mDayEndAnalysisDetails.FirstSalesDate = (mDayEndAnalysisDetails.FirstSalesReconID > 0 ? getSalesReconDate(mDayEndAnalysisDetails.FirstSalesReconID) : System.Data.SqlTypes.SqlDateTime.MinValue.Value);
            // When the first ID is above 1, the start date comes from the previous recon if one
            // exists, and otherwise from the first recon. For example, with a first ID of 50 and a
            // previous ID of 49, the date of recon 49 is used. A first ID of 1 or less leaves the
            // range open back to the SQL minimum date.
            mDayEndAnalysisDetails.StartDate = (mDayEndAnalysisDetails.FirstSalesReconID > 1 ? getSalesReconDate((mDayEndAnalysisDetails.PreviousSalesReconID > 0 ? mDayEndAnalysisDetails.PreviousSalesReconID : mDayEndAnalysisDetails.FirstSalesReconID)) : System.Data.SqlTypes.SqlDateTime.MinValue.Value);
            mDayEndAnalysisDetails.EndDate = getSalesReconDate(mDayEndAnalysisDetails.LastSalesReconID);
            // The report is produced from the details just filled in, and the dialog stays open.
            generateReport();
        }

        private void CloseButton_Click(object sender, EventArgs e)
        {
            // Closes the dialog without generating a report.
            this.Close();
        }
    }
}
