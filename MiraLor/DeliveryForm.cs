/*
 * The constructor loads the table only when an ID is given, then splits its stored contact text on
 * newlines into the name, phone and address boxes. save validates the boxes and writes the contact
 * text and table name back. It then saves the table, and only after a successful save does it
 * fetch reorder lines and set DeliveryCreated and DialogResult. lastOrder finds the newest other
 * delivery table whose contact text has the same phone as a whole line. It returns that table's
 * lines that carry a product.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Enums;
using JalvaVel.LordaliaWCF.Structs;
using static JalvaVel.SdlDB;

namespace MiraLor
{
    /// <summary>
    /// A delivery's customer (name, phone, address), kept on its table; the table is named after the
    /// customer. For a new delivery the customer's last delivery can be ordered again: its lines are handed
    /// back in ReOrderTransactions. DeliveryCreated tells whether the delivery was saved.
    /// </summary>
    public class DeliveryForm : PosDialog
    {
        private readonly BrameviaPosTab mTab = new BrameviaPosTab();
        private readonly TextBox mName, mPhone, mAddress;
        private readonly CheckBox mReOrder;

        public bool DeliveryCreated { get; private set; }
        public List<BrameviaTransaction> ReOrderTransactions { get; private set; }

        public DeliveryForm(int pPosTabID, bool pExisting) : base(pExisting ? "Change / View Delivery" : "New Delivery", 520, 340)
        {
            BrameviaPosTab tab = mTab;
            // The loaded tab comes back through the ref local and is then stored in mTab. For an
            // ID of 0 or less, the new empty tab is kept.
            if (pPosTabID > 0) DBServer.LoadPosTab1(ref tab, pPosTabID);
            mTab = tab;
            // The layout is name, phone, then an address that may itself span lines. For example,
            // "Ann\n555\nFlat 2\nHigh St" gives name Ann, phone 555 and, after Skip(2) and Join,
            // address "Flat 2\nHigh St". Split always yields at least one element, so details[0]
            // exists and is empty for empty text.
            string[] details = (mTab.TakeOutContactDetails ?? "").Split('\n');
            addLabel("labelName", "Name :", 16, 20, 100, 28);
            mName = addTextBox("textBoxName", details[0], 120, 16, 384);
            addLabel("labelPhone", "Phone :", 16, 60, 100, 28);
            mPhone = addTextBox("textBoxPhone", details.Length > 1 ? details[1] : "", 120, 56, 384);
            addLabel("labelAddress", "Address :", 16, 100, 100, 28);
            mAddress = addTextBox("textBoxAddress", details.Length > 2 ? string.Join("\n", details.Skip(2)) : "", 120, 96, 384);
            mAddress.Multiline = true;
            mAddress.Height = 90;
            // The box is shown only for a new delivery. For an existing one it stays unchecked, so
            // save never reorders.
            mReOrder = new CheckBox { Name = "checkBoxReOrder", Text = "Order the customer's last delivery again", Location = new System.Drawing.Point(120, 194), Width = 384, Visible = !pExisting };
            Controls.Add(mReOrder);
            AcceptButton = addButton("buttonOK", "Save", 218, 250, 140, 74, (s, e) => save());
            CancelButton = addButton("buttonClose", "Cancel", 364, 250, 140, 74, DialogResult.Cancel);
        }

        private void save()
        {
            // The phone is required because lastOrder matches on it. The name is required because
            // it builds the table name.
            if (mName.Text.Trim().Length == 0 || mPhone.Text.Trim().Length == 0)
            {
                new ErrorAlertBox("Please enter the customer's name and phone number.", "Semper", "OK", ErrorAlertBox.Type.Information).ShowDialog(this);
                return;
            }
            BrameviaPosTab tab = mTab;
            // This uses the same line layout the constructor splits. The phone always sits between
            // two newlines, even with an empty address ("Ann\n555\n"), which lastOrder's LIKE
            // pattern depends on.
            tab.TakeOutContactDetails = mName.Text.Trim() + "\n" + mPhone.Text.Trim() + "\n" + mAddress.Text.Trim();
            tab.Name = "Delivery - " + mName.Text.Trim();
            // The tab goes in by ref, so its PosTabID after the call is the one lastOrder
            // excludes. A failed save leaves the form open with no result set.
            if (!DBServer.SavePosTab(ref tab)) return;
            if (mReOrder.Checked)
                ReOrderTransactions = lastOrder(tab.PosTabID, mPhone.Text.Trim());
            DeliveryCreated = true;
            // This is set only after a successful save, and setting it closes a modally shown
            // form.
            DialogResult = DialogResult.OK;
        }

        /// <summary>The product lines of the customer's last other delivery.</summary>
        private static List<BrameviaTransaction> lastOrder(int pPosTabID, string pPhone)
        {
            // A phone of 555 gives the pattern "%\n555\n%", which matches contact text only where
            // 555 is a whole line with a newline on each side. The first line, the name, can never
            // match.
            List<DBParam> parms = new List<DBParam>
            {
                new DBParam { Name = "@PosTabID", DBType = SqlDbType.Int, Value = pPosTabID },
                new DBParam { Name = "@TableTypeID", DBType = SqlDbType.Int, Value = (int)PosTableType.Delivery },
                new DBParam { Name = "@Phone", DBType = SqlDbType.NVarChar, Value = "%\n" + pPhone + "\n%" }
            };
            // TOP 1 with ORDER BY PosTabID DESC picks the highest ID. Only delivery tables other
            // than the current one are searched.
            DataTable last = SdlDB.GetDataSetTable(DBServer.GetDataSet2("SELECT TOP 1 PosTabID FROM SdPosTabs (NOLOCK) WHERE TableTypeID=@TableTypeID" +
                                                   " AND PosTabID<>@PosTabID AND TakeOutContactDetails LIKE @Phone ORDER BY PosTabID DESC", parms));
            // When there is no earlier delivery for that phone, the result is an empty list, not
            // null. A checked box with nothing to reorder therefore differs from an unchecked one.
            if (last.Rows.Count == 0) return new List<BrameviaTransaction>();
            // SQLGetId turns the cell into the table ID. A null line list becomes empty, and lines
            // without a positive ProductID are dropped.
            return (DBServer.GetPosTableTransactionsWeb(SQLGetId(last.Rows[0][0])) ?? new List<BrameviaTransaction>()).Where(t => t.ProductID > 0).ToList();
        }
    }
}
