using System.Data;

namespace SDKSampleCSharp
{
    /// <summary>
    /// The sample's store of enrolled fingers: per user, the feature template and the enrolment images.
    /// </summary>
    public class FPSDKDataSet : DataSet
    {
        public FPSDKDataSet()
        {
            DataSetName = "FPSDKDataSet";
            DataTable fingerprints = Tables.Add("Fingerprints");
            fingerprints.Columns.Add("UserID", typeof(int));
            fingerprints.Columns.Add("Feature", typeof(byte[]));
            fingerprints.Columns.Add("Image1", typeof(byte[]));
            fingerprints.Columns.Add("Image2", typeof(byte[]));
        }
    }
}
