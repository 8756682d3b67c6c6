using System;
using System.Text;
using Newtonsoft.Json;

namespace IxtaLin.Decoder.PropertiesV1
{
    /// <summary>
    /// Refers by id only: Stream to a StreamModel.StreamId and Pane to a PaneModel.PaneId. No link
    /// is checked here.
    /// </summary>
    [Serializable]
    [JsonObject]
    public class SegmentModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SegmentModel"/> class.
        /// </summary>
        /// <param name="stream">Stream id.</param>
        /// <param name="pane">Pane id.</param>
        public SegmentModel(int stream, int pane)
        {
            Stream = stream;
            Pane = pane;
        }

        #region Public Members

        /// <summary>
        /// Stream id.
        /// </summary>
        [JsonProperty("stream")]
        public int Stream { get; set; }

        /// <summary>
        /// Pane id.
        /// </summary>
        [JsonProperty("pane")]
        public int Pane { get; set; }

        #endregion
    }
}
