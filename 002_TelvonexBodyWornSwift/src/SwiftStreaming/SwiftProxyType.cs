namespace Telvonex.BodyWorn.Swift.SwiftStreaming
{
    /// <summary>
    /// The Swift proxy type.
    /// </summary>
    public enum SwiftProxyType
    {
        /// <summary>
        /// None.
        /// </summary>
        None = 0,

        /// <summary>
        /// Manual.
        /// </summary>
        Manual,

        /// <summary>
        /// Internet explorer.
        /// </summary>
        IE
    }
}
