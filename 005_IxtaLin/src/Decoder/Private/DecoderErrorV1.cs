/*
 * Holds one error entry of a version 1.0 decoder reply, as read by ResponseParserV1.
 */
using Newtonsoft.Json;
using System.ComponentModel;

namespace IxtaLin.Decoder.Private
{
    internal class DecoderErrorV1
    {
        public DecoderErrorV1(int code, string message, int streamId = -1, int viewId = -1)
        {
            Code = code;
            Message = message;
            StreamId = streamId;
            ViewId = viewId;
        }

        public int Code { get; }

        public string Message { get; }

        /// <summary>
        /// When the JSON omits streamId or viewId, Populate fills in -1 instead of 0, matching the
        /// constructor default.
        /// </summary>
        [DefaultValue(-1), JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
        public int StreamId { get; }

        [DefaultValue(-1), JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
        public int ViewId { get; }
    }
}
