namespace IxtaLin.OnvifDeviceService.Private;

using System.Xml.Serialization;

/// <summary>The ONVIF device service port: the operation the client calls.</summary>
[System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
[System.ServiceModel.ServiceContractAttribute(Namespace = "http://www.onvif.org/ver10/device/wsdl", ConfigurationName = "IxtaLin.OnvifDeviceService.Private.Device")]
internal interface Device
{
    [System.ServiceModel.OperationContractAttribute(Action = "http://www.onvif.org/ver10/device/wsdl/GetSystemDateAndTime", ReplyAction = "*")]
    [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
    [return: System.ServiceModel.MessageParameterAttribute(Name = "SystemDateAndTime")]
    SystemDateTime GetSystemDateAndTime();
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
[XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
public class SystemDateTime
{
    [XmlElement(Order = 0)]
    public SetDateTimeType DateTimeType { get; set; }

    [XmlElement(Order = 1)]
    public bool DaylightSavings { get; set; }

    [XmlElement(Order = 2)]
    public DateTime UTCDateTime { get; set; }

    [XmlElement(Order = 3)]
    public DateTime LocalDateTime { get; set; }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
[XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
public enum SetDateTimeType
{
    Manual,

    NTP,
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
[XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
public class DateTime
{
    [XmlElement(Order = 0)]
    public Time Time { get; set; }

    [XmlElement(Order = 1)]
    public Date Date { get; set; }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
[XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
public class Date
{
    [XmlElement(Order = 0)]
    public int Year { get; set; }

    [XmlElement(Order = 1)]
    public int Month { get; set; }

    [XmlElement(Order = 2)]
    public int Day { get; set; }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
[XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
public class Time
{
    [XmlElement(Order = 0)]
    public int Hour { get; set; }

    [XmlElement(Order = 1)]
    public int Minute { get; set; }

    [XmlElement(Order = 2)]
    public int Second { get; set; }
}
