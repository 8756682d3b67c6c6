/*
 * Lets Task values cross the wire as TaskDto. Outgoing, a finished task is captured as its result,
 * cancellation or exception. An unfinished task is sent as pending, and a continuation later posts
 * its final state under the same id through IServerSideTaskService. Incoming, a pending DTO
 * becomes a proxy from IClientSideTaskService, and a finished one becomes an already completed
 * task. Both directions go through Generic.Invoke, which is given the task's inner type to use as
 * the generic argument.
 */
using System;
using System.Threading.Tasks;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Plugins;
using Telvonex.Remoting.Private.Common;
using Telvonex.Remoting.Private.Serializing.Dtos;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;

namespace Telvonex.Remoting.Private.Serializing.Private.TypeConverters.Tasks
{
	internal class TaskDtoConverter : IDtoConverter
	{
		private readonly IClientSideTaskService clientSideTaskService;
		private readonly IServerSideTaskService serverSideTaskService;
		private readonly ISerializer serializer;

		public TaskDtoConverter(
			IClientSideTaskService clientSideTaskService,
			IServerSideTaskService serverSideTaskService,
			ISerializer serializer)
		{
			this.clientSideTaskService = clientSideTaskService;
			this.serverSideTaskService = serverSideTaskService;
			this.serializer = serializer;
		}

		public Type TryGetDtoType(Type originalType)
		{
			// Claims Task and every type assignable to it, including Task<T>.
			if (typeof(Task).IsAssignableFrom(originalType))
				return typeof(TaskDto);

			return null;
		}

		public object ToDto(object originalObject, Type originalType, DataContext context)
		{
			if (originalObject == null)
				return null;

			var innerGenericType = GetInnerGenericType(originalType);
			var remoteUri = context.ConnectionUri;

			// The delegate is bound to ToTaskDto<object>; GenericType is given the inner type, for
			// example int for Task<int>.
			var toTaskDtoMethod = new Func<object, RemoteUri, object>(ToTaskDto<object>);
			return Generic.Invoke(toTaskDtoMethod, originalObject, remoteUri).GenericType(new[] { innerGenericType });
		}

		public object FromDto(object dtoObject, Type originalType, DataContext context)
		{
			if (dtoObject == null)
				return null;

			var innerGenericType = GetInnerGenericType(originalType);

			var toTaskMethod = new Func<object, DataContext, object>(ToTask<object>);
			return Generic.Invoke(toTaskMethod, dtoObject, context).GenericType(new[] { innerGenericType });
		}

		private Object ToTaskDto<T>(Object obj, RemoteUri remoteUri)
		{
			var task = (Task)obj;
			// A new id is created for each outgoing task; it travels in the DTO and is reused for
			// the final state posted later.
			var taskId = new TaskId();

			return ToTaskDto<T>(taskId, task, remoteUri);
		}

		private TaskDto ToTaskDto<T>(TaskId taskId, Task task, RemoteUri remoteUri)
		{
			if (task == null)
				return null;

			if (!task.IsCompleted)
			{
				RegisterTask<T>(taskId, task, remoteUri);
				return new TaskDto(taskId.ToString(), isPending: true, result: null, isCanceled: false, exception: null);
			}

			if (task.IsCanceled)
			{
				return new TaskDto(taskId.ToString(), isPending: false, result: null, isCanceled: true, exception: null);
			}

			if (task.Exception != null)
			{
				// Only the first inner exception of the task's AggregateException is sent.
				var exception = task.Exception.InnerException;
				return new TaskDto(taskId.ToString(), isPending: false, result: null, isCanceled: false, exception: exception);
			}

			object result = null;
			// When the task is not a Task<T> for this T, no value is read and the result stays
			// null.
			var taskT = task as Task<T>;
			if (taskT != null)
				result = taskT.Result;

			return new TaskDto(taskId.ToString(), isPending: false, result: result, isCanceled: false, exception: null);
		}

		private object ToTask<T>(Object obj, DataContext context)
		{
			var taskDto = (TaskDto)obj;

			if (taskDto == null)
				return null;

			var taskId = new TaskId(taskDto.Id);

			if (taskDto.IsPending)
			{
				// The proxy completes later, when the posted final TaskDto reaches
				// ClientSideTaskService as incoming data.
				return clientSideTaskService.GetTaskProxyAsync<T>(taskId, context);
			}

			if (taskDto.IsCanceled)
			{
				return TaskEx2.FromIsCanceled<T>();
			}

			if (taskDto.Exception != null)
			{
				return TaskEx2.FromException<T>(taskDto.Exception);
			}

			// A completed result is recast to T here, so a cast failure throws from FromDto rather
			// than faulting a task.
			var resultObject = serializer.RecastObject(typeof(T), taskDto.Result, context);
			var result = (T)resultObject;

			return Task.FromResult(result);
		}

		private void RegisterTask<T>(TaskId id, Task task, RemoteUri remoteUri)
		{
			//NOTE Continuations run synchronously before continuing executing,
			//     so by the time they will have been finished the proxy task that 
			//     we handed back will not be completed yet, which also means that we can still return
			//     a result.

			task.ContinueWith(t =>
			{
				var taskDto = ToTaskDto<T>(id, t, remoteUri);
				serverSideTaskService.PostTaskResult(id, taskDto, remoteUri);
			}).CrashOnFaulted();
		}

		private static Type GetInnerGenericType(Type type)
		{
			// Falls back to object when no inner type is found.
			return type.TryGetInnerType().Or(typeof(object));
		}
	}
}
