namespace IxtaLin.AccessControl.Services.AccessControlService
{
    using System.CodeDom.Compiler;
    using System.Xml.Serialization;

    // The PACS data contracts that the ports name and no client reads: types only.

    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlType(TypeName = "AccessController", Namespace = "http://www.telvonex.com/branenor/ws/pacs")]
    public class AccessController1 : DataEntity
    {
    }

    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlType(TypeName = "AccessControllerInfo", Namespace = "http://www.telvonex.com/branenor/ws/pacs")]
    public class AccessControllerInfo1 : DataEntity
    {
    }

    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlType(TypeName = "AccessProfile", Namespace = "http://www.telvonex.com/branenor/ws/pacs")]
    public class AccessProfile1 : DataEntity
    {
    }

    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlType(TypeName = "AccessProfileInfo", Namespace = "http://www.telvonex.com/branenor/ws/pacs")]
    public class AccessProfileInfo1 : DataEntity
    {
    }

    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlType(TypeName = "Area", Namespace = "http://www.telvonex.com/branenor/ws/pacs")]
    public class Area1 : DataEntity
    {
    }

    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlType(TypeName = "AuthenticationProfile", Namespace = "http://www.telvonex.com/branenor/ws/pacs")]
    public class AuthenticationProfile1 : DataEntity
    {
    }

    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlType(TypeName = "AuthenticationProfileInfo", Namespace = "http://www.telvonex.com/branenor/ws/pacs")]
    public class AuthenticationProfileInfo1 : DataEntity
    {
    }

    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlType(TypeName = "Credential", Namespace = "http://www.telvonex.com/branenor/ws/pacs")]
    public class Credential1 : DataEntity
    {
    }

    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlType(TypeName = "CredentialInfo", Namespace = "http://www.telvonex.com/branenor/ws/pacs")]
    public class CredentialInfo1 : DataEntity
    {
    }

    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlType(TypeName = "IdData", Namespace = "http://www.telvonex.com/branenor/ws/pacs")]
    public class IdData1
    {
    }

    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlType(TypeName = "ActionArgument", Namespace = "http://www.onvif.org/ver10/accesscontrol/wsdl")]
    public class ActionArgument
    {
    }

    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlType(TypeName = "IdPointDevice", Namespace = "http://www.onvif.org/ver10/accesscontrol/wsdl")]
    public class IdPointDevice
    {
    }

    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlType(TypeName = "AccessPointCapabilities", Namespace = "http://www.onvif.org/ver10/accesscontrol/wsdl")]
    public class AccessPointCapabilities
    {
    }

    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlType(TypeName = "AccessControllerInfo", Namespace = "http://www.onvif.org/ver10/accesscontrol/wsdl")]
    public class AccessControllerInfo : DataEntity
    {
    }

    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlType(TypeName = "Area", Namespace = "http://www.onvif.org/ver10/accesscontrol/wsdl")]
    public class Area : DataEntity
    {
    }

    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlType(TypeName = "AreaInfo", Namespace = "http://www.onvif.org/ver10/accesscontrol/wsdl")]
    public class AreaInfo : DataEntity
    {
    }
}
