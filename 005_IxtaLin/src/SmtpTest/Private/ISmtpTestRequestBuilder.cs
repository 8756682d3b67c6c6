/*
 * Turns SMTP test settings into the query parameters for smtptest.cgi.
 */
using System.Collections.Specialized;

namespace IxtaLin.SmtpTest.Private
{
	internal interface ISmtpTestRequestBuilder
	{
		NameValueCollection MakeEmailTestRequest(SmtpTestData emailTestData);
	}
}
