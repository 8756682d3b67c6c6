/*
 * Names the three high bits of one flags byte; members can be combined, and the low five bits have
 * no name.
 */
using System;

namespace Telvonex.MediaStreaming.Containers.Mp4
{
    [Flags]
    public enum ElementaryStreamDescriptorFlags
    {
        OcrStreamFlag = 0x20,
        UrlFlag = 0x40,
        StreamDependenceFlag = 0x80,
    }
}
