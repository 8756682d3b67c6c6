namespace IxtaLin
{
	/// <summary>
	/// Provides extension methods on the <see cref="BranenorSecurityMode" />.
	/// </summary>
	public static class BranenorSecurityModeExtensions
	{
		/// <summary>
		/// Check if the security mode is digest.
		/// </summary>
		/// <param name="securityMode">The security mode to check.</param>
		/// <returns>True if the security mode is digest.</returns>
		public static bool IsDigest(this BranenorSecurityMode securityMode)
		{
			// Any mode other than the two digest modes counts as basic in IsBasic.
			return securityMode == BranenorSecurityMode.HttpDigest ||
			       securityMode == BranenorSecurityMode.HttpsDigest;
		}

		/// <summary>
		/// Check if the security mode is basic.
		/// </summary>
		/// <param name="securityMode">The security mode to check.</param>
		/// <returns>True if the security mode is basic.</returns>
		public static bool IsBasic(this BranenorSecurityMode securityMode)
		{
			// This is defined as not digest, so every mode is either basic or digest, never both.
			return !securityMode.IsDigest();
		}

		/// <summary>
		/// Check if the security mode is HTTPS.
		/// </summary>
		/// <param name="securityMode">The security mode to check.</param>
		/// <returns>True if the security mode is HTTPS.</returns>
		public static bool IsHttps(this BranenorSecurityMode securityMode)
		{
			// Any mode other than the two HTTPS modes counts as HTTP in IsHttp.
			return securityMode == BranenorSecurityMode.HttpsDigest ||
			       securityMode == BranenorSecurityMode.HttpsBasic;
		}

		/// <summary>
		/// Check if the security mode is HTTP.
		/// </summary>
		/// <param name="securityMode">The security mode to check.</param>
		/// <returns>True if the security mode is HTTP.</returns>
		public static bool IsHttp(this BranenorSecurityMode securityMode)
		{
			// This is defined as not HTTPS, so every mode is either HTTP or HTTPS.
			return !securityMode.IsHttps();
		}

		/// <summary>
		/// Converts the securityMode into digest. If already digest nothing happens.
		/// </summary>
		/// <param name="securityMode">The security mode to convert.</param>
		/// <returns>The security mode converted into digest.</returns>
		public static BranenorSecurityMode ToDigest(this BranenorSecurityMode securityMode)
		{
			// The transport is kept and only the authentication changes, e.g. HttpsBasic becomes
			// HttpsDigest.
			switch (securityMode)
			{
				case BranenorSecurityMode.HttpBasic:
					return BranenorSecurityMode.HttpDigest;

				case BranenorSecurityMode.HttpsBasic:
					return BranenorSecurityMode.HttpsDigest;
			}

			// Digest modes and any other value are returned unchanged.
			return securityMode;
		}

		/// <summary>
		/// Converts the securityMode into basic. If already basic nothing happens.
		/// </summary>
		/// <param name="securityMode">The security mode to convert.</param>
		/// <returns>The security mode converted into basic.</returns>
		public static BranenorSecurityMode ToBasic(this BranenorSecurityMode securityMode)
		{
			// The transport is kept and only the authentication changes, e.g. HttpDigest becomes
			// HttpBasic.
			switch (securityMode)
			{
				case BranenorSecurityMode.HttpDigest:
					return BranenorSecurityMode.HttpBasic;

				case BranenorSecurityMode.HttpsDigest:
					return BranenorSecurityMode.HttpsBasic;
			}

			// Basic modes and any other value are returned unchanged.
			return securityMode;
		}

		/// <summary>
		/// Converts the securityMode into HTTPS. If already HTTPS nothing happens.
		/// </summary>
		/// <param name="securityMode">The security mode to convert.</param>
		/// <returns>The security mode converted into HTTPS.</returns>
		public static BranenorSecurityMode ToHttps(this BranenorSecurityMode securityMode)
		{
			// The authentication is kept and only the transport changes to HTTPS.
			if (securityMode == BranenorSecurityMode.HttpBasic)
			{
				return BranenorSecurityMode.HttpsBasic;
			}
			else if(securityMode == BranenorSecurityMode.HttpDigest)
			{
				return BranenorSecurityMode.HttpsDigest;
			}

			// HTTPS modes and any other value are returned unchanged.
			return securityMode;
		}

		/// <summary>
		/// Converts the securityMode into HTTP. If already HTTP nothing happens.
		/// </summary>
		/// <param name="securityMode">The security mode to convert.</param>
		/// <returns>The security mode converted into HTTP.</returns>
		public static BranenorSecurityMode ToHttp(this BranenorSecurityMode securityMode)
		{
			// The authentication is kept and only the transport changes to HTTP.
			if (securityMode == BranenorSecurityMode.HttpsBasic)
			{
				return BranenorSecurityMode.HttpBasic;
			}
			else if (securityMode == BranenorSecurityMode.HttpsDigest)
			{
				return BranenorSecurityMode.HttpDigest;
			}

			// HTTP modes and any other value are returned unchanged.
			return securityMode;
		}
	}
}
