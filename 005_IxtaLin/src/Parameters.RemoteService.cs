/*
 * Maps each remote-service setting to its full parameter name by appending a fixed leaf to
 * parentRoot + "RemoteService.". With a parent root of "A.", ServerList yields
 * "A.RemoteService.ServerList". There are no numbered entries here. Every property is a plain
 * concatenation, recomputed on each read. The constructor is internal, so instances come only from
 * code in the same assembly.
 */
namespace IxtaLin
{
    public static partial class Parameters
    {
        public class _RemoteService
        {
            /// <summary>
            /// Ends in a dot, so leaves are appended with no separator.
            /// </summary>
            private readonly string root;
            internal _RemoteService(string parentRoot)
            {
                this.root = string.Format("{0}RemoteService.", parentRoot);
            }
            public string BackOffFactorMin => this.root + "BackOffFactorMin";
            public string BackOffFactorSpan => this.root + "BackOffFactorSpan";
            public string BackOffMaxSec => this.root + "BackOffMaxSec";
            public string ClientCert => this.root + "ClientCert";
            public string DSCP => this.root + "DSCP";
            public string Enabled => this.root + "Enabled";
            public string LogFile => this.root + "LogFile";
            public string ProxyAuth => this.root + "ProxyAuth";
            public string ProxyDispatcherOnly => this.root + "ProxyDispatcherOnly";
            public string ProxyLogin => this.root + "ProxyLogin";
            public string ProxyPassword => this.root + "ProxyPassword";
            public string ProxyPort => this.root + "ProxyPort";
            public string ProxyServer => this.root + "ProxyServer";
            public string ServerList => this.root + "ServerList";
            public string TimeSyncEnabled => this.root + "TimeSyncEnabled";
        }
    }
}
