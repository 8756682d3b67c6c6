/*
 * Groups the credential, token, API key and API path values of an authentication exchange, all as
 * settable strings.
 */
namespace Telvonex.BodyWorn.Swift.SwiftInterfaces
{
    public interface ISwiftAuthenticationDto
    {
        string UserName { get; set; }
        string Password { get; set; }
        string Token { get; set; }
        string ApiKey { get; set; }
        string ApiPath { get; set; }
    }
}
