/*
 * Decoder error codes with 0 as Unknown; the 1100s and 1200s cover service state and profiles, the
 * 2100s cover API version, JSON and parameters.
 */
namespace IxtaLin.Decoder
{
    public enum DecoderErrorCode
    {
        Unknown = 0,
        InternalError = 1100,
        ServiceIsNotInitialized = 1200,
        RequestedProﬁleIsInvalid = 1202,
        TheApiVersionIsNotSupported = 2100,
        InvalidJson = 2101,
        MethodNotSupported = 2102,
        RequiredParameterMissing = 2103,
        InvalidParameterValueSpeciﬁed = 2104
    }
}
