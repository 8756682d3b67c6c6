/*
 * Creates what DeviceFeatureClient sends: JSON FeatureConnectRequest bodies for listing languages
 * or all features, and, for triggering, a CGI path plus query parameters taken from a feature's
 * RequestUrl. Placeholders in that query are filled from the feature's own parameters through
 * GetParameterValue. The class keeps no state between calls.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using Telvonex.Core.Logging;
using Newtonsoft.Json;
using static IxtaLin.DeviceFeatureControl.BranenorDeviceFeatureApi;

namespace IxtaLin.DeviceFeatureControl.Private
{
    internal class RequestBuilder : IRequestBuilder
    {
        public string BuildLanguagesRequest(Version apiVersion)
        {
            // ToString(2) keeps only major and minor, so version 1.0 is sent as "1.0"; each call
            // gets a new GUID as its context.
            var request = new FeatureConnectRequest
            {
                ApiVersion = apiVersion.ToString(2),
                Context = Guid.NewGuid().ToString(),
                Method = MethodLanguages,
            };

            return JsonConvert.SerializeObject(request);
        }

        public string BuildFeaturesRequest(Version apiVersion)
        {
            var request = new FeatureConnectRequest
            {
                ApiVersion = apiVersion.ToString(2),
                Context = Guid.NewGuid().ToString(),
                Method = MethodGetAllFeatures,
            };

            return JsonConvert.SerializeObject(request);
        }

        public TriggerFeatureRequestData BuildFeatureTriggerRequest(Feature feature)
        {

            // Parameters starts as an empty collection, so a URL with no '?' still yields a
            // usable, empty query.
            var webRequest = new TriggerFeatureRequestData() { Parameters = new NameValueCollection() };

            // Example: "path/a.cgi?mode=on&level={level}" gives the path "path/a.cgi" and the
            // query "mode=on&level={level}"; any text after a second '?' is ignored.
            var tokens = feature.RequestUrl.Split('?');
            webRequest.CgiPath = tokens[0];

            if (tokens.Length > 1)
            {
                webRequest.Parameters = ParseParameters(tokens[1], feature);
            }

            return webRequest;
        }

        private static NameValueCollection ParseParameters(string parameters, Feature feature)
        {
            var nvc = new NameValueCollection();

            var parameterTokens = parameters.Split('&');
            foreach (string parameterToken in parameterTokens)
            {
                // Only the first two pieces are used, so any text after a second '=' in a pair is
                // dropped.
                var keyValueTokens = parameterToken.Split('=');

                // Check if parameter value refers to a feature parameter
                if (keyValueTokens[1].StartsWith("{", StringComparison.OrdinalIgnoreCase))
                {
                    // Drops the first and last characters without checking that the last one is
                    // '}': "{level}" (length 7) becomes Substring(1, 5) = "level", which is then
                    // matched exactly against ParameterName.
                    string parameterName = keyValueTokens[1].Substring(1, keyValueTokens[1].Length - 2);
                    string parameterValue =
                        feature.FeatureParameters.FirstOrDefault(item => item.ParameterName == parameterName)
                            .GetParameterValue();

                    nvc.Add(keyValueTokens[0], parameterValue);
                    Log.Debug($"Adding parameter: {keyValueTokens[0]}={parameterValue}", memberName: nameof(ParseParameters));
                }
                else
                {
                    // predefined parameter
                    nvc.Add(keyValueTokens[0], keyValueTokens[1]);
                    Log.Debug($"Adding (predefined) parameter: {keyValueTokens[0]}={keyValueTokens[1]}",
                        memberName: nameof(ParseParameters));

                }
            }

            return nvc;
        }
    }
}
