/*
 * Turns JSON text from a device into on-screen control models. The three public entry points first
 * treat blank text, or text starting with "Error:", as no result. Languages and feature groups
 * both go through OnScreenControlsResponse, and an unparseable reply or an error object is
 * rejected with BranenorProtocolException. Feature groups are then deserialized one language entry
 * at a time and validated recursively. A feature whose users or parameters fail to parse is logged
 * and removed rather than failing the whole reply. A triggered control reply has its type and VMS
 * hint strings mapped to enums.
 */
namespace IxtaLin.OnScreenControls.Private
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
        /// <inheritdoc />
        public OnScreenControlsResponse ParseLanguagesResponse(string response)
        {
            // The prefix test ignores case, so "error: timeout" is treated the same as "Error:
            // timeout" and yields null without any JSON parsing.
            if (string.IsNullOrWhiteSpace(response) || response.StartsWith("Error:", StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }

            return ParseLanguagesResponseInternal(response);
        }

        /// <inheritdoc />
        public IList<FeatureGroup> ParseOnScreenControlResponse(string response)
        {
            // Both a blank reply and an empty parsed result end as null, so callers cannot tell
            // them apart.
            if (string.IsNullOrWhiteSpace(response) || response.StartsWith("Error:", StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }

            return ParseOnScreenControlResponseInternal(response);
        }

        /// <inheritdoc />
        public OnScreenControlResponse ParseDeviceOnScreenControlResponse(string response)
        {
            // Unlike the other entry points, this one returns an object rather than null, with
            // IsResponse set to false to mark the missing reply.
            if (string.IsNullOrWhiteSpace(response) || response.StartsWith("Error:", StringComparison.OrdinalIgnoreCase))
            {
                return new OnScreenControlResponse
                {
                    IsResponse = false
                };
            }

            return ParseTriggeredOnScreenControlResponse(response);
        }

        /// <summary>Parses the OnScreenControl Languages response from the BRANENOR API.</summary>
        /// <param name="response">The response from the BRANENOR API.</param>
        /// <returns>The parsed OnScreenControlGroup.</returns>
        private static OnScreenControlsResponse ParseLanguagesResponseInternal(string response)
        {
            Parameter.RequiresNotNull(response, nameof(response));

            var languagesResponse = JsonConvert.DeserializeObject<OnScreenControlsResponse>(response);
            // The deserializer yields null for input such as the JSON literal null. That case is
            // reported as unparseable rather than returned.
            if (languagesResponse == null)
            {
                throw new BranenorProtocolException("Invalid (unparseable) On Screen Control response from Device");
            }

            // An error object in the JSON fails the whole call, even if language data is also
            // present.
            if (languagesResponse.Error != null)
            {
                throw new BranenorProtocolException(
                    string.Format(
                        CultureInfo.InvariantCulture,
                        "Error in On Screen Control response, code: [{0}], message: [{1}]",
                        languagesResponse.Error.ErrorCode,
                        languagesResponse.Error.ErrorMessage));
            }

            return languagesResponse;
        }

        private static OnScreenControlResponse ParseTriggeredOnScreenControlResponse(string response)
        {
            var onScreenControlResponse = JsonConvert.DeserializeObject<OnScreenControlResponse>(response);
            // A null deserialization result is rejected by the null check at the start of
            // validation.
            ValidateOnScreenControlsResponse(onScreenControlResponse);
            return onScreenControlResponse;
        }

        private static void ValidateOnScreenControlsResponse(OnScreenControlResponse onScreenControlResponse)
        {
            Parameter.RequiresNotNull(onScreenControlResponse, nameof(onScreenControlResponse));

            // Only the raw strings are read here. The parsed enum values overwrite the response's
            // own properties in place.
            onScreenControlResponse.ResponseVmsHint = ParseVmsHint(onScreenControlResponse.UnParsedVmsHint);
            onScreenControlResponse.ResponseType = ParseResponseType(onScreenControlResponse.UnParsedType);
        }

        /// <summary>
        /// The match is exact and case-sensitive, so "String", a null value or any unlisted type
        /// maps to Unknown instead of throwing.
        /// </summary>
        private static ResponseValueType ParseResponseType(string unParsedType)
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

        /// <summary>
        /// Only "display" and "store" are recognised; anything else, including null, becomes
        /// Unknown.
        /// </summary>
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

        /// <summary>Parses the OnScreenControl response from the BRANENOR API.</summary>
        /// <param name="response">The response from the BRANENOR API.</param>
        /// <returns>The parsed OnScreenControlGroup.</returns>
        private static IList<FeatureGroup> ParseOnScreenControlResponseInternal(string response)
        {
            Parameter.RequiresNotNull(response, nameof(response));
            var onScreenControlGroups = new List<FeatureGroup>();

            var onScreenControlResponse = JsonConvert.DeserializeObject<OnScreenControlsResponse>(response);
            if (onScreenControlResponse == null)
            {
                throw new BranenorProtocolException("Invalid (unparseable) On Screen Control response from Device");
            }

            if (onScreenControlResponse.Error != null)
            {
                throw new BranenorProtocolException(
                    string.Format(
                        CultureInfo.InvariantCulture,
                        "Error in On Screen Control response, code: [{0}], message: [{1}]",
                        onScreenControlResponse.Error.ErrorCode,
                        onScreenControlResponse.Error.ErrorMessage));
            }

            // Each entry's key is a language code and its value is that language's feature group
            // JSON.
            foreach (var onScreenControlsResponseData in onScreenControlResponse.OnScreenControlsResponseData)
            {
                // The token is written back to JSON text and deserialized again into a
                // FeatureGroup. A null result, such as a JSON null value, is skipped without a log
                // entry.
                var onScreenControlGroup = JsonConvert.DeserializeObject<FeatureGroup>(onScreenControlsResponseData.Value.ToString());

                if (onScreenControlGroup != null)
                {
                    ValidateOnScreenControlGroup(onScreenControlGroup);
                    // The language comes from the dictionary key rather than the group's own JSON,
                    // and is set only after validation.
                    onScreenControlGroup.Language = onScreenControlsResponseData.Key;
                    onScreenControlGroups.Add(onScreenControlGroup);
                }
            }

            // A reply whose data has no usable groups yields null rather than an empty list.
            if (!onScreenControlGroups.Any())
            {
                return null;
            }

            return onScreenControlGroups;
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes",
            Justification = "We need to handle all errors and just remove the problematic on screen control")]
        private static void ValidateOnScreenControlGroup(FeatureGroup featureGroup)
        {
            Parameter.RequiresNotNull(featureGroup, nameof(featureGroup));

            // Child groups are validated first, depth-first, so a feature is pruned at every
            // nesting level, not just the top.
            foreach (var childFeatureGroup in featureGroup.FeatureGroups)
            {
                ValidateOnScreenControlGroup(childFeatureGroup);
            }
            var featuresWithError = new List<Feature>();
            foreach (var feature in featureGroup.Features)
            {
                // Users are assigned before parameters are parsed, so a parameter failure can
                // leave a feature with users set. It is still removed from the group.
                try
                {
                    feature.Users = ParseUsers(feature);
                    ParseParameters(feature);
                }
                catch (Exception exception)
                {
                    // Any exception drops only this feature; the other features and the group
                    // itself are kept.
                    Log.Warn(exception);
                    featuresWithError.Add(feature);
                }
            }

            // The features that failed are filtered out by reference to the list collected above.
            // Where is evaluated lazily, so the filter runs each time Features is enumerated.
            featureGroup.Features = featureGroup.Features.Where(f => !featuresWithError.Contains(f));
        }

        private static IList<UserType> ParseUsers(Feature feature)
        {
            Parameter.RequiresNotNull(feature, nameof(feature));

            // One unrecognised user string makes the whole list fail, which removes the feature.
            return feature.UnparsedUsers.Select(ParseUser).ToList();
        }

        private static UserType ParseUser(string unparsedUser)
        {
            // A null or whitespace entry fails here, before the switch is reached.
            Parameter.RequiresNotNullOrWhiteSpace(unparsedUser, nameof(unparsedUser));

            switch (unparsedUser)
            {
                case "admin":
                    return UserType.Admin;
                case "operator":
                    return UserType.Operator;
                case "event":
                    return UserType.Event;
                case "ptz":
                    return UserType.Ptz;
                default:
                    // The raw user string becomes the exception message, for example "viewer" for
                    // an unlisted role.
                    throw new InvalidEnumArgumentException(unparsedUser);
            }
        }

        private static void ParseParameters(Feature feature)
        {
            Parameter.RequiresNotNull(feature, nameof(feature));

            // A feature with no parameters is valid and keeps its existing Parameters collection
            // unchanged.
            if (feature.UnparsedParameters == null)
            {
                return;
            }

            foreach (var parameter in feature.UnparsedParameters)
            {
                var parsedParameter = ParseParameter(parameter);
                // Parameters are added in JSON order. An exception part way through leaves earlier
                // ones added, and the feature is then discarded by its caller.
                feature.Parameters.Add(parsedParameter);
            }
        }

        private static ParameterBase ParseParameter(KeyValuePair<string, JToken> parameter)
        {
            Parameter.RequiresNotNull(parameter.Value, nameof(parameter));
            ParameterBase parsedParameter;
            // A missing "type" reads as null, which falls to the default case and throws.
            var parameterType = parameter.Value.Value<string>("type");
            switch (parameterType)
            {
                case "coordinate":
                    parsedParameter = ParseCoordinateParameter(parameter.Value);
                    break;
                case "line":
                    parsedParameter = new ShapeParameter(ShapeType.Line);
                    break;
                case "box":
                    parsedParameter = new ShapeParameter(ShapeType.Box);
                    break;
                case "polygon":
                    parsedParameter = new ShapeParameter(ShapeType.Polygon);
                    break;
                case "range":
                    parsedParameter = ParseRangeParameter(parameter.Value);
                    break;
                case "multiOptions":
                    // The options come from the "values" array. A missing array fails the null
                    // check in ParseMultiOptionValues.
                    parsedParameter = new MultiOptionsParameter(ParseMultiOptionValues(parameter.Value["values"]))
                    {
                        DefaultValue = parameter.Value.Value<string>("defaultValue"),
                    };
                    break;
                case "string":
                    parsedParameter = new StringParameter
                    {
                        DefaultValue = parameter.Value.Value<string>("defaultValue"),
                    };
                    break;
                case "fixed":
                    parsedParameter = new JsonFixedParameter();
                    break;
                case "context":
                    parsedParameter = new JsonContextParameter();
                    break;
                case "keyOnly":
                    parsedParameter = new JsonKeyOnlyParameter();
                    break;
                case "toggleState":
                    parsedParameter = ParseToggleStateParameter(parameter.Value);
                    break;
                default:
                    throw new InvalidEnumArgumentException(parameterType);
            }

            // These common fields are filled after the type-specific object is built, and they
            // apply to every parameter type.
            parsedParameter.ParameterName = parameter.Key;
            parsedParameter.NiceName = parameter.Value.Value<string>("niceName");

            var jsonVariableFormat = parameter.Value.Value<string>("jsonVariableFormat");
            // An absent or empty format leaves the property at its default instead of mapping to
            // Unknown.
            if (!string.IsNullOrEmpty(jsonVariableFormat))
            {
                parsedParameter.JsonVariableFormat = ParseJsonVariableFormat(jsonVariableFormat);
            }

            parsedParameter.JsonKey = parameter.Value.Value<string>("key");

            parsedParameter.JsonValue = parameter.Value.Value<string>("value");
            return parsedParameter;
        }

        private static ParameterBase ParseCoordinateParameter(JToken parameterValue)
        {
            // The same "jsonVariableFormat" field picks the class here, and it is also parsed
            // again into the enum by ParseParameter. For example, "array" gives a
            // JsonCoordinateParameter and any other value gives a coordinate ShapeParameter.
            var coordinateType = parameterValue.Value<string>("jsonVariableFormat");
            if (coordinateType == "array")
            {
                return new JsonCoordinateParameter();
            }

            return new ShapeParameter(ShapeType.Coordinate);
        }

        private static RangeParameter ParseRangeParameter(JToken propValue)
        {
            Parameter.RequiresNotNull(propValue, nameof(propValue));

            // Numeric limits are read as doubles. The unit must be "integer" or "fraction",
            // otherwise the parameter fails and its feature is dropped.
            return new RangeParameter
            {
                Max = propValue.Value<double>("max"),
                Min = propValue.Value<double>("min"),
                Step = propValue.Value<double>("step"),
                Unit = ParseUnitType(propValue.Value<string>("unit")),
                DefaultValue = propValue.Value<string>("defaultValue")
            };
        }

        private static JsonToggleStateParameter ParseToggleStateParameter(JToken propValue)
        {
            Parameter.RequiresNotNull(propValue, nameof(propValue));

            // The toggle definition lives under the "currentState" object. Any exception while
            // reading it reaches the catch in ValidateOnScreenControlGroup.
            var toggleStateDefinition = ParseToggleStateDefinition(propValue.Value<JObject>("currentState"));
            return new JsonToggleStateParameter(toggleStateDefinition);
        }

        private static ToggleStateDefinition ParseToggleStateDefinition(JObject propValue)
        {
            var body = propValue.Value<string>("body");
            var url = propValue.Value<string>("url");
            var requestType = propValue.Value<string>("requestType");
            var requestPayload = propValue.Value<string>("requestPayload");
            ToggleStateDefinitionBody toggleStateDefinitionBody = null;
            // The comparison is case-sensitive. The body is deserialized only for "POST", and
            // every other request type keeps a null body.
            if (requestType == "POST")
            {
                toggleStateDefinitionBody = JsonConvert.DeserializeObject<ToggleStateDefinitionBody>(body);
            }

            var states = ParseStates(propValue.Value<JArray>("states"));
            return new ToggleStateDefinition(url, requestType, requestPayload, toggleStateDefinitionBody, states);
        }

        private static IList<State> ParseStates(JArray states)
        {
            // Each state is built from its niceName, info, value, match and path strings, in that
            // order, and array order is kept.
            return states.Select(state => new State(state.Value<string>("niceName"),
                                             state.Value<string>("info"),
                                             state.Value<string>("value"),
                                             state.Value<string>("match"),
                                             state.Value<string>("path")))
                         .ToList();
        }

        /// <summary>
        /// A null or unlisted unit throws, because the switch has no null case.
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
        /// A null format maps to Unknown, while any unlisted non-null name, such as "float",
        /// throws.
        /// </summary>
        private static JsonVariableFormat ParseJsonVariableFormat(string jsonVariableFormat)
        {
            switch (jsonVariableFormat)
            {
                case "string":
                    return JsonVariableFormat.String;
                case "integer":
                    return JsonVariableFormat.Integer;
                case "fraction":
                    return JsonVariableFormat.Fraction;
                case "exponent":
                    return JsonVariableFormat.Exponent;
                case "boolean":
                    return JsonVariableFormat.Boolean;
                case "array":
                    return JsonVariableFormat.Array;
                case "null":
                    return JsonVariableFormat.Null;
                case null:
                    return JsonVariableFormat.Unknown;
                default:
                    throw new InvalidEnumArgumentException(jsonVariableFormat);
            }
        }

        /// <summary>
        /// Builds a map from each option's value to its display name. For example,
        /// [{value:"on",niceName:"On"},{value:"off",niceName:"Off"}] gives {"on":"On","off":"Off"}.
        /// </summary>
        private static IDictionary<string, string> ParseMultiOptionValues(IEnumerable<JToken> multiOptionValues)
        {
            Parameter.RequiresNotNull(multiOptionValues, nameof(multiOptionValues));
            var parsedMultiOptionValues = new Dictionary<string, string>();
            foreach (JToken multiOptionValue in multiOptionValues)
            {
                var parsedValue = multiOptionValue.Value<string>("value");
                var parsedNiceName = multiOptionValue.Value<string>("niceName");
                // Dictionary.Add throws on a repeated value or a null value, and that exception
                // drops the owning feature.
                parsedMultiOptionValues.Add(parsedValue, parsedNiceName);
            }

            return parsedMultiOptionValues;
        }
    }
}
