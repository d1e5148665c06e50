/*
 * Drives a fingerprint scanner through two BioNetACS controls: one enrolls a finger over repeated
 * captures, the other takes a single capture for lookup. Start runs enrollment, while the enroll
 * control's events count captures in m_iCaptureCount, copy each raw image into one of three slots
 * and turn it into a bitmap. The resulting feature is then checked against the cached users by
 * FeatureInDatabase. Results leave through two static events: callerOnReturn1 carries stored
 * images plus the new feature, and callerOnReturn2 carries a matched user ID. Compare runs the
 * same lookup for one capture, and LED_CONTROL_DELAY flashes the device LED when m_ChkLED is set.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using JalvaVel;

namespace SDKSampleCSharp



{
    public class Scan


    {
        /// <summary>
        /// Reset to 0 by EnrollStart and incremented by each CaptureStart, so its value modulo 3
        /// chooses the image slot in CaptureEnd.
        /// </summary>
        int m_iCaptureCount = 0;
        private byte[] m_raw3 = null;

        /// <summary>
        /// Set by FeatureInDatabase to the ID of the first matching user.
        /// </summary>
        public iScannerInterface.BioNetACS bioNetACSIdentify;
        public int userID
        {
            get { return mUserID; }
            set { mUserID = value; }
        }
        iScannerInterface.BioNetACS CHECK = new iScannerInterface.BioNetACS();
        iScannerInterface.BioNetACS bioNetACSEnroll;

        Bitmap m_bmpInitialization;
        byte[] m_raw1;
        byte[] m_raw2;

        Bitmap m_bmp1;
        Bitmap m_bmp2;
        Bitmap m_bmp3;

        byte[] dbImg1;
        byte[] dbImg2;
        byte[] dbImg3;
        private byte[] mFingerprint1 = null;
        Bitmap Image1;
        Bitmap Image2;
        Bitmap Image3;
        public byte[] Fingerprint1
        {
            get { return mFingerprint1; }
            set { mFingerprint1 = value; }
        }

     
        /// <summary>
        /// Both events are static, so every Scan instance raises them to the same subscribers;
        /// these must be attached before Start or Compare runs.
        /// </summary>
        public delegate void OnReturn1(byte[] img1, byte[] img2, byte[] img3);
        public delegate void OnReturn2(int userID);
       

        public static event OnReturn1 callerOnReturn1;
        public static event OnReturn2 callerOnReturn2;

      
    
        const byte RED_LED = 0;
        const byte GREEN_LED = 1;
        const byte BLUE_LED = 2;
        bool m_ChkLED;
        JalvaVel.SulWaitDiag mSplash;
        int mUserID;
        /// <summary>
        /// Buffers are allocated by InitEnroll before any control exists, so CaptureEnd always has
        /// a target for CreateBitmap. The enroll control gets all four events, the identify control
        /// only the two capture events.
        /// </summary>
        public Scan()
        {
            iScannerInterface.BioNetACS._LEDChkBox(m_ChkLED);
            
          

           m_ChkLED =  CHECK.ChkBox_for_LED.Checked;
          
            InitEnroll();
            bioNetACSEnroll = new iScannerInterface.BioNetACS();
            bioNetACSEnroll.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            bioNetACSEnroll.Location = new System.Drawing.Point(152, 145);
            bioNetACSEnroll.Name = "bioNetACSEnroll";
            bioNetACSEnroll.Size = new System.Drawing.Size(101, 121);
            bioNetACSEnroll.CaptureStart += new iScannerInterface.Event_CaptureStart(bioNetACSEnroll_CaptureStart);
            bioNetACSEnroll.EnrollEnd += new iScannerInterface.Event_EnrollEnd(bioNetACSEnroll_EnrollEnd);
            bioNetACSEnroll.EnrollStart += new iScannerInterface.Event_EnrollStart(bioNetACSEnroll_EnrollStart);
            bioNetACSEnroll.CaptureEnd += new iScannerInterface.Event_CaptureEnd(bioNetACSEnroll_CaptureEnd);
           

            bioNetACSEnroll.Show();

            bioNetACSIdentify = new iScannerInterface.BioNetACS();
            bioNetACSIdentify.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            bioNetACSIdentify.Location = new System.Drawing.Point(25, 144);
            bioNetACSIdentify.Name = "bioNetACSIdentify";
            bioNetACSIdentify.Size = new System.Drawing.Size(101, 121);
            bioNetACSIdentify.TabIndex = 15;
            bioNetACSIdentify.CaptureStart += new iScannerInterface.Event_CaptureStart(bioNetACSIdentify_CaptureStart);
            bioNetACSIdentify.CaptureEnd += new iScannerInterface.Event_CaptureEnd(bioNetACSIdentify_CaptureEnd);
        }

         void initialise()
        {
            Scan.callerOnReturn2(0);
        }
        void InitEnroll()
        {
            // Each buffer holds 288 x 352 pixels at 3 bytes per pixel: 101376 x 3 = 304128 bytes,
            // the size CreateBitmap fills.
            m_raw1 = new byte[304128];
            m_raw2 = new byte[304128];
            m_raw3 = new byte[304128];

            if (m_bmpInitialization != null)
                m_bmpInitialization.Dispose();

            // Any earlier bitmap is disposed first, and the new one is painted white one pixel at
            // a time.
            m_bmpInitialization = new Bitmap(288, 352);
            for (int i = 0; i < m_bmpInitialization.Width; i++)
            {
                for (int j = 0; j < m_bmpInitialization.Height; j++)
                {
                    m_bmpInitialization.SetPixel(i, j, Color.FromArgb(255, 255, 255));
                }
            }
        }


        /// <summary>
        /// Enroll blocks while its events fire, so by the time it returns the captures have been
        /// stored in dbImg1..3. A return of 0 is the failure path: subscribers receive three nulls,
        /// a red LED shows if enabled, and the dialog is closed.
        /// </summary>
        public void Start()
        {
         
            mSplash = new JalvaVel.SulWaitDiag("Please Wait", "Lordalia");
            try
            {
                int ret = 0;
                ret = bioNetACSEnroll.Enroll();


                if (ret == 0)
                {

                    mSplash.changeLabel("Fingerprint capture failed, Please retry.");

                   
                    Scan.callerOnReturn1.Invoke(null, null, null);
                    if (m_ChkLED)
                    {
                        LED_CONTROL_DELAY(RED_LED, 1000);
                    }
                   
                    mSplash.kill();
                    return;
                }

                // Exactly three captures gives one message; any other count, such as 4 after an
                // extra scan, gives the other. Both flash green.
                if (m_iCaptureCount == 3)
                {
                    mSplash.changeLabel("Fingerprint capture succeeded.");
                    if (m_ChkLED)
                    {
                        LED_CONTROL_DELAY(GREEN_LED, 1000);
                    }
                }
                else
                {
                    mSplash.changeLabel("Fingerprint capture enrollment succeeded.");
                    if (m_ChkLED)
                    {
                        LED_CONTROL_DELAY(GREEN_LED, 1000);
                    }
                }

       

                int featureIndex = 0;
                // Only the remainder selects the feature; for example a return of 7 reads feature
                // index 1.
                featureIndex = ret % 6;
                byte[] enrolledFeature = bioNetACSEnroll.GetFeat(featureIndex);
                AddFinger(enrolledFeature);
            }
            catch
            { 
            
            }
            mSplash.kill();
        }

        /// <summary>
        /// A duplicate has already set userID and raised callerOnReturn2 inside FeatureInDatabase;
        /// here the user is told, and the method polls every 50 ms until the finger is lifted
        /// before the red flash.
        /// </summary>
        private void AddFinger(byte[] enrollFeature)
        {
            if (FeatureInDatabase(enrollFeature))
            {


                mSplash.kill();
                MessageBox.Show("Fingerprint already in database as " + JalvaVel.SdlCache.GetUserFirstLastName(userID) + ".", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                while (bioNetACSEnroll.IsFingerOnSensor())
                    Thread.Sleep(50);
                if (m_ChkLED)
                    LED_CONTROL_DELAY(RED_LED, 1000);
            }
            else
            {
                byte[] img1;
                byte[] img2;
                byte[] feature;

                img1 = dbImg1;
                img2 = dbImg2;
                feature = enrollFeature;
                // The third argument is the enrolled feature, not dbImg3, so subscribers receive
                // two raw images and one feature.
                if (callerOnReturn1 != null) callerOnReturn1(img1, img2, feature);
            }


        }

        /// <summary>
        /// Inactive users and users without the POS module bit in AuthApps are skipped, and each
        /// remaining user is compared against its Fingerprint3. The first comparison above 0 wins
        /// and stops the loop; an empty cache or no match returns false. The security level is set
        /// on the enroll control even when Compare is the caller.
        /// </summary>
        public bool FeatureInDatabase(byte[] testFeature)
        {
            bioNetACSEnroll.SetSecurityLevel(4);
            foreach (JalvaVel.LordaliaWCF.SdlUser u in JalvaVel.SdlCache.Users)
            {
                if(!u.IsActive)
                    continue;
                if ((u.AuthApps & (int)GarletorLib.Enums.Users.Modules.POS) == 0)
                    continue;
                if (BioNetACSLib.BioNetACSDLL._CompareFt9052vs9052(testFeature, u.Fingerprint3) > 0)
                {
                    userID = u.UserID;
                    if (callerOnReturn2 != null) callerOnReturn2(userID);
                    return true;
                }
            }
            return false;
        }

        void bioNetACSEnroll_EnrollStart()
        {
            bioNetACSEnroll.SetSecurityLevel(4);
            m_iCaptureCount = 0;
        }

        private void bioNetACSEnroll_EnrollEnd(int captureImageCount, int resultFeatureCount)
        {

        }

        /// <summary>
        /// The fourth capture means three were not enough; its image goes to slot 1 again because 4
        /// % 3 is 1.
        /// </summary>
        private void bioNetACSEnroll_CaptureStart(int beginIndex)
        {
            m_iCaptureCount++;
            if (m_iCaptureCount == 4)
            {
                mSplash.changeLabel("Additional Scan is required.");
                MessageBox.Show("Fingerprint image is not good. Additional image capture is required.", "Lordalia");
            }

            mSplash.changeLabel("Scan your finger.");
        }
      
        /// <summary>
        /// The rotated image must hold at least 101376 bytes and rawData at least 304128, since
        /// each gray byte is written three times as equal B, G and R values. The bitmap is built
        /// over rawData's memory with stride 864 = 288 x 3, so the caller keeps a separate buffer
        /// per slot.
        /// </summary>
        unsafe Bitmap CreateBitmap(byte[] rawImage, byte[] rawData)
        {
            byte[] rotateImage = BioNetACSLib.BioNetACSDLL._RotateImage(rawImage, true);
            int j = 0;

            for (int i = 0; i < 101376; i++)
            {
                rawData[j++] = (byte)(rotateImage[i]);
                rawData[j++] = (byte)(rotateImage[i]);
                rawData[j++] = (byte)(rotateImage[i]);
            }

            fixed (byte* intPtr = rawData)
            {
                IntPtr ptr = ((IntPtr)intPtr);
                return new Bitmap(288, 352, 864, System.Drawing.Imaging.PixelFormat.Format24bppRgb, ptr);
            }
        }

        private void bioNetACSEnroll_CaptureEnd(int index, byte[] tmpImage)
        {
            // Counts 1, 4 go to slot 1; 2, 5 go to slot 2; 3, 6 go to slot 3. A later capture
            // overwrites the slot's copy and disposes its old bitmap.
            switch (m_iCaptureCount%3)
            {
                case 1:
                    dbImg1 = new byte[tmpImage.GetLength(0)];

                    Array.Copy(tmpImage, dbImg1, tmpImage.GetLength(0));


                    if (m_bmp1 != null)
                        m_bmp1.Dispose();

                    m_bmp1 = CreateBitmap(tmpImage, m_raw1);
                    
                    Image1 = m_bmp1;
                   
                    break;

                case 2:
                    dbImg2 = new byte[tmpImage.GetLength(0)];

                    Array.Copy(tmpImage, dbImg2, tmpImage.GetLength(0));
                    if (m_bmp2 != null)
                        m_bmp2.Dispose();

                    m_bmp2 = CreateBitmap(tmpImage, m_raw2);
                    Image2 = m_bmp2;
                   

                    break;
                default:
                    dbImg3 = new byte[tmpImage.GetLength(0)];

                    Array.Copy(tmpImage, dbImg3, tmpImage.GetLength(0));
                    if (m_bmp3 != null)
                        m_bmp3.Dispose();

                    m_bmp3 = CreateBitmap(tmpImage, m_raw3);
                    Image3 = m_bmp3;
                   
                    break;
            }

            // After the third capture (count 3 or 6) there is no wait for the finger to lift; the
            // other captures poll every 50 ms until it is removed.
            if (m_iCaptureCount%3 != 0)
            {
                mSplash.changeLabel("Remove your finger.");
                while (bioNetACSEnroll.IsFingerOnSensor())
                    Thread.Sleep(50);
            }
        }
   
        public void bioNetACSIdentify_CaptureStart(int beginIndex)
        {

        }

        private void bioNetACSIdentify_CaptureEnd(int index, byte[] tmpImage)
        {
        }

        /// <summary>
        /// A null capture returns silently. On a match the user ID has already been sent through
        /// callerOnReturn2, and only the green flash follows; otherwise a dialog is shown for the
        /// length of the red flash.
        /// </summary>
        public void Compare()
        { 
       
            byte[] cachedImage = bioNetACSIdentify.CaptureImage();
            if (cachedImage == null)
                return;

            byte[] currentFeature = null;
            currentFeature = bioNetACSIdentify.ExtractFeatures(cachedImage);

            if (FeatureInDatabase(currentFeature))
            {
                if (m_ChkLED)
                {
                    LED_CONTROL_DELAY(GREEN_LED, 1000);
                }
            }
            else
            {
                mSplash =  new JalvaVel.SulWaitDiag("Fingerprint not found.","Lordalia");
                if (m_ChkLED)
                {
                    LED_CONTROL_DELAY(RED_LED, 1000);
                }
                mSplash.kill();
            }
        }


        /// <summary>
        /// Nothing happens if opening the device returns 0. An ledidx other than the three
        /// constants lights no colour. The calling thread is blocked for delay milliseconds; for
        /// example, GREEN_LED with 1000 shows green for about one second, then leaves blue on
        /// before closing the device.
        /// </summary>
        private void LED_CONTROL_DELAY(byte ledidx, int delay)
        {
            if (BioNetACSLib.BioNetACSDLL._OpenNetAccessDevice() == 0)
                return;


            bool isRed = false;
            bool isGreen = false;
            bool isBlue = false;

            if (ledidx == RED_LED) isRed = true;
            else if (ledidx == GREEN_LED) isGreen = true;
            else if (ledidx == BLUE_LED) isBlue = true; ;

            BioNetACSLib.BioNetACSDLL._ControlLED(isRed, isGreen, isBlue);

            Thread.Sleep(delay);

            BioNetACSLib.BioNetACSDLL._ControlLED(false, false, true);

            BioNetACSLib.BioNetACSDLL._CloseNetAccessDevice();
        }

        

        /// <summary>
        /// Keeps m_ChkLED and the control's static LED setting in step with the checkbox.
        /// </summary>
        private void ChkBox_for_Led_Click(object sender, EventArgs e)
        {
            if (CHECK.ChkBox_for_LED.Checked == true)
            {
                m_ChkLED = true;
                iScannerInterface.BioNetACS._LEDChkBox(true);
            }
            else
            {
                m_ChkLED = false;
                iScannerInterface.BioNetACS._LEDChkBox(false);
            }
        }

        /// <summary>
        /// Passes the sensor checkbox state to the control's static sensor setting.
        /// </summary>
        private void ChkSensor_Click(object sender, EventArgs e)
        {
            if (CHECK.ChkSensor.Checked == true)
            {
                iScannerInterface.BioNetACS._SensorChkBox(true);
            }
            else
            {
                iScannerInterface.BioNetACS._SensorChkBox(false);
            }
        }
        void OnCheckBlink()
        {
            
        }	

        

	}
}
