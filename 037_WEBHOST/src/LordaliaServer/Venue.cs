using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Enums;
using BX = BelraBex;

namespace LordaliaServer
{
    /// <summary>
    /// The venue the server works for (the first of SdVenues), its licence and support state, and the server's
    /// version and upgrade files.
    /// </summary>
    public partial class LordaliaServer
    {
        /// <summary>
        /// The venue as BelraBex's classes know it (GarletorCache.ActiveVenue, which the charging reads), read afresh: the
        /// row of SdVenues set into the SdlVenueInfo members of the same names, with its licence serial, applications and
        /// support.
        /// </summary>
        internal static BX.SdlVenueInfo venue()
        {
            BX.SdlVenueInfo v = new BX.SdlVenueInfo();
            DataTable dt = table("SELECT TOP 1 * FROM SdVenues ORDER BY VenueID");
            if (dt.Rows.Count > 0)
            {
                DataRow r = dt.Rows[0];
                foreach (DataColumn c in dt.Columns)
                {
                    PropertyInfo p = typeof(BX.SdlVenueInfo).GetProperty(c.ColumnName, BindingFlags.Public | BindingFlags.Instance);
                    if (p == null || !p.CanWrite || r[c] == DBNull.Value) continue;
                    try { p.SetValue(v, convert(r[c], p.PropertyType, c.ColumnName), null); }
                    catch (Exception) { }
                }
                v.ExpireValue = convert(r["ExpiryValue"], typeof(string), "") as string;
                v.mVenueApps = (TorbeTec.GarletorSerial.ShAppTypes)(r["MayRun"] == DBNull.Value ? 0 : Convert.ToInt32(r["MayRun"]));
                v.VenueSupport = r["VenueSupport"] == DBNull.Value ? "00," : r["VenueSupport"].ToString();
                setMember(v, "mDefaultRateNameID", convert(r["RateNameID"], typeof(int), "ID"));
                setMember(v, "mDefaultReservationRateNameID", convert(r["Reservation_RateNameID"], typeof(int), "ID"));
            }
            BX.GarletorCache.ActiveVenue = v;
            BX.GarletorVenues.mVenues = new[] { v };
            return v;
        }

        private static void setMember(object pTarget, string pName, object pValue)
        {
            FieldInfo f = pTarget.GetType().GetField(pName, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
            if (f != null) f.SetValue(pTarget, pValue);
        }

        internal static int venueID
        {
            get { return venue().VenueID; }
        }

        public SdlVenueInfo GetActiveVenue()
        {
            DataTable dt = table("SELECT TOP 1 *,RateNameID AS DefaultRateNameID,Logo_ImageID AS LogoImageID,Int_UserID AS InterfaceUserID FROM SdVenues ORDER BY VenueID");
            if (dt.Rows.Count == 0) return null;
            SdlVenueInfo info = (SdlVenueInfo)fill(new SdlVenueInfo(), dt.Rows[0]);
            DataTable acc = table("SELECT AddressWorkAddress,AddressWorkCity,AddressWorkCntryID,AddressWorkCode,AddressWorkProv,TelNumberWork AS TelBusiness,"
                + "FaxNumberWork AS TelFax,Email AS EmailManager,VATRegNo,CompanyRegNo AS CompanyRegNumber,AddrWebURL AS WebSite FROM SdAccounts WHERE AccountID=@p0", info.AccountID);
            if (acc.Rows.Count > 0) fill(info, acc.Rows[0]);
            info.DefaultTaxID = scalarInt("SELECT TOP 1 TaxID FROM SdlTaxes WHERE ISNULL(IsActive,1)=1 ORDER BY TaxID");
            return info;
        }

        public SdlVenueInfo LoadVenueInfo(int pVenueID)
        {
            SdlVenueInfo info = GetActiveVenue();
            return info != null && info.VenueID == pVenueID ? info : null;
        }

        public void SetVenueDefaultRate(ref SdlVenueInfo pVenueInfo, int pRateNameID)
        {
            exec("UPDATE SdVenues SET RateNameID=@p0 WHERE VenueID=@p1", pRateNameID > 0 ? (object)pRateNameID : null, pVenueInfo.VenueID);
            pVenueInfo.DefaultRateNameID = pRateNameID;
        }

        public void SetVenueDefaultReservationRate(ref SdlVenueInfo pVenueInfo, int pRateNameID)
        {
            exec("UPDATE SdVenues SET Reservation_RateNameID=@p0 WHERE VenueID=@p1", pRateNameID > 0 ? (object)pRateNameID : null, pVenueInfo.VenueID);
        }

        public BrameviaProject LoadProject()
        {
            return new BrameviaProject();
        }

        public string GetDatabaseName()
        {
            using (System.Data.SqlClient.SqlConnection con = open())
                return con.Database;
        }

        #region Licence

        /// <summary>
        /// The venue may run the application pApp: its stored licence serial passes BelraBex's SdlSerial check (expiry included) for the
        /// venue's name and its number of reservations, and the application is one of the venue's (SdVenues.MayRun).
        /// </summary>
        public bool MayRunApp(ShAppTypes pApp)
        {
            return MayExecuteApp((int)pApp);
        }

        public bool MayExecuteApp(int pAppFlag)
        {
            BX.SdlVenueInfo v = venue();
            if (v.VenueID <= 0) return false;
            int reservations = CountRows("SdReservations", "");
            return new BX.SdlSerial().checkSerial(v.ExpireValue, v.Name ?? "", reservations)
                && v.mayRunApp((TorbeTec.GarletorSerial.ShAppTypes)pAppFlag);
        }

        /// <summary>
        /// The venue's support state (SdVenues.VenueSupport, "code,message") as BelraBex's SdlVenueInfo reads it:
        /// supported only for code 0; any message comes back, after the support office's note when unsupported.
        /// </summary>
        public bool CheckSupportAgreement(out string pErrorMessage)
        {
            BX.SdlVenueInfo v = venue();
            object[] args = { "" };
            bool supported = (bool)typeof(BX.SdlVenueInfo).GetMethod("getVenueSupport", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(v, args);
            pErrorMessage = (string)args[0];
            if (!supported)
                pErrorMessage = "Functionality unavailable, Please contact the Lordalia support office for more details." + (pErrorMessage.Length > 0 ? "\n\n" + pErrorMessage : "");
            return supported;
        }

        #endregion

        #region Version

        /// <summary>The server program's version (WEBHOST.exe).</summary>
        public Version GetServerVersion()
        {
            return (Assembly.GetEntryAssembly() ?? typeof(LordaliaServer).Assembly).GetName().Version;
        }

        /// <summary>
        /// The newest upgrade file in the Upgrade folder beside the server: its name and contents; no name and no
        /// contents when there is none.
        /// </summary>
        public void GetUpgradeInfo(ref string pFileName, out byte[] pBuff)
        {
            pBuff = null;
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Upgrade");
            FileInfo file = Directory.Exists(dir) ? new DirectoryInfo(dir).GetFiles().OrderByDescending(f => f.LastWriteTimeUtc).FirstOrDefault() : null;
            pFileName = file == null ? "" : file.Name;
            if (file != null) pBuff = File.ReadAllBytes(file.FullName);
        }

        #endregion
    }
}
