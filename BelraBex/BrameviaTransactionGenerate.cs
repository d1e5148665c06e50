/*
 * Turns reservations, quotes, group bookings and single products into lists of BrameviaTransaction
 * charges. Each entry point fills a Structs.ChargeInfo from its source (a database row, a
 * BrameviaReservation, a BrameviaQuote or a group list), chooses which reservation and account are
 * charged, and passes the result to genTrans. Instance fields such as mTrans and mQuoteID are set
 * by one call and read afterwards, so a call depends on what earlier calls on the same instance
 * left there. The invoice paths return unsaved transactions with amounts multiplied by quantity,
 * levies split out and commission added. GenerateTransForAllResers is the day-end pass that
 * charges and saves every active reservation that has no accommodation charge.
 */
#region Using directives
using SBase;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Web;
using System.Drawing.Printing;
using System.Linq;
using System.Management;
using System.Xml.Serialization;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;

#endregion

namespace BelraBex
{
    public partial class BrameviaTransactionGenerate
    {
        /// <summary>
        /// Per-instance state follows; -1 marks an ID as unset, the same convention initStruct uses
        /// for ChargeInfo IDs.
        /// </summary>
        private int mRateNameID = -1;
        private bool mFromDayEnd;
        /// <summary>
        /// Result list that ChargeProduct returns after genTrans has run; ChargeProduct clears it
        /// first.
        /// </summary>
        private List<BrameviaTransaction> mTrans;
        private BrameviaCustomRate mCustomRate;
        private BrameviaMonthRates mMonthRates;
        private List<BrameviaLevies.RateLevyInfo> mLevies;
        public List<BrameviaTransaction> mChargeTransactions;
        private List<BrameviaTransaction> mLevyTrans;
        private string mPOSTerminalID = string.Empty;
        private string mTerminalID = string.Empty;
        private bool mIsQuote;
        /// <summary>
        /// Quote being charged, -1 when there is none. Only the two ChargeQuote overloads set it,
        /// and nothing here resets it, so later calls on the same instance still see the last quote
        /// ID.
        /// </summary>
        private int mQuoteID = -1;
        private bool mIsChargeMonthlyRate;
        private int mOriginalResID = -1;
        /// <summary>
        /// Created with the instance, so it is never null, even before any levy is generated.
        /// </summary>
        private List<BrameviaTransactionGenerate.checkLevyGenerated> mCheckLevyGenerated = new List<BrameviaTransactionGenerate.checkLevyGenerated>();
        private int mOriginalResIDForLevy = -1;

        #region Constructors

        /// <summary>
        /// Leaves mTerminalID empty, so getConfTerminalID falls back to an empty string when it
        /// finds no transaction row.
        /// </summary>
        public BrameviaTransactionGenerate()
        {
            mFromDayEnd = false;
            mQuoteID = -1;
        }

        /// <summary>
        /// Stores the terminal ID that getConfTerminalID returns when the conference reservation
        /// has no transaction or the lookup fails.
        /// </summary>
        public BrameviaTransactionGenerate(string pAciveTerminalID)
        {
            mTerminalID = pAciveTerminalID;
            mFromDayEnd = false;
            mQuoteID = -1;
        }

        /// <summary>
        /// The only constructor that can set mFromDayEnd to true; GenerateTransForAllResers builds
        /// its instance with the parameterless constructor instead.
        /// </summary>
        public BrameviaTransactionGenerate(bool pFromDayEnd)
        {
            mFromDayEnd = pFromDayEnd;
            mQuoteID = -1;
        }

        #endregion

        #region Charge product

        /// <summary>
        /// Charge specific product
        /// </summary>
        /// <param name="pRes"></param>
        /// <param name="pProdID"></param>
        /// <param name="pRateNameID"></param>
        /// <param name="pEffectiveDate"></param>
        /// <param name="pAccID"></param>
        /// <returns></returns>
        public List<BrameviaTransaction> ChargeProduct(BrameviaReservation pRes, int pProdID, int pRateNameID, DateTime pEffectiveDate, int pAccID)
        {
            // Guest counts, dates, rate data and conference flags come from the reservation, while
            // product, rate name, effective date and charged account come from the arguments, so
            // the same reservation can be priced for any product at any rate; the reservation
            // itself is the charged reservation.
            Structs.ChargeInfo lChargeInfo = new Structs.ChargeInfo
            {
                ProductID = pProdID,
                RateNameID = pRateNameID,
                EffectiveDate = pEffectiveDate,
                ChargeTo_AccountID = pAccID,
                Adults = pRes.Adults,
                Child1 = pRes.Child1,
                Child2 = pRes.Child2,
                Child3 = pRes.Child3,
                ConfResID = pRes.ConfResID,
                CustomRateID = pRes.CustomRateID,
                IsConfRoom = pRes.IsConfRoom,
                ForceLongStayRule = pRes.ForceLongStayRule,
                DateArrival = pRes.DateArrival,
                DateDeparture = pRes.DateDeparture,
                IsTempStorage = pRes.IsTempStorage,
                ChargeTo_ReservationID = pRes.ReservationID,
                ReservationRates = pRes.ReservationRates
            };

            return ChargeProduct(lChargeInfo);
        }

