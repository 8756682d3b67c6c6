/*
 * A data stream paired with a Close method for the channel.
 */
using Telvonex.RemoteAccess.Net;

namespace Telvonex.RemoteAccess.Connection.Private
{
    internal interface IDataChannel
    {
        IStreamWrapper DataStream { get; }

        void Close();
    }
}
