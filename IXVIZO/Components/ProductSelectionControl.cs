/*
 * Lets the user tick products from the shared LanteLio.Products.mProducts list, and reports the
 * ticked product codes. initialise sets the group box font, then loadProducts rebuilds the list
 * view items, storing each code in Tag and ticking those in the handled list. SelectedProducts
 * calls getSelectedProducts, which rebuilds mSelectedProducts from the Tag values of the checked
 * items. The controls exist only after InitializeComponent runs in the constructor, so initialise
 * must follow construction.
 */
namespace IXVIZO.Components
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Linq;

    public class ProductSelectionControl : UserControl
    {
        private IContainer components;
        private GroupBox ProductsGroupBox;
        private ListView ProductListView;

        private List<string> mSelectedProducts = new List<string>();
        /// <summary>
        /// Each read builds a new list from the ticked items, so a list returned earlier does not
        /// follow later ticks.
        /// </summary>
        public List<string> SelectedProducts
        {
            get
            {
                getSelectedProducts();
                return mSelectedProducts;
            }
        }

        public ProductSelectionControl()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Call after construction to fill the list; calling again reloads it and resets the ticks
        /// to pHandledProducts.
        /// </summary>
        public void initialise(List<string> pHandledProducts, bool pIsBold = true)
        {
            Font tGroupBoxFontNew;
            // The font starts as Regular and is replaced with Bold when pIsBold is true; for
            // example, initialise(codes, false) keeps the group box's current family and size but
            // in Regular.
            tGroupBoxFontNew = new Font(ProductsGroupBox.Font.FontFamily, ProductsGroupBox.Font.Size, FontStyle.Regular);
            if (pIsBold) 
                tGroupBoxFontNew = new Font(ProductsGroupBox.Font.FontFamily, ProductsGroupBox.Font.Size, FontStyle.Bold);

           ProductsGroupBox.Font = tGroupBoxFontNew;

            loadProducts(pHandledProducts);
        }

        private void loadProducts(List<string> pHandledProducts)
        {
            // BeginUpdate stops repainting while items are added, and the EndUpdate call at the
            // end repaints the list once.
            ProductListView.BeginUpdate();
            // Clear list view prior to loading
            ProductListView.Items.Clear();
            ProductListView.ShowItemToolTips = true;

            // With no product list loaded the view is left empty.
            if (LanteLio.Products.mProducts != null)
            {
                ListViewItem tItm;
                foreach (LanteLio.Product tProduct in LanteLio.Products.mProducts)
                {
                    tItm = new ListViewItem(tProduct.ProductCode);
                    // The code is kept in Tag because getSelectedProducts reads codes back from
                    // Tag, not from the item text.
                    tItm.Tag = tProduct.ProductCode;
                    tItm.ToolTipText = tProduct.Description;
                    ProductListView.Items.Add(tItm);

                    // A null pHandledProducts leaves every box unticked; matching uses ordinary
                    // string equality, so case must match.
                    if (pHandledProducts != null && pHandledProducts.Contains(tProduct.ProductCode))
                    {
                        // The last item is the one just added.
                        ProductListView.Items[ProductListView.Items.Count - 1].Checked = true;
                    }
                }
            }
            ProductListView.EndUpdate();
        }

        private void getSelectedProducts()
        {
            mSelectedProducts = new List<string>();
            if (ProductListView.CheckedItems.Count >= 0)
            {
                // Codes come back in list order: with items A, B and C where A and C are ticked,
                // the result is A then C.
                foreach (int i in Enumerable.Range(0, ProductListView.CheckedItems.Count))
                {
                    mSelectedProducts.Add(ProductListView.CheckedItems[i].Tag.ToString());
                }
            }
        }

    #region Windows Control Described
        /// <summary>
        /// The designer container is disposed only when disposing is true, and the base class then
        /// releases the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The group box and list view are anchored on all four sides, so both stretch when the
        /// control is resized; CheckBoxes with View.List gives one tickable entry per product code.
        /// </summary>
        private void InitializeComponent()
        {
            this.ProductsGroupBox = new System.Windows.Forms.GroupBox();
            this.ProductListView = new System.Windows.Forms.ListView();
            this.ProductsGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // ProductsGroupBox
            // 
            this.ProductsGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right;
            this.ProductsGroupBox.Controls.Add(this.ProductListView);
            this.ProductsGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ProductsGroupBox.Location = new System.Drawing.Point(3, 3);
            this.ProductsGroupBox.Name = "ProductsGroupBox";
            this.ProductsGroupBox.Size = new System.Drawing.Size(571, 310);
            this.ProductsGroupBox.TabIndex = 0;
            this.ProductsGroupBox.TabStop = false;
            // 
            // ProductListView
            // 
            this.ProductListView.AccessibleRole = System.Windows.Forms.AccessibleRole.List;
            this.ProductListView.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right;
            this.ProductListView.CheckBoxes = true;
            this.ProductListView.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ProductListView.LabelWrap = false;
            this.ProductListView.Location = new System.Drawing.Point(8, 14);
            this.ProductListView.Margin = new System.Windows.Forms.Padding(5);
            this.ProductListView.Name = "ProductListView";
            this.ProductListView.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.ProductListView.Size = new System.Drawing.Size(555, 288);
            this.ProductListView.TabIndex = 90;
            // Size of each tile in List Layout
            this.ProductListView.TileSize = new System.Drawing.Size(50, 10);
            this.ProductListView.UseCompatibleStateImageBehavior = false;
            this.ProductListView.View = System.Windows.Forms.View.List;
            // 
            // ProductSelectionControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.ProductsGroupBox);
            this.Name = "ProductSelectionControl";
            this.Size = new System.Drawing.Size(577, 316);
            this.ProductsGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    #endregion
    }
}
