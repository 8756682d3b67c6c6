/*
 * Turns video output reply text into results, with one parser for each request builder. Each
 * getter's parser returns the value it reads. Each setter's parser takes only the reply and
 * returns nothing.
 */
using IxtaLin.Common;
using IxtaLin.Private;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml;
using System;

namespace IxtaLin.VideoOutput.Private
{
    internal interface IResponseParser
    {
        Version ParseGetSchemaVersionsResponse(string response);

        IReadOnlyList<VideoSource> ParseGetVideoSourcesResponse(string response);

        /// <summary>
        /// The name is plural here, while its builder, MakeSetVideoSourceCgiParameters, is
        /// singular.
        /// </summary>
        void ParseSetVideoSourcesResponse(string response);

        bool ParseGetMirroringResponse(string response);

        void ParseSetMirroringResponse(string response);

        IReadOnlyList<VideoSourceSequenceDuration> ParseGetSequenceResponse(string response);

        void ParseSetSequenceResponse(string response);

        IReadOnlyList<uint> ParseGetQuadViewResponse(string response);

        void ParseSetQuadViewResponse(string response);

        IReadOnlyList<Rotation> ParseGetRotationResponse(string response);

        void ParseSetRotationResponse(string response);

        TextOverlay ParseGetTextOverlayResponse(string response);

        void ParseSetTextOverlayResponse(string response);

        ImageOverlay ParseGetImageOverlayResponse(string response);

        void ParseSetImageOverlayResponse(string response);

        /// <summary>
        /// Keys are ints, matching the dictionary returned by
        /// GetIsVideoOutputUsingImageSettingsAsync.
        /// </summary>
        IDictionary<int, bool> ParseGetSourceSettingsEnabledResponse(string response);

        void ParseSetSourceSettingsEnabledResponse(string response);

        IReadOnlyDictionary<VideoOutputCapabilityKey, bool> ParseGetSupportedResponse(string response);

        /// <summary>
        /// Returns a flag per VideoOutputMode, the same type that GetActiveModeAsync returns.
        /// </summary>
        IDictionary<VideoOutputMode, bool> ParseGetActiveModeResponse(string response);

        void ParseSetActiveModeResponse(string response);
    }
}
