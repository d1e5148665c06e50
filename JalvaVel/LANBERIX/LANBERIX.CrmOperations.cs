/*
 * Exposes the client, prospect, ticket, message, support area, product and cache operations of the
 * LANBERIX service as blocking proxy methods. Each method puts its input parameters into an object
 * array in declaration order, passes it with its own name to the inherited Invoke, and unpacks the
 * returned array by casting each slot. Every call sends the value of the AuthenticationHeaderValue
 * member as a SOAP header, so that member must be set before the first call. Records travel as
 * opaque byte arrays encoded as base64 and come back through out parameters beside a bool, while
 * SOAP faults and transport errors surface as exceptions from Invoke.
 */
namespace JalvaVel.LANBERIX {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    // The operations of the LANBERIX service that the CRM (IXVIZO.Classes.Base.LANBERIX) calls, in the form
    // wsdl.exe gives them: document/literal, wrapped, out parameters returned after the result.
    public partial class LANBERIX : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// The attribute makes the proxy read the AuthenticationHeaderValue member when the call is
        /// made and send it as a SOAP header; each operation below carries the same attribute, so
        /// all of them share that one header value.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.example/SearchClients", RequestNamespace="http://internal.example/", ResponseNamespace="http://internal.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool SearchClients(string pWhere, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] pClients) {
            // Only pWhere is sent; pClients is output only. The name string must equal the
            // method's own name, because Invoke looks up the method's SOAP description by it, so
            // renaming SearchClients alone breaks the call.
            object[] results = this.Invoke("SearchClients", new object[] {
                        pWhere});
            // Slot 0 holds the bool result and slot 1 the decoded pClients bytes; the out
            // parameter is assigned before returning, as C# requires on every path.
            pClients = ((byte[])(results[1]));
            // Casting slot 0 to bool is the last step; a transport error or SOAP fault would have
            // thrown from Invoke before any slot is read.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// With wrapped literal binding each input becomes a child element named after the
        /// parameter, so renaming pClientID changes the XML the service receives.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.example/LoadClient", RequestNamespace="http://internal.example/", ResponseNamespace="http://internal.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool LoadClient(int pClientID, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] pClientData) {
            // A single int goes out; the record comes back as bytes whose layout this proxy never
            // inspects.
            object[] results = this.Invoke("LoadClient", new object[] {
                        pClientID});
            // The base64 text is decoded back into bytes: every 4 characters give 3 bytes, so 400
            // characters of pClientData in the response yield 300 bytes here.
            pClientData = ((byte[])(results[1]));
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// SaveClient sends a record instead of fetching one; encoding 3 bytes as 4 characters
        /// means a 3000-byte pClientData travels as 4000 characters plus the XML around it.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.example/SaveClient", RequestNamespace="http://internal.example/", ResponseNamespace="http://internal.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool SaveClient([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] pClientData) {
            // No out parameters, so the response array carries only the result and slot 1 is never
            // read.
            object[] results = this.Invoke("SaveClient", new object[] {
                        pClientData});
            // A false result arrives as an ordinary response, while a SOAP fault never reaches
            // this line because Invoke throws it as an exception.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// The id is the result itself, with no separate success flag, so what comes back for an
        /// unmatched name is decided entirely by the service.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.example/GetClientID", RequestNamespace="http://internal.example/", ResponseNamespace="http://internal.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int GetClientID(string pName) {
            // The name is sent exactly as the caller gives it.
            object[] results = this.Invoke("GetClientID", new object[] {
                        pName});
            // Unboxing slot 0 with (int) throws a NullReferenceException if the slot is null and
            // an InvalidCastException if it holds anything but a boxed int.
            return ((int)(results[0]));
        }
        
        /// <summary>
        /// The reverse of GetClientID: an int key goes out and a string comes back as the result.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.example/GetClientName", RequestNamespace="http://internal.example/", ResponseNamespace="http://internal.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetClientName(int pClientID) {
            object[] results = this.Invoke("GetClientName", new object[] {
                        pClientID});
            // A string cast does not throw on null, so a missing name reaches the caller as null.
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Same shape as GetClientName, keyed by pContactID instead of a client id.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.example/GetClientContactName", RequestNamespace="http://internal.example/", ResponseNamespace="http://internal.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetClientContactName(int pContactID) {
            object[] results = this.Invoke("GetClientContactName", new object[] {
                        pContactID});
            // As with GetClientName, a null slot 0 is returned as null rather than raising.
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Takes no input, yet the call still sends the header and an empty request element.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.example/GetCompanyGroupList", RequestNamespace="http://internal.example/", ResponseNamespace="http://internal.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool GetCompanyGroupList([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] pCompanyGroupList) {
            // An empty array, not null, is passed because the operation has no inputs.
            object[] results = this.Invoke("GetCompanyGroupList", new object[] {});
            // Slot 1 still holds the out value: slots count the returned values, not the inputs.
            pCompanyGroupList = ((byte[])(results[1]));
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// The only out parameter in this file that is text, so it has no base64Binary attribute
        /// and travels as an ordinary XML string.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.example/GetSerial", RequestNamespace="http://internal.example/", ResponseNamespace="http://internal.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool GetSerial(int pClientID, out string pSerial) {
            object[] results = this.Invoke("GetSerial", new object[] {
                        pClientID});
            // A null slot 1 leaves pSerial null; the string cast never throws on it.
            pSerial = ((string)(results[1]));
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Two strings go out as separate elements; the proxy never joins the table name and the
        /// filter.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.example/CountRows", RequestNamespace="http://internal.example/", ResponseNamespace="http://internal.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int CountRows(string pTable, string pWhere) {
            // The order must stay pTable, pWhere, because Invoke pairs array entries with the
            // method's parameters by position; swapping them would send each value under the
            // other's element name without any error.
            object[] results = this.Invoke("CountRows", new object[] {
                        pTable,
                        pWhere});
            // The count is unboxed from slot 0 and carries no success flag beside it.
            return ((int)(results[0]));
        }
        
        /// <summary>
        /// The bool is the only value returned, so it is the answer itself rather than a flag
        /// guarding an out parameter.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.example/VenueMessagesDue", RequestNamespace="http://internal.example/", ResponseNamespace="http://internal.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool VenueMessagesDue(int pClientID) {
            object[] results = this.Invoke("VenueMessagesDue", new object[] {
                        pClientID});
            // Unboxing the result throws a NullReferenceException if slot 0 is null.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Mirrors GetClientName for prospects: an int key out, a string result back.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.example/GetProspectName", RequestNamespace="http://internal.example/", ResponseNamespace="http://internal.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetProspectName(int pProspectID) {
            object[] results = this.Invoke("GetProspectName", new object[] {
                        pProspectID});
            // A null slot 0 is passed on as null.
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Mirrors LoadClient, but the prospect record arrives in slot 1 as pProspectData.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.example/LoadProspect", RequestNamespace="http://internal.example/", ResponseNamespace="http://internal.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool LoadProspect(int pProspectID, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] pProspectData) {
            object[] results = this.Invoke("LoadProspect", new object[] {
                        pProspectID});
            // Decoded bytes are handed over untouched; parsing them is left to the caller.
            pProspectData = ((byte[])(results[1]));
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// DeleteRemark and DeleteProspectRemark send the same single int and differ only in the
        /// operation name and action they carry.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.example/DeleteRemark", RequestNamespace="http://internal.example/", ResponseNamespace="http://internal.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool DeleteRemark(int pRemarksID) {
            object[] results = this.Invoke("DeleteRemark", new object[] {
                        pRemarksID});
            // Returns only the service's bool; no other value about the removal comes back.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Same request shape as DeleteRemark; only the operation name and action differ, so which
        /// method is called alone selects the operation.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.example/DeleteProspectRemark", RequestNamespace="http://internal.example/", ResponseNamespace="http://internal.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool DeleteProspectRemark(int pRemarksID) {
            object[] results = this.Invoke("DeleteProspectRemark", new object[] {
                        pRemarksID});
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Four inputs become four child elements in the order pDetails, pCategory, pDataID,
        /// pUserID.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.example/SaveActivity", RequestNamespace="http://internal.example/", ResponseNamespace="http://internal.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool SaveActivity(string pDetails, int pCategory, int pDataID, int pUserID) {
            // The array must list the values in that same order; swapping two of the three ints
            // would still serialize without error but send each value under the wrong name.
            object[] results = this.Invoke("SaveActivity", new object[] {
                        pDetails,
                        pCategory,
                        pDataID,
                        pUserID});
            // Returns the service's bool only; no id for the saved activity comes back.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Returns every ticket matching a text condition as one byte array, unlike LoadTicket,
        /// which fetches a single ticket by id.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.example/LoadTickets", RequestNamespace="http://internal.example/", ResponseNamespace="http://internal.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool LoadTickets(string pWhere, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] pTickets) {
            // pWhere is sent unchanged as the text of its element; the proxy adds nothing to it.
            object[] results = this.Invoke("LoadTickets", new object[] {
                        pWhere});
            // The whole result of the filter arrives in this one buffer, decoded from base64.
            pTickets = ((byte[])(results[1]));
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Fetches one ticket by pTicketID, returning its record in slot 1 as pTicketData.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.example/LoadTicket", RequestNamespace="http://internal.example/", ResponseNamespace="http://internal.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool LoadTicket(int pTicketID, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] pTicketData) {
            object[] results = this.Invoke("LoadTicket", new object[] {
                        pTicketID});
            pTicketData = ((byte[])(results[1]));
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Sends and receives at once: the record goes up as base64 and the service hands back an
        /// int ticket id through the out parameter.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.example/SaveTicket", RequestNamespace="http://internal.example/", ResponseNamespace="http://internal.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool SaveTicket([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] pTicketData, out int pTicketID) {
            // Only pTicketData is in the array; pTicketID is never sent, so whatever the caller
            // held in it is overwritten.
            object[] results = this.Invoke("SaveTicket", new object[] {
                        pTicketData});
            // Unboxing slot 1 to int throws if the slot is null, and that happens before slot 0 is
            // read, so the bool result is lost with it.
            pTicketID = ((int)(results[1]));
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Takes a user id and returns the descriptions as one byte array in slot 1.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.example/CalcTickets", RequestNamespace="http://internal.example/", ResponseNamespace="http://internal.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool CalcTickets(int pUserID, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] pDescriptions) {
            object[] results = this.Invoke("CalcTickets", new object[] {
                        pUserID});
            // pDescriptions is decoded from base64 like every byte-array out parameter here.
            pDescriptions = ((byte[])(results[1]));
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Filters messages by a text condition; LoadProspectMessages next has the same signature
        /// for prospects.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.example/LoadMessages", RequestNamespace="http://internal.example/", ResponseNamespace="http://internal.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool LoadMessages(string pWhere, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] pMessages) {
            object[] results = this.Invoke("LoadMessages", new object[] {
                        pWhere});
            // The matching messages arrive in this one buffer, decoded from base64.
            pMessages = ((byte[])(results[1]));
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Same signature as LoadMessages; only the operation name and action tell the two apart.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.example/LoadProspectMessages", RequestNamespace="http://internal.example/", ResponseNamespace="http://internal.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool LoadProspectMessages(string pWhere, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] pMessages) {
            object[] results = this.Invoke("LoadProspectMessages", new object[] {
                        pWhere});
            // Decoded from slot 1 exactly as in LoadMessages.
            pMessages = ((byte[])(results[1]));
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Fetches one message by pMessageID, where LoadMessages fetches many by a filter.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.example/LoadMessage", RequestNamespace="http://internal.example/", ResponseNamespace="http://internal.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool LoadMessage(int pMessageID, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] pMessageData) {
            object[] results = this.Invoke("LoadMessage", new object[] {
                        pMessageID});
            pMessageData = ((byte[])(results[1]));
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Prospect counterpart of LoadMessage, with the same int in and bytes out.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.example/LoadProspectMessage", RequestNamespace="http://internal.example/", ResponseNamespace="http://internal.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool LoadProspectMessage(int pMessageID, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] pMessageData) {
            object[] results = this.Invoke("LoadProspectMessage", new object[] {
                        pMessageID});
            pMessageData = ((byte[])(results[1]));
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Sends a whole message record as base64 and returns only the service's bool; unlike
        /// SaveTicket, no id comes back.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.example/SaveMessage", RequestNamespace="http://internal.example/", ResponseNamespace="http://internal.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool SaveMessage([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] pMessageData) {
            object[] results = this.Invoke("SaveMessage", new object[] {
                        pMessageData});
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Prospect counterpart of SaveMessage, with the identical request shape.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.example/SaveProspectMessage", RequestNamespace="http://internal.example/", ResponseNamespace="http://internal.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool SaveProspectMessage([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] pMessageData) {
            object[] results = this.Invoke("SaveProspectMessage", new object[] {
                        pMessageData});
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Deletes by id; DeleteProspectMessage next differs only in its operation name and action.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.example/DeleteMessage", RequestNamespace="http://internal.example/", ResponseNamespace="http://internal.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool DeleteMessage(int pMessageID) {
            object[] results = this.Invoke("DeleteMessage", new object[] {
                        pMessageID});
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Same int request as DeleteMessage; calling the wrong one of the two sends the id to the
        /// other operation.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.example/DeleteProspectMessage", RequestNamespace="http://internal.example/", ResponseNamespace="http://internal.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool DeleteProspectMessage(int pMessageID) {
            object[] results = this.Invoke("DeleteProspectMessage", new object[] {
                        pMessageID});
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Fetches one support area record by id as bytes in slot 1.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.example/LoadSupportArea", RequestNamespace="http://internal.example/", ResponseNamespace="http://internal.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool LoadSupportArea(int pSupportAreaID, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] pSupportAreaData) {
            object[] results = this.Invoke("LoadSupportArea", new object[] {
                        pSupportAreaID});
            // Slot 1 is cast to byte[], which leaves pSupportAreaData null rather than throwing
            // when the slot is null.
            pSupportAreaData = ((byte[])(results[1]));
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Sends the support area record back as base64; the result is the only value returned.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.example/SaveSupportArea", RequestNamespace="http://internal.example/", ResponseNamespace="http://internal.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool SaveSupportArea([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] pSupportAreaData) {
            object[] results = this.Invoke("SaveSupportArea", new object[] {
                        pSupportAreaData});
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// The operation is DeleteArea, not DeleteSupportArea; both the request element and the
        /// Invoke lookup use this name, so it cannot be renamed to match its siblings without
        /// changing what is sent.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.example/DeleteArea", RequestNamespace="http://internal.example/", ResponseNamespace="http://internal.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool DeleteArea(int pSupportAreaID) {
            object[] results = this.Invoke("DeleteArea", new object[] {
                        pSupportAreaID});
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Sends the products as one base64 byte array; SaveCreatedProduct, UpdateIXVIZOProducts
        /// and DeleteIXVIZOProducts share this request shape and differ only in operation name.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.example/SaveCreatedProduct", RequestNamespace="http://internal.example/", ResponseNamespace="http://internal.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool SaveCreatedProduct([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] pProducts) {
            object[] results = this.Invoke("SaveCreatedProduct", new object[] {
                        pProducts});
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Same single byte-array input as SaveCreatedProduct under another operation name.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.example/UpdateIXVIZOProducts", RequestNamespace="http://internal.example/", ResponseNamespace="http://internal.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool UpdateIXVIZOProducts([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] pProducts) {
            object[] results = this.Invoke("UpdateIXVIZOProducts", new object[] {
                        pProducts});
            // Slot 0 is the only response value read.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Again one byte array in and a bool out; the operation name alone selects the deletion.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.example/DeleteIXVIZOProducts", RequestNamespace="http://internal.example/", ResponseNamespace="http://internal.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool DeleteIXVIZOProducts([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] pProducts) {
            object[] results = this.Invoke("DeleteIXVIZOProducts", new object[] {
                        pProducts});
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Like VenueMessagesDue, the bool is the answer itself for pUserID, with nothing else
        /// returned.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.example/IsAdministrator", RequestNamespace="http://internal.example/", ResponseNamespace="http://internal.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool IsAdministrator(int pUserID) {
            object[] results = this.Invoke("IsAdministrator", new object[] {
                        pUserID});
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// No input at all; the message text is the result in slot 0.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.example/GetGlobalMessage", RequestNamespace="http://internal.example/", ResponseNamespace="http://internal.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetGlobalMessage() {
            object[] results = this.Invoke("GetGlobalMessage", new object[] {});
            // A null slot 0 comes back as null, since string casts never throw on it.
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Sends the new text as its only element and returns just the service's bool.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.example/UpdateGlobalMessage", RequestNamespace="http://internal.example/", ResponseNamespace="http://internal.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool UpdateGlobalMessage(string pMessage) {
            // pMessage travels as an ordinary XML string, not base64.
            object[] results = this.Invoke("UpdateGlobalMessage", new object[] {
                        pMessage});
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// First of the cache loaders, which share one shape: no input, an empty argument array,
        /// the bool in slot 0 and the data in slot 1 as pData.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.example/LoadUsersCache", RequestNamespace="http://internal.example/", ResponseNamespace="http://internal.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool LoadUsersCache([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] pData) {
            object[] results = this.Invoke("LoadUsersCache", new object[] {});
            // pData is assigned before the result is returned, even when the result is false.
            pData = ((byte[])(results[1]));
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Same shape as LoadUsersCache; only the operation name differs.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.example/LoadSupportAreasCache", RequestNamespace="http://internal.example/", ResponseNamespace="http://internal.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool LoadSupportAreasCache([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] pData) {
            object[] results = this.Invoke("LoadSupportAreasCache", new object[] {});
            pData = ((byte[])(results[1]));
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Another no-input loader; each of these makes its own request and response, so loading
        /// all caches means one round trip per call.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.example/LoadProductsCache", RequestNamespace="http://internal.example/", ResponseNamespace="http://internal.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool LoadProductsCache([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] pData) {
            object[] results = this.Invoke("LoadProductsCache", new object[] {});
            pData = ((byte[])(results[1]));
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Same shape again; the bytes in pData are opaque to this proxy.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.example/LoadVenueStatusesCache", RequestNamespace="http://internal.example/", ResponseNamespace="http://internal.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool LoadVenueStatusesCache([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] pData) {
            object[] results = this.Invoke("LoadVenueStatusesCache", new object[] {});
            pData = ((byte[])(results[1]));
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Same shape as the other cache loaders, for ticket statuses.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.example/LoadTicketStatusesCache", RequestNamespace="http://internal.example/", ResponseNamespace="http://internal.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool LoadTicketStatusesCache([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] pData) {
            object[] results = this.Invoke("LoadTicketStatusesCache", new object[] {});
            pData = ((byte[])(results[1]));
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Same shape, for ticket priorities; the out value is again taken from slot 1.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.example/LoadTicketPrioritiesCache", RequestNamespace="http://internal.example/", ResponseNamespace="http://internal.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool LoadTicketPrioritiesCache([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] pData) {
            object[] results = this.Invoke("LoadTicketPrioritiesCache", new object[] {});
            pData = ((byte[])(results[1]));
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Same shape, for contact types.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.example/LoadContactTypesCache", RequestNamespace="http://internal.example/", ResponseNamespace="http://internal.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool LoadContactTypesCache([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] pData) {
            object[] results = this.Invoke("LoadContactTypesCache", new object[] {});
            pData = ((byte[])(results[1]));
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Last of the cache loaders, same shape.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.example/LoadCountriesCache", RequestNamespace="http://internal.example/", ResponseNamespace="http://internal.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool LoadCountriesCache([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] pData) {
            object[] results = this.Invoke("LoadCountriesCache", new object[] {});
            pData = ((byte[])(results[1]));
            // The bool from slot 0 is returned after pData is set, as in every loader above.
            return ((bool)(results[0]));
        }
    }
}
