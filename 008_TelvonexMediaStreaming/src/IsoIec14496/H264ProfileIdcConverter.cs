/*
 * Extension method that gives a readable name for each named H.264 profile, for messages or
 * display.
 */
using Telvonex.Core.Contracts;

namespace Telvonex.MediaStreaming.IsoIec14496
{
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

                // Any other value, such as an unlisted byte cast to the enum, reaches this branch.
                // Asserter.FailException builds the exception and the method throws it, so no text
                // is returned.
                default:
                    throw Asserter.FailException("Unknown profile: {0}", value);
            }
        }
    }
}
