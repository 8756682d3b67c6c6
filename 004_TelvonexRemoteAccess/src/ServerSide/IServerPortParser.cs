namespace Telvonex.RemoteAccess.ServerSide
{
    /// <summary>
    /// Interface for operation code and port methods
    /// </summary>
    public interface IServerPortParser
    {
        /// <summary>
        /// Parse port received from client
        /// </summary>
        /// <param name="message">Message with Port</param>
        /// <returns>Port number</returns>
        int ParsePort(byte[] message);

        /// <summary>
        /// Adds offset to port number
        /// </summary>
        /// <param name="relativePort">Port to offset</param>
        /// <returns>Port number with offset</returns>
        int GetPort(int relativePort);
    }
}
