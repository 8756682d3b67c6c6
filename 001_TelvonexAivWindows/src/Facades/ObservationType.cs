namespace Telvonex.Aiv.Windows.Facades
{
    using System;
    using System.CodeDom.Compiler;
    using System.Xml.Serialization;

    [Serializable]
    [GeneratedCode("xsd", "4.6.1055.0")]
    [XmlType(Namespace="http://www.vendor.example/dawn/monitorreport11")]
    public enum ObservationType {
        
        Sample,
        
        Range,
        
        Result,
    }
}
