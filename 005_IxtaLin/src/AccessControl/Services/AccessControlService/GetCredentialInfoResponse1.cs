namespace IxtaLin.AccessControl.Services.AccessControlService {

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetCredentialInfoResponse", WrapperNamespace="http://www.telvonex.com/branenor/ws/pacs", IsWrapped=true)]
    internal class GetCredentialInfoResponse1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.telvonex.com/branenor/ws/pacs", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("CredentialInfo")]
        public CredentialInfo1[] CredentialInfo;
        
        public GetCredentialInfoResponse1() {
        }
        
        public GetCredentialInfoResponse1(CredentialInfo1[] CredentialInfo) {
            this.CredentialInfo = CredentialInfo;
        }
    }
}
