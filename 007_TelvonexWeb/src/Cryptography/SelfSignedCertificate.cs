/*
 * Response model carrying a certificate string; the internal JSON constructor lets Newtonsoft
 * build it from the Certificate property.
 */
namespace Telvonex.Web.Cryptography;

using Telvonex.Core.Contracts;
using Newtonsoft.Json;

public class SelfSignedCertificate
{
    [JsonConstructor]
    internal SelfSignedCertificate(string certificate)
    {
        this.Certificate = certificate;
    }

    [JsonProperty(PropertyName = "Certificate")]
    public string Certificate { get; private set; }
}
