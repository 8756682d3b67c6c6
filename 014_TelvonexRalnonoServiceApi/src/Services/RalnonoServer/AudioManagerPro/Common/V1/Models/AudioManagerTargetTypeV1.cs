namespace Telvonex.Ralnono.ServiceApi.Services.RalnonoServer.AudioManagerPro.Common.V1.Models;

/// <summary>
/// Members carry explicit values, so the numbers stay fixed if members are reordered or inserted.
/// </summary>
public enum AudioManagerTargetTypeV1
{
    /// <summary>
    /// Target type is a device.
    /// </summary>
    Device = 0,
    /// <summary>
    /// Target type is a zone.
    /// </summary>
    Zone = 1,
}
