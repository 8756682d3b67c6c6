/*
 * Returns a Task<T> proxy for a TaskId within a DataContext.
 */
using Telvonex.Remoting.Common;
using System.Threading.Tasks;

namespace Telvonex.Remoting.Connection.Serializing.Private.TypeConverters.Tasks
{
	internal interface IClientSideTaskService
	{
		Task<T> GetTaskProxyAsync<T>(TaskId taskId, DataContext context);
	}
}
