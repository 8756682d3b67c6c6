/*
 * Request message wrapping one Device that holds request, device, MAC address and application
 * identifiers.
 */
using Telvonex.Ralnono.ServiceApi.AsyncApi.MessageHeader;
using Telvonex.Ralnono.ServiceApi.Services.Common.Models;
using Telvonex.Ralnono.ServiceApi.Utility;

namespace Telvonex.Ralnono.ServiceApi.Services.Analyticscg.InstallMotionDetectionRequest.V2.Model;

/// <summary>
/// The message version and the header version are both "2.0.0".
/// </summary>
[MessageVersion("2.0.0")]
[HeaderVersion(HeaderVersions.V2Text)]
[MessageId("installMotionDetectionRequest")]
public class InstallMotionDetectionRequestV2
{
    /// <summary>
    /// Device
    /// </summary>
    public Device Device { get; set; }

    /// <summary>
    /// Returns a string representation
    /// </summary>
    public override string ToString()
    {
        // Device renders through its own ToString, e.g. "(Device, (RequestId, r1), (DeviceId, d1),
        // ...)"; a null Device prints as "(Device, )".
        return ModelToStringHelper.GetPropertiesString(this);
    }
}
