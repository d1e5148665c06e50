/*
 * Shows a dialog that lists products or product types with checkboxes and collects the checked
 * IDs. The constructor chosen sets the mode: a read-only list of given products, a list of product
 * types, or a product list with category and sub-category filters for stock take or stock control.
 * ProductListView_ItemChecked keeps mSelectedIDs in step with the checked items. AddButton_Click
 * closes only when something is checked and sets mAdded, and OnFormClosing turns every other close
 * into a null result. mIgnore silences the combo box and item-checked handlers while the code
 * itself changes those controls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using JalvaVel;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Enums;

namespace SharedUtils
{
    public partial class SulProductSelect : JalvaVel.FormTemplate
    {
        /// <summary>
        /// Set by the stock-control constructor; when true, that constructor loads categories,
        /// sub-categories and products and shows the filter controls.
        /// </summary>
        private bool mStockControl = false;
        private bool mStockTake = false;
        private bool mGoodsReceived = false;
        /// <summary>
        /// IDs the loaders skip when filling the list; the caller's list is kept as it is, and it
        /// stays an empty list when a constructor that checks for null gets null.
        /// </summary>
        private List<int> mExlude = new List<int>();
        /// <summary>
        /// Raised around changes the code makes itself, so the combo box and item-checked handlers
        /// return at once instead of reloading or editing the selection.
        /// </summary>
        private bool mIgnore = false;
        private bool mIsProductTypes = false;
        /// <summary>
        /// IDs of the items checked right now; set to null on any close that does not go through
        /// Add.
        /// </summary>
        private List<int> mSelectedIDs = new List<int>();
        /// <summary>
        /// Set only by AddButton_Click just before closing, so OnFormClosing can tell an Add from
        /// any other close.
        /// </summary>
        private bool mAdded = false;
        /// <summary>
        /// Storage area for filtering in stock take; -1 by default, and products are filtered by it
        /// only when it is above zero.
        /// </summary>
        private int mStorageAreaID = -1;

        private System.Windows.Forms.ListView ProductListView;
        private System.Windows.Forms.ColumnHeader ProdName;
        private System.Windows.Forms.ColumnHeader ProdDescription;
        private System.Windows.Forms.Button ButtonClose;
        private System.Windows.Forms.Button AddButton;
        private System.Windows.Forms.Button SelectAllButton;
        private System.Windows.Forms.TextBox SearchTextBox;
        private System.Windows.Forms.Label SearchLabel;
        private System.Windows.Forms.Button DeselectButton;
        private System.Windows.Forms.Label CategoryLabel;
        private System.Windows.Forms.ComboBox CategoryComboBox;
        private System.Windows.Forms.Label SubCatLabel;
        private System.Windows.Forms.ComboBox SubCatComboBox;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Read after the dialog closes: null means the user closed without adding, otherwise it
        /// holds the IDs that were checked when Add was pressed.
        /// </summary>
        public List<int> SelectedIDs
        {
            get { return mSelectedIDs; }
        }

        /// <summary>
        /// Read-only mode for a given list of products: checkboxes and all selection, search and
        /// filter controls are hidden, so nothing can be checked and any close leaves SelectedIDs
        /// null.
        /// </summary>
        public SulProductSelect(List<BrameviaProduct> pProducts)
        {
            InitializeComponent();

            this.Text = "Products Imported";
            // Stretches the list from its designer height of 534 over the space of the hidden
            // controls; starting at y 1, it ends at 591, just above the Close button at y 596.
            this.ProductListView.Height = 590;

            this.CategoryLabel.Visible = this.CategoryComboBox.Visible = this.SubCatComboBox.Visible
            = this.SubCatLabel.Visible = this.ProductListView.CheckBoxes = SelectAllButton.Visible
            = AddButton.Visible = SearchTextBox.Visible = SearchLabel.Visible = DeselectButton.Visible = false;

            ProductListView.BeginUpdate();
            ProductListView.Items.Clear();
            foreach ( BrameviaProduct product in pProducts )
            {
                ListViewItem item = new ListViewItem( product.Name );
                item.SubItems.Add( product.Description );
                // The tag holds the product ID as an int, the type that
                // ProductListView_ItemChecked unboxes.
                item.Tag = product.ProductID;
                this.ProductListView.Items.Add( item );
            }

            SulListViewSorterClass.SortListView( ProductListView, 0, SulListViewSorterClass.dataType.Text );
            ProductListView.EndUpdate();
        }

        /// <summary>
        /// Only records the exclusions; nothing is loaded here, so items appear only if the caller
        /// then calls a loader such as LoadNonAccomProdTypes.
        /// </summary>
        public SulProductSelect(List<int> pExclude)
        {
            InitializeComponent();

            if (pExclude != null)
                mExlude = pExclude;
        }

        /// <summary>
        /// mIsProductTypes is set before loading because loadProductTypes returns at once when it
        /// is false; the products branch loads without a storage-area filter.
        /// </summary>
        public SulProductSelect(List<int> pExclude, bool pIsProdTypes)
        {
            InitializeComponent();

            mIsProductTypes = pIsProdTypes;
            if (pExclude != null)
                mExlude = pExclude;

            if (pIsProdTypes)
            {
                this.Text = "Select Product Type(s)";

                loadProductTypes();
            }
            else
            {
                this.Text = "Select Product(s)";

                loadProducts( false );
            }
        }

        /// <summary>
        /// With pStockTake true and products rather than types, the category filters are loaded and
        /// shown; pShowAll false limits categories to those linked to the storage area. For
        /// example, (null, false, true, false, 7) checks categories against area 7 and calls
        /// loadProducts with true, while the default area of -1 calls it with false.
        /// </summary>
        public SulProductSelect( List<int> pExclude, bool pIsProdTypes, bool pStockTake, bool pShowAll, int pStorageAreaID = -1 )
        {
            InitializeComponent();

            mIsProductTypes = pIsProdTypes;
            if ( pExclude != null )
                mExlude = pExclude;

            mStockTake = pStockTake;

            mStorageAreaID = pStorageAreaID;

            if ( pIsProdTypes )
            {
                this.Text = "Select Product Type(s)";

                loadProductTypes();
            }
            else
            {
                this.Text = "Select Product(s)";

                if ( mStockTake )
                {
                    this.loadCategories( !pShowAll );
                    this.loadSubCategories();
                    this.CategoryComboBox.Visible = SubCatComboBox.Visible
                    = this.CategoryLabel.Visible = this.SubCatLabel.Visible = true;

                }
                loadProducts( mStockTake && mStorageAreaID > 0 );
            }
        }

        /// <summary>
        /// Fills the category combo with an '&lt; ALL &gt;' entry of ID -1, then each qualifying
        /// type; with pCheckStorageArea true, each type must also pass
        /// SdlCache.IsCategoryAndStorageLinkedToTerminal for mStorageAreaID.
        /// </summary>
        private void loadCategories( bool pCheckStorageArea )
        {
            this.CategoryComboBox.BeginUpdate();
            this.CategoryComboBox.Items.Clear();

            SdlCache.ComboStruct combo = new SdlCache.ComboStruct { mDesc = "< ALL >", mID = -1 };
            this.CategoryComboBox.Items.Add( combo );
            foreach ( BrameviaProductType type in SdlCache.ProductTypes )
            {
                // Keeps only active types of kind SubCategory whose ID is at least 1000; a type
                // with ID 999 is skipped even when active.
                if ( !( type.IsActive && type.ProductTypeType == ProductTypeTypes.SubCategory ) || type.ProductTypeID < 1000 )
                    continue;

                if ( pCheckStorageArea )
                {
                    if ( !SdlCache.IsCategoryAndStorageLinkedToTerminal( type.ProductTypeID, mStorageAreaID ) )
                        continue;
                }

                combo = new SdlCache.ComboStruct { mDesc = type.Name, mID = type.ProductTypeID };
                this.CategoryComboBox.Items.Add( combo );
            }

            // Sorted is turned on after every item is added, so the '< ALL >' entry is sorted
            // along with the category entries.
            this.CategoryComboBox.Sorted = true;
            this.CategoryComboBox.EndUpdate();

            // Choosing '< ALL >' by text while mIgnore is raised stops
            // CategoryComboBox_SelectedIndexChanged from reloading sub-categories and products in
            // the middle of a constructor.
            this.mIgnore = true;
            this.CategoryComboBox.Text = "< ALL >";
            this.mIgnore = false;
        }

        /// <summary>
        /// Stock-control mode: when pStockControl is false nothing is loaded, and the designer
        /// title and hidden filters stay as they are.
        /// </summary>
        public SulProductSelect(bool pStockControl, bool pGoodsReceived, List<int> pExcludeIDs)
        {
            InitializeComponent();
            mStockControl = pStockControl;
            mGoodsReceived = pGoodsReceived;
            mExlude = pExcludeIDs;

            if (mStockControl)
            {
                this.Text = "Select Product(s)";

                this.loadCategories( false );
                this.loadSubCategories();
                this.loadProducts( false );
                this.CategoryLabel.Visible = this.CategoryComboBox.Visible = SubCatComboBox.Visible
                = this.SubCatLabel.Visible = true;
            }
        }

        /// <summary>
        /// Public loader that replaces the list with active SubCategory types not in mExlude;
        /// unlike loadCategories it has no ID threshold, and unlike loadProductTypes it does not
        /// depend on mIsProductTypes.
        /// </summary>
        public void LoadNonAccomProdTypes()
        {
            ProductListView.BeginUpdate();
            ProductListView.Items.Clear();

            foreach (BrameviaProductType type in SdlCache.ProductTypes)
            {
                if (type.IsActive)
                {
                    if (type.ProductTypeType == ProductTypeTypes.SubCategory)
                    {
                        if (mExlude.Contains(type.ProductTypeID))
                            continue;

                        ListViewItem item = new ListViewItem(type.Name);
                        item.SubItems.Add(type.Description);
                        item.Tag = type.ProductTypeID;
                        this.ProductListView.Items.Add(item);
                    }
                }
            }

            SulListViewSorterClass.SortListView( ProductListView, 0, SulListViewSorterClass.dataType.Text );
            ProductListView.EndUpdate();
        }

        /// <summary>
        /// Fills the list with active Accomodation and GolfCourse types not in mExlude, each tagged
        /// with its type ID; does nothing outside product-type mode.
        /// </summary>
        private void loadProductTypes()
        {
            if (!mIsProductTypes)
                return;

            ProductListView.BeginUpdate();
            ProductListView.Items.Clear();

            foreach (BrameviaProductType type in SdlCache.ProductTypes)
            {
                if (type.IsActive)
                {
                    if ( type.ProductTypeType == ProductTypeTypes.Accomodation || type.ProductTypeType == ProductTypeTypes.GolfCourse)
                    {
                        if (mExlude.Contains(type.ProductTypeID))
                            continue;

                        ListViewItem item = new ListViewItem(type.Name);
                        item.SubItems.Add(type.Description);
                        item.Tag = type.ProductTypeID;
                        this.ProductListView.Items.Add(item);
                    }
                }
            }

            SulListViewSorterClass.SortListView( ProductListView, 0, SulListViewSorterClass.dataType.Text );
            ProductListView.EndUpdate();
        }

        /// <summary>
        /// Clears the result before closing; OnFormClosing would do the same, because mAdded is
        /// still false.
        /// </summary>
        private void CancelButton_Click(object sender, EventArgs e)
        {
            mSelectedIDs = null;

            this.Close();
        }

        /// <summary>
        /// Refuses to close while nothing is checked; otherwise it marks the close as an Add, so
        /// OnFormClosing keeps mSelectedIDs.
        /// </summary>
        private void AddButton_Click(object sender, EventArgs e)
        {
            if (mSelectedIDs.Count <= 0)
            {
                MessageBox.Show(this, "Select at least 1 product !", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }

            mAdded = true;
            this.Close();
        }

        protected override void OnFormClosing( FormClosingEventArgs e )
        {
            // The base call runs the FormClosing handlers first, so a handler that sets e.Cancel
            // keeps the form open and the selection untouched.
            base.OnFormClosing( e );

            // Any close other than through Add tells the caller nothing was added.
            if ( !e.Cancel && !mAdded )
                mSelectedIDs = null;
        }

        /// <summary>
        /// Setting Checked raises ItemChecked, so mSelectedIDs is updated through
        /// ProductListView_ItemChecked rather than here.
        /// </summary>
        private void SelectAllButton_Click( object sender, EventArgs e )
        {
            foreach ( ListViewItem item in this.ProductListView.Items )
                item.Checked = true;
        }

        private void SearchTextBox_TextChanged( object sender, EventArgs e )
        {
            // Any non-empty text goes to the text overload after trimming, so '  ' searches for an
            // empty string; only text that is truly empty falls back to loadProducts(false).
            if ( SearchTextBox.Text.Length > 0 )
                this.loadProducts( SearchTextBox.Text.Trim() );
            else
                this.loadProducts( false );
        }

        private void DeselectButton_Click( object sender, EventArgs e )
        {
            foreach ( ListViewItem item in this.ProductListView.Items )
                item.Checked = false;
        }

        private void ProductListView_ColumnClick( object sender, ColumnClickEventArgs e )
        {
            SulListViewSorterClass.SortListView( sender, e.Column, SulListViewSorterClass.dataType.Text );
        }

        /// <summary>
        /// Adds the tag ID when an item is checked and removes one copy when it is unchecked; Tag
        /// must be a boxed int, or the cast throws.
        /// </summary>
        private void ProductListView_ItemChecked( object sender, ItemCheckedEventArgs e )
        {
            if ( mIgnore )
                return;

            if ( e.Item.Checked )
                mSelectedIDs.Add( (int) e.Item.Tag );
            else
                mSelectedIDs.Remove( (int) e.Item.Tag );
        }

        /// <summary>
        /// A new category first reloads sub-categories, then reloads products with the search text
        /// as typed, not trimmed.
        /// </summary>
        private void CategoryComboBox_SelectedIndexChanged( object sender, EventArgs e )
        {
            if ( mIgnore )
                return;

            this.loadSubCategories();
            this.loadProducts( SearchTextBox.Text );
        }

        /// <summary>
        /// Reloads products for the new sub-category using the current search text, unless the
        /// change was made by the code itself.
        /// </summary>
        private void SubCatComboBox_SelectedIndexChanged( object sender, EventArgs e )
        {
            if ( mIgnore )
                return;

            this.loadProducts( SearchTextBox.Text );
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Disposes the designer components only on an explicit Dispose, not from the
            // finalizer.
            if ( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Designer layout: the list starts with checkboxes, the category controls start hidden,
        /// and equal minimum and maximum sizes fix the dialog at 388 by 663.
        /// </summary>
        private void InitializeComponent()
        {
            this.ProductListView = new System.Windows.Forms.ListView();
            this.ProdName = new System.Windows.Forms.ColumnHeader();
            this.ProdDescription = new System.Windows.Forms.ColumnHeader();
            this.ButtonClose = new System.Windows.Forms.Button();
            this.AddButton = new System.Windows.Forms.Button();
            this.SelectAllButton = new System.Windows.Forms.Button();
            this.SearchTextBox = new System.Windows.Forms.TextBox();
            this.SearchLabel = new System.Windows.Forms.Label();
            this.DeselectButton = new System.Windows.Forms.Button();
            this.CategoryLabel = new System.Windows.Forms.Label();
            this.CategoryComboBox = new System.Windows.Forms.ComboBox();
            this.SubCatLabel = new System.Windows.Forms.Label();
            this.SubCatComboBox = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // ProductListView
            // 
            this.ProductListView.AllowColumnReorder = true;
            this.ProductListView.CheckBoxes = true;
            this.ProductListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.ProdName,
            this.ProdDescription});
            this.ProductListView.FullRowSelect = true;
            this.ProductListView.GridLines = true;
            this.ProductListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.ProductListView.Location = new System.Drawing.Point(12, 1);
            this.ProductListView.Name = "ProductListView";
            this.ProductListView.Size = new System.Drawing.Size(361, 534);
            this.ProductListView.TabIndex = 17;
            this.ProductListView.UseCompatibleStateImageBehavior = false;
            this.ProductListView.View = System.Windows.Forms.View.Details;
            this.ProductListView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.ProductListView_ColumnClick);
            this.ProductListView.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.ProductListView_ItemChecked);
            // 
            // ProdName
            // 
            this.ProdName.Text = "Products";
            this.ProdName.Width = 150;
            // 
            // ProdDescription
            // 
            this.ProdDescription.Text = "Descriptions";
            this.ProdDescription.Width = 185;
            // 
            // ButtonClose
            // 
            this.ButtonClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ButtonClose.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ButtonClose.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.ButtonClose.Location = new System.Drawing.Point(293, 596);
            this.ButtonClose.Name = "ButtonClose";
            this.ButtonClose.Size = new System.Drawing.Size(80, 25);
            this.ButtonClose.TabIndex = 18;
            this.ButtonClose.Text = "Close";
            this.ButtonClose.Click += new System.EventHandler(this.CancelButton_Click);
            // 
            // AddButton
            // 
            this.AddButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.AddButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.AddButton.Location = new System.Drawing.Point(293, 568);
            this.AddButton.Name = "AddButton";
            this.AddButton.Size = new System.Drawing.Size(80, 25);
            this.AddButton.TabIndex = 19;
            this.AddButton.Text = "Add";
            this.AddButton.Click += new System.EventHandler(this.AddButton_Click);
            // 
            // SelectAllButton
            // 
            this.SelectAllButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.SelectAllButton.Location = new System.Drawing.Point(11, 596);
            this.SelectAllButton.Name = "SelectAllButton";
            this.SelectAllButton.Size = new System.Drawing.Size(80, 25);
            this.SelectAllButton.TabIndex = 20;
            this.SelectAllButton.Text = "Select All";
            this.SelectAllButton.UseVisualStyleBackColor = true;
            this.SelectAllButton.Click += new System.EventHandler(this.SelectAllButton_Click);
            // 
            // SearchTextBox
            // 
            this.SearchTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.SearchTextBox.Location = new System.Drawing.Point(72, 568);
            this.SearchTextBox.Name = "SearchTextBox";
            this.SearchTextBox.Size = new System.Drawing.Size(105, 20);
            this.SearchTextBox.TabIndex = 21;
            this.SearchTextBox.TextChanged += new System.EventHandler(this.SearchTextBox_TextChanged);
            // 
            // SearchLabel
            // 
            this.SearchLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.SearchLabel.AutoSize = true;
            this.SearchLabel.Location = new System.Drawing.Point(19, 571);
            this.SearchLabel.Name = "SearchLabel";
            this.SearchLabel.Size = new System.Drawing.Size(47, 13);
            this.SearchLabel.TabIndex = 22;
            this.SearchLabel.Text = "Search :";
            // 
            // DeselectButton
            // 
            this.DeselectButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.DeselectButton.Location = new System.Drawing.Point(97, 596);
            this.DeselectButton.Name = "DeselectButton";
            this.DeselectButton.Size = new System.Drawing.Size(80, 25);
            this.DeselectButton.TabIndex = 23;
            this.DeselectButton.Text = "Deselect All";
            this.DeselectButton.UseVisualStyleBackColor = true;
            this.DeselectButton.Click += new System.EventHandler(this.DeselectButton_Click);
            // 
            // CategoryLabel
            // 
            this.CategoryLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.CategoryLabel.AutoSize = true;
            this.CategoryLabel.Location = new System.Drawing.Point(11, 544);
            this.CategoryLabel.Name = "CategoryLabel";
            this.CategoryLabel.Size = new System.Drawing.Size(55, 13);
            this.CategoryLabel.TabIndex = 25;
            this.CategoryLabel.Text = "Category :";
            this.CategoryLabel.Visible = false;
            // 
            // CategoryComboBox
            // 
            this.CategoryComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.CategoryComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CategoryComboBox.FormattingEnabled = true;
            this.CategoryComboBox.Location = new System.Drawing.Point(72, 541);
            this.CategoryComboBox.Name = "CategoryComboBox";
            this.CategoryComboBox.Size = new System.Drawing.Size(105, 21);
            this.CategoryComboBox.TabIndex = 24;
            this.CategoryComboBox.Visible = false;
            this.CategoryComboBox.SelectedIndexChanged += new System.EventHandler(this.CategoryComboBox_SelectedIndexChanged);
            // 
            // SubCatLabel
            // 
            this.SubCatLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.SubCatLabel.AutoSize = true;
            this.SubCatLabel.Location = new System.Drawing.Point(183, 544);
            this.SubCatLabel.Name = "SubCatLabel";
            this.SubCatLabel.Size = new System.Drawing.Size(77, 13);
            this.SubCatLabel.TabIndex = 27;
            this.SubCatLabel.Text = "Sub Category :";
            this.SubCatLabel.Visible = false;
            // 
            // SubCatComboBox
            // 
            this.SubCatComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.SubCatComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.SubCatComboBox.FormattingEnabled = true;
            this.SubCatComboBox.Location = new System.Drawing.Point(264, 541);
            this.SubCatComboBox.Name = "SubCatComboBox";
            this.SubCatComboBox.Size = new System.Drawing.Size(109, 21);
            this.SubCatComboBox.TabIndex = 26;
            this.SubCatComboBox.Visible = false;
            this.SubCatComboBox.SelectedIndexChanged += new System.EventHandler(this.SubCatComboBox_SelectedIndexChanged);
            // 
            // SulProductSelect
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(382, 635);
            this.Controls.Add(this.SubCatLabel);
            this.Controls.Add(this.SubCatComboBox);
            this.Controls.Add(this.CategoryLabel);
            this.Controls.Add(this.CategoryComboBox);
            this.Controls.Add(this.DeselectButton);
            this.Controls.Add(this.SearchTextBox);
            this.Controls.Add(this.AddButton);
            this.Controls.Add(this.ButtonClose);
            this.Controls.Add(this.SelectAllButton);
            this.Controls.Add(this.ProductListView);
            this.Controls.Add(this.SearchLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(388, 663);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(388, 663);
            this.Name = "SulProductSelect";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Select";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
