namespace IxtaLin.AccessControl.Services.AccessControlService {

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetAuthenticationProfileListResponse", WrapperNamespace="http://www.telvonex.com/branenor/ws/pacs", IsWrapped=true)]
    internal class GetAuthenticationProfileListResponse1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.telvonex.com/branenor/ws/pacs", Order=0)]
        public string NextStartReference;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.telvonex.com/branenor/ws/pacs", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute("AuthenticationProfile")]
        public AuthenticationProfile1[] AuthenticationProfile;
        
        public GetAuthenticationProfileListResponse1() {
        }
        
        public GetAuthenticationProfileListResponse1(string NextStartReference, AuthenticationProfile1[] AuthenticationProfile) {
            this.NextStartReference = NextStartReference;
            this.AuthenticationProfile = AuthenticationProfile;
        }
    }
}
