using System.Threading;
using System.Threading.Tasks;

namespace IxtaLin.SmtpTest
{
	/// <summary>
	/// API to manage smtptest.cgi. This page is currently available only on cameras.
	/// </summary>
	public interface ISmtpTestClient
	{
		/// <summary>
		/// Test Smtp Configuration
		/// </summary>
		/// <param name="device">The BRANENOR device on which to invoke this command. Must not be null.</param>
		/// <param name="smtpTestData">Not null</param>
		Task<string> TestSmtpConfigurationAsync(BranenorDevice device, SmtpTestData smtpTestData, CancellationToken ct);
	}
}
