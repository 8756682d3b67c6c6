using System;
using System.Reflection;

namespace IxtaLin
{
	/// <summary>
	/// Exception type for all Branenor errors that also have an error code. The error code is a
	/// occurrence-specific enum value.
	/// </summary>
	[Obfuscation(Exclude = true)]
	public abstract class BranenorErrorCodeException<T> : BranenorException
		where T : struct
	{
		/// <summary>
		/// The constructor is internal, so only types in this assembly can derive from this class.
		/// </summary>
		internal BranenorErrorCodeException(T errorCode, string errorMessage = null, Exception innerException = null) :
			base(errorMessage, innerException)
		{
			// T is a struct, so an error code is always present, even if it is the enum's default
			// value.
			ErrorCode = errorCode;
		}

		/// <summary>
		/// The error code.
		/// </summary>
		public T ErrorCode { get; }
	}
}
