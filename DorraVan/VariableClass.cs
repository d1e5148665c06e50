/*
 * Builds the ordered list of name and value pairs that fill the merge fields of generated
 * documents: reservations, invoices, statements, receipts and purchase orders. Each public Load
 * method stores its reservation, parties and transaction lines in fields and appends its own
 * entries. It then calls LoadVariables, which fills any missing party with lazily loaded blank
 * contact and account objects, appends the shared entries and returns the list. getContact,
 * addContactDetails, getResInfo and getArrivalDepartNights are helpers that LoadVariables and
 * LoadVer6WordVariables share. Money is formatted with the venue currency symbol and the pattern
 * ##,###0.00. The reservation in mRes can have its dates widened in place across a group before
 * later fields read them.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using JalvaVel.LordaliaWCF;
using Enums = JalvaVel.LordaliaWCF.Enums;
using JalvaVel;

namespace DorraVan
{
    /// <summary>
    /// Collects merge values for one document into mVariables. Each public Load method adds its own
    /// entries and then calls LoadVariables, which adds the shared reservation, contact, account,
    /// invoice and venue entries and returns the whole list. The list is never cleared, so one
    /// instance serves one document. Many names are added more than once (DateArrivalLong,
    /// CreatedBy, GroupFolio_Number, vRooms and others); in list order the more specific value
    /// comes first and the shared one after it, so whichever entry the consumer picks decides what
    /// prints.
    /// </summary>
    public class VariableClass
    {
        /// <summary>
        /// One named merge value. nameString is the field name a template looks for, and
        /// valueObject is what fills it. A value can be a string, a number, a DayOfWeek or an
        /// image, so it is held as object.
        /// </summary>
        public struct mergeStruct
        {
            /// <summary>
            /// Nothing checks names for uniqueness. Several entries may carry the same name, and
            /// the list keeps them in the order they were added.
            /// </summary>
            public string nameString;

            /// <summary>
            /// Backing store for valueObject. A new mergeStruct holds null here. An entry whose
            /// value is never assigned, such as vRooms for some document types, is added to the
            /// list still holding null.
            /// </summary>
            private object mValueObject;
            /// <summary>
            /// Any value whose text form is "-1" is stored as an empty string instead, so an unset
            /// ID or amount of -1 prints as a blank field. This covers the string "-1" and the int
            /// -1 alike, because the check compares ToString() output; -1.0m prints as "-1.0" and
            /// is kept.
            /// </summary>
            public object valueObject
            {
                get { return mValueObject; }
                set
                {
                    // The value is stored first and only then tested, so null is kept as null and
                    // never reaches ToString. For example, an int ReservationID or
                    // GroupReservationFolio of -1 ends up as an empty string, while 0 stays 0.
                    // Formatted money never matches, because it always carries two decimals.
                    mValueObject = value;
                    if (mValueObject != null)
                        if (mValueObject.ToString() == "-1") mValueObject = "";
                }
            }
        }

        /// <summary>
        /// Read once when the instance is built. Every venue header, bank detail, template and
        /// format number in this class comes from this venue, so a venue switch after construction
        /// is not seen.
        /// </summary>
        private SdlVenueInfo mActiveVenue = SdlDB.DBServer.GetActiveVenue();
        /// <summary>
        /// The one list that every Load method, addContactDetails and getArrivalDepartNights append
        /// to. LoadVariables and addContactDetails return this same object rather than a copy, so
        /// the caller holds the live list. A second Load call on one instance appends after the
        /// first document's entries.
        /// </summary>
        private List<mergeStruct> mVariables = new List<mergeStruct>();
        private SdlAccount mNewAccount = null;
        private SdlContact mNewContact = null;
        /// <summary>
        /// The reservation the document is about. LoadVariables swaps a null for a blank
        /// reservation. getArrivalDepartNights and the vAdults loops assign DateArrival and
        /// DateDeparture on this object, so a reservation passed in by a caller can come back with
        /// changed dates.
        /// </summary>
        private BrameviaReservation mRes = null;
        /// <summary>
        /// The addressee. LoadVariables fills the Guest fields from it unless the reservation's own
        /// contact was used instead, and it replaces a null here with the shared blank contact.
        /// </summary>
        private SdlContact mContact = null;
        /// <summary>
        /// Set only by LoadStatementVariables and LoadVer6WordVariables. When it is not null, its
        /// non-empty fields win over mResponsibleAccount's in every ResponsibleAgent entry that
        /// LoadVariables adds.
        /// </summary>
        private SdlAccount mAcc = null;
        /// <summary>
        /// The reservations of the group. They are used for head counts, room counts, product
        /// lists, date widening and ResDetails. LoadVariables replaces null with an empty list.
        /// </summary>
        private List<BrameviaReservation> mReses = null;
        /// <summary>
        /// The display lines that every total is summed from. The product, levy, package, payment
        /// and expense IDs on each line decide which totals the line counts toward.
        /// </summary>
        private List<BrameviaTransaction.sTransDispInfo> mTransDispInfo = null;
        /// <summary>
        /// Filled in LoadVariables from the reservation's OtherAccID. getContact searches its
        /// AccountContacts before it looks anywhere else.
        /// </summary>
        private SdlAccount mBookedByAccount = null;
        /// <summary>
        /// No Load method sets this, so LoadVariables resolves it from BookedByContactID or falls
        /// back to the shared blank contact.
        /// </summary>
        private SdlContact mBookedByContact = null;
        /// <summary>
        /// Resolved in LoadVariables from PaymentContactID. Its accountID decides whether
        /// ResponsibleAgentContactName gets a name.
        /// </summary>
        private SdlContact mPayRespContact = null;
        /// <summary>
        /// The agent account. Several Load methods put the caller's account here, but LoadVariables
        /// overwrites it whenever a reservation was set.
        /// </summary>
        private SdlAccount mResponsibleAccount = null;
        /// <summary>
        /// Raw transactions from LoadCasualInvoiceVariables. LoadVariables turns a null here into
        /// an empty list.
        /// </summary>
        private List<BrameviaTransaction> mTrans;
        decimal mBalance = 0;
        decimal mCurrentTotal = 0;
        decimal mDays7Total = 0;
        decimal mDays14Total = 0;
        decimal mDays21Total = 0;
        decimal mDays28Total = 0;
        decimal mDays30Total = 0;
        decimal mDays60Total = 0;
        decimal mDays90Total = 0;
        decimal mDays30Less = 0;
        decimal mDays28Plus = 0;
        decimal mUnAllocated = 0;
        /// <summary>
        /// Written only by LoadVer6WordVariables. LoadVariables and getArrivalDepartNights read
        /// this field for vRooms, vChildren, vAdults and the date widening. After any other Load
        /// method these rules therefore see the enum's default value.
        /// </summary>
        private Enums.HTMLDocType pHTMLDocType;

        /// <summary>
        /// Lazily loads one blank contact with ID -1 and reuses it. Every role that has no real
        /// contact (guest, booked-by, pay-responsible, the fallback in getContact) gets this same
        /// instance. Writing to it in one place, as LoadVer6WordVariables does with phone and
        /// email, changes it for every role that shares it.
        /// </summary>
        private SdlContact NewContact
        {
            get
            {
                // The null test makes the database load happen at most once per instance; every
                // later read returns the same object.
                if (mNewContact == null)
                {
                    mNewContact = SdlDB.DBServer.LoadContact(-1);
                }
                return mNewContact;
            }
        }

        /// <summary>
        /// Same lazy blank as NewContact, but for accounts. mResponsibleAccount and
        /// mBookedByAccount can both point at this one instance, and LoadAccount2 fills whichever
        /// ref it is given.
        /// </summary>
        private SdlAccount NewAccount
        {
            get
            {
                // Loaded at most once per instance, like NewContact, so every role without a real
                // account shares the returned object.
                if (mNewAccount == null)
                {
                    mNewAccount = SdlDB.DBServer.LoadAccount(-1);
                }
                return mNewAccount;
            }
        }


        /// <summary>
        /// Values a purchase order supplies that do not come from a reservation.
        /// </summary>
        public struct PurchaseOrderVariableDetails
        {
            /// <summary>
            /// Printed as _PoOrderNo. A value of "-1" prints blank through the mergeStruct setter.
            /// </summary>
            public string OrderNo;
            public string InternalOrderNo;
            public string SupplierName;
            /// <summary>
            /// Only the date part reaches the document, through ToShortDateString under
            /// _CurrentDateShort; the time of day is dropped.
            /// </summary>
            public DateTime DeliveryDateTime;
        }

        /// <summary>
        /// Purchase order: adds the venue's physical address, registration numbers and supplier,
        /// then the shared set. No reservation is set, so LoadVariables loads a blank one and the
        /// reservation fields print from it.
        /// </summary>
        public List<mergeStruct> LoadPurchaseOrderVariables(PurchaseOrderVariableDetails pVvals)
        {
            // The entries added here come before everything LoadVariables adds. A consumer that
            // takes the first match for a name gets these values.
            mergeStruct mergeValue = new mergeStruct();
            mergeValue.nameString = "_CurrentDateShort";
            // _CurrentDateShort holds the delivery date, not today's date, and uses the machine's
            // short date format rather than the fixed dd/MM/yyyy used elsewhere.
            mergeValue.valueObject = pVvals.DeliveryDateTime.ToShortDateString();
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = "_InternalOrderNo";
            // A null InternalOrderNo is stored as null, because the setter only blanks values
            // whose text is -1.
            mergeValue.valueObject = pVvals.InternalOrderNo;
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = "_PoOrderNo";
            mergeValue.valueObject = pVvals.OrderNo;
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = "_VPhyAddCountry";
            // Looks up the country through SdlCache.CountryGet and reads .Name straight off the
            // result.
            mergeValue.valueObject = SdlCache.CountryGet(mActiveVenue.AddressWorkCntryID).Name;
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = "_VPhyAddProv";
            // The _VPhyAdd entries use the venue's work address. The account and contact blocks
            // elsewhere print postal addresses.
            mergeValue.valueObject = mActiveVenue.AddressWorkProv;
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = "_VPhyAddCity";
            mergeValue.valueObject = mActiveVenue.AddressWorkCity;
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = "_VPhyAddAddr";
            mergeValue.valueObject = mActiveVenue.AddressWorkAddress;
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = "_VPhyAddCode";
            mergeValue.valueObject = mActiveVenue.AddressWorkCode;
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = "_VatRegno";
            // LoadVariables adds the same VATRegNo again as vVATRegNo and as VC_taxno, so a
            // template can use any of the three names.
            mergeValue.valueObject = mActiveVenue.VATRegNo;
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = "_VenueName";
            // Taken from mActiveVenue.Name. LoadVariables' VC_regname takes
            // SdlCache.ActiveVenueName instead.
            mergeValue.valueObject = mActiveVenue.Name;
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = "_CompanyRegNo";
            mergeValue.valueObject = mActiveVenue.CompanyRegNumber;
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = "_Supplier";
            mergeValue.valueObject = pVvals.SupplierName;
            mVariables.Add(mergeValue);

            // "" reference and -1 invoice make LoadVariables use today's dates and leave all
            // invoice-only totals blank.
            return LoadVariables("", -1);
        }

        /// <summary>
        /// Statement for an account: the aging buckets are computed by the caller and only
        /// formatted here. pAcc must not be null, because accountID is read on it directly. The
        /// values are kept in the m fields as well, but the output comes from the arguments passed
        /// on to LoadVariables.
        /// </summary>
        public List<mergeStruct> LoadStatementVariables(SdlContact pContact, SdlAccount pAcc,
            decimal pCurrentTotal, decimal pUnAllocated,
            decimal pDays7Total, decimal pDays14Total, decimal pDays21Total,
            decimal pDays28Total, decimal pDays30Total, decimal pDays60Total,
            decimal pDays90Total, decimal pDays30Less, decimal pDays28Plus,
            decimal pBalance, BrameviaReservation pRes)
        {
            // mContact becomes the addressee that LoadVariables prints in the Guest fields. A null
            // here is replaced by the shared blank contact there.
            mContact = pContact;
            // pAcc is stored in mAcc, so its non-empty fields also take priority in the
            // ResponsibleAgent entries that LoadVariables adds.
            mAcc = pAcc;
            // pRes may be null. LoadVariables then loads a blank reservation and skips the agent,
            // booked-by, pay-responsible and Contact2 lookups, so the reservation fields print the
            // blank's values.
            mRes = pRes;
            mUnAllocated = pUnAllocated;
            mCurrentTotal = pCurrentTotal;
            mDays7Total = pDays7Total;
            mDays14Total = pDays14Total;
            mDays21Total = pDays21Total;
            mDays28Total = pDays28Total;
            mDays30Total = pDays30Total;
            mDays60Total = pDays60Total;
            mDays90Total = pDays90Total;
            mDays30Less = pDays30Less;
            mDays28Plus = pDays28Plus;
            mBalance = pBalance;

            mergeStruct mergeValue = new mergeStruct();
            // The account name is added only for a real account (ID above 0); a blank or -1
            // account leaves out AccountName.
            if (mAcc.accountID > 0)
            {
                mergeValue = new mergeStruct();
                mergeValue.nameString = "AccountName";
                // Added under AccountName only. LoadVariables' ResponsibleAgentName also prints
                // mAcc.name when that name is not empty.
                mergeValue.valueObject = mAcc.name;
                mVariables.Add(mergeValue);
            }

            mergeValue = new mergeStruct();
            mergeValue.nameString = "CurrentDateLong";
            // "dddd dd MMMM yyyy" uses the current culture's day and month names, e.g. "Monday 03
            // March 2025" under English. LoadVariables adds CurrentDateLong and CurrentDateShort
            // again later in the list.
            mergeValue.valueObject = DateTime.Now.ToString("dddd dd MMMM yyyy");
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = "CurrentDateShort";
            // In a .NET custom format the slash stands for the culture's date separator. The order
            // is fixed as day, month, year, but the separator printed follows the current culture.
            mergeValue.valueObject = DateTime.Now.ToString("dd/MM/yyyy");
            mVariables.Add(mergeValue);

            // Passes the aging figures through so UnallocatedPayments, Days7Total … TotalDue are
            // filled; every other caller sends zeros for these.
            return LoadVariables("", -1, pCurrentTotal, pUnAllocated,
                pDays7Total, pDays14Total, pDays21Total,
                pDays28Total, pDays30Total, pDays60Total,
                pDays90Total, pDays30Less, pDays28Plus,
                pBalance);
        }

        /// <summary>
        /// Conference documents. The group's dates span all reservations on the group folio; the
        /// totals are summed from pTransDispInfo.
        /// </summary>
        public List<mergeStruct> LoadConferenceVariables(
            BrameviaReservation pRes, List<BrameviaReservation> pReses, SdlContact pContact,
            List<BrameviaTransaction.sTransDispInfo> pTransDispInfo
            )
        {
            // mRes is set, so LoadVariables takes its loaded-reservation branch. The agent and
            // booked-by accounts, and the Contact2, booked-by and pay-responsible contacts, all
            // come from this reservation.
            mRes = pRes;
            mContact = pContact;
            // pReses is kept in mReses as the same list object, so LoadVariables builds its own
            // group fields from this list as well.
            mReses = pReses;
            // The lines are only read, by the totals in this method and in LoadVariables; nothing
            // here changes them.
            mTransDispInfo = pTransDispInfo;

            mergeStruct mergeValue = new mergeStruct();
            mergeValue.nameString = "DateArrivalLong";
            // If the call returns an empty list rather than null, First() throws, so a non-null
            // result is expected to hold at least pRes.
            List<BrameviaReservation> ress = SdlDB.DBServer.GetGroupReservations(pRes.GroupReservationFolio);
            // Arrival is the earliest arrival across the group, e.g. members arriving on the 3rd
            // and 5th give the 3rd.
            mergeValue.valueObject = (ress == null ? pRes.DateArrival : ress.OrderBy(a => a.DateArrival).First().DateArrival).ToString("dddd dd MMMM yyyy");
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = "DateDepartureLong";
            // Departure is the latest departure across the group, taken the same way as arrival
            // but in descending order.
            mergeValue.valueObject = (ress == null ? pRes.DateDeparture : ress.OrderByDescending(a => a.DateDeparture).First().DateDeparture).ToString("dddd dd MMMM yyyy");
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = "ForAttention";
            // The attention text is used as stored on the reservation; a null stays null through
            // the setter.
            mergeValue.valueObject = pRes.Attention;
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = "GroupProduct_Types";
            // GetGroupProductTypes' result is used as it is here. LoadVariables adds a second
            // GroupProduct_Types later, and in Conference Manager that one drops the first three
            // characters.
            mergeValue.valueObject = SdlCache.GetGroupProductTypes(pReses);
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = "GroupProduct_Names";
            // Starts empty, so a null or empty group list prints as an empty field.
            string GroupProductNames = "";
            // pReses is tested for null but mReses is the one counted; the two are the same
            // reference here, set above.
            if (pReses != null && mReses.Count > 0)
            {
                foreach (BrameviaReservation resa in pReses)
                {
                    // Each name is written with a leading newline, and Substring(1) then removes
                    // the first one, giving "A\nB\nC". The guard makes sure at least one name was
                    // added, so Substring never sees an empty string.
                    GroupProductNames = GroupProductNames + "\n" + SdlCache.GetProductName(resa.ProductID);
                }
                GroupProductNames = GroupProductNames.Substring(1);
            }
            mergeValue.valueObject = GroupProductNames;
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = "GroupProduct_Descriptions";
            string GroupProductDescriptions = "";
            if (pReses != null && mReses.Count > 0)
            {
                foreach (BrameviaReservation resa in pReses)
                {
                    // Joined the same way as the names. For example, descriptions Suite and Twin
                    // give Suite, a newline, then Twin.
                    GroupProductDescriptions = GroupProductDescriptions + "\n" + SdlCache.GetProductDescription(resa.ProductID);
                }
                GroupProductDescriptions = GroupProductDescriptions.Substring(1);
            }
            mergeValue.valueObject = GroupProductDescriptions;
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = "CreatedBy";
            // This CreatedBy calls DisplayName for any UserID. LoadVariables adds another
            // CreatedBy, which is empty when UserID is 0 or less.
            mergeValue.valueObject = SdlCache.DisplayName(pRes.UserID);
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = "ResponsibleAgentContactName";
            if (mergeValue.valueObject != null)
                mergeValue.valueObject = SdlDB.DBServer.GetContactTitleNameSurname(mPayRespContact.ContactID);

            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = "GroupFolio_Number";
            // Conference Manager numbers the group by its conference reservation ID; the other
            // applications use the group folio.
            if (SdlDB.CurrentApp == Enums.ApplicationName.ConferenceManager)
                mergeValue.valueObject = mRes.ConfResID;
            else
                mergeValue.valueObject = pRes.GroupReservationFolio;
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = "Invoice_TotalCharges";
            decimal iChargeTotalAvail = 0;
            if (pTransDispInfo != null)
            {
                foreach (BrameviaTransaction.sTransDispInfo ti in pTransDispInfo)
                {
                    // Charges are lines tied to a product, levy or package. Lines without any of
                    // these are left out here, although LoadVariables' Invoice_TotalCharges counts
                    // them.
                    if ((ti.mProductID > 0 || ti.mLevyID > 0) || ti.mPackageID > 0)
                    {
                        iChargeTotalAvail += ti.mAmount;
                    }
                }
            }

            // The currency symbol is part of the format string, so it is copied into the output as
            // literal text, e.g. 1234.5m with "$" gives "$1,234.50". A symbol that contains 0, #,
            // a period, a comma or a quote would be read as a format character instead.
            mergeValue.valueObject = iChargeTotalAvail.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00");
            // A negative total keeps its minus sign in front of the symbol, e.g. -50 with R gives
            // -R50.00. Zero prints as R0.00, because of the 0 before the decimal point in the
            // pattern.
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = "Invoice_TotalPayments";
            decimal iTotalPay = 0;
            if (pTransDispInfo != null)
            {
                foreach (BrameviaTransaction.sTransDispInfo ti in pTransDispInfo)
                {
                    // Payments and expenses are counted together in this total.
                    if ((ti.mPaymentTypeID > 0 || ti.mExpenseTypeID > 0))
                    {
                        iTotalPay += ti.mAmount;
                    }
                }
            }

            // Payments and expenses are summed with whatever sign they are stored with, so the
            // printed figure keeps that sign.
            mergeValue.valueObject = iTotalPay.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00");
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = "InvoiceTotal";
            decimal invTotal = 0;
            decimal invTaxTotal = 0;
            if (pTransDispInfo != null)
            {
                foreach (BrameviaTransaction.sTransDispInfo ti in pTransDispInfo)
                {
                    // Sums every line whatever its kind, so charges and payments net off if
                    // payments are signed negative.
                    invTotal += ti.mAmount;
                    invTaxTotal += ti.mTax;
                }
            }
            // Filled on every call, unlike LoadVariables' InvoiceTotal, which stays empty here
            // because -1 is passed as the invoice ID. Both entries share the name.
            mergeValue.valueObject = (invTotal).ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00");
            mVariables.Add(mergeValue);

            // Shared values follow; LoadVariables sees mRes set and loads the agent, booked-by and
            // pay-responsible accounts and contacts for it.
            return LoadVariables("", -1);
        }

        /// <summary>
        /// Older-layout Word documents (v-prefixed fields). Party, address and count fields are
        /// blanked for POS and Pdf types, which print as cash-sale slips. pRes must not be null,
        /// because mRes is used with no check. pUseGroupPax lets a group master show the whole
        /// group's head count.
        /// </summary>
        public List<mergeStruct> LoadVer6WordVariables(
            SdlContact pContact, SdlAccount pAccount, BrameviaReservation pRes,
            int pInvoiceID, List<BrameviaReservation> pReses,
            List<BrameviaTransaction.sTransDispInfo> pTransDispInfo, Enums.HTMLDocType pHTMLDocType, string pPosTableName,
            string pRoomName, bool pUseGroupPax)
        {
            mContact = pContact;
            mAcc = pAccount;
            mRes = pRes;
            mReses = pReses;
            mTransDispInfo = pTransDispInfo;
            // The parameter has the same name as the field, so this. is needed to store it.
            // LoadVariables then applies the same document-type rules as this method.
            this.pHTMLDocType = pHTMLDocType;

            mergeStruct mergeValue = new mergeStruct();
            mergeValue.nameString = "vHeader";
            mergeValue.valueObject = "";
            // Types not listed (such as VenueQuotation) keep the empty header set just above.
            switch (pHTMLDocType)
            {
                case Enums.HTMLDocType.Deposit:
                    // Each header is read from the venue record taken when the instance was built.
                    mergeValue.valueObject = mActiveVenue.DepositHeader;

                    break;
                case Enums.HTMLDocType.Pdf:
                // Pdf falls through to the invoice header, and POS below falls through to the pro
                // forma header.
                case Enums.HTMLDocType.Invoice:
                mergeValue.valueObject = mActiveVenue.InvoiceHeader;
                break;
                case Enums.HTMLDocType.POS:
                case Enums.HTMLDocType.Pro_Forma:
                    mergeValue.valueObject = mActiveVenue.ProFormaHeader;
                    break;
                case Enums.HTMLDocType.WaitList:
                    mergeValue.valueObject = mActiveVenue.WaitlistHeader;
                    break;
                case Enums.HTMLDocType.Quotation:
                    mergeValue.valueObject = mActiveVenue.QuotationHeader;
                    break;
            }

            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = "vReference";
            // POS and Pdf show the table name, or the cash-sale label when there is none. Every
            // other type shows the reservation number.
            if (pHTMLDocType == Enums.HTMLDocType.POS || pHTMLDocType == Enums.HTMLDocType.Pdf)
            {
                if (!string.IsNullOrEmpty(pPosTableName))
                {
                    // The table name is printed as given, with no Reference prefix.
                    mergeValue.valueObject = pPosTableName;
                }
                else
                    mergeValue.valueObject = "Reference : Cash Sale ";
            }
            else
                mergeValue.valueObject = "Reference : " + mRes.ReservationID.ToString();

            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = "vRoomName";
            // A room name gets a "Room : " prefix, e.g. 12 gives "Room : 12". A null or empty name
            // gives an empty field.
            if (!string.IsNullOrEmpty(pRoomName))
                mergeValue.valueObject = "Room : " + pRoomName;
            else
                mergeValue.valueObject = "";

            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = "vInvoice";
            if (pHTMLDocType == Enums.HTMLDocType.Invoice || pHTMLDocType == Enums.HTMLDocType.Pdf)
            {
                // A previous print of this invoice marks it as a copy, e.g. "Copy - Invoice No. :
                // 1052".
                int printCount = SdlDB.DBServer.GetInvoicePrintCount(pInvoiceID);
                // With no earlier print, invoice 1052 gives "Invoice No. : 1052". Other document
                // types leave vInvoice empty and skip the print-count lookup.
                mergeValue.valueObject = (printCount > 0 ? "Copy - " : "") + "Invoice No. : " + pInvoiceID.ToString();
            }
            else
                mergeValue.valueObject = "";

            mVariables.Add(mergeValue);

            // Missing parties fall back to the shared blanks so the field reads below cannot hit
            // null.
            if (mContact == null)
            {
                // Only mContact is replaced here; the pContact the caller passed stays null.
                mContact = NewContact;
            }
            if (mAcc == null)
            {
                mAcc = NewAccount;
            }

            // A contact with no ID takes the account's phone numbers and email. This writes into
            // the contact object itself, and that object may be the shared NewContact blank.
            if (mContact.ContactID <= 0)//if the contact isn't linked to the reservation, use the account
            {
                mContact.TelNumberCell = mAcc.cellNo;
                mContact.TelNumberWork = mAcc.telNo;
                mContact.FaxNumberWork = mAcc.faxNo;
                mContact.EmailAddress = mAcc.emailAddress;
            }

            mergeValue = new mergeStruct();
            mergeValue.nameString = "vCompanyText";
            // mAcc.name must not be null; the blank account from LoadAccount(-1) is expected to
            // hold an empty string.
            if (mAcc.name.Length > 0)
                mergeValue.valueObject = "Company :";
            else
                mergeValue.valueObject = "";

            // Each POS and Pdf test runs after the value has been chosen, so it overrides every
            // branch above it. The same pattern repeats for each party, address and count field
            // below.
            if (pHTMLDocType == Enums.HTMLDocType.POS || pHTMLDocType == Enums.HTMLDocType.Pdf)
                mergeValue.valueObject = "";

            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = "vCompany";
            // The company name is printed only when it has text. An empty name gives the same
            // empty field either way.
            if (mAcc.name.Length > 0)
                mergeValue.valueObject = mAcc.name;
            else
                mergeValue.valueObject = "";

            if (pHTMLDocType == Enums.HTMLDocType.POS || pHTMLDocType == Enums.HTMLDocType.Pdf)
                mergeValue.valueObject = "";

            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = "vTranVatText";
            // The default tax name is printed for every document type, including POS and Pdf.
            mergeValue.valueObject = SdlCache.GetDefaultTaxName();
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = "vAccountNoText";
            // The label is shown only for a real account that has an account number.
            if (mAcc.accountID > 0 && mAcc.AccountNumber.Length > 0)
                mergeValue.valueObject = "BPN : " + mAcc.AccountNumber;
            else
                mergeValue.valueObject = "";

            if (pHTMLDocType == Enums.HTMLDocType.POS || pHTMLDocType == Enums.HTMLDocType.Pdf)
                mergeValue.valueObject = "";

            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = "vZimVATText";
            // This condition checks AccountNumber, not VATRegNumber, so the VAT line follows
            // whether there is an account number.
            if (mAcc.accountID > 0 && mAcc.AccountNumber.Length > 0)
                mergeValue.valueObject = "VAT No. : " + mAcc.VATRegNumber;
            else
                mergeValue.valueObject = "";

            if (pHTMLDocType == Enums.HTMLDocType.POS || pHTMLDocType == Enums.HTMLDocType.Pdf)
                mergeValue.valueObject = "";

            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = "vVatText";
            // Unlike vZimVATText above, this label checks that the VAT number itself has text.
            if (mAcc.accountID > 0 && mAcc.VATRegNumber.Length > 0)
                mergeValue.valueObject = "Tax No. :";
            else
                mergeValue.valueObject = "";

            if (pHTMLDocType == Enums.HTMLDocType.POS || pHTMLDocType == Enums.HTMLDocType.Pdf)
                mergeValue.valueObject = "";

            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            // Looked up here, before the POS/Pdf blanking, so the database call happens for every
            // type.
            string conName = SdlDB.DBServer.GetContactTitleNameSurname(mContact.ContactID);
            mergeValue.nameString = "vContactText";
            // The label is fixed text and is blanked only for POS and Pdf. It prints even when
            // vContact below falls back to the company name.
            mergeValue.valueObject = "Attention :";

            if (pHTMLDocType == Enums.HTMLDocType.POS || pHTMLDocType == Enums.HTMLDocType.Pdf)
                mergeValue.valueObject = "";
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = "vContact";
            // Falls back to the company name when the contact has neither a first name nor a last
            // name.
            if (mContact.Firstname.Length > 0 || mContact.Lastname.Length > 0)
                mergeValue.valueObject = conName;
            else
                mergeValue.valueObject = mAcc.name;

            if (pHTMLDocType == Enums.HTMLDocType.POS || pHTMLDocType == Enums.HTMLDocType.Pdf)
                mergeValue.valueObject = "";
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = "vVoucherText";
            mergeValue.valueObject = "Voucher No. :";

            if (pHTMLDocType == Enums.HTMLDocType.POS || pHTMLDocType == Enums.HTMLDocType.Pdf)
                mergeValue.valueObject = "";
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = "vVoucher";
            // The voucher text comes from the reservation; a voucher of "-1" prints blank through
            // the setter.
            mergeValue.valueObject = mRes.Voucher;

            if (pHTMLDocType == Enums.HTMLDocType.POS || pHTMLDocType == Enums.HTMLDocType.Pdf)
                mergeValue.valueObject = "";
            mVariables.Add(mergeValue);


            mergeValue = new mergeStruct();
            // The guest is the reservation's own contact, which can differ from the addressee in
            // mContact.
            string resConName = SdlDB.DBServer.GetContactTitleNameSurname(mRes.ContactID);
            mergeValue.nameString = "vGuestText";
            // The guest line is shown only when billing goes to an account; for a private contact
            // the guest is already the addressee.
            if (mAcc.accountID > 0 && resConName.Length > 0)
                mergeValue.valueObject = "Guest :";
            else
                mergeValue.valueObject = "";

            if (pHTMLDocType == Enums.HTMLDocType.POS || pHTMLDocType == Enums.HTMLDocType.Pdf)
                mergeValue.valueObject = "";
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = "vGuest";
            // For a real account the guest name is printed whether or not the vGuestText label
            // above was shown.
            if (mAcc.accountID > 0)
                mergeValue.valueObject = resConName;
            else
                mergeValue.valueObject = "";

            if (pHTMLDocType == Enums.HTMLDocType.POS || pHTMLDocType == Enums.HTMLDocType.Pdf)
                mergeValue.valueObject = "";
            mVariables.Add(mergeValue);

            // The billing address comes from the account when there is one, otherwise from the
            // contact.
            string add1 = string.Empty;
            // accountID above 0 is this method's test for a real account. The four address lines
            // below make the same choice, so all of them come from one party.
            if (mAcc.accountID > 0)
                add1 = mAcc.AddressPostalAddress;
            else
                add1 = mContact.AddressPostalAddress;

            // Postal address lines are joined into one line, e.g. "12 Main Rd\r\nUnit 4" gives "12
            // Main Rd, Unit 4". Replacing \n first and then removing \r handles both \r\n and \n
            // line breaks.
            add1 = add1.Replace("\n", ", ").Trim();
            add1 = add1.Replace("\r", "").Trim();

            mergeValue = new mergeStruct();
            mergeValue.nameString = "vAddress1";
            mergeValue.valueObject = add1;

            if (pHTMLDocType == Enums.HTMLDocType.POS || pHTMLDocType == Enums.HTMLDocType.Pdf)
                mergeValue.valueObject = "";
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = "vAddress2";

            // City, province/country and code are printed only when there is a street line, so a
            // lone city never appears without an address.
            if (string.IsNullOrEmpty(add1))
                mergeValue.valueObject = "";
            else
            {
                // The city comes from the same party as add1.
                if (mAcc.accountID > 0)
                    mergeValue.valueObject = mAcc.AddressPostalCity;
                else
                    mergeValue.valueObject = mContact.AddressPostalCity;
            }

            if (pHTMLDocType == Enums.HTMLDocType.POS || pHTMLDocType == Enums.HTMLDocType.Pdf)
                mergeValue.valueObject = "";
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = "vAddress3";

            if (string.IsNullOrEmpty(add1))
                mergeValue.valueObject = "";
            else
            {
                // A missing province gives just the country; otherwise the two are written as
                // "Prov, Country".
                if (mAcc.accountID > 0)
                    if (string.IsNullOrEmpty(mAcc.AddressPostalProv))
                        mergeValue.valueObject = mAcc.AddressPostalCntry;
                    else
                        mergeValue.valueObject = mAcc.AddressPostalProv + ", " + mAcc.AddressPostalCntry;
                else
                    if (string.IsNullOrEmpty(mContact.AddressPostalProv))
                    mergeValue.valueObject = mContact.AddressPostalCntry;
                else
                    mergeValue.valueObject = mContact.AddressPostalProv + ", " + mContact.AddressPostalCntry;
            }

            if (pHTMLDocType == Enums.HTMLDocType.POS || pHTMLDocType == Enums.HTMLDocType.Pdf)
                mergeValue.valueObject = "";
            mVariables.Add(mergeValue);


            mergeValue = new mergeStruct();
            mergeValue.nameString = "vAddress4";

            if (string.IsNullOrEmpty(add1))
                mergeValue.valueObject = "";
            else
            {
                if (mAcc.accountID > 0)
                    mergeValue.valueObject = mAcc.AddressPostalCode;
                else
                    mergeValue.valueObject = mContact.AddressPostalCode;
            }

            if (pHTMLDocType == Enums.HTMLDocType.POS || pHTMLDocType == Enums.HTMLDocType.Pdf)
                mergeValue.valueObject = "";
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = "vTel";
            // When mContact had no ID, this is the account's work number copied in above;
            // otherwise it is the contact's own number.
            mergeValue.valueObject = mContact.TelNumberWork;

            if (pHTMLDocType == Enums.HTMLDocType.POS || pHTMLDocType == Enums.HTMLDocType.Pdf)
                mergeValue.valueObject = "";
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = "vFax";
            mergeValue.valueObject = mContact.FaxNumberWork;

            if (pHTMLDocType == Enums.HTMLDocType.POS || pHTMLDocType == Enums.HTMLDocType.Pdf)
                mergeValue.valueObject = "";
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = "vCell";
            mergeValue.valueObject = mContact.TelNumberCell;

            if (pHTMLDocType == Enums.HTMLDocType.POS || pHTMLDocType == Enums.HTMLDocType.Pdf)
                mergeValue.valueObject = "";
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = "vEmail";
            // The email may likewise be the account's address, copied into the contact above.
            mergeValue.valueObject = mContact.EmailAddress;

            if (pHTMLDocType == Enums.HTMLDocType.POS || pHTMLDocType == Enums.HTMLDocType.Pdf)
                mergeValue.valueObject = "";
            mVariables.Add(mergeValue);


            // One pass over the display lines fills three groups of totals. The document totals
            // iTotal, iExclTotal, iVatTotal and LevyTotal depend on the layout; the charge,
            // payment and expense totals do not.
            decimal iTotal = 0;
            decimal iExclTotal = 0;
            decimal iVatTotal = 0;
            decimal LevyTotal = 0;

            decimal iChargesTotal = 0;
            decimal iChargesExclTotal = 0;

            decimal iPayTotal = 0;

            decimal iExpTotal = 0;
            decimal iExpExclTotal = 0;
            decimal iExpIncTotal = 0;
            decimal iExpExclVatTotal = 0;

            if (mTransDispInfo != null)
            {
                // A null list leaves every total at zero, so all the amounts below print as the
                // symbol and 0.00.
                foreach (BrameviaTransaction.sTransDispInfo ti in mTransDispInfo)
                {
                    // Charges are product or levy lines. These totals ignore the document type and
                    // are used by the charge/expense fields below.
                    if (ti.mProductID > 0 || ti.mLevyID > 0)
                    {
                        iChargesTotal += ti.mAmount;
                        // The exclusive figure is the amount minus its tax, e.g. 115 with tax 15
                        // adds 100.
                        iChargesExclTotal += (ti.mAmount - ti.mTax);
                    }
                    // Payments only. Expenses go into iExpIncTotal, and both payments and expenses
                    // go into iExpTotal.
                    if (ti.mPaymentTypeID > 0)
                        iPayTotal += ti.mAmount;

                    // The PayExp totals take in both payments and expenses; iExpInc/iExpVat take
                    // in expenses only.
                    if (ti.mPaymentTypeID > 0 || ti.mExpenseTypeID > 0)
                    {
                        iExpTotal += ti.mAmount;
                        iExpExclTotal += (ti.mAmount - ti.mTax);
                    }
                    if (ti.mExpenseTypeID > 0)
                    {
                        iExpIncTotal += ti.mAmount;
                        // iExpExclVatTotal holds the amount excluding tax; it feeds
                        // vExclVatExpenses.
                        iExpExclVatTotal += (ti.mAmount - ti.mTax);
                    }



                    // For doc format 2 with Word template 4, levies are carried on each line in
                    // mLevies. Standalone levy lines are skipped and each line's levy is added
                    // into the total, e.g. amount 100 with levy 5 gives iTotal 105 and LevyTotal
                    // 5.
                    if (getDocFormat(pHTMLDocType) == 2 && getWordTemplate(pHTMLDocType) == 4)
                    {
                        if (!(ti.mLevyID > 0))
                        {
                            LevyTotal += ti.mLevies;

                            iTotal += ti.mAmount + ti.mLevies;
                            // On this layout the exclusive and tax totals take only the line's own
                            // amount and tax, not its mLevies.
                            iExclTotal += (ti.mAmount - ti.mTax);
                            iVatTotal += ti.mTax;

                        }
                    }
                    else
                    {
                        // For every other layout the levy comes from one source per line: the
                        // line's mLevies on a product line, the whole amount of a levy line, or
                        // else the levy transactions grouped under the line.
                        if (ti.mLevies > 0 && ti.mProductID > 0)
                        {
                            LevyTotal = LevyTotal + ti.mLevies;
                        }
                        else if (ti.mLevyID > 0)
                        {
                            LevyTotal = LevyTotal + ti.mAmount;
                        }
                        else
                        {
                            // ti.mTransacts must not be null for lines that are neither products
                            // nor levies.
                            foreach (BrameviaTransaction tr in ti.mTransacts)
                            {
                                // Only child transactions that carry a levy ID are counted, e.g.
                                // children of 80 and a levy of 4 add 4.
                                if (tr.LevyID > 0)
                                {
                                    LevyTotal = LevyTotal + tr.Amount;
                                }
                            }
                        }

                        // Here the line amount is taken to already include any levy, so no levy is
                        // added to iTotal.
                        iTotal += (ti.mAmount);
                        iExclTotal += (ti.mAmount - ti.mTax);
                        iVatTotal += ti.mTax;
                    }
                }
            }

            mergeValue = new mergeStruct();
            mergeValue.nameString = "vExclVatTotal";
            // Every total is formatted the same way, with the venue symbol as literal text in the
            // pattern. None of these totals is blanked for POS or Pdf.
            mergeValue.valueObject = iExclTotal.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00");
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = "vTotal";
            mergeValue.valueObject = iTotal.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00");
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = "vVatTotal";
            mergeValue.valueObject = iVatTotal.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00");
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = "vLevyTotal";
            // On the levy-per-line layout this is the sum of mLevies. On other layouts it also
            // includes levy lines and levy child transactions.
            mergeValue.valueObject = LevyTotal.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00");
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = "vExclVatCharges";
            mergeValue.valueObject = (iChargesExclTotal).ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00");
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = "vCharges";
            mergeValue.valueObject = (iChargesTotal).ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00");
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = "vPayments";
            mergeValue.valueObject = iPayTotal.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00");
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = "vExclVatPayExp";
            mergeValue.valueObject = iExpExclTotal.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00");
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = "vPayExp";
            mergeValue.valueObject = iExpTotal.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00");
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = "vExclVatExpenses";
            mergeValue.valueObject = (iExpExclVatTotal).ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00");
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = "vExpenses";
            mergeValue.valueObject = (iExpIncTotal).ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00");
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = "vExpenseChargesExcl";
            // Expenses excluding tax plus charges excluding tax.
            mergeValue.valueObject = (iExpExclVatTotal + iChargesExclTotal).ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00");
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = "vExpenseChargesInc";
            // The inclusive counterpart of vExpenseChargesExcl, e.g. expenses of 20 and charges of
            // 115 give 135.
            mergeValue.valueObject = (iExpIncTotal + iChargesTotal).ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00");
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = "vVat";
            // The account's VAT number, or an empty field for a document with no real account.
            if (mAcc.accountID > 0)
                mergeValue.valueObject = mAcc.VATRegNumber;
            else
                mergeValue.valueObject = "";

            if (pHTMLDocType == Enums.HTMLDocType.POS || pHTMLDocType == Enums.HTMLDocType.Pdf)
                mergeValue.valueObject = "";
            mVariables.Add(mergeValue);


            mergeValue = new mergeStruct();
            mergeValue.nameString = "vGroupText";
            // The label needs both a group folio and a group name. vGroup below needs only the
            // folio, so it prints the name even when the name is empty.
            if (mRes.GroupReservationFolio > 0 && mRes.GroupName.Length > 0)
                mergeValue.valueObject = "Group Name :";
            else
                mergeValue.valueObject = "";

            if (pHTMLDocType == Enums.HTMLDocType.POS || pHTMLDocType == Enums.HTMLDocType.Pdf)
                mergeValue.valueObject = "";
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = "vGroup";
            if (mRes.GroupReservationFolio > 0)
                mergeValue.valueObject = mRes.GroupName;
            else
                mergeValue.valueObject = "";

            if (pHTMLDocType == Enums.HTMLDocType.POS || pHTMLDocType == Enums.HTMLDocType.Pdf)
                mergeValue.valueObject = "";
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            // Looked up once and used by both vStatusText and vStatus. GetReservationStatus'
            // result is read without a null test.
            string status = SdlCache.GetReservationStatus(mRes.ReservationStatusID).Description;
            mergeValue.nameString = "vStatusText";
            if (pHTMLDocType == Enums.HTMLDocType.Deposit && status.Length > 0)
                mergeValue.valueObject = "Status :";
            else
                mergeValue.valueObject = "";

            if (pHTMLDocType == Enums.HTMLDocType.POS || pHTMLDocType == Enums.HTMLDocType.Pdf)
                mergeValue.valueObject = "";
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = "vStatus";
            // The status text itself appears only on deposit documents.
            if (pHTMLDocType == Enums.HTMLDocType.Deposit)
                mergeValue.valueObject = status;
            else
                mergeValue.valueObject = "";

            if (pHTMLDocType == Enums.HTMLDocType.POS || pHTMLDocType == Enums.HTMLDocType.Pdf)
                mergeValue.valueObject = "";
            mVariables.Add(mergeValue);


            mergeValue = new mergeStruct();
            mergeValue.nameString = "vAdults";
            // Starts at zero. The loops below either add each reservation's adults or set the
            // total outright.
            int iAdults = 0;
            // Head counts depend on the document type. Deposit, pro forma and invoice count the
            // whole group only for the charge master (its reservation ID equals the group folio)
            // and only when pUseGroupPax is set; otherwise they use this reservation alone.
            if (mReses != null && mReses.Count > 0)
            {
                if (pHTMLDocType == Enums.HTMLDocType.Deposit ||
                    pHTMLDocType == Enums.HTMLDocType.Pro_Forma ||
                    pHTMLDocType == Enums.HTMLDocType.Invoice)
                {
                    // A non-short-circuit & on two bools; both sides are always evaluated and the
                    // result is the same as &&.
                    if ((mRes.ChargeMaster && (mRes.ReservationID == mRes.GroupReservationFolio)) &
                        pUseGroupPax)
                    {
                        foreach (BrameviaReservation res in mReses)
                        {
                            // For split reservations only the group folio's own figure is used,
                            // and it replaces the running total instead of adding to it.
                            // Reservations that are not split are added up.
                            if (res.Split_ReservationID > 0)
                            {
                                // The result depends on list order. For example, non-split rows of
                                // 2 adults, then the folio's split row of 4, then a non-split row
                                // of 3 give 2, then 4, then 7.
                                if (res.ReservationID == mRes.GroupReservationFolio)
                                    iAdults = res.Adults;
                            }
                            else
                                iAdults += res.Adults;
                        }
                        // When the charge-master condition fails, these three types fall back to
                        // this reservation's own adults.
                        mergeValue.valueObject = iAdults;
                    }
                    else
                        mergeValue.valueObject = mRes.Adults;
                }
                else
                {
                    // Other types always count the whole group. For split members this also widens
                    // mRes's arrival and departure to cover them, which changes the dates printed
                    // by every later field.
                    foreach (BrameviaReservation res in mReses)
                    {
                        if (res.Split_ReservationID > 0)
                        {
                            if (res.DateArrival < mRes.DateArrival)
                                mRes.DateArrival = res.DateArrival;

                            if (res.DateDeparture > mRes.DateDeparture)
                                mRes.DateDeparture = res.DateDeparture;

                            if (res.ReservationID == mRes.GroupReservationFolio)
                                iAdults = res.Adults;
                        }
                        else
                            iAdults += res.Adults;
                    }
                    // For other types the group total uses the same order-dependent replace-or-add
                    // rule.
                    mergeValue.valueObject = iAdults;
                }
            }
            else
            {
                // With no group list, only this reservation's adults are counted.
                mergeValue.valueObject = mRes.Adults;
            }

            if (pHTMLDocType == Enums.HTMLDocType.POS || pHTMLDocType == Enums.HTMLDocType.Pdf)
                mergeValue.valueObject = "";
            mVariables.Add(mergeValue);

            // Must run after the head count: it reads mRes dates that the loop above may have
            // widened, and may widen them again for the charge master.
            getArrivalDepartNights(mVariables, mRes, pHTMLDocType);

            mergeValue = new mergeStruct();
            mergeValue.nameString = "vRooms";
            // Room count: the charge master and quotations count every reservation in the group,
            // other group members count 1. A group list with a type outside the four listed leaves
            // the value unset (null).
            if (mReses != null && mReses.Count > 0)
            {
                if (pHTMLDocType == Enums.HTMLDocType.Deposit ||
                    pHTMLDocType == Enums.HTMLDocType.Pro_Forma ||
                    pHTMLDocType == Enums.HTMLDocType.Invoice ||
                    pHTMLDocType == Enums.HTMLDocType.Quotation)
                {
                    if ((mRes.ChargeMaster && (mRes.ReservationID == mRes.GroupReservationFolio)) || pHTMLDocType == Enums.HTMLDocType.Quotation)

                    {
                        // The room count is the number of reservations in the group list, e.g. 5
                        // rows give 5.
                        mergeValue.valueObject = mReses.Count;
                    }
                    else
                    {
                        // A group member that is not the charge master shows one room.
                        mergeValue.valueObject = 1;
                    }
                }
            }
            else
            {
                // With no group list, every document type shows one room.
                mergeValue.valueObject = 1;
            }

            if (pHTMLDocType == Enums.HTMLDocType.POS || pHTMLDocType == Enums.HTMLDocType.Pdf)
                mergeValue.valueObject = "";
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = "vChildren";
            int iChildren = 0;
            if (mReses != null && mReses.Count > 0)
            {
                if (pHTMLDocType == Enums.HTMLDocType.Deposit ||
                    pHTMLDocType == Enums.HTMLDocType.Pro_Forma ||
                    pHTMLDocType == Enums.HTMLDocType.Invoice)
                {
                    // Children follow the same rules as adults, but the split branch stops at the
                    // folio's row, so non-split reservations after it are not counted.
                    if ((mRes.ChargeMaster && (mRes.ReservationID == mRes.GroupReservationFolio)) & pUseGroupPax)
                    {
                        foreach (BrameviaReservation res in mReses)
                        {
                            if (res.Split_ReservationID > 0)
                            {
                                if (res.ReservationID == mRes.GroupReservationFolio)
                                {
                                    // Trace: a non-split row with 1 child, then the folio's split
                                    // row with 2, then a non-split row with 3 give 1, then 2, and
                                    // the loop stops there.
                                    iChildren = res.Child1 + res.Child2 + res.Child3;
                                    break;
                                }
                            }
                            else
                                iChildren += res.Child1 + res.Child2 + res.Child3;
                        }
                        mergeValue.valueObject = iChildren;
                    }
                    else
                        mergeValue.valueObject = mRes.Child1 + mRes.Child2 + mRes.Child3;
                }
                else
                {
                    foreach (BrameviaReservation res in mReses)
                    {
                        if (res.Split_ReservationID > 0)
                        {
                            if (res.ReservationID == mRes.GroupReservationFolio)
                            {
                                iChildren = res.Child1 + res.Child2 + res.Child3;
                                break;
                            }
                        }
                        else
                            iChildren += res.Child1 + res.Child2 + res.Child3;
                    }
                    // Other types use the same stop-at-folio rule but, unlike vAdults, do not
                    // widen mRes's dates.
                    mergeValue.valueObject = iChildren;
                }
            }
            else
            {
                // With no group list, this is the sum of the reservation's three child categories.
                mergeValue.valueObject = mRes.Child1 + mRes.Child2 + mRes.Child3;
            }

            if (pHTMLDocType == Enums.HTMLDocType.POS || pHTMLDocType == Enums.HTMLDocType.Pdf)
                mergeValue.valueObject = "";
            mVariables.Add(mergeValue);

            // The label printed when no market category matches.
            string marketCat = "Unspecified";
            // Replaces the whole SdlCache.Accounts list with a fresh database load each time this
            // runs.
            SdlCache.Accounts = SdlDB.DBServer.LoadAllAccounts();
            // Falls back to "Unspecified" when the reservation's market category is not among the
            // cached ones.
            foreach (SdlMarketCategory tbl in SdlCache.MarketCategories)
            {
                if (tbl.MarketCategoryID == mRes.MarketCatID)
                {
                    marketCat = tbl.Name;
                    break;
                }
            }
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = "ReservationText1";
            // ReservationText1 holds the market category name.
            mergeValue.valueObject = marketCat;
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = "ReservationText2";
            // The field numbers do not line up: ReservationText2 takes UserText1 and
            // ReservationText4 takes UserText3, while ReservationText3 is a lookup name.
            mergeValue.valueObject = mRes.UserText1;
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = "ReservationText3";
            // SdlCache turns the ID into its display name.
            mergeValue.valueObject = SdlCache.GetReservationText3Name(mRes.ReservationText3ID);
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = "ReservationText4";
            mergeValue.valueObject = mRes.UserText3;
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = "30DaysPriorArrivalDateShort";
            // Thirty calendar days before arrival, e.g. arrival 15/04/2025 gives 16/03/2025.
            mergeValue.valueObject = mRes.DateArrival.Date.AddDays(-30).ToString("dd/MM/yyyy");
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = "DateArrivalLong";
            // Prints mRes's arrival after getArrivalDepartNights and the vAdults loop may have
            // widened it. A group document can therefore show the group's earliest arrival here.
            mergeValue.valueObject = mRes.DateArrival.Date.ToString("dddd dd MMMM yyyy");
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = "DateDepartureLong";
            mergeValue.valueObject = mRes.DateDeparture.Date.ToString("dddd dd MMMM yyyy");
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = "DateDepositLong";
            // The deposit date comes straight from the reservation; no widening applies to it.
            mergeValue.valueObject = mRes.DepositDate.ToString("dddd dd MMMM yyyy");
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = "30DaysPriorArrivalDateLong";
            // Thirty days before arrival, printed with the day name. Thirty days before a Friday
            // is always a Wednesday.
            mergeValue.valueObject = mRes.DateArrival.AddDays(-30).ToString("dddd dd MMMM yyyy");
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = "ResDetails";
            string resDetails = "";
            // One block per reservation, separated by blank lines; Substring(2) removes the
            // leading "\n\n". A single reservation with no group list gives one block.
            if (mReses != null && mReses.Count > 0)
            {
                foreach (BrameviaReservation res in mReses)
                {
                    resDetails = resDetails + "\n\n" + getResInfo(res);
                }
                resDetails = resDetails.Substring(2);
            }
            else
            {
                // pRes and mRes are the same object here, so this block shows any widened dates.
                resDetails = resDetails + getResInfo(pRes);
            }
            mergeValue.valueObject = resDetails;
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = "ExtraGuests";
            string extraGuests = "";
            // Every linked contact other than the reservation's main contact, one per line as
            // "Title Name".
            if (mRes.Contacts != null)
            {
                foreach (SdlContact guest in mRes.Contacts)
                {
                    if (guest.ContactID != mRes.ContactID)
                        extraGuests += (string.IsNullOrEmpty(extraGuests) ? "" : "\n") + SdlCache.Search(guest.TitleID, SdlCache.LuLookupTitles.list) + " " + SdlCache.DisplayName(guest);
                }
            }
            mergeValue.valueObject = extraGuests;
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = "CreatedBy";
            // Empty for a UserID of 0 or less.
            if (mRes.UserID > 0)
                mergeValue.valueObject = SdlCache.DisplayName(mRes.UserID);
            else
                mergeValue.valueObject = "";
            mVariables.Add(mergeValue);

            // The invoice ID is passed on. When it is above 0, LoadVariables adds the
            // invoice-level, buyer and ESD fields and fills the invoice totals.
            return LoadVariables("", pInvoiceID);
        }

        /// <summary>
        /// Casual (walk-in) pro forma with a free-text reference. With no reservation set,
        /// ProFormaReference takes pReference as it is.
        /// </summary>
        public List<mergeStruct> LoadCasualProVariables(string pReference)
        {
            // Nothing is stored first, so every party falls back to the shared blanks in
            // LoadVariables and the reservation fields come from a blank reservation.
            return LoadVariables(pReference, -1);
        }

        /// <summary>
        /// Casual invoice built from raw transactions. pTrans is kept in mTrans, which is only used
        /// as a presence flag in LoadVariables' payment and gratuity totals.
        /// </summary>
        public List<mergeStruct> LoadCasualInvoiceVariables(
            List<BrameviaTransaction> pTrans, int pInvoiceID)
        {
            // No reservation is set, so LoadVariables loads a blank one and the totals there read
            // an empty display list.
            mTrans = pTrans;

            return LoadVariables("", pInvoiceID);
        }

        /// <summary>
        /// Word template for a reservation. pAccount goes into mResponsibleAccount, but
        /// LoadVariables replaces that with the reservation's agent account, so pAccount does not
        /// reach the output.
        /// </summary>
        public List<mergeStruct> LoadWordClassVariables(BrameviaReservation pRes, SdlAccount pAccount,
            SdlContact pContact, int pInvoiceID,
            List<BrameviaTransaction.sTransDispInfo> pTrans, List<BrameviaReservation> pReses)
        {
            mRes = pRes;
            mReses = pReses;
            // Overwritten in LoadVariables by the agent account, because mRes is set.
            mResponsibleAccount = pAccount;
            mContact = pContact;
            mTransDispInfo = pTrans;

            mergeStruct mergeValue = new mergeStruct();
            mergeValue.nameString = "GroupMasterFolio_Number";
            // In Conference Manager both folio fields print ConfResID. Elsewhere both print the
            // group folio, which is blank when it is -1.
            if (SdlDB.CurrentApp == Enums.ApplicationName.ConferenceManager)
                mergeValue.valueObject = mRes.ConfResID;
            else
                mergeValue.valueObject = mRes.GroupReservationFolio;
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = "GroupFolio_Number";
            if (SdlDB.CurrentApp == Enums.ApplicationName.ConferenceManager)
                mergeValue.valueObject = mRes.ConfResID;
            else
                mergeValue.valueObject = mRes.GroupReservationFolio;
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = "GroupProduct_Types";
            // pReses is passed as given, so a null list goes straight to GetGroupProductTypes.
            mergeValue.valueObject = SdlCache.GetGroupProductTypes(pReses);
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = "GroupProduct_Names";
            string GroupProductNames = "";
            // pReses is tested for null and mReses for its count; both are the same list, assigned
            // above.
            if (pReses != null && mReses.Count > 0)
            {
                foreach (BrameviaReservation resa in pReses)
                {
                    GroupProductNames = GroupProductNames + "\n" + SdlCache.GetProductName(resa.ProductID);
                }
                GroupProductNames = GroupProductNames.Substring(1);
            }
            mergeValue.valueObject = GroupProductNames;
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = "GroupProduct_Descriptions";
            string GroupProductDescriptions = "";
            if (pReses != null && mReses.Count > 0)
            {
                foreach (BrameviaReservation resa in pReses)
                {
                    GroupProductDescriptions = GroupProductDescriptions + "\n" + SdlCache.GetProductDescription(resa.ProductID);
                }
                GroupProductDescriptions = GroupProductDescriptions.Substring(1);
            }
            mergeValue.valueObject = GroupProductDescriptions;
            mVariables.Add(mergeValue);

            return LoadVariables("", pInvoiceID);
        }

        /// <summary>
        /// Payment receipt. The reservation is loaded from the transaction only when none was set,
        /// so LoadVariables can fill the reservation fields.
        /// </summary>
        public List<mergeStruct> LoadPaymentReceiptVariables(BrameviaTransaction pTrans)
        {
            mergeStruct mergeValue = new mergeStruct();
            mergeValue.nameString = "ReceiptNo";
            // The receipt number is looked up by the transaction's ID.
            mergeValue.valueObject = SdlDB.DBServer.GetReceiptID(pTrans.TransactionID);
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = "GuestCompany";
            // An AccountID of 0 still counts as an account here; only -1 or below falls back to
            // the contact's name.
            mergeValue.valueObject = pTrans.AccountID > -1 ? SdlDB.DBServer.GetAccountName(pTrans.AccountID) : SdlDB.DBServer.GetContactNameSurname(pTrans.ContactID);
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = "PaymentDate";
            // Uses the machine's short date format, not the day, month, year pattern that
            // LoadVariables uses.
            mergeValue.valueObject = pTrans.DateCreated.ToShortDateString();
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = "PaymentBankDate";
            // The bank date, in the same short format.
            mergeValue.valueObject = pTrans.BankDate.ToShortDateString();
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = "PaymentDescription";
            // The description always begins with "-", even when Comments is empty.
            mergeValue.valueObject = "-" + pTrans.Comments;
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = "PaymentAmount";
            // The symbol is put after the minus sign, e.g. -250 gives "-R250.00" with "R". A
            // positive amount gets no symbol at all. The transaction's forex symbol wins over the
            // venue's unless it is an empty string.
            mergeValue.valueObject = pTrans.Amount.ToString("##,###0.00").Replace("-", "-"+(pTrans.ForexSymbol != "" ? pTrans.ForexSymbol.ToString() : SdlCache.ActiveVenueCurrencySymbol));
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = "CurrentUser";
            // The display name of the user running the program, not of the user who created the
            // transaction.
            mergeValue.valueObject = SdlCache.GetUserDisplayName(SdlCache.ActiveUserID);
            mVariables.Add(mergeValue);

            // A reservation already set on this instance is kept. A ReservationID of 0 or less
            // leaves mRes null, and LoadVariables then loads the blank.
            if (mRes == null && pTrans.ReservationID > 0)
                mRes = SdlDB.DBServer.LoadReservation1(pTrans.ReservationID);

            // -1 means no invoice-level fields and blank invoice totals.
            return LoadVariables("", -1);
        }

        /// <summary>
        /// Like LoadWordClassVariables, but also adds the v-prefixed totals without any levy logic:
        /// vLevyTotal is always 0.00 here and vTotal is a plain sum of line amounts.
        /// </summary>
        public List<mergeStruct> LoadCustomWordClassVariables(BrameviaReservation pRes, SdlAccount pAccount,
            SdlContact pContact, int pInvoiceID,
            List<BrameviaTransaction.sTransDispInfo> pTrans, List<BrameviaReservation> pReses)
        {
            mRes = pRes;
            mReses = pReses;
            mResponsibleAccount = pAccount;
            mContact = pContact;
            mTransDispInfo = pTrans;

            mergeStruct mergeValue = new mergeStruct();
            decimal iTotal = 0;
            decimal iExclTotal = 0;
            decimal iVatTotal = 0;
            decimal iLevyTotal = 0;
            decimal iChargesTotal = 0;
            decimal iChargesExclTotal = 0;
            decimal iPayTotal = 0;
            decimal iExpTotal = 0;
            decimal iExpExclTotal = 0;
            decimal iExpIncTotal = 0;
            decimal iExpExclVatTotal = 0;

            if (mTransDispInfo != null)
            {
                foreach (BrameviaTransaction.sTransDispInfo ti in mTransDispInfo)
                {
                    // The charge, payment and expense totals follow the same rules as in
                    // LoadVer6WordVariables.
                    if (ti.mProductID > 0 || ti.mLevyID > 0)
                    {
                        iChargesTotal += ti.mAmount;
                        iChargesExclTotal += (ti.mAmount - ti.mTax);
                    }

                    if (ti.mPaymentTypeID > 0)
                        iPayTotal += ti.mAmount;

                    if (ti.mPaymentTypeID > 0 || ti.mExpenseTypeID > 0)
                    {
                        iExpTotal += ti.mAmount;
                        iExpExclTotal += (ti.mAmount - ti.mTax);
                    }

                    if (ti.mExpenseTypeID > 0)
                    {
                        iExpIncTotal += ti.mAmount;
                        iExpExclVatTotal += (ti.mAmount - ti.mTax);
                    }

                    // Every line goes into the document totals with no levy or layout test. For
                    // example, a product line of 100 and a levy line of 5 give vTotal 105, while
                    // vLevyTotal stays 0.00.
                    iTotal += ti.mAmount;
                    iExclTotal += (ti.mAmount - ti.mTax);
                    iVatTotal += ti.mTax;
                }
            }
            SdlContact resCont = null;
            // Conference Manager adds the reservation's own contact as Guest when it differs from
            // the addressee. mContact must not be null here, because ContactID is read before
            // LoadVariables fills in defaults.
            if (mRes.ContactID != mContact.ContactID)
            {
                if (SdlDB.CurrentApp == Enums.ApplicationName.ConferenceManager)
                {
                    // getContact looks in account contacts before the database. On a fresh
                    // instance mBookedByAccount is still null here, so only mResponsibleAccount,
                    // the caller's account, is searched.
                    resCont = getContact(mRes.ContactID);
                    // These Guest fields come before the ones LoadVariables adds from mContact, so
                    // the list then holds two Guest sets.
                    addContactDetails(resCont, "Guest");
                }
            }

            mergeValue = new mergeStruct();
            mergeValue.nameString = "vExclVatTotal";
            mergeValue.valueObject = (iExclTotal).ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00");
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = "vTotal";
            mergeValue.valueObject = iTotal.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00");
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = "vVatTotal";
            mergeValue.valueObject = iVatTotal.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00");
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = "vLevyTotal";
            mergeValue.valueObject = iLevyTotal.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00");
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = "vExclVatCharges";
            mergeValue.valueObject = (iChargesExclTotal).ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00");
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = "vCharges";
            mergeValue.valueObject = (iChargesTotal).ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00");
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = "vPayments";
            mergeValue.valueObject = iPayTotal.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00");
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = "vExclVatPayExp";
            mergeValue.valueObject = iExpExclTotal.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00");
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = "vPayExp";
            mergeValue.valueObject = iExpTotal.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00");
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = "vExclVatExpenses";
            mergeValue.valueObject = (iExpExclVatTotal).ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00");
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = "vExpenses";
            mergeValue.valueObject = (iExpIncTotal).ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00");
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = "vExpenseChargesExcl";
            mergeValue.valueObject = (iExpExclVatTotal + iChargesExclTotal).ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00");
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = "vExpenseChargesInc";
            mergeValue.valueObject = (iExpIncTotal + iChargesTotal).ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00");
            mVariables.Add(mergeValue);

            // The v-prefixed totals above come before the shared entries that LoadVariables adds.
            return LoadVariables("", pInvoiceID);
        }

        // make sure all variables are loaded
        public List<mergeStruct> LoadVariables(string pReference, int pInvoiceID)
        {
            // Zeroes every statement figure; only LoadStatementVariables supplies real ones.
            return LoadVariables(pReference, pInvoiceID, decimal.Zero, decimal.Zero,
                decimal.Zero, decimal.Zero, decimal.Zero, decimal.Zero, decimal.Zero,
                decimal.Zero, decimal.Zero, decimal.Zero, decimal.Zero, decimal.Zero);
        }

        // make sure all variables are loaded
        public List<mergeStruct> LoadVariables(string pReference, int pInvoiceID,
            decimal pCurrentTotal, decimal pUnAllocated,
            decimal pDays7Total, decimal pDays14Total, decimal pDays21Total,
            decimal pDays28Total, decimal pDays30Total, decimal pDays60Total,
            decimal pDays90Total, decimal pDays30Less, decimal pDays28Plus,
            decimal pBalance)
        {
            // Any failure is logged and rethrown as one Word-export error with the cause kept as
            // the inner exception; entries added before the failure stay in mVariables.
            try
            {
                // mergeStruct is a value type, so List.Add stores a copy. Creating a new
                // mergeStruct before each field clears the previous name and value.
                mergeStruct mergeValue = new mergeStruct();
                // A blank reservation from LoadReservation() lets the shared fields print when
                // there is no booking. In that case the agent and booked-by accounts are not
                // loaded and fall back to blanks below.
                if (mRes == null)
                {
                    mRes = SdlDB.DBServer.LoadReservation();
                }
                else
                {
                    // Starts from the blank and fills it from the agent account when there is one.
                    // Any account set by the caller is replaced here.
                    mResponsibleAccount = NewAccount;
                    // Only a positive AgentID loads an account; otherwise mResponsibleAccount
                    // stays the shared blank.
                    if (mRes.AgentID > 0)
                        SdlDB.DBServer.LoadAccount2(ref this.mResponsibleAccount, mRes.AgentID, true);

                    mBookedByAccount = NewAccount;
                    // The booked-by account is loaded the same way, through OtherAccID.
                    if (mRes.OtherAccID > 0)
                        SdlDB.DBServer.LoadAccount2(ref this.mBookedByAccount, mRes.OtherAccID, true);

                    // A second linked contact fills the Contact2 fields, except in Conference
                    // Manager. In every other case each Contact2 field is added as empty so that
                    // templates using them still resolve.
                    if (mRes.Contacts != null && mRes.Contacts.Count > 1 && SdlDB.CurrentApp != Enums.ApplicationName.ConferenceManager)
                        addContactDetails(mRes.Contacts[1], "Contact2");
                    else
                    {
                        // This list must stay in step with addContactDetails. Any field added
                        // there but not blanked here resolves only when a second contact exists.
                        mergeValue = new mergeStruct();
                        mergeValue.nameString = "Contact2CreditCardHolder";
                        mergeValue.valueObject = "";
                        mVariables.Add(mergeValue);

                        mergeValue = new mergeStruct();
                        mergeValue.nameString = "Contact2CreditCardNumber";
                        mergeValue.valueObject = "";
                        mVariables.Add(mergeValue);

                        mergeValue = new mergeStruct();
                        mergeValue.nameString = "Contact2CreditCardDate";
                        mergeValue.valueObject = "";
                        mVariables.Add(mergeValue);

                        mergeValue = new mergeStruct();
                        mergeValue.nameString = "Contact2CreditCardCVV";
                        mergeValue.valueObject = "";
                        mVariables.Add(mergeValue);

                        mergeValue = new mergeStruct();
                        mergeValue.nameString = "Contact2AddressCity";
                        mergeValue.valueObject = "";
                        mVariables.Add(mergeValue);

                        mergeValue = new mergeStruct();
                        mergeValue.nameString = "Contact2AddressCode";
                        mergeValue.valueObject = "";
                        mVariables.Add(mergeValue);

                        mergeValue = new mergeStruct();
                        mergeValue.nameString = "Contact2AddressProvince";
                        mergeValue.valueObject = "";
                        mVariables.Add(mergeValue);

                        mergeValue = new mergeStruct();
                        mergeValue.nameString = "Contact2AddressCountry";
                        mergeValue.valueObject = "";
                        mVariables.Add(mergeValue);

                        mergeValue = new mergeStruct();
                        mergeValue.nameString = "Contact2Address";
                        mergeValue.valueObject = "";
                        mVariables.Add(mergeValue);

                        mergeValue = new mergeStruct();
                        mergeValue.nameString = "Contact2PostalAddressCity";
                        mergeValue.valueObject = "";
                        mVariables.Add(mergeValue);

                        mergeValue = new mergeStruct();
                        mergeValue.nameString = "Contact2PostalAddressCode";
                        mergeValue.valueObject = "";
                        mVariables.Add(mergeValue);

                        mergeValue = new mergeStruct();
                        mergeValue.nameString = "Contact2PostalAddressProvince";
                        mergeValue.valueObject = "";
                        mVariables.Add(mergeValue);

                        mergeValue = new mergeStruct();
                        mergeValue.nameString = "Contact2PostalAddressCountry";
                        mergeValue.valueObject = "";
                        mVariables.Add(mergeValue);

                        mergeValue = new mergeStruct();
                        mergeValue.nameString = "Contact2PostalAddress";
                        mergeValue.valueObject = "";
                        mVariables.Add(mergeValue);

                        mergeValue = new mergeStruct();
                        mergeValue.nameString = "Contact2Nationality";
                        mergeValue.valueObject = "";
                        mVariables.Add(mergeValue);

                        mergeValue = new mergeStruct();
                        mergeValue.nameString = "Contact2Language";
                        mergeValue.valueObject = "";
                        mVariables.Add(mergeValue);

                        mergeValue = new mergeStruct();
                        mergeValue.nameString = "Contact2BirthDate";
                        mergeValue.valueObject = "";
                        mVariables.Add(mergeValue);

                        mergeValue = new mergeStruct();
                        mergeValue.nameString = "Contact2AnniversaryDate";
                        mergeValue.valueObject = "";
                        mVariables.Add(mergeValue);

                        mergeValue = new mergeStruct();
                        mergeValue.nameString = "Contact2CompanyName";
                        mergeValue.valueObject = "";
                        mVariables.Add(mergeValue);

                        mergeValue = new mergeStruct();
                        mergeValue.nameString = "Contact2PositionHeld";
                        mergeValue.valueObject = "";
                        mVariables.Add(mergeValue);

                        mergeValue = new mergeStruct();
                        mergeValue.nameString = "Contact2Email";
                        mergeValue.valueObject = "";
                        mVariables.Add(mergeValue);

                        mergeValue = new mergeStruct();
                        mergeValue.nameString = "Contact2HomeFaxNumber";
                        mergeValue.valueObject = "";
                        mVariables.Add(mergeValue);

                        mergeValue = new mergeStruct();
                        mergeValue.nameString = "Contact2FaxNumber";
                        mergeValue.valueObject = "";
                        mVariables.Add(mergeValue);

                        mergeValue = new mergeStruct();
                        mergeValue.nameString = "Contact2WorkFaxNumber";
                        mergeValue.valueObject = "";
                        mVariables.Add(mergeValue);

                        mergeValue = new mergeStruct();
                        mergeValue.nameString = "Contact2FirstName";
                        mergeValue.valueObject = "";
                        mVariables.Add(mergeValue);

                        mergeValue = new mergeStruct();
                        mergeValue.nameString = "Contact2LastName";
                        mergeValue.valueObject = "";
                        mVariables.Add(mergeValue);

                        mergeValue = new mergeStruct();
                        mergeValue.nameString = "Contact2HomeTelNumber";
                        mergeValue.valueObject = "";
                        mVariables.Add(mergeValue);

                        mergeValue = new mergeStruct();
                        mergeValue.nameString = "Contact2TelNumber";
                        mergeValue.valueObject = "";
                        mVariables.Add(mergeValue);

                        mergeValue = new mergeStruct();
                        mergeValue.nameString = "Contact2WorkTelNumber";
                        mergeValue.valueObject = "";
                        mVariables.Add(mergeValue);

                        mergeValue = new mergeStruct();
                        mergeValue.nameString = "Contact2Title";
                        mergeValue.valueObject = "";
                        mVariables.Add(mergeValue);

                        mergeValue = new mergeStruct();
                        mergeValue.nameString = "Contact2Vehicle1";
                        mergeValue.valueObject = "";
                        mVariables.Add(mergeValue);

                        mergeValue = new mergeStruct();
                        mergeValue.nameString = "Contact2Vehicle2";
                        mergeValue.valueObject = "";
                        mVariables.Add(mergeValue);

                        mergeValue = new mergeStruct();
                        mergeValue.nameString = "Contact2CellNumber";
                        mergeValue.valueObject = "";
                        mVariables.Add(mergeValue);

                        mergeValue = new mergeStruct();
                        mergeValue.nameString = "Contact2IDNumber";
                        mergeValue.valueObject = "";
                        mVariables.Add(mergeValue);

                        mergeValue = new mergeStruct();
                        mergeValue.nameString = "Contact2PassportNumber";
                        mergeValue.valueObject = "";
                        mVariables.Add(mergeValue);
                    }

                    // A booked-by or pay-responsible contact set earlier is kept; only missing
                    // ones are resolved here, through getContact's cache-first lookup.
                    if (mBookedByContact == null)
                    {
                        // getContact never returns null; an unknown ID gives the shared blank.
                        if (mRes.BookedByContactID > 0)
                            this.mBookedByContact = getContact(mRes.BookedByContactID);
                        else
                            this.mBookedByContact = NewContact;
                    }

                    if (mPayRespContact == null)
                    {
                        // The pay-responsible contact is resolved the same way, through
                        // PaymentContactID.
                        if (mRes.PaymentContactID > 0)
                            this.mPayRespContact = getContact(mRes.PaymentContactID);
                        else
                            this.mPayRespContact = NewContact;
                    }
                }

                // Some default values
                if (mContact == null)
                    mContact = NewContact;
                // From here on every party, account and list field is non-null, and the code below
                // reads them without further checks.
                if (mBookedByContact == null)
                    mBookedByContact = NewContact;
                if (mPayRespContact == null)
                    mPayRespContact = NewContact;
                if (mResponsibleAccount == null)
                    mResponsibleAccount = NewAccount;
                if (mBookedByAccount == null)
                    mBookedByAccount = NewAccount;
                // An empty list makes every total below come out as 0.
                if (mTransDispInfo == null)
                    mTransDispInfo = new List<BrameviaTransaction.sTransDispInfo>();
                if (mReses == null)
                    mReses = new List<BrameviaReservation>();
                // Because an empty list is put in place, mTrans is never null below, so the
                // Invoice_TotalPayments and InvoiceGratuity loops always run.
                if (mTrans == null)
                    mTrans = new List<BrameviaTransaction>();


                // Stays null when the reservation's contact is the addressee. The ContactText
                // values below read it only when the two IDs differ.
                SdlContact resCont = null;
                bool guestAdded = false;
                // When the addressee is not the reservation's own contact and has no ID, the
                // reservation contact fills the Guest fields instead. guestAdded stops mContact
                // from filling Guest a second time.
                if (mRes.ContactID != mContact.ContactID)
                {
                    // getContact returns the blank for an ID of 0 or less, so resCont is never
                    // null after this call.
                    resCont = getContact(mRes.ContactID);
                    if (mContact.ContactID <= 0)//use reservation contact
                    {
                        addContactDetails(resCont, "Guest");
                        guestAdded = true;
                    }
                }

                mergeValue = new mergeStruct();
                mergeValue.nameString = "ContactText1";
                // ContactText1 and ContactText2 are the venue's labels; the Value entries below
                // are the items chosen for them.
                mergeValue.valueObject = mActiveVenue.ContactText1 ;
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "ContactText2";
                mergeValue.valueObject = mActiveVenue.ContactText2 ;
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "ContactText1Value";
                // The contact text values come from the reservation contact whenever it differs
                // from the addressee, otherwise from the addressee.
                if (mRes.ContactID != mContact.ContactID)
                    mergeValue.valueObject = SdlCache.GetContactText1Name(resCont.ContactText1ID);
                else
                    mergeValue.valueObject = SdlCache.GetContactText1Name(mContact.ContactText1ID);

                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "ContactText2Value";
                if (mRes.ContactID != mContact.ContactID)
                    mergeValue.valueObject = SdlCache.GetContactText2Name(resCont.ContactText2ID);
                else
                    mergeValue.valueObject = SdlCache.GetContactText2Name(mContact.ContactText2ID);

                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "ESDTerminalID";
                // Read from the cached interface settings for every document, with or without an
                // invoice.
                mergeValue.valueObject = SdlCache.Interfaces.ESDTerminalID;
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "vVATRegNo";
                mergeValue.valueObject = mActiveVenue.VATRegNo;
                mVariables.Add(mergeValue);

                // Exactly one Guest set comes from this method: either the reservation contact
                // above or the addressee here.
                if (!guestAdded)
                    addContactDetails(mContact, "Guest");

                // A blank contact still produces a full set of fields, so the BookedByContact and
                // PayRespContact names always resolve.
                addContactDetails(mBookedByContact, "BookedByContact");
                addContactDetails(mPayRespContact, "PayRespContact");

                // Running counts for the group fields below; each starts at zero on every call.
                int conferences = 0;
                int conferencesAdults = 0;
                int conferencesChildren1 = 0;
                int conferencesChildren2 = 0;
                int conferencesChildren3 = 0;
                int childrenCount = 0;
                string chosenAgreement = "";

                //Loading invoice level info - if any
                if (pInvoiceID > 0)
                {
                    // LoadInvoice() creates the invoice object, and LoadInvoice1 fills it by
                    // reference for pInvoiceID.
                    BrameviaInvoice tbl = SdlDB.DBServer.LoadInvoice();
                    SdlDB.DBServer.LoadInvoice1(ref tbl, pInvoiceID);

                    mergeValue = new mergeStruct();
                    mergeValue.nameString = "BuyerAddress";
                    mergeValue.valueObject = tbl.BuyerAddress;
                    mVariables.Add(mergeValue);

                    mergeValue = new mergeStruct();
                    mergeValue.nameString = "BuyerLPONumber";
                    mergeValue.valueObject = tbl.BuyerLPONumber;
                    mVariables.Add(mergeValue);

                    mergeValue = new mergeStruct();
                    mergeValue.nameString = "BuyerRegName";
                    mergeValue.valueObject = tbl.BuyerRegName;
                    mVariables.Add(mergeValue);

                    mergeValue = new mergeStruct();
                    mergeValue.nameString = "BuyerTaxAccName";
                    mergeValue.valueObject = tbl.BuyerTaxAccName;
                    mVariables.Add(mergeValue);

                    mergeValue = new mergeStruct();
                    mergeValue.nameString = "BuyerTPIN";
                    mergeValue.valueObject = tbl.BuyerTPIN;
                    mVariables.Add(mergeValue);

                    mergeValue = new mergeStruct();
                    mergeValue.nameString = "InvoiceIssueDate";
                    // The issue and created dates are added in short and long forms; only the long
                    // forms include the day name.
                    mergeValue.valueObject = tbl.IssueDate.ToString("dd/MM/yyyy");
                    mVariables.Add(mergeValue);

                    mergeValue = new mergeStruct();
                    mergeValue.nameString = "InvoiceCreatedDate";
                    mergeValue.valueObject = tbl.DateCreated.ToString("dd/MM/yyyy");
                    mVariables.Add(mergeValue);

                    mergeValue = new mergeStruct();
                    mergeValue.nameString = "InvoiceIssue_DateLong";
                    mergeValue.valueObject = tbl.IssueDate.ToString("dddd dd MMMM yyyy");
                    mVariables.Add(mergeValue);

                    mergeValue = new mergeStruct();
                    mergeValue.nameString = "InvoiceCreated_DateLong";
                    mergeValue.valueObject = tbl.DateCreated.ToString("dddd dd MMMM yyyy");
                    mVariables.Add(mergeValue);

                    mergeValue = new mergeStruct();
                    mergeValue.nameString = "vDate";
                    // With an invoice, vDate is the invoice's issue date; without one, it is
                    // today.
                    mergeValue.valueObject = tbl.IssueDate.ToString("dddd dd MMMM yyyy");
                    mVariables.Add(mergeValue);

                    mergeValue = new mergeStruct();
                    mergeValue.nameString = "ESDInvoiceCode";
                    // The ESD and fiscal codes are printed as stored on the invoice.
                    mergeValue.valueObject = tbl.ESDInvoiceCode;
                    mVariables.Add(mergeValue);

                    mergeValue = new mergeStruct();
                    mergeValue.nameString = "ESDInvoiceNumber";
                    mergeValue.valueObject = tbl.ESDInvoiceNumber;
                    mVariables.Add(mergeValue);

                    mergeValue = new mergeStruct();
                    mergeValue.nameString = "FiscalCode";
                    mergeValue.valueObject = tbl.FiscalCode;
                    mVariables.Add(mergeValue);

                    // The image is stored as the value itself, not as text. A missing code gives
                    // an empty string.
                    SdlImage img = SdlDB.DBServer.GetESDQRCode(tbl.ESDVerificationCode);
                    mergeValue = new mergeStruct();
                    mergeValue.nameString = "ESDQRCode";
                    if (img == null)
                        mergeValue.valueObject = string.Empty;
                    else
                        mergeValue.valueObject = img.Image;
                    mVariables.Add(mergeValue);
                }
                else
                {
                    mergeValue = new mergeStruct();
                    mergeValue.nameString = "vDate";
                    // With no invoice, every invoice date field shows today, and no buyer or ESD
                    // fields are added.
                    mergeValue.valueObject = DateTime.Now.ToString("dddd dd MMMM yyyy");
                    mVariables.Add(mergeValue);

                    mergeValue = new mergeStruct();
                    mergeValue.nameString = "InvoiceIssueDate";
                    mergeValue.valueObject = DateTime.Now.ToString("dd/MM/yyyy");
                    mVariables.Add(mergeValue);

                    mergeValue = new mergeStruct();
                    mergeValue.nameString = "InvoiceCreatedDate";
                    mergeValue.valueObject = DateTime.Now.ToString("dd/MM/yyyy");
                    mVariables.Add(mergeValue);

                    mergeValue = new mergeStruct();
                    mergeValue.nameString = "InvoiceIssue_DateLong";
                    mergeValue.valueObject = DateTime.Now.ToString("dddd dd MMMM yyyy");
                    mVariables.Add(mergeValue);

                    mergeValue = new mergeStruct();
                    mergeValue.nameString = "InvoiceCreated_DateLong";
                    mergeValue.valueObject = DateTime.Now.ToString("dddd dd MMMM yyyy");
                    mVariables.Add(mergeValue);
                }

                mergeValue = new mergeStruct();
                mergeValue.nameString = "ConferenceName";
                // ConferenceName is the group name under another field name.
                mergeValue.valueObject = mRes.GroupName;
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "VM_cel";
                // The VM_ fields are filled for every document from the addressee and the
                // reservation.
                mergeValue.valueObject = mContact.TelNumberCell;
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "VM_comment";
                // Carriage returns are removed, so line breaks become single newlines. Remarks
                // must not be null.
                mergeValue.valueObject = mRes.Remarks.Replace("\r", "");
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "VM_company";
                // The booked-by account's name, or the blank account's name when no account is
                // linked.
                mergeValue.valueObject = mBookedByAccount.name;
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "VM_contact";
                mergeValue.valueObject = SdlCache.DisplayName(mContact);
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "VM_cord";
                // The coordinator is the user running the program.
                mergeValue.valueObject = SdlCache.DisplayName(SdlCache.ActiveUser.UserID);
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "VM_edate";
                // Day, month name and year, without the day name.
                mergeValue.valueObject = mRes.DateDeparture.ToString("dd MMMM yyyy");
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "VM_eml";
                mergeValue.valueObject = "";
                if (mContact.EmailAddress != null)
                    mergeValue.valueObject = mContact.EmailAddress;
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "VM_fax";
                mergeValue.valueObject = mContact.FaxNumberHome;
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "VM_ftype";
                mergeValue.valueObject = SdlDB.DBServer.GetConferenceTypeName(mRes.ConferenceTypeID);
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "VM_func";
                mergeValue.valueObject = mRes.DateArrival.ToString("dd MMMM yyyy");
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "VM_pax";
                // Counts adults only; no children are included.
                mergeValue.valueObject = mRes.Adults;
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "VM_pco";
                // Always empty.
                mergeValue.valueObject = "";
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "VM_refno";
                mergeValue.valueObject = mRes.ConfResID;
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "VM_tel";
                // The home telephone number, while VM_cel above is the cell number.
                mergeValue.valueObject = mContact.TelNumberHome;
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "UnallocatedPayments";
                // These statement values put the symbol in front of the formatted number, which
                // gives the same output as the symbol-in-format style used elsewhere.
                mergeValue.valueObject = SdlCache.ActiveVenueCurrencySymbol + pUnAllocated.ToString("##,###0.00");
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "Days7Total";
                // Each aging bucket is printed from its argument. Every caller except
                // LoadStatementVariables passes zero, so these fields print as the symbol and
                // 0.00.
                mergeValue.valueObject = SdlCache.ActiveVenueCurrencySymbol + pDays7Total.ToString("##,###0.00");
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "Days14Total";
                mergeValue.valueObject = SdlCache.ActiveVenueCurrencySymbol + pDays14Total.ToString("##,###0.00");
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "Days21Total";
                mergeValue.valueObject = SdlCache.ActiveVenueCurrencySymbol + pDays21Total.ToString("##,###0.00");
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "Days28Total";
                mergeValue.valueObject = SdlCache.ActiveVenueCurrencySymbol + pDays28Total.ToString("##,###0.00");
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "Days30Total";
                mergeValue.valueObject = SdlCache.ActiveVenueCurrencySymbol + pDays30Total.ToString("##,###0.00");
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "Days60Total";
                mergeValue.valueObject = SdlCache.ActiveVenueCurrencySymbol + pDays60Total.ToString("##,###0.00");
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "Days90Total";
                mergeValue.valueObject = SdlCache.ActiveVenueCurrencySymbol + pDays90Total.ToString("##,###0.00");
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "Days30Less";
                mergeValue.valueObject = SdlCache.ActiveVenueCurrencySymbol + pDays30Less.ToString("##,###0.00");
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "Days28Plus";
                mergeValue.valueObject = SdlCache.ActiveVenueCurrencySymbol + pDays28Plus.ToString("##,###0.00");
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "CurrentTotal";
                mergeValue.valueObject = SdlCache.ActiveVenueCurrencySymbol + pCurrentTotal.ToString("##,###0.00");
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "TotalDue";
                // TotalDue prints pBalance.
                mergeValue.valueObject = SdlCache.ActiveVenueCurrencySymbol + pBalance.ToString("##,###0.00");
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "InvoiceNo";
                // With no invoice, InvoiceNo is empty rather than -1 or 0.
                mergeValue.valueObject = pInvoiceID > 0 ? pInvoiceID.ToString() : "";
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "InvoiceTotal";

                decimal invTotal = 0;
                decimal invTaxTotal = 0;
                if (mTransDispInfo != null)
                {
                    foreach (BrameviaTransaction.sTransDispInfo ti in mTransDispInfo)
                    {
                        // Every line counts toward the invoice total and its tax, whatever its
                        // kind.
                        invTotal += ti.mAmount;
                        invTaxTotal += ti.mTax;
                    }
                }

                // The invoice totals are empty strings unless an invoice ID was given, so pro
                // formas and quotes print no invoice figures.
                mergeValue.valueObject = pInvoiceID > 0 ? SdlCache.ActiveVenueCurrencySymbol + invTotal.ToString("##,###0.00") : "";
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "Invoice_TotalCharges";
                decimal iChargeTotalAvail = 0;
                if (mTransDispInfo != null)
                {
                    foreach (BrameviaTransaction.sTransDispInfo ti in mTransDispInfo)
                    {
                        // Counts product, levy and package lines, plus lines that carry no
                        // product, levy, expense or payment ID at all; payment and expense lines
                        // are left out.
                        if ((ti.mProductID > 0 || ti.mLevyID > 0) || ti.mPackageID > 0)
                        {
                            // Trace: a product line of 100, a payment line of -100 and a line with
                            // no IDs of 20 give 120.
                            iChargeTotalAvail += ti.mAmount;
                        }
                        else if (ti.mProductID <= 0 && ti.mLevyID <= 0 && ti.mExpenseTypeID <= 0 && ti.mPaymentTypeID <= 0)
                        {
                            iChargeTotalAvail += ti.mAmount;
                        }
                    }
                }

                mergeValue.valueObject = pInvoiceID > 0 ? SdlCache.ActiveVenueCurrencySymbol + iChargeTotalAvail.ToString("##,###0.00") : "";
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "InvoiceTaxTotal";
                // The symbol sits inside the pattern here, while InvoiceTotal above puts it in
                // front of the number. Both print the same for positive amounts. For -5 with R,
                // InvoiceTotal's style gives R-5.00 and this one gives -R5.00.
                mergeValue.valueObject = pInvoiceID > 0 ? invTaxTotal.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00") : "";
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "InvoiceExclTotal";
                // Invoice total excluding tax, e.g. total 1150 and tax 150 give 1000.
                decimal davil = (invTotal - invTaxTotal);
                mergeValue.valueObject = pInvoiceID > 0 ? davil.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00") : "";
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "Invoice_TotalPayments";
                decimal iTotalPay = 0;
                if (mTrans != null)
                {
                    foreach (BrameviaTransaction.sTransDispInfo ti in mTransDispInfo)
                    {
                        // Payment lines only. Unlike the conference Invoice_TotalPayments,
                        // expenses are not included here.
                        if (ti.mPaymentTypeID > 0)
                        {
                            iTotalPay += ti.mAmount;
                        }
                    }
                }

                mergeValue.valueObject = pInvoiceID > 0 ? iTotalPay.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00") : "";
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "InvoiceGratuity";
                decimal iGratTotalAvail = 0;
                if (mTrans != null)
                {
                    foreach (BrameviaTransaction.sTransDispInfo ti in mTransDispInfo)
                    {
                        // Only expense lines of this one type ID are counted as gratuity.
                        if (ti.mExpenseTypeID == 26)
                            iGratTotalAvail += ti.mAmount;
                    }
                }

                // Blank unless an invoice ID was passed, like the other invoice totals.
                mergeValue.valueObject = pInvoiceID > 0 ? iGratTotalAvail.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00") : "";
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "ProFormaReference";
                // With no reference passed in, the reservation number is used when there is a real
                // reservation.
                mergeValue.valueObject = (String.IsNullOrEmpty(pReference) && mRes.ReservationID > 0) ? mRes.ReservationID.ToString() : pReference;
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "ProductDescription";
                // The product fields below all take the reservation's ProductID.
                mergeValue.valueObject = SdlCache.GetProductDescription(mRes.ProductID);
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "ProductInternetDescription";
                // The type is found through the product's type ID. A null type prints an empty
                // internet description.
                BrameviaProductType pt = SdlCache.GetProductType(SdlCache.GetProductTypeID(mRes.ProductID));
                if (pt == null)
                    mergeValue.valueObject = "";
                else
                    mergeValue.valueObject = pt.InternetDescription;
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "ProductType";
                mergeValue.valueObject = SdlCache.GetProductTypeNameFromProductID(mRes.ProductID);
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "ProductName";
                mergeValue.valueObject = SdlCache.GetProductName(mRes.ProductID);
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "BookedByAgentAccountNumber";
                // The booked-by agent fields come from the account loaded through OtherAccID, or
                // from the blank account when there is none.
                mergeValue.valueObject = mBookedByAccount == null ? "" : mBookedByAccount.AccountNumber;
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "BookedByAgentRegNumber";
                mergeValue.valueObject = mBookedByAccount == null ? "" : mBookedByAccount.companyRegNumber;
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "BookedByAgentAddressCity";
                mergeValue.valueObject = mBookedByAccount == null ? "" : mBookedByAccount.AddressPostalCity;
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "BookedByAgentAddressCode";
                mergeValue.valueObject = mBookedByAccount == null ? "" : mBookedByAccount.AddressPostalCode;
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "BookedByAgentAddressProvince";
                mergeValue.valueObject = mBookedByAccount == null ? "" : mBookedByAccount.AddressPostalProv;
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "BookedByAgentAddressCountry";
                mergeValue.valueObject = mBookedByAccount == null ? "" : mBookedByAccount.AddressPostalCntry;
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "BookedByAgentAddress";
                mergeValue.valueObject = mBookedByAccount == null ? "" : mBookedByAccount.AddressPostalAddress;
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "BookedByAgentEmail";
                mergeValue.valueObject = mBookedByAccount == null ? "" : mBookedByAccount.emailAddress;
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "BookedByAgentFax";
                mergeValue.valueObject = mBookedByAccount == null ? "" : mBookedByAccount.faxNo;
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "BookedByAgentCell";
                mergeValue.valueObject = mBookedByAccount == null ? "" : mBookedByAccount.cellNo;
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "BookedByAgentName";
                // The only BookedByAgent field read without a null test; mBookedByAccount is
                // always set by this point, so the others' tests are always false.
                mergeValue.valueObject = mBookedByAccount.name;
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "BookedByAgentTel";
                mergeValue.valueObject = mBookedByAccount == null ? "" : mBookedByAccount.telNo;
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "BookedByAgentContactName";
                // The booked-by contact's name is looked up by ID again rather than taken from
                // mBookedByContact.
                if (mRes.BookedByContactID > 0)
                    mergeValue.valueObject = SdlDB.DBServer.GetContactTitleNameSurname(mRes.BookedByContactID);
                else
                    mergeValue.valueObject = "";
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "BookedByAgentVatNumber";
                mergeValue.valueObject = mBookedByAccount == null ? "" : mBookedByAccount.VATRegNumber;
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "BusSource";
                // The business source is the referral name.
                mergeValue.valueObject = SdlCache.GetReferalName(mRes.ReferalID);
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "30DaysPriorArrivalDateShort";
                // These date fields read mRes before this method's own getArrivalDepartNights call
                // and vAdults loop. Widening further down reaches only vArrival, vDeparture and
                // vNights. After LoadVer6WordVariables the dates here are already widened.
                mergeValue.valueObject = mRes.DateArrival.Date.AddDays(-30).ToString("dd/MM/yyyy");
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "DateArrivalLong";
                mergeValue.valueObject = mRes.DateArrival.ToString("dddd dd MMMM yyyy");
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "DateArrivalShort";
                // The short forms use day, month, year order.
                mergeValue.valueObject = mRes.DateArrival.ToString("dd/MM/yyyy");
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "DateCreatedLong";
                mergeValue.valueObject = mRes.DateCreated.ToString("dddd dd MMMM yyyy");
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "DateCreatedShort";
                mergeValue.valueObject = mRes.DateCreated.ToString("dd/MM/yyyy");
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "DateDepartureShort";
                mergeValue.valueObject = mRes.DateDeparture.ToString("dd/MM/yyyy");
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "DateDepartureLong";
                mergeValue.valueObject = mRes.DateDeparture.Date.ToString("dddd dd MMMM yyyy");
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "DateDepositShort";
                mergeValue.valueObject = mRes.DepositDate.ToString("dd/MM/yyyy");
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "DateDepositLong";
                mergeValue.valueObject = mRes.DepositDate.ToString("dddd dd MMMM yyyy");
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "DayCreated";
                // The value is a DayOfWeek, not text. Its ToString gives the enum name, such as
                // Friday, whatever the culture, unlike the day names in the long date formats.
                mergeValue.valueObject = mRes.DateCreated.DayOfWeek;
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "DayArrival";
                mergeValue.valueObject = mRes.DateArrival.DayOfWeek;
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "DayDeparture";
                mergeValue.valueObject = mRes.DateDeparture.DayOfWeek;
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "DayDeposit";
                mergeValue.valueObject = mRes.DepositDate.DayOfWeek;
                mVariables.Add(mergeValue);
                
                mergeValue = new mergeStruct();
                mergeValue.nameString = "FolioNumber";
                // The reservation ID as an int; -1 prints blank through the setter.
                mergeValue.valueObject = mRes.ReservationID;
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "GroupAdults";
                if (mReses != null && mReses.Count > 0)
                {
                    // Only reservations that are not conferences are counted as group adults;
                    // GroupPax adds all children to this outside Conference Manager.
                    List<BrameviaReservation> gr = mReses.Where<BrameviaReservation>(Res => Res.IsConference != true).ToList();
                    if (gr != null && gr.Count > 0)
                    {
                        foreach (BrameviaReservation res in gr)
                        {
                            conferencesAdults += res.Adults;
                        }
                    }
                }
                // Adults of non-conference reservations only, e.g. rows of 2 and 3 and a
                // conference row of 40 give 5.
                mergeValue.valueObject = conferencesAdults;
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "GroupFolio_Number";
                if (SdlDB.CurrentApp == Enums.ApplicationName.ConferenceManager)
                    mergeValue.valueObject = mRes.ConfResID;
                else
                    mergeValue.valueObject = mRes.GroupReservationFolio;
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "GroupProduct_Types";
                string GroupProductTypes = "";
                if (mReses != null && mReses.Count > 0)
                {
                    if (SdlDB.CurrentApp == Enums.ApplicationName.ConferenceManager)
                    {
                        // Conference Manager removes the first three characters of the
                        // product-type text; this relies on GetGroupProductTypes returning at
                        // least three characters.
                        GroupProductTypes = GroupProductTypes + SdlCache.GetGroupProductTypes(mReses);
                        GroupProductTypes = GroupProductTypes.Substring(3);
                        mergeValue.valueObject = GroupProductTypes;
                    }
                    else
                        mergeValue.valueObject = SdlCache.GetGroupProductTypes(mReses);
                }

                // With no group list no value is assigned, so GroupProduct_Types is added holding
                // null.
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "GroupProduct_Names";
                string GroupProductNames = "";
                if (mReses != null && mReses.Count > 0)
                {
                    foreach (BrameviaReservation resa in mReses)
                    {
                        GroupProductNames = GroupProductNames + "\n" + SdlCache.GetProductName(resa.ProductID);
                    }
                    // Removes the leading newline, as in the other product-name joins.
                    GroupProductNames = GroupProductNames.Substring(1);
                }
                mergeValue.valueObject = GroupProductNames;
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "GroupProduct_Descriptions";
                string GroupProductDescriptions = "";
                if (mReses != null && mReses.Count > 0)
                {
                    foreach (BrameviaReservation resa in mReses)
                    {
                        GroupProductDescriptions = GroupProductDescriptions + "\n" + SdlCache.GetProductDescription(resa.ProductID);
                    }
                    GroupProductDescriptions = GroupProductDescriptions.Substring(1);
                }
                mergeValue.valueObject = GroupProductDescriptions;
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "GroupMasterFolio_Number";
                if (SdlDB.CurrentApp == Enums.ApplicationName.ConferenceManager)
                    mergeValue.valueObject = mRes.ConfResID;
                else
                    mergeValue.valueObject = mRes.GroupReservationFolio;
                mVariables.Add(mergeValue);

                // Conference Manager reads the balances stored on the reservation; other
                // applications work out balances across the whole group folio.
                if (SdlDB.CurrentApp == Enums.ApplicationName.ConferenceManager)
                {
                    mergeValue = new mergeStruct();
                    mergeValue.nameString = "GroupGuestBalance";
                    // Conference Manager reads BalanceGuest and BalanceCompany straight off the
                    // reservation.
                    mergeValue.valueObject = mRes.BalanceGuest.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00");
                    mVariables.Add(mergeValue);

                    mergeValue = new mergeStruct();
                    mergeValue.nameString = "GroupCompBalance";
                    mergeValue.valueObject = mRes.BalanceCompany.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00");
                    mVariables.Add(mergeValue);

                    mergeValue = new mergeStruct();
                    mergeValue.nameString = "GroupBalance";
                    // The sum of the two stored balances, e.g. company 200 and guest 50 give 250.
                    mergeValue.valueObject = (mRes.BalanceCompany + mRes.BalanceGuest).ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00");
                    mVariables.Add(mergeValue);
                }
                else
                {
                    mergeValue = new mergeStruct();
                    mergeValue.nameString = "GroupGuestBalance";
                    // Calculated for the group folio ID, even when that ID is 0 or less for a
                    // single reservation.
                    mergeValue.valueObject = SdlDB.DBServer.CalculateBalanceGuestOnGroup(mRes.GroupReservationFolio).ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00");
                    mVariables.Add(mergeValue);

                    mergeValue = new mergeStruct();
                    mergeValue.nameString = "GroupCompBalance";
                    mergeValue.valueObject = SdlDB.DBServer.CalculateBalanceCompanyOnGroup(mRes.GroupReservationFolio).ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00");
                    mVariables.Add(mergeValue);

                    mergeValue = new mergeStruct();
                    mergeValue.nameString = "GroupBalance";
                    mergeValue.valueObject = SdlDB.DBServer.CalculateBalanceOnGroup(mRes.GroupReservationFolio).ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00");
                    mVariables.Add(mergeValue);
                }

                mergeValue = new mergeStruct();
                mergeValue.nameString = "GroupName";
                mergeValue.valueObject = mRes.GroupName;
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "GroupProducts";
                if (mReses != null && mReses.Count > 0)
                {
                    if (SdlDB.CurrentApp == Enums.ApplicationName.ConferenceManager)
                        conferences = mReses.Count - 1;
                    else
                        conferences = mReses.Count;
                }

                mergeValue.valueObject = conferences;
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "GroupChildren";
                if (mReses != null && mReses.Count > 0)
                {
                    foreach (BrameviaReservation res in mReses)
                    {
                        // All children in the group, whether or not their reservation is a
                        // conference.
                        childrenCount = childrenCount + res.Child1 + res.Child2 + res.Child3;
                    }
                }
                mergeValue.valueObject = childrenCount;
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "GroupChild1";
                if (mReses != null && mReses.Count > 0)
                {
                    foreach (BrameviaReservation res in mReses)
                    {
                        conferencesChildren1 = conferencesChildren1 + res.Child1;
                    }
                }
                mergeValue.valueObject = conferencesChildren1;
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "GroupChild2";
                if (mReses != null && mReses.Count > 0)
                {
                    foreach (BrameviaReservation res in mReses)
                    {
                        conferencesChildren2 = conferencesChildren2 + res.Child2;
                    }
                }
                mergeValue.valueObject = conferencesChildren2;
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "GroupChild3";
                if (mReses != null && mReses.Count > 0)
                {
                    foreach (BrameviaReservation res in mReses)
                    {
                        conferencesChildren3 = conferencesChildren3 + res.Child3;
                    }
                }
                mergeValue.valueObject = conferencesChildren3;
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "GroupPax";
                // Conference Manager prints this reservation's adults. Elsewhere the value is
                // non-conference adults plus all children, e.g. 5 adults and 3 children give 8.
                if (SdlDB.CurrentApp == Enums.ApplicationName.ConferenceManager)
                    mergeValue.valueObject = mRes.Adults;
                else
                    mergeValue.valueObject = conferencesAdults + childrenCount;
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "OutstandingDeposit";
                // The deposit amount with the venue symbol. The same name is added again further
                // down with the same value.
                mergeValue.valueObject = mRes.DepositAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00");
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "RateName";
                if (SdlCache.RateNames != null)
                {
                    if (SdlCache.RateNames != null)
                    {
                        // Takes the first rate name with the reservation's RateNameID. No match
                        // leaves RateName empty.
                        foreach (BrameviaRateName rt in SdlCache.RateNames)
                        {
                            if (rt.RateNameID == mRes.RateNameID)
                            {
                                chosenAgreement = rt.Name;
                                break;
                            }
                        }
                    }
                }
                mergeValue.valueObject = chosenAgreement;
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "Remarks";
                mergeValue.valueObject = mRes.Remarks.Replace("\r", "");
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "UserName";
                // The name of the user running the program, first and last name joined by a space.
                mergeValue.valueObject = SdlCache.ActiveUser.Firstname + " " + SdlCache.ActiveUser.Lastname;
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "ReservationAdults";
                mergeValue.valueObject = mRes.Adults;
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "ReservationChild1";
                mergeValue.valueObject = mRes.Child1;
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "ReservationChild2";
                mergeValue.valueObject = mRes.Child2;
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "ReservationChild3";
                mergeValue.valueObject = mRes.Child3;
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "TotalChildren";
                // The sum of the three child categories for this reservation alone.
                mergeValue.valueObject = (mRes.Child1 + mRes.Child2 + mRes.Child3);
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "ReservationNights";
                // Whole days between the date-times, so a stay ending earlier in the day than it
                // began counts one night fewer. getArrivalDepartNights counts on dates only.
                mergeValue.valueObject = (mRes.DateDeparture - mRes.DateArrival).Days;
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "ReservationBalance";
                // The reservation balance, company plus guest.
                mergeValue.valueObject = (mRes.BalanceCompany + mRes.BalanceGuest).ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00");
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "ReservationPax";
                // E.g. 2 adults and children of 1, 0 and 1 give 4.
                mergeValue.valueObject = (mRes.Adults + mRes.Child1 + mRes.Child2 +
                    mRes.Child3);
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "ReservationGuestBalance";
                mergeValue.valueObject = mRes.BalanceGuest.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00");
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "ReservationCompBalance";
                mergeValue.valueObject = mRes.BalanceCompany.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00");
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "ReservationRatePerNight";

                decimal resTotal = 0;
                if (mTransDispInfo != null)
                {
                    foreach (BrameviaTransaction.sTransDispInfo tdi in mTransDispInfo)
                    {
                        // Rate per night uses only package and accommodation lines, divided by the
                        // number of nights. Stays of zero or fewer nights are divided by 1, so a
                        // day visit shows the full amount.
                        if (SdlDB.DBServer.IsPackage(tdi.mPackageID) || (tdi.mProductID > 0 && SdlCache.IsAccommodation(tdi.mProductID)))
                        {
                            resTotal += tdi.mAmount;
                        }
                    }
                }

                int days = (mRes.DateDeparture - mRes.DateArrival).Days;
                if (!(days > 0))
                    days = 1;
                // E.g. 900 over 3 nights gives 300.00, and a day visit with 900 gives 900.00.
                mergeValue.valueObject = (resTotal / days).ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00");
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "ReservationStatus";
                // Read straight off GetReservationStatus' result, as in LoadVer6WordVariables.
                mergeValue.valueObject = SdlCache.GetReservationStatus(mRes.ReservationStatusID).Description;
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "ReservationTotalChargesExcl";
                // Charges including tax minus the tax on those charges.
                mergeValue.valueObject = (SdlDB.DBServer.CalculateChargesOnReservation(mRes.ReservationID, true) - SdlDB.DBServer.CalculateTaxOnCharges(mRes.ReservationID, true)).ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00");
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "ReservationTotalCharges";
                // Charges including tax. Every Calculate call in this method passes the same true
                // as its second argument.
                mergeValue.valueObject = SdlDB.DBServer.CalculateChargesOnReservation(mRes.ReservationID, true).ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00");
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "ReservationTotalPayments";
                mergeValue.valueObject = SdlDB.DBServer.CalculatePaymentsOnReservation(mRes.ReservationID, true, false).ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00");
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "ReservationTotalExpenses";
                mergeValue.valueObject = SdlDB.DBServer.CalculateExpensesOnReservation(mRes.ReservationID, true).ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00");
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "ReservationTotalExpensePayments";
                // Expenses plus payments, each with its tax removed.
                mergeValue.valueObject = (SdlDB.DBServer.CalculateExpensesOnReservation(mRes.ReservationID, true) + SdlDB.DBServer.CalculatePaymentsOnReservation(mRes.ReservationID, true, false) - SdlDB.DBServer.CalculateTaxOnPayments(mRes.ReservationID, true) - SdlDB.DBServer.CalculateTaxOnExpenses(mRes.ReservationID, true)).ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00");
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "ReservationTotalExpenseCharges";
                // Expenses plus charges, each with its tax removed. For example, expenses of 20
                // with no tax and charges of 115 with tax of 15 give 120.
                mergeValue.valueObject = (SdlDB.DBServer.CalculateExpensesOnReservation(mRes.ReservationID, true) + SdlDB.DBServer.CalculateChargesOnReservation(mRes.ReservationID, true) - SdlDB.DBServer.CalculateTaxOnCharges(mRes.ReservationID, true) - SdlDB.DBServer.CalculateTaxOnExpenses(mRes.ReservationID, true)).ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00");
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "ReservationTotalExpense_ChargesInc";
                // The same sum with tax included.
                mergeValue.valueObject = (SdlDB.DBServer.CalculateExpensesOnReservation(mRes.ReservationID, true) + SdlDB.DBServer.CalculateChargesOnReservation(mRes.ReservationID, true)).ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00");
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "ReservationTotalTaxCharges";
                mergeValue.valueObject = SdlDB.DBServer.CalculateTaxOnCharges(mRes.ReservationID, true).ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00");
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "ReservationTotalTaxPayments";
                mergeValue.valueObject = SdlDB.DBServer.CalculateTaxOnPayments(mRes.ReservationID, true).ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00");
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "ReservationTotalTaxExpenses";
                mergeValue.valueObject = SdlDB.DBServer.CalculateTaxOnExpenses(mRes.ReservationID, true).ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00");
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "ReservationTotalTax";
                // The tax on the whole reservation, from a single CalculateTaxOnReservation call.
                mergeValue.valueObject = SdlDB.DBServer.CalculateTaxOnReservation(mRes.ReservationID, true).ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00");
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "TimeArrival";
                // Arrival and departure times are printed as stored on the reservation.
                mergeValue.valueObject = mRes.ETA;
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "TimeDeparture";
                mergeValue.valueObject = mRes.ETD;
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "VoucherNumber";
                mergeValue.valueObject = mRes.Voucher;
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "CurrentDateLong";
                // Today's date, added after any earlier CurrentDateLong and CurrentDateShort
                // entries.
                mergeValue.valueObject = DateTime.Now.ToString("dddd dd MMMM yyyy");
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "CurrentDateShort";
                mergeValue.valueObject = DateTime.Now.ToString("dd/MM/yyyy");
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "VC_aname";
                // Each venue bank field falls back to an empty string when it is null or empty.
                mergeValue.valueObject = string.IsNullOrEmpty(mActiveVenue.BankAccountHolder) ? "" : mActiveVenue.BankAccountHolder;
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "VC_ano";
                mergeValue.valueObject = "";
                if (!string.IsNullOrEmpty(mActiveVenue.BankAccountNumber))
                    mergeValue.valueObject = mActiveVenue.BankAccountNumber;
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "VC_taxno";
                mergeValue.valueObject = "";
                if (!string.IsNullOrEmpty(mActiveVenue.VATRegNo))
                    mergeValue.valueObject = mActiveVenue.VATRegNo;
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "VC_bank";
                mergeValue.valueObject = "";
                if (!string.IsNullOrEmpty(mActiveVenue.BankName))
                    mergeValue.valueObject = mActiveVenue.BankName;
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "VC_bcode";
                mergeValue.valueObject = "";
                if (!string.IsNullOrEmpty(mActiveVenue.BankBranchCode))
                    mergeValue.valueObject = mActiveVenue.BankBranchCode;
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "VC_branch";
                mergeValue.valueObject = "";
                if (!string.IsNullOrEmpty(mActiveVenue.BankBranchName))
                    mergeValue.valueObject = mActiveVenue.BankBranchName;
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "VC_fax";
                mergeValue.valueObject = "";
                // Only a null fax is replaced; an empty one is already empty.
                if (mActiveVenue.TelFax != null)
                    mergeValue.valueObject = mActiveVenue.TelFax;
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "VC_regname";
                // The venue name from the cache, not from mActiveVenue.
                mergeValue.valueObject = SdlCache.ActiveVenueName;
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "VS_date";
                mergeValue.valueObject = DateTime.Now.ToString("dd MMMM yyyy");
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "VS_sevendate";
                // Seven days after today, e.g. the 3rd gives the 10th.
                mergeValue.valueObject = DateTime.Now.AddDays(7).ToString("dd MMMM yyyy");
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "ResponsibleAgentVatNumber";
                // The account passed in by the caller (mAcc) comes first, and the reservation's
                // agent account fills in where mAcc has an empty field. A null field on mAcc is
                // not equal to "", so it is passed through as null.
                if (mAcc != null && mAcc.VATRegNumber != "")
                    mergeValue.valueObject = mAcc.VATRegNumber;
                else if (mResponsibleAccount != null && mResponsibleAccount.VATRegNumber != "")
                    mergeValue.valueObject = mResponsibleAccount.VATRegNumber;
                else
                    mergeValue.valueObject = "";
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "ResponsibleAgentRegNumber";
                // Each ResponsibleAgent field chooses between mAcc and mResponsibleAccount on its
                // own, so one document can mix fields from the two accounts.
                if (mAcc != null && mAcc.companyRegNumber != "")
                    mergeValue.valueObject = mAcc.companyRegNumber;
                else if (mResponsibleAccount != null && mResponsibleAccount.companyRegNumber != "")
                    mergeValue.valueObject = mResponsibleAccount.companyRegNumber;
                else
                    mergeValue.valueObject = "";
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "ResponsibleAgentAddressCity";
                if (mAcc != null && mAcc.AddressPostalCity != "")
                    mergeValue.valueObject = mAcc.AddressPostalCity;
                else if (mResponsibleAccount != null && mResponsibleAccount.AddressPostalCity != "")
                    mergeValue.valueObject = mResponsibleAccount.AddressPostalCity;
                else
                    mergeValue.valueObject = "";
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "ResponsibleAgentAddressCode";
                if (mAcc != null && mAcc.AddressPostalCode != "")
                    mergeValue.valueObject = mAcc.AddressPostalCode;
                else if (mResponsibleAccount != null && mResponsibleAccount.AddressPostalCode != "")
                    mergeValue.valueObject = mResponsibleAccount.AddressPostalCode;
                else
                    mergeValue.valueObject = "";
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "ResponsibleAgentAddressProvince";
                if (mAcc != null && mAcc.AddressPostalProv != "")
                    mergeValue.valueObject = mAcc.AddressPostalProv;
                else if (mResponsibleAccount != null && mResponsibleAccount.AddressPostalProv != "")
                    mergeValue.valueObject = mResponsibleAccount.AddressPostalProv;
                else
                    mergeValue.valueObject = "";
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "ResponsibleAgentAddressCountry";
                if (mAcc != null && mAcc.AddressPostalCntry != "")
                    mergeValue.valueObject = mAcc.AddressPostalCntry;
                else if (mResponsibleAccount != null && mResponsibleAccount.AddressPostalCntry != "")
                    mergeValue.valueObject = mResponsibleAccount.AddressPostalCntry;
                else
                    mergeValue.valueObject = "";
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "ResponsibleAgentAddress";
                if (mAcc != null && mAcc.AddressPostalAddress != "")
                    mergeValue.valueObject = mAcc.AddressPostalAddress;
                else if (mResponsibleAccount != null && mResponsibleAccount.AddressPostalAddress != "")
                    mergeValue.valueObject = mResponsibleAccount.AddressPostalAddress;
                else
                    mergeValue.valueObject = "";
                mVariables.Add(mergeValue);

                if (mAcc != null)
                {
                    mergeValue = new mergeStruct();
                    mergeValue.nameString = "ResponsibleAgentAccountNumber";
                    // When mAcc is set, the agent's account number is never used for this field.
                    if (mAcc.AccountNumber != "")
                        mergeValue.valueObject = mAcc.AccountNumber;
                    else
                        mergeValue.valueObject = "";
                    mVariables.Add(mergeValue);
                }
                else
                {
                    mergeValue = new mergeStruct();
                    mergeValue.nameString = "ResponsibleAgentAccountNumber";
                    // Without mAcc the agent's account number is used when it is not null;
                    // otherwise the value is left null.
                    if (mResponsibleAccount.AccountNumber != null)
                        mergeValue.valueObject = mResponsibleAccount.AccountNumber;
                    mVariables.Add(mergeValue);
                }

                mergeValue = new mergeStruct();
                mergeValue.nameString = "ResponsibleAgentTel";
                if (mAcc != null && mAcc.telNo != "")
                    mergeValue.valueObject = mAcc.telNo;
                else if (mResponsibleAccount != null && mResponsibleAccount.telNo != "")
                    mergeValue.valueObject = mResponsibleAccount.telNo;
                else
                    mergeValue.valueObject = "";
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "ResponsibleAgentCell";
                if (mAcc != null && mAcc.cellNo != "")
                    mergeValue.valueObject = mAcc.cellNo;
                else if (mResponsibleAccount != null && mResponsibleAccount.cellNo != "")
                    mergeValue.valueObject = mResponsibleAccount.cellNo;
                else
                    mergeValue.valueObject = "";
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "ResponsibleAgentEmail";
                if (mAcc != null && mAcc.emailAddress != "")
                    mergeValue.valueObject = mAcc.emailAddress;
                else if (mResponsibleAccount != null && mResponsibleAccount.emailAddress != "")
                    mergeValue.valueObject = mResponsibleAccount.emailAddress;
                else
                    mergeValue.valueObject = "";
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "ResponsibleAgentFax";
                if (mAcc != null && mAcc.faxNo != "")
                    mergeValue.valueObject = mAcc.faxNo;
                else if (mResponsibleAccount != null && mResponsibleAccount.faxNo != "")
                    mergeValue.valueObject = mResponsibleAccount.faxNo;
                else
                    mergeValue.valueObject = "";
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "ResponsibleAgentName";
                if (mAcc != null && mAcc.name != "")
                    mergeValue.valueObject = mAcc.name;
                else if (mResponsibleAccount != null && mResponsibleAccount.name != "")
                    mergeValue.valueObject = mResponsibleAccount.name;
                else
                    mergeValue.valueObject = "";
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "ResponsibleAgentContactName";
                // The contact name is shown only when the pay-responsible contact belongs to an
                // account.
                if (mPayRespContact.accountID > 0)
                    mergeValue.valueObject = SdlDB.DBServer.GetContactTitleNameSurname(mPayRespContact.ContactID);
                else
                    mergeValue.valueObject = "";
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "CreatedBy";
                // The same CreatedBy rule as in LoadVer6WordVariables.
                if (mRes.UserID > 0)
                    mergeValue.valueObject = SdlCache.DisplayName(mRes.UserID);
                else
                    mergeValue.valueObject = "";
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "OutstandingDeposit";
                mergeValue.valueObject = mRes.DepositAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00");
                mVariables.Add(mergeValue);

                string extraGuests = "";
                mergeValue = new mergeStruct();
                mergeValue.nameString = "ExtraGuests";
                if (mRes.Contacts != null)
                {
                    foreach (SdlContact guest in mRes.Contacts)
                    {
                        if (guest.ContactID != mRes.ContactID)
                            extraGuests += (string.IsNullOrEmpty(extraGuests) ? "" : "\n") + SdlCache.Search(guest.TitleID, SdlCache.LuLookupTitles.list) + " " + SdlCache.DisplayName(guest);
                    }
                }
                // E.g. contacts A (the main contact), B and C give B and C on two lines, each with
                // its title first.
                mergeValue.valueObject = extraGuests;
                mVariables.Add(mergeValue);

                string resDetails = "";
                mergeValue = new mergeStruct();
                mergeValue.nameString = "ResDetails";
                // Multi-reservation details are used only for a group folio. A list without a
                // folio falls back to this reservation alone.
                if (mReses != null && mReses.Count > 0 && mRes.GroupReservationFolio > 0)
                {
                    if (mReses != null && mReses.Count > 0)
                    {
                        foreach (BrameviaReservation res in mReses)
                        {
                            resDetails = resDetails + "\n\n" + getResInfo(res);
                        }
                        resDetails = resDetails.Substring(2);
                    }
                }
                else
                {
                    // With no group folio, only this reservation's block is used.
                    resDetails = resDetails + getResInfo(mRes);
                }
                mergeValue.valueObject = resDetails;
                mVariables.Add(mergeValue);

                string marketCat = "Unspecified";
                // LoadVer6WordVariables runs this reload too, so a Ver6 document loads the
                // accounts list twice.
                SdlCache.Accounts = SdlDB.DBServer.LoadAllAccounts();
                foreach (SdlMarketCategory tbl in SdlCache.MarketCategories)
                {
                    if (tbl.MarketCategoryID == mRes.MarketCatID)
                    {
                        marketCat = tbl.Name;
                        break;
                    }
                }
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "ReservationText1";
                // The same ReservationText mapping as in LoadVer6WordVariables.
                mergeValue.valueObject = marketCat;
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "ReservationText2";
                mergeValue.valueObject = mRes.UserText1;
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "ReservationText3";
                mergeValue.valueObject = SdlCache.GetReservationText3Name(mRes.ReservationText3ID);
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "ReservationText4";
                mergeValue.valueObject = mRes.UserText3;
                mVariables.Add(mergeValue);

                // Always true, so on this path the charge master always counts the whole group for
                // vAdults and vChildren.
                bool UseGroupPax = true;

                // pHTMLDocType here is the class field. The dates above were written before this
                // call, and the vArrival, vDeparture and vNights it adds come after any that
                // LoadVer6WordVariables added.
                getArrivalDepartNights(mVariables, mRes, pHTMLDocType);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "DepositMessageText";
                // An online booking uses the venue's online text with [BookedBy] replaced by the
                // booking agent, or by the venue name when there is no agent. pHTMLDocType here is
                // the class field, set by LoadVer6WordVariables; other callers leave the enum's
                // default value.
                if (mRes.WebResNumber != "")
                    mergeValue.valueObject = mActiveVenue.OnlineReservationText.Replace("[BookedBy]", mRes.OtherAccID > 0 ? mBookedByAccount.name : mActiveVenue.Name);
                else
                    mergeValue.valueObject = mActiveVenue.ManualReservationText;
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "vRooms";
                if (mReses != null && mReses.Count > 0)
                {
                    if (pHTMLDocType == Enums.HTMLDocType.Deposit ||
                    pHTMLDocType == Enums.HTMLDocType.Pro_Forma ||
                    pHTMLDocType == Enums.HTMLDocType.Invoice ||
                    pHTMLDocType == Enums.HTMLDocType.Quotation)
                    {
                        if ((mRes.ChargeMaster && (mRes.ReservationID == mRes.GroupReservationFolio)) || pHTMLDocType == Enums.HTMLDocType.Quotation)
                        {
                            // The same room rule as in LoadVer6WordVariables. For other document
                            // types with a group list, the value stays null.
                            mergeValue.valueObject = mReses.Count;
                        }
                        else
                        {
                            mergeValue.valueObject = 1;
                        }
                    }
                }
                else
                {
                    mergeValue.valueObject = 1;
                }

                if (pHTMLDocType == Enums.HTMLDocType.POS || pHTMLDocType == Enums.HTMLDocType.Pdf)
                    mergeValue.valueObject = "";
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "vChildren";
                int iChildren = 0;
                if (mReses != null && mReses.Count > 0)
                {
                    if (pHTMLDocType == Enums.HTMLDocType.Deposit || pHTMLDocType == Enums.HTMLDocType.Pro_Forma || pHTMLDocType == Enums.HTMLDocType.Invoice)
                    {
                        // UseGroupPax is true, so the charge-master test alone decides.
                        if ((mRes.ChargeMaster && (mRes.ReservationID == mRes.GroupReservationFolio)) & UseGroupPax)
                        {
                            foreach (BrameviaReservation res in mReses)
                            {
                                if (res.Split_ReservationID > 0)
                                {
                                    if (res.ReservationID == mRes.GroupReservationFolio)
                                    {
                                        iChildren = res.Child1 + res.Child2 + res.Child3;
                                        break;
                                    }
                                }
                                else
                                    iChildren += res.Child1 + res.Child2 + res.Child3;
                            }
                            mergeValue.valueObject = iChildren;
                        }
                        else
                            mergeValue.valueObject = mRes.Child1 + mRes.Child2 + mRes.Child3;
                    }
                    else
                    {
                        foreach (BrameviaReservation res in mReses)
                        {
                            if (res.Split_ReservationID > 0)
                            {
                                if (res.ReservationID == mRes.GroupReservationFolio)
                                {
                                    iChildren = res.Child1 + res.Child2 + res.Child3;
                                    break;
                                }
                            }
                            else
                                iChildren += res.Child1 + res.Child2 + res.Child3;
                        }
                        mergeValue.valueObject = iChildren;
                    }
                }
                else
                {
                    mergeValue.valueObject = mRes.Child1 + mRes.Child2 + mRes.Child3;
                }

                if (pHTMLDocType == Enums.HTMLDocType.POS || pHTMLDocType == Enums.HTMLDocType.Pdf)
                    mergeValue.valueObject = "";
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "TotalRooms";
                // The group size when there is a list, otherwise 1.
                if (mReses != null && mReses.Count > 0)
                {
                    foreach (BrameviaReservation res in mReses)
                    {
                        // The loop body runs once and breaks, so TotalRooms is the list count,
                        // e.g. 6 reservations give 6.
                        mergeValue.valueObject = mReses.Count;
                        break;
                    }
                }
                else
                {
                    if (mRes != null)
                        mergeValue.valueObject = 1;
                    else
                        mergeValue.valueObject = 1;
                }
                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "vAdults";
                int iAdults = 0;

                if (mReses != null && mReses.Count > 0)
                {
                    if (pHTMLDocType == Enums.HTMLDocType.Deposit || pHTMLDocType == Enums.HTMLDocType.Pro_Forma || pHTMLDocType == Enums.HTMLDocType.Invoice)
                    {
                        if ((mRes.ChargeMaster && (mRes.ReservationID == mRes.GroupReservationFolio)) &
                            UseGroupPax)
                        {
                            foreach (BrameviaReservation res in mReses)
                            {
                                if (res.Split_ReservationID > 0)
                                {
                                    if (res.ReservationID == mRes.GroupReservationFolio)
                                        iAdults = res.Adults;
                                }
                                else
                                    iAdults += res.Adults;
                            }
                            mergeValue.valueObject = iAdults;
                        }
                        else
                            mergeValue.valueObject = mRes.Adults;
                    }
                    else
                    {
                        // This widening happens after getArrivalDepartNights above, so it does not
                        // change the vArrival, vDeparture or vNights entries already added.
                        foreach (BrameviaReservation res in mReses)
                        {
                            if (res.Split_ReservationID > 0)
                            {
                                if (res.DateArrival < mRes.DateArrival)
                                    mRes.DateArrival = res.DateArrival;

                                if (res.DateDeparture > mRes.DateDeparture)
                                    mRes.DateDeparture = res.DateDeparture;

                                if (res.ReservationID == mRes.GroupReservationFolio)
                                    iAdults = res.Adults;
                            }
                            else
                                iAdults += res.Adults;
                        }
                        mergeValue.valueObject = iAdults;
                    }
                }
                else
                {
                    mergeValue.valueObject = mRes.Adults;
                }

                if (pHTMLDocType == Enums.HTMLDocType.POS || pHTMLDocType == Enums.HTMLDocType.Pdf)
                    mergeValue.valueObject = "";

                mVariables.Add(mergeValue);

                mergeValue = new mergeStruct();
                mergeValue.nameString = "WebReferenceNumber";
                // The web reference is printed as stored; it is the same value DepositMessageText
                // tested above.
                mergeValue.valueObject = mRes.WebResNumber;
                mVariables.Add(mergeValue);

            }
            catch (Exception err)
            {
                // The error is logged before it is rethrown.
                SdlDB.WriteLog(err, SdlDB.LogType.ErrorLog);
                // The wrapper message is the same for every document type, and the cause is kept
                // as the inner exception.
                throw new Exception("Could not export to Microsoft Word", err);
            }

            // The whole list, including the entries added by the Load method that called in.
            return mVariables;
        }

        /// <summary>
        /// Adds vArrival, vDeparture and vNights, blanked for POS and Pdf. For the charge master on
        /// deposit, pro forma or invoice documents the dates widen to the earliest arrival and
        /// latest departure in mReses. The result is written back into pRes, so every later date
        /// field sees the widened range.
        /// </summary>
        private void getArrivalDepartNights(List<mergeStruct> pVariables, BrameviaReservation pRes, Enums.HTMLDocType pHTMLDocType)
        {
            // Starts from the reservation's own dates.
            DateTime arrDat = pRes.DateArrival;
            DateTime depDat = pRes.DateDeparture;

            if (pHTMLDocType == Enums.HTMLDocType.Deposit || pHTMLDocType == Enums.HTMLDocType.Pro_Forma || pHTMLDocType == Enums.HTMLDocType.Invoice)
            {
                /*if it's a master group folio, use the users groups arrival/depart/nights values and not the master folio's values*/
                if (pRes.GroupReservationFolio > 0)
                {
                    // Only the charge master whose ID equals its group folio takes the group
                    // range. For example, members staying from the 3rd to the 5th and from the 4th
                    // to the 8th give the 3rd to the 8th.
                    if (pRes.ChargeMaster && pRes.ReservationID == pRes.GroupReservationFolio)
                    {
                        if (mReses != null && mReses.Count > 0)
                        {
                            foreach (BrameviaReservation res in mReses)
                            {
                                if (res.DateArrival < arrDat)
                                    arrDat = res.DateArrival;
                                if (res.DateDeparture > depDat)
                                    depDat = res.DateDeparture;
                            }
                        }
                    }
                }
            }

            // Written back even when nothing changed, so pRes always ends holding arrDat and
            // depDat.
            pRes.DateArrival = arrDat;
            pRes.DateDeparture = depDat;

            mergeStruct mergeValue = new mergeStruct();
            mergeValue.nameString = "vArrival";
            // Long dates with the day name.
            mergeValue.valueObject = arrDat.ToString("dddd dd MMMM yyyy");
            if (pHTMLDocType == Enums.HTMLDocType.POS || pHTMLDocType == Enums.HTMLDocType.Pdf)
                mergeValue.valueObject = "";
            pVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = "vDeparture";
            mergeValue.valueObject = depDat.ToString("dddd dd MMMM yyyy");
            if (pHTMLDocType == Enums.HTMLDocType.POS || pHTMLDocType == Enums.HTMLDocType.Pdf)
                mergeValue.valueObject = "";
            pVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = "vNights";
            // Counted on dates only, e.g. 10:00 on the 3rd to 09:00 on the 5th gives 2.
            mergeValue.valueObject = (depDat.Date - arrDat.Date).Days;
            if (pHTMLDocType == Enums.HTMLDocType.POS || pHTMLDocType == Enums.HTMLDocType.Pdf)
                mergeValue.valueObject = "";
            pVariables.Add(mergeValue);
        }

        /// <summary>
        /// Builds a payment QR image for venues with a merchant ID. Without raw transactions, one
        /// charge is made for each display line so the total and line items can be passed on. No
        /// image is requested when the total is 0 or less.
        /// </summary>
        private void loadDaldefenVariables()
        {
            // A merchant ID of 0 or less means no QR entry is added at all.
            if (mActiveVenue.DaldefenMerchantID <= 0)
                return;

            List<BrameviaTransaction> tblTransactions = new List<BrameviaTransaction>();
            if (SdlCache.ListIsNullOrEmpty(mTrans))
            {
                // mTransDispInfo must not be null here; LoadVariables replaces a null one with an
                // empty list.
                for (int i = 0; i < mTransDispInfo.Count; i++)
                {
                    // Each display line becomes a new charge transaction that carries its amount,
                    // unit price, quantity, description and reservation ID.
                    BrameviaTransaction tmpTrans = SdlDB.DBServer.LoadTransaction(Enums.TransactionTypes.Charge);
                    tmpTrans.Amount = mTransDispInfo[i].mAmount;
                    tmpTrans.UnitPrice = mTransDispInfo[i].mUnitPrice;
                    tmpTrans.Quantity = mTransDispInfo[i].mQuantity;
                    tmpTrans.Comments = mTransDispInfo[i].mDescription;
                    tmpTrans.ReservationID = mTransDispInfo[i].mReservationID;
                    tblTransactions.Add(tmpTrans);
                }
            }
            else
                tblTransactions = mTrans;

            // The total is the plain sum of amounts, e.g. 100 and 50 give 150; negative lines
            // reduce it.
            decimal TotalAmount = tblTransactions.Sum(T=>T.Amount);

            // The site ID is passed along with the lines and the total.
            SdlImage daldefenImage = TotalAmount > 0 ? 
                SdlDB.DBServer.GetDaldefenQRCode(tblTransactions, TotalAmount,mActiveVenue.DaldefenSiteID) : 
                null;

            mergeStruct mergeValue = new mergeStruct();
            // This name keeps its square brackets, unlike every other entry.
            mergeValue.nameString = "[DaldefenQRCode]";
            // A missing image object and an image with no data both give an empty string.
            if (daldefenImage == null || daldefenImage.Image == null)
                mergeValue.valueObject = string.Empty;
            else
                mergeValue.valueObject = daldefenImage.Image;
            mVariables.Add(mergeValue);
        }

        /// <summary>
        /// Looks in the booked-by account's contacts first, then the agent's, and only then in the
        /// database, which avoids a load when the contact is already attached. IDs of 0 or less, or
        /// contacts not found, give the shared blank contact.
        /// </summary>
        private SdlContact getContact(int pContactID)
        {
            SdlContact tblC = null;
            // IDs of 0 or less skip every lookup.
            if (pContactID > 0)
            {
                if (mBookedByAccount != null && mBookedByAccount.AccountContacts != null && mBookedByAccount.AccountContacts.Count > 0)
                {
                    // The first contact with a matching ID is taken.
                    List<SdlContact> accConts = this.mBookedByAccount.AccountContacts.Where<SdlContact>(C=>C.ContactID == pContactID).ToList();
                    if (accConts != null && accConts.Count > 0)
                        tblC = accConts[0];
                }

                if (tblC == null)
                {
                    if (mResponsibleAccount != null && mResponsibleAccount.AccountContacts != null && mResponsibleAccount.AccountContacts.Count > 0)
                    {
                        List<SdlContact> accConts = this.mResponsibleAccount.AccountContacts.Where<SdlContact>(C => C.ContactID == pContactID).ToList();
                        if (accConts != null && accConts.Count > 0)
                            tblC = accConts[0];
                    }
                }

                // The database is consulted only when neither account holds the contact.
                if (tblC == null)
                    tblC = SdlDB.DBServer.LoadContact(pContactID);
            }
            // A null from the database load also falls back to the shared blank.
            return tblC != null ? tblC : NewContact;
        }

        /// <summary>
        /// Adds the same set of fields for one role, with pContactType as the name prefix (e.g.
        /// "GuestFirstName"). Card details are written into the merge values as stored. A null
        /// contact gives the blank contact's empty values.
        /// </summary>
        private List<mergeStruct> addContactDetails(SdlContact pContact, string pContactType)
        {
            // Null is swapped for the shared blank, so every field read below has an object to
            // read from.
            if (pContact == null)
                pContact = NewContact;

            mergeStruct mergeValue = new mergeStruct();
            mergeValue.nameString = pContactType + "CreditCardHolder";
            // Fields are added in a fixed order, and the empty Contact2 list in LoadVariables
            // follows the same order.
            mergeValue.valueObject = pContact.CCardHolderName;
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = pContactType + "CreditCardNumber";
            mergeValue.valueObject = pContact.CCardNumber;
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = pContactType + "CreditCardDate";
            // Month and year are written without padding, e.g. 3 and 2027 give "3/2027".
            mergeValue.valueObject = pContact.CCardExpMonth.ToString() + "/" + pContact.CCardExpYear.ToString();
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = pContactType + "CreditCardCVV";
            mergeValue.valueObject = pContact.CCardCVVCode;
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = pContactType + "AddressCity";
            // The Address fields use the home address, and the PostalAddress fields use the postal
            // address.
            mergeValue.valueObject = pContact.AddressHomeCity;
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = pContactType + "AddressCode";
            mergeValue.valueObject = pContact.AddressHomeCode;
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = pContactType + "AddressProvince";
            mergeValue.valueObject = pContact.AddressHomeProv;
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = pContactType + "AddressCountry";
            mergeValue.valueObject = pContact.AddressHomeCntry;
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = pContactType + "Address";
            mergeValue.valueObject = pContact.AddressHomeAddress;
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = pContactType + "PostalAddressCity";
            mergeValue.valueObject = pContact.AddressPostalCity;
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = pContactType + "PostalAddressCode";
            mergeValue.valueObject = pContact.AddressPostalCode;
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = pContactType + "PostalAddressProvince";
            mergeValue.valueObject = pContact.AddressPostalProv;
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = pContactType + "PostalAddressCountry";
            mergeValue.valueObject = pContact.AddressPostalCntry;
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = pContactType + "PostalAddress";
            mergeValue.valueObject = pContact.AddressPostalAddress;
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = pContactType + "Nationality";
            mergeValue.valueObject = "";
            // Nationality is the country name matched on CountryID; no match leaves it empty.
            foreach (SdlCountry tblCntry in SdlCache.Countries)
            {
                if (tblCntry.ID == pContact.CountryID)
                {
                    mergeValue.valueObject = tblCntry.Name;
                    break;
                }
            }
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = pContactType + "Language";
            // Language, position and title are resolved from lookup lists by ID.
            mergeValue.valueObject = SdlCache.Search(pContact.language, SdlCache.LuLookupLanguages.list);
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = pContactType + "BirthDate";
            // The known flags stop a default date from printing as a real birthday or anniversary.
            if (pContact.birthDateKnown)
                mergeValue.valueObject = pContact.Birthdate.ToString("dd/MM/yyyy");
            else
                mergeValue.valueObject = "";
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = pContactType + "AnniversaryDate";
            if (pContact.anniversaryKnown)
                mergeValue.valueObject = pContact.anniversary.ToString("dd/MM/yyyy");
            else
                mergeValue.valueObject = "";
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = pContactType + "CompanyName";
            mergeValue.valueObject = pContact.CompanyName;
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = pContactType + "PositionHeld";
            mergeValue.valueObject = SdlCache.Search(pContact.relationshipTypeID, SdlCache.LuLookupRelationshipTypes.list);
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = pContactType + "Email";
            // Only a null email is replaced; the other null fields are stored as null.
            if (pContact.EmailAddress == null)
                mergeValue.valueObject = "";
            else
                mergeValue.valueObject = pContact.EmailAddress;
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = pContactType + "HomeFaxNumber";
            mergeValue.valueObject = pContact.FaxNumberHome;
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = pContactType + "FaxNumber";
            // FaxNumber and WorkFaxNumber both print the work fax.
            mergeValue.valueObject = pContact.FaxNumberWork;
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = pContactType + "WorkFaxNumber";
            mergeValue.valueObject = pContact.FaxNumberWork;
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = pContactType + "FirstName";
            mergeValue.valueObject = pContact.Firstname;
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = pContactType + "LastName";
            mergeValue.valueObject = pContact.Lastname;
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = pContactType + "HomeTelNumber";
            mergeValue.valueObject = pContact.TelNumberHome;
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = pContactType + "TelNumber";
            // TelNumber and WorkTelNumber both print the work number.
            mergeValue.valueObject = pContact.TelNumberWork;
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = pContactType + "WorkTelNumber";
            mergeValue.valueObject = pContact.TelNumberWork;
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = pContactType + "Title";
            mergeValue.valueObject = SdlCache.Search(pContact.TitleID, SdlCache.LuLookupTitles.list);
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = pContactType + "Vehicle1";
            mergeValue.valueObject = pContact.CarRegistration1;
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = pContactType + "Vehicle2";
            mergeValue.valueObject = pContact.CarRegistration2;
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = pContactType + "CellNumber";
            mergeValue.valueObject = pContact.TelNumberCell;
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = pContactType + "IDNumber";
            mergeValue.valueObject = pContact.IDNo;
            mVariables.Add(mergeValue);

            mergeValue = new mergeStruct();
            mergeValue.nameString = pContactType + "PassportNumber";
            mergeValue.valueObject = pContact.PassportNo;
            mVariables.Add(mergeValue);

            // Returns the shared list, which already holds the new entries.
            return mVariables;
        }

        /// <summary>
        /// The text block for one reservation. A missing reservation or missing main contact gives
        /// "". Each venue label line is included only when that label is set.
        /// </summary>
        private string getResInfo(BrameviaReservation pRes)
        {
            if (pRes == null)
                return "";
            // The main contact supplies the nationality and birth date. A null contact gives an
            // empty block.
            SdlContact resCont = SdlCache.GetReservationMainContact(pRes);
            if (resCont == null)
                return "";
            // The Nationality line is skipped when the postal country contains UNSPECIFIED in any
            // letter case, yet the name printed comes from CountryID. Nights are whole days
            // between the two date-times.
            string resDetails = (string.IsNullOrEmpty(mActiveVenue.ReservationText2) ? "" : mActiveVenue.ReservationText2 + ": " + pRes.UserText1 + "\n") +
                (string.IsNullOrEmpty(mActiveVenue.ReservationText3) ? "" : mActiveVenue.ReservationText3 + ": " + SdlCache.GetReservationText3Name(pRes.ReservationText3ID) + "\n") +
                (resCont.AddressPostalCntry.ToUpper().Contains("UNSPECIFIED") ? "" : "Nationality: " + SdlCache.CountryGet(resCont.CountryID).Name + "\n") +
                (resCont.birthDateKnown ? "Date of Birth: " + resCont.Birthdate.ToString("dd MMMM yyyy") + "\n" : "") +
                "Accommodation: " + SdlCache.GetProductDescription(pRes.ProductID) +
                "\nArrival Date: " + pRes.DateArrival.ToString("dddd dd MMMM yyyy") +
                "\nDeparture Date: " + pRes.DateDeparture.ToString("dddd dd MMMM yyyy") +
                "\nNights: " + (pRes.DateDeparture - pRes.DateArrival).Days.ToString();
            // For example, with both venue labels empty, a known birth date and a three-night
            // stay, the block has Nationality, Date of Birth, Accommodation, Arrival Date,
            // Departure Date and "Nights: 3" lines.
            return resDetails;
        }

        /// <summary>
        /// The venue's Word template number for this document type. Types not listed use the
        /// invoice template.
        /// </summary>
        private int getWordTemplate(Enums.HTMLDocType pHTMLDocType)
        {
            // The value used when no branch below matches.
            int iTemplate = mActiveVenue.WordInvoiceTemplate;
            // POS shares the pro forma template, and Pdf shares the invoice template.
            if (pHTMLDocType == Enums.HTMLDocType.Pro_Forma || pHTMLDocType == Enums.HTMLDocType.POS)
                iTemplate = mActiveVenue.WordProformaTemplate;
            else if (pHTMLDocType == Enums.HTMLDocType.Invoice || pHTMLDocType == Enums.HTMLDocType.Pdf)
                iTemplate = mActiveVenue.WordInvoiceTemplate;
            else if (pHTMLDocType == Enums.HTMLDocType.Deposit)
                iTemplate = mActiveVenue.WordDepositTemplate;
            else if (pHTMLDocType == Enums.HTMLDocType.Quotation || pHTMLDocType == Enums.HTMLDocType.VenueQuotation)
                iTemplate = mActiveVenue.WordQuotationTemplate;
            else if (pHTMLDocType == Enums.HTMLDocType.WaitList)
                iTemplate = mActiveVenue.WordWaitlistTemplate;

            return iTemplate;
        }

        /// <summary>
        /// The venue's document format number for this type. Types not listed use the invoice
        /// format; with getWordTemplate this decides the levy handling in LoadVer6WordVariables.
        /// </summary>
        private int getDocFormat(Enums.HTMLDocType pHTMLDocType)
        {
            // The value used when no branch below matches; POS and Pdf share formats with pro
            // forma and invoice, as in getWordTemplate.
            int iTemplate = mActiveVenue.InvoiceFormat;
            if (pHTMLDocType == Enums.HTMLDocType.Pro_Forma || pHTMLDocType == Enums.HTMLDocType.POS)
                iTemplate = mActiveVenue.ProformaFormat;
            else if (pHTMLDocType == Enums.HTMLDocType.Invoice || pHTMLDocType == Enums.HTMLDocType.Pdf)
                iTemplate = mActiveVenue.InvoiceFormat;
            else if (pHTMLDocType == Enums.HTMLDocType.Deposit)
                iTemplate = mActiveVenue.DepositFormat;
            else if (pHTMLDocType == Enums.HTMLDocType.Quotation || pHTMLDocType == Enums.HTMLDocType.VenueQuotation)
                iTemplate = mActiveVenue.QuotationFormat;
            else if (pHTMLDocType == Enums.HTMLDocType.WaitList)
                iTemplate = mActiveVenue.WaitlistFormat;

            return iTemplate;
        }
    }
}
