using System.Reflection;
using JetBrains.Annotations;

namespace IxtaLin.Shares
{
	/// <summary>
	/// Enums strings are resserved because the mapping to netshare_status json enum string.
	/// Do not change these names.
	/// </summary>
	[PublicAPI]
	[Obfuscation(Exclude = true)]
	public enum NetworkShareTestResult
	{
		/// <summary>
		/// Names must match the device's status strings exactly; do not rename them.
		/// </summary>
		Unknown,
		Ok,
		NoHost,
		UnableToMount,
		TooManyTestsStarted,
		UnableToWrite,
		UnableToRead,
		UnableToConnect,
		UndefinedError
	}
}
