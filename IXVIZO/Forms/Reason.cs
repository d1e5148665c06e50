/*
 * Modal prompt that collects a free-text reason. OK is enabled while the raw text is longer than
 * five characters. On OK, the text is trimmed, stripped of line breaks and checked again, and only
 * then are Cancel and ReasonString set for the caller.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace IXVIZO.Forms {
	public class Reason : Back {
		private System.Windows.Forms.TextBox ReasonTextBox;
		private System.Windows.Forms.Label ReasonLabel;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		private System.ComponentModel.Container components = null;
		private string mReasonString = "";
		private string mDescriptionString = "";
		/// <summary>
		/// Starts true, so closing the window any way other than a valid OK reports a cancel.
		/// </summary>
		private bool mCancel = true;
		
		public string ReasonString {
			get {return mReasonString;}
		}
		
		public bool Cancel {
			get {return mCancel;}
		}
		
		public Reason() {
			InitializeComponent();
			mDescriptionString = "Please enter a reason";
			ReasonLabel.Text = mDescriptionString;
			buttonOK.Enabled = false;
		}
		
		/// <summary>
		/// Example: "abc\r\nde" has length 7 and enables OK; after stripping it becomes "abcde",
		/// length 5, so the OK click fails.
		/// </summary>
		private bool checkReason(bool doTrims) {
			if (doTrims) {
				// Writing Text raises TextChanged, which recomputes the OK button state from the
				// cleaned text.
				ReasonTextBox.Text = ReasonTextBox.Text.Trim();
				ReasonTextBox.Text = ReasonTextBox.Text.Replace("\n","");
				ReasonTextBox.Text = ReasonTextBox.Text.Replace("\r","");
			}
			return (ReasonTextBox.Text.Length > 5);
		}
		
		private void ReasonTextBox_TextChanged(object sender, System.EventArgs e) {
			buttonOK.Enabled = checkReason(false);
		}
		
		private void buttonOK_Click(object sender, System.EventArgs e) {
			if (checkReason(true)) {
				mCancel = false;
				// ReasonString stays empty unless this path runs.
				mReasonString = ReasonTextBox.Text;
				this.Close();
			} else {
				MessageBox.Show(this,"Please\tenter a valid reason","Lordalia",MessageBoxButtons.OK,MessageBoxIcon.Hand);
				ReasonTextBox.Focus();
				return;
			}
		}
		
		private void buttonCancel_Click(object sender, System.EventArgs e) {
			mCancel = true;
			this.Close();
		}
		
		#region Windows Form Designer generated code
		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}
		
		private void InitializeComponent() {
			this.ReasonTextBox = new System.Windows.Forms.TextBox();
			this.ReasonLabel = new System.Windows.Forms.Label();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			this.ReasonTextBox.Location = new System.Drawing.Point(7, 39);
			this.ReasonTextBox.Multiline = true;
			this.ReasonTextBox.Name = "ReasonTextBox";
			this.ReasonTextBox.Size = new System.Drawing.Size(470, 90);
			this.ReasonTextBox.TabIndex = 12;
			this.ReasonTextBox.TextChanged += new System.EventHandler(this.ReasonTextBox_TextChanged);
			this.ReasonLabel.ForeColor = System.Drawing.Color.Black;
			this.ReasonLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.ReasonLabel.Location = new System.Drawing.Point(12, 9);
			this.ReasonLabel.Name = "ReasonLabel";
			this.ReasonLabel.Size = new System.Drawing.Size(465, 23);
			this.ReasonLabel.TabIndex = 13;
			this.ReasonLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.buttonOK.ForeColor = System.Drawing.Color.Black;
			this.buttonOK.Location = new System.Drawing.Point(321, 141);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(75, 23);
			this.buttonOK.TabIndex = 14;
			this.buttonOK.Text = "OK";
			this.buttonOK.UseVisualStyleBackColor = true;
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			this.buttonCancel.ForeColor = System.Drawing.Color.Black;
			this.buttonCancel.Location = new System.Drawing.Point(402, 141);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 23);
			this.buttonCancel.TabIndex = 15;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.ClientSize = new System.Drawing.Size(492, 176);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.ReasonTextBox);
			this.Controls.Add(this.ReasonLabel);
			this.ForeColor = System.Drawing.Color.White;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "Reason";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Cancel Reason";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
