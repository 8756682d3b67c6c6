/*
 * Turns plain-text CGI responses from a camera into preset lists, capability flags, positions and
 * parameter collections. Each public Parse method first rejects blank or error-prefixed text. Most
 * of them then throw BranenorProtocolException, but the capability parsers fall back to all-false
 * results. Capability checks are case-insensitive substring searches. The other results come from
 * line-oriented regexes that drop an optional "root." prefix and split each line at its first '='.
 * Presets are parsed with a CRLF pattern first and, only when that yields nothing, with an LF-only
 * pattern.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace IxtaLin.Ptz.Private
{
    internal class ResponseParser : IResponseParser
    {
        /// <summary>
        /// Substitution patterns for Match.Result: each returns the text captured by the named
        /// group, or an empty string when the optional value group did not take part.
        /// </summary>
        private const string ParamRegex = "${param}";
        private const string ValueRegex = "${value}";
        
        /// <summary>
        /// Lines must end in CRLF, so "root.Preset1=Door\r\n" yields param Preset1 and value Door,
        /// while a final line without CRLF is not matched. The root prefix is matched
        /// case-insensitively.
        /// </summary>
        private static readonly Regex PresetExp = new Regex(@"^(root\.)?(?<param>[^=\r\n]*)=(?<value>.*[^\r\n])?\r\n", RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.CultureInvariant);
        /// <summary>
        /// The line ending is optional, so a last line without CRLF such as "zoom=250" still yields
        /// key zoom and value 250.
        /// </summary>
        private static readonly Regex PositionExp = new Regex(@"^(root\.)?(?<param>[^=]*)=(?<value>.*[^\r\n])?(\r\n)?", RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.CultureInvariant);
        /// <summary>
        /// Accepts LF line endings. Because [^\n] can match \r, CRLF text would leave a trailing \r
        /// in the value, which is why the callers try this pattern only after PresetExp finds
        /// nothing.
        /// </summary>
        private static readonly Regex AlternativePresetExp = new Regex(@"^(root\.)?(?<param>[^=\r\n]*)=(?<value>.*[^\n])?\n", RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.CultureInvariant);
        
        public IList<string> ParseGetPresetNamesCommand(string response)
        {
            // The preset parsers test for the prefix "# Error:", while the others test for
            // "Error:"; both comparisons ignore case.
            if (string.IsNullOrWhiteSpace(response) || response.StartsWith("# Error:", StringComparison.OrdinalIgnoreCase))
            {
                throw new BranenorProtocolException(string.Format(CultureInfo.InvariantCulture, "Failed to parse preset names: {0}", response));
            }

            return ParseGetPresetNamesResponse(response);
        }

        public IDictionary<int, string> ParseGetPresetsCommand(string response)
        {
            if (string.IsNullOrWhiteSpace(response) || response.StartsWith("# Error:", StringComparison.OrdinalIgnoreCase))
            {
                throw new BranenorProtocolException(string.Format(CultureInfo.InvariantCulture, "Failed to parse presets: {0}", response));
            }

            return ParseGetPresetsResponse(response);
        }

        public PtzCapabilities ParseGetPtzCapabilitiesCommand(string response)
        {
            // An empty or error response counts as having no capabilities rather than as a
            // failure, so the caller gets every flag false instead of an exception.
            if (string.IsNullOrWhiteSpace(response) || response.StartsWith("Error:", StringComparison.OrdinalIgnoreCase))
            {
                return new PtzCapabilities(false, false, false);
            }

            var isPtzSupported = IsPtzSupported(response);
            var isZoomSupported = IsZoomSupported(response);
            var isFocusSupported = IsFocusSupported(response);

            return new PtzCapabilities(isPtzSupported, isZoomSupported, isFocusSupported);
        }

        public PtzExtendedCapabilities ParseGetExtendedPtzCapabilitiesCommand(string response)
        {
            if (string.IsNullOrWhiteSpace(response) || response.StartsWith("Error:", StringComparison.OrdinalIgnoreCase))
            {
                return new PtzExtendedCapabilities(false, false, false, false);
            }

            var isPtzSupported = IsPtzSupported(response);
            var isZoomSupported = IsZoomSupported(response);
            var isFocusSupported = IsFocusSupported(response);
            var isTraverseSupported = IsTraverseSupported(response);

            return new PtzExtendedCapabilities(isPtzSupported, isZoomSupported, isFocusSupported, isTraverseSupported);
        }

        public PtzPosition ParseGetPositionCommand(string response)
        {
            if (string.IsNullOrWhiteSpace(response) || response.StartsWith("Error:", StringComparison.OrdinalIgnoreCase))
            {
                throw new BranenorProtocolException(string.Format(CultureInfo.InvariantCulture, "Failed to parse position: {0}", response));
            }

            var nameValueCollection = ParseParameterResponse(response);

            // Each field reads its own key, so a missing key gives -1 or false for that field
            // instead of failing the whole position.
            var zoom = ParseZoom(nameValueCollection);
            var focus = ParseFocus(nameValueCollection);
            var brightness = ParseBrightness(nameValueCollection);
            var autoFocus = ParseAutoFocus(nameValueCollection);
            var autoIris = ParseAutoIris(nameValueCollection);

            return new PtzPosition(zoom, focus, brightness, autoFocus, autoIris);
        }

        public NameValueCollection ParseGetParameters(string response)
        {
            if (string.IsNullOrWhiteSpace(response) || response.StartsWith("Error:", StringComparison.OrdinalIgnoreCase))
            {
                throw new BranenorProtocolException(string.Format(CultureInfo.InvariantCulture, "Failed to parse parameters: {0}", response));
            }

            return ParseParameterResponse(response);
        }

        private static bool IsPtzSupported(string response)
        {
            // Any response containing "Available commands" counts as PTZ-capable, independently of
            // the zoom and focus checks.
            return response.Contains("Available commands", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// "zoom=[n]" is for a PAN device, "rzoom=[offset]" is for a PTZ device.
        /// </summary>
        private static bool IsZoomSupported(string response)
        {
            return response.Contains("zoom=[n]", StringComparison.OrdinalIgnoreCase) || response.Contains("rzoom=[offset]", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// "focus=[n]" is for a PAN device, "iris=[n]" is for a PAN device 2, "rfocus=[offset]" is for a PTZ device, "riris=[offset]" is for a PTZ device 2.
        /// </summary>
        private static bool IsFocusSupported(string response)
        {
            return response.Contains("focus=[n]", StringComparison.OrdinalIgnoreCase) || response.Contains("iris=[n]", StringComparison.OrdinalIgnoreCase)
                                                                                      || response.Contains("rfocus=[offset]", StringComparison.OrdinalIgnoreCase) || response.Contains("riris=[offset]", StringComparison.OrdinalIgnoreCase);
        }

        private static bool IsTraverseSupported(string response)
        {
            return response.Contains("continuoustraverse", StringComparison.OrdinalIgnoreCase);
        }

        private static IList<string> ParseGetPresetNamesResponse(string response)
        {
            var presetNames = new List<string>();
            // Only values are kept and params are ignored. Blank values are skipped, and
            // duplicates stay in the list in response order.
            for (var match = PresetExp.Match(response); match.Success; match = match.NextMatch())
            {
                var presetName = match.Result(ValueRegex);
                if (!string.IsNullOrWhiteSpace(presetName))
                {
                    presetNames.Add(presetName);
                }
            }

            // The LF pattern runs only when the CRLF pass found no names, so the results of the
            // two passes never mix.
            if (!presetNames.Any())
            {
                for (var match = AlternativePresetExp.Match(response); match.Success; match = match.NextMatch())
                {
                    var presetName = match.Result(ValueRegex);
                    if (!string.IsNullOrWhiteSpace(presetName))
                    {
                        presetNames.Add(presetName);
                    }
                }
            }

            return presetNames;
        }

        private static IDictionary<int, string> ParseGetPresetsResponse(string response)
        {
            var presets = new Dictionary<int, string>();

            for (var match = PresetExp.Match(response); match.Success; match = match.NextMatch())
            {
                if (TryParsePreset(match, out var positionNumber, out var name))
                {
                    // A later line with the same position number overwrites the earlier name.
                    presets[positionNumber] = name;
                }
            }

            if (presets.Any())
            {
                return presets;
            }

            // Try alternative parsing if standard preset parse fails
            for (var match = AlternativePresetExp.Match(response); match.Success; match = match.NextMatch())
            {
                if (TryParsePreset(match, out var positionNumber, out var name))
                {
                    presets[positionNumber] = name;
                }
            }

            return presets;
        }

        private static bool TryParsePreset(Match expMatch, out int positionNumber, out string name)
        {
            var param = expMatch.Result(ParamRegex);
            name = expMatch.Result(ValueRegex);
            positionNumber = 0;

            if (string.IsNullOrWhiteSpace(param))
            {
                return false;
            }

            // Lines with an empty value, such as "Preset3=", are skipped rather than stored with a
            // blank name.
            if (string.IsNullOrWhiteSpace(name))
            {
                return false;
            }

            // The first run of digits in the param gives the number, so "Preset12" gives 12. A
            // param without digits, or with a run too large for int, makes the line be skipped.
            var paramMatch = Regex.Match(param, @"\d+");
            if (!paramMatch.Success || !int.TryParse(paramMatch.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out positionNumber))
            {
                return false;
            }

            return true;
        }

        private static NameValueCollection ParseParameterResponse(string response)
        {
            var param = new NameValueCollection();
            var matches = PositionExp.Matches(response);

            foreach (Match match in matches)
            {
                var key = match.Result(ParamRegex);
                var value = match.Result(ValueRegex);
                // NameValueCollection ignores key case by default and appends repeated keys, so
                // "Zoom=1" and "zoom=2" land under one key and read back as "1,2".
                param.Add(key, value);
            }

            return param;
        }

        private static int ParseBrightness(NameValueCollection nameValueCollection)
        {
            return GetIntValue(nameValueCollection, "brightness");
        }

        private static bool ParseAutoFocus(NameValueCollection nameValueCollection)
        {
            return GetBoolValue(nameValueCollection, "autofocus");
        }

        private static bool ParseAutoIris(NameValueCollection nameValueCollection)
        {
            return GetBoolValue(nameValueCollection, "autoiris");
        }

        private static int ParseFocus(NameValueCollection nameValueCollection)
        {
            return GetIntValue(nameValueCollection, "focus");
        }

        private static int ParseZoom(NameValueCollection nameValueCollection)
        {
            return GetIntValue(nameValueCollection, "zoom");
        }

        private static int GetIntValue(NameValueCollection nameValueCollection, string key)
        {
            // A missing, empty or non-numeric value gives -1. Repeated keys read as "1,2", which
            // fails to parse and also gives -1.
            var value = nameValueCollection[key] ?? string.Empty;
            if (!int.TryParse(value, out var result))
            {
                return -1;
            }

            return result;
        }

        private static bool GetBoolValue(NameValueCollection nameValueCollection, string key)
        {
            // A missing key becomes an empty string, which OnOffToBool reads as false.
            var value = nameValueCollection[key] ?? string.Empty;
            return OnOffToBool(value);
        }

        private static bool OnOffToBool(string value)
        {
            // Only "on", in any letter case, is true; "off", "1", "true" and anything else give
            // false.
            return string.Equals("on", value, StringComparison.OrdinalIgnoreCase);
        }
    }
}
