/*
 * Pairs a MethodCall with the RemoteUri it is sent to, accepting the address as a RemoteUri, as a
 * plain Uri, or as a Uri plus a network credential.
 */
using Telvonex.Remoting.Common;
using System;

namespace Telvonex.Remoting.Client.Private.ClientSideProxy
{
    public class RemoteCall
    {
        public MethodCall MethodCall { get; private set; }
        public RemoteUri Uri { get; private set; }

        public RemoteCall(MethodCall methodCall, RemoteUri uri)
        {
            this.MethodCall = methodCall;
            this.Uri = uri;
        }

        public RemoteCall(MethodCall methodCall, Uri uri)
        {
            this.MethodCall = methodCall;

            // A RemoteUri passed in as a Uri is kept as is rather than wrapped again.
            var remoteUri = uri as RemoteUri;

            if (remoteUri != null)
            {
                this.Uri = remoteUri;
                return;
            }

            this.Uri = new RemoteUri(uri);
        }

        public RemoteCall(MethodCall methodCall, Uri uri, System.Net.NetworkCredential credential) : this(methodCall, new RemoteUri(uri, credential))
        {
        }

        public override string ToString()
        {
            return $"{MethodCall}, {Uri}";
        }
    }
}
