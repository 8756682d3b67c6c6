/*
 * Drives the media push action client through full lifecycles against a freshly started camera
 * fixture. The first test walks one external trigger through create, activate, list and delete. It
 * also checks that a second activation and a second delete both fail with a protocol exception.
 * The second test builds two triggers, a push target and a push action linking them, then updates
 * the target and the action. It checks that each listing reports the links from both sides before
 * the action and the target are deleted.
 */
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
            // Activating a trigger that is already active must fail. The message is later checked
            // for the operation name, which ties the error to the activation call.
            var twice = await Assert.ThrowsAsync<BranenorProtocolException>(() => client.ActivateExternalTriggerAsync(device, new ActivateExternalTriggerRequest(created.TriggerId), CancellationToken.None));
            await client.DeleteExternalTriggerAsync(device, new DeleteExternalTriggerRequest(created.TriggerId), CancellationToken.None);

            Assert.Equal((created.TriggerId, "Door opened", true), (trigger.TriggerId, trigger.Description, trigger.Activated));
            Assert.Contains("ActivateTrigger", twice.Message);
            Assert.Empty((await client.GetExternalTriggersAsync(device, CancellationToken.None)).Items);
            // The trigger list was shown empty just above, so deleting the same id again must
            // fail.
            await Assert.ThrowsAsync<BranenorProtocolException>(() => client.DeleteExternalTriggerAsync(device, new DeleteExternalTriggerRequest(created.TriggerId), CancellationToken.None));
        }

        [Fact]
        public async Task Creates_updates_lists_and_deletes_push_targets_and_actions()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = CameraFixture.Container();
            var client = container.Resolve<IMediaPushActionClient>();
            var device = camera.Device();

            var door = (await client.CreateExternalTriggerAsync(device, new CreateExternalTriggerRequest("Door opened", true), CancellationToken.None)).TriggerId;
            var gate = (await client.CreateExternalTriggerAsync(device, new CreateExternalTriggerRequest("Gate opened", true), CancellationToken.None)).TriggerId;
            var target = (await client.CreatePushTargetAsync(device, new CreatePushTargetRequest("Archive", "nas://nas.example/push"), CancellationToken.None)).TargetId;
            await client.UpdatePushTargetAsync(device, new UpdatePushTargetRequest(target, "Archive B"), CancellationToken.None);
            // The action is tied to both triggers and to the target. This is what makes the target
            // and each trigger report this action among their associated actions in the listings
            // below.
            var action = (await client.CreatePushActionAsync(device, new CreatePushActionRequest("Push clip", "video", "resolution=1280x720", new[] { door, gate }, target), CancellationToken.None)).ActionId;
            await client.UpdatePushActionAsync(device, new UpdatePushActionRequest(action, enabled: true, postBufferLength: 5), CancellationToken.None);
            // The listings are taken before any deletion so they still show the links made above.
            // Single also checks that exactly one target and one action exist.
            var listedTarget = (await client.GetPushTargetsAsync(device, CancellationToken.None)).Items.Single();
            var listedAction = (await client.GetPushActionsAsync(device, CancellationToken.None)).Items.Single();
            var triggers = (await client.GetExternalTriggersAsync(device, CancellationToken.None)).Items;
            // The action is deleted before its target. Afterwards the test checks only that the
            // action list is empty and that a second target delete reports the id as not found.
            await client.DeletePushActionAsync(device, new DeletePushActionRequest(action), CancellationToken.None);
            await client.DeletePushTargetAsync(device, new DeletePushTargetRequest(target), CancellationToken.None);

            Assert.Equal(("Archive B", "nas://nas.example/push", action), (listedTarget.Description, listedTarget.Destination, listedTarget.AssociatedActions.Single()));
            Assert.Equal(("Push clip", target, true, 5), (listedAction.Description, listedAction.TargetId, listedAction.Enabled, listedAction.PostBufferLength));
            Assert.Equal(new[] { door, gate }, listedAction.TriggerIds);
            // Every trigger, not just the first, must list exactly this one action.
            Assert.All(triggers, t => Assert.Equal(action, t.AssociatedActions.Single()));
            Assert.Empty((await client.GetPushActionsAsync(device, CancellationToken.None)).Items);
            var missing = await Assert.ThrowsAsync<BranenorProtocolException>(() => client.DeletePushTargetAsync(device, new DeletePushTargetRequest(target), CancellationToken.None));
            Assert.Contains("TargetIdNotFound", missing.Message);
        }
    }
}
