/*
 * Fails a property whose collection holds more items than the limit. Null values pass, and values
 * that are not an ICollection fail.
 */
using System.Collections;
using System.ComponentModel.DataAnnotations;

namespace Telvonex.Ralnono.ServiceApi.AsyncApi.Message.Validation;

/// <summary>
/// Ensures that a collection property does not contain more than a given number of items. Used for message property validation.
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
public class MaxItemsAttribute : ValidationAttribute
{
    public MaxItemsAttribute(int maxItems)
    {
        // Zero is accepted and permits only empty collections; only negative limits are rejected.
        if (maxItems < 0)
            throw new ArgumentException("Maximum number of items has to be a positive number.");

        MaxItems = maxItems;
    }

    private int MaxItems { get; }

    protected override ValidationResult? IsValid(object? value, ValidationContext validationContext)
    {
        if (value is null)
            return ValidationResult.Success;

        // Only ICollection.Count is checked, so a lazy IEnumerable fails as "not a collection".
        // With a limit of 3, a four-item list fails and a three-item list passes.
        if (value is ICollection collection)
        {
            if (collection.Count > MaxItems)
            {
                return new ValidationResult($"Collection must contain {MaxItems} or fewer items.", new[]
                {
                    validationContext.MemberName
                });
            }

            return ValidationResult.Success;
        }

        // Both failures name the validated member, so callers can tell which property failed.
        return new ValidationResult("Property is not a collection.", new[]
        {
            validationContext.MemberName
        });
    }
}
