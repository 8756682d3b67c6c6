using System;
using System.Reflection;

namespace IxtaLin.ZipStream
{
	/// <summary>
	/// Exception type for all ZipStream errors that also have an error code. The error code is a
	/// occurrence-specific enum value.
	/// </summary>
	[Obfuscation(Exclude = true)]
    public class BranenorZipStreamErrorCodeException : BranenorErrorCodeException<ZipStreamErrorCode>
	{
		/// <summary>
		/// The ZipStream error code is passed to the generic base, which exposes it as ErrorCode.
		/// </summary>
		public BranenorZipStreamErrorCodeException(ZipStreamErrorCode errorCode, string errorMessage = null,
			Exception innerException = null) : base(errorCode, errorMessage, innerException)
		{
		}
	}
}
