using Telvonex.Ralnono.ServiceApi.AsyncApi;

namespace Telvonex.Ralnono.ServiceApi.Services.Common.Models;

/// <summary>
/// Contains header version constants.
/// </summary>
public static class HeaderVersions
{
    /// <summary>
    /// Header version v1 - as text.
    /// </summary>
    public const string V1Text = "1.0.0";
    /// <summary>
    /// Version version v2 - as text.
    /// </summary>
    public const string V2Text = "2.0.0";
        
    /// <inheritdoc cref="SemVer"/>
    public static SemVer V1 { get; } = SemVer.Parse(V1Text);
    /// <inheritdoc cref="SemVer"/>
    public static SemVer V2 { get; } = SemVer.Parse(V2Text);
}
