using System.Net;
using System.ServiceModel;
using Telvonex.Web;
using Telvonex.Web.Cryptography;
using Telvonex.Web.Data;
using Telvonex.Web.DeviceSignalChannel;
using Telvonex.Web.DynamicDns;
using Telvonex.Web.OAuth;
using Telvonex.Web.Sites.Private;
using Telvonex.Web.Sites.Rest;
using Telvonex.Web.Sites.Rest.Certificate;
using Telvonex.Web.Sites.Rest.Link;
using Telvonex.Web.Sites.Rest.NonCameraDevices;
using Telvonex.Web.Sites.Rest.RestSite;
using Telvonex.Web.Unil;
using Xunit;
using RestSiteClient = Telvonex.Web.Sites.Rest.RestSite.ISiteClient;
using SoapSiteClient = Telvonex.Web.Sites.Private.ISiteClient;

namespace Telvonex.Tests.Web
{
    /// <summary>The 007 clients against the web services stand-in, composed from a container as a host composes them.</summary>
    public class WebClientTests
    {
        [Fact]
        public async Task SignInThenSaveAndListASite()
        {
            using var container = WebStandIn.CreateContainer();
            // The token credentials returned here sign every later call in the test.
            var credentials = await WebStandIn.SignInAsync(container);
            var sites = container.Resolve<RestSiteClient>();

            // A fresh Guid keeps the site name unique; saving a name already stored is refused
            // with Conflict, as the error test shows.
            var saved = await sites.SaveSiteAsync("Harbour " + Guid.NewGuid().ToString("N"), credentials, default);
            var listed = await sites.GetSitesAsync(credentials, default);

            Assert.Equal(ResponseStatus.Ok, saved.Status);
            Assert.Contains(listed.Data.SiteList, s => s.Id == saved.Data.Id && s.Name == saved.Data.Name);
        }

        [Fact]
        public async Task RestErrorsComeBackAsResponseStatus()
        {
            using var container = WebStandIn.CreateContainer();
            var credentials = await WebStandIn.SignInAsync(container);
            var sites = container.Resolve<RestSiteClient>();
            // Same token with a wrong secret, so the listing made with it is refused as
            // Unauthorized.
            var forged = new TokenCredentials(credentials.Token, "not-the-secret", credentials.ClientCredentials);
            var name = "Depot " + Guid.NewGuid().ToString("N");
            await sites.SaveSiteAsync(name, credentials, default);

            Assert.Equal(ResponseStatus.Unauthorized, (await sites.GetSitesAsync(forged, default)).Status);
            // An id taken to be absent gives NotFound, and saving the already stored name a second
            // time gives Conflict.
            Assert.Equal(ResponseStatus.NotFound, (await sites.GetSiteAsync(987654, credentials, default)).Status);
            Assert.Equal(ResponseStatus.Conflict, (await sites.SaveSiteAsync(name, credentials, default)).Status);
        }

        [Fact]
        public async Task AReplacedSiteIsReadBackWithItsCamerasDevicesAndCertificates()
        {
            using var container = WebStandIn.CreateContainer();
            var credentials = await WebStandIn.SignInAsync(container);
            var sites = container.Resolve<RestSiteClient>();
            var devices = container.Resolve<INonCameraDeviceClient>();
            var saved = (await sites.SaveSiteAsync("Quay " + Guid.NewGuid().ToString("N"), credentials, default)).Data;
            // Select's index gives the names Gate 0 and Gate 1; both cameras share one address and
            // differ by serial.
            var cameras = new[] { "ACCC8E000301", "ACCC8E000302" }.Select((serial, i) => new SaveVideoSourceDto
                { CameraSerialNumber = serial, VideoSourceIndex = 0, Name = "Gate " + i, VideoSourceAddress = "10.0.0.5", HttpPort = 80, DeviceLinkList = Array.Empty<LinkDto>() });
            var site = new ReplaceSiteDto
            {
                Id = saved.Id, Name = saved.Name, Version = saved.Version, VideoSourceList = cameras.ToArray(),
                NonCameraDeviceList = new[] { new NonCameraDeviceDto { SerialNumber = "ACCC8E000311", ProductAddress = "10.0.0.9", HttpPort = 80, DeviceType = "Speaker", Name = "Horn" } },
                CertificateList = new[] { new CertificateDto { SerialNumber = "ACCC8E000301", PublicKey = "MIIBCgKCAQEA" } }
            };

            var replaced = await sites.ReplaceSiteAsync(site, credentials, default);
            var added = new SaveNonCameraDeviceDto { SerialNumber = "ACCC8E000312", ProductAddress = "10.0.0.10", HttpPort = 80, DeviceType = "Door", Name = "Door" };
            // A second device is added through the device client after the replace, so the read
            // that follows must show both.
            await devices.SaveNonCameraDeviceAsync(saved.Id, added, credentials, default);
            var read = (await sites.GetSiteAsync(saved.Id, credentials, default)).Data;

            Assert.Equal(ResponseStatus.Ok, replaced.Status);
            Assert.Equal(new[] { "ACCC8E000301", "ACCC8E000302" }, read.VideoSourceList.Select(v => v.CameraSerialNumber));
            // Sorted before comparing, so the check does not depend on the order in which the site
            // returns its devices.
            Assert.Equal(new[] { "ACCC8E000311", "ACCC8E000312" }, read.NonCameraDeviceList.Select(d => d.SerialNumber).Order());
            Assert.Equal("MIIBCgKCAQEA", read.CertificateList.Single(c => c.SerialNumber == "ACCC8E000301").PublicKey);
            Assert.Equal("Horn", (await devices.GetNonCameraDeviceAsync(saved.Id, "ACCC8E000311", credentials, default)).Data.Name);
        }

