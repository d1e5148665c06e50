/*
 * Builds one report-options dialog that many stock and sales reports share, and writes some of
 * those reports into Excel sheets. The first constructor takes a reportType and, in one switch,
 * shows, moves and relabels only the controls that report needs, sizes the form, and fills combos
 * from SdlCache. For two types it generates the report at once. The second constructor serves the
 * stock list and record stock take flows and keeps a schedule ID and a storage area ID for the
 * generate step. GenerateButton_Click runs generateReport under a wait cursor.
 * printIncomeByTypeData, insertValues and printStockTakeHeaders write into the shared excelView
 * sheet, and the first two move the mRow and mCol cursors, so excelView must already be set when
 * they run. RunStockTakeVarianceReport is static and builds its own workbook, and the two date
 * handlers keep the start at or before the end.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using SemperWCF = JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Structs;
using DorraVan;
using System.Drawing;
using System.Data;
using System.Data.SqlClient;

namespace SharedUtils
{
    using ClosedXML = DorraVan.ClosedXML;
    public partial class StockControl : JalvaVel.FormTemplate
    {
        /// <summary>
        /// Picks the layout in the first constructor and is read again by GenerateButton_Click and
        /// the date handlers. Both constructors overwrite this GrossProfit default before anything
        /// reads it.
        /// </summary>
        public StockControl.reportType mReportType = StockControl.reportType.GrossProfit;
        private Label NumberLabel;
        private TextBox NumberTextBox;
        private DateTimePicker EndDatePicker;
        private DateTimePicker StartDatePicker;
        private Label EndDateLabel;
        private Label StartDateLabel;
        private GroupBox DisplayGroupBox;
        private Label labelSummariseBy;
        private RadioButton DetailRadioButton;
        private RadioButton CategoryRadioButton;
        private GroupBox groupBoxSort;
        private RadioButton radioButtonCategorySort;
        private RadioButton radioButtonProductSort;
        private RadioButton SubCategoryRadioButton;
        private GroupBox DateGroupBox;
        private RadioButton CreatedRadioButton;
        private RadioButton EffectiveRadioButton;
        private GroupBox SortingGroupBox;
        private RadioButton DateSortRadioButton;
        private RadioButton SupplierSortRadioButton;
        private Label UserLabel;
        private ComboBox UsersComboBox;
        private Label label1;
        private Label label2;
        private ComboBox FromStorageComboBox;
        private ComboBox ToStorageComboBox;
        private GroupBox StorageGroupBox;
        private GroupBox FilterGroupBox;
        private ComboBox SubCategoryComboBox;
        private Label label5;
        private ComboBox CategoryComboBox;
        private Label label3;
        private ComboBox ProductsComboBox;
        private Label label4;
        /// <summary>
        /// Set only by the second constructor. With the first constructor it keeps the int default
        /// of 0.
        /// </summary>
        private int mScheduleID;
        /// <summary>
        /// The shared sheet that printIncomeByTypeData, insertValues and printStockTakeHeaders
        /// write to. Neither constructor assigns it, so it must be set before any of those helpers
        /// runs.
        /// </summary>
        private DorraVan.ClosedXML excelView;
        private ListView StockTakeListView;
        private ColumnHeader StorageAreaHeader;
        private ColumnHeader StockTakeTimeHeader;
        /// <summary>
        /// Comes only from the second constructor, together with mScheduleID.
        /// </summary>
        private int mProductTypeStorageAreaID;
        private ComboBox StorageAreaGMComboBox;
        private Label StorageAreaLabel;
        private GroupBox GoodsMarginGroupBox;
        private ComboBox CategoryGMComboBox;
        private Label label9;
        private GroupBox groupBox1;
        private RadioButton NonStockRadioButton;
        private RadioButton OnlyStockRadioButton;
        private GroupBox OrderByGroupBox;
        private RadioButton NoneRadioButton;
        private RadioButton CatRadioButton;
        private RadioButton CatSubRadioButton;
        /// <summary>
        /// Holds the optional filter text from the first constructor, which defaults to an empty
        /// string. The layout switch does not read it.
        /// </summary>
        private string mFilterStr;
        private GroupBox priceListGroupBox;
        private CheckBox checkBoxIncludeSemperVariance;
        /// <summary>
        /// Only matters for StockOnHandDetailed. True shows the filter form, and false generates
        /// the report straight away from the constructor.
        /// </summary>
        private bool mShowStockOnHandForm;
        private GroupBox ReportNameGroupBox;
        private Label ReportNameLabel;
        private Button CloseButton;
        private Button GenerateButton;
        private Label RateLbl;
        private ComboBox rateComboBox;
        private CheckBox pricelistCbx;
        /// <summary>
        /// mRow and mCol are a 1-based row and column cursor into excelView. printIncomeByTypeData
        /// reads mRow as the last row written and leaves it on its totals row, so the next section
        /// appends below it.
        /// </summary>
        private int mRow = 1;
        private int mCol = 1;
        /// <summary>
        /// Designer container that Dispose releases together with the form.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// An auto-property holding an OrderByType. The GetOrderBy layout offers the matching
        /// choice through the radio buttons in OrderByGroupBox.
        /// </summary>
        public StockControl.OrderByType GetOrderByType
        {
            get;
            set;
        }

        /// <summary>
        /// Lays out the shared dialog for the chosen report type. Each case shows only its own
        /// controls and sets the form size to fit.
        /// </summary>
        public StockControl(StockControl.reportType pReportType, string pFilterString = "", bool pShowStockOnHandForm = false)
        {
            // The three settings are stored before the controls exist. The switch below and the
            // picker handlers then read mReportType.
            mShowStockOnHandForm = pShowStockOnHandForm;
            mFilterStr = pFilterString;
            mReportType = pReportType;
            // Creates and wires every control. All control fields are null until this runs, so it
            // has to come before any layout code.
            InitializeComponent();
            // The length limit is the digit count of int.MaxValue, which is 10, and only digits
            // are accepted.
            SulValidateText.initialise(NumberTextBox, int.MaxValue.ToString().Length, "0-9", false);
            // Each case sets the form size last or close to last. StockProfitCalculator,
            // RecordStockTake and StockListReport have no case here, and with no default they keep
            // the designer's 914 by 879 layout.
            switch (mReportType)
            {
                case StockControl.reportType.GrossProfit:
                    // Assigning NumberTextBox.Visible = false yields false, which is then assigned
                    // to NumberLabel.Visible, so one line hides both controls.
                    NumberLabel.Visible = (NumberTextBox.Visible = false);
                    DateGroupBox.Visible = true;
                    // The date group moves up from its designer spot at (133, 210) into the row
                    // the hidden number box would use.
                    DateGroupBox.Location = new System.Drawing.Point(132, 139);
                    // Generate and Close are anchored to the bottom edge. Shrinking the form
                    // therefore pulls them up with it, which is why most cases set only the size
                    // and not the button positions.
                    base.Height = 250;
                    base.Width = 301;

                    // The date controls move 20 px left and become 20 px wider, to fit the longer
                    // date-and-time format.
                    int grossProfitDateX = StartDatePicker.Location.X - 20;
                    StartDatePicker.Location = new System.Drawing.Point(grossProfitDateX, StartDatePicker.Location.Y);
                    EndDatePicker.Location = new System.Drawing.Point(grossProfitDateX, EndDatePicker.Location.Y);
                    grossProfitDateX = StartDateLabel.Location.X - 20;
                    StartDateLabel.Location = new System.Drawing.Point(grossProfitDateX, StartDateLabel.Location.Y);
                    EndDateLabel.Location = new System.Drawing.Point(grossProfitDateX, EndDateLabel.Location.Y);
                    StartDatePicker.CustomFormat = "dd MMMM yyyy HH:mm";
                    EndDatePicker.CustomFormat = "dd MMMM yyyy HH:mm";
                    // The chain runs right to left. The start picker grows first, then the end
                    // picker takes the same width, so the designer's 149 px becomes 169 px for
                    // both.
                    EndDatePicker.Width = StartDatePicker.Width = StartDatePicker.Width + 20;
                    // The start defaults to midnight today, because this format also shows the
                    // time.
                    StartDatePicker.Value = System.DateTime.Now.Date;

                    ReportNameLabel.Text = "Gross Profit";
                    break;
                // Same placement as GrossProfit, but the pickers keep the designer's date-only "dd
                // MMMM yyyy" format, so no shift or widening is needed.
                case StockControl.reportType.Top20:
                    NumberLabel.Visible = (NumberTextBox.Visible = false);
                    DateGroupBox.Visible = true;
                    DateGroupBox.Location = new System.Drawing.Point(132, 139);
                    base.Height = 250;
                    base.Width = 301;
                    ReportNameLabel.Text = "Top 20 Selling Products";
                    break;
                // The number box stays visible here and is moved below the date group to y 184.
                // The extra 24 px of height, 274 against 250, makes room for it.
                case StockControl.reportType.BottomMovers:
                    DateGroupBox.Visible = true;
                    DateGroupBox.Location = new System.Drawing.Point(132, 139);
                    NumberLabel.Location = new System.Drawing.Point(9, 180);
                    NumberTextBox.Location = new System.Drawing.Point(162, 184);
                    ReportNameLabel.Text = "Bottom Movers";
                    base.Height = 274;
                    base.Width = 301;
                    break;
                // Uses the same layout as BottomMovers: dates, the date group, and the number box
                // underneath.
                case StockControl.reportType.HighestProfitItems:
                    DateGroupBox.Visible = true;
                    ReportNameLabel.Text = "Highest Profit Items";
                    DateGroupBox.Location = new System.Drawing.Point(132, 139);
                    NumberLabel.Location = new System.Drawing.Point(9, 180);
                    NumberTextBox.Location = new System.Drawing.Point(162, 184);
                    base.Height = 274;
                    base.Width = 301;
                    break;
                // Adds a user filter at the designer position below the dates. loadUsers puts "<
                // ALL >" first and selects it.
                case StockControl.reportType.IssuedStock:
                    {
                        NumberLabel.Visible = (NumberTextBox.Visible = false);
                        UserLabel.Visible = (UsersComboBox.Visible = true);
                        loadUsers();
                        base.Width = 301;
                        base.Height = 240;
                        ReportNameLabel.Text = "Issued Stock";
                        break;
                    }

                // Only the date range is shown, with no user combo and no number box.
                case StockControl.reportType.IssuedStockPerUsers:
                    {
                        NumberLabel.Visible = NumberTextBox.Visible = false;
                        base.Width = 301;
                        base.Height = 210;
                        ReportNameLabel.Text = "Issued Stock Per User";
                        break;
                    }

                case StockControl.reportType.GoodsReceived:
                    {
                        NumberLabel.Visible = (NumberTextBox.Visible = false);
                        // The same chained value shows the user label, the combo and the variance
                        // checkbox together.
                        UserLabel.Visible = UsersComboBox.Visible = checkBoxIncludeSemperVariance.Visible = true;
                        // loadUsers both fills and selects in UsersComboBox, so it is called after
                        // the combo is made visible. The order makes no difference to the
                        // contents.
                        loadUsers();
                        // The sorting group sits at its designer spot (133, 165), just under the
                        // user combo, and the variance checkbox sits below at y 210.
                        SortingGroupBox.Visible = true;
                        base.Height = 301;
                        base.Width = 301;
                        ReportNameLabel.Text = "Goods Received";
                        break;
                    }
                // Two types share one block. The report type picks the title suffix, the label
                // text and which loader fills UsersComboBox.
                case StockControl.reportType.GoodsReceivedPerSupplier:
                case StockControl.reportType.GoodsReceivedPerCategory:
                    {
                        NumberLabel.Visible = (NumberTextBox.Visible = false);
                        UserLabel.Visible = UsersComboBox.Visible = checkBoxIncludeSemperVariance.Visible = true;
                        base.Height = 301;
                        base.Width = 301;
                        // For example, GoodsReceivedPerCategory gives "Goods Received Per
                        // Category", and GoodsReceivedPerSupplier gives "Goods Received Per
                        // Supplier".
                        ReportNameLabel.Text = "Goods Received Per " + (mReportType == StockControl.reportType.GoodsReceivedPerCategory ? "Category" : "Supplier");
                        UserLabel.Text = mReportType == StockControl.reportType.GoodsReceivedPerCategory ? "Category : " : "Supplier : ";
                        // UsersComboBox is reused here, holding categories or suppliers, and
                        // UserLabel is relabelled to match.
                        if (mReportType == StockControl.reportType.GoodsReceivedPerCategory)
                            LoadCategories(UsersComboBox);
                        else
                            loadSuppliers();
                        break;
                    }

                // The same as GoodsReceived but without the variance checkbox, which is why the
                // form is 275 high rather than 301.
                case StockControl.reportType.GoodsReturned:
                    {
                        NumberLabel.Visible = (NumberTextBox.Visible = false);
                        UserLabel.Visible = (UsersComboBox.Visible = true);
                        loadUsers();
                        SortingGroupBox.Visible = true;
                        base.Height = 275;
                        base.Width = 301;
                        ReportNameLabel.Text = "Goods Returned";
                        break;
                    }

                // A single-date layout: the end picker and its label are hidden along with the
                // number box, and the start label is renamed.
                case StockControl.reportType.PrepSheet:
                    // Four controls are hidden by one nested chain. Each inner assignment yields
                    // false for the next one outward.
                    EndDateLabel.Visible = (EndDatePicker.Visible = (NumberLabel.Visible = (NumberTextBox.Visible = false)));
                    StartDateLabel.Text = "Date :";
                    base.Height = 185;
                    base.Width = 301;
                    ReportNameLabel.Text = "Daily Prep Sheet";
                    break;
                // The date range uses the date-and-time format, followed by a two-row filter of
                // category and sub-category.
                case StockControl.reportType.IncomeAnalysis:
                    {
                        NumberLabel.Visible = (NumberTextBox.Visible = false);
                        base.Height = 325;
                        base.Width = 301;

                        // The same 20 px shift and widening as GrossProfit.
                        int incomeAnalysisDateX = StartDatePicker.Location.X - 20;
                        StartDatePicker.Location = new System.Drawing.Point(incomeAnalysisDateX, StartDatePicker.Location.Y);
                        EndDatePicker.Location = new System.Drawing.Point(incomeAnalysisDateX, EndDatePicker.Location.Y);
                        incomeAnalysisDateX = StartDateLabel.Location.X - 20;
                        StartDateLabel.Location = new System.Drawing.Point(incomeAnalysisDateX, StartDateLabel.Location.Y);
                        EndDateLabel.Location = new System.Drawing.Point(incomeAnalysisDateX, EndDateLabel.Location.Y);
                        StartDatePicker.CustomFormat = "dd MMMM yyyy HH:mm";
                        EndDatePicker.CustomFormat = "dd MMMM yyyy HH:mm";
                        EndDatePicker.Width = StartDatePicker.Width = StartDatePicker.Width + 20;
                        StartDatePicker.Value = System.DateTime.Now.Date;

                        ReportNameLabel.Text = "Income Analysis";
                        FilterGroupBox.Location = new System.Drawing.Point(55, 150);
                        FilterGroupBox.Visible = true;
                        // The product row is hidden, and the category row is moved into the top
                        // slot (6, 14) and (93, 15) that the product row used in the designer.
                        label3.Visible = ProductsComboBox.Visible = false;
                        label4.Location = new System.Drawing.Point(6, 14);
                        CategoryComboBox.Location = new System.Drawing.Point(93, 15);
                        label5.Location = new System.Drawing.Point(9, 40);
                        SubCategoryComboBox.Location = new System.Drawing.Point(93, 41);
                        // The filter group shrinks from the designer's 96 px to 77 px because it
                        // now holds two rows instead of three.
                        FilterGroupBox.Height = 77;
                        // Categories must be loaded before LoadSubCategories, which reads the
                        // selected category.
                        LoadCategories(CategoryComboBox);
                        LoadSubCategories();
                        break;
                    }

                // The date-and-time range only, with no category filter, so the form is 220 high.
                case StockControl.reportType.IncomeAnalysisByCategory:
                    {
                        NumberLabel.Visible = (NumberTextBox.Visible = false);
                        base.Height = 220;
                        base.Width = 301;

                        int incomeByCategoryDateX = StartDatePicker.Location.X - 20;
                        StartDatePicker.Location = new System.Drawing.Point(incomeByCategoryDateX, StartDatePicker.Location.Y);
                        EndDatePicker.Location = new System.Drawing.Point(incomeByCategoryDateX, EndDatePicker.Location.Y);
                        incomeByCategoryDateX = StartDateLabel.Location.X - 20;
                        StartDateLabel.Location = new System.Drawing.Point(incomeByCategoryDateX, StartDateLabel.Location.Y);
                        EndDateLabel.Location = new System.Drawing.Point(incomeByCategoryDateX, EndDateLabel.Location.Y);
                        StartDatePicker.CustomFormat = "dd MMMM yyyy HH:mm";
                        EndDatePicker.CustomFormat = "dd MMMM yyyy HH:mm";
                        EndDatePicker.Width = StartDatePicker.Width = StartDatePicker.Width + 20;
                        StartDatePicker.Value = System.DateTime.Now.Date;
                        ReportNameLabel.Text = "Income Analysis By Category";
                        break;
                    }

                // Only the date range is used. The number box is hidden.
                case StockControl.reportType.VoidTrans:
                    NumberLabel.Visible = (NumberTextBox.Visible = false);
                    base.Height = 204;
                    base.Width = 301;
                    ReportNameLabel.Text = "Voided / Changed POS Transactions";
                    break;
                // Only the date range is used. The number box is hidden.
                case StockControl.reportType.StockLoss:
                    NumberLabel.Visible = (NumberTextBox.Visible = false);
                    base.Height = 210;
                    base.Width = 301;
                    ReportNameLabel.Text = "Stock Loss";
                    break;
                // The dates and the display group are hidden, leaving the title, the number
                // controls and the buttons in a 145-high form.
                case StockControl.reportType.StockOnHand:
                    StartDatePicker.Visible = EndDatePicker.Visible = EndDateLabel.Visible = DisplayGroupBox.Visible = StartDateLabel.Visible = false;
                    base.Height = 145;
                    base.Width = 301;
                    ReportNameLabel.Text = "Stock on Hand";
                    break;
                // Shows the date range and the groupBoxSort radio buttons, whose text stays at the
                // designer's Category and Product.
                case StockControl.reportType.StockTakeStorageAreaVariance:
                    StartDatePicker.Visible = StartDateLabel.Visible = EndDatePicker.Visible = EndDateLabel.Visible = groupBoxSort.Visible = true;
                    NumberLabel.Visible = NumberTextBox.Visible = false;
                    base.Height = 251;
                    base.Width = 301;
                    ReportNameLabel.Text = "Stock Take";
                    break;
                // Stacks the storage group above the filter group. The From and To combos and all
                // three filter combos are filled here.
                case StockControl.reportType.StockTransfer:
                    NumberLabel.Visible = NumberTextBox.Visible = false;
                    StorageGroupBox.Visible = FilterGroupBox.Visible = true;
                    StorageGroupBox.Location = new System.Drawing.Point(55, 139);
                    FilterGroupBox.Location = new System.Drawing.Point(55, 223);
                    base.Height = 404;
                    base.Width = 301;
                    ReportNameLabel.Text = "Stock Transfer";
                    // One call fills both storage combos with the same "< ALL >" entry and the
                    // same active areas.
                    LoadStorageAreas(FromStorageComboBox, ToStorageComboBox);
                    // Products load on their own, while sub-categories depend on the category
                    // combo, so LoadCategories runs before LoadSubCategories.
                    LoadProducts();
                    LoadCategories(CategoryComboBox);
                    LoadSubCategories();
                    break;
                case StockControl.reportType.StockTakeVariance:
                    // The chained assignment leaves Generate disabled until a stock take is picked
                    // from the list.
                    GenerateButton.Enabled = (NumberLabel.Visible = (NumberTextBox.Visible = false));
                    // The list view replaces the other inputs at (10, 140). Its selection handler
                    // turns Generate on once a stock take is picked.
                    StockTakeListView.Visible = true;
                    base.Height = 325;
                    base.Width = 301;
                    StockTakeListView.Location = new System.Drawing.Point(10, 140);
                    // This position is set after the resize, so it takes over from where anchoring
                    // had moved the button.
                    CloseButton.Location = new System.Drawing.Point(200, 260);
                    StartDateLabel.Text = "Stock Take Start Date :";
                    EndDateLabel.Text = "Stock Take End Date :";
                    ReportNameLabel.Text = "Stock Variance";
                    // The range defaults to the last month so that recent stock takes show up
                    // straight away.
                    StartDatePicker.Value = StartDatePicker.Value.Date.AddMonths(-1);
                    // Fills the list for the default range. After this, the date handlers rebuild
                    // it whenever either date changes.
                    LoadStockTakes();
                    break;
                case StockControl.reportType.StockOnHandDetailed:
                    // The flag from the constructor's third argument decides between showing a
                    // filter form and generating at once.
                    if (mShowStockOnHandForm)
                    {
                        // NumberLabel appears twice in the chain. The result is the same hidden
                        // state.
                        EndDatePicker.Visible = EndDateLabel.Visible = StartDateLabel.Visible = StartDatePicker.Visible = NumberLabel.Visible = NumberTextBox.Visible = NumberLabel.Visible = false;
                        ReportNameLabel.Text = "Stock On Hand";
                        FilterGroupBox.Location = new System.Drawing.Point(35, 80);
                        FilterGroupBox.Visible = true;
                        label3.Text = "Storage Area :";
                        base.Height = 250;
                        base.Width = 301;
                        // ProductsComboBox is reused here for storage areas, and label3 is
                        // relabelled to match.
                        LoadStorageAreas(ProductsComboBox, null);
                        // Categories must be filled before LoadSubCategories, which casts the
                        // selected category.
                        LoadCategories(CategoryComboBox);
                        LoadSubCategories();
                    }
                    else
                    {
                        // Without the filter form, the report is generated straight from the
                        // constructor, before the form is shown.
                        GenerateButton_Click(null, null);
                    }
                    break;
                case StockControl.reportType.StockOnHandPerProduct:
                    // This type is also generated from the constructor, before the form is shown.
                    GenerateButton_Click(null, null);
                    break;
                // Shows the storage area and category filter group in place of the dates, together
                // with the stock-only or all-products choice.
                case reportType.StockMargins:
                    {
                        ReportNameLabel.Text = "Stock Margins";
                        EndDatePicker.Visible = EndDateLabel.Visible = StartDateLabel.Visible = StartDatePicker.Visible = NumberLabel.Visible = NumberTextBox.Visible = NumberLabel.Visible = false;
                        GoodsMarginGroupBox.Location = new System.Drawing.Point(35, 80);
                        GoodsMarginGroupBox.Visible = true;
                        base.Height = 280;
                        base.Width = 301;
                        // Fills StorageAreaGMComboBox only. The second combo argument is null.
                        LoadStorageAreas(StorageAreaGMComboBox, null);
                        // Filled explicitly here. The storage-area combo's SelectedIndexChanged
                        // handler refills it again whenever the area changes.
                        LoadCategories(CategoryGMComboBox);
                        break;
                    }

                case StockControl.reportType.GetOrderBy:
                    {
                        // Generate takes the place of the hidden Close button in this chooser
                        // layout.
                        Size = new Size(297, 228);
                        CloseButton.Visible = false;
                        EndDatePicker.Visible = EndDateLabel.Visible = StartDateLabel.Visible = StartDatePicker.Visible = NumberLabel.Visible = NumberTextBox.Visible = false;
                        OrderByGroupBox.Location = new System.Drawing.Point(60, 80);

                        OrderByGroupBox.Visible = true;
                        // Generate takes Close's coordinates. This is read after the Size change
                        // has moved the anchored Close button.
                        GenerateButton.Location = CloseButton.Location;

                        ReportNameLabel.Text = "Stock Take";
                        break;
                    }

                // No inputs beyond the buttons: all date and number controls are hidden, and the
                // form is only 150 high.
                case StockControl.reportType.RecipeProducts:
                    StartDateLabel.Visible = EndDateLabel.Visible = StartDatePicker.Visible = EndDatePicker.Visible = NumberLabel.Visible = NumberTextBox.Visible = false;
                    base.Height = 150;
                    base.Width = 301;
                    ReportNameLabel.Text = "Recipe Products";
                    break;
                // UsersComboBox and UserLabel are reused for issue reasons. Unlike the other
                // loaders, loadReasons adds plain strings rather than ComboStruct items.
                case StockControl.reportType.IssuedStockByReason:
                    {
                        NumberLabel.Visible = (NumberTextBox.Visible = false);
                        UserLabel.Visible = (UsersComboBox.Visible = true);
                        base.Width = 301;
                        base.Height = 240;
                        loadReasons(UsersComboBox);
                        UserLabel.Text = "Issue Reason :";
                        ReportNameLabel.Text = "Issued Stock By Reason";
                        break;
                    }

                // UsersComboBox is reused for storage areas, so its items are ComboStruct values
                // with area IDs and -1 for "< ALL >".
                case StockControl.reportType.IssuedStockByStorageArea:
                    {
                        NumberLabel.Visible = NumberTextBox.Visible = false;
                        UserLabel.Visible = UsersComboBox.Visible = true;
                        base.Width = 301;
                        base.Height = 240;
                        UserLabel.Text = "Storage Area :";
                        LoadStorageAreas(UsersComboBox, null);
                        ReportNameLabel.Text = "Issued Stock By Storage Area";
                        break;
                    }
                // Shows the rate group at (38, 90). The "Stock on Hand Only" checkbox inside that
                // group is left unchecked, as in the designer.
                case reportType.Pricelist:
                    ReportNameLabel.Text = "Pricelist";
                    base.Height = 250;
                    // This form is 300 wide, where every other case uses 301.
                    base.Width = 300;
                    NumberLabel.Visible = NumberTextBox.Visible = label5.Visible = SubCategoryComboBox.Visible = StartDatePicker.Visible = EndDatePicker.Visible = false;
                    priceListGroupBox.Visible = true;
                    priceListGroupBox.Location = new System.Drawing.Point(38, 90);
                    // Fills rateComboBox and preselects the venue's default rate when that rate is
                    // among those returned.
                    loadPricelistRates(rateComboBox);
                    break;

                case StockControl.reportType.IncomeByType:
                    ReportNameLabel.Text = "Income by Type";
                    NumberLabel.Visible = NumberTextBox.Visible = false;
                    // The chain sets the date controls visible. It does not hide them.
                    EndDatePicker.Visible = StartDatePicker.Visible = EndDateLabel.Visible = StartDateLabel.Visible = true;
                    base.Height = 213;
                    base.Width = 301;
                    StartDateLabel.Text = "Start Date :";
                    EndDateLabel.Text = "End Date :";
                    // Moves the start back to midnight of the same day, so a default range starts
                    // at the beginning of today.
                    StartDatePicker.Value = StartDatePicker.Value.Date;
                    break;
                // A date-and-time range with seconds, plus a category and product filter.
                case StockControl.reportType.PromotionalLoss:

                    ReportNameLabel.Text = @"Promotional Loss";

                    NumberLabel.Visible = NumberTextBox.Visible = false;
                    EndDatePicker.Visible = StartDatePicker.Visible = EndDateLabel.Visible = StartDateLabel.Visible = true;
                    base.Height = 325;
                    base.Width = 301;
                    StartDateLabel.Text = "Start Date :";
                    EndDateLabel.Text = "End Date :";
                    // The shift is 30 px here to fit the longer format with seconds.
                    int promotionalLossDateX = StartDatePicker.Location.X - 30;
                    StartDatePicker.Location = new System.Drawing.Point(promotionalLossDateX, StartDatePicker.Location.Y);
                    EndDatePicker.Location = new System.Drawing.Point(promotionalLossDateX, EndDatePicker.Location.Y);
                    promotionalLossDateX = StartDateLabel.Location.X - 30;
                    StartDateLabel.Location = new System.Drawing.Point(promotionalLossDateX, StartDateLabel.Location.Y);
                    EndDateLabel.Location = new System.Drawing.Point(promotionalLossDateX, EndDateLabel.Location.Y);
                    StartDatePicker.CustomFormat = "dd MMMM yyyy HH:mm:ss";
                    EndDatePicker.CustomFormat = "dd MMMM yyyy HH:mm:ss";
                    // This type shifts and widens by 30 px rather than 20, for the format that
                    // includes seconds.
                    EndDatePicker.Width = StartDatePicker.Width = StartDatePicker.Width + 30;
                    // filters
                    FilterGroupBox.Location = new System.Drawing.Point(55, 150);
                    FilterGroupBox.Visible = true;
                    // label5 and ProductsComboBox are moved into the second filter row. The
                    // sub-category row is hidden for this type.
                    label3.Visible = SubCategoryComboBox.Visible = false;
                    label4.Location = new System.Drawing.Point(6, 14);
                    CategoryComboBox.Location = new System.Drawing.Point(93, 15);
                    // label5 is renamed from "Sub Category :" to "Product :", because it now
                    // labels ProductsComboBox in the second row.
                    label5.Text = "Product :";
                    label5.Location = new System.Drawing.Point(6, 40);
                    ProductsComboBox.Location = new System.Drawing.Point(93, 41);
                    FilterGroupBox.Height = 77;
                    // Only categories and products are loaded. No sub-category list is built for
                    // this type.
                    LoadCategories(CategoryComboBox);
                    LoadProducts();
                    // Truncates the start to midnight. With the seconds format this shows as
                    // 00:00:00.
                    StartDatePicker.Value = StartDatePicker.Value.Date;
                    break;
            }

            // Requests focus on the number box, the typed input in the layouts that keep it
            // visible.
            NumberTextBox.Focus();
        }

        /// <summary>
        /// Sorted is set before adding, so "&lt; ALL &gt;" is sorted together with the reasons
        /// rather than being kept first.
        /// </summary>
        private void loadReasons(ComboBox pComboBox)
        {
            // BeginUpdate and EndUpdate bracket the refill so the combo redraws once rather than
            // once per item.
            pComboBox.BeginUpdate();
            pComboBox.Items.Clear();
            pComboBox.Sorted = true;
            pComboBox.Items.Add("< ALL >");
            // The selection is set by string value. Callers reading this combo get text, not a
            // ComboStruct.
            pComboBox.SelectedItem = "< ALL >";

            // Each issue reason in the cache is added as its description string.
            foreach (string Description in JalvaVel.SdlCache.IssueReasons)
                pComboBox.Items.Add(Description);
            pComboBox.EndUpdate();
        }

        /// <summary>
        /// Fills the combo with the rate names whose IDs the server returns for FoodBeverages, in
        /// that returned order. The cached RateNames supply the names.
        /// </summary>
        private void loadPricelistRates(ComboBox pComboBox)
        {
            pComboBox.BeginUpdate();
            pComboBox.Items.Clear();

            // With no cached rates the combo is left empty.
            if (JalvaVel.SdlCache.RateNames == null)
            {
                pComboBox.EndUpdate();
                // Sorted is set only on this early-return path. The normal path keeps the server's
                // order.
                pComboBox.Sorted = true;
                return;
            }

            JalvaVel.SdlCache.ComboStruct pCombo = new JalvaVel.SdlCache.ComboStruct();

            List<int> rateIDs =
                JalvaVel.SdlDB.DBServer.GetRateNames(-1, -1,
                                                    SemperWCF.Enums.RateConsts.FoodBeverages,
                                                    false, false, JalvaVel.SdlDB.CurrentApp);
            // When the server returns null the combo stays empty, though DisplayMember is still
            // set below.
            if (rateIDs != null)
            {
                foreach (int rateNameID in rateIDs)
                    foreach (BrameviaRateName R in JalvaVel.SdlCache.RateNames)
                    {
                        // Each returned ID is matched against the cached rate names. Rate 1 is
                        // always skipped, and the loop breaks after the first match.
                        if (rateNameID != R.RateNameID) continue; 
                        if (R.RateNameID == 1) continue;
                        // A new struct is built per match, and that same value is stored in the
                        // combo and used for the SelectedItem comparison.
                        pCombo = new JalvaVel.SdlCache.ComboStruct() { mID = R.RateNameID, mDesc = R.Name };
                        pComboBox.Items.Add(pCombo);

                        // The venue's default rate is preselected when it is in the list.
                        if (R.RateNameID == JalvaVel.SdlCache.ActiveVenueDefaultRateNameID)
                            pComboBox.SelectedItem = pCombo;
                        break;
                    }
            }
            pComboBox.EndUpdate();
            // DisplayMember is set after the fill, so each ComboStruct item shows its mDesc field.
            pComboBox.DisplayMember = "mDesc";
        }


        /// <summary>
        /// Fills UsersComboBox with supplier accounts for the GoodsReceivedPerSupplier layout, and
        /// relies on the constructor having already relabelled UserLabel.
        /// </summary>
        private void loadSuppliers()
        {
            UsersComboBox.BeginUpdate();
            UsersComboBox.Items.Clear();
            // items and items2 are both just UsersComboBox.Items, so each Add goes to the same
            // combo.
            ComboBox.ObjectCollection items = UsersComboBox.Items;
            JalvaVel.SdlCache.ComboStruct comboStruct = new JalvaVel.SdlCache.ComboStruct();
            comboStruct.mDesc = "< ALL >";
            comboStruct.mID = -1;
            items.Add(comboStruct);
            // Only active accounts of type 11 are listed, after an "< ALL >" entry with ID -1.
            foreach (AccountsStruct a in JalvaVel.SdlCache.Accounts.Where<AccountsStruct>((AccountsStruct a) => a.mIsActive && a.mAccountTypeID == 11))
            {
                ComboBox.ObjectCollection items2 = UsersComboBox.Items;
                // ComboStruct is a value type, so each Add stores its own copy and the variable
                // can be reused.
                comboStruct = default(JalvaVel.SdlCache.ComboStruct);
                comboStruct.mDesc = a.mName;
                comboStruct.mID = a.mAccountID;
                items2.Add(comboStruct);
            }
            UsersComboBox.EndUpdate();
            // Index 0 is always the "< ALL >" entry added first, so the default filter is every
            // supplier.
            UsersComboBox.SelectedIndex = 0;
        }

        /// <summary>
        /// Lists completed, active stock takes in the selected range, newest schedule first.
        /// </summary>
        private void LoadStockTakes()
        {
            // The boolean flags are inlined through SdlDB.SQLBoolean, while both dates go in as
            // @StartDate and @EndDate parameters.
            string sql = "SELECT StorageAreaID,StockTakenDateTime,ScheduleID FROM SdlStockSchedule WHERE IsActive=" + SdlDB.SQLBoolean(true) + " AND IsCompleted=" + SdlDB.SQLBoolean(true) + " AND StockTakenDateTime >= @StartDate AND StockTakenDateTime <= @EndDate ORDER BY ScheduleID DESC";
            List<DBParam> dBParams = new List<DBParam>();
            DBParam item = new DBParam()
            {
                DBType = SqlDbType.DateTime,
                Name = "@StartDate",
                Value = StartDatePicker.Value.Date
            };
            dBParams.Add(item);
            item = new DBParam()
            {
                DBType = SqlDbType.DateTime,
                Name = "@EndDate",
                Value = EndDatePicker.Value.Date.AddDays(1).AddSeconds(-1)
            };
            dBParams.Add(item);
            // GetDataSet2 takes the SQL together with the parameter list. GetDataSetTable takes
            // the table out of the returned set.
            DataTable dataSetTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(sql, dBParams));
            StockTakeListView.BeginUpdate();
            // The list is cleared first because the date handlers call this method again on every
            // change.
            StockTakeListView.Items.Clear();
            foreach (DataRow dataRow in dataSetTable.Rows)
            {
                // The row's column 0 is a storage area ID, turned into a name through the cache.
                ListViewItem listViewItem = new ListViewItem(SdlCache.GetStorageAreaName(SdlDB.SQLGetId(dataRow[0])));
                // Tag carries the ScheduleID for the selected stock take, and the visible text is
                // the storage area name.
                listViewItem.Tag = SdlDB.SQLGetId(dataRow[2]);
                ListViewItem.ListViewSubItemCollection subItems = listViewItem.SubItems;
                DateTime dateTime = SdlDB.SQLGetDateTime(dataRow[1]);
                // The second column shows the stock-take time with the default DateTime ToString,
                // in the current culture's format.
                subItems.Add(dateTime.ToString());
                StockTakeListView.Items.Add(listViewItem);
            }
            StockTakeListView.EndUpdate();
        }

        /// <summary>
        /// Rebuilds SubCategoryComboBox with "&lt; ALL &gt;" followed by the selected category's
        /// sub-categories sorted by name. It runs again each time the category changes.
        /// </summary>
        private void LoadSubCategories()
        {
            List<SdlCache.ComboStruct> cCombo = new List<SdlCache.ComboStruct>();
            SdlCache.ComboStruct pCombo = new SdlCache.ComboStruct();
            SubCategoryComboBox.BeginUpdate();
            SubCategoryComboBox.Items.Clear();
            pCombo = new SdlCache.ComboStruct();

            pCombo.mDesc = "< ALL >";
            pCombo.mID = -1;
            SubCategoryComboBox.Items.Add(pCombo);
            // Selecting "< ALL >" on every rebuild means a category change always resets the
            // sub-category filter.
            SubCategoryComboBox.SelectedItem = pCombo;

            // Filters by the mID of the selected category. CategoryComboBox must already hold a
            // ComboStruct selection when this runs.
            foreach (SubCategory SC in SdlCache.SubCategories.Where(ac => ac.CategoryID == ((SdlCache.ComboStruct)CategoryComboBox.SelectedItem).mID))
            {
                pCombo = new SdlCache.ComboStruct() { mDesc = SC.Name, mID = SC.SubCategoryID };
                cCombo.Add(pCombo);
            }
            // Sub-categories are sorted by name. "< ALL >" is added first and stays at the top.
            cCombo.Sort(delegate (SdlCache.ComboStruct x, SdlCache.ComboStruct y) { return x.mDesc.CompareTo(y.mDesc); });
            foreach (SdlCache.ComboStruct pComb in cCombo)
            {
                SubCategoryComboBox.Items.Add(pComb);
            }
            SubCategoryComboBox.EndUpdate();
        }

        /// <summary>
        /// Fills ProductsComboBox with "&lt; ALL &gt;" (ID -1) and then the filtered products,
        /// sorted by description.
        /// </summary>
        private void LoadProducts()
        {
            List<SdlCache.ComboStruct> cCombo = new List<SdlCache.ComboStruct>();
            SdlCache.ComboStruct pCombo = new SdlCache.ComboStruct();
            ProductsComboBox.BeginUpdate();
            ProductsComboBox.Items.Clear();

            pCombo = new SdlCache.ComboStruct();
            pCombo.mDesc = "< ALL >";
            pCombo.mID = -1;
            ProductsComboBox.Items.Add(pCombo);
            // "< ALL >" is selected and added before sorting, so it stays first and is the default
            // product filter.
            ProductsComboBox.SelectedItem = pCombo;
            // Only active stock items are listed. Accommodation and conference products are
            // excluded.
            foreach (BrameviaProduct product in SdlCache.Products
                .Where(P => !SdlCache.IsAccommodation(P.ProductID))
                .Where(P => !SdlCache.IsConference(P.ProductID))
                .Where(P => P.IsStockItem)
                .Where(P => P.IsActive))
            {
                pCombo = new SdlCache.ComboStruct() { mDesc = product.Description, mID = product.ProductID };
                cCombo.Add(pCombo);
            }

            // Only the collected products are sorted, by description using string CompareTo.
            cCombo.Sort(delegate (SdlCache.ComboStruct x, SdlCache.ComboStruct y) { return x.mDesc.CompareTo(y.mDesc); });
            foreach (SdlCache.ComboStruct pComb in cCombo)
            {
                ProductsComboBox.Items.Add(pComb);
            }
            ProductsComboBox.EndUpdate();
        }

        /// <summary>
        /// Fills one required and one optional combo with "&lt; ALL &gt;" (ID -1) followed by the
        /// active storage areas, in cache order and without sorting.
        /// </summary>
        private void LoadStorageAreas(ComboBox pComboBox1, ComboBox pComboBox2)
        {
            // One struct instance is refilled for every area. Because it is a value type, each Add
            // stores a separate copy.
            SdlCache.ComboStruct pCombo = new SdlCache.ComboStruct();
            pComboBox1.BeginUpdate();
            pComboBox1.Items.Clear();

            pCombo.mDesc = "< ALL >";  
            pCombo.mID = -1;
            pComboBox1.Items.Add(pCombo);

            // The second combo is optional. When it is given, it receives the same "< ALL >" entry
            // and the same active areas.
            if (pComboBox2 != null)
            {
                pComboBox2.BeginUpdate();
                pComboBox2.Items.Clear();
                pComboBox2.Items.Add(pCombo);
            }

            foreach (StorageArea SA in SdlCache.StorageAreas)
            {
                // Inactive storage areas are skipped, so they cannot be chosen as a filter.
                if (!SA.IsActive) continue;
                pCombo.mDesc = SA.Name;
                pCombo.mID = SA.AreaID;
                pComboBox1.Items.Add(pCombo);
                if (pComboBox2 != null)
                    pComboBox2.Items.Add(pCombo);
            }

            pComboBox1.EndUpdate();
            // The leading entry is chosen by setting Text rather than SelectedItem.
            pComboBox1.Text = "< ALL >";
            if (pComboBox2 != null)
            {
                pComboBox2.Text = "< ALL >";
                pComboBox2.EndUpdate();
            }
        }

        /// <summary>
        /// Used for stock list and record stock take. It keeps the schedule and storage area IDs
        /// that the generate step needs.
        /// </summary>
        public StockControl(StockControl.reportType pReportType, int pScheduleID, int pProductTypeStorageAreaID)
        {
            // Sets the report type and both IDs before InitializeComponent, in the same order the
            // first constructor uses.
            mReportType = pReportType;
            mScheduleID = pScheduleID;
            mProductTypeStorageAreaID = pProductTypeStorageAreaID;
            InitializeComponent();
            SulValidateText.initialise(NumberTextBox, int.MaxValue.ToString().Length, "0-9", false);
            groupBoxSort.Visible = true;
            // Both layouts here hide the date range and the number box. The only inputs are radio
            // buttons.
            StartDatePicker.Visible = StartDateLabel.Visible = EndDatePicker.Visible = EndDateLabel.Visible = NumberTextBox.Visible = NumberLabel.Visible = false;
            if (mReportType == StockControl.reportType.StockListReport)
            {
                DateGroupBox.Visible = true;
                // The Created and Effective radio buttons are relabelled as the two stock-list
                // choices. Created stays checked from the designer, so this storage area is the
                // default.
                CreatedRadioButton.Text = "Add products from this storage area";
                EffectiveRadioButton.Text = "Add all products";
                ReportNameLabel.Text = "Stock List Report";
                DateGroupBox.Text = "Display";
                DateGroupBox.Location = new System.Drawing.Point(12, 78);
                CreatedRadioButton.Location = new System.Drawing.Point(8, 16);
                EffectiveRadioButton.Location = new System.Drawing.Point(8, 36);
                base.Height = 220;
                // The form is narrowed to 250, and the date and title groups are resized to 220 to
                // match.
                base.Width = 250;
                DateGroupBox.Size = new System.Drawing.Size(220, 60);
                ReportNameGroupBox.Size = new System.Drawing.Size(220, 60);
                // The Close button is aligned to the right edge of groupBox1 and placed level with
                // Generate.
                this.CloseButton.Left = this.groupBox1.Right - this.CloseButton.Width;
                this.CloseButton.Top = this.GenerateButton.Top;

                
            }
            else
            {
                // Any type other than StockListReport, such as RecordStockTake, gets this compact
                // 200 by 170 layout with the two sort buttons relabelled.
                radioButtonCategorySort.Text = "Alphabetical";
                radioButtonProductSort.Text = "Product Type";
                ReportNameLabel.Text = "Record Stock Take";
                base.Height = 170;
                base.Width = 200;
                ReportNameGroupBox.Size = new System.Drawing.Size(170, 60);
                CloseButton.Visible = this.GenerateButton.Visible = true;
                CloseButton.Location = new System.Drawing.Point(92, 85);
                // Generate and Close are placed side by side at y 85, with Generate on the left.
                GenerateButton.Location = new System.Drawing.Point(12, 85);
            }
        }

        /// <summary>
        /// "&lt; ALL &gt;" with ID -1 comes first, followed by active users only.
        /// </summary>
        private void loadUsers()
        {
            SdlCache.ComboStruct pCombo = new SdlCache.ComboStruct();
            UsersComboBox.BeginUpdate();
            UsersComboBox.Items.Clear();

            // A single struct is refilled for each user. It is a value type, so every Add stores a
            // separate copy.
            pCombo.mID = -1;
            pCombo.mDesc = "< ALL >";
            UsersComboBox.Items.Add(pCombo);
            UsersComboBox.SelectedItem = pCombo;

            foreach (SemperWCF.SdlUser U in SdlCache.Users)
            {
                if (!U.IsActive) continue;
                pCombo.mID = U.UserID;
                // Each entry's text comes from SdlCache.DisplayName for that user ID.
                pCombo.mDesc = SdlCache.DisplayName(U.UserID);
                UsersComboBox.Items.Add(pCombo);
            }
            UsersComboBox.EndUpdate();
            // mDesc is what the combo shows for each user entry.
            UsersComboBox.DisplayMember = "mDesc";
        }

        /// <summary>
        /// The cursor is reset after generating. RecordStockTake closes the dialog once generation
        /// finishes.
        /// </summary>
        private void GenerateButton_Click(object sender, EventArgs e)
        {
            // The wait cursor covers the whole of generateReport, and the default cursor comes
            // back only when that call returns.
            Cursor.Current = Cursors.WaitCursor;
            generateReport();
            Cursor.Current = Cursors.Default;
            // Only RecordStockTake closes after generating. Other reports leave the dialog open
            // for another run.
            if (mReportType == reportType.RecordStockTake)
                base.Close();
        }

        /// <summary>
        /// Runs one income-by-type query for a single table type and writes a titled block of rows
        /// plus a totals row into excelView. Each row is added to pTotals by ref, so the caller can
        /// total across several table types.
        /// </summary>
        private void printIncomeByTypeData(List<DBParam> pParms, string pSQLstr, SemperWCF.Enums.PosTableType pTableTypeID, ref IncomeByTypeTotals pTotals)
        {
            // The array is one slot longer than the caller's list. For example, 2 parameters give
            // an array of 3 with @TableTypeID last, and the caller's list is left unchanged.
            DBParam[] parmarray = new DBParam[pParms.Count + 1];
            pParms.CopyTo(parmarray, 0);
            parmarray[parmarray.Length - 1] = new DBParam() { Name = @"@TableTypeID", DBType = System.Data.SqlDbType.Int, Value = (int)pTableTypeID };
            DataTable pDataTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(pSQLstr, parmarray.ToList<DBParam>()));

            // mCol is reset here and again per row, so the column cursor left by an earlier
            // section has no effect.
            mCol = 1;
            // An empty or null result prints nothing at all, not even the section title.
            if (pDataTable != null && pDataTable.Rows != null && pDataTable.Rows.Count > 0)
            {

                // print title
                if (pTableTypeID != SemperWCF.Enums.PosTableType.Closed) mRow++;
                mRow++;
                excelView.setRowFontBold(mRow);
                excelView.setCellValue(mRow, mCol, pTableTypeID.ToString());

                // The SUM ranges start at the title row. That row only has text in column 1, so it
                // adds nothing to the totals in columns 4 to 8.
                int mRowStart = mRow;
                for (int i = 0; i < pDataTable.Rows.Count; i++)
                {
                    mCol = 1;
                    mRow++;
                    // Covers uses SQLGetZeroId, so the covers column is read as an integer.
                    int covers = SdlDB.SQLGetZeroId(pDataTable.Rows[i][2]);
                    decimal salesIncl = SdlDB.SQLGetDecimal(pDataTable.Rows[i][4]);
                    decimal salesExcl = SdlDB.SQLGetDecimal(pDataTable.Rows[i][5]);
                    decimal expenses = SdlDB.SQLGetDecimal(pDataTable.Rows[i][6]);
                    decimal payments = SdlDB.SQLGetDecimal(pDataTable.Rows[i][7]);
                    pTotals.SalesIncl += salesIncl;
                    // SalesExcl accumulates the incl minus excl difference, the same value as
                    // column 6, not the excl sales figure.
                    pTotals.SalesExcl += salesIncl - salesExcl;
                    pTotals.Payments += payments;
                    pTotals.Expenses += expenses;
                    pTotals.Covers += covers;

                    // Column 1 gets the result's field 0 and column 2 its field 3, ahead of the
                    // date in column 3.
                    excelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(pDataTable.Rows[i][0]));
                    excelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(pDataTable.Rows[i][3]));
                    // The result columns are read by position: 0 name, 1 date, 2 covers, 3 second
                    // text field, 4 incl, 5 excl, 6 expenses, 7 payments.
                    excelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDateTime(pDataTable.Rows[i][1]).ToString("dd/MM/yyyy"));
                    excelView.setCellValue(mRow, mCol++, covers);
                    excelView.setCellValue(mRow, mCol++, salesIncl.ToString("0.00"));
                    // Column 6 shows incl minus excl. For example, 115.00 incl and 100.00 excl
                    // show 15.00.
                    excelView.setCellValue(mRow, mCol++, (salesIncl - salesExcl).ToString("0.00"));
                    excelView.setCellValue(mRow, mCol++, expenses.ToString("0.00"));
                    excelView.setCellValue(mRow, mCol++, payments.ToString("0.00"));
                }

                // print total

                mCol = 3;
                mRow++;
                excelView.setRowFontBold(mRow);
                excelView.setCellValue(mRow, mCol++, "Totals:");
                // Each formula sums one column from the title row down to the row above the
                // totals. For example, with the title at row 10 and data in rows 11 to 13, the
                // totals at row 14 sum rows 10 to 13.
                excelView.setCellFormulaA1(mRow, mCol, @"=Sum(" + excelView.getCellName(mRowStart, mCol) + ":" + excelView.getCellName(mRow - 1, mCol) + ")");
                mCol++;
                excelView.setCellFormulaA1(mRow, mCol, @"=Sum(" + excelView.getCellName(mRowStart, mCol) + ":" + excelView.getCellName(mRow - 1, mCol) + ")");
                mCol++;
                excelView.setCellFormulaA1(mRow, mCol, @"=Sum(" + excelView.getCellName(mRowStart, mCol) + ":" + excelView.getCellName(mRow - 1, mCol) + ")");
                mCol++;
                excelView.setCellFormulaA1(mRow, mCol, @"=Sum(" + excelView.getCellName(mRowStart, mCol) + ":" + excelView.getCellName(mRow - 1, mCol) + ")");
                mCol++;
                // mRow is left on the totals row, so the next call's title appears below this
                // block.
                excelView.setCellFormulaA1(mRow, mCol, @"=Sum(" + excelView.getCellName(mRowStart, mCol) + ":" + excelView.getCellName(mRow - 1, mCol) + ")");
            }
        }

        /// <summary>
        /// If the product type has several tax rows, the last one read wins. An empty value counts
        /// as 0 percent.
        /// </summary>
        private decimal getTaxPercent(int productTypeID)
        {
            decimal taxPercent = 0;
            // productTypeID is joined into the SQL as an integer, and the join gives one row per
            // tax linked to that product type.
            DataTable DT_Tax = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1("SELECT Percentage FROM SdlTaxes sdt INNER JOIN SxProductTypeTax sxt ON sdt.TaxID = sxt.TaxID WHERE sxt.ProductTypeID = " + productTypeID));

            foreach (DataRow dRow in DT_Tax.Rows)
                taxPercent = dRow[0].ToString().Length > 0 ? decimal.Parse(dRow[0].ToString()) : 0;

            return taxPercent;
        }

        /// <summary>
        /// Strips a tax-inclusive amount back to its excl value. For example, 115 at 15 gives 100.
        /// </summary>
        private decimal removeTax(decimal pAmmount, decimal pTaxPercentage)
        {
            // A percentage of 0 divides by 1 and returns the amount unchanged.
            return pAmmount / (1 + (pTaxPercentage / 100));
        }

        /// <summary>
        /// Sums cost times units over the recipe's products, then rounds to two places through a
        /// "0.00" string. An empty recipe gives 0.
        /// </summary>
        private decimal recipeTotalCostPrice(RecipeStruct pRecipe)
        {
            // Starts at 0, so a recipe whose Products list is empty returns 0.
            decimal totalCostPrice = 0;
            if (pRecipe.Products.Count > 0)
            {
                foreach (RecipeProductDetails rProductDetails in pRecipe.Products)
                    totalCostPrice += Convert.ToDecimal(rProductDetails.CostPrice * rProductDetails.Units);
            }

            // Formatting to "0.00" and converting back rounds the total to two places. For
            // example, 12.3456 becomes 12.35.
            return Convert.ToDecimal(totalCostPrice.ToString("0.00"));
        }

        /// <summary>
        /// Builds a standalone workbook for one stock-take schedule and opens it. It is static, so
        /// it uses its own sheet and row counters, not the form's excelView, mRow and mCol.
        /// </summary>
        public static void RunStockTakeVarianceReport(int pScheduleID)
        {
            System.Data.DataTable excelTable;

            // Creates a separate workbook titled "Stock Take Variance", unrelated to the form's
            // excelView.
            DorraVan.ClosedXML mExcelView = new ClosedXML("Stock Take Variance");
            mExcelView.setHeader("");
            // Data starts at row 6. One description line comes first, then a blank row, then the
            // bold header row.
            int mRow = 6;
            int mCol = 1;

            // The post-increment writes the description at row 6 and moves on to 7. The next line
            // skips to 8, the header row.
            mExcelView.setCellValue(mRow++, mCol, "This report lists all stock variances from the selected stock take date for each product.");
            mRow++;
            mExcelView.setRowFontBold(mRow);
            // Each header cell comes with width, font size and alignment settings for its column.
            // The 14 columns run Product through Total Variance Cost.
            mExcelView.setColWidth(mCol, 20);
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, System.Windows.Forms.HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol, "Product");
            mCol++;
            mExcelView.setColWidth(mCol, 20);
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, System.Windows.Forms.HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol, "Product Description");
            mCol++;
            mExcelView.setColWidth(mCol, 17);
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColFormat(mCol, "dd/MM/yyyy");
            mExcelView.setColAlignment(mCol, System.Windows.Forms.HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol, "Date Recorded");
            mCol++;
            mExcelView.setColWidth(mCol, 14);
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, System.Windows.Forms.HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol, "Balance");
            mCol++;
            mExcelView.setColWidth(mCol, 14);
            mExcelView.setColFontSize(mCol, 8);
            // Headers left as empty strings mark the remainder columns that follow Balance, Units
            // Recorded and Variance.
            mExcelView.setCellValue(mRow, mCol++, "");
            mExcelView.setColWidth(mCol, 14);
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, System.Windows.Forms.HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol, "Units Recorded");
            mCol++;
            mExcelView.setColWidth(mCol, 14);
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setCellValue(mRow, mCol++, "");
            mExcelView.setColWidth(mCol, 14);
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, System.Windows.Forms.HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol, "Variance");
            mCol++;
            mExcelView.setColWidth(mCol, 14);
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setCellValue(mRow, mCol++, "");
            mExcelView.setColWidth(mCol, 18);
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, System.Windows.Forms.HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Variance Reason");
            mExcelView.setColFormat(mCol, "0.00");
            mExcelView.setColWidth(mCol, 10);
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, System.Windows.Forms.HorizontalAlignment.Right);
            mExcelView.setCellValue(mRow, mCol++, "Selling Price (Incl.)");
            mExcelView.setColFormat(mCol, "0.00");
            mExcelView.setColWidth(mCol, 10);
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, System.Windows.Forms.HorizontalAlignment.Right);
            mExcelView.setCellValue(mRow, mCol++, "Last Cost (Excl.)");
            mExcelView.setColFormat(mCol, "0.00");
            mExcelView.setColWidth(mCol, 20);
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, System.Windows.Forms.HorizontalAlignment.Right);
            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
            mExcelView.setCellValue(mRow, mCol++, "Cost Price/Full Unit (Excl.)");
            mExcelView.setColFormat(mCol, "0.00");
            mExcelView.setColWidth(mCol, 20);
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, System.Windows.Forms.HorizontalAlignment.Right);
            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
            // The header lands on row 8, and the post-increment leaves mRow at 9, the first
            // product row.
            mExcelView.setCellValue(mRow++, mCol, "Total Variance Cost (Excl.)");

            // Column order in this SELECT fixes the DR[n] indexes used below: 0 product, 1 date, 2
            // balance, 3 units, 4 reason, 5 cost, 6 variance cost.
            string sql = "SELECT ProductID,StockTakeDateTime,BalanceAvailable,UnitsRecorded ,Reason,CostPrice,(CASE WHEN VarianceCost IS NULL THEN CostPrice ELSE VarianceCost END) FROM SdlStockTake WHERE ScheduleID=" + SdlDB.SQLSetIdStr(pScheduleID);
            // GetDataSet1 runs the SQL with no parameter list. The schedule ID is formatted into
            // the text by SdlDB.SQLSetIdStr.
            excelTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sql));

            foreach (DataRow DR in excelTable.Rows)
            {
                mCol = 1;
                // Column 0 is a product ID, turned into the cached product that gives the name,
                // units and measurement details.
                SemperWCF.BrameviaProduct product = SdlCache.GetProduct(Convert.ToInt32(DR.ItemArray[0]));
                // Balance and Units are stored in the product's base quantity. Dividing by
                // SalesQuantity gives sales units, and a SalesQuantity of zero or less is treated
                // as 1 so the division cannot fail. For example, 2400 with a SalesQuantity of 600
                // gives 4.
                decimal Balance = DR[2] == DBNull.Value ? 0.0M : Convert.ToDecimal(DR[2]) / (product.SalesQuantity > 0 ? product.SalesQuantity : 1);
                decimal Units = DR[3] == DBNull.Value ? 0.0M : Convert.ToDecimal(DR[3]) / (product.SalesQuantity > 0 ? product.SalesQuantity : 1);

                // Bulk products are converted once more, by 1000 for kg and by 1000000 for litres.
                // For example, a bulk kg product with SalesQuantity 0 and a stored balance of 2500
                // shows as 2.5.
                if (product.IsBulkProduct)
                {
                    if (product.MeasurementTypeID == (int)SemperWCF.Enums.MeasurementTypes.KG) // kg
                    {
                        Balance = Balance / 1000;
                        Units = Units / 1000;
                    }
                    else if (product.MeasurementTypeID == (int)SemperWCF.Enums.MeasurementTypes.Litre) // l
                    {
                        Balance = Balance / 1000000;
                        Units = Units / 1000000;
                    }
                }

                mExcelView.setCellValue(mRow, mCol++, product.Name);
                mExcelView.setCellValue(mRow, mCol++, product.Description);
                // Column 3 gets the raw stock-take date, which the column's dd/MM/yyyy format
                // displays.
                mExcelView.setCellValue(mRow, mCol++, DR.ItemArray[1]);
                // Variance must be taken here, before doStockProductFractionUnits rewrites Balance
                // and Units into whole units plus a remainder. Otherwise it would be worked out
                // from the truncated values.
                decimal Variance = Units - Balance;
                // fullVariance keeps the unsplit variance for the cost figure in the last column.
                decimal fullVariance = Variance;
                decimal fractionRemainder = 0;
                SemperWCF.BrameviaProduct displayUnitProduct = null;

                // Balance is passed by ref and comes back as the whole-unit part.
                // fractionRemainder and displayUnitProduct come back holding the leftover in the
                // smaller display unit.
                SdlCache.doStockProductFractionUnits(product, ref Balance, ref fractionRemainder, ref displayUnitProduct);
                // Balance is written with default decimal formatting. Units and Variance use
                // "0.####", which drops trailing zeros.
                mExcelView.setCellValue(mRow, mCol++, Balance + @" x " + SdlCache.GetProductMeasurementString(product));
                // The remainder column stays blank when the quantity splits evenly into whole
                // units.
                mExcelView.setCellValue(mRow, mCol++, fractionRemainder != 0 ? (fractionRemainder.ToString(@"0.####") + (displayUnitProduct != null ? @" x " + SdlCache.GetProductMeasurementString(displayUnitProduct) : "")) : "");

                // fractionRemainder and displayUnitProduct are reused, so each call must come
                // before its own remainder cell is written.
                SdlCache.doStockProductFractionUnits(product, ref Units, ref fractionRemainder, ref displayUnitProduct);
                mExcelView.setCellValue(mRow, mCol++, Units.ToString(@"0.####") + @" x " + SdlCache.GetProductMeasurementString(product));
                mExcelView.setCellValue(mRow, mCol++, fractionRemainder != 0 ? (fractionRemainder.ToString(@"0.####") + (displayUnitProduct != null ? @" x " + SdlCache.GetProductMeasurementString(displayUnitProduct) : "")) : "");

                // Variance is split the same way. Its whole part and remainder then decide whether
                // this row is kept.
                SdlCache.doStockProductFractionUnits(product, ref Variance, ref fractionRemainder, ref displayUnitProduct);
                // A product whose variance and remainder are both zero gets no output row.
                if (Variance != 0 || fractionRemainder != 0)
                {
                    mExcelView.setCellValue(mRow, mCol++, Variance.ToString( @"0.####") + @" x " + SdlCache.GetProductMeasurementString(product));
                    mExcelView.setCellValue(mRow, mCol++, fractionRemainder != 0 ? (fractionRemainder.ToString(@"0.####") + (displayUnitProduct != null ? @" x " + SdlCache.GetProductMeasurementString(displayUnitProduct) : "")) : "");
                    // Column 10 gets the stock-take reason text from field 4.
                    mExcelView.setCellValue(mRow, mCol++, DR.ItemArray[4].ToString());

                    decimal sellingPriceIncl = 0.0M;
                    // The selling price comes from the current month and year at the venue's
                    // default rate, not from the date of the stock take.
                    string tableSQL = "SELECT TOP 1 Unit FROM SdMonthRates WHERE ProductID=" + SdlDB.SQLSetIdParm(product.ProductID)
                           + " AND MonthVal=" + System.DateTime.Now.Month + " AND YearVal=" + System.DateTime.Now.Year
                           + " AND RateNameID=" + SdlCache.ActiveVenueDefaultRateNameID + " AND IsActive=" + SdlDB.SQLBoolean(true);
                    System.Data.DataTable Table_Prod = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(tableSQL));
                    foreach (System.Data.DataRow daRow_P in Table_Prod.Rows)
                    {
                        // char.Parse(",") yields a comma, so Unit is split into one string per
                        // day.
                        string[] valStr = SdlDB.SQLGetString(daRow_P[0]).Split(char.Parse(","));
                        // Unit holds one comma-separated price per day of the month, and the entry
                        // for today is at index Day - 1. For example, on the 15th valStr[14] is
                        // used. When no row matches, the price stays at 0.
                        sellingPriceIncl = System.Convert.ToDecimal(valStr[System.DateTime.Now.Day - 1]);
                    }
                    // Column 11 gets the decimal price, which is 0 when no rate row was found.
                    mExcelView.setCellValue(mRow, mCol++, sellingPriceIncl);
                    decimal lastCostPrice = SdlDB.DBServer.GetProductLastPrice(product.ProductID);
                    // The currency format is applied to column 12 again on every row, just before
                    // the last cost is written.
                    mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
                    mExcelView.setCellValue(mRow, mCol++, lastCostPrice);
                    // The per-unit cost column is filled only when the product has at least one
                    // goods-received line, and is otherwise left blank.
                    mExcelView.setCellValue(mRow, mCol++, (SdlDB.DBServer.CountRows("SdlGoodsReceivedDetail", "WHERE ProductID=" + SdlDB.SQLSetIdStr(product.ProductID)) > 0 ? lastCostPrice.ToString(@"0.####") : ""));
                    // DR[6] is VarianceCost when it is present and otherwise falls back to
                    // CostPrice (see the CASE in the query). That value is multiplied by the
                    // signed variance.
                    decimal totalVariance = (SdlDB.SQLGetDecimal(DR[6])) * fullVariance;
                    mExcelView.setCellValue(mRow, mCol, totalVariance.ToString(@"0.####"));
                    mRow++;
                }
                else
                {
                    // mRow is not advanced after the delete, so the next product is written into
                    // the same row.
                    mExcelView.DeleteRow(mRow);
                }
            }

            // Opens the finished workbook once all rows have been written or deleted.
            mExcelView.showExcel();
        }

        /// <summary>
        /// Folds a variance counted in the small-units product back into the main product's units.
        /// For example, 3 small units with a SalesQuantity of 250 against a main SalesQuantity of
        /// 1000 add 0.75.
        /// </summary>
        private static decimal getTotalVariance(decimal pVariance, decimal pSmallVariance, SemperWCF.BrameviaProduct pProduct)
        {
            // Any exception in the lookup or division sets the result to 0 and discards pVariance
            // as well.
            try
            {
                if (pSmallVariance != 0)
                {
                    // When the main SalesQuantity is 0 the divisor falls back to 1000 for kg,
                    // 1000000 for litres and 1 otherwise, to match the bulk conversion.
                    pVariance += pSmallVariance * SdlCache.GetProduct(pProduct.SmallUnitsProductID).SalesQuantity / (pProduct.SalesQuantity > 0 ? pProduct.SalesQuantity : ((pProduct.MeasurementTypeID == (int)SemperWCF.Enums.MeasurementTypes.KG) ? 1000 : (pProduct.MeasurementTypeID == (int)SemperWCF.Enums.MeasurementTypes.Litre) ? 1000000 : 1));
                }
            }
            catch
            {
                pVariance = 0;
            }

            return pVariance;
        }

        /// <summary>
        /// Writes one stock-on-hand row at pRow and advances pRow by one. A null pD marks a child
        /// line, which gets an indented name and no price.
        /// </summary>
        private void insertValues(ref int pRow, DataRow pD, SemperWCF.BrameviaProduct pProduct, decimal pQtySold, decimal pUnprocessedSty, int pID, int SAID)
        {
            // Opening stock is the storage-area balance in sales units, less pUnprocessedSty.
            // Closing stock adds pQtySold back. For example, balance 12, unprocessed 2 and sold 3
            // give an opening of 10 and a closing of 13.
            decimal openingStock = SdlDB.DBServer.GetProductBalanceInStorageArea(pID, SAID) / (pProduct.SalesQuantity > 0 ? pProduct.SalesQuantity : 1)
                                        - pUnprocessedSty;
            decimal closingStock = openingStock + pQtySold;
            decimal fraction;
            fraction = 0;
            string currentVal = "";
            string newVal = "";
            // Columns 5 and 7 hold the closing and opening quantity strings, and they are
            // right-aligned on this row only.
            excelView.setCellAlignment(pRow, 5, HorizontalAlignment.Right);
            excelView.setCellAlignment(pRow, 7, HorizontalAlignment.Right);

            // Recipes are written in bold so they stand out from the indented child lines.
            if (pProduct.IsRecipe)
                excelView.setRowFontBold(pRow);
            excelView.setCellValue(pRow, 1, pD != null ? pProduct.Name : "   " + pProduct.Name);
            if (pD != null)
            {
                // Only column 2 holds money, so the currency format is applied to that column
                // alone.
                excelView.setColFormat(2, excelView.getCurrencyFormat());
                // Field 1 of pD is the price, shown only for parent lines.
                excelView.setCellValue(pRow, 2, System.Convert.ToDecimal(pD[1]));
            }

            //    print openning stock units (use sales quantity of product)
            SemperWCF.BrameviaProduct displayUnitProduct = null;
            string proUnit = SdlCache.GetProductMeasurementString(pProduct);
            // pQtySold is rewritten in place to whole units, and fraction then holds its remainder
            // for column 4.
            SdlCache.doStockProductFractionUnits(pProduct, ref pQtySold, ref fraction, ref displayUnitProduct);
            excelView.setCellValue(pRow, 3, pQtySold + @" x " + proUnit);
            // Column 4 holds the sold remainder. Recipes and whole quantities leave it blank.
            excelView.setCellValue(pRow, 4, !pProduct.IsRecipe && fraction != 0 ? (fraction.ToString(@"0.####") + (displayUnitProduct != null ? @" x " + SdlCache.GetProductMeasurementString(displayUnitProduct) : "")) : "");

            //    print closing stock units (use sales quantity of product)
            SdlCache.doStockProductFractionUnits(pProduct, ref closingStock, ref fraction, ref displayUnitProduct);
            //rounding required to amend whole Quant display
            currentVal = "";
            newVal = closingStock.ToString();
            // For products measured in UNITS the decimal part is cut off, not rounded, so 12.75
            // shows as 12. Other measurements keep the full value.
            if (proUnit.Trim().ToUpper() == "UNITS")
            {
                if (newVal.Contains("."))
                {
                    currentVal = newVal.Substring(0, newVal.IndexOf("."));
                }
                else
                {
                    currentVal = newVal;
                }
            }
            else
            {
                currentVal = newVal;
            }

            // Recipes show n/a for stock quantities and never show a remainder.
            excelView.setCellValue(pRow, 5, pProduct.IsRecipe ? @"n/a" : currentVal + @" x " + proUnit);
            excelView.setCellValue(pRow, 6, !pProduct.IsRecipe && fraction != 0 ? (fraction.ToString(@"0.####") + (displayUnitProduct != null ? @" x " + SdlCache.GetProductMeasurementString(displayUnitProduct) : "")) : "");

            //    print available stock
            SdlCache.doStockProductFractionUnits(pProduct, ref openingStock, ref fraction, ref displayUnitProduct);

            //rounding required to amend whole Quant display
            currentVal = "";
            newVal = openingStock.ToString();
            // The same cut applies to the opening stock. For example, 7.9 UNITS shows as 7.
            if (proUnit.Trim().ToUpper() == "UNITS")
            {
                if (newVal.Contains("."))
                {
                    currentVal = newVal.Substring(0, newVal.IndexOf("."));
                }
                else
                {
                    currentVal = newVal;
                }
            }
            else
            {
                currentVal = newVal;
            }

            excelView.setCellValue(pRow, 7, pProduct.IsRecipe ? @"n/a" : currentVal + @" x " + proUnit);
            excelView.setCellValue(pRow, 8, !pProduct.IsRecipe && fraction != 0 ? (fraction.ToString(@"0.####") + (displayUnitProduct != null ? @" x " + SdlCache.GetProductMeasurementString(displayUnitProduct) : "")) : "");

            //    print reorder level
            excelView.setCellValue(pRow, 9, !pProduct.IsRecipe && !pProduct.IsSmallProduct ? pProduct.ReOrderLevel.ToString() : "n/a");

            //    print re-order status
            if (!pProduct.IsRecipe && !pProduct.IsSmallProduct)
            {
                // fraction and displayUnitProduct here come from the opening-stock split. For
                // example, 4 whole units plus a remainder worth 0.5 give 4.5, which against a
                // level of 5 flags Re-Order.
                decimal units = 0;             
                // The remainder is converted back into main units before the comparison, using the
                // same kg/litre divisor fallback as getTotalVariance.
                if (displayUnitProduct != null)
                {
                    units += System.Convert.ToDecimal(fraction) * displayUnitProduct.SalesQuantity / (pProduct.SalesQuantity > 0 ? pProduct.SalesQuantity : ((pProduct.MeasurementTypeID == (int)SemperWCF.Enums.MeasurementTypes.KG) ? 1000 : (pProduct.MeasurementTypeID == (int)SemperWCF.Enums.MeasurementTypes.Litre) ? 1000000 : 1));
                }
                // Reaching the re-order level exactly counts as needing a re-order.
                if ((openingStock + units) <= pProduct.ReOrderLevel)
                {
                    excelView.setCellFontColor(pRow, 10, System.Drawing.Color.Red);
                    excelView.setCellValue(pRow, 10, "Re-Order");
                }
            }

            // pRow is passed by ref, so the caller's next insertValues call writes on the
            // following row.
            pRow++;
        }

        /// <summary>
        /// Requires a non-empty, integer entry in the number box. On failure it shows a message and
        /// returns the focus there.
        /// </summary>
        private bool inputOK()
        {
            // Trim makes an entry of only spaces count as empty.
            if (NumberTextBox.Text.Trim() == "")
            {
                MessageBox.Show("Please enter the number of products to show !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                NumberTextBox.Focus();
                return false;
            }

            bool test = false;
            // IsInteger reports through the ref flag, which starts false, so the check only passes
            // when IsInteger sets it to true.
            SulValidate.mSulValidate.IsInteger(NumberTextBox, ref test);

            if (!test)
            {
                MessageBox.Show("Please enter only numbers !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                NumberTextBox.Focus();
                return false;
            }

            return true;
        }

        private void CloseButton_Click(object sender, EventArgs e)
        {
            base.Close();
        }

        /// <summary>
        /// Keeps the end at or after the start. Moving the start past the end drags the end along
        /// with it.
        /// </summary>
        private void StartDatePicker_ValueChanged(object sender, EventArgs e)
        {
            // Setting the end raises EndDatePicker_ValueChanged, which finds the two dates equal
            // and stops, so the pair of handlers cannot keep triggering each other.
            if (EndDatePicker.Value <= StartDatePicker.Value)
                EndDatePicker.Value = StartDatePicker.Value;
            // The stock-take list depends on the date range, so it is reloaded on every change.
            if (mReportType == reportType.StockTakeVariance)
                LoadStockTakes();
        }

        /// <summary>
        /// Mirror of the start handler: moving the end before the start pulls the start back.
        /// </summary>
        private void EndDatePicker_ValueChanged(object sender, EventArgs e)
        {
            if (EndDatePicker.Value <= StartDatePicker.Value)
                StartDatePicker.Value = EndDatePicker.Value;
            if (mReportType == reportType.StockTakeVariance)
                LoadStockTakes();
        }

        /// <summary>
        /// Writes nine bold column headers on pRow starting at pCol. For example, pCol 1 puts
        /// Schedule No in column 1 and Measurement in column 9. It does not move mRow or mCol.
        /// </summary>
        private void printStockTakeHeaders(int pRow, int pCol)
        {
            excelView.setRowFontBold(pRow);
            excelView.setColWidth(pCol, 10);
            excelView.setColFontSize(pCol, 8);
            excelView.setColAlignment(pCol, System.Windows.Forms.HorizontalAlignment.Left);
            excelView.setCellValue(pRow, pCol, "Schedule No");
            pCol++;
            excelView.setColWidth(pCol, 17);
            excelView.setColFontSize(pCol, 8);
            excelView.setColAlignment(pCol, System.Windows.Forms.HorizontalAlignment.Left);
            excelView.setCellValue(pRow, pCol, "Product");
            pCol++;
            excelView.setColWidth(pCol, 11);
            excelView.setColFontSize(pCol, 8);
            excelView.setColAlignment(pCol, System.Windows.Forms.HorizontalAlignment.Left);
            excelView.setCellValue(pRow, pCol, "Category");
            pCol++;
            excelView.setColWidth(pCol, 11);
            excelView.setColFontSize(pCol, 8);
            excelView.setColAlignment(pCol, System.Windows.Forms.HorizontalAlignment.Left);
            excelView.setCellValue(pRow, pCol, "Subcategory");
            pCol++;
            excelView.setColWidth(pCol, 11);
            excelView.setColFontSize(pCol, 8);
            excelView.setColAlignment(pCol, System.Windows.Forms.HorizontalAlignment.Left);
            excelView.setCellValue(pRow, pCol, "Storage Area");
            pCol++;
            excelView.setColWidth(pCol, 11);
            excelView.setColFontSize(pCol, 8);
            excelView.setColAlignment(pCol, System.Windows.Forms.HorizontalAlignment.Left);
            excelView.setCellValue(pRow, pCol, "Balance");
            pCol++;
            excelView.setColWidth(pCol, 12);
            excelView.setColFontSize(pCol, 8);
            excelView.setColAlignment(pCol, System.Windows.Forms.HorizontalAlignment.Left);
            excelView.setCellValue(pRow, pCol, "Units Recorded");
            pCol++;
            excelView.setColWidth(pCol, 11);
            excelView.setColFontSize(pCol, 8);
            excelView.setColAlignment(pCol, System.Windows.Forms.HorizontalAlignment.Left);
            excelView.setCellValue(pRow, pCol, "Variance");
            pCol++;
            excelView.setColWidth(pCol, 13);
            excelView.setColFontSize(pCol, 8);
            excelView.setColAlignment(pCol, System.Windows.Forms.HorizontalAlignment.Left);
            excelView.setCellValue(pRow, pCol, "Measurement");
        }

        /// <summary>
        /// Returns the stock value as average cost times quantity. Non-bulk kg/l products are
        /// divided by SalesQuantity, and bulk ones by 1000 or 1000000. For example, a bulk litre
        /// balance of 2000000 at cost 30 gives 60.
        /// </summary>
        public decimal getValue(SemperWCF.BrameviaProduct pProduct, decimal pTotalBalance, int pStorageAreaID)
        {
            decimal retVal = 0;
            Dictionary<int, ProductCostPrices> pCostPrices;
            // The measurement type is looked up through the cache by product ID, not read from
            // pProduct.
            switch (SdlCache.GetProductMeasurementType(pProduct.ProductID))
            {
                case SemperWCF.Enums.MeasurementTypes.KG: // kg
                case SemperWCF.Enums.MeasurementTypes.Litre: // l
                    if (!SdlCache.GetProduct(pProduct.ProductID).IsBulkProduct)
                        retVal = SdlDB.DBServer.GetProductBalanceInStorageArea(pProduct.ProductID, pStorageAreaID) / SdlCache.GetProduct(pProduct.ProductID).SalesQuantity;
                    else
                        retVal = SdlDB.DBServer.GetProductBalanceInStorageArea(pProduct.ProductID, pStorageAreaID) / (SdlCache.GetProduct(pProduct.ProductID).MeasurementTypeID == (int)SemperWCF.Enums.MeasurementTypes.KG ? 1000 : 1000000);
                    break;
                default:
                    // Every other measurement uses the storage-area balance as it is.
                    retVal = SdlDB.DBServer.GetProductBalanceInStorageArea(pProduct.ProductID, pStorageAreaID);
                    break;
            }

            // Cost prices are requested for a one-product list in this storage area.
            pCostPrices = SdlDB.DBServer.GetCostPricesForProductInStorageArea(new List<int>() { pProduct.ProductID }, pStorageAreaID);
            // The dictionary indexer throws when the product has no cost entry for the area.
            ProductCostPrices prodCostPrice = pCostPrices[pProduct.ProductID];
            return prodCostPrice.AverageCostPrice * retVal;
        }

        /// <summary>
        /// Rebuilds the sub-category list for each new category selection. The rebuild also resets
        /// it to "&lt; ALL &gt;".
        /// </summary>
        private void CategoryComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            LoadSubCategories();
        }

        /// <summary>
        /// Generate stays disabled until exactly one stock take is selected. MultiSelect is off.
        /// </summary>
        private void StockTakeListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            GenerateButton.Enabled = StockTakeListView.SelectedItems.Count > 0;
        }

        /// <summary>
        /// Categories are reloaded whenever the storage area changes.
        /// </summary>
        private void StorageAreaGMComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            LoadCategories(CategoryGMComboBox);
        }

        /// <summary>
        /// Releases the designer components when disposing, then lets the base form finish its own
        /// cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: every control gets its default position on a 914 by 879 client area,
        /// which the constructors then resize per report. The pickers' ValueChanged, the combos'
        /// SelectedIndexChanged and both button Click events are wired here.
        /// </summary>
        private void InitializeComponent()
        {
            this.StartDatePicker = new System.Windows.Forms.DateTimePicker();
            this.EndDatePicker = new System.Windows.Forms.DateTimePicker();
            this.StartDateLabel = new System.Windows.Forms.Label();
            this.EndDateLabel = new System.Windows.Forms.Label();
            this.NumberTextBox = new System.Windows.Forms.TextBox();
            this.NumberLabel = new System.Windows.Forms.Label();
            this.ReportNameGroupBox = new System.Windows.Forms.GroupBox();
            this.ReportNameLabel = new System.Windows.Forms.Label();
            this.CloseButton = new System.Windows.Forms.Button();
            this.GenerateButton = new System.Windows.Forms.Button();
            this.UserLabel = new System.Windows.Forms.Label();
            this.UsersComboBox = new System.Windows.Forms.ComboBox();
            this.SortingGroupBox = new System.Windows.Forms.GroupBox();
            this.DateSortRadioButton = new System.Windows.Forms.RadioButton();
            this.SupplierSortRadioButton = new System.Windows.Forms.RadioButton();
            this.checkBoxIncludeSemperVariance = new System.Windows.Forms.CheckBox();
            this.DisplayGroupBox = new System.Windows.Forms.GroupBox();
            this.labelSummariseBy = new System.Windows.Forms.Label();
            this.DetailRadioButton = new System.Windows.Forms.RadioButton();
            this.CategoryRadioButton = new System.Windows.Forms.RadioButton();
            this.groupBoxSort = new System.Windows.Forms.GroupBox();
            this.radioButtonCategorySort = new System.Windows.Forms.RadioButton();
            this.radioButtonProductSort = new System.Windows.Forms.RadioButton();
            this.SubCategoryRadioButton = new System.Windows.Forms.RadioButton();
            this.DateGroupBox = new System.Windows.Forms.GroupBox();
            this.CreatedRadioButton = new System.Windows.Forms.RadioButton();
            this.EffectiveRadioButton = new System.Windows.Forms.RadioButton();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.FromStorageComboBox = new System.Windows.Forms.ComboBox();
            this.ToStorageComboBox = new System.Windows.Forms.ComboBox();
            this.StorageGroupBox = new System.Windows.Forms.GroupBox();
            this.FilterGroupBox = new System.Windows.Forms.GroupBox();
            this.SubCategoryComboBox = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.CategoryComboBox = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.ProductsComboBox = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.StockTakeListView = new System.Windows.Forms.ListView();
            this.StorageAreaHeader = new System.Windows.Forms.ColumnHeader();
            this.StockTakeTimeHeader = new System.Windows.Forms.ColumnHeader();
            this.StorageAreaGMComboBox = new System.Windows.Forms.ComboBox();
            this.StorageAreaLabel = new System.Windows.Forms.Label();
            this.GoodsMarginGroupBox = new System.Windows.Forms.GroupBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.NonStockRadioButton = new System.Windows.Forms.RadioButton();
            this.OnlyStockRadioButton = new System.Windows.Forms.RadioButton();
            this.CategoryGMComboBox = new System.Windows.Forms.ComboBox();
            this.label9 = new System.Windows.Forms.Label();
            this.OrderByGroupBox = new System.Windows.Forms.GroupBox();
            this.NoneRadioButton = new System.Windows.Forms.RadioButton();
            this.CatRadioButton = new System.Windows.Forms.RadioButton();
            this.CatSubRadioButton = new System.Windows.Forms.RadioButton();
            this.priceListGroupBox = new System.Windows.Forms.GroupBox();
            this.pricelistCbx = new System.Windows.Forms.CheckBox();
            this.RateLbl = new System.Windows.Forms.Label();
            this.rateComboBox = new System.Windows.Forms.ComboBox();
            this.ReportNameGroupBox.SuspendLayout();
            this.SortingGroupBox.SuspendLayout();
            this.DisplayGroupBox.SuspendLayout();
            this.groupBoxSort.SuspendLayout();
            this.DateGroupBox.SuspendLayout();
            this.StorageGroupBox.SuspendLayout();
            this.FilterGroupBox.SuspendLayout();
            this.GoodsMarginGroupBox.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.OrderByGroupBox.SuspendLayout();
            this.priceListGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // StartDatePicker
            // 
            this.StartDatePicker.CustomFormat = "dd MMMM yyyy";
            this.StartDatePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.StartDatePicker.Location = new System.Drawing.Point(133, 87);
            this.StartDatePicker.Name = "StartDatePicker";
            this.StartDatePicker.Size = new System.Drawing.Size(149, 20);
            this.StartDatePicker.TabIndex = 4;
            this.StartDatePicker.ValueChanged += new System.EventHandler(this.StartDatePicker_ValueChanged);
            // 
            // EndDatePicker
            // 
            this.EndDatePicker.CustomFormat = "dd MMMM yyyy";
            this.EndDatePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.EndDatePicker.Location = new System.Drawing.Point(133, 113);
            this.EndDatePicker.Name = "EndDatePicker";
            this.EndDatePicker.Size = new System.Drawing.Size(149, 20);
            this.EndDatePicker.TabIndex = 5;
            this.EndDatePicker.ValueChanged += new System.EventHandler(this.EndDatePicker_ValueChanged);
            // 
            // StartDateLabel
            // 
            this.StartDateLabel.Location = new System.Drawing.Point(9, 84);
            this.StartDateLabel.Name = "StartDateLabel";
            this.StartDateLabel.Size = new System.Drawing.Size(123, 23);
            this.StartDateLabel.TabIndex = 6;
            this.StartDateLabel.Text = "Start Date :";
            this.StartDateLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // EndDateLabel
            // 
            this.EndDateLabel.Location = new System.Drawing.Point(9, 110);
            this.EndDateLabel.Name = "EndDateLabel";
            this.EndDateLabel.Size = new System.Drawing.Size(123, 23);
            this.EndDateLabel.TabIndex = 7;
            this.EndDateLabel.Text = "End Date :";
            this.EndDateLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // NumberTextBox
            // 
            this.NumberTextBox.Location = new System.Drawing.Point(162, 139);
            this.NumberTextBox.Name = "NumberTextBox";
            this.NumberTextBox.Size = new System.Drawing.Size(120, 20);
            this.NumberTextBox.TabIndex = 8;
            // 
            // NumberLabel
            // 
            this.NumberLabel.Location = new System.Drawing.Point(9, 137);
            this.NumberLabel.Name = "NumberLabel";
            this.NumberLabel.Size = new System.Drawing.Size(153, 23);
            this.NumberLabel.TabIndex = 9;
            this.NumberLabel.Text = "Number of products to show :";
            this.NumberLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // ReportNameGroupBox
            // 
            this.ReportNameGroupBox.Controls.Add(this.ReportNameLabel);
            this.ReportNameGroupBox.Location = new System.Drawing.Point(12, 12);
            this.ReportNameGroupBox.Name = "ReportNameGroupBox";
            this.ReportNameGroupBox.Size = new System.Drawing.Size(270, 60);
            this.ReportNameGroupBox.TabIndex = 35;
            this.ReportNameGroupBox.TabStop = false;
            // 
            // ReportNameLabel
            // 
            this.ReportNameLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ReportNameLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ReportNameLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.ReportNameLabel.Location = new System.Drawing.Point(5, 15);
            this.ReportNameLabel.Name = "ReportNameLabel";
            this.ReportNameLabel.Size = new System.Drawing.Size(260, 40);
            this.ReportNameLabel.TabIndex = 21;
            this.ReportNameLabel.Text = "Report Name";
            this.ReportNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // CloseButton
            // 
            this.CloseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.CloseButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CloseButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.CloseButton.Location = new System.Drawing.Point(819, 842);
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Size = new System.Drawing.Size(80, 25);
            this.CloseButton.TabIndex = 37;
            this.CloseButton.Text = "Close";
            this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
            // 
            // GenerateButton
            // 
            this.GenerateButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.GenerateButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.GenerateButton.Location = new System.Drawing.Point(8, 842);
            this.GenerateButton.Name = "GenerateButton";
            this.GenerateButton.Size = new System.Drawing.Size(80, 25);
            this.GenerateButton.TabIndex = 36;
            this.GenerateButton.Text = "Generate";
            this.GenerateButton.Click += new System.EventHandler(this.GenerateButton_Click);
            // 
            // UserLabel
            // 
            this.UserLabel.Location = new System.Drawing.Point(9, 136);
            this.UserLabel.Name = "UserLabel";
            this.UserLabel.Size = new System.Drawing.Size(123, 23);
            this.UserLabel.TabIndex = 39;
            this.UserLabel.Text = "User :";
            this.UserLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.UserLabel.Visible = false;
            // 
            // UsersComboBox
            // 
            this.UsersComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.UsersComboBox.FormattingEnabled = true;
            this.UsersComboBox.Location = new System.Drawing.Point(133, 139);
            this.UsersComboBox.Name = "UsersComboBox";
            this.UsersComboBox.Size = new System.Drawing.Size(149, 21);
            this.UsersComboBox.TabIndex = 40;
            this.UsersComboBox.Visible = false;
            // 
            // SortingGroupBox
            // 
            this.SortingGroupBox.Controls.Add(this.DateSortRadioButton);
            this.SortingGroupBox.Controls.Add(this.SupplierSortRadioButton);
            this.SortingGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.SortingGroupBox.Location = new System.Drawing.Point(133, 165);
            this.SortingGroupBox.Name = "SortingGroupBox";
            this.SortingGroupBox.Size = new System.Drawing.Size(149, 39);
            this.SortingGroupBox.TabIndex = 41;
            this.SortingGroupBox.TabStop = false;
            this.SortingGroupBox.Text = "Sort by";
            this.SortingGroupBox.Visible = false;
            // 
            // DateSortRadioButton
            // 
            this.DateSortRadioButton.AutoSize = true;
            this.DateSortRadioButton.Checked = true;
            this.DateSortRadioButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.DateSortRadioButton.Location = new System.Drawing.Point(17, 16);
            this.DateSortRadioButton.Name = "DateSortRadioButton";
            this.DateSortRadioButton.Size = new System.Drawing.Size(48, 17);
            this.DateSortRadioButton.TabIndex = 1;
            this.DateSortRadioButton.TabStop = true;
            this.DateSortRadioButton.Text = "Date";
            this.DateSortRadioButton.UseVisualStyleBackColor = true;
            // 
            // SupplierSortRadioButton
            // 
            this.SupplierSortRadioButton.AutoSize = true;
            this.SupplierSortRadioButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.SupplierSortRadioButton.Location = new System.Drawing.Point(80, 16);
            this.SupplierSortRadioButton.Name = "SupplierSortRadioButton";
            this.SupplierSortRadioButton.Size = new System.Drawing.Size(63, 17);
            this.SupplierSortRadioButton.TabIndex = 0;
            this.SupplierSortRadioButton.Text = "Supplier";
            this.SupplierSortRadioButton.UseVisualStyleBackColor = true;
            // 
            // checkBoxIncludeSemperVariance
            // 
            this.checkBoxIncludeSemperVariance.AutoSize = true;
            this.checkBoxIncludeSemperVariance.Location = new System.Drawing.Point(133, 210);
            this.checkBoxIncludeSemperVariance.Name = "checkBoxIncludeSemperVariance";
            this.checkBoxIncludeSemperVariance.Size = new System.Drawing.Size(145, 17);
            this.checkBoxIncludeSemperVariance.TabIndex = 53;
            this.checkBoxIncludeSemperVariance.Text = "Include Semper Variance";
            this.checkBoxIncludeSemperVariance.UseVisualStyleBackColor = true;
            this.checkBoxIncludeSemperVariance.Visible = false;
            // 
            // DisplayGroupBox
            //
            this.DisplayGroupBox.Controls.Add(this.labelSummariseBy);
            this.DisplayGroupBox.Controls.Add(this.DetailRadioButton);
            this.DisplayGroupBox.Controls.Add(this.CategoryRadioButton);
            this.DisplayGroupBox.Controls.Add(this.groupBoxSort);
            this.DisplayGroupBox.Controls.Add(this.SubCategoryRadioButton);
            this.DisplayGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.DisplayGroupBox.Location = new System.Drawing.Point(38, 139);
            this.DisplayGroupBox.Name = "DisplayGroupBox";
            this.DisplayGroupBox.Size = new System.Drawing.Size(244, 59);
            this.DisplayGroupBox.TabIndex = 42;
            this.DisplayGroupBox.TabStop = false;
            this.DisplayGroupBox.Text = "Display";
            this.DisplayGroupBox.Visible = false;
            // 
            // labelSummariseBy
            // 
            this.labelSummariseBy.AutoSize = true;
            this.labelSummariseBy.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelSummariseBy.Location = new System.Drawing.Point(77, 18);
            this.labelSummariseBy.Name = "labelSummariseBy";
            this.labelSummariseBy.Size = new System.Drawing.Size(78, 13);
            this.labelSummariseBy.TabIndex = 3;
            this.labelSummariseBy.Text = "Summarise by :";
            // 
            // DetailRadioButton
            // 
            this.DetailRadioButton.AutoSize = true;
            this.DetailRadioButton.Checked = true;
            this.DetailRadioButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.DetailRadioButton.Location = new System.Drawing.Point(8, 16);
            this.DetailRadioButton.Name = "DetailRadioButton";
            this.DetailRadioButton.Size = new System.Drawing.Size(64, 17);
            this.DetailRadioButton.TabIndex = 1;
            this.DetailRadioButton.TabStop = true;
            this.DetailRadioButton.Text = "Detailed";
            this.DetailRadioButton.UseVisualStyleBackColor = true;
            // 
            // CategoryRadioButton
            // 
            this.CategoryRadioButton.AutoSize = true;
            this.CategoryRadioButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CategoryRadioButton.Location = new System.Drawing.Point(79, 34);
            this.CategoryRadioButton.Name = "CategoryRadioButton";
            this.CategoryRadioButton.Size = new System.Drawing.Size(67, 17);
            this.CategoryRadioButton.TabIndex = 0;
            this.CategoryRadioButton.Text = "Category";
            this.CategoryRadioButton.UseVisualStyleBackColor = true;
            // 
            // groupBoxSort
            // 
            this.groupBoxSort.Controls.Add(this.radioButtonCategorySort);
            this.groupBoxSort.Controls.Add(this.radioButtonProductSort);
            this.groupBoxSort.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBoxSort.Location = new System.Drawing.Point(95, 0);
            this.groupBoxSort.Name = "groupBoxSort";
            this.groupBoxSort.Size = new System.Drawing.Size(149, 39);
            this.groupBoxSort.TabIndex = 43;
            this.groupBoxSort.TabStop = false;
            this.groupBoxSort.Text = "Sort By";
            this.groupBoxSort.Visible = false;
            // 
            // radioButtonCategorySort
            // 
            this.radioButtonCategorySort.AutoSize = true;
            this.radioButtonCategorySort.Checked = true;
            this.radioButtonCategorySort.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.radioButtonCategorySort.Location = new System.Drawing.Point(8, 14);
            this.radioButtonCategorySort.Name = "radioButtonCategorySort";
            this.radioButtonCategorySort.Size = new System.Drawing.Size(67, 17);
            this.radioButtonCategorySort.TabIndex = 0;
            this.radioButtonCategorySort.TabStop = true;
            this.radioButtonCategorySort.Text = "Category";
            this.radioButtonCategorySort.UseVisualStyleBackColor = true;
            // 
            // radioButtonProductSort
            // 
            this.radioButtonProductSort.AutoSize = true;
            this.radioButtonProductSort.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.radioButtonProductSort.Location = new System.Drawing.Point(78, 14);
            this.radioButtonProductSort.Name = "radioButtonProductSort";
            this.radioButtonProductSort.Size = new System.Drawing.Size(62, 17);
            this.radioButtonProductSort.TabIndex = 2;
            this.radioButtonProductSort.Text = "Product";
            this.radioButtonProductSort.UseVisualStyleBackColor = true;
            // 
            // SubCategoryRadioButton
            // 
            this.SubCategoryRadioButton.AutoSize = true;
            this.SubCategoryRadioButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.SubCategoryRadioButton.Location = new System.Drawing.Point(150, 34);
            this.SubCategoryRadioButton.Name = "SubCategoryRadioButton";
            this.SubCategoryRadioButton.Size = new System.Drawing.Size(89, 17);
            this.SubCategoryRadioButton.TabIndex = 2;
            this.SubCategoryRadioButton.Text = "Sub Category";
            this.SubCategoryRadioButton.UseVisualStyleBackColor = true;
            // 
            // DateGroupBox
            // 
            this.DateGroupBox.Controls.Add(this.CreatedRadioButton);
            this.DateGroupBox.Controls.Add(this.EffectiveRadioButton);
            this.DateGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.DateGroupBox.Location = new System.Drawing.Point(133, 210);
            this.DateGroupBox.Name = "DateGroupBox";
            this.DateGroupBox.Size = new System.Drawing.Size(149, 39);
            this.DateGroupBox.TabIndex = 44;
            this.DateGroupBox.TabStop = false;
            this.DateGroupBox.Text = "Date";
            this.DateGroupBox.Visible = false;
            // 
            // CreatedRadioButton
            // 
            this.CreatedRadioButton.AutoSize = true;
            this.CreatedRadioButton.Checked = true;
            this.CreatedRadioButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CreatedRadioButton.Location = new System.Drawing.Point(8, 14);
            this.CreatedRadioButton.Name = "CreatedRadioButton";
            this.CreatedRadioButton.Size = new System.Drawing.Size(62, 17);
            this.CreatedRadioButton.TabIndex = 0;
            this.CreatedRadioButton.TabStop = true;
            this.CreatedRadioButton.Text = "Created";
            this.CreatedRadioButton.UseVisualStyleBackColor = true;
            // 
            // EffectiveRadioButton
            // 
            this.EffectiveRadioButton.AutoSize = true;
            this.EffectiveRadioButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.EffectiveRadioButton.Location = new System.Drawing.Point(78, 14);
            this.EffectiveRadioButton.Name = "EffectiveRadioButton";
            this.EffectiveRadioButton.Size = new System.Drawing.Size(67, 17);
            this.EffectiveRadioButton.TabIndex = 2;
            this.EffectiveRadioButton.Text = "Effective";
            this.EffectiveRadioButton.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(6, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(80, 23);
            this.label1.TabIndex = 45;
            this.label1.Text = "From Storage :";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(9, 42);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(77, 23);
            this.label2.TabIndex = 46;
            this.label2.Text = "To Storage :";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // FromStorageComboBox
            // 
            this.FromStorageComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.FromStorageComboBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FromStorageComboBox.FormattingEnabled = true;
            this.FromStorageComboBox.Location = new System.Drawing.Point(93, 17);
            this.FromStorageComboBox.Name = "FromStorageComboBox";
            this.FromStorageComboBox.Size = new System.Drawing.Size(121, 21);
            this.FromStorageComboBox.TabIndex = 47;
            this.FromStorageComboBox.SelectedIndexChanged += new System.EventHandler(this.FromStorageComboBox_SelectedIndexChanged);
            // 
            // ToStorageComboBox
            // 
            this.ToStorageComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ToStorageComboBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ToStorageComboBox.FormattingEnabled = true;
            this.ToStorageComboBox.Location = new System.Drawing.Point(92, 44);
            this.ToStorageComboBox.Name = "ToStorageComboBox";
            this.ToStorageComboBox.Size = new System.Drawing.Size(121, 21);
            this.ToStorageComboBox.TabIndex = 48;
            // 
            // StorageGroupBox
            // 
            this.StorageGroupBox.Controls.Add(this.ToStorageComboBox);
            this.StorageGroupBox.Controls.Add(this.label1);
            this.StorageGroupBox.Controls.Add(this.FromStorageComboBox);
            this.StorageGroupBox.Controls.Add(this.label2);
            this.StorageGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.StorageGroupBox.Location = new System.Drawing.Point(9, 239);
            this.StorageGroupBox.Name = "StorageGroupBox";
            this.StorageGroupBox.Size = new System.Drawing.Size(227, 75);
            this.StorageGroupBox.TabIndex = 44;
            this.StorageGroupBox.TabStop = false;
            this.StorageGroupBox.Text = "Storage Area";
            this.StorageGroupBox.Visible = false;
            // 
            // FilterGroupBox
            // 
            this.FilterGroupBox.Controls.Add(this.SubCategoryComboBox);
            this.FilterGroupBox.Controls.Add(this.label5);
            this.FilterGroupBox.Controls.Add(this.CategoryComboBox);
            this.FilterGroupBox.Controls.Add(this.label3);
            this.FilterGroupBox.Controls.Add(this.ProductsComboBox);
            this.FilterGroupBox.Controls.Add(this.label4);
            this.FilterGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FilterGroupBox.Location = new System.Drawing.Point(9, 320);
            this.FilterGroupBox.Name = "FilterGroupBox";
            this.FilterGroupBox.Size = new System.Drawing.Size(227, 96);
            this.FilterGroupBox.TabIndex = 49;
            this.FilterGroupBox.TabStop = false;
            this.FilterGroupBox.Text = "Filter";
            this.FilterGroupBox.Visible = false;
            // 
            // SubCategoryComboBox
            // 
            this.SubCategoryComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.SubCategoryComboBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.SubCategoryComboBox.FormattingEnabled = true;
            this.SubCategoryComboBox.Location = new System.Drawing.Point(93, 68);
            this.SubCategoryComboBox.Name = "SubCategoryComboBox";
            this.SubCategoryComboBox.Size = new System.Drawing.Size(121, 21);
            this.SubCategoryComboBox.TabIndex = 50;
            // 
            // label5
            // 
            this.label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label5.Location = new System.Drawing.Point(6, 66);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(80, 23);
            this.label5.TabIndex = 49;
            this.label5.Text = "Sub Category :";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // CategoryComboBox
            // 
            this.CategoryComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CategoryComboBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CategoryComboBox.FormattingEnabled = true;
            this.CategoryComboBox.Location = new System.Drawing.Point(93, 41);
            this.CategoryComboBox.Name = "CategoryComboBox";
            this.CategoryComboBox.Size = new System.Drawing.Size(121, 21);
            this.CategoryComboBox.TabIndex = 48;
            this.CategoryComboBox.SelectedIndexChanged += new System.EventHandler(this.CategoryComboBox_SelectedIndexChanged);
            // 
            // label3
            // 
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.Location = new System.Drawing.Point(6, 14);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(80, 23);
            this.label3.TabIndex = 45;
            this.label3.Text = "Product :";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // ProductsComboBox
            // 
            this.ProductsComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ProductsComboBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ProductsComboBox.FormattingEnabled = true;
            this.ProductsComboBox.Location = new System.Drawing.Point(93, 15);
            this.ProductsComboBox.Name = "ProductsComboBox";
            this.ProductsComboBox.Size = new System.Drawing.Size(121, 21);
            this.ProductsComboBox.TabIndex = 47;
            // 
            // label4
            // 
            this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label4.Location = new System.Drawing.Point(9, 40);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(77, 23);
            this.label4.TabIndex = 46;
            this.label4.Text = "Category :";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // StockTakeListView
            // 
            this.StockTakeListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.StorageAreaHeader,
            this.StockTakeTimeHeader});
            this.StockTakeListView.FullRowSelect = true;
            this.StockTakeListView.GridLines = true;
            this.StockTakeListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.StockTakeListView.Location = new System.Drawing.Point(179, 245);
            this.StockTakeListView.MultiSelect = false;
            this.StockTakeListView.Name = "StockTakeListView";
            this.StockTakeListView.Size = new System.Drawing.Size(273, 112);
            this.StockTakeListView.TabIndex = 50;
            this.StockTakeListView.UseCompatibleStateImageBehavior = false;
            this.StockTakeListView.View = System.Windows.Forms.View.Details;
            this.StockTakeListView.Visible = false;
            this.StockTakeListView.SelectedIndexChanged += new System.EventHandler(this.StockTakeListView_SelectedIndexChanged);
            // 
            // StorageAreaHeader
            // 
            this.StorageAreaHeader.Text = "Storage Area";
            this.StorageAreaHeader.Width = 123;
            // 
            // StockTakeTimeHeader
            // 
            this.StockTakeTimeHeader.Text = "Stock Take Date";
            this.StockTakeTimeHeader.Width = 140;
            // 
            // StorageAreaGMComboBox
            // 
            this.StorageAreaGMComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.StorageAreaGMComboBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.StorageAreaGMComboBox.FormattingEnabled = true;
            this.StorageAreaGMComboBox.Location = new System.Drawing.Point(93, 14);
            this.StorageAreaGMComboBox.Name = "StorageAreaGMComboBox";
            this.StorageAreaGMComboBox.Size = new System.Drawing.Size(121, 21);
            this.StorageAreaGMComboBox.TabIndex = 49;
            this.StorageAreaGMComboBox.SelectedIndexChanged += new System.EventHandler(this.StorageAreaGMComboBox_SelectedIndexChanged);
            // 
            // StorageAreaLabel
            // 
            this.StorageAreaLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.StorageAreaLabel.Location = new System.Drawing.Point(5, 12);
            this.StorageAreaLabel.Name = "StorageAreaLabel";
            this.StorageAreaLabel.Size = new System.Drawing.Size(80, 23);
            this.StorageAreaLabel.TabIndex = 49;
            this.StorageAreaLabel.Text = "Storage Area :";
            this.StorageAreaLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // GoodsMarginGroupBox
            // 
            this.GoodsMarginGroupBox.Controls.Add(this.groupBox1);
            this.GoodsMarginGroupBox.Controls.Add(this.StorageAreaLabel);
            this.GoodsMarginGroupBox.Controls.Add(this.StorageAreaGMComboBox);
            this.GoodsMarginGroupBox.Controls.Add(this.CategoryGMComboBox);
            this.GoodsMarginGroupBox.Controls.Add(this.label9);
            this.GoodsMarginGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.GoodsMarginGroupBox.Location = new System.Drawing.Point(242, 320);
            this.GoodsMarginGroupBox.Name = "GoodsMarginGroupBox";
            this.GoodsMarginGroupBox.Size = new System.Drawing.Size(227, 125);
            this.GoodsMarginGroupBox.TabIndex = 51;
            this.GoodsMarginGroupBox.TabStop = false;
            this.GoodsMarginGroupBox.Text = "Filter";
            this.GoodsMarginGroupBox.Visible = false;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.NonStockRadioButton);
            this.groupBox1.Controls.Add(this.OnlyStockRadioButton);
            this.groupBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox1.Location = new System.Drawing.Point(8, 71);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(213, 48);
            this.groupBox1.TabIndex = 52;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Display";
            // 
            // NonStockRadioButton
            // 
            this.NonStockRadioButton.AutoSize = true;
            this.NonStockRadioButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.NonStockRadioButton.Location = new System.Drawing.Point(114, 19);
            this.NonStockRadioButton.Name = "NonStockRadioButton";
            this.NonStockRadioButton.Size = new System.Drawing.Size(81, 17);
            this.NonStockRadioButton.TabIndex = 2;
            this.NonStockRadioButton.Text = "All Products";
            this.NonStockRadioButton.UseVisualStyleBackColor = true;
            // 
            // OnlyStockRadioButton
            // 
            this.OnlyStockRadioButton.AutoSize = true;
            this.OnlyStockRadioButton.Checked = true;
            this.OnlyStockRadioButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.OnlyStockRadioButton.Location = new System.Drawing.Point(6, 19);
            this.OnlyStockRadioButton.Name = "OnlyStockRadioButton";
            this.OnlyStockRadioButton.Size = new System.Drawing.Size(98, 17);
            this.OnlyStockRadioButton.TabIndex = 1;
            this.OnlyStockRadioButton.TabStop = true;
            this.OnlyStockRadioButton.Text = "Stock Products";
            this.OnlyStockRadioButton.UseVisualStyleBackColor = true;
            // 
            // CategoryGMComboBox
            // 
            this.CategoryGMComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CategoryGMComboBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CategoryGMComboBox.FormattingEnabled = true;
            this.CategoryGMComboBox.Location = new System.Drawing.Point(93, 41);
            this.CategoryGMComboBox.Name = "CategoryGMComboBox";
            this.CategoryGMComboBox.Size = new System.Drawing.Size(121, 21);
            this.CategoryGMComboBox.TabIndex = 48;
            // 
            // label9
            // 
            this.label9.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label9.Location = new System.Drawing.Point(9, 38);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(77, 23);
            this.label9.TabIndex = 46;
            this.label9.Text = "Category :";
            this.label9.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // OrderByGroupBox
            // 
            this.OrderByGroupBox.Controls.Add(this.NoneRadioButton);
            this.OrderByGroupBox.Controls.Add(this.CatRadioButton);
            this.OrderByGroupBox.Controls.Add(this.CatSubRadioButton);
            this.OrderByGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.OrderByGroupBox.Location = new System.Drawing.Point(288, 84);
            this.OrderByGroupBox.Name = "OrderByGroupBox";
            this.OrderByGroupBox.Size = new System.Drawing.Size(175, 70);
            this.OrderByGroupBox.TabIndex = 52;
            this.OrderByGroupBox.TabStop = false;
            this.OrderByGroupBox.Text = "Sort By";
            this.OrderByGroupBox.Visible = false;
            // 
            // NoneRadioButton
            // 
            this.NoneRadioButton.AutoSize = true;
            this.NoneRadioButton.Checked = true;
            this.NoneRadioButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.NoneRadioButton.Location = new System.Drawing.Point(8, 20);
            this.NoneRadioButton.Name = "NoneRadioButton";
            this.NoneRadioButton.Size = new System.Drawing.Size(62, 17);
            this.NoneRadioButton.TabIndex = 1;
            this.NoneRadioButton.TabStop = true;
            this.NoneRadioButton.Text = "Product";
            this.NoneRadioButton.UseVisualStyleBackColor = true;
            // 
            // CatRadioButton
            // 
            this.CatRadioButton.AutoSize = true;
            this.CatRadioButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CatRadioButton.Location = new System.Drawing.Point(84, 20);
            this.CatRadioButton.Name = "CatRadioButton";
            this.CatRadioButton.Size = new System.Drawing.Size(67, 17);
            this.CatRadioButton.TabIndex = 0;
            this.CatRadioButton.Text = "Category";
            this.CatRadioButton.UseVisualStyleBackColor = true;
            // 
            // CatSubRadioButton
            // 
            this.CatSubRadioButton.AutoSize = true;
            this.CatSubRadioButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CatSubRadioButton.Location = new System.Drawing.Point(8, 43);
            this.CatSubRadioButton.Name = "CatSubRadioButton";
            this.CatSubRadioButton.Size = new System.Drawing.Size(143, 17);
            this.CatSubRadioButton.TabIndex = 2;
            this.CatSubRadioButton.Text = "Category && Sub Category";
            this.CatSubRadioButton.UseVisualStyleBackColor = true;
            // 
            // priceListGroupBox
            // 
            this.priceListGroupBox.Controls.Add(this.pricelistCbx);
            this.priceListGroupBox.Controls.Add(this.RateLbl);
            this.priceListGroupBox.Controls.Add(this.rateComboBox);
            this.priceListGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.priceListGroupBox.Location = new System.Drawing.Point(21, 466);
            this.priceListGroupBox.Name = "priceListGroupBox";
            this.priceListGroupBox.Size = new System.Drawing.Size(227, 72);
            this.priceListGroupBox.TabIndex = 49;
            this.priceListGroupBox.TabStop = false;
            this.priceListGroupBox.Text = "Rate";
            this.priceListGroupBox.Visible = false;
            // 
            // pricelistCbx
            // 
            this.pricelistCbx.AutoSize = true;
            this.pricelistCbx.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.pricelistCbx.Location = new System.Drawing.Point(68, 44);
            this.pricelistCbx.Name = "pricelistCbx";
            this.pricelistCbx.Size = new System.Drawing.Size(122, 17);
            this.pricelistCbx.TabIndex = 48;
            this.pricelistCbx.Text = "Stock on Hand Only";
            this.pricelistCbx.UseVisualStyleBackColor = true;
            // 
            // RateLbl
            // 
            this.RateLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.RateLbl.Location = new System.Drawing.Point(6, 16);
            this.RateLbl.Name = "RateLbl";
            this.RateLbl.Size = new System.Drawing.Size(55, 23);
            this.RateLbl.TabIndex = 45;
            this.RateLbl.Text = "Rate :";
            this.RateLbl.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // rateComboBox
            // 
            this.rateComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.rateComboBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rateComboBox.FormattingEnabled = true;
            this.rateComboBox.Location = new System.Drawing.Point(68, 17);
            this.rateComboBox.Name = "rateComboBox";
            this.rateComboBox.Size = new System.Drawing.Size(146, 21);
            this.rateComboBox.TabIndex = 47;
            // 
            // StockControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(914, 879);
            this.Controls.Add(this.checkBoxIncludeSemperVariance);
            this.Controls.Add(this.priceListGroupBox);
            this.Controls.Add(this.OrderByGroupBox);
            this.Controls.Add(this.GoodsMarginGroupBox);
            this.Controls.Add(this.StockTakeListView);
            this.Controls.Add(this.FilterGroupBox);
            this.Controls.Add(this.StorageGroupBox);
            this.Controls.Add(this.DateGroupBox);
            this.Controls.Add(this.GenerateButton);
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.SortingGroupBox);
            this.Controls.Add(this.UsersComboBox);
            this.Controls.Add(this.UserLabel);
            this.Controls.Add(this.ReportNameGroupBox);
            this.Controls.Add(this.NumberLabel);
            this.Controls.Add(this.NumberTextBox);
            this.Controls.Add(this.EndDateLabel);
            this.Controls.Add(this.StartDateLabel);
            this.Controls.Add(this.EndDatePicker);
            this.Controls.Add(this.StartDatePicker);
            this.Controls.Add(this.DisplayGroupBox);
            this.FormBorderStyle = ((System.Windows.Forms.FormBorderStyle)(System.Windows.Forms.FormBorderStyle.FixedDialog));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "StockControl";
            this.StartPosition = ((System.Windows.Forms.FormStartPosition)(System.Windows.Forms.FormStartPosition.CenterScreen));
            this.Text = "Report";
            this.ReportNameGroupBox.ResumeLayout(false);
            this.SortingGroupBox.ResumeLayout(false);
            this.SortingGroupBox.PerformLayout();
            this.DisplayGroupBox.ResumeLayout(false);
            this.DisplayGroupBox.PerformLayout();
            this.groupBoxSort.ResumeLayout(false);
            this.groupBoxSort.PerformLayout();
            this.DateGroupBox.ResumeLayout(false);
            this.DateGroupBox.PerformLayout();
            this.StorageGroupBox.ResumeLayout(false);
            this.FilterGroupBox.ResumeLayout(false);
            this.GoodsMarginGroupBox.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.OrderByGroupBox.ResumeLayout(false);
            this.OrderByGroupBox.PerformLayout();
            this.priceListGroupBox.ResumeLayout(false);
            this.priceListGroupBox.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Running totals across income-by-type sections. SalesExcl holds the sum of the incl minus
        /// excl differences.
        /// </summary>
        private struct IncomeByTypeTotals
        {
            /// <summary>
            /// Added up from column 4 of every section.
            /// </summary>
            public int Covers;
            public decimal SalesIncl;
            /// <summary>
            /// With the figures of 115.00 incl and 100.00 excl, this grows by 15.00.
            /// </summary>
            public decimal SalesExcl;
            public decimal Payments;
            public decimal Expenses;
        }

        /// <summary>
        /// The sort choices that GetOrderByType can hold.
        /// </summary>
        public enum OrderByType
        {
            None,
            Product,
            Category,
            CategorySubCategory
        }

        /// <summary>
        /// The order of these members fixes their numeric values, so new types should be added at
        /// the end.
        /// </summary>
        public enum reportType
        {
            GrossProfit,
            Top20,
            BottomMovers,
            HighestProfitItems,
            /// <summary>
            /// StockProfitCalculator has no case in the first constructor's switch, so it keeps the
            /// designer layout.
            /// </summary>
            StockProfitCalculator,
            IssuedStock,
            IssuedStockPerUsers,
            GoodsReceived,
            GoodsReceivedPerSupplier,
            GoodsReceivedPerCategory,
            IncomeAnalysisByCategory,
            IncomeAnalysis,
            PrepSheet,
            StockLoss,
            VoidTrans,
            StockOnHand,
            StockTakeStorageAreaVariance,
            /// <summary>
            /// RecordStockTake is the type that GenerateButton_Click closes the dialog after.
            /// </summary>
            RecordStockTake,
            /// <summary>
            /// StockListReport picks the DateGroupBox layout in the second constructor.
            /// </summary>
            StockListReport,
            StockTransfer,
            StockTakeVariance,
            StockOnHandDetailed,
            StockMargins,
            GetOrderBy,
            GoodsReturned,
            StockOnHandPerProduct,
            RecipeProducts,
            IssuedStockByReason,
            IssuedStockByStorageArea,
            Pricelist,
            IncomeByType,
            /// <summary>
            /// PromotionalLoss is the last member and the only type whose pickers use the seconds
            /// format.
            /// </summary>
            PromotionalLoss
        }
    }
}
