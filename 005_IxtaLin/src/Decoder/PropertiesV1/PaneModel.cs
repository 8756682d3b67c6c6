using System;
using System.Text;
using Newtonsoft.Json;

namespace IxtaLin.Decoder.PropertiesV1
{
    /// <summary>
    /// Pane rectangle with an id that SegmentModel.Pane refers to.
    /// </summary>
    [Serializable]
    [JsonObject]
    public class PaneModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PaneModel"/> class.
        /// </summary>
        /// <param name="paneId">Pane id.</param>
        /// <param name="left">Left coordinate of pane.</param>
        /// <param name="right">Right coordinate of pane.</param>
        /// <param name="top">Top coordinate of pane.</param>
        /// <param name="bottom">Bottom coordinate of pane.</param>
        public PaneModel(int paneId, double left, double right, double top, double bottom)
        {
            // Parameter order is left, right, top, bottom, not DecoderPane's left, top, right,
            // bottom. Use named arguments when converting between them.
            PaneId = paneId;
            Left = left;
            Right = right;
            Top = top;
            Bottom = bottom;
        }

        #region Public Members

        /// <summary>
        /// Pane Id
        /// </summary>
        [JsonProperty("paneId")]
        public int PaneId { get; set; }

        /// <summary>
        /// Left coordinate of pane.
        /// </summary>
        [JsonProperty("left")]
        public double Left { get; set; }

        /// <summary>
        /// Right coordinate of pane.
        /// </summary>
        [JsonProperty("right")]
        public double Right { get; set; }

        /// <summary>
        /// Top coordinate of pane.
        /// </summary>
        [JsonProperty("top")]
        public double Top { get; set; }

        /// <summary>
        /// Bottom coordinate of pane.
        /// </summary>
        [JsonProperty("bottom")]
        public double Bottom { get; set; }

        #endregion
    }
}
