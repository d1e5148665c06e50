/*
 * Hosts a ColorPicker control that fills a fixed dialog with no control box. When the picker
 * raises ColorSelected, the chosen color is written into the owning ColorCombo and focus goes back
 * to that combo.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.ComponentModel;
using System.Windows.Forms;
namespace Caltanex.Forms{
	/// <summary>
	/// Summary description for frmColorDropDown.
	/// </summary>
	internal class frmColorDropDown : System.Windows.Forms.Form{
		private ColorCombo pCbo;

		private System.ComponentModel.Container components = null;
		private ColorPicker cp;

		public frmColorDropDown(ColorCombo pCbo){
			InitializeComponent();
			this.pCbo = pCbo;
		}

		protected override void Dispose(bool disposing){
			if (disposing)
				if (components != null)
					components.Dispose();

			base.Dispose(disposing);
		}
		#region Windows Form Designer generated code
		private void InitializeComponent(){
			this.cp = new ColorPicker();
			this.SuspendLayout();

			// cp
			this.cp.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.cp.Color = System.Drawing.Color.Black;
			this.cp.Dock = System.Windows.Forms.DockStyle.Fill;
			this.cp.ForeColor = System.Drawing.Color.White;
			this.cp.Location = new System.Drawing.Point(0, 0);
			this.cp.Name = "cp";
			this.cp.Size = new System.Drawing.Size(164, 215);
			this.cp.TabIndex = 0;
			this.cp.Value = System.Drawing.Color.Black;
			this.cp.ColorSelected += new System.EventHandler(this.cp_ColorSelected);

			// frmColorDropDown
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.ClientSize = new System.Drawing.Size(164, 215);
			this.ControlBox = false;
			this.Controls.AddRange(new System.Windows.Forms.Control[] { this.cp});
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "frmColorDropDown";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Deactivate += new System.EventHandler(this.frmColorDropDown_Deactivate);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Reads straight from the picker, so it shows the picker's current color even before any
		/// selection is made; it starts as Black.
		/// </summary>
		internal System.Drawing.Color Color{get{return cp.Color;}}

		/// <summary>
		/// Pushes the picked color into the combo first, then refocuses the combo so it is the
		/// active control after a pick.
		/// </summary>
		private void cp_ColorSelected(object sender, System.EventArgs e){
			pCbo.Color = cp.Color;
			pCbo.Focus();
		}
		
		private void frmColorDropDown_Deactivate(object sender, System.EventArgs e){}
	}
}
