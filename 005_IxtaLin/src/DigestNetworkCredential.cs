using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Security;

namespace IxtaLin
{
    /// <summary>
    /// Vanligt NetworkCredential med den anledningen att AuthenticationFilter förstår vilken autentiseringsmetod 
    /// som skall användas beroende på vem som beger sig till AuthenticationFilter.
    /// Om det är inloggningsfönstret som kräver Digest och sen vill skicka Basic så ska vi inte motarbeta den.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class DigestNetworkCredential : NetworkCredential
    {
        /// <summary>
        /// Adds no members: the type itself marks that digest login is wanted, so an authentication
        /// filter can tell it apart from a plain NetworkCredential.
        /// </summary>
        public DigestNetworkCredential() { }
        public DigestNetworkCredential(string userName, string password) : base(userName, password) { }
        public DigestNetworkCredential(string userName, SecureString password) : base(userName, password) { }
        public DigestNetworkCredential(string userName, SecureString password, string domain) : base(userName, password, domain) { }
        public DigestNetworkCredential(string userName, string password, string domain): base(userName, password, domain) { }
    }
}
