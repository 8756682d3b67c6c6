/*
 * Converts CancellationToken values to and from a string for remote calls. When sending, the token
 * is registered with the client-side cancellation service, and the text of the returned id becomes
 * the transmitted value. When receiving, that text is rebuilt into a CancellationId and replaced
 * by a local token from the server-side service, keyed by the connection URI from the DataContext.
 */
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Plugins;
using System;
using System.Threading;

namespace Telvonex.Remoting.Private.Serializing.Private.TypeConverters.Cancellation
{
    internal class CancellationTokenDtoConverter : IDtoConverter
    {
        private readonly IClientSideCancellationService clientSideCancellationService;
        private readonly IServerSideCancellationService serverSideCancellationService;

        public CancellationTokenDtoConverter(IClientSideCancellationService clientSideCancellationService, IServerSideCancellationService serverSideCancellationService)
        {
            this.clientSideCancellationService = clientSideCancellationService;
            this.serverSideCancellationService = serverSideCancellationService;
        }

        public Type TryGetDtoType(Type originalType)
        {
            // Only CancellationToken is handled; returning null tells the caller this converter
            // does not apply to any other type.
            if (originalType == typeof(CancellationToken))
                return typeof(string);
            else
                return null;
        }

        public object ToDto(object originalObject, Type originalType, DataContext context)
        {
            var ct = (CancellationToken)originalObject;
            var remoteUri = context.ConnectionUri;

            var id = clientSideCancellationService.RegisterCancellationToken(ct, remoteUri);
            return id.ToString();
        }

        public object FromDto(object dtoObject, Type originalType, DataContext context)
        {
            var id = new CancellationId((string)dtoObject);
            return serverSideCancellationService.GetCancellationTokenProxy(id, context.ConnectionUri);
        }
    }
}
