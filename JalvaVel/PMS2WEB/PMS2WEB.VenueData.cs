/*
 * Calls a remote SOAP service for reservations, venue records, images, channels and contract
 * agreements, with one document/literal wrapped operation per method. Each blocking method packs
 * its arguments into an object array in signature order, calls Invoke by operation name, and
 * unboxes element 0 of the reply as its bool result; the three methods with an out buffer read
 * that buffer from element 1. The async overloads funnel into one method per operation. That
 * method creates a SendOrPostCallback once, caches it in a field and starts InvokeAsync. When the
 * call ends, a private handler wraps the InvokeCompletedEventArgs in an operation-specific
 * event-args object and raises the matching Completed event, but only if it has subscribers.
 */
namespace JalvaVel.PMS2WEB {
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    
    
    public partial class PMS2WEB : System.Web.Services.Protocols.SoapHttpClientProtocol {

        /// <summary>
        /// Starts the DownloadReservations call without blocking and returns at once; the outcome
        /// arrives only through DownloadReservationsCompleted. The dates and venue ID are
        /// serialized by position, so their order in the array must stay StartDate, EndDate,
        /// VenueID. userState travels untouched into the completion args so a caller can tell
        /// overlapping calls apart.
        /// </summary>
        public void DownloadReservationsAsync(System.DateTime StartDate, System.DateTime EndDate, int VenueID, object userState) {
            // The callback delegate is created on the first async call and kept in the field, so
            // later calls reuse the same instance instead of allocating one each time.
            if ((this.DownloadReservationsOperationCompleted == null)) {
                this.DownloadReservationsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDownloadReservationsOperationCompleted);
            }
            // InvokeAsync finds the SOAP action, namespaces and header settings by this name, so
            // the string must match the name of the mapped method on this class exactly; a
            // mismatch fails at call time, not at compile time.
            this.InvokeAsync("DownloadReservations", new object[] {
                        StartDate,
                        EndDate,
                        VenueID}, this.DownloadReservationsOperationCompleted, userState);
        }
        
