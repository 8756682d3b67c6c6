namespace Telvonex.Remoting.Common.Net
{
	/// <summary>
	/// Defines an object capable of provinding custom certificate validation method
	/// </summary>
	public interface ICustomCertificateValidatorProvider
	{
		/// <summary>
		/// Gets the <see cref="T:CustomCertificateValidator"/>
		/// </summary>
		/// <returns>The <see cref="CustomCertificateValidator"/></returns>
		CustomCertificateValidator GetCustomCertificateValidator();
	}
}
