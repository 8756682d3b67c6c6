using System.Security.Cryptography.X509Certificates;

namespace Telvonex.Ralnono.ServiceApi.NatsCommunication.Connection.Configuration.Exceptions;

/// <summary>
///     An exception thrown when <see cref="X509Certificate2" /> is invalid.
/// </summary>
internal class MalformedClientCertificateException : Exception
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="MalformedClientCertificateException" /> class.
    /// </summary>
    /// <param name="message">The exception message.</param>
    /// <param name="ex">The inner exception.</param>
    public MalformedClientCertificateException(string message, Exception ex)
        : base(message, ex)
    {
    }

    /// <inheritdoc />
    public MalformedClientCertificateException(string message)
        : base(message)
    {
    }
}
