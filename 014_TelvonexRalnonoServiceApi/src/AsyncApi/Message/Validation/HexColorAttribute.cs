using System.ComponentModel.DataAnnotations;
using System.Text.RegularExpressions;

namespace Telvonex.Ralnono.ServiceApi.AsyncApi.Message.Validation;

/// <summary>
/// Ensures that a string is a valid #AARRGGBB hex color string. Used for message property validation.
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
public sealed class HexColorAttribute : ValidationAttribute
{
    /// <summary>
    /// Exactly '#' followed by 8 hex digits; a 6-digit #RRGGBB value is rejected.
    /// </summary>
    private static readonly Regex HexColorRegex = new("^#([0-9A-Fa-f]{8})$", RegexOptions.Compiled);

    public HexColorAttribute() : base("Color must be in the format #AARRGGBB.")
    {
    }

    public override bool IsValid(object? value)
    {
        if (value is null)
        {
            return true; // Null values are handled by RequiredAttribute
        }

        // A non-string value fails rather than being skipped.
        if (value is not string colorString)
        {
            return false;
        }

        return HexColorRegex.IsMatch(colorString);
    }
}