        /// <summary>
        /// InvokeAsync posts this handler through the synchronization context captured when the
        /// call started. In a UI application, subscribers therefore run on the thread that began
        /// the call.
        /// </summary>
        private void OnDownloadReservationsOperationCompleted(object arg) {
            // With no subscriber the completion is discarded, including any error the call
            // produced, so failures of unobserved calls go unnoticed.
            if ((this.DownloadReservationsCompleted != null)) {
                // The protocol hands back its InvokeCompletedEventArgs as a plain object, so the
                // cast restores access to the results array, the error, the cancel flag and the
                // user state.
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Errors are not thrown at this point: a SOAP fault or network failure arrives in
                // Error and a cancellation in Cancelled, and both are forwarded for the subscriber
                // to check before it reads any result.
                this.DownloadReservationsCompleted(this, new DownloadReservationsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Binds the method to the SetWebUpdated action as a wrapped literal message; the header
        /// attribute makes every request carry whatever the AuthenticationHeaderValue member holds
        /// when the call is made.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.crs.example/crs/SetWebUpdated", RequestNamespace="http://services.crs.example/crs/", ResponseNamespace="http://services.crs.example/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        public bool SetWebUpdated(int row_ResID, int resID, int venueID) {
            // Blocks until the reply is parsed; a SOAP fault surfaces as a SoapException and a
            // transport failure as a WebException, not as a false return.
            object[] results = this.Invoke("SetWebUpdated", new object[] {
                        row_ResID,
                        resID,
                        venueID});
            // Element 0 of the reply array is the operation's return value; a reply of true yields
            // results = [true] and the method returns true.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Passes a null userState, so the completion args cannot distinguish this call from
        /// another pending SetWebUpdated started the same way.
        /// </summary>
        public void SetWebUpdatedAsync(int row_ResID, int resID, int venueID) {
            this.SetWebUpdatedAsync(row_ResID, resID, venueID, null);
        }
        
        /// <summary>
        /// Same three IDs as the blocking version, in the same order, but the bool result is only
        /// reachable through SetWebUpdatedCompleted.
        /// </summary>
        public void SetWebUpdatedAsync(int row_ResID, int resID, int venueID, object userState) {
            // Built once and reused; every SetWebUpdated async call shares this one callback and
            // is told apart only by its userState.
            if ((this.SetWebUpdatedOperationCompleted == null)) {
                this.SetWebUpdatedOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSetWebUpdatedOperationCompleted);
            }
            // Arguments must keep the order row_ResID, resID, venueID to line up with the
            // operation's wrapped parameters.
            this.InvokeAsync("SetWebUpdated", new object[] {
                        row_ResID,
                        resID,
                        venueID}, this.SetWebUpdatedOperationCompleted, userState);
        }
        
        /// <summary>
        /// Called through the captured synchronization context when a SetWebUpdated async call
        /// finishes, whether it succeeded, failed or was cancelled.
        /// </summary>
        private void OnSetWebUpdatedOperationCompleted(object arg) {
            // Nothing is raised when no handler is attached, so the result of the call is lost.
            if ((this.SetWebUpdatedCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // The raw results array is passed on unchanged; its element 0 is the bool that the
                // blocking method would have returned.
                this.SetWebUpdatedCompleted(this, new SetWebUpdatedCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// A separate SetWebUpdated1 action, not an overload of SetWebUpdated: it adds groupID
        /// between resID and venueID, and the server treats it as its own operation.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.crs.example/crs/SetWebUpdated1", RequestNamespace="http://services.crs.example/crs/", ResponseNamespace="http://services.crs.example/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        public bool SetWebUpdated1(int row_ResID, int resID, int groupID, int venueID) {
            // Four values go out by position, row_ResID, resID, groupID, venueID; swapping groupID
            // and venueID would still compile but would send each value under the other's element.
            object[] results = this.Invoke("SetWebUpdated1", new object[] {
                        row_ResID,
                        resID,
                        groupID,
                        venueID});
            // Unboxes the server's bool from element 0; a reply of false returns false with no
            // exception.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Shorthand that starts the call with a null userState.
        /// </summary>
        public void SetWebUpdated1Async(int row_ResID, int resID, int groupID, int venueID) {
            this.SetWebUpdated1Async(row_ResID, resID, groupID, venueID, null);
        }
        
        /// <summary>
        /// Non-blocking form of SetWebUpdated1; the result comes back through
        /// SetWebUpdated1Completed.
        /// </summary>
        public void SetWebUpdated1Async(int row_ResID, int resID, int groupID, int venueID, object userState) {
            // Lazily creates the shared completion callback for SetWebUpdated1 on first use.
            if ((this.SetWebUpdated1OperationCompleted == null)) {
                this.SetWebUpdated1OperationCompleted = new System.Threading.SendOrPostCallback(this.OnSetWebUpdated1OperationCompleted);
            }
            // The action name string ties this call to the SetWebUpdated1 metadata, so it must not
            // be confused with the SetWebUpdated entry above.
            this.InvokeAsync("SetWebUpdated1", new object[] {
                        row_ResID,
                        resID,
                        groupID,
                        venueID}, this.SetWebUpdated1OperationCompleted, userState);
        }
        
        /// <summary>
        /// Receives the finished SetWebUpdated1 call and forwards its outcome.
        /// </summary>
        private void OnSetWebUpdated1OperationCompleted(object arg) {
            // Skipped entirely without subscribers.
            if ((this.SetWebUpdated1Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Wraps the results, error, cancel flag and userState for the
                // SetWebUpdated1Completed subscribers.
                this.SetWebUpdated1Completed(this, new SetWebUpdated1CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// SetWebUpdated2 extends SetWebUpdated1 with a LastDownloaded time; it maps to a third,
        /// distinct action.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.crs.example/crs/SetWebUpdated2", RequestNamespace="http://services.crs.example/crs/", ResponseNamespace="http://services.crs.example/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        public bool SetWebUpdated2(int row_ResID, int resID, int groupID, int venueID, System.DateTime LastDownloaded) {
            // The DateTime is written as an XML dateTime; with the XmlSerializer, a Utc value is
            // written with a Z suffix, a Local value with its offset, and an Unspecified value
            // with no zone.
            object[] results = this.Invoke("SetWebUpdated2", new object[] {
                        row_ResID,
                        resID,
                        groupID,
                        venueID,
                        LastDownloaded});
            // Returns the server's bool from element 0 of the reply.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Starts SetWebUpdated2 with no userState attached.
        /// </summary>
        public void SetWebUpdated2Async(int row_ResID, int resID, int groupID, int venueID, System.DateTime LastDownloaded) {
            this.SetWebUpdated2Async(row_ResID, resID, groupID, venueID, LastDownloaded, null);
        }
        
        /// <summary>
        /// Same five arguments as the blocking call; the outcome is delivered only through
        /// SetWebUpdated2Completed.
        /// </summary>
        public void SetWebUpdated2Async(int row_ResID, int resID, int groupID, int venueID, System.DateTime LastDownloaded, object userState) {
            // One delegate is created on first use and kept for every later SetWebUpdated2 async
            // call.
            if ((this.SetWebUpdated2OperationCompleted == null)) {
                this.SetWebUpdated2OperationCompleted = new System.Threading.SendOrPostCallback(this.OnSetWebUpdated2OperationCompleted);
            }
            // LastDownloaded is the fifth positional value and must stay last to match the wrapped
            // request.
            this.InvokeAsync("SetWebUpdated2", new object[] {
                        row_ResID,
                        resID,
                        groupID,
                        venueID,
                        LastDownloaded}, this.SetWebUpdated2OperationCompleted, userState);
        }
        
        /// <summary>
        /// Completion hook for SetWebUpdated2 async calls.
        /// </summary>
        private void OnSetWebUpdated2OperationCompleted(object arg) {
            // No subscribers means nothing happens and any error is dropped.
            if ((this.SetWebUpdated2Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Forwards the protocol's outcome unchanged inside
                // SetWebUpdated2CompletedEventArgs.
                this.SetWebUpdated2Completed(this, new SetWebUpdated2CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Sends a single venue ID to the DeleteVenueRooms action and reports the server's bool.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.crs.example/crs/DeleteVenueRooms", RequestNamespace="http://services.crs.example/crs/", ResponseNamespace="http://services.crs.example/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        public bool DeleteVenueRooms(int venueID) {
            // A one-element array still has to be an array, because Invoke always takes the
            // parameters as object[].
            object[] results = this.Invoke("DeleteVenueRooms", new object[] {
                        venueID});
            // The bool from element 0 is passed back to the caller.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Starts DeleteVenueRooms with a null userState.
        /// </summary>
        public void DeleteVenueRoomsAsync(int venueID) {
            this.DeleteVenueRoomsAsync(venueID, null);
        }
        
        /// <summary>
        /// Asynchronous DeleteVenueRooms; the result arrives in DeleteVenueRoomsCompleted.
        /// </summary>
        public void DeleteVenueRoomsAsync(int venueID, object userState) {
            // Creates the callback on first use only.
            if ((this.DeleteVenueRoomsOperationCompleted == null)) {
                this.DeleteVenueRoomsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDeleteVenueRoomsOperationCompleted);
            }
            // Only the venue ID is sent.
            this.InvokeAsync("DeleteVenueRooms", new object[] {
                        venueID}, this.DeleteVenueRoomsOperationCompleted, userState);
        }
        
        /// <summary>
        /// Runs when a DeleteVenueRooms async call ends.
        /// </summary>
        private void OnDeleteVenueRoomsOperationCompleted(object arg) {
            // Without a handler the outcome is not observed.
            if ((this.DeleteVenueRoomsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Hands the raw outcome to DeleteVenueRoomsCompleted subscribers.
                this.DeleteVenueRoomsCompleted(this, new DeleteVenueRoomsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Same single-venue-ID shape as DeleteVenueRooms, but bound to the DeleteVenueProducts
        /// action.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.crs.example/crs/DeleteVenueProducts", RequestNamespace="http://services.crs.example/crs/", ResponseNamespace="http://services.crs.example/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        public bool DeleteVenueProducts(int venueID) {
            // Serializes the one venue ID as the wrapped request's only parameter.
            object[] results = this.Invoke("DeleteVenueProducts", new object[] {
                        venueID});
            // Returns the bool found at element 0 of the reply.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Null-userState shorthand for the async call.
        /// </summary>
        public void DeleteVenueProductsAsync(int venueID) {
            this.DeleteVenueProductsAsync(venueID, null);
        }
        
        /// <summary>
        /// Non-blocking DeleteVenueProducts; the result is reported via
        /// DeleteVenueProductsCompleted.
        /// </summary>
        public void DeleteVenueProductsAsync(int venueID, object userState) {
            // The cached callback is shared by all DeleteVenueProducts async calls.
            if ((this.DeleteVenueProductsOperationCompleted == null)) {
                this.DeleteVenueProductsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDeleteVenueProductsOperationCompleted);
            }
            // The operation name must match this method family's metadata for the call to resolve.
            this.InvokeAsync("DeleteVenueProducts", new object[] {
                        venueID}, this.DeleteVenueProductsOperationCompleted, userState);
        }
        
        /// <summary>
        /// Completion hook for DeleteVenueProducts.
        /// </summary>
        private void OnDeleteVenueProductsOperationCompleted(object arg) {
            // Returns silently when nobody listens.
            if ((this.DeleteVenueProductsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Passes the outcome to subscribers in DeleteVenueProductsCompletedEventArgs.
                this.DeleteVenueProductsCompleted(this, new DeleteVenueProductsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Sends raw image bytes together with table, field, venue, tag and tag-field values. The
        /// byte array is written as base64 text inside the XML, so the body grows by about a third:
        /// a 3,000-byte image becomes 4,000 characters.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.crs.example/crs/UploadImageInfo", RequestNamespace="http://services.crs.example/crs/", ResponseNamespace="http://services.crs.example/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        public bool UploadImageInfo([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] imageBuffer, string pTableName, string pImageFieldName, int pVenueID, int pTagID, string pTagFieldName) {
            // Six values in signature order; the three strings and two ints are positional, so
            // reordering pTableName and pImageFieldName would silently swap their meaning on the
            // wire.
            object[] results = this.Invoke("UploadImageInfo", new object[] {
                        imageBuffer,
                        pTableName,
                        pImageFieldName,
                        pVenueID,
                        pTagID,
                        pTagFieldName});
            // Returns element 0 of the reply as the bool result.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Starts UploadImageInfo with a null userState.
        /// </summary>
        public void UploadImageInfoAsync(byte[] imageBuffer, string pTableName, string pImageFieldName, int pVenueID, int pTagID, string pTagFieldName) {
            this.UploadImageInfoAsync(imageBuffer, pTableName, pImageFieldName, pVenueID, pTagID, pTagFieldName, null);
        }
        
        /// <summary>
        /// Asynchronous upload; the buffer is still encoded as base64 in one request, and only the
        /// wait is moved off the calling thread.
        /// </summary>
        public void UploadImageInfoAsync(byte[] imageBuffer, string pTableName, string pImageFieldName, int pVenueID, int pTagID, string pTagFieldName, object userState) {
            // Callback created once and reused for every upload started this way.
            if ((this.UploadImageInfoOperationCompleted == null)) {
                this.UploadImageInfoOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUploadImageInfoOperationCompleted);
            }
            // Same six positional values as the blocking call.
            this.InvokeAsync("UploadImageInfo", new object[] {
                        imageBuffer,
                        pTableName,
                        pImageFieldName,
                        pVenueID,
                        pTagID,
                        pTagFieldName}, this.UploadImageInfoOperationCompleted, userState);
        }
        
        /// <summary>
        /// Completion hook for UploadImageInfo async calls.
        /// </summary>
        private void OnUploadImageInfoOperationCompleted(object arg) {
            // No handler means the upload's result and any error are discarded.
            if ((this.UploadImageInfoCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Forwards the outcome to UploadImageInfoCompleted subscribers.
                this.UploadImageInfoCompleted(this, new UploadImageInfoCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Takes the same table, field, venue, tag and tag-field values as UploadImageInfo but no
        /// buffer, and calls the DeleteImageInfo action.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.crs.example/crs/DeleteImageInfo", RequestNamespace="http://services.crs.example/crs/", ResponseNamespace="http://services.crs.example/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        public bool DeleteImageInfo(string pTableName, string pImageFieldName, int pVenueID, int pTagID, string pTagFieldName) {
            // Five positional values; they must line up with the wrapped parameters in the same
            // order as the signature.
            object[] results = this.Invoke("DeleteImageInfo", new object[] {
                        pTableName,
                        pImageFieldName,
                        pVenueID,
                        pTagID,
                        pTagFieldName});
            // Returns the server's bool from element 0.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Shorthand with a null userState.
        /// </summary>
        public void DeleteImageInfoAsync(string pTableName, string pImageFieldName, int pVenueID, int pTagID, string pTagFieldName) {
            this.DeleteImageInfoAsync(pTableName, pImageFieldName, pVenueID, pTagID, pTagFieldName, null);
        }
        
        /// <summary>
        /// Non-blocking DeleteImageInfo; its result is delivered through DeleteImageInfoCompleted.
        /// </summary>
        public void DeleteImageInfoAsync(string pTableName, string pImageFieldName, int pVenueID, int pTagID, string pTagFieldName, object userState) {
            // Lazily builds the completion callback once.
            if ((this.DeleteImageInfoOperationCompleted == null)) {
                this.DeleteImageInfoOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDeleteImageInfoOperationCompleted);
            }
            // Sends the five identifying values in signature order.
            this.InvokeAsync("DeleteImageInfo", new object[] {
                        pTableName,
                        pImageFieldName,
                        pVenueID,
                        pTagID,
                        pTagFieldName}, this.DeleteImageInfoOperationCompleted, userState);
        }
        
        /// <summary>
        /// Completion hook for DeleteImageInfo.
        /// </summary>
        private void OnDeleteImageInfoOperationCompleted(object arg) {
            // Skipped when the event has no subscribers.
            if ((this.DeleteImageInfoCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Wraps the outcome for DeleteImageInfoCompleted.
                this.DeleteImageInfoCompleted(this, new DeleteImageInfoCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Gallery upload: only the image bytes, venue ID and tag ID are sent, with the bytes
        /// base64-encoded inside the XML body.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.crs.example/crs/UploadGalleryImageInfo", RequestNamespace="http://services.crs.example/crs/", ResponseNamespace="http://services.crs.example/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        public bool UploadGalleryImageInfo([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] imageBuffer, int pVenueID, int pTagID) {
            // Three values, buffer first, in signature order.
            object[] results = this.Invoke("UploadGalleryImageInfo", new object[] {
                        imageBuffer,
                        pVenueID,
                        pTagID});
            // Returns element 0 of the reply.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Starts UploadGalleryImageInfo without a userState.
        /// </summary>
        public void UploadGalleryImageInfoAsync(byte[] imageBuffer, int pVenueID, int pTagID) {
            this.UploadGalleryImageInfoAsync(imageBuffer, pVenueID, pTagID, null);
        }
        
        /// <summary>
        /// Asynchronous gallery upload; the result is reported via UploadGalleryImageInfoCompleted.
        /// </summary>
        public void UploadGalleryImageInfoAsync(byte[] imageBuffer, int pVenueID, int pTagID, object userState) {
            // The callback is created on first use and then reused.
            if ((this.UploadGalleryImageInfoOperationCompleted == null)) {
                this.UploadGalleryImageInfoOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUploadGalleryImageInfoOperationCompleted);
            }
            // Same buffer, venue and tag order as the blocking call.
            this.InvokeAsync("UploadGalleryImageInfo", new object[] {
                        imageBuffer,
                        pVenueID,
                        pTagID}, this.UploadGalleryImageInfoOperationCompleted, userState);
        }
        
        /// <summary>
        /// Completion hook for gallery uploads.
        /// </summary>
        private void OnUploadGalleryImageInfoOperationCompleted(object arg) {
            // Without a handler the result is dropped.
            if ((this.UploadGalleryImageInfoCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Forwards the outcome in UploadGalleryImageInfoCompletedEventArgs.
                this.UploadGalleryImageInfoCompleted(this, new UploadGalleryImageInfoCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Identifies the gallery entry by venue ID and tag ID only and calls
        /// DeleteGalleryImageInfo.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.crs.example/crs/DeleteGalleryImageInfo", RequestNamespace="http://services.crs.example/crs/", ResponseNamespace="http://services.crs.example/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        public bool DeleteGalleryImageInfo(int pVenueID, int pTagID) {
            // Venue ID first, then tag ID, matching the wrapped request.
            object[] results = this.Invoke("DeleteGalleryImageInfo", new object[] {
                        pVenueID,
                        pTagID});
            // Returns the server's bool from element 0.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Null-userState shorthand.
        /// </summary>
        public void DeleteGalleryImageInfoAsync(int pVenueID, int pTagID) {
            this.DeleteGalleryImageInfoAsync(pVenueID, pTagID, null);
        }
        
        /// <summary>
        /// Non-blocking DeleteGalleryImageInfo; the result comes through
        /// DeleteGalleryImageInfoCompleted.
        /// </summary>
        public void DeleteGalleryImageInfoAsync(int pVenueID, int pTagID, object userState) {
            // One cached callback for all calls of this operation.
            if ((this.DeleteGalleryImageInfoOperationCompleted == null)) {
                this.DeleteGalleryImageInfoOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDeleteGalleryImageInfoOperationCompleted);
            }
            // Sends the two IDs in signature order.
            this.InvokeAsync("DeleteGalleryImageInfo", new object[] {
                        pVenueID,
                        pTagID}, this.DeleteGalleryImageInfoOperationCompleted, userState);
        }
        
        /// <summary>
        /// Completion hook for DeleteGalleryImageInfo.
        /// </summary>
        private void OnDeleteGalleryImageInfoOperationCompleted(object arg) {
            // Does nothing without subscribers.
            if ((this.DeleteGalleryImageInfoCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Passes the outcome to DeleteGalleryImageInfoCompleted handlers.
                this.DeleteGalleryImageInfoCompleted(this, new DeleteGalleryImageInfoCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Removes a single room, addressed by room ID plus venue ID, unlike DeleteVenueRooms,
        /// which takes only the venue.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.crs.example/crs/DeleteVenueRoom", RequestNamespace="http://services.crs.example/crs/", ResponseNamespace="http://services.crs.example/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        public bool DeleteVenueRoom(int roomID, int venueID) {
            // Room ID first and venue ID second; both are ints, so swapping them compiles but
            // sends the wrong values.
            object[] results = this.Invoke("DeleteVenueRoom", new object[] {
                        roomID,
                        venueID});
            // Returns element 0 of the reply as the bool result.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Starts DeleteVenueRoom with a null userState.
        /// </summary>
        public void DeleteVenueRoomAsync(int roomID, int venueID) {
            this.DeleteVenueRoomAsync(roomID, venueID, null);
        }
        
        /// <summary>
        /// Asynchronous DeleteVenueRoom; the result is delivered via DeleteVenueRoomCompleted.
        /// </summary>
        public void DeleteVenueRoomAsync(int roomID, int venueID, object userState) {
            // Lazily builds and caches the callback.
            if ((this.DeleteVenueRoomOperationCompleted == null)) {
                this.DeleteVenueRoomOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDeleteVenueRoomOperationCompleted);
            }
            // Same positional order as the blocking call.
            this.InvokeAsync("DeleteVenueRoom", new object[] {
                        roomID,
                        venueID}, this.DeleteVenueRoomOperationCompleted, userState);
        }
        
        /// <summary>
        /// Completion hook for DeleteVenueRoom.
        /// </summary>
        private void OnDeleteVenueRoomOperationCompleted(object arg) {
            // Skipped when nobody subscribes.
            if ((this.DeleteVenueRoomCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Forwards the outcome to DeleteVenueRoomCompleted.
                this.DeleteVenueRoomCompleted(this, new DeleteVenueRoomCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Sends a product type ID and a venue ID to the DeleteVenueRoomType action.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.crs.example/crs/DeleteVenueRoomType", RequestNamespace="http://services.crs.example/crs/", ResponseNamespace="http://services.crs.example/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        public bool DeleteVenueRoomType(int pProdTypeID, int pVenueID) {
            // pProdTypeID must come before pVenueID to match the wrapped parameters.
            object[] results = this.Invoke("DeleteVenueRoomType", new object[] {
                        pProdTypeID,
                        pVenueID});
            // Returns the server's bool from element 0.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Shorthand with a null userState.
        /// </summary>
        public void DeleteVenueRoomTypeAsync(int pProdTypeID, int pVenueID) {
            this.DeleteVenueRoomTypeAsync(pProdTypeID, pVenueID, null);
        }
        
        /// <summary>
        /// Non-blocking DeleteVenueRoomType; the result arrives in DeleteVenueRoomTypeCompleted.
        /// </summary>
        public void DeleteVenueRoomTypeAsync(int pProdTypeID, int pVenueID, object userState) {
            // The callback is created once on first use.
            if ((this.DeleteVenueRoomTypeOperationCompleted == null)) {
                this.DeleteVenueRoomTypeOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDeleteVenueRoomTypeOperationCompleted);
            }
            // Sends the two IDs in signature order.
            this.InvokeAsync("DeleteVenueRoomType", new object[] {
                        pProdTypeID,
                        pVenueID}, this.DeleteVenueRoomTypeOperationCompleted, userState);
        }
        
        /// <summary>
        /// Completion hook for DeleteVenueRoomType.
        /// </summary>
        private void OnDeleteVenueRoomTypeOperationCompleted(object arg) {
            // Returns silently when there are no handlers.
            if ((this.DeleteVenueRoomTypeCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Wraps the outcome for DeleteVenueRoomTypeCompleted.
                this.DeleteVenueRoomTypeCompleted(this, new DeleteVenueRoomTypeCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Single venue ID sent to the DeleteVenueRates action, with the same shape as the other
        /// per-venue deletes.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.crs.example/crs/DeleteVenueRates", RequestNamespace="http://services.crs.example/crs/", ResponseNamespace="http://services.crs.example/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        public bool DeleteVenueRates(int venueID) {
            // The one-element argument array carries the venue ID.
            object[] results = this.Invoke("DeleteVenueRates", new object[] {
                        venueID});
            // Returns the bool from element 0.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Starts DeleteVenueRates without a userState.
        /// </summary>
        public void DeleteVenueRatesAsync(int venueID) {
            this.DeleteVenueRatesAsync(venueID, null);
        }
        
        /// <summary>
        /// Asynchronous DeleteVenueRates; the result is reported via DeleteVenueRatesCompleted.
        /// </summary>
        public void DeleteVenueRatesAsync(int venueID, object userState) {
            // Callback created on first use and reused.
            if ((this.DeleteVenueRatesOperationCompleted == null)) {
                this.DeleteVenueRatesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDeleteVenueRatesOperationCompleted);
            }
            // Only the venue ID is sent.
            this.InvokeAsync("DeleteVenueRates", new object[] {
                        venueID}, this.DeleteVenueRatesOperationCompleted, userState);
        }
        
        /// <summary>
        /// Completion hook for DeleteVenueRates.
        /// </summary>
        private void OnDeleteVenueRatesOperationCompleted(object arg) {
            // No subscribers means the outcome is lost.
            if ((this.DeleteVenueRatesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Forwards the outcome to DeleteVenueRatesCompleted.
                this.DeleteVenueRatesCompleted(this, new DeleteVenueRatesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Returns a bool plus a base64-decoded byte buffer through the out parameter; the buffer's
        /// content is opaque here and is passed through as raw bytes.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.crs.example/crs/DownloadVenueChannels", RequestNamespace="http://services.crs.example/crs/", ResponseNamespace="http://services.crs.example/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        public bool DownloadVenueChannels(int venueID, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] channelBuffer) {
            // Only the venue ID goes into the request; out parameters appear in the reply, never
            // in the argument array.
            object[] results = this.Invoke("DownloadVenueChannels", new object[] {
                        venueID});
            // The reply array holds the return value at 0 and the out buffer at 1. For a reply
            // [true, bytes], channelBuffer is set to bytes before the method returns true, and C#
            // requires that assignment on every normal return path.
            channelBuffer = ((byte[])(results[1]));
            // The bool is read after the buffer so that the out parameter is already set.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Starts DownloadVenueChannels with a null userState; no out parameter exists here.
        /// </summary>
        public void DownloadVenueChannelsAsync(int venueID) {
            this.DownloadVenueChannelsAsync(venueID, null);
        }
        
        /// <summary>
        /// The asynchronous form has no out parameter: the buffer arrives inside the results array
        /// passed to DownloadVenueChannelsCompleted, at element 1 next to the bool at element 0.
        /// </summary>
        public void DownloadVenueChannelsAsync(int venueID, object userState) {
            // Lazily creates the shared callback.
            if ((this.DownloadVenueChannelsOperationCompleted == null)) {
                this.DownloadVenueChannelsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDownloadVenueChannelsOperationCompleted);
            }
            // Sends the venue ID only.
            this.InvokeAsync("DownloadVenueChannels", new object[] {
                        venueID}, this.DownloadVenueChannelsOperationCompleted, userState);
        }
        
        /// <summary>
        /// Completion hook for DownloadVenueChannels.
        /// </summary>
        private void OnDownloadVenueChannelsOperationCompleted(object arg) {
            // Without a handler, both the bool and the downloaded buffer are discarded.
            if ((this.DownloadVenueChannelsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // The full results array, buffer included, is forwarded in
                // DownloadVenueChannelsCompletedEventArgs.
                this.DownloadVenueChannelsCompleted(this, new DownloadVenueChannelsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Like DownloadVenueChannels, but the request is keyed by a string name instead of a venue
        /// ID.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.crs.example/crs/DownloadIntegratorChannels", RequestNamespace="http://services.crs.example/crs/", ResponseNamespace="http://services.crs.example/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        public bool DownloadIntegratorChannels(string pName, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] channelBuffer) {
            // The name string is the only request value.
            object[] results = this.Invoke("DownloadIntegratorChannels", new object[] {
                        pName});
            // Takes the out buffer from element 1, as DownloadVenueChannels does.
            channelBuffer = ((byte[])(results[1]));
            // Returns the bool from element 0.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Shorthand with a null userState.
        /// </summary>
        public void DownloadIntegratorChannelsAsync(string pName) {
            this.DownloadIntegratorChannelsAsync(pName, null);
        }
        
        /// <summary>
        /// Asynchronous DownloadIntegratorChannels; the buffer and the bool come back together in
        /// the completion args' results array.
        /// </summary>
        public void DownloadIntegratorChannelsAsync(string pName, object userState) {
            // The callback is created once on first use.
            if ((this.DownloadIntegratorChannelsOperationCompleted == null)) {
                this.DownloadIntegratorChannelsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDownloadIntegratorChannelsOperationCompleted);
            }
            // Sends only the name.
            this.InvokeAsync("DownloadIntegratorChannels", new object[] {
                        pName}, this.DownloadIntegratorChannelsOperationCompleted, userState);
        }
        
        /// <summary>
        /// Completion hook for DownloadIntegratorChannels.
        /// </summary>
        private void OnDownloadIntegratorChannelsOperationCompleted(object arg) {
            // Skipped when nobody subscribes.
            if ((this.DownloadIntegratorChannelsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Forwards results, error, cancel flag and userState.
                this.DownloadIntegratorChannelsCompleted(this, new DownloadIntegratorChannelsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Sends venue and channel IDs, an acceptance time and an address string to the
        /// SaveContractAgreement action.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.crs.example/crs/SaveContractAgreement", RequestNamespace="http://services.crs.example/crs/", ResponseNamespace="http://services.crs.example/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        public bool SaveContractAgreement(int pVenueID, int pChannelID, System.DateTime pDateAccepted, string pIP_Address) {
            // Four positional values; the XmlSerializer writes the DateTime with zone information
            // that follows its Kind, so a Utc value and a Local value produce different text.
            object[] results = this.Invoke("SaveContractAgreement", new object[] {
                        pVenueID,
                        pChannelID,
                        pDateAccepted,
                        pIP_Address});
            // Returns the server's bool from element 0.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Starts SaveContractAgreement with a null userState.
        /// </summary>
        public void SaveContractAgreementAsync(int pVenueID, int pChannelID, System.DateTime pDateAccepted, string pIP_Address) {
            this.SaveContractAgreementAsync(pVenueID, pChannelID, pDateAccepted, pIP_Address, null);
        }
        
        /// <summary>
        /// Non-blocking SaveContractAgreement; the result comes through
        /// SaveContractAgreementCompleted.
        /// </summary>
        public void SaveContractAgreementAsync(int pVenueID, int pChannelID, System.DateTime pDateAccepted, string pIP_Address, object userState) {
            // Callback built once and reused.
            if ((this.SaveContractAgreementOperationCompleted == null)) {
                this.SaveContractAgreementOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSaveContractAgreementOperationCompleted);
            }
            // Same four values in signature order.
            this.InvokeAsync("SaveContractAgreement", new object[] {
                        pVenueID,
                        pChannelID,
                        pDateAccepted,
                        pIP_Address}, this.SaveContractAgreementOperationCompleted, userState);
        }
        
        /// <summary>
        /// Completion hook for SaveContractAgreement.
        /// </summary>
        private void OnSaveContractAgreementOperationCompleted(object arg) {
            // Does nothing without subscribers.
            if ((this.SaveContractAgreementCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Wraps the outcome for SaveContractAgreementCompleted.
                this.SaveContractAgreementCompleted(this, new SaveContractAgreementCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Sends a venue ID and receives a bool plus a byte buffer through the out parameter, using
        /// the same reply layout as the channel downloads.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.crs.example/crs/CRSCompare", RequestNamespace="http://services.crs.example/crs/", ResponseNamespace="http://services.crs.example/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        public bool CRSCompare(int venueID, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] dataBuffer) {
            // The out buffer is not part of the request; only the venue ID is sent.
            object[] results = this.Invoke("CRSCompare", new object[] {
                        venueID});
            // Reads the buffer from element 1 of the reply array.
            dataBuffer = ((byte[])(results[1]));
            // Returns element 0 as the bool result once the out parameter is assigned.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Shorthand with a null userState.
        /// </summary>
        public void CRSCompareAsync(int venueID) {
            this.CRSCompareAsync(venueID, null);
        }
        
        /// <summary>
        /// Asynchronous CRSCompare; the data buffer arrives at element 1 of the results inside
        /// CRSCompareCompleted.
        /// </summary>
        public void CRSCompareAsync(int venueID, object userState) {
            // Lazily creates and caches the callback.
            if ((this.CRSCompareOperationCompleted == null)) {
                this.CRSCompareOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCRSCompareOperationCompleted);
            }
            // Sends the venue ID only.
            this.InvokeAsync("CRSCompare", new object[] {
                        venueID}, this.CRSCompareOperationCompleted, userState);
        }
        
        /// <summary>
        /// Completion hook for CRSCompare.
        /// </summary>
        private void OnCRSCompareOperationCompleted(object arg) {
            // Without a handler, the result and the buffer are dropped.
            if ((this.CRSCompareCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Forwards the whole outcome in CRSCompareCompletedEventArgs.
                this.CRSCompareCompleted(this, new CRSCompareCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Blocking call that sends channel, venue and integrator IDs, in that order, to the
        /// AuthoriseVenue action, carrying the same authentication header as the other operations.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.crs.example/crs/AuthoriseVenue", RequestNamespace="http://services.crs.example/crs/", ResponseNamespace="http://services.crs.example/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        public bool AuthoriseVenue(int pChannelID, int pVenueID, int pIntegratorID) {
            // All three IDs are ints, so only their position in the array tells the server which
            // is which.
            object[] results = this.Invoke("AuthoriseVenue", new object[] {
                        pChannelID,
                        pVenueID,
                        pIntegratorID});
            // Returns the server's bool from element 0 of the reply.
            return ((bool)(results[0]));
        }
    }
}
