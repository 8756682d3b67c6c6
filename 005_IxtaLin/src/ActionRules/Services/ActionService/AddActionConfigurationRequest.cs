namespace IxtaLin.ActionRules.Services.ActionService {

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AddActionConfiguration", WrapperNamespace="http://www.telvonex.com/branenor/ws/action1", IsWrapped=true)]
    internal class AddActionConfigurationRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.telvonex.com/branenor/ws/action1", Order=0)]
        public NewActionConfiguration NewActionConfiguration;
        
        public AddActionConfigurationRequest() {
        }
        
        public AddActionConfigurationRequest(NewActionConfiguration NewActionConfiguration) {
            this.NewActionConfiguration = NewActionConfiguration;
        }
    }
}
