using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.RemoteAccess.Backup
{
    /// <summary>
    /// The implementation returns false, rather than throwing, when the device cannot be reached,
    /// rejects the request, or the request is cancelled.
    /// </summary>
    public interface IRemoteAccessBackupService
    {
        /// <summary>
        /// Sends a request to the a device with Remote Access ACAP installed to contact it users with the client credentials. 
        /// The users will receive an email from the device containing client credentials for restoring server.
        /// </summary>
        /// <param name="serialNumber">The device serial number.</param>
        /// <param name="ct">Cancellation token.</param>
        /// <returns>Returns <see cref="true"/> if the Remote Access ACAP acknowledge, otherwise <see cref="false"/>.</returns>
        Task<bool> BackupRequestAsync(string serialNumber, CancellationToken ct);
    }
}
