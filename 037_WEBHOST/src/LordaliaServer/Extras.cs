using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Enums;
using JalvaVel.LordaliaWCF.Structs;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using BX = BelraBex;

namespace LordaliaServer
{
    /// <summary>
    /// The rest of a stay's life: cancellation with refunds and fees, deposits received online, conferences, the
    /// products a guest may take at the POS, quotes; the channels (availability sync, Booking.com reports through
    /// LANREVO's RateRule; Airbnb's cancellations and Booking.com's review scores through their services at settings);
    /// the guest's online account; and the remote reservation server a POS posts to.
    /// </summary>
    public partial class LordaliaServer
    {
        #region Cancellation

        /// <summary>The folio has live payments to refund: the guest's, or with pIsNoShow the company's.</summary>
        public bool MustRefundReservation(int pReservationID, bool pIsNoShow)
        {
            return scalarDecimal("SELECT SUM(Amount) FROM SdTransactions WHERE ReservationID=@p0 AND " + cLive + " AND PaymentTypeID IS NOT NULL AND AccountID IS "
                + (pIsNoShow ? "NOT NULL" : "NULL"), pReservationID) < 0;
        }

        /// <summary>
        /// Cancels the stay's folio: the refunds asked for (each a payment back to the guest, of its payment type), the
        /// cancellation fees (charged as the venue's cancellation product), then every other charge is cancelled.
        /// </summary>
        public void ProcessCancellation(ProcessCancellationStruct p)
        {
            BrameviaReservation res = p.Res;
            int user = p.ActiveUserID;
            Action<int, decimal, int> refund = (type, amount, account) =>
            {
                if (amount == 0 || type <= 0) return;
                BrameviaTransaction t = LoadTransaction();
                t.ReservationID = res.ReservationID; t.AccountID = account; t.PaymentTypeID = type; t.Amount = Math.Abs(amount);
                t.Comments = "Refund: " + p.CancelReason; t.CancelTransactionID = -1;
                t.DateEffective = DateTime.Now;
                t = saveTran(t, user, false);
                exec("UPDATE SdTransactions SET Amount=@p0,Refund_Amount=@p0,Refund_Date=@p1,Refund_UserID=@p2 WHERE TransactionID=@p3", Math.Abs(amount), DateTime.Now, user, t.TransactionID);
            };
            Action<decimal, int> fee = (amount, account) =>
            {
                if (amount <= 0) return;
                BrameviaTransaction t = LoadTransaction();
                t.ReservationID = res.ReservationID; t.AccountID = account; t.ProductID = (int)BX.Enums.CoreProduct.Cancellation; t.Amount = amount;
                t.Comments = "Cancellation fee"; t.DateEffective = DateTime.Now;
                saveTran(t, user, false);
            };
            CancelAllTransactions(res.ReservationID, false, p.CancelReason, user, true);
            refund(p.RefundTypeID1, p.RefundAmmount1, -1);
            refund(p.RefundTypeID2, p.RefundAmmount2, res.OtherAccID);
            fee(p.CancellationFee1, -1);
            fee(p.CancellationFee2, res.OtherAccID);
            updateBalances(res.ReservationID);
        }

        /// <summary>The deposit the guest paid online (OnlineDepositTotal) becomes a card payment on the folio, once.</summary>
        public void CreatePayments(BrameviaReservation pRes, int pActiveUserID)
        {
            if (pRes.OnlineDepositTotal <= 0 || scalarInt("SELECT COUNT(*) FROM SdTransactions WHERE ReservationID=@p0 AND IsDeposit=1 AND " + cLive, pRes.ReservationID) > 0) return;
            BrameviaTransaction t = LoadTransaction();
            t.ReservationID = pRes.ReservationID; t.PaymentTypeID = (int)SdlPaymentTypes.CreditCard; t.Amount = pRes.OnlineDepositTotal;
            t.Comments = "Online deposit " + pRes.WebResNumber; t.DateEffective = DateTime.Now;
            t = saveTran(t, pActiveUserID, false);
            exec("UPDATE SdTransactions SET IsDeposit=1 WHERE TransactionID=@p0", t.TransactionID);
        }

        /// <summary>The conference's rooms may not be cancelled one by one (its reservation's DisableMovingRooms).</summary>
        public bool IsDisableCancelRooms(int pConfResID)
        {
            return Convert.ToBoolean(scalar("SELECT DisableMovingRooms FROM SdReservations WHERE ReservationID=@p0", pConfResID) ?? false);
        }

