#pragma warning disable 1591

namespace JalvaVel.LANBERIX {
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.7.3056.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="LANBERIXSoap", Namespace="http://internal.example/")]
    public partial class LANBERIX : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private AuthenticationHeader authenticationHeaderValueField;
        
        private System.Threading.SendOrPostCallback IsAgentOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadUserStatusesOperationCompleted;
        
        private System.Threading.SendOrPostCallback TicketsReportOperationCompleted;
        
        private System.Threading.SendOrPostCallback SRSReportOperationCompleted;
        
        private System.Threading.SendOrPostCallback InvoiceReportOperationCompleted;
        
        private System.Threading.SendOrPostCallback AccountReportOperationCompleted;
        
        private System.Threading.SendOrPostCallback ProductsSalesReportOperationCompleted;
        
        private System.Threading.SendOrPostCallback ClientByDateReportOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetClientsActiveIXVIZOProductsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetProductsForSerialOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetClientsWCFConnectionStringOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetClientBackupsFileNamesOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetClientBackupsFileDetailsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetLatestClientBackupDetailsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetClientDocumentationOperationCompleted;
        
        private System.Threading.SendOrPostCallback SaveTicketWebOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadTicketContactMethodsOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadTicketStatusesOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadTicketPrioritiesOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetUserWebOperationCompleted;
        
        private System.Threading.SendOrPostCallback SaveUserWebOperationCompleted;
        
        private System.Threading.SendOrPostCallback SaveUserProfilePicOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteLeadOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteActionOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteProspectActionOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadContactTypesOperationCompleted;
        
        private System.Threading.SendOrPostCallback SaveMessageWebOperationCompleted;
        
        private System.Threading.SendOrPostCallback SaveProductLeadOperationCompleted;
        
        private System.Threading.SendOrPostCallback SaveProspectMessageWebOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadActionsOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadProspectActionsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetSerialOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadAllUsersOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadUserSupportAreasOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadSupportAreasOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadAllTicketsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetSupportAreaOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetUserDetailsWebOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoginAuthenticateOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadClientProductsOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadProspectProductsOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadProductLeadsWebOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadUserLeadsOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadAllVenuesOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadAllProductsOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadAllProspectsOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadAllVenuesNamesOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadClientWebOperationCompleted;
        
        private System.Threading.SendOrPostCallback SaveClientWebOperationCompleted;
        
        private System.Threading.SendOrPostCallback SaveProspectWebOperationCompleted;
        
        private System.Threading.SendOrPostCallback SaveRemarkWebOperationCompleted;
        
        private System.Threading.SendOrPostCallback SaveProspectRemarkOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetIncomeSplitClassOperationCompleted;
        
        private System.Threading.SendOrPostCallback SaveNewProductWebOperationCompleted;
        
        private System.Threading.SendOrPostCallback VenueAuthorisedForProductWebOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetNextValueOperationCompleted;
        
        private System.Threading.SendOrPostCallback SaveTicketOperationCompleted;
        
        private System.Threading.SendOrPostCallback SaveUserAreasOperationCompleted;
        
        private System.Threading.SendOrPostCallback SaveIncomSplitsOperationCompleted;
        
        private System.Threading.SendOrPostCallback SaveRemarksOperationCompleted;
        
        private System.Threading.SendOrPostCallback ConvertProductsOperationCompleted;
        
        private System.Threading.SendOrPostCallback SaveNewProductOperationCompleted;
        
        private System.Threading.SendOrPostCallback SaveProspectProductsOperationCompleted;
        
        private System.Threading.SendOrPostCallback SaveNewProductLeadOperationCompleted;
        
        private System.Threading.SendOrPostCallback UpdateProductsOperationCompleted;
        
        private System.Threading.SendOrPostCallback UpdateProductLeadsOperationCompleted;
        
        private System.Threading.SendOrPostCallback UpdateAllowedDevicesOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteProductsOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteIXVIZOProductsOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteProspectProductsOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteProductLeadsOperationCompleted;
        
        private System.Threading.SendOrPostCallback SaveCreatedProductOperationCompleted;
        
        private System.Threading.SendOrPostCallback UpdateIXVIZOProductsOperationCompleted;
        
        private System.Threading.SendOrPostCallback SaveClientOperationCompleted;
        
        private System.Threading.SendOrPostCallback ConvertProspectOperationCompleted;
        
        private System.Threading.SendOrPostCallback SaveProspectOperationCompleted;
        
        private System.Threading.SendOrPostCallback SaveRemarkOperationCompleted;
        
        private System.Threading.SendOrPostCallback SaveProspectRemarksOperationCompleted;
        
        private System.Threading.SendOrPostCallback UpdateClientFromPMSOperationCompleted;
        
        private System.Threading.SendOrPostCallback UpdateClientFromPMS1OperationCompleted;
        
        private System.Threading.SendOrPostCallback GetAgentsDetailsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetePayIDOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetePayIdWebOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetmPayIDOperationCompleted;
        
        private System.Threading.SendOrPostCallback SaveSMSOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadAttachmentOperationCompleted;
        
        private System.Threading.SendOrPostCallback SaveAttachmentOperationCompleted;
        
        private System.Threading.SendOrPostCallback SaveMessageOperationCompleted;
        
        private System.Threading.SendOrPostCallback SaveProspectMessageOperationCompleted;
        
        private System.Threading.SendOrPostCallback SaveMessagesOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetMessageClientIDOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetProspectMessageClientIDOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetMessageClientNameOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetProspectMessageClientNameOperationCompleted;
        
        private System.Threading.SendOrPostCallback SaveSupportAreaOperationCompleted;
        
        private System.Threading.SendOrPostCallback SaveUserOperationCompleted;
        
        private System.Threading.SendOrPostCallback SaveActivityOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteClientOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteProspectOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteRemarkOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteProspectRemarkOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteAreaOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteUserOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteAttachmentOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteMessageOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteProspectMessageOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetEmailClientDetailsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetUserOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetUserLinkedIncomesplitsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetSMSsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetSummarySMSsOperationCompleted;
        
        private System.Threading.SendOrPostCallback CalcTicketsOperationCompleted;
        
        private System.Threading.SendOrPostCallback CountRowsOperationCompleted;
        
        private System.Threading.SendOrPostCallback CountRowsSDateOperationCompleted;
        
        private System.Threading.SendOrPostCallback CountRowsSDateEDateOperationCompleted;
        
        private System.Threading.SendOrPostCallback IsAdministratorOperationCompleted;
        
        private System.Threading.SendOrPostCallback CheckVersionOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetVersionNumberOperationCompleted;
        
        private System.Threading.SendOrPostCallback MessagesDueOperationCompleted;
        
        private System.Threading.SendOrPostCallback ProspectMessagesDueOperationCompleted;
        
        private System.Threading.SendOrPostCallback VenueMessagesDueOperationCompleted;
        
        private System.Threading.SendOrPostCallback DoRemindersOperationCompleted;
        
        private System.Threading.SendOrPostCallback DoOpenTicketsOperationCompleted;
        
        private System.Threading.SendOrPostCallback UserExistOperationCompleted;
        
        private System.Threading.SendOrPostCallback UsernameExistOperationCompleted;
        
        private System.Threading.SendOrPostCallback UpdateGlobalMessageOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetGlobalMessageOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetClientsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetProspectsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetCompanyGroupListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetClientStructOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetProspectStructOperationCompleted;
        
        private System.Threading.SendOrPostCallback SearchClientsOperationCompleted;
        
        private System.Threading.SendOrPostCallback SearchProspectsOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadContactMethodsCacheOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadTicketPrioritiesCacheOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadTicketStatusesCacheOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadVenueStatusesCacheOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadProspectStatusesCacheOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadContactTypesCacheOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadProductsCacheOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadStatusesCacheOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadIncomeSplitOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadProspectProductOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadProductLeadsOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadIncomeSplitsOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadAddedProductsOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadUsersCacheOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadStatusesOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadSupportAreasCacheOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadCountriesCacheOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadPaymentMethodsCacheOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadPartnersCacheOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadTicketsOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadTicketOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadUserOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadMessageOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadProspectMessageOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadActivityOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadMessagesOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadProspectMessagesOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadSupportAreaOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadDivisionsOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadCitiesOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadClientOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadProspectOperationCompleted;
        
        private System.Threading.SendOrPostCallback HasTicketsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetClientContactNameOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetClientContactTelOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetClientContactEmailOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetClientContactFaxOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetClientResponsibleUserIDOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetClientNameOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetProspectNameOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetClientWebsiteOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetClientIDOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetProspectIDOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetTicketFilesOperationCompleted;
        
        private bool useDefaultCredentialsSetExplicitly;
        
        public LANBERIX() {
            this.Url = global::JalvaVel.Properties.Settings.Default.JalvaVel_LANBERIX_LANBERIX;
            if ((this.IsLocalFileSystemWebService(this.Url) == true)) {
                this.UseDefaultCredentials = true;
                this.useDefaultCredentialsSetExplicitly = false;
            }
            else {
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        public AuthenticationHeader AuthenticationHeaderValue {
            get {
                return this.authenticationHeaderValueField;
            }
            set {
                this.authenticationHeaderValueField = value;
            }
        }
        
        public new string Url {
            get {
                return base.Url;
            }
            set {
                if ((((this.IsLocalFileSystemWebService(base.Url) == true) 
                            && (this.useDefaultCredentialsSetExplicitly == false)) 
                            && (this.IsLocalFileSystemWebService(value) == false))) {
                    base.UseDefaultCredentials = false;
                }
                base.Url = value;
            }
        }
        
        public new bool UseDefaultCredentials {
            get {
                return base.UseDefaultCredentials;
            }
            set {
                base.UseDefaultCredentials = value;
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }                
        
        public event IsAgentCompletedEventHandler IsAgentCompleted;
        
        public event LoadUserStatusesCompletedEventHandler LoadUserStatusesCompleted;
        
        public event TicketsReportCompletedEventHandler TicketsReportCompleted;
        
        public event SRSReportCompletedEventHandler SRSReportCompleted;
        
        public event InvoiceReportCompletedEventHandler InvoiceReportCompleted;
        
        public event AccountReportCompletedEventHandler AccountReportCompleted;
        
        public event ProductsSalesReportCompletedEventHandler ProductsSalesReportCompleted;
                
        public event ClientByDateReportCompletedEventHandler ClientByDateReportCompleted;                
        
        public event GetClientsActiveIXVIZOProductsCompletedEventHandler GetClientsActiveIXVIZOProductsCompleted;
        
        public event GetProductsForSerialCompletedEventHandler GetProductsForSerialCompleted;                            
      
        public event GetClientsWCFConnectionStringCompletedEventHandler GetClientsWCFConnectionStringCompleted;
        
        public event GetClientBackupsFileNamesCompletedEventHandler GetClientBackupsFileNamesCompleted;
        
        public event GetClientBackupsFileDetailsCompletedEventHandler GetClientBackupsFileDetailsCompleted;
        
        public event GetLatestClientBackupDetailsCompletedEventHandler GetLatestClientBackupDetailsCompleted;
        
        public event GetClientDocumentationCompletedEventHandler GetClientDocumentationCompleted;
        
        public event SaveTicketWebCompletedEventHandler SaveTicketWebCompleted;
        
        public event LoadTicketContactMethodsCompletedEventHandler LoadTicketContactMethodsCompleted;
        
        public event LoadTicketStatusesCompletedEventHandler LoadTicketStatusesCompleted;
        
        public event LoadTicketPrioritiesCompletedEventHandler LoadTicketPrioritiesCompleted;
        
        public event GetUserWebCompletedEventHandler GetUserWebCompleted;
        
        public event SaveUserWebCompletedEventHandler SaveUserWebCompleted;
        
        public event SaveUserProfilePicCompletedEventHandler SaveUserProfilePicCompleted;
        
        public event DeleteLeadCompletedEventHandler DeleteLeadCompleted;
        
        public event DeleteActionCompletedEventHandler DeleteActionCompleted;
        
        public event DeleteProspectActionCompletedEventHandler DeleteProspectActionCompleted;
        
        public event LoadContactTypesCompletedEventHandler LoadContactTypesCompleted;
        
        public event SaveMessageWebCompletedEventHandler SaveMessageWebCompleted;
        
        public event SaveProductLeadCompletedEventHandler SaveProductLeadCompleted;
        
        public event SaveProspectMessageWebCompletedEventHandler SaveProspectMessageWebCompleted;
        
        public event LoadActionsCompletedEventHandler LoadActionsCompleted;
        
        public event LoadProspectActionsCompletedEventHandler LoadProspectActionsCompleted;
        
        public event GetSerialCompletedEventHandler GetSerialCompleted;
        
        public event LoadAllUsersCompletedEventHandler LoadAllUsersCompleted;
        
        public event LoadUserSupportAreasCompletedEventHandler LoadUserSupportAreasCompleted;
        
        public event LoadSupportAreasCompletedEventHandler LoadSupportAreasCompleted;
        
        public event LoadAllTicketsCompletedEventHandler LoadAllTicketsCompleted;
        
        public event GetSupportAreaCompletedEventHandler GetSupportAreaCompleted;
        
        public event GetUserDetailsWebCompletedEventHandler GetUserDetailsWebCompleted;
        
        public event LoginAuthenticateCompletedEventHandler LoginAuthenticateCompleted;
        
        public event LoadClientProductsCompletedEventHandler LoadClientProductsCompleted;
        
        public event LoadProspectProductsCompletedEventHandler LoadProspectProductsCompleted;
        
        public event LoadProductLeadsWebCompletedEventHandler LoadProductLeadsWebCompleted;
        
        public event LoadUserLeadsCompletedEventHandler LoadUserLeadsCompleted;
        
        public event LoadAllVenuesCompletedEventHandler LoadAllVenuesCompleted;
        
        public event LoadAllProductsCompletedEventHandler LoadAllProductsCompleted;
        
        public event LoadAllProspectsCompletedEventHandler LoadAllProspectsCompleted;
        
        public event LoadAllVenuesNamesCompletedEventHandler LoadAllVenuesNamesCompleted;
        
        public event LoadClientWebCompletedEventHandler LoadClientWebCompleted;
        
        public event SaveClientWebCompletedEventHandler SaveClientWebCompleted;
        
        public event SaveProspectWebCompletedEventHandler SaveProspectWebCompleted;
        
        public event SaveRemarkWebCompletedEventHandler SaveRemarkWebCompleted;
        
        public event SaveProspectRemarkCompletedEventHandler SaveProspectRemarkCompleted;
        
        public event GetIncomeSplitClassCompletedEventHandler GetIncomeSplitClassCompleted;
        
        public event SaveNewProductWebCompletedEventHandler SaveNewProductWebCompleted;
        
        public event VenueAuthorisedForProductWebCompletedEventHandler VenueAuthorisedForProductWebCompleted;
        
        public event GetNextValueCompletedEventHandler GetNextValueCompleted;
        
        public event SaveTicketCompletedEventHandler SaveTicketCompleted;
        
        public event SaveUserAreasCompletedEventHandler SaveUserAreasCompleted;
        
        public event SaveIncomSplitsCompletedEventHandler SaveIncomSplitsCompleted;
        
        public event SaveRemarksCompletedEventHandler SaveRemarksCompleted;
        
        public event ConvertProductsCompletedEventHandler ConvertProductsCompleted;
        
        public event SaveNewProductCompletedEventHandler SaveNewProductCompleted;
        
        public event SaveProspectProductsCompletedEventHandler SaveProspectProductsCompleted;
        
        public event SaveNewProductLeadCompletedEventHandler SaveNewProductLeadCompleted;
        
        public event UpdateProductsCompletedEventHandler UpdateProductsCompleted;
        
        public event UpdateProductLeadsCompletedEventHandler UpdateProductLeadsCompleted;
        
        public event UpdateAllowedDevicesCompletedEventHandler UpdateAllowedDevicesCompleted;
        
        public event DeleteProductsCompletedEventHandler DeleteProductsCompleted;
        
        public event DeleteIXVIZOProductsCompletedEventHandler DeleteIXVIZOProductsCompleted;
        
        public event DeleteProspectProductsCompletedEventHandler DeleteProspectProductsCompleted;
        
        public event DeleteProductLeadsCompletedEventHandler DeleteProductLeadsCompleted;
        
        public event SaveCreatedProductCompletedEventHandler SaveCreatedProductCompleted;
        
        public event UpdateIXVIZOProductsCompletedEventHandler UpdateIXVIZOProductsCompleted;        
        
        public event SaveClientCompletedEventHandler SaveClientCompleted;
        
        public event ConvertProspectCompletedEventHandler ConvertProspectCompleted;
        
        public event SaveProspectCompletedEventHandler SaveProspectCompleted;
        
        public event SaveRemarkCompletedEventHandler SaveRemarkCompleted;
        
        public event SaveProspectRemarksCompletedEventHandler SaveProspectRemarksCompleted;
        
        public event UpdateClientFromPMSCompletedEventHandler UpdateClientFromPMSCompleted;
        
        public event UpdateClientFromPMS1CompletedEventHandler UpdateClientFromPMS1Completed;
        
        public event GetAgentsDetailsCompletedEventHandler GetAgentsDetailsCompleted;
        
        public event GetePayIDCompletedEventHandler GetePayIDCompleted;
        
        public event GetePayIdWebCompletedEventHandler GetePayIdWebCompleted;
        
        public event GetmPayIDCompletedEventHandler GetmPayIDCompleted;
        
        public event SaveSMSCompletedEventHandler SaveSMSCompleted;
        
        public event LoadAttachmentCompletedEventHandler LoadAttachmentCompleted;
        
        public event SaveAttachmentCompletedEventHandler SaveAttachmentCompleted;
        
        public event SaveMessageCompletedEventHandler SaveMessageCompleted;
        
        public event SaveProspectMessageCompletedEventHandler SaveProspectMessageCompleted;
        
        public event SaveMessagesCompletedEventHandler SaveMessagesCompleted;
        
        public event GetMessageClientIDCompletedEventHandler GetMessageClientIDCompleted;
        
        public event GetProspectMessageClientIDCompletedEventHandler GetProspectMessageClientIDCompleted;
        
        public event GetMessageClientNameCompletedEventHandler GetMessageClientNameCompleted;
        
        public event GetProspectMessageClientNameCompletedEventHandler GetProspectMessageClientNameCompleted;
        
        public event SaveSupportAreaCompletedEventHandler SaveSupportAreaCompleted;
        
        public event SaveUserCompletedEventHandler SaveUserCompleted;
        
        public event SaveActivityCompletedEventHandler SaveActivityCompleted;
        
        public event DeleteClientCompletedEventHandler DeleteClientCompleted;
        
        public event DeleteProspectCompletedEventHandler DeleteProspectCompleted;
        
        public event DeleteRemarkCompletedEventHandler DeleteRemarkCompleted;
        
        public event DeleteProspectRemarkCompletedEventHandler DeleteProspectRemarkCompleted;
        
        public event DeleteAreaCompletedEventHandler DeleteAreaCompleted;
        
        public event DeleteUserCompletedEventHandler DeleteUserCompleted;
        
        public event DeleteAttachmentCompletedEventHandler DeleteAttachmentCompleted;
        
        public event DeleteMessageCompletedEventHandler DeleteMessageCompleted;
        
        public event DeleteProspectMessageCompletedEventHandler DeleteProspectMessageCompleted;
        
        public event GetEmailClientDetailsCompletedEventHandler GetEmailClientDetailsCompleted;
        
        public event GetUserCompletedEventHandler GetUserCompleted;
        
        public event GetUserLinkedIncomesplitsCompletedEventHandler GetUserLinkedIncomesplitsCompleted;
        
        public event GetSMSsCompletedEventHandler GetSMSsCompleted;
        
        public event GetSummarySMSsCompletedEventHandler GetSummarySMSsCompleted;
        
        public event CalcTicketsCompletedEventHandler CalcTicketsCompleted;
        
        public event CountRowsCompletedEventHandler CountRowsCompleted;
        
        public event CountRowsSDateCompletedEventHandler CountRowsSDateCompleted;
        
        public event CountRowsSDateEDateCompletedEventHandler CountRowsSDateEDateCompleted;
        
        public event IsAdministratorCompletedEventHandler IsAdministratorCompleted;
        
        public event CheckVersionCompletedEventHandler CheckVersionCompleted;
        
        public event GetVersionNumberCompletedEventHandler GetVersionNumberCompleted;
        
        public event MessagesDueCompletedEventHandler MessagesDueCompleted;
        
        public event ProspectMessagesDueCompletedEventHandler ProspectMessagesDueCompleted;
        
        public event VenueMessagesDueCompletedEventHandler VenueMessagesDueCompleted;
        
        public event DoRemindersCompletedEventHandler DoRemindersCompleted;
        
        public event DoOpenTicketsCompletedEventHandler DoOpenTicketsCompleted;
        
        public event UserExistCompletedEventHandler UserExistCompleted;
        
        public event UsernameExistCompletedEventHandler UsernameExistCompleted;
        
        public event UpdateGlobalMessageCompletedEventHandler UpdateGlobalMessageCompleted;
        
        public event GetGlobalMessageCompletedEventHandler GetGlobalMessageCompleted;
        
        public event GetClientsCompletedEventHandler GetClientsCompleted;
        
        public event GetProspectsCompletedEventHandler GetProspectsCompleted;
        
        public event GetCompanyGroupListCompletedEventHandler GetCompanyGroupListCompleted;
        
        public event GetClientStructCompletedEventHandler GetClientStructCompleted;
        
        public event GetProspectStructCompletedEventHandler GetProspectStructCompleted;
        
        public event SearchClientsCompletedEventHandler SearchClientsCompleted;
        
        public event SearchProspectsCompletedEventHandler SearchProspectsCompleted;
        
        public event LoadContactMethodsCacheCompletedEventHandler LoadContactMethodsCacheCompleted;
        
        public event LoadTicketPrioritiesCacheCompletedEventHandler LoadTicketPrioritiesCacheCompleted;
        
        public event LoadTicketStatusesCacheCompletedEventHandler LoadTicketStatusesCacheCompleted;
        
        public event LoadVenueStatusesCacheCompletedEventHandler LoadVenueStatusesCacheCompleted;
        
        public event LoadProspectStatusesCacheCompletedEventHandler LoadProspectStatusesCacheCompleted;
        
        public event LoadContactTypesCacheCompletedEventHandler LoadContactTypesCacheCompleted;
        
        public event LoadProductsCacheCompletedEventHandler LoadProductsCacheCompleted;
        
        public event LoadStatusesCacheCompletedEventHandler LoadStatusesCacheCompleted;
        
        public event LoadIncomeSplitCompletedEventHandler LoadIncomeSplitCompleted;
        
        public event LoadProspectProductCompletedEventHandler LoadProspectProductCompleted;
        
        public event LoadProductLeadsCompletedEventHandler LoadProductLeadsCompleted;
        
        public event LoadIncomeSplitsCompletedEventHandler LoadIncomeSplitsCompleted;
        
        public event LoadAddedProductsCompletedEventHandler LoadAddedProductsCompleted;
        
        public event LoadUsersCacheCompletedEventHandler LoadUsersCacheCompleted;
        
        public event LoadStatusesCompletedEventHandler LoadStatusesCompleted;
        
        public event LoadSupportAreasCacheCompletedEventHandler LoadSupportAreasCacheCompleted;
        
        public event LoadCountriesCacheCompletedEventHandler LoadCountriesCacheCompleted;
        
        public event LoadPaymentMethodsCacheCompletedEventHandler LoadPaymentMethodsCacheCompleted;
        
        public event LoadPartnersCacheCompletedEventHandler LoadPartnersCacheCompleted;
        
        public event LoadTicketsCompletedEventHandler LoadTicketsCompleted;
        
        public event LoadTicketCompletedEventHandler LoadTicketCompleted;
        
        public event LoadUserCompletedEventHandler LoadUserCompleted;
        
        public event LoadMessageCompletedEventHandler LoadMessageCompleted;
        
        public event LoadProspectMessageCompletedEventHandler LoadProspectMessageCompleted;
        
        public event LoadActivityCompletedEventHandler LoadActivityCompleted;
        
        public event LoadMessagesCompletedEventHandler LoadMessagesCompleted;
        
        public event LoadProspectMessagesCompletedEventHandler LoadProspectMessagesCompleted;
        
        public event LoadSupportAreaCompletedEventHandler LoadSupportAreaCompleted;
        
        public event LoadDivisionsCompletedEventHandler LoadDivisionsCompleted;
        
        public event LoadCitiesCompletedEventHandler LoadCitiesCompleted;
        
        public event LoadClientCompletedEventHandler LoadClientCompleted;
        
        public event LoadProspectCompletedEventHandler LoadProspectCompleted;
        
        public event HasTicketsCompletedEventHandler HasTicketsCompleted;
        
        public event GetClientContactNameCompletedEventHandler GetClientContactNameCompleted;
        
        public event GetClientContactTelCompletedEventHandler GetClientContactTelCompleted;
        
        public event GetClientContactEmailCompletedEventHandler GetClientContactEmailCompleted;
        
        public event GetClientContactFaxCompletedEventHandler GetClientContactFaxCompleted;
        
        public event GetClientResponsibleUserIDCompletedEventHandler GetClientResponsibleUserIDCompleted;
        
        public event GetClientNameCompletedEventHandler GetClientNameCompleted;
        
        public event GetProspectNameCompletedEventHandler GetProspectNameCompleted;
        
        public event GetClientWebsiteCompletedEventHandler GetClientWebsiteCompleted;
        
        public event GetClientIDCompletedEventHandler GetClientIDCompleted;
        
        public event GetProspectIDCompletedEventHandler GetProspectIDCompleted;
        
        public event GetTicketFilesCompletedEventHandler GetTicketFilesCompleted;
    }
}

#pragma warning restore 1591
