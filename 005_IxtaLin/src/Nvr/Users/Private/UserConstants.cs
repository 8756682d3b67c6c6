/*
 * CGI paths for the four NVR user operations, the request parameter names, and the XML element
 * names that UserResponseParser looks for in device replies.
 */
namespace IxtaLin.Nvr.Users.Private
{
    internal class UserConstants
    {
        public const string CreateUserCgiPath = "telvonex-cgi/nvr/user/create.cgi";

        public const string UpdateUserCgiPath = "telvonex-cgi/nvr/user/update.cgi";

        public const string DeleteUserCgiPath = "telvonex-cgi/nvr/user/delete.cgi";

        public const string ListUsersCgiPath = "telvonex-cgi/nvr/user/get.cgi";

        public const string UserNameParameterName = "username";

        public const string PasswordParameterName = "password";

        public const string Name = "Name";

        public const string ListUserSuccess = "GetUserSuccess";

        public const string User = "User";
    }
}
