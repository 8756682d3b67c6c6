/*
 * Carries the inputs for creating a certificate: an identifier, a subject string and a validity
 * window. Values are stored as given, so nothing here checks that ValidNotBefore comes before
 * ValidNotAfter or that the strings are non-empty.
 */
namespace IxtaLin.DeviceService
{
    using System;

    public class CreateCertificateRequest
    {
        public CreateCertificateRequest(
            string certificateId, 
            string subject, 
            DateTime validNotBefore, 
            DateTime validNotAfter)
        {
            this.CertificateId = certificateId;
            this.Subject = subject;
            this.ValidNotBefore = validNotBefore;
            this.ValidNotAfter = validNotAfter;
        }

        public string CertificateId { get; private set; }
        
        public string Subject { get; private set; }
        
        public DateTime ValidNotBefore { get; private set; }
        
        public DateTime ValidNotAfter { get;  private set; }

    }
}
