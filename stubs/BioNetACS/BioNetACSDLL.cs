// Stand-in for BioNetACSLib, the wrapper of the fingerprint scanner's native library (BioNet ACS USB reader
// and its 9052 feature algorithm), which no registry serves: the members the SDKSampleCSharp sample calls. No reader is
// attached here: the device reports itself not connected, yields no image, and enrolment fails; a feature
// matches only a byte-identical one.
using System;
using System.Linq;

namespace BioNetACSLib
{
    public static class BioNetACSDLL
    {
        private const int ImgWidth = 288, ImgHeight = 352, FeatSize = 404;

        public static int _AlgoInit() { return 1; }
        public static int _GetImgWidth() { return ImgWidth; }
        public static int _GetImgHeight() { return ImgHeight; }
        public static int _GetImgSize() { return ImgWidth * ImgHeight; }
        public static int _GetFeatSize() { return FeatSize; }

        /// <summary>What _GetDeviceStatus reports: 0, no reader; a test sets 1 for a reader that is connected but does not open.</summary>
        public static int DeviceStatus = 0;

        /// <summary>1 when a reader is connected.</summary>
        public static int _GetDeviceStatus() { return DeviceStatus; }
        public static int _OpenNetAccessDevice() { return 0; }
        public static int _CloseNetAccessDevice() { return 1; }
        /// <summary>-1: no device to take an image from.</summary>
        public static int _GetNetAccessImage(byte[] pImage) { return -1; }
        public static int _ControlLED(bool pRed, bool pGreen, bool pBlue) { return 0; }
        public static int _ControlTOUCH(bool pOn) { return 0; }
        public static int _PutSecurityLevel(int pLevel) { return 1; }

        public static int _Enroll_SingleTemplate(byte[] pImage1, byte[] pImage2, byte[] pImage3, byte[] pFeat1, byte[] pFeat2, byte[] pFeat3, byte[] pTemplate) { return 0; }
        public static int _Enroll_MultiTemplate(byte[] pFeat1, byte[] pFeat2, byte[] pFeat3, byte[] pImage4, byte[] pImage5, byte[] pImage6, byte[] pTemplate1, byte[] pTemplate2) { return 0; }
        /// <summary>No features are found in an image without a finger: the feature stays empty.</summary>
        public static int _ExtractFt(byte[] pImage, byte[] pFeature) { return 0; }

        /// <summary>A score above 0 for two equal, non-empty features.</summary>
        public static int _CompareFt9052vs9052(byte[] pOne, byte[] pTwo)
        {
            return pOne != null && pTwo != null && pOne.Length == pTwo.Length && pOne.Any(b => b != 0) && pOne.SequenceEqual(pTwo) ? 100 : 0;
        }

        /// <summary>The reader's image upright; the stand-in's images are upright already.</summary>
        public static byte[] _RotateImage(byte[] pImage, bool pClockwise)
        {
            return (byte[])pImage.Clone();
        }
    }
}
