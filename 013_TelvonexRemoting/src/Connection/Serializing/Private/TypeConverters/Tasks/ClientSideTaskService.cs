/*
 * Holds the client end of remoted tasks. A pending TaskDto yields a proxy task here, and the later
 * TaskDto with the outcome, arriving as incoming data, completes it. The outcome can arrive before
 * or after the proxy is requested, so two maps under one lock keep whichever side came first, and
 * the other side takes it out. Connection faults and closes fault the open proxies of that
 * connection, and an entry is dropped once its proxy completes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Connection.Common;
using Telvonex.Remoting.Connection.Serializing.Dtos;
using Telvonex.Remoting.Plugins;

namespace Telvonex.Remoting.Connection.Serializing.Private.TypeConverters.Tasks
{
   [SingleInstance]
   internal class ClientSideTaskService : IClientSideTaskService, IDataHandler, IRemoteNotifications
   {
      private readonly ISerializer serializer;
      private readonly object syncRoot = new object();
      /// <summary>
      /// Each id is in at most one of these maps: taskItems when the proxy came first, taskResults
      /// when the outcome came first.
      /// </summary>
      private readonly Dictionary<TaskId, TaskItem> taskItems    = new Dictionary<TaskId, TaskItem>();
      private readonly Dictionary<TaskId, TaskDto>  taskResults  = new Dictionary<TaskId, TaskDto>();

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
         // CanHandle admits only TaskDto types, so the cast is expected to yield a DTO.
         var taskDto = data.Object as TaskDto;
         return SetTaskResultAsync(taskDto);
      }

      public Task<T?> GetTaskProxyAsync<T>(TaskId taskId, DataContext context)
      {
         // A new item is made on every call. When a stored outcome is found, the item is completed
         // at once and never enters taskItems.
         var taskItem = new TaskItem<T>(serializer, taskId, context);

         TaskDto? taskResult;
         lock (syncRoot)
         {
            if (taskResults.TryGetValue(taskId, out taskResult))
            {
               taskResults.Remove(taskId);
            }
            else
            {
               taskItems[taskId] = taskItem;
            }
         }

         // Registered in both branches, so whichever map still holds this id is cleared once the
         // proxy completes.
         RemoveWhenDone(taskId, taskItem);

         // There's a rare chance the result is ready at this point
         if (taskResult != null)
         {
            // Completed outside the lock, since SetResult may recast the result through the
            // serializer.
            taskItem.SetResult(taskResult);
         }

         return (Task<T?>)taskItem.ProxyTask!;
      }

      public void Faulted(Uri? uri, string connectionId)
      {
         // Tasks are matched against a RemoteUri built from the connection id with no service, so
         // only items whose context ConnectionUri equals it are affected.
         var remoteUri = new RemoteUri(new Id(connectionId), null);
         CloseTasks(remoteUri, new ChannelTerminatedException("Communication failed: " + uri));
      }

      public void Closed(Uri? uri, string connectionId)
      {
         var remoteUri = new RemoteUri(new Id(connectionId), null);
         CloseTasks(remoteUri, null);
      }

      public void Opened(Uri? uri, string connectionId)
      {
      }

      private void CloseTasks(Uri? uri, Exception? e)
      {
         List<TaskItem> tasksToBeClosed;
         lock (syncRoot)
         {

            // Matching items are collected under the lock and faulted outside it. They stay in
            // taskItems until their proxy completes and RemoveWhenDone takes them out.
            tasksToBeClosed = taskItems.Values.Where(item => item.RemoteUri == uri).ToList();
         }

         foreach (var taskItem in tasksToBeClosed)
         {
            // A fault passes its own exception. A plain close also faults the proxy, with a
            // ChannelTerminatedException, rather than canceling it.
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

      private Task SetTaskResultAsync(TaskDto? taskDto)
      {
         // A waiting item is removed and completed; if none is waiting, the outcome is parked for
         // GetTaskProxyAsync to collect.
         var taskId = new TaskId(taskDto!.Id);
         TaskItem? taskItem;
         lock (syncRoot)
         {
            if (taskItems.TryGetValue(taskId, out taskItem))
            {
               taskItems.Remove(taskId);
            }
            else
            {
               taskResults[taskId] = taskDto;
            }
         }

         if (taskItem != null)
         {
            taskItem.SetResult(taskDto);
         }

         return TaskEx2.FromIsCompleted();
      }

      private void RemoveWhenDone(TaskId taskId, TaskItem taskItem)
      {
         taskItem.ProxyTask!.ContinueWith(t =>
         {
            lock (syncRoot)
            {
               taskItems.Remove(taskId);
               taskResults.Remove(taskId);
            }
         });
      }

      /// <summary>
      /// Non-generic base, so items of different result types share one map.
      /// </summary>
      private abstract class TaskItem
      {
         public Uri? RemoteUri { get; protected set; }
         public abstract Task? ProxyTask { get; }
         public abstract void SetResult(TaskDto taskResult);
         public abstract void TrySetException(Exception e);
         public abstract void TrySetCanceled();
      }

      private class TaskItem<T> : TaskItem
      {
         private readonly ISerializer serializer;
         private readonly TaskId taskId;
         private readonly DataContext context;
         private readonly TaskCompletionSource<T?> tcs = new TaskCompletionSource<T?>();

         public TaskItem(ISerializer serializer, TaskId taskId, DataContext context)
         {
            this.serializer   = serializer;
            this.taskId       = taskId;
            this.context      = context;
            // Taken from the context's ConnectionUri; CloseTasks compares against this value.
            RemoteUri = context.ConnectionUri;
         }

         public override Task ProxyTask => tcs.Task;

         public override void SetResult(TaskDto taskResult)
         {
            if (taskResult.IsCanceled)
            {
               // Each completion goes through Task.Run, so continuations on the proxy run on the
               // thread pool rather than inline on the thread delivering the outcome.
               Task.Run(() => tcs.TrySetCanceled()).RunningInBackground();
            }
            else if (taskResult.Exception != null)
            {
               Task.Run(() => tcs.TrySetException(taskResult.Exception)).RunningInBackground();
            }
            else
            {
               // Recasting happens synchronously; a conversion error faults the proxy.
               T? result;
               try
               {
                  result = (T?)serializer.RecastObject(typeof(T), taskResult.Result, context);
               }
               catch (Exception e)
               {
                  Task.Run(() => tcs.TrySetException(e)).RunningInBackground();
                  return;
               }
               Task.Run(() => tcs.TrySetResult(result)).RunningInBackground();
            }
         }

         public override void TrySetException(Exception e)
         {
            Task.Run(() => tcs.TrySetException(e)).RunningInBackground();
         }

         public override void TrySetCanceled()
         {
            Task.Run(() => tcs.TrySetCanceled()).RunningInBackground();
         }

         public override string ToString()
         {
            return Format.Text("{0}, {1}", taskId, RemoteUri);
         }
      }
   }
}
