/*
 * An SDP flag attribute without a value. Parse trims the text, ToString writes it back after "a=",
 * and Clone makes a new item with the same flag.
 */
namespace Telvonex.MediaStreaming.Protocols.Sdp
{
	using System.Globalization;

	/// <summary>
	/// An SDP property attribute, "a=name" (e.g. "a=recvonly").
	/// </summary>
	internal class SdpPropertyAttributeItem : SdpAttributeItem
	{
		public SdpPropertyAttributeItem(string property)
		{
			this.Flag = property;
		}

		public string Flag { get; }

		public static new SdpPropertyAttributeItem Parse(string line) => new SdpPropertyAttributeItem(line.Trim());

		public override object Clone() => new SdpPropertyAttributeItem(this.Flag);

		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "a={0}", this.Flag);
	}
}
