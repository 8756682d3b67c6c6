/*
 * Names the STUN and TURN message type codes this client recognises, with Unknown as the zero
 * default.
 */
namespace Telvonex.RemoteAccess.Turn
{
    internal enum MessageType
    {
        Unknown = 0,
        /// <summary>
        /// Success responses set class bits 0x100 and error responses 0x110, so Allocate (method
        /// 0x003) gives 0x103 and 0x113.
        /// </summary>
        StunBindSuccess = 0x101,
        StunBindError = 0x111,
        AllocateSuccess = 0x103,
        AllocateError = 0x113,
        RefreshAllocationSuccess = 0x104,
        RefreshAllocationError = 0x114,
        ConnectAttemptIndication = 0x001C,
        ConnectSuccess = 0x10A,
        ConnectError = 0x11A,
        ConnectionBindSuccess = 0x10B,
        ConnectionBindError = 0x11B,
        CreatePermissionSuccess = 0x108,
        CreatePermissionError = 0x118,
    }
}
