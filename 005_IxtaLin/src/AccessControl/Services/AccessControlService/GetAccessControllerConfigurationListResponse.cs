namespace IxtaLin.AccessControl.Services.AccessControlService {

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetAccessControllerConfigurationListResponse", WrapperNamespace="http://www.telvonex.com/branenor/ws/pacs", IsWrapped=true)]
    internal class GetAccessControllerConfigurationListResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.telvonex.com/branenor/ws/pacs", Order=0)]
        public string NextStartReference;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.telvonex.com/branenor/ws/pacs", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute("AccessControllerConfiguration")]
        public AccessControllerConfiguration[] AccessControllerConfiguration;
        
        public GetAccessControllerConfigurationListResponse() {
        }
        
        public GetAccessControllerConfigurationListResponse(string NextStartReference, AccessControllerConfiguration[] AccessControllerConfiguration) {
            this.NextStartReference = NextStartReference;
            this.AccessControllerConfiguration = AccessControllerConfiguration;
        }
    }
}
