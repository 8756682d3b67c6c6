/*
 * Builds the query parameters for each PTZ call as a NameValueCollection, and each method takes
 * the target video source first. The preset builders come in overloads that take either a name or
 * an int.
 */
using System.Collections.Specialized;
using System.Globalization;
using System;
using Telvonex.Core.Contracts;

namespace IxtaLin.Ptz.Private
{
    internal interface IRequestBuilder
    {
        NameValueCollection MakeInfoParameters(BranenorVideoSource device);

        NameValueCollection MakeExtendedInfoParameters(BranenorVideoSource device);

        NameValueCollection MakePositionParameters(BranenorVideoSource device);

        NameValueCollection MakeMoveParameters(BranenorVideoSource device, PtzDirection direction);

        NameValueCollection MakeZoomParameters(BranenorVideoSource device, int steps);

        NameValueCollection MakeZoomToAreaParameters(BranenorVideoSource device, PtzZoomArea zoomArea);

        NameValueCollection MakeCenterParameters(BranenorVideoSource device, PtzCenterCoordinates centerCoordinates);

        NameValueCollection MakeGotoPresetParameters(BranenorVideoSource device, string presetName);

        /// <summary>
        /// Takes the preset's int number, named presetIndex here and positionNumber in IPtzClient.
        /// </summary>
        NameValueCollection MakeGotoPresetParameters(BranenorVideoSource device, int presetIndex);

        /// <summary>
        /// This is the only preset-listing builder, while IResponseParser reads preset replies both
        /// as a name list and as an int-keyed dictionary.
        /// </summary>
        NameValueCollection MakeGetPresetNamesParameters(BranenorVideoSource device);

        /// <summary>
        /// Pan and tilt speeds go into one builder, matching the single continuous pan-tilt call.
        /// </summary>
        NameValueCollection MakeContinuousPanTiltParameters(BranenorVideoSource device, int panSpeed, int tiltSpeed);

        NameValueCollection MakeContinuousZoomParameters(BranenorVideoSource device, int zoomSpeed);

        NameValueCollection MakeContinuousTraverseParameters(BranenorVideoSource device, int traverseSpeed);

        NameValueCollection MakeContinuousFocusParameters(BranenorVideoSource device, int speed);

        NameValueCollection MakeAddPresetParameters(BranenorVideoSource device, string presetName);

        NameValueCollection MakeRemovePresetParameters(BranenorVideoSource device, string presetName);

        NameValueCollection MakeRemovePresetParameters(BranenorVideoSource device, int positionNumber);

        /// <summary>
        /// The generic set and get builders both take the caller's NameValueCollection along with
        /// the source.
        /// </summary>
        NameValueCollection MakeSetCgiParameters(BranenorVideoSource device, NameValueCollection parameters);

        NameValueCollection MakeGetCgiParameters(BranenorVideoSource device, NameValueCollection parameters);

        NameValueCollection MakeFocusParameters(BranenorVideoSource device, int steps);

        NameValueCollection MakeAutoFocusParameters(BranenorVideoSource device, AutoFocusOnOff onOff);
    }
}
