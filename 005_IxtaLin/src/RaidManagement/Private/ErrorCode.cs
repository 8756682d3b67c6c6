/*
 * Gives named numeric error codes, whose values fall into a 1100–1202 block and a 2101–2107 block.
 */
namespace IxtaLin.RaidManagement.Private
{
    internal enum ErrorCode
    {
        InternalError = 1100,
        GenericRaidError = 1200,
        RaidLevelNotSupported = 1201,
        ComponentDeviceError = 1202,
        InvalidJson = 2101,
        MethodNotSupported = 2102,
        RequiredParameterMissing = 2103,
        InvalidParameterValueSpecified = 2104,
        AuthorizationFailed = 2105,
        AuthenticationFailed = 2106,
        TransportLevelError = 2107,
    }
}
