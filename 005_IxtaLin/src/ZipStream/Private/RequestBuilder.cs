/*
 * Builds the query parameter collections for the zip stream CGI requests. Each request for a
 * specific channel holds schemaversion "1", a one-based camera number and the setting values
 * turned into device text by Converter. Overloads without a channel leave camera out. List
 * requests and the channel-less status request return one shared static collection instead of a
 * new one. Because Converter formats the enum values, passing an Unknown value throws before any
 * collection is returned.
 */
using System;
using System.Collections.Specialized;
using System.Globalization;

namespace IxtaLin.ZipStream.Private
{
	internal class RequestBuilder : IRequestBuilder
	{
		/// <summary>
		/// This shared instance is returned directly by several methods and never copied, so a
		/// change made through any returned reference would appear in every later request that uses
		/// it.
		/// </summary>
		private static readonly NameValueCollection SchemaVersionParameter =
			new NameValueCollection {{"schemaversion", "1"}};

		private const string SchemaVersion = "1";

		/// <summary>
		/// The schema versions request carries no parameters, so it returns a new empty collection.
		/// </summary>
		public NameValueCollection MakeGetSchemaVersionsCgiParameters()
		{
			return new NameValueCollection();
		}

		/// <summary>
		/// For example, videoSourceIndex 0 with Strength.S30 gives schemaversion=1, camera=1,
		/// strength=30.
		/// </summary>
		public NameValueCollection MakeSetStrengthCgiParameters(int videoSourceIndex, Strength strength)
		{
			return new NameValueCollection
			{
				{"schemaversion", SchemaVersion},
				{"camera", ZeroBasedToOneBased(videoSourceIndex)},
				{"strength", Converter.ToString(strength)}
			};
		}

		public NameValueCollection MakeSetStrengthCgiParameters(Strength strength)
		{
			return new NameValueCollection
			{
				{"schemaversion", SchemaVersion},
				{"strength", Converter.ToString(strength)}
			};
		}
		
		/// <summary>
		/// The GOP overloads cover each combination of mode and maximum length, with or without a
		/// channel. Only the values passed as arguments appear in the collection.
		/// </summary>
		public NameValueCollection MakeSetGopCgiParameters(int videoSourceIndex, GopMode gopMode, int maxGopLength)
		{
			return new NameValueCollection
			{
				{"schemaversion", SchemaVersion},
				{"camera", ZeroBasedToOneBased(videoSourceIndex)},
				{"gopmode", Converter.ToString(gopMode)},
				{"maxgoplength", ToStringInvariant(maxGopLength)}
			};
		}

		public NameValueCollection MakeSetGopCgiParameters(GopMode gopMode, int maxGopLength)
		{
			return new NameValueCollection
			{
				{"schemaversion", SchemaVersion},
				{"gopmode", Converter.ToString(gopMode)},
				{"maxgoplength", ToStringInvariant(maxGopLength)}
			};
        }

		public NameValueCollection MakeSetGopCgiParameters(int videoSourceIndex, GopMode gopMode)
		{
			return new NameValueCollection
			{
				{"schemaversion", SchemaVersion},
				{"camera", ZeroBasedToOneBased(videoSourceIndex)},
				{"gopmode", Converter.ToString(gopMode)}
			};
        }

		public NameValueCollection MakeSetGopCgiParameters(GopMode gopMode)
		{
			return new NameValueCollection
			{
				{"schemaversion", SchemaVersion},
				{"gopmode", Converter.ToString(gopMode)}
			};
        }

		public NameValueCollection MakeSetGopCgiParameters(int videoSourceIndex, int maxGopLength)
		{
			return new NameValueCollection
			{
				{"schemaversion", SchemaVersion},
				{"camera", ZeroBasedToOneBased(videoSourceIndex)},
				{"maxgoplength", ToStringInvariant(maxGopLength)}
			};
        }

        public NameValueCollection MakeSetGopCgiParameters(int maxGopLength)
		{
			return new NameValueCollection
			{
				{"schemaversion", SchemaVersion},
				{"maxgoplength", ToStringInvariant(maxGopLength)}
			};
        }

        public NameValueCollection MakeGetStatusCgiParameters(int videoSourceIndex)
		{
			return new NameValueCollection
			{
				{"schemaversion", SchemaVersion},
				{"camera", ZeroBasedToOneBased(videoSourceIndex)}
			};
		}

        public NameValueCollection MakeGetStatusCgiParameters()
		{
			return SchemaVersionParameter;
        }

        public NameValueCollection MakeListStrengthsCgiParameters()
		{
            return SchemaVersionParameter;
        }

        public NameValueCollection MakeListGopModesCgiParameters()
		{
            return SchemaVersionParameter;
        }

        public NameValueCollection MakeListFpsModesCgiParameters()
		{
			return SchemaVersionParameter;
        }

        public NameValueCollection MakeSetFpsModeCgiParameters(int videoSourceIndex, FpsMode fpsMode)
		{
            return new NameValueCollection
            {
                {"schemaversion", SchemaVersion},
                {"camera", ZeroBasedToOneBased(videoSourceIndex)},
                {"fpsmode", Converter.ToString(fpsMode)}
            };
		}

		public NameValueCollection MakeSetFpsModeCgiParameters(FpsMode fpsMode)
		{
			return new NameValueCollection
			{
				{"schemaversion", SchemaVersion},
				{"fpsmode", Converter.ToString(fpsMode)}
			};
		}

		public NameValueCollection MakeListZipStreamProfilesCgiParameters()
		{
			return SchemaVersionParameter;
		}

		/// <summary>
		/// Turns the zero-based index into the one-based camera number used in requests, so index 2
		/// becomes "3". No range check is made here.
		/// </summary>
		private static string ZeroBasedToOneBased(int videoSourceIndex)
		{
			return ToStringInvariant(videoSourceIndex + 1);
		}

		/// <summary>
		/// Invariant culture keeps the number text independent of the current thread culture.
		/// </summary>
		private static string ToStringInvariant(int i)
		{
			return i.ToString(CultureInfo.InvariantCulture);
		}
	}
}
