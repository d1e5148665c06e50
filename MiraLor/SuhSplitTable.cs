/*
 * Lets the user move items from one tab into a new tab using two grids. The constructor fills the
 * From grid with items, their modifier rows and one row per comment line. Clicking Split Qty sets
 * how many units to move, Split copies those units and all attached rows to the To grid, and
 * Reverse moves checked To rows back. The ReadOnly flag on a row marks it as an attached modifier
 * or comment row, and every loop relies on that. Only Save calls the server: it creates the new
 * tab, edits and copies partly split transactions, and transfers fully moved ones.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Elegant.Ui;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using static JalvaVel.SdlDB;
using Button = System.Windows.Forms.Button;

using Label = Elegant.Ui.Label;

namespace MiraLor
{
    public partial class SuhSplitTable : FormTemplate
    {
        /// <summary>
        /// Holds the original transactions. loadTransactions replaces it with a list sorted by
        /// creation date, and Save walks that list to decide what goes to the new tab.
        /// </summary>
        private IEnumerable<BrameviaTransaction> mTrans;
        /// <summary>
        /// A single grey style instance shared by every modifier and comment row in both grids.
        /// </summary>
        private readonly DataGridViewCellStyle mModifierRowStyle = new DataGridViewCellStyle { BackColor = Color.Gainsboro };
        /// <summary>
        /// Set true only at the end of a completed Save, so after the dialog closes the caller can
        /// tell a saved split from Cancel.
        /// </summary>
        public bool Saved { get; set; }
        private string mNewName;
        private int mNewCovers;
        private List<MiraLorForm.RoomTag> mNewRooms;
        /// <summary>
        /// Defaults to -1 and is passed unchanged to each TransferPOSTrans call.
        /// </summary>
        private int mSuperVisorUserID;

        public SuhSplitTable(IEnumerable<BrameviaTransaction> pTrans, string pFromName, string pToName, int pCovers, List<MiraLorForm.RoomTag> pRooms, int pSuperVisorUserID = -1)
        {
            InitializeComponent();
            // Appends to the designer text, so the names follow the "From : " and "To  : "
            // prefixes.
            FromLabel.Text += pFromName;
            ToLabel.Text += pToName;
            mTrans = pTrans;
            mNewName = pToName;
            mNewCovers = pCovers;
            mNewRooms = pRooms;
            mSuperVisorUserID = pSuperVisorUserID;
            loadTransactions();
        }


        private void loadTransactions()
        {
            mTrans = mTrans.OrderBy(T => T.DateCreated).ToList();
            foreach (var T in mTrans)
            {
                // A positive Modifier_TransactionID marks a modifier of another item. Its Split
                // Qty is an empty string rather than 0, and the row is grey and read-only so it
                // can only move with its parent.
                if (T.Modifier_TransactionID > 0)
                {
                    FromDataGridView.Rows.Add(T.TransactionID, T.ProductID, T.Modifier_TransactionID, T.Comments, T.Quantity, T.UnitPrice, T.Amount, "");
                    int aRowindex = FromDataGridView.Rows.Count - 1;
                    FromDataGridView.Rows[aRowindex].DefaultCellStyle = mModifierRowStyle;
                    FromDataGridView.Rows[aRowindex].ReadOnly = true;
                     
                }
                else
                FromDataGridView.Rows.Add(T.TransactionID, T.ProductID, T.Modifier_TransactionID , T.Comments, T.Quantity, T.UnitPrice, T.Amount, 0);
                // Each line of POSComment becomes its own grey read-only row. It carries the
                // parent's TransactionID, ProductId and ModifierTranId of -1, and an empty Qty;
                // later handlers test that empty Qty to skip comment rows.
                if (string.IsNullOrEmpty(T.POSComment))
                    continue;
                var comments = T.POSComment.Split('\n');
                foreach (var c in comments)
                {
                    FromDataGridView.Rows.Add(T.TransactionID, - 1, -1, c, "", "", "", "");
                    int aRowindex = FromDataGridView.Rows.Count - 1;
                    FromDataGridView.Rows[aRowindex].DefaultCellStyle = mModifierRowStyle;
                    FromDataGridView.Rows[aRowindex].ReadOnly = true;
                }            
            }
        }

        private void CancelButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void FromDataGridView_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // Only the Split Qty column of a data row opens the keypad; header clicks have
            // RowIndex -1.
            if (e.ColumnIndex != SplitQtyHdr.Index || e.RowIndex < 0)
                return;
            // Modifier rows cannot be split on their own.
            if (Convert.ToInt32(FromDataGridView.Rows[e.RowIndex].Cells[ModifierTranIdFromHdr.Index].Value) > 0)
                return;
            // Comment rows have an empty Qty, so they are ignored too.
            if (string.IsNullOrEmpty(FromDataGridView.Rows[e.RowIndex].Cells[QtyFromHdr.Index].Value.ToString()))
                return;
            var aKeypad = new SuhAmountTendered("Enter Qty", SuhAmountTendered.FormType.Qty, 0, false);
            aKeypad.ShowDialog(this);
            if (!aKeypad.AddClicked)
                return;
            var aWarning = new ErrorAlertBox("Split Qty may not be bigger than Qty !", "Semper");
            // The keypad value is read from Percentage. Entering 4 on a row with Qty 3 shows the
            // warning and leaves the cell unchanged, while 3 or less is stored.
            if (aKeypad.Percentage > Convert.ToInt32(FromDataGridView.Rows[e.RowIndex].Cells[QtyFromHdr.Index].Value))
            {
                aWarning.ShowDialog();
                return;
            }
            FromDataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = aKeypad.Percentage;
        }
        /// <summary>
        /// Scans From from the bottom. For each item row with a positive Split Qty it adds a To row
        /// for the split units, moves every attached modifier and comment row, then lowers or
        /// removes the source item row.
        /// </summary>
        private void SplitButton_Click(object sender, EventArgs e)
        {
            for (int i = FromDataGridView.RowCount - 1; i >= 0; i--)
            {
                // The empty-Qty test must come before the Split Qty conversion: comment rows hold
                // "" there and Convert.ToInt32 would throw on it. Modifier rows, which also hold
                // "", are skipped by the next test for the same reason.
                if (string.IsNullOrEmpty(FromDataGridView.Rows[i].Cells[QtyFromHdr.Index].Value.ToString())) { continue; }
                if (Convert.ToInt32(FromDataGridView.Rows[i].Cells[ModifierTranIdFromHdr.Index].Value) > 0)
                    continue;
                if (Convert.ToInt32(FromDataGridView.Rows[i].Cells[SplitQtyHdr.Index].Value) <= 0) 
                    continue;
                int aCurrentTran = Convert.ToInt32(FromDataGridView.Rows[i].Cells[TransactionIdFromHdr.Index].Value);
                // The moved row gets ModifierTranId -1 and an unchecked box. Its total is split
                // units times unit price, e.g. 2 × 3.50 = 7.00.
                ToDataGridView.Rows.Add(aCurrentTran,
                    FromDataGridView.Rows[i].Cells[ProductIdFromHdr.Index].Value,
                    -1,
                    false,
                    FromDataGridView.Rows[i].Cells[ProductsFromHdr.Index].Value,
                    FromDataGridView.Rows[i].Cells[SplitQtyHdr.Index].Value,
                    FromDataGridView.Rows[i].Cells[UnitFromHdr.Index].Value,
                    Convert.ToInt32(FromDataGridView.Rows[i].Cells[SplitQtyHdr.Index].Value) * Convert.ToDecimal(FromDataGridView.Rows[i].Cells[UnitFromHdr.Index].Value));

                // Remaining units, e.g. Qty 5 with Split Qty 2 leaves 3.
                int aCurrentQty = Convert.ToInt32(FromDataGridView.Rows[i].Cells[QtyFromHdr.Index].Value) - Convert.ToInt32(FromDataGridView.Rows[i].Cells[SplitQtyHdr.Index].Value);
                // Reset to 0 so the row is not split again when the scan restarts from the bottom.
                FromDataGridView.Rows[i].Cells[SplitQtyHdr.Index].Value = 0;
                // Attached rows are found by the ReadOnly flag: modifiers whose ModifierTranId
                // equals this item's TransactionID, and comment rows that share its TransactionID.
                // All of them move, even on a partial split.
                for (int j = FromDataGridView.RowCount - 1; j >= 0; j--)
                {
                    if (!FromDataGridView.Rows[j].ReadOnly) { continue; }
                    int aCurrentModId = Convert.ToInt32(FromDataGridView.Rows[j].Cells[ModifierTranIdFromHdr.Index].Value);
                    if (aCurrentModId > 0)
                    {
                        if (aCurrentTran != aCurrentModId) { continue; }
                    }
                    else
                    {
                        int aTran = Convert.ToInt32(FromDataGridView.Rows[j].Cells[TransactionIdFromHdr.Index].Value);
                        if (aTran != aCurrentTran) { continue; }
                    }
                    object[] aMod = { FromDataGridView.Rows[j].Cells[TransactionIdFromHdr.Index].Value,
                    FromDataGridView.Rows[j].Cells[ProductIdFromHdr.Index].Value,
                    aCurrentModId,
                    false,
                    FromDataGridView.Rows[j].Cells[ProductsFromHdr.Index].Value,
                    FromDataGridView.Rows[j].Cells[QtyFromHdr.Index].Value,
                    FromDataGridView.Rows[j].Cells[UnitFromHdr.Index].Value,
                    FromDataGridView.Rows[j].Cells[TotalFromHdr.Index].Value};
                    ToDataGridView.Rows.Add(aMod);
                    ToDataGridView.Rows[ToDataGridView.Rows.Count - 1].ReadOnly = true;
                    ToDataGridView.Rows[ToDataGridView.Rows.Count - 1].DefaultCellStyle = mModifierRowStyle;
                    FromDataGridView.Rows.RemoveAt(j);
                    // Removing a row shifts indices, so the outer scan restarts from the new last
                    // row. Rows already handled are skipped because their Split Qty is now 0.
                    i = FromDataGridView.RowCount - 1; //To start again inverted
                }
                // Once the attached rows are gone, the first row with this TransactionID is the
                // item row itself.
                DataGridViewRow aRow = null;
                foreach (DataGridViewRow row in FromDataGridView.Rows)
                {
                    if (aCurrentTran == Convert.ToInt32(row.Cells[TransactionIdFromHdr.Index].Value))
                    {
                        aRow = row;
                        break;
                    }
                }

                if (aRow == null) { continue; }
                // A full split removes the item and restarts the scan. Otherwise Qty and Total
                // shrink, e.g. 3 left at 3.50 gives 10.50.
                if (aCurrentQty <= 0)
                {
                    FromDataGridView.Rows.Remove(aRow);
                    i = FromDataGridView.RowCount - 1;
                }
                else
                {
                    aRow.Cells[QtyFromHdr.Index].Value = aCurrentQty;
                    aRow.Cells[TotalFromHdr.Index].Value = aCurrentQty * Convert.ToDecimal(aRow.Cells[UnitFromHdr.Index].Value);
                }
            }
        }

        /// <summary>
        /// Walks To from the bottom and returns each checked item row, with its attached rows, to
        /// From.
        /// </summary>
        private void ReverseButton_Click(object sender, EventArgs e)
        {
            for (int i = ToDataGridView.RowCount - 1; i >= 0; i--)
            {
               
                if (!Convert.ToBoolean( ToDataGridView.Rows[i].Cells[SelectToHdr.Index].Value)) continue;
                // A direct unboxing cast, which matches the int values Split stores in this
                // column.
                var aTranId = (int)ToDataGridView.Rows[i].Cells[TransactionIdToHdr.Index].Value;
                // Looks for the part of the item still in From, which exists only after a partial
                // split.
                var TranRow = FromDataGridView.Rows.Cast<DataGridViewRow>().FirstOrDefault(a => Convert.ToInt32(a.Cells[TransactionIdFromHdr.Index].Value) == aTranId);

                // If nothing is left in From, the item row is re-added with ModifierTranId -1 and
                // Split Qty 0. Otherwise its units are added back, e.g. 3 in From plus 2 returned
                // gives 5, with Total 5 × unit price.
                if (TranRow == null)
                {
                    FromDataGridView.Rows.Add(ToDataGridView.Rows[i].Cells[TransactionIdToHdr.Index].Value,
                        ToDataGridView.Rows[i].Cells[ProductIdToHdr.Index].Value,
                        -1,
                        ToDataGridView.Rows[i].Cells[ProductsToHdr.Index].Value,
                        ToDataGridView.Rows[i].Cells[QtyToHdr.Index].Value, 
                        ToDataGridView.Rows[i].Cells[UnitToHdr.Index].Value, 
                        ToDataGridView.Rows[i].Cells[TotalToHdr.Index].Value,
                        0);
                }
                else
                {
                    int aQty = Convert.ToInt32(TranRow.Cells[QtyFromHdr.Index].Value) +
                                Convert.ToInt32(ToDataGridView.Rows[i].Cells[QtyToHdr.Index].Value);
                    FromDataGridView.Rows[TranRow.Index].Cells[QtyFromHdr.Index].Value = aQty;
                    FromDataGridView.Rows[TranRow.Index].Cells[TotalFromHdr.Index].Value = aQty * Convert.ToDecimal(FromDataGridView.Rows[TranRow.Index].Cells[UnitFromHdr.Index].Value);
                }

                var aToItemRow = ToDataGridView.Rows[i];
                // Moves read-only rows linked to the transaction back to From as grey read-only
                // rows with Split Qty 0. Modifiers match by ModifierTranId; comment rows
                // (ModifierTranId -1) match by TransactionID.
                for (int j = ToDataGridView.RowCount - 1; j >= 0; j--)
                {
                    if (!ToDataGridView.Rows[j].ReadOnly) { continue; }
                    int aCurrentModId = Convert.ToInt32(ToDataGridView.Rows[j].Cells[ModifierTranIdToHdr.Index].Value);
                    if (aCurrentModId > 0)
                    {
                        if (aTranId != aCurrentModId) { continue; }
                    }
                    else
                    {
                        int aTran = Convert.ToInt32(ToDataGridView.Rows[j].Cells[TransactionIdToHdr.Index].Value);
                        if (aCurrentModId < 0 && aTran != aTranId) { continue; }
                    }

                    FromDataGridView.Rows.Add(ToDataGridView.Rows[j].Cells[TransactionIdToHdr.Index].Value,
                       ToDataGridView.Rows[j].Cells[ProductIdToHdr.Index].Value,
                       aCurrentModId,
                       ToDataGridView.Rows[j].Cells[ProductsToHdr.Index].Value,
                       ToDataGridView.Rows[j].Cells[QtyToHdr.Index].Value,
                       ToDataGridView.Rows[j].Cells[UnitToHdr.Index].Value,
                       ToDataGridView.Rows[j].Cells[TotalToHdr.Index].Value,0);
                    FromDataGridView.Rows[FromDataGridView.Rows.Count - 1].ReadOnly = true;
                    FromDataGridView.Rows[FromDataGridView.Rows.Count - 1].DefaultCellStyle = mModifierRowStyle;
                    ToDataGridView.Rows.RemoveAt(j);
                  
                }
                // The item row is removed by reference because the removals above shift its index.
                ToDataGridView.Rows.Remove(aToItemRow);
                // Clamps i after the removals so that, after the decrement, it points at a row
                // that still exists.
                i = Math.Min(i, ToDataGridView.RowCount);
            }
        }

        /// <summary>
        /// Commits the split. The new tab is created first so its id can be given to copied and
        /// transferred transactions.
        /// </summary>
        private void SaveButton_Click(object sender, EventArgs e)
        {
            var transferTranIds = new List<int>();
            int aTabId = createSplitTable();
            foreach (var T in mTrans)
            {
                var aFromRow = FromDataGridView.Rows.Cast<DataGridViewRow>().FirstOrDefault(a => Convert.ToInt32(a.Cells[TransactionIdFromHdr.Index].Value) == T.TransactionID);
                var aToRow = ToDataGridView.Rows.Cast<DataGridViewRow>().FirstOrDefault(a => Convert.ToInt32(a.Cells[TransactionIdToHdr.Index].Value) == T.TransactionID);
                // A transaction with nothing in To is left untouched; one with no row in either
                // grid matches neither branch below.
                if (aFromRow != null && aToRow == null ) { continue; }
                if (aFromRow != null)
                {
                    // Convert.ToInt16 throws OverflowException for quantities above 32767.
                    var aFromQty = Convert.ToInt16(aFromRow.Cells[QtyFromHdr.Index].Value);
                    // The unit price is recovered from AmountInclLevies when it is positive, e.g.
                    // 20.00 for 5 units gives 4.00. Otherwise the grid total prices the remaining
                    // part and UnitPrice prices the moved part.
                    var aFromUnitPrice = T.AmountInclLevies > 0 ? T.AmountInclLevies / T.Quantity : 0;
                    var aFromAmount = aFromUnitPrice > 0 ? aFromUnitPrice * aFromQty : Convert.ToDecimal(aFromRow.Cells[TotalFromHdr.Index].Value);
                    var aTemp = T;
                    aTemp.Quantity = aFromQty;
                    aTemp.Amount = aFromAmount;
                    aTemp.Tax1 = SdlCache.CalculateTax(aTemp.Amount, aTemp.Tax1ID);
                    // The original transaction keeps only the units left in From, with amount and
                    // tax recomputed. The copy for the new tab is saved only if this edit returns
                    // true.
                    if (DBServer.EditTransaction3(ref aTemp, "Split Table", SdlCache.ActiveUserID, false))
                    {
                        // Sums every editable To row for this transaction, because repeated
                        // partial splits of one item leave several To rows; e.g. 2 and 1 give 3,
                        // which at 4.00 each is 12.00.
                        var aToQty = Convert.ToInt16(ToDataGridView.Rows.Cast<DataGridViewRow>().Where(a => !a.ReadOnly && Convert.ToInt32(a.Cells[TransactionIdToHdr.Index].Value) == T.TransactionID).Sum(a => Convert.ToInt32(a.Cells[QtyToHdr.Index].Value)));
                        var aToAmount = aFromUnitPrice > 0 ? aFromUnitPrice * aToQty : T.UnitPrice * aToQty;
                        aTemp = T;
                        // The copy gets TransactionID -1, the new tab's id and AmountInclLevies 0,
                        // with tax recalculated from the moved amount.
                        aTemp.TransactionID = -1;
                        aTemp.Quantity = aToQty;
                        aTemp.PosTabID = aTabId;
                        aTemp.Amount = aToAmount;
                        aTemp.AmountInclLevies = 0M;
                        aTemp.Tax1 = SdlCache.CalculateTax(aTemp.Amount, aTemp.Tax1ID);
                        DBServer.SaveNewTransaction(ref aTemp, -1, -1, aTemp.ProductID, -1, true, SdlCache.ActiveUserID);
                    }
                }
                else if (aToRow != null)
                {
                    // Only transactions whose rows are all in To reach this branch, including
                    // modifier rows that moved with a parent, and they are transferred whole.
                    transferTranIds.Add(Convert.ToInt32(aToRow.Cells[TransactionIdToHdr.Index].Value));
                }
            }
            if (transferTranIds.Count > 0)
            {
                DBServer.TransferPOSTrans(transferTranIds, aTabId, SdlCache.ActiveUserID, mSuperVisorUserID);
                // A second transfer covers every original transaction whose Modifier_TransactionID
                // is among the transferred ids.
                List<int> aModifiersTrans = mTrans.Where(a => transferTranIds.Contains(a.Modifier_TransactionID)).Select(b => b.TransactionID).ToList();
                if (aModifiersTrans.Count > 0)
                    DBServer.TransferPOSTrans(aModifiersTrans, aTabId, SdlCache.ActiveUserID, mSuperVisorUserID);
            }
            Saved = true;
            Close();    
        }

        /// <summary>
        /// Builds the new tab from the constructor's name, covers and rooms, saves it, and returns
        /// the PosTabID it holds after SavePosTab.
        /// </summary>
        private int createSplitTable()
        {
            var aNewTable = new BrameviaPosTab();
            DBServer.InitialisePosTab(ref aNewTable);
            aNewTable.Name = mNewName;
            aNewTable.Covers = mNewCovers;
            aNewTable.UserID = SdlCache.ActiveUserID;
            aNewTable.ContactID = -1;
            aNewTable.AccountID = -1;
            aNewTable.Rooms = new List<int>();
            // A null room list leaves Rooms empty; otherwise each room adds its ReservationID.
            if (mNewRooms != null)
                foreach (MiraLorForm.RoomTag aRm in mNewRooms)
                    aNewTable.Rooms.Add(aRm.ReservationID);
            DBServer.SavePosTab(ref aNewTable);
            return aNewTable.PosTabID;
        }

    }
}
