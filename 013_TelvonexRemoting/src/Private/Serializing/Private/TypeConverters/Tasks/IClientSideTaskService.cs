/*
 * Returns a typed task proxy for a TaskId, resolved through a DataContext.
 */
using System.Threading.Tasks;
using Telvonex.Remoting.Common;

namespace Telvonex.Remoting.Private.Serializing.Private.TypeConverters.Tasks
{
    interface IClientSideTaskService
    {
        Task<T> GetTaskProxyAsync<T>(TaskId taskId, DataContext context);
    }
}
