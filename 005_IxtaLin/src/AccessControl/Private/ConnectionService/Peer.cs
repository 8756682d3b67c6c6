namespace IxtaLin.AccessControl.Private.ConnectionService {
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.7.3081.0")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.telvonex.com/branenor/ws/connection")]
    public class Peer {
        
        private string idField;
        
        private string expectedAddressField;
        
        private string lastKnownAddressField;
        
        private string deviceUUIDField;
        
        private PeerTrustState trustStateField;
        
        private PeerConnectionState connectionStateField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string ID {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string ExpectedAddress {
            get {
                return this.expectedAddressField;
            }
            set {
                this.expectedAddressField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string LastKnownAddress {
            get {
                return this.lastKnownAddressField;
            }
            set {
                this.lastKnownAddressField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string DeviceUUID {
            get {
                return this.deviceUUIDField;
            }
            set {
                this.deviceUUIDField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public PeerTrustState TrustState {
            get {
                return this.trustStateField;
            }
            set {
                this.trustStateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public PeerConnectionState ConnectionState {
            get {
                return this.connectionStateField;
            }
            set {
                this.connectionStateField = value;
            }
        }
    }
}
