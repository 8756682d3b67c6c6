#region Using Directives

using System;
using System.Reflection;
using System.Runtime.Serialization;

#endregion

namespace Telvonex.RemoteAccess
{
	////////////////////////////////////////////////////////////////////////
	/// <summary>
	/// Exception from the RemoteAccess library
	/// </summary>
	////////////////////////////////////////////////////////////////////////
	[Obfuscation(Exclude = true)]
	[Serializable]
	public class RemoteAccessException : Exception
	{
		#region Constructors (1) 

		////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Initializes a new instance of the <see cref="RemoteAccessException"/> class.
		/// </summary>
		/// <param name="message">The message.</param>
		/// <param name="innerException">The inner exception.</param>
		////////////////////////////////////////////////////////////////////////
		public RemoteAccessException(string message = null, Exception innerException = null) : base(message, innerException)
		{
		}

		////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Initializes a new instance of the <see cref="RemoteAccessException"/> class.
		/// </summary>
		/// <param name="info">The <see cref="SerializationInfo" />that holds the serialized
		/// object data about the exception being thrown.</param>
		/// <param name="context">The <see cref="StreamingContext"/> that
		/// contains contextual information about the source or destination.</param>
		/// <exception cref="T:System.ArgumentNullException">The <paramref name="info"/> parameter is null. </exception>
		/// <exception cref="T:System.Runtime.Serialization.SerializationException">The class name is null or
		/// <see cref="P:System.Exception.HResult"/> is zero (0). </exception>
		////////////////////////////////////////////////////////////////////////
		protected RemoteAccessException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		#endregion Constructors 
	}
}
