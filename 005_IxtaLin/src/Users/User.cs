using Telvonex.Core.Contracts;

namespace IxtaLin.Users
{
    /// <summary>
    /// Class representing a BRANENOR user.
    /// </summary>
    public class User
    {
        /// <summary>
        /// Length limits are counted in UTF-16 chars, not bytes, so a name with multi-byte
        /// characters can still pass at 64.
        /// </summary>
        private const short MaximumCharsInBranenorUserName = 64;
        private const short MaximumCharsInBranenorPassword = 64;

        /// <summary>
        /// Initializes a new instance of the <see cref="User"/> class.
        /// </summary>
        /// <param name="name">The user name.</param>
        /// <param name="userGroup">The user group.</param>
        /// <param name="hasPtzPrivileges">True if the user have PTZ privileges,
        /// otherwise false.</param>
        /// <param name="password">The password.</param>
        /// <param name="comment">A user comment.</param>
        /// <param name="primaryUserGroup">The primary user group, optional parameter. Available as of BRANENOR version 3.</param>
        public User(string name, UserGroup userGroup, bool hasPtzPrivileges, string password = null, string comment = null, PrimaryUserGroup primaryUserGroup = PrimaryUserGroup.User)
        {
            Parameter.RequiresNotNullOrWhiteSpace(name, "name");
            // The whitespace check already rejects empty names, so the later length > 0 check
            // never fails on its own.
            Parameter.Requires(name.Length <= MaximumCharsInBranenorUserName);
            Parameter.Requires(name.Length > 0);

            // A null password is allowed, for example for an update that keeps the existing one,
            // but an empty string is rejected.
            if (password != null)
            {
                Parameter.Requires(password.Length > 0);
                Parameter.Requires(password.Length <= MaximumCharsInBranenorPassword);
            }

            Name = name;
            UserGroup = userGroup;
            Password = password;
            // Comment is stored unchecked and may be null.
            Comment = comment;
            PrimaryUserGroup = primaryUserGroup;
            HasPtzPrivileges = hasPtzPrivileges;
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Gets the user group.
        /// </summary>
        public UserGroup UserGroup { get; }

        /// <summary>
        /// Gets the password.
        /// </summary>
        public string Password { get; }

        /// <summary>
        /// Gets the comment.
        /// </summary>
        public string Comment { get; }

        /// <summary>
        /// Gets the primary user group.
        /// </summary>
        public PrimaryUserGroup PrimaryUserGroup { get; }

        /// <summary>
        /// Gets a value indicating whether the user have PTZ privileges.
        /// </summary>
        public bool HasPtzPrivileges { get; }
    }
}
