using Telvonex.Remoting.Server.Plugins;

namespace Telvonex.Remoting.Client.Private.Routing
{
    /// <summary>
    /// The client's own resolver (routing on the first parameter), asked when the configured
    /// IResolver finds no target.
    /// </summary>
    internal interface IDefaultResolver : IResolver
    {
    }
}
