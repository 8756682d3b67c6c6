/*
 * Holds the outcome of a dynamic DNS registration for one serial number, which must not be blank;
 * it counts as successful exactly when no error code was given.
 */
using Telvonex.Core.Contracts;

namespace Telvonex.Web.DynamicDns
{
    public class DnsRegisterResult
    {
        internal DnsRegisterResult(string serialNumber, int? errorCode = null)
        {
            Parameter.RequiresNotNullOrWhiteSpace(serialNumber);
            SerialNumber = serialNumber;
            ErrorCode = errorCode;
        }

        public string SerialNumber { get; private set; }
        public int? ErrorCode { get; private set; }

        public bool IsSuccess
        {
            get
            {
                return !ErrorCode.HasValue;
            }
        }
    }
}
