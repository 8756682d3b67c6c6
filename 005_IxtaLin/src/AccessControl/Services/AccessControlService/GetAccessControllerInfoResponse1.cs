namespace IxtaLin.AccessControl.Services.AccessControlService {

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetAccessControllerInfoResponse", WrapperNamespace="http://www.telvonex.com/branenor/ws/pacs", IsWrapped=true)]
    internal class GetAccessControllerInfoResponse1 {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.telvonex.com/branenor/ws/pacs", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("AccessControllerInfo")]
        public AccessControllerInfo1[] AccessControllerInfo;
        
        public GetAccessControllerInfoResponse1() {
        }
        
        public GetAccessControllerInfoResponse1(AccessControllerInfo1[] AccessControllerInfo) {
            this.AccessControllerInfo = AccessControllerInfo;
        }
    }
}
