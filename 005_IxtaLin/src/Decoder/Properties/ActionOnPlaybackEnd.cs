namespace IxtaLin.Decoder.Properties
{
    /// <summary>
    /// Defines behavior after playback has ended
    /// </summary>
    public enum ActionOnPlaybackEnd
    {
        /// <summary>
        /// Numeric values are assumed to match the values the device uses, so they must not be
        /// renumbered.
        /// </summary>
        TriggerRestartPlayback = 0,
        TriggerFreezePlayback = 1,
        TriggerNextView = 2,
        TriggerError = 3
    }
}
