/*
 * Defines two data contracts in the same XML namespace. SdlSQLSearch declares no members and so
 * carries only extension data. BrameviaReservationCheckIn is a flat set of string, int and bool
 * fields. Both implement IExtensibleDataObject, so elements the DataContractSerializer does not
 * recognise are kept in ExtensionData and written back on the next serialization instead of being
 * lost.
 */
namespace JalvaVel.LordaliaWCF {
    /// <summary>
    /// Name and Namespace must match the contract used by the other side exactly, or incoming XML
    /// will not bind to this type.
    /// </summary>
    [System.Serializable]
    [System.Runtime.Serialization.DataContractAttribute(Name = "SdlSQLSearch", Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
    public class SdlSQLSearch : System.Runtime.Serialization.IExtensibleDataObject
    {
        /// <summary>
        /// NonSerialized keeps the extension data out of [Serializable] binary serialization, so
        /// only the data contract path carries it.
        /// </summary>
        [System.NonSerialized]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        [System.ComponentModel.Browsable(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
    }

    /// <summary>
    /// No DataMember sets Name or Order, so element names equal the property names and the
    /// serializer writes them in alphabetical order, which the declarations below follow.
    /// </summary>
    [System.Serializable]
    [System.Runtime.Serialization.DataContractAttribute(Name = "BrameviaReservationCheckIn", Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
    public class BrameviaReservationCheckIn : System.Runtime.Serialization.IExtensibleDataObject
    {
        [System.NonSerialized]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        /// <summary>
        /// Receives any incoming elements that do not match one of the members below.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute]
        public string AddressPostalAddress { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute]
        public string AddressPostalCode { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute]
        public string CarRegistration1 { get; set; }
        
        /// <summary>
        /// No member sets IsRequired, so an absent element leaves the default value: null for
        /// strings, 0 for the int fields and false for Saved. A 0 here cannot be told apart from a
        /// missing value.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute]
        public int ContactID { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute]
        public int ContactText1ID { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute]
        public int ContactText2ID { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute]
        public int CountryID { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute]
        public string EmailAddress { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public string Firstname { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute]
        public string IDNo { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute]
        public string Lastname { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute]
        public string PassportNo { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute]
        public int Photo { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute]
        public string PhotoString { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute]
        public int ReservationID { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute]
        public int ReservationStatusID { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute]
        public bool Saved { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute]
        public string TelNumberCell { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute]
        public string TelNumberHome { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute]
        public int TitleID { get; set; }
    }
}
