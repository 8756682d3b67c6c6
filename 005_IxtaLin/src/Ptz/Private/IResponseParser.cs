/*
 * Parses PTZ reply text for the read calls only: preset names, numbered presets, basic and
 * extended capabilities, position and raw parameters. No method here handles the reply to a move,
 * zoom or preset change.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System;

namespace IxtaLin.Ptz.Private
{
    internal interface IResponseParser
    {
        IList<string> ParseGetPresetNamesCommand(string response);

        IDictionary<int, string> ParseGetPresetsCommand(string response);

        PtzCapabilities ParseGetPtzCapabilitiesCommand(string response);

        PtzExtendedCapabilities ParseGetExtendedPtzCapabilitiesCommand(string response);

        PtzPosition ParseGetPositionCommand(string response);

        NameValueCollection ParseGetParameters(string response);
    }
}
