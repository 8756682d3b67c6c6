/*
 * Runs full data-annotation validation on the object held by a property, so nested objects are
 * checked too. Their failures are reported under dotted paths inside one aggregated result. Null
 * values pass.
 */
using System.ComponentModel.DataAnnotations;

namespace Telvonex.Ralnono.ServiceApi.AsyncApi.Message.Validation;

[AttributeUsage(AttributeTargets.Property)]
public class ValidateObjectAttribute : ValidationAttribute
{
    protected override ValidationResult IsValid(object? value, ValidationContext validationContext)
    {
        if (value is null)
        {
            return ValidationResult.Success!;
        }

        var objectPath = GetObjectPath(validationContext);
        var context = ValidationContextFactory.CreateContext(value, objectPath);
        var validationResults = new List<ValidationResult>();
        if (Validator.TryValidateObject(value, context, validationResults, validateAllProperties: true))
        {
            return ValidationResult.Success!;
        }

        // Example: object path Address and nested member Street give Address.Street.
        ValidationResultHelpers.UpdateRootPathPrefixedMemberNames(validationResults, objectPath, ".");
        return new AggregatedValidationResult(
            $"Validation for {validationContext.DisplayName} failed.",
            [validationContext.MemberName!],
            validationResults);
    }

    /// <summary>
    /// No stored path gives the member name, and a blank member gives the stored path. A bracketed
    /// member such as [2] under Items gives Items[2]; otherwise Order and Address give
    /// Order.Address.
    /// </summary>
    private static string GetObjectPath(ValidationContext validationContext)
    {
        var memberName = validationContext.MemberName!;
        if (!validationContext.Items.TryGetValue("path", out var pathObject))
        {
            return memberName;
        }

        if (string.IsNullOrWhiteSpace(memberName))
        {
            return pathObject!.ToString()!;
        }

        var separator = ".";
        if (memberName.StartsWith("[") && memberName.EndsWith("]"))
        {
            separator = string.Empty;
        }

        return $"{pathObject}{separator}{memberName}";
    }
}
