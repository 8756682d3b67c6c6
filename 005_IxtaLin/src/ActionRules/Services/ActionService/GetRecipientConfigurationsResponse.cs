namespace IxtaLin.ActionRules.Services.ActionService {

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetRecipientConfigurationsResponse", WrapperNamespace="http://www.telvonex.com/branenor/ws/action1", IsWrapped=true)]
    internal class GetRecipientConfigurationsResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.telvonex.com/branenor/ws/action1", Order=0)]
        [System.Xml.Serialization.XmlArrayItemAttribute("RecipientConfiguration", IsNullable=false)]
        public RecipientConfiguration[] RecipientConfigurations;
        
        public GetRecipientConfigurationsResponse() {
        }
        
        public GetRecipientConfigurationsResponse(RecipientConfiguration[] RecipientConfigurations) {
            this.RecipientConfigurations = RecipientConfigurations;
        }
    }
}
