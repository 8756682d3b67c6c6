/*
 * Keep-alive policy that turns keep-alive on for every address, whatever its value.
 */
namespace IxtaLin.Common.Net.Private
{
    internal class DefaultHttpKeepAliveConfiguration : IHttpKeepAliveConfiguration
    {
        public bool UseKeepAlive(string address)
        {
            return true;
        }
    }
}
