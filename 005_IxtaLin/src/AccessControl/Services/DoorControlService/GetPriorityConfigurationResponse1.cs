namespace IxtaLin.AccessControl.Services.DoorControlService {

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetPriorityConfigurationResponse", WrapperNamespace="http://www.telvonex.com/branenor/ws/DoorControl", IsWrapped=true)]
    internal class GetPriorityConfigurationResponse1 {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.telvonex.com/branenor/ws/DoorControl", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("PriorityConfiguration")]
        public PriorityConfiguration1[] PriorityConfiguration;
        
        public GetPriorityConfigurationResponse1() {
        }
        
        public GetPriorityConfigurationResponse1(PriorityConfiguration1[] PriorityConfiguration) {
            this.PriorityConfiguration = PriorityConfiguration;
        }
    }
}
