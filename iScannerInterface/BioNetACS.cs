/*
 * A Windows Forms control that drives a USB fingerprint scanner through the BioNetACSLib wrapper.
 * It captures images, extracts and compares features, and runs enrollment, raising events before
 * and after each capture and around each enrollment. Enroll fills up to six shared image slots and
 * six feature slots through the private _Capture polling loop. Callers then read the results back,
 * with one-based indices, as copies. Two static flags, shared by every instance, decide whether
 * the capture loop drives the LEDs and the touch sensor.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Diagnostics;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace iScannerInterface
{
	public partial class BioNetACS : UserControl, IBioNetACS
	{
		private System.Windows.Forms.PictureBox pbImage;

		/// <summary>
		/// CaptureImage reuses this one buffer on every call, so each later capture overwrites the
		/// array that earlier calls returned.
		/// </summary>
		private byte[] image = new byte[BioNetACSLib.BioNetACSDLL._GetImgSize()];
		private byte[] feat = new byte[BioNetACSLib.BioNetACSDLL._GetFeatSize()];
		private int enrollImageCount = 0;
		private int enrollFeatCount = 0;
		private int enrollResult = 0;
		
		private Bitmap m_bmp;
		private byte[][] FingerImage = null;
		private byte[][] FingerFeat = null;
		private byte[,,] buf;
		/// <summary>
		/// These static flags are set through _LEDChkBox and _SensorChkBox and are read by
		/// _Capture. Because they are static, one call affects every instance.
		/// </summary>
		private static bool m_ChkBox_for_LED;
        public CheckBox ChkSensor;
        public CheckBox ChkBox_for_LED;
        private static bool m_ChkSensor;


		public static void _LEDChkBox(bool status)
		{
			m_ChkBox_for_LED = status;
		}

        public static void _SensorChkBox(bool status)
        {
            m_ChkSensor = status;
        }

		#region IBioNetACS Members
        private System.ComponentModel.Container components = null;

        const int MAX_IMAGE=6;
        const int MAX_FEATURE=6;

		/// <summary>
		/// Initializes the algorithm once per instance, then allocates MAX_IMAGE image slots and
		/// MAX_FEATURE feature slots. Enroll fills these slots, and GetImage and GetFeat read them.
		/// </summary>
		public BioNetACS()
		{
			InitializeComponent();
            this.SetStyle(System.Windows.Forms.ControlStyles.ResizeRedraw, true);

			buf = new byte[BioNetACSLib.BioNetACSDLL._GetImgWidth(), BioNetACSLib.BioNetACSDLL._GetImgHeight(), 3];

			BioNetACSLib.BioNetACSDLL._AlgoInit();

			FingerImage = new byte[MAX_IMAGE][];
			for(int i = 0; i < MAX_IMAGE; i++)
			{
				FingerImage[i] = new byte[BioNetACSLib.BioNetACSDLL._GetImgSize()];
			}

			FingerFeat = new byte[MAX_FEATURE][];
			for(int i = 0; i < MAX_FEATURE; i++)
			{
				FingerFeat[i] = new byte[BioNetACSLib.BioNetACSDLL._GetFeatSize()];
			}
		}

		#region Events
		public event Event_CaptureStart CaptureStart;
		public event Event_EnrollStart EnrollStart;
		public event Event_EnrollEnd EnrollEnd;
		public event Event_CaptureEnd CaptureEnd;
		#endregion
			
		#region Fire Events
		public void Fire_CaptureStart(int beginIndex)
		{
			if(CaptureStart!=null)
			{
				CaptureStart(beginIndex);
			}
		}

		public void Fire_EnrollStart()
		{
			if(EnrollStart!=null)
			{
				EnrollStart();
			}		
		}

		public void Fire_EnrollEnd(int captureImageCount, int resultFeatureCount)
		{
			if(EnrollEnd!=null)
			{
				EnrollEnd(captureImageCount,resultFeatureCount);
			}		
		}

		public void Fire_CaptureEnd(int index, byte[] tmpImage)
		{
			if(CaptureEnd!=null)
			{
				CaptureEnd(index,tmpImage);
			}								
		}
		#endregion

		public byte[] CaptureImage()
		{
            _Capture(image, 0, 0);               
			return image;
		}

		public int GetEnrollImageCount()
		{
			return enrollImageCount;
		}
		public int GetEnrollFeatCount()
		{
			return enrollFeatCount;
		}
		public int GetEnrollResult()
		{
			return enrollResult;
		}

		/// <summary>
		/// The index is one-based, so index 1 reads FingerImage[0]. The caller gets a copy, so
		/// changing it leaves the stored slot untouched. If the copy throws, an error box is shown
		/// and a zero-filled array is returned.
		/// </summary>
		public byte[] GetImage(int index)
		{
			byte[] imageCopy = new byte[BioNetACSLib.BioNetACSDLL._GetImgSize()];
			try
			{	
				Array.Copy(FingerImage[index-1],0, imageCopy, 0, BioNetACSLib.BioNetACSDLL._GetImgSize());
			}
			catch(System.Exception ex)
			{
				Trace.WriteLine(ex);
				MessageBox.Show(ex.Message, "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			return imageCopy;
		}

		/// <summary>
		/// Works the same way as GetImage, but over FingerFeat. On failure it returns a zero-filled
		/// feature array.
		/// </summary>
		public byte[] GetFeat(int index)
		{
			byte[] featureCopy = new byte[BioNetACSLib.BioNetACSDLL._GetFeatSize()];
			try
			{	
				Array.Copy(FingerFeat[index-1],0, featureCopy, 0, BioNetACSLib.BioNetACSDLL._GetFeatSize());
			}
			catch(System.Exception ex)
			{
				Trace.WriteLine(ex);
				MessageBox.Show(ex.Message, "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			return featureCopy;
		}

		public void SetSecurityLevel(int newSecurityLevel)
		{
			BioNetACSLib.BioNetACSDLL._PutSecurityLevel(newSecurityLevel);
		}

		public int CompareFeature9052vs9052(byte[] pOne9052, byte[] pTwo9052)
		{
			return BioNetACSLib.BioNetACSDLL._CompareFt9052vs9052(pOne9052, pTwo9052);
		}

		public byte[] ExtractFeatures(byte[] pImg)
		{
			// If _ExtractFt throws, this freshly allocated, zero-filled buffer is returned
			// unchanged.
			byte[] feature = new byte[BioNetACSLib.BioNetACSDLL._GetFeatSize()];
			try
			{	
				BioNetACSLib.BioNetACSDLL._ExtractFt(pImg, feature);
			}
			catch(System.Exception ex)
			{
				Trace.WriteLine(ex);
				MessageBox.Show(ex.Message, "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			return feature;
		}

		/// <summary>
		/// The counters are reset first, so any path that does not set them reports zero images and
		/// zero features in EnrollEnd.
		/// </summary>
		public int Enroll()
		{
			enrollImageCount = 0;
			enrollFeatCount = 0;
			enrollResult = 0;

			byte[][] Temp = new byte[2][];
			for(int i=0;i<2;i++)
			{
				Temp[i] = new byte[BioNetACSLib.BioNetACSDLL._GetFeatSize()];
			}		
			
			Fire_EnrollStart();
			for(int i=0;i<3;i++)
			{
				try
				{					
					// Capture failures are swallowed here, so enrollment goes on with whatever the
					// slot already holds.
					_Capture(FingerImage[i], i, 2);
				}
				catch
				{}
			}

			enrollResult = BioNetACSLib.BioNetACSDLL._Enroll_SingleTemplate(FingerImage[0], FingerImage[1], FingerImage[2], FingerFeat[0], FingerFeat[1], FingerFeat[2], Temp[0]);			
			// A result of -1 sends enrollment into a second round: three more images go into slots
			// 3 to 5, and the multi-template call runs on them.
			if(enrollResult == -1)
			{
				for(int i=3;i<6;i++)
				{					
					_Capture(FingerImage[i], i, 5);
				}
				
				enrollResult = BioNetACSLib.BioNetACSDLL._Enroll_MultiTemplate(FingerFeat[0], FingerFeat[1], FingerFeat[2], FingerImage[3], FingerImage[4], FingerImage[5], Temp[0], Temp[1]);
				if(enrollResult > 0)
				{
					int firstIndex = 0;
					int secondIndex = 0;
					// A positive result packs two one-based slot numbers as tens and units. For
					// example, 23 gives firstIndex 1 and secondIndex 2, so Temp[0] goes to
					// FingerFeat[1] and Temp[1] goes to FingerFeat[2].
					firstIndex = enrollResult/10;
					secondIndex = enrollResult%10;
					enrollImageCount = 2;
					enrollFeatCount = 2;
					firstIndex--;
					secondIndex--;
					Array.Copy(Temp[0], 0, FingerFeat[firstIndex], 0, FingerFeat[0].Length);
					Array.Copy(Temp[1], 0, FingerFeat[secondIndex], 0, FingerFeat[0].Length);
				}
			}
			else if(enrollResult > 0)
			{
				// A positive single-template result is a one-based slot number. For example, 2
				// stores Temp[0] in FingerFeat[1].
				Array.Copy(Temp[0], 0, FingerFeat[enrollResult-1], 0, FingerFeat[0].Length);
				enrollImageCount = 3;
				enrollFeatCount = 1;
			}
			else
			{
				enrollImageCount = 0;
				enrollFeatCount = 0;
			}
				
			Fire_EnrollEnd(enrollImageCount, enrollFeatCount);
			return enrollResult;
		}

		public bool IsFingerOnSensor()
		{
			bool retVal = true;
			int nRet = 0;
			// This check needs an open result of exactly 1, while _Capture accepts any nonzero
			// value. The image goes into a throwaway buffer, and only a status of 0 means no
			// finger. The device is closed on both paths.
			if(BioNetACSLib.BioNetACSDLL._OpenNetAccessDevice() == 1)
			{
				nRet=BioNetACSLib.BioNetACSDLL._GetNetAccessImage(new byte[BioNetACSLib.BioNetACSDLL._GetImgSize()]);
					
				if(nRet == 0)
				{
					retVal = false;
				}
			}
			else
				retVal = false;
			
			BioNetACSLib.BioNetACSDLL._CloseNetAccessDevice();
			return retVal;        
		}

		#endregion

		/// <summary>
		/// currentIndex is passed to CaptureStart and CaptureEnd. If the device status is not 1, an
		/// error box is shown and neither event fires.
		/// </summary>
		private void _Capture(byte[] Image, int currentIndex, int lastIndex)
		{
            bool picFlag = true;
            
            if (BioNetACSLib.BioNetACSDLL._GetDeviceStatus() != 1)
            {
				MessageBox.Show("Failed to connect to USB scanner.", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Error);				
				return;
			}

			Fire_CaptureStart(currentIndex);			
			if(BioNetACSLib.BioNetACSDLL._OpenNetAccessDevice() != 0)
			{
				if(m_ChkSensor)
					BioNetACSLib.BioNetACSDLL._ControlTOUCH(true);

				// Polls the scanner until a status above 1 arrives. Each frame is handed to
				// _LoadImage, and DoEvents keeps the form responsive while it waits.
				while(picFlag)
				{
					if(m_ChkBox_for_LED)
					{
						if(!picFlag)
							BioNetACSLib.BioNetACSDLL._ControlLED(false, false, true);
						else
							BioNetACSLib.BioNetACSDLL._ControlLED(false, false, false);
					}
					//Detect finger
					int nStatus = BioNetACSLib.BioNetACSDLL._GetNetAccessImage(Image);

					_LoadImage(Image);

                    // A status of -1 ends the capture. The LEDs and the touch sensor are switched
                    // off, the device is closed, and CaptureEnd is not fired.
                    if (nStatus == -1)
					{						
						if(m_ChkBox_for_LED)
						{
							BioNetACSLib.BioNetACSDLL._ControlLED(false, false, false);
						}
						BioNetACSLib.BioNetACSDLL._ControlTOUCH(false);
						BioNetACSLib.BioNetACSDLL._CloseNetAccessDevice();

                        return;
					}

					if(nStatus > 1)
						break;
                    System.Windows.Forms.Application.DoEvents();
				}

				// After a successful frame, the LED call sets the middle flag, touch is switched
				// off, and the device is closed before CaptureEnd reports the filled buffer.
				if(m_ChkBox_for_LED)
				{
					BioNetACSLib.BioNetACSDLL._ControlLED(false, true, false);
				}
				BioNetACSLib.BioNetACSDLL._ControlTOUCH(false);
            }
            else
            {
                // A device that does not open captures nothing: it is closed and, as for a status
                // of -1, CaptureEnd is not fired.
                BioNetACSLib.BioNetACSDLL._CloseNetAccessDevice();
                return;
            }

            BioNetACSLib.BioNetACSDLL._CloseNetAccessDevice();

            Cursor.Current = System.Windows.Forms.Cursors.Default;
            Fire_CaptureEnd(currentIndex, Image);
        }

        public void SaveImage()
        {
        }

		/// <summary>
		/// m_bmp is disposed on both the disposing and finalizer paths. Designer components are
		/// disposed only when disposing is true.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if ( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			if(m_bmp != null)
				m_bmp.Dispose();
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.pbImage = new System.Windows.Forms.PictureBox();
            this.ChkSensor = new System.Windows.Forms.CheckBox();
            this.ChkBox_for_LED = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.pbImage)).BeginInit();
            this.SuspendLayout();
            // 
            // pbImage
            // 
            this.pbImage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pbImage.Location = new System.Drawing.Point(0, 0);
            this.pbImage.Name = "pbImage";
            this.pbImage.Size = new System.Drawing.Size(264, 352);
            this.pbImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbImage.TabIndex = 0;
            this.pbImage.TabStop = false;
            this.pbImage.Click += new System.EventHandler(this.pbImage_Click);
            // 
            // ChkSensor
            // 
            this.ChkSensor.AutoSize = true;
            this.ChkSensor.Location = new System.Drawing.Point(3, 331);
            this.ChkSensor.Name = "ChkSensor";
            this.ChkSensor.Size = new System.Drawing.Size(115, 17);
            this.ChkSensor.TabIndex = 29;
            this.ChkSensor.Text = "Use Touch Sensor";
            this.ChkSensor.UseVisualStyleBackColor = true;
            this.ChkSensor.Visible = false;
            // 
            // ChkBox_for_LED
            // 
            this.ChkBox_for_LED.AutoSize = true;
            this.ChkBox_for_LED.Checked = true;
            this.ChkBox_for_LED.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ChkBox_for_LED.Location = new System.Drawing.Point(3, 307);
            this.ChkBox_for_LED.Name = "ChkBox_for_LED";
            this.ChkBox_for_LED.Size = new System.Drawing.Size(74, 17);
            this.ChkBox_for_LED.TabIndex = 28;
            this.ChkBox_for_LED.Text = "Use LEDs";
            this.ChkBox_for_LED.UseVisualStyleBackColor = true;
            this.ChkBox_for_LED.Visible = false;
            // 
            // BioNetACS
            // 
            this.Controls.Add(this.ChkSensor);
            this.Controls.Add(this.ChkBox_for_LED);
            this.Controls.Add(this.pbImage);
            this.Name = "BioNetACS";
            this.Size = new System.Drawing.Size(264, 352);
            this.Load += new System.EventHandler(this.BioNetACS_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pbImage)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		

        #endregion

        private void pbImage_Click(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Shows a zero-filled image buffer when the control first loads.
        /// </summary>
        private void BioNetACS_Load(object sender, System.EventArgs e)
        {
            _LoadImage(new byte[BioNetACSLib.BioNetACSDLL._GetImgSize()]);
        }	
        
	}
}
