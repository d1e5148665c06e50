/*
 * Keeps enrolment data as an XML file in an "IntegratedBiometrics" folder under the machine-wide
 * application data directory. Both methods build the same file path from DataSavePath and
 * DataSaveFilename. LoadDataFromXMLFile fills the caller's dataset from that file, and
 * SaveDatatoXMLfile makes sure the folder exists before writing the file again.
 */
using System;
using SDKSampleCSharp;
using System.IO;
using System.Xml.Serialization;
using System.Data;
using System.Windows.Forms;

namespace SDKSampleCSharp
{
    class XMLEnrollDataStore
    {
        private const string DataSaveFilename = "SDKFingerprintData.xml";

        private static string DataSavePath()
        {
            // The path is joined with a literal backslash, and the file name is appended the same
            // way by both callers.
            return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\IntegratedBiometrics";
        }

        public static void LoadDataFromXMLFile(FPSDKDataSet ds)
        {
            // A missing file leaves ds unchanged.
            string sdkdatafile = DataSavePath() + "\\" + DataSaveFilename;
            if (File.Exists(sdkdatafile))
            {
                // Rows read from the file are added to what ds already holds, because ds is not
                // cleared first.
                ds.ReadXml(sdkdatafile);
            }
        }

        public static void SaveDatatoXMLfile(FPSDKDataSet ds)
        {

            try
            {
                string sdkFolder = DataSavePath();
                // The folder is created on the first save, so loading before any save finds no
                // file.
                if (!Directory.Exists(sdkFolder))
                {
                    Directory.CreateDirectory(sdkFolder);
                }

                string sdkdatafile = sdkFolder + "\\" + DataSaveFilename;
                // Any existing file is deleted before it is written again.
                if (File.Exists(sdkdatafile))
                {
                    File.Delete(sdkdatafile);
                }
                // Serializes as the base DataSet type. Errors are shown in a message box and are
                // not rethrown.
                XmlSerializer mySerializer = new XmlSerializer(typeof(DataSet));
                TextWriter writer = new StreamWriter(sdkdatafile);
                mySerializer.Serialize(writer, ds);
                writer.Close();
            }
            catch (Exception err)
            {
                MessageBox.Show("Error saving data: " + err.Message);
            }
        }

    }
}
