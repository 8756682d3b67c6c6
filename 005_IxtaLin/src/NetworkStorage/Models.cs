using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace IxtaLin.NetworkStorage
{
    /// <summary>
    /// Description of a media item (snapshot or ongoing/stopped recording).
    /// </summary>
    public class MediaItem
    {
        /// <summary>
        /// Properties are get-only, so Json.NET fills them through this constructor, matching
        /// parameter names to property names case-insensitively; renaming a parameter leaves its
        /// property at the default.
        /// </summary>
        public MediaItem(int mediaId, string mediaProducer, DateTime mediaStartTime, DateTime? mediaStopTime, string mediaType, int mediaChannel, bool mediaOngoing, MediaInformation mediaInformation)
        {
            MediaId = mediaId;
            MediaProducer = mediaProducer;
            MediaStartTime = mediaStartTime;
            // Null while the media is still being recorded, or when the payload has no stop time.
            MediaStopTime = mediaStopTime;
            MediaType = mediaType;
            MediaChannel = mediaChannel;
            MediaOngoing = mediaOngoing;
            MediaInformation = mediaInformation;
        }

        /// <summary>
        /// Media id.
        /// </summary>
        [JsonProperty("mediaId")]
        public int MediaId { get; }

        /// <summary>
        /// Media producer.
        /// </summary>
        [JsonProperty("mediaProducer")]
        public string MediaProducer { get; }

        /// <summary>
        /// Media channel.
        /// </summary>
        [JsonProperty("mediaChannel")]
        public int MediaChannel { get; }

        /// <summary>
        ///  Media start time.
        /// </summary>
        [JsonProperty("mediaStartTime")]
        public DateTime MediaStartTime { get; }

        /// <summary>
        ///  Media stop time.
        /// </summary>
        [JsonProperty("mediaStopTime")]
        public DateTime? MediaStopTime { get; }

        /// <summary>
        /// Media type. Snapshot or Recording
        /// </summary>
        [JsonProperty("mediaType")]
        public string MediaType { get; }

        /// <summary>
        /// Is media currently being recorded
        /// </summary>
        [JsonProperty("mediaOngoing")]
        public bool MediaOngoing { get; }

        /// <summary>
        /// Media info
        /// </summary>
        [JsonProperty("mediaInformation")]
        public MediaInformation MediaInformation { get; }
    }

    /// <summary>
    /// Description of a media video.
    /// </summary>
    public class MediaVideo
    {
        /// <summary>
        /// Get-only properties are bound through this constructor during deserialization, so
        /// parameter names must stay matched to the JSON keys.
        /// </summary>
        public MediaVideo(string encoding, uint width, uint height, string frameRate)
        {
            Encoding = encoding;
            Width = width;
            Height = height;
            // Kept as a string so a rate with more than three decimals is not rounded by parsing.
            FrameRate = frameRate;
        }

        /// <summary>
        /// Encoding of the video stream.
        /// </summary>
        [JsonProperty("encoding")]
        public string Encoding { get; }

        /// <summary>
        /// Width of the video stream in pixels
        /// </summary>
        [JsonProperty("width")]
        public uint Width { get; }

        /// <summary>
        /// Height of the video stream in pixels
        /// </summary>
        [JsonProperty("height")]
        public uint Height { get; }

        /// <summary>
        /// Frame rate of the video stream in frames per second. May contain more than three decimals. The field is only available for video.
        /// </summary>
        [JsonProperty("frameRate")]
        public string FrameRate { get; }
    }

    /// <summary>
    /// Push action description.
    /// </summary>
    public class PushActionItem
    {
        /// <summary>
        /// Enabled and the buffer lengths are passed as plain values here but stored as nullable
        /// properties, so a value built through this constructor is always serialized for them.
        /// </summary>
        public PushActionItem(Guid actionId, string description, string mediaProducer, string mediaOptions, IList<Guid> triggerIds, Guid? targetId, bool enabled, int preBufferLength, int postBufferLength, bool? failoverRecording)
        {
            ActionId = actionId;
            Description = description;
            MediaProducer = mediaProducer;
            MediaOptions = mediaOptions;
            // The list is stored as given, not copied; later changes by the caller show through.
            TriggerIds = triggerIds;
            // A null target is left out of the JSON entirely, not sent as null.
            TargetId = targetId;
            Enabled = enabled;
            PreBufferLength = preBufferLength;
            PostBufferLength = postBufferLength;
            FailoverRecording = failoverRecording;
        }

        /// <summary>
        /// The unique ID of the push action.
        /// </summary>
        [JsonProperty("actionId")]
        public Guid ActionId { get; }

        /// <summary>
        /// Description of the push action.
        /// </summary>
        [JsonProperty("description", NullValueHandling = NullValueHandling.Ignore)]
        public string Description { get; }

        /// <summary>
        /// The media producer to use during the recording. See <see cref="MediaProducerType"/>
        /// </summary>
        [JsonProperty("mediaProducer", NullValueHandling = NullValueHandling.Ignore)]
        public string MediaProducer { get; }

        /// <summary>
        /// A string of branenor parameters that defines a media stream that the I/O trigger uses. Example: ”resolution=1280x960&videocodec=h264”
        /// </summary>
        [JsonProperty("mediaOptions")]
        public string MediaOptions { get; }

        /// <summary>
        /// List of trigger Id's the action should be associated with.
        /// </summary>
        [JsonProperty("triggerIds", NullValueHandling = NullValueHandling.Ignore)]
        public IList<Guid> TriggerIds { get; }

        /// <summary>
        /// Target Id the action should be associated with.
        /// </summary>
        [JsonProperty("targetId", NullValueHandling = NullValueHandling.Ignore)]
        public Guid? TargetId { get; }

        /// <summary>
        /// Enables the action. Default is false.
        /// </summary>
        [JsonProperty("enabled", NullValueHandling = NullValueHandling.Ignore)]
        public bool? Enabled { get; }

        /// <summary>
        /// The pre-buffer length in seconds.
        /// </summary>
        [JsonProperty("preBufferLength", NullValueHandling = NullValueHandling.Ignore)]
        public int? PreBufferLength { get; }

        /// <summary>
        /// The post-buffer length in seconds.
        /// </summary>
        [JsonProperty("postBufferLength", NullValueHandling = NullValueHandling.Ignore)]
        public int? PostBufferLength { get; }

        /// <summary>
        /// If failover recording is enabled, recordings from the failed destination is simultaneously saved to local storage.
        /// </summary>
        [JsonProperty("failoverRecording", NullValueHandling = NullValueHandling.Ignore)]
        public bool? FailoverRecording { get; }
    }

    /// <summary>
    /// Push target destination.
    /// </summary>
    public class PushTargetItem
    {
        /// <summary>
        /// AssociatedActions is stored as given, without a copy.
        /// </summary>
        public PushTargetItem(Guid targetId, string description, string destination, IReadOnlyList<Guid> associatedActions)
        {
            TargetId = targetId;
            Description = description;
            Destination = destination;
            AssociatedActions = associatedActions;
        }

        /// <summary>
        /// The unique ID of the push target.
        /// </summary>
        [JsonProperty("targetId")]
        public Guid TargetId { get; }

        /// <summary>
        /// Description of the push target
        /// </summary>
        [JsonProperty("description")]
        public string Description { get; }

        /// <summary>
        /// URI of the push target with <see cref="RecordingDestinationProtocol"/>. For example: "nas://[username:password@]host[:port]/[path]".
        /// </summary>
        [JsonProperty("destination")]
        public string Destination { get; }

        /// <summary>
        /// Ids of associated push actions.
        /// </summary>
        [JsonProperty("associatedActions")]
        public IReadOnlyList<Guid> AssociatedActions { get; }
    }

    /// <summary>
    /// Request to update external trigger.
    /// </summary>
    public class UpdateExternalTriggerRequest
    {
        /// <summary>
        /// Only TriggerId is required; description and enabled left null are dropped from the JSON,
        /// so the device keeps their current values.
        /// </summary>
        public UpdateExternalTriggerRequest(Guid triggerId, string description = null, bool? enabled = null)
        {
            TriggerId = triggerId;
            Description = description;
            Enabled = enabled;
        }

        /// <summary>
        /// Unique ID of external trigger to update.
        /// </summary>
        [JsonProperty("triggerId")]
        public Guid TriggerId { get; }

        /// <summary>
        /// Optionally update description of the external trigger.
        /// </summary>
        [JsonProperty("description", NullValueHandling = NullValueHandling.Ignore)]
        public string Description { get; }

        /// <summary>
        /// Optionally update Enables the action. 
        /// </summary>
        [JsonProperty("enabled", NullValueHandling = NullValueHandling.Ignore)]
        public bool? Enabled { get; }
    }

    /// <summary>
    /// Partial update: only ActionId is always sent. Every other property that is null is left out
    /// of the JSON, so null means "leave unchanged" and can never clear a value on the device.
    /// </summary>
    public class UpdatePushActionRequest
    {
        /// <summary>
        /// All update fields default to null so a caller names only what should change, for example
        /// new UpdatePushActionRequest(id, enabled: true) sends just actionId and enabled.
        /// </summary>
        public UpdatePushActionRequest(Guid actionId, string description = null, string mediaProducer = null,
            string mediaOptions = null, IReadOnlyList<Guid> triggerIds = null, Guid? targetId=null, bool? enabled = null,
            int? preBufferLength = null, int? postBufferLength = null, bool? failoverRecording = null)
        {
            ActionId = actionId;
            Description = description;
            MediaProducer = mediaProducer;
            MediaOptions = mediaOptions;
            TriggerIds = triggerIds;
            TargetId = targetId;
            Enabled = enabled;
            PreBufferLength = preBufferLength;
            PostBufferLength = postBufferLength;
            FailoverRecording = failoverRecording;
        }

        /// <summary>
        /// Unique ID of push action to update.
        /// </summary>
        [JsonProperty("actionId")]
        public Guid ActionId { get; }

        /// <summary>
        /// Optionally update description of the push action.
        /// </summary>
        [JsonProperty("description", NullValueHandling = NullValueHandling.Ignore)]
        public string Description { get; }

        /// <summary>
        /// Optionally update media producer.
        /// </summary>
        [JsonProperty("mediaProducer", NullValueHandling = NullValueHandling.Ignore)]
        public string MediaProducer { get; }

        /// <summary>
        /// Optionally update media options.
        /// </summary>
        [JsonProperty("mediaOptions", NullValueHandling = NullValueHandling.Ignore)]
        public string MediaOptions { get; }

        /// <summary>
        /// Optionally update trigger ids.
        /// </summary>
        [JsonProperty("triggerIds", NullValueHandling = NullValueHandling.Ignore)]
        public IReadOnlyList<Guid> TriggerIds { get; }

        /// <summary>
        /// Optionally update target id.
        /// </summary>
        [JsonProperty("targetId", NullValueHandling = NullValueHandling.Ignore)]
        public Guid? TargetId { get; }

        /// <summary>
        /// Optionally update enabled. 
        /// </summary>
        [JsonProperty("enabled", NullValueHandling = NullValueHandling.Ignore)]
        public bool? Enabled { get; }

        /// <summary>
        /// Optionally update the pre-buffer length in seconds.
        /// </summary>
        [JsonProperty("preBufferLength", NullValueHandling = NullValueHandling.Ignore)]
        public int? PreBufferLength { get; }

        /// <summary>
        /// Optionally update the post-buffer length in seconds.
        /// </summary>
        [JsonProperty("postBufferLength", NullValueHandling = NullValueHandling.Ignore)]
        public int? PostBufferLength { get; }

        /// <summary>
        /// Optionally update whether to use failover recording
        /// </summary>
        [JsonProperty("failoverRecording", NullValueHandling = NullValueHandling.Ignore)]
        public bool? FailoverRecording { get; }
    }

    /// <summary>
    /// Request to update a push target.
    /// </summary>
    public class UpdatePushTargetRequest
    {
        /// <summary>
        /// Null description or destination is left out of the request, keeping the device's current
        /// value.
        /// </summary>
        public UpdatePushTargetRequest(Guid targetId, string description=null, string destination=null)
        {
            TargetId = targetId;
            Description = description;
            Destination = destination;
        }

        /// <summary>
        /// Unique ID of the push target.
        /// </summary>
        [JsonProperty("targetId")]
        public Guid TargetId { get; }

        /// <summary>
        /// Optionally update description of the push target.
        /// </summary>
        [JsonProperty("description", NullValueHandling = NullValueHandling.Ignore)]
        public string Description { get; }

        /// <summary>
        /// Optionally update the destination of the push target.
        /// </summary>
        [JsonProperty("destination", NullValueHandling = NullValueHandling.Ignore)]
        public string Destination { get; }
    }
}
