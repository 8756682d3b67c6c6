/*
 * Carries the outcome for one device serial number in an upload, with an error code that may be
 * absent.
 */
using Telvonex.Core.Contracts;

namespace Telvonex.Web.Inventory;

public class UploadDevicesResult {
    public UploadDevicesResult(string serialNumber, int? errorCode) {
        Parameter.RequiresNotNullOrWhiteSpace(serialNumber);

        SerialNumber = serialNumber;
        ErrorCode = errorCode;
    }

    public string SerialNumber { get; private set; }
    public int? ErrorCode { get; private set; }
}
