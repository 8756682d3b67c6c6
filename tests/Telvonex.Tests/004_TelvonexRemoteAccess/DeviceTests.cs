using Telvonex.RemoteAccess.Backup;
using Telvonex.RemoteAccess.Connection;
using Telvonex.RemoteAccess.ServerSide;
using Telvonex.Tests.Web;
using Telvonex.Web.Cryptography;
using Xunit;

namespace Telvonex.Tests.RemoteAccess
{
    [Collection(RemoteAccessCollection.Name)]
    public class DeviceTests
    {
        [Fact]
        public async Task BackupRequestReachesTheDeviceThroughTheRelay()
        {
            // Next's upper bound is exclusive, so the suffix is always six hex digits (0x100000 to
            // 0xFFFFFE) and the serial twelve characters.
            var serial = "ACCC8E" + Random.Shared.Next(0x100000, 0xFFFFFF).ToString("X6");
            var host = new RemoteAccessHost.Host();
            using var container = RemoteAccessHost.CreateContainer(host);
            var token = await WebStandIn.SignInAsync(container);
            var certificates = container.Resolve<ICertificateService>();
            using var deviceCertificate = certificates.CreateExportableSelfSignCertificate(DateTime.UtcNow.AddDays(1));
            using var clientCertificate = certificates.CreateExportableSelfSignCertificate(DateTime.UtcNow.AddDays(1));
            host.Credentials = new WebServiceCredentials(clientCertificate, token);
            host.DeviceFingerprint = deviceCertificate.GetCertHashString();
            // Each side is told the other's certificate by hash: the device gets the client's
            // fingerprint, the host reports the device's.
            using var device = await DeviceStandIn.StartAsync(container, serial, deviceCertificate, clientCertificate.GetCertHashString(), token, new byte[] { 0x00, 0x08 });

            Assert.True(await container.Resolve<IRemoteAccessBackupService>().BackupRequestAsync(serial, default));
        }

        [Fact]
        public async Task BackupIsFalseForADeviceWithoutASignalChannel()
        {
            using var container = RemoteAccessHost.CreateContainer();
            var token = await WebStandIn.SignInAsync(container);
            using var certificate = container.Resolve<ICertificateService>().CreateExportableSelfSignCertificate(DateTime.UtcNow.AddDays(1));
            // This host has credentials but no device fingerprint. Its serial ends in 0FFFFF,
            // below the random range, so it never matches a serial another test started.
            using var unknown = RemoteAccessHost.CreateContainer(new RemoteAccessHost.Host { Credentials = new WebServiceCredentials(certificate, token) });

            Assert.False(await unknown.Resolve<IRemoteAccessBackupService>().BackupRequestAsync("ACCC8E0FFFFF", default));
        }

        [Fact]
        public async Task InitialSetupCreatesTheServersUnilUser()
        {
            using var container = RemoteAccessHost.CreateContainer();
            var token = await WebStandIn.SignInAsync(container);
            using var certificate = container.Resolve<ICertificateService>().CreateExportableSelfSignCertificate(DateTime.UtcNow.AddDays(1));

            var user = await container.Resolve<IInitialOneSetupService>().SetupAsync("B8A44F00AB01", "password", "server-key", certificate, token, default);

            // The user name is "unil-" plus the serial in lower case: B8A44F00AB01 becomes
            // unil-b8a44f00ab01.
            Assert.Equal("unil-b8a44f00ab01", user.UserName);
        }
    }
}
