/*
 * Maps each H264ProfileIdc value to a readable profile name, for example High10 to "High 10", as
 * an extension method on the enum.
 */
namespace Telvonex.MediaStreaming
{
    using Telvonex.Core.Contracts;

    internal static class H264ProfileIdcConverter
    {
        public static string ToText(this H264ProfileIdc value) 
        {
            switch (value)
            {
                case H264ProfileIdc.Baseline:
                    return "Baseline";
                case H264ProfileIdc.Cavlc444Intra:
                    return "CAVLC 4:4:4 Intra";
                case H264ProfileIdc.Extended:
                    return "Extended";
                case H264ProfileIdc.High:
                    return "High";
                case H264ProfileIdc.High10:
                    return "High 10";
                case H264ProfileIdc.High422:
                    return "High 4:2:2";
                case H264ProfileIdc.High444Predictive:
                    return "High 4:4:4 Predictive";
                case H264ProfileIdc.Main:
                    return "Main";
                default:
                    // Any value with no case here, such as an integer cast to the enum outside its
                    // named members, throws the exception built by Asserter.FailException instead
                    // of returning a name.
                    throw Asserter.FailException("Unknown profile: {0}", value);
            }
        }
    }
}
