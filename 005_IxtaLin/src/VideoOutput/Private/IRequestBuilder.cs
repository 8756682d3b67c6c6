/*
 * Builds the query for each video output call as a NameValueCollection, written fully qualified
 * throughout. Getters take no arguments. Setters take only the values to write, and no method
 * takes the device.
 */
using IxtaLin.Cgi.Private;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System;
using Telvonex.Core.Contracts;

namespace IxtaLin.VideoOutput.Private
{
    internal interface IRequestBuilder
    {
        System.Collections.Specialized.NameValueCollection MakeGetSchemaVersionsCgiParameters();

        System.Collections.Specialized.NameValueCollection MakeGetVideoSourcesCgiParameters();

        /// <summary>
        /// Takes an int id, while SetVideoSourceAsync in the client receives a VideoSource object.
        /// </summary>
        System.Collections.Specialized.NameValueCollection MakeSetVideoSourceCgiParameters(int id);

        System.Collections.Specialized.NameValueCollection MakeGetMirroringCgiParameters();

        System.Collections.Specialized.NameValueCollection MakeSetMirroringCgiParameters(bool enabled);

        System.Collections.Specialized.NameValueCollection MakeGetSequenceCgiParameters();

        /// <summary>
        /// The sequence and quad view setters take the whole list, matching the client's
        /// list-valued setters.
        /// </summary>
        System.Collections.Specialized.NameValueCollection MakeSetSequenceCgiParameters(IReadOnlyList<VideoSourceSequenceDuration> videoSourceSequenceDurations);

        System.Collections.Specialized.NameValueCollection MakeGetQuadViewCgiParameters();

        System.Collections.Specialized.NameValueCollection MakeSetQuadViewCgiParameters(IReadOnlyList<uint> videoSourceIds);

        System.Collections.Specialized.NameValueCollection MakeGetRotationCgiParameters();

        /// <summary>
        /// Takes the rotation in whole degrees as an int, whereas the client passes a Rotation.
        /// </summary>
        System.Collections.Specialized.NameValueCollection MakeSetRotationCgiParameters(int rotationDegrees);

        System.Collections.Specialized.NameValueCollection MakeGetTextOverlayCgiParameters();

        System.Collections.Specialized.NameValueCollection MakeSetTextOverlayCgiParameters(TextOverlay overlay);

        System.Collections.Specialized.NameValueCollection MakeGetImageOverlayCgiParameters();

        System.Collections.Specialized.NameValueCollection MakeSetImageOverlayCgiParameters(ImageOverlay overlay);

        System.Collections.Specialized.NameValueCollection MakeGetSourceSettingsEnabledCgiParameters();

        /// <summary>
        /// Takes a single source id and a flag, the same shape as
        /// UseImageSettingsForVideoOutputAsync.
        /// </summary>
        System.Collections.Specialized.NameValueCollection MakeSetSourceSettingsEnabledCgiParameters(int id, bool enabled);

        System.Collections.Specialized.NameValueCollection MakeGetSupportedCgiParameters();

        System.Collections.Specialized.NameValueCollection MakeGetActiveModeCgiParameters();

        System.Collections.Specialized.NameValueCollection MakeSetActiveModeCgiParameters(VideoOutputMode outputMode);
    }
}
