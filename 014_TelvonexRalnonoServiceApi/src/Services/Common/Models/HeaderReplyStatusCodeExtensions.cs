namespace Telvonex.Ralnono.ServiceApi.Services.Common.Models;

/// <summary>
/// Extension methods working with <see cref="HeaderReplyStatusCode"/>.
/// </summary>
public static class HeaderReplyStatusCodeExtensions
{
    /// <summary>
    /// Codes 1100 through 1999, inclusive, count as replier errors.
    /// </summary>
    private const int ReplierErrorCodeLowerLimit = 1100;
    private const int ReplierErrorCodeUpperLimit = 1999;

    /// <summary>
    /// Codes 2100 through 2999, inclusive, count as requester errors; 2000 to 2099 fall outside
    /// every range.
    /// </summary>
    private const int RequesterErrorCodeLowerLimit = 2100;
    private const int RequesterErrorCodeUpperLimit = 2999;
        
    /// <summary>
    /// Determines if the <see cref="HeaderReplyStatusCode"/> is in a RALNONO - valid code range.
    /// </summary>
    public static bool IsInValidRange(this HeaderReplyStatusCode statusCode)
    {   
        // Only ValidReplyPayload and the two inclusive ranges pass; for example 1100 and 2999 are valid, 1000 and
        // 3000 are not.
        return (int)statusCode is
            (int)HeaderReplyStatusCode.ValidReplyPayload or 
            (>= ReplierErrorCodeLowerLimit and <= ReplierErrorCodeUpperLimit) or
            (>= RequesterErrorCodeLowerLimit and <= RequesterErrorCodeUpperLimit);
    }
}
