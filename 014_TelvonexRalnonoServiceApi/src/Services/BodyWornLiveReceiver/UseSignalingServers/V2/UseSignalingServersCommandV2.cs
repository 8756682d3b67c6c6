using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Telvonex.Ralnono.ServiceApi.AsyncApi;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Message.Validation;
using Telvonex.Ralnono.ServiceApi.AsyncApi.MessageHeader;
using Telvonex.Ralnono.ServiceApi.Services.Common.Models;

namespace Telvonex.Ralnono.ServiceApi.Services.BodyWornLiveReceiver.UseSignalingServers.V2;

/// <summary>
/// Instructs consumers to say goodbye then re-establish with the provided signaling servers.
/// </summary>
[MessageId("bodyWornLiveStreamingUseSignalingServersCommand")]
[MessageVersion("2.0.0")]
[HeaderVersion(HeaderVersions.V2Text)]
public class UseSignalingServersCommandV2
{
    /// <summary>
    /// Base URLs of new signaling servers
    /// </summary>
    [ValidateEachItem(typeof(RequiredAttribute), typeof(RegularExpressionAttribute), @"^[A-Za-z][A-Za-z0-9+.-]*://\S+$")]
    public IReadOnlyList<string> SignalingServers { get; set; }
}
