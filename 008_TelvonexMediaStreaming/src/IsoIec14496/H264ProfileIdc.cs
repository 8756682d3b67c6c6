/*
 * profile_idc values as read from the second byte of a sequence parameter set.
 */
namespace Telvonex.MediaStreaming.IsoIec14496
{
    internal enum H264ProfileIdc
    {
        Baseline = 66,
        Main = 77,
        Extended = 88,
        High = 100,
        High10 = 110,
        High422 = 122,
        High444Predictive = 244,
        Cavlc444Intra = 44,
    }
}
