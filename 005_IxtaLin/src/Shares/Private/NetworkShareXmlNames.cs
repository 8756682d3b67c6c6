/*
 * Element and attribute names in network share replies, used to read listed shares and to check
 * add, modify, remove, bind and unbind results.
 */
namespace IxtaLin.Shares.Private
{
    using System.Xml.Linq;

    internal static class NetworkShareXmlNames
    {
        internal static readonly XName NetworkShare = "NetworkShare";
        internal static readonly XName NiceName = "NiceName";
        internal static readonly XName ShareId = "ShareId";
        internal static readonly XName DiskId = "DiskId";
        internal static readonly XName Address = "Address";
        internal static readonly XName User = "User";
        internal static readonly XName Share = "Share";
        internal static readonly XName AddSuccess = "AddSuccess";
        /// <summary>
        /// ModifySuccess and UnbindSuccess both name GeneralSuccess, so one reply element satisfies
        /// either check.
        /// </summary>
        internal static readonly XName ModifySuccess = "GeneralSuccess";
        internal static readonly XName BindSuccess = "BindSuccess";
        internal static readonly XName UnbindSuccess = "GeneralSuccess";
    }
}
