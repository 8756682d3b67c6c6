namespace Telvonex.RemoteAccess.Turn.Private
{
    /// <summary>
    /// Response type codes as read from the header. The second byte encodes the method and the
    /// class: 0x01xx marks a success response and 0x011x marks an error. For example, Allocate
    /// appears as 0x0103 for success and 0x0113 for error.
    /// </summary>
    public enum MessageType
    {
        Unknown = 0x0000,
        StunBindSuccess = 0x0101, // Bind response
        StunBindError = 0x0111, // Bind error
        AllocateSuccess = 0x0103, // Allocate response
        AllocateError = 0x0113, // Allocate error
        RefreshAllocationSuccess = 0x0104, // RefreshAllocation response
        RefreshAllocationError = 0x0114, // RefreshAllocation error	
        ConnectSuccess = 0x010A, // Connect response
        ConnectError = 0x011A, // Connect error	
        ConnectionBindSuccess = 0x010B, // ConnectionBind response
        ConnectionBindError = 0x011B, // ConnectionBind error
    }
}
