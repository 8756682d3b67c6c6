/*
 * Adds a parameterless CancelAllTasks method to the shutdown cancellation token provider contract.
 */
namespace Telvonex.Remoting.Connection.Common
{
    internal interface IRemotingShutdownTaskCancellationService: IRemotingShutdownTaskCancellationTokenProvider
    {
        void CancelAllTasks();
    }
}
