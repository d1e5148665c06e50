/*
 * Wraps a set of remote SOAP operations that download base64 byte payloads, upload them, send rate
 * fields and create groups, so callers can use them as ordinary methods. Each blocking method
 * packs its arguments in parameter order into an object array and passes it to the inherited
 * Invoke. It then reads the bool result from slot 0 and, when there is an out buffer, the decoded
 * bytes from slot 1. Each non-blocking pair forwards to an overload taking userState, creates its
 * SendOrPostCallback on first use and starts InvokeAsync. The matching private handler turns the
 * generic completion data into a typed event, raised only when someone has subscribed.
 */
namespace JalvaVel.PMS2WEB
{
    using System;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;
    
    
    public partial class PMS2WEB : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// Passes a null userState, so the completion event's UserState is null and cannot be used
        /// to tell this call apart from others running at the same time.
        /// </summary>
        public void AuthoriseVenueAsync(int pChannelID, int pVenueID, int pIntegratorID) {
            this.AuthoriseVenueAsync(pChannelID, pVenueID, pIntegratorID, null);
        }
        
        /// <summary>
        /// Returns at once without a result; the outcome, including any exception from the service
        /// or the network, arrives later through the completion handler below instead of being
        /// thrown here.
        /// </summary>
        public void AuthoriseVenueAsync(int pChannelID, int pVenueID, int pIntegratorID, object userState) {
            // The callback delegate is built on the first async call and reused for every later
            // one, so repeated calls do not allocate a new delegate each time.
            if ((this.AuthoriseVenueOperationCompleted == null)) {
                this.AuthoriseVenueOperationCompleted = new System.Threading.SendOrPostCallback(this.OnAuthoriseVenueOperationCompleted);
            }
            // InvokeAsync finds the SOAP operation by this name, so the string must match the name
            // of the method carrying the serialization attributes. The three values must stay in
            // that method's parameter order: channel, venue, integrator.
            this.InvokeAsync("AuthoriseVenue", new object[] {
                        pChannelID,
                        pVenueID,
                        pIntegratorID}, this.AuthoriseVenueOperationCompleted, userState);
        }
        
