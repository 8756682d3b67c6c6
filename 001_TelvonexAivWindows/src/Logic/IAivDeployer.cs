/*
 * Declares the contract for deploying a configuration and tearing it down asynchronously, with
 * progress reported through an event that carries test status values.
 */
namespace Telvonex.Aiv.Windows.Logic
{
    #region Using Directives

    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using Telvonex.AIV.ManagerClient;
    using Telvonex.Aiv.Windows.Facades;

    #endregion

    public interface IAivDeployer
    {
        #region Public Events

        event EventHandler<AivTestStatus> StatusChanged;

        #endregion

        #region Properties

        AivManagerClient OurManagerClient { get; }

        #endregion

        #region Public Methods and Operators

        Task<bool> DeployAsync(AivConfig config, CancellationToken ct);

        /// <summary>
        /// Unlike DeployAsync, this takes no cancellation token.
        /// </summary>
        Task<bool> TearDownAsync();

        #endregion
    }
}
