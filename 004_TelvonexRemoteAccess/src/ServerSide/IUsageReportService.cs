namespace Telvonex.RemoteAccess.ServerSide
{
    /// <summary>
    /// Reports use of relay and p2p
    /// </summary>
    public interface IUsageReportService
    {
        /// <summary>
        /// Must be invoked when a report id has read data of a specific type
        /// </summary>
        /// <param name="id">Id of the report</param>
        /// <param name="bytes">Amount of bytes sent</param>
        /// <param name="reportType">Type of data transfer method</param>
        void Read(string id, int bytes, ReportType reportType);

        /// <summary>
        /// Must be invoked when a report id has wrote data of a specific type
        /// </summary>
        /// <param name="id">Id of the report</param>
        /// <param name="bytes">Amount of bytes sent</param>
        /// <param name="reportType">Type of data transfer method</param>
        void Wrote(string id, int bytes, ReportType reportType);
    }

    /// <summary>
    /// Type of report
    /// </summary>
    public enum ReportType
    {
        /// <summary>
        /// When data is sendt via relay mode
        /// </summary>
        Relay,

        /// <summary>
        /// When data is sendt via peer to peer mode
        /// </summary>
        PeerToPeer,

        /// <summary>
        /// When communication is outside of the server to device tunnel such as ice and other external communication
        /// </summary>
        Control
    }
}
