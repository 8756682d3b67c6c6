/*
 * Exception for user account web failures; it passes its message and inner exception straight to
 * TelvonexWebException.
 */
namespace Telvonex.Web.Account;

using System;
using System.Reflection;
using Telvonex.Web.Net;

[Obfuscation(Exclude = true)]
[Serializable]
public class UserAccountWebException : TelvonexWebException
{
    public UserAccountWebException(string? message = null, Exception? innerException = null) : base(message, innerException)
    {
    }
}
