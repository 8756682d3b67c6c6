using IxtaLin.Http.Cgi.StringEnum;
using System.Reflection;

namespace IxtaLin.Disks
{
    /// <summary>
    /// List of possible disk statuses.
    /// </summary>
    [Obfuscation(Exclude = true)]
    public enum DiskStatus
    {
        /// <summary>
        /// An unknown status has been reported by the device.
        /// </summary>
        [StringValue("")]
        Unknown = 0,

        /// <summary>
        /// The slot is occupied by a disk in good and working state.
        /// </summary>
        [StringValue("OK")]
        Ok = 1,

        /// <summary>
        /// Disk is connected but is not recognized as a disk and needs to be re-inserted.
        /// This happens typically after the unit has been rebooted. No hardware reset or
        /// power saving feature can lead to a disk being connected.
        /// </summary>
        [StringValue("CONNECTED")]
        Connected = 2,

        /// <summary>
        /// The disk has left the slot that it was inserted to. This can be caused by the hardware
        /// being power saving and disks going into standby.
        /// </summary>
        [StringValue("DISCONNECTED")]
        Disconnected = 3,

        /// <summary>
        /// Disk is inserted in a slot but the unit has detected problems with the disk. These
        /// problems can be related to file system or disk hardware problems, e.g. physical defects on the disk.
        /// </summary>
        [StringValue("FAILED")]
        Failed = 4,

        /// <summary>
        /// Disk is encrypted, but the slot is waiting for the passphrase to start using disk.
        /// </summary>
        [StringValue("NO PASSPHRASE")]
        NoPassphrase = 5,

        /// <summary>
        /// Disk is encrypted, but the provided passhrase is not valid.
        /// </summary>
        [StringValue("WRONG PASSPHRASE")]
        WrongPassphrase = 6,

        /// <summary>
        /// If the disk is not encrypted is the status set to NOT ENCRYPTED.
        /// </summary>
        [StringValue("NOT ENCRYPTED")]
        NotEncrypted = 7
    }
}
