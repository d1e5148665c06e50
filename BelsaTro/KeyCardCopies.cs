/*
 * Shows a fixed-size dialog whose spinner allows 1 to 10, with Enter pressing OK through
 * AcceptButton; OK copies the spinner's value into Copies, sets DialogResult.OK and closes the
 * form.
 */
using System;
using System.Windows.Forms;

namespace BelsaTro
{
	/// <summary>
	/// Asks how many key cards to cut for the guest. Copies stays 1 unless the clerk confirms
	/// another number with OK.
	/// </summary>
	public class KeyCardCopies : Form
	{
		private System.Windows.Forms.Label CopiesLabel;
		private System.Windows.Forms.NumericUpDown CopiesUpDown;
		private System.Windows.Forms.Button OKButton;

		public int Copies = 1;

		public KeyCardCopies()
		{
			InitializeComponent();
		}

		private void OKButton_Click(object sender, EventArgs e)
		{
			Copies = (int)CopiesUpDown.Value;
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.CopiesLabel = new System.Windows.Forms.Label();
			this.CopiesUpDown = new System.Windows.Forms.NumericUpDown();
			this.OKButton = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.CopiesUpDown)).BeginInit();
			this.SuspendLayout();
			// 
			// CopiesLabel
			// 
			this.CopiesLabel.Location = new System.Drawing.Point(12, 14);
			this.CopiesLabel.Name = "CopiesLabel";
			this.CopiesLabel.Size = new System.Drawing.Size(130, 20);
			this.CopiesLabel.Text = "Number of key cards";
			// 
			// CopiesUpDown
			// 
			this.CopiesUpDown.Location = new System.Drawing.Point(148, 12);
			this.CopiesUpDown.Minimum = 1;
			this.CopiesUpDown.Maximum = 10;
			this.CopiesUpDown.Value = 1;
			this.CopiesUpDown.Name = "CopiesUpDown";
			this.CopiesUpDown.Size = new System.Drawing.Size(60, 20);
			this.CopiesUpDown.TabIndex = 0;
			// 
			// OKButton
			// 
			this.OKButton.Location = new System.Drawing.Point(133, 44);
			this.OKButton.Name = "OKButton";
			this.OKButton.Size = new System.Drawing.Size(75, 23);
			this.OKButton.TabIndex = 1;
			this.OKButton.Text = "OK";
			this.OKButton.Click += new System.EventHandler(this.OKButton_Click);
			// 
			// KeyCardCopies
			// 
			this.AcceptButton = this.OKButton;
			this.ClientSize = new System.Drawing.Size(220, 78);
			this.Controls.Add(this.CopiesLabel);
			this.Controls.Add(this.CopiesUpDown);
			this.Controls.Add(this.OKButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "KeyCardCopies";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Key Cards";
			((System.ComponentModel.ISupportInitialize)(this.CopiesUpDown)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion
	}
}
