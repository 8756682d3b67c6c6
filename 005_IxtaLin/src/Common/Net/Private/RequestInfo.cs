/*
 * Bundles the request URI, the credentials to send and an optional source IP address into one
 * value whose properties are set only in the constructor, where the URI and credentials are
 * required to be non-null.
 */
namespace IxtaLin.Common.Net.Private
{
    using System;
    using System.Net;

    using Telvonex.Core.Contracts;

    internal class RequestInfo
    {
        public RequestInfo(Uri uri, NetworkCredential credentials, IPAddress sourceIPAddress)
        {
            Parameter.RequiresNotNull(uri);
            Parameter.RequiresNotNull(credentials);

            this.SourceIPAddress = sourceIPAddress;
            this.Credentials = credentials;
            this.Uri = uri;
        }

        public Uri Uri { get; private set; }

        public NetworkCredential Credentials { get; private set; }

        public IPAddress SourceIPAddress { get; private set; }

        public override String ToString()
        {
            return this.Uri.ToString();
        }

        public override Boolean Equals(Object obj)
        {
            RequestInfo other = obj as RequestInfo;
            if (other == null)
            {
                return false;
            }

            // Two null source addresses count as equal, while a null on only one side does not.
            Boolean equalIPAddress =
                this.SourceIPAddress != null ? this.SourceIPAddress.Equals(other.SourceIPAddress) : other.SourceIPAddress == null;

            return this.Uri.Equals(other.Uri) && this.Credentials.Equals(other.Credentials) && equalIPAddress;
        }

        public override Int32 GetHashCode()
        {
            // Hashing uses only the Uri, which agrees with Equals because equal instances always
            // have equal Uris.
            return this.Uri.GetHashCode();
        }
    }
}
