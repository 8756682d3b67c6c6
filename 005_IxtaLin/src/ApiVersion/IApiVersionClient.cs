/*
 * The returned Version is nullable, so callers must handle a null result.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace IxtaLin.ApiVersion;

public interface IApiVersionClient
{
    Task<Version?> GetLatestSupportedApiVersionAsync(BranenorDevice device, Version supportedVersion, string? cgiPath, CancellationToken ct);
}
