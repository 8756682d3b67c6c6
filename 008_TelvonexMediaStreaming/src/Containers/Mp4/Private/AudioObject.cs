namespace Telvonex.MediaStreaming.Containers.Mp4.Private;

/// <summary>
/// Values are MPEG-4 audio object type numbers; types above 30 are written as Escape (31) followed
/// by six extra bits holding the type minus 32.
/// </summary>
internal enum AudioObject
{
    Null = 0, // Used as escape value
    AacMain = 1, // AAC main profile
    AacLc = 2, // AAC low complexity profile
    AacScalable = 3, // AAC scalable sampling rate profile
    AacLtp = 4, // AAC long term prediction profile
    HeAac = 5, // High-efficiency AAC
    ErBsac = 22, // Error resilient bit-sliced arithmetic coding profile
    LowDelayAac = 23, // AAC low delay profile
    HeAacV2 = 29, // High-efficiency AAC version 2
    Escape = 31, // Used to tell if AudioObjectType takes an extra 6-bits to tell which type
    Mp3On4Layer1 = 32, // MPEG-1/2 audio layer 1
    Mp3On4Layer2 = 33, // MPEG-1/2 audio layer 2
    Mp3On4Layer3 = 34 // MPEG-1/2 audio layer 3
}
