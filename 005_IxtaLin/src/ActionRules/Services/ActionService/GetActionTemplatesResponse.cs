namespace IxtaLin.ActionRules.Services.ActionService {

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetActionTemplatesResponse", WrapperNamespace="http://www.telvonex.com/branenor/ws/action1", IsWrapped=true)]
    internal class GetActionTemplatesResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.telvonex.com/branenor/ws/action1", Order=0)]
        [System.Xml.Serialization.XmlArrayItemAttribute("ActionTemplate", IsNullable=false)]
        public ActionTemplate[] ActionTemplates;
        
        public GetActionTemplatesResponse() {
        }
        
        public GetActionTemplatesResponse(ActionTemplate[] ActionTemplates) {
            this.ActionTemplates = ActionTemplates;
        }
    }
}
