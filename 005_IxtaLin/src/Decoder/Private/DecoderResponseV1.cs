/*
 * Full JSON envelope of a version 1.0 decoder reply, deserialized by ResponseParserV1.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace IxtaLin.Decoder.Private
{
    internal class DecoderResponseV1<T>
    {
        public DecoderResponseV1(string apiVersion, string method, string context, T data, IReadOnlyList<DecoderErrorV1> errors)
        {
            this.ApiVersion = apiVersion;
            this.Method = method;
            this.Context = context;
            this.Data = data;
            this.Errors = errors;
        }

        [JsonProperty(PropertyName = "apiVersion")]
        public string ApiVersion { get; }

        [JsonProperty(PropertyName = "context")]
        public string Context { get; }

        [JsonProperty(PropertyName = "method")]
        public string Method { get; }

        /// <summary>
        /// Null when the reply has no errors field, and DecoderResultV1 turns that null into an
        /// empty list. ResponseParserV1 rejects a reply where both this and Data are null.
        /// </summary>
        [JsonProperty(PropertyName = "errors")]
        public IReadOnlyList<DecoderErrorV1> Errors { get; }

        [JsonProperty(PropertyName = "data")]
        public T Data { get; }
    }
}
