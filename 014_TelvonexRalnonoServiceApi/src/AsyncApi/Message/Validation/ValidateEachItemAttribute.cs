/*
 * Validates each element of a collection property with attributes given as a flat list of types
 * and constructor arguments. Each item is checked under the member name [index]. Failing results
 * are renamed to carry the property path, then wrapped in one aggregated result for the property.
 * Values that are not collections, including null, pass.
 */
using System.Collections;
using System.ComponentModel.DataAnnotations;

namespace Telvonex.Ralnono.ServiceApi.AsyncApi.Message.Validation;

/// <summary>
/// A class to validate each item in a collection of items, that either cannot have a data attribute or should have multiple
/// data annotations.
/// Base on solution here: <see href="https://github.com/dotnet/runtime/issues/30406#issuecomment-1552730895"/>.
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
public class ValidateEachItemAttribute : ValidationAttribute
{
    public const string CollectionItemPrefix = "[";
    public const string CollectionItemPostfix = "]";
    private readonly IList<ValidationAttribute> itemAttributes;

    /// <summary>
    /// Example argument list: typeof(RequiredAttribute), typeof(StringLengthAttribute), 10 builds
    /// two item attributes.
    /// </summary>
    public ValidateEachItemAttribute(params object[] itemAttributeParams)
    {
        itemAttributes = ValidationAttributeHelpers.CreateValidationAttributes(itemAttributeParams);
    }

    protected override ValidationResult IsValid(object? value, ValidationContext validationContext)
    {
        if (value is not ICollection itemCollection)
        {
            return ValidationResult.Success!;
        }

        var validationResults = ValidateItemsWithAttributes(validationContext, itemCollection);
        if (!validationResults.IsEmpty())
        {
            return new AggregatedValidationResult(
                $"Collection {validationContext.MemberName} contains invalid items.",
                [validationContext.MemberName!],
                validationResults);
        }

        return ValidationResult.Success!;
    }

    private IList<ValidationResult> ValidateItemsWithAttributes(ValidationContext validationContext, ICollection itemCollection)
    {
        var validationResults = new List<ValidationResult>();
        var index = 0;
        // Example: property Items with no parent path gives path Items. A failing third item
        // reports member [2], which is renamed below to Items[2], or to Order.Items[2] under
        // parent path Order.
        var path = ValidationAttributeHelpers.GetItemPath(validationContext);
        foreach (var item in itemCollection)
        {
            ValidationAttributeHelpers.AddValueValidationResults(
                validationResults, 
                item, 
                itemAttributes, 
                path,
                validationContext,
                $"{CollectionItemPrefix}{index}{CollectionItemPostfix}");
            ++index;
        }

        // An empty separator is needed because item names already start with a bracket.
        ValidationResultHelpers.UpdateRootPathPrefixedMemberNames(validationResults, path, string.Empty);
        return validationResults;
    }
}
