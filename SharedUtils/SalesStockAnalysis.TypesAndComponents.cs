/*
 * Defines the data shapes used by a sales and stock analysis report and builds the dialog that
 * collects the report's options. reportType names five report kinds. The three StockClose structs
 * each hold one row of stock movement per product: one grouped by product, one by category, and
 * one by storage area. SummaryReportData, ProductDetails and the two day-end structs carry totals,
 * lookup keys and day-end ranges. InitializeComponent lays out the title label, a selection combo
 * box, a hidden day-end range picker and the detail checkboxes, and wires the Generate, Close,
 * Load and non-stock checkbox events to handlers on this form.
 */
using System;
using System.Windows.Forms;
using JalvaVel;

namespace SharedUtils
{
    public partial class SalesStockAnalysis : FormTemplate
    {
        #region Enums

        /// <summary>
        /// With no explicit values the members number from 0 to 4 in declaration order, so
        /// inserting or reordering one shifts the number of every later member wherever a value is
        /// stored or cast to int.
        /// </summary>
        public enum reportType
        {
            StorageArea,
            SalesCategory,
            Product,
            UnProcessedSales,
            Summary,
        }

        #endregion

        #region Structures

        /// <summary>
        /// Because this is a struct, a row read from a list or array is a copy, and changing its
        /// fields leaves the stored entry untouched until the copy is written back.
        /// </summary>
        public struct StockCloseByPoductStruct
        {
            public int ProductID;
            public string Categories;
            public decimal OpeningStock;
            public decimal ClosingStock;
            public decimal PurchasedUnits;
            public decimal Sales;
            public decimal NonStockSales;
            public decimal IssuedStock;
            public decimal Variance;
            public string VarianceReason;
            public decimal VarianceCostPerUnitAvg;
            public decimal CostPrice;
            public decimal AverageSellingPrice;
            public bool IsStockItem;
            public bool IsSmallerUnit;
            public int MaterProductID;
            public int SmallUnitProductID;
            public bool IsRecipe;
            public bool StockUpdated;
            public string ProductName;
            public int CountTrans;
            public decimal StockLoss; // Stock Loss;
            public decimal SalesAmount;
            public decimal IssuedCostPrice;
            
        };

        /// <summary>
        /// Carries the same movement figures as the product row, adds CategoryID and SubCategoryID
        /// for grouping, and has TotalSalesInOtherCategories where the product row has
        /// NonStockSales.
        /// </summary>
        public struct StockCloseByCategoryStruct
        {
            public int ProductID;
            public int CategoryID;
            public decimal OpeningStock;
            public decimal ClosingStock;
            public decimal PurchasedUnits;
            public decimal Sales;
            public decimal TotalSalesInOtherCategories;
            public decimal IssuedStock;
            public decimal Variance;
            public string VarianceReason; 
            public decimal VarianceCostPerUnitAvg;
            public decimal CostPrice;
            public decimal AverageSellingPrice;
            public string ProductName;
            public bool IsStockItem;
            public bool IsSmallerUnit;
            public int MaterProductID;
            public int SmallUnitProductID;
            public bool IsRecipe;
            public int CountTrans;
            public bool StockUpdated;
            public decimal StockLoss; // Stock Loss;
            public int SubCategoryID;
        };

        /// <summary>
        /// Adds transfer columns: units sent to and received from other storage areas, each paired
        /// with a string of area IDs.
        /// </summary>
        public struct StockCloseByStorageAreaStruct
        {
            public int ProductID;
            public decimal OpeningStock;
            public decimal ClosingStock;
            public decimal PurchasedUnits;
            public decimal Sales;
            public decimal IssuedStock;
            public decimal UnitsTransferedToStorageArea;
            public string TransferedToStorageAreaIDs;
            public decimal UnitsRecievedFromStorageArea;
            public string RecievedFromStorageAreaIDs;
            public decimal Variance;
            public string VarianceReason;
            public decimal VarianceCostPerUnitAvg;
            public decimal CostPrice;
            public decimal AverageSellingPrice;
            public int StorageAreaID;
            public bool StockUpdated;
            public bool IsSmallerUnit;
            public int MaterProductID;
            public int SmallUnitProductID;
            public bool IsRecipe;
            public int CountTrans;
            public string ProductName;
            public decimal StockLoss; // Stock Loss;
        };

