/*
 * Exposes back-office operations as Web API POST actions, covering channel uploads, venue details,
 * reservations and transactions, pricing, accounting updates and inventory. Almost every action is
 * a thin pass-through: it hands its arguments to a static method in the SDL or ChannelManagement
 * namespaces, or to a worker object built for that one request, and returns the result unchanged
 * as the response body. No action keeps state between requests, so clients may call them in any
 * order. Each action uses the same try/catch, which writes the exception to the log and rethrows
 * it, so the client still receives the failure as an error response.
 */
#region Using Directives

using System;
using System.Collections.Generic;

using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Results;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using CRS = LANREVO.ChannelContracts;
using CS = ChannelManagement.Channels.Semper;
using SDL = BelraBex;
using System.Drawing;
using System.IO;

using Utils = SBase.Utils;

#endregion

namespace WEBHOST
{
    #region Atributes

    // Because this action filter is applied to the class, it runs around every action in the
    // controller rather than around selected ones.
    [Attributes.ReloadCacheActionFilter]

    #endregion
    public class WEBController : ApiController
    {
        #region Channel Manager

        #region Semper

        /// <summary>
        /// Web API binds simple parameters such as pVenueID, pChannelID and pActiveUserID from the
        /// query string, and the specials list, a complex type, from the request body. The same
        /// split holds for every action below that mixes a list or struct with plain values.
        /// </summary>
        [HttpPost]
        public SDL.Structs.ResponseStruct UploadSemperChannelSpecials(List<ChannelManagement.ChannelManagementStructs.SemperActiveSpecial> pSpecials, int pVenueID, int pChannelID, int pActiveUserID)
        {
            try
            {
                return ChannelManagement.Channels.Semper.UploadSpecials(pSpecials, pVenueID, pChannelID, pActiveUserID);
            }
            catch (Exception ex)
            {
                // The log write comes before the rethrow so the failure is recorded on the server
                // even though Web API turns the rethrown exception into an error response for the
                // client.
                Utils.WriteLog(ex, Utils.LogType.Error);
                throw ex;
            }
        }

        /// <summary>
        /// Uploads the extra products for one venue. Unlike the specials and room type uploads,
        /// this call takes no channel ID.
        /// </summary>
        [HttpPost]
        public SDL.Structs.ResponseStruct UploadSemperChannelExtraProducts(List<CS.ExtraProductDetails> pExtraProducts, int pVenueID, int pActiveUserID)
        {
            try
            {
                return ChannelManagement.Channels.Semper.UploadExtraProducts(pExtraProducts, pVenueID, pActiveUserID);
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Error);
                throw ex;
            }
        }