        [Fact]
        public async Task ADevicesCertificateIsSavedReadAndDeletedOnASite()
        {
            using var container = WebStandIn.CreateContainer();
            var credentials = await WebStandIn.SignInAsync(container);
            var site = (await container.Resolve<RestSiteClient>().SaveSiteAsync("Yard " + Guid.NewGuid().ToString("N"), credentials, default)).Data.Id;
            var certificates = container.Resolve<ICertificateClient>();

            var saved = await certificates.SaveCertificateAsync(site, "ACCC8E000123", "MIIBCgKCAQEA", credentials, default);
            var read = await certificates.GetCertificateAsync(site, "ACCC8E000123", credentials, default);
            // After the delete, reading the same serial gives NotFound.
            var deleted = await certificates.DeleteCertificateAsync(site, "ACCC8E000123", credentials, default);

            Assert.Equal(ResponseStatus.Ok, saved.Status);
            Assert.Equal("MIIBCgKCAQEA", read.Data.PublicKey);
            Assert.Equal(ResponseStatus.Ok, deleted.Status);
            Assert.Equal(ResponseStatus.NotFound, (await certificates.GetCertificateAsync(site, "ACCC8E000123", credentials, default)).Status);
        }

        [Fact]
        public async Task SoapSitesAreAddedReadAndRefusedOnAStaleVersion()
        {
            using var container = WebStandIn.CreateContainer();
            var credentials = await WebStandIn.SignInAsync(container);
            var sites = container.Resolve<SoapSiteClient>();
            var name = "Quay " + Guid.NewGuid().ToString("N");

            var added = await sites.AddSiteAsync(name, new[] { new Camera("ACCC8E000001", "Gate", 1, "10.0.0.5", 80) }, credentials, default);
            var site = await sites.GetSiteAsync(added.Id, credentials, default);
            // One above the stored version, which the replace below must refuse with a
            // FaultException.
            var stale = new Site(added.Id, added.Version + 1, name, Array.Empty<Camera>());

            Assert.Contains(await sites.ListSitesAsync(credentials, default), s => s.Id == added.Id && s.Name == name);
            Assert.Equal("Gate", Assert.Single(site.Cameras).Name);
            await Assert.ThrowsAsync<FaultException>(() => sites.ReplaceSiteAsync(stale, credentials, default));
        }

        [Fact]
        public async Task DynamicDnsRegistersAndResolvesAHostName()
        {
            using var container = WebStandIn.CreateContainer();
            var credentials = await WebStandIn.SignInAsync(container);
            var dns = container.Resolve<IDynamicDnsClient>();
            // The range 0x100000 up to 0xFFFFFE always formats to six hex digits, and a new value
            // each run makes a clash with an earlier registration unlikely.
            var serial = "ACCC8E" + Random.Shared.Next(0x100000, 0xFFFFFF).ToString("X6");

            await dns.RegisterAsync(new[] { new DnsDevice(serial, serial.ToLowerInvariant() + ".example") }, credentials, default);
            var resolved = (await dns.ResolveAsync(new[] { serial }, credentials, default)).Single();

            Assert.Equal(serial.ToLowerInvariant() + ".example", resolved.HostName);
        }

