namespace IxtaLin.Common.Net
{
    /// <summary>
    /// Http keep alive configuration
    /// </summary>
    public interface IHttpKeepAliveConfiguration
    {
        /// <summary>
        /// Controls use of http-keepalive for a device
        /// </summary>
        /// <param name="address">camera address</param>
        /// <returns>true to send keep-alive</returns>
        bool UseKeepAlive(string address);
    }
}
