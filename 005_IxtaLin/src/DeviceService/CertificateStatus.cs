/*
 * Pairs a certificate identifier with a boolean status flag, both fixed at construction; neither
 * value is validated or checked for null.
 */
namespace IxtaLin.DeviceService
{
    public class CertificateStatus
    {
        public CertificateStatus(string certificateIdField, bool statusField)
        {
            this.CertificateIdField = certificateIdField;
            this.StatusField = statusField;
        }

        public string CertificateIdField { get; private set; }

        public bool StatusField { get; private set; }
    }
}
