/*
 * Builds CommunicationException instances whose message is the format string and arguments passed
 * through Format.Text, optionally wrapping an inner exception.
 */
using System;
using System.ServiceModel;

namespace Telvonex.Remoting.Private.Common
{
    internal static class RemotingError
    {
        public static CommunicationException Create(string message = "", params object[] args) =>
            new CommunicationException(Format.Text(message, args));

        public static CommunicationException Create(Exception innerException, string message = "", params object[] args) =>
            new CommunicationException(Format.Text(message, args), innerException);
    }
}
