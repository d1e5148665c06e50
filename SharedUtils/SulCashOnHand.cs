/*
 * Shows a form where a user counts cash by denomination. Rows list the type-1 and type-2
 * denominations loaded from the database, the user enters counts with an on-screen numpad, and a
 * bottom row keeps running totals. Numpad clicks arrive through the static
 * SulKeyboard.callerButtonClicked event and append digits to the selected count cell. Each change
 * raises CellValueChanged, which re-sums every row and writes the totals back with mIgnoreEvents
 * set so that the write does not recurse. OK reads those totals and asks for confirmation, and
 * only then stores the sum in TotalCashOnHand and closes.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Data.OleDb;

//Semper
using JalvaVel;
using JalvaVel.LordaliaWCF;

namespace SharedUtils
{
    public class SulCashOnHand : FormTemplate
    {
        //Public variables to pass items out of the form
        public DialogResult Result;
        /// <summary>
        /// Set only when the user confirms the total on OK; it stays 0.00 after Cancel or when the
        /// form is closed any other way.
        /// </summary>
        public decimal TotalCashOnHand = 0.00M;

        //Private variables
        private bool mIgnoreEvents = false;

        /// <summary>
        /// By column index: 0 is a denomination, 1 its count, 2 a denomination, 3 its count. The
        /// last row is kept as the totals row.
        /// </summary>
        private DataGridView dataGridViewCashOnHand;
        private DataGridViewTextBoxColumn Notes;
        private DataGridViewTextBoxColumn NoteValues;
        private DataGridViewTextBoxColumn Coins;
        private DataGridViewTextBoxColumn CoinValues;
        private Button OKButton;
        private Button CancelButton;
        /// <summary>
        /// Clicks on this numpad reach the form through the static SulKeyboard.callerButtonClicked
        /// event, not through this field.
        /// </summary>
        private SulKeyboard sulKeyboardNumpad;

        //Constructors
        public SulCashOnHand(string pUserName)
        {
            InitializeComponent();
            initialize(pUserName);
        }

        private void initialize(string pUserName)
        {
            //Cash on Hand form the size of its minimum for an easier reference in the form-layout designer
            this.Size = this.MinimumSize;
            this.Text = "Cash on hand - " + pUserName;

            dataGridViewCashOnHand.ColumnHeadersDefaultCellStyle.Font = new System.Drawing.Font(dataGridViewCashOnHand.ColumnHeadersDefaultCellStyle.Font, FontStyle.Bold);
            // The event is static, so this subscription would outlive the form if Dispose did not
            // remove it.
            SulKeyboard.callerButtonClicked += SulKeyboard_callerButtonClicked;
            
            populateDataGrid();
        }

        private void populateDataGrid()
        {
            //get denominations but first clear grid
            // Mono's grid raises CellValueChanged for the values of each row added (.NET's does not): the totals
            // are not worked out while the grid is filled, else they land in the row added last.
            mIgnoreEvents = true;
            dataGridViewCashOnHand.Rows.Clear();

            // A null result leaves both lists empty, and the grid then gets only the Total row.
            List<SdlCashDenominations> lstCashDenominations = SdlDB.DBServer.LoadAllCashDemoninations(false);
            List<SdlCashDenominations> lstNotes = new List<SdlCashDenominations>();
            List<SdlCashDenominations> lstCoins = new List<SdlCashDenominations>();

            if (lstCashDenominations != null)
            {
                //separate into notes and coins. Note: 1 = coins, 2 = notes - great eh?
                lstNotes = lstCashDenominations.Where(D => D.CashDenominationType == 2).OrderBy(D => D.Value).ToList();
                lstCoins = lstCashDenominations.Where(D => D.CashDenominationType == 1).OrderBy(D => D.Value).ToList();
            }

            //find the larger of the lists and use that for the number of rows
            int _denominationCount = lstCoins != null ? lstCoins.Count : 0;
            // Example: 8 type-1 and 5 type-2 denominations give 8 rows, and rows 5 to 7 have a
            // blank column 2.
            if (lstNotes != null && lstNotes.Count > _denominationCount) _denominationCount = lstNotes.Count;

            //populate the denominations into the grid
            for (int i = 0; i < _denominationCount; i++)
            {
                // Count cells start as empty strings rather than null, because the numpad handler
                // ignores any cell whose Value is null.
                dataGridViewCashOnHand.Rows.Add(
                    (lstCoins.Count > i ? lstCoins[i].Value.ToString() : string.Empty),
                    string.Empty,
                    (lstNotes.Count > i ? lstNotes[i].Value.ToString() : string.Empty),
                    string.Empty
                    );
            }

            //create one more line for the TOTALS
            dataGridViewCashOnHand.Rows.Add("Total", string.Empty, "Total", string.Empty);

            //make that last line bold
            int _lastRowIndex = dataGridViewCashOnHand.Rows.Count - 1;
            dataGridViewCashOnHand.Rows[_lastRowIndex].DefaultCellStyle.Font = new System.Drawing.Font(dataGridViewCashOnHand.ColumnHeadersDefaultCellStyle.Font, FontStyle.Bold);
            // Events are re-enabled only after every row, including the Total row, has been added.
            mIgnoreEvents = false;

            // Puts the cursor on the first count cell, so numpad input goes there straight away.
            if (dataGridViewCashOnHand.Rows != null && dataGridViewCashOnHand.Rows.Count > 0 && dataGridViewCashOnHand.Rows[0].Cells != null && dataGridViewCashOnHand.Rows[0].Cells.Count > 0)
                dataGridViewCashOnHand.CurrentCell = dataGridViewCashOnHand.Rows[0].Cells[1];
        }

        private void OKButton_Click(object sender, EventArgs e)
        {
            // There must be at least one denomination row besides the Total row; otherwise the
            // click does nothing.
            if (dataGridViewCashOnHand.Rows != null && dataGridViewCashOnHand.Rows.Count > 1)
            {
                StringBuilder _message = new StringBuilder();
                _message.Append("The total value of cash you entered is: ");
                _message.Append(SdlCache.ActiveVenueCurrencySymbol);

                decimal _totalCash = 0.00M;
                decimal _cashValue = 0.00M;

                //add coins on penultimate cell
                if (dataGridViewCashOnHand.Rows[dataGridViewCashOnHand.Rows.Count - 1].Cells[1].Value != null && !string.IsNullOrEmpty(dataGridViewCashOnHand.Rows[dataGridViewCashOnHand.Rows.Count - 1].Cells[1].Value.ToString()))
                {
                    // Parses the text that CellValueChanged wrote with ToString("0.00"), so both
                    // the write and this read use the current culture.
                    _cashValue = Convert.ToDecimal(dataGridViewCashOnHand.Rows[dataGridViewCashOnHand.Rows.Count - 1].Cells[1].Value.ToString());
                    _totalCash += _cashValue;
                }

                //add notes on ultimate cell
                _cashValue = 0.00M;
                if (dataGridViewCashOnHand.Rows[dataGridViewCashOnHand.Rows.Count - 1].Cells[3].Value != null && !string.IsNullOrEmpty(dataGridViewCashOnHand.Rows[dataGridViewCashOnHand.Rows.Count - 1].Cells[3].Value.ToString()))
                {
                    _cashValue = Convert.ToDecimal(dataGridViewCashOnHand.Rows[dataGridViewCashOnHand.Rows.Count - 1].Cells[3].Value.ToString());
                    _totalCash += _cashValue;
                }

                _message.Append(_totalCash.ToString("0.00") + ".");
                _message.AppendLine();
                _message.Append("If this is correct, select Continue or Cancel.");

                // Result holds the message box answer. Choosing Cancel here leaves the form open
                // and TotalCashOnHand unchanged.
                Result = MessageBox.Show(_message.ToString(), "Semper", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);

                if (Result == DialogResult.OK)
                {
                    TotalCashOnHand = _totalCash;
                    this.Close();
                }
            }
        }

        private void CancelButton_Click(object sender, EventArgs e)
        {
            // Closing here leaves TotalCashOnHand at whatever value it already had.
            Result = DialogResult.Cancel;
            this.Close();
        }

        private void dataGridViewCashOnHand_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (mIgnoreEvents)
                return;

            // Non-numeric text in a count cell, or a count without a denomination, adds nothing
            // to the totals. Any other exception is logged.
            try
            {
                //if not empty and within band, then calculate
                if (dataGridViewCashOnHand.Rows != null && dataGridViewCashOnHand.Rows.Count > 1)
                {
                    decimal _totalCash = 0.00M;
                    decimal _totalNote = 0.00M;

                    // The loop stops before the last row, so the Total row's own cells are never
                    // added into the sums.
                    for (int i = 0; i < (dataGridViewCashOnHand.Rows.Count - 1); i++)
                    {
                        decimal _cashValue = 0.00M;
                        if (dataGridViewCashOnHand.Rows[i].Cells[1].Value != null && !string.IsNullOrEmpty(dataGridViewCashOnHand.Rows[i].Cells[1].Value.ToString()))
                        {
                            decimal _denomination, _count;
                            // Example: a denomination of 0.50 with a count of 4 adds 2.00. A blank
                            // denomination, or a count such as "1a", adds nothing.
                            if (decimal.TryParse(Convert.ToString(dataGridViewCashOnHand.Rows[i].Cells[0].Value), out _denomination) && decimal.TryParse(Convert.ToString(dataGridViewCashOnHand.Rows[i].Cells[1].Value), out _count))
                                _cashValue = _denomination * _count;
                            _totalCash += _cashValue;
                        }

                        decimal _noteValue = 0.00M;
                        if (dataGridViewCashOnHand.Rows[i].Cells[3].Value != null && !string.IsNullOrEmpty(dataGridViewCashOnHand.Rows[i].Cells[3].Value.ToString()))
                        {
                            decimal _denomination, _count;
                            if (decimal.TryParse(Convert.ToString(dataGridViewCashOnHand.Rows[i].Cells[2].Value), out _denomination) && decimal.TryParse(Convert.ToString(dataGridViewCashOnHand.Rows[i].Cells[3].Value), out _count))
                                _noteValue = _denomination * _count;
                            _totalNote += _noteValue;
                        }
                    }

                    // Writing the totals raises CellValueChanged again, and this flag stops that
                    // second call from recursing.
                    mIgnoreEvents = true;

                    dataGridViewCashOnHand.Rows[dataGridViewCashOnHand.Rows.Count - 1].Cells[1].Value = _totalCash.ToString("0.00");
                    dataGridViewCashOnHand.Rows[dataGridViewCashOnHand.Rows.Count - 1].Cells[3].Value = _totalNote.ToString("0.00");

                    mIgnoreEvents = false;
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, SdlDB.LogType.vWriteExceptionToLogDatabase);
            }
        }

        void SulKeyboard_callerButtonClicked(string pNumber)
        {
            //only care if the selected cells is 1 and if that cell is not empty, and if the cell is within the Notes or Coins value column
            if (dataGridViewCashOnHand.SelectedCells != null && dataGridViewCashOnHand.SelectedCells.Count == 1 && dataGridViewCashOnHand.SelectedCells[0].Value != null)
            {
                // Columns 1 and 3 hold counts; the denomination columns are never edited from the
                // numpad.
                if (dataGridViewCashOnHand.SelectedCells[0].ColumnIndex == 1 || dataGridViewCashOnHand.SelectedCells[0].ColumnIndex == 3)
                {
                    try
                    {
                        string _cellValue = string.Empty;

                        // An empty key or "Reset" leaves _cellValue empty, which clears the cell.
                        if (!string.IsNullOrEmpty(pNumber) && pNumber != "Reset")
                        {
                            _cellValue = dataGridViewCashOnHand.SelectedCells[0].Value.ToString();

                            if (string.IsNullOrEmpty(_cellValue))
                                _cellValue = pNumber;
                            else
                                _cellValue += pNumber;
                        }

                        // This assignment raises CellValueChanged, so the totals update on every
                        // key. If the selected cell is in the Total row, that recompute overwrites
                        // what was typed.
                        dataGridViewCashOnHand.SelectedCells[0].Value = _cellValue;
                    }
                    catch (Exception ex)
                    {
                        SdlDB.WriteLog(ex, SdlDB.LogType.vWriteExceptionToLogDatabase);
                    }
                }
            }
        }

        #region "Form"
        //Dispose
        protected override void Dispose(bool disposing)
        {
            // Removing the handler from the static event stops it from holding this form and
            // calling into it after disposal.
            if (disposing)
                SulKeyboard.callerButtonClicked -= SulKeyboard_callerButtonClicked;
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.dataGridViewCashOnHand = new System.Windows.Forms.DataGridView();
            this.Notes = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.NoteValues = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Coins = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.CoinValues = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.OKButton = new System.Windows.Forms.Button();
            this.CancelButton = new System.Windows.Forms.Button();
            this.sulKeyboardNumpad = new SharedUtils.SulKeyboard();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewCashOnHand)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridViewCashOnHand
            // 
            this.dataGridViewCashOnHand.AllowUserToAddRows = false;
            this.dataGridViewCashOnHand.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridViewCashOnHand.BackgroundColor = System.Drawing.SystemColors.Control;
            this.dataGridViewCashOnHand.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dataGridViewCashOnHand.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewCashOnHand.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Notes,
            this.NoteValues,
            this.Coins,
            this.CoinValues});
            this.dataGridViewCashOnHand.Location = new System.Drawing.Point(12, 12);
            this.dataGridViewCashOnHand.MaximumSize = new System.Drawing.Size(441, 175);
            this.dataGridViewCashOnHand.MinimumSize = new System.Drawing.Size(441, 175);
            this.dataGridViewCashOnHand.Name = "dataGridViewCashOnHand";
            this.dataGridViewCashOnHand.Size = new System.Drawing.Size(441, 175);
            this.dataGridViewCashOnHand.TabIndex = 179;
            this.dataGridViewCashOnHand.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewCashOnHand_CellValueChanged);
            // 
            // Notes
            // 
            this.Notes.HeaderText = "Notes";
            this.Notes.Name = "Notes";
            this.Notes.ReadOnly = true;
            // 
            // NoteValues
            // 
            this.NoteValues.HeaderText = "";
            this.NoteValues.Name = "NoteValues";
            this.NoteValues.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.NoteValues.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // Coins
            // 
            this.Coins.HeaderText = "Coins";
            this.Coins.Name = "Coins";
            this.Coins.ReadOnly = true;
            this.Coins.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.Coins.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // CoinValues
            // 
            this.CoinValues.HeaderText = "";
            this.CoinValues.Name = "CoinValues";
            // 
            // OKButton
            // 
            this.OKButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.OKButton.Location = new System.Drawing.Point(459, 288);
            this.OKButton.Name = "OKButton";
            this.OKButton.Size = new System.Drawing.Size(107, 33);
            this.OKButton.TabIndex = 182;
            this.OKButton.Text = "OK";
            this.OKButton.UseVisualStyleBackColor = true;
            this.OKButton.Click += new System.EventHandler(this.OKButton_Click);
            // 
            // CancelButton
            // 
            this.CancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.CancelButton.Location = new System.Drawing.Point(573, 288);
            this.CancelButton.Name = "CancelButton";
            this.CancelButton.Size = new System.Drawing.Size(107, 33);
            this.CancelButton.TabIndex = 181;
            this.CancelButton.Text = "Cancel";
            this.CancelButton.UseVisualStyleBackColor = true;
            this.CancelButton.Click += new System.EventHandler(this.CancelButton_Click);
            // 
            // sulKeyboardNumpad
            // 
            this.sulKeyboardNumpad.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.sulKeyboardNumpad.ForeColor = System.Drawing.Color.White;
            this.sulKeyboardNumpad.Location = new System.Drawing.Point(459, 12);
            this.sulKeyboardNumpad.MaximumSize = new System.Drawing.Size(221, 270);
            this.sulKeyboardNumpad.MinimumSize = new System.Drawing.Size(221, 270);
            this.sulKeyboardNumpad.Name = "sulKeyboardNumpad";
            this.sulKeyboardNumpad.Size = new System.Drawing.Size(221, 270);
            this.sulKeyboardNumpad.TabIndex = 183;
            // 
            // SulCashOnHand
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(692, 334);
            this.Controls.Add(this.sulKeyboardNumpad);
            this.Controls.Add(this.OKButton);
            this.Controls.Add(this.CancelButton);
            this.Controls.Add(this.dataGridViewCashOnHand);
            this.MaximumSize = new System.Drawing.Size(700, 365);
            this.MinimumSize = new System.Drawing.Size(700, 365);
            this.Name = "SulCashOnHand";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "SulCashOnHand";
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewCashOnHand)).EndInit();
            this.ResumeLayout(false);

        }

        private System.ComponentModel.IContainer components = null;
        #endregion
    }
}
