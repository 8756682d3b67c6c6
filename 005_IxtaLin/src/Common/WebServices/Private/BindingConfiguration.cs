/*
 * CreateBinding and ApplyTo work as a pair for each client that BranenorWebServiceCaller builds:
 * the binding fixes transport, encoding and timeouts, and ApplyTo fills in the credentials that
 * the transport's scheme will send.
 */
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using IxtaLin.Common.Net;

namespace IxtaLin.Common.WebServices.Private
{
    /// <summary>
    /// SOAP 1.2 over the device's HTTP(S) transport, with the device's own credentials.
    /// </summary>
    internal class BindingConfiguration : IBindingConfiguration
    {
        private readonly IHttpTransportBindingFactory httpTransportBindingFactory;
        private readonly IHttpKeepAliveConfiguration httpKeepAliveConfiguration;

        public BindingConfiguration(IHttpTransportBindingFactory httpTransportBindingFactory, IHttpKeepAliveConfiguration httpKeepAliveConfiguration)
        {
            this.httpTransportBindingFactory = httpTransportBindingFactory;
            this.httpKeepAliveConfiguration = httpKeepAliveConfiguration;
        }

        public Binding CreateBinding(BranenorDevice device)
        {
            // AddressingVersion.None keeps WS-Addressing headers out of the SOAP 1.2 envelope.
            var encoding = new TextMessageEncodingBindingElement(MessageVersion.CreateVersion(EnvelopeVersion.Soap12, AddressingVersion.None), System.Text.Encoding.UTF8);
            // The security mode picks HTTP or HTTPS and the authentication scheme, and keep-alive
            // is decided per device address.
            var transport = this.httpTransportBindingFactory.CreateBindingElement(device.SecurityMode, this.httpKeepAliveConfiguration.UseKeepAlive(device.Address));
            // All four timeouts share the single HttpTimeout value.
            return new CustomBinding(encoding, transport)
            {
                SendTimeout = HttpTimeoutConfiguration.HttpTimeout,
                ReceiveTimeout = HttpTimeoutConfiguration.HttpTimeout,
                OpenTimeout = HttpTimeoutConfiguration.HttpTimeout,
                CloseTimeout = HttpTimeoutConfiguration.HttpTimeout
            };
        }

        public void ApplyTo(ClientCredentials clientCredentials, BranenorDevice device)
        {
            // Without credentials, the client credentials are left untouched.
            if (device.Credentials == null)
            {
                return;
            }

            // Basic reads the user name credential, Digest the network credential.
            clientCredentials.UserName.UserName = device.Credentials.UserName;
            clientCredentials.UserName.Password = device.Credentials.Password;
            // Both sets are filled whatever the mode, because the binding alone decides which
            // scheme the transport uses.
            clientCredentials.HttpDigest.ClientCredential = device.Credentials;
        }
    }
}
