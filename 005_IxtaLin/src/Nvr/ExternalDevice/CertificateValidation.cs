/*
 * Lists the certificate validation levels Off, Limited and Standard, plus NotSupported.
 */
namespace IxtaLin.Nvr.ExternalDevice
{
    public enum CertificateValidation
    {
        NotSupported,
        Off,
        Limited,
        Standard
    }
}
