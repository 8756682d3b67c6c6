/*
 * Routes a data item to the first handler whose CanHandle accepts its type and awaits only that
 * handler. If no handler accepts the type, a remoting error naming the type is thrown.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Connection.Common;
using Telvonex.Remoting.Plugins;

namespace Telvonex.Remoting.Connection.ServerSide.RequestHandling
{
    internal class DataDeliverer : IDataDeliverer
    {
        /// <summary>
        /// Lazy defers resolving the handler list until the first delivery. Handler order decides
        /// which handler wins when several accept the same type.
        /// </summary>
        private readonly Lazy<IEnumerable<IDataHandler>> dataHandlers;
        
        public DataDeliverer(Lazy<IEnumerable<IDataHandler>> dataHandlers)
        {
            this.dataHandlers = dataHandlers;
        }

        public async Task DeliverAsync(Data data, CallContext context)
        {
            foreach (var dataHandler in dataHandlers.Value)
            {
                if (dataHandler.CanHandle(data.Type))
                {
                    await dataHandler.HandleDataAsync(data, context);
                    return;
                }
            }

            throw RemotingError.Create($"No handler for {data.Type}");
        }
    }
}
