namespace IxtaLin.ActionRules.Services.ActionService {

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetActionRulesResponse", WrapperNamespace="http://www.telvonex.com/branenor/ws/action1", IsWrapped=true)]
    internal class GetActionRulesResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.telvonex.com/branenor/ws/action1", Order=0)]
        [System.Xml.Serialization.XmlArrayItemAttribute("ActionRule", IsNullable=false)]
        public ActionRule[] ActionRules;
        
        public GetActionRulesResponse() {
        }
        
        public GetActionRulesResponse(ActionRule[] ActionRules) {
            this.ActionRules = ActionRules;
        }
    }
}
