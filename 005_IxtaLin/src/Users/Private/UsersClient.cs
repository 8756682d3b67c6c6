/*
 * Performs user account operations on a device by building pwdgrp CGI parameters, posting them,
 * and then checking or parsing the plain-text reply. Every call depends on the device's BRANENOR
 * version, which the request builder, the parser and the CGI path all use. Methods that already
 * hold the version pass it to PostUserCgiAsync so it is fetched only once. Write operations only
 * scan the reply for an error pattern, while listing parses the reply into users.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

using Telvonex.Core.Contracts;
using IxtaLin.Cgi;

namespace IxtaLin.Users.Private
{
	/// <summary>
	/// Sends user account requests to the pwdgrp CGI, choosing the path by the device's BRANENOR
	/// version.
	/// </summary>
	internal class UsersClient : IUsersClient
	{
		private const int BranenorVersion3 = 3;

		private readonly ICgiClient cgiClient;
		private readonly IResponseParser responseParser;
		private readonly IRequestBuilder requestBuilder;
		/// <summary>
		/// Every operation queries this, directly or through PostUserCgiAsync, before posting.
		/// </summary>
		private readonly IVersionInfo versionInfo;

		public UsersClient(ICgiClient cgiClient, IResponseParser responseParser, IRequestBuilder requestBuilder, IVersionInfo versionInfo)
		{
			Parameter.RequiresNotNull(cgiClient, nameof(cgiClient));
			Parameter.RequiresNotNull(responseParser, nameof(responseParser));
			Parameter.RequiresNotNull(requestBuilder, nameof(requestBuilder));

			this.cgiClient = cgiClient;
			this.responseParser = responseParser;
			this.requestBuilder = requestBuilder;
			this.versionInfo = versionInfo;
		}

		public async Task<IList<User>> ListAllUsersAsync(BranenorDevice device, CancellationToken ct)
		{
			Parameter.RequiresNotNull(device);

			NameValueCollection requestParameters = requestBuilder.MakeListAllUsersCgiParameters();
			// The parser needs the version to decide whether digusers filtering applies, and the
			// same value also picks the CGI path.
			int branenorVersion = await versionInfo.GetVersionAsync(device);
			string response = await PostUserCgiAsync(device, requestParameters, ct, branenorVersion);
			return responseParser.ParseListAllUsers(response, branenorVersion);
		}

		public async Task AddUserAsync(BranenorDevice device, User user, CancellationToken ct, bool allowPreAuthenticate = true)
		{
			Parameter.RequiresNotNull(device);
			Parameter.RequiresNotNull(user, nameof(user));
			// A user without a password is rejected before any version lookup or network call.
			Parameter.RequiresNotNull(user.Password, "user.Password");

			// The version is read before the parameters are built, because the add parameters
			// depend on it, and it is then reused for the path.
			int branenorVersion = await versionInfo.GetVersionAsync(device);
			NameValueCollection requestParameters = requestBuilder.MakeAddUserCgiParameters(user, branenorVersion);
			// allowPreAuthenticate is passed through unchanged to the CGI client and defaults to
			// true.
			string response = await PostUserCgiAsync(device, requestParameters, ct, branenorVersion, allowPreAuthenticate);
			// Success is inferred only from the absence of an error pattern; the reply is
			// otherwise ignored.
			responseParser.ThrowExceptionIfErrorResponse(response);
		}

		public async Task UpdateUserAsync(BranenorDevice device, User user, CancellationToken ct)
		{
			Parameter.RequiresNotNull(device);
			Parameter.RequiresNotNull(user);
			Parameter.RequiresNotNull(user.Password);

			int branenorVersion = await versionInfo.GetVersionAsync(device);
			NameValueCollection requestParameters = requestBuilder.MakeUpdateUserCgiParameters(user, branenorVersion);
			string response = await PostUserCgiAsync(device, requestParameters, ct, branenorVersion);
			responseParser.ThrowExceptionIfErrorResponse(response);
		}

		public async Task UpdatePasswordAsync(BranenorDevice device, string userName, string password, CancellationToken ct)
		{
			Parameter.RequiresNotNull(device);
			Parameter.RequiresNotNull(userName);
			Parameter.RequiresNotNull(password);

			NameValueCollection requestParameters = requestBuilder.MakeUpdatePasswordCgiParameters(userName, password);
			// No version is passed, so PostUserCgiAsync fetches it only to choose the path.
			string response = await PostUserCgiAsync(device, requestParameters, ct);
			responseParser.ThrowExceptionIfErrorResponse(response);
		}

		public async Task RemoveUserAsync(BranenorDevice device, string userName, CancellationToken ct)
		{
			Parameter.RequiresNotNull(device);
			Parameter.RequiresNotNull(userName);

			NameValueCollection requestParameters = requestBuilder.MakeRemoveUserCgiParameters(userName);
			string response = await PostUserCgiAsync(device, requestParameters, ct);
			responseParser.ThrowExceptionIfErrorResponse(response);
		}

		/// <summary>
		/// Passing branenorVersion avoids a second version lookup. Devices below version 3 use the
		/// admin path, and version 3 and later use the root path.
		/// </summary>
		private async Task<string> PostUserCgiAsync(BranenorDevice device, NameValueCollection requestParameters, CancellationToken ct, int? branenorVersion = null, bool allowPreAuthenticate = true)
		{
			// This lookup matters because a lifted comparison of null with 3 is false, which would
			// otherwise pick the root path.
			if (branenorVersion == null) {
				branenorVersion = await versionInfo.GetVersionAsync(device);
			}
			// Example: version 2 posts to telvonex-cgi/admin/pwdgrp.cgi, while version 3 or 4
			// posts to telvonex-cgi/pwdgrp.cgi.
			string branenor = branenorVersion < BranenorVersion3 ? "telvonex-cgi/admin/pwdgrp.cgi" : "telvonex-cgi/pwdgrp.cgi";

			return await cgiClient.PostStringAsync(device, branenor, requestParameters, ct, allowPreAuthenticate: allowPreAuthenticate);
		}
	}
}
