namespace JalvaVel.PMS2WEB {
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.7.2046.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="PMS2WEBSoap", Namespace="http://services.lordalia.co.za/crs/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(object[]))]
    public partial class PMS2WEB : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private AuthenticationHeader authenticationHeaderValueField;
        
        private System.Threading.SendOrPostCallback LinkRoomToChannelOperationCompleted;
        
        private System.Threading.SendOrPostCallback RemoveWebRoomsFromChannelOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetWebRoomProductIdsLinkedToChannelOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetAllRoomTypeFacilitiesOperationCompleted;
        
        private System.Threading.SendOrPostCallback ProductTypeExistsOperationCompleted;
        
        private System.Threading.SendOrPostCallback UploadProductTypeInfoOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetHotelCodeOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetLegalEntityIDOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetRateCodeInfosOperationCompleted;
        
        private System.Threading.SendOrPostCallback IsRateOnlineOperationCompleted;
        
        private System.Threading.SendOrPostCallback IsRoomOnlineOperationCompleted;
        
        private System.Threading.SendOrPostCallback IsRateLinkedToChannelOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetVenueAttractionsOperationCompleted;
        
        private System.Threading.SendOrPostCallback SaveVenueAttractionsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetVenueFeePoliciesOperationCompleted;
        
        private System.Threading.SendOrPostCallback SaveVenueFeePoliciesOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetVenueNamesFromIXVIZOOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetVenueRateChannelsOperationCompleted;
        
        private System.Threading.SendOrPostCallback MustUpgradeOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetVersionOperationCompleted;
        
        private System.Threading.SendOrPostCallback UploadVenueInfoOperationCompleted;
        
        private System.Threading.SendOrPostCallback UploadVenueInfoNewOperationCompleted;
        
        private System.Threading.SendOrPostCallback UploadVenueRestaurantOperationCompleted;
        
        private System.Threading.SendOrPostCallback UploadBookingComVenueInfoOperationCompleted;
        
        private System.Threading.SendOrPostCallback CheckBookingComVenueStatusOperationCompleted;
        
        private System.Threading.SendOrPostCallback CheckBookingComVenueStatus1OperationCompleted;
        
        private System.Threading.SendOrPostCallback GetVenueChannelRateRulesOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteRateRulesOperationCompleted;
        
        private System.Threading.SendOrPostCallback UpDateRoomsOperationCompleted;
        
        private System.Threading.SendOrPostCallback UploadRoomInfoOperationCompleted;
        
        private System.Threading.SendOrPostCallback UploadRoomTypeInfoOperationCompleted;
        
        private System.Threading.SendOrPostCallback UploadBookingComRoomTypeInfoOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeactivateBDCRoomsOperationCompleted;
        
        private System.Threading.SendOrPostCallback UploadRoomTypeInfoFromChannelOperationCompleted;
        
        private System.Threading.SendOrPostCallback UploadProductInfoOperationCompleted;
        
        private System.Threading.SendOrPostCallback UploadRateInfoOperationCompleted;
        
        private System.Threading.SendOrPostCallback UploadBookingComRateInfoOperationCompleted;
        
        private System.Threading.SendOrPostCallback UploadReservationInfoOperationCompleted;
        
        private System.Threading.SendOrPostCallback UploadContactInfoOperationCompleted;
        
        private System.Threading.SendOrPostCallback DownloadReservationInfoOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteVenueInfoOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteAllReservationsOperationCompleted;
        
        private System.Threading.SendOrPostCallback ResetAvailabilityOperationCompleted;
        
        private System.Threading.SendOrPostCallback ResendAvailabilityOperationCompleted;
        
        private System.Threading.SendOrPostCallback DownloadRoomsOperationCompleted;
        
        private System.Threading.SendOrPostCallback DownloadRoomTypesOperationCompleted;
        
        private System.Threading.SendOrPostCallback DownloadChannelRoomTypesOperationCompleted;
        
        private System.Threading.SendOrPostCallback DownloadTransactionsOperationCompleted;
        
        private System.Threading.SendOrPostCallback DownloadContactInfoOperationCompleted;
        
        private System.Threading.SendOrPostCallback DownloadBilkerImagesOperationCompleted;
        
        private System.Threading.SendOrPostCallback SearchBilkersOperationCompleted;
        
        private System.Threading.SendOrPostCallback DownloadBilkerInfoOperationCompleted;
        
