/*
 * Delivers a Data item with its call context asynchronously.
 */
using Telvonex.Remoting.Common;
using System.Threading.Tasks;

namespace Telvonex.Remoting.Private.ServerSide.RequestHandling 
{
    interface IDataDeliverer
    {
        Task DeliverAsync(Data data, CallContext context);
    }
}
