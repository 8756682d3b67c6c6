using System;
using Telvonex.Remoting.Client;
using Telvonex.Remoting.Common;

namespace Telvonex.Remoting
{
    /// <summary>
    /// Publishes services (and dispatchers) of this process on network endpoints, where remoting
    /// clients call them; the returned uri is where each one is reached.
    /// </summary>
    public interface IRemotingServer
    {
        Id LocalId { get; }

        RemoteUri PublishService<T>(T serviceInstance, Uri uri = null);

        RemoteUri PublishService<T>(Func<T> instanceProvider, Uri uri = null);

        RemoteUri PublishService(Type type, Func<object> instanceProvider, Uri serviceUri = null);

        RemoteUri PublishService(ServiceOptions serviceOptions);

        RemoteUri PublishDispatcher<T>(Func<object> instanceProvider, Uri uri = null);

        RemoteUri PublishDispatcher(Type type, Func<object> instanceProvider, Uri serviceUri = null);

        void Close();
    }
}
