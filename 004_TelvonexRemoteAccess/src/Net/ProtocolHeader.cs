/*
 * Holds a message's operation and length, converting the raw operation code to Operation once, at
 * construction.
 */
namespace Telvonex.RemoteAccess.Net
{
    internal class ProtocolHeader
    {
        public ProtocolHeader(ushort operation, ushort messageLength)
        {
            this.Operation = ParseOperation(operation);
            this.MessageLength = messageLength;
        }

        public Operation Operation { get; private set; }

        public ushort MessageLength { get; private set; }

        /// <summary>
        /// Codes 1, 2, 3 and 6 map to named operations; any other value, such as 0, 4 or 5, becomes
        /// UnknownOperation, so construction never fails on an unrecognised code.
        /// </summary>
        private static Operation ParseOperation(ushort operation)
        {
            switch (operation)
            {
                case 1:
                    return Operation.SendData;
                case 2:
                    return Operation.InitiatePeerToPeer;

                case 3:
                    return Operation.EndOfTransmissionAck;
                case 6:
                    return Operation.SendPort;
                default:
                    return Operation.UnknownOperation;
            }
        }
    }
}
