using System;
using System.CodeDom.Compiler;
using System.ServiceModel;
using System.Xml;
using System.Xml.Serialization;

namespace IxtaLin.HttpConfiguration.Private {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.telvonex.com/branenor/ws/webserver")]
    public enum ConnectionPolicy {
        
        Http,
        
        HttpAndHttps,
        
        Https,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.telvonex.com/branenor/ws/webserver", ConfigurationName="IxtaLin.HttpConfiguration.Private.WebServerConfigurationPort")]
    internal interface WebServerConfigurationPort {
        
        // CODEGEN: Generating operation 'SetWebServerTlsConfiguration' that can return fault(s)
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/webserver/SetWebServerTlsConfiguration", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(UnknownCertificateIdFault), Action="http://www.telvonex.com/branenor/ws/webserver/SetWebServerTlsConfiguration", Name="UnknownCertificateIdFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(InvalidCertificateConfigurationFault), Action="http://www.telvonex.com/branenor/ws/webserver/SetWebServerTlsConfiguration", Name="InvalidCertificateConfigurationFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        void SetWebServerTlsConfiguration(Configuration Configuration);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/webserver/SetWebServerTlsConfiguration", ReplyAction="*")]
        System.Threading.Tasks.Task SetWebServerTlsConfigurationAsync(Configuration Configuration);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/webserver/GetWebServerTlsConfiguration", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Configuration")]
        Configuration GetWebServerTlsConfiguration(string Name);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/webserver/GetWebServerTlsConfiguration", ReplyAction="*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Configuration")]
        System.Threading.Tasks.Task<Configuration> GetWebServerTlsConfigurationAsync(string Name);
    }

}
