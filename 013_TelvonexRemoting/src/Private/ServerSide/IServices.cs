/*
 * Registry of published services that publishes a type at a URI with an instance factory. It calls
 * methods either asynchronously with a CallContext or synchronously with a ConnectionContext. It
 * can remove one URI or all of them.
 */
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Private.Common;
using System;
using System.Threading.Tasks;

namespace Telvonex.Remoting.Private.ServerSide 
{
    interface IServices
    {
        void Publish(Uri serviceUri, Type type, Func<object> instanceProvider);
        Task<T> CallLocalAsync<T>(MethodCall methodCall, CallContext context);
        object Call(MethodCall methodCall, ConnectionContext context);
        void RemoveAll();
        void Remove(Uri uri);
    }
}
