namespace IxtaLin.ActionRules.Services.ActionService {

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetRecipientTemplatesResponse", WrapperNamespace="http://www.telvonex.com/branenor/ws/action1", IsWrapped=true)]
    internal class GetRecipientTemplatesResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.telvonex.com/branenor/ws/action1", Order=0)]
        [System.Xml.Serialization.XmlArrayItemAttribute("RecipientTemplate", IsNullable=false)]
        public RecipientTemplate[] RecipientTemplates;
        
        public GetRecipientTemplatesResponse() {
        }
        
        public GetRecipientTemplatesResponse(RecipientTemplate[] RecipientTemplates) {
            this.RecipientTemplates = RecipientTemplates;
        }
    }
}
