using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using JetBrains.Annotations;

namespace IxtaLin.Users
{
	/// <summary>
	/// This class is used to call the BRANENOR To control the users/admins for the camera.
	/// </summary>
	[ThreadSafeInterface]
	public interface IUsersClient
	{
		/// <summary>
		/// Lists all users.
		/// </summary>
		/// <param name="device">The BRANENOR device on which to invoke this command. Must not be null.</param>
		/// <returns>An Xml list of all users and their group as response from the BRANENOR call</returns>
		Task<IList<User>> ListAllUsersAsync(BranenorDevice device, CancellationToken ct);

		/// <summary>
		/// Add a user to the device.
		/// </summary>
		/// <param name="device">The BRANENOR device on which to invoke this command. Must not be null.</param>
		/// <param name="user">The credentials of the user to add.</param>
		/// <param name="allowPreAuthenticate">True indicates the caller
		/// has credentials that may need to be used during authetication</param>
		Task AddUserAsync(BranenorDevice device, User user, CancellationToken ct, bool allowPreAuthenticate = true);

		/// <summary>
		/// Remove the user.
		/// </summary>
		/// <param name="device">The BRANENOR device on which to invoke this command. Must not be null.</param>
		/// <param name="userName">The user to remove.</param>
		Task RemoveUserAsync(BranenorDevice device, string userName, CancellationToken ct);

		/// <summary>
		/// Enigma only. Update the user group and comment.
		/// </summary>
		/// <param name="device">The BRANENOR device on which to invoke this command. Must not be null.</param>
		Task UpdateUserAsync(BranenorDevice device, User user, CancellationToken ct);

		/// <summary>
		/// Update password using BRANENOR as plaintext.
		/// </summary>
		/// <param name="device">The BRANENOR device on which to invoke this command. Must not be null.</param>
		/// <param name="userName">The user name.</param>
		/// <param name="password">The new password.</param>
		Task UpdatePasswordAsync(BranenorDevice device, string userName, string password, CancellationToken ct);
	}
}
