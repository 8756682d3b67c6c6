namespace IxtaLin.AccessControl.Services.AccessControlService {

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetIdMatchOperatorsResponse", WrapperNamespace="http://www.telvonex.com/branenor/ws/pacs", IsWrapped=true)]
    internal class GetIdMatchOperatorsResponse1 {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.telvonex.com/branenor/ws/pacs", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("IdMatchOperator")]
        public IdMatchOperator1[] IdMatchOperator;
        
        public GetIdMatchOperatorsResponse1() {
        }
        
        public GetIdMatchOperatorsResponse1(IdMatchOperator1[] IdMatchOperator) {
            this.IdMatchOperator = IdMatchOperator;
        }
    }
}
