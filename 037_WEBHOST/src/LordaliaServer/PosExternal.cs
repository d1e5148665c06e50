using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Net;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Structs;
using Newtonsoft.Json;

namespace LordaliaServer
{
    /// <summary>
    /// What the POS reaches beyond the venue database: the remote reservation system (another LordaliaServer, see
    /// remoteServer), NightsBridge's POS service and the fiscal (ESD) device's service (JSON over HTTP, at the app
    /// settings NightsBridgePosApiUrl and ESDServiceUrl, on this machine by default; stand-ins in stubs/HttpServices),
    /// and Daldefen's QR payment codes.
    /// </summary>
    public partial class LordaliaServer
    {
        #region Remote reservation server

        /// <summary>The remote system answers and runs this server's version.</summary>
        public bool PosRemoteServerCanBeUsed()
        {
            try { return remoteServer().GetServerVersion() == GetServerVersion(); }
            catch (Exception) { return false; }
        }

        public bool PostPosTabToRemoteServer(BrameviaPosTab pPosTab, int pResID, string pAccountNumber, ref string pErrorMessage, Dictionary<int, int> pSwappedTransactions)
        {
            return PostPosTabToRemoteServer(pPosTab, pResID, pAccountNumber, ref pErrorMessage, pSwappedTransactions, -1, -1);
        }

        /// <summary>
        /// Posts the tab's live lines to the remote folio pResID (else the remote account pRemoteResAccID, else the one
        /// numbered pAccountNumber): each is saved there, described as here, and remembered (SdlPOSRemoteTransactions)
        /// to be reversed; a line swapped for a product already on the folio (pSwappedTransactions: this line, that
        /// transaction) is not charged, the folio's one is marked as served instead.
        /// </summary>
        public bool PostPosTabToRemoteServer(BrameviaPosTab pPosTab, int pResID, string pAccountNumber, ref string pErrorMessage, Dictionary<int, int> pSwappedTransactions, int pRemoteResContID, int pRemoteResAccID)
        {
            try
            {
                ILordaliaServer remote = remoteServer();
                int accountID = pRemoteResAccID;
                if (pResID <= 0 && accountID <= 0 && !string.IsNullOrEmpty(pAccountNumber))
                {
                    DataTable acc = remote.GetDataSet2("SELECT AccountID FROM SdAccounts WHERE AccountNumber=@Number",
                        new List<DBParam> { new DBParam { Name = "@Number", DBType = SqlDbType.NVarChar, Value = pAccountNumber } }).Tables[0];
                    if (acc.Rows.Count > 0) accountID = Convert.ToInt32(acc.Rows[0][0]);
                }
                if (pResID <= 0 && accountID <= 0)
                {
                    pErrorMessage = "The remote system has no reservation or account " + pAccountNumber + " to post to.";
                    return false;
                }
                foreach (BrameviaTransaction line in loadTrans("WHERE PosTabID=@p0 AND " + cLive + " ORDER BY TransactionID", pPosTab.PosTabID))
                {
                    int swapped;
                    if (pSwappedTransactions != null && pSwappedTransactions.TryGetValue(line.TransactionID, out swapped))
                    {
                        remote.SetDataSet2("UPDATE SdTransactions SET IsPOSPrinted=1 WHERE TransactionID=@ID", new List<DBParam> { new DBParam { Name = "@ID", DBType = SqlDbType.Int, Value = swapped } });
                        continue;
                    }
                    BrameviaTransaction posted = line;
                    posted.TransactionID = -1; posted.PosTabID = -1; posted.ProductID = -1; posted.CategoryID = -1; posted.LevyTrans = null; posted.InvoiceID = -1;
                    posted.ReservationID = pResID; posted.AccountID = accountID; posted.ContactID = pRemoteResContID; posted.IsCashSale = false;
                    if (!remote.SaveNewTransaction(ref posted, -1, -1, -1, -1, false, line.UserID))
                    {
                        pErrorMessage = "The remote system did not take " + line.Comments;
                        return false;
                    }
                    exec("INSERT INTO SdlPOSRemoteTransactions (PosTabID,TransactionID,RemoteTransactionID) VALUES (@p0,@p1,@p2)", pPosTab.PosTabID, line.TransactionID, posted.TransactionID);
                }
                exec("UPDATE SdPosTabs SET ExternalReservationID=@p1,ExternalAccountID=@p2 WHERE PosTabID=@p0", pPosTab.PosTabID, pResID > 0 ? (object)pResID : null, accountID > 0 ? (object)accountID : null);
                return true;
            }
            catch (Exception e)
            {
                pErrorMessage = e.Message;
                return false;
            }
        }

