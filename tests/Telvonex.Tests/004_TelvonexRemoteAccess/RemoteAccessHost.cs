using System.Net;
using Telvonex.DependencyInjection;
using Telvonex.RemoteAccess;
using Telvonex.RemoteAccess.Connection;
using Telvonex.RemoteAccess.Proxy;
using Telvonex.RemoteAccess.ServerSide;
using Telvonex.Tests.Web;

namespace Telvonex.Tests.RemoteAccess
{
    /// <summary>
    /// Composes 004 with 007 as a host program does, with the services a host hands in. The TURN server is coturn
    /// from stubs/coturn/coturn.sh on 127.0.0.1:13478 (started by .ci/run), its credentials telvonex/telvonex.
    /// </summary>
    internal static class RemoteAccessHost
    {
        public static readonly IPEndPoint Turn = new(IPAddress.Loopback, 13478);
        public static readonly NetworkCredential TurnCredential = new(WebStandIn.TurnUser, WebStandIn.TurnPassword);

        public static IContainer CreateContainer(Host host = null)
        {
            return WebStandIn.CreateContainer(builder =>
            {
                builder.RegisterAllTypesInAssemblyOf<RemoteAccessException>();
                builder.RegisterAsSingleInstance<ISoftwareInfo>(host ?? new Host());
            });
        }

        /// <summary>What the program using the library supplies: its name, credentials, secrets and local ports.</summary>
        public class Host : ISoftwareInfo, IWebServiceCredentialsService, ISharedSecretService, IServerCredentialsService, IServerPortParser
        {
            public WebServiceCredentials Credentials { get; set; }

            public string DeviceFingerprint { get; set; }

            /// <summary>The local port the server side relays a client's connection to.</summary>
            public int LocalPort { get; set; }

            public string SoftwareName => "Telvonex.Tests";

            public Task<WebServiceCredentials> GetWebServiceCredentialsAsync() => Task.FromResult(Credentials);

            public Task<DeviceCertificate> GetDeviceCertificateAsync(string serialNumber) => Task.FromResult(new DeviceCertificate(DeviceFingerprint));

            public SharedSecret GetSecret() => new("shared-secret");

            public Task<string> GetServerKeyAsync() => Task.FromResult("server-key");

            public int ParsePort(byte[] message) => LocalPort;

            public int GetPort(int relativePort) => LocalPort;
        }
    }
}
