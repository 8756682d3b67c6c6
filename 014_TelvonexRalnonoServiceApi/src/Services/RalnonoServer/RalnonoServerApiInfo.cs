/*
 * Describes the server API as version 1.0.0, registered with the two other API infos as IApiInfo
 * singletons.
 */
using System;
using Telvonex.Ralnono.ServiceApi.AsyncApi;

namespace Telvonex.Ralnono.ServiceApi.Services.RalnonoServer;

/// <summary>
/// Telvonex.Ralnono.ServiceApi.Services.RalnonoServer profile
/// </summary>
public class RalnonoServerApiInfo : ApiInfoBase
{
    /// <inheritdoc />
    public override SemVer Version => ApiVersion;

    /// <inheritdoc />
    public override string Title => $"Camera Station Server API";
    /// <summary>
    /// Parsed once when the type initializes; Version returns this instance.
    /// </summary>
    private static readonly SemVer ApiVersion = SemVer.Parse("1.0.0");
}
