/*
 * Shows a modal wait box with a looping progress bar on its own background thread while the
 * creating thread carries on. The constructor starts a thread that calls ShowDialog, so the form's
 * window and message loop belong to that thread. changeLabel and kill marshal onto that thread
 * with Invoke when called from elsewhere. The Load handler sizes the bar's bitmap, starts the 20
 * ms timer that redraws it, and then signals mLoaded, which kill waits on before closing.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace JalvaVel
{
	public class SulWaitDiag : FormTemplate
	{
		private System.Windows.Forms.Label PromptLabel;
		private System.Windows.Forms.Timer timer1;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.PictureBox pictureBox1;
		private double pbUnit;
		private int mWidth;
		private int mHeight;
		private int mComplete;
		private Bitmap bmp;
		private Graphics g;

		public string PromptLabelText {get {return (PromptLabel.Text != null ? PromptLabel.Text : "");}}
		System.Windows.Forms.Timer t = new System.Windows.Forms.Timer();
		// kill() before the dialog's thread shows it leaves it unshown; once it is being shown, kill() waits until its
		// window is made and closes it on the dialog's thread.
		private readonly System.Threading.ManualResetEvent mLoaded = new System.Threading.ManualResetEvent(false);
		/// <summary>
		/// These flags are read and written only inside lock(mLoaded), so ShowForm and kill agree
		/// on whether ShowDialog has been reached.
		/// </summary>
		private bool mKilled, mShowing;
		public SulWaitDiag(string pText, string pHeaderText)
		{
			InitializeComponent();
			this.Text =  string.IsNullOrEmpty(pHeaderText) ? "Semper" : pHeaderText;
			PromptLabel.Text = pText;
			System.Threading.Thread showFormThread = new System.Threading.Thread( new System.Threading.ThreadStart(ShowForm) );
			showFormThread.IsBackground = true;
			showFormThread.Start();
			Application.DoEvents();
		}

		private void ShowForm()
		{
			lock (mLoaded) { if (mKilled) return; mShowing = true; }
			this.ShowDialog();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.PromptLabel = new System.Windows.Forms.Label();
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.SuspendLayout();
			// 
			// PromptLabel
			// 
			this.PromptLabel.BackColor = System.Drawing.Color.White;
			this.PromptLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.PromptLabel.Location = new System.Drawing.Point(40, 9);
			this.PromptLabel.Name = "PromptLabel";
			this.PromptLabel.Size = new System.Drawing.Size(224, 60);
			this.PromptLabel.TabIndex = 0;
			this.PromptLabel.Text = "label";
			this.PromptLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// timer1
			// 
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			// 
			// pictureBox1
			// 
			this.pictureBox1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pictureBox1.Location = new System.Drawing.Point(13, 84);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(279, 25);
			this.pictureBox1.TabIndex = 2;
			this.pictureBox1.TabStop = false;
			// 
			// SulWaitDiag
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(306, 117);
			this.ControlBox = false;
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.PromptLabel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Location = new System.Drawing.Point(250, 250);
			this.MinimizeBox = false;
			this.Name = "SulWaitDiag";
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "SulWaitDiag";
			this.TopMost = true;
			this.Load += new System.EventHandler(this.SulWaitDiag_Load);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
		public void changeLabel(string pText)
		{
			if (this.InvokeRequired)
			{
				MethodInvoker del = delegate
				{
					PromptLabel.Text = pText;
				};
				Invoke(del);
			}
			else
			{
				PromptLabel.Text = pText;
			}
			Application.DoEvents();
		}

		private void SulWaitDiag_Load(object sender, System.EventArgs e)
		{
			mWidth = pictureBox1.Width;
			mHeight = pictureBox1.Height;
			// Pixels per percent: a 279-pixel box gives 2.79, so at 50 the fill is 139 pixels
			// wide.
			pbUnit = mWidth / 100.0;
			mComplete = 0;
			bmp = new Bitmap(mWidth, mHeight);
			t.Interval = 20;
			t.Tick += new EventHandler(timer1_Tick);
			t.Start();
			mLoaded.Set();
		}
		public void kill()
		{
			lock (mLoaded) { mKilled = true; if (!mShowing) return; }
			// Waits at most 10 seconds for Load; any exception raised while closing is swallowed.
			mLoaded.WaitOne(10000);
			try
			{
				if (this.InvokeRequired)
				{
					MethodInvoker del = delegate
					{
						Close();
					};
					Invoke(del);
				}
				else
				{
					Close();
				}
			}
			catch
			{
			}
		}
		private void timer1_Tick(object sender, EventArgs e)
		{
			g = Graphics.FromImage(bmp);
			g.Clear(Color.LightSkyBlue);
			g.FillRectangle(Brushes.CornflowerBlue, new Rectangle(0, 0, (int)(mComplete * pbUnit), mHeight));
			pictureBox1.Image = bmp;
			mComplete++;
			// The count wraps at 100, so the bar refills from empty about every 2 seconds (100
			// ticks of 20 ms).
			if (mComplete == 100)
			{
				mComplete = 0;
				t.Start();
			}
		}
	}
}
