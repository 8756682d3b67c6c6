/*
 * Request body that lists panes, streams and views for JSON. Views refer to panes and streams
 * through the ids held in their SegmentModel entries.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;

namespace IxtaLin.Decoder.PropertiesV1
{
    [Serializable]
    [JsonObject]
    public class SetViewModel
    {
        /// <summary>
        /// Starts all three lists empty so callers can add items. The properties are get-only, so
        /// the lists can be filled but not replaced.
        /// </summary>
        public SetViewModel()
            : this(new List<PaneModel>(), new List<StreamModel>(), new List<ViewModel>())
        {
        }

        /// <summary>
        /// Json.NET binds here. The given lists are stored as they are, with no null checks.
        /// </summary>
        [JsonConstructor]
        public SetViewModel(IList<PaneModel> panes, IList<StreamModel> streams, IList<ViewModel> views)
        {
            Panes = panes;
            Streams = streams;
            Views = views;
        }

        #region Public Members

        /// <summary>
        /// List of available panes.
        /// </summary>
        [JsonProperty("panes")]
        public IList<PaneModel> Panes { get; }

        /// <summary>
        /// List of available streams.
        /// </summary>
        [JsonProperty("streams")]
        public IList<StreamModel> Streams { get; }

        /// <summary>
        /// View configuration.
        /// </summary>
        [JsonProperty("views")]
        public IList<ViewModel> Views { get; }

        #endregion
    }
}
