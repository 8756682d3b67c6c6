namespace IxtaLin.AccessControl.Services.AccessControlService {

    /// <summary>The standard access control port: the operations the client calls.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.onvif.org/ver10/accesscontrol/wsdl", ConfigurationName="IxtaLin.AccessControl.Services.AccessControlService.PACSPort")]
    internal interface PACSPort {

        [System.ServiceModel.OperationContractAttribute(Action="http://www.onvif.org/ver10/accesscontrol/wsdl/GetAccessPointList", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DataEntity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetAccessPointListResponse GetAccessPointList(GetAccessPointListRequest request);
    }
}
