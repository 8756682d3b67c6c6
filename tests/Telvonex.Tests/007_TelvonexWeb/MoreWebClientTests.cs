using Telvonex.Web;
using Telvonex.Web.Account;
using Telvonex.Web.Notifications;
using Xunit;
using FirmwareService = Telvonex.Web.Firmware.IFirmwareService;

namespace Telvonex.Tests.Web
{
    public class MoreWebClientTests
    {
        [Fact]
        public async Task UserProfileIsTheSignedInUsers()
        {
            using var container = WebStandIn.CreateContainer();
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
            var server = "B8A44F" + Random.Shared.Next(0x100000, 0xFFFFFF).ToString("X6");

            await notifications.RegisterNotifyingServerAsync(new NotifyingServer(server, "s3cret", "server-key"), new[] { "Motion" }, credentials, default);
            await notifications.PublishEventAsync(new PublishEventRequest("Motion", server, new { zone = 2 }, "s3cret", DateTime.UtcNow), default);

            await Assert.ThrowsAsync<TelvonexWebException>(() =>
                notifications.PublishEventAsync(new PublishEventRequest("Motion", server, new { zone = 2 }, "guess", DateTime.UtcNow), default));
        }

        [Fact]
        public async Task FirmwareIsDownloadedFromTheCdnWithinItsSizeLimit()
        {
            using var container = WebStandIn.CreateContainer();
            var image = new byte[300_000];
            Random.Shared.NextBytes(image);
            await File.WriteAllBytesAsync(Path.Combine(WebStandIn.FirmwareDirectory, "4711"), image);
            var firmware = container.Resolve<FirmwareService>();
            firmware.Initialize("api-key", "https://firmware.example/api");

            using var downloaded = new MemoryStream();
            await firmware.DownloadAsync(4711, downloaded, null, default);

            Assert.Equal(image, downloaded.ToArray());
            await Assert.ThrowsAsync<ServerErrorException>(() => firmware.DownloadAsync(4711, new MemoryStream(), null, default, maxSize: 1000));
        }
    }
}
