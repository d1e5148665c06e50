/*
 * A dialog that replaces a reservation's charged product with catalogue products, or swaps it with
 * the reservation's pending pre-charged products. The constructor loads the POS terminal, the
 * current month's rates and the category list. In swop mode with a positive qty, it instead fills
 * the grid with the reservation's uncancelled, unprinted transactions. The user checks rows and
 * edits Qty or Unit through a keypad dialog. After each change, setTotalBalance sums the checked
 * rows against the original amount and enables the Swop button. AddButton_Click then either
 * cancels the original transaction and saves one new sale per checked row, or cancels each checked
 * pre-charged transaction and edits the original transaction in their place.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Enums;
using JalvaVel.LordaliaWCF.Structs;

namespace MiraLor
{
    public partial class SuhSelectProducts : JalvaVel.FormTemplate
    {
        /// <summary>
        /// Tells changeSelectedProductToList whether to append, remove or overwrite the entry for a
        /// product in mSelectedProducts.
        /// </summary>
        private enum ProductCheckStatus
        {
            Check,
            Uncheck,
            Change
        }

        #region INSTANCE VARIABLES

        /// <summary>
        /// Loaded once in the constructor. Its CategoryStoragePrinterList decides which categories
        /// and products are offered, and gives the storage area for each saved transaction.
        /// </summary>
        private BrameviaTerminal mPosTerminal;
        /// <summary>
        /// The product being replaced. TotalPrice is the baseline for the balance colour,
        /// TransactionID identifies the transaction that gets cancelled or edited, and AccountID,
        /// ContactID, EffectiveDate, UnitPrice and RoomName are copied into the new records.
        /// </summary>
        private JalvaVel.LordaliaWCF.Structs.ReservationProductDetails mProductDetails;
        /// <summary>
        /// The caller's own list object. The swop path edits it in place, removing the original
        /// entry and adding one per swapped transaction, so the caller sees those changes without
        /// reading anything back.
        /// </summary>
        private List<JalvaVel.LordaliaWCF.Structs.ReservationProductDetails> mResDetailList;
        /// <summary>
        /// Per-day unit prices for the current month, which getProductPrice reads when a grid row
        /// has no price of its own.
        /// </summary>
        private BrameviaMonthRates mMonthRate;
        private Color mMainColor = Color.FromArgb(17, 54, 142);
        /// <summary>
        /// setTotalBalance paints the balance red when the checked total exceeds this value.
        /// </summary>
        private decimal mOrigAmount;

        #endregion

        #region PROPERTIES

        /// <summary>
        /// AddButton_Click sets this to true as soon as the user confirms, before any save is
        /// attempted, so it stays true even when a save then fails.
        /// </summary>
        public bool RefreshList { get; set; }
        /// <summary>
        /// The add path appends the product id of every checked row it processes; the swop path
        /// leaves the list empty.
        /// </summary>
        public List<int> SelectedProductIds { get; set; }
        public bool SwopReservationProducts { get; set; }
        public int ReservationID { get; set; }
        /// <summary>
        /// The grid row count after loading reservation products in swop mode; it stays 0 in every
        /// other case.
        /// </summary>
        public int TransactionsFound { get; set; }

        #endregion

        #region CONSTRUCTOR / DESTRUCTOR

        /// <summary>
        /// Checked products with their qty and price, kept outside the grid so loadProducts can
        /// re-check rows and restore their values after the grid is rebuilt for another category.
        /// </summary>
        private List<SelectedProducts> mSelectedProducts = new List<SelectedProducts>();
        /// <summary>
        /// Set to the count of mSelectedProducts on a successful save, and to 0 on Cancel.
        /// </summary>
        public int selectedProductCount = 0;
        public bool mCancelPressed = false;

        /// <summary>
        /// Every reference to the library struct of the same name in this class is written in full,
        /// because an unqualified name here resolves to this nested type.
        /// </summary>
        public struct ReservationProductDetails
        {
            public int ProductID;
            public int ReservationID;
            public int Quantity;
            public int TransactionID;
            public decimal UnitPrice;
            public decimal TotalPrice;
            public DateTime EffectiveDate;
            public int AccountID;
            public int ContactID;
            public string RoomName;
            public string ProductName;
            public bool BlockPOS;
            public bool IsPOSPrinted;
            public string ProductTypeName;
        }

        /// <summary>
        /// One entry per product checked through the grid's check-box cell, holding the Qty and
        /// Unit values from the last check or edit.
        /// </summary>
        private struct SelectedProducts
        {
            public int ProductId;
            public decimal Qty;
            public decimal UnitPrice;
        }
        
        /// <summary>
        /// Only a qty greater than 0 causes reservation products to be loaded. InitializeComponent
        /// must run first because the steps below write to its labels.
        /// </summary>
        public SuhSelectProducts(JalvaVel.LordaliaWCF.Structs.ReservationProductDetails productDetails, List<JalvaVel.LordaliaWCF.Structs.ReservationProductDetails> resDetails, bool swopReservationProducts = false, int reservationId = -1, int qty = -1)
        {
            InitializeComponent();

            mResDetailList = resDetails;
            SwopReservationProducts = swopReservationProducts;
            TransactionsFound = 0;
            ReservationID = reservationId;

            // This must happen before loadCategories, which filters product types by this
            // terminal's category list.
            mPosTerminal = SdlDB.DBServer.LoadTerminal(SdlCache.ActiveTerminal.POSTerminalID);
            mProductDetails = productDetails;

            OrigPriceLabel.Text = mProductDetails.TotalPrice.ToString("0.00");
            mOrigAmount = mProductDetails.TotalPrice;
            OrigPriceLabel.ForeColor = BalancePriceLabel.ForeColor = mMainColor;

            SelectedProductIds = new List<int>();
            // LoadMonthRate creates the rate object and LoadMonthRates fills it by ref for the
            // current month and year. It uses the terminal's rate name when that id is positive
            // and the venue default otherwise. This happens before loadCategories because
            // selecting a category can lead to a product reload that reads these prices.
            mMonthRate = SdlDB.DBServer.LoadMonthRate();
            SdlDB.DBServer.LoadMonthRates(ref mMonthRate, SdlCache.ActiveTerminal.RateNameID > 0 ? SdlCache.ActiveTerminal.RateNameID : SdlCache.ActiveVenueDefaultRateNameID, DateTime.Now.Month, DateTime.Now.Year);

            loadCategories();

            // In swop mode the grid lists the reservation's pending transactions instead of the
            // catalogue. The constructor stops here when there are none, and TransactionsFound
            // lets the caller see that.
            if (swopReservationProducts && qty > 0)
            {
                loadReservationProducts(mResDetailList, ReservationID, qty);
                TransactionsFound = ProductsDataGridView.Rows.Count;
                if (ProductsDataGridView.Rows.Count == 0) return;
            }

            // CellClick compares the Qty column's Tag against this marker. In swop mode a Qty
            // click is ignored, and a Unit click skips the keypad and only recalculates the
            // balance.
            if (swopReservationProducts) ProductsDataGridView.Columns["Qty"].Tag = "swopReservationProducts"; else ProductsDataGridView.Columns["Qty"].Tag = "";
        }

        #endregion

        #region PRIVATE FUNCTIONS

        /// <summary>
        /// The first item is "&lt; ALL &gt;" with id -1. After it comes each active product type
        /// that appears in the terminal's category list, added once for each matching terminal
        /// entry, so one type can appear more than once.
        /// </summary>
        private void loadCategories()
        {
            CategoryComboBox.BeginUpdate();
            CategoryComboBox.Items.Clear();

            SdlCache.ComboStruct cs = new SdlCache.ComboStruct()
            {
                mDesc = "< ALL >",
                mID = -1
            };

            CategoryComboBox.Items.Add(cs);

            // load product types
            foreach (BrameviaProductType PT in SdlCache.ProductTypes.Where(a => a.IsActive))
            {
                foreach (CategoryStoragePrinter csp in mPosTerminal.CategoryStoragePrinterList.Where(a => a.CategoryID == PT.ProductTypeID))
                {
                    cs.mID = PT.ProductTypeID;
                    cs.mDesc = PT.Name;

                    CategoryComboBox.Items.Add(cs);
                }
            }

            // Setting Text on a DropDownList combo selects the item with that text wherever
            // sorting placed it, and the resulting SelectedIndexChanged runs loadSubCategories.
            CategoryComboBox.Sorted = true;
            CategoryComboBox.EndUpdate();

            CategoryComboBox.Text = "< ALL >";
        }

        /// <summary>
        /// Reloading the sub-categories is how a category change reaches the product grid, through
        /// the sub-category combo's own handler.
        /// </summary>
        private void CategoryComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            loadSubCategories();
        }

        /// <summary>
        /// Rebuilds the catalogue grid from scratch. A product is listed only if it is active, not
        /// marked never-sold, and is either a small product or not restricted to smaller units. It
        /// must also share a category with the terminal. A category filter matches any of the
        /// product's five category fields. The sub-category filter applies only when a real
        /// category (id &gt; 0) is selected.
        /// </summary>
        private void loadProducts()
        {
            ProductsDataGridView.Rows.Clear();

            foreach (BrameviaProduct prod in SdlCache.Products.Where(a => a.IsActive &&
                                                                     !a.NeverSold &&
                                                                     (a.IsSmallProduct ||
                                                                      (!a.IsSmallProduct && !a.OnlySoldSmallerUnits))))
            {
                SdlCache.ComboStruct selectedCategory = (SdlCache.ComboStruct) CategoryComboBox.SelectedItem;
                if (selectedCategory.mID > 0)
                {
                    if (selectedCategory.mID != prod.ProductTypeID &&
                        selectedCategory.mID != prod.CategoryID2 &&
                        selectedCategory.mID != prod.CategoryID3 &&
                        selectedCategory.mID != prod.CategoryID4 &&
                        selectedCategory.mID != prod.CategoryID5)
                        continue;

                    SdlCache.ComboStruct selectedSubCategory = (SdlCache.ComboStruct)SubCategoryComboBox.SelectedItem;
                    if (selectedSubCategory.mID > 0)
                    {
                        if (selectedSubCategory.mID != prod.SubCategoryID &&
                            selectedSubCategory.mID != prod.SubCategoryID2 &&
                            selectedSubCategory.mID != prod.SubCategoryID3 &&
                            selectedSubCategory.mID != prod.SubCategoryID4 &&
                            selectedSubCategory.mID != prod.SubCategoryID5)
                            continue;
                    }
                }

                // The product must share a category with at least one terminal entry. The break
                // after a row is added keeps each product to a single row, even when several
                // terminal entries match.
                foreach (CategoryStoragePrinter csp in mPosTerminal.CategoryStoragePrinterList)
                {
                    if (csp.CategoryID != prod.ProductTypeID &&
                        csp.CategoryID != prod.CategoryID2 &&
                        csp.CategoryID != prod.CategoryID3 &&
                        csp.CategoryID != prod.CategoryID4 &&
                        csp.CategoryID != prod.CategoryID5)
                        continue;

                    decimal qty = 0;
                    decimal unitPrice = 0;
                    bool checkProd = false;

                    // Only the first saved entry for the product is used. A zero Qty or UnitPrice
                    // in that entry leaves the default, so a price of 0 falls back to the month
                    // rate.
                    foreach (SelectedProducts itm in mSelectedProducts.Where(a => a.ProductId == prod.ProductID))
                    {
                        if (itm.Qty > 0) qty = itm.Qty;
                        if (itm.UnitPrice > 0) unitPrice = itm.UnitPrice;
                        checkProd = true;
                        break;
                    }

                    // Picks the first of ProductTypeID and CategoryID2 to CategoryID5 whose type
                    // is not POS-blocked. With a category selected, every test checks the selected
                    // category instead. For example, under "< ALL >", type 4 blocked and
                    // CategoryID2 = 7 unblocked gives 7. With category 9 selected and unblocked,
                    // the result is ProductTypeID.
                    int categoryID = 0;
                    if (!SdlCache.GetProductTypePOSBlocked(selectedCategory.mID <= 0 ? prod.ProductTypeID : selectedCategory.mID))
                    {
                        categoryID = prod.ProductTypeID;
                    }
                    else if (prod.CategoryID2 > 0 && !SdlCache.GetProductTypePOSBlocked(selectedCategory.mID <= 0 ? prod.CategoryID2 : selectedCategory.mID))
                    {
                        categoryID = prod.CategoryID2;
                    }
                    else if (prod.CategoryID3 > 0 && !SdlCache.GetProductTypePOSBlocked(selectedCategory.mID <= 0 ? prod.CategoryID3 : selectedCategory.mID))
                    {
                        categoryID = prod.CategoryID3;
                    }
                    else if (prod.CategoryID4 > 0 && !SdlCache.GetProductTypePOSBlocked(selectedCategory.mID <= 0 ? prod.CategoryID4 : selectedCategory.mID))
                    {
                        categoryID = prod.CategoryID4;
                    }
                    else if (prod.CategoryID5 > 0 && !SdlCache.GetProductTypePOSBlocked(selectedCategory.mID <= 0 ? prod.CategoryID5 : selectedCategory.mID))
                    {
                        categoryID = prod.CategoryID5;
                    }

                    // Under "< ALL >" (id -1), a product whose categories are all blocked is
                    // skipped.
                    if (selectedCategory.mID <= 0 && categoryID <= 0)
                        continue;

                    if (!SdlCache.GetProductTypePOSBlocked(selectedCategory.mID <= 0 ? categoryID : selectedCategory.mID))
                    {
                        // The Category and CategoryID cells show the resolved category, or the
                        // selected one when a filter is active. CategoryID is later read by the
                        // add path to pick tax rules.
                        ProductsDataGridView.Rows.Add();
                        ProductsDataGridView.Rows[ProductsDataGridView.RowCount - 1].Cells["ProdName"].Value = prod.Name;
                        ProductsDataGridView.Rows[ProductsDataGridView.RowCount - 1].Cells["Category"].Value = SdlCache.GetProductTypesName(selectedCategory.mID <= 0 ? categoryID : selectedCategory.mID);
                        ProductsDataGridView.Rows[ProductsDataGridView.RowCount - 1].Cells["CategoryID"].Value = selectedCategory.mID <= 0 ? categoryID : selectedCategory.mID;
                        ProductsDataGridView.Rows[ProductsDataGridView.RowCount - 1].Cells["Qty"].Value = qty;
                        // Unit holds formatted text rather than a number, so every later read
                        // parses it back with Convert.ToDecimal.
                        ProductsDataGridView.Rows[ProductsDataGridView.RowCount - 1].Cells["Unit"].Value = unitPrice > 0 ? unitPrice.ToString("0.00") : getProductPrice(prod.ProductID);
                        ProductsDataGridView.Rows[ProductsDataGridView.RowCount - 1].Cells["CheckBox"].Value = checkProd;
                        // The row Tag holds the product id, which CellClick and AddButton_Click
                        // cast back to int.
                        ProductsDataGridView.Rows[ProductsDataGridView.RowCount - 1].Tag = prod.ProductID;

                        break;
                    }
                }
            }

            ProductsDataGridView.Sort(ProductsDataGridView.Columns["ProdName"], System.ComponentModel.ListSortDirection.Ascending);
        }

        /// <summary>
        /// Reads the reservation's transactions that are neither printed nor cancelled and lists
        /// their products with each transaction's quantity and unit price. A reservation id below 1
        /// leaves the grid empty.
        /// </summary>
        private void loadReservationProducts(List<JalvaVel.LordaliaWCF.Structs.ReservationProductDetails> resDetails, int reservationID = -1, int qty = -1)
        {
            ProductsDataGridView.Rows.Clear();

            if (reservationID < 1)
                return;

            string sql = "Select ProductID,Quantity,TransactionID,UnitPrice,Amount,DateEffective,AccountID,ContactID,IsPOSPrinted from SdTransactions where ReservationID=" + reservationID + " AND IsPOSPrinted=" + SdlDB.SQLBoolean(false) + " AND Cancel_TransactionID IS NULL";
            
            DataTable dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sql));

            List<JalvaVel.LordaliaWCF.Structs.ReservationProductDetails> resDetail = new List<JalvaVel.LordaliaWCF.Structs.ReservationProductDetails>();
            foreach (DataRow rw in dt.Rows)
            {
                // Convert.ToInt16 throws OverflowException for a quantity outside the short range.
                JalvaVel.LordaliaWCF.Structs.ReservationProductDetails resDet = new JalvaVel.LordaliaWCF.Structs.ReservationProductDetails
                {
                    ProductID = SdlDB.SQLGetId(rw[0]),
                    Quantity = Convert.ToInt16(SdlDB.SQLGetId(rw[1])),
                    TransactionID = SdlDB.SQLGetId(rw[2]),
                    UnitPrice = SdlDB.SQLGetDecimal(rw[3]),
                    TotalPrice = SdlDB.SQLGetDecimal(rw[4]),
                    EffectiveDate = SdlDB.SQLGetDateTime(rw[5]),
                    ReservationID = reservationID,
                    AccountID = -1,
                    ContactID = -1,
                    RoomName = "",
                    ProductName = "",
                    ProductTypeName = "",
                    BlockPOS = false,
                    IsPOSPrinted = SdlDB.SQLGetBoolean(rw[8])
                };
                resDetail.Add(resDet);
            }

            if (resDetail.Count > 0)
            {
                foreach (JalvaVel.LordaliaWCF.Structs.ReservationProductDetails rpd in resDetail)
                {
                    // The outer query already excludes printed rows. This filter also requires the
                    // catalogue product to be active, sellable and not limited to smaller units,
                    // and the break stops after the first matching product.
                    foreach (BrameviaProduct prod in SdlCache.Products.Where(a => a.ProductID == rpd.ProductID && rpd.ReservationID > 0 && !rpd.IsPOSPrinted && !rpd.BlockPOS && a.IsActive && !a.NeverSold && (a.IsSmallProduct || (!a.IsSmallProduct && !a.OnlySoldSmallerUnits))))
                    {
                        // Only non-accommodation products whose effective date is today or earlier
                        // are shown. Any other transaction adds no row.
                        if (SdlCache.IsNonAccommodation(prod.ProductID) && rpd.EffectiveDate.Date <= DateTime.Now.Date)
                        {
                            ProductsDataGridView.Rows.Add();
                            ProductsDataGridView.Rows[ProductsDataGridView.RowCount - 1].Cells["ProdName"].Value = prod.Name;
                            ProductsDataGridView.Rows[ProductsDataGridView.RowCount - 1].Cells["Category"].Value = SdlCache.GetProductTypesName(prod.ProductTypeID > 0 ? prod.ProductTypeID : -1);
                            ProductsDataGridView.Rows[ProductsDataGridView.RowCount - 1].Cells["Qty"].Value = rpd.Quantity;
                            ProductsDataGridView.Rows[ProductsDataGridView.RowCount - 1].Cells["Unit"].Value = rpd.UnitPrice.ToString().Length > 0 ? rpd.UnitPrice.ToString("0.00") : getProductPrice(prod.ProductID);
                            // The hidden TransactionID cell is what the swop path loads and
                            // cancels for each checked row.
                            ProductsDataGridView.Rows[ProductsDataGridView.RowCount - 1].Cells["TransactionID"].Value = rpd.TransactionID;
                            ProductsDataGridView.Rows[ProductsDataGridView.RowCount - 1].Tag = prod.ProductID;
                        }
                        break;
                    }
                }
                ProductsDataGridView.Sort(ProductsDataGridView.Columns["ProdName"], System.ComponentModel.ListSortDirection.Ascending);
            }
        }

        /// <summary>
        /// Returns the current day's unit price as text, taken from the first rate entry for the
        /// product. mUnit is indexed by day minus one, so the 1st reads index 0 and the 31st reads
        /// index 30. It returns "0.00" when there are no rates or no entry for the product.
        /// </summary>
        private string getProductPrice(int pProductId)
        {
            if (mMonthRate == null)
                return "0.00";

            if (mMonthRate.mRateVals == null)
                return "0.00";

            foreach (var prod in mMonthRate.mRateVals.Where(a => a.mProductID == pProductId))
            {
                return (prod.mUnit[DateTime.Now.Day - 1].ToString("0.00"));
            }
            
            return "0.00";
        }

        #endregion

        #region CONTROL HANDLERS
        
        /// <summary>
        /// The cancel flag and the zero count let the caller tell a cancelled dialog apart from a
        /// completed one.
        /// </summary>
        private void CancelButton_Click(object sender, EventArgs e)
        {
            mCancelPressed = true;
            selectedProductCount = 0;
            Close();
        }

        #endregion

        /// <summary>
        /// In swop mode the grid holds reservation transactions, so a sub-category change must not
        /// replace it with catalogue products.
        /// </summary>
        private void SubCategoryComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!SwopReservationProducts)
            {
                loadProducts();
            }
        }

        private void SelectAllButton_Click(object sender, EventArgs e)
        {
            checkUnCheckRow(true);
        }

        private void DeselectAllButton_Click(object sender, EventArgs e)
        {
            checkUnCheckRow(false);
        }

        /// <summary>
        /// Changes only the check-box cells. Qty and mSelectedProducts stay as they are, so rows
        /// checked here with Qty 0 are listed by the Swop validation, and they are not counted in
        /// selectedProductCount.
        /// </summary>
        private void checkUnCheckRow(bool check)
        {
            foreach (DataGridViewRow dr in ProductsDataGridView.Rows)
                dr.Cells["CheckBox"].Value = check;

            setTotalBalance();
        }

        /// <summary>
        /// A checked row with a quantity of 0 or less stops the operation with a list of those
        /// product names. Otherwise the user must confirm, and any result other than No goes ahead.
        /// </summary>
        private void AddButton_Click(object sender, EventArgs e)
        {
            #region CHECK ALL SELECTED ROWS FOR QTY

            string productlist = "";
            foreach (DataGridViewRow dr in ProductsDataGridView.Rows)
            {
                if (!Convert.ToBoolean(dr.Cells["CheckBox"].Value))
                    continue;

                decimal qty = Convert.ToDecimal(dr.Cells["Qty"].Value);

                if (qty > 0)
                    continue;

                productlist += "\n" + dr.Cells["ProdName"].Value;
            }

            #endregion

            #region VALIDATION

            if (!string.IsNullOrEmpty(productlist))
            {
                ErrorAlertBox eab = new ErrorAlertBox("Please specify a quantity for the following product(s):\n" + SdlCache.GetCutOffLongString(productlist, "\n", 20), "Semper", "OK", ErrorAlertBox.Type.Information, HorizontalAlignment.Left);
                eab.ShowDialog();
                return;
            }

            #endregion

            PosMessageBox msgbox = new PosMessageBox("PLEASE NOTE :\n\nThis will replace the original product in the reservation system with the product(s) selected !\n\nContinue ?", "Semper", "Yes", "No", HorizontalAlignment.Left);
            msgbox.ShowDialog();

            if (msgbox.DialogResult == DialogResult.No) return;

            RefreshList = true;

            // The original transaction is cancelled before any replacement is saved. If a save
            // fails partway, the original stays cancelled and the rows saved before it remain.
            if (!SwopReservationProducts)
            {
                #region ADD PRODUCT
                BrameviaTransaction trans = SdlDB.DBServer.LoadTransaction(TransactionTypes.Sale);
                BrameviaTransaction tranSelectedProd = new BrameviaTransaction();
                SdlDB.DBServer.LoadTransaction1(ref tranSelectedProd, mProductDetails.TransactionID);
                SdlDB.DBServer.CancelTransaction(tranSelectedProd, "Replaced Product in POS", SdlCache.ActiveUserID);
                trans.ReservationID = tranSelectedProd.ReservationID;
                trans.UserID = SdlCache.ActiveUserID;
                trans.ContactID = mProductDetails.ContactID;
                trans.DateEffective = mProductDetails.EffectiveDate;
                trans.POSTerminalID = mPosTerminal.TermNo;
                trans.RateNameID = SdlCache.ActiveTerminal.RateNameID;
                trans.PackageID = tranSelectedProd.PackageID;
                // These tax values are captured from the fresh template and restored for every
                // row. This keeps one row's computed tax from carrying into the next row when that
                // row's tax list has no active first entry.
                var baseTax1ID = trans.Tax1ID;
                var baseTax1 = trans.Tax1;
                var baseTax1Perc = trans.Tax1Perc;
                var baseIsLongStay = trans.IsLongStay;
                var baseTaxLabel = trans.TaxLabel;
                foreach (DataGridViewRow dr in ProductsDataGridView.Rows)
                {
                    if (!Convert.ToBoolean(dr.Cells["CheckBox"].Value))
                        continue;

                    #region NEW
                    trans.Tax1ID = baseTax1ID;
                    trans.Tax1 = baseTax1;
                    trans.Tax1Perc = baseTax1Perc;
                    trans.IsLongStay = baseIsLongStay;
                    trans.TaxLabel = baseTaxLabel;
                    decimal qty = Convert.ToDecimal(dr.Cells["Qty"].Value);
                    decimal unitPrice = Convert.ToDecimal(dr.Cells["Unit"].Value);
                    int prodId = Convert.ToInt32(dr.Tag);

                    SelectedProductIds.Add(prodId);
                    // The short cast drops any fraction. For example, qty 2.5 at 10.00 gives
                    // Quantity 2 while Amount is 25.00.
                    trans.Quantity = (short)qty;
                    trans.Amount = qty * unitPrice;
                    trans.UnitPrice = unitPrice;
                    trans.ProductID = prodId;
                    trans.Comments = dr.Cells["ProdName"].Value.ToString();
                    // The levy is built from the transaction as it stands, so it must come after
                    // Quantity, Amount, UnitPrice and ProductID are set for this row.
                    trans.LevyTrans = SdlDB.DBServer.GenerateLevyTransaction(trans);

                    int catId = 0;
                    // If parsing fails, catId stays 0 and the tax lookup falls back to the
                    // product's own type id.
                    int.TryParse(dr.Cells["CategoryID"].Value.ToString(), out catId);

                    // TAX
                    List<TaxInfo> taxList = SdlDB.DBServer.GetTaxInfos(catId > 0 ? catId : SdlCache.GetProductTypeID(trans.ProductID), trans.ReservationID);
                    if (taxList != null)
                    {
                        // Only the first tax entry (index 0) is applied, and only when it is
                        // active. The continue skips to the next index, which the switch ignores.
                        for (int p = 0; p < taxList.Count; p++)
                        {
                            switch (p)
                            {
                                case 0:
                                    if (!taxList[p].mIsActive) continue;
                                    trans.Tax1ID = taxList[p].mTaxID;
                                    bool isLongStay = false; string taxLabel = trans.TaxLabel;
                                    trans.Tax1 = SdlCache.CalculateTax(ref isLongStay, trans.Amount, taxList[p].mTaxID, trans.ProductID, trans.DateEffective, trans.RateNameID, ref taxLabel, trans.Quantity);
                                    trans.Tax1Perc = taxList[p].mPercentage;
                                    trans.IsLongStay = isLongStay;
                                    trans.TaxLabel = taxLabel;
                                    break;
                            }
                        }
                    }

                    // Takes the first terminal entry for the product's type. With no match,
                    // StorageAreaID keeps whatever the reused transaction object already holds.
                    foreach (CategoryStoragePrinter csp in mPosTerminal.CategoryStoragePrinterList.Where(a => a.CategoryID == SdlCache.GetProductTypeID(prodId)))
                    {
                        trans.StorageAreaID = csp.StorageAreaID;
                        break;
                    }

                    // The same trans object is saved once per checked row, so every field not
                    // reset above carries over between rows.
                    if (!SdlDB.DBServer.SaveNewTransaction(ref trans, mProductDetails.AccountID, trans.ReservationID, prodId, -1, false, SdlCache.ActiveUserID))
                    {
                        new ErrorAlertBox("Could not save the replacement product !\nThe original product has been cancelled.", "Semper", "OK", ErrorAlertBox.Type.Error).ShowDialog(this);
                        return;
                    }
                    #endregion NEW
                }

                // The activity is logged against the cancelled original transaction's id.
                SdlDB.DBServer.AddActivity("User replaced product with other product(s) in POS", ActivityCategory.PosOperations, tranSelectedProd.TransactionID, SdlCache.ActiveUserID);
                // This counts only the products checked through the grid's check-box cell, not the
                // number of rows saved.
                this.selectedProductCount = mSelectedProducts.Count;
                Close();

                #endregion
            }
            else
            {
                #region SWOP PRODUCT
                
                // tranSelectedTableProd starts as a new sale and is then overwritten with the
                // original transaction. The loop cancels each checked pre-charged transaction, and
                // the original is then edited using the values of the last one loaded.
                BrameviaTransaction tranSelectedTableProd = SdlDB.DBServer.LoadTransaction(TransactionTypes.Sale);
                BrameviaTransaction tranSelectedProd = new BrameviaTransaction();
                SdlDB.DBServer.LoadTransaction1(ref tranSelectedTableProd, mProductDetails.TransactionID);
                
                foreach (DataGridViewRow dr in ProductsDataGridView.Rows)
                {
                    if (!Convert.ToBoolean(dr.Cells["CheckBox"].Value))
                        continue;

                    int tranIdNewTableProd = Convert.ToInt32(dr.Cells["TransactionId"].Value);
                    SdlDB.DBServer.LoadTransaction1(ref tranSelectedProd, tranIdNewTableProd);
                    
                    tranSelectedTableProd.UnitPrice = mProductDetails.UnitPrice;

                    // List.Find returns a default struct when nothing matches, and Remove then has
                    // nothing to remove. This update is repeated for each checked row.
                    JalvaVel.LordaliaWCF.Structs.ReservationProductDetails prodToRemove = mResDetailList.Find(item => item.TransactionID == tranSelectedTableProd.TransactionID);
                    mResDetailList.Remove(prodToRemove);

                    #region NEW TABLE PROD

                    // This entry describes the pre-charged transaction being swapped in.
                    // EffectiveDate comes from DateChanged, RoomName from the original product,
                    // and ProductTypeName holds the product id as text.
                    JalvaVel.LordaliaWCF.Structs.ReservationProductDetails updatedprodToRemove = default(JalvaVel.LordaliaWCF.Structs.ReservationProductDetails);
                    updatedprodToRemove.ProductID = tranSelectedProd.ProductID;
                    updatedprodToRemove.ReservationID = tranSelectedProd.ReservationID;
                    updatedprodToRemove.Quantity = tranSelectedProd.Quantity;
                    updatedprodToRemove.TransactionID = tranSelectedProd.TransactionID;
                    updatedprodToRemove.UnitPrice = tranSelectedProd.UnitPrice;
                    updatedprodToRemove.TotalPrice = tranSelectedProd.Amount;
                    updatedprodToRemove.EffectiveDate = tranSelectedProd.DateChanged;
                    updatedprodToRemove.AccountID = tranSelectedProd.AccountID;
                    updatedprodToRemove.ContactID = tranSelectedProd.ContactID;
                    updatedprodToRemove.RoomName = mProductDetails.RoomName;
                    updatedprodToRemove.ProductName = tranSelectedProd.Comments;
                    updatedprodToRemove.BlockPOS = false;
                    updatedprodToRemove.IsPOSPrinted = false;
                    updatedprodToRemove.ProductTypeName = tranSelectedProd.ProductID.ToString();

                    mResDetailList.Add(updatedprodToRemove);

                    #endregion NEW TABLE PROD

                    SdlDB.DBServer.CancelTransaction(tranSelectedProd, "Replaced Product in POS", SdlCache.ActiveUserID);
                }

                // NEW NON-ACC PROD
                tranSelectedTableProd.ReservationID = tranSelectedProd.ReservationID;
                tranSelectedTableProd.PackageID = tranSelectedProd.PackageID;
                tranSelectedTableProd.AccountID = tranSelectedProd.AccountID;
                tranSelectedTableProd.ContactID = tranSelectedProd.ContactID;
                tranSelectedTableProd.DateEffective = tranSelectedProd.DateEffective;
                tranSelectedTableProd.IsCashSale = false;

                // If this edit fails, the pre-charged transactions are already cancelled, as the
                // error message tells the user.
                bool nonAccSwopSaved = SdlDB.DBServer.EditTransaction3(ref tranSelectedTableProd, "Swapped for Pre-Charged Reservation Product", SdlCache.ActiveUserID);
                if (!nonAccSwopSaved)
                {
                    new ErrorAlertBox("Could not save the swapped product !\nThe selected pre-charged product(s) have been cancelled.", "Semper", "OK", ErrorAlertBox.Type.Error).ShowDialog(this);
                    return;
                }

                this.selectedProductCount = mSelectedProducts.Count;
                Close();

                #endregion
            }
        }

        /// <summary>
        /// Check appends an entry without looking for an existing one. Uncheck removes the first
        /// entry with the id, and Change overwrites the first entry with the id. Uncheck and Change
        /// do nothing when no entry matches.
        /// </summary>
        private void changeSelectedProductToList(ProductCheckStatus status, int prodId, decimal qty, decimal unitPrice)
        {
            switch (status)
            {
                case ProductCheckStatus.Check:
                    SelectedProducts prod = new SelectedProducts
                    {
                        ProductId = prodId,
                        Qty = qty,
                        UnitPrice = unitPrice
                    };

                    mSelectedProducts.Add(prod);

                    break;

                case ProductCheckStatus.Uncheck:
                    for (int i = 0; i < mSelectedProducts.Count; i++)
                    {
                        if (mSelectedProducts[i].ProductId != prodId)
                            continue;

                        mSelectedProducts.Remove(mSelectedProducts[i]);
                        break;
                    }

                    break;

                case ProductCheckStatus.Change:
                    for (int i = 0; i < mSelectedProducts.Count; i++)
                    {
                        if (mSelectedProducts[i].ProductId != prodId)
                            continue;

                        SelectedProducts newProd = new SelectedProducts
                        {
                            ProductId = prodId,
                            Qty = qty,
                            UnitPrice = unitPrice
                        };

                        mSelectedProducts[i] = newProd;
                        break;
                    }

                    break;
            }
        }

        /// <summary>
        /// Header clicks (RowIndex -1) are ignored. The check-box column is read-only, so toggling
        /// happens here.
        /// </summary>
        private void ProductsDataGridView_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0)
                return;

            if (e.ColumnIndex == ProductsDataGridView.Columns["CheckBox"].Index)
            {
                bool check = !Convert.ToBoolean(ProductsDataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value);

                // Checking a row with Qty 0 sets Qty to 1, and unchecking sets Qty to 0. The Qty
                // is written before the check value and the total so both use the new quantity.
                if (check)
                {
                    if (Convert.ToDecimal(ProductsDataGridView.Rows[e.RowIndex].Cells["Qty"].Value) == 0)
                        ProductsDataGridView.Rows[e.RowIndex].Cells["Qty"].Value = 1;
                }
                else
                    ProductsDataGridView.Rows[e.RowIndex].Cells["Qty"].Value = 0;

                ProductsDataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = check;

                setTotalBalance();

                changeSelectedProductToList(check ? ProductCheckStatus.Check : ProductCheckStatus.Uncheck, (int)ProductsDataGridView.Rows[e.RowIndex].Tag, Convert.ToDecimal(ProductsDataGridView.Rows[e.RowIndex].Cells["Qty"].Value), Convert.ToDecimal(ProductsDataGridView.Rows[e.RowIndex].Cells["Unit"].Value));
            }
            else if (e.ColumnIndex == ProductsDataGridView.Columns["Qty"].Index || e.ColumnIndex == ProductsDataGridView.Columns["Unit"].Index)
            {
                // Qty and Unit are edited through a keypad dialog. A qty is read from its
                // Percentage property and an amount from its Amount property, and cancelling the
                // keypad leaves the cell as it was.
                bool isQty = e.ColumnIndex == ProductsDataGridView.Columns["Qty"].Index;

                if (e.ColumnIndex == ProductsDataGridView.Columns["Qty"].Index && ProductsDataGridView.Columns["Qty"].Tag.ToString() == "swopReservationProducts")
                    return;

                if (ProductsDataGridView.Columns["Qty"].Tag.ToString() != "swopReservationProducts")
                {
                    SuhAmountTendered sat = new SuhAmountTendered(isQty ? "Enter Qty" : "Enter Amount", isQty ? SuhAmountTendered.FormType.Qty : SuhAmountTendered.FormType.Amount);
                    sat.ShowDialog(this);

                    if (!sat.AddClicked)
                        return;

                    decimal qty = isQty ? sat.Percentage : sat.Amount;
                    ProductsDataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = qty;
                }

                setTotalBalance();
                // Only checked rows have an entry in mSelectedProducts, so only they are updated.
                if (Convert.ToBoolean(ProductsDataGridView.Rows[e.RowIndex].Cells["CheckBox"].Value))
                {
                    changeSelectedProductToList(ProductCheckStatus.Change, (int)ProductsDataGridView.Rows[e.RowIndex].Tag, Convert.ToDecimal(ProductsDataGridView.Rows[e.RowIndex].Cells["Qty"].Value), Convert.ToDecimal(ProductsDataGridView.Rows[e.RowIndex].Cells["Unit"].Value));
                }
            }
        }

        /// <summary>
        /// Sums Qty × Unit over the checked rows. For example, 2 × 15.00 + 1 × 8.50 = 38.50, which
        /// shows in red against an original amount of 35.00, while a total equal to the original
        /// keeps the main colour. The Swop button is enabled only while at least one row is
        /// checked.
        /// </summary>
        private void setTotalBalance()
        {
            decimal total = 0;
            bool itemchecked = false;

            foreach (DataGridViewRow dr in ProductsDataGridView.Rows)
            {
                if (!Convert.ToBoolean(dr.Cells["CheckBox"].Value))
                    continue;

                itemchecked = true;

                decimal qty = Convert.ToDecimal(dr.Cells["Qty"].Value);
                decimal unitPrice = Convert.ToDecimal(dr.Cells["Unit"].Value);

                total += (qty * unitPrice);
            }

            this.BalancePriceLabel.Text = total.ToString("0.00");
            this.BalancePriceLabel.ForeColor = total > mOrigAmount ? Color.Red : mMainColor;

            AddButton.Enabled = itemchecked;
        }
    }
}
