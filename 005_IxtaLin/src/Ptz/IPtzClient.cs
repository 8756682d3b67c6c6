/*
 * Controls pan, tilt, zoom and focus for one video source. It reads capabilities and position and
 * makes relative moves and step zooms. It also zooms to an area, centers the view, runs continuous
 * motion at given speeds, handles presets by name or position number, and gets or sets raw
 * parameters. Each call takes the video source and a cancellation token. Only the capability,
 * position, preset and parameter reads return data.
 */
using IxtaLin.Cgi;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Net;
using System.Threading.Tasks;
using System.Threading;
using System;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;

namespace IxtaLin.Ptz
{
    public interface IPtzClient
    {
        Task<PtzCapabilities> GetPtzCapabilitiesAsync(BranenorVideoSource device, CancellationToken ct);

        Task<PtzExtendedCapabilities> GetExtendedPtzCapabilitiesAsync(BranenorVideoSource device, CancellationToken ct);

        Task<PtzPosition> GetPtzPositionAsync(BranenorVideoSource device, CancellationToken ct);

        Task MoveAsync(BranenorVideoSource device, PtzDirection direction, CancellationToken ct);

        Task ZoomAsync(BranenorVideoSource device, int steps, CancellationToken ct);

        Task ZoomToAreaAsync(BranenorVideoSource device, PtzZoomArea zoomArea, CancellationToken ct);

        Task CenterAsync(BranenorVideoSource device, PtzCenterCoordinates centerCoordinates, CancellationToken ct);

        /// <summary>
        /// This centering overload takes a System.Drawing point and size instead of
        /// PtzCenterCoordinates.
        /// </summary>
        Task CenterAsync(BranenorVideoSource device, Point point, Size size, CancellationToken ct);

        Task ContinuousTraverseAsync(BranenorVideoSource device, int traverseSpeed, CancellationToken ct);

        Task ContinuousPanTiltMoveAsync(BranenorVideoSource device, int panSpeed, int tiltSpeed, CancellationToken ct);

        Task ContinuousFocusAsync(BranenorVideoSource device, int speed, CancellationToken ct);

        Task GotoPresetAsync(BranenorVideoSource device, string presetName, CancellationToken ct);

        Task GotoPresetAsync(BranenorVideoSource device, int positionNumber, CancellationToken ct);

        Task<IList<string>> GetPresetNamesAsync(BranenorVideoSource device, CancellationToken ct);

        /// <summary>
        /// Unlike GetPresetNamesAsync, this keys each preset name by an int.
        /// </summary>
        Task<IDictionary<int, string>> GetPresetsAsync(BranenorVideoSource device, CancellationToken ct);

        Task SetParametersAsync(BranenorVideoSource device, NameValueCollection parameters, CancellationToken ct);

        /// <summary>
        /// Takes the parameters to read as a NameValueCollection, not as a list of names the way
        /// IParamClient does.
        /// </summary>
        Task<NameValueCollection> GetParametersAsync(BranenorVideoSource device, NameValueCollection parameters, CancellationToken ct);

        Task ContinuousZoomAsync(BranenorVideoSource device, int zoomSpeed, CancellationToken ct);

        Task AddPresetAsync(BranenorVideoSource device, string presetName, CancellationToken ct);

        Task RemovePresetAsync(BranenorVideoSource device, string presetName, CancellationToken ct);

        Task RemovePresetAsync(BranenorVideoSource device, int positionNumber, CancellationToken ct);

        Task FocusAsync(BranenorVideoSource device, int steps, CancellationToken ct);

        /// <summary>
        /// Switches autofocus with the AutoFocusOnOff enum, unlike the step-based FocusAsync.
        /// </summary>
        Task AutofocusAsync(BranenorVideoSource device, AutoFocusOnOff onOff, CancellationToken ct);
    }
}
