using System.Collections.Generic;

namespace IxtaLin.Users.Private
{
	internal interface IResponseParser
	{
		/// <summary>
		/// branenorVersion decides which group string set is parsed.
		/// </summary>
		IList<User> ParseListAllUsers(string response, int branenorVersion);

		/// <param name="response">The response from the BRANENOR call.</param>
		void ThrowExceptionIfErrorResponse(string response);
	}
}
