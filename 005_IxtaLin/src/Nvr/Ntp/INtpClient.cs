/*
 * Declares setting and reading an NVR's NTP server address, which is passed and returned as a
 * plain string.
 */
using IxtaLin.Nvr.Ntp.Private;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace IxtaLin.Nvr.Ntp
{
    #region INtpClient
    public interface INtpClient
    {
        Task SetNtpServerAsync(BranenorDevice device, string ntpAddress, CancellationToken ct);
        Task<string> GetNtpServerAsync(BranenorDevice device, CancellationToken ct);
    }
    #endregion INtpClient
}
