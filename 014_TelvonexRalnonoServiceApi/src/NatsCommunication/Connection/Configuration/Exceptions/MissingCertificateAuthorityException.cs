using System.Security.Cryptography.X509Certificates;

namespace Telvonex.Ralnono.ServiceApi.NatsCommunication.Connection.Configuration.Exceptions;

/// <summary>
///     An exception thrown when <see cref="X509Certificate2" /> is invalid.
/// </summary>
internal class MissingCertificateAuthorityException : Exception
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="MissingCertificateAuthorityException" /> class.
    /// </summary>
    /// <param name="message">The exception message.</param>
    public MissingCertificateAuthorityException(string message)
        : base(message)
    {
    }

    /// <inheritdoc />
    public MissingCertificateAuthorityException(string message, Exception innerException)
        : base(message, innerException)
    {
    }
}
