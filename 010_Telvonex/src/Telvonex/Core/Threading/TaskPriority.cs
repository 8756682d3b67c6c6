using Telvonex.Core.Threading.Private;

namespace Telvonex.Core.Threading
{
    /// <summary>
	/// Represents how a task should be scheduled
	/// </summary>
    public enum TaskPriority
    {
        /// <summary>
        /// High waiters are always resumed before any Normal waiter.
        /// </summary>
        High,
        Normal
    }
}
