namespace iScannerInterface
{
    public delegate void Event_CaptureStart(int beginIndex);
    public delegate void Event_EnrollStart();
    public delegate void Event_EnrollEnd(int captureImageCount, int resultFeatureCount);
    public delegate void Event_CaptureEnd(int index, byte[] tmpImage);

    /// <summary>
    /// The fingerprint reader control: capture, enrolment of a finger in three (or six) images, features
    /// and their comparison, with events around each capture and enrolment.
    /// </summary>
    public interface IBioNetACS
    {
        event Event_CaptureStart CaptureStart;
        event Event_EnrollStart EnrollStart;
        event Event_EnrollEnd EnrollEnd;
        event Event_CaptureEnd CaptureEnd;
        byte[] CaptureImage();
        int GetEnrollImageCount();
        int GetEnrollFeatCount();
        int GetEnrollResult();
        byte[] GetImage(int index);
        byte[] GetFeat(int index);
        void SetSecurityLevel(int newSecurityLevel);
        int CompareFeature9052vs9052(byte[] pOne9052, byte[] pTwo9052);
        byte[] ExtractFeatures(byte[] pImg);
        int Enroll();
        bool IsFingerOnSensor();
    }
}
