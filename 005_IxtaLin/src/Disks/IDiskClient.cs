using IxtaLin.Http;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace IxtaLin.Disks
{
    /// <summary>
    /// Definition for Web Client that is used to communicate with Telvonex Play ApI  to work with Disks on Telvonex Device.
    /// </summary>
    public interface IDiskClient
    {
        /// <summary>
        /// Maximum value for the maximum age of the storage cleanup policy "FIFO".
        /// </summary>
        int CleanupMaxAgeMaxValue { get; }

        /// <summary>
        /// Minimum value for the maximum age of the storage cleanup policy "FIFO".
        /// </summary>
        int CleanupMaxAgeMinValue { get; }

        /// <summary>
        /// Collect list of the available disk on the device.
        /// </summary>
        /// <param name="device">Provide specific Telvonex device credentials.</param>
        /// <param name="ct">Cancellation token.</param>
        /// <returns>
        /// <see cref="Task{TResult}"/>, Thread safe list of the disks on ,specific device.
        /// Returned list is empty if device does not support any external slots eg no SD card slots installed.
        /// </returns>
        Task<IEnumerable<Disk>> ListDisksAsync(BranenorDevice device, CancellationToken ct);

        /// <summary>
        /// Retrieve disk specific capabilities
        /// <param name="device">Provide specific Telvonex device credentials.</param>
        /// <param name="diskId">The disk ID that identifies the disk uniquely.</param>
        /// <param name="ct">Cancellation token.</param>
        /// </summary>
        Task<DiskCapabilities> GetCapabilitiesAsync(BranenorDevice device, string diskId, CancellationToken ct);

        /// <summary>
        /// Mounts the disk file system.
        /// <param name="device">Provide specific Telvonex device credentials.</param>
        /// <param name="diskId">The disk ID that identifies the disk uniquely.</param>
        /// <param name="ct">Cancellation token.</param>
        /// </summary>
        Task MountDiskAsync(BranenorDevice device, string diskId, CancellationToken ct);

        /// <summary>
        /// Unmounts the disk file system.
        /// <param name="device">Provide specific Telvonex device credentials.</param>
        /// <param name="diskId">The disk ID that identifies the disk uniquely.</param>
        /// <param name="ct">Cancellation token.</param>
        /// </summary>
        Task UnmountDiskAsync(BranenorDevice device, string diskId, CancellationToken ct);

        /// <summary>
        /// Format the disk to support a specific file system e.g. ext4.
        /// <param name="device">Provide specific Telvonex device credentials.</param>
        /// <param name="diskId">The disk ID that identifies the disk uniquely.</param>
        /// <param name="fileSystem">File system used for formatting.</param>
        /// <param name="ct">Cancellation token.</param>
        /// </summary>
        Task FormatDiskAsync(BranenorDevice device, string diskId, DiskFileSystem fileSystem, CancellationToken ct);

        /// <summary>
        /// Format the disk to support a specific file system e.g. ext4.
        /// <param name="device">Provide specific Telvonex device credentials.</param>
        /// <param name="diskId">The disk ID that identifies the disk uniquely.</param>
        /// <param name="fileSystem">File system used for formatting.</param>
        /// <param name="formatProgressTimeout">Time for progress of formatting beforing error is raised.</param>
        /// <param name="currentProgressAction">Callback for reporting progress status.</param>
        /// <param name="ct">Cancellation token.</param>
        /// </summary>
        Task FormatDiskAsync(BranenorDevice device, string diskId, DiskFileSystem fileSystem, TimeSpan formatProgressTimeout, Action<int> currentProgressAction, CancellationToken ct);

        /// <summary>
        /// Set the required file system of a disk. If the required file system of the disk does not match, the
        /// system marks the disk as illegal.
        /// <param name="device">Provide specific Telvonex device credentials.</param>
        /// <param name="diskId">The disk ID that identifies the disk uniquely.</param>
        /// <param name="fileSystem">File system used for formatting</param>
        /// <param name="ct">Cancellation token.</param>
        /// </summary>
        Task SetRequiredFileSystemAsync(BranenorDevice device, string diskId, RequiredFileSystem fileSystem, CancellationToken ct);

        /// <summary>
        /// Endable disk encryption ("Telvonex Edge Encryption").
        /// <param name="device">Provide specific Telvonex device credentials.</param>
        /// <param name="diskId">The disk ID that identifies the disk uniquely.</param>
        /// <param name="passphrase">The passphrase used to unlock the disk on server reboot.</param>
        /// <param name="ct"></param>
        /// </summary>
        Task EnableEncryptionAsync(BranenorDevice device, string diskId, string passphrase, CancellationToken ct);

        /// <summary>
        /// Disable disk encryption ("Telvonex Edge Encryption").
        /// 
        /// <remarks>Note! Passphrase is NOT required for disabling encryption</remarks>
        /// </summary>
        /// <param name="device">Provide specific Telvonex device credentials.</param>
        /// <param name="diskId">The disk ID that identifies the disk uniquely.</param>
        /// <param name="ct"></param>
        Task DisableEncryptionAsync(BranenorDevice device, string diskId, CancellationToken ct);

        /// <summary>
        /// Change encryption passphrase of target disk ("Telvonex Edge Encryption").
        /// 
        /// <remarks>Note! When encryption is enabled, the method is just replacing passphrase.</remarks>
        /// </summary>
        /// <param name="device">Provide specific Telvonex device credentials.</param>
        /// <param name="diskId">The disk ID that identifies the disk uniquely.</param>
        /// <param name="oldPassphrase">The current encryption passphrase of the provided disk.</param>
        /// <param name="newPassphrase">The new encryption passphrase of the provided disk.</param>
        /// <param name="ct"></param>
        Task ChangeEncryptionPassphraseAsync(BranenorDevice device, string diskId, string oldPassphrase, string newPassphrase, CancellationToken ct);

        /// <summary>
        /// Get disk health for the disks.
        /// 
        /// <remarks>The API scan the disk repeatedly in order to produce the health data. The health data is
        /// based on the findings during the latest scan, each disk is scanned at a regular interval. newly inserted
        /// disks will not have data until the first scan has completed since insertion. The scan resulsts will
        /// be added to the all_disks_error value.</remarks>
        /// </summary>
        /// <param name="device">Provide specific Telvonex device credentials.</param>
        /// <param name="ct">Cancellation token.</param>
        /// <returns>List of <see cref="DiskHealth"/></returns>
        Task<IReadOnlyList<DiskHealth>> GetDiskHealthAsync(BranenorDevice device, CancellationToken ct);

        /// <summary>
        /// Set limit of how long a recording may exist before deletion.
        /// <param name="device">Provide specific Telvonex device credentials.</param>
        /// <param name="diskId">The disk ID that identifies the disk uniquely.</param>
        /// <param name="maxAgeInDays">The maximum age in days.</param>
        /// <param name="ct">Cancellation token.</param>
        /// </summary>
        Task UpdateCleanupMaxAgeAsync(BranenorDevice device, string diskId, int maxAgeInDays, CancellationToken ct);
    }
}
