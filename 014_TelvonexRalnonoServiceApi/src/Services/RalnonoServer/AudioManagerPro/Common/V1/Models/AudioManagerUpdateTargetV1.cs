/*
 * Partial update of a target, located by its required non-negative id.
 */
using System.ComponentModel.DataAnnotations;

namespace Telvonex.Ralnono.ServiceApi.Services.RalnonoServer.AudioManagerPro.Common.V1.Models;

public class AudioManagerUpdateTargetV1
{
    [Required]
    [Range(0, int.MaxValue)]
    public int TargetId { get; set; }

    /// <summary>
    /// The name may be omitted, because StringLength passes null. A name that is given must be 1 to
    /// 255 characters long, so an empty string is rejected.
    /// </summary>
    [StringLength(255, MinimumLength = 1)]
    public string NiceName { get; set; }

    public bool MicrophoneEnabled { get; set; }

    public AudioManagerTargetTypeV1 Type { get; set; }

    [Range(0, int.MaxValue)]
    public int? AudioSourceId { get; set; }
}
