/*
 * Pairs an Operation with a byte payload that must not be null; HasContent is false for an empty
 * array and Length is the array length.
 */
using Telvonex.Core.Contracts;
using JetBrains.Annotations;

namespace Telvonex.RemoteAccess.Net
{
    internal class WebDataMessage
    {
        public WebDataMessage(Operation operation, [NotNull] byte[] message)
        {
            Parameter.RequiresNotNull(message);

            Operation = operation;
            Message = message;
        }

        public Operation Operation { get; private set; }

        public byte[] Message { get; private set; }

        public bool HasContent => Message.Length > 0;

        public int Length => Message.Length;
    }
}
