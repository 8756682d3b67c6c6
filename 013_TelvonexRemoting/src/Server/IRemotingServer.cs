using System.Threading.Tasks;

namespace Telvonex.Remoting.Server
{
    /// <summary>
    /// The HTTP remoting server: endpoints are added before StartAsync.
    /// </summary>
    public interface IRemotingServer
    {
        void AddEndPoint(RemotingEndPoint endPoint);

        Task StartAsync();

        Task StopAsync();
    }
}
