using System.ComponentModel.DataAnnotations;

namespace Telvonex.Ralnono.ServiceApi.AsyncApi.Message.Validation;

/// <summary>
/// Base of the attributes that mark a property as the ID of an entity. An ID is a non-blank string.
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
public abstract class EntityIdAttribute : ValidationAttribute
{
    protected EntityIdAttribute() : base("The entity ID must be a non-blank string.")
    {
    }

    public override bool IsValid(object? value)
    {
        if (value is null)
        {
            return true; // Null values are handled by RequiredAttribute
        }

        return value is string id && !string.IsNullOrWhiteSpace(id);
    }
}