        /// <summary>
        /// Builds a Rates worker scoped to one venue, channel and channel property for this request
        /// only, then asks it to upload the posted rate setups.
        /// </summary>
        [HttpPost]
        public SDL.Structs.ResponseStruct UploadVenueChannelRates(List<SDL.Structs.RatesSetup> pData, int pVenueID, int pChannelID, int pChannelPropertyID, int pActiveUserID)
        {
            try
            {
                ChannelManagement.Rates lRates = new ChannelManagement.Rates(pVenueID, pChannelID, pChannelPropertyID);

                // The constructor and the upload call both receive pChannelID from the same
                // argument, so the two always agree on the channel.
                return lRates.UploadVenueChannelRates(pData, pActiveUserID, pChannelID);
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Error);
                throw ex;
            }
        }

        /// <summary>
        /// Forwards the posted room type list, with its venue and channel, to the Semper room type
        /// upload and returns that response.
        /// </summary>
        [HttpPost]
        public SDL.Structs.ResponseStruct UploadSemperChannelRoomTypes(List<CS.RoomTypeDetails> pData, int pVenueID, int pChannelID, int pActiveUserID)
        {
            try
            {
                return ChannelManagement.Channels.Semper.UploadRoomTypes(pData, pVenueID, pChannelID);
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Error);
                throw ex;
            }
        }

        /// <summary>
        /// The images arrive as one object rather than a list, so the whole request body
        /// deserialises into a single SemperChannelImages value.
        /// </summary>
        [HttpPost]
        public SDL.Structs.ResponseStruct UploadSemperChannelImages(CS.SemperChannelImages pData, int pVenueID, int pActiveUserID)
        {
            try
            {
                return ChannelManagement.Channels.Semper.UploadImages(pData, pVenueID);
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Error);
                throw ex;
            }
        }

        /// <summary>
        /// Like the images upload, the guest field settings arrive as a single body object and are
        /// forwarded with the venue ID only.
        /// </summary>
        [HttpPost]
        public SDL.Structs.ResponseStruct UploadSemperChannelEnforcedFieldSettings(CS.SemperGuestFieldSettings pData, int pVenueID, int pActiveUserID)
        {
            try
            {
                return ChannelManagement.Channels.Semper.UploadEnforcedFieldSettings(pData, pVenueID);
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Error);
                throw ex;
            }
        }

        #endregion

        /// <summary>
        /// Saves a contract agreement from the posted contract details. The returned ResponseStruct
        /// carries the outcome back to the client.
        /// </summary>
        [HttpPost]
        public SDL.Structs.ResponseStruct SaveContractAgreement(CRS.ContractDetailsStruct pContractDetails, int pActiveUserID)
        {
            try
            {
                return ChannelManagement.VenueChannels.SaveContractAgreement(pContractDetails, pActiveUserID);
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Error);
                throw ex;
            }
        }

        /// <summary>
        /// Builds a Rooms worker scoped to venue, channel and channel property, then uploads the
        /// posted room setups through it.
        /// </summary>
        [HttpPost]
        public SDL.Structs.ResponseStruct UploadRoomsToChannel(List<ChannelManagement.ChannelManagementStructs.RoomsSetup> pData, int pVenueID, int pChannelID, int pChannelPropertyID, int pActiveUserID)
        {
            try
            {
                ChannelManagement.Rooms lRooms = new ChannelManagement.Rooms(pVenueID, pChannelID, pChannelPropertyID);

                // The third argument is always true for calls made through this action.
                return lRooms.UploadRoomsToChannel(pData, pActiveUserID, true);
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Error);
                throw ex;
            }
        }

        /// <summary>
        /// Creates a Venue worker for the request's venue, with -1 as its second argument, and
        /// uploads the posted channel list through it.
        /// </summary>
        [HttpPost]
        public SDL.Structs.ResponseStruct UploadVenueChannels(List<SDL.Structs.UploadVenueChannelModel> pData, int pVenueID, int pActiveUserID)
        {
            try
            {
                ChannelManagement.Venue lVenue = new ChannelManagement.Venue(pVenueID, -1);

                return lVenue.UploadVenueChannels(pData, pActiveUserID);
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Error);
                throw ex;
            }
        }
        #endregion

        #region Venue

        /// <summary>
        /// The venue ID comes from the posted SdlVenueInfo rather than the query string. If the
        /// body is missing, reading pVenue.VenueID throws inside the try, so the failure is logged
        /// and rethrown like any other.
        /// </summary>
        [HttpPost]
        public SDL.Structs.ResponseStruct UploadVenueDetails(SDL.SdlVenueInfo pVenue, int pActiveUserID)
        {
            try
            {
                // The second constructor argument is -1, the same as in UploadVenueChannels.
                ChannelManagement.Venue lVenue = new ChannelManagement.Venue(pVenue.VenueID, -1);

                return lVenue.UploadVenueDetails(pVenue, pActiveUserID);
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Error);
                throw ex;
            }
        }

        #endregion

        #region Reservation & Transactions

        /// <summary>
        /// All three parameters are simple types, so they all bind from the query string. The
        /// action returns true whenever the allocation change does not throw and never returns
        /// false; failures reach the client only as error responses.
        /// </summary>
        [HttpPost]
        public bool ChangeGroupAllocation(int pGroupResID, bool pChargeMaster, int pActiveUserID)
        {
            try
            {
                SDL.BrameviaTransaction.ChangeGroupAllocation(pGroupResID, pChargeMaster, pActiveUserID);
                return true;
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Error);
                throw ex;
            }
        }

        /// <summary>
        /// Returns the library's bool result unchanged, so false here means the split call itself
        /// reported failure rather than throwing.
        /// </summary>
        [HttpPost]
        public bool SplitBillingAccountTransactions(SDL.Structs.SplitTransData pData, int pActiveUserID)
        {
            try
            {
                return SDL.BrameviaTransaction.SplitBillingAccountTransactions(pData, pActiveUserID);
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Error);
                throw ex;
            }
        }

        /// <summary>
        /// Forwards the reallocation data together with the reservation the transactions come from
        /// and returns the library's result.
        /// </summary>
        [HttpPost]
        public bool ReAllocateTransToBillingAccount(SDL.Structs.ReAllocateTransData pData, int pOrigionalReservationID, int pActiveUserID)
        {
            try
            {
                return SDL.BrameviaTransaction.ReAllocateTransactionsToBillingAccount(pData, pOrigionalReservationID, pActiveUserID);
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Error);
                throw ex;
            }
        }

        /// <summary>
        /// Takes no user ID. The posted deposit values are the only input and are bound from the
        /// body.
        /// </summary>
        [HttpPost]
        public bool SaveReservationDepositValues(SDL.Structs.ReservationDepositValues pResDepositVals)
        {
            try
            {
                return SDL.BrameviaReservation.SaveDepositValues(pResDepositVals);
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Error);
                throw ex;
            }
        }

        /// <summary>
        /// The date range and calendar type bind from the query string, and the product ID list
        /// binds from the body. The reservation list comes straight from
        /// CalendarClass.LoadAllReservations.
        /// </summary>
        [HttpPost]
        public List<SDL.CalendarClass.CalendarReservation> LoadAllCalendarReservations(DateTime pStartDate, DateTime pEndDate, SDL.CalendarClass.CalendarType pCalendarType, List<int> pProductIDs)
        {
            try
            {
                return SDL.CalendarClass.LoadAllReservations(pStartDate, pEndDate, pCalendarType, pProductIDs);
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Error);
                throw ex;
            }
        }

        /// <summary>
        /// Returns the int produced by the quote conversion, unchanged, as the response body.
        /// </summary>
        [HttpPost]
        public int ConvertQuoteToReservation(SDL.BrameviaQuote pQuote, int pActiveUserID, string pActiveTerminalID, bool pChargeMaster)
        {
            try
            {
                return SDL.BrameviaQuote.ConvertToReservation(pQuote, pActiveUserID, pActiveTerminalID, pChargeMaster);
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Error);
                throw ex;
            }
        }

        /// <summary>
        /// Forwards the quote ID with the old and new product IDs and returns the library's bool.
        /// </summary>
        [HttpPost]
        public bool ChangeQuoteTransactionID(int pQuoteID, int pOldProductID, int pNewProductID)
        {
            try
            {
                return SDL.BrameviaQuote.ChangeQuoteTransID(pQuoteID, pOldProductID, pNewProductID);
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Error);
                throw ex;
            }
        }

        /// <summary>
        /// Each request builds its own transaction generator bound to the caller's terminal, so
        /// charge lists from concurrent requests are never shared.
        /// </summary>
        [HttpPost]
        public List<SDL.BrameviaTransaction> ChargeQuote(SDL.BrameviaQuote pQuote, int pActiveUserID, string pActiveTerminalID)
        {
            try
            {
                SDL.BrameviaTransactionGenerate lGenerate = new SDL.BrameviaTransactionGenerate(pActiveTerminalID);

                return lGenerate.ChargeQuote(pQuote, pActiveUserID);
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Error);
                throw ex;
            }
        }

        /// <summary>
        /// On success returns the rate's CustomRateID as read after Save. For example, if Save
        /// returns true and the rate then holds ID 57, the client gets 57; if Save returns false,
        /// the client gets -1.
        /// </summary>
        [HttpPost]
        public int SaveCustomRates(SDL.BrameviaCustomRate pCustomRate)
        {
            try
            {
                if (pCustomRate.Save())
                {
                    return pCustomRate.CustomRateID;
                }
                else
                {
                    return -1;
                }
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Error);
                throw ex;
            }
        }

        /// <summary>
        /// Forwards the transaction together with its account, reservation, product and payment
        /// IDs, the cash-sale flag and the user, and returns the transaction object the library
        /// hands back.
        /// </summary>
        [HttpPost]
        public SDL.BrameviaTransaction SaveNewTransaction(SDL.BrameviaTransaction pTran, int pAccountID, int pResID, int pProductID, int pPaymentID, bool pIsCashSale, int pActiveUserID)
        {
            try
            {
                return SDL.BrameviaTransaction.SaveNewTransaction(pTran, pAccountID, pResID, pProductID, pPaymentID, pIsCashSale, pActiveUserID);
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Error);
                throw ex;
            }
        }

        /// <summary>
        /// Saves a card transaction from the posted banking data and returns the library's bool.
        /// </summary>
        [HttpPost]
        public bool SaveInternetCCTransaction(SDL.Structs.IXVIZOBankingTransaction pTran)
        {
            try
            {
                return SDL.BrameviaTransaction.SaveInternetCCTransaction(pTran);
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Error);
                throw ex;
            }
        }

        /// <summary>
        /// Stores the posted attachment through SdlAttachment.Save and returns its bool result.
        /// </summary>
        [HttpPost]
        public bool SaveAttachmentWeb(SDL.SdlAttachment pAttachment)
        {
            try
            {
                return SDL.SdlAttachment.Save(pAttachment);
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Error);
                throw ex;
            }
        }

        /// <summary>
        /// Builds the guest details document for the reservation and the listed contacts. The flags
        /// choose pre-check-in and e-guest variants.
        /// </summary>
        [HttpPost]
        public bool AttachCheckInDocument(int pReservationID, List<int> pContactIDS, bool pIsPreCheckIn, bool pIsEGuest)
        {
            try
            {
                return SDL.BrameviaReservationCheckIn.GenerateGuestDetailsDocument(pReservationID, pContactIDS, pIsPreCheckIn, pIsEGuest);
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Error);
                throw ex;
            }
        }

        /// <summary>
        /// Saves an e-guest registration form. An optional base64 photo is stored first as its own
        /// image record, and its ID is linked to the form before the form is saved.
        /// </summary>
        [HttpPost]
        public bool SaveEGuestRegForm(SDL.BrameviaReservationCheckIn pEGuestData)
        {
            try
            {
                // no photo here....
                pEGuestData.Photo = -1;
                // The photo step runs only when a photo string was posted. With no photo, Photo
                // stays -1 and the form is saved without one.
                if (!string.IsNullOrEmpty(pEGuestData.PhotoString))
                {
                    // Possibly not having photo can throw a error!!
                    try
                    {
                        Utils.WriteLog("Camera Photo: " + pEGuestData.PhotoString, Utils.LogType.Webserver, false);

                        // Converts the base64 text to bytes and loads them as a Bitmap. Text that
                        // is not valid base64, or bytes that are not an image, throw here and are
                        // handled by the inner catch.
                        Bitmap guestPhoto = new Bitmap(new MemoryStream(Convert.FromBase64String(pEGuestData.PhotoString)));

                        if (guestPhoto != null)
                        {
                            SDL.SdlImage newGuestPhoto = new SDL.SdlImage();
                            // The image record is loaded with -1 before its Image is set and
                            // saved, and its ImageID is read only after Save.
                            newGuestPhoto.Load(-1);
                            newGuestPhoto.Image = guestPhoto;
                            newGuestPhoto.Save();

                            pEGuestData.Photo = newGuestPhoto.ImageID;
                        }
                    }
                    catch (Exception ex)
                    {
                        Utils.WriteLog("Error saving photo for Reservation, Check In App! " + ex, Utils.LogType.Webserver, false);
                    }
                }

                // Saves with false and true as its two flags and reports success only when Save
                // returns a value above zero.
                return pEGuestData.Save(false, true) > 0;
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Error);
                throw ex;
            }
        }

        /// <summary>
        /// Uses the same photo handling as SaveEGuestRegForm, but passes pPreCheckIn as the first
        /// save flag and false as the second, and returns Save's int to the client as is rather
        /// than turning it into a bool.
        /// </summary>
        [HttpPost]
        public int ReservationCheckIn(SDL.BrameviaReservationCheckIn pResCheckIn, bool pPreCheckIn)
        {
            try
            {
                pResCheckIn.Photo = -1; // make sure it is cleared on new checkin
                if (!string.IsNullOrEmpty(pResCheckIn.PhotoString))
                {
                    // Possibly not having photo can throw a error!!
                    try
                    {
                        Utils.WriteLog("Camera Photo: " + pResCheckIn.PhotoString, Utils.LogType.Webserver, false);

                        Bitmap guestPhoto = new Bitmap(new MemoryStream(Convert.FromBase64String(pResCheckIn.PhotoString)));

                        if (guestPhoto != null)
                        {
                            SDL.SdlImage newGuestPhoto = new SDL.SdlImage();
                            newGuestPhoto.Load(-1);
                            newGuestPhoto.Image = guestPhoto;
                            newGuestPhoto.Save();

                            pResCheckIn.Photo = newGuestPhoto.ImageID;
                        }
                    }
                    catch (Exception ex)
                    {
                        Utils.WriteLog("Error saving photo for Reservation, Check In App! " + ex, Utils.LogType.Webserver, false);
                    }
                }

                return pResCheckIn.Save(pPreCheckIn, false);
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Error);
                throw ex;
            }
        }

        /// <summary>
        /// This action has no HttpPost attribute and its name does not start with an HTTP verb, so
        /// Web API's default selection still makes it respond to POST.
        /// </summary>
        public bool ReservationCheckOut(SDL.BrameviaReservationCheckOut pCheckOutDetails)
        {
            try
            {
                return pCheckOutDetails.Save();
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Error);
                throw ex;
            }
        }

        [HttpPost]
        public SDL.Devices.DeviceExecuteInfo SaveDeviceInfo(SDL.Devices.DeviceInfo pDeviceInfo)
        {
            try
            {
                return SDL.Devices.Save(pDeviceInfo);
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Error);
                throw ex;
            }
        }

        /// <summary>
        /// Returns the quote's ID after a successful save, or -1 when Save returns false.
        /// </summary>
        [HttpPost]
        public int SaveQuote(SDL.BrameviaQuote pQuote, int pActiveUserID)
        {
            try
            {
                // Whether the quote is new is captured before Save, from the ID as it was posted:
                // any value of 0 or below counts as new.
                bool lIsNewQuote = pQuote.QuoteID <= 0;

                if (pQuote.Save())
                {
                    if (lIsNewQuote)
                    {
                        // Only new quotes are logged as activity. For example, a waitlist entry
                        // whose ID after saving is 120 produces "User created waitlist # 120"
                        // under the Quotes category.
                        SDL.SdlActivityLog.AddActivity("User created " + (pQuote.IsWaitlist ? "waitlist" : "quote") + " # " + pQuote.QuoteID, SDL.Enums.ActivityCategory.Quotes, -1, pActiveUserID);
                    }

                    return pQuote.QuoteID;
                }
                else
                {
                    return -1;
                }
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Error);
                throw ex;
            }
        }

        /// <summary>
        /// Counts reservations against the active venue held in SdlCache rather than a venue named
        /// in the request. The product ID list comes from the body and the dates from the query
        /// string.
        /// </summary>
        [HttpPost]
        public Dictionary<int, int> CountReservationsOnProduct(List<int> pProductIDs, DateTime pDateArrival, DateTime pDateDeparture)
        {
            try
            {
                return SDL.SdlCache.ActiveVenue.CountReservationsOnProduct(pProductIDs, pDateArrival, pDateDeparture);
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Error);
                throw ex;
            }
        }

        /// <summary>
        /// The reservation binds from the body, and the terminal ID, billing account ID, user and
        /// original arrival date come from the query string.
        /// </summary>
        [HttpPost]
        public List<SDL.BrameviaTransaction> ChargeReservationForInvoice(string pActiveTerminalID, SDL.BrameviaReservation pRes, int pBillingAccountID, int pActiveUserID, DateTime pOriginalDateArrival)
        {
            try
            {
                SDL.BrameviaTransactionGenerate lGenerate = new SDL.BrameviaTransactionGenerate(pActiveTerminalID);

                // Only the account ID is known here, so a BillAccount is built carrying just
                // AccountID and is handed to the generator.
                return lGenerate.ChargeReservationForInvoice(pRes, new SDL.Structs.BillAccount() { AccountID = pBillingAccountID }, pActiveUserID, pOriginalDateArrival);
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Error);
                throw ex;
            }
        }

        /// <summary>
        /// Saves the posted calendar settings for the user and returns the library's bool.
        /// </summary>
        [HttpPost]
        public bool UpdateUsersCalendarProperties(SDL.CalendarClass.CalendarProperties pCalendarSettings)
        {
            try
            {
                return SDL.CalendarClass.SaveUsersCalendarProperties(pCalendarSettings);
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Error);
                throw ex;
            }
        }

        /// <summary>
        /// Forwards the cancellation reason and the guest-payment and reverse-all flags with the
        /// reservation, and returns whether the deduct-deposit cancellation succeeded.
        /// </summary>
        [HttpPost]
        public bool ProcessDeductDepositReservationCancelation(SDL.BrameviaReservation pReservation, string pReason, bool pProcessGuestPayment, bool pReverseAll, int pActiveUserID)
        {
            try
            {
                return SDL.BrameviaReservation.ProcessDeductDepositCancelation(pReservation, pReason, pProcessGuestPayment, pReverseAll, pActiveUserID);
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Error);
                throw ex;
            }
        }

        /// <summary>
        /// Moves a reservation as described by the posted move details and returns the library's
        /// response.
        /// </summary>
        [HttpPost]
        public SDL.Structs.ResponseStruct MoveReservation(SDL.Structs.MoveReservationStruct pMoveResDetails, int pActiveUserID)
        {
            try
            {
                return SDL.BrameviaReservation.MoveReservationTo(pMoveResDetails, pActiveUserID);
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Error);
                throw ex;
            }
        }

        /// <summary>
        /// Adds the reservation to the user's recent folios. Both IDs bind from the query string.
        /// </summary>
        [HttpPost]
        public bool AddRecentFolio(int pReservationID, int pUserID)
        {
            try
            {
                return SDL.SdlUser.AddRecentFolio(pReservationID, pUserID);
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Error);
                throw ex;
            }
        }

        /// <summary>
        /// pDoChecks and pDoAutomatedEntries are forwarded as given, so the client decides whether
        /// checks and automated entries run during this save.
        /// </summary>
        [HttpPost]
        public SDL.Structs.ResponseStruct SaveReservation(SDL.BrameviaReservation pRes, int pActiveUserID, bool pDoChecks, bool pDoAutomatedEntries)
        {
            try
            {
                return SDL.BrameviaReservation.Save(pRes, pActiveUserID, pDoChecks, pDoAutomatedEntries);
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Error);
                throw ex;
            }
        }

        /// <summary>
        /// Runs the checks on the reservation exactly as posted. Nothing is loaded or saved here,
        /// so the result reflects only the body's contents.
        /// </summary>
        [HttpPost]
        public SDL.Structs.ResponseStruct ReservationDoAllChecks(SDL.BrameviaReservation pRes)
        {
            try
            {
                return pRes.DoAllChecks();
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Error);
                throw ex;
            }
        }

        /// <summary>
        /// Like ReservationDoAllChecks, this runs the enforced-field check on the posted object
        /// only and returns its response.
        /// </summary>
        [HttpPost]
        public SDL.Structs.ResponseStruct CheckEnforcedFields(SDL.BrameviaReservation pRes)
        {
            try
            {
                return pRes.CheckEnforcedFields();
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Error);
                throw ex;
            }
        }

        #endregion

        #region Accounting Package

        /// <summary>
        /// Takes the accounting payload as raw JSON and returns a text message instead of a status
        /// object.
        /// </summary>
        [HttpPost]
        public string UpdateAccountingData(JObject pAccountingData)
        {
            try
            {
                string lMessage = string.Empty;

                // The message from the out parameter is written to the accounting log whether or
                // not the update succeeded, even when it is empty.
                bool lSuccess = SDL.SdlAccountingExports.UpdateAccountingData(pAccountingData, out lMessage);

                Utils.WriteLog("message" + lMessage, Utils.LogType.Accounting, false);

                // On success the client always receives the fixed text "SuccessFully Updated", and
                // on failure it receives the message the library returned.
                return lSuccess ? "SuccessFully Updated" : lMessage;
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Error);
                throw ex;
            }
        }

        #endregion

        #region PriceLists

        /// <summary>
        /// The generator does not return the prices directly. GetPerPersonPrice fills the
        /// generator's mChargeTransactions list, and that list is read afterwards, so the call must
        /// come before the read.
        /// </summary>
        [HttpPost]
        public List<SDL.BrameviaTransaction> GetPerPersonPrice(SDL.Structs.PriceParamsStruct pParams)
        {
            try
            {
                SDL.BrameviaTransactionGenerate lGenerate = new SDL.BrameviaTransactionGenerate(pParams.ActiveTerminalID);
                // Guest counts for adults and the three child groups come from the params struct
                // together with the rate, product, date, reservation and custom rate.
                lGenerate.GetPerPersonPrice(pParams.RateNameID, pParams.ProductID, pParams.EffectiveDate, pParams.Adults, pParams.Child1, pParams.Child2, pParams.Child3,
                                            pParams.ReservationID, pParams.CustomRateID, pParams.IsFromCasualSaleWizard);
                return lGenerate.mChargeTransactions;
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Error);
                throw ex;
            }
        }

        /// <summary>
        /// Uses the same fill-then-read pattern as GetPerPersonPrice, but per-unit pricing takes no
        /// guest counts.
        /// </summary>
        [HttpPost]
        public List<SDL.BrameviaTransaction> GetPerUnitPrice(SDL.Structs.PriceParamsStruct pParams)
        {
            try
            {
                SDL.BrameviaTransactionGenerate lGenerate = new SDL.BrameviaTransactionGenerate(pParams.ActiveTerminalID);
                lGenerate.GetPerUnitPrice(pParams.RateNameID, pParams.ProductID, pParams.EffectiveDate, pParams.ReservationID, pParams.CustomRateID, pParams.IsFromCasualSaleWizard);
                return lGenerate.mChargeTransactions;
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Error);
                throw ex;
            }
        }

        /// <summary>
        /// Builds a generator for the caller's terminal and returns the transactions it produces
        /// for the posted charge info.
        /// </summary>
        [HttpPost]
        public List<SDL.BrameviaTransaction> ChargeProduct(SDL.Structs.ChargeInfo pChargeInfo, string pActiveTerminalID)
        {
            try
            {
                SDL.BrameviaTransactionGenerate lGenerate = new SDL.BrameviaTransactionGenerate(pActiveTerminalID);

                return lGenerate.ChargeProduct(pChargeInfo);
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Error);
                throw ex;
            }
        }


        /// <summary>
        /// Saves the posted charge items against the account and contact. pRepeatCharges is
        /// forwarded unchanged to the library.
        /// </summary>
        [HttpPost]
        public SDL.Structs.ResponseStruct SaveChargeProductTransactions(List<SDL.Structs.ChargeProductTransStruct> pChargeItems, int pAccountID, int pContactID, string pTerminalNo, bool pRepeatCharges, int pActiveUserID)
        {
            try
            {
                return SDL.BrameviaTransaction.SaveChargeProductTransactions(pChargeItems, pAccountID, pContactID, pTerminalNo, pRepeatCharges, pActiveUserID);
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Error);
                throw ex;
            }
        }

        /// <summary>
        /// The charge info binds from the body, and the terminal, user and the two flags come from
        /// the query string.
        /// </summary>
        [HttpPost]
        public List<SDL.BrameviaTransaction> ChargeReservation(string pActiveTerminalID, int pActiveUserID, bool pCheckTranExist, bool pNoLongStay, SDL.Structs.ChargeInfo pChargeInfo)
        {
            try
            {
                if (string.IsNullOrEmpty(pActiveTerminalID))
                {
                    SDL.BrameviaTransactionGenerate lEmpty = new SDL.BrameviaTransactionGenerate();
                }

                // The generator that does the charging is always built with pActiveTerminalID as
                // passed, whether or not that value is empty.
                SDL.BrameviaTransactionGenerate lGenerate = new SDL.BrameviaTransactionGenerate(pActiveTerminalID);

                return lGenerate.ChargeReservation(pChargeInfo, pActiveUserID, pCheckTranExist, pNoLongStay);
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Error);
                throw ex;
            }
        }

        #endregion

        #region Inventory Management

        #region GoodsOnHand

        /// <summary>
        /// Every action in this region catches only ApplicationException. Any other exception type
        /// leaves the action without being logged here, though it still reaches the client as an
        /// error response.
        /// </summary>
        [HttpPost]
        public Dictionary<int, SDL.Structs.ProductCostPrices> GetCostPricesForProductInStorageArea(List<int> pProducts, int pStorageAreaID)
        {
            try
            {
                return SDL.GoodsOnHand.GetCostPricesForProducts(pProducts, pStorageAreaID);
            }
            catch (ApplicationException ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Error);
                throw ex;
            }
        }

        /// <summary>
        /// Saves a list of stock transfers into one target storage area for the given effective
        /// date and returns the library's string result.
        /// </summary>
        [HttpPost]
        public string SaveStockTransferInfoList(List<SDL.Structs.StockTransferInfo> pTransferInfo, int pToStorageAreaID, DateTime pEffectiveDate, int pActiveUserID)
        {
            try
            {
                return SDL.GoodsOnHand.SaveStockTransferInfoList(pTransferInfo, pToStorageAreaID, pEffectiveDate, pActiveUserID);
            }
            catch (ApplicationException ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Error);
                throw ex;
            }
        }

        /// <summary>
        /// Saves goods-on-hand rows produced when an order is converted to a GRV, keyed by
        /// pOrderNumber.
        /// </summary>
        [HttpPost]
        public bool SaveGoodsOnHandOnGRVConvert(List<SDL.GoodsOnHand> pData, string pOrderNumber, int pActiveUserID)
        {
            try
            {
                return SDL.GoodsOnHand.SaveGoodsOnHandOnGRVConvert(pData, pOrderNumber, pActiveUserID);
            }
            catch (ApplicationException ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Error);
                throw ex;
            }
        }

        /// <summary>
        /// The arguments are swapped when forwarded: GoodsOnHand.Save takes the old unit count
        /// first and the list second.
        /// </summary>
        [HttpPost]
        public bool SaveGoodsOnHand(List<SDL.GoodsOnHand> pGoodsOnHand, int pOldNumUnits)
        {
            try
            {
                return SDL.GoodsOnHand.Save(pOldNumUnits, pGoodsOnHand);
            }
            catch (ApplicationException ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Error);
                throw ex;
            }
        }

        #endregion

        #region GoodsReceivedNote

        /// <summary>
        /// Saves goods returned details for the user and returns the library's bool.
        /// </summary>
        [HttpPost]
        public bool SaveGoodsReturnedDetails(List<SDL.Structs.GoodsReturnDetailsStruct> pDetails, int pActiveUserID)
        {
            try
            {
                return SDL.GoodsReceived.GoodsReturnedDetails.Save(pDetails, pActiveUserID);
            }
            catch (ApplicationException ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Error);
                throw ex;
            }
        }

        /// <summary>
        /// Forwards the posted goods received data to the handler and returns its response struct.
        /// </summary>
        [HttpPost]
        public SDL.Structs.ResponseStruct SaveGoodsReceivedOnHand(SDL.GoodsReceivedHandler.GoodsReceivedOnHandData pGoodsReceivedData)
        {
            try
            {
                return SDL.GoodsReceivedHandler.SaveGoodsReceivedOnHand(pGoodsReceivedData);
            }
            catch (ApplicationException ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Error);
                throw ex;
            }
        }

        /// <summary>
        /// Declaring pMatchUnitPrice as object makes Web API bind it from the body, and a missing
        /// value arrives as null.
        /// </summary>
        [HttpPost]
        public List<SDL.Structs.UnitsInStorageAreaStruct> GetGRVProductUnitsInAllStorageAreas(int pProductID, string pOrderNumber, object pMatchUnitPrice)
        {
            try
            {
                // A null body means no price filter. Any other value goes through
                // Convert.ToDecimal, so a posted 12.5 becomes 12.5m. A value that cannot be
                // converted raises a format or cast exception, which the ApplicationException
                // catch below does not log.
                decimal? lMatchUnitPrice = (pMatchUnitPrice == null ? null : new decimal?(Convert.ToDecimal(pMatchUnitPrice)));

                return SDL.BrameviaProducts.GetGRVProductUnitsInAllStorageAreas(pProductID, pOrderNumber, lMatchUnitPrice);
            }
            catch (ApplicationException ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Error);
                throw ex;
            }
        }

        /// <summary>
        /// Forwards the posted purchase order data to the handler and returns its response.
        /// </summary>
        [HttpPost]
        public SDL.Structs.ResponseStruct SavePurchaseOrderData(SDL.PurchaseOrderHandler.PurchaseOrderData pPurchaseOrderData)
        {
            try
            {
                return SDL.PurchaseOrderHandler.SavePurchaseOrderData(pPurchaseOrderData);
            }
            catch (ApplicationException ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Error);
                throw ex;
            }
        }

        /// <summary>
        /// Saves GRV detail lines and, only when that save succeeds and pSaveProdCostPrice is true,
        /// updates product cost prices from the same lines.
        /// </summary>
        [HttpPost]
        public bool SaveGoodsReceivedDetails(List<SDL.Structs.DetailsStruct> pDetails, bool pSaveProdCostPrice)
        {
            // The result starts as false and is returned after the try block, so it reports only
            // whether the detail lines saved, not the cost price update.
            bool lIsSuccessfull = false;
            try
            {
                lIsSuccessfull = SDL.GoodsReceived.GoodsReceivedDetails.Save(pDetails);
                // Both operands are plain bools, so the non-short-circuit & gives the same result
                // as && here.
                if (lIsSuccessfull & pSaveProdCostPrice)
                {
                    SDL.GoodsReceived.UpdateGRVProductCostPrices(pDetails);
                }
            }
            catch (ApplicationException ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Error);
                throw ex;
            }
            return lIsSuccessfull;
        }

        /// <summary>
        /// Saves the GRV header, passing the previous GRV number so the save can identify the
        /// header being changed.
        /// </summary>
        [HttpPost]
        public bool SaveGoodsReceivedHeaderDetails(SDL.GoodsReceived.GoodsReceivedHeader pHeader, string pOldGRVNumber)
        {
            try
            {
                return pHeader.Save(pOldGRVNumber);
            }
            catch (ApplicationException ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Error);
                throw ex;
            }
        }

        #endregion

        #region Recipes

        /// <summary>
        /// Recalculates rate tables for the posted recipes and returns one costing result list from
        /// the library.
        /// </summary>
        [HttpPost]
        public List<SDL.Structs.RecipeCostingsResult> UpdateRecipesRateTable(List<SDL.Structs.RecipeCostingsStruct> pRecipes)
        {
            try
            {
                return SDL.Recipes.UpdateRecipesRateTable(pRecipes);
            }
            catch (ApplicationException ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Error);
                throw ex;
            }
        }

        /// <summary>
        /// Saves the recipe with a fixed true as the second argument, for every call.
        /// </summary>
        [HttpPost]
        public bool SaveRecipe(SDL.Structs.RecipeStruct pRecipe)
        {
            try
            {
                return SDL.Recipes.SaveRecipe(pRecipe, true);
            }
            catch (ApplicationException ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Error);
                throw ex;
            }
        }

        /// <summary>
        /// Saves a recipe by ID with its cost price and product lines, and returns the library's
        /// bool.
        /// </summary>
        [HttpPost]
        public bool SaveWEBRecipe(int pRecipeID, decimal pRecipeCostPrice, List<SDL.Structs.RecipeProductDetails> pRecipeProducts)
        {
            try
            {
                return SDL.Recipes.SaveWEBRecipe(pRecipeID, pRecipeCostPrice, pRecipeProducts);
            }
            catch (ApplicationException ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Error);
                throw ex;
            }
        }

        #endregion

        #endregion
    }
}
