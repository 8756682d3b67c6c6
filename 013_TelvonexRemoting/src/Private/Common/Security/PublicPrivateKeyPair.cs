namespace Telvonex.Remoting.Connection.Common.Security
{
    /// <summary>
    /// Represents a private key container.
    /// </summary>
    internal abstract class PublicPrivateKeyPair
    {
        public abstract PublicKey PublicKey { get; }

        /// <summary>
        /// Includes the private RSA parameters, unlike PublicKey.ToXmlString.
        /// </summary>
        public abstract string ToXmlString();
    }
}
