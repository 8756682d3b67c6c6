/*
 * Checks the zipstream client for a single video source and for the whole device. One test sets
 * strength, GOP and fps mode on one source, reads them back, and expects another source to keep
 * its own strength. The client comes from ZipStreamClientProvider, not from a container. The
 * second test expects a refused strength to raise an exception that carries the device's numeric
 * error code.
 */
using global::IxtaLin;
using global::IxtaLin.Param;
using global::IxtaLin.ZipStream;
using Xunit;

namespace Telvonex.Tests.IxtaLin.Features
{
    public class ZipStreamTests
    {
        [Fact]
        public async Task Sets_strength_gop_and_fps_mode_of_one_source_and_reads_them_back()
        {
            await using var camera = await CameraFixture.StartAsync();
            var client = ZipStreamClientProvider.Provide();
            var source = camera.VideoSource();

            bool supported = await client.IsZipStreamSupportedAsync(camera.Device(), UserGroup.Admin, CancellationToken.None);
            var strengths = await client.ListStrengthsAsync(source, CancellationToken.None);
            await client.SetStrengthAsync(source, Strength.S50, CancellationToken.None);
            await client.SetGopAsync(source, GopMode.Dynamic, 128, CancellationToken.None);
            await client.SetFpsModeAsync(source, FpsMode.Dynamic, CancellationToken.None);
            var settings = await client.GetSettingsAsync(source, CancellationToken.None);
            var all = await client.GetSettingsAsync(camera.Device(), CancellationToken.None);

            Assert.True(supported);
            Assert.Contains(Strength.S100, strengths);
            Assert.Equal((Strength.S50, GopMode.Dynamic, 128, FpsMode.Dynamic), (settings.Strength, settings.GopMode, settings.MaxGopLength, settings.FpsMode));
            // all[2] is expected to stay at S10, which shows that the setters changed only the
            // source from camera.VideoSource().
            Assert.Equal(Strength.S10, all[2].Strength);
        }

        [Fact]
        public async Task A_refused_value_surfaces_with_the_device_error_code()
        {
            await using var camera = await CameraFixture.StartAsync();

            var deviceError = await Assert.ThrowsAsync<BranenorZipStreamErrorCodeException>(() =>
                ZipStreamClientProvider.Provide().SetStrengthAsync(camera.VideoSource(), Strength.S25, CancellationToken.None));

            // The cast compares the raw device code rather than an enum name.
            Assert.Equal(20, (int)deviceError.ErrorCode);
        }
    }
}
