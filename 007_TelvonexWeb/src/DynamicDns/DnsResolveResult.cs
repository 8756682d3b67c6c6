/*
 * Holds what a dynamic DNS lookup returned for one serial number: host name, local and external
 * addresses and ports, and an optional error code. Success is judged only by the absence of an
 * error code, so a successful result can still carry null addresses or ports.
 */
using System.Net;
using Telvonex.Core.Contracts;

namespace Telvonex.Web.DynamicDns
{
    public class DnsResolveResult
    {
        private readonly int? externalPort;
        private readonly int? localPort;

        internal DnsResolveResult(string serialNumber, string hostName, IPAddress localIp, int? localPort, IPAddress externalIp, int? externalPort, int? errorCode = null)
        {
            Parameter.RequiresNotNullOrWhiteSpace(serialNumber);
            ErrorCode = null;
            SerialNumber = serialNumber;
            HostName = hostName;
            LocalIp = localIp;
            this.localPort = localPort;
            ExternalIp = externalIp;
            this.externalPort = externalPort;
            ErrorCode = errorCode;
        }

        public string SerialNumber { get; private set; }
        public int? ErrorCode { get; private set; }
        public string HostName { get; private set; }
        public IPAddress LocalIp { get; private set; }
        /// <summary>
        /// Ports of zero or below are reported as null. For example, 0 or -1 gives null and 8080
        /// gives 8080. A missing port stays null, because comparing null with 0 is false.
        /// </summary>
        public int? LocalPort { get { return localPort <= 0 ? null : localPort; } }
        public IPAddress ExternalIp { get; private set; }
        public int? ExternalPort { get { return externalPort <= 0 ? null : externalPort; } }
        public bool IsSuccess
        {
            get
            {
                return !ErrorCode.HasValue;
            }
        }
    }
}
