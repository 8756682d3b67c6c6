#pragma warning disable

namespace Telvonex.Web.Sites.Private.WebService {
    using System.ServiceModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [ServiceContract(Namespace="http://www.telvonex.com/web/ws/InternetAccess/Site", ConfigurationName="SiteService")]
    internal interface SiteService {
        
        [OperationContract(Action="http://www.telvonex.com/web/ws/InternetAccess/Site/AddSite", ReplyAction="*")]
        AddedSite AddSite(string siteName, Camera[] cameras);
        
        [OperationContract(Action="http://www.telvonex.com/web/ws/InternetAccess/Site/ReplaceSite", ReplyAction="*")]
        int ReplaceSite(Site site);
        
        [OperationContract(Action="http://www.telvonex.com/web/ws/InternetAccess/Site/RemoveSite", ReplyAction="*")]
        void RemoveSite(string siteId, int version);
        
        [OperationContract(Action="http://www.telvonex.com/web/ws/InternetAccess/Site/GetSite", ReplyAction="*")]
        InternetSite GetSite(string siteId);
        
        [OperationContract(Action="http://www.telvonex.com/web/ws/InternetAccess/Site/ListSites", ReplyAction="*")]
        SiteInfo[] ListSites();
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    internal class SiteServiceClient : ClientBase<SiteService>, SiteService {
        
        public SiteServiceClient(System.ServiceModel.Channels.Binding binding, EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public AddedSite AddSite(string siteName, Camera[] cameras) {
            return base.Channel.AddSite(siteName, cameras);
        }
        
        public int ReplaceSite(Site site) {
            return base.Channel.ReplaceSite(site);
        }
        
        public void RemoveSite(string siteId, int version) {
            base.Channel.RemoveSite(siteId, version);
        }
        
        public InternetSite GetSite(string siteId) {
            return base.Channel.GetSite(siteId);
        }
        
        public SiteInfo[] ListSites() {
            return base.Channel.ListSites();
        }
    }
}

#pragma warning restore
