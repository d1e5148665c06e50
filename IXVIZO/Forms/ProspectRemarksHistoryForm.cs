/*
 * Shows a read-only grid of a prospect's inactive remarks and lets the user delete one. The
 * constructor fetches the prospect as bytes through LANBERIX and deserializes it with
 * BinaryFormatter, then builds the grid columns before filling rows, because the fill and the
 * column settings rely on the bound columns existing. If the prospect cannot be loaded, the form
 * marks itself Abort and closes as soon as it loads. Deleting a remark removes it from the store,
 * drops its grid row and records an activity entry against the prospect.
 */
using System;
using System.Data;
using System.Drawing;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

using DataTable = System.Data.DataTable;

namespace IXVIZO.Forms {
	public class ProspectRemarksHistoryForm : Back {
		private LanteLio.Prospect mProspect;
		private System.Windows.Forms.Button closeButton;
		private System.Windows.Forms.DataGridView remarksDataGridTable;
		/// <summary>
		/// Backing table for the grid. All four columns are strings, with RemarkID at index 0 and
		/// Remarks at index 3, positions the constructor and the tooltip handler rely on.
		/// </summary>
		private DataTable mRemarksDataTable = new DataTable();
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button removeButton;

		public ProspectRemarksHistoryForm (int pProspectID) {
			InitializeComponent();
			DoubleBuffered = true;
			byte[] lProspectData;
			// LoadProspect reports success and hands back the serialized prospect; on false,
			// mProspect stays null and the branch below takes over.
			if (Classes.Base.LANBERIX.LoadProspect(pProspectID,out lProspectData)) {
				MemoryStream lMemoryStream = new MemoryStream(lProspectData);
				BinaryFormatter lDoubleFormatter = new BinaryFormatter();
				mProspect = (LanteLio.Prospect)lDoubleFormatter.Deserialize(lMemoryStream);
				lMemoryStream.Close();
			}
			if (mProspect == null) {
				System.Windows.Forms.MessageBox.Show(this,"Client could not be loaded !","Client Error",System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Asterisk);
				this.DialogResult = System.Windows.Forms.DialogResult.Abort;
				// The close is deferred to the Load event so it runs once the form is being shown,
				// and DialogResult is set to Abort again just before closing.
				this.Load += (s, e) => { this.DialogResult = System.Windows.Forms.DialogResult.Abort; this.Close(); };
				return;
			}
			createProductsGridColumns();
			loadRemarks();
			// Hides the RemarkID column; the remove handler still reads its value through the grid
			// cell.
			remarksDataGridTable.Columns[0].Visible = false;
		}

		private void createProductsGridColumns () {
			// Returns early when columns already exist, so a second call adds no duplicates.
			if (mRemarksDataTable.Columns.Count > 0) return;
        mRemarksDataTable.Columns.Add(new DataColumn("RemarkID",typeof(string)));
			mRemarksDataTable.Columns.Add(new DataColumn("User",typeof(string)));
			mRemarksDataTable.Columns.Add(new DataColumn("Date",typeof(string)));
			mRemarksDataTable.Columns.Add(new DataColumn("Remarks",typeof(string)));
			// Binding after the columns are added makes the grid generate columns with the same
			// names, which the Columns["User"] lookups below need.
			remarksDataGridTable.DataSource = mRemarksDataTable;
			remarksDataGridTable.Columns["User"].Width	  = 100;
		remarksDataGridTable.Columns["User"].ReadOnly = true;
			remarksDataGridTable.Columns["Date"].Width    = 120;
		remarksDataGridTable.Columns["Date"].ReadOnly = true;
			remarksDataGridTable.Columns["Remarks"].Width = 270;
		remarksDataGridTable.Columns["Remarks"].ReadOnly = true;
			remarksDataGridTable.ColumnHeadersDefaultCellStyle.Font = new Font(FontFamily.GenericSansSerif,8.25F);
			remarksDataGridTable.DefaultCellStyle.Font = new Font(FontFamily.GenericSansSerif,8.25F);
		}

		private void loadRemarks () {
			mRemarksDataTable.Rows.Clear();
			// Rows are added only when the product list has been loaded; otherwise the grid stays
			// empty.
			if (LanteLio.Products.mProducts != null) {
				// Only non-null remarks with IsActive false are listed. The user column joins the
				// looked-up user's FirstName and LastName with a single space.
				foreach (LanteLio.ProspectRemarks lProspectRemarks in mProspect.Remarks.Where(e => e != null && e.IsActive == false).ToList()) {
					mRemarksDataTable.Rows.Add(new object [] {lProspectRemarks.RemarksID,LanteLio.Users.getUser(lProspectRemarks.UserID).FirstName+" "+LanteLio.Users.getUser(lProspectRemarks.UserID).LastName,lProspectRemarks.RemarksDateTime,lProspectRemarks.Remark});
				}
			}
		}

