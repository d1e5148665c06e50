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
            DataTable t = Tables.Add("Fingerprints");
            t.Columns.Add("UserID", typeof(int));
            t.Columns.Add("Feature", typeof(byte[]));
            t.Columns.Add("Image1", typeof(byte[]));
            t.Columns.Add("Image2", typeof(byte[]));
        }
    }
}
