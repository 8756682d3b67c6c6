/*
 * Immutable input for an SMTP test: each value is set once in the constructor, exposed through
 * private setters, and read by the request builder.
 */
using Telvonex.Core.Contracts;

namespace IxtaLin.SmtpTest
{
    public class SmtpTestData
    {
        public SmtpTestData(string emailFrom,
            string password,
            string emailTo,
            string subject,
            string message,
            string logOn,
            string popLogOn,
            int port,
            string host,
            string popPassword,
            int popPort,
            string popHost,
            string encryption,
            bool validateServerCertificate)
        {
            // Only the two addresses must be non-blank. Passwords, hosts, subject, message and
            // encryption may be null or empty, and neither port is range-checked, so 0 or a
            // negative number is stored as given.
            Parameter.RequiresNotNullOrWhiteSpace(emailFrom, nameof(emailFrom));
            Parameter.RequiresNotNullOrWhiteSpace(emailTo, nameof(emailTo));
            
            EmailFrom = emailFrom;
            Password = password;
            EmailTo = emailTo;
            Subject = subject;
            Message = message;
            LogOn = logOn;
            PopLogOn = popLogOn;
            Port = port;
            Host = host;
            PopPassword = popPassword;
            PopPort = popPort;
            PopHost = popHost;
            Encryption = encryption;
            ValidateServerCertificate = validateServerCertificate;
        }
        
        /// <summary>
        /// Each property mirrors one constructor argument and cannot be changed from outside this
        /// class.
        /// </summary>
        public string EmailFrom { get; private set;}

        public string Password { get; private set; }

        public string EmailTo { get; private set; }

        public string Subject { get; private set;}

        public string Message { get; private set; }

        public string LogOn { get; private set; }

        public string PopLogOn { get; private set; }
        
        public int Port { get; private set; }

        public string Host { get; private set; }

        public string PopPassword { get; private set; }

        public int PopPort { get; private set; }

        public string PopHost { get; private set; }

        public string Encryption { get; private set; }

        /// <summary>
        /// Sent as the validatecert value, formatted as True or False.
        /// </summary>
        public bool ValidateServerCertificate { get; private set; }
    }
}
