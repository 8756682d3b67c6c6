/*
 * Converts a .NET certificate to BouncyCastle form and writes it with PemWriter into an in-memory
 * string.
 */
namespace Telvonex.Web.Cryptography.Private;

using System.Globalization;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using Telvonex.Core.Contracts;
using Org.BouncyCastle.OpenSsl;
using Org.BouncyCastle.Security;

internal class PublicKeyConverter : IPublicKeyConverter
{
    public string GetKeyInPemFormat(X509Certificate certificate)
    {
        Parameter.RequiresNotNull(certificate);

        var bouncyCert = DotNetUtilities.FromX509Certificate(certificate);
        using var sw = new StringWriter(CultureInfo.InvariantCulture);
        var pem = new PemWriter(sw);
        // Writing a certificate object produces a BEGIN CERTIFICATE block holding the full
        // certificate, which includes the public key.
        pem.WriteObject(bouncyCert);
        // Flushing before reading the StringWriter makes sure any buffered PEM output is included
        // in the returned string.
        pem.Writer.Flush();
        var pemString = sw.ToString();
        return pemString;
    }
}
