using System;

namespace Telvonex.Core.Contracts
{
    /// <summary>Thrown by <see cref="Parameter"/> when an argument check fails.</summary>
    [Serializable]
    public class ParameterException : ArgumentException
    {
        public ParameterException(string message = null, string parameterName = null, Exception inner = null)
            : base(message, parameterName, inner)
        {
        }
    }
}
