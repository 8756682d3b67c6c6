/*
 * Request body of playSequence: the sequence id and an optional resume timeout.
 */
using IxtaLin.Decoder.Properties;
using Newtonsoft.Json;

namespace IxtaLin.Decoder.Private
{
    internal class PlaySequenceParams
    {
        public PlaySequenceParams(long id, uint? resumeTimeoutInSeconds)
        {
            this.Id = id;
            this.ResumeTimeoutInSeconds = resumeTimeoutInSeconds;
        }
        
        [JsonProperty("id")]
        public long Id { get; }
        
        /// <summary>
        /// A null timeout leaves resumeTimeout out of the JSON entirely instead of sending null,
        /// which is how PlaySequenceAsync omits it.
        /// </summary>
        [JsonProperty("resumeTimeout", NullValueHandling = NullValueHandling.Ignore)]
        public uint? ResumeTimeoutInSeconds { get; }
    }
}
