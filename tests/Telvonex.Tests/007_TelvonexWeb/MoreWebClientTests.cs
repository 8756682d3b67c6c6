/*
 * Exercises the Telvonex.Web clients against the backend that WebStandIn.CreateContainer sets up,
 * with a new container in each test. Most tests first call WebStandIn.SignInAsync and pass the
 * returned credentials to every call. Firmware tests seed the backend by writing into
 * WebStandIn.FirmwareDirectory: a file named by a numeric id holds an image, and "<id>.txt" holds
 * a hardware or product name followed by a version. Many tests pair a successful call with one
 * that must throw, such as a wrong secret or password, an unknown id or serial, or a size limit.
 */
using System.Net;
using System.Security.Cryptography.X509Certificates;
using Telvonex.Web;
using Telvonex.Web.Account;
using Telvonex.Web.Cryptography;
using Telvonex.Web.Data;
using Telvonex.Web.DeviceSignalChannel;
using Telvonex.Web.Notifications;
using Telvonex.Web.Rmr;
using Telvonex.Web.Sites.Rest;
using Telvonex.Web.Sites.Rest.NonCameraDevices;
using Telvonex.Web.Unil;
using Xunit;
using FirmwareService = Telvonex.Web.Firmware.IFirmwareService;
using LegacyFirmwareInfo = Telvonex.Web.FirmwareLegacy.FirmwareInfo;
using LegacyFirmwareService = Telvonex.Web.FirmwareLegacy.IFirmwareService;
using RestSiteClient = Telvonex.Web.Sites.Rest.RestSite.ISiteClient;

namespace Telvonex.Tests.Web
{
    public class MoreWebClientTests
    {
        [Fact]
        public async Task UserProfileIsTheSignedInUsers()
        {
            using var container = WebStandIn.CreateContainer();
            // The name given to sign-in shows up as the user's first name and as the local part of
            // the e-mail address, as the asserts expect.
            var credentials = await WebStandIn.SignInAsync(container, "alice");

            var user = await container.Resolve<IUserClient>().GetUserInfoAsync(credentials, default);

            Assert.Equal("alice@example.test", user.Email);
            Assert.Equal("alice", user.FirstName);
        }

        [Fact]
        public async Task ARegisteredServerPublishesItsEventsOnlyWithItsSecret()
        {
            using var container = WebStandIn.CreateContainer();
            var credentials = await WebStandIn.SignInAsync(container);
            var notifications = container.Resolve<INotificationsService>();
            // Next's upper bound is exclusive and its lower bound is 0x100000, so the suffix is
            // always six hex digits. For example, 0x1A2B3C gives the id "B8A44F1A2B3C".
            var server = "B8A44F" + Random.Shared.Next(0x100000, 0xFFFFFF).ToString("X6");

            // The server is registered with the secret "s3cret" for Motion events. A publish
            // carrying that secret must succeed, while the same publish with any other secret must
            // throw TelvonexWebException.
            await notifications.RegisterNotifyingServerAsync(new NotifyingServer(server, "s3cret", "server-key"), new[] { "Motion" }, credentials, default);
            await notifications.PublishEventAsync(new PublishEventRequest("Motion", server, new { zone = 2 }, "s3cret", DateTime.UtcNow), default);

            await Assert.ThrowsAsync<TelvonexWebException>(() =>
                notifications.PublishEventAsync(new PublishEventRequest("Motion", server, new { zone = 2 }, "guess", DateTime.UtcNow), default));
        }

