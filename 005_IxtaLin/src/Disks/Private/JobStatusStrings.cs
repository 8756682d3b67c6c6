/*
 * Text forms of the JobStatus values Successful and Error; Unknown has none.
 */
namespace IxtaLin.Disks.Private
{
    internal static class JobStatusStrings
    {
        internal const string Successful = "OK";
        internal const string Error = "ERROR";
    }
}
