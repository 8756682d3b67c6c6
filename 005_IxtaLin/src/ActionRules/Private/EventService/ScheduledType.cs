namespace IxtaLin.ActionRules.Private.EventService {
    using System.Xml.Serialization;
    using System;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.7.3081.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.telvonex.com/branenor/ws/event1")]
    public enum ScheduledType {
        
        /// <remarks/>
        Interval,
        
        /// <remarks/>
        Pulse,
    }
}
