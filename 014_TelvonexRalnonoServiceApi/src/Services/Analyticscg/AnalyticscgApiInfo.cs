/*
 * Describes the analytics config gateway API as version 2.0.0, registered by
 * AddRalnonoApiInfoRegistrations as one of three IApiInfo singletons.
 */
using System;
using Telvonex.Ralnono.ServiceApi.AsyncApi;

namespace Telvonex.Ralnono.ServiceApi.Services.Analyticscg;

/// <summary>
/// Telvonex.Ralnono.ServiceApi.Services.Analyticscg profile
/// </summary>
public class AnalyticscgApiInfo : ApiInfoBase
{
    /// <inheritdoc />
    public override SemVer Version => ApiVersion;

    /// <inheritdoc />
    public override string Title => $"Northwind Analytics Config Gateway API";
    /// <summary>
    /// Parsed once when the type initializes; Version returns this instance.
    /// </summary>
    private static readonly SemVer ApiVersion = SemVer.Parse("2.0.0");
}
