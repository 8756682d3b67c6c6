/*
 * Adds an awaitable CloseAsync to two WCF client types by wrapping the ICommunicationObject
 * BeginClose/EndClose pair in a Task through Task.Factory.FromAsync.
 */
using IxtaLin.ActionRules.Services.EventService;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;

namespace System.ServiceModel
{
    [ExcludeFromCodeCoverage]
    internal static class ClientBaseExtension
    {
        public static Task CloseAsync(this ClientBase<IxtaLin.ActionRules.Services.ActionService.Action> client)
        {
            // Casting to ICommunicationObject exposes BeginClose and EndClose, which ClientBase
            // implements explicitly.
            ICommunicationObject iClient = client;
            return Task.Factory.FromAsync(iClient.BeginClose, iClient.EndClose, null);
        }

        public static Task CloseAsync(this ClientBase<Event> client)
        {
            ICommunicationObject iClient = client;
            return Task.Factory.FromAsync(iClient.BeginClose, iClient.EndClose, null);
        }
    }
}
