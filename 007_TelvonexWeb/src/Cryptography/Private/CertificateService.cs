/*
 * Creates a self-signed RSA certificate that keeps its private key attached and exportable. A
 * 2048-bit key pair is generated with the .NET RSA provider and converted to BouncyCastle form.
 * The public key goes into the certificate, and the private key signs it with SHA-512; issuer and
 * subject are the same distinguished name. The BouncyCastle certificate and key are then passed
 * through an in-memory PKCS#12 blob to produce a .NET X509Certificate2 that carries the key. A
 * single static CryptoApiRandomGenerator supplies the randomness for each SecureRandom created
 * here.
 */
namespace Telvonex.Web.Cryptography.Private;

using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Crypto.Prng;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Utilities;
using Org.BouncyCastle.X509;

internal class CertificateService : ICertificateService
{
    private const int RsaKeySize = 2048;

    private const string BouncyCastleSignatureAlgorithm = "SHA512withRSA";

    // Dummy password, only used to pack the certificate and its key into an in-memory PKCS#12 container
    private const string CertificateStorePassword = "a password";

    /// <summary>
    /// Added in months to today's UTC date, so NotBefore falls at midnight three months earlier;
    /// AddMonths clamps the day, so the 31st moves to the last day of a shorter target month.
    /// </summary>
    private const int CertificateValidityMonthOffset = -3;

    private readonly IDistinguishedNameProvider distinguishedNameProvider;

    /// <summary>
    /// Shared by all instances; each use wraps it in a new SecureRandom.
    /// </summary>
    private static readonly CryptoApiRandomGenerator RandomGenerator = new CryptoApiRandomGenerator();

    public CertificateService(IDistinguishedNameProvider distinguishedNameProvider)
    {
        this.distinguishedNameProvider = distinguishedNameProvider;
    }

    public X509Certificate2 CreateExportableSelfSignCertificate(DateTime endDateUtc)
    {
        var distinguishedName = new X509Name(distinguishedNameProvider.GetDistinguishedName());
        // endDateUtc is not checked here; it goes straight to SetNotAfter.
        var keyPair = ConvertToAsymmetricCipherKeyPair(CreateKeyPair());

        return GenerateCertificate(keyPair, distinguishedName, endDateUtc);
    }

    // Generate the public/private key pair
    private static RSAParameters CreateKeyPair()
    {
        // Passing a key size makes the provider generate a new key pair; true asks
        // ExportParameters for the private parts too, and the provider is disposed once they are
        // copied out.
        using (var rsaCsp = new RSACryptoServiceProvider(RsaKeySize))
        {
            return rsaCsp.ExportParameters(true);
        }
    }

    // Convert to the BouncyCastle format
    private static AsymmetricCipherKeyPair ConvertToAsymmetricCipherKeyPair(RSAParameters rsa)
    {
        return DotNetUtilities.GetRsaKeyPair(rsa);
    }

    private static X509Certificate2 GenerateCertificate(AsymmetricCipherKeyPair keyPair, X509Name issuerName, DateTime endDateUtf)
    {
        var random = new SecureRandom(RandomGenerator);
        var signatureGenerator = new X509V3CertificateGenerator();

        // Serial number
        BigInteger serialNumber = BigIntegers.CreateRandomInRange(BigInteger.One, BigInteger.ValueOf(long.MaxValue), random);
        // Drawn from the range 1 to long.MaxValue, so the serial is positive and fits in 63 bits.
        signatureGenerator.SetSerialNumber(serialNumber);

        // Issuer name and subject name
        X509Name issuerDn = issuerName;
        // Subject equals issuer; together with signing by the certificate's own private key below,
        // this makes the certificate self-signed.
        X509Name subjectDn = issuerDn;

        signatureGenerator.SetIssuerDN(issuerDn);
        signatureGenerator.SetSubjectDN(subjectDn);

        // Valid dates
        DateTime notBefore = DateTime.UtcNow.Date.AddMonths(CertificateValidityMonthOffset);
        signatureGenerator.SetNotBefore(notBefore);
        // endDateUtf is the caller's endDateUtc, used as NotAfter without any change.
        signatureGenerator.SetNotAfter(endDateUtf);

        // Cert public key
        signatureGenerator.SetPublicKey(keyPair.Public);

        // Signing factory (signing with own private key)
        var factory = new Asn1SignatureFactory(BouncyCastleSignatureAlgorithm, keyPair.Private, random);

        // Generate signs the certificate data through the factory and returns the finished
        // BouncyCastle certificate.
        Org.BouncyCastle.X509.X509Certificate bouncyCastleCertificate = signatureGenerator.Generate(factory);

        return CreateDotNetCertificate(bouncyCastleCertificate, keyPair.Private);
    }

    // Packs the certificate and its private key as a .Net X509Certificate2
    //  IMPORTANT: Do not export the certificate whole since it includes the privateKey and thus exposes it
    private static X509Certificate2 CreateDotNetCertificate(Org.BouncyCastle.X509.X509Certificate certificate, AsymmetricKeyParameter privateKey)
    {
        // PKCS#12 serves as the bridge because X509Certificate2 can load a certificate together
        // with its private key from such a blob.
        var store = new Pkcs12StoreBuilder().Build();
        // The certificate entry and the key entry share this alias, the subject DN text, which
        // ties the key to its certificate in the store.
        var alias = certificate.SubjectDN.ToString();

        var certificateEntry = new X509CertificateEntry(certificate);

        store.SetCertificateEntry(alias, certificateEntry);
        // The key's chain holds only this certificate, because the certificate is its own issuer.
        store.SetKeyEntry(alias, new AsymmetricKeyEntry(privateKey), new[] { certificateEntry });

        using (var stream = new MemoryStream())
        {
            store.Save(stream, CertificateStorePassword.ToCharArray(), new SecureRandom(RandomGenerator));
            // Exportable lets the private key be exported again from the returned object;
            // PersistKeySet keeps the imported key in the key store instead of removing it when
            // the certificate object is disposed.
            return new X509Certificate2(stream.ToArray(), CertificateStorePassword, X509KeyStorageFlags.Exportable | X509KeyStorageFlags.PersistKeySet);
        }
    }
}
