/*
 * Holds text codes named after four connection states; none is named for Unknown.
 */
namespace IxtaLin.Disks.Private {

    // ==========================================================================================

    internal static class DiskConnectionStatusStrings {

        /// <summary>
        /// Same text as JobResultStrings.Successful, so the text alone cannot tell them apart.
        /// </summary>
        internal const string Ok           = "OK";
        internal const string Connected    = "CONNECTED";
        internal const string Disconnected = "DISCONNECTED";
        internal const string Failed       = "FAILED";
    }
}
