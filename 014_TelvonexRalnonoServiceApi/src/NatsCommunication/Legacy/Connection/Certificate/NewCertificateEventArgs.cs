/*
 * Wraps the client certificate handed to subscribers after a renewal replaces the one in use.
 */
using System.Security.Cryptography.X509Certificates;

namespace Telvonex.Ralnono.ServiceApi.NatsCommunication.Legacy.Connection.Certificate;

public class NewCertificateEventArgs : EventArgs
{
    public NewCertificateEventArgs(X509Certificate2 certificate)
    {
        Certificate = certificate;
    }

    public X509Certificate2 Certificate { get; }
}
