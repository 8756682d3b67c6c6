namespace Telvonex.Remoting.Connection.Common.Security
{
    /// <summary>
    /// Represents a public key secure container.
    /// </summary>
    internal abstract class PublicKey
    {
        /// <summary>
        /// Returns the RSA key in the XML form that FromXmlString accepts.
        /// </summary>
        public abstract string ToXmlString();
    }
}
