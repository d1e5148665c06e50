namespace SharedUtils
{
    partial class StockTakeRecord
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this.ProductsGridView = new System.Windows.Forms.DataGridView();
            this.hdrProduct = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.hdrProductDescription = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.hdrBalanceAvailable = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.hdrMeasurementType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.hdrUnits = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.hdrSmaller = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.hdrMeasureSmall = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.hdrUnitsSmall = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.CompleteButton = new System.Windows.Forms.Button();
            this.CloseButton = new System.Windows.Forms.Button();
            this.GenerateButton = new System.Windows.Forms.Button();
            this.buttonAddProduct = new System.Windows.Forms.Button();
            this.AddProductButtonToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.RemoveButton = new System.Windows.Forms.Button();
            this.AllProductsRadioButton = new System.Windows.Forms.RadioButton();
            this.StorageProductsRadioButton = new System.Windows.Forms.RadioButton();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.RemoveButtonToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.OrderByGroupBox = new System.Windows.Forms.GroupBox();
            this.ProductRadioButton = new System.Windows.Forms.RadioButton();
            this.CatRadioButton = new System.Windows.Forms.RadioButton();
            this.CatSubRadioButton = new System.Windows.Forms.RadioButton();
            this.FilterGroupBox = new System.Windows.Forms.GroupBox();
            this.CategoryComboBox = new System.Windows.Forms.ComboBox();
            this.SearchLabel = new System.Windows.Forms.Label();
            this.SearchTextBox = new System.Windows.Forms.TextBox();
            this.SubCatLabel = new System.Windows.Forms.Label();
            this.CategoryLabel = new System.Windows.Forms.Label();
            this.SubCatComboBox = new System.Windows.Forms.ComboBox();
            this.recordedAtDateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.recordAtLbl = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.ProductsGridView)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.OrderByGroupBox.SuspendLayout();
            this.FilterGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // ProductsGridView
            // 
            this.ProductsGridView.AllowUserToAddRows = false;
            this.ProductsGridView.AllowUserToDeleteRows = false;
            this.ProductsGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.ProductsGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.hdrProduct,
            this.hdrProductDescription,
            this.hdrBalanceAvailable,
            this.hdrMeasurementType,
            this.hdrUnits,
            this.hdrSmaller,
            this.hdrMeasureSmall,
            this.hdrUnitsSmall});
            this.ProductsGridView.Location = new System.Drawing.Point(11, 12);
            this.ProductsGridView.Name = "ProductsGridView";
            this.ProductsGridView.Size = new System.Drawing.Size(816, 514);
            this.ProductsGridView.TabIndex = 0;
            this.ProductsGridView.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.ProductsGridView_CellValueChanged);
            this.ProductsGridView.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.ProductsGridView_DataError);
            // 
            // hdrProduct
            // 
            this.hdrProduct.Frozen = true;
            this.hdrProduct.HeaderText = "Product";
            this.hdrProduct.Name = "hdrProduct";
            this.hdrProduct.ReadOnly = true;
            this.hdrProduct.Width = 140;
            // 
            // hdrProductDescription
            // 
            this.hdrProductDescription.HeaderText = "Product Desciption";
            this.hdrProductDescription.Name = "hdrProductDescription";
            this.hdrProductDescription.Width = 140;
            // 
            // hdrBalanceAvailable
            // 
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.hdrBalanceAvailable.DefaultCellStyle = dataGridViewCellStyle1;
            this.hdrBalanceAvailable.HeaderText = "Balance Available";
            this.hdrBalanceAvailable.Name = "hdrBalanceAvailable";
            this.hdrBalanceAvailable.ReadOnly = true;
            this.hdrBalanceAvailable.Visible = false;
            this.hdrBalanceAvailable.Width = 150;
            // 
            // hdrMeasurementType
            // 
            this.hdrMeasurementType.HeaderText = "Measure";
            this.hdrMeasurementType.Name = "hdrMeasurementType";
            this.hdrMeasurementType.ReadOnly = true;
            // 
            // hdrUnits
            // 
            this.hdrUnits.FillWeight = 80F;
            this.hdrUnits.HeaderText = "# Units";
            this.hdrUnits.Name = "hdrUnits";
            this.hdrUnits.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.hdrUnits.Width = 80;
            // 
            // hdrSmaller
            // 
            this.hdrSmaller.HeaderText = "Smaller";
            this.hdrSmaller.Name = "hdrSmaller";
            this.hdrSmaller.ReadOnly = true;
            this.hdrSmaller.Width = 140;
            // 
            // hdrMeasureSmall
            // 
            this.hdrMeasureSmall.FillWeight = 90F;
            this.hdrMeasureSmall.HeaderText = "Measure";
            this.hdrMeasureSmall.Name = "hdrMeasureSmall";
            this.hdrMeasureSmall.ReadOnly = true;
            this.hdrMeasureSmall.Width = 90;
            // 
            // hdrUnitsSmall
            // 
            this.hdrUnitsSmall.FillWeight = 80F;
            this.hdrUnitsSmall.HeaderText = "# Units";
            this.hdrUnitsSmall.Name = "hdrUnitsSmall";
            this.hdrUnitsSmall.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.hdrUnitsSmall.Width = 80;
            // 
            // CompleteButton
            // 
            this.CompleteButton.Location = new System.Drawing.Point(747, 575);
            this.CompleteButton.Name = "CompleteButton";
            this.CompleteButton.Size = new System.Drawing.Size(80, 25);
            this.CompleteButton.TabIndex = 1;
            this.CompleteButton.Text = "Complete";
            this.CompleteButton.UseVisualStyleBackColor = true;
            this.CompleteButton.Click += new System.EventHandler(this.CompleteButton_Click);
            // 
            // CloseButton
            // 
            this.CloseButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CloseButton.Location = new System.Drawing.Point(747, 606);
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Size = new System.Drawing.Size(80, 25);
            this.CloseButton.TabIndex = 3;
            this.CloseButton.Text = "Close";
            this.CloseButton.UseVisualStyleBackColor = true;
            this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
            // 
            // GenerateButton
            // 
            this.GenerateButton.Location = new System.Drawing.Point(641, 606);
            this.GenerateButton.Name = "GenerateButton";
            this.GenerateButton.Size = new System.Drawing.Size(100, 25);
            this.GenerateButton.TabIndex = 4;
            this.GenerateButton.Text = "Generate Report";
            this.GenerateButton.UseVisualStyleBackColor = true;
            this.GenerateButton.Click += new System.EventHandler(this.GenerateButton_Click);
            // 
            // buttonAddProduct
            // 
            this.buttonAddProduct.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.buttonAddProduct.Location = new System.Drawing.Point(4, 70);
            this.buttonAddProduct.Margin = new System.Windows.Forms.Padding(0);
            this.buttonAddProduct.Name = "buttonAddProduct";
            this.buttonAddProduct.Size = new System.Drawing.Size(84, 25);
            this.buttonAddProduct.TabIndex = 5;
            this.buttonAddProduct.Text = "Add Products";
            this.AddProductButtonToolTip.SetToolTip(this.buttonAddProduct, "Use this button to add products which\r\nare present in the Storage Area but not\r\nincluded in the stock list.");
            this.buttonAddProduct.UseVisualStyleBackColor = true;
            this.buttonAddProduct.Click += new System.EventHandler(this.buttonAddProduct_Click);
            // 
            // AddProductButtonToolTip
            // 
            this.AddProductButtonToolTip.AutomaticDelay = 100;
            this.AddProductButtonToolTip.AutoPopDelay = 10000;
            this.AddProductButtonToolTip.InitialDelay = 100;
            this.AddProductButtonToolTip.ReshowDelay = 20;
            this.AddProductButtonToolTip.ToolTipTitle = "Add Products";
            // 
            // RemoveButton
            // 
            this.RemoveButton.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.RemoveButton.Location = new System.Drawing.Point(88, 70);
            this.RemoveButton.Margin = new System.Windows.Forms.Padding(0);
            this.RemoveButton.Name = "RemoveButton";
            this.RemoveButton.Size = new System.Drawing.Size(107, 25);
            this.RemoveButton.TabIndex = 8;
            this.RemoveButton.Text = "Remove Products";
            this.RemoveButtonToolTip.SetToolTip(this.RemoveButton, "Use this button to remove products that are in the products list.");
            this.RemoveButton.UseVisualStyleBackColor = true;
            this.RemoveButton.Click += new System.EventHandler(this.RemoveButton_Click);
            // 
            // AllProductsRadioButton
            // 
            this.AllProductsRadioButton.AutoSize = true;
            this.AllProductsRadioButton.Checked = true;
            this.AllProductsRadioButton.Location = new System.Drawing.Point(8, 17);
            this.AllProductsRadioButton.Name = "AllProductsRadioButton";
            this.AllProductsRadioButton.Size = new System.Drawing.Size(80, 17);
            this.AllProductsRadioButton.TabIndex = 6;
            this.AllProductsRadioButton.TabStop = true;
            this.AllProductsRadioButton.Text = "All products";
            this.AllProductsRadioButton.UseVisualStyleBackColor = true;
            // 
            // StorageProductsRadioButton
            // 
            this.StorageProductsRadioButton.AutoSize = true;
            this.StorageProductsRadioButton.Location = new System.Drawing.Point(8, 43);
            this.StorageProductsRadioButton.Name = "StorageProductsRadioButton";
            this.StorageProductsRadioButton.Size = new System.Drawing.Size(158, 17);
            this.StorageProductsRadioButton.TabIndex = 7;
            this.StorageProductsRadioButton.Text = "This storage area's products";
            this.StorageProductsRadioButton.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.RemoveButton);
            this.groupBox1.Controls.Add(this.StorageProductsRadioButton);
            this.groupBox1.Controls.Add(this.buttonAddProduct);
            this.groupBox1.Controls.Add(this.AllProductsRadioButton);
            this.groupBox1.Location = new System.Drawing.Point(11, 532);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(203, 103);
            this.groupBox1.TabIndex = 8;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Display Products";
            // 
            // RemoveButtonToolTip
            // 
            this.RemoveButtonToolTip.AutomaticDelay = 100;
            this.RemoveButtonToolTip.AutoPopDelay = 10000;
            this.RemoveButtonToolTip.InitialDelay = 100;
            this.RemoveButtonToolTip.ReshowDelay = 20;
            this.RemoveButtonToolTip.ToolTipTitle = "Remove Products";
            // 
            // OrderByGroupBox
            // 
            this.OrderByGroupBox.Controls.Add(this.ProductRadioButton);
            this.OrderByGroupBox.Controls.Add(this.CatRadioButton);
            this.OrderByGroupBox.Controls.Add(this.CatSubRadioButton);
            this.OrderByGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.OrderByGroupBox.Location = new System.Drawing.Point(220, 532);
            this.OrderByGroupBox.Name = "OrderByGroupBox";
            this.OrderByGroupBox.Size = new System.Drawing.Size(163, 103);
            this.OrderByGroupBox.TabIndex = 53;
            this.OrderByGroupBox.TabStop = false;
            this.OrderByGroupBox.Text = "Sort By";
            // 
            // ProductRadioButton
            // 
            this.ProductRadioButton.AutoSize = true;
            this.ProductRadioButton.Checked = true;
            this.ProductRadioButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ProductRadioButton.Location = new System.Drawing.Point(6, 19);
            this.ProductRadioButton.Name = "ProductRadioButton";
            this.ProductRadioButton.Size = new System.Drawing.Size(62, 17);
            this.ProductRadioButton.TabIndex = 1;
            this.ProductRadioButton.TabStop = true;
            this.ProductRadioButton.Text = "Product";
            this.ProductRadioButton.UseVisualStyleBackColor = true;
            this.ProductRadioButton.CheckedChanged += new System.EventHandler(this.RadioButtonsChecked);
            // 
            // CatRadioButton
            // 
            this.CatRadioButton.AutoSize = true;
            this.CatRadioButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CatRadioButton.Location = new System.Drawing.Point(6, 47);
            this.CatRadioButton.Name = "CatRadioButton";
            this.CatRadioButton.Size = new System.Drawing.Size(67, 17);
            this.CatRadioButton.TabIndex = 0;
            this.CatRadioButton.Text = "Category";
            this.CatRadioButton.UseVisualStyleBackColor = true;
            this.CatRadioButton.CheckedChanged += new System.EventHandler(this.RadioButtonsChecked);
            // 
            // CatSubRadioButton
            // 
            this.CatSubRadioButton.AutoSize = true;
            this.CatSubRadioButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CatSubRadioButton.Location = new System.Drawing.Point(6, 74);
            this.CatSubRadioButton.Name = "CatSubRadioButton";
            this.CatSubRadioButton.Size = new System.Drawing.Size(143, 17);
            this.CatSubRadioButton.TabIndex = 2;
            this.CatSubRadioButton.Text = "Category && Sub Category";
            this.CatSubRadioButton.UseVisualStyleBackColor = true;
            this.CatSubRadioButton.CheckedChanged += new System.EventHandler(this.RadioButtonsChecked);
            // 
            // FilterGroupBox
            // 
            this.FilterGroupBox.Controls.Add(this.CategoryComboBox);
            this.FilterGroupBox.Controls.Add(this.SearchLabel);
            this.FilterGroupBox.Controls.Add(this.SearchTextBox);
            this.FilterGroupBox.Controls.Add(this.SubCatLabel);
            this.FilterGroupBox.Controls.Add(this.CategoryLabel);
            this.FilterGroupBox.Controls.Add(this.SubCatComboBox);
            this.FilterGroupBox.Location = new System.Drawing.Point(389, 532);
            this.FilterGroupBox.Name = "FilterGroupBox";
            this.FilterGroupBox.Size = new System.Drawing.Size(235, 103);
            this.FilterGroupBox.TabIndex = 54;
            this.FilterGroupBox.TabStop = false;
            this.FilterGroupBox.Text = "Filter";
            // 
            // CategoryComboBox
            // 
            this.CategoryComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.CategoryComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CategoryComboBox.FormattingEnabled = true;
            this.CategoryComboBox.Location = new System.Drawing.Point(89, 19);
            this.CategoryComboBox.Name = "CategoryComboBox";
            this.CategoryComboBox.Size = new System.Drawing.Size(134, 21);
            this.CategoryComboBox.TabIndex = 34;
            this.CategoryComboBox.SelectedIndexChanged += new System.EventHandler(this.CategoryComboBox_SelectedIndexChanged);
            // 
            // SearchLabel
            // 
            this.SearchLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.SearchLabel.AutoSize = true;
            this.SearchLabel.Location = new System.Drawing.Point(36, 80);
            this.SearchLabel.Name = "SearchLabel";
            this.SearchLabel.Size = new System.Drawing.Size(47, 13);
            this.SearchLabel.TabIndex = 32;
            this.SearchLabel.Text = "Search :";
            // 
            // SearchTextBox
            // 
            this.SearchTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.SearchTextBox.Location = new System.Drawing.Point(89, 77);
            this.SearchTextBox.Name = "SearchTextBox";
            this.SearchTextBox.Size = new System.Drawing.Size(134, 20);
            this.SearchTextBox.TabIndex = 31;
            this.SearchTextBox.TextChanged += new System.EventHandler(this.SearchTextBox_TextChanged);
            // 
            // SubCatLabel
            // 
            this.SubCatLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.SubCatLabel.AutoSize = true;
            this.SubCatLabel.Location = new System.Drawing.Point(6, 50);
            this.SubCatLabel.Name = "SubCatLabel";
            this.SubCatLabel.Size = new System.Drawing.Size(77, 13);
            this.SubCatLabel.TabIndex = 37;
            this.SubCatLabel.Text = "Sub Category :";
            // 
            // CategoryLabel
            // 
            this.CategoryLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.CategoryLabel.AutoSize = true;
            this.CategoryLabel.Location = new System.Drawing.Point(28, 22);
            this.CategoryLabel.Name = "CategoryLabel";
            this.CategoryLabel.Size = new System.Drawing.Size(55, 13);
            this.CategoryLabel.TabIndex = 35;
            this.CategoryLabel.Text = "Category :";
            // 
            // SubCatComboBox
            // 
            this.SubCatComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.SubCatComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.SubCatComboBox.FormattingEnabled = true;
            this.SubCatComboBox.Location = new System.Drawing.Point(89, 47);
            this.SubCatComboBox.Name = "SubCatComboBox";
            this.SubCatComboBox.Size = new System.Drawing.Size(134, 21);
            this.SubCatComboBox.TabIndex = 36;
            this.SubCatComboBox.SelectedIndexChanged += new System.EventHandler(this.SubCatComboBox_SelectedIndexChanged);
            // 
            // recordedAtDateTimePicker
            // 
            this.recordedAtDateTimePicker.CustomFormat = "dd/MM/yyyy HH:mm:ss";
            this.recordedAtDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.recordedAtDateTimePicker.Location = new System.Drawing.Point(686, 544);
            this.recordedAtDateTimePicker.Name = "recordedAtDateTimePicker";
            this.recordedAtDateTimePicker.Size = new System.Drawing.Size(141, 20);
            this.recordedAtDateTimePicker.TabIndex = 55;
            this.recordedAtDateTimePicker.ValueChanged += new System.EventHandler(this.recordedAtDateTimePicker_ValueChanged);
            // 
            // recordAtLbl
            // 
            this.recordAtLbl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.recordAtLbl.AutoSize = true;
            this.recordAtLbl.Location = new System.Drawing.Point(630, 549);
            this.recordAtLbl.Name = "recordAtLbl";
            this.recordAtLbl.Size = new System.Drawing.Size(60, 13);
            this.recordAtLbl.TabIndex = 38;
            this.recordAtLbl.Text = "Record at: ";
            // 
            // StockTakeRecord
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(839, 641);
            this.Controls.Add(this.recordedAtDateTimePicker);
            this.Controls.Add(this.FilterGroupBox);
            this.Controls.Add(this.OrderByGroupBox);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.GenerateButton);
            this.Controls.Add(this.ProductsGridView);
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.CompleteButton);
            this.Controls.Add(this.recordAtLbl);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(845, 670);
            this.MinimumSize = new System.Drawing.Size(845, 670);
            this.Name = "StockTakeRecord";
            this.ShowInTaskbar = true;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Record Stock Take";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.StockTakeRecord_FormClosed);
            ((System.ComponentModel.ISupportInitialize)(this.ProductsGridView)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.OrderByGroupBox.ResumeLayout(false);
            this.OrderByGroupBox.PerformLayout();
            this.FilterGroupBox.ResumeLayout(false);
            this.FilterGroupBox.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.DataGridView ProductsGridView;
        private System.Windows.Forms.Button CompleteButton;
        private System.Windows.Forms.Button CloseButton;
        private System.Windows.Forms.Button GenerateButton;
        private System.Windows.Forms.Button buttonAddProduct;
        private System.Windows.Forms.ToolTip AddProductButtonToolTip;
        private System.Windows.Forms.RadioButton AllProductsRadioButton;
        private System.Windows.Forms.RadioButton StorageProductsRadioButton;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button RemoveButton;
        private System.Windows.Forms.ToolTip RemoveButtonToolTip;
        private System.Windows.Forms.GroupBox OrderByGroupBox;
        private System.Windows.Forms.RadioButton ProductRadioButton;
        private System.Windows.Forms.RadioButton CatRadioButton;
        private System.Windows.Forms.RadioButton CatSubRadioButton;
        private System.Windows.Forms.DataGridViewTextBoxColumn hdrProduct;
        private System.Windows.Forms.DataGridViewTextBoxColumn hdrProductDescription;
        private System.Windows.Forms.DataGridViewTextBoxColumn hdrBalanceAvailable;
        private System.Windows.Forms.DataGridViewTextBoxColumn hdrMeasurementType;
        private System.Windows.Forms.DataGridViewTextBoxColumn hdrUnits;
        private System.Windows.Forms.DataGridViewTextBoxColumn hdrSmaller;
        private System.Windows.Forms.DataGridViewTextBoxColumn hdrMeasureSmall;
        private System.Windows.Forms.DataGridViewTextBoxColumn hdrUnitsSmall;
        private System.Windows.Forms.GroupBox FilterGroupBox;
        private System.Windows.Forms.ComboBox CategoryComboBox;
        private System.Windows.Forms.Label SearchLabel;
        private System.Windows.Forms.TextBox SearchTextBox;
        private System.Windows.Forms.Label SubCatLabel;
        private System.Windows.Forms.Label CategoryLabel;
        private System.Windows.Forms.ComboBox SubCatComboBox;
        private System.Windows.Forms.DateTimePicker recordedAtDateTimePicker;
        private System.Windows.Forms.Label recordAtLbl;
    }
}
