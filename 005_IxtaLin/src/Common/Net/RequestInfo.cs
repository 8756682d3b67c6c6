/*
 * Immutable description of one HTTP request target: the Uri, credentials, optional local source
 * address, security mode, extra headers and proxy. Equality covers only the Uri, credentials and
 * source address, and ToString passes the Uri through UriCensorHelper instead of printing it raw.
 */
using System;
using System.Collections.Generic;
using System.Net;
using Telvonex.Core.Contracts;
using IxtaLin.Common.Net.Extensions;

namespace IxtaLin.Common.Net
{
    internal class RequestInfo
    {
        public RequestInfo(Uri uri, NetworkCredential credentials, IPAddress sourceIPAddress,
                           BranenorSecurityMode securityMode, IReadOnlyDictionary<string, string> customHeaders,
                           string proxyAddress = null)
        {
            // Uri and credentials go through Parameter.RequiresNotNull, and Equals later calls
            // Uri.Equals and Credentials.Equals on them directly.
            Parameter.RequiresNotNull(uri);
            Parameter.RequiresNotNull(credentials);

            SourceIPAddress = sourceIPAddress;
            CustomHeaders = customHeaders;
            ProxyAddress = proxyAddress;
            Credentials = credentials;
            SecurityMode = securityMode;
            Uri = uri;
        }

        public Uri Uri { get; }

        public NetworkCredential Credentials { get; }

        public IPAddress SourceIPAddress { get; }

        public BranenorSecurityMode SecurityMode { get; }

        public IReadOnlyDictionary<string, string> CustomHeaders { get; }

        public string ProxyAddress { get; }

        /// <summary>
        /// True for HttpDigest and HttpsDigest only; every other mode yields false.
        /// </summary>
        public bool HasDigestCredentials
        {
            get { return SecurityMode == BranenorSecurityMode.HttpDigest || SecurityMode == BranenorSecurityMode.HttpsDigest; }
        }

        public override string ToString()
        {
            return UriCensorHelper.RemoveSensitiveInfoFromQuery(Uri);
        }

        public override bool Equals(object obj)
        {
            var other = obj as RequestInfo;

            if (other == null)
            {
                return false;
            }

            // A null source address equals only another null one; otherwise IPAddress.Equals
            // compares the address values.
            var addressEquals = SourceIPAddress == null
                                    ? other.SourceIPAddress == null
                                    : SourceIPAddress.Equals(other.SourceIPAddress);

            return Uri.Equals(other.Uri) && Credentials.Equals(other.Credentials) && addressEquals;
        }

        /// <summary>
        /// Hashes only the Uri, which stays consistent with Equals because equal objects must share
        /// an equal Uri.
        /// </summary>
        public override int GetHashCode()
        {
            return Uri.GetHashCode();
        }
    }
}
