/*
 * Sample flag bits: IsDifferenceSample is bit 16, tested by masking, and None means no bit is set.
 */
using System;
namespace Telvonex.MediaStreaming.Containers.Mp4
{
    [Flags]
    internal enum SampleFlags
    {
        None = 0,
        IsDifferenceSample = 0x00010000,
    }
}
