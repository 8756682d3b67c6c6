namespace IxtaLin.ActionRules.Services.ActionService {

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AddRecipientConfigurationResponse", WrapperNamespace="http://www.telvonex.com/branenor/ws/action1", IsWrapped=true)]
    internal class AddRecipientConfigurationResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.telvonex.com/branenor/ws/action1", Order=0)]
        public string ConfigurationID;
        
        public AddRecipientConfigurationResponse() {
        }
        
        public AddRecipientConfigurationResponse(string ConfigurationID) {
            this.ConfigurationID = ConfigurationID;
        }
    }
}
