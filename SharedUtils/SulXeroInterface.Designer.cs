using System.Windows.Forms;
using JalvaVel;

namespace SharedUtils 
{
	partial class SulXeroInterface : FormTemplate
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

        private WebBrowser WebBrowserXero;
        private Button buttonClose;
        
		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
            this.WebBrowserXero = new System.Windows.Forms.WebBrowser();
            this.buttonClose = new System.Windows.Forms.Button();

            this.SuspendLayout();

            this.WebBrowserXero.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            this.WebBrowserXero.Location = new System.Drawing.Point(12, 12);
            this.WebBrowserXero.MaximumSize = new System.Drawing.Size(992, 677);
            this.WebBrowserXero.Name = "WebBrowserXero";
            this.WebBrowserXero.Size = new System.Drawing.Size(992, 677);
            this.WebBrowserXero.TabIndex = 13;
            this.WebBrowserXero.Navigated += new System.Windows.Forms.WebBrowserNavigatedEventHandler(this.WebBrowserXero_Navigated);

            this.buttonClose.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            this.buttonClose.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonClose.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.buttonClose.Location = new System.Drawing.Point(924, 700);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(80, 25);
            this.buttonClose.TabIndex = 26;
            this.buttonClose.Text = "Close";
            this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);

            this.AutoScaleDimensions = new System.Drawing.SizeF(6.0F, 13.0F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1016, 737);
            this.Controls.Add(this.buttonClose);
            this.Controls.Add(this.WebBrowserXero);
            this.MaximumSize = new System.Drawing.Size(1024, 768);
            this.Name = "SulXeroInterface";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Xero Interface";

            this.ResumeLayout(false);
		}
	}
}
