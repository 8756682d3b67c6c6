/*
 * Parses zipstream reply text into the schema version, an int-keyed map of settings from status
 * replies, and the lists of strengths, GOP modes, FPS modes and profiles. The set parsers return
 * nothing.
 */
using IxtaLin.Common;
using IxtaLin.Private;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using System.Xml;
using System;
using Telvonex.Core.Logging;

namespace IxtaLin.ZipStream.Private
{
    internal interface IResponseParser
    {
        Version ParseGetSchemaVersionsResponse(string response);

        void ParseSetStrengthResponse(string response);

        void ParseSetGopResponse(string response);

        IReadOnlyDictionary<int, ZipStreamSettings> ParseGetStatusResponse(string response);

        IReadOnlyCollection<Strength> ParseListStrengthsResponse(string response);

        IReadOnlyCollection<GopMode> ParseListGopModesResponse(string response);

        IReadOnlyCollection<FpsMode> ParseListFpsModesResponse(string response);

        void ParseSetFpsModeResponse(string response);

        IReadOnlyCollection<ZipStreamProfile> ParseListZipStreamProfiles(string response);
    }
}
