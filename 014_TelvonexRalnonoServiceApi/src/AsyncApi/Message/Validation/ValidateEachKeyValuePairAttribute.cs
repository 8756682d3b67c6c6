/*
 * Validates each key and each value of a dictionary property with two separately configured
 * attribute lists. Each list is given as a flat array of attribute types and constructor
 * arguments. Keys are checked under the member name [key:K] and values under [K], and results are
 * prefixed with the property path. Any failure is returned as one aggregated result for the
 * property. Values that are not IDictionary, including null, pass.
 */
using System.Collections;
using System.ComponentModel.DataAnnotations;

namespace Telvonex.Ralnono.ServiceApi.AsyncApi.Message.Validation;

/// <summary>
/// A class to validate each key and a value in a dictionary, that either cannot have a data attribute or should have multiple
/// data annotations.
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
public class ValidateEachKeyValuePairAttribute : ValidationAttribute
{
    private const string DictionaryKeyPrefix = "[";
    private const string DictionaryKeyPostfix = "]";

    private readonly IList<ValidationAttribute> keyAttributes;
    private readonly IList<ValidationAttribute> valueAttributes;

    public ValidateEachKeyValuePairAttribute(object[]? keyAttributeTypesAndParameters = null,
        object[]? valueAttributeTypesAndParameters = null)
    {
        // Either list may be omitted; an omitted list creates no attributes, so only the side that
        // was given is checked. Omitting both is an error.
        if (keyAttributeTypesAndParameters is null && valueAttributeTypesAndParameters is null)
        {
            throw new ArgumentException(
                $"At least {nameof(keyAttributeTypesAndParameters)} or {nameof(valueAttributeTypesAndParameters)} must be specified.");
        }

        keyAttributes = ValidationAttributeHelpers.CreateValidationAttributes(keyAttributeTypesAndParameters);
        valueAttributes = ValidationAttributeHelpers.CreateValidationAttributes(valueAttributeTypesAndParameters);
    }

    protected override ValidationResult IsValid(object? value, ValidationContext validationContext)
    {
        if (value is not IDictionary dictionary)
        {
            return ValidationResult.Success!;
        }

        var validationResults = ValidateKeyValuePairsWithAttributes(validationContext, dictionary);
        if (!validationResults.IsEmpty())
        {
            return new AggregatedValidationResult(
                $"Dictionary {validationContext.MemberName} contains invalid items.",
                [validationContext.MemberName!],
                validationResults);
        }

        return ValidationResult.Success!;
    }

    private IList<ValidationResult> ValidateKeyValuePairsWithAttributes(ValidationContext validationContext,
        IDictionary dictionary)
    {
        var validationResults = new List<ValidationResult>();
        var path = ValidationAttributeHelpers.GetItemPath(validationContext);

        foreach (DictionaryEntry pair in dictionary)
        {
            // Example: for property Prices and a failing key x, the key result is named [key:x]
            // and later Prices[key:x]; a failing value under the same key becomes Prices[x].
            ValidationAttributeHelpers.AddValueValidationResults(
                validationResults,
                pair.Key,
                keyAttributes,
                path,
                validationContext,
                $"{DictionaryKeyPrefix}key:{pair.Key}{DictionaryKeyPostfix}");

            ValidationAttributeHelpers.AddValueValidationResults(
                validationResults,
                pair.Value,
                valueAttributes,
                path,
                validationContext,
                $"{DictionaryKeyPrefix}{pair.Key}{DictionaryKeyPostfix}");
        }

        // The key text comes from the key's ToString, so two keys that print alike produce the
        // same member name.
        ValidationResultHelpers.UpdateRootPathPrefixedMemberNames(validationResults, path, string.Empty);
        return validationResults;
    }
}
