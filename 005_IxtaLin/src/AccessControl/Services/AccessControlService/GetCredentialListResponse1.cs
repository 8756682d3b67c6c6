namespace IxtaLin.AccessControl.Services.AccessControlService {

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetCredentialListResponse", WrapperNamespace="http://www.telvonex.com/branenor/ws/pacs", IsWrapped=true)]
    internal class GetCredentialListResponse1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.telvonex.com/branenor/ws/pacs", Order=0)]
        public string NextStartReference;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.telvonex.com/branenor/ws/pacs", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute("Credential")]
        public Credential1[] Credential;
        
        public GetCredentialListResponse1() {
        }
        
        public GetCredentialListResponse1(string NextStartReference, Credential1[] Credential) {
            this.NextStartReference = NextStartReference;
            this.Credential = Credential;
        }
    }
}
