/*
 * Contract for deriving an H.265 configuration from one sequence parameter set.
 */
namespace Telvonex.MediaStreaming.Codecs.H265
{
    internal interface IH265ConfigurationService
    {
        H265Configuration GetH265Configuration(DataSpan sequenceParameterSet);
    }
}
