/*
 * Pairs a certificate identifier with its binary content; both values are set once in the
 * constructor and stored without null checks.
 */
namespace IxtaLin.DeviceService
{
    public class Certificate
    {
        public Certificate(
            string certificateIdField, 
            BinaryData certificate1Field)
        {
            this.CertificateIdField = certificateIdField;
            this.Certificate1Field = certificate1Field;
        }

        public string CertificateIdField { get; private set; }

        public BinaryData Certificate1Field { get; private set; }
    }
}
