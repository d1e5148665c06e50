/*
 * Defines a data contract that declares no members. Every element the DataContractSerializer reads
 * for it becomes extension data, and that data is written out again when the object is serialized.
 */
namespace JalvaVel.LordaliaWCF {
    [System.Serializable]
    [System.Runtime.Serialization.DataContractAttribute(Name = "SdlReservationTextThrees", Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
    public class SdlReservationTextThrees : System.Runtime.Serialization.IExtensibleDataObject {
        [System.NonSerialized]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        /// <summary>
        /// Hidden from designer property grids.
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
    }
}
