-- The suite's SQL Server database: the tables and columns that its SQL names (BelraBex 021/007/002,
-- LANREVO 005/030, WEBHOST 037, the JalvaVel scripts 014/019, the forms' queries, the metadata tables
-- SsTables, SsColumns, SsSequences, SsScripts), with the types its readers take (GetDecimal: decimal,
-- GetBoolean: bit, GetInt32/SQLGetId: int, GetDateTime: datetime, GetString: nvarchar...).
-- Plain T-SQL DDL; the SQL Server stand-in (stubs/SqlServer) creates it in each new database.
-- A table's own key is an IDENTITY column where the code reads it back (OUTPUT inserted.X) or names it
-- after the table (Row_<Name>ID in the booking engine's tables, else <Name>ID); link tables (Sx*) have none.

CREATE TABLE Addresses (
    Address nvarchar(max) NULL,
    City nvarchar(255) NULL,
    Province nvarchar(255) NULL,
    Code nvarchar(255) NULL,
    CountryID int NULL,
    AddressTypeID int NULL,
    IsPhysical bit NULL,
    IsPostal bit NULL,
    ClientID int NULL,
    AddressID int IDENTITY(1,1) PRIMARY KEY
);

CREATE TABLE AvailabilityLogs (
    LogDate datetime NULL,
    VenueID int NULL,
    ChannelID int NULL,
    ProductTypeID int NULL,
    RoomCode nvarchar(255) NULL,
    StartDate datetime NULL,
    EndDate datetime NULL
);

CREATE TABLE BidvestTransactions (
    VenueID int NULL,
    Downloaded bit NULL,
    TransactionID int NULL,
    Amount decimal(18,2) NULL,
    CreditCardReference nvarchar(255) NULL,
    DateCreated datetime NULL,
    Comments nvarchar(max) NULL,
    LordaliaPerc real NULL,
    CurrencyCode nvarchar(255) NULL,
    ExchangeRate decimal(18,4) NULL,
    AccountID int NULL,
    ReservationID int NULL,
    ContactID int NULL
);

CREATE TABLE Clients (
    Name nvarchar(255) NULL,
    ClientID int IDENTITY(1,1) PRIMARY KEY,
    Rooms int NULL,
    Version nvarchar(255) NULL,
    Website nvarchar(255) NULL,
    SBE bit NULL,
    DEMO bit NULL,
    CMS bit NULL,
    CRM bit NULL,
    CSS bit NULL,
    SMS bit NULL,
    NBINT bit NULL,
    DateSaved datetime NULL,
    SupportAreaID int NULL,
    LiteApplicationID nvarchar(255) NULL,
    ApplicationID nvarchar(255) NULL,
    InvoiceText nvarchar(max) NULL,
    InvoiceLogoURL nvarchar(max) NULL,
    BankingUserGroup nvarchar(255) NULL,
    BankingSMS bit NULL,
    eCommerce bit NULL
);

CREATE TABLE Contacts (
    Title nvarchar(255) NULL,
    FirstName nvarchar(255) NULL,
    LastName nvarchar(255) NULL,
    Address nvarchar(max) NULL,
    City nvarchar(255) NULL,
    State nvarchar(255) NULL,
    Zip nvarchar(255) NULL,
    Country nvarchar(255) NULL,
    EMail nvarchar(255) NULL,
    Phone1 nvarchar(255) NULL,
    Birthdate datetime NULL,
    Anniversary datetime NULL
);

CREATE TABLE Downloads (
    RequestID int IDENTITY(1,1) PRIMARY KEY,
    VenueID int NULL,
    RequestTypeID int NULL,
    ReservationID int NULL,
    ContactID int NULL,
    Remarks nvarchar(max) NULL,
    GuestSatisfaction int NULL,
    PaymentTypeID int NULL,
    PaymentAmount decimal(18,2) NULL,
    PaymentDateEffective datetime NULL,
    ProductID int NULL,
    ProductQty int NULL,
    ProductPrice decimal(18,2) NULL,
    ProductChargeDaily bit NULL,
    SetTentative bit NULL,
    IsServiceMessage bit NULL
);

CREATE TABLE eGuestRegCustomFields (
    Display bit NULL,
    Enforce bit NULL,
    DisplayText nvarchar(max) NULL,
    FieldID int NULL,
    VenueID int NULL
);

CREATE TABLE eGuestRegForms (
    VenueID int NULL,
    ReservationID int NULL,
    FieldID int NULL,
    Value nvarchar(255) NULL,
    Value1 nvarchar(255) NULL,
    Value2 nvarchar(255) NULL,
    Value3 nvarchar(255) NULL,
    Value4 nvarchar(255) NULL
);

CREATE TABLE eGuestRegHeaderFooter (
    Header nvarchar(max) NULL,
    Footer nvarchar(max) NULL,
    VenueID int NULL
);

CREATE TABLE eGuestRegProducts (
    ProductID int NULL,
    Name nvarchar(255) NULL,
    MaxQty int NULL,
    UnitPrice decimal(18,2) NULL,
    VenueID int NULL
);

CREATE TABLE eGuestRegTemplate (
    FieldID int NULL,
    DisplayText nvarchar(max) NULL,
    WhereSavedText nvarchar(max) NULL
);

CREATE TABLE GarletorCities (
    CityID int IDENTITY(1,1) PRIMARY KEY,
    Name nvarchar(255) NULL,
    CountryID int NULL,
    ProvinceID int NULL
);

CREATE TABLE GarletorContactText1s (
    IsActive bit NULL,
    Name nvarchar(255) NULL,
    ContactText1ID int IDENTITY(1,1) PRIMARY KEY
);

CREATE TABLE GarletorContactText2s (
    IsActive bit NULL,
    Name nvarchar(255) NULL,
    ContactText2ID int IDENTITY(1,1) PRIMARY KEY
);

CREATE TABLE GarletorContactTypes (
    ContactTypeID int IDENTITY(1,1) PRIMARY KEY,
    Name nvarchar(255) NULL,
    DataFlag int NULL,
    DisplayFlag int NULL
);

CREATE TABLE GarletorExpenseTypes (
    ExpenseTypeID int IDENTITY(1,1) PRIMARY KEY,
    IsActive bit NULL,
    Name nvarchar(255) NULL,
    Description nvarchar(max) NULL
);

CREATE TABLE GarletorGLCodes (
    GLCodeID int IDENTITY(1,1) PRIMARY KEY,
    GLAccount nvarchar(255) NULL,
    GLAccountDescription nvarchar(max) NULL,
    DefaultAccount nvarchar(255) NULL,
    VenueID int NULL,
    ExpenseTypeID int NULL,
    ProductID int NULL,
    LevyID int NULL,
    PaymentTypeID int NULL,
    ReverseAccount nvarchar(255) NULL,
    GenerateReversal bit NULL,
    PosRevenueID int NULL,
    SubCategoryID int NULL,
    CategoryID int NULL
);

CREATE TABLE GarletorGoodsOnHand (
    ProductID int NULL,
    StorageAreaID int NULL,
    BalanceAvail decimal(18,4) NULL
);

CREATE TABLE GarletorIssuedStock (
    IssueID int NULL,
    ReceivingUserID int NULL,
    ProductID int NULL,
    Quantity decimal(18,4) NULL,
    DateIssued datetime NULL,
    StorageAreaID int NULL,
    UserIDIssued int NULL,
    CostPrice decimal(18,2) NULL,
    ProductName nvarchar(255) NULL,
    Measurement nvarchar(255) NULL,
    Reason nvarchar(max) NULL,
    RecipeID int NULL
);

CREATE TABLE GarletorIssueReasons (
    IsActive bit NULL,
    Reason nvarchar(max) NULL,
    ReasonID int NULL
);

CREATE TABLE GarletorLevies (
    LevyID int IDENTITY(1,1) PRIMARY KEY,
    IsActive bit NULL,
    Name nvarchar(255) NULL,
    Description nvarchar(max) NULL
);

CREATE TABLE GarletorPastelMappings (
    Pastel_InternalID int NULL,
    AccountID int NULL,
    ReservationID int NULL,
    contactid nvarchar(255) NULL,
    InvoiceID int NULL,
    InternalGuid uniqueidentifier NULL,
    PosRevenueID int NULL,
    CloseID int NULL,
    InternalCode nvarchar(255) NULL
);

CREATE TABLE GarletorPaymentTypes (
    PaymentTypeID int IDENTITY(1,1) PRIMARY KEY,
    IsActive bit NULL,
    Name nvarchar(255) NULL,
    Description nvarchar(max) NULL
);

CREATE TABLE GarletorProducts (
    ProductID int IDENTITY(1,1) PRIMARY KEY,
    ProductTypeID int NULL,
    VenueID int NULL,
    Responsible_UserID int NULL,
    IsActive bit NULL,
    IsTaxable bit NULL,
    IntBlocked bit NULL,
    IsHidden bit NULL,
    IsDummy bit NULL,
    Name nvarchar(255) NULL,
    Description nvarchar(max) NULL,
    DateCreated datetime NULL,
    DispSequence int NULL,
    ColForeR tinyint NULL,
    ColForeG tinyint NULL,
    ColForeB tinyint NULL,
    ColBackR tinyint NULL,
    ColBackG tinyint NULL,
    ColBackB tinyint NULL,
    ImageIndex int NULL,
    Postings nvarchar(255) NULL,
    ProductStatusID int NULL,
    CostPerc decimal(18,2) NULL,
    SubCategoryID int NULL
);

CREATE TABLE GarletorProductStatuses (
    ProductStatusID int NULL,
    IsActive bit NULL,
    Code nvarchar(255) NULL,
    Description nvarchar(max) NULL,
    ColForeR tinyint NULL,
    ColForeG tinyint NULL,
    ColForeB tinyint NULL,
    ColBackR tinyint NULL,
    ColBackG tinyint NULL,
    ColBackB tinyint NULL,
    OnCheckIn bit NULL,
    OnCheckOut bit NULL
);

CREATE TABLE GarletorProductTypes (
    ProductTypeID int IDENTITY(1,1) PRIMARY KEY,
    ProductTypeType nvarchar(255) NULL
);

CREATE TABLE GarletorProfileClasses (
    Name nvarchar(255) NULL,
    ProfileClassID int IDENTITY(1,1) PRIMARY KEY,
    MultipleSelect bit NULL
);

CREATE TABLE GarletorProfileInstances (
    Name nvarchar(255) NULL,
    ProfileInstanceID int IDENTITY(1,1) PRIMARY KEY,
    ProfileClassID int NULL
);

CREATE TABLE GarletorProvinces (
    ProvinceID int IDENTITY(1,1) PRIMARY KEY,
    Name nvarchar(255) NULL,
    CountryID int NULL
);

CREATE TABLE GarletorReservationReasons (
    ReservationReasonID int IDENTITY(1,1) PRIMARY KEY,
    IsActive bit NULL,
    Description nvarchar(max) NULL
);

CREATE TABLE GarletorReservationTypes (
    ReservationTypeID int IDENTITY(1,1) PRIMARY KEY,
    VenueID int NULL,
    IsActive bit NULL,
    Code nvarchar(255) NULL,
    Description nvarchar(max) NULL,
    IsComplimentary bit NULL
);

CREATE TABLE GarletorRestaurants (
    RestaurantID int IDENTITY(1,1) PRIMARY KEY,
    VenueID int NULL,
    Name nvarchar(255) NULL,
    OffersBreakfast bit NULL,
    OffersDinner bit NULL,
    MonHoursFrom nvarchar(255) NULL,
    MonHoursTo nvarchar(255) NULL,
    TueHoursFrom nvarchar(255) NULL,
    TueHoursTo nvarchar(255) NULL,
    WedHoursFrom nvarchar(255) NULL,
    WedHoursTo nvarchar(255) NULL,
    ThurHoursFrom nvarchar(255) NULL,
    ThurHoursTo nvarchar(255) NULL,
    FriHoursFrom nvarchar(255) NULL,
    FriHoursTo nvarchar(255) NULL,
    SatHoursFrom nvarchar(255) NULL,
    SatHoursTo nvarchar(255) NULL,
    SunHoursFrom nvarchar(255) NULL,
    SunHoursTo nvarchar(255) NULL,
    CuisinesProvided nvarchar(255) NULL
);

CREATE TABLE GarletorStorageAreas (
    Name nvarchar(255) NULL,
    AreaID int NULL
);

CREATE TABLE GarletorTitles (
    Name nvarchar(255) NULL,
    TitleID int IDENTITY(1,1) PRIMARY KEY
);

CREATE TABLE GarletorViewColumns (
    ViewID nvarchar(255) NULL,
    ColumnName nvarchar(255) NULL,
    DisplayName nvarchar(255) NULL,
    DisplayLength nvarchar(255) NULL,
    ColOrder int NULL,
    TrueValue nvarchar(255) NULL,
    FalseValue nvarchar(255) NULL,
    ViewColumnID int IDENTITY(1,1) PRIMARY KEY,
    Flags nvarchar(255) NULL
);

CREATE TABLE GarletorViews (
    Name nvarchar(255) NULL,
    TableName nvarchar(255) NULL,
    GridName nvarchar(255) NULL,
    ViewID int IDENTITY(1,1) PRIMARY KEY
);

CREATE TABLE RateLogs (
    LogDate datetime NULL,
    VenueID int NULL,
    ChannelID int NULL,
    ProductTypeID int NULL,
    RoomCode nvarchar(255) NULL,
    RateNameID int NULL,
    RateCode nvarchar(255) NULL,
    StartDate datetime NULL,
    EndDate datetime NULL
);

CREATE TABLE ReservationNotes (
    Description nvarchar(max) NULL
);

CREATE TABLE Reservations (
    ReservationID int IDENTITY(1,1) PRIMARY KEY,
    Adult nvarchar(255) NULL,
    Child nvarchar(255) NULL,
    GuestHistoryID int NULL,
    Title nvarchar(255) NULL,
    Initial nvarchar(255) NULL,
    Name nvarchar(255) NULL,
    Surname nvarchar(255) NULL,
    ID nvarchar(255) NULL,
    Cell nvarchar(255) NULL,
    Fax nvarchar(255) NULL,
    Email nvarchar(255) NULL,
    Expire nvarchar(255) NULL,
    Receptionist nvarchar(255) NULL,
    Comments nvarchar(max) NULL,
    Vehicle nvarchar(255) NULL,
    Trailer nvarchar(255) NULL
);

CREATE TABLE ResortInfo (
    Telephone nvarchar(255) NULL,
    Cell nvarchar(255) NULL,
    Email nvarchar(255) NULL
);

CREATE TABLE Response (
    RequestID int NULL,
    VenueID int NULL,
    ReservationID int NULL,
    ContactID int NULL,
    DateArrival datetime NULL,
    DateDeparture datetime NULL,
    RoomCode nvarchar(255) NULL,
    RoomDescription nvarchar(max) NULL,
    Adults int NULL,
    Children int NULL,
    GuestTitle nvarchar(255) NULL,
    GuestName nvarchar(255) NULL,
    GuestEmail nvarchar(255) NULL,
    GuestBalance decimal(18,2) NULL,
    ePayID nvarchar(255) NULL,
    VCSId nvarchar(255) NULL,
    CheckedOut bit NULL,
    CurrencySymbol nvarchar(255) NULL,
    IDNumber nvarchar(255) NULL,
    PassportNumber nvarchar(255) NULL,
    HomeTelNumber nvarchar(255) NULL,
    CellNumber nvarchar(255) NULL,
    Nationality nvarchar(255) NULL,
    VehicleRegNumber nvarchar(255) NULL,
    PostalAddress bit NULL,
    PostalCode bit NULL,
    BirthDate datetime NULL,
    ETA nvarchar(255) NULL,
    BREAK nvarchar(255) NULL,
    WAITFOR nvarchar(255) NULL,
    DELAY nvarchar(255) NULL
);

CREATE TABLE ResponseTransactions (
    ResponseID int NULL,
    DateEffective datetime NULL,
    DateCapture datetime NULL,
    BankDate datetime NULL,
    Name nvarchar(255) NULL,
    Description nvarchar(max) NULL,
    Invoice nvarchar(255) NULL,
    Quantity decimal(18,4) NULL,
    ReservationID int NULL,
    TransactionID int NULL,
    AccountID int NULL,
    ContactID int NULL,
    ProductID int NULL,
    LevyID int NULL,
    PaymentTypeID int NULL,
    ExpenseTypeID int NULL,
    Amount decimal(18,2) NULL,
    UnitPrice decimal(18,2) NULL,
    VenueID int NULL
);

CREATE TABLE SdAccounts (
    AccountID int NULL,
    AccountNumber nvarchar(255) NULL,
    IsActive bit NULL,
    VenueID int NULL,
    Name nvarchar(255) NULL,
    Taxed bit NULL,
    AccountTypeID int NULL,
    CountryID int NULL,
    Description nvarchar(max) NULL,
    VATRegNo nvarchar(255) NULL,
    CompanyRegNo nvarchar(255) NULL,
    Comment nvarchar(max) NULL,
    Email nvarchar(255) NULL,
    AddrWebURL nvarchar(255) NULL,
    RedFlag bit NULL,
    CCardID int NULL,
    BankID int NULL,
    IsDebtor bit NULL,
    IsCreditor bit NULL,
    BlockPos bit NULL,
    DepositRequired real NULL,
    CompanyName nvarchar(255) NULL,
    MerchantNumber nvarchar(255) NULL,
    ContactID int NULL,
    WebGUIDno uniqueidentifier NULL,
    RateNameID int NULL,
    TelNumberCell nvarchar(255) NULL,
    TelNumberWork nvarchar(255) NULL,
    FaxNumberWork nvarchar(255) NULL,
    AddressPostalAddress nvarchar(max) NULL,
    AddressPostalProv nvarchar(255) NULL,
    AddressPostalCode nvarchar(255) NULL,
    AddressPostalCity nvarchar(255) NULL,
    AddressPostalCntryID int NULL,
    AddressWorkAddress nvarchar(max) NULL,
    AddressWorkProv nvarchar(255) NULL,
    AddressWorkCode nvarchar(255) NULL,
    AddressWorkCity nvarchar(255) NULL,
    AddressWorkCntryID int NULL,
    RealTime_RateNameID int NULL,
    SpecialAutoDisplay bit NULL,
    SpecialText nvarchar(max) NULL,
    Responsible_UserID int NULL,
    Row_AccountID int IDENTITY(1,1) PRIMARY KEY,
    Tell nvarchar(255) NULL,
    Cell nvarchar(255) NULL,
    Row_ContactID int NULL,
    DefaultCommissionPercentage real NULL,
    DeductFromDeposit decimal(18,2) NULL
);

CREATE TABLE SdAttachments (
    Email nvarchar(255) NULL,
    AttachmentID int IDENTITY(1,1) PRIMARY KEY,
    EmailID int NULL,
    FileName nvarchar(255) NULL,
    DataLength int NULL,
    Data varbinary(max) NULL
);

CREATE TABLE SdAvailability (
    ProductID int NULL,
    Row_ReservationID int NULL,
    VenueID int NULL,
    StartDate datetime NULL,
    EndDate datetime NULL,
    Updated_eRes bit NULL,
    Updated_In1 bit NULL,
    Updated_Staah bit NULL,
    Updated_SiteMinder bit NULL,
    Updated_BookingCom bit NULL,
    Updated_NBridge bit NULL,
    Updated_Expedia bit NULL,
    Updated_TripAdvisor bit NULL,
    Updated_Agoda bit NULL,
    Updated_BookingSuite bit NULL,
    Updated_Sabre bit NULL,
    Updated_MyAllocator bit NULL,
    Updated_HostelWorld bit NULL,
    AvailabilityID int IDENTITY(1,1) PRIMARY KEY,
    Active bit NULL,
    ProductTypeID int NULL,
    MyAllocatorUpdateID nvarchar(255) NULL
);

CREATE TABLE SdBankPayments (
    BankPaymentID int IDENTITY(1,1) PRIMARY KEY,
    DeclineReason nvarchar(max) NULL,
    VenueID int NULL,
    PaymentDate datetime NULL,
    Payment_TransactionID int NULL,
    PaymentTypeID int NULL,
    Amount decimal(18,2) NULL
);

CREATE TABLE SdBanks (
    BankName nvarchar(255) NULL,
    BranchName nvarchar(255) NULL,
    BranchCode nvarchar(255) NULL,
    AccountHolder nvarchar(255) NULL,
    AccountNumber nvarchar(255) NULL,
    BankAccountTypeID int NULL,
    SwiftCode nvarchar(255) NULL,
    BankID int IDENTITY(1,1) PRIMARY KEY
);

CREATE TABLE SdBankTransactions (
    ClientID int NULL,
    DateCreated datetime NULL,
    Amount decimal(18,2) NULL,
    Reference nvarchar(255) NULL,
    HolderCell nvarchar(255) NULL,
    HolderEmail nvarchar(255) NULL,
    CardNumber nvarchar(255) NULL,
    TransactionID int IDENTITY(1,1) PRIMARY KEY
);

CREATE TABLE SdBilkers (
    VenueID int NULL,
    ContactID int NULL,
    BilkerID int IDENTITY(1,1) PRIMARY KEY,
    CaseNumber nvarchar(255) NULL,
    Offence nvarchar(255) NULL,
    Photo1 varbinary(max) NULL,
    Photo2 varbinary(max) NULL,
    Alias1 nvarchar(255) NULL,
    Alias2 nvarchar(255) NULL,
    Alias3 nvarchar(255) NULL,
    Alias4 nvarchar(255) NULL,
    Alias5 nvarchar(255) NULL,
    DateCreated datetime NULL,
    Category nvarchar(255) NULL
);

CREATE TABLE SdCCards (
    CCardTypeID int NULL,
    CardNumber nvarchar(255) NULL,
    HolderName nvarchar(255) NULL,
    CVVCode nvarchar(255) NULL,
    ExpMonth tinyint NULL,
    ExpYear smallint NULL,
    CCardID int IDENTITY(1,1) PRIMARY KEY
);

CREATE TABLE SdChannels (
    ChannelID int IDENTITY(1,1) PRIMARY KEY,
    VenueID int NULL,
    Name nvarchar(255) NULL,
    LordaliaCommPerc real NULL,
    LordaliaCommAmount decimal(18,2) NULL,
    CommissionDeducted bit NULL,
    OwnWebsiteChannel nvarchar(255) NULL,
    XML nvarchar(max) NULL,
    FacebookPageID int NULL
);

CREATE TABLE SdChannelVenueSpecials (
    VenueID int NULL,
    RateNameID int NULL,
    SpecialID int NULL,
    StartDate datetime NULL
);

CREATE TABLE SdClosingStock (
    UnitsAvailable decimal(18,4) NULL,
    DayEndID int NULL,
    ProductID int NULL,
    CostPrice decimal(18,2) NULL,
    StorageAreaID int NULL
);

CREATE TABLE SdConferenceReservations (
    ConferenceReservationID int IDENTITY(1,1) PRIMARY KEY,
    VenueID int NULL,
    Conf_ReservationID int NULL,
    Other_AccountID int NULL,
    Agent_AccountID int NULL,
    UserID int NULL,
    ProductID int NULL,
    RateNameID int NULL,
    IsActive bit NULL,
    IsConfRoom bit NULL,
    DateCreated datetime NULL,
    DateArrival datetime NULL,
    DateDepart datetime NULL,
    StartTime nvarchar(255) NULL,
    EndTime nvarchar(255) NULL,
    Adults smallint NULL,
    Child1 smallint NULL,
    Child2 smallint NULL,
    Child3 smallint NULL
);

CREATE TABLE SdContacts (
    ContactID int NULL,
    LastName nvarchar(255) NULL,
    FirstName nvarchar(255) NULL,
    Row_ContactID int IDENTITY(1,1) PRIMARY KEY,
    ContactTypeID int NULL,
    AccountID int NULL,
    IsActive bit NULL,
    TitleID int NULL,
    UserText1 nvarchar(255) NULL,
    UserText2 nvarchar(255) NULL,
    TellWork nvarchar(255) NULL,
    Cell nvarchar(255) NULL,
    Email nvarchar(255) NULL,
    CompanyID int NULL,
    AddressCountry nvarchar(255) NULL,
    IdentityNumber nvarchar(255) NULL,
    PassPortNumber nvarchar(255) NULL,
    Nationality nvarchar(255) NULL
);

CREATE TABLE SdContactText1s (
    ContactText1ID int IDENTITY(1,1) PRIMARY KEY,
    ChannelID int NULL,
    Name nvarchar(255) NULL,
    VenueID int NULL
);

CREATE TABLE SdContactText2s (
    ContactText2ID int IDENTITY(1,1) PRIMARY KEY,
    ChannelID int NULL,
    Name nvarchar(255) NULL,
    VenueID int NULL
);

CREATE TABLE SdCreditNotes (
    InvoiceID int NULL,
    DateCreated datetime NULL,
    UserID int NULL,
    VenueID int NULL,
    Comments nvarchar(max) NULL,
    CreditNoteID int IDENTITY(1,1) PRIMARY KEY
);

CREATE TABLE SdCustomDocuments (
    DocumentId int IDENTITY(1,1) PRIMARY KEY,
    VenueId int NULL,
    ChannelId int NULL,
    Name nvarchar(255) NULL,
    Body nvarchar(max) NULL,
    GuestTransactions bit NULL,
    BookCompanyTransactions bit NULL,
    PayCompanyTransactions bit NULL,
    AllTransactions bit NULL,
    GroupDetails bit NULL
);

CREATE TABLE SdCustomRates (
    CustomRateID int IDENTITY(1,1) PRIMARY KEY
);

CREATE TABLE SdDependants (
    IsMale bit NULL,
    Lastname nvarchar(255) NULL,
    Firstname nvarchar(255) NULL,
    Birthdate datetime NULL,
    TitleID int NULL,
    DependantTypeID int NULL,
    ContactID int NULL,
    DependantID int IDENTITY(1,1) PRIMARY KEY
);

CREATE TABLE SdEmailAddresses (
    EmailAddressID int IDENTITY(1,1) PRIMARY KEY,
    ContactID int NULL,
    EmailAddress nvarchar(max) NULL
);

CREATE TABLE SdExtraProducts (
    Price decimal(18,2) NULL,
    Quantity int NULL,
    Row_ReservationID int NULL,
    ProductID int NULL,
    EffectiveDate datetime NULL,
    Type nvarchar(255) NULL,
    Code nvarchar(255) NULL,
    Description nvarchar(max) NULL,
    CRSChargeNo int NULL
);

CREATE TABLE SdFaxAttachments (
    Fax nvarchar(255) NULL,
    FaxAttachmentID int IDENTITY(1,1) PRIMARY KEY,
    FaxID int NULL,
    FileName nvarchar(255) NULL,
    DataLength int NULL,
    Data varbinary(max) NULL
);

CREATE TABLE SdGalleryImages (
    FileData varbinary(max) NULL,
    FileSize int NULL,
    PMSImageID nvarchar(255) NULL,
    VenueID int NULL,
    BDCTagID int NULL,
    ImageID int NULL,
    IsMain bit NULL,
    ChannelPropertyID int NULL,
    Amenity nvarchar(255) NULL,
    Caption nvarchar(255) NULL,
    ChannelID int NULL
);

CREATE TABLE SdHTMLDocs (
    HTMLDocID int IDENTITY(1,1) PRIMARY KEY
);

CREATE TABLE SdImages (
    ImageID int IDENTITY(1,1) PRIMARY KEY,
    FileSize int NULL,
    FileData varbinary(max) NULL,
    WebGUIDno uniqueidentifier NULL
);

CREATE TABLE SdInvoices (
    InvoiceID int IDENTITY(1,1) PRIMARY KEY,
    IsCancelled bit NULL,
    ReservationID int NULL,
    AccountID int NULL,
    IssueDate datetime NULL,
    Comments nvarchar(max) NULL,
    DateCreated datetime NULL,
    ContactID int NULL,
    Pastel_ExportID int NULL,
    UserID int NULL,
    VenueID int NULL,
    Cancel_UserID int NULL,
    Cancel_Date datetime NULL,
    Cancel_Reason bit NULL,
    Row_ReservationID int NULL,
    IsProforma bit NULL
);

CREATE TABLE SdlAccountingExports (
    AccountingExportID int IDENTITY(1,1) PRIMARY KEY,
    DateExported datetime NULL
);

CREATE TABLE SdlAccountTypes (
    AccountTypeID int IDENTITY(1,1) PRIMARY KEY,
    Name nvarchar(255) NULL,
    DataFlag int NULL,
    DisplayFlag int NULL,
    InternalAccount bit NULL
);

CREATE TABLE SdlAgentRates (
    CommDeducted bit NULL,
    AccountID int NULL,
    RateNameID int NULL,
    AgentRateID int IDENTITY(1,1) PRIMARY KEY,
    Commission real NULL
);

CREATE TABLE SdLastUsedViews (
    ViewID int NULL,
    UserID nvarchar(255) NULL,
    TableName nvarchar(255) NULL,
    GridName int NULL,
    LastUsedViewID int IDENTITY(1,1) PRIMARY KEY
);

CREATE TABLE SdlAttractions (
    AttractionID int IDENTITY(1,1) PRIMARY KEY,
    VenueID int NULL,
    Name nvarchar(255) NULL,
    Type nvarchar(255) NULL,
    DistanceUnit nvarchar(255) NULL,
    Distance decimal(18,2) NULL,
    IsActive bit NULL
);

-- The venue's monthly budget per sales category (SuhBudgets).
CREATE TABLE SdlBudgets (
    BudgetID int IDENTITY(1,1) PRIMARY KEY,
    VenueID int NULL,
    BudgetYear int NULL,
    BudgetMonth int NULL,
    ProductTypeID int NULL,
    Amount decimal(18,2) NULL
);

CREATE TABLE SdlCities (
    CityID int IDENTITY(1,1) PRIMARY KEY,
    Name nvarchar(255) NULL,
    CountryID int NULL,
    ProvinceID int NULL
);

CREATE TABLE SdlConferenceSetups (
    ConferenceSetupID int IDENTITY(1,1) PRIMARY KEY,
    ConferenceSetupTypeID int NULL,
    QTY int NULL,
    StartTime nvarchar(255) NULL,
    Description nvarchar(max) NULL
);

CREATE TABLE SdlConferenceSetupTypes (
    ConferenceSetupTypeID int IDENTITY(1,1) PRIMARY KEY,
    Name nvarchar(255) NULL,
    DisplaySequence nvarchar(255) NULL
);

CREATE TABLE SdlConferenceTypes (
    ConferenceTypeID int IDENTITY(1,1) PRIMARY KEY,
    VenueID int NULL,
    IsActive bit NULL,
    Name nvarchar(255) NULL
);

CREATE TABLE SdlContracts (
    VenueID int NULL,
    ChannelID int NULL,
    DateAccepted datetime NULL,
    IPAddress nvarchar(max) NULL
);

CREATE TABLE SdLetterAttachments (
    LetterID int NULL,
    Letter nvarchar(max) NULL,
    LetterAttachmentID int IDENTITY(1,1) PRIMARY KEY,
    FileName nvarchar(255) NULL,
    DataLength int NULL,
    Data varbinary(max) NULL
);

CREATE TABLE SdLetters (
    LetterID int IDENTITY(1,1) PRIMARY KEY,
    TaskID int NULL,
    Data nvarchar(max) NULL
);

CREATE TABLE SdlExpenseTypes (
    ExpenseTypeID int IDENTITY(1,1) PRIMARY KEY,
    ShowRefund bit NULL,
    Name nvarchar(255) NULL,
    Description nvarchar(max) NULL,
    IsCredit bit NULL,
    IsTaxable bit NULL,
    IsActive bit NULL,
    RepByEffDate bit NULL
);

CREATE TABLE SdlGLCodes (
    GLAccount nvarchar(255) NULL,
    GLAccountDescription nvarchar(max) NULL,
    DefaultAccount nvarchar(255) NULL,
    ProductID int NULL,
    LevyID int NULL,
    PaymentTypeID int NULL,
    ExpenseTypeID int NULL,
    PosRevenueID int NULL,
    SubCategoryID int NULL,
    CategoryID int NULL
);

CREATE TABLE SdlGoodsOnHand (
    OrderNumber nvarchar(255) NULL,
    ProductID int NULL,
    BalanceAvail decimal(18,2) NULL,
    StorageAreaID int NULL
);

CREATE TABLE SdlGoodsReceivedDetail (
    OrderNumber nvarchar(255) NULL,
    NumUnitsReturned decimal(18,4) NULL,
    GoodsID int NULL,
    ProductID int NULL,
    NumUnitsReceived decimal(18,4) NULL,
    UnitPrice decimal(18,2) NULL,
    TaxPerc decimal(18,4) NULL,
    TotUnitsReceived decimal(18,4) NULL,
    MeasurementID int NULL,
    GoodsOnHand nvarchar(255) NULL
);

CREATE TABLE SdlGoodsReceivedHeader (
    OrderNumber nvarchar(255) NULL,
    InvoiceNumber nvarchar(255) NULL,
    SupplierID int NULL,
    VenueAccountNumber nvarchar(255) NULL,
    ReceivingUserID int NULL,
    StorageAreaID int NULL,
    InvoiceTaxPerc decimal(18,4) NULL,
    DiscountAmount decimal(18,2) NULL,
    DiscountIncTax bit NULL,
    DeliveryCost decimal(18,2) NULL,
    InvoiceInclTax bit NULL,
    DeliveryCostInclTax bit NULL,
    DeliveryCostTaxAmount decimal(18,2) NULL,
    DateTimeReceived datetime NULL,
    InvoiceAmount decimal(18,2) NULL,
    InvTaxTotal decimal(18,2) NULL
);

CREATE TABLE SdlGoodsReturnedDetail (
    GoodsID int NULL,
    OrderNumber nvarchar(255) NULL,
    ProductID int NULL,
    NumUnitsReturned decimal(18,4) NULL,
    UnitPrice decimal(18,2) NULL,
    TaxPerc decimal(18,4) NULL,
    TotUnitsReturned decimal(18,4) NULL,
    MeasurementID int NULL,
    GoodsOnHand nvarchar(255) NULL,
    DateReturned datetime NULL
);

CREATE TABLE SdlIssuedStock (
    Quantity decimal(18,4) NULL,
    ProductID int NULL,
    DateIssued datetime NULL,
    CostPrice decimal(18,2) NULL,
    StorageAreaID int NULL,
    UserID int NULL,
    Reason nvarchar(max) NULL
);

CREATE TABLE SdlLevies (
    LevyID int IDENTITY(1,1) PRIMARY KEY,
    VenueID int NULL,
    Name nvarchar(255) NULL,
    Description nvarchar(max) NULL,
    Amount float NULL,
    AmountType tinyint NULL,
    AccomOnly bit NULL,
    IsActive bit NULL
);

CREATE TABLE SdlMarketCategories (
    MarketCategoryID int IDENTITY(1,1) PRIMARY KEY,
    IsActive bit NULL,
    Name nvarchar(255) NULL
);

CREATE TABLE SdlMonthEnds (
    MonthEndID int IDENTITY(1,1) PRIMARY KEY,
    DateExported datetime NULL,
    MonthEndDate datetime NULL,
    DateCreated datetime NULL,
    UserID int NULL,
    OpenBalance decimal(18,2) NULL,
    CloseBalance decimal(18,2) NULL,
    GLOpenBalance decimal(18,2) NULL,
    GLCloseBalance decimal(18,2) NULL,
    RowNum nvarchar(255) NULL
);

CREATE TABLE SdlPastelMappings (
    Pastel_InternalID int NULL,
    AccountID int NULL,
    ReservationID int NULL,
    contactid nvarchar(255) NULL,
    InvoiceID int NULL,
    InternalGUID uniqueidentifier NULL,
    PosRevenueID int NULL,
    ExpenseTypeID int NULL,
    LevyID int NULL,
    CloseID int NULL,
    CategoryID int NULL,
    SubCategoryID int NULL,
    GLAccount nvarchar(255) NULL,
    InternalCode nvarchar(255) NULL,
    TaxID int NULL,
    TransactionID int NULL,
    Link_TransactionID int NULL,
    PaymentTypeID int NULL,
    Post_InvoiceID int NULL,
    IsDeposit bit NULL,
    IsAllocated bit NULL,
    DateEffective datetime NULL
);

CREATE TABLE SdlPaymentTypes (
    PaymentTypeID int IDENTITY(1,1) PRIMARY KEY,
    Name nvarchar(255) NULL,
    Description nvarchar(max) NULL,
    IsActive bit NULL
);

CREATE TABLE SdlPayoutReasons (
    PayoutID int NULL,
    Reason nvarchar(max) NULL,
    IsActive bit NULL
);

CREATE TABLE SdlPolicySetups (
    VenueID int NULL,
    ProductTypeID int NULL,
    RateNameID int NULL,
    CancelChargeBefore nvarchar(255) NULL,
    CancelUntil nvarchar(255) NULL,
    CancelChargeAfter nvarchar(255) NULL,
    MealPlan nvarchar(255) NULL,
    PolicySetupID int IDENTITY(1,1) PRIMARY KEY
);

CREATE TABLE SdlPOSComments (
    POSComment nvarchar(max) NULL
);

CREATE TABLE SdlPOSRevenueCentres (
    POSRevenueID int NULL,
    Name nvarchar(255) NULL,
    IsActive bit NULL
);

CREATE TABLE SdlProducts (
    ProductID int IDENTITY(1,1) PRIMARY KEY,
    SellingOptions nvarchar(255) NULL,
    Name nvarchar(255) NULL,
    Description nvarchar(max) NULL,
    ProductTypeID int NULL,
    VenueID int NULL,
    IsActive bit NULL,
    IsHidden bit NULL,
    SubCategoryID int NULL,
    CategoryID2 int NULL,
    CategoryID3 int NULL,
    CategoryID4 int NULL,
    CategoryID5 int NULL,
    StockItem nvarchar(255) NULL,
    IsSmallProduct bit NULL,
    IsRecipe bit NULL,
    MasterProductID int NULL,
    SmallUnitProductID int NULL,
    SubCategoryID2 int NULL,
    SubCategoryID3 int NULL,
    SubCategoryID4 int NULL,
    SubCategoryID5 int NULL,
    CostPriceDate datetime NULL,
    MeasurementTypeId int NULL,
    IsBulkProduct bit NULL,
    SalesQuantity decimal(18,4) NULL,
    IsTaxable bit NULL
);

CREATE TABLE SdlProductTypes (
    PlateControl nvarchar(255) NULL,
    ProductTypeID int IDENTITY(1,1) PRIMARY KEY,
    ProductTypeType nvarchar(255) NULL,
    VenueID int NULL,
    Is24Hours bit NULL,
    IsActive bit NULL,
    Name nvarchar(255) NULL,
    Description nvarchar(max) NULL,
    IsMiniBar bit NULL,
    xml nvarchar(255) NULL
);

CREATE TABLE SdlProvinces (
    ProvinceID int IDENTITY(1,1) PRIMARY KEY,
    Name nvarchar(255) NULL,
    CountryID int NULL
);

CREATE TABLE SdlPurchaseOrderDetail (
    ProductID int NULL,
    Remarks nvarchar(max) NULL,
    UnitsOrdered decimal(18,4) NULL,
    PriceIncl decimal(18,2) NULL,
    ExcludeVat bit NULL,
    OrderNumber nvarchar(255) NULL
);

CREATE TABLE SdlPurchaseOrderHeader (
    SupplierContactID int NULL,
    TaxPercent decimal(18,4) NULL,
    DeliveryDateTime datetime NULL,
    DiscountAmount decimal(18,2) NULL,
    DiscountInclTax bit NULL,
    SupplierID int NULL,
    DeliveryCost decimal(18,2) NULL,
    DeliveryCostInclTax bit NULL,
    InternalOrderNumber nvarchar(255) NULL,
    OrderNumber nvarchar(255) NULL
);

CREATE TABLE SdlRateNames (
    RateNameID int IDENTITY(1,1) PRIMARY KEY,
    VenueID int NULL,
    IsActive bit NULL,
    Name nvarchar(255) NULL,
    Description nvarchar(max) NULL,
    IsPackage bit NULL,
    IsInternet bit NULL,
    HasChanged bit NULL,
    WebGUIDno uniqueidentifier NULL,
    IsMonthRate bit NULL
);

CREATE TABLE SdlRecipeProductsQty (
    RecipeID int NULL,
    ProductID int NULL,
    Quantity decimal(18,4) NULL,
    CostPrice decimal(18,2) NULL,
    AppliedDate datetime NULL,
    IsActive bit NULL,
    LinkID int NULL
);

CREATE TABLE SdlReferals (
    ReferalID int IDENTITY(1,1) PRIMARY KEY,
    IsActive bit NULL,
    Name nvarchar(255) NULL
);

CREATE TABLE SdlReportFavorites (
    ReportFavoriteID int IDENTITY(1,1) PRIMARY KEY,
    Name nvarchar(255) NULL,
    Reports nvarchar(255) NULL,
    UserID int NULL
);

CREATE TABLE SdlReservationStatuses (
    ReservationStatusID int NULL,
    VenueID int NULL,
    IsActive bit NULL,
    Code nvarchar(255) NULL,
    Description nvarchar(max) NULL,
    ColFontR tinyint NULL,
    ColFontG tinyint NULL,
    ColFontB tinyint NULL,
    ColFillR tinyint NULL,
    ColFillG tinyint NULL,
    ColFillB tinyint NULL
);

CREATE TABLE SdlReservationTypes (
    VenueID int NULL
);

CREATE TABLE SdlRevenue (
    RevenueID int IDENTITY(1,1) PRIMARY KEY,
    RevenueDate datetime NULL,
    ConfirmedAmount1 decimal(18,2) NULL,
    ConfirmedAmount2 decimal(18,2) NULL,
    ConfirmedAmount3 decimal(18,2) NULL,
    ConfirmedAmount4 decimal(18,2) NULL,
    ConfirmedAmount5 decimal(18,2) NULL,
    ConfirmedAmount6 decimal(18,2) NULL,
    ConfirmedAmount7 decimal(18,2) NULL,
    ConfirmedAmount8 decimal(18,2) NULL,
    ConfirmedAmount9 decimal(18,2) NULL,
    ConfirmedAmount10 decimal(18,2) NULL,
    ConfirmedAmount11 decimal(18,2) NULL,
    ConfirmedAmount12 decimal(18,2) NULL,
    ProvisionalAmount1 decimal(18,2) NULL,
    ProvisionalAmount2 decimal(18,2) NULL,
    ProvisionalAmount3 decimal(18,2) NULL,
    ProvisionalAmount4 decimal(18,2) NULL,
    ProvisionalAmount5 decimal(18,2) NULL,
    ProvisionalAmount6 decimal(18,2) NULL,
    ProvisionalAmount7 decimal(18,2) NULL,
    ProvisionalAmount8 decimal(18,2) NULL,
    ProvisionalAmount9 decimal(18,2) NULL,
    ProvisionalAmount10 decimal(18,2) NULL,
    ProvisionalAmount11 decimal(18,2) NULL,
    ProvisionalAmount12 decimal(18,2) NULL
);

CREATE TABLE SdlRoomTypeFacilities (
    RoomTypeFacilityID int IDENTITY(1,1) PRIMARY KEY,
    Description nvarchar(max) NULL,
    BookingComFacilityID int NULL,
    TripAdvisorFacilityID int NULL
);

CREATE TABLE SdlRoomTypeSetups (
    BedSetupID int NULL,
    Description nvarchar(max) NULL,
    Quantity int NULL,
    Pax int NULL,
    SubRoomNo nvarchar(255) NULL,
    SubRoomType nvarchar(255) NULL,
    PrivateBathroom bit NULL,
    VenueID int NULL,
    ProductTypeID int NULL
);

CREATE TABLE SdlSemperApps (
    AppID int NULL,
    Name nvarchar(255) NULL,
    Description nvarchar(max) NULL
);

CREATE TABLE SdlStockLoss (
    TransactionID int NULL,
    ProductID int NULL,
    StorageAreaID int NULL,
    PosTabID int NULL,
    DateCreated datetime NULL
);

CREATE TABLE SdlStockSchedule (
    ScheduleID int NULL,
    IsActive bit NULL,
    StorageAreaID int NULL,
    ScheduledDateTime datetime NULL,
    StockTakenDateTime datetime NULL,
    IsCompleted bit NULL
);

CREATE TABLE SdlStockTake (
    ProductID int NULL,
    ScheduleID int NULL,
    IsTransCreated int NULL,
    BalanceAvailable decimal(18,2) NULL,
    UnitsRecorded decimal(18,4) NULL,
    StockTakeDateTime datetime NULL,
    Reason nvarchar(max) NULL,
    CostPrice decimal(18,2) NULL,
    VarianceCost decimal(18,2) NULL,
    mScheduleID int NULL,
    XML nvarchar(max) NULL,
    StorageAreaID int NULL,
    UserID int NULL
);

CREATE TABLE SdlStockTransfer (
    Units decimal(18,4) NULL,
    ProductID int NULL,
    FromStorageAreaID int NULL,
    TransferDate datetime NULL,
    ToStorageAreaID int NULL,
    XML nvarchar(max) NULL
);

CREATE TABLE SdlStorageAreas (
    AreaID int NULL
);

CREATE TABLE SdlSubCategories (
    SubCategoryID int IDENTITY(1,1) PRIMARY KEY,
    Name nvarchar(255) NULL,
    ProductTypeID int NULL
);

CREATE TABLE SdlTaxes (
    TaxID int IDENTITY(1,1) PRIMARY KEY,
    Percentage float NULL,
    Name nvarchar(255) NULL,
    RuleActive bit NULL,
    RulePercentage float NULL,
    IsActive bit NULL,
    VenueID int NULL,
    Description nvarchar(max) NULL,
    RefNumber nvarchar(255) NULL,
    RuleDays int NULL
);

CREATE TABLE SdMonthRates (
    MonthVal tinyint NULL,
    YearVal smallint NULL,
    RateNameID int NULL,
    MonthRateID int IDENTITY(1,1) PRIMARY KEY,
    ProductID int NULL,
    ProductTypeID int NULL,
    VenueID int NULL,
    RateType tinyint NULL,
    IsActive bit NULL,
    IsPackage bit NULL,
    Adult1 nvarchar(255) NULL,
    Adult2 nvarchar(255) NULL,
    Adult3 nvarchar(255) NULL,
    Adult4 nvarchar(255) NULL,
    Adult5 nvarchar(255) NULL,
    Adult6 nvarchar(255) NULL,
    Adult7 nvarchar(255) NULL,
    Adult8 nvarchar(255) NULL,
    Adult9p nvarchar(255) NULL,
    Child1 nvarchar(255) NULL,
    Child2 nvarchar(255) NULL,
    Child3 nvarchar(255) NULL,
    Unit nvarchar(255) NULL,
    Adultpp nvarchar(255) NULL,
    Child1pp nvarchar(255) NULL,
    Child2pp nvarchar(255) NULL,
    Child3pp nvarchar(255) NULL,
    Quantity nvarchar(255) NULL,
    true nvarchar(255) NULL,
    Updated_In1 nvarchar(255) NULL,
    MyAllocatorUpdateID nvarchar(255) NULL,
    Updated_MyAllocator bit NULL,
    Updated_Semper bit NULL,
    Single nvarchar(255) NULL,
    Sharing nvarchar(255) NULL,
    ExtraAdult nvarchar(255) NULL,
    ChannelID int NULL,
    Updated_eRes nvarchar(255) NULL,
    Updated_Staah nvarchar(255) NULL,
    Updated_SiteMinder nvarchar(255) NULL,
    Updated_BookingCom nvarchar(255) NULL,
    Updated_NBridge nvarchar(255) NULL,
    Updated_Expedia int NULL,
    Updated_Agoda bit NULL,
    Updated_Sabre bit NULL,
    NBridgeRoomCode nvarchar(255) NULL,
    NBridgeHotelCode nvarchar(255) NULL,
    StaahRoomCode nvarchar(255) NULL,
    StaahHotelCode nvarchar(255) NULL,
    BookingComRoomCode nvarchar(255) NULL,
    BookingComRate1Code nvarchar(255) NULL,
    BookingComHotelCode nvarchar(255) NULL,
    ExpediaRoomCode nvarchar(255) NULL,
    ExpediaRate1Code nvarchar(255) NULL,
    ExpediaHotelCode nvarchar(255) NULL,
    SiteMinderRoomCode nvarchar(255) NULL,
    SiteMinderRate1Code nvarchar(255) NULL,
    SiteMinderHotelCode nvarchar(255) NULL,
    AgodaRoomCode nvarchar(255) NULL,
    AgodaRate1Code nvarchar(255) NULL,
    AgodaHotelCode nvarchar(255) NULL,
    eResRoomCode nvarchar(255) NULL,
    eResRate1Code nvarchar(255) NULL,
    eResHotelCode nvarchar(255) NULL,
    Updated_TripAdvisor nvarchar(255) NULL,
    Updated_HostelWorld nvarchar(255) NULL
);

CREATE TABLE SdNotes (
    Description nvarchar(max) NULL,
    UserID int NULL,
    ReservationID int NULL,
    DueDate datetime NULL,
    Reminded bit NULL,
    ContactID int NULL,
    AccountID int NULL,
    UserCreatedID int NULL,
    NoteID int IDENTITY(1,1) PRIMARY KEY,
    QuoteID int NULL
);

CREATE TABLE SdPosSetup (
    ProductID int NULL,
    VenueID int NULL,
    Directory nvarchar(255) NULL,
    PosSetupID int IDENTITY(1,1) PRIMARY KEY,
    PosFileType int NULL,
    Delimiter nvarchar(255) NULL,
    DateCol int NULL,
    DateLen int NULL,
    AccountCol int NULL,
    AccountLen int NULL,
    SplitLen int NULL,
    SplitCol int NULL,
    RoomLen int NULL,
    RoomCol int NULL,
    TermCol int NULL,
    TermLen int NULL,
    TipCol int NULL,
    TipLen int NULL,
    VatCol int NULL,
    VatLen int NULL,
    ExcLen int NULL,
    ExcCol int NULL,
    RecLen int NULL,
    RecCol int NULL,
    Port int NULL
);

CREATE TABLE SdPosTabs (
    UserID int NULL,
    PosTabID int IDENTITY(1,1) PRIMARY KEY,
    Name nvarchar(255) NULL,
    OnlineOrderID int NULL,
    Closed bit NULL,
    Covers nvarchar(255) NULL,
    ExternalAccountID int NULL,
    ExternalReservationID int NULL,
    CNOrigPosTabID int NULL
);

CREATE TABLE SdPosTerminals (
    TerminalName nvarchar(255) NULL,
    TerminalNo nvarchar(255) NULL,
    RevGroup int NULL,
    IsActive bit NULL,
    PosTerminalID int IDENTITY(1,1) PRIMARY KEY,
    VenueID int NULL,
    SalesDepartments nvarchar(255) NULL,
    ProductTypes nvarchar(255) NULL,
    Printer nvarchar(255) NULL
);

CREATE TABLE SdProducts (
    ProductID int IDENTITY(1,1) PRIMARY KEY,
    ChannelID int NULL,
    Code nvarchar(255) NULL,
    Description nvarchar(max) NULL,
    Type nvarchar(255) NULL,
    ProductTypeID int NULL,
    VenueID int NULL,
    Price decimal(18,2) NULL,
    Taxed bit NULL,
    MaxQuantity int NULL,
    Image1 nvarchar(255) NULL,
    Image2 nvarchar(255) NULL,
    Image3 nvarchar(255) NULL,
    Image4 nvarchar(255) NULL,
    Levy1Applied bit NULL,
    Levy2Applied bit NULL,
    DisplayOnWeb bit NULL,
    PMSProductID int NULL,
    FromPMS bit NULL
);

CREATE TABLE SdProductTypes (
    ProductTypeID int IDENTITY(1,1) PRIMARY KEY,
    Type nvarchar(255) NULL,
    Description nvarchar(max) NULL,
    Price decimal(18,2) NULL,
    Taxed bit NULL,
    ChannelID int NULL,
    VenueID int NULL,
    MaxQuantity int NULL,
    Levy1Applied bit NULL,
    Levy2Applied bit NULL
);

CREATE TABLE SdQuoteProducts (
    ProductID int NULL,
    Adults smallint NULL,
    Child1 smallint NULL,
    Child2 smallint NULL,
    Child3 smallint NULL,
    QuoteID int NULL,
    QuoteProductID int IDENTITY(1,1) PRIMARY KEY,
    Accommodation bit NULL
);

CREATE TABLE SdQuotes (
    QuoteID int IDENTITY(1,1) PRIMARY KEY,
    ContactID int NULL,
    OtherAccID int NULL,
    RateNameID int NULL,
    UserID int NULL,
    GroupName nvarchar(255) NULL,
    Remarks nvarchar(max) NULL,
    IsActive bit NULL,
    IsWaitlist bit NULL,
    DateArrival datetime NULL,
    DateDeparture datetime NULL,
    DateCreated datetime NULL,
    BookedByContactID int NULL,
    CustomRateID int NULL,
    ReferralID int NULL,
    VenueID int NULL,
    Referral int NULL
);

CREATE TABLE SdQuoteTransactions (
    QuoteTransactionID int IDENTITY(1,1) PRIMARY KEY,
    QuoteID int NULL,
    IsIncome bit NULL,
    VenueID int NULL,
    ProductID int NULL,
    UserID int NULL,
    AccountID int NULL,
    DateCreated datetime NULL,
    DateEffective datetime NULL,
    DateChanged datetime NULL,
    DateCashedUp datetime NULL,
    ChangeReason nvarchar(max) NULL,
    Comments nvarchar(max) NULL,
    Amount decimal(18,2) NULL,
    InvRecp nvarchar(255) NULL,
    IsDeposit bit NULL,
    IsCashSale bit NULL,
    PaymentTypeID int NULL,
    Tax1_TaxID int NULL,
    Tax1 decimal(18,2) NULL,
    Tax2_TaxID int NULL,
    Tax2 decimal(18,2) NULL,
    Tax3_TaxID int NULL,
    Tax3 decimal(18,2) NULL,
    Tax4_TaxID int NULL,
    Tax4 decimal(18,2) NULL,
    Tax5_TaxID int NULL,
    Tax5 decimal(18,2) NULL,
    IsTransferred bit NULL,
    Tomsa_TransactionID int NULL,
    Comm_TransactionID int NULL,
    Package_RateNameID int NULL,
    CreditNoteID int NULL,
    Refund_TransactionID int NULL,
    LevyID int NULL,
    ExpenseTypeID int NULL,
    CommissionPaid bit NULL,
    ExportDate datetime NULL,
    IsOpenBalance bit NULL,
    Change_UserID int NULL,
    Quantity smallint NULL,
    TransferedFrom_ReservationID int NULL,
    PosTabID int NULL,
    Conf_ReservationID int NULL,
    Refund_Amount decimal(18,2) NULL,
    Refund_Date datetime NULL,
    Refund_Comment nvarchar(max) NULL,
    Refund_UserID int NULL,
    IsPOSPrinted bit NULL,
    POSComment nvarchar(max) NULL,
    Cancel_TransactionID int NULL,
    Original_AccountID int NULL,
    BankDate datetime NULL,
    LevySource_TransactionID int NULL
);

CREATE TABLE SdRateNames (
    Row_RateNameID int IDENTITY(1,1) PRIMARY KEY,
    RateNameID int NULL,
    VenueID int NULL,
    IsActive bit NULL,
    Name nvarchar(255) NULL,
    Description nvarchar(max) NULL,
    IsPackage bit NULL,
    IsInternet bit NULL,
    HasChanged bit NULL,
    WebGUIDno uniqueidentifier NULL,
    IsMonthRate bit NULL,
    ConfOnlyRate bit NULL,
    ChannelID int NULL
);

CREATE TABLE SdRateRules (
    VenueID int NULL,
    ChannelID int NULL,
    RuleType int NULL,
    RuleValue int NULL,
    FromDate datetime NULL,
    ToDate datetime NULL,
    PublicRateID int NULL,
    ProductTypeID int NULL,
    Updated bit NULL,
    DateUpdated datetime NULL,
    CompanyRateID int NULL,
    RateRuleID int IDENTITY(1,1) PRIMARY KEY,
    DateCreated datetime NULL,
    OffsetType nvarchar(255) NULL,
    IsActive bit NULL
);

CREATE TABLE SdReceipts (
    ReceiptID int IDENTITY(1,1) PRIMARY KEY,
    TransactionID int NULL,
    DateCreated datetime NULL,
    UserID int NULL,
    VenueID int NULL,
    Comments nvarchar(max) NULL
);

CREATE TABLE SdReferrals (
    ReferralID int IDENTITY(1,1) PRIMARY KEY,
    Name nvarchar(255) NULL,
    ChannelID int NULL,
    VenueID int NULL
);

CREATE TABLE SdReservationRates (
    Row_ReservationID int NULL,
    VenueID int NULL,
    EffectiveDate datetime NULL,
    Amount decimal(18,2) NULL
);

CREATE TABLE SdReservations (
    KeyCardCreated bit NULL,
    ReservationID int NULL,
    CRSFolio int NULL,
    VenueID int NULL,
    ProductID int NULL,
    IsTentative bit NULL,
    Room_ProductID int NULL,
    IsActive bit NULL,
    NoShow bit NULL,
    ReservationStatusID int NULL,
    TempStorage bit NULL,
    DateDepart datetime NULL,
    DateArrival datetime NULL,
    Is24Hours bit NULL,
    EndTime nvarchar(255) NULL,
    StartTime nvarchar(255) NULL,
    WebResNumber nvarchar(255) NULL,
    ContactID int NULL,
    Group_ReservationID int NULL,
    Agent_AccountID int NULL,
    RateNameID int NULL,
    Other_AccountID int NULL,
    ReservationTypeID int NULL,
    ReservationReasonID int NULL,
    ConferenceTypeID int NULL,
    Agent2_AccountID int NULL,
    Account_ContactID int NULL,
    Payment_ContactID int NULL,
    UserID int NULL,
    Responsible_UserID int NULL,
    ReferalID int NULL,
    Conf_ReservationID int NULL,
    DateCreated datetime NULL,
    DepositAmount decimal(18,2) NULL,
    DepositPercentage real NULL,
    Adults smallint NULL,
    Child1 smallint NULL,
    Child2 smallint NULL,
    Child3 smallint NULL,
    SpecialColor bit NULL,
    ColForeR tinyint NULL,
    ColForeG tinyint NULL,
    ColForeB tinyint NULL,
    ColBackR tinyint NULL,
    ColBackG tinyint NULL,
    ColBackB tinyint NULL,
    WebGUIDno uniqueidentifier NULL,
    WebGroupGUIDno uniqueidentifier NULL,
    Attention nvarchar(255) NULL,
    Voucher nvarchar(255) NULL,
    UserField1 nvarchar(255) NULL,
    UserField2 nvarchar(255) NULL,
    UserField3 nvarchar(255) NULL,
    GroupName nvarchar(255) NULL,
    VATRegNo nvarchar(255) NULL,
    ETA nvarchar(255) NULL,
    ETD nvarchar(255) NULL,
    Remarks nvarchar(max) NULL,
    IsConference bit NULL,
    IsConfRoom bit NULL,
    NoMove bit NULL,
    AcceptPrice bit NULL,
    CommissionRecalc bit NULL,
    AgentAsked bit NULL,
    GuestPays bit NULL,
    IsConverted bit NULL,
    IgnoreAuto bit NULL,
    CommRecalc bit NULL,
    HoldExpire datetime NULL,
    CancelDate datetime NULL,
    CancelReason nvarchar(255) NULL,
    Cancel_UserID int NULL,
    MarketCategoryID int NULL,
    ResDepositDate datetime NULL,
    ConfDepositDate datetime NULL,
    ConfPaymentdate datetime NULL,
    ConfDepositAmount decimal(18,2) NULL,
    ConfPaymentAmount decimal(18,2) NULL,
    ConfDepositPercentage real NULL,
    ConfPaymentPercentage real NULL,
    IntChecked bit NULL,
    DepositRecalc bit NULL,
    DepositDateType int NULL,
    DepositAccType int NULL,
    DepositLessComm bit NULL,
    DepositNoDays int NULL,
    ChargeMaster bit NULL,
    DisableMovingRooms bit NULL,
    DisableADdates bit NULL,
    InternationalGroundHandler nvarchar(255) NULL,
    LocalGroundHandler nvarchar(255) NULL,
    PricePerDayChild1 decimal(18,2) NULL,
    PricePerDayChild2 decimal(18,2) NULL,
    PricePerDayChild3 decimal(18,2) NULL,
    PricePerDayExtraAdult decimal(18,2) NULL,
    PricePerDaySingle decimal(18,2) NULL,
    PricePerDayUnit decimal(18,2) NULL,
    AccomodationTotal decimal(18,2) NULL,
    CRS_GroupID int NULL,
    CRS_MustCancell bit NULL,
    AutomateGroupCharges bit NULL,
    PricePerDaySharing decimal(18,2) NULL,
    CreatedBy nvarchar(255) NULL,
    ChannelID int NULL,
    NoChargeChild1 bit NULL,
    NoChargeChild2 bit NULL,
    NoChargeChild3 bit NULL,
    NoChargeSingleAdult bit NULL,
    NoChargeSharingAdult bit NULL,
    NoChargeExtraAdult bit NULL,
    NoChargeUnitPrice bit NULL,
    Restored_ReservationID int NULL,
    WebUpdated bit NULL,
    BalanceGuest decimal(18,2) NULL,
    BalanceCompany decimal(18,2) NULL,
    CurrencyRate decimal(18,4) NULL,
    POSBlock nvarchar(255) NULL,
    Row_ReservationID int IDENTITY(1,1) PRIMARY KEY,
    DateDeparture datetime NULL,
    CRSContactID int NULL,
    BookedByName nvarchar(255) NULL,
    Referral nvarchar(255) NULL,
    PayByName nvarchar(255) NULL,
    IsTempStorage bit NULL,
    singleRN nvarchar(255) NULL,
    singleBN nvarchar(255) NULL,
    singleAccomAmount decimal(18,2) NULL,
    singleNonAccomAmount decimal(18,2) NULL,
    Payment1Amount decimal(18,2) NULL,
    Payment2Amount decimal(18,2) NULL,
    AccommodationTotal decimal(18,2) NULL,
    ProductTypeID int NULL,
    CRS_GroupReservationID int NULL,
    ChargeMasterRoom bit NULL,
    LastSaved datetime NULL,
    GroupFolio int NULL,
    IsTransmited bit NULL,
    CRS_GlobalGroupID int NULL,
    DepositTotal decimal(18,2) NULL,
    PayByID int NULL,
    PayByChannel bit NULL,
    MasterPay bit NULL,
    CommissionDeducted bit NULL,
    LevyIncluded bit NULL,
    CommissionPerc real NULL,
    TaxPerc real NULL,
    LevyPerc real NULL,
    RateName nvarchar(255) NULL,
    CommissionAmount decimal(18,2) NULL,
    TaxAmount decimal(18,2) NULL,
    LevyAmount decimal(18,2) NULL,
    ReservationActionID int NULL,
    CancelAmendedDate datetime NULL,
    CancelAmendedUserID int NULL,
    BookedByTell nvarchar(255) NULL,
    BookedByContactPerson nvarchar(255) NULL,
    SourceCode nvarchar(255) NULL,
    MarketCode nvarchar(255) NULL,
    FromPMS bit NULL,
    TimeArrive nvarchar(255) NULL,
    TimeDepart nvarchar(255) NULL,
    CRS_MustBeCanceled bit NULL,
    PMSContactID int NULL,
    PricePerDayPerPerson decimal(18,2) NULL,
    IsInvoiced bit NULL,
    Payment1BankDate datetime NULL,
    Payment1Type nvarchar(255) NULL,
    Payment2BankDate datetime NULL,
    Payment2Type nvarchar(255) NULL,
    ForceNewTrans bit NULL,
    CancelUser nvarchar(255) NULL,
    Held_UserID int NULL,
    FromVenueID int NULL,
    BookedByEmail nvarchar(255) NULL,
    LockCommission bit NULL,
    AccountID int NULL,
    FromOwnWebsite bit NULL,
    OnlineAccommodationTotal decimal(18,2) NULL,
    FromChannelID int NULL,
    ReservationText1 nvarchar(255) NULL,
    ReservationText2 nvarchar(255) NULL,
    ReservationText3 nvarchar(255) NULL,
    ReservationText4 nvarchar(255) NULL,
    DepositPerc real NULL,
    SurveyUploaded bit NULL,
    SurveyManualControl bit NULL,
    RoomReservationID nvarchar(255) NULL,
    PricePerDayAdult4 decimal(18,2) NULL,
    PricePerDayAdult5 decimal(18,2) NULL,
    PricePerDayAdult6 decimal(18,2) NULL,
    PricePerDayAdult7 decimal(18,2) NULL,
    PricePerDayAdult8 decimal(18,2) NULL,
    PricePerDayAdult9p decimal(18,2) NULL,
    UploadedBookingCom datetime NULL,
    BookingComMarketCode nvarchar(255) NULL,
    LastDownloaded datetime NULL,
    ExpenseTypeID int NULL,
    PaymentTypeID int NULL,
    HeldDate datetime NULL,
    CustomRateID int NULL,
    AutoCancelDate datetime NULL,
    IsAutoCancel bit NULL
);

CREATE TABLE SdReservationTexts (
    ReservationTextID int IDENTITY(1,1) PRIMARY KEY,
    ChannelID int NULL,
    Name nvarchar(255) NULL,
    VenueID int NULL
);

CREATE TABLE SdRooms (
    ProductName nvarchar(255) NULL,
    ProductID int NULL,
    VenueID int NULL,
    ProductTypeName nvarchar(255) NULL,
    MaxPax smallint NULL,
    ProductTypeID int NULL,
    Description nvarchar(max) NULL,
    RoomID int IDENTITY(1,1) PRIMARY KEY,
    DispSequence int NULL,
    ShowCRS bit NULL,
    ShowWebsite bit NULL,
    ShowIntegrator bit NULL,
    ExcludeFromSurveys bit NULL
);

CREATE TABLE SdRoomTypes (
    ProductTypeName nvarchar(255) NULL,
    ProductTypeID int NULL,
    VenueID int NULL,
    DisplaySequence int NULL,
    RoomTypeID int IDENTITY(1,1) PRIMARY KEY,
    MyAllocatorHotelCode nvarchar(255) NULL,
    In1RoomCode nvarchar(255) NULL,
    In1HotelCode nvarchar(255) NULL,
    NBridgeRoomCode nvarchar(255) NULL,
    NBridgeHotelCode nvarchar(255) NULL,
    StaahRoomCode nvarchar(255) NULL,
    StaahHotelCode nvarchar(255) NULL,
    BookingComRoomCode nvarchar(255) NULL,
    BookingComHotelCode nvarchar(255) NULL,
    eResRoomCode nvarchar(255) NULL,
    MaxPax smallint NULL,
    ProductTypeDescription nvarchar(max) NULL,
    AlwaysVisible bit NULL,
    DisplayTime nvarchar(255) NULL,
    Image1 nvarchar(255) NULL,
    Image2 nvarchar(255) NULL,
    Image3 nvarchar(255) NULL,
    Image4 nvarchar(255) NULL,
    SiteMinderRoomCode nvarchar(255) NULL,
    MaxPaxChild1 smallint NULL,
    MaxPaxChild2 smallint NULL,
    MaxPaxChild3 smallint NULL,
    MaxPaxAdult smallint NULL,
    ShowCRS bit NULL,
    ShowWebsite bit NULL,
    ShowIntegrator bit NULL,
    BookingComRate1Code nvarchar(255) NULL,
    BookingComRate2Code nvarchar(255) NULL,
    BookingComRate3Code nvarchar(255) NULL,
    ExpediaRoomCode nvarchar(255) NULL,
    ExpediaRate1Code nvarchar(255) NULL,
    ExpediaRate2Code nvarchar(255) NULL,
    ExpediaRate3Code nvarchar(255) NULL,
    TripAdvisorRoomCode nvarchar(255) NULL,
    TripAdvisorRate1Code nvarchar(255) NULL,
    TripAdvisorRate2Code nvarchar(255) NULL,
    TripAdvisorRate3Code nvarchar(255) NULL,
    SiteMinderRate1Code nvarchar(255) NULL,
    SiteMinderRate2Code nvarchar(255) NULL,
    SiteMinderRate3Code nvarchar(255) NULL,
    ChildPolicy nvarchar(max) NULL,
    VideoLink nvarchar(255) NULL,
    eResRate1Code nvarchar(255) NULL,
    eResRate2Code nvarchar(255) NULL,
    eResRate3Code nvarchar(255) NULL,
    AgodaRoomCode nvarchar(255) NULL,
    AgodaRate1Code nvarchar(255) NULL,
    AgodaRate2Code nvarchar(255) NULL,
    AgodaRate3Code nvarchar(255) NULL,
    BookingComRoomTypeID int NULL,
    AgodaHotelCode nvarchar(255) NULL,
    eResHotelCode nvarchar(255) NULL,
    ExpediaHotelCode nvarchar(255) NULL,
    SiteMinderHotelCode nvarchar(255) NULL,
    TripAdvisorHotelCode nvarchar(255) NULL,
    SabreRoomCode nvarchar(255) NULL,
    SabreHotelCode nvarchar(255) NULL,
    MyAllocatorRoomCode nvarchar(255) NULL,
    HostelWorldRoomCode nvarchar(255) NULL,
    HostelWorldHotelCode nvarchar(255) NULL,
    Smoking bit NULL,
    FloorSize decimal(18,4) NULL,
    BookingComName nvarchar(255) NULL,
    RoomCount nvarchar(255) NULL,
    BDCImage1TagID nvarchar(255) NULL,
    BDCImage2TagID nvarchar(255) NULL,
    BDCImage3TagID nvarchar(255) NULL,
    BDCImage4TagID nvarchar(255) NULL,
    ProductTypeIDSELECT nvarchar(255) NULL
);

CREATE TABLE SdSalesRecon (
    SalesReconID int IDENTITY(1,1) PRIMARY KEY,
    DateExported datetime NULL,
    SalesReconDate datetime NULL,
    CreatedUserID int NULL,
    DayEndTotal decimal(18,2) NULL,
    CreatedDate datetime NULL
);

CREATE TABLE SdSearches (
    SearchID int NULL,
    Name nvarchar(255) NULL,
    SearchString nvarchar(255) NULL,
    TableName nvarchar(255) NULL
);

CREATE TABLE SdSearchRows (
    SearchID int NULL,
    Field nvarchar(255) NULL,
    Comparison int NULL,
    ValueText nvarchar(max) NULL,
    ValueDate datetime NULL,
    SearchRowID int IDENTITY(1,1) PRIMARY KEY
);

CREATE TABLE SdSurveys (
    ReservationID int NULL,
    VenueID int NULL,
    DateReceived datetime NULL,
    GuestName nvarchar(255) NULL,
    Source nvarchar(50) NULL,
    Score decimal(18,2) NULL,
    Comments nvarchar(max) NULL,
    SurveyID int IDENTITY(1,1) PRIMARY KEY
);

CREATE TABLE SdTaskRecurrences (
    StartDate datetime NULL,
    EndDate datetime NULL,
    RecurrenceType int NULL,
    OffsetType int NULL,
    Fixed bit NULL,
    IntervalLength int NULL,
    Offset int NULL,
    SelectedMonth int NULL,
    DayOfWeek int NULL,
    MondayChecked bit NULL,
    TuesdayChecked bit NULL,
    WednesdayChecked bit NULL,
    ThursdayChecked bit NULL,
    FridayChecked bit NULL,
    SaturdayChecked bit NULL,
    SundayChecked bit NULL,
    TaskID int NULL,
    RecurrenceID int NULL
);

CREATE TABLE SdTelSetup (
    ProductID int NULL,
    VenueID int NULL
);

CREATE TABLE SdTimeAndAttendance (
    TimeAndAttendanceID int IDENTITY(1,1) PRIMARY KEY,
    UserID int NULL,
    DateTimeClockin datetime NULL,
    DateTimeClockout datetime NULL,
    ClockOutUserID int NULL,
    ChangedClockInUserID int NULL,
    ChangedClockOutUserID int NULL,
    ClockinChangedDate datetime NULL,
    ClockoutChangedDate datetime NULL,
    OriginalClockInDate datetime NULL,
    OriginalClockOutDate datetime NULL,
    Rate decimal(18,4) NULL
);

CREATE TABLE SdTransactions (
    ContactID int NULL,
    ReservationID int NULL,
    Cancel_TransactionID int NULL,
    TransactionID int IDENTITY(1,1) PRIMARY KEY,
    CRSPaymentNo int NULL,
    AccountID int NULL,
    PosTabID int NULL,
    UserID int NULL,
    DateCreated datetime NULL,
    Amount decimal(18,2) NULL,
    PayoutReason nvarchar(max) NULL,
    PaymentTypeID int NULL,
    InvoiceID int NULL,
    CashUpNumber int NULL,
    MonthEndID int NULL,
    SalesReconID int NULL,
    InDayEnd nvarchar(255) NULL,
    Pastel_ExportID int NULL,
    Originator_UserID int NULL,
    ProductID int NULL,
    CategoryID int NULL,
    Room_ProductID int NULL,
    DateEffective datetime NULL,
    Modifier_TransactionID int NULL,
    ModifierExpenseTranID int NULL,
    Quantity smallint NULL,
    UnitPrice decimal(18,2) NULL,
    IsPOSPrinted bit NULL,
    IsPOSDouble bit NULL,
    POSRateRuleID int NULL,
    Comments nvarchar(max) NULL,
    POSComment nvarchar(max) NULL,
    LevyID int NULL,
    HasBeenPlated bit NULL,
    ProcessMessage nvarchar(max) NULL,
    IsTransferred bit NULL,
    ExpenseTypeID int NULL,
    Tax decimal(18,2) NULL,
    DateChanged datetime NULL,
    IsIncome bit NULL,
    CommissionPaid bit NULL,
    Package_RateNameID int NULL,
    Comm_TransactionID int NULL,
    Tax1 decimal(18,2) NULL,
    Tax1Perc float NULL,
    Tax1_TaxID int NULL,
    BankDate datetime NULL,
    MainCategoryID int NULL,
    MainSubCategoryID int NULL,
    ReturnedDate datetime NULL,
    TaxTypeID int NULL,
    POSTerminalIDs nvarchar(255) NULL,
    TerminalID nvarchar(255) NULL,
    IsDeposit bit NULL,
    TransferedFrom_ReservationID int NULL,
    Conf_ReservationID int NULL,
    VenueID int NULL,
    DateCashedUp datetime NULL,
    ChangeReason nvarchar(max) NULL,
    InvRecp nvarchar(255) NULL,
    IsCashSale bit NULL,
    Tax2_TaxID int NULL,
    Tax2 decimal(18,2) NULL,
    Tax3_TaxID int NULL,
    Tax3 decimal(18,2) NULL,
    Tax4_TaxID int NULL,
    Tax4 decimal(18,2) NULL,
    Tax5_TaxID int NULL,
    Tax5 decimal(18,2) NULL,
    Tomsa_TransactionID int NULL,
    CreditNoteID int NULL,
    Refund_TransactionID int NULL,
    ExportDate datetime NULL,
    IsOpenBalance bit NULL,
    Change_UserID int NULL,
    Refund_Amount decimal(18,2) NULL,
    Refund_Date datetime NULL,
    Refund_Comment nvarchar(max) NULL,
    Refund_UserID int NULL,
    Original_AccountID int NULL,
    Tax2Perc float NULL,
    Tax3Perc float NULL,
    Tax4Perc float NULL,
    Tax5Perc float NULL,
    CreditNotePaid bit NULL,
    Reversed_CashUpNumber decimal(18,2) NULL,
    ForexAmount int NULL,
    ForexCurrencyID int NULL,
    ChargedByUserID int NULL,
    StockUpdated nvarchar(255) NULL,
    StorageAreaID int NULL,
    Reversed_SalesReconID int NULL,
    PromotionalValue decimal(18,2) NULL,
    CostPrice decimal(18,2) NULL,
    Row_ReservationID int NULL,
    IsAccommodation bit NULL,
    OnAccount bit NULL,
    Levy1Total decimal(18,2) NULL,
    Levy2Total decimal(18,2) NULL,
    Original_Row_ReservationID int NULL,
    RatePriceTypeID int NULL,
    ChannelID int NULL,
    Adults smallint NULL,
    Child1 smallint NULL,
    Child2 smallint NULL,
    Child3 smallint NULL,
    TaxPerc float NULL,
    Levy_SourceID int NULL,
    RateNameID int NULL,
    Nights smallint NULL,
    LevyRule int NULL,
    PMSProductID int NULL,
    d nvarchar(255) NULL,
    TipPaid bit NULL DEFAULT 0,
    ExcludeMonthEnds bit NULL,
    ProductTypeType nvarchar(255) NULL,
    ESDExported bit NULL,
    Tip_UserID int NULL,
    TipPaid_TransactionID int NULL
);

CREATE TABLE SdTreeLayouts (
    TreeLayoutID int IDENTITY(1,1) PRIMARY KEY,
    Description nvarchar(max) NULL,
    LayoutStr nvarchar(255) NULL,
    VenueID int NULL,
    LayoutNum nvarchar(255) NULL
);

CREATE TABLE SdTreeNodes (
    TreeNumber nvarchar(255) NULL,
    VenueID int NULL,
    TreeNodeID int IDENTITY(1,1) PRIMARY KEY,
    ParentNode int NULL,
    ProductTypeID int NULL,
    ProductID int NULL,
    Package_RateNameID int NULL,
    ImageIndex smallint NULL,
    AppsNotAllowed int NULL,
    Name nvarchar(255) NULL,
    Description nvarchar(max) NULL,
    Sequence int NULL
);

CREATE TABLE SdUndownloadables (
    VenueID int NULL,
    HotelCode nvarchar(255) NULL,
    ActionDate datetime NULL,
    DateArrival datetime NULL,
    DateDeparture datetime NULL,
    WebResNumber nvarchar(255) NULL,
    RoomCode nvarchar(255) NULL,
    ProductTypeID int NULL,
    GuestName nvarchar(255) NULL
);

CREATE TABLE SdUsers (
    ContactID int NULL,
    UserID int IDENTITY(1,1) PRIMARY KEY,
    Firstname nvarchar(255) NULL,
    Lastname nvarchar(255) NULL,
    Username bit NULL,
    AuthApps nvarchar(255) NULL,
    FloatControl nvarchar(255) NULL,
    PerHourRate decimal(18,4) NULL
);

CREATE TABLE SdVenueChannels (
    VenueID int NULL,
    ChannelID int NULL,
    CommissionPerc real NULL,
    CommAmount decimal(18,2) NULL,
    RateNameID int NULL,
    RateNameID2 int NULL,
    RateNameID3 int NULL,
    RateNameID4 int NULL,
    CompanyRateNameID int NULL,
    CompanyRateNameID2 int NULL,
    CompanyRateNameID3 int NULL,
    CompanyRateNameID4 int NULL,
    IntegratorID int NULL,
    CommMonthly decimal(18,2) NULL,
    DepositPerc real NULL,
    CurrencySymbol nvarchar(255) NULL,
    IncludedPriceText nvarchar(255) NULL,
    RateName nvarchar(255) NULL,
    CompanyRateName nvarchar(255) NULL,
    CompanyIncludedPriceText nvarchar(255) NULL,
    FacebookPageID nvarchar(255) NULL,
    RateName2 nvarchar(255) NULL,
    IncludedInPriceText2 nvarchar(255) NULL,
    RateName3 nvarchar(255) NULL,
    IncludedInPriceText3 nvarchar(255) NULL,
    RateName4 nvarchar(255) NULL,
    IncludedInPriceText4 nvarchar(255) NULL,
    CompanyRateName2 nvarchar(255) NULL,
    CompanyIncludedPriceText2 nvarchar(255) NULL,
    CompanyRateName3 nvarchar(255) NULL,
    CompanyIncludedPriceText3 nvarchar(255) NULL,
    CompanyRateName4 nvarchar(255) NULL,
    CompanyIncludedPriceText4 nvarchar(255) NULL,
    MainImage varbinary(max) NULL
);

CREATE TABLE SdVenues (
    AccountID int NULL,
    RateNameID int NULL,
    Reservation_RateNameID int NULL,
    VenueID int IDENTITY(1,1) PRIMARY KEY,
    CRSActive bit NULL,
    CRSTimerSpeed int NULL,
    CRSAddress nvarchar(max) NULL,
    ExportPath nvarchar(255) NULL,
    SrvPortNo int NULL,
    VenueSupport nvarchar(255) NULL,
    TimeArrive nvarchar(255) NULL,
    TimeDepart nvarchar(255) NULL,
    DepositPercentage real NULL,
    DepositDays smallint NULL,
    RoundAccAmnts bit NULL,
    ExpiryValue nvarchar(255) NULL,
    MayRun int NULL,
    CurrencySymbol nvarchar(255) NULL,
    NumberOfRooms int NULL,
    NumberOfSites int NULL,
    NumberOfWorkstations int NULL,
    SupportType nvarchar(255) NULL,
    Version nvarchar(255) NULL,
    IsRental bit NULL,
    AmountAcquired decimal(18,2) NULL,
    SupportRemarks nvarchar(max) NULL,
    AllocationDays tinyint NULL,
    ForceDeposit bit NULL,
    ForceDepositPayment bit NULL,
    CommAutomate bit NULL,
    CommOnInvoice bit NULL,
    CommOnAccomOnly bit NULL,
    TomsaPercentage real NULL,
    TomsaDisplay bit NULL,
    YearEnd tinyint NULL,
    PastelCatagory tinyint NULL,
    ReserSkin tinyint NULL,
    Child1Text nvarchar(255) NULL,
    Child2Text nvarchar(255) NULL,
    Child3Text nvarchar(255) NULL,
    UserLabel nvarchar(255) NULL,
    UserField1Label nvarchar(255) NULL,
    UserField2Label nvarchar(255) NULL,
    UserField3Label nvarchar(255) NULL,
    ContactText1 nvarchar(255) NULL,
    ContactText2 nvarchar(255) NULL,
    LinesToSkip tinyint NULL,
    PrintStdHeader bit NULL,
    AutomateTransactions bit NULL,
    RateIncludeTomsa bit NULL,
    Logo_ImageID int NULL,
    Brochure_ImageID int NULL,
    Map_ImageID int NULL,
    Watermark_ImageID int NULL,
    PromptReason bit NULL,
    CancelResWithPayments bit NULL,
    AllowTransEditAny bit NULL,
    AllowTransReverseAny bit NULL,
    AllowInvoiceCancel bit NULL,
    ManageByInvoiceControl bit NULL,
    UseProductTypeRate bit NULL,
    PromptCashup bit NULL,
    ProtectReports bit NULL,
    InvDoByDay bit NULL,
    InvDoByCat bit NULL,
    InvShowIndividualPackages bit NULL,
    PastelDebtorControlAccount nvarchar(255) NULL,
    PastelGuestControlAccount nvarchar(255) NULL,
    WebService nvarchar(255) NULL,
    WebPortNo int NULL,
    WebCheckIPDelay int NULL,
    WebPingHostDelay int NULL,
    WebCGUIDno uniqueidentifier NULL,
    WebVGUIDno uniqueidentifier NULL,
    WebDescription nvarchar(max) NULL,
    TimeDayEnd nvarchar(255) NULL,
    ShowUserTasks bit NULL,
    IsLite bit NULL,
    BOSinRES bit NULL,
    ResetReserColor bit NULL,
    ConfDepositPercentage real NULL,
    ConfDepositDays smallint NULL,
    ConfPaymentPercentage real NULL,
    ConfPaymentDays smallint NULL,
    Reservationist_ContactID int NULL,
    Manager_ContactID int NULL,
    Latitude float NULL,
    Longitude float NULL,
    InvPOSByDay bit NULL,
    IsTrail bit NULL,
    BOSinCMS bit NULL,
    SuppOpt1 bit NULL,
    Int_UserID nvarchar(255) NULL,
    TentativeText nvarchar(max) NULL,
    ResResponsibleText nvarchar(255) NULL,
    ForceRateAsk bit NULL,
    ActiveOutsInPOS bit NULL,
    PrintNotePad bit NULL,
    UseDebtors bit NULL,
    WlistAsQuotes bit NULL,
    DepositDateType int NULL,
    DepositAccType int NULL,
    DepositLessComm bit NULL,
    UseOLDDocs bit NULL,
    UseHTMLInvoices bit NULL,
    CancellationPolicy nvarchar(255) NULL,
    InvoiceMessage nvarchar(max) NULL,
    ProFormaMessage nvarchar(max) NULL,
    DepositMessage nvarchar(255) NULL,
    WaitlistMessage nvarchar(max) NULL,
    QuotationMessage nvarchar(max) NULL,
    InvoiceHeader nvarchar(max) NULL,
    ProFormaHeader nvarchar(max) NULL,
    DepositHeader nvarchar(255) NULL,
    WaitlistHeader nvarchar(max) NULL,
    QuotationHeader nvarchar(max) NULL,
    InvoiceBanking bit NULL,
    ProFormaBanking bit NULL,
    DepositBanking bit NULL,
    WaitlistBanking bit NULL,
    QuotationBanking bit NULL,
    InvoiceCancel bit NULL,
    ProFormaCancel bit NULL,
    DepositCancel bit NULL,
    WaitlistCancel bit NULL,
    QuotationCancel bit NULL,
    CheckOutWithoutInvoice bit NULL,
    AllowSMSWebservice bit NULL,
    InvoiceDisplay bit NULL,
    ExclLevyFromPackage bit NULL,
    WordTemplate int NULL,
    EnforceContactText1 bit NULL,
    EnforceContactText2 bit NULL,
    EnforceBussinessSource bit NULL,
    EnforceCarReg1 bit NULL,
    EnforceEmail bit NULL,
    EnforceFax bit NULL,
    EnforceFname bit NULL,
    EnforceLname bit NULL,
    EnforceMobile bit NULL,
    EnforceNationality bit NULL,
    EnforceReason bit NULL,
    EnforceReservationText1 bit NULL,
    EnforceReservationText2 bit NULL,
    EnforceReservationText3 bit NULL,
    EnforceReservationText4 bit NULL,
    EnforceType bit NULL,
    EnforceVoucherNumber bit NULL,
    EnforceTelNo bit NULL,
    InvoiceDisplayNonAcc bit NULL,
    ShowRateName bit NULL,
    ShowRateNameNonAcc bit NULL,
    MaxGuests int NULL,
    Location nvarchar(255) NULL,
    VenueType nvarchar(255) NULL,
    SinglesFrom nvarchar(255) NULL,
    DormsFrom bit NULL,
    SharingFrom nvarchar(255) NULL,
    ChildPolicy int NULL,
    StarGrading nvarchar(255) NULL,
    WebDescriptionShort nvarchar(max) NULL,
    Attractions nvarchar(255) NULL,
    EventsActivities nvarchar(255) NULL,
    FacilitiesProvided nvarchar(255) NULL,
    LanguagesSpoken nvarchar(255) NULL,
    Directions nvarchar(255) NULL,
    WebCancellationPolicy nvarchar(max) NULL,
    DistFromAirport nvarchar(255) NULL,
    AirportName nvarchar(255) NULL,
    ExtWebsites int NULL,
    Main_ImageID int NULL,
    Small_ImageID int NULL,
    Rooms_ImageID int NULL,
    Facilities_ImageID int NULL,
    WebsiteBackgroundColorR tinyint NULL,
    WebsiteBackgroundColorG tinyint NULL,
    WebsiteBackgroundColorB tinyint NULL,
    WebsiteVenueNameColorR tinyint NULL,
    WebsiteVenueNameColorG tinyint NULL,
    WebsiteVenueNameColorB tinyint NULL,
    WebsitePanelColorR tinyint NULL,
    WebsitePanelColorG tinyint NULL,
    WebsitePanelColorB tinyint NULL,
    WebsitePanelFontColorR tinyint NULL,
    WebsitePanelFontColorG tinyint NULL,
    WebsitePanelFontColorB tinyint NULL,
    WebsiteGridHeaderColorR tinyint NULL,
    WebsiteGridHeaderColorG tinyint NULL,
    WebsiteGridHeaderColorB tinyint NULL,
    WebsiteGridHeaderFontColorR tinyint NULL,
    WebsiteGridHeaderFontColorG tinyint NULL,
    WebsiteGridHeaderFontColorB tinyint NULL,
    Name nvarchar(255) NULL,
    Levy1Name nvarchar(255) NULL,
    Levy2Name nvarchar(255) NULL,
    BookingSuiteAuthorised nvarchar(255) NULL,
    MainImage varbinary(max) NULL,
    SMSUserName nvarchar(255) NULL,
    SMSPassword nvarchar(255) NULL,
    InvSummarisePackages nvarchar(255) NULL,
    SMSWebService nvarchar(255) NULL
);

-- The venue's settings the RES setup screens keep (key cards, bank, invoice layout).
ALTER TABLE SdVenues ADD KeyCardProvider int NULL;
ALTER TABLE SdVenues ADD KeyCardHostName nvarchar(255) NULL;
ALTER TABLE SdVenues ADD KeyCardPortNumber int NULL;
ALTER TABLE SdVenues ADD KeyCardLicenseCode nvarchar(255) NULL;
ALTER TABLE SdVenues ADD KeyCardApplicationName nvarchar(255) NULL;
ALTER TABLE SdVenues ADD KeyCardUserGroup nvarchar(255) NULL;
ALTER TABLE SdVenues ADD KeyCardUserType nvarchar(255) NULL;
ALTER TABLE SdVenues ADD KeyCardDeviceID nvarchar(255) NULL;
ALTER TABLE SdVenues ADD KeyCardTrackOnly bit NULL;
ALTER TABLE SdVenues ADD AllowDuplicateKeyCards bit NULL;
ALTER TABLE SdVenues ADD BankName nvarchar(255) NULL;
ALTER TABLE SdVenues ADD BankBranchName nvarchar(255) NULL;
ALTER TABLE SdVenues ADD BankBranchCode nvarchar(255) NULL;
ALTER TABLE SdVenues ADD BankAccountHolder nvarchar(255) NULL;
ALTER TABLE SdVenues ADD BankAccountNumber nvarchar(255) NULL;
ALTER TABLE SdVenues ADD BankSwiftCode nvarchar(255) NULL;
ALTER TABLE SdVenues ADD InvoiceFormat int NULL;
ALTER TABLE SdVenues ADD ProformaFormat int NULL;
ALTER TABLE SdVenues ADD QuotationFormat int NULL;
ALTER TABLE SdVenues ADD WaitlistFormat int NULL;
ALTER TABLE SdVenues ADD DepositFormat int NULL;
ALTER TABLE SdVenues ADD WordInvoiceTemplate int NULL;
ALTER TABLE SdVenues ADD InvoicePackage bit NULL;
ALTER TABLE SdVenues ADD InvoiceStandardSummary bit NULL;
ALTER TABLE SdVenues ADD InvoiceSummarisePackages bit NULL;
ALTER TABLE SdVenues ADD InvoiceSummarisePackagesByDay bit NULL;
ALTER TABLE SdVenues ADD ShowSubTotals bit NULL;
ALTER TABLE SdVenues ADD ShowSummary bit NULL;
ALTER TABLE SdVenues ADD LevyHeading nvarchar(255) NULL;

CREATE TABLE SdWaitlistProducts (
    WaitlistID int NULL,
    ProductID int NULL,
    Adults smallint NULL,
    Child1 smallint NULL,
    Child2 smallint NULL,
    Child3 smallint NULL,
    Accommodation bit NULL,
    VenueID int NULL,
    ChannelID int NULL,
    PricePerDayUnit decimal(18,2) NULL,
    PricePerDaySingle decimal(18,2) NULL,
    PricePerDayExtraAdult decimal(18,2) NULL,
    PricePerDayChild1 decimal(18,2) NULL,
    PricePerDayChild2 decimal(18,2) NULL,
    PricePerDayChild3 decimal(18,2) NULL
);

CREATE TABLE SdWaitlists (
    WaitlistID int IDENTITY(1,1) PRIMARY KEY,
    ContactID int NULL,
    OtherAccID int NULL,
    RateNameID int NULL,
    UserID int NULL,
    GroupName nvarchar(255) NULL,
    Remarks nvarchar(max) NULL,
    IsActive bit NULL,
    IsWaitlist bit NULL,
    DateArrival datetime NULL,
    DateDeparture datetime NULL,
    DateCreated datetime NULL,
    BookedByContactID int NULL,
    ReferralID int NULL,
    ChannelID int NULL,
    VenueID int NULL
);

CREATE TABLE SdWaitlistTransactions (
    ProductID int NULL,
    Comments nvarchar(max) NULL,
    WaitlistID int NULL,
    TransactionID int NULL
);

CREATE TABLE Sequences (
    NextValue int NULL,
    Increment int NULL,
    TableName nvarchar(255) NULL
);

CREATE TABLE SlCountries (
    CountryID int IDENTITY(1,1) PRIMARY KEY,
    Name nvarchar(255) NULL,
    CountryCode smallint NULL,
    HasDivisions bit NULL,
    ProvinceDisplayName nvarchar(255) NULL,
    Alpha2Code nvarchar(255) NULL,
    Alpha3Code nvarchar(255) NULL
);

CREATE TABLE SMSs (
    SMSID int IDENTITY(1,1) PRIMARY KEY,
    ClientID int NULL,
    SMSData nvarchar(255) NULL,
    DateCreated datetime NULL,
    DateSaved datetime NULL,
    DateSend datetime NULL
);

CREATE TABLE SsColumns (
    ColumnID int IDENTITY(1,1) PRIMARY KEY,
    Name nvarchar(255) NULL,
    DataType nvarchar(255) NULL,
    KeyType int NULL,
    Length int NULL,
    LookupTable nvarchar(255) NULL,
    LookupCol nvarchar(255) NULL,
    LookupDisplayField nvarchar(255) NULL,
    LookupFilterField nvarchar(255) NULL,
    TableID int NULL,
    DisplayLength int NULL,
    DisplayName nvarchar(255) NULL,
    ColOrder int NULL,
    Flags int NULL,
    TrueValue nvarchar(255) NULL,
    FalseValue nvarchar(255) NULL
);

CREATE TABLE SsOpenReservations (
    UserID int NULL,
    ReservationID int NULL,
    Group_ReservationID int NULL,
    Row_ReservationID int NULL,
    CRS_GroupReservationID int NULL
);

CREATE TABLE SsRefreshes (
    RefreshID int NULL,
    Name nvarchar(255) NULL,
    LastUpdate datetime NULL
);

CREATE TABLE SsScripts (
    ScriptID int PRIMARY KEY,
    Name nvarchar(255) NULL,
    ReplicationOnly bit NULL,
    Script nvarchar(max) NULL,
    ProgramVersion nvarchar(255) NULL,
    RunMetaUpdate bit NULL,
    StopOnError bit NULL,
    TransactionIdent int NULL,
    Executed bit NULL,
    ExecDate datetime NULL,
    ErrorMessage nvarchar(max) NULL
);

CREATE TABLE SsSequences (
    NextValue int NULL,
    Increment int NULL,
    TableName nvarchar(255) NULL,
    SequenceID int IDENTITY(1,1) PRIMARY KEY
);

-- The row of every sequence the code takes record numbers from (SdlSequence, cSequences, GetnextValueSequence,
-- ScreenData.Next, the server's newID), so each first use works on a fresh database; the support database's
-- sequences (IXVIZOSequence, LanteLio's Sequence) are rows of Sequences.
INSERT INTO SsSequences (TableName,NextValue,Increment) VALUES
    ('GarletorContactText1s',1,1),('GarletorContactText2s',1,1),('GarletorGLCodes',1,1),('GarletorIssueReasons',1,1),
    ('GarletorIssuedStock',1,1),('GarletorProductTypes',1,1),('GarletorProducts',1,1),('GarletorProfileClasses',1,1),
    ('GarletorProfileInstances',1,1),('GarletorReservationReasons',1,1),('GarletorReservationTypes',1,1),
    ('GarletorViewColumns',1,1),('GoodsReceived',1,1),('PurchaseOrders',1,1),('SXCashUps',1,1),('SdAccounts',1,1),
    ('SdAttachments',1,1),('SdBankPayments',1,1),('SdBanks',1,1),('SdBilkers',1,1),('SdCCards',1,1),
    ('SdConferenceReservations',1,1),('SdContacts',1,1),('SdCustomRates',1,1),('SdDependants',1,1),
    ('SdEmailAddresses',1,1),('SdFaxAttachments',1,1),('SdImages',1,1),('SdLastUsedViews',1,1),
    ('SdLetterAttachments',1,1),('SdLetters',1,1),('SdMonthRates',1,1),('SdNotes',1,1),('SdPosSetup',1,1),
    ('SdPosTabs',1,1),('SdPosTerminals',1,1),('SdQuoteProducts',1,1),('SdQuoteTransactions',1,1),('SdQuotes',1,1),
    ('SdReceipts',1,1),('SdReservations',1,1),('SdSearchRows',1,1),('SdSearches',1,1),('SdTaskRecurrences',1,1),
    ('SdTimeAndAttendance',1,1),('SdTransactions',1,1),('SdTreeLayouts',1,1),('SdTreeNodes',1,1),
    ('SdlAgentRates',1,1),('SdlConferenceSetups',1,1),('SdlConferenceTypes',1,1),('SdlExpenseTypes',1,1),
    ('SdlGoodsReceivedDetail',1,1),('SdlLevies',1,1),('SdlMarketCategories',1,1),('SdlMonthEnds',1,1),
    ('SdlPaymentTypes',1,1),('SdlRateNames',1,1),('SdlRecipeProductsQty',1,1),('SdlReferals',1,1),
    ('SdlReportFavorites',1,1),('SdlReservationStatuses',1,1),('SdlRevenue',1,1),('SdlSemperApps',1,1),('SdlStockSchedule',1,1),
    ('SdlStorageAreas',1,1),('SdlTaxes',1,1),('SxConferenceSetup',1,1),('SxConsCashup',1,1),
    ('SxContactProfileInstance',1,1),('SxInvoiceTransaction',1,1),('SxLevyTax',1,1),('SxProductTypeTax',1,1),
    ('SxRateNameLevy',1,1),('SxReservationBillAccounts',1,1),('SxReservationContacts',1,1),
    ('SxTransactionRecipeProducts',1,1),('SxUserAppSecurity',1,1);
INSERT INTO Sequences (TableName,NextValue,Increment) VALUES ('SMSs',1,1),('BidvestTransactions',1,1);

CREATE TABLE SsTables (
    Name nvarchar(255) NULL,
    TableID int IDENTITY(1,1) PRIMARY KEY,
    DisplayName nvarchar(255) NULL,
    SequenceID int NULL
);

CREATE TABLE SxAccountRateNames (
    CommPerc float NULL,
    Row_AccountID int NULL,
    VenueID int NULL,
    Row_RateNameID int NULL
);

CREATE TABLE SXCashUps (
    LinkID int NULL,
    CashUpNumber decimal(18,2) NULL,
    FloatReceived decimal(18,2) NULL,
    Total decimal(18,2) NULL
);

CREATE TABLE SxCategoryStorageArea (
    StorageAreaID int NULL,
    CategoryID int NULL
);

CREATE TABLE SxChannelRates (
    VenueID int NULL,
    RateNameID int NULL,
    ChannelID int NULL,
    RateName nvarchar(255) NULL
);

CREATE TABLE SxChannelRooms (
    ChannelID int NULL,
    ProductID int NULL,
    VenueID int NULL,
    LinkID int IDENTITY(1,1) PRIMARY KEY,
    RoomID int NULL
);

CREATE TABLE SxChannelRoomTypes (
    ProductTypeID int NULL,
    VenueID int NULL,
    ChannelPropertyID int NULL
);

CREATE TABLE SxConferenceSetup (
    RunningOrderMenuItemID int NULL,
    QTY int NULL,
    ConferenceSetupID int NULL,
    RunningOrderConferenceSetupID int NULL,
    Conf_ReservationID int NULL,
    ProductID int NULL,
    ReservationID int NULL,
    ConferenceSetupTypeID int NULL,
    StartTime nvarchar(255) NULL,
    LinkID int NULL,
    Description nvarchar(max) NULL
);

CREATE TABLE SxConsCashup (
    CashUp_UserID int NULL,
    ConsCashUpNumber int NULL,
    CashUpNumber int NULL,
    DateCashedUp datetime NULL,
    LinkID int NULL
);

CREATE TABLE SxContactProfileInstance (
    ProfileInstanceID int NULL,
    ContactID int NULL,
    LinkID int NULL
);

CREATE TABLE SxInvoiceTransaction (
    InvoiceID int NULL,
    IsCancelled bit NULL,
    TransactionID int NULL,
    Amount decimal(18,2) NULL,
    IsPayment bit NULL,
    LinkID int NULL,
    IsAllocated bit NULL,
    DateCreated datetime NULL,
    Pastel_ExportID int NULL,
    VenueID int NULL
);

CREATE TABLE SxLevyTax (
    LinkID int NULL,
    LevyID int NULL,
    TaxID int NULL
);

CREATE TABLE SxProductTypeTax (
    LinkID int NULL,
    ProductTypeID int NULL,
    TaxID int NULL
);

CREATE TABLE SxRateCodes (
    RateNameID int NULL,
    VenueID int NULL,
    ChannelID int NULL,
    RateCode nvarchar(255) NULL,
    ProductTypeID int NULL
);

CREATE TABLE SxRateNameLevy (
    LinkID int NULL,
    RateNameID int NULL,
    LevyID int NULL,
    IncludedInPrice bit NULL
);

CREATE TABLE SxReservationBillAccounts (
    ContactID int NULL,
    AccountID int NULL,
    ReservationID int NULL,
    LinkID int NULL
);

CREATE TABLE SxReservationContacts (
    ContactID int NULL,
    HaveAccount bit NULL,
    ReservationID int NULL,
    LinkID int NULL,
    Row_ReservationID int NULL,
    Row_ContactID int NULL,
    PreCheckInSent datetime NULL,
    PreCheckIn datetime NULL
);

CREATE TABLE SxRoomTypeFacilities (
    RoomTypeID int IDENTITY(1,1) PRIMARY KEY,
    RoomTypeFacilityID int NULL
);

CREATE TABLE SxTransactionRecipeProducts (
    LinkID int NULL,
    TransactionID int NULL,
    RecipeID int NULL,
    ProductID int NULL,
    CostPrice decimal(18,2) NULL,
    SellingPrice decimal(18,2) NULL,
    QuantitySold decimal(18,4) NULL
);

CREATE TABLE SxUserAppSecurity (
    UserID int NULL,
    AppSecuretyID int NULL,
    LinkID int NULL
);

CREATE TABLE SxUserAreas (
    SupportAreaID int NULL,
    UserID int NULL
);

CREATE TABLE TempReservation (
    VenueID int NULL,
    Title nvarchar(255) NULL,
    LastName nvarchar(255) NULL,
    FirstName nvarchar(255) NULL,
    Phone nvarchar(255) NULL,
    Cell nvarchar(255) NULL,
    Email nvarchar(255) NULL,
    Address nvarchar(max) NULL,
    City nvarchar(255) NULL,
    Province nvarchar(255) NULL,
    PostalCode nvarchar(255) NULL,
    Country nvarchar(255) NULL,
    Remarks nvarchar(max) NULL,
    ETA nvarchar(255) NULL,
    VCSRefNum nvarchar(255) NULL,
    ChannelID int NULL,
    FromVenueID int NULL,
    BusinessSource nvarchar(255) NULL,
    AccountID int NULL,
    Saved bit NULL,
    FromChannelID int NULL,
    IsActivity bit NULL,
    IDPassportNo nvarchar(255) NULL,
    BookID int IDENTITY(1,1) PRIMARY KEY,
    DateCreated datetime NULL,
    VCSTerminal nvarchar(255) NULL,
    CommissionPerc real NULL,
    CommissionAmount decimal(18,2) NULL,
    BookedByName nvarchar(255) NULL,
    CommissionDeducted bit NULL,
    WebResNumber nvarchar(255) NULL,
    Emailed bit NULL
);

CREATE TABLE TempRoom (
    ProductID int NULL,
    DateArrive datetime NULL,
    DateDepart datetime NULL,
    Pax int NULL,
    Child1 int NULL,
    Child2 int NULL,
    Child3 int NULL,
    Description nvarchar(max) NULL,
    Amount decimal(18,2) NULL,
    IsAccommodation bit NULL,
    DepositAmount decimal(18,2) NULL,
    AdultsAmount decimal(18,2) NULL,
    ChildrensAmount decimal(18,2) NULL,
    DiscountAmount decimal(18,2) NULL,
    RateNameID int NULL,
    Remarks nvarchar(max) NULL,
    BookID int NULL
);

CREATE TABLE UnitDetails (
    Name nvarchar(255) NULL
);

-- LANREVO (005/030): columns that the booking engine's own classes (SdlContact, SdlVenue, SdlVenues,
-- SdlChannels, SdlAccount) and its commission look-up read, added to the tables above.
ALTER TABLE SdAccounts ADD AccountType nvarchar(255) NULL;
ALTER TABLE SdAccounts ADD ChannelID int NULL;
ALTER TABLE SdChannels ADD IsLiteChannel bit NULL;
ALTER TABLE SdChannels ADD ShowMultipleVenues bit NULL;
ALTER TABLE SdContacts ADD Title nvarchar(255) NULL;
ALTER TABLE SdContacts ADD FaxHome nvarchar(255) NULL;
ALTER TABLE SdContacts ADD TellHome nvarchar(255) NULL;
ALTER TABLE SdContacts ADD Address nvarchar(255) NULL;
ALTER TABLE SdContacts ADD AddressCity nvarchar(255) NULL;
ALTER TABLE SdContacts ADD AddressCode nvarchar(255) NULL;
ALTER TABLE SdContacts ADD AddressProvince nvarchar(255) NULL;
ALTER TABLE SdContacts ADD CarReg nvarchar(255) NULL;
ALTER TABLE SdContacts ADD Position nvarchar(255) NULL;
ALTER TABLE SdContacts ADD CCardType nvarchar(255) NULL;
ALTER TABLE SdContacts ADD CCardNumber nvarchar(255) NULL;
ALTER TABLE SdContacts ADD CCardHolderName nvarchar(255) NULL;
ALTER TABLE SdContacts ADD CCardCVVCode nvarchar(255) NULL;
ALTER TABLE SdContacts ADD SpecialRequirements nvarchar(max) NULL;
ALTER TABLE SdContacts ADD BirthDate datetime NULL;
ALTER TABLE SdContacts ADD AnniversaryDate datetime NULL;
ALTER TABLE SdContacts ADD CCardExpMonth int NULL;
ALTER TABLE SdContacts ADD CCardExpYear int NULL;
ALTER TABLE SdContacts ADD IsBlackListed bit NULL;
ALTER TABLE SdContacts ADD IsCRSContact bit NULL;
ALTER TABLE SdContacts ADD VenueID int NULL;
ALTER TABLE SdVenueChannels ADD UserName nvarchar(255) NULL;
ALTER TABLE SdVenueChannels ADD Password nvarchar(255) NULL;
ALTER TABLE SdVenueChannels ADD ServiceURL nvarchar(255) NULL;
ALTER TABLE SdVenueChannels ADD VCSTerminal nvarchar(255) NULL;
ALTER TABLE SdVenues ADD Email nvarchar(255) NULL;
ALTER TABLE SdVenues ADD AdminFirstname nvarchar(255) NULL;
ALTER TABLE SdVenues ADD AdminLastname nvarchar(255) NULL;
ALTER TABLE SdVenues ADD AdminEmail nvarchar(255) NULL;
ALTER TABLE SdVenues ADD AdminTell nvarchar(255) NULL;
ALTER TABLE SdVenues ADD AdminCell nvarchar(255) NULL;
ALTER TABLE SdVenues ADD PhysicalAddress nvarchar(255) NULL;
ALTER TABLE SdVenues ADD CRSLITECurrencySymbol nvarchar(255) NULL;
ALTER TABLE SdVenues ADD ExpediaHotelCollect nvarchar(255) NULL;
ALTER TABLE SdVenues ADD PhysicalCountryID int NULL;
ALTER TABLE SdVenues ADD Rooms int NULL;
ALTER TABLE SdVenues ADD Levy1RateType int NULL;
ALTER TABLE SdVenues ADD Levy2RateType int NULL;
ALTER TABLE SdVenues ADD TaxPercentage decimal(18,2) NULL;
ALTER TABLE SdVenues ADD Levy1Percentage decimal(18,2) NULL;
ALTER TABLE SdVenues ADD Levy2Percentage decimal(18,2) NULL;
ALTER TABLE SdVenues ADD UseTax bit NULL;
ALTER TABLE SdVenues ADD SendGuestConfirmationSMS bit NULL;
ALTER TABLE SdVenues ADD SendVenueConfirmationSMS bit NULL;
ALTER TABLE SxAccountRateNames ADD ChannelID int NULL;

-- BelraBex (021/007/002): the columns and tables that the newer layer's own classes (month rates,
-- custom rates, products, reservations, users, contacts, accounts' credit limits, activity log, terminals,
-- invoice layouts, accounting exports) read and write, added to the tables above.
ALTER TABLE SdlProducts ADD CostPrice decimal(18,4) NULL;
ALTER TABLE SdlProducts ADD Price decimal(18,2) NULL;
ALTER TABLE SdlProducts ADD ProfitMargin decimal(18,2) NULL;
ALTER TABLE SdlProducts ADD NeverIssued bit NULL;
ALTER TABLE SdlProducts ADD NeverSold bit NULL;
ALTER TABLE SdlProducts ADD CanBeSoldAsDouble bit NULL;
ALTER TABLE SdReservations ADD ForceLongStayRule bit NULL;
ALTER TABLE SdReservations ADD ChargeConference bit NULL;
ALTER TABLE SdReservations ADD CurrencyNumber int NULL;
ALTER TABLE SdTransactions ADD POSReceipt nvarchar(255) NULL;
ALTER TABLE SdTransactions ADD POSRevenueID int NULL;
ALTER TABLE SdUsers ADD IsActive bit NULL;
ALTER TABLE SdUsers ADD LoginName nvarchar(255) NULL;
ALTER TABLE SdUsers ADD LoginPassword nvarchar(255) NULL;
ALTER TABLE SdContacts ADD AddressPostalAddress nvarchar(max) NULL;
ALTER TABLE SdContacts ADD AddressPostalCity nvarchar(255) NULL;
ALTER TABLE SdContacts ADD AddressPostalCode nvarchar(255) NULL;
ALTER TABLE SdContacts ADD AddressPostalProv nvarchar(255) NULL;
ALTER TABLE SdContacts ADD AddressPostalCntry nvarchar(255) NULL;
ALTER TABLE SdContacts ADD TelNumberHome nvarchar(255) NULL;
ALTER TABLE SdContacts ADD TelNumberCell nvarchar(255) NULL;
ALTER TABLE SdContacts ADD FaxNumberHome nvarchar(255) NULL;
ALTER TABLE SdAccounts ADD HasMaxCreditLimit bit NULL;
ALTER TABLE SdAccounts ADD MaxCreditLimit decimal(18,2) NULL;
ALTER TABLE SdAccounts ADD HasDailyCreditLimit bit NULL;
ALTER TABLE SdAccounts ADD DailyCreditLimit decimal(18,2) NULL;
ALTER TABLE SdCustomRates ADD RateType smallint NULL;
ALTER TABLE SdCustomRates ADD Unit decimal(18,2) NULL;
ALTER TABLE SdCustomRates ADD Adultpp decimal(18,2) NULL;
ALTER TABLE SdCustomRates ADD Child1pp decimal(18,2) NULL;
ALTER TABLE SdCustomRates ADD Child2pp decimal(18,2) NULL;
ALTER TABLE SdCustomRates ADD Child3pp decimal(18,2) NULL;
ALTER TABLE SdCustomRates ADD Adult1 decimal(18,2) NULL;
ALTER TABLE SdCustomRates ADD Adult2 decimal(18,2) NULL;
ALTER TABLE SdCustomRates ADD Adult3 decimal(18,2) NULL;
ALTER TABLE SdCustomRates ADD Adult4 decimal(18,2) NULL;
ALTER TABLE SdCustomRates ADD Adult5 decimal(18,2) NULL;
ALTER TABLE SdCustomRates ADD Adult6 decimal(18,2) NULL;
ALTER TABLE SdCustomRates ADD Adult7 decimal(18,2) NULL;
ALTER TABLE SdCustomRates ADD Adult8 decimal(18,2) NULL;
ALTER TABLE SdCustomRates ADD Adult9p decimal(18,2) NULL;
ALTER TABLE SdCustomRates ADD Child1 decimal(18,2) NULL;
ALTER TABLE SdCustomRates ADD Child2 decimal(18,2) NULL;
ALTER TABLE SdCustomRates ADD Child3 decimal(18,2) NULL;
ALTER TABLE SdlAccountingExports ADD DateClosed datetime NULL;
ALTER TABLE SdVenues ADD PastelZeroTaxItemID bigint NULL;
ALTER TABLE SdVenues ADD PastelAccommodationTaxItemID bigint NULL;
ALTER TABLE GarletorProductTypes ADD VenueID int NULL;
ALTER TABLE GarletorProductTypes ADD IsActive bit NULL;
ALTER TABLE GarletorProductTypes ADD Name nvarchar(255) NULL;
ALTER TABLE GarletorProductTypes ADD Description nvarchar(max) NULL;
ALTER TABLE GarletorProductTypes ADD Is24Hours bit NULL;
ALTER TABLE GarletorProductTypes ADD IntBlocked bit NULL;
ALTER TABLE GarletorProductTypes ADD ImageIndex int NULL;
CREATE TABLE SdlActivityLog (
    ActivityID int IDENTITY(1,1) PRIMARY KEY,
    VenueID int NULL,
    UserID int NULL,
    Category int NULL,
    Description nvarchar(max) NULL,
    ReferenceID int NULL,
    DateCreated datetime NULL
);
CREATE TABLE SdlInvoiceLayouts (
    VenueID int NULL,
    ProductID int NULL,
    ProductTypeID int NULL
);
CREATE TABLE SdlTabletPOSRestaurants (
    RestaurantID int IDENTITY(1,1) PRIMARY KEY,
    Name nvarchar(255) NULL,
    Code nvarchar(255) NULL,
    APIKey nvarchar(255) NULL,
    APIAuth nvarchar(255) NULL,
    IsActive bit NULL
);
CREATE TABLE SdlUserCashupPayments (
    UserCashupPaymentID int IDENTITY(1,1) PRIMARY KEY,
    CashUpNumber int NULL,
    ConsolidatedCashUpID int NULL,
    UserID int NULL,
    PaymentTypeID int NULL,
    Amount decimal(18,2) NULL
);

-- JalriTro: the contact's further details and the user's venue, nickname and super user flag,
-- which the LorreRex converter writes through SdlContact.
ALTER TABLE SdContacts ADD CountryID int NULL;
ALTER TABLE SdContacts ADD AddressHomeAddress nvarchar(max) NULL;
ALTER TABLE SdContacts ADD Comment nvarchar(max) NULL;
ALTER TABLE SdContacts ADD CarRegistration2 nvarchar(255) NULL;
ALTER TABLE SdContacts ADD CCardID int NULL;
ALTER TABLE SdUsers ADD IsSuperUser bit NULL;
ALTER TABLE SdUsers ADD VenueID int NULL;
ALTER TABLE SdUsers ADD LastVenueID int NULL;
ALTER TABLE SdUsers ADD Nickname nvarchar(255) NULL;

-- POS (MiraLor): the tables' and lines' columns that MiraLor's table list, invoices and queries read.
ALTER TABLE SdPosTabs ADD DateCreated datetime NULL;
ALTER TABLE SdPosTabs ADD TableTypeID int NULL;
ALTER TABLE SdPosTabs ADD ContactID int NULL;
ALTER TABLE SdPosTabs ADD AccountID int NULL;
ALTER TABLE SdPosTabs ADD OpenTerminalID nvarchar(255) NULL;
ALTER TABLE SdPosTabs ADD HeldByUserID int NULL;
ALTER TABLE SdPosTabs ADD Closed_Date datetime NULL;
ALTER TABLE SdPosTabs ADD Closed_UserID int NULL;
ALTER TABLE SdPosTabs ADD IsDeleted bit NULL;
ALTER TABLE SdPosTabs ADD DocketPrintCount int NULL;
ALTER TABLE SdPosTabs ADD TakeOutContactDetails nvarchar(max) NULL;
ALTER TABLE SdPosTabs ADD ExternalResContactID int NULL;
ALTER TABLE SdPosTabs ADD ExternalResAccountID int NULL;
ALTER TABLE SdPosTabs ADD BuyerType int NULL;
ALTER TABLE SdPosTabs ADD BuyerTPIN nvarchar(255) NULL;
ALTER TABLE SdPosTabs ADD BuyerRegName nvarchar(255) NULL;
ALTER TABLE SdPosTabs ADD BuyerTaxAccName nvarchar(255) NULL;
ALTER TABLE SdPosTabs ADD BuyerAddress nvarchar(255) NULL;
ALTER TABLE SdPosTabs ADD BuyerLPONumber nvarchar(255) NULL;
ALTER TABLE SdTransactions ADD LevySource_TransactionID int NULL;
ALTER TABLE SdTransactions ADD IsPrePaid bit NOT NULL DEFAULT 0;

-- WEBHOST: what the Web API's BelraBex classes store: a reservation's attachments, a guest's
-- check-in details and photo, users' recent folios and calendar settings, the devices the programs run on.
-- SsScripts (above) is keyed by the IDs the update scripts carry.
ALTER TABLE SdAttachments ADD ReservationID int NULL;
ALTER TABLE SdAttachments ADD UserID int NULL;
ALTER TABLE SdAttachments ADD DateCreated datetime NULL;
ALTER TABLE SdContacts ADD ContactText1ID int NULL;
ALTER TABLE SdContacts ADD ContactText2ID int NULL;
ALTER TABLE SdContacts ADD Photo int NULL;
CREATE TABLE SdlRecentFolios (
    UserID int NULL,
    ReservationID int NULL,
    DateOpened datetime NULL
);
CREATE TABLE SdlDevices (
    DeviceID int IDENTITY(1,1) PRIMARY KEY,
    MacAddress nvarchar(255) NULL,
    AppType int NULL,
    LastSeen datetime NULL
);
CREATE TABLE SdlUserCalendarProperties (
    UserID int NULL,
    CalendarType int NULL,
    DaysShown int NULL
);

-- LordaliaServer (WEBHOST): the columns and tables behind the service's data contracts that the
-- tables above lack (users' settings, POS tabs, invoices' buyer and fiscal details, the POS's lists), added to them.
ALTER TABLE SdUsers ADD CommCalculateExclTaxes bit NULL;
ALTER TABLE SdUsers ADD CommDeductCCPerc float NULL;
ALTER TABLE SdUsers ADD CommInclConfExtras bit NULL;
ALTER TABLE SdUsers ADD CommInclResExtras bit NULL;
ALTER TABLE SdUsers ADD CommPercOnAccomSales float NULL;
ALTER TABLE SdUsers ADD CommPercOnConfSales float NULL;
ALTER TABLE SdUsers ADD CommPercOnPosSales float NULL;
ALTER TABLE SdUsers ADD Fingerprint3 varbinary(max) NULL;
ALTER TABLE SdUsers ADD FloatAmount decimal(18,2) NULL;
ALTER TABLE SdUsers ADD RibbonSettings nvarchar(max) NULL;
ALTER TABLE SdUsers ADD RibbonSettingsCMS nvarchar(max) NULL;
ALTER TABLE SdUsers ADD ThemeSelection int NULL;
ALTER TABLE SdAccounts ADD ExcludeGratuities bit NULL;
ALTER TABLE SdAccounts ADD AddressPostalCntry nvarchar(255) NULL;
ALTER TABLE SdContacts ADD AddressPostalCntryID int NULL;
ALTER TABLE SdContacts ADD CCardTypeID int NULL;
ALTER TABLE SdContacts ADD CompanyName nvarchar(255) NULL;
ALTER TABLE SdContacts ADD FaxNumberWork nvarchar(255) NULL;
ALTER TABLE SdContacts ADD Language int NULL;
ALTER TABLE SdContacts ADD RelationshipTypeID int NULL;
ALTER TABLE SdReservations ADD IntTourOperatorID int NULL;
ALTER TABLE SdReservations ADD OnlineCommissionAmount decimal(18,2) NULL;
ALTER TABLE SdReservations ADD OnlineCommissionDeducted bit NULL;
ALTER TABLE SdReservations ADD OnlineCommissionPerc real NULL;
ALTER TABLE SdReservations ADD OnlineDepositTotal decimal(18,2) NULL;
ALTER TABLE SdReservations ADD RateTotal decimal(18,2) NULL;
ALTER TABLE SdReservations ADD ReservationText3ID int NULL;
ALTER TABLE SdReservations ADD Split_ReservationID int NULL;
ALTER TABLE SdlProducts ADD BarCode nvarchar(255) NULL;
ALTER TABLE SdlProducts ADD CanBePurchased bit NULL;
ALTER TABLE SdlProducts ADD IsPortioned bit NULL;
ALTER TABLE SdlProducts ADD MeasurementID int NULL;
ALTER TABLE SdlProducts ADD OnlySoldSmallerUnits bit NULL;
ALTER TABLE SdlProducts ADD PortionedProductID int NULL;
ALTER TABLE SdlProducts ADD ReOrderLevel decimal(18,4) NULL;
ALTER TABLE SdlProducts ADD ScaleProductID int NULL;
ALTER TABLE SdlProducts ADD ScaleProductPrice decimal(18,2) NULL;
ALTER TABLE SdlProducts ADD SoldViaScale bit NULL;
ALTER TABLE SdlProducts ADD ProductStatusID int NULL;
ALTER TABLE SdlProductTypes ADD BlockPOS bit NULL;
ALTER TABLE SdlProductTypes ADD InternetDescription nvarchar(max) NULL;
ALTER TABLE SdlPaymentTypes ADD PosSelectable bit NULL;
ALTER TABLE SdlStorageAreas ADD Name nvarchar(255) NULL;
ALTER TABLE SdlStorageAreas ADD IsActive bit NULL;
ALTER TABLE SdlSubCategories ADD Description nvarchar(max) NULL;
ALTER TABLE SdlSubCategories ADD IsActive bit NULL;
ALTER TABLE SxCategoryStorageArea ADD PosTerminalID int NULL;
ALTER TABLE SxCategoryStorageArea ADD Printer nvarchar(255) NULL;
ALTER TABLE SxCategoryStorageArea ADD Printer2 nvarchar(255) NULL;
ALTER TABLE SxCategoryStorageArea ADD CombinedPrint bit NULL;
ALTER TABLE SdlAgentRates ADD IsDefaultRate bit NULL;
ALTER TABLE SdPosTabs ADD Rooms nvarchar(255) NULL;
ALTER TABLE SdPosTabs ADD SeparatorIndexes nvarchar(255) NULL;
ALTER TABLE SdInvoices ADD BuyerAddress nvarchar(255) NULL;
ALTER TABLE SdInvoices ADD BuyerLPONumber nvarchar(255) NULL;
ALTER TABLE SdInvoices ADD BuyerRegName nvarchar(255) NULL;
ALTER TABLE SdInvoices ADD BuyerTPIN nvarchar(255) NULL;
ALTER TABLE SdInvoices ADD BuyerTaxAccName nvarchar(255) NULL;
ALTER TABLE SdInvoices ADD BuyerType int NULL;
ALTER TABLE SdInvoices ADD ESDInvoiceCode nvarchar(255) NULL;
ALTER TABLE SdInvoices ADD ESDInvoiceNumber nvarchar(255) NULL;
ALTER TABLE SdInvoices ADD ESDPrinted bit NULL;
ALTER TABLE SdInvoices ADD ESDVerificationCode nvarchar(255) NULL;
ALTER TABLE SdInvoices ADD FiscalCode nvarchar(255) NULL;
ALTER TABLE SdInvoices ADD PrintCount int NULL;
ALTER TABLE SdTransactions ADD Barcode nvarchar(255) NULL;
ALTER TABLE SdTransactions ADD CRS_DateCreated datetime NULL;
ALTER TABLE SdTransactions ADD CRS_TransactionID int NULL;
ALTER TABLE SdTransactions ADD ConsumedIndicator bit NULL;
ALTER TABLE SdTransactions ADD ForexSymbol nvarchar(255) NULL;
ALTER TABLE SdTransactions ADD IsLongStay bit NULL;
ALTER TABLE SdTransactions ADD IsStockProcessed bit NULL;
ALTER TABLE SdTransactions ADD ModifierRuleID int NULL;
ALTER TABLE SdTransactions ADD POSRateRuleLinkID int NULL;
ALTER TABLE SdTransactions ADD RecipeCredit_TransactionID int NULL;
ALTER TABLE SdTransactions ADD RecipeExclusions nvarchar(255) NULL;
ALTER TABLE SdTransactions ADD SalesDepartmentID int NULL;
ALTER TABLE SdTransactions ADD StockExcluded bit NULL;
ALTER TABLE SdTransactions ADD SubCategoryID int NULL;
ALTER TABLE SdTransactions ADD TaxLabel nvarchar(255) NULL;
ALTER TABLE SdTransactions ADD Tip_AccountID int NULL;
CREATE TABLE SdlReservationText3s (
    ReservationText3ID int IDENTITY(1,1) PRIMARY KEY,
    Name nvarchar(255) NULL,
    IsActive bit NULL
);
CREATE TABLE SdlPOSRateRules (
    POSRateRuleID int NULL,
    ActiveRuleID int IDENTITY(1,1) PRIMARY KEY,
    Description nvarchar(max) NULL,
    ProductID int NULL,
    ProductTypeID int NULL,
    RateID int NULL,
    ReplaceValue1 decimal(18,2) NULL,
    ReplaceValue2 decimal(18,2) NULL,
    ReplaceValue3 decimal(18,2) NULL,
    TerminalNo nvarchar(255) NULL,
    ValueFrom nvarchar(255) NULL,
    ValueTo nvarchar(255) NULL,
    WeekDays nvarchar(255) NULL,
    IsActive bit NULL
);
CREATE TABLE SdlModifierRules (
    ModifierRuleID int IDENTITY(1,1) PRIMARY KEY,
    ActiveRuleID int NULL,
    Description nvarchar(max) NULL,
    ProductID int NULL,
    ReplaceValueX decimal(18,2) NULL,
    ReplaceValueY decimal(18,2) NULL,
    ValueFrom nvarchar(255) NULL,
    ValueTo nvarchar(255) NULL,
    WeekDays nvarchar(255) NULL
);
CREATE TABLE SdlSellingOptions (
    CommentID int IDENTITY(1,1) PRIMARY KEY,
    GroupID int NULL,
    ProductID int NULL,
    Comment nvarchar(255) NULL,
    Price decimal(18,2) NULL,
    Quantity decimal(18,4) NULL,
    IsActive bit NULL
);
CREATE TABLE SdlCurrencies (
    CurrencyID int IDENTITY(1,1) PRIMARY KEY,
    Name nvarchar(255) NULL,
    Symbol nvarchar(255) NULL,
    ExchangeRate decimal(18,4) NULL
);
CREATE TABLE SdlProductVolumes (
    VolumeID int IDENTITY(1,1) PRIMARY KEY,
    Name nvarchar(255) NULL,
    AmountInML int NULL,
    IsActive bit NULL
);
CREATE TABLE SdlProductWeights (
    WeightID int IDENTITY(1,1) PRIMARY KEY,
    Name nvarchar(255) NULL,
    AmountInMG int NULL,
    IsActive bit NULL
);
CREATE TABLE SdlCashDenominations (
    CashDenominationID int IDENTITY(1,1) PRIMARY KEY,
    CashDenominationType int NULL,
    Value decimal(18,2) NULL,
    IsActive bit NULL
);
ALTER TABLE SdReservations ADD SRSAvailabilityChanged bit NULL;
ALTER TABLE SdReservations ADD SRS_MsgID int NULL;
ALTER TABLE SdVenues ADD POSRemoteResIPAddress nvarchar(255) NULL;
ALTER TABLE SdVenues ADD POSRemoteResIPPort int NULL;
ALTER TABLE SdSalesRecon ADD OpeningBalance decimal(18,2) NULL;
ALTER TABLE SdSalesRecon ADD InHouseLedgerOpening decimal(18,2) NULL;
ALTER TABLE SdSalesRecon ADD DepositLedgerOpening decimal(18,2) NULL;
ALTER TABLE SdHTMLDocs ADD Name nvarchar(255) NULL;
ALTER TABLE SdHTMLDocs ADD HTMLText nvarchar(max) NULL;
ALTER TABLE SdHTMLDocs ADD IsActive bit NULL;
ALTER TABLE SdQuotes ADD ConfCustomRateID int NULL;
ALTER TABLE SdQuotes ADD ConfTypeID int NULL;
CREATE TABLE SdPaymentDevices (
    PaymentDeviceID int IDENTITY(1,1) PRIMARY KEY,
    ModelID int NULL
);
CREATE TABLE GarletorLanguages (
    LanguageID int IDENTITY(1,1) PRIMARY KEY,
    Name nvarchar(255) NULL
);
CREATE TABLE GarletorRelationshipTypes (
    RelationshipTypeID int IDENTITY(1,1) PRIMARY KEY,
    Name nvarchar(255) NULL
);

-- LordaliaServer's POS, stock and recipe operations (037 WEBHOST): what a stock loss and a stock-take
-- schedule record, who has a recipe open, each move of stock on hand, the order the POS shows its buttons in, the
-- venue's Daldefen, NightsBridge and fiscal-device settings, and the lines a tab posted to the remote system.
ALTER TABLE SdlStockLoss ADD Quantity smallint NULL;
ALTER TABLE SdlStockLoss ADD Reason nvarchar(max) NULL;
ALTER TABLE SdlStockLoss ADD SalesDepartmentID int NULL;
ALTER TABLE SdlStockSchedule ADD StockListDateTime datetime NULL;
ALTER TABLE SdlStockSchedule ADD StockListUserID int NULL;
ALTER TABLE SdlStockSchedule ADD StockTakenUserID int NULL;
CREATE TABLE SsOpenRecipes (
    RecipeID int NULL,
    UserID int NULL
);
CREATE TABLE SdlStockMovements (
    StockMovementID int IDENTITY(1,1) PRIMARY KEY,
    ProductID int NULL,
    StorageAreaID int NULL,
    Quantity decimal(18,4) NULL,
    OrderNumber nvarchar(255) NULL,
    CostPrice decimal(18,4) NULL,
    IsStockTake bit NULL,
    Reason nvarchar(max) NULL,
    TransactionID int NULL,
    UserID int NULL,
    DateCreated datetime NULL
);
CREATE TABLE SdlPOSDisplaySequences (
    POSTerminalID int NULL,
    ProductTypeID int NULL,
    SubCategoryID int NULL,
    ProductID int NULL,
    DisplaySequence int NULL
);
ALTER TABLE SdVenues ADD DaldefenMerchantID int NULL;
ALTER TABLE SdVenues ADD DaldefenKey uniqueidentifier NULL;
ALTER TABLE SdVenues ADD DaldefenToken uniqueidentifier NULL;
ALTER TABLE SdVenues ADD NightsBridgeBBID nvarchar(255) NULL;
ALTER TABLE SdVenues ADD ESDActive bit NULL;
ALTER TABLE SdVenues ADD ESDDeviceID int NULL;
ALTER TABLE SdVenues ADD ESDTerminalID nvarchar(255) NULL;
ALTER TABLE SdVenues ADD ReviewCleanScore decimal(18,2) NULL;
ALTER TABLE SdVenues ADD ReviewComfortScore decimal(18,2) NULL;
ALTER TABLE SdVenues ADD ReviewLocationScore decimal(18,2) NULL;
ALTER TABLE SdVenues ADD ReviewValueScore decimal(18,2) NULL;
ALTER TABLE SdVenues ADD ReviewTotalScore decimal(18,2) NULL;
ALTER TABLE SdVenues ADD AllowEGuest bit NULL;
CREATE TABLE SdlPOSRemoteTransactions (
    PosTabID int NULL,
    TransactionID int NULL,
    RemoteTransactionID int NULL
);
