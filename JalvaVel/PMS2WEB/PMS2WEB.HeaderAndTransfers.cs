/*
 * Part of a SOAP client proxy for the PMS2WEB service, built on SoapHttpClientProtocol.
 * Synchronous calls go through Invoke, which returns an object array holding the return value at
 * index 0 and then each ref argument in parameter order; each method casts these back into its
 * result and ref parameters. The one asynchronous upload goes through InvokeAsync and reports back
 * through a completion event. Calls marked with SoapHeaderAttribute attach the header stored in
 * AuthenticationHeaderValue.
 */
namespace JalvaVel.PMS2WEB {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;
    
    
    /// <summary>
    /// The PMS2WEB service's SOAP header; the proxy sends it with a call only once AuthenticationHeaderValue is set.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://services.lordalia.co.za/crs/")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://services.lordalia.co.za/crs/", IsNullable=false)]
    public partial class AuthenticationHeader : System.Web.Services.Protocols.SoapHeader {
    }
    
    public partial class PMS2WEB : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// The completion callback is created on the first call and reused afterwards. InvokeAsync
        /// returns at once and later runs OnUploadProductTypeInfoOperationCompleted on the
        /// synchronization context that was current when the call started. userState is passed
        /// through unchanged so a handler can tell which call finished.
        /// </summary>
        public void UploadProductTypeInfoAsync(byte[] dataBuffer, object userState) {
            if ((this.UploadProductTypeInfoOperationCompleted == null)) {
                this.UploadProductTypeInfoOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUploadProductTypeInfoOperationCompleted);
            }
            this.InvokeAsync("UploadProductTypeInfo", new object[] {
                        dataBuffer}, this.UploadProductTypeInfoOperationCompleted, userState);
        }
        
        /// <summary>
        /// When nothing is subscribed to UploadProductTypeInfoCompleted the result is silently
        /// dropped. Otherwise the raw results, error, cancellation flag and userState are
        /// repackaged into UploadProductTypeInfoCompletedEventArgs, and a failed call reaches the
        /// handler only through that error.
        /// </summary>
        private void OnUploadProductTypeInfoOperationCompleted(object arg) {
            if ((this.UploadProductTypeInfoCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.UploadProductTypeInfoCompleted(this, new UploadProductTypeInfoCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// The attribute names the member holding the header, so the header is looked up by that
        /// name for each call. The reply's single value at results[0] is cast to bool.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/MustUpgrade", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool MustUpgrade(int pVenueID, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] versionBuffer) {
            object[] results = this.Invoke("MustUpgrade", new object[] {
                        pVenueID,
                        versionBuffer});
            return ((bool)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/UploadReservationInfo", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool UploadReservationInfo([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] dataBuffer, ref int msgID) {
            // msgID goes out with its current value and is then overwritten with results[1]. For
            // example, a caller passing 0 receives whatever ID the service returns.
            object[] results = this.Invoke("UploadReservationInfo", new object[] {
                        dataBuffer,
                        msgID});
            msgID = ((int)(results[1]));
            return ((bool)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/GetRateNameID", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int GetRateNameID(int pChannelID, int pVenueID, bool pIndividualRate) {
            object[] results = this.Invoke("GetRateNameID", new object[] {
                        pChannelID,
                        pVenueID,
                        pIndividualRate});
            return ((int)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/DownloadInfoToPMS", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool DownloadInfoToPMS(int pVenueID, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] ref byte[] dataBuffer, ref System.DateTime lastUpdated) {
            // Both ref arguments travel in both directions: dataBuffer is replaced by results[1]
            // and lastUpdated by results[2]. A caller can therefore pass its previous lastUpdated
            // and get back the updated value with the new buffer.
            object[] results = this.Invoke("DownloadInfoToPMS", new object[] {
                        pVenueID,
                        dataBuffer,
                        lastUpdated});
            dataBuffer = ((byte[])(results[1]));
            lastUpdated = ((System.DateTime)(results[2]));
            return ((bool)(results[0]));
        }
        
        private bool IsLocalFileSystemWebService(string url) {
            if (((url == null) 
                        || (url == string.Empty))) {
                return false;
            }
            System.Uri wsUri = new System.Uri(url);
            if (((wsUri.Port >= 1024) 
                        && (string.Compare(wsUri.Host, "localHost", System.StringComparison.OrdinalIgnoreCase) == 0))) {
                return true;
            }
            return false;
        }
    }
}