        [Fact]
        public async Task AServersSignalChannelReachesTheClient()
        {
            using var container = WebStandIn.CreateContainer();
            var credentials = await WebStandIn.SignInAsync(container);
            var server = container.Resolve<IServerSignalChannelService>();
            var certificate = container.Resolve<ICertificateService>().CreateExportableSelfSignCertificate(DateTime.UtcNow.AddDays(1));
            // Only stored and read back as a value in this test.
            var channel = new IPEndPoint(IPAddress.Loopback, 40123);

            var turn = await server.GetSignalServerAsync("B8A44F000001", "1.0", "key", credentials, default);
            await server.SetDeviceSignalChannelAsync("B8A44F000001", channel, new[] { "fingerprint" }, "1.0", "key", credentials, default);
            // The serial is written in lower case here and in upper case above, and both are
            // expected to reach the same device's channel.
            var info = await container.Resolve<IDeviceSignalChannelService>()
                                      .GetDeviceSignalChannelAsync(new DeviceSerialNumber("b8a44f000001"), certificate, credentials, default);

            Assert.Equal(WebStandIn.TurnUser, turn.UserName);
            Assert.Equal(channel, info.SignalChannelEndpoint);
            // The device side must see the same signal server that the server side was given.
            Assert.Equal(turn.SignalServerEndpoint, info.SignalServerEndpoint);
        }

        [Fact]
        public async Task UnilServerUserIsCreatedAndSignsInWithItsPassword()
        {
            using var container = WebStandIn.CreateContainer();
            var credentials = await WebStandIn.SignInAsync(container);
            var certificate = container.Resolve<ICertificateService>().CreateExportableSelfSignCertificate(DateTime.UtcNow.AddDays(1));
            var signIn = container.Resolve<IDeviceSignInService>();

            var user = await container.Resolve<IUnilService>().CreateUnilRalnonoServerUserAsync(
                new CreateRalnonoServerUserParameters("B8A44F000002", "server-key", "pass"), certificate, credentials, default);
            var server = await signIn.SignInRalnonoServerAsync(user.UserName, "pass", default);
            var serverCredentials = new TokenCredentials(server.Token, server.Secret, WebStandIn.Client);

            Assert.Equal("unil-b8a44f000002", user.UserName);
            Assert.Equal(WebStandIn.TurnUser, (await container.Resolve<IServerSignalChannelService>()
                .GetSignalServerAsync("B8A44F000002", "1.0", "server-key", serverCredentials, default)).UserName);
            // A wrong password throws TelvonexWebException or a subclass.
            await Assert.ThrowsAnyAsync<TelvonexWebException>(() => signIn.SignInRalnonoServerAsync(user.UserName, "guess", default));
        }

        [Fact]
        public async Task RemoteDataIsSavedAndReadBack()
        {
            using var container = WebStandIn.CreateContainer();
            var credentials = await WebStandIn.SignInAsync(container);
            var storage = container.Resolve<IRemoteStorageService>();

            // No version is passed on this first save; the version returned must match the one
            // read back.
            var version = await storage.SaveRalnonoDataAsync(new RemoteData("{\"layout\":2}", null), credentials, default);
            var data = await storage.GetRalnonoDataAsync(credentials, default);

            Assert.Equal("{\"layout\":2}", data.Data);
            Assert.Equal(version, data.Version);
        }

        [Fact]
        public async Task AnUnknownClientGetsNoTemporaryCredentials()
        {
            using var container = WebStandIn.CreateContainer();
            var endpoint = await container.Resolve<ITelvonexOAuthEndpointsService>().GetTemporaryCredentialsEndpointAsync(default);

            // Built directly rather than from the container; a wrong client secret must make the
            // request fail with some exception.
            await Assert.ThrowsAnyAsync<Exception>(() => new OAuthServiceProvider().Provide()
                .AcquireTemporaryCredentialsAsync(endpoint, new ClientCredentials("test-client", "wrong"), null, default));
        }

        [Fact]
        public void CertificateServiceMakesASelfSignedCertificateWithItsKey()
        {
            using var container = WebStandIn.CreateContainer();
            var end = DateTime.UtcNow.AddDays(30);

            using var certificate = container.Resolve<ICertificateService>().CreateExportableSelfSignCertificate(end);

            Assert.Equal("CN=Telvonex Tests", certificate.Subject);
            Assert.Equal(certificate.Subject, certificate.Issuer);
            Assert.True(certificate.HasPrivateKey);
            // Both sides are formatted to whole seconds in UTC, so sub-second parts and local
            // offsets do not affect the comparison.
            Assert.Equal(end.ToString("yyyy-MM-dd HH:mm:ss"), certificate.NotAfter.ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss"));
        }
    }
}
