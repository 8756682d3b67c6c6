/*
 * Performs user management on an NVR device through plain CGI calls. Each method first requires a
 * non-null device. It then sends one request through the shared ICgiClient, using a path from
 * UserConstants and parameters from UserRequestBuilder, and hands the reply text to
 * UserResponseParser. Listing returns the parsed user names. Create, update and delete return
 * nothing and report failure only by the exception the parser throws. The username and password
 * are not checked here.
 */
namespace IxtaLin.Nvr.Users.Private
{
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.Core.Contracts;
    using IxtaLin.Cgi;

    internal class UserClient : IUserClient
    {
        /// <summary>
        /// The single transport for all four operations. It is stored as given by the constructor.
        /// </summary>
        private readonly ICgiClient cgiClient;

        /// <summary>Initializes a new instance of the <see cref="UserClient"/> class.</summary>
        /// <param name="cgiClient">The cgi client.</param>
        public UserClient(ICgiClient cgiClient)
        {
            this.cgiClient = cgiClient;
        }

        /// <inheritdoc />
        public async Task<IReadOnlyList<string>> ListUsersAsync(BranenorDevice device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));

            // Listing needs no arguments, so an empty parameter collection is sent.
            var result = await this.cgiClient.GetStringAsync(
                device,
                UserConstants.ListUsersCgiPath,
                new System.Collections.Specialized.NameValueCollection(),
                ct);

            // Reply errors surface from the parser as exceptions, not as a null or empty result.
            return UserResponseParser.ParseListUsersResponse(result);
        }

        /// <inheritdoc />
        public async Task CreateUserAsync(BranenorDevice device, string username, string password, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));

            string response = await this.cgiClient.GetStringAsync(
                device,
                UserConstants.CreateUserCgiPath,
                UserRequestBuilder.GetCreateOrUpdateUserParameters(username, password),
                ct);

            // Throws BranenorException when the reply lacks the success element. Nothing is returned
            // on success.
            UserResponseParser.ParseGeneralResponse(response);
        }

        /// <inheritdoc />
        public async Task UpdateUserAsync(BranenorDevice device, string username, string password, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));

            // Update and create send the same username and password pair and differ only in the
            // CGI path.
            var response = await this.cgiClient.GetStringAsync(
                device,
                UserConstants.UpdateUserCgiPath,
                UserRequestBuilder.GetCreateOrUpdateUserParameters(username, password),
                ct);

            // Applies the same success-element check as CreateUserAsync.
            UserResponseParser.ParseGeneralResponse(response);
        }

        /// <inheritdoc />
        public async Task DeleteUserAsync(BranenorDevice device, string username, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));

            // Only the username is sent; the device identifies the user to remove by that name
            // alone.
            var response = await this.cgiClient.GetStringAsync(
                device,
                UserConstants.DeleteUserCgiPath,
                UserRequestBuilder.GetDeleteUserParameters(username),
                ct);

            // Delete is confirmed by the same success check as create and update.
            UserResponseParser.ParseGeneralResponse(response);
        }
    }
}
