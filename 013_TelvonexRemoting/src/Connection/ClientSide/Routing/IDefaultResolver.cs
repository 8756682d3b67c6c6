using Telvonex.Remoting.Plugins;

namespace Telvonex.Remoting.Connection.ClientSide.Routing
{
    /// <summary>
    /// The engine's own resolver (routing on the first parameter), asked when the configured
    /// IResolver finds no target.
    /// </summary>
    internal interface IDefaultResolver : IResolver
    {
    }
}
