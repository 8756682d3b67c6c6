using System.CodeDom.Compiler;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace IxtaLin.DeviceService.Private.Api
{
    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlTypeAttribute(Namespace="http://www.onvif.org/ver10/schema")]
    public enum AudioEncoding
    {
        G711,
        G726,
        AAC,
    }

    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlTypeAttribute(Namespace="http://www.onvif.org/ver10/schema")]
    public enum AutoFocusMode
    {
        AUTO,
        MANUAL,
    }

    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlTypeAttribute(Namespace="http://www.onvif.org/ver10/schema")]
    public enum BacklightCompensationMode
    {
        OFF,
        ON,
    }

    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlTypeAttribute(Namespace="http://www.onvif.org/ver10/schema")]
    public enum CapabilityCategory
    {
        All,
        Analytics,
        Device,
        Events,
        Imaging,
        Media,
        PTZ,
    }
}
