/*
 * Holds one source description item as UTF-8 bytes, with a factory that builds the name item from
 * the local user and machine names.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Telvonex.MediaStreaming.RtspClient.Rtcp;

internal class RtcpSourceDescriptionItem
{
    private const byte CNameItemType = 1;

    private readonly byte[] textData;

    public RtcpSourceDescriptionItem(byte itemType, string text)
    {
        ItemType = itemType;
        textData = Encoding.UTF8.GetBytes(text);

        // The length must fit the item's single length byte.
        if (textData.Length > 255)
        {
            throw new ArgumentException(
                "The UTF-8 representation of text may not be more than 255 bytes long.",
                nameof(text));
        }
    }

    public byte ItemType { get; }
    public IReadOnlyList<byte> TextData => textData;
    public byte Length => (byte)textData.Length;

    /// <summary>
    /// Builds "user@machine"; construction throws if its UTF-8 form exceeds 255 bytes.
    /// </summary>
    public static RtcpSourceDescriptionItem CreateCNameItem()
    {
        string name = string.Format(
            CultureInfo.InvariantCulture,
            "{0}@{1}",
            Environment.UserName,
            Environment.MachineName);
        return new RtcpSourceDescriptionItem(CNameItemType, name);
    }
}
