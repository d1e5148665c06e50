/*
 * Edits a support area's name and currency. The constructor loads the area through LANBERIX,
 * deserializes it, and binds both text boxes to its Name and Currency properties, so typing
 * updates the object directly. save rejects blank fields, then serializes the same object and
 * sends it back. On success it refreshes the shared support area cache, and the OK button closes
 * the form only when save succeeds.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

namespace IXVIZO.Forms {
	public class SupportAreaForm : Back {
		private LanteLio.SupportArea mSupportArea;
		private System.Windows.Forms.Button CloseButton;
		private System.Windows.Forms.TextBox AreaTextBox;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button OKCloseButton;
		private System.Windows.Forms.TextBox currencyTextbox;
		private System.Windows.Forms.Label currencyLabel;
		private System.ComponentModel.Container components = null;

		public SupportAreaForm(int pSupportAreaID) {
			InitializeComponent();
			DoubleBuffered = true;
			byte[] lSupportAreaData;
			if (Classes.Base.LANBERIX.LoadSupportArea(pSupportAreaID,out lSupportAreaData)) {
				MemoryStream lMemoryStream = new MemoryStream(lSupportAreaData);
				BinaryFormatter lDoubleFormatter = new BinaryFormatter();
				mSupportArea = (LanteLio.SupportArea)lDoubleFormatter.Deserialize(lMemoryStream);
				lMemoryStream.Close();
			}
			// Data binding writes text box edits into mSupportArea, which is the object save
			// serializes.
			AreaTextBox.DataBindings.Add("Text",mSupportArea,"Name");
			currencyTextbox.DataBindings.Add("Text",mSupportArea,"Currency");
			AreaTextBox.Focus();
			// The later Focus and SelectAll calls win, so the currency box ends up focused with
			// its text selected.
			currencyTextbox.Focus();
			AreaTextBox.SelectAll();
			currencyTextbox.SelectAll();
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
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SupportAreaForm));
			this.CloseButton = new System.Windows.Forms.Button();
			this.AreaTextBox = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.OKCloseButton = new System.Windows.Forms.Button();
			this.currencyTextbox = new System.Windows.Forms.TextBox();
			this.currencyLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// CloseButton
			// 
			resources.ApplyResources(this.CloseButton, "CloseButton");
			this.CloseButton.ForeColor = System.Drawing.Color.Black;
			this.CloseButton.Name = "CloseButton";
			this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
			// 
			// AreaTextBox
			// 
			this.AreaTextBox.BackColor = System.Drawing.Color.DodgerBlue;
			resources.ApplyResources(this.AreaTextBox, "AreaTextBox");
			this.AreaTextBox.Name = "AreaTextBox";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.BackColor = System.Drawing.Color.Transparent;
			this.label2.ForeColor = System.Drawing.Color.White;
			this.label2.Name = "label2";
			// 
			// OKCloseButton
			// 
			resources.ApplyResources(this.OKCloseButton, "OKCloseButton");
			this.OKCloseButton.ForeColor = System.Drawing.Color.Black;
			this.OKCloseButton.Name = "OKCloseButton";
			this.OKCloseButton.Click += new System.EventHandler(this.OKCloseButton_Click);
			// 
			// currencyTextbox
			// 
			this.currencyTextbox.BackColor = System.Drawing.Color.DodgerBlue;
			resources.ApplyResources(this.currencyTextbox, "currencyTextbox");
			this.currencyTextbox.Name = "currencyTextbox";
			// 
			// currencyLabel
			// 
			resources.ApplyResources(this.currencyLabel, "currencyLabel");
			this.currencyLabel.BackColor = System.Drawing.Color.Transparent;
			this.currencyLabel.ForeColor = System.Drawing.Color.White;
			this.currencyLabel.Name = "currencyLabel";
			// 
			// SupportAreaForm
			// 
			resources.ApplyResources(this, "$this");
			this.ControlBox = false;
			this.Controls.Add(this.currencyLabel);
			this.Controls.Add(this.currencyTextbox);
			this.Controls.Add(this.OKCloseButton);
			this.Controls.Add(this.AreaTextBox);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.CloseButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SupportAreaForm";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		bool save() {
			// Whitespace-only input counts as empty; the first failing field gets focus and
			// selection.
			if (AreaTextBox.Text.Trim().Length<=0) {
				MessageBox.Show(this,"You must specify the Name !","Area Error",MessageBoxButtons.OK,MessageBoxIcon.Asterisk);
				AreaTextBox.Focus();
				AreaTextBox.SelectAll();
				return false;
			}
			if (currencyTextbox.Text.Trim().Length <= 0) {
				MessageBox.Show(this, "You must specify a currency !", "Area Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				currencyTextbox.Focus();
				currencyTextbox.SelectAll();
				return false;
			}
			MemoryStream lSupportAreaDataStream = new MemoryStream();
			BinaryFormatter lBinaryFormatter = new BinaryFormatter();
			lBinaryFormatter.Serialize(lSupportAreaDataStream,mSupportArea);
			lSupportAreaDataStream.Close();
			// MemoryStream.ToArray still returns the written bytes after Close.
			byte[] lData = lSupportAreaDataStream.ToArray();
			if (Classes.Base.LANBERIX.SaveSupportArea(lData)) {
				MessageBox.Show(this,"The support area was saved successfully !","Lordalia",MessageBoxButtons.OK,MessageBoxIcon.Asterisk);
				// Reloads the shared support area cache so other views pick up the saved values.
				Classes.Base.LoadSupportAreasCache();				
				return true;
			} else {
				MessageBox.Show(this,"The support area could not be saved !","Lordalia",MessageBoxButtons.OK,MessageBoxIcon.Asterisk);
				return false;
			}
		}

		private void CloseButton_Click(object sender, System.EventArgs e) {
			this.Close();
		}

		private void OKCloseButton_Click(object sender, System.EventArgs e) {
			// A failed save has already shown its message, so the form simply stays open.
			if (save()) {
				this.Close();
			} else {
				return;
			}
		}
	}
}
