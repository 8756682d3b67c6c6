namespace IxtaLin.DeviceService.Private.Api
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.onvif.org/ver10/schema")]
    public enum RelayIdleState
    {
        
        closed,
        
        open,
    }
}
