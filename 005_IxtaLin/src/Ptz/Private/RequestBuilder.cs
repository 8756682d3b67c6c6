/*
 * Builds the query-parameter collections for camera PTZ CGI requests. Every public method starts
 * from CreateInitialParameters, which adds a one-based camera selector only for a video source
 * index above zero. It then appends the one to three keys for its operation. Numbers are written
 * with the invariant culture, and enum values go through switch tables that throw
 * InvalidOperationException for unlisted members. The methods share no state, and each call
 * returns a new collection that belongs to the caller.
 */
using Telvonex.Core.Contracts;
using System;
using System.Collections.Specialized;
using System.Globalization;

namespace IxtaLin.Ptz.Private
{
    internal class RequestBuilder : IRequestBuilder
    {
        /// <summary>
        /// Joins the parts of multi-value keys; for example, a center X of 320 and Y of 240 become
        /// "320,240".
        /// </summary>
        private const string CoordinateSeparator = ",";

        /// <summary>
        /// The device must not be null here or in any other builder, because
        /// CreateInitialParameters reads its VideoSourceIndex.
        /// </summary>
        public NameValueCollection MakeInfoParameters(BranenorVideoSource device)
        {
            var parameters = CreateInitialParameters(device);
            parameters.Add("info", "1");
            return parameters;
        }

        /// <summary>
        /// Sends the same info=1 as MakeInfoParameters plus auxiliary=query, so a device at index 0
        /// yields exactly the two keys info and auxiliary.
        /// </summary>
        public NameValueCollection MakeExtendedInfoParameters(BranenorVideoSource device)
        {
            var parameters = CreateInitialParameters(device);
            parameters.Add("info", "1");
            parameters.Add("auxiliary", "query");
            return parameters;
        }

        public NameValueCollection MakePositionParameters(BranenorVideoSource device)
        {
            var parameters = CreateInitialParameters(device);
            parameters.Add("query", "position");
            return parameters;
        }

        /// <summary>
        /// The direction is mapped to its lowercase CGI word, so PtzDirection.UpLeft gives
        /// move=upleft. An unlisted direction throws before anything is returned.
        /// </summary>
        public NameValueCollection MakeMoveParameters(BranenorVideoSource device, PtzDirection direction)
        {
            var parameters = CreateInitialParameters(device);
            parameters.Add("move", ToCgiValue(direction));
            return parameters;
        }

        /// <summary>
        /// The steps value is sent as a signed offset; for example, -100 gives rzoom=-100.
        /// </summary>
        public NameValueCollection MakeZoomParameters(BranenorVideoSource device, int steps)
        {
            var parameters = CreateInitialParameters(device);
            parameters.Add("rzoom", ToCgiValue(steps));
            return parameters;
        }

        public NameValueCollection MakeZoomToAreaParameters(BranenorVideoSource device, PtzZoomArea zoomArea)
        {
            var parameters = CreateInitialParameters(device);
            // The center and the zoom factor share one key, so a center of (100, 50) with factor
            // 200 gives areazoom=100,50,200.
            parameters.Add("areazoom", ToCgiValue(zoomArea.CenterPoint.X) + CoordinateSeparator + ToCgiValue(zoomArea.CenterPoint.Y) + CoordinateSeparator + ToCgiValue(zoomArea.ZoomFactor));
            parameters.Add("imagewidth", ToCgiValue(zoomArea.AreaSize.Width));
            parameters.Add("imageheight", ToCgiValue(zoomArea.AreaSize.Height));
            return parameters;
        }

