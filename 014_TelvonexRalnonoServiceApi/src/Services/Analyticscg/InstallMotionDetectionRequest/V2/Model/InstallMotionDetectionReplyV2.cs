/*
 * Reply message with no payload fields; only its attributes identify it.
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
[MessageId("installMotionDetectionReply")]
public class InstallMotionDetectionReplyV2
{
    /// <summary>
    /// Returns a string representation
    /// </summary>
    public override string ToString()
    {
        // GetProperties finds no properties here, so string.Join returns "".
        return ModelToStringHelper.GetPropertiesString(this);
    }
}
