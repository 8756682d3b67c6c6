/*
 * Builds validation contexts that carry the property path under the "path" key in Items, where the
 * validation attributes read it back. The second overload also sets the member and display names
 * used in results and messages.
 */
using System.ComponentModel.DataAnnotations;

namespace Telvonex.Ralnono.ServiceApi.AsyncApi.Message.Validation;

internal static class ValidationContextFactory
{
    public const string PathKey = "path";

    public static ValidationContext CreateContext(object? value, string path)
    {
        var context = new ValidationContext(value!);
        context.Items.Add(new KeyValuePair<object, object?>(PathKey, path));
        return context;
    }

    public static ValidationContext CreateContext(object? value, string path, string memberName, string displayName)
    {
        var context = CreateContext(value, path);
        context.MemberName = memberName;
        context.DisplayName = displayName;
        return context;

    }
}
