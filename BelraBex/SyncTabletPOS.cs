/*
 * Pulls yesterday's and today's charge-to-room payments from a tablet POS web service on a
 * background thread that the constructor starts. Each closed account that is not yet exported is
 * posted as an income transaction plus a gratuity expense. The constructor builds one Venue per
 * configured POS restaurant. Per restaurant, doTabletPOS fetches payments and keeps those whose
 * method code contains "chargeroom"; it maps the rest of that code to a product, looks for a
 * confirmed reservation and fetches the account details. saveTran walks the account's lines
 * recursively into shared total fields, which doTabletPOS resets per account, and the finished
 * event fires when the run ends.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SBase;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Net;
using System.Threading;
using GarletorVenueInfo = BelraBex.SdlVenueInfo;

namespace BelraBex
{
    public class SyncTabletPOS
    {
        public delegate void finishedFunc();

        /// <summary>
        /// Raised from the background thread, or at once on the subscribing thread when the run
        /// has already ended, so a Windows Forms handler must marshal back to the UI thread itself.
        /// </summary>
        public event finishedFunc callerFinishedFunc
        {
            // Adding the handler and reading mFinished under the lock that the run's finally block
            // also takes means each subscriber is called exactly once. Before the run finishes it
            // is inside the copied delegate; afterwards it is invoked here.
            add
            {
                bool finished;
                lock (mFinishedLock)
                {
                    mCallerFinishedFunc += value;
                    finished = mFinished;
                }
                if (finished) { value?.Invoke(); }
            }
            remove
            {
                lock (mFinishedLock) { mCallerFinishedFunc -= value; }
            }
        }
        /// <summary>
        /// Guards mCallerFinishedFunc and mFinished between subscribers and the background thread.
        /// </summary>
        private readonly object mFinishedLock = new object();
        private finishedFunc mCallerFinishedFunc = null;
        /// <summary>
        /// Set when the run ends and never cleared; each instance starts a single run in its
        /// constructor.
        /// </summary>
        private bool mFinished;
        /// <summary>
        /// Set while doTabletPOS runs; a call that finds it set returns at once.
        /// </summary>
        private bool mIsBusy;
        /// <summary>
        /// Per-account accumulators. saveTran adds line amounts into mTableTotal and included tax
        /// into mTableTotalTax, and doTabletPOS adds gratuities into mGratuityTotal. All three are
        /// reset before each account's lines are read.
        /// </summary>
        private decimal mGratuityTotal;
        private decimal mTableTotal;
        private decimal mTableTotalTax;
        /// <summary>
        /// Reused for every posting and replaced by a fresh income or expense transaction before
        /// each save.
        /// </summary>
        private BrameviaTransaction mTran;
        /// <summary>
        /// Holds the reservation matched for the current payment, or a fresh empty one. Its IDs and
        /// conference flag decide which account a posting is charged to.
        /// </summary>
        private BrameviaReservation mRes;
        private GarletorVenueInfo mActiveVenue;
        private List<BrameviaTerminal> mPosTerminals;
        private BrameviaTaxes.TaxInfo mDefaultTax;
        /// <summary>
        /// Account charged when no reservation is found. It is reset to the active venue's
        /// AccountID for each payment and set to -1 once a reservation loads.
        /// </summary>
        private int mVenueAccountID = -1;
        private List<Venue> mVenues = new List<Venue>();
        /// <summary>
        /// Item SKUs whose amounts saveTran leaves out of the totals.
        /// </summary>
        private List<string> mIgnored = new List<string>();

        public SyncTabletPOS()
        {
            #region Current Venue details Only
            // One Venue is built per POS restaurant row, each with its own key and auth and a
            // single Restaurant, so every restaurant is fetched with its own request.
            mVenues = new List<Venue>();
            foreach (TabletPOSInterface.TabletPOSRestaurant posRestaurant in TabletPOSInterface.LoadPOSRestaurants())
            {
               
                Venue NewVenue = new Venue();                
                NewVenue.TabletPOSKey = posRestaurant.TabletPOSKey;
                NewVenue.TabletPOSAuth = posRestaurant.TabletPOSAuth;
                NewVenue.Restaurants = new List<Restaurant>();
                NewVenue.Restaurants.Add(new Restaurant { TabletPOSName = posRestaurant.TabletPOSName, TabletPOSCode = posRestaurant.TabletPOSCode });

                mVenues.Add(NewVenue);
            }
            #endregion

            mIgnored = new List<string>();
            // Adds the 93 SKU strings 9907 through 9999, which saveTran matches exactly against
            // itemSku.
            for (int i = 9907; i <= 9999; i++) { mIgnored.Add(i.ToString()); }

            Thread thread;

            // The run starts as soon as the object is constructed. As a background thread it does
            // not keep the process alive, and completion is reported only through
            // callerFinishedFunc.
            thread = new Thread(doTabletPOS);
            thread.Priority = ThreadPriority.Normal;
            thread.IsBackground = true;
            thread.Start();
        }

        private void doTabletPOS()
        {
            // This return sits before the try, so it neither clears mIsBusy nor raises the
            // finished event.
            if (mIsBusy) { return; }
            try
            {
                mIsBusy = true;

                // Returns inside the try, like the no-product case below, still pass through
                // finally and raise the finished event.
                if (mVenues == null || mVenues.Count <= 0) { return; }

                POSInterfaceInfo pos = new POSInterfaceInfo();
                pos.LoadAll();
                // Every income posting uses this product, so without one nothing can be saved and
                // the run stops.
                if (pos.ProductID <= 0)
                {
                    Utils.WriteLog("No POS product defined.", Utils.LogType.CronLog, false);
                    return;
                }
                // The venue, default tax and terminal list are read once per run and shared by all
                // payments.
                mActiveVenue = GarletorCache.ActiveVenue;
                mTran = new BrameviaTransaction(BrameviaTransaction.TransactionTypes.Income);
                mDefaultTax = GarletorCache.GetTaxInfo(GarletorCache.GetDefaultTaxID());
                mRes = new BrameviaReservation();
                mPosTerminals = BrameviaTerminals.LoadAll();

                string url = Properties.Settings.Default.TabletPOSUrl;

                // The window spans yesterday and today. With yyyy-MM-dd formatting, both dates go
                // into the query string without a time part.
                DateTime frmDate = DateTime.Today.AddDays(-1);
                DateTime TodayDate = DateTime.Today;
                string result = "";
                foreach (Venue venue in mVenues)
                {
                    if (venue.Restaurants == null || venue.Restaurants.Count <= 0)
                    {
                        Utils.WriteLog("No Restaurants found.", Utils.LogType.CronLog, false);
                    }
                    else
                    {
                        #region Restaurants Loop
                        foreach (Restaurant restaurant in venue.Restaurants)
                        {
                            //get payments for restaurant and chargeroom
                            WebRequests.RequestStruct requestStruct = new WebRequests.RequestStruct();
                            // The venue's key and auth are sent as user name and password with
                            // AuthorizeHeader set, and are reused below for the account request.
                            requestStruct.UserName = venue.TabletPOSKey;
                            requestStruct.Password = venue.TabletPOSAuth;
                            requestStruct.URL = url + "payments?businessLocationId=" + restaurant.TabletPOSCode + "&startDate=" + frmDate.ToString("yyyy-MM-dd") + "&endDate=" + TodayDate.ToString("yyyy-MM-dd");
                            requestStruct.AuthorizeHeader = true;
                            requestStruct.Method = "GET";
                            requestStruct.ContentType = "application/json";
                            requestStruct.LogType = Utils.LogType.CronLog;
                            requestStruct.Data = "";
                            result = WebRequests.DoWebRequest(requestStruct);
                            // An empty result skips the restaurant. A non-empty body must be a
                            // JSON array of payments, or JArray.Parse throws and the general catch
                            // ends the whole run.
                            if (!string.IsNullOrEmpty(result))
                            {
                                //filter the chargeroom payments
                                List<JObject> chargeRoomPayments = JArray.Parse(result).Where(o => o["paymentMethodCode"] != null && o["paymentMethodCode"].ToString().ToLower().Contains("chargeroom")).Select(token => (JObject)token).ToList();
                                if (chargeRoomPayments != null)
                                {
                                    foreach (JObject objPayment in chargeRoomPayments)
                                    {
                                        #region Process Transactions
                                        // Reset for every payment, so a reservation found for an
                                        // earlier payment does not leave the account at -1.
                                        mVenueAccountID = mActiveVenue.AccountID;
                                        string accountId = objPayment["accountId"].ToString().Trim();
                                        string receiptNo = objPayment["receiptNumber"].ToString().Trim();
                                        // The method code with the word chargeroom removed and
                                        // lowercased; for example, ChargeRoomSuite becomes suite,
                                        // which GetProductID then maps to a product.
                                        string paymentCode = objPayment["paymentMethodCode"].ToString().ToLower().Replace("chargeroom", "").Trim();
                                        //check if the checkout account is not already exported and the paymethod is not empty
                                        if (!string.IsNullOrEmpty(paymentCode) && !receiptExist(receiptNo) && !receiptExist(accountId))
                                        {                                            
                                            #region Search for Confirmed Reservations with the same productid
                                            // A product ID of zero or less skips the reservation
                                            // search, leaving mVenueAccountID as the venue
                                            // account.
                                            int ProductID = Convert.ToInt32(GarletorCache.GetProductID(paymentCode));
                                            if(ProductID > 0)
                                            {
                                                int ResID = -1;
                                                // Every active confirmed reservation for the product
                                                // is loaded in turn, so with several matches mRes
                                                // ends on the last row the reader returns. Any
                                                // successful load switches posting from the venue
                                                // account to the reservation.
                                                string SQL = "SELECT ReservationID FROM SdReservations WHERE ProductID=" + ProductID + " AND ReservationStatusID=" + (int)Enums.ReservationStatus.Confirmed + " AND IsActive=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(true);
                                                using (DatabaseHandlers.DatabaseInterface.IDatabase db = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
                                                {
                                                    db.CreateCommand(SQL);
                                                    using (DbDataReader dr = db.ExecuteReader())
                                                    {
                                                        while (dr.Read())
                                                        {
                                                            ResID = db.SQLGetId(dr, 0);
                                                            if (ResID > 0)
                                                            {
                                                                if (mRes.Load(ResID))
                                                                { mVenueAccountID = -1; }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            // When no reservation loaded and the venue account is
                                            // positive, mRes is replaced. The postings then carry
                                            // an empty reservation's IDs rather than those of an
                                            // earlier payment's reservation.
                                            if (mVenueAccountID > 0) { mRes = new BrameviaReservation(); }
                                            #endregion
                                            //get checkout details
                                            requestStruct = new WebRequests.RequestStruct();
                                            requestStruct.UserName = venue.TabletPOSKey;
                                            requestStruct.Password = venue.TabletPOSAuth;
                                            // Checkout details come from the account endpoint,
                                            // keyed by the payment's accountId.
                                            requestStruct.URL = url + "accounts/" + accountId;
                                            requestStruct.AuthorizeHeader = true;
                                            requestStruct.Method = "GET";
                                            requestStruct.ContentType = "application/json";
                                            requestStruct.LogType = Utils.LogType.CronLog;
                                            requestStruct.Data = "";
                                            result = WebRequests.DoWebRequest(requestStruct);
                                            // A body containing "no such account" or "error", in
                                            // any letter case, is treated as a failure, and the
                                            // payment is skipped without logging.
                                            if (!string.IsNullOrEmpty(result) && !result.ToLower().Contains("no such account") && !result.ToLower().Contains("error"))
                                            {
                                                JObject jdata = JObject.Parse(result);
                                                // Only closed accounts are posted. An open one is
                                                // not recorded, so a later run that still sees the
                                                // payment in its window picks it up again.
                                                if (jdata["status"].ToString() == "closed")
                                                {
                                                    //get pos revenue outlet
                                                    getPosRevenueGroupID(jdata["deviceName"].ToString().Trim());
                                                    // Totals are reset before the lines are walked, so
                                                    // each account is posted on its own.
                                                    mTableTotal = 0;
                                                    mTableTotalTax = 0;
                                                    mGratuityTotal = 0;
                                                    //main transaction lines
                                                    List<JToken> transactionLines = ((JArray)jdata["transactionLines"]).ToList();
                                                    if(transactionLines != null)
                                                    {
                                                        foreach(JToken jtoken in transactionLines)
                                                        {
                                                            // saveTran also descends into each line's subLines,
                                                            // adding nested items to the same totals.
                                                            saveTran(jtoken);
                                                        }
                                                    }
                                                    //calulate gratuity and incl inside payment lines
                                                    mGratuityTotal = mGratuityTotal + (decimal)jdata["gratuityAmount"];
                                                    // Gratuity is the account-level gratuityAmount plus
                                                    // each payment line's amount. For example, 5.00 on
                                                    // the account and 2.00 and 1.50 on two payment lines
                                                    // post an 8.50 expense.
                                                    List<JToken> payline = ((JArray)jdata["paymentLines"]).ToList();
                                                    if (payline != null)
                                                    {
                                                        foreach (JToken jtoken in payline)
                                                        {
                                                            mGratuityTotal = mGratuityTotal + (decimal)jtoken["gratuityAmount"];
                                                        }
                                                    }
                                                    //Income
                                                    if (mTableTotal != 0)
                                                    {
                                                        //INCOME
                                                        mTran = new BrameviaTransaction(BrameviaTransaction.TransactionTypes.Income);
                                                        int pAccountID = -1;
                                                        int pResID = -1;
                                                        // DateEffective is the time of posting, not the time
                                                        // of the POS sale.
                                                        mTran.DateEffective = DateTime.Now;
                                                        mTran.Quantity = 1;
                                                        mTran.ConfResID = -1;
                                                        mTran.Amount = mTableTotal;
                                                        mTran.POSReceipt = receiptNo;
                                                        // The revenue group comes from the terminal whose
                                                        // TermNo equals the account's deviceName, or -1 when
                                                        // none matches.
                                                        mTran.POSRevenueID = getPosRevenueGroupID(jdata["deviceName"].ToString().Trim());
                                                        mTran.UserID = mActiveVenue.InterfaceUserID;
                                                        mTran.Tax1 = 0;
                                                        mTran.Tax1ID = -1;
                                                        mTran.Tax1Perc = 0;
                                                        // Tax is attached only when some line had tax
                                                        // included. The amount is the summed per-line tax,
                                                        // with the default tax's ID and percentage.
                                                        if (mTableTotalTax != 0)
                                                        {
                                                            mTran.Tax1 = mTableTotalTax;
                                                            mTran.Tax1ID = mDefaultTax.mTaxID;
                                                            mTran.Tax1Perc = mDefaultTax.mPercentage;
                                                        }
                                                        pAccountID = mVenueAccountID;
                                                        // pAccountID is -1 when a reservation was loaded.
                                                        // For a conference reservation, the reservation's
                                                        // AgentID is charged instead.
                                                        if (mRes.IsConference) { pAccountID = mRes.AgentID; } //use conference account
                                                        pResID = mRes.ReservationID;
                                                        mTran.ConfResID = mRes.ConfResID;
                                                        mTran.ProductID = pos.ProductID;
                                                        // Combines the restaurant name, account name and
                                                        // receipt number, for example Bar (Table 4 - 1234).
                                                        mTran.Comments = restaurant.TabletPOSName + " (" + jdata["name"].ToString().Trim() + " - " + receiptNo + ")";
                                                        #region Save
                                                        // Saving needs an interface user, the POS product
                                                        // and a nonzero amount. Otherwise no income is
                                                        // saved, though the gratuity below is checked
                                                        // separately.
                                                        if (mTran.UserID > 0 && mTran.ProductID > 0 && mTran.Amount != 0)
                                                        {
                                                            mTran.saveInterface(pAccountID, pResID, mTran.ProductID, -1, -1, -1, false, mTran.UserID);
                                                        }
                                                        #endregion
                                                    }
                                                    //Expense
                                                    if (mGratuityTotal != 0)
                                                    {
                                                        // The gratuity posts as a separate expense with no
                                                        // tax, charged to the same account and reservation
                                                        // as the income.
                                                        mTran = new BrameviaTransaction(BrameviaTransaction.TransactionTypes.Expense);
                                                        int pAccountID = -1;
                                                        int pResID = -1;
                                                        mTran.DateEffective = DateTime.Now;
                                                        mTran.Quantity = 1;
                                                        mTran.ConfResID = -1;
                                                        mTran.Amount = mGratuityTotal;
                                                        mTran.POSReceipt = receiptNo;
                                                        mTran.POSRevenueID = getPosRevenueGroupID(jdata["deviceName"].ToString().Trim());
                                                        mTran.UserID = mActiveVenue.InterfaceUserID;
                                                        mTran.Tax1 = 0;
                                                        mTran.Tax1ID = -1;
                                                        mTran.Tax1Perc = 0;
                                                        pAccountID = mVenueAccountID;
                                                        if (mRes.IsConference) { pAccountID = mRes.AgentID; } //use conference account
                                                        pResID = mRes.ReservationID;
                                                        mTran.ConfResID = mRes.ConfResID;
                                                        mTran.ExpenseTypeID = (int)Enums.ExpenseTypes.TablePersonnel;
                                                        mTran.Comments = restaurant.TabletPOSName + " (" + jdata["name"].ToString().Trim() + " - " + receiptNo + ")";
                                                        #region Save
                                                        if (mTran.UserID > 0 && mTran.ExpenseTypeID > 0 && mTran.Amount != 0)
                                                        {
                                                            // The product argument is -1 here and the expense
                                                            // type is passed instead, so the expense is not tied
                                                            // to the POS product.
                                                            mTran.saveInterface(pAccountID, pResID, -1, mTran.ExpenseTypeID, -1, -1, false, mTran.UserID);
                                                        }
                                                        #endregion
                                                    }
                                                }
                                            }
                                        }
                                        #endregion
                                    }
                                }
                            }
                        }
                        #endregion
                    }
                }
            }
            catch (WebException webEx)
            {
                // The status text prefers the HTTP status description, then the status code name,
                // then the exception message. Nothing is logged when all of them are empty.
                string status = "";
                if (webEx.Response != null)
                {
                    HttpWebResponse webRes = (HttpWebResponse)webEx.Response;
                    if (webRes != null)
                    {
                        if (string.IsNullOrEmpty(webRes.StatusDescription))
                        {
                            status = webRes.StatusCode.ToString();
                        }
                        else
                        {
                            status = webRes.StatusDescription;
                        }
                    }
                    else if (!string.IsNullOrEmpty(webEx.Message))
                    {
                        status = webEx.Message;
                    }
                }
                else if (!string.IsNullOrEmpty(webEx.Message))
                {
                    status = webEx.Message;
                }
                if (!string.IsNullOrEmpty(status))
                {
                    Utils.WriteLog(status, Utils.LogType.CronLog, false);
                }
            }
            catch (Exception ex)
            {
                // Any other exception, such as a JSON parse error or a missing field, is logged
                // and ends the run, so later payments and restaurants are not processed in this
                // run.
                Utils.WriteLog(ex, Utils.LogType.CronLog);
            }
            finally
            {
                mIsBusy = false;
                // The handler is copied under the lock and invoked outside it, so subscribers run
                // on this background thread without holding mFinishedLock.
                finishedFunc handler;
                lock (mFinishedLock)
                {
                    mFinished = true;
                    handler = mCallerFinishedFunc;
                }
                handler?.Invoke();
            }
        }

        private void saveTran(JToken pToken)
        {
            // A line counts toward the totals only when its itemSku is not in mIgnored. An ignored
            // line's sub lines are still visited.
            if (!mIgnored.Contains(pToken["itemSku"].ToString()))
            {
                decimal pAmount = (decimal)pToken["amount"];
                mTableTotal = mTableTotal + pAmount;
                //check if taxIncl                
              if(pToken["activeTax"] != null && !string.IsNullOrEmpty(pToken["activeTax"].ToString()) && (bool)pToken["activeTax"]["taxIncluded"]) {                    
                    // Included tax is recomputed from the line amount with the default tax ID
                    // rather than read from the line, then summed for the account.
                    mTableTotalTax = mTableTotalTax + GarletorCache.CalculateTax(pAmount, mDefaultTax.mTaxID);
               }
            }
            //sub lines
            List<JToken> payline = ((JArray)pToken["subLines"]).ToList();
            if (payline != null)
            {
                foreach (JToken jtoken in payline)
                {
                    saveTran(jtoken);
                }
            }            
        }

        /// <summary>
        /// Searches the terminal list in order for an exact TermNo match and returns the first
        /// match's RevGroup, or -1 when there is no list or no match.
        /// </summary>
        private int getPosRevenueGroupID(string pTermNo)
        {
            if (mPosTerminals != null)
            {
                foreach (BrameviaTerminal pos in mPosTerminals)
                {
                    if (pos.TermNo == pTermNo)
                    {
                        return pos.RevGroup;
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Treats an empty value or the literal text null as already exported, so such payments are
        /// skipped. Otherwise it returns true when any SdTransactions row has this POSReceipt.
        /// doTabletPOS checks both the receipt number and the account ID here, but postings store
        /// only the receipt number.
        /// </summary>
        private bool receiptExist(string pReceipt)
        {
            if (string.IsNullOrEmpty(pReceipt)) { return true; }
            if (pReceipt == "null") { return true; }

            return (Utils.CountRows("SdTransactions", " WHERE POSReceipt=" + Utils.SQLString(pReceipt, true)) > 0);
        }

        /// <summary>
        /// Per-venue POS credentials and restaurants, built in the constructor.
        /// </summary>
        private struct Venue
        {
            public string TabletPOSKey;
            public string TabletPOSAuth;
            public List<Restaurant> Restaurants;
        }

        /// <summary>
        /// TabletPOSName is used in posting comments, and TabletPOSCode is sent as
        /// businessLocationId.
        /// </summary>
        private struct Restaurant
        {
            public int POSRestaurantID;
            public string TabletPOSName;
            public string TabletPOSCode;
        }
    }
}
