/*
 * Defines asynchronous installation and removal of a named application on a device, each returning
 * a result code rather than a bool.
 */
namespace Telvonex.Aiv.Windows.Logic.Private
{
    #region Using Directives

    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using Telvonex.Core.Threading;
    using IxtaLin;

    #endregion

    internal interface IAcapDeviceInstallService
    {
        #region Methods

        /// <summary>
        /// Takes the package as raw bytes; the cancellation token and progress reporter are
        /// optional and default to none and null.
        /// </summary>
        Task<AcapResultCode> InstallApplicationAsync(
            BranenorDevice branenorDevice,
            byte[] applicationFileContent,
            string applicationName,
            CancellationToken ct = default,
            IProgress<int> progress = null);

        Task<AcapResultCode> UninstallApplicationAsync(
            BranenorDevice branenorDevice,
            string applicationName,
            CancellationToken ct = default,
            IProgress<int> progress = null);

        #endregion
    }
}