		private void remarksDataGridTable_CellToolTipTextNeeded (object sender, System.Windows.Forms.DataGridViewCellToolTipTextNeededEventArgs e) {
			// The full remark text appears as a tooltip on the narrow Remarks column; header
			// cells, which have row index -1, are skipped.
			if (e.RowIndex != -1 && e.ColumnIndex == 3) e.ToolTipText = remarksDataGridTable[e.ColumnIndex,e.RowIndex].Value.ToString();
		}

		private void closeButton_Click (object sender, System.EventArgs e) {
			this.Close();
		}

		private void removeButton_Click (object sender, System.EventArgs e) {
			if (remarksDataGridTable.RowCount>=0 && remarksDataGridTable.SelectedRows.Count>0) {
				// The ID comes from the hidden column of the single selected row (MultiSelect is
				// off), read before anything is removed.
				int lProspectRemarkID = Convert.ToInt32(remarksDataGridTable["RemarkID",remarksDataGridTable.SelectedRows[0].Index].Value);
				Classes.Base.LANBERIX.DeleteProspectRemark(lProspectRemarkID);
				// The delete is sent to the store first, then the same row leaves the grid.
				remarksDataGridTable.Rows.RemoveAt(remarksDataGridTable.SelectedRows[0].Index);
				string lActivityDetails = "History remark was deleted: "+mProspect.Name;
				int lDataID = mProspect.ProspectID;
				int lActiveUserID = LanteLio.DBCommands.ActiveUserID;
				// Logs the deletion with the prospect's name and ID and the current user's ID.
				Classes.Base.LANBERIX.SaveActivity(lActivityDetails,LANBERIX.ActivityCategory.HistoryRemarkDeleted,lDataID,lActiveUserID);
			} else {
				System.Windows.Forms.MessageBox.Show(this,"You need to select a remark ! \n\n Please select row on the left margin","Remark Error",System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Asterisk);
				return;
			}
		}

		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if(components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProspectRemarksHistoryForm));
			this.closeButton = new System.Windows.Forms.Button();
			this.remarksDataGridTable = new System.Windows.Forms.DataGridView();
			this.removeButton = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.remarksDataGridTable)).BeginInit();
			this.SuspendLayout();
			this.closeButton.ForeColor = System.Drawing.Color.Black;
			this.closeButton.Location = new System.Drawing.Point(469, 359);
			this.closeButton.Name = "closeButton";
			this.closeButton.Size = new System.Drawing.Size(71, 25);
			this.closeButton.TabIndex = 0;
			this.closeButton.Text = "Close";
			this.closeButton.UseVisualStyleBackColor = true;
			this.closeButton.Click += new System.EventHandler(this.closeButton_Click);
			this.remarksDataGridTable.AllowUserToAddRows = false;
			this.remarksDataGridTable.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.remarksDataGridTable.Location = new System.Drawing.Point(7, 11);
			this.remarksDataGridTable.MultiSelect = false;
			this.remarksDataGridTable.Name = "remarksDataGridTable";
			this.remarksDataGridTable.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.remarksDataGridTable.Size = new System.Drawing.Size(533, 340);
			this.remarksDataGridTable.TabIndex = 1;
			this.remarksDataGridTable.CellToolTipTextNeeded += new System.Windows.Forms.DataGridViewCellToolTipTextNeededEventHandler(this.remarksDataGridTable_CellToolTipTextNeeded);
			// 
			// removeButton
			// 
			this.removeButton.ForeColor = System.Drawing.Color.Black;
			this.removeButton.Location = new System.Drawing.Point(392, 359);
			this.removeButton.Name = "removeButton";
			this.removeButton.Size = new System.Drawing.Size(71, 25);
			this.removeButton.TabIndex = 2;
			this.removeButton.Text = "Remove";
			this.removeButton.UseVisualStyleBackColor = true;
			this.removeButton.Click += new System.EventHandler(this.removeButton_Click);
			// 
			// ProspectRemarksHistoryForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(547, 394);
			this.Controls.Add(this.removeButton);
			this.Controls.Add(this.remarksDataGridTable);
			this.Controls.Add(this.closeButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ProspectRemarksHistoryForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Remarks History";
			((System.ComponentModel.ISupportInitialize)(this.remarksDataGridTable)).EndInit();
			this.ResumeLayout(false);

        }

        #endregion
    }
}
