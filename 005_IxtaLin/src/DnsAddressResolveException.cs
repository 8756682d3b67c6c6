/*
 * A NoContactException subtype, so code catching lost-contact failures also catches it.
 */
namespace IxtaLin
{
    public class DnsAddressResolveException : NoContactException
    {
        /// <summary>
        /// Passes null for both the message and the inner exception.
        /// </summary>
        public DnsAddressResolveException() : base(null, null)
        {
        }

        public DnsAddressResolveException(string message) : base(message, null)
        {
        }

        public DnsAddressResolveException(string message, System.Exception inner) : base(message, inner)
        {
        }
    }
}
