/*
 * Settable property bag describing a connection: application identity, token URIs, blob API
 * credentials, container type, certificates, public key and several feature flags. The array
 * properties store the assigned array itself, so a caller that changes that array afterwards
 * changes what this object returns.
 */
namespace Telvonex.BodyWorn.Swift.SwiftCore
{
    using System;

    using Telvonex.BodyWorn.Swift.SwiftInterfaces;

    public class SwiftConnectionFileInfo : ISwiftConnectionFileInfo
    {
        public string ApplicationName { get; set; }

        public string ApplicationVersion { get; set; }

        public Uri[] AuthenticationTokenUri { get; set; }

        public string BlobApiKey { get; set; }

        public string BlobApiUserName { get; set; }

        public string ConnectionFileVersion { get; set; }

        public string ContainerType { get; set; }

        public bool ContentDestinationAsNTPServer { get; set; }

        public bool FullStoreAndReadSupport { get; set; }

        public string[] HttpsCertificate { get; set; }

        public string PublicKey { get; set; }

        public string PublicKeyId { get; set; }

        public string SiteName { get; set; }

        public bool WantEncryption { get; set; }
    }
}
