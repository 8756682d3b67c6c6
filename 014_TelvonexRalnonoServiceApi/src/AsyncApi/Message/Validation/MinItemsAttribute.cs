using System.Collections;
using System.ComponentModel.DataAnnotations;

namespace Telvonex.Ralnono.ServiceApi.AsyncApi.Message.Validation;

/// <summary>
/// Validation attribute used to specify the minimum amount of items required for a property.
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
public class MinItemsAttribute : ValidationAttribute
{
    /// <summary>
    /// Initializes an instance of a <see cref="MinItemsAttribute"/>.
    /// </summary>
    /// <param name="minItems">The number of minimum items required.</param>
    public MinItemsAttribute(int minItems)
    {
        // Zero is accepted and lets any collection pass; only negative counts are rejected, when
        // the attribute is instantiated.
        if (minItems < 0)
        {
            throw new ArgumentException("Minimum number of items has to be a positive number.");
        }

        MinItems = minItems;
    }

    private int MinItems { get; }

    protected override ValidationResult IsValid(object? value, ValidationContext validationContext)
    {
        // A null property passes; pair with Required to reject a missing collection.
        if (value is null)
        {
            return ValidationResult.Success!;
        }

        // Any value that is not an ICollection fails, so plain IEnumerable properties cannot use
        // this attribute.
        if (value is not ICollection collection)
        {
            return new ValidationResult("Property is not a collection.", [validationContext.MemberName!]);
        }

        if (collection.Count < MinItems)
        {
            var message = $"Collection must contain {MinItems} or more items.";
            return new ValidationResult(message, [validationContext.MemberName!]);
        }

        return ValidationResult.Success!;
    }
}
