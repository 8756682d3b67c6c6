namespace IxtaLin.CallService
{
    /// <summary>
    /// Defines the direction of a call.
    /// </summary>
    public enum CallDirection
    {
        /// <summary>
        /// The call was made by the device.
        /// </summary>
        Outgoing,

        /// <summary>
        /// The call was received by the device.
        /// </summary>
        Incoming
    }
}
