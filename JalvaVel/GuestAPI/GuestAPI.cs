/*
 * Client proxy for a SOAP web service reached over HTTP, offering fourteen operations that cover
 * requests, remarks, payments, guest registration forms and setup data, logging and backups. Each
 * operation has a blocking method that hands its arguments to Invoke and casts the returned object
 * array, plus two Async overloads that share one lazily created callback field and raise a
 * matching Completed event. The constructor takes the endpoint from application settings. The Url
 * and UseDefaultCredentials overrides share one flag. Default credentials are switched on
 * automatically for a localhost endpoint on port 1024 or higher, and are switched off again only
 * if the caller never set them and the address later moves off that local host.
 */
#pragma warning disable 1591

namespace JalvaVel.GuestAPI {
    
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1586.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.Web.Services.WebServiceBindingAttribute(Name="GuestAPISoap", Namespace="http://services.example/GuestAPI")]
    public class GuestAPI : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// Completion callback for RequestAsync. It stays null until the first asynchronous Request
        /// call, then is reused by every later one on this instance, so all pending Request calls
        /// report through OnRequestOperationCompleted.
        /// </summary>
        private System.Threading.SendOrPostCallback RequestOperationCompleted;
        
        /// <summary>
        /// Lazily created on the first SaveRemarkAsync call and kept for the life of the instance.
        /// </summary>
        private System.Threading.SendOrPostCallback SaveRemarkOperationCompleted;
        
        /// <summary>
        /// Lazily created on the first SaveNewPaymentAsync call and shared by all later payment
        /// calls.
        /// </summary>
        private System.Threading.SendOrPostCallback SaveNewPaymentOperationCompleted;
        
        /// <summary>
        /// Callback for DownloadRequestsAsync, which routes the raw results array to
        /// DownloadRequestsCompletedEventArgs.
        /// </summary>
        private System.Threading.SendOrPostCallback DownloadRequestsOperationCompleted;
        
        /// <summary>
        /// Callback for SaveResponseAsync, created once on first use.
        /// </summary>
        private System.Threading.SendOrPostCallback SaveResponseOperationCompleted;
        
        /// <summary>
        /// Callback for RemoveRequestAsync, created once on first use.
        /// </summary>
        private System.Threading.SendOrPostCallback RemoveRequestOperationCompleted;
        
        /// <summary>
        /// Callback for GetGuestRegSetupInfoAsync, whose completion carries no results.
        /// </summary>
        private System.Threading.SendOrPostCallback GetGuestRegSetupInfoOperationCompleted;
        
        /// <summary>
        /// Callback for SaveGuestsRegistrationAsync, whose completion carries no results.
        /// </summary>
        private System.Threading.SendOrPostCallback SaveGuestsRegistrationOperationCompleted;
        
        /// <summary>
        /// Callback for RemoveGuestRegistrationFormAsync, created once on first use.
        /// </summary>
        private System.Threading.SendOrPostCallback RemoveGuestRegistrationFormOperationCompleted;
        
        /// <summary>
        /// Callback for DownloadGuestRegistrationSetupInfoAsync, created once on first use.
        /// </summary>
        private System.Threading.SendOrPostCallback DownloadGuestRegistrationSetupInfoOperationCompleted;
        
        /// <summary>
        /// Callback for SaveGuestRegistrationSetupInfoAsync, created once on first use.
        /// </summary>
        private System.Threading.SendOrPostCallback SaveGuestRegistrationSetupInfoOperationCompleted;
        
        /// <summary>
        /// Callback for DownloadGuestRegistrationFormsAsync, created once on first use.
        /// </summary>
        private System.Threading.SendOrPostCallback DownloadGuestRegistrationFormsOperationCompleted;
        
        /// <summary>
        /// Callback for WriteLogAsync, whose completion carries no results.
        /// </summary>
        private System.Threading.SendOrPostCallback WriteLogOperationCompleted;
        
        /// <summary>
        /// Callback for SaveBackupRequestAsync, created once on first use.
        /// </summary>
        private System.Threading.SendOrPostCallback SaveBackupRequestOperationCompleted;
        
        /// <summary>
        /// True once the credential choice must be left alone, either because a caller set
        /// UseDefaultCredentials or because the starting endpoint was not a local service. False
        /// only after the constructor turned default credentials on by itself for a local endpoint.
        /// </summary>
        private bool useDefaultCredentialsSetExplicitly;
        
        /// <remarks/>
        public GuestAPI() {
            // Assigns through this class's Url setter, not the base one. At this point base.Url
            // holds no address yet, so the setter's local-service check returns false and the
            // credentials are not touched. A malformed settings value makes the check below throw
            // from the constructor.
            this.Url = global::JalvaVel.Properties.Settings.Default.JalvaVel_GuestAPI_GuestAPI;
            if ((this.IsLocalFileSystemWebService(this.Url) == true)) {
                // Going through the overriding UseDefaultCredentials setter also sets the flag to
                // true, which is why the next line must run after it.
                this.UseDefaultCredentials = true;
                // Clearing the flag here marks the credentials as automatic, so a later move of
                // Url to a non-local address may turn them off again.
                this.useDefaultCredentialsSetExplicitly = false;
            }
            else {
                // For a non-local or empty endpoint the credentials keep whatever the base class
                // holds, and later Url changes never alter them.
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        /// <summary>
        /// Declared with new, so it hides rather than overrides the base property. The credential
        /// logic below runs only when the proxy is used through this type, not through a
        /// SoapHttpClientProtocol reference.
        /// </summary>
        public new string Url {
            get {
                return base.Url;
            }
            set {
                // All three tests must pass. The current address is local, credentials were
                // enabled automatically, and the new address is not local. Example: moving from
                // localhost:8080 to a remote host turns default credentials off, while moving to
                // localhost:9000 keeps them on.
                if (((this.IsLocalFileSystemWebService(base.Url) == true) 
                            && (this.useDefaultCredentialsSetExplicitly == false) 
                            && (this.IsLocalFileSystemWebService(value) == false))) {
                    // Writes the base property directly so the flag stays false. A call to the
                    // overriding setter would mark the choice as explicit.
                    base.UseDefaultCredentials = false;
                }
                // The new address is stored only after the check, because the check must read the
                // old value from base.Url.
                base.Url = value;
            }
        }
        
        /// <summary>
        /// Hides the base property so that every assignment through this type is recorded as an
        /// explicit choice.
        /// </summary>
        public new bool UseDefaultCredentials {
            get {
                return base.UseDefaultCredentials;
            }
            set {
                base.UseDefaultCredentials = value;
                // Only the constructor ever sets the flag back to false, so after any caller
                // assignment the Url setter no longer changes credentials.
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        /// <remarks/>
        public event RequestCompletedEventHandler RequestCompleted;
        
        /// <remarks/>
        public event SaveRemarkCompletedEventHandler SaveRemarkCompleted;
        
        /// <remarks/>
        public event SaveNewPaymentCompletedEventHandler SaveNewPaymentCompleted;
        
        /// <remarks/>
        public event DownloadRequestsCompletedEventHandler DownloadRequestsCompleted;
        
        /// <remarks/>
        public event SaveResponseCompletedEventHandler SaveResponseCompleted;
        
        /// <remarks/>
        public event RemoveRequestCompletedEventHandler RemoveRequestCompleted;
        
        /// <remarks/>
        public event GetGuestRegSetupInfoCompletedEventHandler GetGuestRegSetupInfoCompleted;
        
        /// <remarks/>
        public event SaveGuestsRegistrationCompletedEventHandler SaveGuestsRegistrationCompleted;
        
        /// <remarks/>
        public event RemoveGuestRegistrationFormCompletedEventHandler RemoveGuestRegistrationFormCompleted;
        
        /// <remarks/>
        public event DownloadGuestRegistrationSetupInfoCompletedEventHandler DownloadGuestRegistrationSetupInfoCompleted;
        
        /// <remarks/>
        public event SaveGuestRegistrationSetupInfoCompletedEventHandler SaveGuestRegistrationSetupInfoCompleted;
        
        /// <remarks/>
        public event DownloadGuestRegistrationFormsCompletedEventHandler DownloadGuestRegistrationFormsCompleted;
        
        /// <remarks/>
        public event WriteLogCompletedEventHandler WriteLogCompleted;
        
        /// <remarks/>
        public event SaveBackupRequestCompletedEventHandler SaveBackupRequestCompleted;
        
        /// <remarks/>
        [global::System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.example/GuestAPI/Request", RequestNamespace="http://services.example/GuestAPI", ResponseNamespace="http://services.example/GuestAPI", Use=global::System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=global::System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void Request(string pParameters) {
            // Blocks until the reply arrives. With wrapped literal style each argument is written
            // as a child element named after its parameter, so renaming pParameters changes the
            // message on the wire. A SOAP fault comes back as an exception from Invoke, and no
            // result is read from the reply.
            this.Invoke("Request", new object[] {
                        pParameters});
        }
        
        /// <remarks/>
        public void RequestAsync(string pParameters) {
            // Delegates with a null user state, so a completed call cannot be told apart from
            // other such calls by its state.
            this.RequestAsync(pParameters, null);
        }
        
        /// <remarks/>
        public void RequestAsync(string pParameters, object userState) {
            // The callback delegate is built once and then reused by later calls on this instance.
            if ((this.RequestOperationCompleted == null)) {
                this.RequestOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRequestOperationCompleted);
            }
            // Returns at once. When the call ends, the base class hands an
            // InvokeCompletedEventArgs to RequestOperationCompleted, which leads to
            // OnRequestOperationCompleted.
            this.InvokeAsync("Request", new object[] {
                        pParameters}, this.RequestOperationCompleted, userState);
        }
        
        /// <summary>
        /// Raises RequestCompleted only when a handler is attached. Without one the outcome,
        /// including any error, is dropped silently.
        /// </summary>
        private void OnRequestOperationCompleted(object arg) {
            if ((this.RequestCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // A failure shows up in Error rather than being thrown. Because the operation has
                // no return value, plain AsyncCompletedEventArgs carries the error, cancellation
                // and user state without any results.
                this.RequestCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [global::System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.example/GuestAPI/SaveRemark", RequestNamespace="http://services.example/GuestAPI", ResponseNamespace="http://services.example/GuestAPI", Use=global::System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=global::System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void SaveRemark(string pParameters, bool pCheckOut, string pRemarks, bool pIsServiceMessage) {
            // The array order must match the parameter order declared for the operation:
            // pParameters, pCheckOut, pRemarks, pIsServiceMessage. The server reply is ignored,
            // and any failure arrives as an exception.
            this.Invoke("SaveRemark", new object[] {
                        pParameters,
                        pCheckOut,
                        pRemarks,
                        pIsServiceMessage});
        }
        
        /// <remarks/>
        public void SaveRemarkAsync(string pParameters, bool pCheckOut, string pRemarks, bool pIsServiceMessage) {
            // Same as the five-argument overload with no user state attached.
            this.SaveRemarkAsync(pParameters, pCheckOut, pRemarks, pIsServiceMessage, null);
        }
        
        /// <remarks/>
        public void SaveRemarkAsync(string pParameters, bool pCheckOut, string pRemarks, bool pIsServiceMessage, object userState) {
            // The delegate is built on the first asynchronous SaveRemark and reused afterwards.
            if ((this.SaveRemarkOperationCompleted == null)) {
                this.SaveRemarkOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSaveRemarkOperationCompleted);
            }
            // The four values go out in the same order as the synchronous call. The result arrives
            // later through OnSaveRemarkOperationCompleted.
            this.InvokeAsync("SaveRemark", new object[] {
                        pParameters,
                        pCheckOut,
                        pRemarks,
                        pIsServiceMessage}, this.SaveRemarkOperationCompleted, userState);
        }
        
        /// <summary>
        /// The handler fires only if SaveRemarkCompleted has subscribers, and it carries no results
        /// because SaveRemark returns nothing.
        /// </summary>
        private void OnSaveRemarkOperationCompleted(object arg) {
            if ((this.SaveRemarkCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SaveRemarkCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [global::System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.example/GuestAPI/SaveNewPayment", RequestNamespace="http://services.example/GuestAPI", ResponseNamespace="http://services.example/GuestAPI", Use=global::System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=global::System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void SaveNewPayment(string pDateEffective, decimal pAmount, int pContactID, int pResid, int pVenueID, int pPaymentTypeID) {
            // pDateEffective travels as a string and pAmount as a decimal, and neither is checked
            // or reformatted here. Their format is whatever the caller supplies. The six
            // identifiers and values must keep this order.
            this.Invoke("SaveNewPayment", new object[] {
                        pDateEffective,
                        pAmount,
                        pContactID,
                        pResid,
                        pVenueID,
                        pPaymentTypeID});
        }
        
        /// <remarks/>
        public void SaveNewPaymentAsync(string pDateEffective, decimal pAmount, int pContactID, int pResid, int pVenueID, int pPaymentTypeID) {
            // Forwards with a null user state.
            this.SaveNewPaymentAsync(pDateEffective, pAmount, pContactID, pResid, pVenueID, pPaymentTypeID, null);
        }
        
        /// <remarks/>
        public void SaveNewPaymentAsync(string pDateEffective, decimal pAmount, int pContactID, int pResid, int pVenueID, int pPaymentTypeID, object userState) {
            // Lazily creates the shared payment callback on first asynchronous use.
            if ((this.SaveNewPaymentOperationCompleted == null)) {
                this.SaveNewPaymentOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSaveNewPaymentOperationCompleted);
            }
            // The arguments are packed in the same order as the synchronous SaveNewPayment, and
            // the method returns before the server answers.
            this.InvokeAsync("SaveNewPayment", new object[] {
                        pDateEffective,
                        pAmount,
                        pContactID,
                        pResid,
                        pVenueID,
                        pPaymentTypeID}, this.SaveNewPaymentOperationCompleted, userState);
        }
        
        /// <summary>
        /// Reports only error, cancellation and user state, since a payment save returns no value.
        /// </summary>
        private void OnSaveNewPaymentOperationCompleted(object arg) {
            if ((this.SaveNewPaymentCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SaveNewPaymentCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [global::System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.example/GuestAPI/DownloadRequests", RequestNamespace="http://services.example/GuestAPI", ResponseNamespace="http://services.example/GuestAPI", Use=global::System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=global::System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool DownloadRequests(int pVenueID, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] outDataBuffer) {
            // The results array holds the return value first and then each out parameter in
            // declaration order. For this call index 0 is the bool result and index 1 is the byte
            // buffer.
            object[] results = this.Invoke("DownloadRequests", new object[] {
                        pVenueID});
            // The out buffer is decoded from a base64Binary element in the reply. The cast accepts
            // a null element as a null array.
            outDataBuffer = ((byte[])(results[1]));
            // Example: a reply carrying true and three bytes gives results of length 2, so the
            // method sets outDataBuffer to those three bytes and returns true.
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void DownloadRequestsAsync(int pVenueID) {
            // Forwards with a null user state.
            this.DownloadRequestsAsync(pVenueID, null);
        }
        
        /// <remarks/>
        public void DownloadRequestsAsync(int pVenueID, object userState) {
            // Built on first use and kept for later download calls.
            if ((this.DownloadRequestsOperationCompleted == null)) {
                this.DownloadRequestsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDownloadRequestsOperationCompleted);
            }
            // The asynchronous form has no out parameter. Both the flag and the buffer come back
            // inside the results array given to the completion handler.
            this.InvokeAsync("DownloadRequests", new object[] {
                        pVenueID}, this.DownloadRequestsOperationCompleted, userState);
        }
        
        /// <summary>
        /// Passes the whole Results array to DownloadRequestsCompletedEventArgs, which receives the
        /// same index order as the synchronous call.
        /// </summary>
        private void OnDownloadRequestsOperationCompleted(object arg) {
            if ((this.DownloadRequestsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Raised only when a handler is attached. An error or cancellation is reported
                // through the event args instead of being thrown.
                this.DownloadRequestsCompleted(this, new DownloadRequestsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [global::System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.example/GuestAPI/SaveResponse", RequestNamespace="http://services.example/GuestAPI", ResponseNamespace="http://services.example/GuestAPI", Use=global::System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=global::System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool SaveResponse([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] pGuestInfoBuffer) {
            // The byte array is sent as a base64Binary element. The method returns the bool found
            // at index 0 of the reply.
            object[] results = this.Invoke("SaveResponse", new object[] {
                        pGuestInfoBuffer});
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void SaveResponseAsync(byte[] pGuestInfoBuffer) {
            // Forwards with a null user state.
            this.SaveResponseAsync(pGuestInfoBuffer, null);
        }
        
        /// <remarks/>
        public void SaveResponseAsync(byte[] pGuestInfoBuffer, object userState) {
            // Lazily creates the shared SaveResponse callback.
            if ((this.SaveResponseOperationCompleted == null)) {
                this.SaveResponseOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSaveResponseOperationCompleted);
            }
            // Starts the save without waiting, and completion goes to
            // OnSaveResponseOperationCompleted.
            this.InvokeAsync("SaveResponse", new object[] {
                        pGuestInfoBuffer}, this.SaveResponseOperationCompleted, userState);
        }
        
        /// <summary>
        /// Hands the raw results, where index 0 is the bool outcome, to
        /// SaveResponseCompletedEventArgs.
        /// </summary>
        private void OnSaveResponseOperationCompleted(object arg) {
            if ((this.SaveResponseCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SaveResponseCompleted(this, new SaveResponseCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [global::System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.example/GuestAPI/RemoveRequest", RequestNamespace="http://services.example/GuestAPI", ResponseNamespace="http://services.example/GuestAPI", Use=global::System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=global::System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool RemoveRequest(int pRequestID) {
            // Sends the single request identifier and returns the bool at index 0 of the reply.
            object[] results = this.Invoke("RemoveRequest", new object[] {
                        pRequestID});
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void RemoveRequestAsync(int pRequestID) {
            // Forwards with a null user state.
            this.RemoveRequestAsync(pRequestID, null);
        }
        
        /// <remarks/>
        public void RemoveRequestAsync(int pRequestID, object userState) {
            // Lazily creates the shared RemoveRequest callback.
            if ((this.RemoveRequestOperationCompleted == null)) {
                this.RemoveRequestOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRemoveRequestOperationCompleted);
            }
            // The removal runs in the background, and its bool arrives through
            // RemoveRequestCompleted.
            this.InvokeAsync("RemoveRequest", new object[] {
                        pRequestID}, this.RemoveRequestOperationCompleted, userState);
        }
        
        /// <summary>
        /// Passes Results through to RemoveRequestCompletedEventArgs only when a handler is
        /// attached.
        /// </summary>
        private void OnRemoveRequestOperationCompleted(object arg) {
            if ((this.RemoveRequestCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.RemoveRequestCompleted(this, new RemoveRequestCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [global::System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.example/GuestAPI/GetGuestRegSetupInfo", RequestNamespace="http://services.example/GuestAPI", ResponseNamespace="http://services.example/GuestAPI", Use=global::System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=global::System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void GetGuestRegSetupInfo(int pVenueID) {
            // Declared void, so no result is read from the reply. The call completes silently on
            // success, and a server fault comes back as an exception.
            this.Invoke("GetGuestRegSetupInfo", new object[] {
                        pVenueID});
        }
        
        /// <remarks/>
        public void GetGuestRegSetupInfoAsync(int pVenueID) {
            // Forwards with a null user state.
            this.GetGuestRegSetupInfoAsync(pVenueID, null);
        }
        
        /// <remarks/>
        public void GetGuestRegSetupInfoAsync(int pVenueID, object userState) {
            // Lazily creates the shared callback for this operation.
            if ((this.GetGuestRegSetupInfoOperationCompleted == null)) {
                this.GetGuestRegSetupInfoOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetGuestRegSetupInfoOperationCompleted);
            }
            // Sends pVenueID without waiting, and completion reaches
            // OnGetGuestRegSetupInfoOperationCompleted.
            this.InvokeAsync("GetGuestRegSetupInfo", new object[] {
                        pVenueID}, this.GetGuestRegSetupInfoOperationCompleted, userState);
        }
        
        /// <summary>
        /// Uses plain AsyncCompletedEventArgs because this operation returns no value, so handlers
        /// can inspect only Error, Cancelled and UserState.
        /// </summary>
        private void OnGetGuestRegSetupInfoOperationCompleted(object arg) {
            if ((this.GetGuestRegSetupInfoCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetGuestRegSetupInfoCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [global::System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.example/GuestAPI/SaveGuestsRegistration", RequestNamespace="http://services.example/GuestAPI", ResponseNamespace="http://services.example/GuestAPI", Use=global::System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=global::System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void SaveGuestsRegistration(string pRegistrationForm) {
            // The registration form goes out as one string exactly as passed, with no validation
            // here and no return value.
            this.Invoke("SaveGuestsRegistration", new object[] {
                        pRegistrationForm});
        }
        
        /// <remarks/>
        public void SaveGuestsRegistrationAsync(string pRegistrationForm) {
            // Forwards with a null user state.
            this.SaveGuestsRegistrationAsync(pRegistrationForm, null);
        }
        
        /// <remarks/>
        public void SaveGuestsRegistrationAsync(string pRegistrationForm, object userState) {
            // Lazily creates the shared callback for registration saves.
            if ((this.SaveGuestsRegistrationOperationCompleted == null)) {
                this.SaveGuestsRegistrationOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSaveGuestsRegistrationOperationCompleted);
            }
            // Starts the save and returns at once.
            this.InvokeAsync("SaveGuestsRegistration", new object[] {
                        pRegistrationForm}, this.SaveGuestsRegistrationOperationCompleted, userState);
        }
        
        /// <summary>
        /// Reports completion without results, because the synchronous form is void.
        /// </summary>
        private void OnSaveGuestsRegistrationOperationCompleted(object arg) {
            if ((this.SaveGuestsRegistrationCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SaveGuestsRegistrationCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [global::System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.example/GuestAPI/RemoveGuestRegistrationForm", RequestNamespace="http://services.example/GuestAPI", ResponseNamespace="http://services.example/GuestAPI", Use=global::System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=global::System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool RemoveGuestRegistrationForm(int pVenueID, int pResID) {
            // pVenueID comes before pResID, and this order must match the server's declared
            // parameters. The bool outcome is read from index 0.
            object[] results = this.Invoke("RemoveGuestRegistrationForm", new object[] {
                        pVenueID,
                        pResID});
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void RemoveGuestRegistrationFormAsync(int pVenueID, int pResID) {
            // Forwards with a null user state.
            this.RemoveGuestRegistrationFormAsync(pVenueID, pResID, null);
        }
        
        /// <remarks/>
        public void RemoveGuestRegistrationFormAsync(int pVenueID, int pResID, object userState) {
            // Lazily creates the shared callback for form removal.
            if ((this.RemoveGuestRegistrationFormOperationCompleted == null)) {
                this.RemoveGuestRegistrationFormOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRemoveGuestRegistrationFormOperationCompleted);
            }
            // Keeps the same pVenueID, pResID order as the synchronous call.
            this.InvokeAsync("RemoveGuestRegistrationForm", new object[] {
                        pVenueID,
                        pResID}, this.RemoveGuestRegistrationFormOperationCompleted, userState);
        }
        
        /// <summary>
        /// Passes Results on to RemoveGuestRegistrationFormCompletedEventArgs when a handler is
        /// attached.
        /// </summary>
        private void OnRemoveGuestRegistrationFormOperationCompleted(object arg) {
            if ((this.RemoveGuestRegistrationFormCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.RemoveGuestRegistrationFormCompleted(this, new RemoveGuestRegistrationFormCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [global::System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.example/GuestAPI/DownloadGuestRegistrationSetupInfo", RequestNamespace="http://services.example/GuestAPI", ResponseNamespace="http://services.example/GuestAPI", Use=global::System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=global::System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool DownloadGuestRegistrationSetupInfo(int pVenueID, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] outDataBuffer) {
            // Same layout as DownloadRequests: index 0 is the bool and index 1 is the
            // base64-decoded setup buffer.
            object[] results = this.Invoke("DownloadGuestRegistrationSetupInfo", new object[] {
                        pVenueID});
            // The buffer is assigned before the return value is read. An out parameter must be set
            // before the method returns, and here it always is.
            outDataBuffer = ((byte[])(results[1]));
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void DownloadGuestRegistrationSetupInfoAsync(int pVenueID) {
            // Forwards with a null user state.
            this.DownloadGuestRegistrationSetupInfoAsync(pVenueID, null);
        }
        
        /// <remarks/>
        public void DownloadGuestRegistrationSetupInfoAsync(int pVenueID, object userState) {
            // Lazily creates the shared callback for setup downloads.
            if ((this.DownloadGuestRegistrationSetupInfoOperationCompleted == null)) {
                this.DownloadGuestRegistrationSetupInfoOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDownloadGuestRegistrationSetupInfoOperationCompleted);
            }
            // The asynchronous form returns both flag and buffer through the completion event's
            // results.
            this.InvokeAsync("DownloadGuestRegistrationSetupInfo", new object[] {
                        pVenueID}, this.DownloadGuestRegistrationSetupInfoOperationCompleted, userState);
        }
        
        /// <summary>
        /// Hands both result slots to DownloadGuestRegistrationSetupInfoCompletedEventArgs.
        /// </summary>
        private void OnDownloadGuestRegistrationSetupInfoOperationCompleted(object arg) {
            if ((this.DownloadGuestRegistrationSetupInfoCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.DownloadGuestRegistrationSetupInfoCompleted(this, new DownloadGuestRegistrationSetupInfoCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [global::System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.example/GuestAPI/SaveGuestRegistrationSetupInfo", RequestNamespace="http://services.example/GuestAPI", ResponseNamespace="http://services.example/GuestAPI", Use=global::System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=global::System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool SaveGuestRegistrationSetupInfo([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] pGuestRegSetupInfo) {
            // Uploads the setup bytes as base64Binary and returns the bool at index 0.
            object[] results = this.Invoke("SaveGuestRegistrationSetupInfo", new object[] {
                        pGuestRegSetupInfo});
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void SaveGuestRegistrationSetupInfoAsync(byte[] pGuestRegSetupInfo) {
            // Forwards with a null user state.
            this.SaveGuestRegistrationSetupInfoAsync(pGuestRegSetupInfo, null);
        }
        
        /// <remarks/>
        public void SaveGuestRegistrationSetupInfoAsync(byte[] pGuestRegSetupInfo, object userState) {
            // Lazily creates the shared callback for setup uploads.
            if ((this.SaveGuestRegistrationSetupInfoOperationCompleted == null)) {
                this.SaveGuestRegistrationSetupInfoOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSaveGuestRegistrationSetupInfoOperationCompleted);
            }
            // Sends the buffer in the background, and completion goes to
            // OnSaveGuestRegistrationSetupInfoOperationCompleted.
            this.InvokeAsync("SaveGuestRegistrationSetupInfo", new object[] {
                        pGuestRegSetupInfo}, this.SaveGuestRegistrationSetupInfoOperationCompleted, userState);
        }
        
        /// <summary>
        /// Passes the results array on when SaveGuestRegistrationSetupInfoCompleted has
        /// subscribers.
        /// </summary>
        private void OnSaveGuestRegistrationSetupInfoOperationCompleted(object arg) {
            if ((this.SaveGuestRegistrationSetupInfoCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SaveGuestRegistrationSetupInfoCompleted(this, new SaveGuestRegistrationSetupInfoCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [global::System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.example/GuestAPI/DownloadGuestRegistrationForms", RequestNamespace="http://services.example/GuestAPI", ResponseNamespace="http://services.example/GuestAPI", Use=global::System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=global::System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool DownloadGuestRegistrationForms(int pVenueID, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] outDataBuffer) {
            // Returns the bool at index 0 and places the form bytes from index 1 into
            // outDataBuffer.
            object[] results = this.Invoke("DownloadGuestRegistrationForms", new object[] {
                        pVenueID});
            outDataBuffer = ((byte[])(results[1]));
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void DownloadGuestRegistrationFormsAsync(int pVenueID) {
            // Forwards with a null user state.
            this.DownloadGuestRegistrationFormsAsync(pVenueID, null);
        }
        
        /// <remarks/>
        public void DownloadGuestRegistrationFormsAsync(int pVenueID, object userState) {
            // Lazily creates the shared callback for form downloads.
            if ((this.DownloadGuestRegistrationFormsOperationCompleted == null)) {
                this.DownloadGuestRegistrationFormsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDownloadGuestRegistrationFormsOperationCompleted);
            }
            // Starts the download without blocking the caller.
            this.InvokeAsync("DownloadGuestRegistrationForms", new object[] {
                        pVenueID}, this.DownloadGuestRegistrationFormsOperationCompleted, userState);
        }
        
        /// <summary>
        /// Hands the full results array to DownloadGuestRegistrationFormsCompletedEventArgs.
        /// </summary>
        private void OnDownloadGuestRegistrationFormsOperationCompleted(object arg) {
            if ((this.DownloadGuestRegistrationFormsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.DownloadGuestRegistrationFormsCompleted(this, new DownloadGuestRegistrationFormsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [global::System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.example/GuestAPI/WriteLog", RequestNamespace="http://services.example/GuestAPI", ResponseNamespace="http://services.example/GuestAPI", Use=global::System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=global::System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void WriteLog(string pMessage, string pUrl) {
            // Sends pMessage and pUrl in that order and reads nothing back. A failure to log comes
            // back as an exception here, so a caller that logs inside its own error handling
            // receives a second exception.
            this.Invoke("WriteLog", new object[] {
                        pMessage,
                        pUrl});
        }
        
        /// <remarks/>
        public void WriteLogAsync(string pMessage, string pUrl) {
            // Forwards with a null user state.
            this.WriteLogAsync(pMessage, pUrl, null);
        }
        
        /// <remarks/>
        public void WriteLogAsync(string pMessage, string pUrl, object userState) {
            // Lazily creates the shared logging callback.
            if ((this.WriteLogOperationCompleted == null)) {
                this.WriteLogOperationCompleted = new System.Threading.SendOrPostCallback(this.OnWriteLogOperationCompleted);
            }
            // The asynchronous form keeps a logging failure off the caller's path, because any
            // error is reported only through WriteLogCompleted.
            this.InvokeAsync("WriteLog", new object[] {
                        pMessage,
                        pUrl}, this.WriteLogOperationCompleted, userState);
        }
        
        /// <summary>
        /// With no subscriber attached, an error from an asynchronous log call is dropped.
        /// </summary>
        private void OnWriteLogOperationCompleted(object arg) {
            if ((this.WriteLogCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.WriteLogCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [global::System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.example/GuestAPI/SaveBackupRequest", RequestNamespace="http://services.example/GuestAPI", ResponseNamespace="http://services.example/GuestAPI", Use=global::System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=global::System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool SaveBackupRequest(int pVenueID) {
            // Sends only the venue identifier and returns the bool at index 0 of the reply.
            object[] results = this.Invoke("SaveBackupRequest", new object[] {
                        pVenueID});
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void SaveBackupRequestAsync(int pVenueID) {
            // Forwards with a null user state.
            this.SaveBackupRequestAsync(pVenueID, null);
        }
        
        /// <remarks/>
        public void SaveBackupRequestAsync(int pVenueID, object userState) {
            // Lazily creates the shared backup callback.
            if ((this.SaveBackupRequestOperationCompleted == null)) {
                this.SaveBackupRequestOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSaveBackupRequestOperationCompleted);
            }
            // Queues the backup request without waiting for the server.
            this.InvokeAsync("SaveBackupRequest", new object[] {
                        pVenueID}, this.SaveBackupRequestOperationCompleted, userState);
        }
        
        /// <summary>
        /// Passes Results to SaveBackupRequestCompletedEventArgs only when a handler is attached.
        /// </summary>
        private void OnSaveBackupRequestOperationCompleted(object arg) {
            if ((this.SaveBackupRequestCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SaveBackupRequestCompleted(this, new SaveBackupRequestCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        public new void CancelAsync(object userState) {
            // Hides the base method but only forwards to it. It cancels the pending asynchronous
            // call started with the same userState, whose Completed event then reports Cancelled.
            base.CancelAsync(userState);
        }
        
        /// <summary>
        /// Treats an address as a local service when its host is localhost in any letter case and
        /// its port is 1024 or higher. The constructor and the Url setter both use this test to
        /// decide whether default credentials are managed automatically.
        /// </summary>
        private bool IsLocalFileSystemWebService(string url) {
            if (((url == null) 
                        || (url == string.Empty))) {
                // A null or empty address never counts as local, which is what makes the
                // constructor's first Url assignment leave the credentials alone.
                return false;
            }
            // Parsing requires an absolute address. A relative or malformed string throws
            // UriFormatException, which propagates to the constructor or the Url setter.
            System.Uri wsUri = new System.Uri(url);
            if (((wsUri.Port >= 1024) 
                        && (string.Compare(wsUri.Host, "localHost", System.StringComparison.OrdinalIgnoreCase) == 0))) {
                return true;
            }
            return false;
        }
    }
}

#pragma warning restore 1591
