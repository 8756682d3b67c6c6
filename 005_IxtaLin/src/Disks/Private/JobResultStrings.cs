/*
 * Holds the two text codes named for a job result.
 */
namespace IxtaLin.Disks.Private
{
    // ==========================================================================================

    internal static class JobResultStrings {

        /// <summary>
        /// Same text as DiskConnectionStatusStrings.Ok.
        /// </summary>
        internal const string Successful = "OK";
        internal const string Error = "ERROR";
    }
}
