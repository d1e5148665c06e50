/*
 * Edits products. The base form lays out labelled boxes and fills them from the product. On Save
 * it copies them back through readProduct, saves through the server, records an activity and
 * reloads the product cache. The derived form for smaller units of a master product locks the
 * category, measurement, cost and stock boxes and recomputes the cost from the quantity with
 * UnitCost; its own readProduct adds the master link. mRow is shared layout state: each addRow
 * call moves it down, and the constructor places the buttons and sizes the window from its final
 * value, so all rows must be added before that.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Enums;

namespace SulUtils
{
    /// <summary>
    /// Product editor: a new product (a recipe when pIsRecipe) or the given one. Save writes it
    /// through the server and reloads the product cache; NewAddedProductID then holds a new
    /// product's ID.
    /// </summary>
    public class SuhProduct : FormTemplate
    {
        protected readonly TextBox NameTextBox = new TextBox();
        protected readonly TextBox DescriptionTextBox = new TextBox();
        protected readonly ComboBox CategoryComboBox = new ComboBox();
        protected readonly TextBox PriceTextBox = new TextBox();
        protected readonly TextBox CostTextBox = new TextBox();
        protected readonly ComboBox MeasurementComboBox = new ComboBox();
        protected readonly TextBox QuantityTextBox = new TextBox();
        protected readonly CheckBox StockCheckBox = new CheckBox { Text = "Stock item" };
        protected readonly CheckBox TaxableCheckBox = new CheckBox { Text = "Taxable" };
        protected readonly CheckBox ActiveCheckBox = new CheckBox { Text = "Active" };
        protected BrameviaProduct mProduct;
        /// <summary>
        /// True when no product was passed; it decides the window title, the activity wording and
        /// whether NewAddedProductID is set.
        /// </summary>
        private readonly bool mIsNew;
        /// <summary>
        /// Running vertical position for addRow, in pixels.
        /// </summary>
        private int mRow;

        public int NewAddedProductID { get; private set; }

        public SuhProduct(bool pIsRecipe) : this(null, pIsRecipe) { }

        public SuhProduct(BrameviaProduct pProduct) : this(pProduct, pProduct != null && pProduct.IsRecipe) { }

        private SuhProduct(BrameviaProduct pProduct, bool pIsRecipe)
        {
            // Stays -1 unless a new product is saved, so callers can tell a closed dialog from one
            // that added a product.
            NewAddedProductID = -1;
            mIsNew = pProduct == null;
            // A new product starts from the server's empty product and is made active and taxable
            // by default.
            mProduct = pProduct ?? SdlDB.DBServer.LoadProduct2();
            if (mIsNew)
            {
                mProduct.IsRecipe = pIsRecipe;
                mProduct.IsActive = mProduct.IsTaxable = true;
            }
            Text = (mIsNew ? "New " : "Edit ") + (pIsRecipe ? "Recipe" : "Product");
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = MinimizeBox = false;
            addRow("Name :", NameTextBox);
            addRow("Description :", DescriptionTextBox);
            addRow("Category :", CategoryComboBox);
            addRow("Selling price (incl.) :", PriceTextBox);
            addRow("Cost price (excl.) :", CostTextBox);
            addRow("Measured by :", MeasurementComboBox);
            addRow("Quantity per unit :", QuantityTextBox);
            addRow("", StockCheckBox);
            addRow("", TaxableCheckBox);
            addRow("", ActiveCheckBox);
            CategoryComboBox.DropDownStyle = MeasurementComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            // Only active categories with an ID of 1000 or more that are neither accommodation nor
            // conference are offered. A product whose type is not among them opens with no
            // category selected, and readProduct refuses to save until one is chosen.
            foreach (BrameviaProductType t in SdlCache.ProductTypes.Where(t => t.IsActive && t.ProductTypeID >= 1000 && !t.IsAccommodation && !t.IsConference).OrderBy(t => t.Name))
            {
                CategoryComboBox.Items.Add(new SdlCache.ComboStruct { mID = t.ProductTypeID, mDesc = t.Name });
                if (t.ProductTypeID == mProduct.ProductTypeID) CategoryComboBox.SelectedIndex = CategoryComboBox.Items.Count - 1;
            }
            MeasurementComboBox.Items.AddRange(new object[] { "Units", "Weight (mg)", "Volume (ml)" });
            // The list index is used as MeasurementTypeID (0 units, 1 weight, 2 volume), and
            // readProduct writes the index back. An ID outside 0 to 2, say 5, shows as volume and
            // is saved as 2.
            MeasurementComboBox.SelectedIndex = Math.Max(0, Math.Min(2, mProduct.MeasurementTypeID));
            NameTextBox.MaxLength = SdlCache.UIColumnLength("SdlProducts", "Name");
            NameTextBox.Text = mProduct.Name ?? "";
            DescriptionTextBox.Text = mProduct.Description ?? "";
            PriceTextBox.Text = mProduct.Price.ToString("0.00");
            CostTextBox.Text = mProduct.CostPrice.ToString("0.00");
            QuantityTextBox.Text = mProduct.SalesQuantity.ToString("0.####");
            StockCheckBox.Checked = mProduct.IsStockItem;
            TaxableCheckBox.Checked = mProduct.IsTaxable;
            ActiveCheckBox.Checked = mProduct.IsActive;
            // Recipes cannot have their cost price edited here; the box still holds the stored
            // value, which readProduct copies back.
            CostTextBox.Enabled = !mProduct.IsRecipe;
            // With the ten rows added mRow is 300, so the buttons sit at 308 and the client area
            // is 348 high.
            Button save = new Button { Text = "Save", Size = new Size(80, 28), Location = new Point(178, mRow + 8) };
            Button close = new Button { Text = "Close", Size = new Size(80, 28), Location = new Point(264, mRow + 8), DialogResult = DialogResult.Cancel };
            save.Click += SaveButton_Click;
            Controls.Add(save);
            Controls.Add(close);
            CancelButton = close;
            ClientSize = new Size(356, mRow + 48);
        }

        /// <summary>
        /// Each row takes 30 pixels: an 8-pixel gap, then the 22-pixel control, with its label 3
        /// pixels lower to line up the text, at fixed left positions of 12 and 156.
        /// </summary>
        protected void addRow(string pText, Control pControl)
        {
            mRow += 8;
            Controls.Add(new Label { Text = pText, Location = new Point(12, mRow + 3), Size = new Size(140, 20) });
            pControl.SetBounds(156, mRow, 188, 22);
            Controls.Add(pControl);
            mRow += 22;
        }

        /// <summary>
        /// Text that does not parse as a decimal in the current culture, including an empty box,
        /// counts as 0, and both the checks and the saved values see that 0.
        /// </summary>
        protected static decimal amount(TextBox pBox)
        {
            decimal d;
            return decimal.TryParse(pBox.Text, out d) ? d : 0;
        }

        /// <summary>Copies the boxes onto the product; false, with a message, when one is wrong.</summary>
        protected virtual bool readProduct()
        {
            if (NameTextBox.Text.Trim().Length == 0 || !(CategoryComboBox.SelectedItem is SdlCache.ComboStruct))
            {
                MessageBox.Show(this, "Please enter a name and choose a category.", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }
            // A quantity per unit is required only when the product is measured by weight or
            // volume; for units it may be 0.
            if (MeasurementComboBox.SelectedIndex > 0 && amount(QuantityTextBox) <= 0)
            {
                MessageBox.Show(this, "Please enter the quantity in one unit.", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }
            mProduct.Name = NameTextBox.Text.Trim();
            mProduct.Description = DescriptionTextBox.Text.Trim();
            mProduct.ProductTypeID = ((SdlCache.ComboStruct)CategoryComboBox.SelectedItem).mID;
            mProduct.Price = amount(PriceTextBox);
            mProduct.CostPrice = amount(CostTextBox);
            mProduct.MeasurementTypeID = MeasurementComboBox.SelectedIndex;
            mProduct.SalesQuantity = amount(QuantityTextBox);
            mProduct.IsStockItem = StockCheckBox.Checked;
            mProduct.IsTaxable = TaxableCheckBox.Checked;
            mProduct.IsActive = ActiveCheckBox.Checked;
            return true;
        }

        private void SaveButton_Click(object sender, EventArgs e)
        {
            if (!readProduct()) return;
            // The product is passed by reference; its ProductID after the call is what
            // NewAddedProductID records.
            if (!SdlDB.DBServer.SaveProduct(ref mProduct))
            {
                MessageBox.Show(this, "Could not save " + mProduct.Name, "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            if (mIsNew) NewAddedProductID = mProduct.ProductID;
            SdlDB.DBServer.AddActivity("User " + (mIsNew ? "added" : "changed") + " product " + mProduct.Name, ActivityCategory.ApplicationChange, -1, SdlCache.ActiveUserID);
            // Reloading the cache lets other forms that read SdlCache.Products see the saved
            // product.
            SdlCache.Products = SdlDB.DBServer.LoadAllProducts();
            Close();
        }
    }

    /// <summary>
    /// Editor of a product sold in smaller units of a master product (a glass of a bottle): its
    /// cost follows from its share of the master's last cost price.
    /// </summary>
    public class SmallUnitProducts : SuhProduct
    {
        /// <summary>
        /// Null when pMasterProductID is not in the cache; the cost then stays 0 and readProduct
        /// keeps the product's existing master link.
        /// </summary>
        private readonly BrameviaProduct mMaster;
        private readonly decimal mMasterCostPrice;

        /// <summary>
        /// An ID missing from the cache gives a null product, so the base constructor treats it as
        /// a new one.
        /// </summary>
        public SmallUnitProducts(int pProductID, int pMasterProductID, decimal pMasterCostPrice) : base(SdlCache.GetProduct(pProductID))
        {
            mMaster = SdlCache.GetProduct(pMasterProductID);
            mMasterCostPrice = pMasterCostPrice;
            Text = "Smaller Unit" + (mMaster != null ? " of " + mMaster.Name : "");
            CategoryComboBox.Enabled = MeasurementComboBox.Enabled = CostTextBox.Enabled = StockCheckBox.Enabled = false;
            // Attached after the base constructor filled QuantityTextBox, so the cost is worked
            // out once more below for the initial value. After that, every edit of the quantity
            // updates the cost. Because the base readProduct reads CostTextBox, the computed cost
            // is what gets saved.
            QuantityTextBox.TextChanged += (s, e) => CostTextBox.Text = UnitCost(mMaster, amount(QuantityTextBox), mMasterCostPrice).ToString("0.00");
            CostTextBox.Text = UnitCost(mMaster, mProduct.SalesQuantity, mMasterCostPrice).ToString("0.00");
        }

        /// <summary>
        /// The cost of pQuantity (ml or mg) of the master: per litre or kg for a bulk master, else
        /// as a share of the master's own quantity; 0 when that is unknown.
        /// </summary>
        public static decimal UnitCost(BrameviaProduct pMaster, decimal pQuantity, decimal pMasterCostPrice)
        {
            // A bulk master costing 120.00 per litre gives 250 ml at 250 / 1000 * 120 = 30.00. A
            // bulk master by weight divides mg by 1 000 000, and any other bulk master gives 0. A
            // non-bulk master of quantity 750 costing 90.00 gives 125 at 125 / 750 * 90 = 15.00.
            if (pMaster == null || pQuantity <= 0) return 0;
            if (pMaster.IsBulkProduct)
                return pMaster.MeasurementTypeID == (int)MeasurementTypes.Volume ? pQuantity / 1000 * pMasterCostPrice
                     : pMaster.MeasurementTypeID == (int)MeasurementTypes.Weight ? pQuantity / 1000000 * pMasterCostPrice : 0;
            return pMaster.SalesQuantity > 0 ? pQuantity / pMaster.SalesQuantity * pMasterCostPrice : 0;
        }

        protected override bool readProduct()
        {
            if (!base.readProduct()) return false;
            // The product is marked as a smaller unit and linked to the master only after the base
            // checks pass; a failed check leaves these fields untouched.
            mProduct.IsSmallProduct = true;
            mProduct.MasterProductID = mMaster != null ? mMaster.ProductID : mProduct.MasterProductID;
            return true;
        }
    }
}
