using System;

namespace Telvonex.Ralnono.ServiceApi.AsyncApi.MessageHeader;

/// <summary>
/// An attribute to specify the message version on a message header.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public sealed class MessageVersionAttribute : Attribute
{
    private readonly Lazy<SemVer> version;
        
    /// <summary>
    /// The message version.
    /// </summary>
    public SemVer Version => version.Value;
        
    /// <summary>
    /// Initializes an instance of a <see cref="MessageVersionAttribute"/>.
    /// </summary>
    /// <param name="versionText">The version text.</param>
    public MessageVersionAttribute(string versionText)
    {
        // SemVer.Parse runs on the first Version read, so malformed text fails there and Lazy
        // rethrows the cached exception afterwards.
        version = new Lazy<SemVer>(() => SemVer.Parse(versionText));
    }
}
