/*
 * Lets tasks cross the connection as TaskDto. Outgoing, a finished task is sent together with its
 * outcome. An unfinished task is sent as pending under a new TaskId, and a continuation posts its
 * outcome under the same id once it completes. Incoming, a finished DTO becomes an already
 * completed task, and a pending one becomes a proxy from the client-side task service, which the
 * later posted outcome completes.
 */
using System;
using System.Threading.Tasks;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Connection.Common;
using Telvonex.Remoting.Connection.Serializing.Dtos;
using Telvonex.Remoting.Plugins;

namespace Telvonex.Remoting.Connection.Serializing.Private.TypeConverters.Tasks
{
   internal class TaskDtoConverter : IDtoConverter
   {
      private readonly IClientSideTaskService clientSideTaskService;
      private readonly IServerSideTaskService serverSideTaskService;
      private readonly ISerializer serializer;


      public TaskDtoConverter(IClientSideTaskService clientSideTaskService, IServerSideTaskService serverSideTaskService, ISerializer serializer)
      {
         this.clientSideTaskService = clientSideTaskService;
         this.serverSideTaskService = serverSideTaskService;
         this.serializer            = serializer;
      }

      public Type? TryGetDtoType(Type originalType)
      {
         if (typeof(Task).IsAssignableFrom(originalType))
         {
            return typeof(TaskDto);
         }

         return null;
      }

      public object? ToDto(object? originalObject, Type originalType, DataContext context)
      {
         if (originalObject == null)
         {
            return null;
         }

         // GetInnerGenericType falls back to object, so a task type without an inner type converts
         // with T as object.
         Type innerGenericType  = GetInnerGenericType(originalType);
         RemoteUri? remoteUri   = context.ConnectionUri;

         return Generic.Invoke(ToTaskDto<object>, originalObject, remoteUri)
                       .GenericType(innerGenericType);
      }

      public object? FromDto(object? dtoObject, Type originalType, DataContext context)
      {
         if (dtoObject == null)
         {
            return null;
         }

         Type innerGenericType = GetInnerGenericType(originalType);

         return Generic.Invoke(ToTask<object>, dtoObject, context).GenericType(innerGenericType);
      }

      private object ToTaskDto<T>(object obj, RemoteUri remoteUri)
      {
         var       task   = (Task)obj;
         TaskId    taskId = new TaskId();
         return ToTaskDto<T>(taskId, task, remoteUri);
      }



      private TaskDto? ToTaskDto<T>(TaskId taskId, Task? task, RemoteUri remoteUri)
      {
         if (task == null)
         {
            return null;
         }

         TaskDto  taskDto;

         // An unfinished task gets a continuation that re-enters this method with the same id once
         // the task is done, so that second call reaches one of the completed branches.
         if (!task.IsCompleted)
         {
            RegisterTask<T>(taskId, task, remoteUri);

            taskDto  = new TaskDto(taskId.ToString(), isPending: true);
         }
         else if (task.IsCanceled)
         {
            taskDto  = new TaskDto(taskId.ToString(), isCanceled: true);
         }
         else if (task.Exception != null)
         {
            // Only the first inner exception of the AggregateException is sent.
            Exception? ex  = task.Exception.InnerException;
            taskDto  = new TaskDto(taskId.ToString(), exception: ex);
         }
         else
         {
            T? taskResult = default(T);
            // A task that is not Task<T>, such as a plain Task with T as object, sends a null
            // result.
            if (task is Task<T> tt)
            {
               taskResult = tt.Result;
            }

            taskDto = new TaskDto(taskId.ToString(), result: taskResult);
         }

         return taskDto;
      }

      private object ToTask<T>(object obj, DataContext context)
      {
         TaskDto? taskDto = (TaskDto)obj;

         if (taskDto == null)
         {
            return null!;
         }

         TaskId taskId  = new TaskId(taskDto.Id);

         // Pending maps to a proxy, canceled and faulted DTOs map to completed tasks in that
         // state, and any other DTO maps to a result recast to T.
         if (taskDto.IsPending)
         {
            return clientSideTaskService.GetTaskProxyAsync<T>(taskId, context)!;
         }
         else if (taskDto.IsCanceled)
         {
            return TaskEx2.FromIsCanceled<T>();
         }
         else if (taskDto.Exception != null)
         {
            return TaskEx2.FromException<T>(taskDto.Exception);
         }
         else
         {
            // If recasting throws, the exception escapes the conversion instead of producing a
            // faulted task.
            return Task.FromResult((T)serializer.RecastObject(typeof(T), taskDto.Result, context)!);
         }
      }

      private void RegisterTask<T>(TaskId id, Task task, RemoteUri remoteUri)
      {
         // The continuation runs for every outcome, including fault and cancellation, and is not
         // awaited by the caller.
         task.ContinueWith(t =>
         {
            TaskDto? taskDto = ToTaskDto<T>(id, t, remoteUri)!;

            serverSideTaskService.PostTaskResult(id, taskDto, remoteUri);

         }).RunningInBackground();
      }

      private static Type GetInnerGenericType(Type type)
      {
         return type.TryGetInnerType().Or(typeof(object));
      }
   }
}
