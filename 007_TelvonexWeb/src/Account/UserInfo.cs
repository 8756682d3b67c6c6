/*
 * Holds a user's email and optional first and last names, which are set only through the
 * constructor.
 */
namespace Telvonex.Web.Account;

using Telvonex.Core.Contracts;

public class UserInfo
{
    public UserInfo(string email, string? firstName, string? lastName)
    {
        // Checks that the email is not null, empty or whitespace; the two names are not checked
        // and may be null.
        Parameter.RequiresNotNullOrWhiteSpace(email);
        this.Email = email;
        this.FirstName = firstName;
        this.LastName = lastName;
    }

    public string Email { get; private set; }

    public string? FirstName { get; private set; }

    public string? LastName { get; private set; }
}
