/*
 * Holds a salt string; the constructor checks that it is not null, empty or whitespace.
 */
namespace Telvonex.Web.Cryptography;

using Telvonex.Core.Contracts;

public class Salt
{
    public Salt(string value)
    {
        Parameter.RequiresNotNullOrWhiteSpace(value);

        this.Value = value;
    }

    public string Value { get; private set; }
}
