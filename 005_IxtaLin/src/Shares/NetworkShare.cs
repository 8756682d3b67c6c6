namespace IxtaLin.Shares
{
    using System.Globalization;

    using Telvonex.Core.Contracts;

    /// <summary>
    /// A Branenor Network Share
    /// </summary>
    public class NetworkShare
    {
        /// <summary>
        /// Initialise a new instance of the <see cref="NetworkShare"/> class.
        /// </summary>
        /// <param name="niceName">
        /// The nice name of the network share.
        /// </param>
        /// <param name="shareId">
        /// The id of the network share.
        /// </param>
        /// <param name="address">
        /// The address of the network share.
        /// </param>
        /// <param name="share">
        /// The share id.
        /// </param>
        /// <param name="diskId">
        /// The disk id, <c>Null</c> if the network share is not bound.
        /// </param>
        /// <param name="userName">
        /// The user name.
        /// </param>
        public NetworkShare(string niceName, string shareId, string address, string share, string diskId, string userName)
        {
            // Name, id, address and share must be non-blank, but the user name only needs to be
            // non-null, so an empty user name is accepted.
            Parameter.RequiresNotNullOrWhiteSpace(niceName);
            Parameter.RequiresNotNullOrWhiteSpace(shareId);
            Parameter.RequiresNotNullOrWhiteSpace(address);
            Parameter.RequiresNotNullOrWhiteSpace(share);
            Parameter.RequiresNotNull(userName);

            NiceName = niceName;
            ShareId = shareId;
            Address = address;
            Share = share;
            // DiskId may be null; that is what marks the share as not bound.
            DiskId = diskId;
            UserName = userName;
        }

        /// <summary>
        /// Gets the name assigned to the network share
        /// </summary>
        public string NiceName { get; private set; }

        /// <summary>
        /// Gets the id given to the network share object
        /// </summary>
        public string ShareId { get; private set; }

        /// <summary>
        /// Gets the address of the network share
        /// </summary>
        public string Address { get; private set; }

        /// <summary>
        /// Gets the name of the network share
        /// </summary>
        public string Share { get; private set; }

        /// <summary>
        /// Gets the disk id of the network share
        /// </summary>
        public string DiskId { get; private set; }

        /// <summary>
        /// Gets the name of the account to use when connecting to the network share
        /// </summary>
        public string UserName { get; private set; }

        /// <summary>
        /// Gets the full path of the network share
        /// </summary>
        public string Path
        {
            get
            {
                return string.Format(CultureInfo.InvariantCulture, @"\\{0}\{1}", Address, Share);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the share has a disk Id
        /// </summary>
        public bool IsBound
        {
            // Bound means only that a disk id is present; an empty string still counts as bound,
            // since only null is checked.
            get { return DiskId != null; }
        }
    }
}
