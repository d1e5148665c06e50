/*
 * Adds members to the ILordaliaServer service contract and to several data types that are declared
 * in more than one place. The interface gains parameterless operations that each return one whole
 * list, and the partial classes and structs gain members. Because partial declarations merge into
 * a single type, members added here serialize under the [DataContract] namespace of the merged
 * type. For example, LevyInfo's members serialize under BelraBex and AccountsStruct's under
 * BelraBex.Structs, as declared in Structs.cs.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;
using JalvaVel.LordaliaWCF.Structs;

namespace JalvaVel.LordaliaWCF
{
    /// <summary>
    /// The operations and data that new SdlCache(bool) loads from LordaliaServer: the venue's lists, and the
    /// venue's settings behind SdlCache.ActiveVenue* and SdlCache.Interfaces.
    /// </summary>
    public partial interface ILordaliaServer
    {
        /// <summary>
        /// Each operation sends no arguments and gets the complete List&lt;T&gt; back in one reply,
        /// so the reply grows with the list. The elements are deserialized through their own data
        /// contracts.
        /// </summary>
        [OperationContract] List<BrameviaRateName> LoadAllRateNames();
        [OperationContract] List<SdlUser> LoadAllUsers();
        [OperationContract] List<BrameviaTerminal> LoadAllTerminals();
        [OperationContract] List<StorageArea> LoadAllStorageAreas();
        [OperationContract] List<SdlCountry> LoadAllCountries();
        [OperationContract] List<SdlExpenseType> LoadAllExpenseTypes();
        [OperationContract] List<SdlMarketCategory> LoadAllMarketCategories();
        [OperationContract] List<SdlReservationTextThree> LoadAllReservationText3s();
        [OperationContract] List<SdlReferal> LoadAllReferals();
        [OperationContract] List<SdlPOSRateRules> LoadAllPosRateRules();
        [OperationContract] List<SdlModifierRules> LoadAllModifierRules();
        [OperationContract] List<SellingOptions> LoadAllSellingOptions();
        [OperationContract] List<SdlPaymentType> LoadAllPaymentTypes();
        [OperationContract] List<LevyInfo> LoadAllLevies();
        [OperationContract] List<BrameviaCurrency> LoadAllCurrencies();
        [OperationContract] List<ProductVolume> LoadAllProductVolumes();
        [OperationContract] List<ProductWeight> LoadAllProductWeights();
        [OperationContract] List<TaxInfo> LoadAllTaxes();
        [OperationContract] List<SdlReservationStatus> LoadAllReservationStatuses();
        [OperationContract] List<SdlAccountType> LoadAllAccountTypes();
    }

    public partial class SdlVenueInfo
    {
        /// <summary>
        /// ID members such as DefaultRateNameID and DefaultTaxID are plain ints, and 0 is also what
        /// an absent element gives.
        /// </summary>
        [DataMember] public int DefaultRateNameID { get; set; }
        [DataMember] public int DefaultTaxID { get; set; }
        [DataMember] public int AccountID { get; set; }
        [DataMember] public bool PromptReason { get; set; }
        [DataMember] public string VenueType { get; set; }
        [DataMember] public bool BOSinCMS { get; set; }
        [DataMember] public bool AllowSMSWebservice { get; set; }
        [DataMember] public bool AllowGOA { get; set; }
        [DataMember] public bool AllowEGuest { get; set; }
        [DataMember] public bool AltCurrencyActivated { get; set; }
        [DataMember] public string AltCurrencyName { get; set; }
        [DataMember] public bool ManageByInvoiceControl { get; set; }
        [DataMember] public string ContactDatabaseName { get; set; }
        [DataMember] public string NightsBridgeBBID { get; set; }
        [DataMember] public string POSRemoteResIPAddress { get; set; }
        /// <summary>
        /// The port is stored as an int beside a string address, and nothing here checks that it
        /// lies in the 0 to 65535 range.
        /// </summary>
        [DataMember] public int POSRemoteResIPPort { get; set; }
        [DataMember] public bool POSRemoteResPostCasualSales { get; set; }
        [DataMember] public bool AllowDuplicateKeyCards { get; set; }
        [DataMember] public string KeyCardDeviceID { get; set; }
        [DataMember] public bool KeyCardTrackOnly { get; set; }
        [DataMember] public bool ESDActive { get; set; }
        [DataMember] public int ESDDeviceID { get; set; }
        [DataMember] public string ESDTerminalID { get; set; }
    }

    public partial class TaxInfo
    {
        /// <summary>
        /// No [DataMember] here sets a Name, so the wire names keep the m prefix, for example
        /// mRuleDays.
        /// </summary>
        [DataMember] public string mName { get; set; }
        [DataMember] public bool mRuleActive { get; set; }
        [DataMember] public int mRuleDays { get; set; }
        [DataMember] public double mRulePercentage { get; set; }
    }

    public partial class SdlExpenseType
    {
        [DataMember] public bool IsCredit { get; set; }
    }

    public partial class BrameviaCurrency
    {
        [DataMember] public int CurrencyID { get; set; }
    }

    public partial class SdlReservationStatus
    {
        [DataMember] public int ReservationStatusID { get; set; }
    }

    public partial struct LevyInfo
    {
        /// <summary>
        /// These are fields on a struct, so a LevyInfo taken out of a list is a copy, and setting
        /// mName on that copy leaves the list entry unchanged.
        /// </summary>
        [DataMember] public int mLevyID;
        [DataMember] public string mName;
    }
}

namespace JalvaVel.LordaliaWCF.Structs
{
    public partial struct AccountsStruct
    {
        /// <summary>
        /// This bool joins mAccountID, mAccountTypeID, mIsActive and mName in the same struct, and
        /// it is false when the element is missing.
        /// </summary>
        [DataMember] public bool mExcludeGratuities;
    }
}
