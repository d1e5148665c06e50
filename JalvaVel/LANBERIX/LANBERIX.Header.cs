/*
 * Declares the LANBERIX service's SOAP header type and a proxy helper that tells whether a URL
 * points at a service on the local machine.
 */
namespace JalvaVel.LANBERIX {
    
    
    /// <summary>
    /// The LANBERIX service's SOAP header; the proxy sends it with a call only once AuthenticationHeaderValue is set.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://internal.example/")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://internal.example/", IsNullable=false)]
    public partial class AuthenticationHeader : System.Web.Services.Protocols.SoapHeader {
    }
    
    public partial class LANBERIX : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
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
