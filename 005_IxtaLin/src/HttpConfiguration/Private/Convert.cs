/*
 * Maps the public configuration types to the web server service's XML wire types and back, member
 * by member. Lists are copied into new arrays going out and into new lists coming in, so neither
 * side shares a collection with the other. The policy enums are translated case by case, and any
 * value outside the three known ones throws.
 */
namespace IxtaLin.HttpConfiguration.Private
{
	using System.Linq;

	using Telvonex.Core.Contracts;

	internal static class Convert
	{
		public static Configuration ToConfiguration(ConfigurationInfo configurationInfo)
		{
			// A null Ciphers list or certificate list makes ToArray throw ArgumentNullException,
			// so every list must be present, even when it is empty. Name overwrites the
			// "WebServer" default set by the wire constructor, even when Name is null.
			return new Configuration
			{
				CertificateSet = ToCertificateSet(configurationInfo.CertificateSet),
				Ciphers = configurationInfo.Ciphers.ToArray(),
				ConnectionPolicies = ToConnectionPolicies(configurationInfo.ConnectionPolicies),
				Tls = configurationInfo.Tls,
				name = configurationInfo.Name,
			};
		}

		/// <summary>
		/// A reply that lacks Ciphers, ConnectionPolicies or CertificateSet makes this method
		/// throw, because each one is read without a null check.
		/// </summary>
		public static ConfigurationInfo ToConfiguration(Configuration configuration)
		{
			return new ConfigurationInfo(
				configuration.Tls,
				ToConnectionPolicies(configuration.ConnectionPolicies),
				configuration.Ciphers.ToList(),
				ToCertificateSet(configuration.CertificateSet),
				configuration.name);
		}

		public static CertificateSet ToCertificateSet(HttpConfiguration.CertificateSet certificateSet)
		{
			return new CertificateSet
			{
				CACertificates = certificateSet.CaCertificates.ToArray(),
				Certificates = certificateSet.Certificates.ToArray(),
				TrustedCertificates = certificateSet.TrustedCertificates.ToArray(),
			};
		}

		public static HttpConfiguration.CertificateSet ToCertificateSet(CertificateSet certificateSet)
		{
			// The public constructor's order is certificates, then CA certificates, then trusted
			// certificates, which matches the argument order here.
			return new HttpConfiguration.CertificateSet(
				certificateSet.Certificates.ToList(),
				certificateSet.CACertificates.ToList(),
				certificateSet.TrustedCertificates.ToList());
		}

		public static ConnectionPolicies ToConnectionPolicies(HttpConfiguration.ConnectionPolicies connectionPolicies)
		{
			// Operator and Viewer are converted even when their Specified flag is false, so an
			// unset role must still hold a known policy or the conversion throws.
			return new ConnectionPolicies
			{
				Admin = ToConnectionPolicy(connectionPolicies.Admin),
				Operator = ToConnectionPolicy(connectionPolicies.Operator),
				OperatorSpecified = connectionPolicies.OperatorSpecified,
				Viewer = ToConnectionPolicy(connectionPolicies.Viewer),
				ViewerSpecified = connectionPolicies.ViewerSpecified
			};
		}

		public static HttpConfiguration.ConnectionPolicies ToConnectionPolicies(ConnectionPolicies connectionPolicies)
		{
			return new HttpConfiguration.ConnectionPolicies(
				ToConnectionPolicy(connectionPolicies.Admin),
				ToConnectionPolicy(connectionPolicies.Operator),
				connectionPolicies.OperatorSpecified,
				ToConnectionPolicy(connectionPolicies.Viewer),
				connectionPolicies.ViewerSpecified);
		}

		private static ConnectionPolicy ToConnectionPolicy(HttpConfiguration.ConnectionPolicy connectionPolicy)
		{
			switch (connectionPolicy)
			{
				case HttpConfiguration.ConnectionPolicy.Https:
					return ConnectionPolicy.Https;
				case HttpConfiguration.ConnectionPolicy.Http:
					return ConnectionPolicy.Http;
				// Both on the public side corresponds to HttpAndHttps on the wire.
				case HttpConfiguration.ConnectionPolicy.Both:
					return ConnectionPolicy.HttpAndHttps;
				default:
					throw Asserter.FailException("Unexpected connection policy {0}", connectionPolicy);
			}
		}

		private static HttpConfiguration.ConnectionPolicy ToConnectionPolicy(ConnectionPolicy connectionPolicy)
		{
			switch (connectionPolicy)
			{
				case ConnectionPolicy.Https:
					return HttpConfiguration.ConnectionPolicy.Https;
				case ConnectionPolicy.Http:
					return HttpConfiguration.ConnectionPolicy.Http;
				case ConnectionPolicy.HttpAndHttps:
					return HttpConfiguration.ConnectionPolicy.Both;
				default:
					throw Asserter.FailException("Unexpected connection policy {0}", connectionPolicy);
			}
		}
	}
}
