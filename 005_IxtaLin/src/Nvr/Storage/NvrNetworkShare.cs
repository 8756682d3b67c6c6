namespace IxtaLin.Nvr.Storage
{
    using Telvonex.Core.Contracts;

    /// <summary>
    /// An Nvr network share.
    /// </summary>
    public class NvrNetworkShare
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NvrNetworkShare"/> class.
        /// </summary>
        /// <param name="sharePath">The share path.</param>
        /// <param name="userName">The user name.</param>
        /// <param name="password">The password for the user.</param>
        public NvrNetworkShare(string sharePath, string userName, string password)
        {
            // All three values must be non-null and not blank, stricter than the listed share,
            // which allows empty strings.
            Parameter.RequiresNotNullOrWhiteSpace(sharePath, nameof(sharePath));
            Parameter.RequiresNotNullOrWhiteSpace(userName, nameof(userName));
            Parameter.RequiresNotNullOrWhiteSpace(password, nameof(password));
            this.SharePath = sharePath;
            this.UserName = userName;
            this.Password = password;
        }

        /// <summary>Gets NAS server path where data will be stored.</summary>
        public string SharePath { get; }

        /// <summary>Gets the user name.</summary>
        public string UserName { get; }

        /// <summary>Gets the password for the user.</summary>
        public string Password { get; }
    }
}
