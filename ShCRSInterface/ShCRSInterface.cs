/*
 * Synchronises reservations between the local database and a remote reservation web service on a
 * background thread. doInterface starts doCRSSync, and a busy flag allows only one sync at a time.
 * Each pass first pulls downloaded reservations for as long as DownloadInfoToPMS returns true,
 * mapping each through assignValues into a local reservation, its contacts and its transactions.
 * It then pushes locally listed reservations back through assignValues in the upload direction.
 * Both directions exchange BinaryFormatter byte arrays, downloads pass through a serialization
 * binder, and all progress and failures go through writeLog.
 */
using System;
using System.Data;
using System.Linq;
using System.Threading;
using System.Collections.Generic;

using System.Runtime.Serialization.Formatters.Binary;

using System.IO;

using System.Data.SqlTypes;

using CM = JalvaVel.SdlCache;
using E = JalvaVel.LordaliaWCF.Enums;

using JalvaVel;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Structs;


using CRS = LANREVO;

namespace ShCRSInterface
{
    /// <summary>
    /// The instance state is the busy flag plus a stream and a formatter that upload and download
    /// reuse; the two events are static, so they are shared by every instance.
    /// </summary>
    public class ShCRSInterface
    {
        /// <summary>Lets the download poll's formatter make only what a downloaded reservation holds: this program's
        /// own types, and mscorlib's primitives, strings, dates, enums, arrays and collections of them.</summary>
        private sealed class DownloadInfoBinder : System.Runtime.Serialization.SerializationBinder
        {
            /// <summary>
            /// Resolves the assembly-qualified name the formatter reads from the stream. Because
            /// GetType is called with throwOnError true, an unresolvable name throws. A resolved
            /// type that fails isAllowed throws SerializationException, which aborts Deserialize
            /// and ends in downloadReservationsNew's outer catch.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                Type lType = Type.GetType(typeName + ", " + assemblyName, true);
                if (!isAllowed(lType))
                    throw new System.Runtime.Serialization.SerializationException("A downloaded reservation may not hold a " + typeName + ".");
                return lType;
            }

            /// <summary>
            /// Checks a type recursively. Arrays are judged by their element type, so int[][]
            /// reduces to int. Anything from the assembly that defines CRS.DownloadInfo passes
            /// outright, and everything else must come from the core library that defines object. A
            /// generic core type passes only if each of its type arguments passes in turn.
            /// </summary>
            private static bool isAllowed(Type pType)
            {
                if (pType.IsArray) return isAllowed(pType.GetElementType());
                if (pType.Assembly == typeof(CRS.DownloadInfo).Assembly) return true;
                if (pType.Assembly != typeof(object).Assembly) return false;
                if (pType.IsGenericType && !pType.GetGenericArguments().All(isAllowed)) return false;
                // A core type that is not an array passes only if it sits in System.Collections or
                // System.Collections.Generic, is a Nullable, or is one of the listed value types
                // or string. Example: List<DateTime> reaches here with DateTime already accepted
                // and passes on its namespace, while System.IO.FileInfo matches nothing and is
                // refused.
                return pType.Namespace == "System.Collections" || pType.Namespace == "System.Collections.Generic" || Nullable.GetUnderlyingType(pType) != null
                    || pType.IsPrimitive || pType.IsEnum || pType == typeof(string) || pType == typeof(DateTime) || pType == typeof(decimal) || pType == typeof(TimeSpan) || pType == typeof(Guid);
            }
        }

        #region Variables
        
        /// <summary>
        /// Set by doInterface before the worker thread starts, and cleared by doCRSSync on both its
        /// normal path and its exception path. While it is set, further doInterface calls start no
        /// thread.
        /// </summary>
        private bool mCRSIsBusy = false;

        /// <summary>
        /// Reassigned for every reservation serialised in uploadReservations and for every packet
        /// deserialised in downloadReservationsNew. Both run one after the other on the same sync
        /// thread, so no value is carried from one use to the next.
        /// </summary>
        MemoryStream memStream = null;

        /// <summary>
        /// Recreated alongside memStream for each use. The download copy gets a DownloadInfoBinder,
        /// and the upload copy is created without one.
        /// </summary>
        BinaryFormatter binFormatter = null;

        #endregion

        #region Constructor