        /// <summary>
        /// InvokeAsync posts this callback through the synchronization context captured when the
        /// call started, so in a UI application it runs on the thread that began the call.
        /// </summary>
        private void OnAuthoriseVenueOperationCompleted(object arg) {
            // With no subscriber the outcome, including any error, is dropped without notice.
            if ((this.AuthoriseVenueCompleted != null)) {
                // InvokeAsync hands its callback an InvokeCompletedEventArgs, which is why the
                // cast from object holds.
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Results, Error, Cancelled and UserState are passed on unchanged. When Error is
                // set or Cancelled is true there is no usable result, so handlers must check those
                // two first.
                this.AuthoriseVenueCompleted(this, new AuthoriseVenueCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// The SOAP header is taken from this instance's AuthenticationHeaderValue member and sent
        /// with each request, so it has to be assigned before the call. The wrapped literal style
        /// puts venueID inside an element named after the operation in the request namespace.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.crs-provider.example/crs/DownloadVenueProducts", RequestNamespace="http://services.crs-provider.example/crs/", ResponseNamespace="http://services.crs-provider.example/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool DownloadVenueProducts(int venueID, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] dataBuffer) {
            // Invoke blocks until the response arrives. A SOAP fault or a transport failure is
            // thrown as an exception, so no bool is returned in those cases.
            object[] results = this.Invoke("DownloadVenueProducts", new object[] {
                        venueID});
            // Slot 1 holds the out parameter, already decoded from base64 text into raw bytes, and
            // slot 0 holds the operation's return value. For example, a response of true with a
            // three-byte payload sets dataBuffer to those three bytes and returns true.
            dataBuffer = ((byte[])(results[1]));
            // Neither the flag nor the buffer is checked here, so callers should look at the
            // returned bool before relying on dataBuffer.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Same as the overload below, with a null userState.
        /// </summary>
        public void DownloadVenueProductsAsync(int venueID) {
            this.DownloadVenueProductsAsync(venueID, null);
        }
        
        /// <summary>
        /// An async method cannot have an out parameter, so the downloaded bytes come back inside
        /// the completion event's results rather than through an argument.
        /// </summary>
        public void DownloadVenueProductsAsync(int venueID, object userState) {
            // Reuses the same delegate for every call of this operation; concurrent calls are told
            // apart only by userState.
            if ((this.DownloadVenueProductsOperationCompleted == null)) {
                this.DownloadVenueProductsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDownloadVenueProductsOperationCompleted);
            }
            // userState travels with the call and comes back in the event arguments. It is also
            // the value CancelAsync takes to cancel this particular call.
            this.InvokeAsync("DownloadVenueProducts", new object[] {
                        venueID}, this.DownloadVenueProductsOperationCompleted, userState);
        }
        
        /// <summary>
        /// Runs after the download finishes, fails or is cancelled; in all three cases the typed
        /// event is raised if it has a subscriber.
        /// </summary>
        private void OnDownloadVenueProductsOperationCompleted(object arg) {
            if ((this.DownloadVenueProductsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // The results array passed on keeps the same layout as the blocking call: the flag
                // first, then the byte buffer.
                this.DownloadVenueProductsCompleted(this, new DownloadVenueProductsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Needs no input beyond the authentication header, so the wrapped request element carries
        /// no child values.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.crs-provider.example/crs/DownloadSpecials", RequestNamespace="http://services.crs-provider.example/crs/", ResponseNamespace="http://services.crs-provider.example/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool DownloadSpecials([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] dataBuffer) {
            // An empty argument array is sent because the operation takes no parameters. A
            // non-empty array would not match the method's declared parameters.
            object[] results = this.Invoke("DownloadSpecials", new object[0]);
            // Reading slot 1 depends on the out value following the return value in the results
            // array, matching the declaration order of the out parameter after the return.
            dataBuffer = ((byte[])(results[1]));
            // Returned as sent by the service, with no checking of the buffer's length or content.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Same as the overload below, with a null userState.
        /// </summary>
        public void DownloadSpecialsAsync() {
            this.DownloadSpecialsAsync(null);
        }
        
        /// <summary>
        /// Starts the download without blocking; both the flag and the bytes reach the caller only
        /// through the completion event.
        /// </summary>
        public void DownloadSpecialsAsync(object userState) {
            if ((this.DownloadSpecialsOperationCompleted == null)) {
                this.DownloadSpecialsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDownloadSpecialsOperationCompleted);
            }
            // An empty argument array mirrors the parameterless blocking method above.
            this.InvokeAsync("DownloadSpecials", new object[0], this.DownloadSpecialsOperationCompleted, userState);
        }
        
        /// <summary>
        /// Translates the generic completion data into the typed event for this operation, skipping
        /// the work when nobody is listening.
        /// </summary>
        private void OnDownloadSpecialsOperationCompleted(object arg) {
            if ((this.DownloadSpecialsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.DownloadSpecialsCompleted(this, new DownloadSpecialsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Same exchange as the parameterless specials download, narrowed by a single venue
        /// identifier sent as the only request value.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.crs-provider.example/crs/DownloadVenueSpecials", RequestNamespace="http://services.crs-provider.example/crs/", ResponseNamespace="http://services.crs-provider.example/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool DownloadVenueSpecials(int pVenueID, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] dataBuffer) {
            // The one-element array carries pVenueID, which is written as an int element inside
            // the wrapped request.
            object[] results = this.Invoke("DownloadVenueSpecials", new object[] {
                        pVenueID});
            // The decoded bytes from slot 1 are handed back unchanged through the out parameter.
            dataBuffer = ((byte[])(results[1]));
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Same as the overload below, with a null userState.
        /// </summary>
        public void DownloadVenueSpecialsAsync(int pVenueID) {
            this.DownloadVenueSpecialsAsync(pVenueID, null);
        }
        
        /// <summary>
        /// Non-blocking form of the venue specials download; its outcome arrives through the
        /// completion event.
        /// </summary>
        public void DownloadVenueSpecialsAsync(int pVenueID, object userState) {
            if ((this.DownloadVenueSpecialsOperationCompleted == null)) {
                this.DownloadVenueSpecialsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDownloadVenueSpecialsOperationCompleted);
            }
            // The name string and the single venue value must match the blocking method's name and
            // parameter.
            this.InvokeAsync("DownloadVenueSpecials", new object[] {
                        pVenueID}, this.DownloadVenueSpecialsOperationCompleted, userState);
        }
        
        /// <summary>
        /// Raised on the captured context; if no handler is attached, the downloaded bytes are
        /// discarded.
        /// </summary>
        private void OnDownloadVenueSpecialsOperationCompleted(object arg) {
            if ((this.DownloadVenueSpecialsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.DownloadVenueSpecialsCompleted(this, new DownloadVenueSpecialsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Sends a channel, a venue and a date, and receives a byte payload back through the out
        /// parameter.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.crs-provider.example/crs/DownloadChannelVenueSpecial", RequestNamespace="http://services.crs-provider.example/crs/", ResponseNamespace="http://services.crs-provider.example/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool DownloadChannelVenueSpecial(int pChannelID, int pVenueID, System.DateTime pDate, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] dataBuffer) {
            // pDate is written as an XML dateTime, and its Kind decides how the time zone is
            // written. A Utc value gets a Z suffix, a Local value gets its offset, and an
            // Unspecified value gets neither, so the same clock time can reach the service as
            // different instants.
            object[] results = this.Invoke("DownloadChannelVenueSpecial", new object[] {
                        pChannelID,
                        pVenueID,
                        pDate});
            // As in the other downloads, slot 1 holds the decoded buffer and slot 0 holds the
            // flag.
            dataBuffer = ((byte[])(results[1]));
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Same as the overload below, with a null userState.
        /// </summary>
        public void DownloadChannelVenueSpecialAsync(int pChannelID, int pVenueID, System.DateTime pDate) {
            this.DownloadChannelVenueSpecialAsync(pChannelID, pVenueID, pDate, null);
        }
        
        /// <summary>
        /// The date is serialized when the request is sent, using the value captured in the array
        /// at this call.
        /// </summary>
        public void DownloadChannelVenueSpecialAsync(int pChannelID, int pVenueID, System.DateTime pDate, object userState) {
            if ((this.DownloadChannelVenueSpecialOperationCompleted == null)) {
                this.DownloadChannelVenueSpecialOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDownloadChannelVenueSpecialOperationCompleted);
            }
            // Order matters: channel, venue, date, matching the blocking method's parameters one
            // by one.
            this.InvokeAsync("DownloadChannelVenueSpecial", new object[] {
                        pChannelID,
                        pVenueID,
                        pDate}, this.DownloadChannelVenueSpecialOperationCompleted, userState);
        }
        
        /// <summary>
        /// Raises the typed event with the raw results; the flag and the buffer sit in the same
        /// slots as in the blocking call.
        /// </summary>
        private void OnDownloadChannelVenueSpecialOperationCompleted(object arg) {
            if ((this.DownloadChannelVenueSpecialCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.DownloadChannelVenueSpecialCompleted(this, new DownloadChannelVenueSpecialCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Upload direction: dataBuffer is an input here and the only reply is a bool.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.crs-provider.example/crs/UploadChannelVenueSpecials", RequestNamespace="http://services.crs-provider.example/crs/", ResponseNamespace="http://services.crs-provider.example/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool UploadChannelVenueSpecials(int pChannelID, int pVenueID, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] dataBuffer) {
            // dataBuffer travels as base64 text inside the request, so the message grows by about
            // a third. For example, 3,000 bytes become 4,000 characters, plus the surrounding XML.
            object[] results = this.Invoke("UploadChannelVenueSpecials", new object[] {
                        pChannelID,
                        pVenueID,
                        dataBuffer});
            // Only slot 0 is read because this operation has no out parameters.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Same as the overload below, with a null userState.
        /// </summary>
        public void UploadChannelVenueSpecialsAsync(int pChannelID, int pVenueID, byte[] dataBuffer) {
            this.UploadChannelVenueSpecialsAsync(pChannelID, pVenueID, dataBuffer, null);
        }
        
        /// <summary>
        /// The caller should leave dataBuffer unchanged until the completion event fires, because
        /// the request body can still be written after this method returns.
        /// </summary>
        public void UploadChannelVenueSpecialsAsync(int pChannelID, int pVenueID, byte[] dataBuffer, object userState) {
            if ((this.UploadChannelVenueSpecialsOperationCompleted == null)) {
                this.UploadChannelVenueSpecialsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUploadChannelVenueSpecialsOperationCompleted);
            }
            // Channel, venue and buffer go in the same order as the blocking upload's parameters.
            this.InvokeAsync("UploadChannelVenueSpecials", new object[] {
                        pChannelID,
                        pVenueID,
                        dataBuffer}, this.UploadChannelVenueSpecialsOperationCompleted, userState);
        }
        
        /// <summary>
        /// On success the results hold only the bool. On failure Error is set and no flag is
        /// available.
        /// </summary>
        private void OnUploadChannelVenueSpecialsOperationCompleted(object arg) {
            if ((this.UploadChannelVenueSpecialsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.UploadChannelVenueSpecialsCompleted(this, new UploadChannelVenueSpecialsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Fetches one image as bytes for a venue, chosen by an image number, a tag number and a
        /// flag. The flag and both numbers are passed straight through to the service.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.crs-provider.example/crs/DownloadImage", RequestNamespace="http://services.crs-provider.example/crs/", ResponseNamespace="http://services.crs-provider.example/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool DownloadImage(int pVenueID, int pImgID, int pTagID, bool pIsAccomm, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] dataBuffer) {
            // Four values in declaration order; the bool pIsAccomm is written as an XML boolean
            // (true or false).
            object[] results = this.Invoke("DownloadImage", new object[] {
                        pVenueID,
                        pImgID,
                        pTagID,
                        pIsAccomm});
            // The image bytes come back already decoded from base64, ready to be written to a file
            // or stream as they are.
            dataBuffer = ((byte[])(results[1]));
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Same as the overload below, with a null userState.
        /// </summary>
        public void DownloadImageAsync(int pVenueID, int pImgID, int pTagID, bool pIsAccomm) {
            this.DownloadImageAsync(pVenueID, pImgID, pTagID, pIsAccomm, null);
        }
        
        /// <summary>
        /// Non-blocking image download; the bytes reach the caller inside the completion event
        /// rather than as a return value.
        /// </summary>
        public void DownloadImageAsync(int pVenueID, int pImgID, int pTagID, bool pIsAccomm, object userState) {
            if ((this.DownloadImageOperationCompleted == null)) {
                this.DownloadImageOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDownloadImageOperationCompleted);
            }
            // The argument order must match the blocking DownloadImage parameters exactly, because
            // values are matched by position.
            this.InvokeAsync("DownloadImage", new object[] {
                        pVenueID,
                        pImgID,
                        pTagID,
                        pIsAccomm}, this.DownloadImageOperationCompleted, userState);
        }
        
        /// <summary>
        /// Passes the image results to subscribers; the byte array in the results can be large, and
        /// it is not copied here.
        /// </summary>
        private void OnDownloadImageOperationCompleted(object arg) {
            if ((this.DownloadImageCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.DownloadImageCompleted(this, new DownloadImageCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Sends rate text fields for one channel and venue and returns only the service's success
        /// flag.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.crs-provider.example/crs/UpdateChannelVenueRateInfoNew", RequestNamespace="http://services.crs-provider.example/crs/", ResponseNamespace="http://services.crs-provider.example/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool UpdateChannelVenueRateInfoNew(int pChannelID, int pVenueID, string pPriceText, string pRateName, int pRateNameID, string pCompanyPriceText, string pCompRateName, int pCompRateNameID, string pRateDesc, bool pIsPackage, string pCurrencySymbol) {
            // Eleven values go out in this order. Swapping two of the same type, such as pRateName
            // and pCompRateName, still compiles and serializes, but each value then travels under
            // the other's element name.
            object[] results = this.Invoke("UpdateChannelVenueRateInfoNew", new object[] {
                        pChannelID,
                        pVenueID,
                        pPriceText,
                        pRateName,
                        pRateNameID,
                        pCompanyPriceText,
                        pCompRateName,
                        pCompRateNameID,
                        pRateDesc,
                        pIsPackage,
                        pCurrencySymbol});
            // A false result comes from the service's reply; failures to reach the service throw
            // before this line.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Same as the overload below, with a null userState.
        /// </summary>
        public void UpdateChannelVenueRateInfoNewAsync(int pChannelID, int pVenueID, string pPriceText, string pRateName, int pRateNameID, string pCompanyPriceText, string pCompRateName, int pCompRateNameID, string pRateDesc, bool pIsPackage, string pCurrencySymbol) {
            this.UpdateChannelVenueRateInfoNewAsync(pChannelID, pVenueID, pPriceText, pRateName, pRateNameID, pCompanyPriceText, pCompRateName, pCompRateNameID, pRateDesc, pIsPackage, pCurrencySymbol, null);
        }
        
        /// <summary>
        /// The strings are read when the request is serialized, and the array holds references to
        /// them; since strings are immutable, later changes by the caller cannot alter what is
        /// sent.
        /// </summary>
        public void UpdateChannelVenueRateInfoNewAsync(int pChannelID, int pVenueID, string pPriceText, string pRateName, int pRateNameID, string pCompanyPriceText, string pCompRateName, int pCompRateNameID, string pRateDesc, bool pIsPackage, string pCurrencySymbol, object userState) {
            if ((this.UpdateChannelVenueRateInfoNewOperationCompleted == null)) {
                this.UpdateChannelVenueRateInfoNewOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateChannelVenueRateInfoNewOperationCompleted);
            }
            // Keeps the same eleven-value order as the blocking method; any parameter added to one
            // must be added in the same place in the other.
            this.InvokeAsync("UpdateChannelVenueRateInfoNew", new object[] {
                        pChannelID,
                        pVenueID,
                        pPriceText,
                        pRateName,
                        pRateNameID,
                        pCompanyPriceText,
                        pCompRateName,
                        pCompRateNameID,
                        pRateDesc,
                        pIsPackage,
                        pCurrencySymbol}, this.UpdateChannelVenueRateInfoNewOperationCompleted, userState);
        }
        
        /// <summary>
        /// The typed event carries only the success flag, or the error if the call failed.
        /// </summary>
        private void OnUpdateChannelVenueRateInfoNewOperationCompleted(object arg) {
            if ((this.UpdateChannelVenueRateInfoNewCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.UpdateChannelVenueRateInfoNewCompleted(this, new UpdateChannelVenueRateInfoNewCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Takes a byte payload first, then channel and venue, then four rate descriptions and four
        /// package flags. Description n pairs with flag n by position.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.crs-provider.example/crs/UpdateChannelVenueRateInfoOwnWebsite", RequestNamespace="http://services.crs-provider.example/crs/", ResponseNamespace="http://services.crs-provider.example/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool UpdateChannelVenueRateInfoOwnWebsite([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] dataBuffer, int pChannelID, int pVenueID, string pRateDesc, string pRateDesc2, string pRateDesc3, string pRateDesc4, bool pIsPackage, bool pIsPackage2, bool pIsPackage3, bool pIsPackage4) {
            // The order here must follow the signature, buffer first. For example, pRateDesc3 and
            // pIsPackage3 are the seventh and tenth values.
            object[] results = this.Invoke("UpdateChannelVenueRateInfoOwnWebsite", new object[] {
                        dataBuffer,
                        pChannelID,
                        pVenueID,
                        pRateDesc,
                        pRateDesc2,
                        pRateDesc3,
                        pRateDesc4,
                        pIsPackage,
                        pIsPackage2,
                        pIsPackage3,
                        pIsPackage4});
            // Only the bool comes back; the uploaded buffer is not returned.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Same as the overload below, with a null userState.
        /// </summary>
        public void UpdateChannelVenueRateInfoOwnWebsiteAsync(byte[] dataBuffer, int pChannelID, int pVenueID, string pRateDesc, string pRateDesc2, string pRateDesc3, string pRateDesc4, bool pIsPackage, bool pIsPackage2, bool pIsPackage3, bool pIsPackage4) {
            this.UpdateChannelVenueRateInfoOwnWebsiteAsync(dataBuffer, pChannelID, pVenueID, pRateDesc, pRateDesc2, pRateDesc3, pRateDesc4, pIsPackage, pIsPackage2, pIsPackage3, pIsPackage4, null);
        }
        
        /// <summary>
        /// Starts the combined byte and rate-text upload without blocking; both travel in one
        /// request.
        /// </summary>
        public void UpdateChannelVenueRateInfoOwnWebsiteAsync(byte[] dataBuffer, int pChannelID, int pVenueID, string pRateDesc, string pRateDesc2, string pRateDesc3, string pRateDesc4, bool pIsPackage, bool pIsPackage2, bool pIsPackage3, bool pIsPackage4, object userState) {
            if ((this.UpdateChannelVenueRateInfoOwnWebsiteOperationCompleted == null)) {
                this.UpdateChannelVenueRateInfoOwnWebsiteOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateChannelVenueRateInfoOwnWebsiteOperationCompleted);
            }
            // Eleven values in the same order as the blocking form, buffer first.
            this.InvokeAsync("UpdateChannelVenueRateInfoOwnWebsite", new object[] {
                        dataBuffer,
                        pChannelID,
                        pVenueID,
                        pRateDesc,
                        pRateDesc2,
                        pRateDesc3,
                        pRateDesc4,
                        pIsPackage,
                        pIsPackage2,
                        pIsPackage3,
                        pIsPackage4}, this.UpdateChannelVenueRateInfoOwnWebsiteOperationCompleted, userState);
        }
        
        /// <summary>
        /// Delivers the success flag or the error to subscribers on the captured context.
        /// </summary>
        private void OnUpdateChannelVenueRateInfoOwnWebsiteOperationCompleted(object arg) {
            if ((this.UpdateChannelVenueRateInfoOwnWebsiteCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.UpdateChannelVenueRateInfoOwnWebsiteCompleted(this, new UpdateChannelVenueRateInfoOwnWebsiteCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Sends seven values: channel, venue, rate name and its number, description, package flag
        /// and currency symbol.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.crs-provider.example/crs/UpdateChannelManagerRateInfo", RequestNamespace="http://services.crs-provider.example/crs/", ResponseNamespace="http://services.crs-provider.example/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool UpdateChannelManagerRateInfo(int pChannelID, int pVenueID, string pRateName, int pRateNameID, string pRateDesc, bool pIsPackage, string pCurrencySymbol) {
            // The seven values are serialized positionally against the parameters. A shorter or
            // reordered array would mislabel or drop fields.
            object[] results = this.Invoke("UpdateChannelManagerRateInfo", new object[] {
                        pChannelID,
                        pVenueID,
                        pRateName,
                        pRateNameID,
                        pRateDesc,
                        pIsPackage,
                        pCurrencySymbol});
            // Returns the service's flag as it arrives.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Same as the overload below, with a null userState.
        /// </summary>
        public void UpdateChannelManagerRateInfoAsync(int pChannelID, int pVenueID, string pRateName, int pRateNameID, string pRateDesc, bool pIsPackage, string pCurrencySymbol) {
            this.UpdateChannelManagerRateInfoAsync(pChannelID, pVenueID, pRateName, pRateNameID, pRateDesc, pIsPackage, pCurrencySymbol, null);
        }
        
        /// <summary>
        /// Non-blocking form of the seven-value rate update.
        /// </summary>
        public void UpdateChannelManagerRateInfoAsync(int pChannelID, int pVenueID, string pRateName, int pRateNameID, string pRateDesc, bool pIsPackage, string pCurrencySymbol, object userState) {
            if ((this.UpdateChannelManagerRateInfoOperationCompleted == null)) {
                this.UpdateChannelManagerRateInfoOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateChannelManagerRateInfoOperationCompleted);
            }
            // Order must mirror the blocking method's seven parameters.
            this.InvokeAsync("UpdateChannelManagerRateInfo", new object[] {
                        pChannelID,
                        pVenueID,
                        pRateName,
                        pRateNameID,
                        pRateDesc,
                        pIsPackage,
                        pCurrencySymbol}, this.UpdateChannelManagerRateInfoOperationCompleted, userState);
        }
        
        /// <summary>
        /// Raises the typed event only when a handler is attached.
        /// </summary>
        private void OnUpdateChannelManagerRateInfoOperationCompleted(object arg) {
            if ((this.UpdateChannelManagerRateInfoCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.UpdateChannelManagerRateInfoCompleted(this, new UpdateChannelManagerRateInfoCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Sends just a channel and a venue identifier, and the service reports success as a bool.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.crs-provider.example/crs/RemoveChannelManagementRates", RequestNamespace="http://services.crs-provider.example/crs/", ResponseNamespace="http://services.crs-provider.example/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool RemoveChannelManagementRates(int pChannelID, int pVenueID) {
            // Two ints in channel, venue order; swapping them would still be valid XML but would
            // name a different channel and venue.
            object[] results = this.Invoke("RemoveChannelManagementRates", new object[] {
                        pChannelID,
                        pVenueID});
            // A false here is an answer from the service, not a transport failure, because such
            // failures are thrown by Invoke.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Same as the overload below, with a null userState.
        /// </summary>
        public void RemoveChannelManagementRatesAsync(int pChannelID, int pVenueID) {
            this.RemoveChannelManagementRatesAsync(pChannelID, pVenueID, null);
        }
        
        /// <summary>
        /// Non-blocking removal; success or failure is known only when the completion event fires.
        /// </summary>
        public void RemoveChannelManagementRatesAsync(int pChannelID, int pVenueID, object userState) {
            if ((this.RemoveChannelManagementRatesOperationCompleted == null)) {
                this.RemoveChannelManagementRatesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRemoveChannelManagementRatesOperationCompleted);
            }
            // Channel first, venue second, as in the blocking method.
            this.InvokeAsync("RemoveChannelManagementRates", new object[] {
                        pChannelID,
                        pVenueID}, this.RemoveChannelManagementRatesOperationCompleted, userState);
        }
        
        /// <summary>
        /// Passes the removal outcome to subscribers, or drops it when there are none.
        /// </summary>
        private void OnRemoveChannelManagementRatesOperationCompleted(object arg) {
            if ((this.RemoveChannelManagementRatesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.RemoveChannelManagementRatesCompleted(this, new RemoveChannelManagementRatesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Its eight parameters are the first eight of UpdateChannelVenueRateInfoNew, in the same
        /// order, without the description, package flag and currency symbol.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.crs-provider.example/crs/UpdateChannelVenueRateInfo", RequestNamespace="http://services.crs-provider.example/crs/", ResponseNamespace="http://services.crs-provider.example/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool UpdateChannelVenueRateInfo(int pChannelID, int pVenueID, string pPriceText, string pRateName, int pRateNameID, string pCompanyPriceText, string pCompRateName, int pCompRateNameID) {
            // The eight values keep the parameter order, including the two text-name-number
            // triples for the venue rate and the company rate.
            object[] results = this.Invoke("UpdateChannelVenueRateInfo", new object[] {
                        pChannelID,
                        pVenueID,
                        pPriceText,
                        pRateName,
                        pRateNameID,
                        pCompanyPriceText,
                        pCompRateName,
                        pCompRateNameID});
            // Returns the flag from the reply, with no further checks.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Same as the overload below, with a null userState.
        /// </summary>
        public void UpdateChannelVenueRateInfoAsync(int pChannelID, int pVenueID, string pPriceText, string pRateName, int pRateNameID, string pCompanyPriceText, string pCompRateName, int pCompRateNameID) {
            this.UpdateChannelVenueRateInfoAsync(pChannelID, pVenueID, pPriceText, pRateName, pRateNameID, pCompanyPriceText, pCompRateName, pCompRateNameID, null);
        }
        
        /// <summary>
        /// Non-blocking form of the eight-value rate update.
        /// </summary>
        public void UpdateChannelVenueRateInfoAsync(int pChannelID, int pVenueID, string pPriceText, string pRateName, int pRateNameID, string pCompanyPriceText, string pCompRateName, int pCompRateNameID, object userState) {
            if ((this.UpdateChannelVenueRateInfoOperationCompleted == null)) {
                this.UpdateChannelVenueRateInfoOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateChannelVenueRateInfoOperationCompleted);
            }
            // The order must match the blocking method; the price, name and number fields for the
            // two rates must not be swapped.
            this.InvokeAsync("UpdateChannelVenueRateInfo", new object[] {
                        pChannelID,
                        pVenueID,
                        pPriceText,
                        pRateName,
                        pRateNameID,
                        pCompanyPriceText,
                        pCompRateName,
                        pCompRateNameID}, this.UpdateChannelVenueRateInfoOperationCompleted, userState);
        }
        
        /// <summary>
        /// Delivers the flag or the error to any handler.
        /// </summary>
        private void OnUpdateChannelVenueRateInfoOperationCompleted(object arg) {
            if ((this.UpdateChannelVenueRateInfoCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.UpdateChannelVenueRateInfoCompleted(this, new UpdateChannelVenueRateInfoCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Sends a stay window and location filters, and receives the matching result as a byte
        /// payload.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.crs-provider.example/crs/DownloadAvailableVenues", RequestNamespace="http://services.crs-provider.example/crs/", ResponseNamespace="http://services.crs-provider.example/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool DownloadAvailableVenues(System.DateTime pArrival, System.DateTime pDeparture, int pCountryID, string pProvince, string pCity, string pVenueType, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] dataBuffer) {
            // Both dates go out as XML dateTime, so their Kind affects how the time zone is
            // written, as with pDate above. The strings and the country number follow in parameter
            // order.
            object[] results = this.Invoke("DownloadAvailableVenues", new object[] {
                        pArrival,
                        pDeparture,
                        pCountryID,
                        pProvince,
                        pCity,
                        pVenueType});
            // The decoded result bytes are returned through the out parameter; their layout is
            // decided by the service.
            dataBuffer = ((byte[])(results[1]));
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Same as the overload below, with a null userState.
        /// </summary>
        public void DownloadAvailableVenuesAsync(System.DateTime pArrival, System.DateTime pDeparture, int pCountryID, string pProvince, string pCity, string pVenueType) {
            this.DownloadAvailableVenuesAsync(pArrival, pDeparture, pCountryID, pProvince, pCity, pVenueType, null);
        }
        
        /// <summary>
        /// Non-blocking search; the byte result arrives inside the completion event.
        /// </summary>
        public void DownloadAvailableVenuesAsync(System.DateTime pArrival, System.DateTime pDeparture, int pCountryID, string pProvince, string pCity, string pVenueType, object userState) {
            if ((this.DownloadAvailableVenuesOperationCompleted == null)) {
                this.DownloadAvailableVenuesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDownloadAvailableVenuesOperationCompleted);
            }
            // The six values must keep the blocking method's order: arrival, departure, country,
            // province, city, type.
            this.InvokeAsync("DownloadAvailableVenues", new object[] {
                        pArrival,
                        pDeparture,
                        pCountryID,
                        pProvince,
                        pCity,
                        pVenueType}, this.DownloadAvailableVenuesOperationCompleted, userState);
        }
        
        /// <summary>
        /// Raises the typed event with the flag and buffer slots laid out as in the blocking call.
        /// </summary>
        private void OnDownloadAvailableVenuesOperationCompleted(object arg) {
            if ((this.DownloadAvailableVenuesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.DownloadAvailableVenuesCompleted(this, new DownloadAvailableVenuesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Uploads one byte payload and gets back only a success flag.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.crs-provider.example/crs/CreateGroupFromPMS", RequestNamespace="http://services.crs-provider.example/crs/", ResponseNamespace="http://services.crs-provider.example/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool CreateGroupFromPMS([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] dataBuffer) {
            // The single buffer is sent as base64 text, so the request grows by about a third of
            // the buffer's size.
            object[] results = this.Invoke("CreateGroupFromPMS", new object[] {
                        dataBuffer});
            // Only the flag is read because the operation has no out values.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Same as the overload below, with a null userState.
        /// </summary>
        public void CreateGroupFromPMSAsync(byte[] dataBuffer) {
            this.CreateGroupFromPMSAsync(dataBuffer, null);
        }
        
        /// <summary>
        /// The caller should leave dataBuffer unchanged until the completion event fires, as the
        /// request body can be written after this method returns.
        /// </summary>
        public void CreateGroupFromPMSAsync(byte[] dataBuffer, object userState) {
            if ((this.CreateGroupFromPMSOperationCompleted == null)) {
                this.CreateGroupFromPMSOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCreateGroupFromPMSOperationCompleted);
            }
            // A one-element array with the buffer, matching the blocking method's single
            // parameter.
            this.InvokeAsync("CreateGroupFromPMS", new object[] {
                        dataBuffer}, this.CreateGroupFromPMSOperationCompleted, userState);
        }
        
        /// <summary>
        /// Passes the upload outcome to subscribers on the captured context.
        /// </summary>
        private void OnCreateGroupFromPMSOperationCompleted(object arg) {
            if ((this.CreateGroupFromPMSCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.CreateGroupFromPMSCompleted(this, new CreateGroupFromPMSCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Asks the service whether a group number is already known and returns its answer
        /// directly.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.crs-provider.example/crs/CheckIfCRSGroupIDExists", RequestNamespace="http://services.crs-provider.example/crs/", ResponseNamespace="http://services.crs-provider.example/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool CheckIfCRSGroupIDExists(int pCRS_groupID) {
            // The group number is the only request value; Invoke throws if the service cannot be
            // reached or returns a fault.
            object[] results = this.Invoke("CheckIfCRSGroupIDExists", new object[] {
                        pCRS_groupID});
            // Since failures are thrown, a false return means the service answered that the number
            // is not known, not that the call failed.
            return ((bool)(results[0]));
        }
    }
}
