namespace IxtaLin.AccessControl.Services.DoorControlService {

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetPriorityConfigurationListResponse", WrapperNamespace="http://www.telvonex.com/branenor/ws/DoorControl", IsWrapped=true)]
    internal class GetPriorityConfigurationListResponse1 {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.telvonex.com/branenor/ws/DoorControl", Order=0)]
        public string NextStartReference;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.telvonex.com/branenor/ws/DoorControl", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute("PriorityConfiguration")]
        public PriorityConfiguration1[] PriorityConfiguration;
        
        public GetPriorityConfigurationListResponse1() {
        }
        
        public GetPriorityConfigurationListResponse1(string NextStartReference, PriorityConfiguration1[] PriorityConfiguration) {
            this.NextStartReference = NextStartReference;
            this.PriorityConfiguration = PriorityConfiguration;
        }
    }
}
