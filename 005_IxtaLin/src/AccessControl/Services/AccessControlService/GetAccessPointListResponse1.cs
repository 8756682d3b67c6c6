namespace IxtaLin.AccessControl.Services.AccessControlService {

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetAccessPointListResponse", WrapperNamespace="http://www.telvonex.com/branenor/ws/pacs", IsWrapped=true)]
    internal class GetAccessPointListResponse1 {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.telvonex.com/branenor/ws/pacs", Order=0)]
        public string NextStartReference;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.telvonex.com/branenor/ws/pacs", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute("AccessPoint")]
        public AccessPoint1[] AccessPoint;
        
        public GetAccessPointListResponse1() {
        }
        
        public GetAccessPointListResponse1(string NextStartReference, AccessPoint1[] AccessPoint) {
            this.NextStartReference = NextStartReference;
            this.AccessPoint = AccessPoint;
        }
    }
}