        /// <summary>Cancels what the tab posted to the remote system, so the table can be worked on again here.</summary>
        public bool PosRemoteServerReverseBatch(BrameviaPosTab pPosTab, ref string pErrorMessage)
        {
            try
            {
                ILordaliaServer remote = remoteServer();
                foreach (DataRow row in table("SELECT RemoteTransactionID FROM SdlPOSRemoteTransactions WHERE PosTabID=@p0", pPosTab.PosTabID).Rows)
                {
                    BrameviaTransaction posted = remote.LoadTransaction();
                    if (remote.LoadTransaction1(ref posted, Convert.ToInt32(row[0])) && posted.CancelTransactionID <= 0
                        && !remote.CancelTransaction(posted, "POS table " + pPosTab.PosTabID + " reinstated", pPosTab.UserID))
                    {
                        pErrorMessage = "The remote system did not reverse " + posted.Comments;
                        return false;
                    }
                    exec("DELETE FROM SdlPOSRemoteTransactions WHERE RemoteTransactionID=@p0", Convert.ToInt32(row[0]));
                }
                exec("UPDATE SdPosTabs SET ExternalReservationID=NULL,ExternalAccountID=NULL WHERE PosTabID=@p0", pPosTab.PosTabID);
                return true;
            }
            catch (Exception e)
            {
                pErrorMessage = e.Message;
                return false;
            }
        }

        #endregion

        #region NightsBridge and the fiscal device

        /// <summary>The answer of the service at app setting pSetting (pDefault when unset) to pPath, pBody posted as JSON; null when it does not answer.</summary>
        private static string callService(string pSetting, string pDefault, string pPath, object pBody = null)
        {
            try
            {
                using (WebClient client = new WebClient())
                {
                    string url = (ConfigurationManager.AppSettings[pSetting] ?? pDefault) + pPath;
                    if (pBody == null) return client.DownloadString(url);
                    client.Headers[HttpRequestHeader.ContentType] = "application/json";
                    return client.UploadString(url, JsonConvert.SerializeObject(pBody));
                }
            }
            catch (WebException) { return null; }
        }

        private const string cNightsBridge = "http://127.0.0.1:8563/nightsbridge/", cESD = "http://127.0.0.1:8564/esd/";

        private string nightsBridge(string pPath, object pBody = null)
        {
            SdlVenueInfo v = GetActiveVenue();
            string bbid = v == null ? "" : v.NightsBridgeBBID;
            return string.IsNullOrEmpty(bbid) ? null : callService("NightsBridgePosApiUrl", cNightsBridge, pPath + "?bbid=" + Uri.EscapeDataString(bbid), pBody);
        }

        public bool NightsBridgePosApiIsOnline()
        {
            return nightsBridge("status") != null;
        }

        /// <summary>The venue's guests in house at NightsBridge, each booking with its room and guests.</summary>
        public List<POSNightsBridgeInHouseRoom> GetNightsBridgeGuests()
        {
            string answer = nightsBridge("inhouse");
            return answer == null ? new List<POSNightsBridgeInHouseRoom>() : JsonConvert.DeserializeObject<List<POSNightsBridgeInHouseRoom>>(answer);
        }

        /// <summary>Charges the tab's live lines to the NightsBridge booking; pResp says why it failed.</summary>
        public bool PostPosTabToNightsBridge(int pPosTabID, POSNightsBridgeInHouseRoom pNightsBridgeRes, ref string pResp)
        {
            var lines = loadTrans("WHERE PosTabID=@p0 AND PaymentTypeID IS NULL AND " + cLive, pPosTabID).Select(t => new { t.Comments, t.Quantity, t.Amount }).ToList();
            string answer = nightsBridge("charges", new { pNightsBridgeRes.BookingID, PosTabID = pPosTabID, Lines = lines });
            pResp = answer == null ? "NightsBridge did not take the table's charges for booking " + pNightsBridgeRes.BookingID + "." : "";
            if (answer == null) return false;
            exec("UPDATE SdPosTabs SET ExternalReservationID=@p1 WHERE PosTabID=@p0", pPosTabID, pNightsBridgeRes.BookingID);
            return true;
        }

