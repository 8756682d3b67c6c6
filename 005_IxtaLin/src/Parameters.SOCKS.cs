/*
 * Turns each SOCKS setting into a full parameter name by appending a fixed leaf to parentRoot +
 * "SOCKS.". For example, ServerPort under a parent root of "A." is "A.SOCKS.ServerPort". There are
 * no indexed entries or child builders.
 */
namespace IxtaLin
{
    public static partial class Parameters
    {
        public class _SOCKS
        {
            private readonly string root;
            internal _SOCKS(string parentRoot)
            {
                this.root = string.Format("{0}SOCKS.", parentRoot);
            }
            public string Enabled => this.root + "Enabled";
            public string LocalNetworks => this.root + "LocalNetworks";
            public string Password => this.root + "Password";
            public string Server => this.root + "Server";
            public string ServerPort => this.root + "ServerPort";
            public string ServerType => this.root + "ServerType";
            public string UserName => this.root + "UserName";
        }
    }
}
