namespace IxtaLin.OnvifDeviceService.Private;

using System;
using System.ServiceModel;
using System.Xml.Serialization;

[System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.onvif.org/ver10/schema")]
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
