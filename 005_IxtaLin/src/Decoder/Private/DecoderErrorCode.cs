/*
 * Names decoder error codes as fixed integers in the ranges 1100–1202 and 2100–2104.
 */
using System.Text;

namespace IxtaLin.Decoder.Private
{
    /// <summary>
    /// Explicit values let members be reordered without changing any code's number.
    /// </summary>
    internal enum DecoderErrorCode
    {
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
