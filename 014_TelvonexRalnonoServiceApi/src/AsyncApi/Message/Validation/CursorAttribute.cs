using System.ComponentModel.DataAnnotations;

namespace Telvonex.Ralnono.ServiceApi.AsyncApi.Message.Validation;

/// <summary>
/// Ensures that a string is used to represent a cursor.
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
public class CursorAttribute : Base64StringAttribute
{
    private const int MinimumLength = 4;

    public CursorAttribute()
    {
        ErrorMessage = $"Cursor must be a valid Base64 string and at least {MinimumLength} characters long.";
    }

    /// <summary>
    /// Non-string values pass here and are left to other attributes.
    /// </summary>
    protected override ValidationResult? IsValid(object? value, ValidationContext validationContext)
    {
        if (value is not string cursor)
            return ValidationResult.Success;

        // Ensure the cursor is long enough before performing a slower expensive Base64 check.
        if (cursor.Length < MinimumLength)
            return new ValidationResult(ErrorMessage);

        // Only strings of at least 4 characters reach the Base64 check, so a 3-character string
        // fails without it.
        var result = base.IsValid(value, validationContext);
        if (result != ValidationResult.Success)
            return result;

        return ValidationResult.Success;
    }
}
