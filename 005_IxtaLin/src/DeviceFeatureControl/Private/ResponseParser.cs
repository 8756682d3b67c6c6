/*
 * Turns device reply text into feature-control objects with Newtonsoft.Json. Each public method
 * first screens out blank text or text starting with "Error:", then hands off to a private parser.
 * Feature listings pass through ValidateFeatureGroup, which recurses through nested groups and
 * converts each feature's raw users and parameters into typed values. A feature whose conversion
 * throws is logged and dropped instead of failing the whole reply. Reply type and hint strings
 * fall back to Unknown, while user, parameter-type and unit strings must match exactly or throw.
 */
namespace IxtaLin.DeviceFeatureControl.Private
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    internal class ResponseParser : IResponseParser
    {
        /// <summary>
        /// Returns null on blank input or on text starting with "Error:". Throws
        /// BranenorProtocolException if the JSON is unreadable or carries an error object.
        /// </summary>
        public FeatureConnectResponse ParseLanguagesResponse(string response)
        {
            // The prefix test ignores case, so a reply such as "error: busy" is also screened out
            // before any JSON parsing.
            if (string.IsNullOrWhiteSpace(response) || response.StartsWith("Error:", System.StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }

            return ParseLanguagesResponseInternal(response);
        }

        /// <summary>
        /// Screened text gives null; otherwise the result holds one group per language, or null
        /// when no group survives.
        /// </summary>
        public IList<FeatureGroup> ParseFeaturesResponse(string response)
        {
            if (string.IsNullOrWhiteSpace(response) || response.StartsWith("Error:", System.StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }

            return ParseFeaturesResponseInternal(response);
        }

        public FeatureResponse ParseDeviceFeatureResponse(string response)
        {
            if (string.IsNullOrWhiteSpace(response) || response.StartsWith("Error:", System.StringComparison.OrdinalIgnoreCase))
            {
                // This method never returns null: screened text yields a response flagged
                // IsResponse = false, while the two listing methods return null.
                return new FeatureResponse { IsResponse = false };
            }

            return ParseTriggeredFeatureResponse(response);
        }

        /// <summary>
        /// Deserializes the whole reply and throws when nothing could be read or when the device
        /// filled in its Error object, putting the code and message into the exception text.
        /// </summary>
        private static FeatureConnectResponse ParseLanguagesResponseInternal(string response)
        {
            Parameter.RequiresNotNull(response);

            var featureConnectResponse = JsonConvert.DeserializeObject<FeatureConnectResponse>(response);

            if (featureConnectResponse == null)
            {
                throw new BranenorProtocolException("Invalid (unparseable) response from Device");
            }

            if (featureConnectResponse.Error != null)
            {
                throw new BranenorProtocolException(string.Format(CultureInfo.InvariantCulture, "Error in feature response, code: [{0}], message: [{1}]", featureConnectResponse.Error.ErrorCode, featureConnectResponse.Error.ErrorMessage));
            }

            return featureConnectResponse;
        }

        /// <summary>
        /// Deserializes the trigger reply, then converts its raw type and hint strings into enum
        /// values on the same object, so the result carries both forms.
        /// </summary>
        private static FeatureResponse ParseTriggeredFeatureResponse(string response)
        {
            var featureResponse = JsonConvert.DeserializeObject<FeatureResponse>(response);
            ValidateFeatureResponse(featureResponse);
            return featureResponse;
        }

        private static void ValidateFeatureResponse(FeatureResponse featureResponse)
        {
            Parameter.RequiresNotNull(featureResponse);
            // Both conversions fall back to Unknown rather than throwing, so an unexpected type or
            // hint never fails a trigger reply.
            featureResponse.ResponseVmsHint = ParseVmsHint(featureResponse.UnParsedVmsHint);
            featureResponse.ResponseType = ParseFeatureResponseType(featureResponse.UnParsedType);
        }

        /// <summary>
        /// Exact, case-sensitive match: "String" or a null value both reach default and give
        /// Unknown.
        /// </summary>
        private static ResponseValueType ParseFeatureResponseType(string unParsedType)
        {
            switch (unParsedType)
            {
                case "string":
                    return ResponseValueType.String;
                case "integer":
                    return ResponseValueType.Integer;
                case "boolean":
                    return ResponseValueType.Boolean;
                case "array":
                    return ResponseValueType.Array;
                case "object":
                    return ResponseValueType.Object;
                default:
                    return ResponseValueType.Unknown;
            }
        }

        private static ResponseVmsHint ParseVmsHint(string unParsedVmsHint)
        {
            switch (unParsedVmsHint)
            {
                case "display":
                    return ResponseVmsHint.Display;
                case "store":
                    return ResponseVmsHint.Store;
                default:
                    return ResponseVmsHint.Unknown;
            }
        }

        /// <summary>
        /// Reads the same envelope as the languages reply, but treats FeatureConnectResponseData as
        /// a map from language key to a feature-group object.
        /// </summary>
        private static IList<FeatureGroup> ParseFeaturesResponseInternal(string response)
        {
            Parameter.RequiresNotNull(response);
            var featureGroups = new List<FeatureGroup>();
            var featureConnectResponse = JsonConvert.DeserializeObject<FeatureConnectResponse>(response);
            if (featureConnectResponse == null)
            {
                throw new BranenorProtocolException("Invalid (unparseable) response from Device");
            }

            if (featureConnectResponse.Error != null)
            {
                throw new BranenorProtocolException(string.Format(CultureInfo.InvariantCulture, "Error in feature response, code: [{0}], message: [{1}]", featureConnectResponse.Error.ErrorCode, featureConnectResponse.Error.ErrorMessage));
            }

            foreach (var languageEntry in featureConnectResponse.FeatureConnectResponseData)
            {
                // Each entry's value is written back to JSON text and deserialized again as a
                // FeatureGroup; a value that yields null is skipped.
                var group = JsonConvert.DeserializeObject<FeatureGroup>(languageEntry.Value.ToString());
                if (group != null)
                {
                    ValidateFeatureGroup(group);
                    // The language comes from the entry key, not the group JSON; data keyed "en"
                    // and "de" yields two groups with those languages.
                    group.Language = languageEntry.Key;
                    featureGroups.Add(group);
                }
            }

            // An empty result becomes null, the same value the public method returns for blank or
            // error text.
            return featureGroups.Any() ? featureGroups : null;
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "We need to handle all errors and just remove the problematic feature")]
        private static void ValidateFeatureGroup(FeatureGroup featureGroup)
        {
            Parameter.RequiresNotNull(featureGroup);

            foreach (var group in featureGroup.FeatureGroups)
            {
                ValidateFeatureGroup(group);
            }

            var featuresWithError = new List<Feature>();
            foreach (var feature in featureGroup.Features)
            {
                try
                {
                    // Users are assigned before parameters are parsed, so after a parameter error
                    // Users is already set and any parameters appended so far remain on the
                    // dropped feature.
                    feature.Users = ParseUsers(feature);
                    ParseParameters(feature);
                }
                catch (Exception e)
                {
                    // Remove widgets with incorrect data, and log what's wrong
                    Log.Warn(e);
                    featuresWithError.Add(feature);
                }
            }

            // Where is deferred, so the filter runs against the captured failure list each time
            // Features is enumerated.
            featureGroup.Features = featureGroup.Features.Where(f => !featuresWithError.Contains(f));
        }

        /// <summary>
        /// One unknown role throws and, through ValidateFeatureGroup, drops the whole feature;
        /// ["admin","viewer"] fails on "viewer".
        /// </summary>
        private static IList<UserType> ParseUsers(Feature feature)
        {
            Parameter.RequiresNotNull(feature);

            return feature.UnparsedUsers.Select(ParseUser).ToList();
        }

        private static UserType ParseUser(string unparsedUser)
        {
            Parameter.RequiresNotNullOrWhiteSpace(unparsedUser);

            // Matching is case-sensitive, so "Admin" throws like any unknown role.
            switch (unparsedUser)
            {
                case "admin":
                    return UserType.Admin;
                case "operator":
                    return UserType.Operator;
                case "event":
                    return UserType.Event;
                default:
                    throw new InvalidEnumArgumentException(unparsedUser);
            }
        }

        /// <summary>
        /// A missing parameter object leaves the feature without parameters; otherwise entries are
        /// converted and appended in JSON order.
        /// </summary>
        private static void ParseParameters(Feature feature)
        {
            Parameter.RequiresNotNull(feature);

            if (feature.UnParsedParameters == null)
            {
                return;
            }

            foreach (var unParsedParameterEntry in feature.UnParsedParameters)
            {
                var parameter = ParseParameter(unParsedParameterEntry);

                feature.FeatureParameters.Add(parameter);
            }
        }

        /// <summary>
        /// The "type" field picks the parameter class; the entry key becomes ParameterName and
        /// "niceName" the NiceName. For example "threshold":
        /// {"type":"range","min":0,"max":100,"step":5,"unit":"integer"} gives a RangeParameter
        /// named "threshold" with Min 0, Max 100, Step 5 and Unit Integer.
        /// </summary>
        private static ParameterBase ParseParameter(KeyValuePair<string, JToken> parameter)
        {
            Parameter.RequiresNotNull(parameter.Value);

            ParameterBase returnParameter;
            var parameterType = parameter.Value.Value<string>("type");
            switch (parameterType)
            {
                case "coordinate":
                    returnParameter = new ShapeParameter(ShapeType.Coordinate);
                    break;
                case "line":
                    returnParameter = new ShapeParameter(ShapeType.Line);
                    break;
                case "box":
                    returnParameter = new ShapeParameter(ShapeType.Box);
                    break;
                case "polygon":
                    returnParameter = new ShapeParameter(ShapeType.Polygon);
                    break;
                case "range":
                    returnParameter = ParseRangeParameter(parameter.Value);
                    break;
                case "multiOptions":
                    // The default is kept as a raw string and is not checked against the option
                    // keys.
                    returnParameter = new MultiOptionsParameter(ParseMultiOptionValues(parameter.Value["values"])) { DefaultValue = parameter.Value.Value<string>("defaultValue") };
                    break;
                case "string":
                    returnParameter = new StringParameter() { DefaultValue = parameter.Value.Value<string>("defaultValue") };
                    break;
                default:
                    // An unknown or missing type throws, which drops the owning feature.
                    throw new InvalidEnumArgumentException(parameterType);
            }

            returnParameter.ParameterName = parameter.Key;
            returnParameter.NiceName = parameter.Value.Value<string>("niceName");
            return returnParameter;
        }

        /// <summary>
        /// Bounds are read as doubles even for an integer unit; the default stays a raw string.
        /// </summary>
        private static RangeParameter ParseRangeParameter(JToken propValue)
        {
            Parameter.RequiresNotNull(propValue);

            return new RangeParameter
            {
                Max = propValue.Value<double>("max"),
                Min = propValue.Value<double>("min"),
                Step = propValue.Value<double>("step"),
                Unit = ParseUnitType(propValue.Value<string>("unit")),
                DefaultValue = propValue.Value<string>("defaultValue")
            };
        }

        /// <summary>
        /// A range without a "unit" field reaches default with null and throws, so each range
        /// parameter needs one of the two units.
        /// </summary>
        private static UnitType ParseUnitType(string unit)
        {
            switch (unit)
            {
                case "integer":
                    return UnitType.Integer;
                case "fraction":
                    return UnitType.Fraction;
                default:
                    throw new InvalidEnumArgumentException(unit);
            }
        }

        /// <summary>
        /// Maps each option's "value" to its "niceName"; [{"value":"a","niceName":"Auto"}] gives
        /// key "a" with "Auto".
        /// </summary>
        private static IDictionary<string, string> ParseMultiOptionValues(IEnumerable<JToken> multiOptionValues)
        {
            Parameter.RequiresNotNull(multiOptionValues);

            var values = new Dictionary<string, string>();
            foreach (var element in multiOptionValues)
            {
                var value = element.Value<string>("value");
                var niceName = element.Value<string>("niceName");
                // Dictionary.Add throws on a repeated or null value, which drops the feature.
                values.Add(value, niceName);
            }

            return values;
        }
    }
}
