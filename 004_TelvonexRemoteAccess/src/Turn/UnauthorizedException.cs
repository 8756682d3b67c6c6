using System;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Telvonex.Core.Contracts;

namespace Telvonex.RemoteAccess.Turn
{
	////////////////////////////////////////////////////////////////////////
	/// <summary>
	/// Exception provoked from a Unauthorized or Stale Nonce error message from the turn server
	/// </summary>
	////////////////////////////////////////////////////////////////////////
	[Obfuscation(Exclude = true)]
	[Serializable]
	public class UnauthorizedException : TurnCommunicationException
	{
		public UnauthorizedException(TurnCommunicationErrorData errorData, string message = null, Exception innerException = null) : base(message, innerException)
		{
			Parameter.RequiresNotNull(errorData, nameof(errorData));
			ErrorData = errorData;
		}

		////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Initializes a new instance of the <see cref="UnauthorizedException"/> class.
		/// </summary>
		/// <param name="info">The <see cref="SerializationInfo" />that holds the serialized
		/// object data about the exception being thrown.</param>
		/// <param name="context">The <see cref="StreamingContext"/> that
		/// contains contextual information about the source or destination.</param>
		/// <exception cref="T:System.ArgumentNullException">The <paramref name="info"/> parameter is null. </exception>
		/// <exception cref="T:System.Runtime.Serialization.SerializationException">The class name is null or
		/// <see cref="P:System.Exception.HResult"/> is zero (0). </exception>
		////////////////////////////////////////////////////////////////////////
		protected UnauthorizedException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		/// <summary>
		/// Error data (like <c>Realm</c> and <c>Nonce</c>), which needs to be extracted to reauthenticate.
		/// </summary>
		public TurnCommunicationErrorData ErrorData { get; private set; }

		#region Overrides of TurnCommunicationException

		/// <summary>
		/// When overridden in a derived class, sets the <see cref="T:System.Runtime.Serialization.SerializationInfo"/> with information about the exception.
		/// </summary>
		/// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo"/> that holds the serialized object data about the exception being thrown.</param>
		/// <param name="context">The <see cref="T:System.Runtime.Serialization.StreamingContext"/> that contains contextual information about the source or destination.</param>
		/// <exception cref="T:System.ArgumentNullException">The <paramref name="info"/> parameter is a null reference (Nothing in Visual Basic). </exception><PermissionSet><IPermission class="System.Security.Permissions.SecurityPermission, mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Flags="SerializationFormatter"/></PermissionSet>
		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
		}
		#endregion
	}
}
