/*
 * Lets a user browse cash-ups on three panels of one fixed-size dialog and export or print them.
 * The home panel filters by date range, user and source checkboxes and lists dates; opening a date
 * fills the users panel, and opening a user row fills the detailed panel with that cash-up's
 * transactions. Moving between panels only swaps panel visibility, title and fixed form size, so
 * every list keeps its contents until reloaded. Users panel rows carry a KeyValuePair tag of
 * cash-up ID and user ID, and date rows carry a DateTime tag; the detail view and both report
 * handlers read these tags. The summary report either goes to a POS terminal printer as text lines
 * or, like the grid export, to a spreadsheet built through the ClosedXML wrapper.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using DorraVan;

namespace SharedUtils
{
    using ClosedXML = DorraVan.ClosedXML;
    public partial class SuhCashUpManagement : FormTemplate
    {
        #region Private Members
        /// <summary>
        /// Set to true only while the constructor sets the starting dates and loads the user list,
        /// then set back to false.
        /// </summary>
        private bool mIgnore;
        /// <summary>
        /// Terminal passed to the constructor; may be null. Consolidated_Click offers printing only
        /// when this is set and the app is Room, and hands it to SuhCashUp and PrintPosCashUp.
        /// </summary>
        private BrameviaTerminal mPosTerm;
        List<int> mShowUserIDs = new List<int>();
        /// <summary>
        /// Control fields are declared here, and InitializeComponent in the designer part creates
        /// them and wires their events.
        /// </summary>
        Label FromDateLabel;
        Label ToDateLabel;
        DateTimePicker FromDateTimePicker;
        DateTimePicker ToDateTimePicker;
        ListView CashUpListView;
        CheckBox AccomCheckBox;
        CheckBox POSCheckBox;
        CheckBox ConfCheckBox;
        ComboBox UsersComboBox;
        Label UsersLabel;
        Button GenerateButton;
        ColumnHeader DateHeader;
        ColumnHeader NoOfEmplayees;
        Button CloseButton;
        /// <summary>
        /// Its fifteen columns run User, Nr, Time, then twelve money columns; Consolidated_Click
        /// and generateReport_Click both depend on this exact order.
        /// </summary>
        ListView UsersListView;
        ColumnHeader UserHeader;
        ColumnHeader SalesHeader;
        ColumnHeader RoomPostingHeader;
        ColumnHeader TotalSalesHeader;
        ColumnHeader ExpensesHeader;
        ColumnHeader CashHeader;
        ColumnHeader CreditCardHeader;
        ColumnHeader TransferHeader;
        ColumnHeader OtherTotalPayment;
        ColumnHeader BalanceHeader;
        Panel HomePanel;
        Panel UsersPanel;
        Button UsersCloseButton;
        Button UsersBackButton;
        ListView DetailedListView;
        ColumnHeader ProductHeader;
        ColumnHeader DescriptionHeader;
        ColumnHeader AmountHeader;
        Panel DetailedPanel;
        Button DetailedBackButton;
        Button DetailedCloseButton;
        Button UsersOpenButton;
        CheckBox ShowAllCheckBox;
        Button generateReport;
        Button Consolidated;
        ColumnHeader PayoutPayments;
        ColumnHeader Gratuities;
        ColumnHeader EmployeeComissions;
        ColumnHeader NumberID;
        ColumnHeader Time;
        #endregion

        /// <summary>
        /// pPosTerm is optional; without it the summary report always goes to a spreadsheet.
        /// </summary>
        public SuhCashUpManagement(BrameviaTerminal pPosTerm = null)
        {
            this.InitializeComponent();
            // Equal minimum and maximum sizes pin the dialog to the home panel's layout; every
            // panel switch later resets both limits the same way.
            this.MaximumSize = new Size(246, 440);
            this.MinimumSize = new Size(246, 440);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.mPosTerm = pPosTerm;
            this.mIgnore = true;
            // Both pickers start on today's date with no time part, so the first list covers one
            // day.
            FromDateTimePicker.Value = ToDateTimePicker.Value = DateTime.Now.Date;
            loadUsers();
            this.mIgnore = false;
            // Conference and Room hide the source and Show All checkboxes and stretch the date
            // list upward into their space: Top 89 plus Height 270 ends at 359, just above the
            // buttons at 368, where the designer layout ends at 155 + 207 = 362.
            if (SdlDB.CurrentApp == SdlDB.enApp.Conference || SdlDB.CurrentApp == SdlDB.enApp.Room)
            {
                AccomCheckBox.Visible = false;
                POSCheckBox.Visible = false;
                ConfCheckBox.Visible = false;
                ShowAllCheckBox.Visible = false;
                CashUpListView.Top = 89;
                CashUpListView.Height = 270;
            }
            if (SdlDB.CurrentApp == SdlDB.enApp.Room)
            {
                generateReport.Visible = true;
            }
            this.Size = new Size(255, 440);
            // Runs last, after the dates, user combo and checkbox visibility are final.
            loadCashUps();            
        }
        /// <summary>
        /// Fills the user combo with an "&lt; ALL &gt;" entry whose ID is -1 followed by every
        /// active cached user, shown by first and last name.
        /// </summary>
        private void loadUsers()
        {            
            UsersComboBox.BeginUpdate();
            SdlCache.ComboStruct pComboStruct = new SdlCache.ComboStruct
            {
                mID = -1,
                mDesc = "< ALL >"
            };
            this.UsersComboBox.Items.Add(pComboStruct);
            foreach (SdlUser U in SdlCache.Users.Where(U => U.IsActive))
            {
                pComboStruct = new SdlCache.ComboStruct
                {
                    mID = U.UserID,
                    mDesc = SdlCache.GetUserFirstLastName(U.UserID)
                };
                this.UsersComboBox.Items.Add(pComboStruct);
            }            
            UsersComboBox.EndUpdate();
            // Sorting is switched on after all items are added, so the list is ordered by display
            // text rather than by insertion.
            UsersComboBox.Sorted = true;
            // In a DropDownList combo, setting Text selects the item with matching text, which
            // raises SelectedIndexChanged and so runs its handler.
            UsersComboBox.Text = "< ALL >";
        }
        /// <summary>
        /// Shared by the Accommodation, POS and Conference checkboxes; any of them toggling calls
        /// loadCashUps again.
        /// </summary>
        private void AccomCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            loadCashUps();
        }
        private void UsersComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The source and Show All checkboxes are usable only while the "< ALL >" entry is
            // chosen, matched by its display text.
            AccomCheckBox.Enabled = ConfCheckBox.Enabled = POSCheckBox.Enabled = ShowAllCheckBox.Enabled = (UsersComboBox.Text == "< ALL >");
            loadCashUps();
        }
        private void CloseButton_Click(object sender, EventArgs e)
        {
            Close();
        }
        /// <summary>
        /// Opens the users panel for the one selected date; if nothing is selected it only disables
        /// itself.
        /// </summary>
        private void GenerateButton_Click(object sender, EventArgs e)
        {
            if (CashUpListView.SelectedItems.Count <= 0)
            {
                GenerateButton.Enabled = false;
                return;
            }
            loadPerUserCashUp();
            // The title takes the selected row's DateTime tag as dd/MM/yyyy, or plain "Cash-Ups"
            // when the row has no tag.
            this.Text = "Cash-Ups" + ((CashUpListView.SelectedItems.Count > 0 && CashUpListView.SelectedItems[0].Tag != null) ? " For " + ((DateTime)CashUpListView.SelectedItems[0].Tag).ToString("dd/MM/yyyy") : "");
            // The designer places the users panel at x = 243, beside the home panel; moving it to
            // the home panel's x makes it fill the smaller window.
            UsersPanel.Left = HomePanel.Left;
            HomePanel.Visible = false;
            UsersPanel.Visible = true;
            this.MaximumSize = new Size(880, 280);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MinimumSize = new Size(880, 280);
            this.CenterToParent();          
        }
        /// <summary>
        /// Shared by both pickers, and keeps From no later than To by moving the picker that did
        /// not change. If From moves to day 12 while To is day 10, To becomes day 12; if To moves
        /// to day 3 while From is day 5, From becomes day 3.
        /// </summary>
        private void FromDateTimePicker_ValueChanged(object sender, EventArgs e)
        {
            // Setting the other picker here raises this handler again with that picker as sender;
            // the dates are equal by then, so the nested call only runs loadCashUps.
            if (FromDateTimePicker.Value.Date > ToDateTimePicker.Value.Date && sender == FromDateTimePicker)
                ToDateTimePicker.Value = FromDateTimePicker.Value.Date;
            else if (ToDateTimePicker.Value.Date < FromDateTimePicker.Value.Date)
                FromDateTimePicker.Value = ToDateTimePicker.Value.Date;
            loadCashUps();
        }
        /// <summary>
        /// Opening needs exactly one selected date row.
        /// </summary>
        private void CashUpListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            GenerateButton.Enabled = (CashUpListView.SelectedItems.Count == 1);
        }
     
        /// <summary>
        /// Returns to the home panel and its fixed 246 x 440 size; the users list keeps its rows
        /// until the next open.
        /// </summary>
        private void UsersBackButton_Click(object sender, EventArgs e)
        {
            this.Text = "Cash-Up Management";
            this.CenterToParent();
            HomePanel.Visible = true;
            UsersPanel.Visible = false;
            this.MaximumSize = new Size(246, 440);
            this.MinimumSize = new Size(246, 440);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        }
        /// <summary>
        /// Reuses the Open button's click path so a double-click behaves exactly like Open.
        /// </summary>
        private void CashUpListView_DoubleClick(object sender, EventArgs e)
        {
            if (CashUpListView.SelectedItems.Count <= 0)
                return;
            GenerateButton.PerformClick();
        }
        /// <summary>
        /// Fills the detailed list for the selected users panel row in three coloured sections:
        /// sales (products and levies, green), expenses (orange) and payments (blue), each closed
        /// by a subtotal row with white text on the section colour.
        /// </summary>
        private void loadDetailedCashUp()
        {
            int pIndex = 0;
            decimal pAmount = 0;
            decimal pSubTotalExpenses = 0;
            decimal pSubTotalPayments = 0;
            decimal pSubTotalSales = 0;
            string pSQLStr = "";
            // The tag key is the cash-up number that every query below filters on; a value of zero
            // or below returns before the list is cleared, so old rows stay shown.
            int pCashUpID = ((KeyValuePair<int, int>)UsersListView.SelectedItems[0].Tag).Key;
            if (pCashUpID <= 0)
                return;
            Cursor pCurCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
            DetailedListView.BeginUpdate();
            DetailedListView.Items.Clear();
            try
            {
                pSQLStr = "SELECT SdlProducts.ProductID, SdlProducts.Name, SdlProducts.Description,SdTransactions.Amount FROM SdTransactions INNER JOIN SdlProducts ON SdlProducts.ProductID=SdTransactions.ProductID WHERE SdTransactions.ProductID IS NOT NULL AND SdTransactions.CashUpNumber=" + pCashUpID + " ORDER BY SdlProducts.Name";
                DataTable pTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(pSQLStr));
                // Rows from the product and levy queries both add to pSubTotalSales; for example
                // products of 10.00 and 5.50 and a levy of 1.50 give a Sales row of 17.00.
                foreach (DataRow pRow in pTable.Rows)
                {
                    pAmount = SdlDB.SQLGetDecimal(pRow[3]);
                    ListViewItem pItem = new ListViewItem(SdlDB.SQLGetString(pRow[1]).Trim(), pIndex);
                    pItem.SubItems.Add(SdlDB.SQLGetString(pRow[2]).Trim());
                    pItem.SubItems.Add(pAmount.ToString("0.00").Trim());
                    pItem.ForeColor = Color.Green;
                    DetailedListView.Items.Add(pItem);
                    pSubTotalSales += pAmount;
                    pIndex++;
                }
                pSQLStr = "SELECT SdlLevies.LevyID, SdlLevies.Name, SdlLevies.Description,SdTransactions.Amount FROM SdTransactions INNER JOIN SdlLevies ON SdlLevies.LevyID=SdTransactions.LevyID WHERE SdTransactions.LevyID IS NOT NULL AND SdTransactions.CashUpNumber=" + pCashUpID + " ORDER BY SdlLevies.Name";
                pTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(pSQLStr));
                foreach (DataRow pRow in pTable.Rows)
                {
                    pAmount = SdlDB.SQLGetDecimal(pRow[3]);
                    ListViewItem pItem = new ListViewItem(SdlDB.SQLGetString(pRow[1]).Trim(), pIndex);
                    pItem.SubItems.Add(SdlDB.SQLGetString(pRow[2]).Trim());
                    pItem.SubItems.Add(pAmount.ToString("0.00").Trim());
                    pItem.ForeColor = Color.Green;
                    DetailedListView.Items.Add(pItem);
                    pSubTotalSales += pAmount;
                    pIndex++;
                }
                ListViewItem pSubItem = new ListViewItem("Sales", pIndex);
                pSubItem.SubItems.Add("Total Sales Made");
                pSubItem.SubItems.Add(pSubTotalSales.ToString("0.00").Trim());
                pSubItem.ForeColor = Color.White;
                pSubItem.BackColor = Color.Green;
                DetailedListView.Items.Add(pSubItem);
                pIndex++;
                // Expense types returned by GetExpensePayments are excluded here and counted under
                // payments in the query below, so each such transaction appears in only one
                // section.
                pSQLStr = "SELECT SdTransactions.ExpenseTypeID, SdlExpenseTypes.Name, SdlExpenseTypes.Description,SdTransactions.Amount FROM SdTransactions INNER JOIN SdlExpenseTypes ON SdlExpenseTypes.ExpenseTypeID=SdTransactions.ExpenseTypeID WHERE SdTransactions.ExpenseTypeID IS NOT NULL AND SdTransactions.ExpenseTypeID NOT IN " + SdlCache.GetExpensePayments() + " AND SdTransactions.CashUpNumber=" + pCashUpID + " ORDER BY SdlExpenseTypes.Name";
                pTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(pSQLStr));
                foreach (DataRow pRow in pTable.Rows)
                {
                    pAmount = SdlDB.SQLGetDecimal(pRow[3]);
                    ListViewItem pItem = new ListViewItem(SdlDB.SQLGetString(pRow[1]).Trim(), pIndex);
                    pItem.SubItems.Add(SdlDB.SQLGetString(pRow[2]).Trim());
                    pItem.SubItems.Add(pAmount.ToString("0.00").Trim());
                    pItem.ForeColor = Color.Orange;
                    DetailedListView.Items.Add(pItem);
                    pSubTotalExpenses += pAmount;
                    pIndex++;
                }
                pSubItem = new ListViewItem("Expenses", pIndex);
                pSubItem.SubItems.Add("Total Expenses Made");
                pSubItem.SubItems.Add(pSubTotalExpenses.ToString("0.00").Trim());
                pSubItem.ForeColor = Color.White;
                pSubItem.BackColor = Color.Orange;
                DetailedListView.Items.Add(pSubItem);
                pIndex++;

                // The left joins let a row match either a payment type or one of those expense
                // types, and ISNULL takes the payment type's name and description when present,
                // else the expense type's.
                pSQLStr = "SELECT SdTransactions.PaymentTypeID, isnull(SdlPaymentTypes.Name,SdlExpenseTypes.Name), isnull(SdlPaymentTypes.Description,SdlExpenseTypes.Description),SdTransactions.Amount FROM SdTransactions LEFT JOIN SdlPaymentTypes ON SdlPaymentTypes.PaymentTypeID=SdTransactions.PaymentTypeID LEFT JOIN SdlExpenseTypes ON SdlExpenseTypes.ExpenseTypeID=SdTransactions.ExpenseTypeID WHERE (SdTransactions.PaymentTypeID IS NOT NULL OR (SdTransactions.ExpenseTypeID IS NOT NULL AND SdTransactions.ExpenseTypeID IN " + SdlCache.GetExpensePayments() + ")) AND SdTransactions.CashUpNumber=" + pCashUpID + " ORDER BY SdlPaymentTypes.Name,SdlExpenseTypes.Name";
                pTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(pSQLStr));
                foreach (DataRow pRow in pTable.Rows)
                {
                    pAmount = SdlDB.SQLGetDecimal(pRow[3]);
                    ListViewItem pItem = new ListViewItem(SdlDB.SQLGetString(pRow[1]).Trim(), pIndex);
                    pItem.SubItems.Add(SdlDB.SQLGetString(pRow[2]).Trim());
                    pItem.SubItems.Add(pAmount.ToString("0.00").Trim());
                    pItem.ForeColor = Color.Blue;
                    DetailedListView.Items.Add(pItem);
                    pSubTotalPayments += pAmount;
                    pIndex++;
                }
                pSubItem = new ListViewItem("Payments", pIndex);
                pSubItem.SubItems.Add("Total Payments Received");
                pSubItem.SubItems.Add(pSubTotalPayments.ToString("0.00").Trim());
                pSubItem.ForeColor = Color.White;
                pSubItem.BackColor = Color.Blue;
                DetailedListView.Items.Add(pSubItem);
                pIndex++;
            }
            catch (Exception ex)
            {
                // Any database or parsing failure is rethrown wrapped with a fixed message, so the
                // caller sees one error type for the whole load.
                throw new Exception("Could not load transactions", ex);
            }
            DetailedListView.EndUpdate();
            Cursor.Current = pCurCursor;
        }
        /// <summary>
        /// Also wired to the users list double-click; opens the detailed panel for the one selected
        /// row, or disables itself when no row is selected.
        /// </summary>
        private void UsersOpenButton_Click(object sender, EventArgs e)
        {
            if (UsersListView.SelectedItems.Count <= 0)
            {
                UsersOpenButton.Enabled = false;
                return;
            }
            loadDetailedCashUp();
            UsersPanel.Visible = false;
            // Places the detailed panel at FromDateLabel's Left and Top, which are 3 and 7.
            DetailedPanel.Left = FromDateLabel.Left;
            DetailedPanel.Top = FromDateLabel.Top;
            DetailedPanel.Visible = true;
            // The first column text of the selected row, its user name, becomes the title.
            this.Text = "Cash-Up User : " + UsersListView.SelectedItems[0].Text;
            this.CenterToParent();
            this.MaximumSize = new Size(680, 290);
            this.MinimumSize = new Size(680, 290);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;            
        }
        private void UsersListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            UsersOpenButton.Enabled = (UsersListView.SelectedItems.Count == 1);
        }
        /// <summary>
        /// Goes back to the users panel, rebuilding the date title from the home list's selection
        /// in the same way as GenerateButton_Click.
        /// </summary>
        private void DetailedBackButton_Click(object sender, EventArgs e)
        {
            this.Text = "Cash-Ups" + ((CashUpListView.SelectedItems.Count > 0 && CashUpListView.SelectedItems[0].Tag != null) ? " For " + ((DateTime)CashUpListView.SelectedItems[0].Tag).ToString("dd/MM/yyyy") : "");
            DetailedPanel.Visible = false;
            UsersPanel.Visible = true;
            this.MaximumSize = new Size(880, 280);
            this.MinimumSize = new Size(880, 280);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.CenterToParent();
        }
        private void ShowAllCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Show All greys out the source checkboxes; the user combo handler also sets their
            // Enabled state, so whichever handler ran last decides it.
            AccomCheckBox.Enabled = POSCheckBox.Enabled = ConfCheckBox.Enabled = !ShowAllCheckBox.Checked;
            loadCashUps();
        }
        /// <summary>
        /// Exports the users list as a grid: one header row, one row per list item with each
        /// subitem in its own column, and a bold SUM row under the money columns.
        /// </summary>
        private void generateReport_Click(object sender, EventArgs e)
        {
            SulWaitDiag pWaitDiag = new SulWaitDiag("Generating report...", this.Text.Trim());
            Cursor pCurCursor = this.Cursor;
            this.Cursor = Cursors.WaitCursor;
            try
            {
                ClosedXML pCL = new ClosedXML(this.Text.Trim());

                int pRow = 1;
                int pRowNo = 1;
                int pTotalRow = 1;

                // setHeader writes the sheet heading and returns the row where the column headers
                // go.
                pRow = pCL.setHeader(this.Text.Trim());
                pCL.setColHidden(16);
                pCL.setColHidden(17);
                //Add the column Headers

                //Row 1
                pCL.setCellValue(pRow, pRowNo++, "User");


                pCL.setCellValue(pRow, pRowNo++, "Nr:");
                // pRowNo is 3 here, after User and Nr took columns 1 and 2, so the time format
                // lands on the Time column.
                pCL.setColFormat(pRowNo, "HH:mm:ss");
                pCL.setCellValue(pRow, pRowNo++, "Time:");

                // Records column 4, Sales, as the first money column; the format loop and SUM loop
                // both start here.
                pTotalRow = pRowNo;

                pCL.setCellValue(pRow, pRowNo++, "Sales");
                pCL.setCellValue(pRow, pRowNo++, "Posting");
                pCL.setCellValue(pRow, pRowNo++, "Expenses");
                pCL.setCellValue(pRow, pRowNo++, "Revenue");
                pCL.setCellValue(pRow, pRowNo++, "Cash");
                pCL.setCellValue(pRow, pRowNo++, "Credit Card");
                pCL.setCellValue(pRow, pRowNo++, "Transfer");
                pCL.setCellValue(pRow, pRowNo++, "Other Total Payments");
                pCL.setCellValue(pRow, pRowNo++, "Payout");
                pCL.setCellValue(pRow, pRowNo++, "Gratuities");
                pCL.setCellValue(pRow, pRowNo++, "Balance");
                pCL.setCellValue(pRow, pRowNo++, "Employee Comissions");

                //Change the Font first row
                pCL.setRowFontBold(pRow);

                int DataStartRow;

                // Columns 1 to LastCol get width 15 and left alignment; columns 4 to 15 are then
                // switched to currency format and right alignment.
                for (int I = 1; I <= pCL.LastCol; I++)
                {
                    pCL.setColWidth(I, 15);
                    pCL.setColAlignment(I, HorizontalAlignment.Left);
                    if (I >= pTotalRow)
                    {
                        pCL.setColFormat(I, pCL.getCurrencyFormat());
                        pCL.setColAlignment(I, HorizontalAlignment.Right);
                    }
                }
                // The first data row sits just below the header row; DataStartRow keeps it for the
                // SUM ranges.
                DataStartRow = ++pRow;
                //Now Write the data in Bulk
                foreach (ListViewItem i in UsersListView.Items)
                {
                    pRowNo = 1;
                    // Subitems are written in list order, so each lands under the matching header
                    // only while the list view's column order matches the headers above.
                    foreach (ListViewItem.ListViewSubItem j in i.SubItems)
                    {
                        pCL.setCellValue(pRow, pRowNo, j.Text.Trim());
                        pRowNo++;
                    }
                    pRow++;
                }

                //formulas
                for (int I = pTotalRow; I <= pCL.LastCol; I++)
                {
                    // Sums each money column from the first to the last data row into the row
                    // under them; with data on rows 4 to 9 the sum goes in row 10. With no items
                    // the range runs from DataStartRow back up to the header row.
                    pCL.setCellFormulaA1(pRow, I, "=Sum(" + pCL.getCellName(DataStartRow, I) + ":" + pCL.getCellName(pRow - 1, I) + ")");
                }

                // Permission 1000 decides whether Posting (column 5), Payout (column 12) and
                // Employee Comissions (column 15) are shown at width 15 or hidden.
                if (SdlCache.ActiveUserMayExecute(1000))
                {
                    pCL.setColWidth(5, 15);
                    pCL.setColWidth(12, 15);
                    pCL.setColWidth(15, 15);
                }
                else
                {
                    pCL.setColHidden(5);
                    pCL.setColHidden(12);
                    pCL.setColHidden(15);
                }

                pCL.setRowFontBold(pRow);
                pCL.showExcel();
            }
            catch (Exception ex)
            {
                // Failures are only logged, so the user sees no sheet and no message; the finally
                // block still closes the wait dialog and restores the cursor.
                SdlDB.WriteLog(ex, SdlDB.LogType.System);
            }
            finally
            {
                pWaitDiag.kill();
                this.Cursor = pCurCursor;
            }
        }
        /// <summary>
        /// Reads the cash-up date from SxConsCashup when consolidated is true, otherwise from the
        /// transactions of that cash-up number. Returns the current time when the database is
        /// inactive or no row matches, and uses the first row when several distinct dates come
        /// back.
        /// </summary>
        private DateTime getCashUpDate(int pCashUpID, bool consolidated)
        {
            DateTime pResult = DateTime.Now;
            string pSQLStr = "";
            if (!SdlDB.Active)
                return pResult;
            try
            {
                if (consolidated)
                {
                    pSQLStr = "SELECT DateCashedUp FROM SxConsCashup WHERE ConsCashUpNumber=" + pCashUpID;
                }
                else
                {
                    pSQLStr = "SELECT DISTINCT(DateCashedUp) FROM SdTransactions WHERE CashUpNumber=" + pCashUpID;
                }
                DataTable pTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(pSQLStr));
                if (pTable.Rows.Count > 0)
                    pResult = SdlDB.SQLGetDateTime(pTable.Rows[0].ItemArray[0]);
            }
            catch (Exception ex)
            {
                // Wraps any query or conversion failure with a fixed message.
                throw new Exception("Could not get date", ex);
            }
            return pResult;
        }
        /// <summary>
        /// False for an inactive database or an ID of zero or below; otherwise true when at least
        /// one SxConsCashup row holds that cash-up number.
        /// </summary>
        private bool isConsolidatedCashup(int pCashUpID)
        {
            if (!SdlDB.Active)
                return false;
            if (pCashUpID <= 0)
                return false;
            return (SdlDB.DBServer.CountRows("SxConsCashup", "WHERE CashUpNumber=" + pCashUpID) > 0);
        }
        /// <summary>
        /// Produces a summary of every row in the users list, either as text lines printed at the
        /// terminal or as a vertical spreadsheet.
        /// </summary>
        private void Consolidated_Click(object sender, EventArgs e)
        {
            #region User not allowed
            // Permission 301 is checked with this form passed in, and the handler stops when it
            // fails.
            if (!SdlCache.ActiveUserMayExecute(301, this))
                return;
            #endregion
            DialogResult pResult = DialogResult.None;
            // Stays No unless the Room app has a terminal and the user answers Yes, so every other
            // case falls through to the spreadsheet branch.
            pResult = DialogResult.No;
            if (SdlDB.CurrentApp == SdlDB.enApp.Room && mPosTerm != null)
                pResult = MessageBox.Show("Would you like to print the report at the terminal printer?", "Semper", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question);
            if (pResult == DialogResult.Yes)
            {
                List<string> pLines = new List<string>();
                SuhCashUp.Totals pSubTotals = new SuhCashUp.Totals();
                SuhCashUp.Totals pTotals = new SuhCashUp.Totals();
                SuhCashUp pSCU = new SuhCashUp(SdlCache.ActiveUser.UserID, mPosTerm);
                // Only the first call to SummaryReportForPOS gets true for its last argument;
                // later rows pass false.
                bool pFirst = true;
                foreach (ListViewItem i in UsersListView.Items)
                {
                    // The row tag supplies the cash-up number as key and the user ID as value.
                    int pCashUpID = ((KeyValuePair<int, int>)i.Tag).Key;
                    int pUserID = ((KeyValuePair<int, int>)i.Tag).Value;
                    pSubTotals = new SuhCashUp.Totals();
                    pLines.AddRange(pSCU.SummaryReportForPOS(pUserID, pCashUpID, true, out pSubTotals, pFirst));
                    pFirst = false;
                    // Adds each row's returned subtotals into the running grand totals, field by
                    // field.
                    pTotals.GrandTotal += pSubTotals.GrandTotal;
                    pTotals.Total += pSubTotals.Total;
                    pTotals.TotalBankTransfer += pSubTotals.TotalBankTransfer;
                    pTotals.TotalCash += pSubTotals.TotalCash;
                    pTotals.TotalCreditCard += pSubTotals.TotalCreditCard;
                    pTotals.TotalExpenses += pSubTotals.TotalExpenses;
                    pTotals.TotalGratuities += pSubTotals.TotalGratuities;
                    pTotals.TotalPayOuts += pSubTotals.TotalPayOuts;
                    pTotals.TotalRevenue += pSubTotals.TotalRevenue;
                    pTotals.TotalSales += pSubTotals.TotalSales;
                    pTotals.TotalCommissionDue += pSubTotals.TotalCommissionDue;
                    pTotals.TotalOtherPayments += pSubTotals.TotalOtherPayments;
                }
                // Each total line is added only when its sum is non-zero; the Grand Total line is
                // added whatever its value.
                if (pTotals.TotalSales != 0)
                    pLines.Add(SuhCashUp.GetPosCashupLine("Total Sales", pTotals.TotalSales, false));
                if (pTotals.TotalExpenses != 0)
                    pLines.Add(SuhCashUp.GetPosCashupLine("Total Expenses", pTotals.TotalExpenses, false));
                if (pTotals.TotalRevenue != 0)
                    pLines.Add(SuhCashUp.GetPosCashupLine("Total Revenue", pTotals.TotalRevenue, false));
                if (pTotals.TotalCash != 0)
                    pLines.Add(SuhCashUp.GetPosCashupLine("Total Cash", pTotals.TotalCash, false));
                if (pTotals.TotalCreditCard != 0)
                    pLines.Add(SuhCashUp.GetPosCashupLine("Total Credit Card", pTotals.TotalCreditCard, false));
                if (pTotals.TotalOtherPayments != 0)
                    pLines.Add(SuhCashUp.GetPosCashupLine("Other Total Payments", pTotals.TotalOtherPayments, false));
                if (pTotals.TotalBankTransfer != 0)
                    pLines.Add(SuhCashUp.GetPosCashupLine("Total Bank Transfer", pTotals.TotalBankTransfer, false));
                if (pTotals.TotalPayOuts != 0)
                    pLines.Add(SuhCashUp.GetPosCashupLine("Total Payouts", pTotals.TotalPayOuts, false));
                if (pTotals.TotalGratuities != 0)
                    pLines.Add(SuhCashUp.GetPosCashupLine("Total Gratuities", pTotals.TotalGratuities, false));
                if (pTotals.Total != 0)
                    pLines.Add(SuhCashUp.GetPosCashupLine("Total Balance", pTotals.Total, false));
                if (pTotals.TotalCommissionDue != 0)
                    pLines.Add(SuhCashUp.GetPosCashupLine("Total Commission Due", pTotals.TotalCommissionDue, false));
                if (pTotals.GrandTotal != 0 || pTotals.GrandTotal == 0)
                    pLines.Add(SuhCashUp.GetPosCashupLine("Grand Total", pTotals.GrandTotal, false));
                if (pLines.Count > 0)
                {
                    SdlDB.DBServer.PrintPosCashUp(mPosTerm, pLines);
                }
            }
            else
            {
                // Spreadsheet branch: one block per cash-up with labels in column 1 and values in
                // column 2, followed by bold total rows.
                SulWaitDiag pWaitDiag = new SulWaitDiag("Generating Summary Report...", this.Text.Trim());
                Cursor pCurCursor = this.Cursor;
                this.Cursor = Cursors.WaitCursor;
                try
                {
                    ClosedXML pCL = new ClosedXML(this.Text.Trim());

                    int pExcelRow = 1;
                    int pExcelCol = 1;
                    int pExcelCol2 = 2;
                    bool pIsFirstRow = false;
                    int pCashUpID = -1;
                    int pUserID = -1;
                    int pRow = 0;

                    pExcelRow = pCL.setHeader(this.Text.Trim());

                    pCL.setColWidth(pExcelCol, 15);
                    pCL.setColAlignment(pExcelCol, HorizontalAlignment.Left);
                    pCL.setColAlignment(pExcelCol2, HorizontalAlignment.Right);
                    pCL.setColWidth(pExcelCol2, 20);

                    pRow = pExcelRow;
                    decimal Sales = 0;
                    decimal Posting = 0;
                    decimal Revenue = 0;
                    decimal Cash = 0;
                    decimal CreditCard = 0;
                    decimal BankTransfer = 0;
                    decimal Expenses = 0;
                    decimal Gratuities = 0;
                    decimal PayOuts = 0;
                    decimal Balance = 0;
                    decimal OtherTotalPayments = 0;
                    decimal EmployeeComissions = 0;
                    DateTime CashUpDate;

                    foreach (ListViewItem i in UsersListView.Items)
                    {
                        // pIsFirstRow turns true after the first item, so the report title and the
                        // date taken from the first cash-up are written once, followed by two
                        // blank rows.
                        if (!pIsFirstRow)
                        {
                            pIsFirstRow = true;
                            pCashUpID = ((KeyValuePair<int, int>)i.Tag).Key;
                            pUserID = ((KeyValuePair<int, int>)i.Tag).Value;
                            CashUpDate = getCashUpDate(pCashUpID, false);

                            pCL.setRowFontBold(pExcelRow);
                            pCL.setCellValue(pExcelRow++, pExcelCol, "Cash-Ups Report");
                            pCL.setRowFontBold(pExcelRow);
                            pCL.setCellValue(pExcelRow++, pExcelCol, "Date: " + CashUpDate.Date.ToString("dd MMM yyyy"));
                            pExcelRow++;
                            pExcelRow++;

                            pRow = pExcelRow;
                        }

                        // Writes the label column for this block, then rewinds pExcelRow to pRow
                        // so the values below line up beside their labels.
                        pCL.setRowFontBold(pExcelRow);
                        //Add the column Headers
                        pCL.setCellValue(pExcelRow++, pExcelCol, "ID:");
                        pCL.setCellValue(pExcelRow++, pExcelCol, "Nr:");
                        // Formats the row that receives "Time:", so its value cell shows as a
                        // time.
                        pCL.setRowFormat(pExcelRow, "HH:mm:ss");
                        pCL.setCellValue(pExcelRow++, pExcelCol, "Time:");
                        pCL.setCellValue(pExcelRow++, pExcelCol, "Sales");
                        pCL.setCellValue(pExcelRow++, pExcelCol, "Posting");
                        pCL.setCellValue(pExcelRow++, pExcelCol, "Expenses");
                        pCL.setCellValue(pExcelRow++, pExcelCol, "Revenue");
                        pCL.setCellValue(pExcelRow++, pExcelCol, "Cash");
                        pCL.setCellValue(pExcelRow++, pExcelCol, "Credit Card");
                        pCL.setCellValue(pExcelRow++, pExcelCol, "Transfer");
                        pCL.setCellValue(pExcelRow++, pExcelCol, "Other Total Payments");
                        pCL.setCellValue(pExcelRow++, pExcelCol, "Payout");
                        pCL.setCellValue(pExcelRow++, pExcelCol, "Gratuities");
                        pCL.setCellValue(pExcelRow++, pExcelCol, "Balance");
                        pCL.setCellValue(pExcelRow++, pExcelCol, "Employee Comissions");
                        pCL.setCellValue(pExcelRow++, pExcelCol, "Float Received");
                        pCL.setCellValue(pExcelRow++, pExcelCol, "Cash On Hand");
                        pCL.setCellValue(pExcelRow++, pExcelCol, "Short / Over:");

                        pExcelRow = pRow;
                        int pCellNo = 0;
                        foreach (ListViewItem.ListViewSubItem j in i.SubItems)
                        {
                            // Subitems from index 3 on are the money columns and get currency
                            // format; indexes 0 to 2 (user, number, time) are written as plain
                            // text.
                            if (pCellNo >= 3)
                            {
                                pCL.setCellFormat(pExcelRow, pExcelCol2, pCL.getCurrencyFormat());
                            }
                            // Indexes follow the list view's column order: 3 Sales, 4 Posting, 5
                            // Expenses, 6 Revenue, 7 Cash, 8 Credit Card, 9 Transfer, 10 Other, 11
                            // Payout, 12 Gratuities, 13 Balance, 14 Commissions. Text that is not
                            // a number makes Convert.ToDecimal throw, which the catch below only
                            // logs, so no sheet opens.
                            switch (pCellNo)
                            {
                                case 3:
                                    Sales += Convert.ToDecimal(j.Text.Trim());
                                    break;
                                case 4:
                                    Posting += Convert.ToDecimal(j.Text.Trim());
                                    break;
                                case 5:
                                    Expenses += Convert.ToDecimal(j.Text.Trim());
                                    break;
                                case 6:
                                    Revenue += Convert.ToDecimal(j.Text.Trim());
                                    break;
                                case 7:
                                    Cash += Convert.ToDecimal(j.Text.Trim());
                                    break;
                                case 8:
                                    CreditCard += Convert.ToDecimal(j.Text.Trim());
                                    break;
                                case 11:
                                    PayOuts += Convert.ToDecimal(j.Text.Trim());
                                    break;
                                case 10:
                                    OtherTotalPayments += Convert.ToDecimal(j.Text.Trim());
                                    break;
                                case 9:
                                    BankTransfer += Convert.ToDecimal(j.Text.Trim());
                                    break;
                                case 12:
                                    Gratuities += Convert.ToDecimal(j.Text.Trim());
                                    break;
                                case 13:
                                    Balance += Convert.ToDecimal(j.Text.Trim());
                                    break;
                                case 14:
                                    EmployeeComissions += Convert.ToDecimal(j.Text.Trim());
                                    break;
                            }
                            pCL.setCellValue(pExcelRow++, pExcelCol + 1, j.Text.Trim());
                            pCellNo++;
                        }

                        // Leaves one row after the values before the next block starts at pRow.
                        pExcelRow++;
                        pRow = pExcelRow;
                    }
                    SuhCashUp pSCU = new SuhCashUp(SdlCache.ActiveUser.UserID, mPosTerm);

                    // Total Sales adds Posting to Sales, so sales of 100.00 and postings of 25.00
                    // show 125.00.
                    pCL.setCellValue(pExcelRow, pExcelCol++, "Total Sales");
                    pCL.setCellValue(pExcelRow, pExcelCol, Sales + Posting);
                    pCL.setCellFormat(pExcelRow, pExcelCol, pCL.getCurrencyFormat());
                    pCL.setRowFontBold(pExcelRow);
                    // The column resets to 1 after each total so every total row has its label in
                    // column 1 and amount in column 2.
                    pExcelCol = 1;
                    pExcelRow++;
                    pCL.setCellValue(pExcelRow, pExcelCol++, "Total Expenses");
                    pCL.setCellValue(pExcelRow, pExcelCol, Expenses);
                    pCL.setCellFormat(pExcelRow, pExcelCol, pCL.getCurrencyFormat());
                    pCL.setRowFontBold(pExcelRow);
                    pExcelCol = 1;
                    pExcelRow++;
                    pCL.setCellValue(pExcelRow, pExcelCol++, "Total Revenue");
                    pCL.setCellValue(pExcelRow, pExcelCol, Revenue);
                    pCL.setCellFormat(pExcelRow, pExcelCol, pCL.getCurrencyFormat());
                    pCL.setRowFontBold(pExcelRow);
                    pExcelCol = 1;
                    pExcelRow++;
                    pCL.setCellValue(pExcelRow, pExcelCol++, "Total Cash");
                    pCL.setCellValue(pExcelRow, pExcelCol, Cash);
                    pCL.setCellFormat(pExcelRow, pExcelCol, pCL.getCurrencyFormat());
                    pCL.setRowFontBold(pExcelRow);
                    pExcelCol = 1;
                    pExcelRow++;
                    pCL.setCellValue(pExcelRow, pExcelCol++, "Total Credit Card");
                    pCL.setCellValue(pExcelRow, pExcelCol, CreditCard);
                    pCL.setCellFormat(pExcelRow, pExcelCol, pCL.getCurrencyFormat());
                    pCL.setRowFontBold(pExcelRow);
                    pExcelCol = 1;
                    pExcelRow++;
                    pCL.setCellValue(pExcelRow, pExcelCol++, "Other Total Payments");
                    pCL.setCellValue(pExcelRow, pExcelCol, OtherTotalPayments);
                    pCL.setCellFormat(pExcelRow, pExcelCol, pCL.getCurrencyFormat());
                    pCL.setRowFontBold(pExcelRow);
                    pExcelCol = 1;
                    pExcelRow++;
                    pCL.setCellValue(pExcelRow, pExcelCol++, "Total Bank Transfer");
                    pCL.setCellValue(pExcelRow, pExcelCol, BankTransfer);
                    pCL.setCellFormat(pExcelRow, pExcelCol, pCL.getCurrencyFormat());
                    pCL.setRowFontBold(pExcelRow);
                    pExcelCol = 1;
                    pExcelRow++;
                    pCL.setCellValue(pExcelRow, pExcelCol++, "Total Payouts");
                    pCL.setCellValue(pExcelRow, pExcelCol, PayOuts);
                    pCL.setCellFormat(pExcelRow, pExcelCol, pCL.getCurrencyFormat());
                    pCL.setRowFontBold(pExcelRow);
                    pExcelCol = 1;
                    pExcelRow++;
                    pCL.setCellValue(pExcelRow, pExcelCol++, "Total Gratuities");
                    pCL.setCellValue(pExcelRow, pExcelCol, Gratuities);
                    pCL.setCellFormat(pExcelRow, pExcelCol, pCL.getCurrencyFormat());
                    pCL.setRowFontBold(pExcelRow);
                    pExcelCol = 1;
                    pExcelRow++;
                    pCL.setCellValue(pExcelRow, pExcelCol++, "Total Balance");
                    pCL.setCellValue(pExcelRow, pExcelCol, Balance);
                    pCL.setCellFormat(pExcelRow, pExcelCol, pCL.getCurrencyFormat());
                    pCL.setRowFontBold(pExcelRow);
                    pExcelCol = 1;
                    pExcelRow++;
                    pCL.setCellValue(pExcelRow, pExcelCol++, "Total Commission Due");
                    pCL.setCellValue(pExcelRow, pExcelCol, EmployeeComissions);
                    pCL.setCellFormat(pExcelRow, pExcelCol, pCL.getCurrencyFormat());
                    pCL.setRowFontBold(pExcelRow);
                    pExcelCol = 1;
                    pExcelRow++;
                    pCL.setCellValue(pExcelRow, pExcelCol++, "Grand Total");
                    // Grand Total is Revenue plus Balance, for example 300.00 and 40.00 give
                    // 340.00.
                    pCL.setCellValue(pExcelRow, pExcelCol, Revenue + Balance);
                    pCL.setCellFormat(pExcelRow, pExcelCol, pCL.getCurrencyFormat());
                    pCL.setRowFontBold(pExcelRow);

                    pCL.showExcel();
                }
                catch (Exception ex)
                {
                    SdlDB.WriteLog(ex, SdlDB.LogType.System);
                }
                finally
                {
                    pWaitDiag.kill();
                    this.Cursor = pCurCursor;
                }
            }
        }

        /// <summary>
        /// Cancels every column resize on the users list and keeps the current width, so the grid
        /// always stays at its designer widths.
        /// </summary>
        private void UsersListView_ColumnWidthChanging(object sender, ColumnWidthChangingEventArgs e)
        {
            e.Cancel = true;
            e.NewWidth = UsersListView.Columns[e.ColumnIndex].Width;
        }
    }
}
