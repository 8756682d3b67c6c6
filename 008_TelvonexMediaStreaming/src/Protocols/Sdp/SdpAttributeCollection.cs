/*
 * Holds the attribute lines of an SDP section in arrival order and indexes them two ways: property
 * attributes in a list and value attributes in a dictionary keyed by attribute name. Enumeration
 * walks the full ordered list, so every line is kept for output even when the dictionary holds
 * only one item per name.
 */
using System.Collections;
using System.Collections.Generic;
using Telvonex.Core.Logging;

namespace Telvonex.MediaStreaming.Protocols.Sdp
{
	internal class SdpAttributeCollection : IEnumerable<SdpAttributeItem>
	{
		/// <summary>
		/// rtpmap and fmtp come once per payload type, so their repeats are expected and not
		/// logged; this lookup ignores case.
		/// </summary>
		private static readonly HashSet<string> RepeatableValueAttributes = new HashSet<string>(System.StringComparer.OrdinalIgnoreCase)
		{
			SdpConstants.RtpMapSdpAttributeName,
			SdpConstants.FmtpSdpAttributeName,
		};

		private readonly List<SdpAttributeItem> attributes = new List<SdpAttributeItem>();
		private readonly List<SdpPropertyAttributeItem> propertyAttributes = new List<SdpPropertyAttributeItem>();
		/// <summary>
		/// Uses the default, case-sensitive comparer; the first item with a given name wins, and
		/// later ones remain only in the ordered list.
		/// </summary>
		private readonly Dictionary<string, SdpValueAttributeItem> valueAttributes = new Dictionary<string, SdpValueAttributeItem>();

		public IEnumerable<SdpPropertyAttributeItem> PropertyAttributes
		{
			get { return this.propertyAttributes; }
		}

		public IDictionary<string, SdpValueAttributeItem> ValueAttributes
		{
			get { return this.valueAttributes; }
		}

		public void Add(SdpAttributeItem attributeItem)
		{
			this.attributes.Add(attributeItem);
			var propertyAttributeItem = attributeItem as SdpPropertyAttributeItem;
			if (propertyAttributeItem != null)
			{
				this.propertyAttributes.Add(propertyAttributeItem);
			}
			else
			{
				var valueAttributeItem = attributeItem as SdpValueAttributeItem;
				if (valueAttributeItem != null)
				{
					var attributeName = valueAttributeItem.Attribute;
					bool added = this.valueAttributes.TryAdd(attributeName, valueAttributeItem);

					if (!added && !IsRepeatableValueAttribute(attributeName))
					{
						Log.Warn("Duplicate SDP attributes are not supported by this implementation. Found: {0}", valueAttributeItem);
					}
				}
			}
		}

		public IEnumerator<SdpAttributeItem> GetEnumerator()
		{
			foreach (var attribute in this.attributes)
			{
				yield return attribute;
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.attributes.GetEnumerator();
		}

		private static bool IsRepeatableValueAttribute(string attributeName)
		{
			return RepeatableValueAttributes.Contains(attributeName);
		}
	}
}
