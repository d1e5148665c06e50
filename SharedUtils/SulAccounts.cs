/*
 * Provides an account picker built from a drop-down list and a small button that opens a TreeView
 * of the same accounts, grouped under bold account-type headings. initialise sets which
 * placeholder rows appear and fills both views from SdlCache.Accounts through loadAccounts, and
 * changeAccount then selects an account by ID or name. User picks in the list or the tree update
 * the cached ID and name and raise mChangedFunc, while mIgnoreEvents suppresses handling during
 * selections the code makes itself. Rows are AccountStruct values, and selecting one relies on
 * value equality of their fields.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;

using JalvaVel;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Structs;

namespace SharedUtils
{
    public class SulAccounts : UserControl
    {
        private Button DropDownButton;
        public ComboBox AccountComboBox;

        /// <summary>
        /// Because this is a struct, equality compares ID and name, so a freshly built
        /// {"&lt;None&gt;", -1} matches the item already in the list when it is assigned to
        /// SelectedItem.
        /// </summary>
        private struct AccountStruct
        {
            public int mAccountID;
            public string mAccountName;

            /// <summary>
            /// The combo box displays items by ToString and sorts by it once Sorted is on.
            /// </summary>
            public override string ToString()
            {
                return mAccountName;
            }
        }

        public delegate void AccountChangedFunc(int pAccountID);
        /// <summary>
        /// Raised with the chosen ID after a user pick in the list or the tree; placeholder picks
        /// pass -1.
        /// </summary>
        public event AccountChangedFunc mChangedFunc = null;

        private Font mBoldFont = null;
        private Font mNormalFont = null;
        private bool mShowNone = false;
        private bool mShowGuest = false;
        private bool mShowInternal = false;
        private bool mTreeVisible = false;
        /// <summary>
        /// True while the code itself changes the tree or combo selection, so the handlers return
        /// early instead of treating the change as a user pick.
        /// </summary>
        private bool mIgnoreEvents = false;
        private bool mNewAdded = false;
        private bool mAllowEvent = false;

        /// <summary>
        /// Cached result: -1 with an empty name means no account or a placeholder.
        /// </summary>
        private int mAccountID = -1;
        private string mAccountName = "";
        private bool mAccountEnabled = true;

        private TreeView mTreeView = null;

        /// <summary>
        /// Re-reads the combo selection on every get, so it follows the visible item; getSelectedID
        /// returns the cached value without that refresh.
        /// </summary>
        public int AccountID
        {
            get
            {
                if (AccountComboBox != null)
                {
                    getSelected();
                }
                return mAccountID;
            }
        }

        public string AccountName
        {
            get
            {
                if (AccountComboBox != null)
                {
                    getSelected();
                }
                return mAccountName;
            }
        }

        /// <summary>
        /// Only the tree button is enabled or disabled; the combo box stays usable.
        /// </summary>
        public bool AccountEnabled
        {
            get { return mAccountEnabled; }
            set
            {
                mAccountEnabled = value;
                if (DropDownButton != null)
                {
                    DropDownButton.Enabled = mAccountEnabled;
                }
            }
        }

        public bool NewAdded
        {
            get { return mNewAdded; }
            set { mNewAdded = value; }
        }

        public bool AllowEvent
        {
            get { return mAllowEvent; }
            set { mAllowEvent = value; }
        }

        private System.ComponentModel.Container components = null;

        /// <summary>
        /// With the database inactive, the tree and fonts are never created; showTreeview checks
        /// for the missing tree, and initialise returns early on the same condition.
        /// </summary>
        public SulAccounts()
        {
            InitializeComponent();

            if (!SdlDB.Active)                       return;

            AccountEnabled = true;

            mTreeView = new TreeView();
            mTreeView.Height = 200;
            mTreeView.Width = 200;
            mTreeView.HideSelection = false;
            mTreeView.MouseLeave += new EventHandler(mTreeView_MouseLeave);
            mTreeView.AfterSelect += new TreeViewEventHandler(mTreeView_AfterSelect);

            mNormalFont = mTreeView.Font;
            mBoldFont = new Font(mTreeView.Font, FontStyle.Bold);
        }

        /// <summary>
        /// The placeholder flags must be set before loadAccounts, which reads them. pAccountID is
        /// applied only when pDisplayValue is true, and pEnforced only recolours the combo box.
        /// </summary>
        public void initialise(int pAccountID, bool pDisplayValue, bool pShowInternalAccounts,
            bool pShowGuest, bool pShowNone,
            bool pEnforced, bool pExlSuppliers=false)
        {
            if (!SdlDB.Active)                       return;

            mShowNone = pShowNone;
            mShowGuest = pShowGuest;
            mShowInternal = pShowInternalAccounts;
            loadAccounts(pExlSuppliers);
            if (pDisplayValue)
            {
                changeAccount(pAccountID, "", true);
            }
            if (pEnforced)
            {
                AccountComboBox.BackColor = SulValidateText.BackcolorEnforced;
            }
        }

        /// <summary>
        /// Fills the tree and combo box together: optional &lt;Guest&gt; and &lt;None&gt; rows,
        /// then each active account under a bold header that is added whenever its type differs
        /// from the previous account's. Types below 2 are left out, type 11 when suppliers are
        /// excluded, and types 2 and 7 unless internal accounts are shown, though their header is
        /// still added. Accounts of one type are grouped only where they are adjacent in
        /// SdlCache.Accounts; a type that reappears later gets a second header.
        /// </summary>
        private void loadAccounts(bool pExlSuppliers)
        {
            bool pFlag = true;
            AccountStruct	MemStruct;

            // i counts the top-level nodes added so far, so Nodes[i - 1] is the latest header.
            int i = 0;
            int prevAct = -1;
            int currAct = 0;
            string accountType = "";
			
            // Sorting stays off while filling because each new node is found by its index i; with
            // sorting on, an added node could move and Nodes[i] would name a different node.
            AccountComboBox.Sorted = false;
            mTreeView.Sorted = false;

            this.mTreeView.BeginUpdate();
            this.mTreeView.Nodes.Clear();

            this.AccountComboBox.BeginUpdate();
            this.AccountComboBox.Items.Clear();
			
            // none/unknown	
            if(mShowGuest)
            {
                MemStruct.mAccountName = "<Guest>";
                MemStruct.mAccountID = -1;

                mTreeView.Nodes.Add(MemStruct.mAccountName);
                mTreeView.Nodes[i].Tag = MemStruct.mAccountID;

                this.AccountComboBox.Items.Add(MemStruct);
                i++;
            }

            if (mShowNone)
            {
                MemStruct.mAccountName = "<None>";
                MemStruct.mAccountID = -1;

                mTreeView.Nodes.Add(MemStruct.mAccountName);
                mTreeView.Nodes[i].Tag = MemStruct.mAccountID;

                AccountComboBox.Items.Add(MemStruct);
                // With both placeholders shown, <None> is the one selected at first.
                AccountComboBox.SelectedItem = MemStruct;

                i++;
            }

            foreach (AccountsStruct act in SdlCache.Accounts)
            {
                if (act.mIsActive)
                {
                    if (pExlSuppliers && act.mAccountTypeID == 11)
                        continue; // supplier

                    if (act.mAccountTypeID >= 2)
                    {
                        currAct = act.mAccountTypeID;
                        if (prevAct != currAct)
                        {
                            prevAct = currAct;
                            foreach (SdlAccountType aType in SdlCache.LuAccountTypes)
                            {
                                if (aType.AccountTypeID == act.mAccountTypeID)
                                    accountType = aType.Name;
                            }

                            // Headings are padded to 30 characters and tagged -1, so
                            // mTreeView_AfterSelect ignores a click on one.
                            this.mTreeView.Nodes.Add(accountType.PadRight(30, ' '));
                            this.mTreeView.Nodes[i].Tag = -1;
                            mTreeView.Nodes[i].NodeFont = mBoldFont;

                            i++;
                            pFlag = true;
                        }

                        if (mShowInternal)
                        {
                            MemStruct.mAccountName = act.mName;
                            MemStruct.mAccountID = act.mAccountID;

                            this.mTreeView.Nodes[i - 1].Nodes.Add(MemStruct.mAccountName);
                            this.mTreeView.Nodes[i - 1].Nodes[mTreeView.Nodes[i - 1].Nodes.Count - 1].Tag = MemStruct.mAccountID;
                            this.mTreeView.Nodes[i - 1].Nodes[mTreeView.Nodes[i - 1].Nodes.Count - 1].NodeFont = mNormalFont;
                            this.AccountComboBox.Items.Add(MemStruct);
                        }
                        else
                        {
                            if (!((act.mAccountTypeID == 2) || (act.mAccountTypeID == 7)))
                            {
                                MemStruct.mAccountName = act.mName;
                                MemStruct.mAccountID = act.mAccountID;

                                this.mTreeView.Nodes[i - 1].Nodes.Add(MemStruct.mAccountName);
                                this.mTreeView.Nodes[i - 1].Nodes[mTreeView.Nodes[i - 1].Nodes.Count - 1].Tag = MemStruct.mAccountID;
                                this.mTreeView.Nodes[i - 1].Nodes[mTreeView.Nodes[i - 1].Nodes.Count - 1].NodeFont = mNormalFont;
                                this.AccountComboBox.Items.Add(MemStruct);
                            }
                        }

                        if (pFlag)
                        {
                            pFlag = false;
                        }
                    }
                }
            }

            this.AccountComboBox.EndUpdate();
            this.mTreeView.EndUpdate();

            // Both views are sorted alphabetically only once filling is done.
            AccountComboBox.Sorted = true;
            mTreeView.Sorted = true;
        }


        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.DropDownButton = new System.Windows.Forms.Button();
            this.AccountComboBox = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // DropDownButton
            // 
            this.DropDownButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point,
                ((byte)(0)));
            this.DropDownButton.ImageAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.DropDownButton.Location = new System.Drawing.Point(0, 0);
            this.DropDownButton.Name = "DropDownButton";
            this.DropDownButton.Size = new System.Drawing.Size(15, 20);
            this.DropDownButton.TabIndex = 0;
            this.DropDownButton.TabStop = false;
            this.DropDownButton.Text = "o";
            this.DropDownButton.Click += new System.EventHandler(this.DropDownButton_Click);
            // 
            // AccountComboBox
            // 
            this.AccountComboBox.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.AccountComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.AccountComboBox.Location = new System.Drawing.Point(14, 0);
            this.AccountComboBox.Name = "AccountComboBox";
            this.AccountComboBox.Size = new System.Drawing.Size(181, 21);
            this.AccountComboBox.Sorted = true;
            this.AccountComboBox.TabIndex = 1;
            this.AccountComboBox.DropDown += new System.EventHandler(this.AccountComboBox_DropDown);
            this.AccountComboBox.SelectedIndexChanged += new System.EventHandler(this.AccountComboBox_SelectedIndexChanged);
            this.AccountComboBox.SelectionChangeCommitted += new System.EventHandler(this.AccountComboBox_SelectionChangeCommitted);
            // 
            // SulAccounts
            // 
            this.Controls.Add(this.AccountComboBox);
            this.Controls.Add(this.DropDownButton);
            this.Name = "SulAccounts";
            this.Size = new System.Drawing.Size(195, 25);
            this.Load += new System.EventHandler(this.SulAccounts_Load);
            this.ResumeLayout(false);
        }
        #endregion
        #region this component specific
        /// <summary>
        /// Selects by name; the ID argument is not used in that mode.
        /// </summary>
        public void changeAccount(string pAccountName)
        {
            changeAccount(-1, pAccountName, false);
        }

        public void changeAccount(int pAccountID)
        {
            changeAccount(pAccountID, "", true);				
        }

        /// <summary>
        /// Clears only the combo selection; the cached ID and name change on the next AccountID or
        /// AccountName read.
        /// </summary>
        public void deselectAccount()
        {
            AccountComboBox.SelectedItem = null;					
        }

        /// <summary>
        /// Selects in three stages and stops at the first hit. First comes a placeholder when the
        /// ID is not positive or the name is blank, preferring &lt;None&gt; over &lt;Guest&gt;.
        /// Next, a matching combo item. Last, an inactive account from SdlCache.Accounts, which is
        /// added to the combo box but not the tree so it can be shown. A later call then finds it
        /// in the second stage, so it is not added twice. An active account that loadAccounts left
        /// out matches neither search, and the selection stays empty.
        /// </summary>
        private void changeAccount(int pAccountID, string pAccountName, bool pID)
        {
            bool accountSelected = false;

            AccountStruct MemStruct;

            if (!SdlDB.Active)                       return;
            // Clearing first means a request that matches nothing leaves no earlier selection
            // showing.
            AccountComboBox.SelectedItem = null;					

            //See if should be a no account account so not bother looking further
            if (pID)
            {
                // A placeholder chosen here does not update mAccountID or mAccountName; the
                // AccountID and AccountName getters pick it up from the combo selection.
                if (!(pAccountID > 0))
                {
                    if (mShowNone)
                    {
                        MemStruct.mAccountName = "<None>";
                        MemStruct.mAccountID = -1;

                        AccountComboBox.SelectedItem = MemStruct;
                        accountSelected = true;
                    }
                    else if (mShowGuest)
                    {
                        MemStruct.mAccountName = "<Guest>";
                        MemStruct.mAccountID = -1;

                        AccountComboBox.SelectedItem = MemStruct;
                        accountSelected = true;
                    }
                }
            }
            else
            {
                if (pAccountName.Trim() == "")
                {
                    if (mShowNone)
                    {
                        MemStruct.mAccountName = "<None>";
                        MemStruct.mAccountID = -1;

                        AccountComboBox.SelectedItem = MemStruct;
                        accountSelected = true;
                    }
                    else if (mShowGuest)
                    {
                        MemStruct.mAccountName = "<Guest>";
                        MemStruct.mAccountID = -1;

                        AccountComboBox.SelectedItem = MemStruct;
                        accountSelected = true;
                    }
                }
            }

            //Look in combo boxes
            if (!accountSelected)
            {
                // Compares the ID, or the trimmed names, with each item in list order and takes
                // the first match.
                for (int i = 0; i < AccountComboBox.Items.Count; i++)
                {
                    MemStruct = (AccountStruct)AccountComboBox.Items[i];

                    if (pID)
                    {
                        if (pAccountID == MemStruct.mAccountID)
                        {
                            AccountComboBox.SelectedItem = MemStruct;
                            mAccountID = MemStruct.mAccountID;
                            mAccountName = MemStruct.mAccountName.Trim();
                            accountSelected = true;
                            break;
                        }

                    }
                    else
                    {
                        if (pAccountName.Trim() == MemStruct.mAccountName.Trim())
                        {
                            AccountComboBox.SelectedItem = MemStruct;
                            mAccountID = MemStruct.mAccountID;
                            mAccountName = MemStruct.mAccountName.Trim();
                            accountSelected = true;
                            break;
                        }

                    }
                }
            }

            //Look in whole list
            if (!accountSelected)
            {
                foreach (AccountsStruct mem in SdlCache.Accounts)
                {
                    if (!mem.mIsActive)
                    {
                        if (pID)
                        {
                            if (pAccountID == mem.mAccountID)
                            {
                                mAccountID = mem.mAccountID;
                                mAccountName = mem.mName;

                                MemStruct.mAccountName = mem.mName.Trim();
                                MemStruct.mAccountID = mem.mAccountID;

                                AccountComboBox.Items.Add(MemStruct);
                                AccountComboBox.SelectedItem = MemStruct;
                                break;
                            }

                        }
                        else
                        {
                            if (pAccountName.Trim() == mem.mName.Trim())
                            {
                                mAccountID = mem.mAccountID;
                                mAccountName = mem.mName;

                                MemStruct.mAccountName = mem.mName.Trim();
                                MemStruct.mAccountID = mem.mAccountID;

                                AccountComboBox.Items.Add(MemStruct);
                                AccountComboBox.SelectedItem = MemStruct;
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies the combo selection into the cache. IDs of zero or below, which include both
        /// placeholders, report an empty name; no selection reports -1 and an empty name.
        /// </summary>
        private void getSelected()
        {
            if (!SdlDB.Active)                       return;
            
            if (AccountComboBox.SelectedItem != null)
            {
                AccountStruct MemStruct = (AccountStruct)AccountComboBox.SelectedItem;
                mAccountID = MemStruct.mAccountID;
                if (!(mAccountID > 0))
                {
                    mAccountName = "";
                }
                else
                {
                    mAccountName = MemStruct.mAccountName;
                }
            }
            else
            {
                mAccountID = -1;
                mAccountName = "";
            }
        }

        /// <summary>
        /// Returns the cached name without re-reading the combo box, so it can lag behind a
        /// placeholder chosen by changeAccount.
        /// </summary>
        public string getSelectedName()
        {
            return mAccountName;
        }

        public int getSelectedID()
        {
            return mAccountID;
        }

        /// <summary>
        /// Shows the tree by adding it to the parent's controls and hides it by removing it, so it
        /// needs a Parent. The tree opens below the control, flips above when it would pass the
        /// parent's bottom, and aligns right edges when it would pass the right side. For example,
        /// with the control at Top 300 and Bottom 325 in a parent 400 high, the 200-high tree would
        /// end at 525, so it moves to Top 100.
        /// </summary>
        private void showTreeview(bool show)
        {
            if (mTreeView == null)            return;
            if (show)
            {
                mIgnoreEvents = true;

                this.Parent.Controls.Add(mTreeView);
                mTreeView.Top = this.Bottom;
                mTreeView.Left = this.Left;

                if (mTreeView.Bottom > this.Parent.Height)
                {
                    mTreeView.Top = this.Top - mTreeView.Height;
                }
                if (mTreeView.Top < 0)
                {
                    mTreeView.Top = 0;
                }
                if (mTreeView.Right > this.Parent.Width)
                {
                    mTreeView.Left = this.Right - mTreeView.Width;
                }
                mTreeView.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
                mTreeView.BringToFront();
                mTreeView.Show();
                mTreeVisible = true;
                // Clearing the node selection makes any node click, including the one picked last
                // time, a selection change that raises AfterSelect; mIgnoreEvents keeps these two
                // lines from counting as a pick.
                mTreeView.Select();
                mTreeView.SelectedNode = null;
                mIgnoreEvents = false;
            }
            else
            {
                if (mTreeVisible)
                {
                    if (this.Parent.Controls.Contains(mTreeView))
                    {
                        mTreeVisible = false;
                        this.Parent.Controls.Remove(mTreeView);
                    }
                }
            }
        }
        #endregion 
        #region events
        /// <summary>
        /// The button toggles the tree; mTreeVisible records whether it is open.
        /// </summary>
        private void DropDownButton_Click(object sender, EventArgs e)
        {
            if (!mTreeVisible)
            {
                showTreeview(true);
                mAllowEvent = true;
            }
            else
            {
                showTreeview(false);
            }
        }
        /// <summary>
        /// Headers carry Tag -1 and are not placeholders, so clicking one returns early and leaves
        /// the tree open. A valid pick closes the tree, mirrors the choice into the combo box with
        /// events suppressed, and notifies mChangedFunc.
        /// </summary>
        private void mTreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // if underlying structure empty then should not do anything
            if (!SdlDB.Active)                       return;
            if (mIgnoreEvents)  return;
            if (mTreeView.SelectedNode == null)   return;
            mAccountID = (int)mTreeView.SelectedNode.Tag;
            mAccountName = mTreeView.SelectedNode.Text.Trim();
            if (mAccountName != "<Guest>" && mAccountName != "<None>")
            {
                if (!(mAccountID > 0))  return;
            }

            showTreeview(false);

            AccountStruct MemStruct;
            MemStruct.mAccountName = mAccountName;
            MemStruct.mAccountID = mAccountID;
            mIgnoreEvents = true;
            // Matches a combo item by equality of name and ID, so the trimmed node text must equal
            // that item's name.
            AccountComboBox.SelectedItem = MemStruct;
            mIgnoreEvents = false;

            if (mChangedFunc != null)
            {
                mChangedFunc(mAccountID);
            }
        }
        /// <summary>
        /// Moving the pointer off the tree closes it without making a selection.
        /// </summary>
        private void mTreeView_MouseLeave(object sender, EventArgs e)
        {
            showTreeview(false);
        }
        private void AccountComboBox_DropDown(object sender, EventArgs e)
        {
            mAllowEvent = true;
        }
        private void AccountComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Raised only by user picks in the list. Placeholders and positive IDs are passed to
        /// mChangedFunc; other items are ignored.
        /// </summary>
        private void AccountComboBox_SelectionChangeCommitted(object sender, EventArgs e)
        {
            if (!SdlDB.Active)                       return;
            if (mIgnoreEvents)  return;
            if (AccountComboBox.SelectedItem == null) return;

            AccountStruct MemStruct = (AccountStruct)AccountComboBox.SelectedItem;
            mAccountID = MemStruct.mAccountID;
            mAccountName = MemStruct.mAccountName;
            if (mAccountName != "<Guest>" && mAccountName != "<None>")
            {
                if (!(mAccountID > 0)) return;
            }

            if (mChangedFunc != null)
            {
                mChangedFunc(mAccountID);
            }
        }

        private void SulAccounts_Load(object sender, EventArgs e)
        {

        }
        #endregion
    }
}
