using System.Collections.Specialized;

namespace IxtaLin.Users.Private
{
	/// <summary>
	/// branenorVersion picks between the BRANENOR 2 and BRANENOR 3 group strings.
	/// </summary>
	internal interface IRequestBuilder
	{
		/// <returns>The parameter name of the call.</returns>
		NameValueCollection MakeListAllUsersCgiParameters();

		NameValueCollection MakeAddUserCgiParameters(User user, int branenorVersion);

		NameValueCollection MakeUpdateUserCgiParameters(User user, int branenorVersion);

		NameValueCollection MakeUpdatePasswordCgiParameters(string userName, string password);

		NameValueCollection MakeRemoveUserCgiParameters(string userName);
	}
}
