namespace IxtaLin.DeviceService.Private.Api
{
    using System.CodeDom.Compiler;
    using System.ServiceModel;
    using System.Threading.Tasks;
    using System.Xml.Serialization;

    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [ServiceContractAttribute(Namespace = "http://www.onvif.org/ver10/replay/wsdl", ConfigurationName = "IxtaLin.DeviceService.Private.Api.ReplayPort")]
    internal interface ReplayPort
    {

        [OperationContractAttribute(Action = "http://www.onvif.org/ver10/replay/wsdl/GetReplayUri", ReplyAction = "*")]
        [XmlSerializerFormatAttribute(SupportFaults = true)]
        [ServiceKnownType(typeof(MessageDescription))]
        [ServiceKnownType(typeof(ConfigurationEntity))]
        [ServiceKnownType(typeof(DeviceEntity))]
        [return: MessageParameterAttribute(Name = "Uri")]
        GetReplayUriResponse GetReplayUri(GetReplayUriRequest request);
        
        [OperationContractAttribute(Action = "http://www.onvif.org/ver10/replay/wsdl/GetReplayUri", ReplyAction = "*")]
        Task<GetReplayUriResponse> GetReplayUriAsync(GetReplayUriRequest request);

        [OperationContractAttribute(Action = "http://www.onvif.org/ver10/replay/wsdl/GetReplayConfiguration", ReplyAction = "*")]
        [XmlSerializerFormatAttribute(SupportFaults = true)]
        [ServiceKnownType(typeof(MessageDescription))]
        [ServiceKnownType(typeof(ConfigurationEntity))]
        [ServiceKnownType(typeof(DeviceEntity))]
        [return: MessageParameterAttribute(Name = "Configuration")]
        ReplayConfiguration GetReplayConfiguration();
        
        [OperationContractAttribute(Action = "http://www.onvif.org/ver10/replay/wsdl/GetReplayConfiguration", ReplyAction = "*")]
        [return: MessageParameterAttribute(Name = "Configuration")]
        Task<ReplayConfiguration> GetReplayConfigurationAsync();

        [OperationContractAttribute(Action = "http://www.onvif.org/ver10/replay/wsdl/SetReplayConfiguration", ReplyAction = "*")]
        [XmlSerializerFormatAttribute(SupportFaults = true)]
        [ServiceKnownType(typeof(MessageDescription))]
        [ServiceKnownType(typeof(ConfigurationEntity))]
        [ServiceKnownType(typeof(DeviceEntity))]
        void SetReplayConfiguration(ReplayConfiguration Configuration);

        [OperationContractAttribute(Action = "http://www.onvif.org/ver10/replay/wsdl/SetReplayConfiguration", ReplyAction = "*")]
        Task SetReplayConfigurationAsync(ReplayConfiguration Configuration);
    }
}
