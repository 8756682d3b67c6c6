/*
 * Pairs raw bytes with a content-type string; the given byte array is exposed as an IList<byte>
 * over that same array, not a copy.
 */
namespace IxtaLin.DeviceService
{
    using System.Collections.Generic;

    public class BinaryData
    {
        public BinaryData(byte[] dataField, string contentTypeField)
        {
            this.DataField = dataField;
            this.ContentTypeField = contentTypeField;
        }

        public IList<byte> DataField { get; private set; }

        public string ContentTypeField { get; private set; }
    }
}
