namespace IxtaLin.AccessControl.Services.ConnectionService {

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="RemovePeersResponse", WrapperNamespace="http://www.telvonex.com/branenor/ws/connection", IsWrapped=true)]
    internal class RemovePeersResponse {

        public RemovePeersResponse() {
        }
    }
}