        [Fact]
        public async Task FirmwareIsDownloadedFromTheCdnWithinItsSizeLimit()
        {
            using var container = WebStandIn.CreateContainer();
            // The image is 300,000 random bytes, so the byte-for-byte compare after the download
            // shows that the whole image came through unchanged.
            var image = new byte[300_000];
            Random.Shared.NextBytes(image);
            await File.WriteAllBytesAsync(Path.Combine(WebStandIn.FirmwareDirectory, "4711"), image);
            var firmware = container.Resolve<FirmwareService>();
            // Initialize sets the key and the base address that later calls use. The list test
            // below shows that initializing again with another address changes what the service
            // reaches.
            firmware.Initialize("api-key", "https://firmware.example/api");

            using var downloaded = new MemoryStream();
            await firmware.DownloadAsync(4711, downloaded, null, default);

            Assert.Equal(image, downloaded.ToArray());
            // With maxSize 1000, the same 300,000-byte image exceeds the limit, so the download
            // fails with ServerErrorException instead of writing a partial image.
            await Assert.ThrowsAsync<ServerErrorException>(() => firmware.DownloadAsync(4711, new MemoryStream(), null, default, maxSize: 1000));
        }

        [Fact]
        public async Task FirmwareApiListsTheFirmwareOfTheAskedHardware()
        {
            using var container = WebStandIn.CreateContainer();
            // Ids 4801 and 4802 share the hardware HW-A with different versions, and 4803 is the
            // only HW-B entry.
            await File.WriteAllTextAsync(Path.Combine(WebStandIn.FirmwareDirectory, "4801.txt"), "HW-A 1.0.0");
            await File.WriteAllTextAsync(Path.Combine(WebStandIn.FirmwareDirectory, "4802.txt"), "HW-A 1.1.0");
            await File.WriteAllTextAsync(Path.Combine(WebStandIn.FirmwareDirectory, "4803.txt"), "HW-B 2.0.0");
            var firmware = container.Resolve<FirmwareService>();
            firmware.Initialize("api-key", "https://firmware.example/firmwares");

            var listed = await firmware.GetFirmwaresAsync(new[] { "HW-A", "HW-B" }, default);

            Assert.Equal(new[] { 4801, 4802, 4803 }, listed.Select(f => f.Id));
            // Within HW-A only 4802 at 1.1.0 is marked latest, not 4801 at 1.0.0. The single HW-B
            // firmware, 4803, is the latest of its own hardware.
            Assert.Equal(new[] { false, true, true }, listed.Select(f => f.IsLatest));
            // Hardware with no firmware files gives an empty list, not an error.
            Assert.Empty(await firmware.GetFirmwaresAsync(new[] { "HW-NONE" }, default));

            // An error status with an empty body is a failure, not an empty list.
            firmware.Initialize("api-key", "https://firmware.example/no-such-list");
            await Assert.ThrowsAsync<HttpRequestException>(() => firmware.GetFirmwaresAsync(new[] { "HW-A" }, default));
        }

        [Fact]
        public async Task LegacyFirmwareIsListedAndDownloadedWithOAuth()
        {
            using var container = WebStandIn.CreateContainer();
            var credentials = await WebStandIn.SignInAsync(container);
            // The image file 4901 holds three bytes, and its .txt ties it to product P1465-LE at
            // 9.80.1. Listing that product therefore yields one product whose single firmware
            // entry is then downloaded.
            await File.WriteAllBytesAsync(Path.Combine(WebStandIn.FirmwareDirectory, "4901"), new byte[] { 1, 2, 3 });
            await File.WriteAllTextAsync(Path.Combine(WebStandIn.FirmwareDirectory, "4901.txt"), "P1465-LE 9.80.1");
            var firmware = container.Resolve<LegacyFirmwareService>();

            var product = Assert.Single(await firmware.GetProductsAsync(credentials, new[] { "P1465-LE" }, default));
            // The stream is cast to MemoryStream to compare its bytes; the cast throws if the
            // service returns any other stream type.
            using var image = (MemoryStream)await firmware.DownloadFirmwareAsync(credentials, product.FirmwareList.Single(), default);

            Assert.Equal(new byte[] { 1, 2, 3 }, image.ToArray());
            // No file exists for id 4999, so downloading that path must fail with
            // TelvonexWebException.
            await Assert.ThrowsAsync<TelvonexWebException>(() => firmware.DownloadFirmwareAsync(credentials, new LegacyFirmwareInfo("1.0", "/firmwares/4999"), default));
        }

