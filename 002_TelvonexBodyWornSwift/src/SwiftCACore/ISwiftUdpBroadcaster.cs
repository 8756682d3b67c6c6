/*
 * Sends UDP data on the port given to Init, either as raw bytes or as a generic object,
 * synchronously or asynchronously.
 */
using System.Threading.Tasks;

namespace Telvonex.BodyWorn.Swift.SwiftCACore
{
    public interface ISwiftUdpBroadcaster
    {
        void Init(int port);
        void Send(byte[] buffer);
        void Send<T>(T obj);
        Task SendAsync(byte[] buffer);
        Task SendAsync<T>(T obj);
    }
}
