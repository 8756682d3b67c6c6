namespace Telvonex.Ralnono.ServiceApi.Services.Common.Models.ReplyStatus.V1;

/// <summary>
/// Possible values of ReplyStatusCode.
/// </summary>
public static class ReplyStatusCode
{
    /// <summary>
    /// Ok
    /// </summary>
    public static readonly int Ok = 0;
    /// <summary>
    /// Failed
    /// </summary>
    public static readonly int Failed = 1;
    
    /// <summary>
    /// Determines whether a status code is Ok.
    /// </summary>
    public static bool IsOk(int statusCode)
    {
        // Only 0 counts as ok; any other code, including unknown ones, is treated as not ok.
        return statusCode.Equals(Ok);
    }
}
