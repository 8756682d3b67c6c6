/*
 * Proxy settings serialized to JSON for the set-proxy call. The JsonProperty attributes fix the
 * lowercase key names sent to the device. Values are stored as given, with no checks.
 */
using Newtonsoft.Json;

namespace IxtaLin.RemoteService
{
    public class SetProxyParameters
    {
        public SetProxyParameters(string server, int port, string login, string password, string auth)
        {
            Server = server;
            Port = port;
            Login = login;
            Password = password;
            Auth = auth;
        }

        [JsonProperty("server")]
        public string Server { get; private set; }

        [JsonProperty("port")]
        public int Port { get; private set; }

        [JsonProperty("login")]
        public string Login { get; private set; }

        [JsonProperty("password")]
        public string Password { get; private set; }

        [JsonProperty("auth")]
        public string Auth { get; private set; }
    }
}
