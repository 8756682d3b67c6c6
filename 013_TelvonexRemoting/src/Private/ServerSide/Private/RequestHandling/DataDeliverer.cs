/*
 * Passes incoming Data to the first handler, in enumeration order, whose CanHandle accepts
 * data.Type. Only that handler is awaited. The handler list is resolved on the first delivery.
 */
using System;
using Telvonex.Core.Logging;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Private.Common;
using Telvonex.Remoting.Plugins;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace Telvonex.Remoting.Private.ServerSide.Private.RequestHandling
{
    internal class DataDeliverer : IDataDeliverer
    {
        private readonly Lazy<IEnumerable<IDataHandler>> dataHandlers;

        public DataDeliverer(Lazy<IEnumerable<IDataHandler>> dataHandlers)
        {
            this.dataHandlers = dataHandlers;
        }

        public async Task DeliverAsync(Data data, CallContext context)
        {
            foreach (var handler in this.dataHandlers.Value)
            {
                if (handler.CanHandle(data.Type))
                {
                    await handler.HandleDataAsync(data, context);
                    return;
                }
            }

            // This is reached when no handler accepts the type, including when no handlers are
            // registered.
            throw RemotingError.Create("No handler for " + data.Type);
        }
    }
}
