// Camera stand-in: the ONVIF device service's certificate calls: certificates created (a real
// self-signed RSA certificate), loaded (alone, or with an RSA private key that must match it), listed,
// enabled or disabled and deleted; CA certificates loaded and listed; the 802.1X configuration set
// and read, answered from SoapDeviceState.
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Xml.Linq;

namespace Telvonex.Stubs.Camera;

public static class SoapDeviceCertificates
{
    private static readonly XNamespace Device = "http://www.onvif.org/ver10/device/wsdl";
    private static readonly XNamespace Schema = "http://www.onvif.org/ver10/schema";

    public static void Register()
    {
        SoapServices.Register(Device, "CreateCertificate", (request, state) =>
        {
            string id = request.Value("CertificateID") ?? "cert" + state.NextId++;
            if (state.Certificates.ContainsKey(id))
            {
                throw new SoapFault("Certificate " + id + " already exists");
            }

            // The key pair is disposed once the certificate is signed, and only the DER
            // certificate is stored, so no private key is kept for it; an ONVIF device keeps the
            // key of a certificate it creates.
            using var key = RSA.Create(2048);
            var certificateRequest = new CertificateRequest(request.Value("Subject") ?? "CN=camera", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            var notBefore = DateTimeOffset.TryParse(request.Value("ValidNotBefore"), out var from) ? from : DateTimeOffset.UtcNow;
            var notAfter = DateTimeOffset.TryParse(request.Value("ValidNotAfter"), out var to) ? to : notBefore.AddYears(1);
            using var certificate = certificateRequest.CreateSelfSigned(notBefore, notAfter);
            state.Certificates[id] = new SoapDeviceState.DeviceCertificate { Der = certificate.RawData };
            return new XElement(Device + "CreateCertificateResponse", CertificateElement("NvtCertificate", id, certificate.RawData));
        });
        SoapServices.Register(Device, "LoadCertificates", (request, state) =>
        {
            foreach (var (id, der) in ReadCertificates(request, "NVTCertificate"))
            {
                state.Certificates[id] = new SoapDeviceState.DeviceCertificate { Der = der };
            }

            return new XElement(Device + "LoadCertificatesResponse");
        });
        SoapServices.Register(Device, "LoadCertificateWithPrivateKey", (request, state) =>
        {
            var loaded = ReadCertificates(request, "CertificateWithPrivateKey");
            var keys = request.Elements().Where(e => e.Name.LocalName == "CertificateWithPrivateKey").Select(e => Convert.FromBase64String(e.Child("PrivateKey")?.Value("Data") ?? ""));
            foreach (var ((id, der), key) in loaded.Zip(keys))
            {
                if (!KeyMatches(der, key))
                {
                    throw new SoapFault("The private key does not match certificate " + id);
                }
            }

            // Only the certificates are stored here, and each private key is dropped after the
            // match check, whereas an ONVIF device keeps the key it was loaded with.
            foreach (var (id, der) in loaded)
            {
                state.Certificates[id] = new SoapDeviceState.DeviceCertificate { Der = der };
            }

            return new XElement(Device + "LoadCertificateWithPrivateKeyResponse");
        });
        SoapServices.Register(Device, "LoadCACertificates", (request, state) =>
        {
            foreach (var (id, der) in ReadCertificates(request, "CACertificate"))
            {
                state.CaCertificates[id] = der;
            }

            return new XElement(Device + "LoadCACertificatesResponse");
        });
        SoapServices.Register(Device, "GetCertificates", (request, state) =>
            new XElement(Device + "GetCertificatesResponse", state.Certificates.Select(c => CertificateElement("NvtCertificate", c.Key, c.Value.Der))));
        SoapServices.Register(Device, "GetCACertificates", (request, state) =>
            new XElement(Device + "GetCACertificatesResponse", state.CaCertificates.Select(c => CertificateElement("CACertificate", c.Key, c.Value))));
        SoapServices.Register(Device, "GetCertificatesStatus", (request, state) =>
            new XElement(Device + "GetCertificatesStatusResponse", state.Certificates.Select(c =>
                new XElement(Device + "CertificateStatus", new XElement(Schema + "CertificateID", c.Key), new XElement(Schema + "Status", c.Value.Enabled ? "true" : "false")))));
        SoapServices.Register(Device, "SetCertificatesStatus", (request, state) =>
        {
            foreach (var status in request.Elements().Where(e => e.Name.LocalName == "CertificateStatus"))
            {
                Certificate(status.Value("CertificateID"), state).Enabled = status.Value("Status") == "true";
            }

            return new XElement(Device + "SetCertificatesStatusResponse");
        });
        SoapServices.Register(Device, "SetDot1XConfiguration", (request, state) =>
        {
            var configuration = request.Child("Dot1XConfiguration") ?? throw new SoapFault("No 802.1X configuration");
            var caIds = configuration.Values("CACertificateID").ToList();
            string clientId = configuration.Child("EAPMethodConfiguration")?.Child("TLSConfiguration")?.Value("CertificateID");
            foreach (string id in caIds.Where(id => !state.CaCertificates.ContainsKey(id)))
            {
                throw new SoapFault("Not found: CA certificate " + id);
            }

            if (clientId != null)
            {
                Certificate(clientId, state);
            }

            state.Dot1X[configuration.Value("Dot1XConfigurationToken") ?? ""] = (configuration.Value("Identity"), int.Parse(configuration.Value("EAPMethod") ?? "0", System.Globalization.CultureInfo.InvariantCulture), caIds, clientId);
            return new XElement(Device + "SetDot1XConfigurationResponse");
        });
        SoapServices.Register(Device, "GetDot1XConfiguration", (request, state) =>
        {
            string token = request.Value("Dot1XConfigurationToken");
            return state.Dot1X.TryGetValue(token ?? "", out var configuration)
                ? new XElement(Device + "GetDot1XConfigurationResponse", Dot1XElement(token, configuration))
                : throw new SoapFault("Not found: 802.1X configuration " + token);
        });
        SoapServices.Register(Device, "DeleteCertificates", (request, state) =>
        {
            var ids = request.Values("CertificateID").ToList();
            foreach (string id in ids)
            {
                Certificate(id, state);
            }

            ids.ForEach(id => state.Certificates.Remove(id));
            return new XElement(Device + "DeleteCertificatesResponse");
        });
    }

    private static XElement Dot1XElement(string token, (string Identity, int EapMethod, List<string> CaIds, string ClientCertificateId) configuration)
        => new XElement(Device + "Dot1XConfiguration",
            new XElement(Schema + "Dot1XConfigurationToken", token),
            new XElement(Schema + "Identity", configuration.Identity),
            new XElement(Schema + "EAPMethod", configuration.EapMethod),
            configuration.CaIds.Select(id => new XElement(Schema + "CACertificateID", id)),
            configuration.ClientCertificateId == null ? null : new XElement(Schema + "EAPMethodConfiguration",
                new XElement(Schema + "TLSConfiguration", new XElement(Schema + "CertificateID", configuration.ClientCertificateId))));

    private static SoapDeviceState.DeviceCertificate Certificate(string id, SoapDeviceState state)
        => id != null && state.Certificates.TryGetValue(id, out var certificate) ? certificate : throw new SoapFault("Not found: certificate " + id);

    /// <summary>Whether a PKCS#1 RSA private key belongs to the certificate's public key.</summary>
    private static bool KeyMatches(byte[] der, byte[] privateKey)
    {
        try
        {
            using var certificate = X509CertificateLoader.LoadCertificate(der);
            using var publicKey = certificate.GetRSAPublicKey();
            using var key = RSA.Create();
            key.ImportRSAPrivateKey(privateKey, out _);
            return publicKey != null && key.ExportRSAPublicKey().AsSpan().SequenceEqual(publicKey.ExportRSAPublicKey());
        }
        catch (CryptographicException)
        {
            return false;
        }
    }

    private static IEnumerable<(string Id, byte[] Der)> ReadCertificates(XElement request, string element)
        => request.Elements().Where(e => e.Name.LocalName == element)
                  .Select(e => (e.Value("CertificateID"), Convert.FromBase64String(e.Child("Certificate")?.Value("Data") ?? "")))
                  .ToList();

    private static XElement CertificateElement(string name, string id, byte[] der)
        => new XElement(Device + name,
            new XElement(Schema + "CertificateID", id),
            new XElement(Schema + "Certificate", new XElement(Schema + "Data", Convert.ToBase64String(der))));
}