        [Fact]
        public async Task LegacyFirmwareIsListedByTheThinWizardForAKnownUser()
        {
            using var container = WebStandIn.CreateContainer();
            var credentials = await WebStandIn.SignInAsync(container);
            // A self-signed certificate valid for one day is needed to create the server user.
            // That user then lists products with a plain NetworkCredential of its user name and
            // password, not with the OAuth credentials.
            var certificate = container.Resolve<ICertificateService>().CreateExportableSelfSignCertificate(DateTime.UtcNow.AddDays(1));
            var user = await container.Resolve<IUnilService>().CreateUnilRalnonoServerUserAsync(
                new CreateRalnonoServerUserParameters("B8A44F000005", "server-key", "pass"), certificate, credentials, default);
            await File.WriteAllTextAsync(Path.Combine(WebStandIn.FirmwareDirectory, "4902.txt"), "M3106-L 10.2.0");
            var firmware = container.Resolve<LegacyFirmwareService>();

            var products = await firmware.GetAllProductsAsync(new NetworkCredential(user.UserName, "pass"), default);

            Assert.Contains(products, p => p.Name == "M3106-L");
            // ThrowsAnyAsync accepts TelvonexWebException or any type derived from it when the
            // wrong password is given.
            await Assert.ThrowsAnyAsync<TelvonexWebException>(() => firmware.GetAllProductsAsync(new NetworkCredential(user.UserName, "guess"), default));
        }

        [Fact]
        public async Task NonCameraDevicesAreSavedListedAndDeletedOnASite()
        {
            using var container = WebStandIn.CreateContainer();
            var credentials = await WebStandIn.SignInAsync(container);
            // The site name carries a fresh GUID, and the id of the saved site keys every device
            // call below.
            var site = (await container.Resolve<RestSiteClient>().SaveSiteAsync("Dock " + Guid.NewGuid().ToString("N"), credentials, default)).Data.Id;
            var devices = container.Resolve<INonCameraDeviceClient>();

            foreach (var serial in new[] { "ACCC8E000201", "ACCC8E000202" })
            {
                var device = new SaveNonCameraDeviceDto { SerialNumber = serial, ProductAddress = "10.0.0.9", HttpPort = 80, DeviceType = "Speaker", Name = "Horn " + serial };
                Assert.Equal(ResponseStatus.Ok, (await devices.SaveNonCameraDeviceAsync(site, device, credentials, default)).Status);
            }

            var listed = await devices.GetDevicesAsync(site, credentials, default);
            var deleted = await devices.DeleteNonCameraDeviceAsync(site, "ACCC8E000201", credentials, default);

            // Order() sorts the listed names, so the assert does not depend on the order the
            // service returns them in.
            Assert.Equal(new[] { "Horn ACCC8E000201", "Horn ACCC8E000202" }, listed.Data.Select(d => d.Name).Order());
            Assert.Equal(ResponseStatus.Ok, deleted.Status);
            // A device that was deleted comes back as a NotFound status in the response rather
            // than as an exception, while the other device is still there.
            Assert.Equal(ResponseStatus.NotFound, (await devices.GetNonCameraDeviceAsync(site, "ACCC8E000201", credentials, default)).Status);
            Assert.Equal("Speaker", (await devices.GetNonCameraDeviceAsync(site, "ACCC8E000202", credentials, default)).Data.DeviceType);
        }

        [Fact]
        public async Task SaltIsHandedOutWithoutCredentials()
        {
            using var container = WebStandIn.CreateContainer();

            var salt = await container.Resolve<ISaltService>().GetSaltAsync(default);

            // No credentials are passed, and only a non-blank value is checked, not its contents.
            Assert.False(string.IsNullOrWhiteSpace(salt.Value));
        }

