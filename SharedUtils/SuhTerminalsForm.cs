/*
 * Maintains the active venue's POS terminals. The list view shows the active terminals held in
 * SdlCache.Terminals, and SaveTerminal adds or updates them. A delete marks the terminal inactive
 * with an SQL UPDATE. AddButton's text is the form's mode. In "Add" mode, saving an existing
 * terminal number overwrites that terminal. ChangeButton switches to "Update", loads the selected
 * terminal into the inputs and locks the number box and the list until a save succeeds. After
 * every change the cache is patched in place and ListUpdate redraws from it, so the list reflects
 * the cache, not a fresh database read.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;
using DorraVan;

using JalvaVel;
using JalvaVel.LordaliaWCF;

namespace SharedUtils
{
    public partial class SuhTerminalsForm : FormTemplate
    {
        public SuhTerminalsForm()
        {
            InitializeComponent();

            // With no database connection the form stays empty: mPosTerminal stays null, the
            // revenue combo has no items and the list is not filled.
            if (!SdlDB.Active){ return;  }
            
            this.mPosTerminal = new BrameviaTerminal();
            doEnables(false);
            loadPosServices();

            ListUpdate();
        }

        /// <summary>
        /// Fills the revenue-group combo with a copy of each loaded POSItem holding only ID and
        /// name.
        /// </summary>
        private void loadPosServices()
        {
            var vPosData = SdlPosTerminals.LoadPOSRevenues();
            foreach (SdlPosTerminals.POSItem vPR in vPosData)
            {
                var vPos = new SdlPosTerminals.POSItem
                {
                    ID = vPR.ID, 
                    name = vPR.name
                };
                comboBoxRevGroup.Items.Add(vPos);
            }

            // Preselecting the first group lets Add save without a choice; with no groups, Add
            // shows the strRevGroup error.
            if (comboBoxRevGroup.Items.Count > 0)
                comboBoxRevGroup.SelectedIndex = 0;

        }
        
        private void CloseButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void SaveButton_Click(object sender, System.EventArgs e)
        {
            if (AddButton.Text == "Add")
            {
                if (comboBoxRevGroup.SelectedItem == null)
                {
                    MessageBox.Show(this, SdlResources.getValue("strRevGroup"),"Semper",
                                    MessageBoxButtons.OK,MessageBoxIcon.Error);
                    return;
                }
                    

                // This object is used when the cache is null or no cached terminal has the typed
                // number.
                this.mPosTerminal = new BrameviaTerminal();
                if (SdlCache.Terminals != null)
                {
                    // A terminal with the same number in the cache is reused, so adding an
                    // existing number updates that record instead of creating a duplicate. With no
                    // match, a new terminal object is used.
                    foreach (
                        BrameviaTerminal T in
                            SdlCache.Terminals.Where(T => T.TermNo == NumberTextBox.Text.Trim()))
                        mPosTerminal = T;
                }

                this.mPosTerminal.TermName = this.NameTextBox.Text.Trim();
                this.mPosTerminal.TermNo = this.NumberTextBox.Text.Trim();
                this.mPosTerminal.VenueID = SdlCache.ActiveVenueID;
                this.mPosTerminal.IsActive = true;
                var vPos = (SdlPosTerminals.POSItem)comboBoxRevGroup.SelectedItem;
                this.mPosTerminal.RevGroup= vPos.ID;

                // SaveTerminal takes the terminal by ref, so its PosTerminalID after the call is
                // used to find the cache entry. If the save fails, no message is shown.
                bool thisSaveResult = SdlDB.DBServer.SaveTerminal(ref this.mPosTerminal);
                if (thisSaveResult)
                {
                    bool Found = false;
                    if (SdlCache.Terminals != null)
                    {
                        // A matching ID replaces the cached entry and any other terminal is
                        // appended; when the cache is null nothing is cached.
                        for (int i = 0; i < SdlCache.Terminals.Count; i++)
                        {
                            if (SdlCache.Terminals[i].PosTerminalID == this.mPosTerminal.PosTerminalID)
                            {
                                Found = true;
                                SdlCache.Terminals[i] = this.mPosTerminal;
                                break;
                            }
                        }
                        if (!Found)
                            SdlCache.Terminals.Add(this.mPosTerminal);
                    }
                }

                // This runs whether or not the save succeeded, so the inputs are cleared either
                // way.
                ListUpdate();
                doEnables(false);

            }
            else if (AddButton.Text == "Update")
            {
                // The ID comes from the selected row's Tag; the list and number box are disabled
                // in Update mode, so the selection and TermNo cannot change.
                this.mPosTerminal = new BrameviaTerminal();
                this.mPosTerminal.TermName = this.NameTextBox.Text.Trim();
                this.mPosTerminal.TermNo = this.NumberTextBox.Text.Trim();
                this.mPosTerminal.PosTerminalID = (int)TerminalsListView.SelectedItems[0].Tag ;
                this.mPosTerminal.VenueID = SdlCache.ActiveVenueID;
                this.mPosTerminal.IsActive = true;
                var vPos = (SdlPosTerminals.POSItem) comboBoxRevGroup.SelectedItem;
                this.mPosTerminal.RevGroup = vPos.ID;

                // On failure the form stays in Update mode with its inputs kept; only a successful
                // save resets the text to "Add" and unlocks the list and number box.
                if (SdlDB.DBServer.SaveTerminal(ref this.mPosTerminal))
                {
                    bool Found = false;
                    for (int i = 0; i < SdlCache.Terminals.Count; i++)
                    {
                        if (SdlCache.Terminals[i].PosTerminalID == this.mPosTerminal.PosTerminalID)
                        {
                            Found = true;
                            SdlCache.Terminals[i] = this.mPosTerminal;
                            break;
                        }
                    }
                    if (!Found)
                        SdlCache.Terminals.Add(this.mPosTerminal);

                    ListUpdate();
                    doEnables(false);
                    AddButton.Text = "Add";
                    ChangeButton.Enabled = false;
                    NumberTextBox.Enabled = TerminalsListView.Enabled = true;
                }
            }


        }
        /// <summary>
        /// Clears the name and number boxes and resets the revenue combo to its first item.
        /// </summary>
        private void doEnables(bool enable)
        {
            this.NameTextBox.Text = NumberTextBox.Text = "";
            if (comboBoxRevGroup.Items.Count > 0) comboBoxRevGroup.SelectedIndex = 0;

        }

        /// <summary>
        /// Rebuilds the list from the cache and shows only terminals whose IsActive is true. Each
        /// row has name, number and the revenue group name found with SdlCache.Search. Its Tag
        /// holds PosTerminalID, which the Change, Update and Delete handlers read back.
        /// </summary>
        private void ListUpdate()
        {
            int EntryCount = 0;

            this.TerminalsListView.Items.Clear();
            TerminalsListView.BeginUpdate();

            if (SdlCache.Terminals != null && SdlCache.Terminals.Count > 0)
            {
                foreach (BrameviaTerminal thisTerminal in SdlCache.Terminals.Where(a => a.IsActive == true))      
                {
                    var thisListViewItem = new ListViewItem(thisTerminal.TermName, EntryCount);

                    thisListViewItem.SubItems.Add(thisTerminal.TermNo);
                    thisListViewItem.SubItems.Add(SdlCache.Search(thisTerminal.RevGroup,SdlCache.LuLookupPOSRevenueIDs.list));
                    thisListViewItem.Tag = thisTerminal.PosTerminalID;
                    this.TerminalsListView.Items.Add(thisListViewItem);
                    EntryCount++;

                }
            }

            this.TerminalsListView.EndUpdate();
        }

        /// <summary>
        /// With no selection a prompt is shown. Otherwise the focused row's terminal is deactivated
        /// in the database and then removed from the cache, so it drops out of the list.
        /// </summary>
        private void Deletebutton_Click(object sender, EventArgs e)
        {
          if (this.TerminalsListView.SelectedItems.Count <= 0)
            {
                MessageBox.Show(this, SdlResources.getValue("strSelTerminal"), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            else
            {
                int selectedTerminal = (int)this.TerminalsListView.FocusedItem.Tag;
                BrameviaTerminal deletedTerminal = this.mPosTerminal;
                foreach (BrameviaTerminal T in SdlCache.Terminals.Where(a=>a.PosTerminalID == selectedTerminal))
                {
                    this.deleteTerminal(T.PosTerminalID);
                    deletedTerminal = T;
                    break;
                }

                SdlCache.Terminals.Remove(deletedTerminal);
                doEnables(false);
                this.ListUpdate();
            }
        }
        /// <summary>
        /// A soft delete: the row stays and its IsActive is set false. Returns false when there is
        /// no connection and true after the update. Any database error is rethrown wrapped as
        /// "Could not delete terminal".
        /// </summary>
        private bool deleteTerminal(int pTerminalID)
        {
            if (!SdlDB.Active) return false;
     
            try
            {
                string deactivateSql = "UPDATE SdPosTerminals SET IsActive=" + SdlDB.SQLBoolean(false) +
                                     " WHERE PosTerminalID=" + SdlDB.SQLSetIdStr(pTerminalID);
                SdlDB.DBServer.SetDataSet1(deactivateSql); 

            }
            catch (Exception dbError)
            {
                throw new Exception("Could not delete terminal",dbError);
            }

            return true;
            
        }

        /// <summary>
        /// Acts only in Add mode and with exactly one row selected; it fills the inputs from the
        /// cached terminal whose ID is in the row's Tag.
        /// </summary>
        private void ChangeButton_Click(object sender, EventArgs e)
        {
            if (AddButton.Text == "Add")
            {
                if (TerminalsListView.SelectedItems == null)
                    return;

                if (!(TerminalsListView.SelectedItems.Count == 1))
                    return;

                AddButton.Text = "Update";
                ChangeButton.Enabled=TerminalsListView.Enabled = false;
                int SelectedTerminalID = (int)TerminalsListView.SelectedItems[0].Tag;
                // Stays -1 when the terminal is not in the cache, so no group matches and the
                // combo keeps its current selection.
                int SelectedRevGroup = -1;

                foreach (BrameviaTerminal thisPosTerminal in SdlCache.Terminals)
                {
                    if (thisPosTerminal.PosTerminalID == SelectedTerminalID)
                    {
                        NameTextBox.Text = thisPosTerminal.TermName;
                        NumberTextBox.Text = thisPosTerminal.TermNo;
                        NumberTextBox.Enabled = false;
                        SelectedRevGroup = thisPosTerminal.RevGroup;
                        break;
                    }
                }

                // The revenue list is loaded again, and the item whose ID matches the terminal's
                // group is assigned to the combo.
                var vRevData = SdlPosTerminals.LoadPOSRevenues();

                foreach (SdlPosTerminals.POSItem t1 in vRevData)
                {
                    if (t1.ID == SelectedRevGroup)
                    {
                        comboBoxRevGroup.SelectedItem = t1;
                        break;
                    }
                }

            }
        }

        /// <summary>
        /// MultiSelect is off, so the count is 0 or 1, and Change is enabled only while a row is
        /// selected.
        /// </summary>
        private void TerminalsListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            ChangeButton.Enabled = (TerminalsListView.SelectedItems.Count == 1);
        }
    }
}
