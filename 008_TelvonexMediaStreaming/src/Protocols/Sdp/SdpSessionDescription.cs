namespace Telvonex.MediaStreaming.Protocols.Sdp
{
	using System.Collections.Generic;
	using System.IO;

	/// <summary>
	/// An SDP session description (RFC 4566): the session-level attributes, then one media
	/// description for each "m=" line. Other session-level lines (v=, o=, s=, c=, t=, b=, ...)
	/// are skipped; the client reads only attributes and media descriptions.
	/// </summary>
	internal class SdpSessionDescription
	{
		private SdpSessionDescription(SdpAttributeCollection attributeCollection, IReadOnlyList<SdpMediaDescription> mediaDescriptions)
		{
			this.AttributeCollection = attributeCollection;
			this.MediaDescriptions = mediaDescriptions;
		}

		public SdpAttributeCollection AttributeCollection { get; }

		public IReadOnlyList<SdpMediaDescription> MediaDescriptions { get; }

		public static SdpSessionDescription Parse(string text, bool useCarelessMode)
		{
			// Line ends are made CRLF-free so that the media description reader sees each field
			// on a line of its own.
			var lines = (text ?? string.Empty).Replace("\r\n", "\n").Split('\n');
			var attributes = new SdpAttributeCollection();
			var index = 0;
			for (; index < lines.Length && !lines[index].StartsWith("m=", System.StringComparison.Ordinal); index++)
			{
				if (lines[index].StartsWith("a=", System.StringComparison.Ordinal))
				{
					attributes.Add(SdpAttributeItem.Parse(lines[index]));
				}
			}

			var mediaText = string.Join("\n", lines, index, lines.Length - index).TrimEnd('\n');
			var mediaDescriptions = new List<SdpMediaDescription>();
			using (var reader = new StringReader(mediaText))
			{
				while (reader.Peek() != -1)
				{
					mediaDescriptions.Add(new SdpMediaDescription(reader, useCarelessMode));
				}
			}

			return new SdpSessionDescription(attributes, mediaDescriptions);
		}
	}
}
