using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace IxtaLin.StreamProfiles
{
	/// <summary>
	/// Provides the API to access a device's stream profile services.
	/// </summary>
	public interface IStreamProfileClient
	{
		/// <summary>
		/// Lists the specified stream profiles.
		/// </summary>
		/// <param name="device">The BRANENOR device on which to invoke this command. Must not be null.</param>
		/// <param name="streamProfileNames">The names of the stream profiles to list.</param>
		/// <exception cref="ArgumentException">When the <paramref name="streamProfileNames"/> are null or empty.</exception>
		/// <exception cref="BranenorStreamProfilesException">When a Branenor error occurred. <see cref="BranenorStreamProfilesException.ErrorCode"/> to see error code.</exception>
		Task<IEnumerable<StreamProfile>> ListStreamProfilesAsync(BranenorDevice device, IEnumerable<string> streamProfileNames, CancellationToken ct);

		/// <summary>
		/// Creates a new stream profile.
		/// </summary>
		/// <param name="device">The BRANENOR device on which to invoke this command. Must not be null.</param>
		/// <param name="streamProfile">The  stream profile to create.</param>
		/// <exception cref="BranenorStreamProfilesException">When a Branenor error occurred. <see cref="BranenorStreamProfilesException.ErrorCode"/> to see error code.</exception>
		Task CreateStreamProfileAsync(BranenorDevice device, StreamProfile streamProfile, CancellationToken ct);

		/// <summary>
		/// Creates new stream profiles.
		/// </summary>
		/// <param name="device">The BRANENOR device on which to invoke this command. Must not be null.</param>
		/// <param name="streamProfiles">The stream profiles to create.</param>
		/// <exception cref="BranenorStreamProfilesException">When a Branenor error occurred. <see cref="BranenorStreamProfilesException.ErrorCode"/> to see error code.</exception>
		Task CreateStreamProfilesAsync(BranenorDevice device, IEnumerable<StreamProfile> streamProfiles, CancellationToken ct);

		/// <summary>
		/// Updates the specified stream profile. Any missing parameter is considered to be empty.
		/// </summary>
		/// <param name="device">The BRANENOR device on which to invoke this command. Must not be null.</param>
		/// <param name="streamProfile">The stream profile to update.</param>
		/// <exception cref="BranenorStreamProfilesException">When a Branenor error occurred. <see cref="BranenorStreamProfilesException.ErrorCode"/> to see error code.</exception>
		Task UpdateStreamProfileAsync(BranenorDevice device, StreamProfile streamProfile, CancellationToken ct);

		/// <summary>
		/// Removes the specified stream profile.
		/// </summary>
		/// <param name="device">The BRANENOR device on which to invoke this command. Must not be null.</param>
		/// <param name="streamProfileName">The stream profile to remove.</param>
		/// <exception cref="BranenorStreamProfilesException">When a Branenor error occurred. <see cref="BranenorStreamProfilesException.ErrorCode"/> to see error code.</exception>
		Task RemoveStreamProfileAsync(BranenorDevice device, string streamProfileName, CancellationToken ct);

		/// <summary>
		/// Removes the specified stream profiles. Any missing ones are just ignored.
		/// </summary>
		/// <param name="device">The BRANENOR device on which to invoke this command. Must not be null.</param>
		/// <param name="streamProfileNames">The names of the stream profiles to remove.</param>
		/// <exception cref="BranenorStreamProfilesException">When a Branenor error occurred. <see cref="BranenorStreamProfilesException.ErrorCode"/> to see error code.</exception>
		Task RemoveStreamProfilesAsync(BranenorDevice device, IEnumerable<string> streamProfileNames, CancellationToken ct);
	}
}
