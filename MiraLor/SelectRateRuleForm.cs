/*
 * Shows a checklist of rule descriptions, either POS rate rules or modifier rules depending on
 * which constructor built it, and turns the ticked rows back into rule objects when OK is pressed.
 * Each row's Tag holds the rule's ActiveRuleID, and OKButton_Click matches those IDs against
 * whichever private source list the constructor set, while the other list stays null. Results are
 * left in the public fields POSRateRules, ModifierRules and RateNameID for the caller to read
 * after the form closes.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Collections.Generic;
using JalvaVel.LordaliaWCF;
using JalvaVel;


namespace MiraLor
{
    public partial class SelectRateRuleForm : FormTemplate
    {
        /// <summary>
        /// Filled by OKButton_Click with the ticked rate rules other than the Rate rule; stays null
        /// until OK is pressed with at least one row ticked.
        /// </summary>
        public List<SdlPOSRateRules> POSRateRules;
        private List<SdlPOSRateRules> mPOSRateRules;

        public List<SdlModifierRules> ModifierRules;
        private List<SdlModifierRules> mModifierRules;

        /// <summary>
        /// Set to the RateID of a ticked rule whose POSRateRuleID equals POSRateRuleList.Rate;
        /// stays -1 when none is ticked, and if several are ticked the last one in checked-item
        /// order wins.
        /// </summary>
        public int RateNameID = -1;

        public SelectRateRuleForm(List<SdlPOSRateRules> pPOSRateRules)
        {
            InitializeComponent();
            // Kept so OKButton_Click can map ticked rows back to rule objects; mModifierRules
            // stays null on this path, which is how OK tells the two modes apart.
            mPOSRateRules = pPOSRateRules;

            this.Text = "Select POS Rate Rules";

            RateRuleListView.BeginUpdate();
            RateRuleListView.Items.Clear();

            int maxChars = 0;

            for (int i = 0; i < pPOSRateRules.Count; i++)
            {
                ListViewItem item = new ListViewItem(pPOSRateRules[i].Description);

                if (!string.IsNullOrEmpty(pPOSRateRules[i].Description) && pPOSRateRules[i].Description.Length > maxChars)
                    maxChars = pPOSRateRules[i].Description.Length;

                // The ActiveRuleID is stored as a boxed int, which OKButton_Click casts straight
                // back to int when matching.
                item.Tag = pPOSRateRules[i].ActiveRuleID;
                RateRuleListView.Items.Add(item);
            }

            // Widens the single column to about 11 pixels per character of the longest description
            // so long text isn't cut, but never narrower than the list width minus 5. With the
            // 860-wide list, 90 characters give 990 and 40 characters give 855.
            if (maxChars * 11 > RateRuleListView.Width - 5)
                Rules.Width = maxChars * 11;
            else
                Rules.Width = RateRuleListView.Width - 5;

            RateRuleListView.EndUpdate();
        }

        public SelectRateRuleForm(List<SdlModifierRules> pModifierRules)
        {
            InitializeComponent();
            mModifierRules = pModifierRules;

            this.Text = "Select Modifier Rules";

            RateRuleListView.BeginUpdate();
            RateRuleListView.Items.Clear();

            int maxChars = 0;

            for (int i = 0; i < mModifierRules.Count; i++)
            {
                ListViewItem item = new ListViewItem(mModifierRules[i].Description);

                if (!string.IsNullOrEmpty(mModifierRules[i].Description) && mModifierRules[i].Description.Length > maxChars)
                    maxChars = mModifierRules[i].Description.Length;

                item.Tag = mModifierRules[i].ActiveRuleID;
                RateRuleListView.Items.Add(item);
            }

            if (maxChars * 11 > RateRuleListView.Width - 5)
                Rules.Width = maxChars * 11;
            else
                Rules.Width = RateRuleListView.Width - 5;

            RateRuleListView.EndUpdate();
        }

        private void OKButton_Click(object sender, EventArgs e)
        {
            // With nothing ticked the form stays open and the public result lists keep whatever
            // they held before.
            if (RateRuleListView.CheckedItems == null || RateRuleListView.CheckedItems.Count <= 0) return;

            POSRateRules = new List<SdlPOSRateRules>();
            ModifierRules = new List<SdlModifierRules>();

                try
                {
                    for (int i = 0; i < RateRuleListView.CheckedItems.Count; i++)
                    {
                        if (mPOSRateRules != null && mPOSRateRules.Count > 0)
                        {
                            // For rate rules only the first rule with a matching ActiveRuleID is
                            // taken, while the modifier branch below adds every match.
                            List<SdlPOSRateRules> checkedRules = mPOSRateRules.Where(R => R.ActiveRuleID == (int)RateRuleListView.CheckedItems[i].Tag).ToList();
                            if (checkedRules != null && checkedRules.Count > 0)
                            {
                                if (checkedRules[0].POSRateRuleID == (int)POSRateRuleList.Rate)
                                    RateNameID = checkedRules[0].RateID;
                                else
                                    POSRateRules.Add(checkedRules[0]);
                            }
                        }
                        else if (mModifierRules != null && mModifierRules.Count > 0)
                        {
                            List<SdlModifierRules> checkedRules = mModifierRules.Where(R => R.ActiveRuleID == (int)RateRuleListView.CheckedItems[i].Tag).ToList();
                            if (checkedRules != null && checkedRules.Count > 0)
                                ModifierRules.AddRange(checkedRules);
                        }
                    }
                    // The form closes only after every ticked row has been matched; an exception
                    // is logged and leaves the form open.
                    this.Close();
                }
                catch (Exception ex)
                {
                    SdlDB.WriteLog(ex, SdlDB.LogType.Error);
                }
              
            }

        private void CancelButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Lets a click anywhere on a row toggle its tick. A click on the check box itself is left
        /// to the ListView, which toggles it already, so it isn't flipped twice; the row is then
        /// deselected so a second click on the same row raises this event again.
        /// </summary>
        private void RateRuleListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (RateRuleListView.SelectedItems.Count == 1)
            {
                ListViewItem item = RateRuleListView.SelectedItems[0];
                if (RateRuleListView.HitTest(RateRuleListView.PointToClient(Control.MousePosition)).Location != ListViewHitTestLocations.StateImage)
                    item.Checked = !item.Checked;
                item.Selected = false;
            }
        }
    }
}
