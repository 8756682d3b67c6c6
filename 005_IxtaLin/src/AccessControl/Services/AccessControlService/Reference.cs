namespace IxtaLin.AccessControl.Services.AccessControlService {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.onvif.org/ver10/accesscontrol/wsdl")]
    public enum Decision {
        
        /// <remarks/>
        Granted,
        
        /// <remarks/>
        Denied,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.onvif.org/ver10/accesscontrol/wsdl")]
    public enum CredentialStatusEnum {
        
        /// <remarks/>
        NotActivated,
        
        /// <remarks/>
        Enabled,
        
        /// <remarks/>
        Disabled,
        
        /// <remarks/>
        LockedOut,
        
        /// <remarks/>
        Lost,
        
        /// <remarks/>
        Stolen,
        
        /// <remarks/>
        Damaged,
        
        /// <remarks/>
        Destroyed,
        
        /// <remarks/>
        Inactive,
        
        /// <remarks/>
        MaxDays,
        
        /// <remarks/>
        MaxUses,
        
        /// <remarks/>
        Expired,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="CredentialStatusEnum", Namespace="http://www.telvonex.com/branenor/ws/pacs")]
    public enum CredentialStatusEnum1 {
        
        /// <remarks/>
        NotActivated,
        
        /// <remarks/>
        Enabled,
        
        /// <remarks/>
        Disabled,
        
        /// <remarks/>
        LockedOut,
        
        /// <remarks/>
        Lost,
        
        /// <remarks/>
        Stolen,
        
        /// <remarks/>
        Damaged,
        
        /// <remarks/>
        Destroyed,
        
        /// <remarks/>
        Inactive,
        
        /// <remarks/>
        MaxDays,
        
        /// <remarks/>
        MaxUses,
        
        /// <remarks/>
        Expired,
    }
}
