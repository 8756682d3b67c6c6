/*
 * Audio object type codes; unassigned members take the previous value plus one, so Mp3On4Layer1 is
 * 32.
 */
namespace Telvonex.MediaStreaming.Containers.Mp4
{
    internal enum AudioObject
    {
        Null,
        AacMain,
        AacLc,
        AacScalable,
        AacLtp,
        HeAac,

        ErBsac = 22,
        LowDelayAac,

        HeAacV2 = 29,
        Escape = 31,

        Mp3On4Layer1,
        Mp3On4Layer2,
        Mp3On4Layer3,
    }
}
