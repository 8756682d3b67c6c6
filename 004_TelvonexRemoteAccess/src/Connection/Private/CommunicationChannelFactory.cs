/*
 * Turns channel parameters into a running CommunicationChannel, giving each one the protocol
 * service injected here; the channel starts its background reader in its constructor, so it reads
 * from the data channel as soon as it is created.
 */
using Telvonex.Core.DependencyInjection; 
using Telvonex.RemoteAccess.Net;

namespace Telvonex.RemoteAccess.Connection.Private
{
    internal class CommunicationChannelFactory : ICommunicationChannelFactory
    {
        private readonly IRemoteAccessAcapProtocolService protocolService;

		/// <summary>
		/// Initializes a new instance of the <see cref="CommunicationChannelFactory"/> class.
		/// </summary>
		/// <param name="protocolService">The protocol service.</param>
		public CommunicationChannelFactory(IRemoteAccessAcapProtocolService protocolService)
        {
            this.protocolService = protocolService;
        }

        public ICommunicationChannel CreateChannel(CommunicationChannelParameters parameters)
        {
            return new CommunicationChannel(this.protocolService, parameters);
        }
    }
}