        /// <summary>
        /// Charge specific product
        /// </summary>
        /// <param name="pChargeInfo"></param>

        public List<BrameviaTransaction> ChargeProduct(Structs.ChargeInfo pChargeInfo)
        {
            // Cleared first so that a list left by an earlier call on this instance is never
            // returned as this product's charges.
            mTrans = null;
            Structs.ChargeInfo lChargeInfo = pChargeInfo;
            pChargeInfo.DoSave = false;
            pChargeInfo.IsQuote = false;
            // Uses the genTrans overload that takes the effective date instead of a user ID; its
            // return value is ignored and the result is read from mTrans.
            genTrans(lChargeInfo, pChargeInfo.EffectiveDate, false, 0, false);

            return mTrans;
        }

        #endregion

        #region Charge Reservation
        /// <summary>
        /// Initialize the struct
        /// </summary>
        /// <returns></returns>
        private Structs.ChargeInfo initStruct()
        {
            // IDs start at -1 and guest counts at 0, so a partly filled ChargeInfo reads as unset
            // rather than pointing at record 0; dates start at SqlDateTime.MinValue, the smallest
            // value a SQL Server datetime accepts.
            Structs.ChargeInfo lStruct = new Structs.ChargeInfo();
            lStruct.ChargeTo_AccountID = -1;
            lStruct.ChargeTo_ReservationID = -1;
            lStruct.Original_ReservationID = -1;
            lStruct.ProductID = -1;
            lStruct.RateNameID = -1;
            lStruct.Adults = 0;
            lStruct.Child1 = 0;
            lStruct.Child2 = 0;
            lStruct.Child3 = 0;
            lStruct.ConfResID = -1;
            lStruct.CustomRateID = -1;
            lStruct.DateArrival = System.Data.SqlTypes.SqlDateTime.MinValue.Value;
            lStruct.DateDeparture = System.Data.SqlTypes.SqlDateTime.MinValue.Value;
            lStruct.IsTempStorage = false;
            lStruct.IsConfRoom = false;
            lStruct.DoSave = false;
            lStruct.IsQuote = false;
            lStruct.ForceLongStayRule = false;
            lStruct.ReservationRates = null;
            return lStruct;
        }

        /// <summary>
        /// Charge a reservation, from the details in SdReservations
        /// </summary>
        /// <param name="pResID"></param>
        /// <returns></returns>
        public List<BrameviaTransaction> chargeReservation(int pResID, bool pDoSave, int pActiveUserID)
        {
            string lSql;
            Structs.ChargeInfo lStruct = initStruct();
            try
            {
                // The column order in this SELECT fixes the reader ordinals used below, so adding
                // or moving a column means renumbering every read.
                lSql = "SELECT TOP 1 Agent_AccountID,ProductID,RateNameID,Adults,Child1,Child2,Child3,Conf_ReservationID,CustomRateID,DateArrival,DateDepart,IsConfRoom,TempStorage" +
                    " FROM SdReservations WHERE ReservationID=" + pResID.ToString();
                using (IDatabase lDb = DatabaseHandler.GetDatabaseHandler())
                {

                    lDb.CreateCommand(lSql);
                    using (DbDataReader lReader = lDb.ExecuteReader())
                    {
                        // When no row matches, lStruct keeps the initStruct defaults (IDs -1, zero
                        // guests) and is still passed to genTrans with only the reservation IDs,
                        // save flag and rate name filled in.
                        if (lReader.Read())
                        {
                            lStruct.ChargeTo_AccountID = lDb.SQLGetId(lReader, 0);
                            lStruct.ProductID = lDb.SQLGetId(lReader, 1);
                            lStruct.RateNameID = lDb.SQLGetId(lReader, 2);
                            // GetInt16 expects 16-bit guest count columns; any other column type
                            // makes the read throw, and the catch below wraps that error.
                            lStruct.Adults = lReader.GetInt16(3);
                            lStruct.Child1 = lReader.GetInt16(4);
                            lStruct.Child2 = lReader.GetInt16(5);
                            lStruct.Child3 = lReader.GetInt16(6);
                            lStruct.ConfResID = lDb.SQLGetId(lReader, 7);
                            lStruct.CustomRateID = lDb.SQLGetId(lReader, 8);
                            lStruct.DateArrival = lReader.GetDateTime(9);
                            lStruct.DateDeparture = lReader.GetDateTime(10);
                            lStruct.IsConfRoom = lReader.GetBoolean(11);
                            lStruct.IsTempStorage = lReader.GetBoolean(12);
                        }
                    };
                }
            }
            catch (Exception ex)
            {
                // Any load failure surfaces as this wrapper, with the original error as the inner
                // exception, and nothing is charged.
                throw new Exception("Could not load reservation details", ex);
            }
            // Set after the load, so these hold pResID even when no row was found; here the same
            // reservation is both charged and original.
            lStruct.ChargeTo_ReservationID = pResID;
            lStruct.Original_ReservationID = pResID;
            lStruct.DoSave = pDoSave;
            lStruct.IsQuote = false;
            // A rate name of 0 or less, including the -1 default left when no row was read, falls
            // back to the venue's default reservation rate.
            if (lStruct.RateNameID <= 0) lStruct.RateNameID = SdlCache.ActiveVenue.DefaultReservationRateNameID;

            // Passes true where ChargeReservation passes its pCheckTranExist, and false where it
            // passes pNoLongStay.
            return genTrans(lStruct, pActiveUserID, true, false);
        }

