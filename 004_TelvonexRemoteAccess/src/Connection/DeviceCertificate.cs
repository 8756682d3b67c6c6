using Telvonex.Core.Contracts;
using System;

namespace Telvonex.RemoteAccess.Connection
{
    /// <summary>
    /// Represents a certificate
    /// </summary>
	public class DeviceCertificate
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceCertificate"/> class.
        /// </summary>
        /// <param name="fingerprint">The fingerprint.</param>
        /// <exception cref="System.ArgumentException">
        /// fingerprint - Value cannot be null or whitespace.
        /// </exception>
        public DeviceCertificate(string fingerprint)
        {
            // The check throws before assignment, so an instance never holds a null, empty or
            // whitespace-only fingerprint.
            Parameter.RequiresNotNullOrWhiteSpace(fingerprint);

            // Only the constructor sets the value, so the fingerprint stays fixed for the life of
            // the instance.
            this.Fingerprint = fingerprint;
        }

        /// <summary>
        /// Gets the fingerprint of the certificate
        /// </summary>
        public string Fingerprint { get; private set; }
    }
}
