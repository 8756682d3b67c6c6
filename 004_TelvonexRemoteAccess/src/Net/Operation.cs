/*
 * Operation codes with explicit values; UnknownOperation is 0xFFFF, the largest two-byte value.
 */
namespace Telvonex.RemoteAccess.Net
{
    internal enum Operation
    {
        SendData = 0x01,
        InitiatePeerToPeer = 0x02,
        EndOfTransmissionAck = 0x03,
        SendPort = 0x06,
        UnknownOperation = 0xFFFF
    };
}
