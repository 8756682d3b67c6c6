using System;

namespace Telvonex.FrameDecoding.DirectXMediaObject.Flags
{
    /// <summary>
    /// Media type test behaviour flags
    /// </summary>
    [Flags]
    public enum DmoSetTypes
    {
        /// <summary>
        /// No behaviour flag
        /// </summary>
        None = 0,
        /// <summary>
        /// The type is not set after the test had passed if flag is set
        /// </summary>
        TestOnly = 0x1,
        /// <summary>
        /// All streams are cleared before setting the new type, and unspecified streams are cleared
        /// If this flag is not set, or the type is not set, media type is cleared on only the
        /// specified streams
        /// </summary>
        Clear = 0x2
    }
}
