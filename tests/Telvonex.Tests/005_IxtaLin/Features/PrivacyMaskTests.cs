/*
 * Runs one pixel-based privacy mask through add, list, update and remove against the camera
 * fixture. The client reports outcomes as result objects with IsSuccess and ErrorMessage. A
 * duplicate add is therefore checked as a failed result, not as an exception. Some calls take the
 * video source and others take the device.
 */
using global::IxtaLin.PrivacyMasks;
using global::IxtaLin.PrivacyMasks.Parameters;
using Xunit;

namespace Telvonex.Tests.IxtaLin.Features
{
    public class PrivacyMaskTests
    {
        [Fact]
        public async Task Adds_lists_updates_and_removes_a_pixel_based_mask()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = CameraFixture.Container();
            var client = container.Resolve<IPrivacyMaskClient>();
            var source = camera.VideoSource();
            var square = new[] { new Position(10, 10), new Position(100, 10), new Position(100, 100), new Position(10, 100) };

            var added = await client.AddPrivacyMaskAsync(source, new PixelBasedPrivacyMaskParameter("door", square), CancellationToken.None, new ResolutionParameter(1920, 1080), RotationParameter.Degree0);
            // Adding the same name again, this time without resolution and rotation, must fail
            // with a message containing "exists".
            var duplicate = await client.AddPrivacyMaskAsync(source, new PixelBasedPrivacyMaskParameter("door", square), CancellationToken.None);
            var names = await client.ListPrivacyMasksAsync(camera.Device(), CancellationToken.None);
            // The update keeps three of the four corners and passes 40, which the listing reports
            // as ZoomLowLimit.
            var updated = await client.UpdatePrivacyMaskAsync(source, new PixelBasedPrivacyMaskParameter("door", square.Take(3), 40), CancellationToken.None);
            var listed = (await client.ListPixelBasedPrivacyMasksAsync(source, CancellationToken.None)).Single();
            var removed = await client.RemovePrivacyMaskAsync(camera.Device(), "door", CancellationToken.None);

            Assert.True(added.IsSuccess);
            Assert.False(duplicate.IsSuccess);
            Assert.Contains("exists", duplicate.ErrorMessage);
            Assert.Equal("door", Assert.Single(names).Name);
            Assert.True(updated.IsSuccess);
            Assert.Equal((3, 40), (listed.Position.Count(), listed.ZoomLowLimit));
            Assert.True(removed.IsSuccess);
            // After removal, the name listing taken from the device must be empty again.
            Assert.Empty(await client.ListPrivacyMasksAsync(camera.Device(), CancellationToken.None));
        }
    }
}
