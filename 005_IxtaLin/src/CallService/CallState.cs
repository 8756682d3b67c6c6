namespace IxtaLin.CallService
{
    /// <summary>
    /// Defines CallState's that can be represented in BRANENOR.
    /// </summary>
    public enum CallState
    {
        /// <summary>
        /// No call is in progress.
        /// </summary>
        Idle,

        /// <summary>
        /// The device is trying to establish the call.
        /// </summary>
        Calling,

        /// <summary>
        /// The call is successfully established.
        /// </summary>
        Active,

        /// <summary>
        /// The device is closing the call
        /// </summary>
        Terminating,

        /// <summary>
        /// The call has ended.
        /// </summary>
        Terminated
    }
}
