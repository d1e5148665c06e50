/*
 * Carry account, contact, lookup and user records across the WCF service boundary as plain data
 * contracts, with properties only and no behaviour or validation. SdlAccount carries its contacts
 * as a list of SdlContact. SdlContact holds int ID fields whose names match the ID fields of the
 * small lookup classes, such as ContactText1ID and ContactText2ID. All classes share one contract
 * namespace, and no DataMember sets Name or Order. So each property name is its wire element name,
 * and members are written in ordinal name order, which puts capitalised names before lower-case
 * ones. Renaming a property or changing the namespace changes the message the other side must
 * match.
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
    /// The postal address carries both a country name (AddressPostalCntry) and a country ID, while
    /// the work address carries only AddressWorkCntryID; nothing here keeps a name and its ID in
    /// step.
    /// </summary>
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
    public class SdlAccount
    {
        /// <summary>
        /// DataContractSerializer does not run constructors, so this list is null rather than empty
        /// when the message omits it; read it with a null check.
        /// </summary>
        [DataMember] public List<SdlContact> AccountContacts { get; set; }
        [DataMember] public string AccountNumber { get; set; }
        [DataMember] public string AddressPostalAddress { get; set; }
        [DataMember] public string AddressPostalCity { get; set; }
        [DataMember] public string AddressPostalCntry { get; set; }
        [DataMember] public int AddressPostalCntryID { get; set; }
        [DataMember] public string AddressPostalCode { get; set; }
        [DataMember] public string AddressPostalProv { get; set; }
        [DataMember] public string AddressWorkAddress { get; set; }
        [DataMember] public string AddressWorkCity { get; set; }
        [DataMember] public int AddressWorkCntryID { get; set; }
        [DataMember] public string AddressWorkCode { get; set; }
        [DataMember] public string AddressWorkProv { get; set; }
        [DataMember] public string CompanyName { get; set; }
        [DataMember] public bool Taxed { get; set; }
        [DataMember] public string VATRegNumber { get; set; }
        /// <summary>
        /// Lower-case names such as accountID sort after every capitalised name under ordinal
        /// ordering, so these members come last on the wire.
        /// </summary>
        [DataMember] public int accountID { get; set; }
        [DataMember] public int accountTypeID { get; set; }
        [DataMember] public string cellNo { get; set; }
        [DataMember] public string companyRegNumber { get; set; }
        [DataMember] public int countryID { get; set; }
        /// <summary>
        /// A plain int, 0 when unset; nothing in this class checks that it equals a ContactID in
        /// AccountContacts.
        /// </summary>
        [DataMember] public int defaultContactID { get; set; }
        [DataMember] public string emailAddress { get; set; }
        [DataMember] public string faxNo { get; set; }
        /// <summary>
        /// mAccountTypeID and accountTypeID are separate members and both are sent; setting one
        /// does not change the other.
        /// </summary>
        [DataMember] public int mAccountTypeID { get; set; }
        [DataMember] public bool mExcludeGratuities { get; set; }
        [DataMember] public bool mIsActive { get; set; }
        [DataMember] public string name { get; set; }
        [DataMember] public string telNo { get; set; }
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
    public class SdlAccountType
    {
        [DataMember] public int AccountTypeID { get; set; }
        [DataMember] public string Name { get; set; }
    }

    /// <summary>
    /// Every member is a value or a string; references to accounts, venues, titles and lookup texts
    /// are held only as int IDs.
    /// </summary>
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
    public class SdlContact
    {
        [DataMember] public string AddressHomeAddress { get; set; }
        [DataMember] public string AddressHomeCity { get; set; }
        [DataMember] public string AddressHomeCntry { get; set; }
        [DataMember] public string AddressHomeCode { get; set; }
        [DataMember] public string AddressHomeProv { get; set; }
        [DataMember] public string AddressPostalAddress { get; set; }
        [DataMember] public string AddressPostalCity { get; set; }
        [DataMember] public string AddressPostalCntry { get; set; }
        [DataMember] public int AddressPostalCntryID { get; set; }
        [DataMember] public string AddressPostalCode { get; set; }
        [DataMember] public string AddressPostalProv { get; set; }
        /// <summary>
        /// DateTime is not nullable, so an unset birth date still travels as DateTime's default
        /// value; birthDateKnown is sent beside it as a separate flag.
        /// </summary>
        [DataMember] public DateTime Birthdate { get; set; }
        [DataMember] public string CCardCVVCode { get; set; }
        [DataMember] public int CCardExpMonth { get; set; }
        /// <summary>
        /// Expiry month and year are plain ints with no range check here, so a month of 13 or a
        /// two-digit year passes through unchanged.
        /// </summary>
        [DataMember] public int CCardExpYear { get; set; }
        [DataMember] public string CCardHolderName { get; set; }
        /// <summary>
        /// Held as a string, so leading zeros and any spacing in the number pass through exactly as
        /// given.
        /// </summary>
        [DataMember] public string CCardNumber { get; set; }
        [DataMember] public int CCardTypeID { get; set; }
        [DataMember] public string CarRegistration1 { get; set; }
        [DataMember] public string CarRegistration2 { get; set; }
        [DataMember] public string Comment { get; set; }
        [DataMember] public string CompanyName { get; set; }
        [DataMember] public int ContactID { get; set; }
        [DataMember] public int ContactText1ID { get; set; }
        [DataMember] public int ContactText2ID { get; set; }
        [DataMember] public int CountryID { get; set; }
        [DataMember] public string EmailAddress { get; set; }
        [DataMember] public string FaxNumberHome { get; set; }
        [DataMember] public string FaxNumberWork { get; set; }
        [DataMember] public string Firstname { get; set; }
        [DataMember] public string IDNo { get; set; }
        [DataMember] public bool IsCRSContact { get; set; }
        [DataMember] public string Lastname { get; set; }
        [DataMember] public string PassportNo { get; set; }
        [DataMember] public bool RedFlag { get; set; }
        [DataMember] public string TelNumberCell { get; set; }
        [DataMember] public string TelNumberHome { get; set; }
        [DataMember] public string TelNumberWork { get; set; }
        [DataMember] public int TitleID { get; set; }
        [DataMember] public int VenueID { get; set; }
        [DataMember] public int accountID { get; set; }
        /// <summary>
        /// Like Birthdate, anniversary always holds some date; anniversaryKnown travels separately
        /// beside it.
        /// </summary>
        [DataMember] public DateTime anniversary { get; set; }
        [DataMember] public bool anniversaryKnown { get; set; }
        [DataMember] public bool birthDateKnown { get; set; }
        [DataMember] public int language { get; set; }
        [DataMember] public int relationshipTypeID { get; set; }
    }

    /// <summary>
    /// Same shape as SdlContactText2: an ID, a display name and an IsActive flag, with the ID
    /// member named like SdlContact.ContactText1ID.
    /// </summary>
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
    public class SdlContactText1
    {
        [DataMember] public int ContactText1ID { get; set; }
        [DataMember] public bool IsActive { get; set; }
        [DataMember] public string Name { get; set; }
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
    public class SdlContactText2
    {
        [DataMember] public int ContactText2ID { get; set; }
        [DataMember] public bool IsActive { get; set; }
        [DataMember] public string Name { get; set; }
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
    public class SdlCountry
    {
        [DataMember] public int ID { get; set; }
        [DataMember] public string Name { get; set; }
    }

    /// <summary>
    /// Wire names are case-sensitive, so this class's lower-case name element is a different
    /// element from SdlCountry's Name, even though both pair an int ID with a string.
    /// </summary>
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
    public class SdlLookupElement
    {
        [DataMember] public int ID { get; set; }
        [DataMember] public string name { get; set; }
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
    public class SdlUser
    {
        [DataMember] public int AuthApps { get; set; }
        [DataMember] public bool CommCalculateExclTaxes { get; set; }
        /// <summary>
        /// Commission rates are doubles while FloatAmount is a decimal; this class defines no scale
        /// for the rates and converts nothing between them.
        /// </summary>
        [DataMember] public double CommDeductCCPerc { get; set; }
        [DataMember] public bool CommInclConfExtras { get; set; }
        [DataMember] public bool CommInclResExtras { get; set; }
        [DataMember] public double CommPercOnAccomSales { get; set; }
        [DataMember] public double CommPercOnConfSales { get; set; }
        [DataMember] public double CommPercOnPosSales { get; set; }
        [DataMember] public bool DoSave { get; set; }
        /// <summary>
        /// DataContractSerializer writes a byte array as base64 text, so its size in the message
        /// grows by about a third.
        /// </summary>
        [DataMember] public byte[] Fingerprint3 { get; set; }
        [DataMember] public string Firstname { get; set; }
        [DataMember] public decimal FloatAmount { get; set; }
        [DataMember] public bool FloatControl { get; set; }
        [DataMember] public bool IsActive { get; set; }
        [DataMember] public bool IsSuperUser { get; set; }
        [DataMember] public string Lastname { get; set; }
        [DataMember] public string LoginName { get; set; }
        [DataMember] public string LoginPassword { get; set; }
        [DataMember] public string RibbonSettings { get; set; }
        [DataMember] public string RibbonSettingsCMS { get; set; }
        [DataMember] public int ThemeSelection { get; set; }
        [DataMember] public int UserID { get; set; }
    }
}
