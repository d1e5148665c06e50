/*
 * Declares a data contract with no members. Everything the DataContractSerializer reads for it is
 * kept in ExtensionData and written out again, unless the object goes through binary
 * serialization, which skips the NonSerialized field.
 */
namespace JalvaVel.LordaliaWCF {
    [System.Serializable]
    [System.Runtime.Serialization.DataContractAttribute(Name = "SdlSerial", Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
    public class SdlSerial : System.Runtime.Serialization.IExtensibleDataObject {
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
}
