/*
 * Gets a Connection for a remote URI asynchronously, and closes connections one at a time, by URI,
 * or all together. Faulted reports an exception against a connection.
 */
using Telvonex.Remoting.Common;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Remoting.Private.Connections 
{
    interface IConnectionService
    {
        Task<Connection> GetConnectionAsync(RemoteUri remoteUri, CancellationToken ct);
        void Close(Connection connection);
        void Faulted(Connection connection, Exception e); 
        void Close(RemoteUri remoteUri);
        void CloseAllConnections();  
    }
}
