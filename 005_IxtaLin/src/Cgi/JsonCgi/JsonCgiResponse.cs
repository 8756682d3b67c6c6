/*
 * Models a JSON CGI reply whose properties map to the JSON names apiVersion, method, data, error
 * and context, with T as the type of data.
 */
using Newtonsoft.Json;

namespace IxtaLin.Cgi.JsonCgi
{
    internal class JsonCgiResponse<T>
    {
        public JsonCgiResponse(double apiVersion, string method, T data, JsonCgiError error, string context)
        {
            ApiVersion = apiVersion;
            Method = method;
            Data = data;
            Error = error;
            Context = context;
        }

        [JsonProperty("apiVersion")]
        public double ApiVersion { get; }
        
        [JsonProperty("method")]
        public string Method { get; }

        [JsonProperty("data")]
        public T Data { get; }

        /// <summary>
        /// This is the only settable property, so the error can be replaced after construction.
        /// </summary>
        [JsonProperty("error")]
        public JsonCgiError Error { get; set; }

        [JsonProperty("context")]
        public string Context { get; }
    }
}
