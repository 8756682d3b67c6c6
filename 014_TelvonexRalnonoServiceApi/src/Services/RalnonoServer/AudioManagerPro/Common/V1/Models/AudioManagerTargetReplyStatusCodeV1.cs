/*
 * Reply status codes for target operations. Ok reuses the shared success code, and the remaining
 * codes are numbers specific to this area.
 */
using Telvonex.Ralnono.ServiceApi.Services.Common.Models.ReplyStatus.V1;

namespace Telvonex.Ralnono.ServiceApi.Services.RalnonoServer.AudioManagerPro.Common.V1.Models;

public static class AudioManagerTargetReplyStatusCodeV1
{
    public static int Ok = ReplyStatusCode.Ok;
    public static int InternalError = 1100;
    public static int NotFound = 1200;
    public static int InvalidRequest = 2100;
}
