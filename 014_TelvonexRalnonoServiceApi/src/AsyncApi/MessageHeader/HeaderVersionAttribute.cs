using System;

namespace Telvonex.Ralnono.ServiceApi.AsyncApi.MessageHeader;

/// <summary>
/// An attribute to specify the header version on a message header.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public sealed class HeaderVersionAttribute : Attribute
{
    private readonly Lazy<SemVer> version;
        
    /// <summary>
    /// The message version.
    /// </summary>
    public SemVer Version => version.Value;

    /// <summary>
    /// Initializes an instance of the <see cref="HeaderVersionAttribute"/>.
    /// </summary>
    /// <param name="versionText">The version text.</param>
    public HeaderVersionAttribute(string versionText)
    {
        // Parsing waits for the first Version read, so bad text throws there, and Lazy rethrows
        // that same exception on later reads.
        version = new Lazy<SemVer>(() => SemVer.Parse(versionText));
    }
}
