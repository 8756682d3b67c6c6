/*
 * Holds the client and CA certificate strings for a Dot1X configuration; unlike the neighbouring
 * types, both properties stay publicly settable after construction.
 */
namespace IxtaLin.DeviceService
{
    using System;

    public class Dot1XConfigurationCertificates
    {
        public Dot1XConfigurationCertificates(
            String clientCertificate,
            String certificateCA)
        {
            ClientCertificate = clientCertificate;
            CACertificate = certificateCA;
        }

        public String ClientCertificate { get; set; }

        public String CACertificate { get; set; }
    }
}
