namespace Telvonex.Web.Inventory.Private.WebService {
    using System.Diagnostics;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [DebuggerStepThrough]
    internal class InventoryServiceClient : System.ServiceModel.ClientBase<InventoryService>, InventoryService {
        
        public InventoryServiceClient() {
        }
        
        public InventoryServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        UploadToExistingSiteResponse InventoryService.UploadToExistingSite(UploadToExistingSiteRequest request) {
            return base.Channel.UploadToExistingSite(request);
        }
        
        public UploadDevicesResult[] UploadToExistingSite(string siteId, InventoryDevice[] devices) {
            UploadToExistingSiteRequest inValue = new UploadToExistingSiteRequest();
            inValue.Body = new UploadToExistingSiteRequestBody();
            inValue.Body.siteId = siteId;
            inValue.Body.devices = devices;
            UploadToExistingSiteResponse retVal = ((InventoryService)(this)).UploadToExistingSite(inValue);
            return retVal.Body.UploadToExistingSiteResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        UploadToNewSiteResponse InventoryService.UploadToNewSite(UploadToNewSiteRequest request) {
            return base.Channel.UploadToNewSite(request);
        }
        
        public UploadDevicesResult[] UploadToNewSite(string siteName, InventoryDevice[] devices) {
            UploadToNewSiteRequest inValue = new UploadToNewSiteRequest();
            inValue.Body = new UploadToNewSiteRequestBody();
            inValue.Body.siteName = siteName;
            inValue.Body.devices = devices;
            UploadToNewSiteResponse retVal = ((InventoryService)(this)).UploadToNewSite(inValue);
            return retVal.Body.UploadToNewSiteResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ListSitesResponse InventoryService.ListSites(ListSitesRequest request) {
            return base.Channel.ListSites(request);
        }
        
        public InventorySite[] ListSites() {
            ListSitesRequest inValue = new ListSitesRequest();
            inValue.Body = new ListSitesRequestBody();
            ListSitesResponse retVal = ((InventoryService)(this)).ListSites(inValue);
            return retVal.Body.ListSitesResult;
        }
    }
}
