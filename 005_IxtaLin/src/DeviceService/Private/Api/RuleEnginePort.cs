namespace IxtaLin.DeviceService.Private.Api
{
    using System.CodeDom.Compiler;
    using System.ServiceModel;
    using System.Threading.Tasks;
    using System.Xml.Serialization;

    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [ServiceContractAttribute(Namespace = "http://www.onvif.org/ver20/analytics/wsdl", ConfigurationName = "IxtaLin.DeviceService.Private.Api.RuleEnginePort")]
    internal interface RuleEnginePort
    {

        [OperationContractAttribute(Action = "http://www.onvif.org/ver20/analytics/wsdl/GetSupportedRules", ReplyAction = "*")]
        [XmlSerializerFormatAttribute(SupportFaults = true)]
        [ServiceKnownType(typeof(MessageDescription))]
        [ServiceKnownType(typeof(ConfigurationEntity))]
        [ServiceKnownType(typeof(DeviceEntity))]
        [return: MessageParameterAttribute(Name = "SupportedRules")]
        SupportedRules GetSupportedRules(string ConfigurationToken);

        [OperationContractAttribute(Action = "http://www.onvif.org/ver20/analytics/wsdl/GetSupportedRules", ReplyAction = "*")]
        [return: MessageParameterAttribute(Name = "SupportedRules")]
        Task<SupportedRules> GetSupportedRulesAsync(string ConfigurationToken);
        
        [OperationContractAttribute(Action = "http://www.onvif.org/ver20/analytics/wsdl/CreateRules", ReplyAction = "*")]
        [XmlSerializerFormatAttribute(SupportFaults = true)]
        [ServiceKnownType(typeof(MessageDescription))]
        [ServiceKnownType(typeof(ConfigurationEntity))]
        [ServiceKnownType(typeof(DeviceEntity))]
        CreateRulesResponse CreateRules(CreateRulesRequest request);
        
        [OperationContractAttribute(Action = "http://www.onvif.org/ver20/analytics/wsdl/CreateRules", ReplyAction = "*")]
        Task<CreateRulesResponse> CreateRulesAsync(CreateRulesRequest request);
        
        [OperationContractAttribute(Action = "http://www.onvif.org/ver20/analytics/wsdl/DeleteRules", ReplyAction = "*")]
        [XmlSerializerFormatAttribute(SupportFaults = true)]
        [ServiceKnownType(typeof(MessageDescription))]
        [ServiceKnownType(typeof(ConfigurationEntity))]
        [ServiceKnownType(typeof(DeviceEntity))]
        DeleteRulesResponse DeleteRules(DeleteRulesRequest request);
        
        [OperationContractAttribute(Action = "http://www.onvif.org/ver20/analytics/wsdl/DeleteRules", ReplyAction = "*")]
        Task<DeleteRulesResponse> DeleteRulesAsync(DeleteRulesRequest request);
        
        [OperationContractAttribute(Action = "http://www.onvif.org/ver20/analytics/wsdl/GetRules", ReplyAction = "*")]
        [XmlSerializerFormatAttribute(SupportFaults = true)]
        [ServiceKnownType(typeof(MessageDescription))]
        [ServiceKnownType(typeof(ConfigurationEntity))]
        [ServiceKnownType(typeof(DeviceEntity))]
        [return: MessageParameterAttribute(Name = "Rule")]
        GetRulesResponse GetRules(GetRulesRequest request);
        
        [OperationContractAttribute(Action = "http://www.onvif.org/ver20/analytics/wsdl/GetRules", ReplyAction = "*")]
        Task<GetRulesResponse> GetRulesAsync(GetRulesRequest request);
        
        [OperationContractAttribute(Action = "http://www.onvif.org/ver20/analytics/wsdl/ModifyRules", ReplyAction = "*")]
        [XmlSerializerFormatAttribute(SupportFaults = true)]
        [ServiceKnownType(typeof(MessageDescription))]
        [ServiceKnownType(typeof(ConfigurationEntity))]
        [ServiceKnownType(typeof(DeviceEntity))]
        ModifyRulesResponse ModifyRules(ModifyRulesRequest request);
        
        [OperationContractAttribute(Action = "http://www.onvif.org/ver20/analytics/wsdl/ModifyRules", ReplyAction = "*")]
        Task<ModifyRulesResponse> ModifyRulesAsync(ModifyRulesRequest request);
    }
}
