/*
 * Holds the steps shared by the per-item and per-pair attributes. It turns a flat array of
 * attribute types and constructor arguments into attribute instances and builds the dotted path of
 * the property being checked. It also validates one value against a list of attributes, adding
 * failures to a shared result list.
 */
using System.ComponentModel.DataAnnotations;

namespace Telvonex.Ralnono.ServiceApi.AsyncApi.Message.Validation;

/// <summary>
/// Helper class used by both <see cref="ValidateEachItemAttribute"/> and <see cref="ValidateEachKeyValuePairAttribute"/>.
/// </summary>
internal static class ValidationAttributeHelpers
{
    public static IList<ValidationAttribute> CreateValidationAttributes(object[]? attributeTypesAndParameters)
    {
        var validationAttributes = new List<ValidationAttribute>();

        if (attributeTypesAndParameters is null)
        {
            return validationAttributes;
        }

        var currentIndex = 0;
        // Each pass reads one attribute type, takes the arguments that follow it up to the next
        // ValidationAttribute type, creates the instance and skips past them. Example:
        // [typeof(RangeAttribute), 1, 5, typeof(RequiredAttribute)] creates Range(1, 5), then
        // Required(). A leading non-type, or a type that is not an attribute, throws
        // ArgumentException.
        while (currentIndex < attributeTypesAndParameters.Length)
        {
            var validationAttributeType = GetValidatedAttributeType(attributeTypesAndParameters[currentIndex]);
            var constructorArgsStartIndex = currentIndex + 1;
            var constructorArgs = GetConstructorArgs(attributeTypesAndParameters, constructorArgsStartIndex);
            var validationAttribute = CreateValidationAttributeInstance(validationAttributeType, constructorArgs);
            validationAttributes.Add(validationAttribute);
            currentIndex += 1 + constructorArgs.Length;
        }

        return validationAttributes;
    }

    public static string GetItemPath(ValidationContext validationContext)
    {
        var path = validationContext.MemberName!;
        if (validationContext.Items.TryGetValue("path", out var parentPath))
        {
            // With parent path Order and member Items this gives Order.Items; without a stored
            // path it is just Items.
            path = $"{parentPath}.{path}";
        }
        return path;
    }

    public static void AddValueValidationResults(
        this IList<ValidationResult> validationResults,
        object? value,
        IEnumerable<ValidationAttribute> validationAttributes,
        string path,
        ValidationContext validationContext,
        string memberName)
    {
        var context = ValidationContextFactory.CreateContext(value, path, memberName, validationContext.MemberName + memberName);
        // The returned flag is discarded because failures are appended to the caller's list, whose
        // contents are the outcome.
        _ = Validator.TryValidateValue(value!, context, validationResults, validationAttributes);
    }

    private static Type GetValidatedAttributeType(object nextParam)
    {
        if (!IsValidationAttributeType(nextParam, out var attributeType))
        {
            throw new ArgumentException(
                $"Expected type derived from {nameof(System.ComponentModel.DataAnnotations.ValidationAttribute)} but found {nextParam?.GetType()}");
        }

        return attributeType;
    }

    private static ValidationAttribute CreateValidationAttributeInstance(Type attributeType, object[] constructorArgs)
    {
        try
        {
            // A missing matching constructor or a constructor that throws is reported as
            // ArgumentException, with the original as inner exception.
            return (ValidationAttribute)Activator.CreateInstance(attributeType, constructorArgs)!;
        }
        catch (Exception exception)
        {
            throw new ArgumentException(
                $"Failed to create an instance of validation attribute type {attributeType.Name}",
                exception);
        }
    }

    private static bool IsValidationAttributeType(object? nextParam, out Type type)
    {
        // IsSubclassOf is false for ValidationAttribute itself, so only derived types count.
        if (nextParam is Type attributeType && attributeType.IsSubclassOf(typeof(ValidationAttribute)))
        {
            type = attributeType;
            return true;
        }

        type = null!;
        return false;
    }

    private static object[] GetConstructorArgs(object[] itemAttributeParams, int startingIndex)
    {
        // Arguments cannot themselves be ValidationAttribute types, since such a type starts the
        // next attribute.
        var constructorArgs = itemAttributeParams
            .Skip(startingIndex)
            .TakeWhile(item => !IsValidationAttributeType(item, out _));
        return constructorArgs.ToArray();
    }
}