        [Fact]
        public async Task CloudCertificateIsMadeForTheSignedInUser()
        {
            using var container = WebStandIn.CreateContainer();
            var credentials = await WebStandIn.SignInAsync(container, "carol");

            var created = await container.Resolve<ICloudCertificateService>().CreateCertificateAsync(credentials, default);
            // The certificate arrives as base64-encoded PKCS#12 and is loaded with a null
            // password. It must carry the private key, and its subject must be CN= followed by the
            // signed-in user name.
            using var certificate = X509CertificateLoader.LoadPkcs12(Convert.FromBase64String(created.Certificate), null);

            Assert.Equal("CN=carol", certificate.Subject);
            Assert.True(certificate.HasPrivateKey);
        }

        [Fact]
        public async Task AcapVersionIsTheOneTheDeviceRegisteredItsChannelWith()
        {
            using var container = WebStandIn.CreateContainer();
            var credentials = await WebStandIn.SignInAsync(container);
            var certificate = container.Resolve<ICertificateService>().CreateExportableSelfSignCertificate(DateTime.UtcNow.AddDays(1));
            // Registers a signal channel for the serial with ACAP version "2.1". The lookup below
            // asks for the same serial in lower case and must still find it, returning a Version
            // of 2.1.
            await container.Resolve<IServerSignalChannelService>().SetDeviceSignalChannelAsync(
                "B8A44F000006", new IPEndPoint(IPAddress.Loopback, 40124), new[] { "fingerprint" }, "2.1", "key", credentials, default);
            var versions = container.Resolve<IRemoteAccessAcapVersionService>();

            var version = await versions.GetVersionAsync(new DeviceSerialNumber("b8a44f000006"), certificate, credentials, default);

            Assert.Equal(new Version(2, 1), version);
            // A serial that never registered a channel must fail instead of returning a default
            // version.
            await Assert.ThrowsAnyAsync<TelvonexWebException>(() => versions.GetVersionAsync(new DeviceSerialNumber("B8A44F000999"), certificate, credentials, default));
        }

        [Fact]
        public async Task RmrReportsAddUpInTheUsersUnpaidStatus()
        {
            using var container = WebStandIn.CreateContainer();
            // The user name carries a fresh GUID, so the totals checked below hold only this
            // test's reports.
            var credentials = await WebStandIn.SignInAsync(container, "rmr-" + Guid.NewGuid().ToString("N"));
            var rmr = container.Resolve<IRmrService>();

            await rmr.ReportAsync(new RmrReport("session-1", "B8A44F000007", 10, "TCP", 1000), credentials, default);
            await rmr.ReportAsync(new RmrReport("session-1", "B8A44F000007", 5, "TCP", 500), credentials, default);
            var status = await rmr.GetRmrStatusAsync(credentials, default);

            // Two reports from one session add up to 1000 + 500 = 1500 relay bytes, and relay
            // traffic is then not allowed.
            Assert.Equal(1500, status.TotalRelayBytesStreamed);
            Assert.False(status.AllowRelayTraffic);
        }

        [Fact]
        public async Task RmrStatusReadsARelayByteCountAboveTwoGigabytes()
        {
            using var container = WebStandIn.CreateContainer();
            var credentials = await WebStandIn.SignInAsync(container, "rmr-" + Guid.NewGuid().ToString("N"));
            var rmr = container.Resolve<IRmrService>();

            await rmr.ReportAsync(new RmrReport("session-1", "B8A44F000007", 3600, "TCP", 1500000000), credentials, default);
            await rmr.ReportAsync(new RmrReport("session-1", "B8A44F000007", 3600, "TCP", 1500000000), credentials, default);
            var status = await rmr.GetRmrStatusAsync(credentials, default);

            // Two reports of 1,500,000,000 bytes add up to 3,000,000,000, which is above
            // int.MaxValue (2,147,483,647). The total and the overage must therefore be carried as
            // long throughout, and here the overage equals the whole total.
            Assert.Equal(3000000000L, status.TotalRelayBytesStreamed);
            Assert.Equal(3000000000L, status.RelayBytesOverage);
        }
    }
}
