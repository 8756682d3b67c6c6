/*
 * Base for SDP attribute lines: Parse strips a leading a= and passes the rest to the value parser
 * when ContainsExtension finds a colon, otherwise to the property parser.
 */
namespace Telvonex.MediaStreaming.Protocols.Sdp
{
	using System;
	using System.Text.RegularExpressions;
	using Telvonex.MediaStreaming.DotNetVersionUtilities;

	internal abstract class SdpAttributeItem : ICloneable
	{
		public abstract object Clone();

		public static SdpAttributeItem Parse( string line )
		{
			line = Regex.Replace( line, "^a=", string.Empty );

			if ( line == null )
			{
				throw new ArgumentNullException( line );
			}

			if ( line.ContainsExtension( ":" ) )
			{
				return SdpValueAttributeItem.Parse( line );
			}

			return SdpPropertyAttributeItem.Parse( line );
		}
	}
}
