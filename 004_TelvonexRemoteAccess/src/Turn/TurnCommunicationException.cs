using System;
using System.Reflection;
using System.Runtime.Serialization;

namespace Telvonex.RemoteAccess.Turn
{
	////////////////////////////////////////////////////////////////////////
	/// <summary>
	/// Exception from an error response to Turn Communication Requests
	/// </summary>
	////////////////////////////////////////////////////////////////////////
	[Obfuscation(Exclude = true)]
	[Serializable]
	public class TurnCommunicationException : RemoteAccessException
	{
		#region Constructors (1) 

		////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Initializes a new instance of the <see cref="TurnCommunicationException"/> class.
		/// </summary>
		////////////////////////////////////////////////////////////////////////
		public TurnCommunicationException(string message = null, Exception innerException = null) : base(message, innerException)
		{
		}

		////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Initializes a new instance of the <see cref="TurnCommunicationException"/> class.
		/// </summary>
		/// <param name="info">The <see cref="SerializationInfo" />that holds the serialized
		/// object data about the exception being thrown.</param>
		/// <param name="context">The <see cref="StreamingContext"/> that
		/// contains contextual information about the source or destination.</param>
		/// <exception cref="T:System.ArgumentNullException">The <paramref name="info"/> parameter is null. </exception>
		/// <exception cref="T:System.Runtime.Serialization.SerializationException">The class name is null or
		/// <see cref="P:System.Exception.HResult"/> is zero (0). </exception>
		////////////////////////////////////////////////////////////////////////
		protected TurnCommunicationException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		#endregion Constructors 
	}
}
