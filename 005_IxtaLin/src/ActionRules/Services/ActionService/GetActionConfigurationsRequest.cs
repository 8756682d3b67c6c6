namespace IxtaLin.ActionRules.Services.ActionService {

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetActionConfigurations", WrapperNamespace="http://www.telvonex.com/branenor/ws/action1", IsWrapped=true)]
    internal class GetActionConfigurationsRequest {

        public GetActionConfigurationsRequest() {
        }
    }
}
