namespace IxtaLin.AccessControl.Services.AccessControlService {

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SetAuthenticationProfile", WrapperNamespace="http://www.telvonex.com/branenor/ws/pacs", IsWrapped=true)]
    internal class SetAuthenticationProfileRequest1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.telvonex.com/branenor/ws/pacs", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("AuthenticationProfile")]
        public AuthenticationProfile1[] AuthenticationProfile;
        
        public SetAuthenticationProfileRequest1() {
        }
        
        public SetAuthenticationProfileRequest1(AuthenticationProfile1[] AuthenticationProfile) {
            this.AuthenticationProfile = AuthenticationProfile;
        }
    }
}
