/*
 * Mutable credentials bag holding user name, password, token, API key and API path, all as
 * settable strings.
 */
namespace Telvonex.BodyWorn.Swift.SwiftCore
{
    using Telvonex.BodyWorn.Swift.SwiftInterfaces;

    public class SwiftAuthenticationDto : ISwiftAuthenticationDto
    {
        public string UserName { get; set; }

        public string Password { get; set; }

        public string Token { get; set; }

        public string ApiKey { get; set; }

        public string ApiPath { get; set; }
    }
}
