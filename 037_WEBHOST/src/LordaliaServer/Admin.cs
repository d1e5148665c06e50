using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Structs;
using BX = BelraBex;

namespace LordaliaServer
{
    /// <summary>
    /// Database upkeep: backups (in DataBase/Backup beside the server, and the backup store of app setting
    /// WebBackupsUrl), restore, the update scripts (BelraBex's SdlDBScripts), sequences; and
    /// attachments, images, devices and the accounting reconciliation's opening balances.
    /// </summary>
    public partial class LordaliaServer
    {
        private static string backupFolder()
        {
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DataBase", "Backup");
            Directory.CreateDirectory(dir);
            return dir + Path.DirectorySeparatorChar;
        }

        /// <summary>
        /// Backs the database up (SQL Server's BACKUP DATABASE) to DataBase/Backup/{venue}_{date}.bak beside the server:
        /// the folder in pFileName, the file's name in pStatusMessage; false (the server's message in pStatusMessage)
        /// when the database server refuses.
        /// </summary>
        public bool DataBaseBackup(out string pFileName, out string pStatusMessage, int pVenueID)
        {
            pFileName = backupFolder();
            string name = pVenueID + "_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".bak";
            try
            {
                exec("BACKUP DATABASE [" + GetDatabaseName() + "] TO DISK=@p0 WITH INIT", pFileName + name);
                pStatusMessage = name;
                return true;
            }
            catch (System.Data.SqlClient.SqlException e)
            {
                pStatusMessage = e.Message;
                return false;
            }
        }

        /// <summary>The venue's backups in DataBase/Backup, newest first.</summary>
        public List<FileInfo> GetBackups(int pVenueID)
        {
            return new DirectoryInfo(backupFolder()).GetFiles(pVenueID + "_*").OrderByDescending(f => f.LastWriteTimeUtc).ToList();
        }

        /// <summary>Restores a backup of DataBase/Backup (SQL Server's RESTORE DATABASE); the answer is the database server's message.
        /// An empty name (the restore window closed with nothing chosen) restores nothing.</summary>
        public string RestoreDatabase(out bool pDoRestart, string pFile, bool pFromInternet)
        {
            pDoRestart = false;
            if (string.IsNullOrEmpty(pFile)) return "No backup was chosen: nothing was restored.";
            if (pFromInternet) DownloadBackupFile(pFile);
            string file = Directory.GetFiles(backupFolder(), Path.GetFileName(pFile) + "*").FirstOrDefault() ?? backupFolder() + pFile;
            try
            {
                exec("RESTORE DATABASE [" + GetDatabaseName() + "] FROM DISK=@p0 WITH REPLACE", file);
                pDoRestart = true;
                return "Database restored from " + Path.GetFileName(file);
            }
            catch (System.Data.SqlClient.SqlException e)
            {
                return e.Message;
            }
        }

        /// <summary>The backup store: app setting WebBackupsUrl, by default an FTP server on this machine.</summary>
        private static string cWebBackups
        {
            get { return System.Configuration.ConfigurationManager.AppSettings["WebBackupsUrl"] ?? "ftp://127.0.0.1:8565/Client_Backups/"; }
        }

        /// <summary>A backup fetched from the backup store into DataBase/Backup; a failure is logged (as SdlDB.DownloadBackupFile does).</summary>
        public void DownloadBackupFile(string pBackupName)
        {
            try
            {
                using (WebClient client = new WebClient())
                {
                    client.Credentials = new NetworkCredential("FTP_USER_PLACEHOLDER", "FTP_PASSWORD_PLACEHOLDER");
                    client.DownloadFile(new Uri(cWebBackups + pBackupName + ".zip"), backupFolder() + pBackupName + ".zip");
                }
            }
            catch (WebException e)
            {
                JalvaVel.SdlDB.WriteLog(e, JalvaVel.SdlDB.LogType.System);
            }
        }

        /// <summary>A backup sent to the backup store, where DownloadBackupFile fetches it from.</summary>
        public void UploadBackupFile(string pFilePath, string pFileName)
        {
            using (WebClient client = new WebClient())
            {
                client.Credentials = new NetworkCredential("FTP_USER_PLACEHOLDER", "FTP_PASSWORD_PLACEHOLDER");
                client.UploadFile(new Uri(cWebBackups + Path.GetFileNameWithoutExtension(pFileName) + ".zip"), pFilePath);
            }
        }

