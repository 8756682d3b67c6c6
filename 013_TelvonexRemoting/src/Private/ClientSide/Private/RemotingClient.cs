/*
 * Implements the client facade by delegating to the collaborators passed to the constructor.
 * Resolving an interface goes through a proxy cache keyed by interface type, with the proxy
 * factory building any missing entry. The synchronous Call overloads set an ambient client context
 * holding the target address and token around one invocation, so code run inside the delegate can
 * read them. Sending, posting, connecting, disconnecting and closing are forwarded to the service
 * client.
 */
namespace Telvonex.Remoting.Private.ClientSide.Private
{
	using Telvonex.Remoting.Private.ClientSide.Private.RequestHandling;
	using Telvonex.Remoting.Common;
	using System;
	using System.Threading;
	using System.Threading.Tasks;

	internal class RemotingClient : IRemotingClient
	{
		private readonly ClientProxyCache clientProxyCache;

		private readonly IClientProxy clientProxy;

		private readonly IRemoting remoting;

		private readonly IServiceClient serviceClient;

		public RemotingClient(IClientProxy clientProxy, ClientProxyCache clientProxyCache, IRemoting remoting,
			IServiceClient serviceClient)
		{
			this.clientProxy = clientProxy;
			this.clientProxyCache = clientProxyCache;
			this.remoting = remoting;
			this.serviceClient = serviceClient;
		}

		public Id LocalId => remoting.LocalId;

		public TInterface Resolve<TInterface>() where TInterface : class
		{
			return (TInterface) Resolve(typeof (TInterface));
		}

		public object Resolve(Type interfaceType)
		{
			// The factory lambda ignores its parameter and captures interfaceType; both hold the
			// same type here, so the result is the same.
			return clientProxyCache.GetOrAdd(interfaceType, type => clientProxy.Create(interfaceType));
		}

		public T Call<T>(Func<T> remoteCall, RemoteUri remoteUri, CancellationToken ct)
		{
			try
			{
				ClientContext.Current = new ClientContext(remoteUri, ct);
				return remoteCall();
			}
			finally
			{
				// Cleared in finally so an exception from the delegate does not leave a stale
				// context set for later code.
				ClientContext.Current = null;
			}
		}

		public void Call(Action remoteCall, RemoteUri remoteUri, CancellationToken ct)
		{
			try
			{
				ClientContext.Current = new ClientContext(remoteUri, ct);
				remoteCall();
			}
			finally
			{
				ClientContext.Current = null;
			}
		}

		public Task SendAsync<T>(T data, RemoteUri remoteUri, CancellationToken ct)
		{
			var dataToSend = Data.From(data);
			return serviceClient.SendAsync(dataToSend, remoteUri, ct);
		}

		public Task PostAsync<T>(T data, RemoteUri remoteUri, CancellationToken ct)
		{
			var dataToSend = Data.From(data);
			return serviceClient.PostAsync(dataToSend, remoteUri, ct);
		}

		public Task ConnectAsync(RemoteUri remoteUri, CancellationToken ct)
		{
			return serviceClient.ConnectAsync(remoteUri, ct);
		}

		public void Disconnect(Uri remoteUri)
		{
			// The plain Uri is wrapped because the service client accepts only RemoteUri.
			serviceClient.Disconnect(new RemoteUri(remoteUri));
		}

		public void Close()
		{
			serviceClient.Close();
		}
	}
}
