/*
 * Builds the name-value parameter sets sent with user CGI requests: username and password for
 * create and update, and username alone for delete. Values are passed on unchecked, so a null or
 * empty name reaches the device as given.
 */
namespace IxtaLin.Nvr.Users.Private
{
    using System.Collections.Specialized;

    internal static class UserRequestBuilder
    {
        public static NameValueCollection GetCreateOrUpdateUserParameters(string username, string password)
        {
            return new NameValueCollection
                 {
                     {UserConstants.UserNameParameterName, username},
                     {UserConstants.PasswordParameterName, password},
                 };
        }

        public static NameValueCollection GetDeleteUserParameters(string username)
        {
            return new NameValueCollection
                 {
                    { UserConstants.UserNameParameterName, username }
                 };
        }
    }
}
