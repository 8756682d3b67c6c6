/*
 * Immutable description of a web server TLS setup: the TLS flag, per-role connection policies,
 * cipher names, certificate set and configuration name. The constructor stores the given
 * references without copying them. With returns a new instance in which each field is its
 * argument's Or result, with the current value as fallback, so the original instance is never
 * changed.
 */
namespace IxtaLin.HttpConfiguration
{
	using System.Collections.Generic;

	using Telvonex.Core;
	using Telvonex.Core.Contracts;

	public class ConfigurationInfo
	{
		public ConfigurationInfo(
			bool tls,
			ConnectionPolicies connectionPolicies,
			IReadOnlyList<string> ciphers,
			CertificateSet certificateSet,
			string name)
		{
			Tls = tls;
			ConnectionPolicies = connectionPolicies;
			Ciphers = ciphers;
			CertificateSet = certificateSet;
			Name = name;
		}

		public bool Tls { get; }

		public ConnectionPolicies ConnectionPolicies { get; }

		public IReadOnlyList<string> Ciphers { get; }

		public CertificateSet CertificateSet { get; }

		public string Name { get; }

		public ConfigurationInfo With(
			With<bool> tls = default,
			With<ConnectionPolicies> connectionPolicies = default,
			With<IReadOnlyList<string>> ciphers = default,
			With<CertificateSet> certificateSet = default,
			With<string> name = default)
		{
			return new ConfigurationInfo(
				tls.Or(this.Tls),
				connectionPolicies.Or(this.ConnectionPolicies),
				ciphers.Or(this.Ciphers),
				certificateSet.Or(this.CertificateSet),
				name.Or(this.Name));
		}
	}
}