        public NameValueCollection MakeCenterParameters(BranenorVideoSource device, PtzCenterCoordinates centerCoordinates)
        {
            // The guard runs before the device is read, so a null centerCoordinates is reported
            // ahead of anything else.
            Parameter.RequiresNotNull(centerCoordinates, nameof(centerCoordinates));
            var parameters = CreateInitialParameters(device);
            // On a 640 by 480 frame, a center of 320, 240 gives center=320,240, imagewidth=640 and
            // imageheight=480.
            parameters.Add("center", ToCgiValue(centerCoordinates.X) + CoordinateSeparator + ToCgiValue(centerCoordinates.Y));
            parameters.Add("imagewidth", ToCgiValue(centerCoordinates.Width));
            parameters.Add("imageheight", ToCgiValue(centerCoordinates.Height));
            return parameters;
        }

        public NameValueCollection MakeGotoPresetParameters(BranenorVideoSource device, string presetName)
        {
            // Null, empty or whitespace-only names fail this guard; any other name is added
            // unchanged under gotoserverpresetname.
            Parameter.RequiresNotNullOrWhiteSpace(presetName);
            var parameters = CreateInitialParameters(device);
            parameters.Add("gotoserverpresetname", presetName);
            return parameters;
        }

        public NameValueCollection MakeGotoPresetParameters(BranenorVideoSource device, int presetIndex)
        {
            // Index 0 is accepted here, while removal by number below requires at least 1.
            Parameter.Requires(presetIndex >= 0, "presetIndex cannot be less than 0.");
            var parameters = CreateInitialParameters(device);
            parameters.Add("gotoserverpresetno", ToCgiValue(presetIndex));
            return parameters;
        }

        public NameValueCollection MakeGetPresetNamesParameters(BranenorVideoSource device)
        {
            var parameters = CreateInitialParameters(device);
            parameters.Add("query", "presetposcam");
            return parameters;
        }

        public NameValueCollection MakeContinuousPanTiltParameters(BranenorVideoSource device, int panSpeed, int tiltSpeed)
        {
            var parameters = CreateInitialParameters(device);
            // Pan and tilt speeds share one key, so pan 30 and tilt -10 give
            // continuouspantiltmove=30,-10.
            var continuousPanTiltMove = ToCgiValue(panSpeed) + CoordinateSeparator + ToCgiValue(tiltSpeed);
            parameters.Add("continuouspantiltmove", continuousPanTiltMove);
            return parameters;
        }

        public NameValueCollection MakeContinuousZoomParameters(BranenorVideoSource device, int zoomSpeed)
        {
            var parameters = CreateInitialParameters(device);
            parameters.Add("continuouszoommove", ToCgiValue(zoomSpeed));
            return parameters;
        }

        public NameValueCollection MakeContinuousTraverseParameters(BranenorVideoSource device, int traverseSpeed)
        {
            var parameters = CreateInitialParameters(device);
            // Traverse travels on the auxiliary key as name:speed; for example, speed 5 gives
            // auxiliary=continuoustraverse:5.
            parameters.Add("auxiliary", "continuoustraverse" + ":" + ToCgiValue(traverseSpeed));
            return parameters;
        }

        public NameValueCollection MakeContinuousFocusParameters(BranenorVideoSource device, int speed)
        {
            var parameters = CreateInitialParameters(device);
            parameters.Add("continuousfocusmove", ToCgiValue(speed));
            return parameters;
        }

        public NameValueCollection MakeAddPresetParameters(BranenorVideoSource device, string presetName)
        {
            var parameters = CreateInitialParameters(device);
            parameters.Add("setserverpresetname", presetName);
            return parameters;
        }

        public NameValueCollection MakeRemovePresetParameters(BranenorVideoSource device, string presetName)
        {
            var parameters = CreateInitialParameters(device);
            parameters.Add("removeserverpresetname", presetName);
            return parameters;
        }

        public NameValueCollection MakeRemovePresetParameters(BranenorVideoSource device, int positionNumber)
        {
            // The number must be 1 or more, so 0 fails here even though goto by index allows it.
            Parameter.Requires(positionNumber > 0, "Preset position number must be greater than 0.");
            var parameters = CreateInitialParameters(device);
            parameters.Add("removeserverpresetno", ToCgiValue(positionNumber));
            return parameters;
        }