        /// <summary>Without ESD at the venue there is nothing to be connected; with it, its device's service must answer.</summary>
        public bool ISESDConnected()
        {
            SdlVenueInfo v = GetActiveVenue();
            return v == null || !v.ESDActive || callService("ESDServiceUrl", cESD, "status?terminal=" + Uri.EscapeDataString(v.ESDTerminalID ?? "")) != null;
        }

        /// <summary>The tax authority's name and address of the buyer pTPIN, through the fiscal device's service; empty when it is not known.</summary>
        public BrameviaPosTab ValidateTaxPayer(string pTPIN)
        {
            BrameviaPosTab buyer = blank<BrameviaPosTab>();
            string answer = callService("ESDServiceUrl", cESD, "taxpayer?tpin=" + Uri.EscapeDataString(pTPIN ?? ""));
            if (answer != null) JsonConvert.PopulateObject(answer, buyer);
            buyer.BuyerTPIN = pTPIN;
            return buyer;
        }

        /// <summary>The invoice's fiscal verification code as a QR code; null when there is none.</summary>
        public SdlImage GetESDQRCode(string pESDVerificationCode)
        {
            if (string.IsNullOrEmpty(pESDVerificationCode)) return null;
            using (QRCoder.QRCodeGenerator generator = new QRCoder.QRCodeGenerator())
            using (QRCoder.QRCode code = new QRCoder.QRCode(generator.CreateQrCode(pESDVerificationCode, QRCoder.QRCodeGenerator.ECCLevel.Q)))
                return new SdlImage { Image = code.GetGraphic(5) };
        }

        #endregion

        #region Daldefen

        /// <summary>Sets Daldefen's library up for the venue's merchant at the site; false when the venue has no merchant.</summary>
        private bool daldefen(int pDaldefenSiteID)
        {
            SdlVenueInfo v = GetActiveVenue();
            if (v == null || v.DaldefenMerchantID <= 0 || pDaldefenSiteID <= 0) return false;
            Daldefen.Setup.Initialize(v.DaldefenMerchantID, pDaldefenSiteID, v.DaldefenKey, v.DaldefenToken, 0, v.Name ?? "");
            return true;
        }

        /// <summary>The Daldefen payment code of the bill (its lines as bill items, priced in cents) as a QR image; null without a Daldefen merchant.</summary>
        public SdlImage GetDaldefenQRCode(List<BrameviaTransaction> pTransactions, decimal pTotalAmount, int pDaldefenSiteID)
        {
            if (!daldefen(pDaldefenSiteID) || pTotalAmount <= 0) return null;
            List<BrameviaTransaction> lines = (pTransactions ?? new List<BrameviaTransaction>()).Where(t => t.PaymentTypeID <= 0 && t.Amount > 0).ToList();
            Daldefen.QRCode.Models.DaldefenCode code = new Daldefen.QRCode.Models.DaldefenCode
            {
                BillAmount = pTotalAmount,
                Reference = string.Join(",", lines.Select(t => t.ReservationID).Where(id => id > 0).Distinct()),
                BillItems = lines.Select(t => new Daldefen.QRCode.Models.BillItem { Name = t.Comments ?? "", Quantity = Math.Max(1, (int)t.Quantity),
                    UnitPrice = (int)Math.Round(t.Amount * 100 / Math.Max(1, (int)t.Quantity)), MerchantInventoryId = Math.Max(0, t.ProductID), GroupIds = new List<int>() }).ToList()
            };
            return new SdlImage { Image = code.ToImage() };
        }

        /// <summary>
        /// Readies Daldefen's library for the terminal's site, so that its codes name the venue's merchant; the payments
        /// made with them are reported by Daldefen's service, which is not part of the suite.
        /// </summary>
        public void StartDaldefenListeners(int pDaldefenSiteID)
        {
            daldefen(pDaldefenSiteID);
        }

        #endregion
    }
}
