/*
 * Version 1 request that asks for targets, either by listing ids or by giving an index range.
 */
using System.Collections.Generic;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Message.Validation;
using Telvonex.Ralnono.ServiceApi.AsyncApi.MessageHeader;
using Telvonex.Ralnono.ServiceApi.Services.Common.Models;
using System.ComponentModel.DataAnnotations;
using Telvonex.Ralnono.ServiceApi.Services.RalnonoServer.AudioManagerPro.Common.V1.Models;

namespace Telvonex.Ralnono.ServiceApi.Services.RalnonoServer.AudioManagerPro.GetTargets.V1.Models;

[MessageId("getTargetsRequest")]
[MessageVersion("1.0.0")]
[HeaderVersion(HeaderVersions.V2Text)]
public class GetAudioManagerTargetsRequestV1
{
    /// <summary>
    /// The ids may be omitted. A list that is present must hold 1 to 1000 ids, and each id must
    /// fall between 0 and int.MaxValue.
    /// </summary>
    [ValidateEachItem(typeof(RangeAttribute), 0, int.MaxValue)]
    [MinItems(1)]
    [MaxItems(1000)]
    public IReadOnlyList<int> TargetIds { get; set; }

    /// <summary>
    /// The range is also optional. When present, its own start and count limits are checked.
    /// </summary>
    [ValidateObject]
    public AudioManagerTargetsRangeV1 Range { get; set; }
}
