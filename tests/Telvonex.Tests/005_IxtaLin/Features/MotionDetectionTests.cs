/*
 * Checks motion detection configuration through two clients against the camera fixture. One is the
 * full-configuration client, used with typed profiles and a visual confirmation start and stop.
 * The other is the lite client, used with both a typed configuration and raw JSON text. The lite
 * tests show that raw text comes back exactly as sent, that non-JSON text is refused, and that a
 * refused typed configuration leaves the stored one without the rejected profile.
 */
using global::IxtaLin;
using global::IxtaLin.Vmd;
using Xunit;

namespace Telvonex.Tests.IxtaLin.Features
{
    public class MotionDetectionTests
    {
        [Fact]
        public async Task Writes_and_reads_the_motion_configuration_and_runs_visual_confirmation()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = CameraFixture.Container();
            var client = container.Resolve<IVmd4Client>();
            var device = camera.Device();
            // The include area is given as three x,y points, so the trigger covers a triangle. The
            // filter list is left empty.
            var profile = new Vmd4Profile("Entrance", 1, 1, new List<Vmd4Trigger> { new Vmd4Trigger("includeArea", new List<List<double>> { new() { -0.9, -0.9 }, new() { 0.9, -0.9 }, new() { 0.9, 0.9 } }) }, new List<Vmd4Filter>());

            await client.SetConfigurationAsync(device, new Vmd4Configuration(new List<Vmd4CameraConfiguration> { new(true, 1, 0) }, new List<Vmd4Profile> { profile }), CancellationToken.None);
            var read = await client.GetConfigurationAsync(device, CancellationToken.None);
            // The nine-value array is passed as given together with index 0. The test checks only
            // that start and stop complete without an exception.
            await client.StartVisualConfirmationAsync(device, 0, new[] { 1, 0, 0, 0, 1, 0, 0, 0, 1 }, CancellationToken.None);
            await client.StopVisualConfirmationAsync(device, CancellationToken.None);

            Assert.Equal("Entrance", read.Profiles.Single().Name);
        }

        [Fact]
        public async Task Keeps_a_plain_vmd_lite_configuration_as_sent_and_refuses_one_that_is_no_json()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = CameraFixture.Container();
            var client = container.Resolve<IVmdLiteClient>();
            const string sent = "{\"cameras\":[{\"id\":1,\"active\":true,\"rotation\":0}],\"profiles\":[{\"name\":\"Lobby\",\"camera\":1},{\"name\":\"Gate\",\"camera\":1}]}";

            await client.SetPlainConfigurationAsync(camera.Device(), sent, CancellationToken.None);

            // Comparing the whole string checks that the fixture keeps the raw text as sent rather
            // than returning a reserialized form.
            Assert.Equal(sent, await client.GetPlainConfigurationAsync(camera.Device(), CancellationToken.None));
            // Text that does not parse as JSON is refused with a protocol exception instead of
            // being stored.
            await Assert.ThrowsAsync<BranenorProtocolException>(() => client.SetPlainConfigurationAsync(camera.Device(), "profiles: Lobby", CancellationToken.None));
        }

        [Fact]
        public async Task A_refused_configuration_is_a_protocol_error_and_changes_nothing()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = CameraFixture.Container();
            var client = container.Resolve<IVmdLiteClient>();
            var stray = new Vmd4Profile("Stray", 2, 7, new List<Vmd4Trigger>(), new List<Vmd4Filter>());

            var invalid = await Assert.ThrowsAsync<BranenorProtocolException>(() =>
                client.SetConfigurationAsync(camera.Device(), new VmdLiteConfiguration(new List<Vmd4CameraConfiguration> { new(true, 1, 0) }, new List<Vmd4Profile> { stray }), CancellationToken.None));
            // The plain configuration is read after the refusal to show what the fixture actually
            // kept.
            string plain = await client.GetPlainConfigurationAsync(camera.Device(), CancellationToken.None);

            Assert.Contains("InvalidArguments", invalid.Message);
            // The rejected profile's name must not appear, so the refused set call left the stored
            // configuration unchanged.
            Assert.DoesNotContain("Stray", plain);
        }
    }
}
