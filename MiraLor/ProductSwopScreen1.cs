/*
 * Pairs POS transactions with reservation products and hands the pairings back to the caller. The
 * constructor takes both lists and fills two list views. The user selects a row on each side: Swop
 * writes the reservation product's name and object into the POS row's second column, and the
 * reverse button clears it. After each change, reservation rows already used by any POS row are
 * shaded. Process turns the pairings into SwappedTransactions and Close empties it, so the caller
 * reads that dictionary once the form has closed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Structs;
using JalvaVel.LordaliaWCF.Enums;

namespace MiraLor
{
    public partial class ProductSwopScreen1 : FormTemplate
    {
        List<ReservationProductDetails> mResTrans = null;
        List<BrameviaTransaction> mPosTrans = null;
        /// <summary>
        /// Filled only by Process, with POS TransactionID as key and reservation TransactionID as
        /// value; it stays empty when the user closes without processing, so an empty dictionary
        /// means no pairings.
        /// </summary>
        public Dictionary<int, int> SwappedTransactions { get; set; }

        public ProductSwopScreen1(List<ReservationProductDetails> pResTrans, List<BrameviaTransaction> pPosTrans)
        {
            InitializeComponent();
            // Created before the database check so a caller can read SwappedTransactions even when
            // the lists were never loaded.
            this.SwappedTransactions = new Dictionary<int, int>();
            // Without an active database the lists stay null, so nothing is loaded.
            if (!SdlDB.Active) return;

            // Both lists are replaced by the arguments below.
            this.mResTrans = new List<ReservationProductDetails>();
            this.mPosTrans = new List<BrameviaTransaction>();

            this.mResTrans = pResTrans;
            this.mPosTrans = pPosTrans;

            this.loadtransactions();

            this.BringToFront();
            this.TopMost = true;
        }

        /// <summary>
        /// Rows with ProductID zero or below are skipped in both lists. If either list ends up
        /// empty, no item is selected in it.
        /// </summary>
        void loadtransactions()
        {
            ListViewItem listViewItem;
            List<ListViewItem> lst = new List<ListViewItem>();
            foreach (ReservationProductDetails a in mResTrans)
            {
                if (a.ProductID <= 0) continue;
                listViewItem = new ListViewItem(a.ProductName ?? "");
                // The Tag holds the reservation object that Swop and setResTransSwoppedColor cast
                // back.
                listViewItem.Tag = a;
                // Items take the POS list's font in regular style, so rows show unbolded although
                // both list views are set to bold.
                listViewItem.Font = new Font(this.PosTranListView.Font, FontStyle.Regular);
                lst.Add(listViewItem);
            }
            this.ResTranListView.Items.Clear();
            this.ResTranListView.BeginUpdate();
            this.ResTranListView.Items.AddRange(lst.ToArray());
            this.ResTranListView.EndUpdate();
            if (this.ResTranListView.Items.Count > 0)
                this.ResTranListView.Items[0].Selected = true;

            lst = new List<ListViewItem>();
            foreach (BrameviaTransaction a in this.mPosTrans)
            {
                if (a.ProductID <= 0) continue;
                listViewItem = new ListViewItem(a.Comments);
                // This empty sub-item creates the second column that Swop, SwopBack, the shading
                // pass and Process all index as SubItems[1].
                listViewItem.SubItems.Add("");
                listViewItem.Tag = a;
                listViewItem.Font = new Font(this.PosTranListView.Font, FontStyle.Regular);
                lst.Add(listViewItem);
            }
            this.PosTranListView.Items.Clear();
            this.PosTranListView.BeginUpdate();
            this.PosTranListView.Items.AddRange(lst.ToArray());
            this.PosTranListView.EndUpdate();
            if (this.PosTranListView.Items.Count > 0)
                this.PosTranListView.Items[0].Selected = true;
        }

        /// <summary>
        /// Acts only when a row is selected in both lists. The reservation row stays in its list,
        /// so one reservation product can be put on several POS rows, and a second Swop on the same
        /// POS row overwrites the earlier pairing.
        /// </summary>
        private void SwopBtn_Click(object sender, EventArgs e)
        {
            if (this.ResTranListView.SelectedItems != null && this.ResTranListView.SelectedItems.Count > 0)
            {
                if (this.PosTranListView.SelectedItems != null && this.PosTranListView.SelectedItems.Count > 0)
                {
                    ReservationProductDetails resTran = (ReservationProductDetails)ResTranListView.SelectedItems[0].Tag;
                    BrameviaTransaction posTran = (BrameviaTransaction)PosTranListView.SelectedItems[0].Tag;

                    PosTranListView.SelectedItems[0].SubItems[1].Text = resTran.ProductName ?? "";
                    // The sub-item Tag, not its text, is what the shading pass and Process read.
                    PosTranListView.SelectedItems[0].SubItems[1].Tag = resTran;
                }
            }
            // Runs even when nothing was swopped, and only recomputes the shading.
            setResTransSwoppedColor();
        }

        private void SwopBackBtn_Click(object sender, EventArgs e)
        {
            if (this.PosTranListView.SelectedItems != null && this.PosTranListView.SelectedItems.Count > 0)
            {
                // Clearing the Tag as well as the text makes Process and the shading pass skip
                // this row.
                PosTranListView.SelectedItems[0].SubItems[1].Text = string.Empty;
                PosTranListView.SelectedItems[0].SubItems[1].Tag = null;
            }
            setResTransSwoppedColor();
        }

        /// <summary>
        /// Compares each reservation row's TransactionID with the TransactionID stored in every
        /// paired POS row. With reservation rows 5 and 7 and one POS row paired to 7, row 7 turns
        /// Gainsboro and row 5 turns white. If either list is empty, existing colours are left as
        /// they are.
        /// </summary>
        void setResTransSwoppedColor()
        {
            int pResTransID = -1, pPosResTransID = -1;
            bool isFound = false;
            if (this.ResTranListView.Items != null && this.ResTranListView.Items.Count > 0)
            {
                if (this.PosTranListView.Items != null && this.PosTranListView.Items.Count > 0)
                {
                    foreach (ListViewItem item in this.ResTranListView.Items)
                    {
                        isFound = false;
                        pResTransID = ((ReservationProductDetails)item.Tag).TransactionID;
                        foreach (ListViewItem i in this.PosTranListView.Items)
                        {
                            if (i.SubItems[1].Tag == null) continue;
                            pPosResTransID = ((ReservationProductDetails)i.SubItems[1].Tag).TransactionID;
                            if (pResTransID == pPosResTransID)
                            {
                                isFound = true;
                                break;
                            }
                        }
                        if (!isFound)
                            item.BackColor = System.Drawing.Color.White;
                        else
                            item.BackColor = System.Drawing.Color.Gainsboro;
                    }
                }
            }
        }

        private void ProcessBtn_Click(object sender, EventArgs e)
        {
            // Rebuilt from the rows on each press, so only the pairings shown now are returned; a
            // POS row with TransactionID 12 paired to reservation 40 yields the entry 12 to 40.
            this.SwappedTransactions.Clear();
            foreach (ListViewItem item in PosTranListView.Items)
            {
                if (item.SubItems[1].Tag == null) continue;
                int posTranID = ((BrameviaTransaction)item.Tag).TransactionID;
                int resTranID = ((ReservationProductDetails)item.SubItems[1].Tag).TransactionID;
                this.SwappedTransactions.Add(posTranID, resTranID);
            }
            this.Close();
        }

        private void CloseBtn_Click(object sender, EventArgs e)
        {
            // Cleared so the caller sees no pairings when the form is closed this way.
            this.SwappedTransactions.Clear();
            this.Close();
        }
    }

}
