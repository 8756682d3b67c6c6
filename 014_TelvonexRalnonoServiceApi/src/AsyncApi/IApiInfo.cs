namespace Telvonex.Ralnono.ServiceApi.AsyncApi;

/// <summary>
/// Title and semantic version of an API.
/// </summary>
public interface IApiInfo
{
    /// <summary>
    ///     The version of the API compliant with semantic versioning standard version 2.0.0.
    /// </summary>
    SemVer Version { get; }

    /// <summary>
    ///     The Title of the API.
    /// </summary>
    string Title { get; }
}
