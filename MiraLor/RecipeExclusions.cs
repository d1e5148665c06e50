/*
 * Lets the user exclude products from a recipe sold on a POS transaction and optionally credit
 * their cost. The constructor loads nothing unless the database is active and the transaction has
 * neither a recipe credit nor been printed by POS; otherwise it fills the grid with the recipe's
 * products. OK gathers rows marked Exclude, and createExclusions saves their product IDs on the
 * transaction. If any excluded row is also marked Credit, it first creates a negative
 * DeAssignStock transaction through createCreditTransaction. The form closes only when the edit
 * succeeds.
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
using JalvaVel.LordaliaWCF.Structs;

namespace MiraLor
{
    public partial class RecipeExclusions : FormTemplate
    {
        RecipeStruct mRecipe = null;
        BrameviaTransaction mRecipeTransaction = null;     
        /// <summary>
        /// Holds the credit transaction's ID once created, so pressing OK again after a failed edit
        /// reuses it instead of saving a second credit.
        /// </summary>
        int mCreditTransactionID = -1;

        public RecipeExclusions(BrameviaTransaction pPosRecipeTran)
        {
            InitializeComponent();
            if (!SdlDB.Active) return;

            // In either case mRecipeTransaction stays null and the grid empty; OK then finds no
            // exclusions, createExclusions returns false and the form stays open.
            if (pPosRecipeTran.RecipeCredit_TransactionID > 0 || pPosRecipeTran.IsPOSPrinted) return;
            this.BringToFront();
            this.TopMost = true;            
            this.mRecipeTransaction = pPosRecipeTran;
            this.styleDataGridView();
            this.loadRecipe(pPosRecipeTran.ProductID);
        }

        private void styleDataGridView()
        {
            this.ProductsDataGridView.Columns[this.hdrExclude.Index].CellTemplate.ValueType = typeof(bool);
            this.ProductsDataGridView.Columns[this.hdrCredit.Index].CellTemplate.ValueType = typeof(bool);
            this.ProductsDataGridView.Columns[this.hdrProduct.Index].ReadOnly = true;
            this.ProductsDataGridView.Columns[this.hdrProduct.Index].DefaultCellStyle.BackColor = Color.Gainsboro;
            this.ProductsDataGridView.Columns[this.hdrProduct.Index].CellTemplate.ValueType = typeof(string);
            this.ProductsDataGridView.Columns[this.hdrUnitPrice.Index].ReadOnly = true;
            this.ProductsDataGridView.Columns[this.hdrUnitPrice.Index].DefaultCellStyle.BackColor = Color.Gainsboro;
            this.ProductsDataGridView.Columns[this.hdrUnitPrice.Index].CellTemplate.ValueType = typeof(string);
        }

        /// <summary>
        /// pRecipeID is the transaction's ProductID, and the recipe is loaded as it stands at the
        /// current time. Each row's Tag holds the product ID that btnOk reads back.
        /// </summary>
        private void loadRecipe(int pRecipeID)
        {
            this.mRecipe = SdlDB.DBServer.LoadRecipe(pRecipeID, DateTime.Now);
            this.ProductsDataGridView.Rows.Clear();
            BrameviaProduct product;

            foreach (RecipeProductDetails item in this.mRecipe.Products)
            {
                product = SdlCache.GetProduct(item.ProductId);
                this.ProductsDataGridView.Rows.Add();
                this.ProductsDataGridView.Rows[this.ProductsDataGridView.Rows.Count - 1].Tag = item.ProductId;
                this.ProductsDataGridView.Rows[this.ProductsDataGridView.Rows.Count - 1].Cells[this.hdrExclude.Index].Value = false;
                this.ProductsDataGridView.Rows[this.ProductsDataGridView.Rows.Count - 1].Cells[this.hdrCredit.Index].Value = false;

                // A product with zero cost has nothing to credit, so its Credit box is locked and
                // greyed.
                if (item.CostPrice == 0.00m)
                {
                    this.ProductsDataGridView.Rows[this.ProductsDataGridView.Rows.Count - 1].Cells[this.hdrCredit.Index].ReadOnly = true;
                    this.ProductsDataGridView.Rows[this.ProductsDataGridView.Rows.Count - 1].Cells[this.hdrCredit.Index].Style.BackColor = Color.Gainsboro;
                }

                this.ProductsDataGridView.Rows[this.ProductsDataGridView.Rows.Count - 1].Cells[this.hdrProduct.Index].Value = product.Name;
                // Shows the line cost, CostPrice times Units, with the venue currency symbol and
                // two decimals; a cost of 2.50 and 3 units shows 7.50 after the symbol.
                this.ProductsDataGridView.Rows[this.ProductsDataGridView.Rows.Count - 1].Cells[this.hdrUnitPrice.Index].Value = (item.CostPrice * item.Units).ToString(SdlCache.ActiveVenueCurrencySymbol + " 0.00");
            }
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            List<RecipeExclusionItem> recipeExclusions = new List<RecipeExclusionItem>();
            int productID = -1;
            bool exclude = false, credit = false;
            foreach (DataGridViewRow item in this.ProductsDataGridView.Rows)
            {
                productID = (int)item.Tag;
                // An unset check box cell counts as unchecked.
                if (item.Cells[this.hdrExclude.Index].Value == null || item.Cells[this.hdrExclude.Index].Value == DBNull.Value) exclude = false;
                else exclude = Convert.ToBoolean(item.Cells[this.hdrExclude.Index].Value);

                if (item.Cells[this.hdrCredit.Index].Value == null || item.Cells[this.hdrCredit.Index].Value == DBNull.Value) credit = false;
                else credit = Convert.ToBoolean(item.Cells[this.hdrCredit.Index].Value);

                // A row marked Credit but not Exclude is dropped, so Credit only counts together
                // with Exclude.
                if (exclude)
                {
                    recipeExclusions.Add(new RecipeExclusionItem() { ProductID = productID, Exclude = exclude, Credit = credit });
                }
            }

            if (this.createExclusions(recipeExclusions)) this.Close();
        }

        /// <summary>
        /// Carries one grid row's choices from btnOk to createExclusions and
        /// createCreditTransaction.
        /// </summary>
        struct RecipeExclusionItem
        {
            public int ProductID;
            public bool Exclude;
            public bool Credit;
        }

        private bool createExclusions(List<RecipeExclusionItem> recipeExclusions)
        {
            bool isEdited = false;
            string tranComments = string.Empty;
            List<int> exclusions = new List<int>();
            int creditTransactionID = -1;
            bool doCredit = false;
            foreach (RecipeExclusionItem item in recipeExclusions)
            {
                // Product IDs of zero or below are ignored.
                if (item.ProductID <= 0) continue;
                if (item.Exclude)
                {
                    exclusions.Add(item.ProductID);
                    if (item.Credit) doCredit = true;
                }
            }

            // With no exclusions nothing is saved and false is returned, which keeps the form
            // open.
            if (exclusions.Count > 0)
            {
                // The credit is created at most once per form; if creating it yields an ID of zero
                // or below, the method returns false before the transaction is edited.
                if (doCredit && this.mCreditTransactionID <= 0) this.mCreditTransactionID = createCreditTransaction(recipeExclusions);
                if (doCredit) creditTransactionID = this.mCreditTransactionID;
                if (doCredit && creditTransactionID <= 0) return false;
                if (doCredit) this.mRecipeTransaction.RecipeCredit_TransactionID = creditTransactionID;

                // The new list replaces any exclusions already on the transaction. It is saved
                // together with the credit link in one EditTransaction call, which takes the
                // transaction by reference.
                this.mRecipeTransaction.RecipeExclusions = exclusions;
                isEdited = SdlDB.DBServer.EditTransaction(ref this.mRecipeTransaction, "User added recipe exclusions", SdlCache.ActiveUserID);
            }

            return isEdited;
        }

        /// <summary>
        /// Builds a DeAssignStock transaction that copies the recipe transaction's tab, product,
        /// category, storage area, room, account and contact. It is marked as printed and
        /// stock-processed and carries the summed cost of every excluded and credited product as a
        /// negative amount. Returns the ID set by SaveNewTransaction, which createExclusions treats
        /// as a failure when it is zero or below.
        /// </summary>
        private int createCreditTransaction(List<RecipeExclusionItem> recipeExclusions)
        {
            BrameviaTransaction creditTran = null;
            creditTran = SdlDB.DBServer.LoadTransaction(TransactionTypes.DeAssignStock);

            creditTran.Quantity = 1;
            creditTran.Comments = "(CR) " + this.mRecipeTransaction.Comments;
            creditTran.IsPOSPrinted = true;
            creditTran.POSTerminalID = SdlCache.ActiveTerminal.TerminalNo;
            creditTran.DateEffective = DateTime.Now;
            creditTran.PosTabID = this.mRecipeTransaction.PosTabID;
            creditTran.ProductID = this.mRecipeTransaction.ProductID;
            creditTran.CategoryID = this.mRecipeTransaction.CategoryID;
            creditTran.StorageAreaID = this.mRecipeTransaction.StorageAreaID;
            creditTran.Room_ProductID = this.mRecipeTransaction.Room_ProductID;
            creditTran.AccountID = this.mRecipeTransaction.AccountID;
            creditTran.ContactID = this.mRecipeTransaction.ContactID;

            creditTran.StockUpdated = false;
            creditTran.StockExcluded = true;
            creditTran.IsStockProcessed = true;
            // Adds CostPrice times Units of each credited product to the amount the loaded
            // transaction started with; a product not found in the recipe adds nothing.
            foreach (RecipeExclusionItem item in recipeExclusions)
            {
                if (item.Exclude && item.Credit)
                {
                    RecipeProductDetails? recipeProduct = this.getRecipeProduct(item.ProductID);
                    if (recipeProduct != null)
                    {
                        RecipeProductDetails p = recipeProduct.Value;
                        creditTran.Amount += (p.CostPrice * p.Units);
                    }
                }
            }
            // The amount is forced negative and rounded to two places away from zero: credited
            // costs of 1.255 and 1.00 give -2.255, which rounds to -2.26.
            creditTran.Amount = Math.Abs(creditTran.Amount) * -1;
            creditTran.Amount = Math.Round(creditTran.Amount, 2, MidpointRounding.AwayFromZero);

            // Tax is set only for a non-zero amount, from the first cached expense type whose ID
            // matches the transaction's, and from only the first tax in its list if that tax is
            // active; the tax is computed on the negative amount.
            if (creditTran.Amount != 0.00m)
            {
                if (SdlCache.ExpenseTypes != null)
                {
                    List<SdlExpenseType> expenses = SdlCache.ExpenseTypes.Where(a => a.ExpenseTypeID == creditTran.ExpenseTypeID).ToList();
                    foreach (SdlExpenseType item in expenses)
                    {
                        List<TaxInfo> taxes = SdlCache.GetExpenseTaxInfos(creditTran.ExpenseTypeID);
                        if (item.IsTaxable && taxes != null)
                        {
                            for (int i = 0; i < taxes.Count; i++)
                            {
                                if (!(taxes[i].mIsActive)) continue;
                                switch (i + 1)
                                {
                                    case 1:
                                        creditTran.Tax1ID = taxes[i].mTaxID;
                                        creditTran.Tax1 = SdlCache.CalculateTax(creditTran.Amount, taxes[i].mTaxID);
                                        creditTran.Tax1Perc = taxes[i].mPercentage;
                                        break;
                                }
                            }
                        }
                        break;
                    }
                }
            }

            // Sets the charged-by user on the credit from the POS tab and returns the user ID
            // passed to the save below.
            int User = MiraLorForm.SetChargedByUserID(ref creditTran, this.mRecipeTransaction.PosTabID, false);

            SdlDB.DBServer.SaveNewTransaction(ref creditTran, -1, -1, creditTran.ProductID, -1, true, User);
            return creditTran.TransactionID;
        }

        /// <summary>
        /// Linear search that returns the first recipe product with the given ID, or null when none
        /// matches; the result is nullable because RecipeProductDetails is a struct.
        /// </summary>
        private RecipeProductDetails? getRecipeProduct(int pProductID)
        {
            foreach (RecipeProductDetails item in this.mRecipe.Products)
            {
                if (pProductID == item.ProductId) return item;
            }
            return null;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Closes without saving any exclusions.
            this.Close();
        }
    }
}
