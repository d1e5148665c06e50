/*
 * Dialog that either collects POS comments chosen from a checkbox list or collects a reason typed
 * or picked from a list. The constructor chooses the mode. In comment mode the reason controls are
 * hidden and every stored comment is loaded. In the void or discount reason modes, only active
 * reasons from the matching table are loaded, and OK stays disabled until the text is long enough.
 * OK writes the result into mComments and Close clears it. The caller reads POSComments once the
 * dialog has closed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Elegant.Ui;
using JalvaVel;
using SharedUtils;

namespace MiraLor
{
    public class SuhPOSComments : FormTemplate
    {
        private ColumnHeader columnHeader1;
        private System.Windows.Forms.Button CloseButton;
        private System.Windows.Forms.ListView PosCommentListView;
        private System.Windows.Forms.Button OKButton;
        private Elegant.Ui.Panel panel1;
        private System.Windows.Forms.TextBox ReasonTextBox;
        private NoSelectButton buttonKeyboard;
        private POSType mType;
        private Elegant.Ui.Label ReasonLabel;
        private NoSelectButton ClearButton;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private readonly Container components = null;

        /// <summary>
        /// If the database is not active, the constructor returns right after building the
        /// controls. mType then keeps its default, Comment, and no list is loaded.
        /// </summary>
        public SuhPOSComments(POSType pType)
        {
            InitializeComponent();

            if (!SdlDB.Active)
                return;

            mType = pType;
            mComments = "";

            if (mType == POSType.Reason || mType == POSType.DiscountReason)
            {
                columnHeader1.Text = "Reason";
                // Chained assignment: OK starts disabled, and the list allows no label editing, no
                // multi-select and no checkboxes in both reason modes.
                OKButton.Enabled = PosCommentListView.LabelEdit = PosCommentListView.MultiSelect = PosCommentListView.CheckBoxes = false;
                
                // For discount reasons the list is enlarged and brought in front of the text box,
                // which is disabled. The reason can then only come from a list selection.
                if (mType == POSType.DiscountReason)
                {
                    Text = "Discount Reason";
                    PosCommentListView.Size = new Size(405, 222);
                    PosCommentListView.Location = new Point(7, 78);
                    PosCommentListView.BringToFront();
                    ClearButton.Visible = buttonKeyboard.Visible = ReasonTextBox.Enabled = false;
                }

                // Passes true only for void reasons, so a discount reason query reads the discount
                // reasons table.
                loadReasons(mType == POSType.Reason);
                ReasonTextBox.Select();
            }
            else
            {
                // Comment mode shrinks the form and moves the list up into the space of the hidden
                // reason controls.
                Size = new Size(390, 274);
                PosCommentListView.Top = ReasonTextBox.Top;
                ReasonLabel.Visible = ClearButton.Visible = buttonKeyboard.Visible = ReasonTextBox.Visible = false;
                loadComments();
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        
        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SuhPOSComments));
            PosCommentListView = new System.Windows.Forms.ListView();
            columnHeader1 = new System.Windows.Forms.ColumnHeader();
            CloseButton = new System.Windows.Forms.Button();
            OKButton = new System.Windows.Forms.Button();
            panel1 = new Elegant.Ui.Panel();
            ClearButton = new NoSelectButton();
            ReasonLabel = new Elegant.Ui.Label();
            buttonKeyboard = new NoSelectButton();
            ReasonTextBox = new System.Windows.Forms.TextBox();
            panel1.SuspendLayout();
            SuspendLayout();
            // 
            // PosCommentListView
            // 
            resources.ApplyResources(PosCommentListView, "PosCommentListView");
            PosCommentListView.CheckBoxes = true;
            PosCommentListView.Columns.AddRange(new ColumnHeader[] {
            columnHeader1});
            PosCommentListView.FullRowSelect = true;
            PosCommentListView.GridLines = true;
            PosCommentListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            PosCommentListView.HideSelection = false;
            PosCommentListView.LabelEdit = true;
            PosCommentListView.Name = "PosCommentListView";
            PosCommentListView.UseCompatibleStateImageBehavior = false;
            PosCommentListView.View = System.Windows.Forms.View.Details;
            PosCommentListView.SelectedIndexChanged += new System.EventHandler(PosCommentListView_SelectedIndexChanged);
            // 
            // columnHeader1
            // 
            resources.ApplyResources(columnHeader1, "columnHeader1");
            // 
            // CloseButton
            // 
            resources.ApplyResources(CloseButton, "CloseButton");
            CloseButton.BackColor = System.Drawing.Color.SteelBlue;
            CloseButton.FlatAppearance.BorderSize = 0;
            CloseButton.ForeColor = Color.White;
            CloseButton.Name = "CloseButton";
            CloseButton.UseVisualStyleBackColor = false;
            CloseButton.Click += new System.EventHandler(CloseButton_Click);
            // 
            // OKButton
            // 
            resources.ApplyResources(OKButton, "OKButton");
            OKButton.BackColor = System.Drawing.Color.SteelBlue;
            OKButton.FlatAppearance.BorderSize = 0;
            OKButton.ForeColor = Color.White;
            OKButton.Name = "OKButton";
            OKButton.UseVisualStyleBackColor = false;
            OKButton.Click += new System.EventHandler(OKButton_Click);
            // 
            // panel1
            // 
            panel1.BackColor = System.Drawing.SystemColors.ActiveCaption;
            panel1.Controls.Add(ClearButton);
            panel1.Controls.Add(ReasonLabel);
            panel1.Controls.Add(buttonKeyboard);
            panel1.Controls.Add(OKButton);
            panel1.Controls.Add(ReasonTextBox);
            panel1.Controls.Add(CloseButton);
            panel1.Controls.Add(PosCommentListView);
            resources.ApplyResources(panel1, "panel1");
            panel1.Name = "panel1";
            // 
            // ClearButton
            // 
            ClearButton.BackColor = System.Drawing.Color.SteelBlue;
            ClearButton.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(ClearButton, "ClearButton");
            ClearButton.ForeColor = Color.White;
            ClearButton.Name = "ClearButton";
            ClearButton.UseVisualStyleBackColor = false;
            ClearButton.Click += new System.EventHandler(ClearButton_Click);
            // 
            // ReasonLabel
            // 
            ReasonLabel.ForeColor = Color.Transparent;
            resources.ApplyResources(ReasonLabel, "ReasonLabel");
            ReasonLabel.Name = "ReasonLabel";
            // 
            // buttonKeyboard
            // 
            buttonKeyboard.BackColor = System.Drawing.Color.SteelBlue;
            buttonKeyboard.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(buttonKeyboard, "buttonKeyboard");
            buttonKeyboard.ForeColor = Color.White;
            buttonKeyboard.Name = "buttonKeyboard";
            buttonKeyboard.UseVisualStyleBackColor = false;
            buttonKeyboard.Click += new System.EventHandler(buttonKeyboard_Click);
            // 
            // ReasonTextBox
            // 
            resources.ApplyResources(ReasonTextBox, "ReasonTextBox");
            ReasonTextBox.Name = "ReasonTextBox";
            ReasonTextBox.TextChanged += new System.EventHandler(ReasonTextBox_TextChanged);
            // 
            // SuhPOSComments
            // 
            resources.ApplyResources(this, "$this");
            Controls.Add(panel1);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "SuhPOSComments";
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            ResumeLayout(false);

        }
        #endregion

        #region Events
        private void loadComments()
        {
            if (!SdlDB.Active) return;
            PosCommentListView.BeginUpdate();
            PosCommentListView.Items.Clear();
            try
            {
                // Loads every stored comment, with no active filter. Any failure is rethrown
                // wrapped with a message.
                DataTable pTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1("SELECT POSComment FROM SdlPOSComments"));

                foreach (DataRow Row in pTable.Rows)
                {
                    var Item = new ListViewItem(SdlDB.SQLGetString(Row[0]));
                    PosCommentListView.Items.Add(Item);
                }
            }
            catch (Exception pErr)
            {
                throw new Exception("Could not load the comments", pErr);
            }
            PosCommentListView.EndUpdate();
        }

        private void loadReasons(bool pIsVoidReason)
        {
            if (!SdlDB.Active) return;
            PosCommentListView.BeginUpdate();
            PosCommentListView.Items.Clear();
            try
            {

                // The flag picks both the column and the table. Only rows marked active are
                // listed.
                string query = "SELECT " + (pIsVoidReason ? "POSVoidReason" : "DiscountReason") + " FROM " + (pIsVoidReason ? "SdlPOSVoidReasons" : "SdlDiscountReasons");
                DataTable pTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(query + " WHERE IsActive=" + SdlDB.SQLBoolean(true)));
                foreach (DataRow Row in pTable.Rows)
                {
                    var Item = new ListViewItem(SdlDB.SQLGetString(Row[0]));
                    PosCommentListView.Items.Add(Item);
                }
            }
            catch (Exception pErr)
            {
                throw new Exception("Could not load the reasons", pErr);
            }
            PosCommentListView.EndUpdate();
        }

        private void OKButton_Click(object sender, EventArgs e)
        {
            mComments = "";

            // Both reason modes return the text box contents, which is also where a picked list
            // item ends up.
            if (mType == POSType.Reason || mType == POSType.DiscountReason)
            {
                mComments = ReasonTextBox.Text;
            }
            else
            {
                // Checked comments are joined with a newline between them and none after the last.
                // Example: "No ice" and "Extra lemon" give "No ice\nExtra lemon".
                if (PosCommentListView.CheckedItems.Count > 0)
                {
                    for (int i = 0; i < PosCommentListView.CheckedItems.Count; i++)
                    {
                        if (i != 0)
                        {
                            mComments += "\n";
                        }
                        mComments += PosCommentListView.CheckedItems[i].Text;
                    }
                }
            }
            Close();
        }

        private void CloseButton_Click(object sender, EventArgs e)
        {
            // Clears the result so the caller sees an empty string after a cancel.
            mComments = "";
            Close();
        }

        private void buttonKeyboard_Click(object sender, EventArgs e)
        {
            // A positive keyboard process ID is taken to mean the on-screen keyboard is open, so
            // the button toggles it. Focus then returns to the text box.
            if (SulKeyboard.mProcessID > 0) SulKeyboard.HideWindowsKeyboard(); else SulKeyboard.ShowWindowsKeyboard();
            ReasonTextBox.Select();
        }

        // whena comment is selected, put it in the comment box too
        private void PosCommentListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Setting the text fires TextChanged, so the length rule for OK also applies to a
            // reason picked from the list.
            if ((mType == POSType.Reason || mType == POSType.DiscountReason) && PosCommentListView.SelectedItems.Count == 1) ReasonTextBox.Text = PosCommentListView.SelectedItems[0].Text;
        }

        // the OK button is only enabled once the reason is longer than five characters
        private void ReasonTextBox_TextChanged(object sender, EventArgs e)
        {
            // Example: "Spill" (5 characters) leaves OK disabled, while "Spilled" (7) enables it.
            OKButton.Enabled = ReasonTextBox.Text.Length > 5;
        }

        private void ClearButton_Click(object sender, EventArgs e)
        {
            ReasonTextBox.Text = "";
        }
        #endregion events

        /// <summary>
        /// Empty when the dialog was closed without OK, or when OK was pressed with nothing checked
        /// in comment mode.
        /// </summary>
        public string POSComments { get { return mComments; } }

        private string mComments = "";

        public enum POSType
        {
            Comment,
            Reason,
            DiscountReason
        }
    }
}
