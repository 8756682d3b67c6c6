/*
 * A named SDP attribute with a value. Parse splits at the first colon, ToString writes
 * "a=name:value", and Clone copies both parts.
 */
namespace Telvonex.MediaStreaming.Protocols.Sdp
{
	using System;
	using System.Globalization;

	/// <summary>
	/// An SDP attribute with a value, "a=name:value" (e.g. "a=control:trackID=1").
	/// </summary>
	internal class SdpValueAttributeItem : SdpAttributeItem
	{
		public SdpValueAttributeItem(string attribute, string value)
		{
			this.Attribute = attribute;
			this.Value = value;
		}

		public string Attribute { get; }

		public string Value { get; }

		public static new SdpValueAttributeItem Parse(string line)
		{
			var colon = line.IndexOf(':');
			if (colon <= 0)
			{
				throw new SdpException("Invalid SDP value attribute: " + line);
			}

			return new SdpValueAttributeItem(line.Substring(0, colon).Trim(), line.Substring(colon + 1).Trim());
		}

		public override object Clone() => new SdpValueAttributeItem(this.Attribute, this.Value);

		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "a={0}:{1}", this.Attribute, this.Value);
	}
}
