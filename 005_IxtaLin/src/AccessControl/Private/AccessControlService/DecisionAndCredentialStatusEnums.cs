/*
 * Defines the values the access-control service messages carry: an access decision and two copies
 * of one credential status list, each bound to a different XML namespace. XmlSerializer writes
 * each member by its name, so renaming or removing a member changes the wire text.
 */
namespace IxtaLin.AccessControl.Private.AccessControlService
{
    /// <summary>
    /// Granted is member 0, so default(Decision), as in a field never assigned, reads as Granted.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.onvif.org/ver10/accesscontrol/wsdl")]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.7.3081.0")]
    [global::System.SerializableAttribute()]
    public enum Decision
    {
        
        /// <remarks/>
        Granted,
        
        /// <remarks/>
        Denied,
    }
    
    /// <summary>
    /// Credential states typed in the ONVIF access-control namespace; member 0, and so the default
    /// value, is NotActivated, and Expired is member 11.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.onvif.org/ver10/accesscontrol/wsdl")]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.7.3081.0")]
    [global::System.SerializableAttribute()]
    public enum CredentialStatusEnum
    {
        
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
    
    /// <summary>
    /// Same twelve names in the same order as CredentialStatusEnum, but typed in the PACS namespace
    /// under the XML name CredentialStatusEnum; DisableCredential takes this type, and a numeric
    /// cast between the two pairs like-named members only while both orders match.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="CredentialStatusEnum", Namespace="http://www.telvonex.com/branenor/ws/pacs")]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.7.3081.0")]
    [global::System.SerializableAttribute()]
    public enum CredentialStatusEnum1
    {
        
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
