using global::IxtaLin;
using global::IxtaLin.NetworkStorage;
using Xunit;

namespace Telvonex.Tests.IxtaLin.Features
{
    public class MediaPushTests
    {
        [Fact]
        public async Task Creates_activates_lists_and_deletes_an_external_trigger()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = CameraFixture.Container();
            var client = container.Resolve<IMediaPushActionClient>();
            var device = camera.Device();

            var created = await client.CreateExternalTriggerAsync(device, new CreateExternalTriggerRequest("Door opened", true), CancellationToken.None);
            await client.ActivateExternalTriggerAsync(device, new ActivateExternalTriggerRequest(created.TriggerId), CancellationToken.None);
            var trigger = (await client.GetExternalTriggersAsync(device, CancellationToken.None)).Items.Single();
            var twice = await Assert.ThrowsAsync<BranenorProtocolException>(() => client.ActivateExternalTriggerAsync(device, new ActivateExternalTriggerRequest(created.TriggerId), CancellationToken.None));
            await client.DeleteExternalTriggerAsync(device, new DeleteExternalTriggerRequest(created.TriggerId), CancellationToken.None);

            Assert.Equal((created.TriggerId, "Door opened", true), (trigger.TriggerId, trigger.Description, trigger.Activated));
            Assert.Contains("ActivateTrigger", twice.Message);
            Assert.Empty((await client.GetExternalTriggersAsync(device, CancellationToken.None)).Items);
            await Assert.ThrowsAsync<BranenorProtocolException>(() => client.DeleteExternalTriggerAsync(device, new DeleteExternalTriggerRequest(created.TriggerId), CancellationToken.None));
        }
    }
}
