/*
 * Supplies the User-Agent string that outgoing requests carry.
 */
namespace IxtaLin.Common.Net
{
    public interface IBranenorUserAgentConfiguration
    {
        string GetUserAgent();
    }
}
