/*
 * Describes the state of a task by its id: pending, canceled, faulted with an exception, or
 * finished with a result. Constructor defaults describe a finished task with a null result.
 */
using System;
using Newtonsoft.Json;

namespace Telvonex.Remoting.Connection.Serializing.Dtos
{
    internal class TaskDto
    {
        public TaskDto(string id, bool isPending = false, object result = null, bool isCanceled = false, Exception exception = null)
        {
            Id = id;
            IsPending = isPending;
            Result = result;
            IsCanceled = isCanceled;
            Exception = exception;
        }

        /// <summary>
        /// The protected setter lets derived classes replace the id.
        /// </summary>
        public string Id { get; protected set; }

        /// <summary>
        /// Newtonsoft leaves these flags out of the JSON while they are false, and sets false when
        /// the property is missing on reading.
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)]
        public bool IsPending { get; private set; }
        public object Result { get; private set; }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)]
        public bool IsCanceled { get; private set; }

        public Exception Exception { get; private set; }
    }
}
