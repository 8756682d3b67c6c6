/*
 * Lists the on-screen controls, sets the one range parameter of the single wiper feature and
 * triggers it, then checks the reply and the server's run counter. A second test checks that a
 * string parameter is written as one valid JSON property.
 */
using global::IxtaLin;
using global::IxtaLin.OnScreenControls;
using Telvonex.Stubs.Camera;
using Xunit;

namespace Telvonex.Tests.IxtaLin.Features
{
    public class OnScreenControlsTests
    {
        [Fact]
        public async Task Lists_a_control_and_triggers_it_with_its_parameter()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = CameraFixture.Container();
            var client = container.Resolve<IOnScreenControlsClient>();
            var device = camera.Device();

            var group = Assert.Single(await client.GetOnScreenControlsAsync(device, CancellationToken.None));
            var wiper = Assert.Single(group.Features);
            var speed = Assert.IsType<RangeParameter>(Assert.Single(wiper.Parameters));
            // The value 3 set here is what the server echoes back in running at 3.
            speed.SelectedValue = 3;
            var response = await client.TriggerOnScreenControlAsync(device, wiper, CancellationToken.None);

            Assert.Equal(("en", "Wiper"), (group.Language, wiper.NiceName));
            Assert.Equal(("running at 3", ResponseVmsHint.Display), (response.Value, response.ResponseVmsHint));
            Assert.Equal(1, camera.Server.State.Feature<FeatureControlState>().WiperRuns);
            wiper.Parameters.Clear();
            // With its parameter list emptied, the same feature can no longer be triggered.
            await Assert.ThrowsAsync<BranenorException>(() => client.TriggerOnScreenControlAsync(device, wiper, CancellationToken.None));
        }

        [Fact]
        public void A_string_parameter_with_quotes_backslashes_and_line_breaks_stays_one_json_value()
        {
            const string text = "Gate \"3\"\tC:\\in\nline 2";
            var parameter = new StringParameter { JsonKey = "text", SelectedValue = text };

            // GetJsonParameterValue yields a single key and value, so wrapping it in braces must
            // parse as one object whose text value equals the original, quotes, backslashes and
            // line breaks included.
            using var json = System.Text.Json.JsonDocument.Parse("{" + parameter.GetJsonParameterValue() + "}");

            Assert.Equal(text, json.RootElement.GetProperty("text").GetString());
        }
    }
}
