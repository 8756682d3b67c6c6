/*
 * Declares NVR user account management: listing user names as strings, creating and updating with
 * a password, and deleting by name. Users are identified by user name.
 */
using IxtaLin.Nvr.Users.Private;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace IxtaLin.Nvr.Users;

public interface IUserClient
{
    Task<IReadOnlyList<string>> ListUsersAsync(BranenorDevice device, CancellationToken ct);
    Task CreateUserAsync(BranenorDevice device, string userName, string password, CancellationToken ct);
    Task UpdateUserAsync(BranenorDevice device, string userName, string password, CancellationToken ct);
    Task DeleteUserAsync(BranenorDevice device, string userName, CancellationToken ct);
}
