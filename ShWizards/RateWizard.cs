/*
 * Edits the venue's rate names and their prices in one dialog, with the list of rates on the left
 * and the chosen rate's fields and a price grid on the right. Choosing a rate in the list, or
 * pressing New, goes through showRate, which fills the fields and reads this month's stored prices
 * to show today's value. Save first writes the rate itself; only once it has an id are the filled
 * grid rows written as prices over the chosen number of months. The cached rate list is then
 * updated, and the list is reloaded with the saved rate selected. The same form serves room rates,
 * product rates and packages, chosen by two flags fixed at construction.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using ShSkins;

namespace ShWizards
{
    /// <summary>
    /// The venue's rates: each rate's name and whether it is active, and its prices, of the room types for the
    /// accommodation rates (pAccommodation) or of the other products. A price given is set for each day of
    /// the months chosen from this month on; the price shown is today's. PackageWizard adds what a package
    /// holds.
    /// </summary>
    public class RateWizard : FormTemplate
    {
        /// <summary>
        /// Set once in the constructor; the layout, the lists and the price rows all branch on
        /// these two flags.
        /// </summary>
        private readonly bool mAccommodation, mPackages;
        /// <summary>
        /// The rate shown in the editor. Save changes this same object and passes it to the server,
        /// so a new rate made by the New button is the object that receives its id.
        /// </summary>
        private BrameviaRateName mRate;
        private ListView RatesList, ProductsList;
        private TextBox NameText, DetailsText;
        private CheckBox ActiveCheck, MonthRateCheck;
        private DataGridView PricesGrid;
        private NumericUpDown MonthsNumber;
        private Label MessageLabel;

        public RateWizard(bool pAccommodation) : this(pAccommodation, false)
        {
        }

        /// <summary>
        /// The flags must be set before InitializeComponent because the layout branches on them,
        /// and loadRates needs the controls already built.
        /// </summary>
        internal RateWizard(bool pAccommodation, bool pPackages)
        {
            mAccommodation = pAccommodation;
            mPackages = pPackages;
            InitializeComponent();
            // -1 matches no rate id, so loadRates falls back to selecting the first rate listed.
            loadRates(-1);
        }

        /// <summary>
        /// In the packages layout the price grid starts lower, at top 208, and its height is 360
        /// minus top, so it is 152 high instead of 320. This leaves room above it for the details
        /// box and the checked product list.
        /// </summary>
        private void InitializeComponent()
        {
            Skin.Dialog(this, mPackages ? "Packages" : mAccommodation ? "Room rates" : "Product rates", 700, 470);
            RatesList = Skin.List(this, "RatesList", 10, 10, 200, 380, (mPackages ? "Package" : "Rate") + ":130", "Active:50");
            RatesList.SelectedIndexChanged += delegate { BrameviaRateName r = Skin.Selected<BrameviaRateName>(RatesList); if (r != null) showRate(r); };
            Skin.Button(this, "NewButton", "New", 10, 398, delegate { showRate(new BrameviaRateName { RateNameID = -1, IsActive = true, IsMonthRate = !mPackages, IsPackage = mPackages, ProductIDs = new List<int>() }); });
            Skin.Label(this, "Name", 220, 10, 60);
            NameText = Skin.Text(this, "NameText", 280, 10, 220);
            ActiveCheck = Skin.Put(this, new CheckBox(), "ActiveCheck", 510, 10, 70);
            ActiveCheck.Text = "Active";
            MonthRateCheck = Skin.Put(this, new CheckBox(), "MonthRateCheck", 585, 10, 110);
            MonthRateCheck.Text = "Rates by month";
            MonthRateCheck.Visible = !mPackages;
            int top = 40;
            if (mPackages)
            {
                Skin.Label(this, "Details", 220, 40, 60);
                DetailsText = Skin.Text(this, "DetailsText", 280, 40, 410);
                Skin.Label(this, "What the package holds", 220, 70, 200);
                ProductsList = Skin.List(this, "ProductsList", 220, 90, 470, 110, "Product:200", "Product type:200");
                ProductsList.CheckBoxes = true;
                foreach (BrameviaProduct p in products(false)) Skin.Row(ProductsList, p, p.Name, SdlCache.GetProductTypesName(p.ProductTypeID));
                top = 208;
            }
            Skin.Label(this, mAccommodation ? "Price a night of each room type" : "Price of each product", 220, top, 300);
            PricesGrid = Skin.Put(this, new DataGridView(), "PricesGrid", 220, top + 22, 470, 360 - top);
            PricesGrid.BackgroundColor = SystemColors.Window;
            PricesGrid.AllowUserToAddRows = PricesGrid.AllowUserToDeleteRows = PricesGrid.RowHeadersVisible = false;
            PricesGrid.Columns.Add("Name", mAccommodation ? "Room type" : "Product");
            PricesGrid.Columns.Add("Today", "Today");
            PricesGrid.Columns.Add("NewPrice", "New price");
            PricesGrid.Columns[0].Width = 200;
            PricesGrid.Columns[0].ReadOnly = PricesGrid.Columns[1].ReadOnly = true;
            Skin.Label(this, "New prices for", 220, 392, 90);
            MonthsNumber = Skin.Number(this, "MonthsNumber", 310, 392, 12, 0, 60);
            MonthsNumber.Minimum = 1;
            Skin.Label(this, "months from this month", 395, 392, 200);
            MessageLabel = Skin.Label(this, "", 220, 414, 470);
            MessageLabel.Name = "MessageLabel";
            MessageLabel.ForeColor = Color.Firebrick;
            Skin.Button(this, "SaveButton", "Save", 500, 436, new EventHandler(SaveButton_Click));
            Button close = Skin.Button(this, "CloseButton", "Close", 600, 436, delegate { Close(); });
            CancelButton = close;
        }

        /// <summary>The active products priced here: the rooms' or the others.</summary>
        private static List<BrameviaProduct> products(bool pRooms)
        {
            // pRooms chooses between products whose type is one of the room types (true) and all
            // other products (false).
            List<int> roomTypes = Skin.RoomTypes().Select(t => t.ProductTypeID).ToList();
            // A null product cache gives an empty list. Inactive products and those flagged
            // NeverSold are left out, and the result is ordered by name.
            return (SdlCache.Products ?? new List<BrameviaProduct>()).Where(p => p.IsActive && roomTypes.Contains(p.ProductTypeID) == pRooms && !p.NeverSold).OrderBy(p => p.Name).ToList();
        }

        /// <summary>
        /// pSelectID picks the row to select after the reload. When it matches no row the first row
        /// is selected, and an empty list opens a blank new rate instead.
        /// </summary>
        private void loadRates(int pSelectID)
        {
            RatesList.Items.Clear();
            // Only rates whose package flag matches this form are listed, so packages and plain
            // rates never mix.
            foreach (BrameviaRateName r in (SdlCache.RateNames ?? new List<BrameviaRateName>()).Where(r => r.IsPackage == mPackages).OrderBy(r => r.Name))
                Skin.Row(RatesList, r, r.Name, r.IsActive ? "yes" : "no").Selected = r.RateNameID == pSelectID;
            if (RatesList.SelectedItems.Count == 0 && RatesList.Items.Count > 0) RatesList.Items[0].Selected = true;
            // With nothing listed there is no selection, so the editor is filled directly with the
            // same blank rate that the New button makes.
            if (RatesList.Items.Count == 0) showRate(new BrameviaRateName { RateNameID = -1, IsActive = true, IsMonthRate = !mPackages, IsPackage = mPackages, ProductIDs = new List<int>() });
        }

        private void showRate(BrameviaRateName pRate)
        {
            // Kept for Save, which edits this object in place.
            mRate = pRate;
            NameText.Text = pRate.Name ?? "";
            ActiveCheck.Checked = pRate.IsActive;
            MonthRateCheck.Checked = pRate.IsMonthRate;
            if (mPackages)
            {
                DetailsText.Text = pRate.PackageDetails ?? "";
                // A product row is checked only when its product id is in the rate's list; a null
                // list leaves every row unchecked.
                foreach (ListViewItem item in ProductsList.Items) item.Checked = pRate.ProductIDs != null && pRate.ProductIDs.Contains(((BrameviaProduct)item.Tag).ProductID);
            }
            List<BrameviaMonthRates.kRateVals> today = new List<BrameviaMonthRates.kRateVals>();
            // A new rate (id -1) has no stored prices, so every Today cell shows zero.
            if (pRate.RateNameID > 0)
            {
                // Reads the prices of the current month and year for this rate. The entries in
                // mRateVals are matched below by product type or by product id.
                BrameviaMonthRates rates = SdlDB.DBServer.LoadAllMonthRates1(DateTime.Today.Month, DateTime.Today.Year, pRate.RateNameID);
                if (rates != null && rates.mRateVals != null) today = rates.mRateVals;
            }
            PricesGrid.Rows.Clear();
            // Room rates match an entry by room type with no product (mProductID 0 or less), and
            // other products match by product id. Each row's Tag keeps the ids Save needs: {-1,
            // type} for a room type and {product, type} for a product.
            if (mAccommodation)
                foreach (BrameviaProductType t in Skin.RoomTypes())
                    addPriceRow(t.Name, price(today.FirstOrDefault(v => v.mProductTypeID == t.ProductTypeID && v.mProductID <= 0)), new[] { -1, t.ProductTypeID });
            else
                foreach (BrameviaProduct p in products(false))
                    addPriceRow(p.Name, price(today.FirstOrDefault(v => v.mProductID == p.ProductID)), new[] { p.ProductID, p.ProductTypeID });
            MessageLabel.Text = "";
        }

        private void addPriceRow(string pName, decimal pToday, int[] pIDs)
        {
            // The New price cell starts empty, and Save skips rows that are left empty.
            int row = PricesGrid.Rows.Add(pName, Skin.Money(pToday), "");
            PricesGrid.Rows[row].Tag = pIDs;
        }

        private static decimal price(BrameviaMonthRates.kRateVals pVals)
        {
            // mUnit is indexed by the day of the month minus one, so on the 5th it reads mUnit[4].
            // A missing entry, a null array or an array shorter than today's day gives 0.
            return pVals == null || pVals.mUnit == null || pVals.mUnit.Length < DateTime.Today.Day ? 0 : pVals.mUnit[DateTime.Today.Day - 1];
        }

        private void SaveButton_Click(object sender, EventArgs e)
        {
            // A name is required before anything is checked or saved.
            if (NameText.Text.Trim() == "")
            {
                MessageLabel.Text = "Give the name.";
                return;
            }
            // Every price is checked before anything is written, so a single bad amount stops the
            // save with nothing stored.
            List<KeyValuePair<int[], decimal>> prices = new List<KeyValuePair<int[], decimal>>();
            foreach (DataGridViewRow row in PricesGrid.Rows)
            {
                string text = Convert.ToString(row.Cells[2].Value ?? "").Trim();
                decimal value;
                if (text == "") continue;
                // decimal.TryParse reads the text in the current culture. Text that does not parse
                // is refused, and so are negative amounts.
                if (!decimal.TryParse(text, out value) || value < 0)
                {
                    MessageLabel.Text = "The new price of " + row.Cells[0].Value + " is not an amount.";
                    return;
                }
                prices.Add(new KeyValuePair<int[], decimal>((int[])row.Tag, value));
            }
            // The form's values are written into the shown object, which is passed by ref so the
            // server's result, including a new id, comes back in rate.
            BrameviaRateName rate = mRate;
            rate.Name = NameText.Text.Trim();
            rate.IsActive = ActiveCheck.Checked;
            rate.IsMonthRate = MonthRateCheck.Checked;
            rate.IsPackage = mPackages;
            if (mPackages)
            {
                rate.PackageDetails = DetailsText.Text.Trim();
                rate.ProductIDs = ProductsList.CheckedItems.Cast<ListViewItem>().Select(i => ((BrameviaProduct)i.Tag).ProductID).ToList();
            }
            SdlDB.DBServer.SaveRateName(ref rate);
            // An id still at or below zero after the call means the rate was not stored, and no
            // prices are written.
            if (rate.RateNameID <= 0)
            {
                MessageLabel.Text = "The rate could not be saved.";
                return;
            }
            // Each price given, of a product or (product -1) of a room type, for every day of the months chosen.
            foreach (KeyValuePair<int[], decimal> p in prices)
                SdlDB.DBServer.UpdateProductMonthRate(p.Key[0], p.Key[1], rate.RateNameID, (int)MonthsNumber.Value, p.Value);
            // Replaces any cached copy with the saved rate, so the reload below lists the new name
            // and active flag.
            SdlCache.RateNames.RemoveAll(r => r.RateNameID == rate.RateNameID);
            SdlCache.RateNames.Add(rate);
            // The message is set after the reload, because showing the rate again clears
            // MessageLabel.
            loadRates(rate.RateNameID);
            // For example, a rate named Summer saved with three filled rows shows "Summer is saved
            // with 3 new prices."
            MessageLabel.Text = rate.Name + " is saved" + (prices.Count > 0 ? " with " + prices.Count + " new prices." : ".");
        }
    }
}
