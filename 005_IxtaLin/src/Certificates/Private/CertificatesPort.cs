using System;
using System.CodeDom.Compiler;
using System.ServiceModel;
using System.Threading.Tasks;

namespace IxtaLin.Certificates.Private
{
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [ServiceContract(Namespace="http://www.telvonex.com/branenor/ws/certificates", ConfigurationName="IxtaLin.Certificates.Private.CertificatesPort")]
    internal interface CertificatesPort
    {
        [OperationContract(Action="http://www.telvonex.com/branenor/ws/certificates/LoadPkcs12", ReplyAction="*")]
        [FaultContract(typeof(CertificateIdInUseFault), Action="http://www.telvonex.com/branenor/ws/certificates/LoadPkcs12", Name="CertificateIdInUseFault")]
        [FaultContract(typeof(MaxNumberOfCertificatesFault), Action="http://www.telvonex.com/branenor/ws/certificates/LoadPkcs12", Name="MaxNumberOfCertificatesFault")]
        [FaultContract(typeof(CertificateExpiryFault), Action="http://www.telvonex.com/branenor/ws/certificates/LoadPkcs12", Name="CertificateExpiryFault")]
        [FaultContract(typeof(CertificateDuplicateFault), Action="http://www.telvonex.com/branenor/ws/certificates/LoadPkcs12", Name="CertificateDuplicateFault")]
        [FaultContract(typeof(CertificateFormatFault), Action="http://www.telvonex.com/branenor/ws/certificates/LoadPkcs12", Name="CertificateFormatFault")]
        [FaultContract(typeof(LoadPkcs12Fault), Action="http://www.telvonex.com/branenor/ws/certificates/LoadPkcs12", Name="LoadPkcs12Fault")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        LoadPkcs12Response LoadPkcs12(LoadPkcs12Request request);

        [OperationContract(Action="http://www.telvonex.com/branenor/ws/certificates/LoadPkcs12", ReplyAction="*")]
        Task<LoadPkcs12Response> LoadPkcs12Async(LoadPkcs12Request request);
        
        [OperationContract(Action="http://www.telvonex.com/branenor/ws/certificates/CreateCertificate2", ReplyAction="*")]
        [FaultContract(typeof(CertificateIdInUseFault), Action="http://www.telvonex.com/branenor/ws/certificates/CreateCertificate2", Name="CertificateIdInUseFault")]
        [FaultContract(typeof(MaxNumberOfCertificatesFault), Action="http://www.telvonex.com/branenor/ws/certificates/CreateCertificate2", Name="MaxNumberOfCertificatesFault")]
        [FaultContract(typeof(KeyPairGenerationFault), Action="http://www.telvonex.com/branenor/ws/certificates/CreateCertificate2", Name="KeyPairGenerationFault")]
        [FaultContract(typeof(CertificateDateFault), Action="http://www.telvonex.com/branenor/ws/certificates/CreateCertificate2", Name="CertificateDateFault")]
        [FaultContract(typeof(NoSpaceLeftFault), Action="http://www.telvonex.com/branenor/ws/certificates/CreateCertificate2", Name="NoSpaceLeftFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        CreateCertificate2Response CreateCertificate2(CreateCertificate2Request request);

        [OperationContract(Action="http://www.telvonex.com/branenor/ws/certificates/CreateCertificate2", ReplyAction="*")]
        Task<CreateCertificate2Response> CreateCertificate2Async(CreateCertificate2Request request);
        
        [OperationContract(Action="http://www.telvonex.com/branenor/ws/certificates/GetPkcs10Request2", ReplyAction="*")]
        [FaultContract(typeof(UnknownCertificateIdFault), Action="http://www.telvonex.com/branenor/ws/certificates/GetPkcs10Request2", Name="UnknownCertificateIdFault")]
        [FaultContract(typeof(Pkcs10GenerationFault), Action="http://www.telvonex.com/branenor/ws/certificates/GetPkcs10Request2", Name="Pkcs10GenerationFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Pkcs10Request")]
        GetPkcs10Request2Response GetPkcs10Request2(GetPkcs10Request2Request request);

        [OperationContract(Action="http://www.telvonex.com/branenor/ws/certificates/GetPkcs10Request2", ReplyAction="*")]
        Task<GetPkcs10Request2Response> GetPkcs10Request2Async(GetPkcs10Request2Request request);

        [OperationContract(Action="http://www.telvonex.com/branenor/ws/certificates/ListCertSets", ReplyAction="*")]
        [FaultContract(typeof(CertSetFault), Action="http://www.telvonex.com/branenor/ws/certificates/ListCertSets", Name="CertSetFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="CertSetNameList")]
        ListCertSetsResponse ListCertSets(ListCertSetsRequest request);

        [OperationContract(Action="http://www.telvonex.com/branenor/ws/certificates/ListCertSets", ReplyAction="*")]
        Task<ListCertSetsResponse> ListCertSetsAsync(ListCertSetsRequest request);

        [OperationContract(Action="http://www.telvonex.com/branenor/ws/certificates/GetCertSet", ReplyAction="*")]
        [FaultContract(typeof(CertSetFault), Action="http://www.telvonex.com/branenor/ws/certificates/GetCertSet", Name="CertSetFault")]
        [FaultContract(typeof(CertSetNotFoundFault), Action="http://www.telvonex.com/branenor/ws/certificates/GetCertSet", Name="CertSetNotFoundFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="CertSet")]
        CertificateSet GetCertSet(string CertSetName);

        [OperationContract(Action="http://www.telvonex.com/branenor/ws/certificates/GetCertSet", ReplyAction="*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="CertSet")]
        Task<CertificateSet> GetCertSetAsync(string CertSetName);

        [OperationContract(Action="http://www.telvonex.com/branenor/ws/certificates/SetCertSet", ReplyAction="*")]
        [FaultContract(typeof(CertSetFault), Action="http://www.telvonex.com/branenor/ws/certificates/SetCertSet", Name="CertSetFault")]
        [FaultContract(typeof(CertSetNotFoundFault), Action="http://www.telvonex.com/branenor/ws/certificates/SetCertSet", Name="CertSetNotFoundFault")]
        [FaultContract(typeof(CertNotFoundFault), Action="http://www.telvonex.com/branenor/ws/certificates/SetCertSet", Name="CertNotFoundFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        void SetCertSet(string CertSetName, CertificateSet CertSet);

        [OperationContract(Action="http://www.telvonex.com/branenor/ws/certificates/SetCertSet", ReplyAction="*")]
        Task SetCertSetAsync(string CertSetName, CertificateSet CertSet);
        
        [OperationContract(Action="http://www.telvonex.com/branenor/ws/certificates/SetCRL", ReplyAction="*")]
        [FaultContract(typeof(SetCRLFault), Action="http://www.telvonex.com/branenor/ws/certificates/SetCRL", Name="SetCRLFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        void SetCRL(string CRL);

        [OperationContract(Action="http://www.telvonex.com/branenor/ws/certificates/SetCRL", ReplyAction="*")]
        Task SetCRLAsync(string CRL);

        [OperationContract(Action="http://www.telvonex.com/branenor/ws/certificates/GetCRL", ReplyAction="*")]
        [FaultContract(typeof(GetCRLFault), Action="http://www.telvonex.com/branenor/ws/certificates/GetCRL", Name="GetCRLFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="CRL")]
        string GetCRL();

        [OperationContract(Action="http://www.telvonex.com/branenor/ws/certificates/GetCRL", ReplyAction="*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="CRL")]
        Task<string> GetCRLAsync();
    }
}
