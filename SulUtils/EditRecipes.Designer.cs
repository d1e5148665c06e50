namespace SulUtils
{
    partial class EditRecipes
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.Windows.Forms.Label labelProducts;
            System.Windows.Forms.Label label1;
            this.RemoveButton = new System.Windows.Forms.Button();
            this.AddButton = new System.Windows.Forms.Button();
            this.CloseButton = new System.Windows.Forms.Button();
            this.QtyTextBox = new System.Windows.Forms.TextBox();
            this.QtyLabel = new System.Windows.Forms.Label();
            this.ProductsTreeView = new System.Windows.Forms.TreeView();
            this.CostPriceTextBox = new System.Windows.Forms.TextBox();
            this.CostPriceLabel = new System.Windows.Forms.Label();
            this.CostPriceMeasurementLabel = new System.Windows.Forms.Label();
            this.ReCalcCostButton = new System.Windows.Forms.Button();
            this.SaveButton = new System.Windows.Forms.Button();
            this.ProductsSearchBox = new System.Windows.Forms.TextBox();
            this.labelSearchProducts = new System.Windows.Forms.Label();
            this.TotalCostLabel = new System.Windows.Forms.Label();
            this.TotalCostTextBox = new System.Windows.Forms.TextBox();
            this.RecipeProductsListView = new System.Windows.Forms.ListView();
            this.RecipeComponentCol = new System.Windows.Forms.ColumnHeader();
            this.MeasurementCol = new System.Windows.Forms.ColumnHeader();
            this.CostPriceCol = new System.Windows.Forms.ColumnHeader();
            this.FilterGroupBox = new System.Windows.Forms.GroupBox();
            this.CategoryComboBox = new System.Windows.Forms.ComboBox();
            this.SubCatLabel = new System.Windows.Forms.Label();
            this.CategoryLabel = new System.Windows.Forms.Label();
            this.SubCatComboBox = new System.Windows.Forms.ComboBox();
            labelProducts = new System.Windows.Forms.Label();
            label1 = new System.Windows.Forms.Label();
            this.FilterGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelProducts
            // 
            labelProducts.BackColor = System.Drawing.SystemColors.Window;
            labelProducts.Location = new System.Drawing.Point(13, 131);
            labelProducts.Name = "labelProducts";
            labelProducts.Size = new System.Drawing.Size(288, 20);
            labelProducts.TabIndex = 162;
            labelProducts.Text = "  Products";
            labelProducts.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label1
            // 
            label1.BackColor = System.Drawing.SystemColors.Window;
            label1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            label1.Location = new System.Drawing.Point(12, 130);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(290, 21);
            label1.TabIndex = 163;
            label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // RemoveButton
            // 
            this.RemoveButton.Location = new System.Drawing.Point(307, 256);
            this.RemoveButton.Name = "RemoveButton";
            this.RemoveButton.Size = new System.Drawing.Size(90, 25);
            this.RemoveButton.TabIndex = 5;
            this.RemoveButton.Text = "<< Remove";
            this.RemoveButton.UseVisualStyleBackColor = true;
            this.RemoveButton.Click += new System.EventHandler(this.RemoveButton_Click);
            // 
            // AddButton
            // 
            this.AddButton.Location = new System.Drawing.Point(307, 225);
            this.AddButton.Name = "AddButton";
            this.AddButton.Size = new System.Drawing.Size(90, 25);
            this.AddButton.TabIndex = 3;
            this.AddButton.Text = "Add >>";
            this.AddButton.UseVisualStyleBackColor = true;
            this.AddButton.Click += new System.EventHandler(this.AddButton_Click);
            // 
            // CloseButton
            // 
            this.CloseButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CloseButton.Location = new System.Drawing.Point(622, 638);
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Size = new System.Drawing.Size(80, 25);
            this.CloseButton.TabIndex = 8;
            this.CloseButton.Text = "Close";
            this.CloseButton.UseVisualStyleBackColor = true;
            this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
            // 
            // QtyTextBox
            // 
            this.QtyTextBox.Location = new System.Drawing.Point(307, 313);
            this.QtyTextBox.Name = "QtyTextBox";
            this.QtyTextBox.Size = new System.Drawing.Size(90, 20);
            this.QtyTextBox.TabIndex = 4;
            this.QtyTextBox.TextChanged += new System.EventHandler(this.QtyTextBox_TextChanged);
            // 
            // QtyLabel
            // 
            this.QtyLabel.Location = new System.Drawing.Point(304, 284);
            this.QtyLabel.Name = "QtyLabel";
            this.QtyLabel.Size = new System.Drawing.Size(100, 26);
            this.QtyLabel.TabIndex = 14;
            this.QtyLabel.Text = "Specify Quantity\r\nin Units :";
            this.QtyLabel.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            // 
            // ProductsTreeView
            // 
            this.ProductsTreeView.HideSelection = false;
            this.ProductsTreeView.Location = new System.Drawing.Point(12, 149);
            this.ProductsTreeView.Name = "ProductsTreeView";
            this.ProductsTreeView.Size = new System.Drawing.Size(290, 482);
            this.ProductsTreeView.TabIndex = 15;
            this.ProductsTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.ProductsTreeView_AfterSelect);
            this.ProductsTreeView.DoubleClick += new System.EventHandler(this.ProductsTreeView_DoubleClick);
            // 
            // CostPriceTextBox
            // 
            this.CostPriceTextBox.Location = new System.Drawing.Point(307, 358);
            this.CostPriceTextBox.Name = "CostPriceTextBox";
            this.CostPriceTextBox.ReadOnly = true;
            this.CostPriceTextBox.Size = new System.Drawing.Size(90, 20);
            this.CostPriceTextBox.TabIndex = 150;
            this.CostPriceTextBox.Text = "0.00";
            // 
            // CostPriceLabel
            // 
            this.CostPriceLabel.Location = new System.Drawing.Point(307, 336);
            this.CostPriceLabel.Name = "CostPriceLabel";
            this.CostPriceLabel.Size = new System.Drawing.Size(90, 19);
            this.CostPriceLabel.TabIndex = 151;
            this.CostPriceLabel.Text = "Cost Price :";
            this.CostPriceLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // CostPriceMeasurementLabel
            // 
            this.CostPriceMeasurementLabel.Location = new System.Drawing.Point(304, 381);
            this.CostPriceMeasurementLabel.Name = "CostPriceMeasurementLabel";
            this.CostPriceMeasurementLabel.Size = new System.Drawing.Size(97, 37);
            this.CostPriceMeasurementLabel.TabIndex = 152;
            this.CostPriceMeasurementLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // ReCalcCostButton
            // 
            this.ReCalcCostButton.Location = new System.Drawing.Point(307, 408);
            this.ReCalcCostButton.Name = "ReCalcCostButton";
            this.ReCalcCostButton.Size = new System.Drawing.Size(90, 37);
            this.ReCalcCostButton.TabIndex = 154;
            this.ReCalcCostButton.Text = "Re-calculate Costs";
            this.ReCalcCostButton.UseVisualStyleBackColor = true;
            this.ReCalcCostButton.Click += new System.EventHandler(this.ReCalcCostButton_Click);
            // 
            // SaveButton
            // 
            this.SaveButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.SaveButton.Location = new System.Drawing.Point(522, 638);
            this.SaveButton.Name = "SaveButton";
            this.SaveButton.Size = new System.Drawing.Size(94, 25);
            this.SaveButton.TabIndex = 156;
            this.SaveButton.Text = "Save";
            this.SaveButton.UseVisualStyleBackColor = true;
            this.SaveButton.Click += new System.EventHandler(this.SaveCloseButton_Click);
            // 
            // ProductsSearchBox
            // 
            this.ProductsSearchBox.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.ProductsSearchBox.ForeColor = System.Drawing.Color.LightGray;
            this.ProductsSearchBox.Location = new System.Drawing.Point(110, 77);
            this.ProductsSearchBox.Name = "ProductsSearchBox";
            this.ProductsSearchBox.Size = new System.Drawing.Size(167, 20);
            this.ProductsSearchBox.TabIndex = 157;
            this.ProductsSearchBox.Text = "Search Products...";
            this.ProductsSearchBox.TextChanged += new System.EventHandler(this.SearchBox_TextChanged);
            this.ProductsSearchBox.GotFocus += new System.EventHandler(this.ProductsSearchBox_GotFocus);
            this.ProductsSearchBox.LostFocus += new System.EventHandler(this.ProductsSearchBox_LostFocus);
            // 
            // labelSearchProducts
            // 
            this.labelSearchProducts.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.labelSearchProducts.AutoSize = true;
            this.labelSearchProducts.Location = new System.Drawing.Point(12, 78);
            this.labelSearchProducts.Name = "labelSearchProducts";
            this.labelSearchProducts.Size = new System.Drawing.Size(92, 13);
            this.labelSearchProducts.TabIndex = 158;
            this.labelSearchProducts.Text = "Search Products :";
            // 
            // TotalCostLabel
            // 
            this.TotalCostLabel.Location = new System.Drawing.Point(307, 448);
            this.TotalCostLabel.Name = "TotalCostLabel";
            this.TotalCostLabel.Size = new System.Drawing.Size(90, 19);
            this.TotalCostLabel.TabIndex = 160;
            this.TotalCostLabel.Text = "Total Cost :";
            this.TotalCostLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // TotalCostTextBox
            // 
            this.TotalCostTextBox.Location = new System.Drawing.Point(307, 470);
            this.TotalCostTextBox.Name = "TotalCostTextBox";
            this.TotalCostTextBox.ReadOnly = true;
            this.TotalCostTextBox.Size = new System.Drawing.Size(90, 20);
            this.TotalCostTextBox.TabIndex = 159;
            this.TotalCostTextBox.Text = "0.00";
            // 
            // RecipeProductsListView
            // 
            this.RecipeProductsListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.RecipeComponentCol,
            this.MeasurementCol,
            this.CostPriceCol});
            this.RecipeProductsListView.FullRowSelect = true;
            this.RecipeProductsListView.GridLines = true;
            this.RecipeProductsListView.HideSelection = false;
            this.RecipeProductsListView.Location = new System.Drawing.Point(402, 127);
            this.RecipeProductsListView.Name = "RecipeProductsListView";
            this.RecipeProductsListView.Size = new System.Drawing.Size(300, 500);
            this.RecipeProductsListView.TabIndex = 18;
            this.RecipeProductsListView.UseCompatibleStateImageBehavior = false;
            this.RecipeProductsListView.View = System.Windows.Forms.View.Details;
            // 
            // RecipeComponentCol
            // 
            this.RecipeComponentCol.Text = "Recipe Components";
            this.RecipeComponentCol.Width = 139;
            // 
            // MeasurementCol
            // 
            this.MeasurementCol.Text = "Measurement";
            this.MeasurementCol.Width = 76;
            // 
            // CostPriceCol
            // 
            this.CostPriceCol.Text = "Cost Price";
            this.CostPriceCol.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.CostPriceCol.Width = 63;
            // 
            // FilterGroupBox
            // 
            this.FilterGroupBox.AutoSize = true;
            this.FilterGroupBox.Controls.Add(this.CategoryComboBox);
            this.FilterGroupBox.Controls.Add(this.SubCatLabel);
            this.FilterGroupBox.Controls.Add(this.CategoryLabel);
            this.FilterGroupBox.Controls.Add(this.SubCatComboBox);
            this.FilterGroupBox.Controls.Add(this.ProductsSearchBox);
            this.FilterGroupBox.Controls.Add(this.labelSearchProducts);
            this.FilterGroupBox.Location = new System.Drawing.Point(12, 10);
            this.FilterGroupBox.MaximumSize = new System.Drawing.Size(506, 250);
            this.FilterGroupBox.Name = "FilterGroupBox";
            this.FilterGroupBox.Padding = new System.Windows.Forms.Padding(0);
            this.FilterGroupBox.Size = new System.Drawing.Size(290, 113);
            this.FilterGroupBox.TabIndex = 161;
            this.FilterGroupBox.TabStop = false;
            this.FilterGroupBox.Text = "Search Filters";
            // 
            // CategoryComboBox
            // 
            this.CategoryComboBox.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.CategoryComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CategoryComboBox.FormattingEnabled = true;
            this.CategoryComboBox.Location = new System.Drawing.Point(110, 19);
            this.CategoryComboBox.Name = "CategoryComboBox";
            this.CategoryComboBox.Size = new System.Drawing.Size(167, 21);
            this.CategoryComboBox.TabIndex = 34;
            this.CategoryComboBox.SelectedIndexChanged += new System.EventHandler(this.CategoryComboBox_SelectedIndexChanged);
            // 
            // SubCatLabel
            // 
            this.SubCatLabel.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.SubCatLabel.AutoSize = true;
            this.SubCatLabel.Location = new System.Drawing.Point(27, 50);
            this.SubCatLabel.Name = "SubCatLabel";
            this.SubCatLabel.Size = new System.Drawing.Size(77, 13);
            this.SubCatLabel.TabIndex = 37;
            this.SubCatLabel.Text = "Sub Category :";
            // 
            // CategoryLabel
            // 
            this.CategoryLabel.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.CategoryLabel.AutoSize = true;
            this.CategoryLabel.Location = new System.Drawing.Point(23, 22);
            this.CategoryLabel.Name = "CategoryLabel";
            this.CategoryLabel.Size = new System.Drawing.Size(81, 13);
            this.CategoryLabel.TabIndex = 35;
            this.CategoryLabel.Text = "Main Category :";
            // 
            // SubCatComboBox
            // 
            this.SubCatComboBox.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.SubCatComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.SubCatComboBox.FormattingEnabled = true;
            this.SubCatComboBox.Location = new System.Drawing.Point(110, 47);
            this.SubCatComboBox.Name = "SubCatComboBox";
            this.SubCatComboBox.Size = new System.Drawing.Size(167, 21);
            this.SubCatComboBox.TabIndex = 36;
            this.SubCatComboBox.SelectedIndexChanged += new System.EventHandler(this.SubCatComboBox_SelectedIndexChanged_1);
            // 
            // EditRecipes
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(714, 676);
            this.Controls.Add(labelProducts);
            this.Controls.Add(this.FilterGroupBox);
            this.Controls.Add(this.RecipeProductsListView);
            this.Controls.Add(this.TotalCostLabel);
            this.Controls.Add(this.TotalCostTextBox);
            this.Controls.Add(this.SaveButton);
            this.Controls.Add(this.ReCalcCostButton);
            this.Controls.Add(this.CostPriceMeasurementLabel);
            this.Controls.Add(this.CostPriceLabel);
            this.Controls.Add(this.CostPriceTextBox);
            this.Controls.Add(this.AddButton);
            this.Controls.Add(this.RemoveButton);
            this.Controls.Add(this.QtyTextBox);
            this.Controls.Add(this.ProductsTreeView);
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.QtyLabel);
            this.Controls.Add(label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(720, 705);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(694, 705);
            this.Name = "EditRecipes";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Recipe: ";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.EditRecipes_FormClosed);
            this.Load += new System.EventHandler(this.EditRecipes_Load);
            this.FilterGroupBox.ResumeLayout(false);
            this.FilterGroupBox.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Button RemoveButton;
        private System.Windows.Forms.Button AddButton;
        private System.Windows.Forms.Button CloseButton;
        private System.Windows.Forms.TextBox QtyTextBox;
        private System.Windows.Forms.Label QtyLabel;
        private System.Windows.Forms.TreeView ProductsTreeView;
        private System.Windows.Forms.TextBox CostPriceTextBox;
        private System.Windows.Forms.Label CostPriceLabel;
        private System.Windows.Forms.Label CostPriceMeasurementLabel;
        private System.Windows.Forms.Button ReCalcCostButton;
        private System.Windows.Forms.Button SaveButton;
        private System.Windows.Forms.TextBox ProductsSearchBox;
        private System.Windows.Forms.Label labelSearchProducts;
        private System.Windows.Forms.Label TotalCostLabel;
        private System.Windows.Forms.TextBox TotalCostTextBox;
        private System.Windows.Forms.ListView RecipeProductsListView;
        private System.Windows.Forms.ColumnHeader RecipeComponentCol;
        private System.Windows.Forms.ColumnHeader MeasurementCol;
        private System.Windows.Forms.ColumnHeader CostPriceCol;
        private System.Windows.Forms.GroupBox FilterGroupBox;
        private System.Windows.Forms.ComboBox CategoryComboBox;
        private System.Windows.Forms.Label SubCatLabel;
        private System.Windows.Forms.Label CategoryLabel;
        private System.Windows.Forms.ComboBox SubCatComboBox;
    }
}
