namespace IxtaLin.AccessControl.Services.AccessControlService {

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SetAccessControllerConfiguration", WrapperNamespace="http://www.telvonex.com/branenor/ws/pacs", IsWrapped=true)]
    internal class SetAccessControllerConfigurationRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.telvonex.com/branenor/ws/pacs", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("AccessControllerConfiguration")]
        public AccessControllerConfiguration[] AccessControllerConfiguration;
        
        public SetAccessControllerConfigurationRequest() {
        }
        
        public SetAccessControllerConfigurationRequest(AccessControllerConfiguration[] AccessControllerConfiguration) {
            this.AccessControllerConfiguration = AccessControllerConfiguration;
        }
    }
}
