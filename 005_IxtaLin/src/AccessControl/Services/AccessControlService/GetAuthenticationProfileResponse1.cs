namespace IxtaLin.AccessControl.Services.AccessControlService {

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetAuthenticationProfileResponse", WrapperNamespace="http://www.telvonex.com/branenor/ws/pacs", IsWrapped=true)]
    internal class GetAuthenticationProfileResponse1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.telvonex.com/branenor/ws/pacs", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("AuthenticationProfile")]
        public AuthenticationProfile1[] AuthenticationProfile;
        
        public GetAuthenticationProfileResponse1() {
        }
        
        public GetAuthenticationProfileResponse1(AuthenticationProfile1[] AuthenticationProfile) {
            this.AuthenticationProfile = AuthenticationProfile;
        }
    }
}