        private System.Threading.SendOrPostCallback DownloadBilkerInfo2OperationCompleted;
        
        private System.Threading.SendOrPostCallback UploadBilkerInfoOperationCompleted;
        
        private System.Threading.SendOrPostCallback UploadBilkerInfo1OperationCompleted;
        
        private System.Threading.SendOrPostCallback DownloadReservationsOperationCompleted;
        
        private System.Threading.SendOrPostCallback SetWebUpdatedOperationCompleted;
        
        private System.Threading.SendOrPostCallback SetWebUpdated1OperationCompleted;
        
        private System.Threading.SendOrPostCallback SetWebUpdated2OperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteVenueRoomsOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteVenueProductsOperationCompleted;
        
        private System.Threading.SendOrPostCallback UploadImageInfoOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteImageInfoOperationCompleted;
        
        private System.Threading.SendOrPostCallback UploadGalleryImageInfoOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteGalleryImageInfoOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteVenueRoomOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteVenueRoomTypeOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteVenueRatesOperationCompleted;
        
        private System.Threading.SendOrPostCallback DownloadVenueChannelsOperationCompleted;
        
        private System.Threading.SendOrPostCallback DownloadIntegratorChannelsOperationCompleted;
        
        private System.Threading.SendOrPostCallback SaveContractAgreementOperationCompleted;
        
        private System.Threading.SendOrPostCallback CRSCompareOperationCompleted;
        
        private System.Threading.SendOrPostCallback AuthoriseVenueOperationCompleted;
        
        private System.Threading.SendOrPostCallback DownloadVenueProductsOperationCompleted;
        
        private System.Threading.SendOrPostCallback DownloadSpecialsOperationCompleted;
        
        private System.Threading.SendOrPostCallback DownloadVenueSpecialsOperationCompleted;
        
        private System.Threading.SendOrPostCallback DownloadChannelVenueSpecialOperationCompleted;
        
        private System.Threading.SendOrPostCallback UploadChannelVenueSpecialsOperationCompleted;
        
        private System.Threading.SendOrPostCallback DownloadImageOperationCompleted;
        
        private System.Threading.SendOrPostCallback UpdateChannelVenueRateInfoNewOperationCompleted;
        
        private System.Threading.SendOrPostCallback UpdateChannelVenueRateInfoOwnWebsiteOperationCompleted;
        
        private System.Threading.SendOrPostCallback UpdateChannelManagerRateInfoOperationCompleted;
        
        private System.Threading.SendOrPostCallback RemoveChannelManagementRatesOperationCompleted;
        
        private System.Threading.SendOrPostCallback UpdateChannelVenueRateInfoOperationCompleted;
        
        private System.Threading.SendOrPostCallback DownloadAvailableVenuesOperationCompleted;
        
        private System.Threading.SendOrPostCallback CreateGroupFromPMSOperationCompleted;
        
        private System.Threading.SendOrPostCallback CheckIfCRSGroupIDExistsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetVCSTerminalOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetDepositPercentageOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetReservationsForInvoiceDetailedReportOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetReservationsForInvoiceReportOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetRateNameIDOperationCompleted;
        
        private System.Threading.SendOrPostCallback DownloadInfoToPMSOperationCompleted;
        
        private System.Threading.SendOrPostCallback DownloadRatesToPMSOperationCompleted;
        
        private System.Threading.SendOrPostCallback SetRateUpdatedOperationCompleted;
        
        private System.Threading.SendOrPostCallback DownloadVenueOperationCompleted;
        
        private System.Threading.SendOrPostCallback UploadRateRulesOperationCompleted;
        
        private System.Threading.SendOrPostCallback UploadGroupBookingComReportsOperationCompleted;
        
        private System.Threading.SendOrPostCallback UploadBookingComReportsOperationCompleted;
        
        private bool useDefaultCredentialsSetExplicitly;
        
