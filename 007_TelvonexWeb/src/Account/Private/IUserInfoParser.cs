/*
 * Declares conversion of a user description XML string into a UserInfo.
 */
namespace Telvonex.Web.Account.Private;

internal interface IUserInfoParser
{
    UserInfo Parse(string userDescriptionXml);
}
