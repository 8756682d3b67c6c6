/*
 * Client-side entry point that hands out cached proxies, runs proxy invocations inside a
 * per-thread call context, and forwards connection management to the call service.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Connection.Common;
using Telvonex.Remoting.Connection.ClientSide.RequestHandling;
using Telvonex.Remoting.Plugins;

namespace Telvonex.Remoting.Connection.ClientSide
{
    internal class RemotingClient : IRemotingClient
    {
        private readonly IClientProxyProvider clientProxyProvider;

        private readonly ICallService callService;

        private readonly IRemotingShutdownTaskCancellationService remotingShutdownTaskCancellationService;

        public RemotingClient(
            IClientProxyProvider clientProxyProvider,
            ICallService callService,
            IRemotingShutdownTaskCancellationService remotingShutdownTaskCancellationService)
        {
            this.clientProxyProvider = clientProxyProvider;
            this.callService = callService;
            this.remotingShutdownTaskCancellationService = remotingShutdownTaskCancellationService;
        }

        public TInterface Resolve<TInterface>()
            where TInterface : class
        {
            return (TInterface)Resolve(typeof(TInterface));
        }

        public object Resolve(Type interfaceType)
        {
            return clientProxyProvider.Get(interfaceType);
        }

        /// <summary>
        /// The URI and token reach the proxy only through ClientCallContext.Current, so remoteCall
        /// must invoke the proxy synchronously on this thread. The finally clears the context even
        /// when the call throws, so a later proxy call made without this wrapper does not pick up
        /// this target.
        /// </summary>
        public T Call<T>(Func<T> remoteCall, RemoteUri remoteUri, CancellationToken ct)
        {
            try
            {
                ClientCallContext.Current = new ClientCallContext(remoteUri, ct);

                return remoteCall();
            }
            finally
            {
                ClientCallContext.Current = null;
            }
        }

        /// <summary>
        /// Same context handling as the generic overload, for calls that return nothing.
        /// </summary>
        public void Call(Action remoteCall, RemoteUri remoteUri, CancellationToken ct)
        {
            try
            {
                ClientCallContext.Current = new ClientCallContext(remoteUri, ct);

                remoteCall();
            }
            finally
            {
                ClientCallContext.Current = null;
            }
        }

        public Task ConnectAsync(RemoteUri remoteUri, CancellationToken ct)
        {
            return callService.ConnectAsync(remoteUri, ct);
        }

        public void Disconnect(Uri remoteUri)
        {
            callService.Disconnect(new RemoteUri(remoteUri));
        }

        /// <summary>
        /// The service client is closed first; only afterwards are the tasks tracked by the
        /// shutdown service cancelled.
        /// </summary>
        public void Close()
        {
            callService.Close();
            remotingShutdownTaskCancellationService.CancelAllTasks();
        }
    }
}
