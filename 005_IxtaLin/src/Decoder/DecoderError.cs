using IxtaLin.Decoder.Private;

namespace IxtaLin.Decoder
{
    /// <summary>
    /// Action to take when the playback reaches its end
    /// </summary>
    public enum ActionOnPlaybackEnd
    {
        /// <summary>
        /// Restart playback, default value.
        /// </summary>
        TriggerRestartPlayback = 0,
        /// <summary>
        /// Freeze the playback on the last frame. 
        /// </summary>   
        TriggerFreezePlayback = 1,
        /// <summary>
        /// Skips to the next source in the list of sources,
        /// the one given by StreamUri. If the endOfPlaybackAction is "TriggerNextView" when reaching
        /// the last source in the list of sources, it will jump to the first source in the list
        /// </summary>
        TriggerNextView = 2,
        /// <summary>
        /// Trigger an error 
        /// </summary>
        TriggerError = 3
    }

    /// <summary>
    /// Kind of media source a decoder plays from; the explicit values are part of the contract and
    /// should not be renumbered.
    /// </summary>
    public enum MediaSourceType
    {
        /// <summary>
        /// A live stream source.
        /// </summary>
        Stream = 0,
        /// <summary>
        /// A recorded file source.
        /// </summary>
        File = 1
    }
}
