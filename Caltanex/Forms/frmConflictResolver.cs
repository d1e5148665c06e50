/*
 * A modal dialog lists field-level edit conflicts in a grid and has the user choose, per field,
 * their own value or the other user's. The caller adds rows with AddConflict before showing the
 * form, then reads the two flag columns back from GetResults once it closes. The typed dataset is
 * the one store shared by the grid, the caller and the Save check. On load each row is heightened
 * to fit its wrapped text, and Save closes the dialog only after every row has a choice.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using System.Reflection;
using System.Windows.Forms.Design;

namespace Caltanex.Forms{
	/// <summary>
	/// Summary description for frmConflictResolver.
	/// </summary>
	public class frmConflictResolver : System.Windows.Forms.Form{
		private System.Windows.Forms.DataGrid dgConflicts;
		private System.Windows.Forms.Label lblNote;
		private HiButton btnSave;
		private HiButton btnCancel;
		private System.Windows.Forms.DataGridBoolColumn dataGridBoolColumn1;
		private System.Windows.Forms.DataGridBoolColumn dataGridBoolColumn2;
		/// <summary>
		/// Holds the Conflicts table that the grid is bound to and that GetResults hands back.
		/// </summary>
		private dsConflicts dsConflicts;
		private System.Windows.Forms.DataGridTextBoxColumn dgcOriginal;
		private System.Windows.Forms.DataGridTextBoxColumn dgcYours;
		private System.Windows.Forms.DataGridTextBoxColumn dgcUsers;
		private System.Windows.Forms.DataGridTableStyle dgsConflicts;

		private System.ComponentModel.Container components = null;

		public frmConflictResolver(){
			// The binding lookup below needs the grid's DataSource and DataMember, which are set
			// here.
			InitializeComponent();

			try{
				// Stops the grid from offering a blank new row. Any failure here is swallowed, and
				// the grid keeps its default.
				CurrencyManager MyCurrencyManager = (CurrencyManager)this.BindingContext[dgConflicts.DataSource, dgConflicts.DataMember];
				((DataView) MyCurrencyManager.List).AllowNew = false;
			}
			catch{}
		}

		protected override void Dispose(bool disposing){
			if (disposing)
				if (components != null)
					components.Dispose();

			base.Dispose(disposing);
		}

		/// <summary>
		/// Adds one row per conflicting field. AcceptYours and AcceptTheirs stay unset until the
		/// user ticks one.
		/// </summary>
		public void AddConflict(string FieldName, object Original, object Yours, object Theirs){
			// Rows added after the form has loaded keep the default height, because heights are
			// set only in the Load handler.
			DataRow NewRow = dsConflicts.Conflicts.NewRow();
			NewRow["FieldName"] = FieldName;
			NewRow["OriginalValue"] = Original;
			NewRow["YourChange"] = Yours;
			NewRow["TheirChange"] = Theirs;
			dsConflicts.Conflicts.Rows.Add(NewRow);
		}

		/// <summary>
		/// Returns the live table, including the user's ticks.
		/// </summary>
		public DataTable GetResults(){
			return dsConflicts.Conflicts;
		}

		#region Windows Form Designer generated code
		private void InitializeComponent(){
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmConflictResolver));
			this.dgConflicts = new System.Windows.Forms.DataGrid();
			this.dsConflicts = new dsConflicts();
			this.dgsConflicts = new System.Windows.Forms.DataGridTableStyle();
			this.dgcOriginal = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dgcYours = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dgcUsers = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dataGridBoolColumn1 = new System.Windows.Forms.DataGridBoolColumn();
			this.dataGridBoolColumn2 = new System.Windows.Forms.DataGridBoolColumn();
			this.lblNote = new System.Windows.Forms.Label();
			this.btnSave = new HiButton();
			this.btnCancel = new HiButton();
			((System.ComponentModel.ISupportInitialize)(this.dgConflicts)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dsConflicts)).BeginInit();
			this.SuspendLayout();
			
			// dgConflicts
			this.dgConflicts.AlternatingBackColor = System.Drawing.Color.Gainsboro;
			this.dgConflicts.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
			this.dgConflicts.CaptionVisible = false;
			this.dgConflicts.DataMember = "Conflicts";
			this.dgConflicts.DataSource = this.dsConflicts;
			this.dgConflicts.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dgConflicts.Location = new System.Drawing.Point(2, 52);
			this.dgConflicts.Name = "dgConflicts";
			this.dgConflicts.ParentRowsVisible = false;
			this.dgConflicts.PreferredColumnWidth = 150;
			this.dgConflicts.RowHeadersVisible = false;
			this.dgConflicts.Size = new System.Drawing.Size(546, 200);
			this.dgConflicts.TabIndex = 0;
			this.dgConflicts.TableStyles.AddRange(new System.Windows.Forms.DataGridTableStyle[] {this.dgsConflicts});

			// dsConflicts
			this.dsConflicts.DataSetName = "dsConflicts";
			this.dsConflicts.EnforceConstraints = false;
			this.dsConflicts.Locale = new System.Globalization.CultureInfo("en-US");

			// dgsConflicts
			this.dgsConflicts.DataGrid = this.dgConflicts;
			this.dgsConflicts.GridColumnStyles.AddRange(new System.Windows.Forms.DataGridColumnStyle[] {
																											this.dgcOriginal,
																											this.dgcYours,
																											this.dgcUsers,
																											this.dataGridBoolColumn1,
																											this.dataGridBoolColumn2});
			this.dgsConflicts.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dgsConflicts.MappingName = "Conflicts";
			this.dgsConflicts.RowHeadersVisible = false;

			// dgcOriginal
			this.dgcOriginal.Format = "";
			this.dgcOriginal.FormatInfo = null;
			this.dgcOriginal.HeaderText = "Original Value";
			this.dgcOriginal.MappingName = "OriginalValue";
			this.dgcOriginal.Width = 125;

			// dgcYours
			this.dgcYours.Format = "";
			this.dgcYours.FormatInfo = null;
			this.dgcYours.HeaderText = "Your Change";
			this.dgcYours.MappingName = "YourChange";
			this.dgcYours.Width = 125;

			// dgcUsers
			this.dgcUsers.Format = "";
			this.dgcUsers.FormatInfo = null;
			this.dgcUsers.HeaderText = "User\'s Change";
			this.dgcUsers.MappingName = "TheirChange";
			this.dgcUsers.Width = 125;

			// dataGridBoolColumn1
			this.dataGridBoolColumn1.FalseValue = false;
			this.dataGridBoolColumn1.HeaderText = "Accept Your\'s";
			this.dataGridBoolColumn1.MappingName = "AcceptYours";
			this.dataGridBoolColumn1.NullValue = resources.GetObject("dataGridBoolColumn1.NullValue");
			this.dataGridBoolColumn1.TrueValue = true;
			this.dataGridBoolColumn1.Width = 75;
			
			// dataGridBoolColumn2
			this.dataGridBoolColumn2.FalseValue = false;
			this.dataGridBoolColumn2.HeaderText = "Accept User\'s";
			this.dataGridBoolColumn2.MappingName = "AcceptTheirs";
			this.dataGridBoolColumn2.NullValue = resources.GetObject("dataGridBoolColumn2.NullValue");
			this.dataGridBoolColumn2.TrueValue = true;
			this.dataGridBoolColumn2.Width = 75;

			// lblNote
			this.lblNote.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
			this.lblNote.Location = new System.Drawing.Point(8, 8);
			this.lblNote.Name = "lblNote";
			this.lblNote.Size = new System.Drawing.Size(537, 39);
			this.lblNote.TabIndex = 1;
			this.lblNote.Text = "You and another user have made changes to the same information at the same time.  For each item, please decide if you wish to keep your changes or their changes. When complete click Save to have your selections processed. Clicking cancel will discard all of your changes.";
			
			// btnSave
			this.btnSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnSave.DisabledIcon = ((System.Drawing.Icon)(resources.GetObject("btnSave.DisabledIcon")));
			this.btnSave.Icon = ((System.Drawing.Icon)(resources.GetObject("btnSave.Icon")));
			this.btnSave.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnSave.Location = new System.Drawing.Point(395, 255);
			this.btnSave.Name = "btnSave";
			this.btnSave.Size = new System.Drawing.Size(72, 38);
			this.btnSave.TabIndex = 2;
			this.btnSave.Text = "Save";
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			
			// btnCancel
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.DisabledIcon = ((System.Drawing.Icon)(resources.GetObject("btnCancel.DisabledIcon")));
			this.btnCancel.Icon = ((System.Drawing.Icon)(resources.GetObject("btnCancel.Icon")));
			this.btnCancel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnCancel.Location = new System.Drawing.Point(474, 255);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(74, 38);
			this.btnCancel.TabIndex = 3;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			
			// frmConflictResolver
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(549, 295);
			this.ControlBox = false;
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnSave);
			this.Controls.Add(this.dgConflicts);
			this.Controls.Add(this.lblNote);
			this.Font = new System.Drawing.Font("Tahoma", 8F);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "frmConflictResolver";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Resolve Conflicts";
			this.Load += new System.EventHandler(this.frmConflictResolver_Load);
			((System.ComponentModel.ISupportInitialize)(this.dgConflicts)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dsConflicts)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		private void btnSave_Click(object sender, System.EventArgs e){
			bool Conflicts = false;
			// Set when a resolved row keeps your change; it decides between OK and Cancel.
			bool AnyMine = false;
			// Commits an edit still open in the current row so the loop below sees the last
			// checkbox ticked.
			dgConflicts.BindingContext[dgConflicts.DataSource, dgConflicts.DataMember].EndCurrentEdit();

			// A row with both flags ticked passes the check and counts as yours, because
			// AcceptYours is tested first.
			foreach (DataRow drowConflicts in dsConflicts.Conflicts.Rows){
				// A row is unresolved when both flags are unset or both are false; a flag still unset
				// beside a ticked one counts as false. Such rows are marked, and the dialog stays open.
				if ((drowConflicts["AcceptYours"] == System.DBNull.Value && drowConflicts["AcceptTheirs"] == System.DBNull.Value) || (!Common.ReturnBool(drowConflicts["AcceptYours"]) && !Common.ReturnBool(drowConflicts["AcceptTheirs"]))){
					Conflicts = true;
					drowConflicts.RowError = "You must select whether to use your change or the other user's change.";
				}
				else if (Common.ReturnBool(drowConflicts["AcceptYours"])) AnyMine = true;
			}
			// Returning leaves DialogResult unset, so a modal form stays open.
			if (Conflicts) return;
			// OK means at least one row keeps your change. If every row keeps theirs, the result
			// is Cancel, the same as the Cancel button.
			if (AnyMine) this.DialogResult = DialogResult.OK;
			else this.DialogResult = DialogResult.Cancel;
			this.Close();
		}

		private void btnCancel_Click(object sender, System.EventArgs e){
			// Cancel is returned whatever the user has ticked.
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}

		private void frmConflictResolver_Load(object sender, System.EventArgs e){
			// The loop below expects one grid row for each table row, and uses Rows[i] for row i.
			int CountConflicts = dsConflicts.Conflicts.Rows.Count;
			// This Graphics object measures with the grid's own device context and is disposed
			// once all rows are sized.
			Graphics g = Graphics.FromHwnd(dgConflicts.Handle);
			// The typographic format measures the text without extra padding, so the added 8
			// pixels are the only margin.
			StringFormat sf = new StringFormat(StringFormat.GenericTypographic);
			// DataGrid has no public per-row height, so the row objects are read through
			// reflection and their Height property set directly.
			MethodInfo m = dgConflicts.GetType().GetMethod("get_DataGridRows", BindingFlags.IgnoreCase|BindingFlags.Instance|BindingFlags.Static|BindingFlags.Public|BindingFlags.NonPublic|BindingFlags.FlattenHierarchy);
			Array dgRows=(Array) m.Invoke(dgConflicts, null);
			ArrayList Rows = new ArrayList();
			// Keeps only the data rows, matched by type name, so that Rows[i] lines up with table
			// row i.
			foreach (object row in dgRows) if (row.ToString().EndsWith("DataGridRelationshipRow")) Rows.Add(row);
			for (int i = 0; i < CountConflicts; i++){
				int RowHeight=0;
				// The row height is the tallest of the three text cells, each wrapped at its
				// column width. For example, 13, 26 and 39 give 39 + 8 = 47.
				RowHeight = Convert.ToInt32(g.MeasureString(dgConflicts[i, 0].ToString(), dgConflicts.Font, dgConflicts.TableStyles["Conflicts"].GridColumnStyles["OriginalValue"].Width, sf).Height);
				RowHeight = Math.Max(RowHeight, Convert.ToInt32(g.MeasureString(dgConflicts[i, 1].ToString(), dgConflicts.Font, dgConflicts.TableStyles["Conflicts"].GridColumnStyles["YourChange"].Width, sf).Height));
				RowHeight = Math.Max(RowHeight, Convert.ToInt32(g.MeasureString(dgConflicts[i, 2].ToString(), dgConflicts.Font, dgConflicts.TableStyles["Conflicts"].GridColumnStyles["TheirChange"].Width, sf).Height));
				RowHeight += 8;
				// Height is looked up on each row's runtime type, so a row type without that
				// property would throw here.
				PropertyInfo p = Rows[i].GetType().GetProperty("Height");
				p.SetValue(Rows[i], RowHeight, null);
			}
			g.Dispose();
			// Repaints the grid so the new row heights show.
			dgConflicts.Invalidate();
		}
	}
}
