namespace IxtaLin.ActionRules.Services.EventService {

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetEventInstances", WrapperNamespace="http://www.telvonex.com/branenor/ws/event1", IsWrapped=true)]
    internal class GetEventInstancesRequest {

        public GetEventInstancesRequest() {
        }
    }
}
