/*
 * Holds the identifier and binary content of a created certificate, in the same shape as
 * Certificate; both values are stored unchecked at construction.
 */
namespace IxtaLin.DeviceService
{
    public class CreateCertificateResponse
    {
        public CreateCertificateResponse(
            string certificateIdField, 
            BinaryData certificate1Field)
        {
            this.Certificate1Field = certificate1Field;
            this.CertificateIdField = certificateIdField;
        }

        public string CertificateIdField { get; private set; }

        public BinaryData Certificate1Field { get; private set; }
    }
}
