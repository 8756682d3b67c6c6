/*
 * Declares an asynchronous lookup of a user's account information from token credentials.
 */
namespace Telvonex.Web.Account;

using Telvonex.Web.OAuth;

public interface IUserClient
{
    Task<UserInfo> GetUserInfoAsync(TokenCredentials credentials, CancellationToken ct);
}
