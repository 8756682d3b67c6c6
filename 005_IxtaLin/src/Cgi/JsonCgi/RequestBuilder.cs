/*
 * Builds the JSON body of a CGI command from an API version, a method name and optional
 * parameters, which go either under params or at the top level.
 */
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace IxtaLin.Cgi.JsonCgi
{
    internal class RequestBuilder : IRequestBuilder
    {
        public string GetJsonContent(string apiVersion, string operation, object parameters = null, bool sendInParams = true)
        {
            // For example, version 1.0, method getX and parameters {a:1} give
            // {"apiVersion":"1.0","method":"getX","a":1} here, and give "params":{"a":1} when
            // sendInParams is true.
            if (!sendInParams && parameters != null)
            {
                // The parameter's members are sent at the top level, beside apiVersion and method.
                var root = Newtonsoft.Json.Linq.JObject.FromObject(new Command { ApiVersion = apiVersion, Method = operation });
                // A parameter member named apiVersion or method replaces the value set above.
                root.Merge(Newtonsoft.Json.Linq.JObject.FromObject(parameters));
                return root.ToString(Formatting.None);
            }


            var command = new Command
            {
                ApiVersion = apiVersion,
                Method = operation,
                Parameters = parameters
            };

            // Null parameters are left out of the output because params ignores null values, and
            // this also holds when sendInParams is false.
            return JsonConvert.SerializeObject(command);
        }

        private class Command
        {
            [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "Used in JsonConvert")]
            [JsonProperty("apiVersion")]
            public string ApiVersion { get; set; }

            [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "Used in JsonConvert")]
            [JsonProperty("method")]
            public string Method { get; set; }

            [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "Used in JsonConvert")]
            [JsonProperty("params", NullValueHandling = NullValueHandling.Ignore)]
            public object Parameters { get; set; }
        }
    }
}