        public NameValueCollection MakeSetCgiParameters(BranenorVideoSource device, NameValueCollection parameters)
        {
            Parameter.RequiresNotNull(parameters, nameof(parameters));
            Parameter.Requires(parameters.Count > 0, nameof(parameters) + " must not be empty");

            var initialParameters = CreateInitialParameters(device);
            // Caller entries go after the camera key. If the caller also supplies camera,
            // NameValueCollection.Add merges both values, and reading that key then gives them
            // comma-joined, for example "3,1".
            initialParameters.Add(parameters);
            return initialParameters;
        }
        
        public NameValueCollection MakeGetCgiParameters(BranenorVideoSource device, NameValueCollection parameters)
        {
            Parameter.RequiresNotNull(parameters, nameof(parameters));
            Parameter.Requires(parameters.Count > 0, nameof(parameters) + " must not be empty");

            // The collection is built the same way as in MakeSetCgiParameters, including the same
            // non-empty guard and the same merging of a repeated camera key.
            var initialParameters = CreateInitialParameters(device);
            initialParameters.Add(parameters);
            return initialParameters;
        }

        public NameValueCollection MakeFocusParameters(BranenorVideoSource device, int steps)
        {
            var parameters = CreateInitialParameters(device);
            // Relative focus offset, signed like rzoom; for example, -20 gives rfocus=-20.
            parameters.Add("rfocus", ToCgiValue(steps));
            return parameters;
        }

        public NameValueCollection MakeAutoFocusParameters(BranenorVideoSource device, AutoFocusOnOff onOff)
        {
            var parameters = CreateInitialParameters(device);
            // AutoFocusOnOff maps to on or off, and any other value throws
            // InvalidOperationException.
            parameters.Add("autofocus", ToCgiValue(onOff));
            return parameters;
        }

        
        private static string ToCgiValue(int integerValue)
        {
            // The invariant culture keeps the digits and minus sign independent of the host's
            // regional settings.
            return integerValue.ToString(CultureInfo.InvariantCulture);
        }

        private static string ToCgiValue(uint unsignedIntegerValue)
        {
            return unsignedIntegerValue.ToString(CultureInfo.InvariantCulture);
        }

        private static string ToCgiValue(PtzDirection direction)
        {
            // Only the eight listed directions map; the default branch catches any other value,
            // such as an integer cast to PtzDirection.
            switch (direction)
            {
                case PtzDirection.Up: return "up";
                case PtzDirection.Down: return "down";
                case PtzDirection.Left: return "left";
                case PtzDirection.Right: return "right";
                case PtzDirection.UpLeft: return "upleft";
                case PtzDirection.Upright: return "upright";
                case PtzDirection.DownLeft: return "downleft";
                case PtzDirection.Downright: return "downright";
                default: throw new InvalidOperationException("Invalid direction state");
            }
        }

        private static string ToCgiValue(AutoFocusOnOff onOff)
        {
            switch (onOff)
            {
                case AutoFocusOnOff.On: return "on";
                case AutoFocusOnOff.Off: return "off";
                default: throw new InvalidOperationException("Invalid on/off state");
            }
        }

        private static NameValueCollection CreateInitialParameters(BranenorVideoSource device)
        {
            var parameters = new NameValueCollection();
            // Note that external camera indices in use in this class are zero-based, however the BRANENOR Camera Control API specification
            // expects the camera index to be one-based.
            if (device.VideoSourceIndex > 0)
            {
                // For example, index 2 adds camera=3, while index 0 adds no camera key at all and
                // the request carries no selector.
                int cgiZeroBasedCameraIndex = device.VideoSourceIndex + 1; // Increase one in order to convert into one-based camera index.
                parameters.Add("camera", ToCgiValue(cgiZeroBasedCameraIndex));
            }

            return parameters;
        }
    }
}
