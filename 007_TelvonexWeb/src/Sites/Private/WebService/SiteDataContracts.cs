#pragma warning disable

namespace Telvonex.Web.Sites.Private.WebService {
    using System.Runtime.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name="Camera", Namespace="http://www.telvonex.com/web/ws/InternetAccess/Site")]
    internal class Camera {
        [DataMember] public string ManualAddress { get; set; }
        [DataMember] public int ManualPort { get; set; }
        [DataMember] public string Name { get; set; }
        [DataMember] public string SerialNumber { get; set; }
        [DataMember] public int VideoSource { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name="InternetCamera", Namespace="http://www.telvonex.com/web/ws/InternetAccess/Site")]
    internal class InternetCamera {
        [DataMember] public string ExternalAddress { get; set; }
        [DataMember] public int ExternalPort { get; set; }
        [DataMember] public string HostName { get; set; }
        [DataMember] public string LocalAddress { get; set; }
        [DataMember] public int LocalPort { get; set; }
        [DataMember] public string ManualAddress { get; set; }
        [DataMember] public int ManualPort { get; set; }
        [DataMember] public string Name { get; set; }
        [DataMember] public string SerialNumber { get; set; }
        [DataMember] public int VideoSource { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name="Site", Namespace="http://www.telvonex.com/web/ws/InternetAccess/Site")]
    internal class Site {
        [DataMember] public Camera[] Cameras { get; set; }
        [DataMember] public string Id { get; set; }
        [DataMember] public string Name { get; set; }
        [DataMember] public int Version { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name="InternetSite", Namespace="http://www.telvonex.com/web/ws/InternetAccess/Site")]
    internal class InternetSite {
        [DataMember] public InternetCamera[] Cameras { get; set; }
        [DataMember] public string Id { get; set; }
        [DataMember] public string Name { get; set; }
        [DataMember] public int Version { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name="AddedSite", Namespace="http://www.telvonex.com/web/ws/InternetAccess/Site")]
    internal class AddedSite {
        [DataMember] public string Id { get; set; }
        [DataMember] public int Version { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name="SiteInfo", Namespace="http://www.telvonex.com/web/ws/InternetAccess/Site")]
    internal class SiteInfo {
        [DataMember] public string Id { get; set; }
        [DataMember] public string Name { get; set; }
        [DataMember] public int Version { get; set; }
    }
}

#pragma warning restore
