/*
 * Declares a data contract with no members of its own, so whatever the DataContractSerializer
 * reads for it is held as unknown data in ExtensionData.
 */
namespace JalvaVel.LordaliaWCF {
    [System.Serializable]
    [System.Runtime.Serialization.DataContractAttribute(Name = "GoodsReceivedDetails", Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
    public class GoodsReceivedDetails : System.Runtime.Serialization.IExtensibleDataObject {
        /// <summary>
        /// This field is marked NonSerialized, so binary serialization of this object drops any
        /// extension data it holds.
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
}
