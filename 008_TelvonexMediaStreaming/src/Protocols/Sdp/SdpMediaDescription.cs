namespace Telvonex.MediaStreaming.Protocols.Sdp
{
	using System;
	using System.Globalization;
	using System.Text;
	using Telvonex.Core.Logging;
	using Telvonex.MediaStreaming.MediaExceptions;

	/// <summary>
	/// One m= section and the lines that follow it, up to the next m= line or the end of input.
	/// </summary>
	internal class SdpMediaDescription : ICloneable
	{
		private SdpMediaNameAddress mediaNameAddress;
		private SdpConnectionData connectionData;
		private SdpAttributeCollection attributeCollection = new SdpAttributeCollection();

		public SdpMediaDescription()
		{
			this.mediaNameAddress = new SdpMediaNameAddress();
		}

		/// <summary>
		/// The reader must be positioned on an m= line. The loop stops without consuming the next
		/// m= line, so the caller can read the next section.
		/// </summary>
		internal SdpMediaDescription(System.IO.TextReader reader, bool useCarelessMode)
		{
			// One SDP media description starts with a media name and transport address field.
			// This line is mandatory.
			if (Convert.ToChar(reader.Peek()) != 'm')
			{
				throw new ArgumentException("SDP media description format error", "reader");
			}

			this.mediaNameAddress = new SdpMediaNameAddress(reader.ReadLine());

			// One medium description can contain other fields in arbitrary order, 
			// media title, connection data, bandwidth information, encryption key and attribute lines.
			while (reader.Peek() != -1 && Convert.ToChar(reader.Peek()) != 'm')
			{
				int peek = reader.Peek();
				switch (Convert.ToChar(peek))
				{
					case 'c':
						this.connectionData = new SdpConnectionData(reader.ReadLine());
						break;

					case 'b':
						this.Bandwidth = new SdpBandwidth(reader.ReadLine());
						break;

					case 'a':
						this.attributeCollection.Add(SdpAttributeItem.Parse(reader.ReadLine()));
						break;

					case 'i':
					case 'k':
						// Ignore unparsed data types
						reader.ReadLine();
						break;

					// A blank CRLF line is skipped only in careless mode. Otherwise it is treated
					// like any unknown line type.
					case '\r':
						if (useCarelessMode)
						{
							// Just read the line break and continue
							Log.Debug("Erroneous line break in SDP media description.");
							reader.ReadLine();
						}
						else
						{
							throw CreateUnknownSdpDataTypeException(peek);
						}
						break;

					default:
						throw CreateUnknownSdpDataTypeException(peek);
				}
			}
		}

		/// <summary>
		/// Get the media name and transport address.
		/// </summary>
		public SdpMediaNameAddress MediaNameAddress
		{
			get { return this.mediaNameAddress; }
		}

		/// <summary>
		/// Get or set the bandwidth.
		/// </summary>
		public SdpBandwidth Bandwidth { get; set; }

		/// <summary>
		/// Get the connection address
		/// </summary>
		public SdpConnectionData ConnectionData
		{
			get { return this.connectionData; }
		}

		/// <summary>
		/// Get all attribute lines, except bandwidth
		/// </summary>
		public SdpAttributeCollection AttributeCollection
		{
			get { return this.attributeCollection; }
		}

		/// <summary>
		/// Writes lines in the fixed order m, c, b, then attributes, each ending in CRLF.
		/// </summary>
		public override string ToString()
		{
			var sb = new StringBuilder();
			sb.AppendFormat(CultureInfo.InvariantCulture, "{0}\r\n", this.mediaNameAddress);

			if (this.connectionData != null)
			{
				sb.AppendFormat(CultureInfo.InvariantCulture, "{0}\r\n", this.connectionData);
			}

			if (Bandwidth != null)
			{
				sb.AppendFormat(CultureInfo.InvariantCulture, "{0}\r\n", this.Bandwidth);
			}

			foreach (SdpAttributeItem attrItem in this.attributeCollection)
			{
				sb.AppendFormat(CultureInfo.InvariantCulture, "{0}\r\n", attrItem);
			}

			return sb.ToString();
		}

		/// <summary>
		/// Attributes are cloned one by one and re-added, so the clone gets its own index of value
		/// attributes.
		/// </summary>
		public object Clone()
		{
			var clone = new SdpMediaDescription()
			{
				mediaNameAddress = (SdpMediaNameAddress)this.MediaNameAddress.Clone()
			};

			if (this.Bandwidth != null)
			{
				clone.Bandwidth = (SdpBandwidth)this.Bandwidth.Clone();
			}

			if (this.connectionData != null)
			{
				clone.connectionData = (SdpConnectionData)this.connectionData.Clone();
			}

			foreach (SdpAttributeItem attr in this.AttributeCollection)
			{
				clone.AttributeCollection.Add((SdpAttributeItem)attr.Clone());
			}

			return clone;
		}

		private static SdpMediaException CreateUnknownSdpDataTypeException(int peek)
		{
			return new SdpMediaException(
				string.Format(
					CultureInfo.InvariantCulture,
					"Unknown SDP data type: {0} (as int: {1})",
					Convert.ToChar(peek),
					peek)
				);
		}
	}
}
