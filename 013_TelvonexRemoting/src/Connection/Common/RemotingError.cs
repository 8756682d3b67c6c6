/*
 * Builds CommunicationException instances whose message Format.Text formats with the invariant
 * culture, optionally wrapping an inner exception.
 */
using System;
using System.ServiceModel;

namespace Telvonex.Remoting.Connection.Common
{
	internal static class RemotingError
	{
		public static CommunicationException Create(string message = "", params object[] args)
		{
			return new CommunicationException(Format.Text(message, args));
		}

		public static CommunicationException Create(Exception innerException, string message = "", params object[] args)
		{
			return new CommunicationException(Format.Text(message, args), innerException);
		}
	}
}
