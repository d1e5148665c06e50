/*
 * Shows the product cache in an editable grid and writes the user's additions, edits and removals
 * back through LANBERIX when Save is pressed. Two tables with the same four columns are filled
 * from Products.mProducts: one is bound to the grid and edited by the user, and the other keeps
 * the values as loaded. The hidden OrigionalCode column links them, since it holds each loaded
 * product's code and is empty on rows the user adds. Saving compares the two tables to build lists
 * of new, changed and removed products and sends each list serialized with BinaryFormatter. It
 * then reloads the cache and rebuilds both tables so the next comparison starts from fresh data.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using LanteLio;
using LANBERIX = IXVIZO.Classes.Base.LANBERIX;


namespace IXVIZO.Forms
{
    public partial class NewProduct : Back
    {
        /// <summary>
        /// Snapshot of the rows as loaded. It is never bound or edited, so it is the baseline that
        /// AddProduct and UpdateProducts compare against.
        /// </summary>
        DataTable mOrigionalProductsDataTable = new DataTable();
        /// <summary>
        /// Bound to the grid; the user's edits, additions and deletions land here.
        /// </summary>
        DataTable mProductsDataTable = new DataTable();
        /// <summary>
        /// Set by AddProduct when a new row fails validation, so SaveButton_Click stops before any
        /// update or delete is sent.
        /// </summary>
        bool mAddProductFailed = false;


        public NewProduct()
        {
            InitializeComponent();
            this.DoubleBuffered = true;
            // Columns are built in the constructor, so the grid already has its bound columns when
            // the Load handler fills the rows.
            createContactsGridColumns();
        }

        private void NewProduct_Load(object sender, EventArgs e)
        {
            LoadProductList();
        }

        private void createContactsGridColumns()
        {
            // Guards against building the columns twice, since adding a duplicate column name to a
            // DataTable throws.
            if (ProductDataGridView.Columns.Count > 0)
                return;

            mProductsDataTable.Columns.Add(new DataColumn("OrigionalCode", typeof(string)));
            mProductsDataTable.Columns.Add(new DataColumn("Code", typeof(string)));
            mProductsDataTable.Columns.Add(new DataColumn("Description", typeof(string)));

            mProductsDataTable.Columns.Add(new DataColumn("Supplier", typeof(string)));
            // Binding the table makes the grid generate one column per DataColumn, which is why
            // the columns can be looked up by name below.
            ProductDataGridView.DataSource = mProductsDataTable;
            // Only administrators get the blank new row at the bottom of the grid, so only they
            // can add products.
            ProductDataGridView.AllowUserToAddRows = User.isAdministrator(DBCommands.ActiveUserID);

            mOrigionalProductsDataTable.Columns.Add(new DataColumn("OrigionalCode", typeof(string)));
            mOrigionalProductsDataTable.Columns.Add(new DataColumn("Code", typeof(string)));
            mOrigionalProductsDataTable.Columns.Add(new DataColumn("Description", typeof(string)));
            mOrigionalProductsDataTable.Columns.Add(new DataColumn("Supplier", typeof(string)));

            // OrigionalCode stays hidden and read-only so the link between a grid row and its
            // loaded product cannot be edited.
            ProductDataGridView.Columns["OrigionalCode"].Visible = false;
            ProductDataGridView.Columns["OrigionalCode"].ReadOnly = true;
            ProductDataGridView.Columns["Code"].Width = 80;
            ProductDataGridView.Columns["Description"].Width = 140;
            ProductDataGridView.Columns["Supplier"].Width = 80;

            ProductDataGridView.ColumnHeadersDefaultCellStyle.Font = new Font(FontFamily.GenericSansSerif, 8.25F);
            ProductDataGridView.DefaultCellStyle.Font = new Font(FontFamily.GenericSansSerif, 8.25F);

            // This handler is attached in addition to the one wired in InitializeComponent, so
            // both run for each row deletion.
            ProductDataGridView.UserDeletingRow += ProductsDataGridView_UserDeletingRow;
        }

        private void ProductsDataGridView_UserDeletingRow(object sender, DataGridViewRowCancelEventArgs e)
        {
            if (e.Row.IsNewRow)
                return;
        }

        private void ProductDataGridView_KeyUp(object sender, KeyEventArgs e)
        {
            int dataGridRowsCount = ProductDataGridView.Rows.Count - 1;
            if (dataGridRowsCount > 0)
            {
                for (int count = 0; count < dataGridRowsCount; count++)
                {
                    if (e.KeyCode == Keys.Tab && ProductDataGridView.CurrentCell.ColumnIndex == 0)
                    {
                        e.Handled = true;
                        ProductDataGridView.CurrentCell = ProductDataGridView.Rows[count].Cells[count];
                        ProductDataGridView.BeginEdit(true);
                    }
                }
            }
        }

        private void LoadProductList()
        {
            // Both tables are cleared and refilled together so they hold the same rows after every
            // load.
            mProductsDataTable.Rows.Clear();
            mOrigionalProductsDataTable.Rows.Clear();

            if (Products.mProducts != null)
            {
                foreach (Product product in Products.mProducts)
                {
                    // The code goes in twice, once as OrigionalCode (the fixed key) and once as
                    // Code (the editable value). A missing supplier becomes an empty string so the
                    // cell is never null.
                    object[] productsArray = new object[] { product.ProductCode, product.ProductCode, product.Description, product.SupplierName != null ? product.SupplierName : "" };
                    // Rows.Add builds a separate DataRow in each table from the values, so editing
                    // the grid row does not alter the snapshot.
                    mProductsDataTable.Rows.Add(productsArray);
                    mOrigionalProductsDataTable.Rows.Add(productsArray);
                }
            }
        }
       
        private void CloseButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Collects rows the user added, found by their empty OrigionalCode, checks each against
        /// the loaded codes and the required fields, and sends the valid ones in one call.
        /// </summary>
        private void AddProduct()
        {
            List<Product> newProductsList = new List<Product>();
            mAddProductFailed = false;
            bool exists = false; string productCodeExist = "";

            foreach (DataRow row in mProductsDataTable.Rows)
            {
                if (String.IsNullOrEmpty(Convert.ToString(row.ItemArray[0])))
                {
                    exists = false;
                    foreach (DataRow origrow in mOrigionalProductsDataTable.Rows)
                    {
                        // A new row whose Code equals a code as loaded is skipped and its code
                        // appended to a list: entering A1 and B2 when both exist gives "A1, B2, ".
                        // Other new rows are not compared with each other.
                        if (origrow.ItemArray[1].ToString() == row.ItemArray[1].ToString())
                        {
                            productCodeExist = productCodeExist + row.ItemArray[1] + ", ";
                            exists = true;
                            break;
                        }                        
                    }
                    if (!exists)
                    {
                        // A missing code or description aborts the whole save with nothing sent.
                        // The placeholder new row exists whenever a row could have been added, so
                        // Rows.Count - 2 is the last real row and the cursor moves there.
                        if (String.IsNullOrEmpty(Convert.ToString(row.ItemArray[1])))
                        {
                            MessageBox.Show(this, "You must specify a product code !", "Input Error", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            ProductDataGridView.CurrentCell = ProductDataGridView.Rows[ProductDataGridView.Rows.Count - 2].Cells[1];
                            mAddProductFailed = true;
                            return;
                        }
                        else if (String.IsNullOrEmpty(Convert.ToString(row.ItemArray[2])))
                        {
                            MessageBox.Show(this, "You must specify a product description !", "Input Error", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            ProductDataGridView.CurrentCell = ProductDataGridView.Rows[ProductDataGridView.Rows.Count - 2].Cells[2];
                            mAddProductFailed = true;
                            return;
                        }
                        else
                        {
                            Product product = new Product();
                            product.ProductCode = Convert.ToString(row.ItemArray[1]);
                            product.Description = Convert.ToString(row.ItemArray[2]);
                            product.SupplierName = Convert.ToString(row.ItemArray[3]);

                            newProductsList.Add(product);
                        }
                    }
                }
            }

            // Duplicates are only reported; the remaining new products are still sent.
            if (!String.IsNullOrEmpty(productCodeExist))
            {
                MessageBox.Show(this, productCodeExist + " Product codes already exists and will not be saved !", "Product Error", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

            if (newProductsList != null && newProductsList.Count > 0)
            {
                // The whole List<Product> is serialized at once; ToArray is read after Close,
                // which a MemoryStream still permits.
                MemoryStream productFormatStream = new MemoryStream();
                BinaryFormatter productFormatter = new BinaryFormatter();
                productFormatter.Serialize(productFormatStream, newProductsList);
                productFormatStream.Close();
                byte[] byteArray = productFormatStream.ToArray();

                if (LANBERIX.SaveCreatedProduct(byteArray))
                {
                    MessageBox.Show("New product/s were added succesfully !", "Semper");
                }
                else
                {
                    MessageBox.Show("New product/s were not added!", "Semper");
                }
            }

        }

        /// <summary>
        /// Matches every loaded row to a grid row by OrigionalCode. A match with a changed code,
        /// description or supplier becomes an update, and a loaded row with no match was removed
        /// from the grid and is queued for deletion.
        /// </summary>
        private void UpdateProducts()
        {
            bool exist = false;
            List<Product> deleteProductList = new List<Product>();
            List<Product> updateProductsList = new List<Product>();

            foreach (DataRow origrow in mOrigionalProductsDataTable.Rows)
            {
                exist = false;
                foreach (DataRow row in mProductsDataTable.Rows)
                {
                    // New rows have an empty OrigionalCode and so never match a loaded row here;
                    // AddProduct handles them.
                    if (origrow.ItemArray[0].ToString() == row.ItemArray[0].ToString())
                    {
                        exist = true;
                        if (origrow.ItemArray[1].ToString() != row.ItemArray[1].ToString() || origrow.ItemArray[2].ToString() != row.ItemArray[2].ToString() ||
                            origrow.ItemArray[3].ToString() != row.ItemArray[3].ToString())
                        {
                            Product product = new Product();
                            // The loaded code is the key and the new values travel separately, so
                            // a code itself can be changed; A1 renamed to A2 is sent with
                            // OrginalCode A1 and UpdateCode A2.
                            product.OrginalCode = origrow.ItemArray[0].ToString();
                            product.UpdateCode = row.ItemArray[1].ToString();
                            product.UpdateDescription = row.ItemArray[2].ToString();
                            product.UpdateSupplier = row.ItemArray[3].ToString();

                            updateProductsList.Add(product);
                        }
                        break;
                    }
                }

                // Only the loaded code is needed to identify a product to delete.
                if (!exist)
                {
                    Product deleteProduct = new Product();
                    deleteProduct.OrginalCode = origrow.ItemArray[0].ToString();
                    deleteProductList.Add(deleteProduct);
                }
            }

            if (updateProductsList != null && updateProductsList.Count > 0)
            {
                MemoryStream productFormatStream = new MemoryStream();
                BinaryFormatter productFormatter = new BinaryFormatter();
                productFormatter.Serialize(productFormatStream, updateProductsList);
                productFormatStream.Close();
                byte[] byteArray = productFormatStream.ToArray();

                if (LANBERIX.UpdateIXVIZOProducts(byteArray))
                {
                    MessageBox.Show("Product was succesfully updated!", "Semper");
                }
                else
                {
                    MessageBox.Show("One or more Product updated unsuccesfully !", "Semper");
                }
            }

            // Deletions are sent after updates, whether or not the update call succeeded.
            DeleteProducts(deleteProductList);
        }

        private void DeleteProducts(List<Product> pDeleteProductsList)
        {

            // An empty list sends nothing and shows no message.
            if (pDeleteProductsList != null && pDeleteProductsList.Count > 0)
            {
                MemoryStream deleteProductFormatStream = new MemoryStream();
                BinaryFormatter deleteProductFormatter = new BinaryFormatter();
                deleteProductFormatter.Serialize(deleteProductFormatStream, pDeleteProductsList);
                deleteProductFormatStream.Close();
                byte[] byteArray = deleteProductFormatStream.ToArray();

                if (LANBERIX.DeleteIXVIZOProducts(byteArray))
                {
                    MessageBox.Show("Product was deleted succesfully!", "Semper");
                }
                else
                {
                    MessageBox.Show("One or more Product could not be deleted!", "Semper");
                }
            }
        }

        /// <summary>
        /// Additions run first, so a validation failure stops the save before any update or delete.
        /// Afterwards the cache is reloaded and both tables are rebuilt so the snapshot matches the
        /// saved state.
        /// </summary>
        private void SaveButton_Click(object sender, EventArgs e)
        {
            AddProduct();
            if (mAddProductFailed)
                return;
            UpdateProducts();
           
            IXVIZO.Classes.Base.LoadProductsCache();
            LoadProductList();
        }


        private void ProductDataGridView_UserDeletingRow(object sender, DataGridViewRowCancelEventArgs e)
        {

            List<Product> deleteProductList = new List<Product>();
            Product deleteProduct = new Product();
            deleteProduct.OrginalCode = Convert.ToString(ProductDataGridView.Rows[ProductDataGridView.CurrentCell.RowIndex].Cells[0].Value);
        }
    }
}
