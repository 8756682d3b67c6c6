/*
 * Path and form parameter names for the SMTP test request. They cover sender, recipient, subject
 * and body, the mail server with its port and login, an optional POP server login and port,
 * encryption, and certificate validation.
 */
namespace IxtaLin.SmtpTest.Private
{
	/// <summary>
	/// Strings related to BRANENOR.
	/// </summary>
	internal static class BranenorSmtpTestApi
	{
		internal const string TestSmtpCgiPath = "/telvonex-cgi/smtptest.cgi";

		internal const string From = "from";
		internal const string Pass = "pass";
		internal const string To = "to";
		internal const string Subject = "subject";
		internal const string Body = "body";
		internal const string User = "user";
		internal const string PopUser = "popuser";
		internal const string Port = "port";
		internal const string MailServer = "mailserver";
		internal const string PopPass = "poppass";
		internal const string PopPort = "popport";
		internal const string PopServer = "popserver";
		internal const string Encryption = "encryption";
		internal const string ValidateCertificate = "validatecert";
	}
}
