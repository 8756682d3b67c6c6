namespace IxtaLin.AccessControl.Services.AccessControlService {

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetAreaResponse", WrapperNamespace="http://www.telvonex.com/branenor/ws/pacs", IsWrapped=true)]
    internal class GetAreaResponse1 {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.telvonex.com/branenor/ws/pacs", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("Area")]
        public Area1[] Area;
        
        public GetAreaResponse1() {
        }
        
        public GetAreaResponse1(Area1[] Area) {
            this.Area = Area;
        }
    }
}
