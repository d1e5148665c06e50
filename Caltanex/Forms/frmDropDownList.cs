/*
 * Borderless drop-down list for a ComboBoxEx. A ListBox bound to the combo's Items fills the form.
 * Clicking an item, or pressing Enter, writes that item's Key to the combo's Value. The form's
 * width follows the combo's DropDownWidth, or the combo's own width when that is -1; it is set
 * both at construction and on each activation. Focus that reaches the form is handed on to the
 * ListBox.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.ComponentModel;
using System.Windows.Forms;
namespace Caltanex.Forms{
	/// <summary>
	/// Summary description for frmDropDownList.
	/// </summary>
	internal class frmDropDownList : System.Windows.Forms.Form{
		internal System.Windows.Forms.ListBox lst;
		private ComboBoxEx pCbo;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public frmDropDownList(ComboBoxEx cbo){
			InitializeComponent();

			this.SetStyle(System.Windows.Forms.ControlStyles.Selectable,false);
			if (cbo == null) throw new ArgumentNullException("cbo","ComboBox Parent cannot be null.");
			else pCbo = cbo;

			ResetDataSource();
			lst.Click += new System.EventHandler(lst_Click);
			lst.BackColor = pCbo.BackColor;
			lst.ForeColor = pCbo.ForeColor;
			lst.Font = pCbo.Font;

			if (pCbo.DropDownWidth == -1) this.Width = pCbo.Width;
			else this.Width = pCbo.DropDownWidth;
		}

		#region Overrides
		protected override void OnFontChanged(EventArgs e){
			base.OnFontChanged (e);
			lst.Font = this.Font;
		}

		protected override void OnGotFocus(EventArgs e){
			base.OnGotFocus (e);
			lst.Focus();
		}

		protected override void OnActivated(EventArgs e){
			base.OnActivated (e);
			if (pCbo.DropDownWidth == -1) this.Width = pCbo.Width;
			else this.Width = pCbo.DropDownWidth;
			lst.Focus ();
		}
		#endregion Overrides

		#region Internal Methods
		internal void SetFocus(){
			lst.Focus();
		}
		internal void ResetDataSource(){
			// Clearing DataSource first makes the ListBox rebind to Items, even when the same
			// collection is assigned again.
			lst.DataSource = null;
			lst.DataSource = pCbo.Items;
		}
		internal void SetItem(int Pos){
			// A position at or beyond the item count is ignored and leaves the selection
			// unchanged.
			if (Pos < lst.Items.Count)
				lst.SelectedIndex = Pos;
		}
		#endregion Internal Methods

		#region Dispose
		protected override void Dispose(bool disposing){
			if (disposing)
				if (components != null)
					components.Dispose();

			base.Dispose(disposing);
		}
		#endregion Dispose

		#region Windows Form Designer generated code
		private void InitializeComponent(){
			this.lst = new System.Windows.Forms.ListBox();
			this.SuspendLayout();

			// lst
			this.lst.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lst.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lst.IntegralHeight = false;
			this.lst.Location = new System.Drawing.Point(0, 0);
			this.lst.Name = "lst";
			this.lst.Size = new System.Drawing.Size(292, 194);
			this.lst.TabIndex = 0;
			this.lst.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.lst_KeyPress);

			// frmDropDownList
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(292, 194);
			this.ControlBox = false;
			this.Controls.AddRange(new System.Windows.Forms.Control[] { this.lst});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "frmDropDownList";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "frmDropDownList";
			this.Leave += new System.EventHandler(this.frmDropDownList_Leave);
			this.Deactivate += new System.EventHandler(this.frmDropDownList_Deactivate);
			this.ResumeLayout(false);

		}
		#endregion

		#region Events
		/// <summary>
		/// SelectedValue is cast to ComboItem, so each bound item has to be a ComboItem; its Key,
		/// not its display text, becomes the combo's Value.
		/// </summary>
		private void lst_Click(object sender, EventArgs e){
			if (lst.SelectedItem != null)
				pCbo.Value = ((ComboItem)lst.SelectedValue).Key;
		}

		private void lst_KeyPress(object sender, KeyPressEventArgs e){
			// Enter is handled the same way as a click.
			if (e.KeyChar == '\r')
				lst_Click (sender, EventArgs.Empty);
		}
		
		private void frmDropDownList_Deactivate(object sender, EventArgs e){}
		private void frmDropDownList_Leave(object sender, EventArgs e){}
		#endregion Events
	}
}
