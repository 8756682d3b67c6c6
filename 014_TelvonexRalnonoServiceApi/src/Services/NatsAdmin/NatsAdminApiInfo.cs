/*
 * Describes the NATS admin component API as version 1.0.0, registered as an IApiInfo singleton by
 * AddRalnonoApiInfoRegistrations.
 */
using System;
using Telvonex.Ralnono.ServiceApi.AsyncApi;

namespace Telvonex.Ralnono.ServiceApi.Services.NatsAdmin;

/// <summary>
/// Telvonex.Ralnono.ServiceApi.Services.NatsAdmin profile
/// </summary>
public class NatsAdminApiInfo : ApiInfoBase
{
    /// <inheritdoc />
    public override SemVer Version => ApiVersion;

    /// <inheritdoc />
    public override string Title => $"NATS Admin Component API";
    /// <summary>
    /// Parsed once when the type initializes; Version returns this instance.
    /// </summary>
    private static readonly SemVer ApiVersion = SemVer.Parse("1.0.0");
}
