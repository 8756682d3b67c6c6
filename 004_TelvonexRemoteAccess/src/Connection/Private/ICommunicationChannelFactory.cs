/*
 * Builds an ICommunicationChannel from CommunicationChannelParameters.
 */
namespace Telvonex.RemoteAccess.Connection.Private
{
    internal interface ICommunicationChannelFactory
    {
        ICommunicationChannel CreateChannel(CommunicationChannelParameters parameters);
    }
}
