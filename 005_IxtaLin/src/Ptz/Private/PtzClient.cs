using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using IxtaLin.Cgi;

namespace IxtaLin.Ptz.Private
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Code is pretty readable despite what analysis tools think.")]
    internal class PtzClient : IPtzClient
    {
        #region Fields

        private readonly ICgiClient cgiClient;
        private readonly IRequestBuilder requestBuilder;
        private readonly IResponseParser responseParser;

        #endregion

        #region Constructors
        public PtzClient(Func<System.Text.Encoding, ICgiClient> cgiClientProvider, IRequestBuilder requestBuilder, IResponseParser responseParser, System.Text.Encoding encoding = null)
        {
            // The encoding, which may be null, is passed to the provider unchanged; the client is
            // created once and reused for every call.
            cgiClient = cgiClientProvider(encoding);
            this.requestBuilder = requestBuilder;
            this.responseParser = responseParser;
        }

        #endregion

        #region IPtzClient implementation

        /// <inheritdoc />
        /// <summary>
        /// Obtains the PTZ capabilities of a device.
        /// </summary>
        /// <param name="device">The device to obtain capabilities from.</param>
        /// <param name="ct">The CancellationToken.</param>
        /// <returns>The PTZ capabilities of a device.</returns>
        /// <exception cref="BranenorProtocolException">If there are protocol errors between the client and the device.</exception>
        /// <exception cref="BranenorParseException">If the response from the device does not meet the standard.</exception>
        public async Task<PtzCapabilities> GetPtzCapabilitiesAsync(BranenorVideoSource device, CancellationToken ct)
        {
            device.RequiresNotNull();

            var cgiParameters = requestBuilder.MakeInfoParameters(device);
            try
            {
                // The response is parsed before returning, so malformed content raises a parse
                // exception that is not caught by the fallback below.
                var response = await cgiClient.GetStringAsync(device, "telvonex-cgi/com/ptz.cgi", cgiParameters, true, ct);
                return responseParser.ParseGetPtzCapabilitiesCommand(response);
            }
            catch (BranenorProtocolException exception)
            {
                // A missing ptz.cgi (HTTP 404) or a reply body starting with "Error:" means the
                // camera has no PTZ support, so report all-false capabilities instead of failing;
                // any other protocol error is rethrown unchanged.
                if (IsCgiNotFound(exception) || await LacksPtzSupportAsync(exception).ConfigureAwait(false))
                    return new PtzCapabilities(false, false, false);
                throw;
            }
        }

        /// <inheritdoc />
        /// <summary>
        /// Obtains the extended PTZ capabilities of a device.
        /// </summary>
        /// <param name="device">The device to obtain capabilities from.</param>
        /// <param name="ct">The CancellationToken.</param>
        /// <returns>The extended PTZ capabilities of a device.</returns>
        /// <exception cref="BranenorProtocolException">If there are protocol errors between the client and the device.</exception>
        /// <exception cref="BranenorParseException">If the response from the device does not meet the standard.</exception>
        public async Task<PtzExtendedCapabilities> GetExtendedPtzCapabilitiesAsync(BranenorVideoSource device, CancellationToken ct)
        {
            device.RequiresNotNull();

            var cgiParameters = requestBuilder.MakeExtendedInfoParameters(device);
            try
            {
                // This query is posted rather than sent as a GET, unlike the other ptz.cgi calls,
                // while the error handling matches them.
                var response = await cgiClient.PostStringAsync(device, "telvonex-cgi/com/ptz.cgi", cgiParameters, true, ct);
                return responseParser.ParseGetExtendedPtzCapabilitiesCommand(response);
            }
            catch (BranenorProtocolException exception)
            {
                // Same fallback as the basic capability query: no cgi or an "Error:" reply gives
                // four false flags, everything else propagates.
                if (IsCgiNotFound(exception) || await LacksPtzSupportAsync(exception).ConfigureAwait(false))
                    return new PtzExtendedCapabilities(false, false, false, false);
                throw;
            }
        }

        /// <inheritdoc />
        /// <summary>
        /// Obtains the PTZ position of a device.
        /// </summary>
        /// <param name="device">The device to obtain the position from.</param>
        /// <param name="ct">The CancellationToken.</param>
        /// <returns>The PTZ position of a device (null if the device lacks PTZ support).</returns>
        /// <exception cref="BranenorProtocolException">If there are protocol errors between the client and the device.</exception>
        /// <exception cref="BranenorParseException">If the response from the device does not meet the standard.</exception>
        public async Task<PtzPosition> GetPtzPositionAsync(BranenorVideoSource device, CancellationToken ct)
        {
            device.RequiresNotNull();

            var cgiParameters = requestBuilder.MakePositionParameters(device);
            try
            {
                var response = await cgiClient.GetStringAsync(device, "telvonex-cgi/com/ptz.cgi", cgiParameters, true, ct);
                return responseParser.ParseGetPositionCommand(response);
            }
            catch (BranenorProtocolException exception)
            {
                // A camera without PTZ support has no position, so null is returned here rather
                // than an exception; callers must handle null.
                if (IsCgiNotFound(exception) || await LacksPtzSupportAsync(exception).ConfigureAwait(false))
                    return null;
                throw;
            }
        }

        /// <inheritdoc />
        /// <summary>
        /// Moves the camera.
        /// </summary>
        /// <param name="device">The device to move the camera of.</param>
        /// <param name="direction">The direction to move in.</param>
        /// <param name="ct">The CancellationToken.</param>
        public async Task MoveAsync(BranenorVideoSource device, PtzDirection direction, CancellationToken ct)
        {
            device.RequiresNotNull();

            var cgiParameters = requestBuilder.MakeMoveParameters(device, direction);
            // Commands that return nothing still await the reply so that protocol errors reach the
            // caller; none of them apply the no-support fallback.
            await cgiClient.GetStringAsync(device, "telvonex-cgi/com/ptz.cgi", cgiParameters, true, ct).ConfigureAwait(false);
        }

        /// <inheritdoc />
        /// <summary>
        /// Zooms the camera by a number of steps.
        /// </summary>
        /// <param name="device">The device to zoom.</param>
        /// <param name="steps">
        /// The amount of steps to zoom. A positive value zooms in and a negative zooms out.
        /// </param>
        /// <param name="ct">The CancellationToken.</param>
        public async Task ZoomAsync(BranenorVideoSource device, int steps, CancellationToken ct)
        {
            device.RequiresNotNull();

            var cgiParameters = requestBuilder.MakeZoomParameters(device, steps);
            await cgiClient.GetStringAsync(device, "telvonex-cgi/com/ptz.cgi", cgiParameters, true, ct).ConfigureAwait(false);
        }

        /// <inheritdoc />
        /// <summary>
        /// Zooms to a specified area on a device.
        /// </summary>
        /// <param name="device">The device to zoom on.</param>
        /// <param name="zoomArea">The zoom area.</param>
        /// <param name="ct">The CancellationToken.</param>
        public async Task ZoomToAreaAsync(BranenorVideoSource device, PtzZoomArea zoomArea, CancellationToken ct)
        {
            device.RequiresNotNull();

            var cgiParameters = requestBuilder.MakeZoomToAreaParameters(device, zoomArea);
            await cgiClient.GetStringAsync(device, "telvonex-cgi/com/ptz.cgi", cgiParameters, true, ct).ConfigureAwait(false);
        }

        /// <inheritdoc />
        /// <summary>
        /// Centers the device at the current positon, snapshot of the device.
        /// </summary>
        /// <param name="device">The device to use for centering.</param>
        /// <param name="centerCoordinates">The coordinates to center on.</param>
        /// <param name="ct">The CancellationToken.</param>
        public async Task CenterAsync(BranenorVideoSource device, PtzCenterCoordinates centerCoordinates, CancellationToken ct)
        {
            device.RequiresNotNull();
            // The overload taking Point and Size always builds a non-null coordinate object, so
            // this check only affects direct callers.
            centerCoordinates.RequiresNotNull(nameof(centerCoordinates));

            var cgiParameters = requestBuilder.MakeCenterParameters(device, centerCoordinates);
            await cgiClient.GetStringAsync(device, "telvonex-cgi/com/ptz.cgi", cgiParameters, true, ct).ConfigureAwait(false);
        }

        /// <inheritdoc />
        /// <summary>
        /// Centers the device at the current positon, snapshot of the device.
        /// </summary>
        /// <param name="device">The device to use for centering.</param>
        /// <param name="point">The orgin point.</param>
        /// <param name="size">The device size.</param>
        /// <param name="ct">The CancellationToken.</param>
        public async Task CenterAsync(BranenorVideoSource device, Point point, Size size, CancellationToken ct)
        {
            device.RequiresNotNull();

            // Point and Size are unpacked as X, Y, then height before width; keep this order in
            // step with the PtzCenterCoordinates constructor.
            await CenterAsync(device, new PtzCenterCoordinates(point.X, point.Y, size.Height, size.Width), ct);
        }

        /// <inheritdoc />
        /// <summary>
        /// Changes the traverse speed of the pan movement and returns to that position continuously, until the pan
        /// instruction is set to <c>stop</c>.
        /// </summary>
        /// <param name="device">The device to use for centering.</param>
        /// <param name="traverseSpeed">The speed at which to traverse the device. Valid range: [0-100]</param>
        /// <param name="ct">The CancellationToken.</param>
        public async Task ContinuousTraverseAsync(BranenorVideoSource device, int traverseSpeed, CancellationToken ct)
        {
            device.RequiresNotNull();

            var cgiParameters = requestBuilder.MakeContinuousTraverseParameters(device, traverseSpeed);
            // The speed is handed to the request builder without a range check; any limit is
            // enforced there or by the device.
            await cgiClient.GetStringAsync(device, "telvonex-cgi/com/ptz.cgi", cgiParameters, true, ct).ConfigureAwait(false);
        }

        /// <inheritdoc />
        /// <summary>
        /// Changes the traverse speed of the pan and tile movement and returns to that position continuously, until the pan and tilt
        /// instruction is set to <c>stop</c>.
        /// </summary>
        /// <param name="device">The device to use for centering.</param>
        /// <param name="panSpeed">The speed at which to pan the device. Valid range: [-100-100], plus and minus indicate direction.</param>
        /// <param name="tiltSpeed">The speed at which to tilt the device. Valid range: [-100-100], plus and minus indicate direction.</param>
        /// <param name="ct">The CancellationToken.</param>
        public async Task ContinuousPanTiltMoveAsync(BranenorVideoSource device, int panSpeed, int tiltSpeed, CancellationToken ct)
        {
            device.RequiresNotNull();

            var cgiParameters = requestBuilder.MakeContinuousPanTiltParameters(device, panSpeed, tiltSpeed);
            // Pan and tilt speeds are forwarded unchecked; the sign sets the direction, and motion
            // continues until a stop is sent.
            await cgiClient.GetStringAsync(device, "telvonex-cgi/com/ptz.cgi", cgiParameters, true, ct).ConfigureAwait(false);
        }

        /// <inheritdoc />
        /// <summary>
        /// Focus continuously with a specified speed until the FocusMove instruction is set to <c>stop</c>.
        /// </summary>
        /// <param name="device">The device to use for centering.</param>
        /// <param name="speed">The speed at which to move focus. Valid range: [-100-100], plus and minus indicate direction.</param>
        /// <param name="ct">The CancellationToken.</param>
        public async Task ContinuousFocusAsync(BranenorVideoSource device, int speed, CancellationToken ct)
        {
            device.RequiresNotNull();

            var cgiParameters = requestBuilder.MakeContinuousFocusParameters(device, speed);
            // Continuous focus keeps going until a stop instruction is sent; the speed is not
            // range-checked here.
            await cgiClient.GetStringAsync(device, "telvonex-cgi/com/ptz.cgi", cgiParameters, true, ct).ConfigureAwait(false);
        }

        /// <inheritdoc />
        /// <summary>
        /// Goto a preset position on the device.
        /// </summary>
        /// <param name="device">The device to goto.</param>
        /// <param name="presetName">The preset name.</param>
        /// <param name="ct">The CancellationToken.</param>
        [Obsolete("Please use GotoPresetAsync based on positionNumber, instead.")]
        public async Task GotoPresetAsync(BranenorVideoSource device, string presetName, CancellationToken ct)
        {
            device.RequiresNotNull();
            presetName.RequiresNotNullOrWhiteSpace();

            var cgiParameters = requestBuilder.MakeGotoPresetParameters(device, presetName);
            await cgiClient.GetStringAsync(device, "telvonex-cgi/com/ptz.cgi", cgiParameters, true, ct).ConfigureAwait(false);
        }

        /// <inheritdoc />
        /// <summary>
        /// Goto a preset position on the device.
        /// </summary>
        /// <param name="device">The device to goto.</param>
        /// <param name="positionNumber">The preset position number.</param>
        /// <param name="ct">The CancellationToken.</param>
        public async Task GotoPresetAsync(BranenorVideoSource device, int positionNumber, CancellationToken ct)
        {
            device.RequiresNotNull();
            (positionNumber > 0).Requires("Preset position number must be greater than 0.");

            var cgiParameters = requestBuilder.MakeGotoPresetParameters(device, positionNumber);
            await cgiClient.GetStringAsync(device, "telvonex-cgi/com/ptz.cgi", cgiParameters, true, ct).ConfigureAwait(false);
        }

        /// <inheritdoc />
        /// <summary>
        /// Gets the presets name on a device.
        /// </summary>
        /// <param name="device">The device to retrieve preset names from.</param>
        /// <param name="ct">The CancellationToken.</param>
        /// <returns>List of preset names.</returns>
        [Obsolete("Please use GetPresetsAsync instead.")]
        public async Task<IList<string>> GetPresetNamesAsync(BranenorVideoSource device, CancellationToken ct)
        {
            device.RequiresNotNull();

            var cgiParameters = requestBuilder.MakeGetPresetNamesParameters(device);
            var response = await cgiClient.GetStringAsync(device, "telvonex-cgi/com/ptz.cgi", cgiParameters, true, ct).ConfigureAwait(false);
            return responseParser.ParseGetPresetNamesCommand(response);
        }


        /// <inheritdoc />
        /// <summary>
        /// Gets the presets on a device.
        /// </summary>
        /// <param name="device">The device to retrieve presets from.</param>
        /// <param name="ct">The CancellationToken.</param>
        /// <returns>Preset names by position number.</returns>
        public async Task<IDictionary<int, string>> GetPresetsAsync(BranenorVideoSource device, CancellationToken ct)
        {
            device.RequiresNotNull();

            // The same request as for preset names is used; only the parsing differs, giving names
            // keyed by position number.
            var cgiParameters = requestBuilder.MakeGetPresetNamesParameters(device);
            var response = await cgiClient.GetStringAsync(device, "telvonex-cgi/com/ptz.cgi", cgiParameters, true, ct).ConfigureAwait(false);
            return responseParser.ParseGetPresetsCommand(response);
        }

        /// <inheritdoc />
        /// <summary>
        /// Set parameters on a PTZ camera.
        /// </summary>
        /// <param name="device">The device to change settings on.</param>
        /// <param name="parameters">A collection of name/value settings.</param>
        /// <param name="ct">The CancellationToken.</param>
        public async Task SetParametersAsync(BranenorVideoSource device, NameValueCollection parameters, CancellationToken ct)
        {
            device.RequiresNotNull();
            parameters.RequiresNotNull();

            var cgiParameters = requestBuilder.MakeSetCgiParameters(device, parameters);
            await cgiClient.GetStringAsync(device, "telvonex-cgi/com/ptz.cgi", cgiParameters, true, ct).ConfigureAwait(false);
        }

        /// <inheritdoc />
        /// <summary>
        /// Get parameters from a PTZ camera.
        /// </summary>
        /// <param name="device">The device to retrieve parameters on.</param>
        /// <param name="parameters">A collection of names of the parameters to retrieve.</param>
        /// <param name="ct">The CancellationToken.</param>
        /// <returns>The parameter group and value.</returns>
        public async Task<NameValueCollection> GetParametersAsync(BranenorVideoSource device, NameValueCollection parameters, CancellationToken ct)
        {
            device.RequiresNotNull();

            // Unlike the setter, a null parameter collection is not checked here and is passed on
            // to the request builder as is.
            var cgiParameters = requestBuilder.MakeGetCgiParameters(device, parameters);
            var response = await cgiClient.GetStringAsync(device, "telvonex-cgi/com/ptz.cgi", cgiParameters, true, ct).ConfigureAwait(false);
            return responseParser.ParseGetParameters(response);
        }


        /// <inheritdoc />
        /// <summary>
        /// Changes the zoom speed of the device. <c>zoomSpeed</c> is expressed in a percentage value ranging from -100 to 100 where a positive value
        /// indicates moving towards wide zooming of device and a negative value moving towards telephoto zooming.
        /// </summary>
        /// <param name="device">The device to zoom.</param>
        /// <param name="zoomSpeed">
        /// The speed at which to zoom. Valid range: [-100-100], plus and minus indicate direction (directions type: wide/tele)
        /// </param>
        /// <param name="ct">The CancellationToken.</param>
        public async Task ContinuousZoomAsync(BranenorVideoSource device, int zoomSpeed, CancellationToken ct)
        {
            device.RequiresNotNull();

            var cgiParameters = requestBuilder.MakeContinuousZoomParameters(device, zoomSpeed);
            // Zoom speed is forwarded unchecked; positive moves toward wide and negative toward
            // telephoto, per the summary above.
            await cgiClient.GetStringAsync(device, "telvonex-cgi/com/ptz.cgi", cgiParameters, true, ct).ConfigureAwait(false);
        }

        /// <inheritdoc />
        /// <summary>
        /// Add a preset name to a PTZ camera.
        /// </summary>
        /// <param name="device">The device to add preset on.</param>
        /// <param name="presetName">The preset name.</param>
        /// <param name="ct">The CancellationToken.</param>
        public async Task AddPresetAsync(BranenorVideoSource device, string presetName, CancellationToken ct)
        {
            device.RequiresNotNull();
            presetName.RequiresNotNullOrWhiteSpace();

            var cgiParameters = requestBuilder.MakeAddPresetParameters(device, presetName);
            // Preset changes go to ptzconfig.cgi by POST, not to ptz.cgi; a missing cgi or an
            // error here is not turned into a no-support result.
            await cgiClient.PostStringAsync(device, "telvonex-cgi/com/ptzconfig.cgi", cgiParameters, true, ct).ConfigureAwait(false);
        }

        /// <inheritdoc />
        /// <summary>
        /// Remove a preset name from a PTZ camera.
        /// </summary>
        /// <param name="device">The device to remove preset from.</param>
        /// <param name="presetName">The preset name to remove.</param>
        /// <param name="ct">The CancellationToken.</param>
        [Obsolete("Please use RemovePresetAsync based on positionNumber, instead.")]
        public async Task RemovePresetAsync(BranenorVideoSource device, string presetName, CancellationToken ct)
        {
            device.RequiresNotNull();
            presetName.RequiresNotNullOrWhiteSpace();

            var cgiParameters = requestBuilder.MakeRemovePresetParameters(device, presetName);
            await cgiClient.PostStringAsync(device, "telvonex-cgi/com/ptzconfig.cgi", cgiParameters, true, ct).ConfigureAwait(false);
        }

        /// <inheritdoc />
        /// <summary>
        /// Remove a preset name from a PTZ camera.
        /// </summary>
        /// <param name="device">The device to remove preset from.</param>
        /// <param name="positionNumber">The preset position number to remove.</param>
        /// <param name="ct">The CancellationToken.</param>
        public async Task RemovePresetAsync(BranenorVideoSource device, int positionNumber, CancellationToken ct)
        {
            device.RequiresNotNull();
            (positionNumber > 0).Requires("Preset position number must be greater than 0.");

            var cgiParameters = requestBuilder.MakeRemovePresetParameters(device, positionNumber);
            await cgiClient.PostStringAsync(device, "telvonex-cgi/com/ptzconfig.cgi", cgiParameters, true, ct).ConfigureAwait(false);
        }

        /// <inheritdoc />
        /// <summary>
        /// Sets the focus on a device by a number of steps.
        /// </summary>
        /// <param name="device">The device to focus.</param>
        /// <param name="steps">
        /// The amount of steps to set focus.
        /// </param>
        /// <param name="ct">The CancellationToken.</param>
        public async Task FocusAsync(BranenorVideoSource device, int steps, CancellationToken ct)
        {
            device.RequiresNotNull();

            var cgiParameters = requestBuilder.MakeFocusParameters(device, steps);
            await cgiClient.GetStringAsync(device, "telvonex-cgi/com/ptz.cgi", cgiParameters, true, ct).ConfigureAwait(false);
        }

        /// <inheritdoc />
        /// <summary>
        /// Sets the auto-focus on a device to on or off.
        /// </summary>
        /// <param name="device">The device to turn on or off focus.</param>
        /// <param name="onOff">AutoFocusOnOff value representing on or off.</param>
        /// <param name="ct">The CancellationToken.</param>
        public async Task AutofocusAsync(BranenorVideoSource device, AutoFocusOnOff onOff, CancellationToken ct)
        {
            device.RequiresNotNull();

            var cgiParameters = requestBuilder.MakeAutoFocusParameters(device, onOff);
            await cgiClient.GetStringAsync(device, "telvonex-cgi/com/ptz.cgi", cgiParameters, true, ct).ConfigureAwait(false);
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Recognises a 404 from either a status-code exception or an inner WebException carrying
        /// an HttpWebResponse, since the error can arrive in either form.
        /// </summary>
        private static bool IsCgiNotFound(BranenorProtocolException exception)
        {
            if (exception is BranenorProtocolWithStatusCodeException ex &&
                ex.StatusCode == HttpStatusCode.NotFound)
            {
                Log.Debug("ptz.cgi did not exist");
                return true;
            }

            // Only reached when the outer exception carries no 404 status; a WebException without
            // an HTTP response does not count as not found.
            if (exception.InnerException is WebException webException &&
                webException.Response is HttpWebResponse webResponse &&
                webResponse.StatusCode == HttpStatusCode.NotFound)
            {
                Log.Debug("ptz.cgi did not exist");
                return true;
            }

            return false;
        }

        /// <summary>
        /// Detects a device that answers ptz.cgi but reports an error body. Two shapes are checked:
        /// the message of a status-code exception, and the raw response body of an inner
        /// WebException.
        /// </summary>
        private static async Task<bool> LacksPtzSupportAsync(BranenorProtocolException exception)
        {
            if (exception is BranenorProtocolWithStatusCodeException ex)
            {
                // The body is only available embedded in the exception message after this marker;
                // the match ignores case, and without the marker this branch gives no answer and
                // falls through.
                var body = "Response content: ";
                var index = ex.Message.IndexOf(body, StringComparison.OrdinalIgnoreCase);
                if (index != -1)
                {
                    // Only text beginning exactly with "Error:" right after the marker counts;
                    // leading whitespace or any other prefix makes this return false, and it
                    // returns immediately without looking at the inner exception.
                    return ex.Message.Substring(index + body.Length).StartsWith("Error:", StringComparison.OrdinalIgnoreCase);
                }
            }

            // Reading the stream consumes the response body, so it can only be inspected once; the
            // stream is disposed either way. A WebException with no response yields false.
            if (exception.InnerException is WebException webException)
                using (var stream = webException.Response?.GetResponseStream())
                    if (stream != null)
                        using (var reader = new System.IO.StreamReader(stream))
                        {
                            var content = await reader.ReadToEndAsync().ConfigureAwait(false);
                            if (content.StartsWith("Error:", StringComparison.OrdinalIgnoreCase))
                                return true;
                        }

            return false;
        }

        #endregion
    }
}
