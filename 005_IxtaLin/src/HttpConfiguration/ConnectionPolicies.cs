/*
 * Immutable connection policies for the admin, operator and viewer roles. With builds an altered
 * copy from the Or results, with the current values as fallback, and Convert carries all five
 * members to the wire type.
 */
namespace IxtaLin.HttpConfiguration
{
	using Telvonex.Core;
	using Telvonex.Core.Contracts;

	public class ConnectionPolicies
	{
		public ConnectionPolicies(
			ConnectionPolicy admin,
			ConnectionPolicy operatorPolicy,
			bool operatorSpecified,
			ConnectionPolicy viewer,
			bool viewerSpecified)
		{
			Admin = admin;
			Operator = operatorPolicy;
			OperatorSpecified = operatorSpecified;
			Viewer = viewer;
			ViewerSpecified = viewerSpecified;
		}

		public ConnectionPolicy Admin { get; }

		public ConnectionPolicy Operator { get; }

		/// <summary>
		/// When this is false on the wire type, the XmlSerializer Specified convention leaves the
		/// Operator element out of the XML, whatever Operator holds. ViewerSpecified works the same
		/// way for Viewer.
		/// </summary>
		public bool OperatorSpecified { get; }

		public ConnectionPolicy Viewer { get; }

		public bool ViewerSpecified { get; }

		public ConnectionPolicies With(
			With<ConnectionPolicy> admin = default,
			With<ConnectionPolicy> operatorPolicy = default,
			With<bool> operatorSpecified = default,
			With<ConnectionPolicy> viewer = default,
			With<bool> viewerSpecified = default)
		{
			return new ConnectionPolicies(
				admin.Or(this.Admin),
				operatorPolicy.Or(this.Operator), 
				operatorSpecified.Or(this.OperatorSpecified),
				viewer.Or(this.Viewer), 
				viewerSpecified.Or(this.ViewerSpecified));
		}
	}
}
