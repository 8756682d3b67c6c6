/*
 * Text forms of the NONE and FIFO cleanup policies.
 */
namespace IxtaLin.Disks.Private
{
    internal class CleanupPolicyStrings
    {
        internal const string None = "NONE";
        internal const string Fifo = "FIFO";
    }
}
