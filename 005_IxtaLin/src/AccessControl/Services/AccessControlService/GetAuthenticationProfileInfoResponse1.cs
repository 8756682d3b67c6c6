namespace IxtaLin.AccessControl.Services.AccessControlService {

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetAuthenticationProfileInfoResponse", WrapperNamespace="http://www.telvonex.com/branenor/ws/pacs", IsWrapped=true)]
    internal class GetAuthenticationProfileInfoResponse1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.telvonex.com/branenor/ws/pacs", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("AuthenticationProfileInfo")]
        public AuthenticationProfileInfo1[] AuthenticationProfileInfo;
        
        public GetAuthenticationProfileInfoResponse1() {
        }
        
        public GetAuthenticationProfileInfoResponse1(AuthenticationProfileInfo1[] AuthenticationProfileInfo) {
            this.AuthenticationProfileInfo = AuthenticationProfileInfo;
        }
    }
}
