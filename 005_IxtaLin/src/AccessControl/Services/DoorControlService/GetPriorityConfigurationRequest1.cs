namespace IxtaLin.AccessControl.Services.DoorControlService {

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetPriorityConfiguration", WrapperNamespace="http://www.telvonex.com/branenor/ws/DoorControl", IsWrapped=true)]
    internal class GetPriorityConfigurationRequest1 {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.telvonex.com/branenor/ws/DoorControl", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("Token")]
        public string[] Token;
        
        public GetPriorityConfigurationRequest1() {
        }
        
        public GetPriorityConfigurationRequest1(string[] Token) {
            this.Token = Token;
        }
    }
}