        public struct ProductDetails
        {
            public int ProductID;
            public int StorageAreaID;
            public int CategoryID;
            public int TransactionID;
        };

        public struct StockAnalysisDayEndDetails
        {
            public int FirstSalesReconID;
            public int LastSalesReconID;
            public DateTime StartDate;
            public DateTime EndDate;
            public int PreviousSalesReconID;
            public DateTime FirstSalesDate;
        };

        public struct SummaryReportData
        {
            public decimal OpeningStock;
            public decimal ClosingStock;
            public decimal GoodsReceived;
            public decimal IssuedStock;
            public decimal Variance;
            public decimal Available;
            public decimal Usage;
            public decimal TurnOver;
            public decimal Cost;
            public decimal NonIncomeTurnover;
            public decimal Returns;
            public decimal Expenses;
            public decimal NetTurnOver;
            public decimal NetCostToCompany;
            public decimal Promotions;
        }

        public struct DayEndDetails 
        {
            public int ReconID;
            public DateTime CloseDate;
            public decimal DayEndTotal;
            public string CreatedBy;
            public DateTime CreatedDate;
        };

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Layout is suspended on the form and its group boxes before controls are configured and
        /// resumed at the end, so positions are computed once. The Close button's Cancel
        /// DialogResult ends the form when it is shown as a dialog. The day-end range box starts
        /// hidden. Bottom-anchored controls follow the bottom edge as the form's height changes
        /// between 242 and 440, while its width stays at 391.
        /// </summary>
        private void InitializeComponent()
        {
            this.ReportNameGroupBox = new GroupBox();
            this.ReportNameLabel = new Label();
            this.GroupBox = new GroupBox();
            this.ComboBox = new ComboBox();
            this.buttonGenerate = new Button();
            this.CloseButton = new Button();
            this.groupBoxDayEndRange = new GroupBox();
            this.label2 = new Label();
            this.label1 = new Label();
            this.comboBoxToDayEnd = new ComboBox();
            this.comboBoxFromDayEnd = new ComboBox();
            this.checkBoxExcludeNonStock = new CheckBox();
            this.checkBoxIncludePurchaseDetails = new CheckBox();
            this.groupBoxIncludeDetails = new GroupBox();
            this.checkBoxIncludeStockLoss = new CheckBox();
            this.checkBoxIncludeIssuedStockDetails = new CheckBox();
            this.checkBoxIncludeSalesDetails = new CheckBox();
            this.checkBoxIncludeTransferedStockDetails = new CheckBox();
            this.checkBoxGroupBySubCategory = new CheckBox();
            this.checkBoxDisplayNonMovement = new CheckBox();
            this.ReportNameGroupBox.SuspendLayout();
            this.GroupBox.SuspendLayout();
            this.groupBoxDayEndRange.SuspendLayout();
            this.groupBoxIncludeDetails.SuspendLayout();
            this.SuspendLayout();
            // 
            // ReportNameGroupBox
            // 
            this.ReportNameGroupBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.ReportNameGroupBox.Controls.Add(this.ReportNameLabel);
            this.ReportNameGroupBox.Location = new System.Drawing.Point(12, 12);
            this.ReportNameGroupBox.Name = "ReportNameGroupBox";
            this.ReportNameGroupBox.Size = new System.Drawing.Size(351, 60);
            this.ReportNameGroupBox.TabIndex = 36;
            this.ReportNameGroupBox.TabStop = false;
            // 
            // ReportNameLabel
            // 
            this.ReportNameLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.ReportNameLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.ReportNameLabel.ImeMode = ImeMode.NoControl;
            this.ReportNameLabel.Location = new System.Drawing.Point(5, 15);
            this.ReportNameLabel.Name = "ReportNameLabel";
            this.ReportNameLabel.Size = new System.Drawing.Size(340, 40);
            this.ReportNameLabel.TabIndex = 21;
            this.ReportNameLabel.Text = "Report Name";
            this.ReportNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // GroupBox
            // 
            this.GroupBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.GroupBox.Controls.Add(this.ComboBox);
            this.GroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.GroupBox.Location = new System.Drawing.Point(12, 88);
            this.GroupBox.Name = "GroupBox";
            this.GroupBox.Size = new System.Drawing.Size(351, 53);
            this.GroupBox.TabIndex = 45;
            this.GroupBox.TabStop = false;
            this.GroupBox.Text = "Group Box";
            // 
            // ComboBox
            // 
            this.ComboBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.ComboBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ComboBox.FormattingEnabled = true;
            this.ComboBox.Location = new System.Drawing.Point(81, 19);
            this.ComboBox.Name = "ComboBox";
            this.ComboBox.Size = new System.Drawing.Size(188, 21);
            this.ComboBox.TabIndex = 47;
            // 
            // buttonGenerate
            // 
            this.buttonGenerate.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.buttonGenerate.Location = new System.Drawing.Point(12, 363);
            this.buttonGenerate.Name = "buttonGenerate";
            this.buttonGenerate.Size = new System.Drawing.Size(75, 25);
            this.buttonGenerate.TabIndex = 46;
            this.buttonGenerate.Text = "Generate";
            this.buttonGenerate.UseVisualStyleBackColor = true;
            this.buttonGenerate.Click += new EventHandler(this.buttonGenerate_Click);
            // 
            // CloseButton
            // 
            this.CloseButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.CloseButton.DialogResult = DialogResult.Cancel;
            this.CloseButton.ImeMode = ImeMode.NoControl;
            this.CloseButton.Location = new System.Drawing.Point(291, 363);
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Size = new System.Drawing.Size(80, 25);
            this.CloseButton.TabIndex = 47;
            this.CloseButton.Text = "Close";
            this.CloseButton.Click += new EventHandler(this.CloseButton_Click);
            // 
            // groupBoxDayEndRange
            // 
            this.groupBoxDayEndRange.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.groupBoxDayEndRange.Controls.Add(this.label2);
            this.groupBoxDayEndRange.Controls.Add(this.label1);
            this.groupBoxDayEndRange.Controls.Add(this.comboBoxToDayEnd);
            this.groupBoxDayEndRange.Controls.Add(this.comboBoxFromDayEnd);
            this.groupBoxDayEndRange.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBoxDayEndRange.Location = new System.Drawing.Point(12, 147);
            this.groupBoxDayEndRange.Name = "groupBoxDayEndRange";
            this.groupBoxDayEndRange.Size = new System.Drawing.Size(351, 89);
            this.groupBoxDayEndRange.TabIndex = 48;
            this.groupBoxDayEndRange.TabStop = false;
            this.groupBoxDayEndRange.Text = "Day End Range";
            this.groupBoxDayEndRange.Visible = false;
            // 
            // label2
            // 
            this.label2.Anchor = AnchorStyles.Left;
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(21, 53);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(82, 13);
            this.label2.TabIndex = 50;
            this.label2.Text = "To Day End :";
            // 
            // label1
            // 
            this.label1.Anchor = AnchorStyles.Left;
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(9, 26);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(94, 13);
            this.label1.TabIndex = 49;
            this.label1.Text = "From Day End :";
            // 
            // comboBoxToDayEnd
            // 
            this.comboBoxToDayEnd.Anchor = AnchorStyles.Left;
            this.comboBoxToDayEnd.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxToDayEnd.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.comboBoxToDayEnd.FormattingEnabled = true;
            this.comboBoxToDayEnd.Location = new System.Drawing.Point(109, 50);
            this.comboBoxToDayEnd.Name = "comboBoxToDayEnd";
            this.comboBoxToDayEnd.Size = new System.Drawing.Size(193, 21);
            this.comboBoxToDayEnd.TabIndex = 48;
            // 
            // comboBoxFromDayEnd
            // 
            this.comboBoxFromDayEnd.Anchor = AnchorStyles.Left;
            this.comboBoxFromDayEnd.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxFromDayEnd.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.comboBoxFromDayEnd.FormattingEnabled = true;
            this.comboBoxFromDayEnd.Location = new System.Drawing.Point(109, 23);
            this.comboBoxFromDayEnd.Name = "comboBoxFromDayEnd";
            this.comboBoxFromDayEnd.Size = new System.Drawing.Size(193, 21);
            this.comboBoxFromDayEnd.TabIndex = 47;
            // 
            // checkBoxExcludeNonStock
            // 
            this.checkBoxExcludeNonStock.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.checkBoxExcludeNonStock.AutoSize = true;
            this.checkBoxExcludeNonStock.Location = new System.Drawing.Point(12, 317);
            this.checkBoxExcludeNonStock.Name = "checkBoxExcludeNonStock";
            this.checkBoxExcludeNonStock.Size = new System.Drawing.Size(163, 17);
            this.checkBoxExcludeNonStock.TabIndex = 49;
            this.checkBoxExcludeNonStock.Text = "Exclude Non-Stock Products";
            this.checkBoxExcludeNonStock.UseVisualStyleBackColor = true;
            this.checkBoxExcludeNonStock.CheckedChanged += new EventHandler(this.checkBoxExcludeNonStock_CheckedChanged);
            // 
            // checkBoxIncludePurchaseDetails
            // 
            this.checkBoxIncludePurchaseDetails.AutoSize = true;
            this.checkBoxIncludePurchaseDetails.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.checkBoxIncludePurchaseDetails.Location = new System.Drawing.Point(6, 19);
            this.checkBoxIncludePurchaseDetails.Name = "checkBoxIncludePurchaseDetails";
            this.checkBoxIncludePurchaseDetails.Size = new System.Drawing.Size(76, 17);
            this.checkBoxIncludePurchaseDetails.TabIndex = 50;
            this.checkBoxIncludePurchaseDetails.Text = "Purchases";
            this.checkBoxIncludePurchaseDetails.UseVisualStyleBackColor = true;
            // 
            // groupBoxIncludeDetails
            // 
            this.groupBoxIncludeDetails.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.groupBoxIncludeDetails.Controls.Add(this.checkBoxIncludeStockLoss);
            this.groupBoxIncludeDetails.Controls.Add(this.checkBoxIncludeIssuedStockDetails);
            this.groupBoxIncludeDetails.Controls.Add(this.checkBoxIncludeSalesDetails);
            this.groupBoxIncludeDetails.Controls.Add(this.checkBoxIncludePurchaseDetails);
            this.groupBoxIncludeDetails.Controls.Add(this.checkBoxIncludeTransferedStockDetails);
            this.groupBoxIncludeDetails.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBoxIncludeDetails.Location = new System.Drawing.Point(12, 242);
            this.groupBoxIncludeDetails.Name = "groupBoxIncludeDetails";
            this.groupBoxIncludeDetails.Size = new System.Drawing.Size(351, 69);
            this.groupBoxIncludeDetails.TabIndex = 51;
            this.groupBoxIncludeDetails.TabStop = false;
            this.groupBoxIncludeDetails.Text = "Include Details of";
            // 
            // checkBoxIncludeStockLoss
            // 
            this.checkBoxIncludeStockLoss.AutoSize = true;
            this.checkBoxIncludeStockLoss.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.checkBoxIncludeStockLoss.Location = new System.Drawing.Point(6, 42);
            this.checkBoxIncludeStockLoss.Name = "checkBoxIncludeStockLoss";
            this.checkBoxIncludeStockLoss.Size = new System.Drawing.Size(79, 17);
            this.checkBoxIncludeStockLoss.TabIndex = 54;
            this.checkBoxIncludeStockLoss.Text = "Stock Loss";
            this.checkBoxIncludeStockLoss.UseVisualStyleBackColor = true;
            // 
            // checkBoxIncludeIssuedStockDetails
            // 
            this.checkBoxIncludeIssuedStockDetails.AutoSize = true;
            this.checkBoxIncludeIssuedStockDetails.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.checkBoxIncludeIssuedStockDetails.Location = new System.Drawing.Point(146, 19);
            this.checkBoxIncludeIssuedStockDetails.Name = "checkBoxIncludeIssuedStockDetails";
            this.checkBoxIncludeIssuedStockDetails.Size = new System.Drawing.Size(88, 17);
            this.checkBoxIncludeIssuedStockDetails.TabIndex = 52;
            this.checkBoxIncludeIssuedStockDetails.Text = "Issued Stock";
            this.checkBoxIncludeIssuedStockDetails.UseVisualStyleBackColor = true;
            // 
            // checkBoxIncludeSalesDetails
            // 
            this.checkBoxIncludeSalesDetails.AutoSize = true;
            this.checkBoxIncludeSalesDetails.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.checkBoxIncludeSalesDetails.Location = new System.Drawing.Point(88, 19);
            this.checkBoxIncludeSalesDetails.Name = "checkBoxIncludeSalesDetails";
            this.checkBoxIncludeSalesDetails.Size = new System.Drawing.Size(52, 17);
            this.checkBoxIncludeSalesDetails.TabIndex = 51;
            this.checkBoxIncludeSalesDetails.Text = "Sales";
            this.checkBoxIncludeSalesDetails.UseVisualStyleBackColor = true;
            // 
            // checkBoxIncludeTransferedStockDetails
            // 
            this.checkBoxIncludeTransferedStockDetails.AutoSize = true;
            this.checkBoxIncludeTransferedStockDetails.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.checkBoxIncludeTransferedStockDetails.Location = new System.Drawing.Point(235, 19);
            this.checkBoxIncludeTransferedStockDetails.Name = "checkBoxIncludeTransferedStockDetails";
            this.checkBoxIncludeTransferedStockDetails.Size = new System.Drawing.Size(111, 17);
            this.checkBoxIncludeTransferedStockDetails.TabIndex = 53;
            this.checkBoxIncludeTransferedStockDetails.Text = "Transferred Stock";
            this.checkBoxIncludeTransferedStockDetails.UseVisualStyleBackColor = true;
            // 
            // checkBoxGroupBySubCategory
            // 
            this.checkBoxGroupBySubCategory.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.checkBoxGroupBySubCategory.AutoSize = true;
            this.checkBoxGroupBySubCategory.Location = new System.Drawing.Point(12, 340);
            this.checkBoxGroupBySubCategory.Name = "checkBoxGroupBySubCategory";
            this.checkBoxGroupBySubCategory.Size = new System.Drawing.Size(137, 17);
            this.checkBoxGroupBySubCategory.TabIndex = 52;
            this.checkBoxGroupBySubCategory.Text = "Group By Sub-Category";
            this.checkBoxGroupBySubCategory.UseVisualStyleBackColor = true;
            // 
            // checkBoxDisplayNonMovement
            // 
            this.checkBoxDisplayNonMovement.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.checkBoxDisplayNonMovement.AutoSize = true;
            this.checkBoxDisplayNonMovement.Location = new System.Drawing.Point(12, 340);
            this.checkBoxDisplayNonMovement.Name = "checkBoxDisplayNonMovement";
            this.checkBoxDisplayNonMovement.Size = new System.Drawing.Size(181, 17);
            this.checkBoxDisplayNonMovement.TabIndex = 53;
            this.checkBoxDisplayNonMovement.Text = "Display Non-Movement Products";
            this.checkBoxDisplayNonMovement.UseVisualStyleBackColor = true;
            // 
            // SalesStockAnalysis
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(383, 409);
            this.Controls.Add(this.checkBoxGroupBySubCategory);
            this.Controls.Add(this.groupBoxIncludeDetails);
            this.Controls.Add(this.checkBoxExcludeNonStock);
            this.Controls.Add(this.groupBoxDayEndRange);
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.buttonGenerate);
            this.Controls.Add(this.GroupBox);
            this.Controls.Add(this.ReportNameGroupBox);
            this.Controls.Add(this.checkBoxDisplayNonMovement);
            this.MaximumSize = new System.Drawing.Size(391, 440);
            this.MinimumSize = new System.Drawing.Size(391, 242);
            this.Name = "SalesStockAnalysis";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Sales and Stock Analysis";
            this.Load += new EventHandler(this.SalesStockAnalysis_Load);
            this.ReportNameGroupBox.ResumeLayout(false);
            this.GroupBox.ResumeLayout(false);
            this.groupBoxDayEndRange.ResumeLayout(false);
            this.groupBoxDayEndRange.PerformLayout();
            this.groupBoxIncludeDetails.ResumeLayout(false);
            this.groupBoxIncludeDetails.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