        public PMS2WEB() {
            this.Url = global::JalvaVel.Properties.Settings.Default.JalvaVel_PMS2WEB_PMS2WEB;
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
        
        public event LinkRoomToChannelCompletedEventHandler LinkRoomToChannelCompleted;
        
        public event RemoveWebRoomsFromChannelCompletedEventHandler RemoveWebRoomsFromChannelCompleted;
        
        public event GetWebRoomProductIdsLinkedToChannelCompletedEventHandler GetWebRoomProductIdsLinkedToChannelCompleted;
        
        public event GetAllRoomTypeFacilitiesCompletedEventHandler GetAllRoomTypeFacilitiesCompleted;
        
        public event ProductTypeExistsCompletedEventHandler ProductTypeExistsCompleted;
        
        public event UploadProductTypeInfoCompletedEventHandler UploadProductTypeInfoCompleted;
        
        public event GetHotelCodeCompletedEventHandler GetHotelCodeCompleted;
        
        public event GetLegalEntityIDCompletedEventHandler GetLegalEntityIDCompleted;
        
        public event GetRateCodeInfosCompletedEventHandler GetRateCodeInfosCompleted;
        
        public event IsRateOnlineCompletedEventHandler IsRateOnlineCompleted;
        
        public event IsRoomOnlineCompletedEventHandler IsRoomOnlineCompleted;
        
        public event IsRateLinkedToChannelCompletedEventHandler IsRateLinkedToChannelCompleted;
        
        public event GetVenueAttractionsCompletedEventHandler GetVenueAttractionsCompleted;
        
        public event SaveVenueAttractionsCompletedEventHandler SaveVenueAttractionsCompleted;
        
        public event GetVenueFeePoliciesCompletedEventHandler GetVenueFeePoliciesCompleted;
        
        public event SaveVenueFeePoliciesCompletedEventHandler SaveVenueFeePoliciesCompleted;
        
        public event GetVenueNamesFromIXVIZOCompletedEventHandler GetVenueNamesFromIXVIZOCompleted;
        
        public event GetVenueRateChannelsCompletedEventHandler GetVenueRateChannelsCompleted;
        
        public event MustUpgradeCompletedEventHandler MustUpgradeCompleted;
        
        public event GetVersionCompletedEventHandler GetVersionCompleted;
        
        public event UploadVenueInfoCompletedEventHandler UploadVenueInfoCompleted;
        
        public event UploadVenueInfoNewCompletedEventHandler UploadVenueInfoNewCompleted;
        
        public event UploadVenueRestaurantCompletedEventHandler UploadVenueRestaurantCompleted;
        
        public event UploadBookingComVenueInfoCompletedEventHandler UploadBookingComVenueInfoCompleted;
        
        public event CheckBookingComVenueStatusCompletedEventHandler CheckBookingComVenueStatusCompleted;
        
        public event CheckBookingComVenueStatus1CompletedEventHandler CheckBookingComVenueStatus1Completed;
        
        public event GetVenueChannelRateRulesCompletedEventHandler GetVenueChannelRateRulesCompleted;
        
        public event DeleteRateRulesCompletedEventHandler DeleteRateRulesCompleted;
        
        public event UpDateRoomsCompletedEventHandler UpDateRoomsCompleted;
        
        public event UploadRoomInfoCompletedEventHandler UploadRoomInfoCompleted;
        
        public event UploadRoomTypeInfoCompletedEventHandler UploadRoomTypeInfoCompleted;
        
        public event UploadBookingComRoomTypeInfoCompletedEventHandler UploadBookingComRoomTypeInfoCompleted;
        
        public event DeactivateBDCRoomsCompletedEventHandler DeactivateBDCRoomsCompleted;
        
        public event UploadRoomTypeInfoFromChannelCompletedEventHandler UploadRoomTypeInfoFromChannelCompleted;
        
        public event UploadProductInfoCompletedEventHandler UploadProductInfoCompleted;
        
        public event UploadRateInfoCompletedEventHandler UploadRateInfoCompleted;
        
        public event UploadBookingComRateInfoCompletedEventHandler UploadBookingComRateInfoCompleted;
        
        public event UploadReservationInfoCompletedEventHandler UploadReservationInfoCompleted;
        
        public event UploadContactInfoCompletedEventHandler UploadContactInfoCompleted;
        
        public event DownloadReservationInfoCompletedEventHandler DownloadReservationInfoCompleted;
        
        public event DeleteVenueInfoCompletedEventHandler DeleteVenueInfoCompleted;
        
        public event DeleteAllReservationsCompletedEventHandler DeleteAllReservationsCompleted;
        
        public event ResetAvailabilityCompletedEventHandler ResetAvailabilityCompleted;
        
        public event ResendAvailabilityCompletedEventHandler ResendAvailabilityCompleted;
        
        public event DownloadRoomsCompletedEventHandler DownloadRoomsCompleted;
        
        public event DownloadRoomTypesCompletedEventHandler DownloadRoomTypesCompleted;
        
        public event DownloadChannelRoomTypesCompletedEventHandler DownloadChannelRoomTypesCompleted;
        
        public event DownloadTransactionsCompletedEventHandler DownloadTransactionsCompleted;
        
        public event DownloadContactInfoCompletedEventHandler DownloadContactInfoCompleted;
        
        public event DownloadBilkerImagesCompletedEventHandler DownloadBilkerImagesCompleted;
        
        public event SearchBilkersCompletedEventHandler SearchBilkersCompleted;
        
        public event DownloadBilkerInfoCompletedEventHandler DownloadBilkerInfoCompleted;
        
        public event DownloadBilkerInfo2CompletedEventHandler DownloadBilkerInfo2Completed;
        
        public event UploadBilkerInfoCompletedEventHandler UploadBilkerInfoCompleted;
        
        public event UploadBilkerInfo1CompletedEventHandler UploadBilkerInfo1Completed;
        
        public event DownloadReservationsCompletedEventHandler DownloadReservationsCompleted;
        
        public event SetWebUpdatedCompletedEventHandler SetWebUpdatedCompleted;
        
        public event SetWebUpdated1CompletedEventHandler SetWebUpdated1Completed;
        
        public event SetWebUpdated2CompletedEventHandler SetWebUpdated2Completed;
        
        public event DeleteVenueRoomsCompletedEventHandler DeleteVenueRoomsCompleted;
        
        public event DeleteVenueProductsCompletedEventHandler DeleteVenueProductsCompleted;
        
        public event UploadImageInfoCompletedEventHandler UploadImageInfoCompleted;
        
        public event DeleteImageInfoCompletedEventHandler DeleteImageInfoCompleted;
        
        public event UploadGalleryImageInfoCompletedEventHandler UploadGalleryImageInfoCompleted;
        
        public event DeleteGalleryImageInfoCompletedEventHandler DeleteGalleryImageInfoCompleted;
        
        public event DeleteVenueRoomCompletedEventHandler DeleteVenueRoomCompleted;
        
        public event DeleteVenueRoomTypeCompletedEventHandler DeleteVenueRoomTypeCompleted;
        
        public event DeleteVenueRatesCompletedEventHandler DeleteVenueRatesCompleted;
        
        public event DownloadVenueChannelsCompletedEventHandler DownloadVenueChannelsCompleted;
        
        public event DownloadIntegratorChannelsCompletedEventHandler DownloadIntegratorChannelsCompleted;
        
        public event SaveContractAgreementCompletedEventHandler SaveContractAgreementCompleted;
        
        public event CRSCompareCompletedEventHandler CRSCompareCompleted;
        
        public event AuthoriseVenueCompletedEventHandler AuthoriseVenueCompleted;
        
        public event DownloadVenueProductsCompletedEventHandler DownloadVenueProductsCompleted;
        
        public event DownloadSpecialsCompletedEventHandler DownloadSpecialsCompleted;
        
        public event DownloadVenueSpecialsCompletedEventHandler DownloadVenueSpecialsCompleted;
        
        public event DownloadChannelVenueSpecialCompletedEventHandler DownloadChannelVenueSpecialCompleted;
        
        public event UploadChannelVenueSpecialsCompletedEventHandler UploadChannelVenueSpecialsCompleted;
        
        public event DownloadImageCompletedEventHandler DownloadImageCompleted;
        
        public event UpdateChannelVenueRateInfoNewCompletedEventHandler UpdateChannelVenueRateInfoNewCompleted;
        
        public event UpdateChannelVenueRateInfoOwnWebsiteCompletedEventHandler UpdateChannelVenueRateInfoOwnWebsiteCompleted;
        
        public event UpdateChannelManagerRateInfoCompletedEventHandler UpdateChannelManagerRateInfoCompleted;
        
        public event RemoveChannelManagementRatesCompletedEventHandler RemoveChannelManagementRatesCompleted;
        
        public event UpdateChannelVenueRateInfoCompletedEventHandler UpdateChannelVenueRateInfoCompleted;
        
        public event DownloadAvailableVenuesCompletedEventHandler DownloadAvailableVenuesCompleted;
        
        public event CreateGroupFromPMSCompletedEventHandler CreateGroupFromPMSCompleted;
        
        public event CheckIfCRSGroupIDExistsCompletedEventHandler CheckIfCRSGroupIDExistsCompleted;
        
        public event GetVCSTerminalCompletedEventHandler GetVCSTerminalCompleted;
        
        public event GetDepositPercentageCompletedEventHandler GetDepositPercentageCompleted;
        
        public event GetReservationsForInvoiceDetailedReportCompletedEventHandler GetReservationsForInvoiceDetailedReportCompleted;
        
        public event GetReservationsForInvoiceReportCompletedEventHandler GetReservationsForInvoiceReportCompleted;
        
        public event GetRateNameIDCompletedEventHandler GetRateNameIDCompleted;
        
        public event DownloadInfoToPMSCompletedEventHandler DownloadInfoToPMSCompleted;
        
        public event DownloadRatesToPMSCompletedEventHandler DownloadRatesToPMSCompleted;
        
        public event SetRateUpdatedCompletedEventHandler SetRateUpdatedCompleted;
        
        public event DownloadVenueCompletedEventHandler DownloadVenueCompleted;
        
        public event UploadRateRulesCompletedEventHandler UploadRateRulesCompleted;
        
        public event UploadGroupBookingComReportsCompletedEventHandler UploadGroupBookingComReportsCompleted;
        
        public event UploadBookingComReportsCompletedEventHandler UploadBookingComReportsCompleted;

        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/LinkRoomToChannel", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool LinkRoomToChannel(int pVenueID, int pChannelID, int pRoomID, int pProductID) {
            object[] results = this.Invoke("LinkRoomToChannel", new object[] {
                        pVenueID,
                        pChannelID,
                        pRoomID,
                        pProductID});
            return ((bool)(results[0]));
        }
        
