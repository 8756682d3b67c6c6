namespace IxtaLin.AccessControl.Services.AccessControlService {

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetMasterDBStateResponse", WrapperNamespace="http://www.telvonex.com/branenor/ws/pacs", IsWrapped=true)]
    internal class GetMasterDBStateResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.telvonex.com/branenor/ws/pacs", Order=0)]
        public int NbrTotalPages;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.telvonex.com/branenor/ws/pacs", Order=1)]
        public int NbrFreePages;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.telvonex.com/branenor/ws/pacs", Order=2)]
        public int SizeOnDisk;
        
        public GetMasterDBStateResponse() {
        }
        
        public GetMasterDBStateResponse(int NbrTotalPages, int NbrFreePages, int SizeOnDisk) {
            this.NbrTotalPages = NbrTotalPages;
            this.NbrFreePages = NbrFreePages;
            this.SizeOnDisk = SizeOnDisk;
        }
    }
}
