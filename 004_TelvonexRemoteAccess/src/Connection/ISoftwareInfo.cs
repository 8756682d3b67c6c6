/*
 * Exposes a single read-only software name string.
 */
namespace Telvonex.RemoteAccess.Connection
{
    public interface ISoftwareInfo
    {
        string SoftwareName { get; }
    }
}
