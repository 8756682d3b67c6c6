/*
 * One target entry. It requires an id of zero or more and a name of up to 255 characters.
 */
using System.ComponentModel.DataAnnotations;

namespace Telvonex.Ralnono.ServiceApi.Services.RalnonoServer.AudioManagerPro.Common.V1.Models;

public class AudioManagerTargetV1
{
    [Required]
    [Range(0, int.MaxValue)]
    public int TargetId { get; set; }

    [Required]
    [StringLength(255)]
    public string NiceName { get; set; }

    [Required]
    public bool MicrophoneEnabled { get; set; }

    [Required]
    public AudioManagerTargetTypeV1 Type { get; set; }

    /// <summary>
    /// The audio source may be left null, since Range passes null values. A value that is set must
    /// be zero or more.
    /// </summary>
    [Range(0, int.MaxValue)]
    public int? AudioSourceId { get; set; }
}
