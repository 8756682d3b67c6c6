/*
 * Lists a disk's connection states; Unknown, the zero value, is the default.
 */
using System.Reflection;

namespace IxtaLin.Disks
{
    [Obfuscation (Exclude = true)]
    public enum DiskConnectionStatus {
        Unknown,
        Ok,
        Connected,
        Disconnected,
        Failed
    }
}
