using System.Text.Json.Serialization;

namespace Telvonex.Ralnono.ServiceApi.Services.Common.Models.ReplyStatus.V1;

/// <summary>
/// Contains the status of a reply.
/// </summary>
public class ReplyStatusV1
{
    /// <summary>
    /// Status code for the reply.
    /// </summary>
    [JsonRequired]
    public int StatusCode { get; set; }
    
    /// <summary>
    /// Text description for the reply.
    /// </summary>
    public string StatusMessage { get; set; }
}
