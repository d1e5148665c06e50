/*
 * Defines the reservation records the service exchanges: channel cancellations, agent and custom
 * rates, month rate tables, quotes, reservations, attachments, notes and small lookup lists. All
 * are classes serialized by DataContractSerializer under the BelraBex namespace, so type and
 * member names must match the peer's contracts exactly. Several members use types defined
 * elsewhere, such as AccountRatesInfo from Structs.cs and SdlContact, and those types must be
 * serializable too. Nothing checks any member, so counts, totals and dates arrive as sent and
 * absent members take their type defaults.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.Serialization;
using JalvaVel.LordaliaWCF.Enums;
using JalvaVel.LordaliaWCF.Structs;

namespace JalvaVel.LordaliaWCF
{
    /// <summary>
    /// This carries the same four values as CancelChannelRes but names the text Description instead
    /// of CancelReason. Code copying between the two types must map that member by hand.
    /// </summary>
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
    public class AirbnbCancelReason
    {
        [DataMember] public string Description { get; set; }
        [DataMember] public int ReasonID { get; set; }
        [DataMember] public int VenueID { get; set; }
        [DataMember] public string WebResNumber { get; set; }
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
    public class BrameviaAccountRates
    {
        [DataMember] public int AccountID { get; set; }
        /// <summary>
        /// AccountRatesInfo is a struct, so an item read from this list is a copy. Writing
        /// AgentRates[i].mCommission = x does not compile; the entry must be read, changed and
        /// stored back.
        /// </summary>
        [DataMember] public List<AccountRatesInfo> AgentRates { get; set; }
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
    public class BrameviaCustomRate
    {
        /// <summary>
        /// Holds per-person prices for adults and three child bands plus a unit price, all as
        /// decimal. RateType is a short here while kRateVals.mRateType is an int, so moving a value
        /// from there to here needs an explicit cast.
        /// </summary>
        [DataMember] public decimal Adultpp { get; set; }
        [DataMember] public decimal Child1pp { get; set; }
        [DataMember] public decimal Child2pp { get; set; }
        [DataMember] public decimal Child3pp { get; set; }
        [DataMember] public int CustomRateID { get; set; }
        [DataMember] public short RateType { get; set; }
        [DataMember] public decimal Unit { get; set; }
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
    public class BrameviaMonthRates
    {
        /// <summary>
        /// This nested type has its own [DataContract], which it needs in order to be serialized as
        /// an item of mRateVals.
        /// </summary>
        [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
        public class kRateVals
        {
            /// <summary>
            /// These are parallel arrays, and the type fixes neither their length nor that
            /// mAdultpp, the child arrays and mUnit are the same length. A loop over one index must
            /// check each array's Length or it can throw IndexOutOfRangeException. Any of the
            /// arrays is null when it is not sent.
            /// </summary>
            [DataMember] public decimal[] mAdultpp { get; set; }
            [DataMember] public decimal[] mChild1pp { get; set; }
            [DataMember] public decimal[] mChild2pp { get; set; }
            [DataMember] public decimal[] mChild3pp { get; set; }
            [DataMember] public string mInvoiceDescription { get; set; }
            [DataMember] public bool mIsPackage { get; set; }
            [DataMember] public int mProductID { get; set; }
            [DataMember] public int mProductTypeID { get; set; }
            [DataMember] public int mRateNameID { get; set; }
            [DataMember] public int mRateType { get; set; }
            [DataMember] public decimal[] mUnit { get; set; }
        }
        /// <summary>
        /// Null when the message omits it; each element holds one full set of rate arrays.
        /// </summary>
        [DataMember] public List<kRateVals> mRateVals { get; set; }
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
    public class BrameviaProject
    {
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
    public partial class BrameviaQuote
    {
        /// <summary>
        /// Null when it is not sent. Each BrameviaQuoteProduct pairs a ProductID with head counts
        /// held as short, so each count is at most 32,767.
        /// </summary>
        [DataMember] public List<BrameviaQuoteProduct> AccProducts { get; set; }
        [DataMember] public int BookedByContactID { get; set; }
        [DataMember] public int ConfCustomRateID { get; set; }
        [DataMember] public int ConfTypeID { get; set; }
        [DataMember] public int ContactID { get; set; }
        [DataMember] public int CustomRateID { get; set; }
        /// <summary>
        /// DateArrival and DateDeparture are independent values, and nothing here keeps departure
        /// after arrival. Either one is DateTime.MinValue when absent.
        /// </summary>
        [DataMember] public DateTime DateArrival { get; set; }
        [DataMember] public DateTime DateDeparture { get; set; }
        [DataMember] public string GroupName { get; set; }
        [DataMember] public int OtherAccID { get; set; }
        [DataMember] public int QuoteID { get; set; }
        [DataMember] public int RateNameID { get; set; }
        [DataMember] public string Remarks { get; set; }
        [DataMember] public int UserID { get; set; }
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
    public class BrameviaQuoteProduct
    {
        [DataMember] public int ProductID { get; set; }
        /// <summary>
        /// Adding these short fields, for example Adults + Child1, yields an int in C#. Storing the
        /// sum back into a short needs an explicit cast.
        /// </summary>
        [DataMember] public short Adults { get; set; }
        [DataMember] public short Child1 { get; set; }
        [DataMember] public short Child2 { get; set; }
        [DataMember] public short Child3 { get; set; }
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
    public class BrameviaRateName
    {
        [DataMember] public bool IsActive { get; set; }
        [DataMember] public bool IsMonthRate { get; set; }
        [DataMember] public bool IsPackage { get; set; }
        [DataMember] public string Name { get; set; }
        [DataMember] public string PackageDetails { get; set; }
        /// <summary>
        /// Plain int IDs; null when the list is not sent.
        /// </summary>
        [DataMember] public List<int> ProductIDs { get; set; }
        [DataMember] public int RateNameID { get; set; }
    }

    /// <summary>
    /// This is a wide, flat record. Because EmitDefaultValue is left at true, every member is
    /// written on each serialization, so an unset value goes out as its default rather than being
    /// left out.
    /// </summary>
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
    public class BrameviaReservation
    {
        [DataMember] public decimal AccommodationTotal { get; set; }
        [DataMember] public short Adults { get; set; }
        [DataMember] public bool AgentAsked { get; set; }
        [DataMember] public int AgentID { get; set; }
        [DataMember] public string Attention { get; set; }
        [DataMember] public decimal BalanceCompany { get; set; }
        [DataMember] public decimal BalanceGuest { get; set; }
        [DataMember] public int BookedByContactID { get; set; }
        [DataMember] public int CRSFolio { get; set; }
        [DataMember] public int CRS_GroupID { get; set; }
        [DataMember] public bool CRS_MustCancelBooking { get; set; }
        [DataMember] public int CancelByUserID { get; set; }
        /// <summary>
        /// CancelDate is a non-nullable DateTime, so a reservation that was never cancelled still
        /// carries a value, DateTime.MinValue by default. The type alone cannot show whether the
        /// date was set.
        /// </summary>
        [DataMember] public DateTime CancelDate { get; set; }
        [DataMember] public string CancelReason { get; set; }
        [DataMember] public int ChannelID { get; set; }
        [DataMember] public bool ChargeMaster { get; set; }
        [DataMember] public short Child1 { get; set; }
        [DataMember] public short Child2 { get; set; }
        [DataMember] public short Child3 { get; set; }
        [DataMember] public bool CommissionRecalc { get; set; }
        [DataMember] public int ConfResID { get; set; }
        [DataMember] public int ConferenceTypeID { get; set; }
        [DataMember] public int ContactID { get; set; }
        /// <summary>
        /// This list is null when it is not sent. The serializer does not keep object references by
        /// default, so the same contact added twice is written twice.
        /// </summary>
        [DataMember] public List<SdlContact> Contacts { get; set; }
        [DataMember] public string CreatedBy { get; set; }
        [DataMember] public int CustomRateID { get; set; }
        [DataMember] public DateTime DateArrival { get; set; }
        [DataMember] public DateTime DateCreated { get; set; }
        [DataMember] public DateTime DateDeparture { get; set; }
        [DataMember] public decimal DepositAmount { get; set; }
        [DataMember] public DateTime DepositDate { get; set; }
        /// <summary>
        /// ETA, ETD, StartTime and EndTime are strings rather than DateTime or TimeSpan. No format
        /// is enforced, so whoever reads them must parse them.
        /// </summary>
        [DataMember] public string ETA { get; set; }
        [DataMember] public string ETD { get; set; }
        [DataMember] public string EndTime { get; set; }
        [DataMember] public bool FromOwnWebsite { get; set; }
        [DataMember] public int FromVenueID { get; set; }
        [DataMember] public string GroupName { get; set; }
        [DataMember] public int GroupReservationFolio { get; set; }
        [DataMember] public int IntTourOperatorID { get; set; }
        [DataMember] public bool IsActive { get; set; }
        [DataMember] public bool IsConfRoom { get; set; }
        [DataMember] public bool IsConference { get; set; }
        [DataMember] public bool IsTempStorage { get; set; }
        [DataMember] public bool KeyCardCreated { get; set; }
        [DataMember] public int MarketCatID { get; set; }
        [DataMember] public bool NoChargeChild1 { get; set; }
        [DataMember] public bool NoChargeChild2 { get; set; }
        [DataMember] public bool NoChargeChild3 { get; set; }
        [DataMember] public bool NoChargeExtraAdult { get; set; }
        [DataMember] public bool NoChargeSharingAdult { get; set; }
        [DataMember] public bool NoChargeSingleAdult { get; set; }
        [DataMember] public bool NoChargeUnitPrice { get; set; }
        [DataMember] public bool NoMove { get; set; }
        [DataMember] public bool NoShow { get; set; }
        [DataMember] public decimal OnlineCommissionAmount { get; set; }
        [DataMember] public bool OnlineCommissionDeducted { get; set; }
        /// <summary>
        /// This is a float, unlike the decimal amounts beside it. Combining it with those needs an
        /// explicit conversion, and a float keeps only about seven significant digits.
        /// </summary>
        [DataMember] public float OnlineCommissionPerc { get; set; }
        [DataMember] public decimal OnlineDepositTotal { get; set; }
        [DataMember] public int OtherAccID { get; set; }
        [DataMember] public int PaymentContactID { get; set; }
        /// <summary>
        /// The seven per-day prices and the NoCharge flags above are separate members. Nothing here
        /// zeroes a price when a flag is set.
        /// </summary>
        [DataMember] public decimal PricePerDayChild1 { get; set; }
        [DataMember] public decimal PricePerDayChild2 { get; set; }
        [DataMember] public decimal PricePerDayChild3 { get; set; }
        [DataMember] public decimal PricePerDayExtraAdult { get; set; }
        [DataMember] public decimal PricePerDaySharing { get; set; }
        [DataMember] public decimal PricePerDaySingle { get; set; }
        [DataMember] public decimal PricePerDayUnit { get; set; }
        [DataMember] public int ProductID { get; set; }
        [DataMember] public int RateNameID { get; set; }
        [DataMember] public decimal RateTotal { get; set; }
        [DataMember] public int ReferalID { get; set; }
        [DataMember] public string Remarks { get; set; }
        [DataMember] public int ReservationID { get; set; }
        [DataMember] public int ReservationStatusID { get; set; }
        [DataMember] public int ReservationText3ID { get; set; }
        /// <summary>
        /// A plain int reference; 0 is both the default and what an absent element gives.
        /// </summary>
        [DataMember] public int Split_ReservationID { get; set; }
        [DataMember] public string StartTime { get; set; }
        [DataMember] public int UserID { get; set; }
        [DataMember] public string UserText1 { get; set; }
        [DataMember] public string UserText3 { get; set; }
        [DataMember] public int VenueID { get; set; }
        [DataMember] public string Voucher { get; set; }
        [DataMember] public string WebResNumber { get; set; }
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
    public class CancelChannelRes
    {
        [DataMember] public string CancelReason { get; set; }
        [DataMember] public int ReasonID { get; set; }
        [DataMember] public int VenueID { get; set; }
        [DataMember] public string WebResNumber { get; set; }
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
    public class SdlAttachment
    {
        /// <summary>
        /// The serializer writes byte[] as base64 text, so the message is about a third larger than
        /// the file. FileDataLength is a separate int that nothing here keeps equal to
        /// FileData.Length.
        /// </summary>
        [DataMember] public int AttachmentID { get; set; }
        [DataMember] public DateTime DateCreated { get; set; }
        [DataMember] public byte[] FileData { get; set; }
        [DataMember] public int FileDataLength { get; set; }
        [DataMember] public string FileName { get; set; }
        [DataMember] public int ReservationID { get; set; }
        [DataMember] public int UserID { get; set; }
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
    public class SdlImage
    {
        [DataMember] public System.Drawing.Image Image { get; set; }
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
    public class SdlMarketCategory
    {
        [DataMember] public bool IsActive { get; set; }
        [DataMember] public int MarketCategoryID { get; set; }
        [DataMember] public string Name { get; set; }
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
    public partial class SdlNote
    {
        [DataMember] public string Description { get; set; }
        [DataMember] public DateTime DueDate { get; set; }
        [DataMember] public int ReservationID { get; set; }
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
    public class SdlReferal
    {
        [DataMember] public bool IsActive { get; set; }
        [DataMember] public string Name { get; set; }
        [DataMember] public int ReferalID { get; set; }
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
    public class SdlReservationTextThree
    {
        /// <summary>
        /// Has the same IsActive, Name and ID shape as SdlMarketCategory and SdlReferal.
        /// </summary>
        [DataMember] public bool IsActive { get; set; }
        [DataMember] public string Name { get; set; }
        [DataMember] public int ReservationText3ID { get; set; }
    }
}