        public void LinkRoomToChannelAsync(int pVenueID, int pChannelID, int pRoomID, int pProductID) {
            this.LinkRoomToChannelAsync(pVenueID, pChannelID, pRoomID, pProductID, null);
        }
        
        public void LinkRoomToChannelAsync(int pVenueID, int pChannelID, int pRoomID, int pProductID, object userState) {
            if ((this.LinkRoomToChannelOperationCompleted == null)) {
                this.LinkRoomToChannelOperationCompleted = new System.Threading.SendOrPostCallback(this.OnLinkRoomToChannelOperationCompleted);
            }
            this.InvokeAsync("LinkRoomToChannel", new object[] {
                        pVenueID,
                        pChannelID,
                        pRoomID,
                        pProductID}, this.LinkRoomToChannelOperationCompleted, userState);
        }
        
        private void OnLinkRoomToChannelOperationCompleted(object arg) {
            if ((this.LinkRoomToChannelCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.LinkRoomToChannelCompleted(this, new LinkRoomToChannelCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/RemoveWebRoomsFromChannel", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool RemoveWebRoomsFromChannel(int pVenueID, int pChannelID, int pRoomID, bool pRemoveAll, bool pAllChannelRooms) {
            object[] results = this.Invoke("RemoveWebRoomsFromChannel", new object[] {
                        pVenueID,
                        pChannelID,
                        pRoomID,
                        pRemoveAll,
                        pAllChannelRooms});
            return ((bool)(results[0]));
        }
        
        public void RemoveWebRoomsFromChannelAsync(int pVenueID, int pChannelID, int pRoomID, bool pRemoveAll, bool pAllChannelRooms) {
            this.RemoveWebRoomsFromChannelAsync(pVenueID, pChannelID, pRoomID, pRemoveAll, pAllChannelRooms, null);
        }
        
        public void RemoveWebRoomsFromChannelAsync(int pVenueID, int pChannelID, int pRoomID, bool pRemoveAll, bool pAllChannelRooms, object userState) {
            if ((this.RemoveWebRoomsFromChannelOperationCompleted == null)) {
                this.RemoveWebRoomsFromChannelOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRemoveWebRoomsFromChannelOperationCompleted);
            }
            this.InvokeAsync("RemoveWebRoomsFromChannel", new object[] {
                        pVenueID,
                        pChannelID,
                        pRoomID,
                        pRemoveAll,
                        pAllChannelRooms}, this.RemoveWebRoomsFromChannelOperationCompleted, userState);
        }
        
        private void OnRemoveWebRoomsFromChannelOperationCompleted(object arg) {
            if ((this.RemoveWebRoomsFromChannelCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.RemoveWebRoomsFromChannelCompleted(this, new RemoveWebRoomsFromChannelCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/GetWebRoomProductIdsLinkedToChannel", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool GetWebRoomProductIdsLinkedToChannel(int pVenueID, int pChannelID, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] dataBuffer) {
            object[] results = this.Invoke("GetWebRoomProductIdsLinkedToChannel", new object[] {
                        pVenueID,
                        pChannelID});
            dataBuffer = ((byte[])(results[1]));
            return ((bool)(results[0]));
        }
        
        public void GetWebRoomProductIdsLinkedToChannelAsync(int pVenueID, int pChannelID) {
            this.GetWebRoomProductIdsLinkedToChannelAsync(pVenueID, pChannelID, null);
        }
        
        public void GetWebRoomProductIdsLinkedToChannelAsync(int pVenueID, int pChannelID, object userState) {
            if ((this.GetWebRoomProductIdsLinkedToChannelOperationCompleted == null)) {
                this.GetWebRoomProductIdsLinkedToChannelOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetWebRoomProductIdsLinkedToChannelOperationCompleted);
            }
            this.InvokeAsync("GetWebRoomProductIdsLinkedToChannel", new object[] {
                        pVenueID,
                        pChannelID}, this.GetWebRoomProductIdsLinkedToChannelOperationCompleted, userState);
        }
        
        private void OnGetWebRoomProductIdsLinkedToChannelOperationCompleted(object arg) {
            if ((this.GetWebRoomProductIdsLinkedToChannelCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetWebRoomProductIdsLinkedToChannelCompleted(this, new GetWebRoomProductIdsLinkedToChannelCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/GetAllRoomTypeFacilities", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool GetAllRoomTypeFacilities([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] dataBuffer) {
            object[] results = this.Invoke("GetAllRoomTypeFacilities", new object[0]);
            dataBuffer = ((byte[])(results[1]));
            return ((bool)(results[0]));
        }
        
        public void GetAllRoomTypeFacilitiesAsync() {
            this.GetAllRoomTypeFacilitiesAsync(null);
        }
        
        public void GetAllRoomTypeFacilitiesAsync(object userState) {
            if ((this.GetAllRoomTypeFacilitiesOperationCompleted == null)) {
                this.GetAllRoomTypeFacilitiesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetAllRoomTypeFacilitiesOperationCompleted);
            }
            this.InvokeAsync("GetAllRoomTypeFacilities", new object[0], this.GetAllRoomTypeFacilitiesOperationCompleted, userState);
        }
        
        private void OnGetAllRoomTypeFacilitiesOperationCompleted(object arg) {
            if ((this.GetAllRoomTypeFacilitiesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetAllRoomTypeFacilitiesCompleted(this, new GetAllRoomTypeFacilitiesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/ProductTypeExists", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool ProductTypeExists(int pChannelID, int pVenueID, string pProductTypeDesc, int pProductTypeID, out int pOutProductTypeID) {
            object[] results = this.Invoke("ProductTypeExists", new object[] {
                        pChannelID,
                        pVenueID,
                        pProductTypeDesc,
                        pProductTypeID});
            pOutProductTypeID = ((int)(results[1]));
            return ((bool)(results[0]));
        }
        
        public void ProductTypeExistsAsync(int pChannelID, int pVenueID, string pProductTypeDesc, int pProductTypeID) {
            this.ProductTypeExistsAsync(pChannelID, pVenueID, pProductTypeDesc, pProductTypeID, null);
        }
        
        public void ProductTypeExistsAsync(int pChannelID, int pVenueID, string pProductTypeDesc, int pProductTypeID, object userState) {
            if ((this.ProductTypeExistsOperationCompleted == null)) {
                this.ProductTypeExistsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnProductTypeExistsOperationCompleted);
            }
            this.InvokeAsync("ProductTypeExists", new object[] {
                        pChannelID,
                        pVenueID,
                        pProductTypeDesc,
                        pProductTypeID}, this.ProductTypeExistsOperationCompleted, userState);
        }
        
        private void OnProductTypeExistsOperationCompleted(object arg) {
            if ((this.ProductTypeExistsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ProductTypeExistsCompleted(this, new ProductTypeExistsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/UploadProductTypeInfo", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool UploadProductTypeInfo([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] dataBuffer, out int pProductTypeID) {
            object[] results = this.Invoke("UploadProductTypeInfo", new object[] {
                        dataBuffer});
            pProductTypeID = ((int)(results[1]));
            return ((bool)(results[0]));
        }
        
        public void UploadProductTypeInfoAsync(byte[] dataBuffer) {
            this.UploadProductTypeInfoAsync(dataBuffer, null);
        }
    }
}
