namespace IxtaLin.AccessControl.Services.AccessControlService {

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetAuthenticationProfileInfoListResponse", WrapperNamespace="http://www.telvonex.com/branenor/ws/pacs", IsWrapped=true)]
    internal class GetAuthenticationProfileInfoListResponse1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.telvonex.com/branenor/ws/pacs", Order=0)]
        public string NextStartReference;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.telvonex.com/branenor/ws/pacs", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute("AuthenticationProfileInfo")]
        public AuthenticationProfileInfo1[] AuthenticationProfileInfo;
        
        public GetAuthenticationProfileInfoListResponse1() {
        }
        
        public GetAuthenticationProfileInfoListResponse1(string NextStartReference, AuthenticationProfileInfo1[] AuthenticationProfileInfo) {
            this.NextStartReference = NextStartReference;
            this.AuthenticationProfileInfo = AuthenticationProfileInfo;
        }
    }
}