        public string GetConferenceTypeName(int pConferenceTypeID)
        {
            return scalarString("SELECT Name FROM SdlConferenceTypes WHERE ConferenceTypeID=@p0", pConferenceTypeID);
        }

        #endregion

        /// <summary>
        /// The products charged to the stay (not accommodation) that the POS has not processed yet, with the room, the
        /// product's category and whether the category is blocked at the POS.
        /// </summary>
        public List<ReservationProductDetails> GetReservationsUnProcessedProducts(int pReservationID)
        {
            return list<ReservationProductDetails>("SELECT T.AccountID,T.ContactID,T.DateEffective AS EffectiveDate,ISNULL(T.IsPOSPrinted,0) AS IsPOSPrinted,T.ProductID,"
                + "P.Name AS ProductName,PT.Name AS ProductTypeName,T.Quantity,T.ReservationID,RP.Name AS RoomName,T.Amount AS TotalPrice,T.TransactionID,T.UnitPrice,"
                + "ISNULL(PT.BlockPOS,0) AS BlockPOS FROM SdTransactions T INNER JOIN SdlProducts P ON P.ProductID=T.ProductID LEFT JOIN SdlProductTypes PT ON PT.ProductTypeID=P.ProductTypeID "
                + "LEFT JOIN SdReservations R ON R.ReservationID=T.ReservationID LEFT JOIN SdlProducts RP ON RP.ProductID=R.ProductID "
                + "WHERE T.ReservationID=@p0 AND T." + cLive + " AND ISNULL(T.IsPOSPrinted,0)=0 AND ISNULL(PT.ProductTypeType,'0') NOT IN ('1','2') ORDER BY T.DateEffective", pReservationID);
        }

        /// <summary>The quote's lines (SdQuoteTransactions).</summary>
        public List<BrameviaTransaction> GetQuoteTransactions(int pQuoteID)
        {
            return load<BrameviaTransaction>("SELECT * FROM SdQuoteTransactions WHERE QuoteID=@p0 ORDER BY DateEffective,QuoteTransactionID",
                new[] { "TransactionID=QuoteTransactionID", "Tax1ID=Tax1_TaxID", "PackageID=Package_RateNameID", "ConfResID=Conf_ReservationID" }, pQuoteID);
        }

        #region Channels

        /// <summary>The stay's availability changed and is to be sent to the channel manager.</summary>
        public void AddSRSAvailability(int pReservationID)
        {
            exec("UPDATE SdReservations SET SRSAvailabilityChanged=1 WHERE ReservationID=@p0", pReservationID);
        }

        public void RemoveSRSAvailability(int pReservationID)
        {
            exec("UPDATE SdReservations SET SRSAvailabilityChanged=0 WHERE ReservationID=@p0", pReservationID);
        }

