/*
 * Wraps a version string, comparing and equating by its parsed System.Version while ToString
 * returns the raw text. Unparsable strings keep a null version: they sort below every valid
 * version and equal each other.
 */
namespace Telvonex.Web.FirmwareLegacy;

using System;
using Telvonex.Core.Contracts;

[Obsolete("Use the new Firmware API instead")]
public class FirmwareVersion : IComparable, IComparable<FirmwareVersion>, IEquatable<FirmwareVersion> {
	private readonly string value;
	private readonly Version version;

	public FirmwareVersion(string value) {
		this.value = value;
		// "1.2" parses without a build number, so it sorts below "1.2.0" and is not equal to it.
		if(!Version.TryParse(value, out this.version)) {
			this.version = null;
		}
	}

	public bool IsValidVersion {
		get { return this.version != null; }
	}

	#region Operators

	public static bool operator ==(FirmwareVersion left, FirmwareVersion right) {
		if(ReferenceEquals(left, null)) {
			return ReferenceEquals(right, null);
		}

		return left.Equals(right);
	}

	public static bool operator !=(FirmwareVersion left, FirmwareVersion right) {
		return !(left == right);
	}

	public static bool operator <(FirmwareVersion left, FirmwareVersion right) {
		// Left must be non-null. The > and >= operators swap their arguments, so for them the
		// right operand must be non-null.
		Parameter.RequiresNotNull(left);

		return left.CompareTo(right) < 0;
	}

	public static bool operator <=(FirmwareVersion left, FirmwareVersion right) {
		Parameter.RequiresNotNull(left);

		return left.CompareTo(right) <= 0;
	}

	public static bool operator >(FirmwareVersion left, FirmwareVersion right) {
		return right < left;
	}

	public static bool operator >=(FirmwareVersion left, FirmwareVersion right) {
		return right <= left;
	}

	#endregion

	public override string ToString() {
		return this.value;
	}

	#region IComparable interface Members

	public int CompareTo(object obj) {
		var other = obj as FirmwareVersion;
		Parameter.RequiresNotNull(other);

		return CompareTo(other);
	}

	public int CompareTo(FirmwareVersion other) {
		if(other is null) {
			return 1;
		}

		// Invalid versions come first: invalid against valid gives -1, and two invalid give 0.
		// Valid against invalid gets 1 from Version.CompareTo(null).
		if(this.version is null) {
			return other.version is null ? 0 : -1;
		}

		return this.version.CompareTo(other.version);
	}

	#endregion IComparable interface Members

	#region IEquatable interface Members

	public bool Equals(FirmwareVersion other) {
		if(ReferenceEquals(other, null)) {
			return false;
		}

		// Two unparsable versions are equal whatever their text, such as "abc" and "beta".
		if(ReferenceEquals(version, null)) {
			return ReferenceEquals(other.version, null);
		}

		return version.Equals(other.version);
	}

	#endregion IEquatable interface Members

	public override bool Equals(object obj) {
		var other = obj as FirmwareVersion;
		if(other == null) {
			return false;
		}

		return Equals(other);
	}

	public override int GetHashCode() {
		// Every invalid version hashes to 0, matching Equals treating them as equal.
		return this.version?.GetHashCode() ?? 0;
	}
}
