namespace Telvonex.Web.Data;

using System.Security.Cryptography.X509Certificates;
using Telvonex.Web.DeviceSignalChannel;
using Telvonex.Web.OAuth;

/// <summary>
/// Reads the remote-access add-on version of one device with a signed request. A bare major number
/// such as "7" comes back as 7.0. Values that cannot be parsed raise AcapVersionException.
/// </summary>
public interface IRemoteAccessAcapVersionService
{
    /// <summary>
    /// Gets the remote access acap version.
    /// </summary>
    /// <param name="deviceSerialNumber">The serial number of the device</param>
    /// <param name="clientCertificate">The client certificate</param>
    /// <param name="credentials">The credentials for the user that is signing the action.</param>
    /// <param name="ct">The cancellation token.</param>
    /// <returns>Version of the remote access acap</returns>
    /// <exception cref="AcapVersionException">Failed to parse version</exception>
    Task<Version> GetVersionAsync(DeviceSerialNumber deviceSerialNumber, X509Certificate2 clientCertificate, TokenCredentials credentials, CancellationToken ct);
}
