using System;
using Telvonex.Core.Contracts;

namespace Telvonex.MediaStreaming
{
	/// <summary>
	/// Converts application data format to a textual representation.
	/// </summary>
	public static class ApplicationDataFormatConverter
	{
		/// <summary>
		/// Converts the application data format into a textual representation that e.g. can be used in media descriptions.
		/// </summary>
		/// <param name="applicationDataFormat">An application data format.</param>
		/// <returns>A textual representation of the application data format.</returns>
		public static string ToText(this ApplicationDataFormat applicationDataFormat)
		{
			// Only these three values have text; any other value, including one added to the enum
			// later, throws rather than returning a default.
			switch (applicationDataFormat)
			{
				case ApplicationDataFormat.None:
					return "None";

				case ApplicationDataFormat.Unknown:
					return "Unknown";

				case ApplicationDataFormat.Metadata:
					return "Metadata";

				// The message includes the enum value so the caller can see which format had no
				// text.
				default:
					throw new ArgumentException("Unknown application format: " + applicationDataFormat, nameof(applicationDataFormat));
			}
		}
	}
}
