using System.Threading.Tasks;

namespace Telvonex.RemoteAccess.ServerSide
{
    /// <summary>
    /// Entry point for getting credentials for a server
    /// </summary>
    public interface IServerCredentialsService
    {
        /// <summary>
        /// Decrypts key protected by DPAPI
        /// </summary>
        /// <returns>Server key</returns>
        Task<string> GetServerKeyAsync();
    }
}
