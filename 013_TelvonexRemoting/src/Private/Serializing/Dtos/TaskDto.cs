/*
 * Captures a task's state as an id, pending and canceled flags, a result and an exception, all set
 * by one constructor. Only Id has a protected setter, which leaves it open to subclasses.
 */
using System;
using Newtonsoft.Json;

namespace Telvonex.Remoting.Private.Serializing.Dtos
{
    internal class TaskDto
    {
        public TaskDto(string id, bool isPending, object result, bool isCanceled, Exception exception)
        {
            Id = id;
            IsPending = isPending;
            Result = result;
            IsCanceled = isCanceled;
            Exception = exception;
        }

        public string Id
        {
            get;
            protected set;
        }

        /// <summary>
        /// IgnoreAndPopulate leaves the flag out of the JSON while it is false, and fills in false
        /// when reading JSON that lacks it; IsCanceled below works the same way.
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)]
        public bool IsPending
        {
            get;
            private set;
        }

        public object Result
        {
            get;
            private set;
        }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)]
        public bool IsCanceled
        {
            get;
            private set;
        }

        public Exception Exception
        {
            get;
            private set;
        }
    }
}