        public List<int> GetSRSReservations()
        {
            return table("SELECT ReservationID FROM SdReservations WHERE SRSAvailabilityChanged=1 ORDER BY ReservationID").Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r[0])).ToList();
        }

        /// <summary>The channel manager's message that carried the stay's availability.</summary>
        public void SetSRSID(int pReservationID, int pMsgID)
        {
            exec("UPDATE SdReservations SET SRS_MsgID=@p0 WHERE ReservationID=@p1", pMsgID, pReservationID);
        }

        private const int cBookingCom = (int)LANREVO.SdlDB.ChannelID.BookingCom;

        /// <summary>
        /// A Booking.com stay may be reported: a no-show until three days after arrival, a change of stay while the
        /// guest is in, an invalid card or a deletion any time (as LANREVO's RateRule sends them).
        /// </summary>
        public bool CanReportToBookingCom(BrameviaReservation pRes, BookingComReportType pReportType, DateTime pDate)
        {
            if (pRes.ChannelID != cBookingCom || string.IsNullOrEmpty(pRes.WebResNumber)) return false;
            switch (pReportType)
            {
                case BookingComReportType.NoShow: return pRes.DateArrival.AddDays(3) > DateTime.Now;
                case BookingComReportType.StayChanged: return pRes.DateArrival.Date <= DateTime.Today && DateTime.Today <= pRes.DateDeparture.Date;
                default: return true;
            }
        }

        /// <summary>Reports the stay to Booking.com through LANREVO's RateRule (the venue's Booking.com codes, on the booking engine's record of it).</summary>
        public void ReportToBookingCom(BrameviaReservation pRes, BookingComReportType pReportType, bool pWaivePenalty)
        {
            LANREVO.SdlReservation res = new LANREVO.SdlReservation();
            res.load(scalarInt("SELECT Row_ReservationID FROM SdReservations WHERE ReservationID=@p0", pRes.ReservationID));
            switch (pReportType)
            {
                case BookingComReportType.NoShow: LANREVO.RateRule.BookingComReportNoShow(res); break;
                case BookingComReportType.CCInvalid: LANREVO.RateRule.BookingComReportInvalidCC(pRes.WebResNumber, pRes.VenueID); break;
                case BookingComReportType.StayChanged: LANREVO.RateRule.BookingComReportStayChange(res, pRes.DateDeparture, pRes.AccommodationTotal); break;
            }
        }

        private const string cAirbnb = "http://127.0.0.1:8567/airbnb/", cBookingComReviews = "http://127.0.0.1:8568/bookingcom/";

        /// <summary>Airbnb's reasons for cancelling the stay pWebResNumber (all, or the one numbered pReasonID), from its service at the setting AirbnbApiUrl; none when it does not answer.</summary>
        public List<AirbnbCancelReason> GetAirbnbCancelReasons(int pVenueID, int pReasonID, string pWebResNumber)
        {
            string answer = callService("AirbnbApiUrl", cAirbnb, "reasons?venue=" + pVenueID + "&reservation=" + Uri.EscapeDataString(pWebResNumber ?? "") + (pReasonID > 0 ? "&reason=" + pReasonID : ""));
            List<AirbnbCancelReason> reasons = answer == null ? new List<AirbnbCancelReason>() : JsonConvert.DeserializeObject<List<AirbnbCancelReason>>(answer);
            foreach (AirbnbCancelReason r in reasons) { r.VenueID = pVenueID; r.WebResNumber = pWebResNumber; }
            return reasons;
        }

        /// <summary>Tells Airbnb's service the stay is cancelled for the reason chosen; pResNumber is the channel's number of the stay it cancelled, empty when it did not answer.</summary>
        public void CancelChannelReservation(out string pResNumber, CancelChannelRes pCancel)
        {
            string answer = callService("AirbnbApiUrl", cAirbnb, "cancellations", pCancel);
            pResNumber = answer == null ? "" : (string)JObject.Parse(answer)["ResNumber"] ?? "";
        }

        /// <summary>
        /// The venue's guest review scores from Booking.com's service (setting BookingComReviewsUrl), kept in the venue's Review*Score
        /// columns, where the venue's info gives them; pPropertyScoresJson is the service's answer, else why there is none.
        /// </summary>
        public bool RetrieveBDCGRPropertyScores(out string pPropertyScoresJson)
        {
            SdlVenueInfo v = GetActiveVenue();
            pPropertyScoresJson = v == null ? null : callService("BookingComReviewsUrl", cBookingComReviews, "scores?venue=" + v.VenueID);
            if (pPropertyScoresJson == null)
            {
                pPropertyScoresJson = "Booking.com's guest review service did not answer.";
                return false;
            }
            JObject s = JObject.Parse(pPropertyScoresJson);
            exec("UPDATE SdVenues SET ReviewCleanScore=@p0,ReviewComfortScore=@p1,ReviewLocationScore=@p2,ReviewValueScore=@p3,ReviewTotalScore=@p4 WHERE VenueID=@p5",
                (decimal)s["Clean"], (decimal)s["Comfort"], (decimal)s["Location"], (decimal)s["Value"], (decimal)s["Total"], v.VenueID);
            return true;
        }

        #endregion

        #region Guest online account

        /// <summary>The link to the guest's online account (or registration form) for the stay, under the setting GuestOnlineUrl.</summary>
        public GOSWebLinkData GetGOSWebLinkData(int pReservationID, int pContactID, bool pIsRegForm)
        {
            string url = ConfigurationManager.AppSettings["GuestOnlineUrl"] ?? "http://127.0.0.1:8566/guest/";
            return new GOSWebLinkData { WebLink = url + (pIsRegForm ? "register" : "account") + "?res=" + pReservationID + "&contact=" + pContactID,
                VenueActivationText = (GetActiveVenue() ?? new SdlVenueInfo()).Name };
        }

        /// <summary>Sends the guest the link to the online account: by SMS (LANREVO's SdlSMS) or e-mail (the SMTP host of LANREVO's settings).</summary>
        public bool SendGOANotification(ref string pMsg, GuesobleNorAccountGuestsStruct pGuest, bool pSendSMS, int pActiveUserID, bool pSendEmail)
        {
            GOSWebLinkData link = GetGOSWebLinkData(pGuest.ResID, pGuest.ContactID, false);
            string text = "Your stay at " + link.VenueActivationText + ": " + link.WebLink;
            bool sent;
            if (pSendSMS)
                sent = !string.IsNullOrEmpty(pGuest.Cell) && LANREVO.SdlSMS.SendSMS(GetContactNameSurname(pGuest.ContactID), pGuest.Cell, link.VenueActivationText, text);
            else if (pSendEmail && !string.IsNullOrEmpty(pGuest.Email))
            {
                using (System.Net.Mail.SmtpClient smtp = new System.Net.Mail.SmtpClient(LANREVO.SdlDB.APIHost))
                    smtp.Send(string.IsNullOrEmpty((GetActiveVenue() ?? new SdlVenueInfo()).EmailManager) ? "noreply@localhost" : GetActiveVenue().EmailManager, pGuest.Email, link.VenueActivationText, text);
                sent = true;
            }
            else sent = false;
            pMsg = sent ? "Sent" : "Not sent: no " + (pSendSMS ? "cell number" : "e-mail address");
            if (sent) AddActivity("Guest account link sent to contact " + pGuest.ContactID, ActivityCategory.Reservation, pGuest.ResID, pActiveUserID);
            return sent;
        }

        #endregion

        #region Remote reservation server

        /// <summary>The LordaliaServer of the reservation system the POS posts to (the venue's POSRemoteResIPAddress and port), through SdlDB.GetDBServer.</summary>
        private static ILordaliaServer remoteServer()
        {
            DataTable dt = table("SELECT TOP 1 POSRemoteResIPAddress,POSRemoteResIPPort FROM SdVenues ORDER BY VenueID");
            string host = dt.Rows.Count == 0 ? "" : convert(dt.Rows[0][0], typeof(string), "") as string;
            if (string.IsNullOrEmpty(host)) throw new InvalidOperationException("No remote reservation server is set for the venue.");
            return JalvaVel.SdlDB.GetDBServer(host + ":" + dt.Rows[0][1] + "/LordaliaServer");
        }

        public List<POSRemoteResAccount> GetPosRemoteAccounts()
        {
            return remoteServer().LoadAllAccounts().Where(a => a.mIsActive).Select(a => new POSRemoteResAccount { AccountID = a.mAccountID, AccountName = a.mName }).ToList();
        }

        public decimal GetPosRemoteAccountBalance(int pAccID)
        {
            DataSet ds = remoteServer().GetDataSet2("SELECT SUM(Amount) FROM SdTransactions WHERE AccountID=@AccountID AND Cancel_TransactionID IS NULL",
                new List<DBParam> { new DBParam { Name = "@AccountID", DBType = SqlDbType.Int, Value = pAccID } });
            object v = ds.Tables[0].Rows.Count > 0 ? ds.Tables[0].Rows[0][0] : null;
            return v == null || v == DBNull.Value ? 0 : Convert.ToDecimal(v);
        }

        /// <summary>The remote system's guests in house, each with the products charged to the stay.</summary>
        public List<POSRemoteResInHouseGuests> GetPosRemoteInHouseReservations()
        {
            ILordaliaServer remote = remoteServer();
            return remote.LoadCalendarReservations(DateTime.Today, DateTime.Today.AddDays(1)).Where(r => r.ReservationStatusID == cStatusInHouse).Select(r => new POSRemoteResInHouseGuests
            {
                ReservationID = r.ReservationID, AccountID = r.AgentID, ContactID = r.ContactID, LastName = r.Contacts != null && r.Contacts.Count > 0 ? r.Contacts[0].Lastname : "",
                RoomName = remote.LoadAllProducts().Where(p => p.ProductID == r.ProductID).Select(p => p.Name).FirstOrDefault() ?? "",
                Products = remote.GetReservationsUnProcessedProducts(r.ReservationID)
            }).ToList();
        }

        #endregion
    }
}