        /// <summary>
        /// Get the terminal ID of a transaction for a conf reservation (some were charged by pos or bar )
        /// </summary>
        /// <param name="pConfResID"></param>
        /// <returns></returns>
        public string getConfTerminalID(int pConfResID)
        {
            // Starts from the terminal given to the constructor, which is returned when the
            // reservation has no transaction or the query fails.
            string lRet = mTerminalID;
            string lSql;
            Structs.ChargeInfo lStruct = initStruct();
            try
            {
                lSql = "SELECT TOP 1 TerminalID FROM SdTransactions (NOLOCK) WHERE ReservationID = " + pConfResID.ToString();
                using (IDatabase lDb = DatabaseHandler.GetDatabaseHandler())
                {
                    lDb.CreateCommand(lSql);
                    using (DbDataReader lReader = lDb.ExecuteReader())
                    {
                        // Takes the first row the query yields; the query has no ordering.
                        if (lReader.Read()) lRet = lDb.SQLGetString(lReader, 0);
                    };
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so callers always get a string back.
                Utils.WriteLog(ex);
            }
            return lRet;
        }
        #endregion
        #region Charge reservation from BrameviaReservation

        /// <summary>
        /// Charge a reservation from Sdhreservation
        /// </summary>
        /// <param name="pRes"></param>
        /// <param name="pDoSave"></param>
        /// <param name="pRateNameID">Allows you to override the rateName from the reservation</param>
        /// <returns></returns>
        public List<BrameviaTransaction> ChargeReservation(BrameviaReservation pRes, bool pDoSave, int pRateNameID, int pActiveUserID, bool pCheckTranExist, bool pNoLongStay = false)
        {
            Structs.ChargeInfo lChargeInfo = new Structs.ChargeInfo();

            lChargeInfo.ChargeTo_AccountID = pRes.AgentID;
            // Charges move to the conference reservation when this is a conference room, or when
            // it belongs to a conference (ConfResID above 0) set to take the charges. For example,
            // ReservationID 120 with ConfResID 80 and ChargeConference true is charged to 80,
            // while Original_ReservationID stays 120.
            lChargeInfo.ChargeTo_ReservationID = (pRes.IsConfRoom || (pRes.ConfResID > 0 && pRes.ChargeConference)) ? pRes.ConfResID : pRes.ReservationID;
            lChargeInfo.Original_ReservationID = pRes.ReservationID;
            lChargeInfo.ProductID = pRes.ProductID;
            // The rate name comes from the argument, not from pRes.RateNameID, so the caller
            // decides the rate; GenerateTransForAllResers passes the reservation's own rate name.
            lChargeInfo.RateNameID = pRateNameID;
            lChargeInfo.Adults = pRes.Adults;
            lChargeInfo.Child1 = pRes.Child1;
            lChargeInfo.Child2 = pRes.Child2;
            lChargeInfo.Child3 = pRes.Child3;
            lChargeInfo.ConfResID = pRes.ConfResID;
            lChargeInfo.ChargeConference = pRes.ChargeConference;
            lChargeInfo.CustomRateID = pRes.CustomRateID;
            lChargeInfo.DateArrival = pRes.DateArrival;
            lChargeInfo.DateDeparture = pRes.DateDeparture;
            lChargeInfo.IsConfRoom = pRes.IsConfRoom;
            lChargeInfo.IsTempStorage = pRes.IsTempStorage;
            lChargeInfo.DoSave = pDoSave;
            lChargeInfo.IsQuote = false;
            lChargeInfo.ForceLongStayRule = pRes.ForceLongStayRule;
            lChargeInfo.ReservationRates = pRes.ReservationRates;
            // The exchange rate applies only when all three conditions hold: a currency number
            // above 0, a non-zero rate, and a web reservation number. Otherwise the rate is still
            // copied, but ApplyExchangeRate is false.
            lChargeInfo.ApplyExchangeRate = pRes.CurrencyNumber > 0 && pRes.CurrencyRate != 0 && !string.IsNullOrEmpty(pRes.WebResNumber) ? true : false; //if resagent charged in foreign currency
            lChargeInfo.ExchangeRate = pRes.CurrencyRate;

            return genTrans(lChargeInfo, pActiveUserID, pCheckTranExist, pNoLongStay);
        }

        #endregion

        #region ChargeQuote
        /// <summary>
        /// charge a quote from BrameviaQuote
        /// </summary>
        /// <param name="pQuote"></param>
        /// <returns></returns>        
        public List<BrameviaTransaction> ChargeQuote(BrameviaQuote pQuote, int pActiveUserID)
        {
            // Stored on the instance before any product is charged, and left there after the call.
            mQuoteID = pQuote.QuoteID;
            List<BrameviaTransaction> lResult = new List<BrameviaTransaction>();
            // One ChargeInfo is reused for every product. Each pass overwrites the fields it sets,
            // while ChargeConference, ApplyExchangeRate and ExchangeRate are never set and keep
            // their defaults.
            Structs.ChargeInfo lChargeInfo = new Structs.ChargeInfo();
            for (int x = 0; x < pQuote.AccProducts.Length; x++)
            {
                lChargeInfo.ChargeTo_AccountID = pQuote.OtherAccID;
                // Both reservation IDs are set to the quote ID, so the generated charges are keyed
                // to the quote.
                lChargeInfo.ChargeTo_ReservationID = pQuote.QuoteID;
                lChargeInfo.Original_ReservationID = pQuote.QuoteID;
                lChargeInfo.ProductID = pQuote.AccProducts[x].ProductID;
                // Conference products carry their own rate name and custom rate on the quote line,
                // and other products use the quote-wide ones. For example, a conference line with
                // RateNameID 7 on a quote with RateNameID 3 is priced at 7.
                lChargeInfo.RateNameID = (SdlCache.IsConference(lChargeInfo.ProductID)) ? pQuote.AccProducts[x].RateNameID : pQuote.RateNameID;
                lChargeInfo.Adults = pQuote.AccProducts[x].Adults;
                lChargeInfo.Child1 = pQuote.AccProducts[x].Child1;
                lChargeInfo.Child2 = pQuote.AccProducts[x].Child2;
                lChargeInfo.Child3 = pQuote.AccProducts[x].Child3;
                lChargeInfo.ConfResID = -1;
                lChargeInfo.CustomRateID = (SdlCache.IsConference(lChargeInfo.ProductID)) ? pQuote.AccProducts[x].CustomRateNameID : pQuote.CustomRateID;
                lChargeInfo.DateArrival = pQuote.AccProducts[x].ArrivalDate;
                lChargeInfo.DateDeparture = pQuote.AccProducts[x].DepartureDate;
                lChargeInfo.IsConfRoom = false;
                lChargeInfo.IsTempStorage = false;
                // Quote charges are never saved, only returned; the genTrans result for each
                // product is appended in product order.
                lChargeInfo.DoSave = false;
                lChargeInfo.IsQuote = true;
                lChargeInfo.ForceLongStayRule = false;
                lChargeInfo.ReservationRates = pQuote.AccProducts[x].ReservationRates;



                lResult.AddRange(genTrans(lChargeInfo, pActiveUserID, true, false));
            }
            return lResult;
        }


        /// <summary>
        /// Charge a Quote from BrameviaReservation
        /// </summary>
        /// <param name="pRes"></param>
        /// <param name="pActiveUserID"></param>
        /// <param name="pQuoteID"></param>
        /// <returns></returns>
        public List<BrameviaTransaction> ChargeQuote(BrameviaReservation pRes, int pActiveUserID, int pQuoteID)
        {
            Structs.ChargeInfo lChargeInfo = new Structs.ChargeInfo();
            lChargeInfo.ChargeTo_AccountID = pRes.AgentID;
            lChargeInfo.ChargeTo_ReservationID = pRes.ReservationID;
            lChargeInfo.Original_ReservationID = pRes.ReservationID;
            lChargeInfo.ProductID = pRes.ProductID;
            lChargeInfo.RateNameID = pRes.RateNameID;
            lChargeInfo.Adults = pRes.Adults;
            lChargeInfo.Child1 = pRes.Child1;
            lChargeInfo.Child2 = pRes.Child2;
            lChargeInfo.Child3 = pRes.Child3;
            lChargeInfo.ConfResID = pRes.ConfResID;
            lChargeInfo.CustomRateID = pRes.CustomRateID;
            lChargeInfo.DateArrival = pRes.DateArrival;
            lChargeInfo.DateDeparture = pRes.DateDeparture;
            lChargeInfo.IsConfRoom = pRes.IsConfRoom;
            lChargeInfo.IsTempStorage = pRes.IsTempStorage;
            lChargeInfo.DoSave = false;
            lChargeInfo.IsQuote = true;
            lChargeInfo.ForceLongStayRule = pRes.ForceLongStayRule;
            lChargeInfo.ReservationRates = pRes.ReservationRates;
            // Set on the instance before genTrans runs. The charge uses the reservation's own rate
            // name and is billed to the reservation itself, never moved to a conference.
            mQuoteID = pQuoteID;

            return genTrans(lChargeInfo, pActiveUserID, true, false);
        }
        #endregion
        #region ChargeReservationForInvoice
        //NB: for printing the invoice only.
        /// <summary>
        /// Similar to ChargeReservation, but the transactions will be sent back rather than saved to database
        /// Used when printing the invoices
        /// </summary>
        /// <param name="pRes"></param>
        /// <param name="pSelectedBillAccount"></param>
        /// <param name="pActiveUserID"></param>
        /// <returns></returns>
        public List<BrameviaTransaction> ChargeReservationForInvoice(BrameviaReservation pRes, Structs.BillAccount pSelectedBillAccount, int pActiveUserID, DateTime pOriginalDateArrival)
        {
            // Conference reservations, and group members billed to their master, are priced as a
            // whole group, unsaved and in invoice form; the selected bill account plays no part on
            // these paths.
            if (pRes.IsConference)
            {
                return chargeGroup(pRes, pRes.ChargeMaster, false, true, pActiveUserID, pOriginalDateArrival);
            }
            else if (pRes.GroupReservationFolio > 0 && pRes.ChargeMaster)
            {
                // A member is replaced by its master, loaded through the folio ID, so the group is
                // charged from the master whichever member was passed.
                if (pRes.ReservationID != pRes.GroupReservationFolio)
                {
                    pRes = new BrameviaReservation(pRes.GroupReservationFolio);
                }

                return chargeGroup(pRes, pRes.ChargeMaster, false, true, pActiveUserID, pOriginalDateArrival);
            }

            Structs.ChargeInfo lChargeInfo = new Structs.ChargeInfo();
            lChargeInfo.ChargeTo_AccountID = pRes.AgentID;
            // Unlike ChargeReservation, only a conference room is moved onto the conference
            // reservation; ChargeConference is not considered here.
            lChargeInfo.ChargeTo_ReservationID = pRes.IsConfRoom ? pRes.ConfResID : pRes.ReservationID;
            lChargeInfo.Original_ReservationID = pRes.ReservationID;
            lChargeInfo.ProductID = pRes.ProductID;
            lChargeInfo.RateNameID = pRes.RateNameID;
            lChargeInfo.Adults = pRes.Adults;
            lChargeInfo.Child1 = pRes.Child1;
            lChargeInfo.Child2 = pRes.Child2;
            lChargeInfo.Child3 = pRes.Child3;
            lChargeInfo.ConfResID = pRes.ConfResID;
            lChargeInfo.CustomRateID = pRes.CustomRateID;
            lChargeInfo.DateArrival = pRes.DateArrival;
            lChargeInfo.DateDeparture = pRes.DateDeparture;
            lChargeInfo.IsConfRoom = pRes.IsConfRoom;
            lChargeInfo.IsTempStorage = pRes.IsTempStorage;
            lChargeInfo.DoSave = false;
            lChargeInfo.IsQuote = false;
            lChargeInfo.ForceLongStayRule = pRes.ForceLongStayRule;
            lChargeInfo.ReservationRates = pRes.ReservationRates;
            // Passes false where ChargeReservation passes pCheckTranExist, and false for
            // pNoLongStay.
            List<BrameviaTransaction> lResult = genTrans(lChargeInfo, pActiveUserID, false, false);

            if (lResult != null)
            {
                // Turns unit values into line totals before levies are split. For example, Amount
                // 250 and Tax1 35 with Quantity 4 become 1000 and 140, and GenerateLevyTrans then
                // works on those totals.
                for (int z = 0; z < lResult.Count; z++)
                {
                    lResult[z].Tax1 = lResult[z].Tax1 * lResult[z].Quantity;
                    lResult[z].Amount = lResult[z].Amount * lResult[z].Quantity;
                }
                // The count is taken before levy lines are appended, so levies added to lResult
                // inside this loop are not themselves split for levies.
                int lChargeCount = lResult.Count;
                for (int x = 0; x < lChargeCount; x++)
                {
                    decimal lNewPrice = 0;
                    decimal lNewTax = 0;
                    // GenerateLevyTrans returns the levy lines, and through the ref arguments the
                    // price and tax left on the source once levies are taken out; these replace
                    // the source's Amount and Tax1.
                    List<BrameviaTransaction> lLevyTrans = BrameviaTransaction.GenerateLevyTrans(lResult[x], ref lNewPrice, ref lNewTax);
                    lResult[x].Amount = lNewPrice;
                    lResult[x].Tax1 = lNewTax;

                    if (lLevyTrans != null)
                    {
                        foreach (BrameviaTransaction lTran in lLevyTrans)
                        {
                            // Each levy is linked to its source by the source's 1-based position
                            // in lResult; for example, the third charge (x = 2) gets 3. The levy
                            // also takes the source's reservation, account, conference and
                            // contact, so it is billed where its source is.
                            lTran.LevySource_TransactionID = x + 1;
                            lTran.ReservationID = lResult[x].ReservationID;
                            lTran.AccountID = lResult[x].AccountID;
                            lTran.ConfResID = lResult[x].ConfResID;

                            lTran.ContactID = lResult[x].ContactID;
                            BrameviaTransaction.AddTranToTranArray(lTran, ref lResult);
                        }
                    }
                }

            }

            // Commission is added only when the reservation has an other account and that account
            // is the bill account being printed.
            if (pRes.OtherAccID > 0 && pRes.OtherAccID == pSelectedBillAccount.AccountID)
            {
                BrameviaTransaction lTransaction = new BrameviaTransaction(BrameviaTransaction.TransactionTypes.Expense);
                lTransaction.AccountID = pRes.OtherAccID;
                // SetCommissionValues fills the transaction from the reservation and the charges
                // built above, and its return value becomes the terminal ID.
                lTransaction.TerminalID = BrameviaCommission.SetCommissionValues(ref lTransaction, pRes, lResult);
                // A zero commission adds no line.
                if (lTransaction.Amount != 0) BrameviaTransaction.AddTranToTranArray(lTransaction, ref lResult);
            }
            return lResult;
        }
        #endregion
        #region ChargeGroup
        /// <summary>
        /// Allocates all the transactions to the company.
        /// </summary>
        /// <param name="pMasterRes"></param>
        /// <param name="pAllocateMaster"></param>
        /// <returns></returns>
        public List<BrameviaTransaction> ChargeGroupReservations(BrameviaReservation pMasterRes, bool pAllocateMaster, int pActiveUserID, DateTime pOriginalDateArrival)
        {
            // This overload always saves.
            return ChargeGroupReservations(pMasterRes, pAllocateMaster, true, pActiveUserID, pOriginalDateArrival);
        }

        public List<BrameviaTransaction> ChargeGroupReservations(int pGroupID, bool pAllocateMaster, int pActiveUserID, DateTime pOriginalDateArrival)
        {
            // Loads the master reservation by ID, then charges and saves the group as the overload
            // above does.
            var lGroup = new BrameviaReservation(pGroupID);
            return ChargeGroupReservations(lGroup, pAllocateMaster, true, pActiveUserID, pOriginalDateArrival);
        }

        public List<BrameviaTransaction> ChargeGroupReservations(BrameviaReservation pMasterRes, bool pAllocateMaster, bool pDoSave, int pActiveUserID, DateTime pOriginalDateArrival)
        {
            return chargeGroup(pMasterRes, pAllocateMaster, pDoSave, false, pActiveUserID, pOriginalDateArrival);
        }

        /// <summary>
        /// Charges every reservation in a group and gathers the transactions into one list. Each
        /// batch is saved and date-checked when pDoSave is set, and the list is turned into invoice
        /// lines when pForInvoice is set.
        /// </summary>
        private List<BrameviaTransaction> chargeGroup(BrameviaReservation pMasterRes, bool pAllocateMaster, bool pDoSave, bool pForInvoice, int pActiveUserID, DateTime pOriginalDateArrival)
        {
            Structs.ChargeInfo lChargeInfo = new Structs.ChargeInfo();
            List<BrameviaTransaction> lTrans;
            List<string> lErrors;
            // Stays null until a batch is added, so a group with no reservations returns null.
            List<BrameviaTransaction> lResult = null;
            //SdTransactions are created with reservationID = master reservation id and confResID set


            int lfoundconference = -1;
            List<Structs.ReserInfo> lResers = null;
            BrameviaReservation conferenceRes = null;
            // The conference is loaded only when the master charges a conference with a positive
            // ID; its group list is then used instead of the master's.
            if (pMasterRes.ChargeConference && pMasterRes.ConfResID > 0)
            {
                conferenceRes = new BrameviaReservation(pMasterRes.ConfResID);
            }

            if (conferenceRes != null)
            {
                lResers = getGroupResers(conferenceRes);
            }
            else
            {
                lResers = getGroupResers(pMasterRes);
            }


            // Finds the ConfResID of the first conference reservation in the list; the value stays
            // -1 if there is none.
            foreach (Structs.ReserInfo lReser in lResers)
            {
                if (lReser.IsConference)
                {
                    lfoundconference = lReser.ConfResID;
                    break;
                }
            }

            // lChargeInfo is reused across members; ChargeConference, ApplyExchangeRate and
            // ExchangeRate are never set and keep their defaults.
            foreach (Structs.ReserInfo lReser in lResers)
            {
                lChargeInfo.Original_ReservationID = lReser.ReservationID;
                lChargeInfo.ProductID = lReser.ProductID;
                lChargeInfo.RateNameID = lReser.RateNameID;
                lChargeInfo.Adults = lReser.Adults;
                lChargeInfo.Child1 = lReser.Child1;
                lChargeInfo.Child2 = lReser.Child2;
                lChargeInfo.Child3 = lReser.Child3;
                // A member keeps its conference ID only if it is the conference or shares the
                // conference's ID. For example, with lfoundconference 40, a member with ConfResID
                // 40 keeps 40 and one with 55 gets -1.
                if (lReser.IsConference || lfoundconference == lReser.ConfResID)
                {
                    lChargeInfo.ConfResID = lReser.ConfResID;
                }
                else
                {
                    lChargeInfo.ConfResID = -1;
                }
                lChargeInfo.CustomRateID = lReser.CustomRateID;
                lChargeInfo.DateArrival = lReser.DateArrival;
                lChargeInfo.DateDeparture = lReser.DateDeparture;
                lChargeInfo.IsConfRoom = lReser.IsConfRoom;
                lChargeInfo.IsTempStorage = lReser.IsTempStorage;
                lChargeInfo.DoSave = pDoSave;
                lChargeInfo.IsQuote = false;
                lChargeInfo.ReservationRates = lReser.ReservationRates;


                // Who is charged depends on the flags: with ChargeConference and pAllocateMaster,
                // the conference reservation; with pAllocateMaster alone, the master; otherwise
                // each member pays for itself. With ChargeConference set but the conference ID 0
                // or less, conferenceRes stays null and the master is charged instead.
                if (pMasterRes.ChargeConference & pAllocateMaster && conferenceRes != null)
                {
                    lChargeInfo.ChargeTo_AccountID = conferenceRes.AgentID;
                    lChargeInfo.ChargeTo_ReservationID = conferenceRes.ReservationID;
                    lChargeInfo.ForceLongStayRule = conferenceRes.ForceLongStayRule;

                    lTrans = genTrans(lChargeInfo, pActiveUserID, true, false);
                    if (pDoSave)
                    {
                        // When saving, the batch is checked against the charged conference
                        // reservation's own dates, along with pOriginalDateArrival.
                        BrameviaTransaction.CheckTransactionDates(conferenceRes.ReservationID, conferenceRes.Is24Hours, conferenceRes.IsConfRoom, conferenceRes.IsConference, conferenceRes.DateArrival, conferenceRes.DateDeparture, lTrans,
                        out lErrors, pActiveUserID,
                         pOriginalDateArrival);
                    }
                    BrameviaTransaction.AddTransToTranArray(lTrans, ref lResult);                    
                }
                else if (pAllocateMaster)
                {
                    lChargeInfo.ChargeTo_AccountID = pMasterRes.AgentID;
                    lChargeInfo.ChargeTo_ReservationID = pMasterRes.ReservationID;
                    lChargeInfo.ForceLongStayRule = pMasterRes.ForceLongStayRule;

                    lTrans = genTrans(lChargeInfo, pActiveUserID, true, false);
                    if (pDoSave)
                    {
                        // The batch is checked against the master's dates, because the master is
                        // the charged reservation in this branch.
                        BrameviaTransaction.CheckTransactionDates(pMasterRes.ReservationID, pMasterRes.Is24Hours, pMasterRes.IsConfRoom, pMasterRes.IsConference, pMasterRes.DateArrival, pMasterRes.DateDeparture, lTrans,
                        out lErrors, pActiveUserID,
                         pOriginalDateArrival);
                    }
                    BrameviaTransaction.AddTransToTranArray(lTrans, ref lResult);                 
                }
                else
                {
                    lChargeInfo.ChargeTo_AccountID = lReser.AgentID;
                    lChargeInfo.ChargeTo_ReservationID = lReser.ReservationID;
                    // Members that pay for themselves still take the master's long-stay rule, not
                    // their own.
                    lChargeInfo.ForceLongStayRule = pMasterRes.ForceLongStayRule;

                    lTrans = genTrans(lChargeInfo, pActiveUserID, true, false);
                    if (pDoSave)
                    {
                        // Each member's batch is checked against that member's own dates.
                        BrameviaTransaction.CheckTransactionDates(lReser.ReservationID, lReser.Is24Hours, lReser.IsConfRoom, lReser.IsConference, lReser.DateArrival, lReser.DateDeparture, lTrans,
                        out lErrors, pActiveUserID,
                         pOriginalDateArrival);
                    }
                    BrameviaTransaction.AddTransToTranArray(lTrans, ref lResult);

                }
            }
            // The same unit-to-line-total step as the single-reservation invoice path; no levy
            // split is done on this path.
            if (pForInvoice && lResult != null)
            {
                for (int z = 0; z < lResult.Count; z++)
                {
                    lResult[z].Tax1 = lResult[z].Tax1 * lResult[z].Quantity;
                    lResult[z].Amount = lResult[z].Amount * lResult[z].Quantity;
                }
            }
            // Commission uses the master's other account, with no check against a selected bill
            // account.
            if (pForInvoice && pMasterRes.OtherAccID > 0 && lResult != null)
            {
                BrameviaTransaction lTransaction = new BrameviaTransaction(BrameviaTransaction.TransactionTypes.Expense);
                lTransaction.AccountID = pMasterRes.OtherAccID;
                lTransaction.TerminalID = BrameviaCommission.SetCommissionValues(ref lTransaction, pMasterRes, lResult);
                if (lTransaction.Amount != 0) BrameviaTransaction.AddTranToTranArray(lTransaction, ref lResult);
            }
            return lResult;
        }
        #endregion
        #region GenerateTransForAllResers

        /// <summary>
        /// Runs this at the end of the venue day
        /// </summary>
        /// <returns></returns>
        public static bool GenerateTransForAllResers(int pActiveUserID)
        {
            // One instance serves every reservation in the pass, so fields set while charging one
            // reservation are still present for the next.
            BrameviaTransactionGenerate lCharge = null;
            lCharge = new BrameviaTransactionGenerate();

            bool lRet = true;
            decimal lAccomAmount;

            // Selects active reservations that have no uncancelled accommodation transaction, so
            // reservations that already hold a live accommodation charge are skipped.
            var wh = @"WHERE ReservationID NOT IN (SELECT ReservationID FROM SdTransactions WHERE ProductTypeType=" + (int)Enums.ProductType.Accommodation
                + " AND Cancel_TransactionID IS NULL) AND IsActive =" + DatabaseHandler.SQLBoolean(true);
            lAccomAmount = 0m;

            try
            {
                var lRes = new BrameviaReservation();
                var lResList = lRes.LoadReservations(wh);
                if (lResList.Count > 0)
                {
                    foreach (var q in lResList)
                    {
                        // A positive agreed accommodation total takes the fixed-total path;
                        // otherwise the reservation is charged at its own rate through
                        // ChargeReservation, with saving and the existence check both on.
                        if (q.AccommodationTotal > 0m)
                        {
                            // Package rates first charge their extras before the fixed
                            // accommodation total is spread.
                            if (BrameviaRateNames.IsPackage(q.RateNameID))
                            {
                                var lcharges = BrameviaMonthRates.getPackageExtras(SdlCache.ActiveVenue.VenueID, q.RateNameID);
                                var lTrans = new List<BrameviaTransaction>();
                                if (lcharges != null && lcharges.mRateVals != null)
                                {
                                    foreach (var m in lcharges.mRateVals)
                                    {
                                        // Only the extras for the month and year of arrival are
                                        // used; a stay that runs into the next month still takes
                                        // the arrival month's extras.
                                        if (m.mMonth == q.DateArrival.Month && m.mYear == q.DateArrival.Year)
                                        {
                                            lCharge.ApplyExtras(m, q);

                                            var lInfo = new Structs.ChargeInfo();
                                            lInfo.Adults = q.Adults;
                                            lInfo.ChargeTo_AccountID = q.AgentID;
                                            lInfo.ChargeTo_ReservationID = q.ReservationID;
                                            lInfo.Child1 = q.Child1;
                                            lInfo.Child2 = q.Child2;
                                            lInfo.Child3 = q.Child3;
                                            lInfo.CustomRateID = q.CustomRateID;
                                            lInfo.DateArrival = q.DateArrival;
                                            lInfo.DateDeparture = q.DateDeparture;
                                            lInfo.Original_ReservationID = q.ReservationID;
                                            lInfo.RateNameID = q.RateNameID;
                                            lInfo.ProductID = m.mProductID;
                                            // genTrans does not save these; the loop below saves
                                            // only the non-accommodation lines, so accommodation
                                            // is left to the fixed-total step.
                                            lInfo.DoSave = false;

                                            var lTranList = lCharge.genTrans(lInfo, pActiveUserID, true, false);
                                            foreach (var t in lTranList)
                                            {
                                                if (SdlCache.IsTypeNonAccommodation(BrameviaProducts.GetProductTypeID(t.ProductID)))
                                                {
                                                    // Saved as line totals, as on the invoice paths.
                                                    t.Tax1 = t.Tax1 * t.Quantity;
                                                    t.Amount = t.Amount * t.Quantity;
                                                    t.SaveNew(q.AgentID, q.ReservationID, t.ProductID, q.AgentID, false, pActiveUserID);
                                                }
                                            }

                                        }
                                    }
                                }

                            }
                            // Spreads the agreed accommodation total evenly over the nights, e.g.
                            // a total of 3000 for a stay of 3 nights gives 1000 per night. A stay
                            // whose arrival and departure fall on the same date makes Days zero,
                            // and is counted as one night so the whole total is charged.
                            lAccomAmount = q.AccommodationTotal / Math.Max(1, (q.DateDeparture - q.DateArrival).Days);
                            // Runs for every reservation with a fixed total, package or not, after
                            // any package extras.
                            lCharge.CreateAndSaveAccomTransactions(q, lAccomAmount, pActiveUserID);
                        }
                        else
                            lCharge.ChargeReservation(q, true, q.RateNameID, pActiveUserID, true);
                    }
                }
            }
            catch (Exception ex)
            {
                // The first failure ends the whole pass and the method returns false; charges
                // already saved for earlier reservations remain.
                Utils.WriteLog(ex);
                lRet = false;
            }
            return lRet;
        }
        #endregion
    }
}
