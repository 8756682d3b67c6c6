using System;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Telvonex.Core.Contracts;

namespace Telvonex.RemoteAccess.Turn.Private.ConnectionBind.Private {
    /// <summary>
    ///     StaleNonceException
    /// </summary>
    [Obfuscation(Exclude = true)]
    [Serializable]
    internal class StaleNonceException : Exception {
        /// <summary>
        ///     Initializes a new instance of the <see cref="T:System.Exception" /> class.
        /// </summary>
        public StaleNonceException(TurnCommunicationErrorData errorData, string message = null, Exception innerException = null) : base(message, innerException) {
            // ErrorData must not be null, because the sender reads the nonce and realm from it to
            // retry.
            Parameter.RequiresNotNull(errorData);
            ErrorData = errorData;
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="T:System.Exception" /> class with serialized data.
        /// </summary>
        protected StaleNonceException(SerializationInfo info, StreamingContext context) : base(info, context) {
        }

        public TurnCommunicationErrorData ErrorData { get; private set; }

        /// <summary>
        ///     When overridden in a derived class, sets the <see cref="T:System.Runtime.Serialization.SerializationInfo" />
        ///     with information about the exception.
        /// </summary>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context) {
            // ErrorData is not added to the serialized data.
            base.GetObjectData(info, context);
        }
    }
}
