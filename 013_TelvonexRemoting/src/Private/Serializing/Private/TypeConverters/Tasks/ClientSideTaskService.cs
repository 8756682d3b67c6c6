/*
 * Client side of remote task forwarding: hands out proxy tasks for results still pending on the
 * other end and completes them when the matching TaskDto arrives as incoming data. Proxies and
 * early results are held in two maps keyed by TaskId under one lock. Whichever of the proxy
 * request or the result comes second finds the first and pairs them. Connection fault and close
 * notifications fail every waiting proxy whose connection URI matches, and each entry is dropped
 * once its proxy task finishes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.ServiceModel;
using System.Threading.Tasks;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Plugins;
using Telvonex.Remoting.Private.Common;
using Telvonex.Remoting.Private.Serializing.Dtos;

namespace Telvonex.Remoting.Private.Serializing.Private.TypeConverters.Tasks
{
	[SingleInstance]
	internal class ClientSideTaskService : IClientSideTaskService, IDataHandler, IRemoteNotifications
	{
		private readonly object syncRoot = new object();

		/// <summary>
		/// Proxies still waiting for a result, keyed by task id.
		/// </summary>
		private readonly Dictionary<TaskId, TaskItem> taskItems = new Dictionary<TaskId, TaskItem>();
		/// <summary>
		/// Results that arrived before any proxy was requested for that id; GetTaskProxyAsync
		/// consumes them.
		/// </summary>
		private readonly Dictionary<TaskId, TaskDto> taskResults = new Dictionary<TaskId, TaskDto>();

		private readonly ISerializer serializer;

		public ClientSideTaskService(ISerializer serializer)
		{
			this.serializer = serializer;
		}

		public bool CanHandle(Type type)
		{
			return typeof(TaskDto).IsAssignableFrom(type);
		}

		public Task HandleDataAsync(Data data, CallContext context)
		{
			var taskDto = data.Object as TaskDto;
			return SetTaskResultAsync(taskDto);
		}

		public Task<T> GetTaskProxyAsync<T>(TaskId taskId, DataContext context)
		{
			var taskItem = new TaskItem<T>(serializer, taskId, context);

			TaskDto taskResult;
			lock (syncRoot)
			{
				//NOTE It may happen that result comes first, but it's rare
				if (taskResults.TryGetValue(taskId, out taskResult))
				{
					taskResults.Remove(taskId);
				}
				else
				{
					// If a result was already stored, this proxy is not registered and is
					// completed below from the stored DTO.
					taskItems[taskId] = taskItem;
				}
			}

			// Registered on both paths, so once the proxy completes, however it completes, its id
			// is removed from both maps.
			RemoveWhenDone(taskId, taskItem);

			// SetResult is called outside the lock, so the recasting and scheduling it does never
			// run while syncRoot is held.
			if (taskResult != null)
				taskItem.SetResult(taskResult);

			return (Task<T>)taskItem.ProxyTask;
		}

		public void Faulted(Uri uri, string connectionId)
		{
			var ex = new ChannelTerminatedException("Communication failed: " + uri);
			// The connection is identified only by its id, with no credentials; CloseTasks
			// compares this against each item's RemoteUri with ==.
			var remoteUri = new RemoteUri(new Id(connectionId), (NetworkCredential)null);
			CloseTasks(remoteUri, ex);
		}

		public void Closed(Uri uri, string connectionId)
		{
			var remoteUri = new RemoteUri(new Id(connectionId), (NetworkCredential)null);
			CloseTasks(remoteUri);
		}

		public void Opened(Uri uri, string connectionId)
		{
		}

		private void CloseTasks(Uri uri, Exception e = null)
		{
			List<TaskItem> taskItemsForUri;
			lock (syncRoot)
			{
				taskItemsForUri =
					taskItems.Values
							 .Where(item => item.RemoteUri == uri)
							 .ToList();
			}

			foreach (var taskItem in taskItemsForUri)
			{
				// A fault passes its own ChannelTerminatedException. A plain close also fails the
				// proxy rather than leaving it pending, using a channel-closed message.
				if (e != null)
				{
					Log.Debug("Faulting task {0}, {1}", taskItem, e.Message);
					taskItem.TrySetException(e);
				}
				else
				{
					Log.Debug("Closing task {0}", taskItem);
					taskItem.TrySetException(new ChannelTerminatedException("Channel closed " + taskItem.RemoteUri));
				}
			}
		}

		private Task SetTaskResultAsync(TaskDto taskDto)
		{
			var taskId = new TaskId(taskDto.Id);
			TaskItem taskItem;

			lock (syncRoot)
			{
				if (taskItems.TryGetValue(taskId, out taskItem))
				{
					taskItems.Remove(taskId);
				}
				else
				{
					//NOTE It may happen that result comes first, but it's rare
					taskResults[taskId] = taskDto;
				}
			}

			if (taskItem != null)
			{
				taskItem.SetResult(taskDto);
			}

			// The handler's work is done once the result is stored or handed over, so an already
			// completed task is returned.
			return TaskEx2.FromIsCompleted();
		}

		private void RemoveWhenDone(TaskId taskId, TaskItem taskItem)
		{
			taskItem.ProxyTask.ContinueWith(t =>
			{
				lock (syncRoot)
				{
					taskItems.Remove(taskId);
					taskResults.Remove(taskId);
				}
			});
		}

		/// <summary>
		/// Non-generic base, so items of any result type can share one map and be failed together.
		/// </summary>
		private abstract class TaskItem
		{
			public abstract Task ProxyTask { get; }
			public abstract void SetResult(TaskDto taskResult);
			public abstract void TrySetException(Exception e);
			public abstract void TrySetCanceled();

			public Uri RemoteUri { get; protected set; }
		}

		private class TaskItem<T> : TaskItem
		{
			private readonly TaskCompletionSource<T> tcs = new TaskCompletionSource<T>();

			private readonly ISerializer serializer;
			private readonly TaskId taskId;
			private readonly DataContext context;

			public TaskItem(ISerializer serializer, TaskId taskId, DataContext context)
			{
				this.serializer = serializer;
				this.taskId = taskId;
				this.context = context;
				// Captured at creation so CloseTasks can match the item to the connection that
				// later faults or closes.
				RemoteUri = context.ConnectionUri;
			}

			public override Task ProxyTask => tcs.Task;

			public override void SetResult(TaskDto taskResult)
			{
				//NOTE Continuations run synchronously before setting result on the
				//     TaskCompletionSource, so by the time they will have been finished 
				//     the proxy task that we handed back will not be completed yet.
				//     That solves any potential deadlock issues.

				if (taskResult.IsCanceled)
				{
					Task.Run(() => tcs.TrySetCanceled()).CrashOnFaulted();
				}
				else if (taskResult.Exception != null)
				{
					Task.Run(() => tcs.TrySetException(taskResult.Exception)).CrashOnFaulted();
				}
				else
				{
					// The result is recast and cast here, on the calling thread; a conversion
					// failure faults the proxy.
					T result;
					try
					{
						var resultObject = serializer.RecastObject(typeof(T), taskResult.Result, context);
						result = (T)resultObject;
					}
					catch (Exception e)
					{
						Task.Run(() => tcs.TrySetException(e)).CrashOnFaulted();
						return;
					}
					Task.Run(() => tcs.TrySetResult(result)).CrashOnFaulted();
				}
			}

			public override void TrySetException(Exception e)
			{
				Task.Run(() => tcs.TrySetException(e)).CrashOnFaulted();
			}

			public override void TrySetCanceled()
			{
				Task.Run(() => tcs.TrySetCanceled()).CrashOnFaulted();
			}

			public override string ToString()
			{
				return Format.Text("{0}, {1}", taskId, RemoteUri);
			}
		}
	}
}
