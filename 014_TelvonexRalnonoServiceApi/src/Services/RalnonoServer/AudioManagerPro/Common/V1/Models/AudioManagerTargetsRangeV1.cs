/*
 * Selects a slice of targets by giving a non-negative start index and a count of 1 to 1000.
 */
using System.ComponentModel.DataAnnotations;

namespace Telvonex.Ralnono.ServiceApi.Services.RalnonoServer.AudioManagerPro.Common.V1.Models;

public class AudioManagerTargetsRangeV1
{
    [Required]
    [Range(0, int.MaxValue)]
    public int StartIndex { get; set; }

    [Required]
    [Range(1,1000)]
    public int NumberOfElements { get; set; }
}
