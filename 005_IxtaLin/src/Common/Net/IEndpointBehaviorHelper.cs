/*
 * Asynchronously adds an HTTP message handler behavior for a device and Uri to a WCF client. One
 * overload takes a ClientBase and the other a ChannelFactory.
 */
using System;
using System.ServiceModel;
using System.Threading.Tasks;

namespace IxtaLin.Common.Net
{
    internal interface IEndpointBehaviorHelper
    {
        Task AddHttpMessageHandlerBehaviorAsync<T>(BranenorDevice device, Uri uri, ClientBase<T> actionClient)
            where T : class;

        Task AddHttpMessageHandlerBehaviorAsync<T>(BranenorDevice device, Uri uri, ChannelFactory<T> channelFactory)
            where T : class;
    }
}
