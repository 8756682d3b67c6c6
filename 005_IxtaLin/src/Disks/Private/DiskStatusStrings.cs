/*
 * Raw status text for disks, one constant per DiskStatus member except Unknown; each matches that
 * member's StringValue attribute, including the spaces in the two-word passphrase and encryption
 * statuses.
 */
namespace IxtaLin.Disks.Private
{
    /// <summary>
    /// String definitions for disks statuses.
    /// </summary>
    internal static class DiskStatusStrings
    {
        internal const string Ok = "OK";
        internal const string Connected = "CONNECTED";
        internal const string Disconnected = "DISCONNECTED";
        internal const string Failed = "FAILED";
        internal const string NoPassphrase = "NO PASSPHRASE";
        internal const string WrongPassphrase = "WRONG PASSPHRASE";
        internal const string NotEncrypted = "NOT ENCRYPTED";
    }
}
