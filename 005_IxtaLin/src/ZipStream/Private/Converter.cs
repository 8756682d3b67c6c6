/*
 * Maps between the device's lowercase text values and the Strength, GopMode, FpsMode and
 * ProfileName enums. Parsing is lenient: any text not listed, including null, becomes the matching
 * Unknown member. Formatting is strict: each ToString overload throws the exception built by
 * Asserter.FailException for Unknown or any unlisted member. A value that was parsed as Unknown
 * therefore cannot be written back unchanged.
 */
using System.Diagnostics.CodeAnalysis;
using Telvonex.Core.Contracts;

namespace IxtaLin.ZipStream.Private
{
	internal static class Converter
	{
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity",
			Justification = "Warning not relevant for this simple switch statement.")]
		public static Strength ToStrength(string strength)
		{
			// Matching is exact and case-sensitive, so "50" gives S50 while "50%" or "Off" give
			// Unknown.
			switch (strength)
			{
				case "off":
					return Strength.Off;

				case "10":
					return Strength.S10;

				case "20":
					return Strength.S20;

				case "25":
					return Strength.S25;

				case "30":
					return Strength.S30;

				case "40":
					return Strength.S40;

				case "50":
					return Strength.S50;

				case "60":
					return Strength.S60;

				case "70":
					return Strength.S70;

				case "80":
					return Strength.S80;

				case "90":
					return Strength.S90;

				case "100":
					return Strength.S100;

				default:
					return Strength.Unknown;
			}
		}

		public static GopMode ToGopMode(string gopMode)
		{
			switch (gopMode)
			{
				case "fixed":
					return GopMode.Fixed;

				case "dynamic":
					return GopMode.Dynamic;

				default:
					return GopMode.Unknown;
			}
		}

		public static FpsMode ToFpsMode(string fpsMode)
		{
			switch (fpsMode)
			{
				case "fixed":
					return FpsMode.Fixed;

				case "dynamic":
					return FpsMode.Dynamic;

				default:
					return FpsMode.Unknown;
			}
		}

		/// <summary>
		/// Reverses ToStrength for every listed level, so ToString(ToStrength("25")) returns "25";
		/// Unknown reaches the throwing default.
		/// </summary>
		public static string ToString(Strength strength)
		{
			switch (strength)
			{
				case Strength.Off:
					return "off";

				case Strength.S10:
					return "10";

				case Strength.S20:
					return "20";

				case Strength.S25:
					return "25";

				case Strength.S30:
					return "30";

				case Strength.S40:
					return "40";

				case Strength.S50:
					return "50";

				case Strength.S60:
					return "60";

				case Strength.S70:
					return "70";

				case Strength.S80:
					return "80";

				case Strength.S90:
					return "90";

				case Strength.S100:
					return "100";

				default:
					throw Asserter.FailException("Unknown strength {0}", strength);
			}
		}

		/// <summary>
		/// GOP and FPS modes share the same two words, "fixed" and "dynamic", so only the enum type
		/// tells them apart.
		/// </summary>
		public static string ToString(GopMode gopMode)
		{
			switch (gopMode)
			{
				case GopMode.Fixed:
					return "fixed";

				case GopMode.Dynamic:
					return "dynamic";

				default:
					throw Asserter.FailException("Unknown GOP mode {0}", gopMode);
			}
		}

		public static string ToString(FpsMode fpsMode)
		{
			switch (fpsMode)
			{
				case FpsMode.Fixed:
					return "fixed";

				case FpsMode.Dynamic:
					return "dynamic";

				default:
					throw Asserter.FailException("Unknown FPS mode {0}", fpsMode);
			}
		}

		/// <summary>
		/// Only "classic" and "storage" are recognised; any other name becomes ProfileName.Unknown
		/// instead of failing.
		/// </summary>
		public static ProfileName ToProfileName(string profileName)
		{
			switch (profileName)
			{
				case "classic":
					return ProfileName.Classic;

				case "storage":
					return ProfileName.Storage;

				default:
					return ProfileName.Unknown;
			}
		}

		public static string ToString(ProfileName profileName)
		{
			switch (profileName)
			{
				case ProfileName.Classic:
					return "classic";

				case ProfileName.Storage:
					return "storage";

				default:
					throw Asserter.FailException("Unknown profile name {0}", profileName);
			}
		}
	}
}
