#pragma warning disable

namespace Telvonex.Web.Inventory.Private.WebService {
    using Telvonex.Web.Inventory;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.telvonex.com/web/ws/ait/Inventory", ConfigurationName="InventoryService")]
    internal interface InventoryService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/web/ws/ait/Inventory/UploadToExistingSite", ReplyAction="*")]
        UploadToExistingSiteResponse UploadToExistingSite(UploadToExistingSiteRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/web/ws/ait/Inventory/UploadToNewSite", ReplyAction="*")]
        UploadToNewSiteResponse UploadToNewSite(UploadToNewSiteRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/web/ws/ait/Inventory/ListSites", ReplyAction="*")]
        ListSitesResponse ListSites(ListSitesRequest request);
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    internal class UploadToExistingSiteRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="UploadToExistingSite", Namespace="http://www.telvonex.com/web/ws/ait/Inventory", Order=0)]
        public UploadToExistingSiteRequestBody Body;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.telvonex.com/web/ws/ait/Inventory")]
    internal class UploadToExistingSiteRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string siteId;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public InventoryDevice[] devices;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    internal class UploadToExistingSiteResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="UploadToExistingSiteResponse", Namespace="http://www.telvonex.com/web/ws/ait/Inventory", Order=0)]
        public UploadToExistingSiteResponseBody Body;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.telvonex.com/web/ws/ait/Inventory")]
    internal class UploadToExistingSiteResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public UploadDevicesResult[] UploadToExistingSiteResult;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    internal class UploadToNewSiteRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="UploadToNewSite", Namespace="http://www.telvonex.com/web/ws/ait/Inventory", Order=0)]
        public UploadToNewSiteRequestBody Body;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.telvonex.com/web/ws/ait/Inventory")]
    internal class UploadToNewSiteRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string siteName;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public InventoryDevice[] devices;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    internal class UploadToNewSiteResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="UploadToNewSiteResponse", Namespace="http://www.telvonex.com/web/ws/ait/Inventory", Order=0)]
        public UploadToNewSiteResponseBody Body;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.telvonex.com/web/ws/ait/Inventory")]
    internal class UploadToNewSiteResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public UploadDevicesResult[] UploadToNewSiteResult;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    internal class ListSitesRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="ListSites", Namespace="http://www.telvonex.com/web/ws/ait/Inventory", Order=0)]
        public ListSitesRequestBody Body;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.telvonex.com/web/ws/ait/Inventory")]
    internal class ListSitesRequestBody {
        

    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    internal class ListSitesResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="ListSitesResponse", Namespace="http://www.telvonex.com/web/ws/ait/Inventory", Order=0)]
        public ListSitesResponseBody Body;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.telvonex.com/web/ws/ait/Inventory")]
    internal class ListSitesResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public InventorySite[] ListSitesResult;
    }
}

#pragma warning restore
