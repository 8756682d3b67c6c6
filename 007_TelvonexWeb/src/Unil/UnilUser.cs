using JetBrains.Annotations;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Telvonex.Web.Unil
{
    /// <summary>
    /// The class instantiated when parsing u3a/list response.
    /// </summary>
    public class UnilUser
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UnilUser"/> class.
        /// </summary>
        /// <param name="id">
        /// The Id.
        /// </param>
        /// <param name="userName">
        /// The user name.
        /// </param>
        public UnilUser(int id, [NotNull] string userName)
        {
            // The user name is not validated here, despite the NotNull annotation.
            this.Id = id;
            this.UserName = userName;
        }

        /// <summary>
        /// Gets the Id.
        /// </summary>
        public int Id { get; private set; }

        /// <summary>
        /// Gets the user name.
        /// </summary>
        public string UserName { get; private set; }
    }
}
