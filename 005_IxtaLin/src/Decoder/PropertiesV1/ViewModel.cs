using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace IxtaLin.Decoder.PropertiesV1
{
    [Serializable]
    [JsonObject]
    public class ViewModel
    {
        /// <summary>
        /// Default view: id 0, duration 0, and an empty segment list to add to, since Segments has
        /// no setter.
        /// </summary>
        public ViewModel()
            : this(0, 0, new List<SegmentModel>())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ViewModel"/> class.
        /// </summary>
        /// <param name="viewId">View id.</param>
        /// <param name="duration">View duration in seconds.</param>
        /// <param name="segments">Media assigned to a pane.</param>
        [JsonConstructor]
        public ViewModel(int viewId, int duration, IList<SegmentModel> segments)
        {
            // Duration is in whole seconds, so a 90-second view is 90. Segments are kept by
            // reference.
            ViewId = viewId;
            Duration = duration;
            Segments = segments;
        }

        #region Public Members

        /// <summary>
        /// View id.
        /// </summary>
        [JsonProperty("viewId")]
        public int ViewId { get; set; }

        /// <summary>
        /// View duration in seconds.
        /// </summary>
        [JsonProperty("duration")]
        public int Duration { get; set; }

        /// <summary>
        /// Media assigned to a pane.
        /// </summary>
        [JsonProperty("segments")]
        public IList<SegmentModel> Segments { get; }

        #endregion
    }
}
