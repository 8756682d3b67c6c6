using System.CodeDom.Compiler;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.Threading.Tasks;

namespace IxtaLin.DeviceService.Private.Api
{
    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [ServiceContractAttribute(Namespace = "http://www.onvif.org/ver20/analytics/wsdl", ConfigurationName = "IxtaLin.DeviceService.Private.Api.AnalyticsEnginePort")]
    internal interface AnalyticsEnginePort
    {
        [OperationContractAttribute(Action = "http://www.onvif.org/ver20/analytics/wsdl/GetSupportedAnalyticsModules", ReplyAction = "*")]
        [XmlSerializerFormatAttribute(SupportFaults = true)]
        [ServiceKnownType(typeof(MessageDescription))]
        [ServiceKnownType(typeof(ConfigurationEntity))]
        [ServiceKnownType(typeof(DeviceEntity))]
        [return: MessageParameterAttribute(Name = "SupportedAnalyticsModules")]
        SupportedAnalyticsModules GetSupportedAnalyticsModules(string ConfigurationToken);

        [OperationContractAttribute(Action = "http://www.onvif.org/ver20/analytics/wsdl/GetSupportedAnalyticsModules", ReplyAction = "*")]
        [return: MessageParameterAttribute(Name = "SupportedAnalyticsModules")]
        Task<SupportedAnalyticsModules> GetSupportedAnalyticsModulesAsync(string ConfigurationToken);

        [OperationContractAttribute(Action = "http://www.onvif.org/ver20/analytics/wsdl/CreateAnalyticsModules", ReplyAction = "*")]
        [XmlSerializerFormatAttribute(SupportFaults = true)]
        [ServiceKnownType(typeof(MessageDescription))]
        [ServiceKnownType(typeof(ConfigurationEntity))]
        [ServiceKnownType(typeof(DeviceEntity))]
        CreateAnalyticsModulesResponse CreateAnalyticsModules(CreateAnalyticsModulesRequest request);

        [OperationContractAttribute(Action = "http://www.onvif.org/ver20/analytics/wsdl/CreateAnalyticsModules", ReplyAction = "*")]
        Task<CreateAnalyticsModulesResponse> CreateAnalyticsModulesAsync(CreateAnalyticsModulesRequest request);

        [OperationContractAttribute(Action = "http://www.onvif.org/ver20/analytics/wsdl/DeleteAnalyticsModules", ReplyAction = "*")]
        [XmlSerializerFormatAttribute(SupportFaults = true)]
        [ServiceKnownType(typeof(MessageDescription))]
        [ServiceKnownType(typeof(ConfigurationEntity))]
        [ServiceKnownType(typeof(DeviceEntity))]
        DeleteAnalyticsModulesResponse DeleteAnalyticsModules(DeleteAnalyticsModulesRequest request);

        [OperationContractAttribute(Action = "http://www.onvif.org/ver20/analytics/wsdl/DeleteAnalyticsModules", ReplyAction = "*")]
        Task<DeleteAnalyticsModulesResponse> DeleteAnalyticsModulesAsync(DeleteAnalyticsModulesRequest request);

        [OperationContractAttribute(Action = "http://www.onvif.org/ver20/analytics/wsdl/GetAnalyticsModules", ReplyAction = "*")]
        [XmlSerializerFormatAttribute(SupportFaults = true)]
        [ServiceKnownType(typeof(MessageDescription))]
        [ServiceKnownType(typeof(ConfigurationEntity))]
        [ServiceKnownType(typeof(DeviceEntity))]
        [return: MessageParameterAttribute(Name = "AnalyticsModule")]
        GetAnalyticsModulesResponse GetAnalyticsModules(GetAnalyticsModulesRequest request);

        [OperationContractAttribute(Action = "http://www.onvif.org/ver20/analytics/wsdl/GetAnalyticsModules", ReplyAction = "*")]
        Task<GetAnalyticsModulesResponse> GetAnalyticsModulesAsync(GetAnalyticsModulesRequest request);

        [OperationContractAttribute(Action = "http://www.onvif.org/ver20/analytics/wsdl/ModifyAnalyticsModules", ReplyAction = "*")]
        [XmlSerializerFormatAttribute(SupportFaults = true)]
        [ServiceKnownType(typeof(MessageDescription))]
        [ServiceKnownType(typeof(ConfigurationEntity))]
        [ServiceKnownType(typeof(DeviceEntity))]
        ModifyAnalyticsModulesResponse ModifyAnalyticsModules(ModifyAnalyticsModulesRequest request);

        [OperationContractAttribute(Action = "http://www.onvif.org/ver20/analytics/wsdl/ModifyAnalyticsModules", ReplyAction = "*")]
        Task<ModifyAnalyticsModulesResponse> ModifyAnalyticsModulesAsync(ModifyAnalyticsModulesRequest request);
    }
}
