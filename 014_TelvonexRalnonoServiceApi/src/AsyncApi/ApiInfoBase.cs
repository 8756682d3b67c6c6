/*
 * Subclasses supply Title and Version, and ToString joins them into one line with the version text
 * quoted.
 */
namespace Telvonex.Ralnono.ServiceApi.AsyncApi;

public abstract class ApiInfoBase : IApiInfo
{
    public abstract SemVer Version { get; }
    public abstract string Title { get; }

    public override string ToString()
    {
        return $@"{Title} with version '{Version.VersionText}'";
    }
}
