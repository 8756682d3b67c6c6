/*
 * Version 1 request that removes targets by id.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Message.Validation;
using Telvonex.Ralnono.ServiceApi.AsyncApi.MessageHeader;
using Telvonex.Ralnono.ServiceApi.Services.Common.Models;

namespace Telvonex.Ralnono.ServiceApi.Services.RalnonoServer.AudioManagerPro.RemoveTargets.V1.Models;

[MessageId("removeTargetsRequest")]
[MessageVersion("1.0.0")]
[HeaderVersion(HeaderVersions.V2Text)]
public class RemoveAudioManagerTargetsRequestV1
{
    /// <summary>
    /// The list may be null. A list that is present must hold 1 to 1000 ids, each between 0 and
    /// int.MaxValue.
    /// </summary>
    [ValidateEachItem(typeof(RangeAttribute), 0, int.MaxValue)]
    [MinItems(1)]
    [MaxItems(1000)]
    public IReadOnlyList<int> TargetIds { get; set; }
}
