/*
 * Converts CancellationToken values to and from string DTOs as they cross a connection. When
 * sending, ToDto registers the token with the client-side cancellation service under the
 * connection's URI and sends the returned id as text. When receiving, FromDto wraps that text in a
 * CancellationId and asks the server-side service for a proxy token tied to the id and the
 * connection. TryGetDtoType returns null for every other type, so only CancellationToken is
 * handled here.
 */
using System;
using System.Threading;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Connection.Common;
using Telvonex.Remoting.Plugins;

namespace Telvonex.Remoting.Connection.Serializing.Private.TypeConverters.Cancellation
{
    internal class CancellationTokenDtoConverter : IDtoConverter
    {
        private readonly IClientSideCancellationService clientSideCancellationService;
        private readonly IServerSideCancellationService serverSideCancellationService;

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="clientSideCancellationService">
        /// The cancellation service used when <see cref="CancellationToken"/>
        /// is serialized back to the client
        /// </param>
        /// <param name="serverSideCancellationService">
        /// The cancellation service used when <see cref="CancellationToken"/> 
        /// is deserialized on the server.
        /// </param>
        public CancellationTokenDtoConverter(
            IClientSideCancellationService clientSideCancellationService,
            IServerSideCancellationService serverSideCancellationService)
        {
            this.clientSideCancellationService = clientSideCancellationService;
            this.serverSideCancellationService = serverSideCancellationService;
        }

        public Type TryGetDtoType(Type originalType)
        {
            if (originalType == typeof(CancellationToken))
            {
                // The token travels as the text form of its registered id, so the DTO type is
                // string.
                return typeof(string);
            }

            return null;
        }

        public object ToDto(object originalObject, Type originalType, DataContext context)
        {
            var ct = (CancellationToken)originalObject;
            var remoteUri = context.ConnectionUri;
            // The registration result is sent in its string form, which is the exact text FromDto
            // later wraps in a CancellationId.
            return this.clientSideCancellationService.RegisterCancellationToken(ct, remoteUri).ToString();
        }

        public object FromDto(object dtoObject, Type originalType, DataContext context)
        {
            var id = new CancellationId((string)dtoObject);
            // The proxy is canceled later when an IsCancelledDto with this id arrives, or when
            // this connection closes or faults.
            return this.serverSideCancellationService.GetCancellationTokenProxy(id, context.ConnectionUri);
        }
    }
}