        /// <summary>
        /// Does no work; nothing runs until doInterface is called.
        /// </summary>
        public ShCRSInterface()
        {

        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Entry point for a repeating caller. It starts doCRSSync on a new background thread
        /// unless a sync is already marked busy or the web service proxy SdlDB.PMS2WEB is null; in
        /// either of those cases the call does nothing. The flag is set here, before Start, so a
        /// call arriving while the new thread spins up already sees the sync as busy.
        /// </summary>
        public void doInterface()
        {
            if (!(this.mCRSIsBusy))
            {
                if (((SdlDB.PMS2WEB) != null))
                {
                    this.mCRSIsBusy = true;
                    System.Threading.Thread newThread = new System.Threading.Thread(new System.Threading.ThreadStart(this.doCRSSync));
                    newThread.Priority = System.Threading.ThreadPriority.Normal;

                    // A background thread does not keep the process alive, so the application can
                    // exit while a sync is still running.
                    newThread.IsBackground = true;

                    newThread.Start();
                }
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Runs one sync pass on the worker thread. Without an internet connection it only logs.
        /// Otherwise it downloads first and uploads second, both using the active venue read once
        /// here. The two transfer methods catch their own exceptions, so this catch covers the
        /// connectivity check, the venue load and logging, and it still clears the busy flag so a
        /// later doInterface can start the next pass.
        /// </summary>
        private void doCRSSync()
        {
            try
            {
                if (SdlDB.IsConnectedToInternet())
                {
                    this.writeLog("Polling Webserver", null);

                    // Read once per pass and passed to both directions. assignValues uses its
                    // InterfaceUserID as the creator of downloaded reservations that arrive
                    // without a CreatedBy name, and downloadReservationsNew uses it as the
                    // cancelling user.
                    JalvaVel.LordaliaWCF.SdlVenueInfo venueInfo = JalvaVel.SdlDB.DBServer.GetActiveVenue();

                    this.downloadReservationsNew(venueInfo);

                    this.uploadReservations(venueInfo);
                }
                else
                {
                    this.writeLog("Internet Connection Failed", null);
                }

                this.mCRSIsBusy = false;
            }
            catch (System.Exception ex)
            {
                this.mCRSIsBusy = false;

                this.writeLog("", ex);
            }
        }

        /// <summary>
        /// Sends one message to the static UI event and to the database log. A call with neither a
        /// message nor an exception does nothing. When an exception is given, subscribers see only
        /// its Message, while SdlDB.WriteLog receives both the text (often empty) and the
        /// exception. With no subscriber, the database log is still written.
        /// </summary>
        private void writeLog(string pMessage, System.Exception pException)
        {
            if (string.IsNullOrEmpty(pMessage) && pException == null) return;

            if ((evShowTextMessage != null))
            {
                if ((pException == null))
                {
                    evShowTextMessage(pMessage);
                }
                else
                {
                    evShowTextMessage(pException.Message);
                }
            }

            SdlDB.WriteLog(pMessage, pException, SdlDB.LogType.CRS);
        }
 

        /// <summary>
        /// Pushes every reservation ID from GetSRSReservations to the web service. Each is
        /// reloaded, mapped by assignValues, given its contacts and invoice state, serialised and
        /// sent. Only when UploadReservationInfo returns true are the returned message ID stored
        /// and the availability entry removed. IDs that load with no positive ReservationID or no
        /// contacts are skipped silently, and those rejected by assignValues are skipped with a log
        /// line. An exception ends the loop for all remaining IDs and is only logged.
        /// </summary>
        private void uploadReservations(SdlVenueInfo pActiveVenue)
        {
            // Passed by ref to every upload call and overwritten by the service. SetSRSID stores
            // the value returned by the call that just succeeded.
            int msgID = default(int);

            try
            {
                this.writeLog("Uploading Reservations", null);

                CRS.SdlReservation CRSRes;
                BrameviaReservation pRes;

                // A null or empty list simply means there is nothing to upload.
                List<int> resIDs = JalvaVel.SdlDB.DBServer.GetSRSReservations();
                if (resIDs != null && resIDs.Count > 0)
                {
                    foreach (int resID in resIDs)
                    {
                        pRes = JalvaVel.SdlDB.DBServer.LoadReservation1(resID);
                        if (pRes.ReservationID > 0)
                        {
                            if (pRes.Contacts != null && pRes.Contacts.ToList().Count > 0)
                            {
                                this.writeLog("Uploading Reservation - (" + pRes.ReservationID + " - " + pRes.CRSFolio + ")", null);

                                CRSRes = new CRS.SdlReservation();

                                // assignValues copies local fields into CRSRes and logs its own
                                // exceptions. A false result skips this ID without uploading it.
                                if (!this.assignValues(true, CRSRes, pRes, pActiveVenue, -1))
                                {
                                    this.writeLog("Could not assign values, will try again later", null);
                                    continue;
                                }

                                // Cleared so that the allocation check inside the loop builds the
                                // array on the first contact.
                                CRSRes.Contacts = null;

                                for (int i = 0; i <= pRes.Contacts.Count - 1; i++)
                                {
                                    // Allocated only on the first iteration, with one slot per
                                    // local contact; later iterations find it non-empty and fill
                                    // the next slot. Example: 3 contacts give an array of length
                                    // (3 - 1) + 1 = 3.
                                    if ((CRSRes.Contacts == null) || (CRSRes.Contacts.Length == 0)) CRSRes.Contacts = new CRS.SdlContact[(pRes.Contacts.Count - 1) + 1];

                                    CRSRes.Contacts[i] = new CRS.SdlContact();

                                    if ((pRes.Contacts[i].anniversaryKnown))
                                    {
                                        CRSRes.Contacts[i].AnniversaryDate = pRes.Contacts[i].anniversary;
                                    }
                                    else
                                    {
                                        // Unknown dates are sent as SqlDateTime.MinValue, 1
                                        // January 1753, rather than left unset. The download side
                                        // treats exactly this value as "not known" when it reads
                                        // contacts back, so the known flags survive the round
                                        // trip.
                                        CRSRes.Contacts[i].AnniversaryDate = System.Data.SqlTypes.SqlDateTime.MinValue.Value;
                                    }


                                    if ((pRes.Contacts[i].birthDateKnown))
                                    {
                                        CRSRes.Contacts[i].BirthDate = pRes.Contacts[i].Birthdate;
                                    }
                                    else
                                    {
                                        CRSRes.Contacts[i].BirthDate = System.Data.SqlTypes.SqlDateTime.MinValue.Value;
                                    }

                                    CRSRes.Contacts[i].CarReg = pRes.Contacts[i].CarRegistration1;
                                    CRSRes.Contacts[i].Cell = pRes.Contacts[i].TelNumberCell;
                                    CRSRes.Contacts[i].CompanyID = pRes.Contacts[i].accountID;
                                    CRSRes.Contacts[i].ContactID = pRes.Contacts[i].ContactID;
                                    CRSRes.Contacts[i].Email = pRes.Contacts[i].EmailAddress;
                                    CRSRes.Contacts[i].FirstName = pRes.Contacts[i].Firstname;
                                    CRSRes.Contacts[i].LastName = pRes.Contacts[i].Lastname;
                                    CRSRes.Contacts[i].SpecialRequirements = pRes.Contacts[i].Comment;
                                    CRSRes.Contacts[i].TellHome = pRes.Contacts[i].TelNumberHome;
                                    CRSRes.Contacts[i].TellWork = pRes.Contacts[i].TelNumberWork;
                                    // Title and relationship are sent as display text looked up in
                                    // the cached lookup lists, not as IDs. The download side maps
                                    // titles back by name.
                                    CRSRes.Contacts[i].Title = SdlCache.Search(pRes.Contacts[i].TitleID, SdlCache.LuLookupTitles.list);
                                    CRSRes.Contacts[i].Position = SdlCache.Search(pRes.Contacts[i].relationshipTypeID, SdlCache.LuLookupRelationshipTypes.list);
                                    CRSRes.Contacts[i].CCardCVVCode = pRes.Contacts[i].CCardCVVCode;
                                    CRSRes.Contacts[i].CCardExpMonth = pRes.Contacts[i].CCardExpMonth;
                                    CRSRes.Contacts[i].CCardExpYear = pRes.Contacts[i].CCardExpYear;
                                    CRSRes.Contacts[i].CCardHolderName = pRes.Contacts[i].CCardHolderName;
                                    CRSRes.Contacts[i].CCardNumber = pRes.Contacts[i].CCardNumber;

                                    // Card type IDs 0 to 5 become fixed strings, with 5 sent as
                                    // empty text. Any other ID leaves CCardType as the new
                                    // SdlContact set it. On download, MASTERCARD, VISA, AMERICAN
                                    // EXPRESS and DINERS map back to IDs 1 to 4.
                                    if (pRes.Contacts[i].CCardTypeID == 0) CRSRes.Contacts[i].CCardType = "Unknown";
                                    if (pRes.Contacts[i].CCardTypeID == 1) CRSRes.Contacts[i].CCardType = "MASTERCARD";
                                    if (pRes.Contacts[i].CCardTypeID == 2) CRSRes.Contacts[i].CCardType = "VISA";
                                    if (pRes.Contacts[i].CCardTypeID == 3) CRSRes.Contacts[i].CCardType = "AMERICAN EXPRESS";
                                    if (pRes.Contacts[i].CCardTypeID == 4) CRSRes.Contacts[i].CCardType = "DINERS";
                                    if (pRes.Contacts[i].CCardTypeID == 5) CRSRes.Contacts[i].CCardType = "";

                                    CRSRes.Contacts[i].Address = pRes.Contacts[i].AddressPostalAddress;
                                    CRSRes.Contacts[i].AddressCity = pRes.Contacts[i].AddressPostalCity;
                                    CRSRes.Contacts[i].AddressCode = pRes.Contacts[i].AddressPostalCode;
                                    // Country and nationality are sent as names read from
                                    // CountryGet(...).Name. An exception raised here lands in the
                                    // outer catch and ends the upload of every remaining
                                    // reservation.
                                    CRSRes.Contacts[i].AddressCountry = JalvaVel.SdlCache.CountryGet(pRes.Contacts[i].AddressPostalCntryID).Name;
                                    CRSRes.Contacts[i].UserText1 = JalvaVel.SdlCache.GetContactText1Name(pRes.Contacts[i].ContactText1ID);
                                    CRSRes.Contacts[i].UserText2 = JalvaVel.SdlCache.GetContactText2Name(pRes.Contacts[i].ContactText2ID);
                                    CRSRes.Contacts[i].Nationality = JalvaVel.SdlCache.CountryGet(pRes.Contacts[i].CountryID).Name;
                                    CRSRes.Contacts[i].IsBlackListed = pRes.Contacts[i].RedFlag;
                                    CRSRes.Contacts[i].VenueID = pRes.Contacts[i].VenueID;
                                    CRSRes.Contacts[i].IsCRSContact = pRes.Contacts[i].IsCRSContact;
                                }

                                // Comes from the database's transaction state rather than from
                                // assignValues.
                                CRSRes.IsInvoiced = JalvaVel.SdlDB.DBServer.IsReservationTransactionInvoiced(pRes);


                                // A fresh stream and formatter are made for each reservation.
                                // Close is called before ToArray; MemoryStream.ToArray still
                                // returns the written bytes after the stream is closed.
                                this.memStream = new System.IO.MemoryStream();
                                this.binFormatter = new BinaryFormatter();
                                this.binFormatter.Serialize(this.memStream, CRSRes);
                                this.memStream.Close();

                                byte[] reservationBytes = this.memStream.ToArray();


                                // On true the service hands back a message ID in msgID. SetSRSID
                                // stores it against the local reservation, and then the
                                // reservation's pending availability entry is removed. On false
                                // nothing is recorded, no line is logged, and the loop moves on.
                                if (JalvaVel.SdlDB.PMS2WEB.UploadReservationInfo(reservationBytes, ref msgID))
                                {
                                    JalvaVel.SdlDB.DBServer.SetSRSID(pRes.ReservationID, msgID);
                                    JalvaVel.SdlDB.DBServer.RemoveSRSAvailability(pRes.ReservationID);
                                    this.writeLog("Uploaded Reservation" + this.getDataUsed(reservationBytes.Length), null);
                                }
                                 
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                this.writeLog("", ex);
            }
        }

        /// <summary>
        /// Formats a byte count as whole kilobytes for log lines using integer division. Example:
        /// 1500 bytes gives " - 1KB", and anything under 1024 bytes gives " - 0KB".
        /// </summary>
        private string getDataUsed(int pArrayLength)
        {
            return " - " + Convert.ToString(pArrayLength / 1024) + "KB";
        }

        /// <summary>
        /// Maps a remote folio and venue to the local ReservationID, returning -1 when no row
        /// matches; if several rows match, the first one returned is used. Any database failure is
        /// rethrown wrapped in a fixed message, so the caller's catch sees that message with the
        /// original exception as InnerException.
        /// </summary>
        private int getReservationID(int pCRSFolio, int pVenueID)
        {
            int resID = -1;

            try
            {
                string szSQL = "SELECT ReservationID FROM SdReservations WHERE CRSFolio=" + pCRSFolio + " AND VenueID=" + pVenueID;

                DataTable dataTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(szSQL));

                if (!(dataTable.Rows.Count <= 0))
                    resID = SdlDB.SQLGetId(dataTable.Rows[0].ItemArray[0]);
            }
            catch (System.Exception ex)
            {
                throw new System.Exception("SdlReservation : Error in Reservations table, could not load Reservation details...", ex);
            }

            return resID;
        }

        /// <summary>
        /// Rebuilds the local transactions of a downloaded reservation and reports whether the
        /// caller may mark the download as handled. It first moves open transactions from the
        /// previous contact or agent to the new ones. Past arrivals not from the own website, and a
        /// null array, are then treated as success with nothing written. A non-empty array clears
        /// the existing CRS transactions and writes one local transaction per night for each remote
        /// line. False means a product or transaction could not be saved, or an exception occurred;
        /// the caller then skips SetWebUpdated2.
        /// </summary>
        private bool saveTransactions(BrameviaReservation pRes, CRS.SdlReservation pCRSRes, BrameviaReservation UnChangedRes, CRS.SdlTransaction[] pTrans)
        {
            try
            {
                // Loaded once as a reusable object. InitialiseTransaction resets it before every
                // night, and every field the save needs is assigned again inside the loop.
                BrameviaTransaction TTran = JalvaVel.SdlDB.DBServer.LoadTransaction(E.TransactionTypes.Standard);// # only  used to create new transaction object
                // UnChangedRes is the stored state from before assignValues ran. It is null for
                // reservations with no local match, so no reassignment happens for them.
                if ((UnChangedRes != null))
                {
                    if ((UnChangedRes.ContactID > 0))
                    {
                        // Only transactions still attributed to the old contact and not cancelled
                        // (Cancel_TransactionID IS NULL) are moved to the new contact.
                        if (!((UnChangedRes.ContactID == pRes.ContactID)))
                        {
                            string szsql = "UPDATE SdTransactions SET ContactID=" + JalvaVel.SdlDB.SQLSetIdStr(pRes.ContactID) + " WHERE ReservationID=" + pRes.ReservationID + " AND ContactID=" + UnChangedRes.ContactID + " AND Cancel_TransactionID IS NULL";
                            JalvaVel.SdlDB.DBServer.SetDataSet1(szsql);
                        }
                    }
                    // The same move applies to the paying agent: open transactions whose AccountID
                    // is the old agent are given the new agent.
                    if ((UnChangedRes.AgentID > 0))
                    {
                        if (!((UnChangedRes.AgentID == pRes.AgentID)))
                        {
                            string szsql = "UPDATE SdTransactions SET AccountID=" + JalvaVel.SdlDB.SQLSetIdStr(pRes.AgentID) + " WHERE ReservationID=" + pRes.ReservationID + " AND AccountID=" + UnChangedRes.AgentID + " AND Cancel_TransactionID IS NULL";
                            JalvaVel.SdlDB.DBServer.SetDataSet1(szsql);
                        }
                    }
                }

                // Returning true here still lets the download be marked as handled, even though no
                // charges were written. Own-website bookings are charged whatever their arrival
                // date. Only date parts are compared, so an arrival today does not count as past.
                if (!pCRSRes.FromOwnWebsite && (pRes.DateArrival.Date < DateTime.Today.Date))
                {
                    this.writeLog("Arrival date is in the past, transactions will be skipped", null);
                    return true;
                }

                // A null array counts as success with nothing to write. An empty array also
                // succeeds, but unlike a non-empty one it leaves the existing CRS transactions in
                // place.
                if (pTrans == null)
                {
                    this.writeLog("No transactions recieved, transactions will be skipped", null);
                    return true;
                }


                if (pTrans.Length != 0)
                {
                    // Deletion happens before the loop writes anything. The stored set is
                    // therefore only complete when the method reaches its final return true.
                    JalvaVel.SdlDB.DBServer.DeleteCRSTransactions(pRes.ReservationID, pRes.UserID);

                    // Decides whether charges carry the rate in RateNameID or in PackageID. It
                    // also decides whether own-website charges are left to chargePackage.
                    bool ReservationIsPackage = JalvaVel.SdlDB.DBServer.IsPackage1(pRes.RateNameID, pRes.CustomRateID);

                    foreach (CRS.SdlTransaction CRSTran in pTrans)
                    {
                        // For own-website package bookings, plain charges (neither payments nor
                        // expenses) are not written here; chargePackage creates them after the
                        // loop from the package prices. Payments and expenses still pass through.
                        if (pCRSRes.FromOwnWebsite == true && ReservationIsPackage == true &&
                            CRSTran.PaymentTypeID <= 0 && !(CRSTran.ExpenseTypeID > 0))
                        {
                            writeLog("Transaction skipped, will be added as package later", null);
                            continue;
                        }

                        int ProductID = CRSTran.ProductID;

                        // Non-accommodation product lines arrive with names. CreateProductTypeID
                        // and CreateProductID turn the type name and the product name into local
                        // IDs, and a non-positive result from either aborts the whole method with
                        // false. Accommodation and non-product lines keep the remote ProductID.
                        if (CRSTran.IsProduct && !CRSTran.IsAccommodation )
                        {
                            int ptID = CM.CreateProductTypeID(CRSTran.ExtraProductTypeName);
                            if (!(ptID > 0))
                            {
                                writeLog("Could not save product type (" + CRSTran.ExtraProductTypeName + "), will try again later", null);
                                return false;
                            }
                            
                            ProductID = CM.CreateProductID(CRSTran.ExtraProductName, CRSTran.ExtraProductDescription, ptID);
                            if (!(ProductID > 0))
                            {
                                writeLog("Could not save product (" + CRSTran.ExtraProductName + " - " + CRSTran.ExtraProductDescription + "), will try again later", null);
                                return false;
                            }
                        }

                        // Writes one local transaction per night, dated DateEffective plus the
                        // night index. With Nights 0 or less the loop writes nothing for this
                        // line, which also keeps the divisions by Nights below from seeing zero.
                        // Example: DateEffective on the 10th with Nights 3 gives transactions on
                        // the 10th, 11th and 12th.
                        for (int Nights = 0; Nights < CRSTran.Nights; Nights++)
                        {
                            // A positive ExpenseTypeID selects the expense transaction type;
                            // everything else, payments included, is initialised as standard.
                            if (CRSTran.ExpenseTypeID > 0)
                                JalvaVel.SdlDB.DBServer.InitialiseTransaction(ref TTran, E.TransactionTypes.Expense);
                            else
                                JalvaVel.SdlDB.DBServer.InitialiseTransaction(ref TTran, E.TransactionTypes.Standard);

                            TTran.CRS_DateCreated = CRSTran.DateCreated;
                            TTran.CRS_TransactionID = CRSTran.TransactionID;
                            TTran.ProductID = ProductID;
                            TTran.ExpenseTypeID = CRSTran.ExpenseTypeID;
                            TTran.PaymentTypeID = CRSTran.PaymentTypeID;

                            TTran.OriginalReservationID = pRes.ReservationID;

                            // A line that came from another row of a group (its Row_ReservationID
                            // differs from Original_Row_ReservationID) is posted to the group
                            // folio when this reservation belongs to one. OriginalReservationID
                            // above still records this reservation.
                            if (!((CRSTran.Row_ReservationID == CRSTran.Original_Row_ReservationID)) && (pRes.GroupReservationFolio > 0))
                            {
                                TTran.ReservationID = pRes.GroupReservationFolio;
                            }
                            else
                            {
                                TTran.ReservationID = pRes.ReservationID;
                            }

                            // On-account lines go to the paying agent when there is one, otherwise
                            // to the booked-by account. All other lines get no account (-1).
                            if (CRSTran.OnAccount)
                            {
                                if ((pRes.AgentID > 0))
                                {
                                    TTran.AccountID = pRes.AgentID;
                                }
                                else
                                {
                                    TTran.AccountID = pRes.OtherAccID;
                                }
                            }
                            else
                            {
                                TTran.AccountID = -1;
                            }
                            TTran.UserID = pRes.UserID;
                            TTran.Comments = CRSTran.Comments;
                            TTran.DateEffective = CRSTran.DateEffective.AddDays(Nights);
                            TTran.Adults = CRSTran.Adults;
                            TTran.Child1 = CRSTran.Child1;
                            TTran.Child2 = CRSTran.Child2;
                            TTran.Child3 = CRSTran.Child3;
                            TTran.UnitPrice = CRSTran.UnitPrice;

                            // Accommodation amounts arrive as a stay total and are split evenly
                            // per night, with the head count as the quantity. Example: Amount 900
                            // over Nights 3 gives 300 per night, and 2 adults plus 1 child1 give
                            // Quantity 3. Other lines repeat the full Amount and Quantity on every
                            // night. A count above the Int16 range throws and ends in the catch
                            // with false.
                            if (CRSTran.IsAccommodation)
                            {
                                TTran.Amount = CRSTran.Amount / CRSTran.Nights;
                                TTran.Quantity = System.Convert.ToInt16(CRSTran.Adults + CRSTran.Child1 + CRSTran.Child2 + CRSTran.Child3);
                            }
                            else
                            {
                                TTran.Amount = CRSTran.Amount;
                                TTran.Quantity = Convert.ToInt16(CRSTran.Quantity);
                            }

                            // Both fields are cleared first. Only charges, which have no payment
                            // type and no expense type, get the reservation's rate: in RateNameID
                            // for an ordinary rate, or in PackageID when the rate is a package.
                            TTran.RateNameID = -1;
                            TTran.PackageID = -1;
                            if (CRSTran.PaymentTypeID <= 0 && !(CRSTran.ExpenseTypeID > 0))
                            {
                                if (!ReservationIsPackage)
                                {
                                    TTran.RateNameID = pRes.RateNameID;
                                }
                                else
                                {
                                    TTran.PackageID = pRes.RateNameID;
                                }
                            }

                            // BankDate is copied only for payments.
                            if (CRSTran.PaymentTypeID > 0)
                                TTran.BankDate = CRSTran.BankDate;


                            // Own-website amounts are treated as tax-inclusive, and the tax is
                            // extracted using the product's tax percentage. Example: Amount 115 at
                            // 15% gives 115 / 115 * 15 = 15. A zero amount skips the division and
                            // gives zero tax.
                            if (pCRSRes.FromOwnWebsite == true)
                            {
                                TTran.Tax1ID = JalvaVel.SdlDB.DBServer.GetProductTaxID(TTran.ProductID);

                                TaxInfo taxInfo = JalvaVel.SdlCache.GetTaxInfo(TTran.Tax1ID);

                                TTran.Tax1 = TTran.Amount == 0 ? 0 :
                                    ((TTran.Amount / (100 + (decimal)taxInfo.mPercentage)) * (decimal)taxInfo.mPercentage);
                                TTran.Tax1Perc = taxInfo.mPercentage;

                            }
                            else
                            {
                                // For all other sources the tax comes from the remote line. For
                                // accommodation it is split per night in the same way as the
                                // amount.
                                TTran.Tax1ID = JalvaVel.SdlDB.DBServer.GetProductTaxID(TTran.ProductID);

                                if (CRSTran.IsAccommodation)
                                    TTran.Tax1 = CRSTran.Tax / CRSTran.Nights;
                                else
                                    TTran.Tax1 = CRSTran.Tax;

                            }

                            // Accommodation lines pass pCheckMaster true, so saveTran may move
                            // them to the group folio when the reservation charges its master.
                            // Other lines are saved against the ReservationID chosen above. The
                            // first failed save aborts with false.
                            if (!this.saveTran(pRes, TTran, CRSTran.IsAccommodation))
                            {
                                this.writeLog("Could not save transaction, will try again later", null);
                                return false;
                            }
                        }
                    }

                    // save package
                    if (pCRSRes.FromOwnWebsite == true && ReservationIsPackage == true)
                        this.chargePackage(pRes, pCRSRes);
                }

                // Reached on every path that did not fail, including after chargePackage has run;
                // chargePackage does not report the results of its own saves.
                return true;
            }
            catch (System.Exception ex)
            {
                // The exception is logged and reported as false, which stops the caller from
                // marking the reservation as downloaded.
                this.writeLog("", ex);
                return false;
            }
        }

        /// <summary>
        /// Writes the per-day package charges for an own-website package booking that
        /// saveTransactions left uncharged. getNonAccomPackagePrices both returns the per-person
        /// prices of the package's non-accommodation parts for the arrival day and saves those
        /// parts as transactions. Their prices are subtracted from the per-day rates copied from
        /// the download, and the remainder is charged day by day. The per-day prices on pCRSRes are
        /// changed in place.
        /// </summary>
        private void chargePackage(BrameviaReservation pRes, CRS.SdlReservation pCRSRes)
        {
            // One transaction object is reused for every day and category. InitialiseTransaction
            // resets it each day, and the guest counts are zeroed between categories so one
            // category's count is not saved with the next.
            BrameviaTransaction pTran = JalvaVel.SdlDB.DBServer.LoadTransaction(E.TransactionTypes.Standard);
            decimal packagePrice = new decimal();
            decimal cPackagePrice = new decimal();
            decimal c1PackagePrice = new decimal();
            decimal c2PackagePrice = new decimal();
            decimal c3PackagePrice = new decimal();

            // The four prices start at zero and are only added to. pRes is passed by ref, but the
            // called method does not reassign it.
            this.getNonAccomPackagePrices(
                pRes.RateNameID,
                pRes.AgentID,
                pCRSRes.DateArrival,
                pCRSRes.DateDeparture,
                ref cPackagePrice,
                ref c1PackagePrice,
                ref c2PackagePrice,
                ref c3PackagePrice,
                ref pRes);


            // calculate middle days price
            if (pCRSRes.PricePerDayUnit > 0)
            {
                // Unit pricing: the package's per-person extras are taken off the unit price for
                // every guest. Example: unit 1000, extras of 100 per adult and 50 per child1, with
                // 2 adults and 1 child1, give 1000 - 200 - 50 = 750.
                pCRSRes.PricePerDayUnit = pCRSRes.PricePerDayUnit - (cPackagePrice * pRes.Adults);

                pCRSRes.PricePerDayUnit = pCRSRes.PricePerDayUnit - (c1PackagePrice * pRes.Child1);
                pCRSRes.PricePerDayUnit = pCRSRes.PricePerDayUnit - (c2PackagePrice * pRes.Child2);
                pCRSRes.PricePerDayUnit = pCRSRes.PricePerDayUnit - (c3PackagePrice * pRes.Child3);
            }
            else
            {
                // Per-person pricing: only the first positive adult rate, in the order single,
                // sharing, extra adult, loses the adult extra. Each positive child rate loses its
                // own extra, and zero rates stay zero.
                if (pCRSRes.PricePerDaySingle > 0)
                    pCRSRes.PricePerDaySingle = pCRSRes.PricePerDaySingle - cPackagePrice;
                else if (pCRSRes.PricePerDaySharing > 0)
                    pCRSRes.PricePerDaySharing = pCRSRes.PricePerDaySharing - cPackagePrice;
                else if (pCRSRes.PricePerDayExtraAdult > 0)
                    pCRSRes.PricePerDayExtraAdult = pCRSRes.PricePerDayExtraAdult - cPackagePrice;

                if (pCRSRes.PricePerDayChild1 > 0)
                    pCRSRes.PricePerDayChild1 = pCRSRes.PricePerDayChild1 - c1PackagePrice;

                if (pCRSRes.PricePerDayChild2 > 0)
                    pCRSRes.PricePerDayChild2 = pCRSRes.PricePerDayChild2 - c2PackagePrice;

                if (pCRSRes.PricePerDayChild3 > 0)
                    pCRSRes.PricePerDayChild3 = pCRSRes.PricePerDayChild3 - c3PackagePrice;
            }

            // The adult price per day is chosen again in the same single, sharing, extra adult
            // order. If the subtraction above took a positive unit price to zero or below, this
            // check and the day loop treat the booking as per-person priced.
            if (pCRSRes.PricePerDayUnit <= 0)
            {
                if (pCRSRes.PricePerDaySingle > 0)
                    packagePrice = pCRSRes.PricePerDaySingle;
                else if (pCRSRes.PricePerDaySharing > 0)
                    packagePrice = pCRSRes.PricePerDaySharing;
                else if (pCRSRes.PricePerDayExtraAdult > 0)
                    packagePrice = pCRSRes.PricePerDayExtraAdult;
            }

            // Categories with no guests are zeroed, so their charge blocks below are skipped
            // unless a no-charge flag is set.
            if (!(pRes.Adults > 0)) packagePrice = 0;
            if (!(pRes.Child1 > 0)) pCRSRes.PricePerDayChild1 = 0;
            if (!(pRes.Child2 > 0)) pCRSRes.PricePerDayChild2 = 0;
            if (!(pRes.Child3 > 0)) pCRSRes.PricePerDayChild3 = 0;

            // Number of whole days between arrival and departure; one set of charges is written
            // per day, starting on the arrival date. Example: arriving on the 1st and departing on
            // the 4th gives 3 days and charges dated the 1st, 2nd and 3rd. Same-day or reversed
            // dates give no charges.
            int days = (pCRSRes.DateDeparture - pCRSRes.DateArrival).Days;

            // The tax rule comes from the reservation's room product and is used for every charge
            // in the loop. It is extracted as an inclusive share, in the same way as in
            // saveTransactions.
            int ProductTaxID = JalvaVel.SdlDB.DBServer.GetProductTaxID(pRes.ProductID);
            TaxInfo taxInfo = JalvaVel.SdlCache.GetTaxInfo(ProductTaxID);

            for (int z = 0; z < days; z++)
            {
                JalvaVel.SdlDB.DBServer.InitialiseTransaction(ref pTran, E.TransactionTypes.Standard);
                pTran.ProductID = pRes.ProductID;
                pTran.ReservationID = pRes.ReservationID;
                // AccountID is the agent ID as stored, which can be non-positive when the
                // reservation has no agent.
                pTran.AccountID = pRes.AgentID;
                pTran.UserID = pRes.UserID;
                pTran.Comments = JalvaVel.SdlCache.GetProductDescription(pRes.ProductID);
                pTran.DateEffective = pCRSRes.DateArrival.AddDays(z);

                pTran.Tax1ID = ProductTaxID;

                ///check for existing
                if (JalvaVel.SdlDB.DBServer.TransactionExist(pTran, pTran.ProductID, pTran.ReservationID, pTran.DateEffective, false))
                    continue;

                // A day that already has a transaction for this product, reservation and date is
                // skipped entirely, both the unit charge and all guest categories.
                pTran.Adults = 0;
                pTran.Child1 = 0;
                pTran.Child2 = 0;
                pTran.Child3 = 0;


                // Unit branch: one charge per day with quantity 1, at the reduced unit price. When
                // NoChargeUnitPrice is set the amount and tax are zero. The guest counts stay
                // zero.
                if (pCRSRes.PricePerDayUnit > 0 || pCRSRes.NoChargeUnitPrice)
                {
                    pTran.RateNameID = -1;
                    pTran.PackageID = pRes.RateNameID;
                    pTran.Quantity = 1;
                    pTran.Amount = pCRSRes.NoChargeUnitPrice ? 0 : pCRSRes.PricePerDayUnit;
                    pTran.Tax1 = pCRSRes.NoChargeUnitPrice ? 0 :
                        ((pTran.Amount / (100 + (decimal)taxInfo.mPercentage)) * (decimal)taxInfo.mPercentage);

                    saveTran(pRes, pTran);
                }
                else
                {
                    pTran.Adults = pTran.Child1 = pTran.Child2 = pTran.Child3 = 0;
                    // Adults are charged as one transaction of packagePrice times the adult count.
                    // Any of the three adult no-charge flags turns it into a zero-amount, zero-tax
                    // line that still records the adult count. Example: packagePrice 200 with 2
                    // adults at 15% gives Amount 400 and Tax1 = 400 / 115 * 15, about 52.17.
                    if (packagePrice > 0 || pCRSRes.NoChargeSingleAdult || pCRSRes.NoChargeSharingAdult || pCRSRes.NoChargeExtraAdult)
                    {
                        if (pCRSRes.NoChargeSingleAdult || pCRSRes.NoChargeSharingAdult || pCRSRes.NoChargeExtraAdult)
                        {
                            pTran.Amount = 0;
                            pTran.Tax1 = 0;
                            pTran.Tax1Perc = 0;
                        }
                        else
                        {
                            pTran.Amount = packagePrice * pRes.Adults;
                            pTran.Tax1 = (pTran.Amount / (100 + (decimal)taxInfo.mPercentage)) * (decimal)taxInfo.mPercentage;
                            pTran.Tax1Perc = taxInfo.mPercentage;
                        }

                        pTran.RateNameID = -1;
                        pTran.PackageID = pRes.RateNameID;
                        pTran.Adults = pTran.Quantity = pRes.Adults;
                        saveTran(pRes, pTran);
                    }
                    pTran.Adults = pTran.Child1 = pTran.Child2 = pTran.Child3 = 0;

                    // Each child category follows the adult pattern with its own per-day price and
                    // no-charge flag. The count is stored both in the category field and in
                    // Quantity.
                    if (pCRSRes.PricePerDayChild1 > 0 || pCRSRes.NoChargeChild1)
                    {
                        pTran.RateNameID = -1;
                        pTran.PackageID = pRes.RateNameID;
                        pTran.Child1 = pTran.Quantity = pRes.Child1;
                        pTran.Amount = pCRSRes.NoChargeChild1 ? 0 : (pCRSRes.PricePerDayChild1 * pRes.Child1);
                        pTran.Tax1 = pCRSRes.NoChargeChild1 ? 0 :
                            ((pTran.Amount / (100 + (decimal)taxInfo.mPercentage)) * (decimal)taxInfo.mPercentage);
                        pTran.Tax1Perc = taxInfo.mPercentage;
                        saveTran(pRes, pTran);
                    }
                    pTran.Adults = pTran.Child1 = pTran.Child2 = pTran.Child3 = 0;

                    if (pCRSRes.PricePerDayChild2 > 0 || pCRSRes.NoChargeChild2)
                    {
                        pTran.RateNameID = -1;
                        pTran.PackageID = pRes.RateNameID;
                        pTran.Child2 = pTran.Quantity = pRes.Child2;
                        pTran.Amount = pCRSRes.NoChargeChild2 ? 0 : (pCRSRes.PricePerDayChild2 * pRes.Child2);
                        pTran.Tax1 = pCRSRes.NoChargeChild2 ? 0 :
                            ((pTran.Amount / (100 + (decimal)taxInfo.mPercentage)) * (decimal)taxInfo.mPercentage);
                        pTran.Tax1Perc = taxInfo.mPercentage;
                        saveTran(pRes, pTran);
                    }
                    pTran.Adults = pTran.Child1 = pTran.Child2 = pTran.Child3 = 0;

                    if (pCRSRes.PricePerDayChild3 > 0 || pCRSRes.NoChargeChild3)
                    {
                        pTran.RateNameID = -1;
                        pTran.PackageID = pRes.RateNameID;
                        pTran.Child3 = pTran.Quantity = pRes.Child3;
                        pTran.Amount = pCRSRes.NoChargeChild3 ? 0 : (pCRSRes.PricePerDayChild3 * pRes.Child3);
                        pTran.Tax1 = pCRSRes.NoChargeChild3 ? 0 :
                            ((pTran.Amount / (100 + (decimal)taxInfo.mPercentage)) * (decimal)taxInfo.mPercentage);
                        pTran.Tax1Perc = taxInfo.mPercentage;
                        saveTran(pRes, pTran);
                    }
                }
            }
        }

        /// <summary>
        /// Adds to the four ref prices the arrival-day per-person prices of each package entry in
        /// the rate's month table that has no product type, counting each product ID once. It then
        /// generates the reservation's rate transactions with ChargeReservation3 and saves the
        /// non-accommodation ones as package charges. If GetDates1 returns null it returns at once,
        /// adding and saving nothing.
        /// </summary>
        private void getNonAccomPackagePrices(int pRateNameID, int pAccountID, DateTime pDateArrival, DateTime pDateDepart,
            ref decimal pNonAccomPrice, ref decimal pNonAccomChild1Price, ref decimal pNonAccomChild2Price, ref decimal pNonAccomChild3Price,
            ref BrameviaReservation pRes)
        {
            BrameviaMonthRates rates;
            List<int> loadedProducts = new List<int>();
            List<BrameviaTransaction> packageTranInfos = null;
            BrameviaTransactionGenerate rateInfo = SdlDB.DBServer.LoadTransactionGenerate();

            List<DateTime> dates = SdlDB.DBServer.GetDates1(pRes.DateArrival, pRes.DateDeparture, pRes.IsConfRoom);
            if (dates == null) return;

            // Only the arrival month's table is read, and prices come from the arrival day's slot:
            // index Day - 1, so an arrival on the 15th reads index 14. Later days of the stay do
            // not affect the sums.
            rates = SdlDB.DBServer.LoadAllMonthRates1(pRes.DateArrival.Month, pRes.DateArrival.Year, pRateNameID);
            if ((rates.mRateVals != null))
            {
                for (int i = 0; i < rates.mRateVals.Count; i++)
                {
                    if ((rates.mRateVals[i].mIsPackage))
                    {
                        if (!(rates.mRateVals[i].mProductTypeID > 0))
                        {
                            // loadedProducts stops a product that appears more than once in the
                            // table from being added twice.
                            if (!loadedProducts.Contains(rates.mRateVals[i].mProductID))
                            {
                                loadedProducts.Add(rates.mRateVals[i].mProductID);
                                pNonAccomPrice = pNonAccomPrice + rates.mRateVals[i].mAdultpp[pRes.DateArrival.Day - 1];
                                pNonAccomChild1Price = pNonAccomChild1Price + rates.mRateVals[i].mChild1pp[pRes.DateArrival.Day - 1];
                                pNonAccomChild2Price = pNonAccomChild2Price + rates.mRateVals[i].mChild2pp[pRes.DateArrival.Day - 1];
                                pNonAccomChild3Price = pNonAccomChild3Price + rates.mRateVals[i].mChild3pp[pRes.DateArrival.Day - 1];
                            }
                        }
                    }
                }
            }

            // rateInfo is passed by ref to ChargeReservation3, whose returned transactions are
            // adjusted here before being saved.
            packageTranInfos = SdlDB.DBServer.ChargeReservation3(ref rateInfo, pRes, false, pRateNameID, pRes.UserID);
            if ((packageTranInfos != null))
            {
                for (int p = 0; p < packageTranInfos.Count; p++)
                {
                    // Accommodation lines are dropped here, because chargePackage writes the
                    // accommodation part itself from the reduced per-day prices.
                    if (!(SdlCache.IsNonAccommodation(packageTranInfos[p].ProductID)))
                    {
                        continue;
                    }
                    packageTranInfos[p].PackageID = pRateNameID;

                    // Lines with no quantity are not saved. Amount becomes the line total, which
                    // is also the base for the tax below. Example: Amount 30 with Quantity 2 gives
                    // 60.
                    if ((packageTranInfos[p].Quantity > 0))
                    {
                        packageTranInfos[p].Amount = packageTranInfos[p].Amount * packageTranInfos[p].Quantity;

                        List<TaxInfo> tInfo = null;
                        // Tax rules come from the product's type for product lines, or from the
                        // levy for levy lines. Lines with neither keep their existing tax fields.
                        if ((packageTranInfos[p].ProductID > 0))
                        {
                            tInfo = SdlDB.DBServer.GetTaxInfos(SdlCache.GetProductTypeID(packageTranInfos[p].ProductID), pRes.ReservationID);
                        }
                        else if ((packageTranInfos[p].LevyID > 0))
                        {
                            tInfo = SdlDB.DBServer.GetLevyTaxInfos(packageTranInfos[p].LevyID);
                        }
                        if ((tInfo != null))
                        {
                            for (int i = 0; i < tInfo.Count; i++)
                            {
                                // Only the first tax entry is applied, and only if it is active;
                                // the switch passes over later entries. CalculateTax also reports
                                // through longstay whether long-stay handling applied, and that
                                // result is stored on the line.
                                switch (i)
                                {
                                    case 0:
                                        if ((tInfo[i].mIsActive))
                                        {
                                            bool longstay;
                                            packageTranInfos[p].Tax1ID = tInfo[i].mTaxID;
                                            packageTranInfos[p].Tax1 = SdlCache.CalculateTax(out longstay, packageTranInfos[p].Amount, tInfo[i].mTaxID, packageTranInfos[p].ProductID, packageTranInfos[p].DateEffective, packageTranInfos[p].RateNameID, false);
                                            packageTranInfos[p].Tax1Perc = tInfo[i].mPercentage;
                                            packageTranInfos[p].IsLongStay = longstay;
                                        }
                                        break;
                                }
                            }
                        }

                        // The line is charged to the account the caller passes in (the
                        // reservation's agent) and then saved with master-room redirection.
                        packageTranInfos[p].AccountID = pAccountID;

                        this.saveTran(pRes, packageTranInfos[p]);
                    }
                }
            }

        }



        /// <summary>
        /// Overload used for package charges: it always checks master-room charging and discards
        /// the save result.
        /// </summary>
        private void saveTran(BrameviaReservation pRes, BrameviaTransaction pTran)
        {
            this.saveTran(pRes, pTran, true);
        }

        /// <summary>
        /// Saves one transaction through SaveCRSInterface, tied to pRes.ReservationID. When
        /// pCheckMaster and ChargeMaster are set and the reservation is in a group
        /// (GroupReservationFolio &gt; 0), the transaction is first moved to the group folio.
        /// Otherwise its ReservationID stays as the caller set it. Returns the database layer's
        /// success flag.
        /// </summary>
        private bool saveTran(BrameviaReservation pRes, BrameviaTransaction pTran, bool pCheckMaster)
        {
            if (pCheckMaster)
            {
                if (pRes.ChargeMaster)
                {
                    if (pRes.GroupReservationFolio > 0)
                    {
                        if (!(pTran.ReservationID == pRes.GroupReservationFolio))
                        {
                            pTran.ReservationID = pRes.GroupReservationFolio;
                        }
                    }
                }
            }

            return SdlDB.DBServer.SaveCRSInterface(ref pTran, pRes.ReservationID);
        }

        /// <summary>
        /// Loads the transactions tagged CRSPaymentNo 1 and 2 for the reservation into slots 0 and
        /// 1. Each slot starts as a freshly loaded standard transaction and is replaced only when a
        /// non-cancelled row with a positive ID exists; a failed load re-initialises that slot.
        /// Database errors are rethrown wrapped as "Could not load payments".
        /// </summary>
        private BrameviaTransaction[] getCRSPayments(BrameviaReservation pRes)
        {
            int TranID;
            string value;
            BrameviaTransaction[] TranRes = new BrameviaTransaction[2];

            TranRes[0] = JalvaVel.SdlDB.DBServer.LoadTransaction(E.TransactionTypes.Standard);
            TranRes[1] = JalvaVel.SdlDB.DBServer.LoadTransaction(E.TransactionTypes.Standard);

            try
            {
                TranID = -1;

                value = "SELECT TOP 1 TransactionID FROM SdTransactions WHERE Cancel_TransactionID IS NULL AND CRSPaymentNo=1 AND ReservationID=" + pRes.ReservationID;
                DataTable dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(value));

                if (dt.Rows.Count > 0)
                {
                    TranID = SdlDB.SQLGetId(dt.Rows[0].ItemArray[0]);
                    if (TranID > 0)
                    {
                        if (!SdlDB.DBServer.LoadTransaction1(ref TranRes[0], TranID))
                        {
                            SdlDB.DBServer.InitialiseTransaction(ref TranRes[0], E.TransactionTypes.Standard);
                        }
                    }
                }

                TranID = -1;

                value = "SELECT TOP 1 TransactionID FROM SdTransactions WHERE Cancel_TransactionID IS NULL AND CRSPaymentNo=2 AND ReservationID=" + pRes.ReservationID;
                dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(value));

                if (dt.Rows.Count > 0)
                {
                    TranID = SdlDB.SQLGetId(dt.Rows[0].ItemArray[0]);

                    if (TranID > 0)
                    {
                        if (!SdlDB.DBServer.LoadTransaction1(ref TranRes[1], TranID))
                        {
                            SdlDB.DBServer.InitialiseTransaction(ref TranRes[1], E.TransactionTypes.Standard);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                throw new System.Exception("Could not load payments", ex);
            }

            return TranRes;
        }

        /// <summary>
        /// Moves responsibility for the reservation's transactions from one account to another
        /// through ChangeTransactionResposible, recorded against the active user. A freshly loaded
        /// standard transaction is passed by ref, and the database layer's result is returned
        /// unchanged.
        /// </summary>
        private bool changeTransResp(int oldAccountID, int newAccountID, BrameviaReservation pRes)
        {
            BrameviaTransaction pTran = SdlDB.DBServer.LoadTransaction(E.TransactionTypes.Standard);

            return JalvaVel.SdlDB.DBServer.ChangeTransactionResposible(
                ref pTran, oldAccountID, newAccountID, pRes, SdlCache.ActiveUserID);
        }



        /// <summary>
        /// Maps one reservation between the local and remote models, in the direction pIsUpload
        /// chooses: true copies local values into CRSRes, false copies downloaded values into
        /// PMSRes. Most fields are one-line swaps. On download, text lookups, users and accounts
        /// are resolved by case-insensitive, trimmed name, and new records are created when no
        /// match exists. Download also resolves or builds the rate, sets the commission and
        /// computes RateTotal. It returns false after logging on any exception or a failed
        /// custom-rate save, and PMSRes may already be partly changed by then.
        /// </summary>
        private bool assignValues(bool pIsUpload, CRS.SdlReservation CRSRes, BrameviaReservation PMSRes, SdlVenueInfo pActiveVenue, int pWebsiteRate)
        {
            try
            {
                // Set when a record is created, so the matching caches are reloaded once at the
                // end rather than after each insert. Account inserts also refresh
                // SdlCache.Accounts at once, so later lookups in the same call can find the new
                // account.
                bool addReferal = false;
                bool addResponsible = false;
                bool addRateCatText = false;
                bool addResText3 = false;

                // Upload only: SetCRSRateDetails refreshes PMSRes before the copies below read its
                // price and no-charge fields.
                if ((pIsUpload)) JalvaVel.SdlDB.DBServer.SetCRSRateDetails(ref PMSRes);

                if ((pIsUpload)) CRSRes.AccommodationTotal = PMSRes.AccommodationTotal; else PMSRes.AccommodationTotal = CRSRes.AccommodationTotal;
                if ((pIsUpload)) CRSRes.NoChargeChild1 = PMSRes.NoChargeChild1; else PMSRes.NoChargeChild1 = CRSRes.NoChargeChild1;
                if ((pIsUpload)) CRSRes.NoChargeChild2 = PMSRes.NoChargeChild2; else PMSRes.NoChargeChild2 = CRSRes.NoChargeChild2;
                if ((pIsUpload)) CRSRes.NoChargeChild3 = PMSRes.NoChargeChild3; else PMSRes.NoChargeChild3 = CRSRes.NoChargeChild3;
                if ((pIsUpload)) CRSRes.NoChargeExtraAdult = PMSRes.NoChargeExtraAdult; else PMSRes.NoChargeExtraAdult = CRSRes.NoChargeExtraAdult;
                if ((pIsUpload)) CRSRes.NoChargeSharingAdult = PMSRes.NoChargeSharingAdult; else PMSRes.NoChargeSharingAdult = CRSRes.NoChargeSharingAdult;
                if ((pIsUpload)) CRSRes.NoChargeSingleAdult = PMSRes.NoChargeSingleAdult; else PMSRes.NoChargeSingleAdult = CRSRes.NoChargeSingleAdult;
                if ((pIsUpload)) CRSRes.NoChargeUnitPrice = PMSRes.NoChargeUnitPrice; else PMSRes.NoChargeUnitPrice = CRSRes.NoChargeUnitPrice;
                if ((pIsUpload)) CRSRes.PricePerDayChild1 = PMSRes.PricePerDayChild1; else PMSRes.PricePerDayChild1 = CRSRes.PricePerDayChild1;
                if ((pIsUpload)) CRSRes.PricePerDayChild2 = PMSRes.PricePerDayChild2; else PMSRes.PricePerDayChild2 = CRSRes.PricePerDayChild2;
                if ((pIsUpload)) CRSRes.PricePerDayChild3 = PMSRes.PricePerDayChild3; else PMSRes.PricePerDayChild3 = CRSRes.PricePerDayChild3;
                if ((pIsUpload)) CRSRes.PricePerDayExtraAdult = PMSRes.PricePerDayExtraAdult; else PMSRes.PricePerDayExtraAdult = CRSRes.PricePerDayExtraAdult;
                if ((pIsUpload)) CRSRes.PricePerDaySingle = PMSRes.PricePerDaySingle; else PMSRes.PricePerDaySingle = CRSRes.PricePerDaySingle;
                if ((pIsUpload)) CRSRes.PricePerDayUnit = PMSRes.PricePerDayUnit; else PMSRes.PricePerDayUnit = CRSRes.PricePerDayUnit;
                if ((pIsUpload)) CRSRes.PricePerDaySharing = PMSRes.PricePerDaySharing; else PMSRes.PricePerDaySharing = CRSRes.PricePerDaySharing;
                // From here the condition is written negated, but the mapping is the same:
                // download copies remote into local. The commission and deposit fields have
                // different names on the two sides.
                if ((!pIsUpload)) PMSRes.FromOwnWebsite = CRSRes.FromOwnWebsite; else CRSRes.FromOwnWebsite = PMSRes.FromOwnWebsite;
                if ((!pIsUpload)) PMSRes.OnlineCommissionPerc = CRSRes.CommissionPerc; else CRSRes.CommissionPerc = PMSRes.OnlineCommissionPerc;
                if ((!pIsUpload)) PMSRes.OnlineCommissionAmount = CRSRes.CommissionAmount; else CRSRes.CommissionAmount = PMSRes.OnlineCommissionAmount;
                if ((!pIsUpload)) PMSRes.OnlineCommissionDeducted = CRSRes.CommissionDeducted; else CRSRes.CommissionDeducted = PMSRes.OnlineCommissionDeducted;
                if ((!pIsUpload)) PMSRes.OnlineDepositTotal = CRSRes.DepositTotal; else CRSRes.DepositTotal = PMSRes.OnlineDepositTotal;


    

                if ((pIsUpload)) CRSRes.Adults = PMSRes.Adults; else PMSRes.Adults = CRSRes.Adults;
                if ((pIsUpload)) CRSRes.Child1 = PMSRes.Child1; else PMSRes.Child1 = CRSRes.Child1;
                if ((pIsUpload)) CRSRes.Child2 = PMSRes.Child2; else PMSRes.Child2 = CRSRes.Child2;
                if ((pIsUpload)) CRSRes.Child3 = PMSRes.Child3; else PMSRes.Child3 = CRSRes.Child3;
                if ((pIsUpload)) CRSRes.DateArrival = PMSRes.DateArrival; else PMSRes.DateArrival = CRSRes.DateArrival;
                if ((pIsUpload)) CRSRes.DateDeparture = PMSRes.DateDeparture; else PMSRes.DateDeparture = CRSRes.DateDeparture;
                if ((pIsUpload)) CRSRes.TimeArive = PMSRes.ETA; else PMSRes.ETA = CRSRes.TimeArive;
                if ((pIsUpload)) CRSRes.TimeDepart = PMSRes.ETD; else PMSRes.ETD = CRSRes.TimeDepart;
                if ((pIsUpload)) CRSRes.Voucher = PMSRes.Voucher; else PMSRes.Voucher = CRSRes.Voucher;
                // Text fields cross over: ReservationText2 pairs with UserText1 and
                // ReservationText1 with UserText3. ReservationText3 and ReservationText4 carry
                // names that are resolved against the ReservationText3 list and the market
                // categories.
                if ((pIsUpload)) CRSRes.ReservationText2 = PMSRes.UserText1; else PMSRes.UserText1 = CRSRes.ReservationText2;

                if ((pIsUpload))
                {
                    CRSRes.ReservationText3 = SdlCache.GetReservationText3Name(PMSRes.ReservationText3ID);
                }
                else
                {
                    // Reset first, so an empty name leaves the ID at -1. A name that matches no
                    // cached entry (compared uppercased and trimmed) is saved as a new active
                    // entry, and its new ID is used.
                    PMSRes.ReservationText3ID = -1;
                    if (!string.IsNullOrEmpty(CRSRes.ReservationText3))
                    {
                        if (SdlCache.ReservationText3s != null)
                        {
                            foreach (SdlReservationTextThree rt3 in SdlCache.ReservationText3s)
                            {
                                if (rt3.Name.ToUpper().Trim() == CRSRes.ReservationText3.ToUpper().Trim())
                                {
                                    PMSRes.ReservationText3ID = rt3.ReservationText3ID;
                                    break;
                                }
                            }
                        }
                        if (PMSRes.ReservationText3ID < 0 && CRSRes.ReservationText3.Trim() != "")
                        {
                            SdlReservationTextThree rt3 = JalvaVel.SdlDB.DBServer.LoadReservationText3();
                            rt3.ReservationText3ID = -1;
                            rt3.IsActive = true;
                            rt3.Name = CRSRes.ReservationText3;
                            JalvaVel.SdlDB.DBServer.SaveReservationText3(ref rt3);
                            addResText3 = true;

                            PMSRes.ReservationText3ID = rt3.ReservationText3ID;
                        }
                    }
                }

                if ((pIsUpload)) CRSRes.ReservationText1 = PMSRes.UserText3; else PMSRes.UserText3 = CRSRes.ReservationText1;
                if ((pIsUpload))
                {
                    CRSRes.ReservationText4 = SdlCache.GetMarketCategoryName(PMSRes.MarketCatID);
                }
                else
                {
                    // Uses the same find-or-create pattern as ReservationText3, against the market
                    // categories.
                    PMSRes.MarketCatID = -1;

                    if (!string.IsNullOrEmpty(CRSRes.ReservationText4))
                    {
                        if (SdlCache.MarketCategories != null)
                        {
                            foreach (SdlMarketCategory mc in SdlCache.MarketCategories)
                            {
                                if (mc.Name.ToUpper().Trim() == CRSRes.ReservationText4.ToUpper().Trim())
                                {
                                    PMSRes.MarketCatID = mc.MarketCategoryID;
                                    break;
                                }
                            }
                        }
                        if (PMSRes.MarketCatID < 0 && CRSRes.ReservationText4.Trim() != "")
                        {
                            SdlMarketCategory mc = JalvaVel.SdlDB.DBServer.LoadMarketCategory();
                            mc.MarketCategoryID = -1;
                            mc.IsActive = true;
                            mc.Name = CRSRes.ReservationText4;
                            JalvaVel.SdlDB.DBServer.SaveMarketCategory(ref mc);
                            addRateCatText = true;

                            PMSRes.MarketCatID = mc.MarketCategoryID;
                        }
                    }
                }

                if ((pIsUpload)) CRSRes.ReservationID = PMSRes.ReservationID; else PMSRes.ReservationID = CRSRes.ReservationID;
                if ((pIsUpload)) CRSRes.GroupFolio = PMSRes.GroupReservationFolio; else PMSRes.GroupReservationFolio = CRSRes.GroupFolio;
                if ((pIsUpload)) CRSRes.FromVenueID = PMSRes.FromVenueID; else PMSRes.FromVenueID = CRSRes.FromVenueID;
                if ((pIsUpload)) CRSRes.GroupName = PMSRes.GroupName; else PMSRes.GroupName = CRSRes.GroupName;
                if ((pIsUpload)) CRSRes.ProductID = PMSRes.ProductID; else PMSRes.ProductID = CRSRes.ProductID;
                // Upload only; a downloaded ProductTypeID is not read here.
                if ((pIsUpload)) CRSRes.ProductTypeID = JalvaVel.SdlCache.GetProductTypeID(PMSRes.ProductID);
                if ((pIsUpload)) CRSRes.CRS_MustBeCanceled = PMSRes.CRS_MustCancelBooking; else PMSRes.CRS_MustCancelBooking = CRSRes.CRS_MustBeCanceled;
                if ((pIsUpload)) CRSRes.CreatedBy = SdlCache.DisplayName(PMSRes.UserID); else PMSRes.CreatedBy = CRSRes.CreatedBy;
                if ((pIsUpload)) CRSRes.CancelReason = PMSRes.CancelReason; else PMSRes.CancelReason = CRSRes.CancelReason;


                if ((pIsUpload)) CRSRes.CancelAmendedDate = PMSRes.CancelDate; else PMSRes.CancelDate = CRSRes.CancelAmendedDate;


                if ((!pIsUpload))
                {
                    // An empty CancelUser gives -1. A named user is looked up with CRSUserExist;
                    // if none is found, an inactive user is created with the remote name as its
                    // last name and fixed login fields, and its new ID is used.
                    int cbUserID = -1;
                    if ((CRSRes.CancelUser != null) && !(CRSRes.CancelUser.Trim() == ""))
                    {
                        cbUserID = JalvaVel.SdlDB.DBServer.CRSUserExist(CRSRes.CancelUser, "CRS");
                        if (!(cbUserID > 0))
                        {
                            SdlUser UC = JalvaVel.SdlDB.DBServer.LoadUser2();
                            UC.Lastname = CRSRes.CancelUser;
                            UC.LoginName = "CRS User";
                            UC.LoginPassword = "CRS";
                            UC.IsActive = false;
                            JalvaVel.SdlDB.DBServer.SaveUser(ref UC, SdlCache.ActiveUser.DoSave);
                            cbUserID = UC.UserID;
                        }
                    }
                    PMSRes.CancelByUserID = cbUserID;
                }
                else
                {
                    // A null name from the cache is sent as empty text.
                    string ds = JalvaVel.SdlCache.GetUserFirstLastName(PMSRes.CancelByUserID);
                    CRSRes.CancelUser = ds == null ? "" : ds;
                }


                if ((!pIsUpload))
                {
                    // Download only: the creator defaults to the venue's interface user. When
                    // CreatedBy has text it is replaced by the matching user, or by a newly
                    // created inactive one. Upload sends the creator's display name instead.
                    int userID = pActiveVenue.InterfaceUserID;
                    if ((CRSRes.CreatedBy != null) && !(CRSRes.CreatedBy.Trim() == ""))
                    {
                        userID = JalvaVel.SdlDB.DBServer.CRSUserExist(CRSRes.CreatedBy, "CRS");
                        if (!(userID > 0))
                        {
                            SdlUser UC = JalvaVel.SdlDB.DBServer.LoadUser2();
                            UC.Lastname = CRSRes.CreatedBy;
                            UC.LoginName = "CRS User";
                            UC.LoginPassword = "CRS";
                            UC.IsActive = false;
                            JalvaVel.SdlDB.DBServer.SaveUser(ref UC, SdlCache.ActiveUser.DoSave);
                            userID = UC.UserID;
                        }
                    }
                    PMSRes.UserID = userID;

                }
                if ((pIsUpload)) CRSRes.IsTempStorage = PMSRes.IsTempStorage; else PMSRes.IsTempStorage = CRSRes.IsTempStorage;
                if ((pIsUpload)) CRSRes.NoShow = PMSRes.NoShow; else PMSRes.NoShow = CRSRes.NoShow;
                if ((pIsUpload)) CRSRes.ChargeMasterRoom = PMSRes.ChargeMaster; else PMSRes.ChargeMaster = CRSRes.ChargeMasterRoom;

                if ((pIsUpload)) CRSRes.Remarks = PMSRes.Remarks; else PMSRes.Remarks = CRSRes.Remarks;
                if ((pIsUpload)) CRSRes.ReservationStatusID = PMSRes.ReservationStatusID; else PMSRes.ReservationStatusID = CRSRes.ReservationStatusID;
                if ((pIsUpload)) CRSRes.VenueID = PMSRes.VenueID; else PMSRes.VenueID = CRSRes.VenueID;
                if ((pIsUpload)) CRSRes.WebResNumber = PMSRes.WebResNumber; else PMSRes.WebResNumber = CRSRes.WebResNumber;
                if ((pIsUpload)) CRSRes.NoMove = PMSRes.NoMove; else PMSRes.NoMove = CRSRes.NoMove;

                if ((pIsUpload))
                {
                    CRSRes.Referral = JalvaVel.SdlCache.GetReferalName(PMSRes.ReferalID);
                }
                else
                {
                    // Referral uses the same find-or-create by name. If the result is still not
                    // positive, as when no name was given, the ID falls back to 5.
                    PMSRes.ReferalID = -1;
                    if (!string.IsNullOrEmpty(CRSRes.Referral))
                    {
                        if (SdlCache.Referals != null)
                        {
                            foreach (SdlReferal r in SdlCache.Referals)
                            {
                                if (r.Name.ToUpper().Trim() == CRSRes.Referral.ToUpper().Trim())
                                {
                                    PMSRes.ReferalID = r.ReferalID;
                                    break;
                                }
                            }
                        }
                        if (PMSRes.ReferalID < 0 && CRSRes.Referral.Trim() != "")
                        {
                            SdlReferal r = JalvaVel.SdlDB.DBServer.LoadReferal();
                            r.ReferalID = -1;
                            r.IsActive = true;
                            r.Name = CRSRes.Referral;
                            JalvaVel.SdlDB.DBServer.SaveReferal(ref r);
                            addReferal = true;

                            PMSRes.ReferalID = r.ReferalID;
                        }
                    }
                    if (!(PMSRes.ReferalID > 0)) PMSRes.ReferalID = 5;
                }

                if ((pIsUpload))
                {
                    CRSRes.InternationalGroundHandler = JalvaVel.SdlDB.DBServer.GetAccountName(PMSRes.IntTourOperatorID);
                }
                else
                {
                    // The ground handler is matched only against active accounts of type 10 and is
                    // created as a type-10 account when absent; an empty name leaves -1. After a
                    // creation the account list is reloaded, so a later lookup in this call sees
                    // the new account.
                    int ac = -1;
                    string itop = CRSRes.InternationalGroundHandler;
                    if (!string.IsNullOrEmpty(itop))
                    {
                        foreach (AccountsStruct acc in SdlCache.Accounts)
                        {
                            if (acc.mIsActive && acc.mAccountTypeID == 10)
                            {
                                if (acc.mName.ToUpper().Trim() == itop.ToUpper().Trim())
                                {
                                    ac = acc.mAccountID;
                                    break;
                                }
                            }
                        }
                        if (!(ac > 0))
                        {
                            SdlAccount account = JalvaVel.SdlDB.DBServer.LoadAccount1();
                            account.name = itop.Trim();
                            account.CompanyName = itop.Trim();
                            account.accountTypeID = 10;
                            JalvaVel.SdlDB.DBServer.SaveAccount(ref account);
                            addResponsible = true;

                            ac = account.accountID;
                            SdlCache.Accounts = SdlDB.DBServer.LoadAllAccounts();
                        }
                    }
                    PMSRes.IntTourOperatorID = ac;
                }

                if ((pIsUpload)) CRSRes.ChannelID = PMSRes.ChannelID; else PMSRes.ChannelID = CRSRes.ChannelID;

                // PMSContactID, CreatedOn and WebUpdated are sent up only; a download does not
                // read them back.
                if ((pIsUpload)) CRSRes.PMSContactID = PMSRes.ContactID;
                // The remote row ID is stored locally as CRSFolio. getReservationID searches that
                // column to find the local reservation for a later download.
                if ((pIsUpload)) CRSRes.Row_ReservationID = PMSRes.CRSFolio; else PMSRes.CRSFolio = CRSRes.Row_ReservationID;
                if ((pIsUpload)) CRSRes.IsActive = PMSRes.IsActive; else PMSRes.IsActive = CRSRes.IsActive;
                if ((pIsUpload)) CRSRes.CreatedOn = PMSRes.DateCreated;
                if ((pIsUpload)) CRSRes.WebUpdated = true;

                if ((pIsUpload))
                {
                    // Outside a group, both remote group IDs are sent as -1.
                    if (!(CRSRes.GroupFolio > 0))
                    {
                        CRSRes.CRS_GroupID = -1;
                        CRSRes.CRS_GlobalGroupID = -1;
                    }
                    else
                    {
                        CRSRes.CRS_GroupID = PMSRes.CRS_GroupID;
                    }
                }
                else
                    PMSRes.CRS_GroupID = CRSRes.CRS_GroupID;

                if ((pIsUpload))
                    CRSRes.BookedByName = JalvaVel.SdlDB.DBServer.GetAccountName(PMSRes.OtherAccID);
                else
                {
                    // Booked-by: a blank name or the literal <GUEST> gives -1. Otherwise the first
                    // active account of any type with a matching name is used, or a new type-3
                    // account is created and the account cache reloaded.
                    int bkid = -1;
                    string bk = CRSRes.BookedByName.Trim();
                    if (bk.ToUpper().Trim() != "" && bk.ToUpper().Trim() != "<GUEST>")
                    {
                        foreach (AccountsStruct acc in SdlCache.Accounts)
                        {
                            if (acc.mIsActive && acc.mName.ToUpper().Trim() == bk.ToUpper().Trim())
                            {
                                bkid = acc.mAccountID;
                                break;
                            }
                        }
                        if (!(bkid > 0))
                        {
                            SdlAccount account = JalvaVel.SdlDB.DBServer.LoadAccount1();
                            account.name = bk;
                            account.CompanyName = bk;
                            account.accountTypeID = 3;
                            JalvaVel.SdlDB.DBServer.SaveAccount(ref account);
                            addResponsible = true;

                            bkid = account.accountID;
                            SdlCache.Accounts = SdlDB.DBServer.LoadAllAccounts();
                        }
                    }
                    PMSRes.OtherAccID = bkid;
                }

                if ((pIsUpload))
                {
                    CRSRes.RateName = SdlCache.GetRateName(PMSRes.RateNameID);
                    CRSRes.RateNameID = PMSRes.RateNameID;
                }
                else
                {
                    string rateName = CRSRes.RateName;
                    int rateNameID = CRSRes.RateNameID;

                    // The remote RateNameID is used only if it exists in the cached rate names.
                    // The custom-rate and commission handling below runs only when it does not.
                    bool gotRate = false;
                    foreach (BrameviaRateName rName in SdlCache.RateNames)
                    {
                        if (rName.RateNameID == CRSRes.RateNameID)
                        {
                            gotRate = true;
                            PMSRes.RateNameID = rName.RateNameID;
                            break;
                        }
                    }

                    if (!gotRate)
                    {
                        // Own-website bookings use the rate sent with the download (pWebsiteRate)
                        // when it is positive. Otherwise they ask the web service for the
                        // channel's rate, passing whether the booking has no account.
                        if (CRSRes.FromOwnWebsite)
                        {
                            if ((pWebsiteRate > 0))
                                PMSRes.RateNameID = pWebsiteRate;
                            else
                                PMSRes.RateNameID = SdlDB.PMS2WEB.GetRateNameID(CRSRes.ChannelID, CRSRes.VenueID, CRSRes.AccountID <= 0);
                        }
                        else
                        {
                            // Other sources get a custom rate holding the downloaded prices. A
                            // unit price wins; otherwise the first positive adult rate in single,
                            // sharing, extra adult order is used, and the child rates only when at
                            // least one is positive. Example: unit 0, single 0, sharing 120,
                            // child1 40 gives Adultpp 120, Child1pp 40 and RateType 1.
                            BrameviaCustomRate customRate = JalvaVel.SdlDB.DBServer.LoadCustomRates(PMSRes.CustomRateID);
                            decimal adults = 0;
                            decimal child1 = 0;
                            decimal child2 = 0;
                            decimal child3 = 0;
                            decimal unit = 0;

                            if (CRSRes.PricePerDayUnit > 0)
                                unit = CRSRes.PricePerDayUnit;
                            else
                            {
                                if (CRSRes.PricePerDaySingle > 0)
                                    adults = CRSRes.PricePerDaySingle;
                                else if (CRSRes.PricePerDaySharing > 0)
                                    adults = CRSRes.PricePerDaySharing;
                                else if (CRSRes.PricePerDayExtraAdult > 0)
                                    adults = CRSRes.PricePerDayExtraAdult;

                                if ((CRSRes.PricePerDayChild1 +
                                    CRSRes.PricePerDayChild2 +
                                    CRSRes.PricePerDayChild3) > 0)
                                {
                                    child1 = CRSRes.PricePerDayChild1;
                                    child2 = CRSRes.PricePerDayChild2;
                                    child3 = CRSRes.PricePerDayChild3;

                                }
                            }

                            // This code sets RateType 0 for a unit rate and 1 for a per-person
                            // rate. No-charge flags force the matching price to zero.
                            if (unit > 0 || CRSRes.NoChargeUnitPrice)
                            {
                                customRate.Unit = CRSRes.NoChargeUnitPrice ? 0 : unit;
                                customRate.RateType = 0;
                            }
                            else
                            {
                                if (adults > 0 || CRSRes.NoChargeSingleAdult || CRSRes.NoChargeSharingAdult || CRSRes.NoChargeExtraAdult)
                                {
                                    if (CRSRes.NoChargeSingleAdult || CRSRes.NoChargeSharingAdult || CRSRes.NoChargeExtraAdult)
                                        customRate.Adultpp = 0;
                                    else
                                        customRate.Adultpp = adults;
                                }
                                if (child1 > 0 || CRSRes.NoChargeChild1) customRate.Child1pp = CRSRes.NoChargeChild1 ? 0 : child1;
                                if (child2 > 0 || CRSRes.NoChargeChild2) customRate.Child2pp = CRSRes.NoChargeChild2 ? 0 : child2;
                                if (child3 > 0 || CRSRes.NoChargeChild3) customRate.Child3pp = CRSRes.NoChargeChild3 ? 0 : child3;
                                customRate.RateType = 1;
                            }



                            if (JalvaVel.SdlDB.DBServer.SaveCustomRates(ref customRate))
                            {
                                // A saved custom rate is referenced through rate name 1 plus the
                                // new CustomRateID. A failed save stops the mapping with false
                                // before the commission or rate total is set.
                                PMSRes.RateNameID = 1;
                                PMSRes.CustomRateID = customRate.CustomRateID;
                            }
                            else
                            {
                                this.writeLog("Could not save custom rate, will try again later", null);
                                return false;
                            }

                        }
                        // For these channel IDs the commission amount is cleared, and the
                        // percentage and deducted flag are read for the booked-by account and
                        // rate. Any other channel stores the downloaded commission on that
                        // account's rate through addCommToRate.
                        if ((CRSRes.ChannelID == 12 || CRSRes.ChannelID == 11 || CRSRes.ChannelID == 52 ||
                            CRSRes.ChannelID == 84 || CRSRes.ChannelID == 157 || CRSRes.ChannelID == 293 ||
                            CRSRes.ChannelID == 156) || CRSRes.ChannelID == 42)
                        {
                            PMSRes.OnlineCommissionAmount = 0;
                            PMSRes.OnlineCommissionPerc = Convert.ToSingle(JalvaVel.SdlDB.DBServer.GetCommissionPercentage(PMSRes.OtherAccID, PMSRes.RateNameID));
                            PMSRes.OnlineCommissionDeducted = JalvaVel.SdlDB.DBServer.GetCommissionDeducted(PMSRes.OtherAccID, PMSRes.RateNameID);
                        }
                        else
                        {
                            addCommToRate(PMSRes.OtherAccID, CRSRes.CommissionPerc, PMSRes.RateNameID, CRSRes.CommissionDeducted);
                        }
                    }

                    // calculate rate to get new package prices
                    BrameviaTransactionGenerate rateInfo = JalvaVel.SdlDB.DBServer.LoadTransactionGenerate();
                    // RateTotal is recalculated on every download from the rate and guest counts
                    // now set on PMSRes, and rateInfo is passed by ref to the call.
                    PMSRes.RateTotal = JalvaVel.SdlDB.DBServer.GetReservationRateAmount(ref rateInfo, PMSRes);
                }

                if ((pIsUpload))
                {
                    CRSRes.PayByName = JalvaVel.SdlDB.DBServer.GetAccountName(PMSRes.AgentID);
                }
                else
                {
                    // Pay-by follows the booked-by rules: blank or <GUEST> gives -1, otherwise the
                    // name is matched against active accounts or a new type-3 account is created.
                    int paid = -1;
                    string pby = CRSRes.PayByName.Trim();
                    if (pby.ToUpper().Trim() != "" && pby.ToUpper().Trim() != "<GUEST>")
                    {
                        foreach (AccountsStruct acc in SdlCache.Accounts)
                        {
                            if (acc.mIsActive && acc.mName.ToUpper().Trim() == pby.ToUpper().Trim())
                            {
                                paid = acc.mAccountID;
                                break;
                            }
                        }
                        if (!(paid > 0))
                        {
                            SdlAccount account = JalvaVel.SdlDB.DBServer.LoadAccount1();
                            account.name = pby;
                            account.CompanyName = pby;
                            account.accountTypeID = 3;
                            JalvaVel.SdlDB.DBServer.SaveAccount(ref account);
                            addResponsible = true;

                            paid = account.accountID;
                            SdlCache.Accounts = SdlDB.DBServer.LoadAllAccounts();
                        }
                    }
                    PMSRes.AgentID = paid;
                }

                if ((pIsUpload))
                {
                    // Upload sends the booked-by contact's display name, work phone and email.
                    SdlContact bc = JalvaVel.SdlDB.DBServer.LoadContact(PMSRes.BookedByContactID);
                    CRSRes.BookedByContactPerson = SdlCache.DisplayName(bc);
                    CRSRes.BookedByTell = bc.TelNumberWork;
                    CRSRes.BookedByEmail = bc.EmailAddress;
                }
                else
                {
                    // Download acts only when there is a booked-by account and a contact name. It
                    // looks through that account's contacts for one whose display name equals the
                    // remote text exactly and updates it. If none matches, it creates a new
                    // contact on the account. Either way BookedByContactID points at the saved
                    // contact.
                    if (PMSRes.OtherAccID > 0 && CRSRes.BookedByContactPerson.Trim() != "")
                    {
                        bool addbc = false;
                        SdlAccount pmsAccBookedBy = JalvaVel.SdlDB.DBServer.LoadAccount(PMSRes.OtherAccID);
                        SdlContact pmsBookedByContact = JalvaVel.SdlDB.DBServer.LoadContact(-1);

                        List<int> bcIDs = new List<int>();
                        JalvaVel.SdlDB.DBServer.GetAccountContacts(pmsAccBookedBy, ref bcIDs);
                        if (bcIDs.Count > 0)
                        {
                            foreach (int bcID in bcIDs)
                            {
                                if (JalvaVel.SdlDB.DBServer.LoadContact2(ref pmsBookedByContact, bcID))
                                {
                                    if (SdlCache.DisplayName(pmsBookedByContact) == CRSRes.BookedByContactPerson)
                                    {
                                        addbc = true;

                                        // Splits on single spaces: the first word becomes
                                        // Firstname, and up to four more words become Lastname.
                                        // Example: "A B C D E F" gives Firstname A and Lastname "B
                                        // C D E", dropping F. A single word goes wholly into
                                        // Lastname.
                                        string[] spltn = CRSRes.BookedByContactPerson.Split(' ');
                                        if (spltn != null && spltn.Length > 1)
                                        {
                                            pmsBookedByContact.Firstname = spltn[0];
                                            pmsBookedByContact.Lastname = spltn[1];

                                            if (spltn.Length > 2)
                                                pmsBookedByContact.Lastname = pmsBookedByContact.Lastname + " " + spltn[2];
                                            if (spltn.Length > 3)
                                                pmsBookedByContact.Lastname = pmsBookedByContact.Lastname + " " + spltn[3];
                                            if (spltn.Length > 4)
                                                pmsBookedByContact.Lastname = pmsBookedByContact.Lastname + " " + spltn[4];

                                        }
                                        else
                                            pmsBookedByContact.Lastname = CRSRes.BookedByContactPerson;

                                        pmsBookedByContact.accountID = pmsAccBookedBy.accountID;
                                        pmsBookedByContact.TelNumberWork = CRSRes.BookedByTell;
                                        pmsBookedByContact.EmailAddress = CRSRes.BookedByEmail;

                                        JalvaVel.SdlDB.DBServer.SaveContact(ref pmsBookedByContact);
                                        PMSRes.BookedByContactID = pmsBookedByContact.ContactID;
                                        break;
                                    }
                                }
                            }
                        }
                        if ((!addbc))
                        {
                            pmsBookedByContact = JalvaVel.SdlDB.DBServer.LoadContact(-1);
                            // The new contact's name is split the same way as a matched contact's,
                            // and it is attached to the booked-by account.
                            string[] spltn = CRSRes.BookedByContactPerson.Split(' ');
                            if (spltn != null && spltn.Length > 1)
                            {
                                pmsBookedByContact.Firstname = spltn[0];
                                pmsBookedByContact.Lastname = spltn[1];

                                if (spltn.Length > 2)
                                    pmsBookedByContact.Lastname = pmsBookedByContact.Lastname + " " + spltn[2];
                                if (spltn.Length > 3)
                                    pmsBookedByContact.Lastname = pmsBookedByContact.Lastname + " " + spltn[3];
                                if (spltn.Length > 4)
                                    pmsBookedByContact.Lastname = pmsBookedByContact.Lastname + " " + spltn[4];
                            }
                            else
                                pmsBookedByContact.Lastname = CRSRes.BookedByContactPerson;

                            pmsBookedByContact.accountID = pmsAccBookedBy.accountID;
                            pmsBookedByContact.TelNumberWork = CRSRes.BookedByTell;
                            pmsBookedByContact.EmailAddress = CRSRes.BookedByEmail;

                            JalvaVel.SdlDB.DBServer.SaveContact(ref pmsBookedByContact);
                            PMSRes.BookedByContactID = pmsBookedByContact.ContactID;
                        }
                    }
                }

                // Caches are reloaded once here, for whatever this call created.
                if ((addResponsible)) JalvaVel.SdlDB.DBServer.ReloadAccount();
                if ((addReferal)) JalvaVel.SdlDB.DBServer.ReloadReferals();
                if ((addRateCatText)) JalvaVel.SdlDB.DBServer.ReloadMarketCategories();
                if ((addResText3)) JalvaVel.SdlDB.DBServer.ReloadReservationText3s();


                return true;
            }
            catch (System.Exception ex)
            {
                this.writeLog("", ex);
                return false;
            }
        }

        /// <summary>
        /// Records a commission percentage for an account on one rate, and does nothing when either
        /// ID is not positive. The percentage is rounded to three decimals and inserted as a
        /// non-default agent rate when the account has no rate list, has no entry for this rate, or
        /// has an entry with a different commission. Example: 12.34567 becomes 12.346, and an
        /// existing 12.346 leaves the rates untouched.
        /// </summary>
        private void addCommToRate(int accID, float commPerc, int rateNameID, bool commDeducted)
        {
            if (!(accID > 0)) return;
            if (!(rateNameID > 0)) return;

            AccountRatesInfo agentRates = default(AccountRatesInfo);

            BrameviaAccountRates accountRates = SdlDB.DBServer.LoadAllAccountRates(accID);
            accountRates.AccountID = accID;

            double dblCommPerc = System.Convert.ToDouble(commPerc);
            dblCommPerc = Math.Round(dblCommPerc, 3);

            agentRates.mAgentRateID = -1;
            agentRates.mAccountID = accID;
            agentRates.mRateNameID = rateNameID;
            agentRates.mCommission = dblCommPerc;
            agentRates.mCommDeducted = commDeducted;
            agentRates.mIsDefaultRate = false;

            // SaveAccountRates runs only after InsertAccountRates reports success.
            if ((accountRates.AgentRates == null))
            {
                if (SdlDB.DBServer.InsertAccountRates(ref accountRates, agentRates))
                    SdlDB.DBServer.SaveAccountRates(ref accountRates);
            }
            else
            {
                bool foundRate = false;
                foreach (AccountRatesInfo agentRate in accountRates.AgentRates)
                {
                    if ((agentRate.mRateNameID == rateNameID))
                    {
                        foundRate = true;
                        if (!(agentRate.mCommission == dblCommPerc))
                        {
                            // update commision rate
                            if (SdlDB.DBServer.InsertAccountRates(ref accountRates, agentRates))
                                SdlDB.DBServer.SaveAccountRates(ref accountRates);
                        }
                        break;
                    }
                }
                if (!foundRate)
                {
                    if (SdlDB.DBServer.InsertAccountRates(ref accountRates, agentRates))
                        SdlDB.DBServer.SaveAccountRates(ref accountRates);
                }
            }

        }


        /// <summary>
        /// Pulls reservations one at a time for as long as DownloadInfoToPMS returns true, each
        /// arriving as a serialised DownloadInfo plus a last-updated time. For each one it finds or
        /// initialises the local reservation, maps it with assignValues, replaces its contacts,
        /// saves it, and then writes or cancels its transactions. It reports back with
        /// SetWebUpdated2 only when that succeeds. An exception outside the inner try blocks, such
        /// as a refused type during deserialisation, ends the whole download.
        /// </summary>
        private void downloadReservationsNew(SdlVenueInfo pActiveVenue)
        {
            try
            {
                this.writeLog("Downloading Reservations", null);

                bool addTextInfo = false;
                int asContactID = -1;

                // Holds only the group leaders saved during this call. A member that arrives
                // before its leader, or in another call, finds no entry here.
                List<CRS.CRSGroupInfo> savedGroups = new List<CRS.CRSGroupInfo>();
                CRS.CRSGroupInfo tmpGroup;

                CRS.DownloadInfo dlInfo = new CRS.DownloadInfo();

                // One contact object and one reservation object are reused across packets. PMSRes
                // is reloaded or re-initialised for each packet, and PMSContact is refilled by
                // SearchGuest or InitNewContact for each contact.
                SdlContact PMSContact = JalvaVel.SdlDB.DBServer.LoadContact();
                BrameviaReservation PMSRes = JalvaVel.SdlDB.DBServer.LoadReservation();

                byte[] downInfo = null;
                // Passed by ref so the service can return the packet's timestamp, which is handed
                // back unchanged to SetWebUpdated2.
                DateTime lastUpdated = System.DateTime.Now;
                while (SdlDB.PMS2WEB.DownloadInfoToPMS(SdlCache.ActiveVenueID, ref downInfo, ref lastUpdated))
                {
                    memStream = new MemoryStream(downInfo);
                    binFormatter = new BinaryFormatter();
                    // The binder limits which types the formatter may create. A refused type
                    // throws out of the loop into the outer catch.
                    binFormatter.Binder = new DownloadInfoBinder();
                    dlInfo = (CRS.DownloadInfo)binFormatter.Deserialize(memStream);
                    memStream.Close();


                    this.writeLog("Downloading Reservation - (" + dlInfo.Reservation.ReservationID + " - " + dlInfo.Reservation.Row_ReservationID + ")", null);

                    // A packet that carries only the remote row ID is matched to a local
                    // reservation through CRSFolio and venue. No match leaves -1, and the packet
                    // is treated as new.
                    if (dlInfo.Reservation.Row_ReservationID > 0 && !(dlInfo.Reservation.ReservationID > 0))
                    {
                        dlInfo.Reservation.ReservationID = getReservationID(dlInfo.Reservation.Row_ReservationID, dlInfo.Reservation.VenueID);
                    }

                    BrameviaReservation UnChangedRes = null;
                    // The reservation is loaded twice. PMSRes is overwritten by assignValues,
                    // while UnChangedRes keeps the stored contact and agent, so saveTransactions
                    // can move existing transactions to the new ones.
                    if ((dlInfo.Reservation.ReservationID > 0))
                    {
                        PMSRes = JalvaVel.SdlDB.DBServer.LoadReservation1(dlInfo.Reservation.ReservationID);
                        UnChangedRes = SdlDB.DBServer.LoadReservation1(dlInfo.Reservation.ReservationID);
                    }
                    else
                    {
                        JalvaVel.SdlDB.DBServer.InitialiseReservation(ref PMSRes);
                    }

                    // dlInfo.RateNameID is the website rate that assignValues uses for own-website
                    // bookings whose rate ID is unknown locally. On false the packet is logged and
                    // skipped without being reported back.
                    if (!assignValues(false, dlInfo.Reservation, PMSRes, pActiveVenue, dlInfo.RateNameID))
                    {
                        this.writeLog("Could not assign values, will try again later", null);
                        continue;
                    }

                    // The packet's contacts replace the reservation's: DeleteAllContacts runs
                    // first, and then each contact that SaveContact accepts is added back.
                    JalvaVel.SdlDB.DBServer.DeleteAllContacts(ref PMSRes);

                    asContactID = -1;
                    if (dlInfo.Reservation.Contacts != null && dlInfo.Reservation.Contacts.Length > 0)
                    {

                        for (int i = 0; i <= dlInfo.Reservation.Contacts.Length - 1; i++)
                        {
                            // An existing guest is matched on trimmed first name, last name and
                            // email, and SearchGuest fills PMSContact when one is found. Otherwise
                            // a new contact is initialised and its title resolved by name,
                            // defaulting to 0.
                            if (!JalvaVel.SdlDB.DBServer.SearchGuest(ref PMSContact,
                                dlInfo.Reservation.Contacts[i].FirstName.Trim(),
                                dlInfo.Reservation.Contacts[i].LastName.Trim(),
                                dlInfo.Reservation.Contacts[i].Email.Trim()))
                            {
                                JalvaVel.SdlDB.DBServer.InitNewContact(ref PMSContact);

                                PMSContact.TitleID = 0;
                                foreach (SdlLookupElement lElm in SdlCache.LuLookupTitles.list)
                                {
                                    if (lElm.name.ToUpper().Trim() == dlInfo.Reservation.Contacts[i].Title.ToUpper().Trim())
                                    {
                                        PMSContact.TitleID = lElm.ID;
                                        break;
                                    }
                                }
                            }

                            PMSContact.Firstname = dlInfo.Reservation.Contacts[i].FirstName;
                            PMSContact.Lastname = dlInfo.Reservation.Contacts[i].LastName;
                            PMSContact.EmailAddress = dlInfo.Reservation.Contacts[i].Email;
                            PMSContact.TelNumberCell = dlInfo.Reservation.Contacts[i].Cell;
                            PMSContact.TelNumberHome = dlInfo.Reservation.Contacts[i].TellHome;
                            PMSContact.TelNumberWork = dlInfo.Reservation.Contacts[i].TellWork;
                            PMSContact.FaxNumberHome = dlInfo.Reservation.Contacts[i].FaxHome;
                            PMSContact.Birthdate = dlInfo.Reservation.Contacts[i].BirthDate;
                            // The SqlDateTime minimum is the upload side's marker for an unknown
                            // date, so only other values set the known flags.
                            PMSContact.birthDateKnown = dlInfo.Reservation.Contacts[i].BirthDate != SqlDateTime.MinValue.Value;
                            PMSContact.anniversary = dlInfo.Reservation.Contacts[i].AnniversaryDate;
                            PMSContact.anniversaryKnown = dlInfo.Reservation.Contacts[i].AnniversaryDate != SqlDateTime.MinValue.Value;
                            PMSContact.CarRegistration1 = dlInfo.Reservation.Contacts[i].CarReg;
                            PMSContact.Comment = dlInfo.Reservation.Contacts[i].SpecialRequirements;

                            // Card type text is matched case-insensitively to IDs 1 to 4; the
                            // first three are trimmed, DINERS is not. Any other text keeps the
                            // CCardTypeID already on PMSContact, either from the matched guest or
                            // from InitNewContact.
                            if (dlInfo.Reservation.Contacts[i].CCardType.Trim().ToUpper() == "MASTERCARD")
                                PMSContact.CCardTypeID = 1;
                            else if (dlInfo.Reservation.Contacts[i].CCardType.Trim().ToUpper() == "VISA")
                                PMSContact.CCardTypeID = 2;
                            else if (dlInfo.Reservation.Contacts[i].CCardType.Trim().ToUpper() == "AMERICAN EXPRESS")
                                PMSContact.CCardTypeID = 3;
                            else if (dlInfo.Reservation.Contacts[i].CCardType.ToUpper() == "DINERS")
                                PMSContact.CCardTypeID = 4;

                            PMSContact.CCardNumber = dlInfo.Reservation.Contacts[i].CCardNumber;
                            PMSContact.CCardHolderName = dlInfo.Reservation.Contacts[i].CCardHolderName;
                            PMSContact.CCardCVVCode = dlInfo.Reservation.Contacts[i].CCardCVVCode;
                            PMSContact.CCardExpMonth = dlInfo.Reservation.Contacts[i].CCardExpMonth;
                            PMSContact.CCardExpYear = dlInfo.Reservation.Contacts[i].CCardExpYear;
                            PMSContact.IDNo = dlInfo.Reservation.Contacts[i].IdentityNumber;
                            PMSContact.PassportNo = dlInfo.Reservation.Contacts[i].PassPortNumber;
                            PMSContact.RedFlag = dlInfo.Reservation.Contacts[i].IsBlackListed;
                            // Contacts are stored under the active venue, not under the venue
                            // named in the packet.
                            PMSContact.VenueID = SdlCache.ActiveVenueID;
                            PMSContact.IsCRSContact = dlInfo.Reservation.Contacts[i].IsCRSContact;

                            // Contact text 1 is reset to -1, matched by name against the cache,
                            // and created as an active entry when the name has text but no match.
                            // Any creation sets addTextInfo, so both contact text caches are
                            // reloaded after the loop.
                            PMSContact.ContactText1ID = -1;
                            if (SdlCache.ContactText1s != null)
                            {
                                foreach (SdlContactText1 rt in SdlCache.ContactText1s)
                                {
                                    if (rt.Name.ToUpper().Trim() == dlInfo.Reservation.Contacts[i].UserText1.ToUpper().Trim())
                                    {
                                        PMSContact.ContactText1ID = rt.ContactText1ID;
                                        break;
                                    }
                                }
                            }
                            if (PMSContact.ContactText1ID <= 0 && dlInfo.Reservation.Contacts[i].UserText1.Trim() != "")
                            {
                                SdlContactText1 rt = SdlDB.DBServer.LoadContactText1();
                                rt.IsActive = true;
                                rt.Name = dlInfo.Reservation.Contacts[i].UserText1;
                                SdlDB.DBServer.SaveContactText1(ref rt);
                                addTextInfo = true;

                                PMSContact.ContactText1ID = rt.ContactText1ID;
                            }

                            // Contact text 2 follows the same reset, match and create steps
                            // against its own cache.
                            PMSContact.ContactText2ID = -1;
                            if (SdlCache.ContactText2s != null)
                            {
                                foreach (SdlContactText2 rt in SdlCache.ContactText2s)
                                {
                                    if (rt.Name.ToUpper().Trim() == dlInfo.Reservation.Contacts[i].UserText2.ToUpper().Trim())
                                    {
                                        PMSContact.ContactText2ID = rt.ContactText2ID;
                                        break;
                                    }
                                }
                            }
                            if (PMSContact.ContactText2ID <= 0 && dlInfo.Reservation.Contacts[i].UserText2.Trim() != "")
                            {
                                SdlContactText2 rt = SdlDB.DBServer.LoadContactText2();
                                rt.IsActive = true;
                                rt.Name = dlInfo.Reservation.Contacts[i].UserText2;
                                SdlDB.DBServer.SaveContactText2(ref rt);
                                addTextInfo = true;

                                PMSContact.ContactText2ID = rt.ContactText2ID;
                            }

                            PMSContact.AddressPostalAddress = dlInfo.Reservation.Contacts[i].Address;
                            PMSContact.AddressPostalProv = dlInfo.Reservation.Contacts[i].AddressProvince;
                            PMSContact.AddressPostalCity = dlInfo.Reservation.Contacts[i].AddressCity;
                            PMSContact.AddressPostalCode = dlInfo.Reservation.Contacts[i].AddressCode;

                            // Address country and nationality are matched by country name, each
                            // defaulting to 0 when no name matches.
                            PMSContact.AddressPostalCntryID = 0;
                            foreach (SdlCountry country in SdlCache.Countries)
                            {
                                if (country.Name.ToUpper().Trim() == dlInfo.Reservation.Contacts[i].AddressCountry.ToUpper().Trim())
                                {
                                    PMSContact.AddressPostalCntryID = country.ID;
                                    break;
                                }
                            }

                            PMSContact.CountryID = 0;
                            foreach (SdlCountry country in SdlCache.Countries)
                            {
                                if (country.Name.ToUpper().Trim() == dlInfo.Reservation.Contacts[i].Nationality.ToUpper().Trim())
                                {
                                    PMSContact.CountryID = country.ID;
                                    break;
                                }
                            }

                            // The title is resolved by name again for every contact, matched
                            // guests included, and replaces the stored title only when a name
                            // matches.
                            foreach (SdlLookupElement lElm in SdlCache.LuLookupTitles.list)
                            {
                                if (lElm.name.ToUpper().Trim() == dlInfo.Reservation.Contacts[i].Title.ToUpper().Trim())
                                {
                                    PMSContact.TitleID = lElm.ID;
                                    break;
                                }
                            }

                            // A contact that fails to save is not added to the reservation, and
                            // the loop goes on with the next contact.
                            if (JalvaVel.SdlDB.DBServer.SaveContact(ref PMSContact))
                                JalvaVel.SdlDB.DBServer.AddContact(ref PMSRes, PMSContact.ContactID);

                            // The first contact whose remote row ID equals the packet's
                            // CRSContactID becomes the main contact. Without such a match, the
                            // first contact on the reservation is used below.
                            if (asContactID <= 0 && dlInfo.Reservation.CRSContactID > 0)
                                if (dlInfo.Reservation.Contacts[i].Row_ContactID == dlInfo.Reservation.CRSContactID)
                                    asContactID = PMSContact.ContactID;
                        }
                    }


                    // A reservation with no contacts, or with no room product, is logged and is
                    // neither saved nor reported back.
                    if ((PMSRes.Contacts != null) && (PMSRes.Contacts.Count > 0))
                    {
                        PMSRes.ContactID = (asContactID <= 0 ? PMSRes.Contacts[0].ContactID : asContactID);

                        // save
                        if (((PMSRes.ProductID > 0)))
                        {
                            if ((PMSRes.ReservationID > 0))
                            {
                                // A ReservationID that no longer exists in the table is reset to
                                // -1, the same value as a packet with no local match.
                                if (!(JalvaVel.SdlDB.DBServer.CountRows("SdReservations", " WHERE ReservationID=" + PMSRes.ReservationID) > 0))
                                    PMSRes.ReservationID = -1;
                            }

                            PMSRes.AgentAsked = true;
                            PMSRes.CommissionRecalc = false;

                            bool changedAvailable = false;

                            bool isTempStorage = PMSRes.IsTempStorage;
                            // The downloaded IsTempStorage is replaced by whether
                            // CountReservationsOnProduct1 counts any reservations on this product
                            // over these dates. A change in either direction sets
                            // changedAvailable.
                            PMSRes.IsTempStorage = JalvaVel.SdlDB.DBServer.CountReservationsOnProduct1(
                                PMSRes.DateArrival, PMSRes.DateDeparture, "", "", PMSRes.ProductID, PMSRes.ReservationID) > 0;

                            if (isTempStorage != PMSRes.IsTempStorage) changedAvailable = true;


                            bool cancelBooking = false;

                            // Cancellation applies only when the remote side asks for it and an
                            // active local row with this ID exists. For channel 12 the cancel
                            // date, the interface user and a fixed reason are also recorded. Every
                            // channel clears the cancel request and deactivates the booking, and
                            // cancelBooking is true only for an existing local reservation.
                            if (dlInfo.Reservation.CRS_MustBeCanceled && JalvaVel.SdlDB.DBServer.CountRows("SdReservations", "WHERE ReservationID=" + dlInfo.Reservation.ReservationID + " AND IsActive=" + JalvaVel.SdlDB.SQLBoolean(true)) > 0)
                            {
                                if (dlInfo.Reservation.ChannelID == 12)
                                {
                                    PMSRes.CancelDate = System.DateTime.Now;
                                    PMSRes.CancelByUserID = pActiveVenue.InterfaceUserID;
                                    PMSRes.CancelReason = "Cancelled by eRes";
                                }
                                PMSRes.CRS_MustCancelBooking = false;
                                PMSRes.IsActive = false;
                                cancelBooking = PMSRes.ReservationID > 0;
                                changedAvailable = true;
                                

                            }


                            // A group member, whose group ID is set but is not its own row, takes
                            // the local folio of its leader when that leader was saved earlier in
                            // this call.
                            if (dlInfo.Reservation.CRS_GroupID > 0 && !(dlInfo.Reservation.CRS_GroupID == dlInfo.Reservation.Row_ReservationID))
                            {
                                if (savedGroups != null)
                                {
                                    foreach (CRS.CRSGroupInfo grp in savedGroups)
                                    {
                                        if (grp.CRSGroupID == dlInfo.Reservation.CRS_GroupID)
                                        {
                                            PMSRes.GroupReservationFolio = grp.PMSGroupID;
                                            break;
                                        }
                                    }
                                }
                            }

                            // Everything after this runs only if the reservation saves. Each stage
                            // has its own try, so a failure in one stage is logged without
                            // skipping the stages after it.
                            if ((JalvaVel.SdlDB.DBServer.SaveReservation(ref PMSRes)))
                            {
                                try
                                {
                                    // save group inf
                                    if (dlInfo.Reservation.CRS_GroupID > 0 && dlInfo.Reservation.CRS_GroupID == dlInfo.Reservation.Row_ReservationID)
                                    {
                                        // A group leader records the mapping from its remote group
                                        // ID to its local ID and becomes its own group folio,
                                        // which is stored through ChangeGroupFolio.
                                        tmpGroup.CRSGroupID = dlInfo.Reservation.CRS_GroupID;
                                        tmpGroup.PMSGroupID = PMSRes.ReservationID;
                                        tmpGroup.VenueID = PMSRes.VenueID;

                                        savedGroups.Add(tmpGroup);
                                        PMSRes.GroupReservationFolio = PMSRes.ReservationID;
                                        JalvaVel.SdlDB.DBServer.ChangeGroupFolio(PMSRes.ReservationID, PMSRes.GroupReservationFolio);
                                    }
                                }
                                catch (System.Exception ex)
                                {
                                    this.writeLog("", ex);
                                }

                                bool saveTrans = false;
                                try
                                {
                                    // For a cancelled booking on channel 12, a note due today
                                    // describes the cancellation. Then, for every cancelled
                                    // booking, CreatePayments and CancelAllTransactions1 run and
                                    // the download counts as handled. For bookings that are not
                                    // cancelled, saveTransactions decides.
                                    if ((cancelBooking))
                                    {
                                        if (dlInfo.Reservation.ChannelID == 12)
                                        {
                                            string message = "Cancellation received for booking folio : " + PMSRes.ReservationID;
                                            if (PMSRes.Contacts != null && PMSRes.Contacts.Count > 0)
                                                message += " for " + SdlCache.DisplayName(PMSRes.Contacts[0]);

                                            message += ", which was received from eRes\r\n" +
                                                "The booking has been cancelled in your system and can be found under Cancelled Reservations";

                                            SdlNote note = SdlDB.DBServer.LoadNote();
                                            note.Description = message;
                                            note.ReservationID = PMSRes.ReservationID;
                                            note.DueDate = DateTime.Now.Date;

                                            SdlDB.DBServer.SaveNote(ref note, SdlCache.ActiveUserID);
                                        }
                                        SdlDB.DBServer.CreatePayments(PMSRes, SdlCache.ActiveUserID);

                                        SdlDB.DBServer.CancelAllTransactions1(
                        
                                            PMSRes.ReservationID, false, PMSRes.CancelReason, true, SdlCache.ActiveUserID);
                                        saveTrans = true;
                                    }
                                    else
                                    {
                                        saveTrans = saveTransactions(PMSRes, dlInfo.Reservation, UnChangedRes, dlInfo.Transactions);
                                    }
                                    // Balances are updated and the calendar redraw is raised
                                    // whether or not the transactions saved.
                                    JalvaVel.SdlDB.DBServer.UpdateBalances(PMSRes.ReservationID);

                                    if (evReservationsCalendarRedraw != null) evReservationsCalendarRedraw(false, true);
                                }
                                catch (Exception ex)
                                {
                                    this.writeLog("", ex);
                                }

                                try
                                {
                                    if ((saveTrans))
                                    {
                                        // Only a reservation whose transactions were handled is
                                        // reported back, with the remote row ID, the local ID, the
                                        // group folio, the venue and the timestamp received with
                                        // the packet. Availability is queued only when storage or
                                        // cancellation changed.
                                        if (SdlDB.PMS2WEB.SetWebUpdated2(dlInfo.Reservation.Row_ReservationID, PMSRes.ReservationID, PMSRes.GroupReservationFolio, PMSRes.VenueID, lastUpdated))
                                            this.writeLog("Downloaded Reservation" + this.getDataUsed(downInfo.Length), null);
                                        else
                                            this.writeLog("Could not mark Reservation - (" + dlInfo.Reservation.Row_ReservationID + ")", null);

                                        if ((changedAvailable)) JalvaVel.SdlDB.DBServer.AddSRSAvailability(PMSRes.ReservationID);
                                    }
                                    else
                                        this.writeLog("Could not save transactions for Reservation - (" + dlInfo.Reservation.Row_ReservationID + ")", null);
                                }
                                catch (System.Exception ex)
                                {
                                    this.writeLog("", ex);
                                }
                            }
                            else
                                this.writeLog("Could not save Reservation - (" + dlInfo.Reservation.Row_ReservationID + ")", null);
                        }
                        else
                            this.writeLog("No room specified for Reservation - (" + dlInfo.Reservation.Row_ReservationID + ")", null);
                    }
                    else
                        this.writeLog("No contact specified for Reservation - (" + dlInfo.Reservation.Row_ReservationID + ")", null);
                }

                // The contact text caches are reloaded once, after all packets, when any entry was
                // created.
                if ((addTextInfo))
                {
                    SdlCache.ContactText1s = SdlDB.DBServer.LoadAllContactText1s();
                    SdlCache.ContactText2s = SdlDB.DBServer.LoadAllContactText2s();
                }
            }
            catch (System.Exception ex)
            {
                // Ends the download for this pass. Because the exception is caught here, doCRSSync
                // still goes on to the upload.
                this.writeLog("", ex);
            }
        }



        #endregion

        #region Event Handler

        public delegate bool delReservationsCalendarRedraw(bool products, bool bookings);
        /// <summary>
        /// Raised after each downloaded reservation's transactions are processed, with products
        /// false and bookings true. It is static, so handlers hear every instance, and it runs on
        /// the sync thread.
        /// </summary>
        public static event delReservationsCalendarRedraw evReservationsCalendarRedraw = null;

        public delegate void delShowTextMessage(string message);
        /// <summary>
        /// Receives each log text, or an exception's Message, from writeLog. It is raised on the
        /// sync thread, not on the thread that subscribed.
        /// </summary>
        public static event delShowTextMessage evShowTextMessage = null;

        #endregion
    }
}