        /// <summary>The venue's backups in the backup store, as "name.zip|name.zip".</summary>
        public string GetWebBackups(int pVenueID)
        {
            FtpWebRequest request = (FtpWebRequest)WebRequest.Create(cWebBackups);
            request.Method = WebRequestMethods.Ftp.ListDirectory;
            request.Credentials = new NetworkCredential("FTP_USER_PLACEHOLDER", "FTP_PASSWORD_PLACEHOLDER");
            using (StreamReader reader = new StreamReader(request.GetResponse().GetResponseStream()))
                return string.Join("|", reader.ReadToEnd().Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).Where(n => n.StartsWith(pVenueID + "_")));
        }

        #region Scripts and sequences

        /// <summary>The update scripts not run yet (BelraBex's SdlDBScripts over SsScripts).</summary>
        public int LoadScripts(ref SdlDBScripts pScripts)
        {
            BX.SdlDBScripts scripts = new BX.SdlDBScripts();
            int count = scripts.LoadScripts();
            pScripts = new SdlDBScripts { Scripts = scripts.Scripts.Select(s => (DBScriptInfo)copyInto(new DBScriptInfo(), s)).ToList() };
            return count;
        }

        /// <summary>Runs the scripts for the venue, each marked executed with its error; false when one failed.</summary>
        public bool ExecuteScripts(ref SdlDBScripts pScripts, int pVenueID)
        {
            BX.SdlDBScripts scripts = new BX.SdlDBScripts();
            scripts.Scripts = (pScripts.Scripts ?? new List<DBScriptInfo>()).Select(s => (BX.Structs.DBScriptInfo)copyInto(new BX.Structs.DBScriptInfo(), s)).ToList();
            return scripts.ExecuteScripts(pVenueID);
        }

        public int GetnextValueSequence(string pSequenceName)
        {
            return BX.SdlSequence.GetNextValue(pSequenceName);
        }

        #endregion

        /// <summary>
        /// The opening balances of a reconciliation: a month-end's (SdlMonthEnds.OpenBalance), or a day-end's with its
        /// in-house and deposit ledgers (SdSalesRecon).
        /// </summary>
        public void GetAccountingReconBalances(ref AccountingReconStruct pReconStruct)
        {
            if (pReconStruct.IsMonthEnd)
                pReconStruct.OpeningBalance = scalarDecimal("SELECT OpenBalance FROM SdlMonthEnds WHERE MonthEndID=@p0", pReconStruct.ReconID);
            else
            {
                AccountingReconStruct r = one<AccountingReconStruct>("SELECT OpeningBalance,InHouseLedgerOpening,DepositLedgerOpening FROM SdSalesRecon WHERE SalesReconID=@p0", pReconStruct.ReconID);
                pReconStruct.OpeningBalance = r.OpeningBalance;
                pReconStruct.InHouseLedgerOpening = r.InHouseLedgerOpening;
                pReconStruct.DepositLedgerOpening = r.DepositLedgerOpening;
            }
        }

        #region Attachments, images, devices

        public SdlAttachment LoadAttachment(int pAttachmentID)
        {
            return load<SdlAttachment>("SELECT * FROM SdAttachments WHERE AttachmentID=@p0", new[] { "FileData=Data", "FileDataLength=DataLength" }, pAttachmentID).FirstOrDefault();
        }

        /// <summary>Stores a new attachment of a reservation through BelraBex's SdlAttachment.</summary>
        public bool SaveAttachment(ref SdlAttachment pAttachment)
        {
            BX.SdlAttachment a = new BX.SdlAttachment { ReservationID = pAttachment.ReservationID, UserID = pAttachment.UserID, DateCreated = pAttachment.DateCreated == DateTime.MinValue ? DateTime.Now : pAttachment.DateCreated, FileData = pAttachment.FileData };
            a.fileName = pAttachment.FileName ?? "";
            bool saved = BX.SdlAttachment.Save(a);
            pAttachment.AttachmentID = a.attachmentID;
            pAttachment.FileDataLength = pAttachment.FileData == null ? 0 : pAttachment.FileData.Length;
            return saved;
        }

        public SdlImage LoadImage(int pLogoImageID)
        {
            BX.SdlImage image = new BX.SdlImage();
            image.Load(pLogoImageID);
            return new SdlImage { Image = image.Image };
        }

        /// <summary>Records the device and the program it runs (BelraBex's Devices).</summary>
        public DevicesDeviceExecuteInfo SaveDeviceInfo(DevicesDeviceInfo pDeviceInfo)
        {
            BX.Devices.Save(new BX.Devices.DeviceInfo { AppType = pDeviceInfo.AppType, MacAddress = pDeviceInfo.MacAddress });
            return new DevicesDeviceExecuteInfo();
        }

        #endregion
    }
}
