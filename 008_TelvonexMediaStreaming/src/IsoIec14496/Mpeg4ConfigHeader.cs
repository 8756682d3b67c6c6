/*
 * Wraps raw MPEG-4 decoder configuration bytes parsed from hex text. Both ConfigHeader outputs and
 * ConfigurationData return the stored array itself rather than a copy, so callers share it.
 */
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Contracts;

namespace Telvonex.MediaStreaming.IsoIec14496
{
    internal class Mpeg4ConfigHeader : ConfigHeader
    {
        private readonly byte[] configHeader;

        public Mpeg4ConfigHeader(byte[] configHeader)
        {
            Parameter.RequiresNotNull(configHeader);

            this.configHeader = configHeader;
        }

        public IReadOnlyList<byte> ConfigurationData => configHeader;

        public static Mpeg4ConfigHeader Parse(string text)
        {
            Parameter.RequiresNotNull(text);

            byte[] data;

            try
            {
                data = HexConverter.ToBinary(text);
            }
            catch (System.IO.InvalidDataException exception)
            {
                // Hex decoding failures are rethrown as MediaException quoting the input text.
                throw new MediaException(exception, "Could not parse MPEG-4 configuration header from: {0}", text);
            }

            return new Mpeg4ConfigHeader(data);
        }

        /// <summary>
        /// MPEG-4 uses the same bytes for both layouts, so frame data and video info data are
        /// identical.
        /// </summary>
        public override byte[] GetMediaFrameData() => configHeader;

        public override byte[] GetMpeg2VideoInfoData() => configHeader;
    }
}
