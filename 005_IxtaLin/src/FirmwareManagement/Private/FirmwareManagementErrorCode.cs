/*
 * Names the numeric firmware-management error codes, which sit in the 400 and 500 ranges. A code
 * outside this list still casts to the enum but matches no name.
 */
namespace IxtaLin.FirmwareManagement.Private
{
    internal enum FirmwareManagementErrorCode
    {
        ParameterNotSupported = 400,
        MethodNotSupported = 405,
        UpgradeNotAllowedWithoutFactoryDefault = 409,
        UncommittedFirmware = 412,
        InvalidImage = 415,
        ApiVersionNotSupported = 417,
        ImageNotMatchingDevice = 421,
        MissingMandatoryDigitalSignature = 422,
        SystemBusy = 423,
        UnknownCustomFirmwareCertificate = 424,
        InternalError = 500
    }
}
