/*
 * Holds the fields of a connection file: application identity, blob API credentials,
 * authentication token URIs, container type, capability flags, HTTPS certificates, public key and
 * site name. ISwiftConnectionInfoHelper.GetConnectionInfoFile turns it into a string.
 */
using System;

namespace Telvonex.BodyWorn.Swift.SwiftInterfaces
{
    public interface ISwiftConnectionFileInfo
    {
        string ApplicationName { get; set; }
        string ApplicationVersion { get; set; }
        Uri[] AuthenticationTokenUri { get; set; }
        string BlobApiKey { get; set; }
        string BlobApiUserName { get; set; }
        string ConnectionFileVersion { get; set; }
        string ContainerType { get; set; }
        bool ContentDestinationAsNTPServer { get; set; }
        bool FullStoreAndReadSupport { get; set; }
        string[] HttpsCertificate { get; set; }
        string PublicKey { get; set; }
        string PublicKeyId { get; set; }
        string SiteName { get; set; }
        bool WantEncryption { get; set; }
    }
}
