/*
 * Encodes a Targets element that holds a single TargetTypeValue child.
 */
using Telvonex.MediaStreaming.Containers.Matroska.Private.Ebml;

namespace Telvonex.MediaStreaming.Containers.Matroska.Private
{
    internal class Targets
    {
        public Targets(uint targetTypeValue)
        {
            TargetTypeValue = targetTypeValue;
        }

        public uint TargetTypeValue { get; }

        public DataSpan Serialize()
        {
            // The uint overload is chosen because TargetTypeValue is a uint, and the result
            // becomes the whole body of the Targets element.
            DataSpan targetTypeValue = EbmlElementSerializer.SerializeUnsignedIntegerElement(
                EbmlElementId.TargetTypeValue,
                TargetTypeValue);

            return EbmlElementSerializer.SerializeElement(EbmlElementId.Targets, targetTypeValue);
        }
    }
}
